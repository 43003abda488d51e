/*
 * Flag tests on enum values that unbox each value to int, so an enum with another underlying type
 * throws InvalidCastException.
 */
using System;

public static class EnumExt
{
	public static bool HasAllFlags(this Enum flags, Enum mask)
	{
		var flag = (int)(object)flags;
		var mask_ = (int)(object)mask;

		return (flag & mask_) == mask_;
	}

	public static bool HasAnyFlags(this Enum flags, Enum mask)
	{
		var flag = (int)(object)flags;
		var mask_ = (int)(object)mask;

		return (flag & mask_) != 0;
	}
}

/*
 * Inspector property attribute holding an optional name string.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
	public string name;

	public EnumFlagAttribute() { }

	public EnumFlagAttribute(string name)
	{
		this.name = name;
	}
}

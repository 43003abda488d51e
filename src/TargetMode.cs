using System;

/// <summary>
/// How a spell is aimed; TargetingController shows a line for the Line modes.
/// </summary>
[Flags]
public enum TargetMode
{
    Range = 1,
    LineStatic = 2,
    LineDyanmic = 4
}

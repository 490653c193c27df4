/// <summary>
/// Line overflow modes, with Round as the default value 0.
/// </summary>
public enum LineOverflowMode
{
    Round = 0,
    Shrink,
    Extend
}

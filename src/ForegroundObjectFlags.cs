/// <summary>
/// Per-unit flags stored as one number in the unit's state string.
/// </summary>
[System.Flags]
public enum ForegroundObjectFlags
{
    None = 0,
}

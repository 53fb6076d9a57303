/// <summary>
/// Width limits of one grid column. The column takes the width of its widest cell, kept within
/// these limits; a maximum of 0 means no upper limit.
/// </summary>
public class ZenmevelGridColumnDefinition
{
    public int MinimumWidth;
    public int MaximumWidth;
}

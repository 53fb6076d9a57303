/// <summary>
/// Style indexes for delayed GUI text, passed where a GUIStyleIndex is expected. Indexes above 0
/// draw the text on a box of that custom skin style.
/// </summary>
public static class SortLayer
{
    public const int ABOVE_NORMAL = 6;
}

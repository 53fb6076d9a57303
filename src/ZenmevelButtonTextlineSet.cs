using System;

/// <summary>
/// A one-column button set of text lines, used for logs and objective lists.
/// </summary>
public class ZenmevelButtonTextlineSet : ZenmevelButtonSet<TextLine>
{
    /// <summary>
    /// Each line is one row of this height.
    /// </summary>
    private const int LINE_HEIGHT = 20;

    public ZenmevelButtonTextlineSet( ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate, Func<TextLine, ZenmevelGUIContent> ItemToGUIContentDelegate )
        : base( LINE_HEIGHT, ItemClickedDelegate, ItemToGUIContentDelegate )
    {
    }
}

/*
 * A menu item that shows fixed text and hands every click to a supplied delegate, plus a small
 * struct recording which mouse buttons made a click.
 */
using Zenmevel.Universal;

public class ClickDelegateContextMenuItem : ContextMenuItem
{
    private readonly ContextMenuClickDelegate clickDelegate;
    public string DisplayText;

    public ClickDelegateContextMenuItem(ContextMenuClickDelegate ClickDelegate, string DisplayText)
    {
        clickDelegate = ClickDelegate;
        this.DisplayText = DisplayText;
    }


    public override void HandleClick(ContextMenuClickData ClickData)
    {
        // A null delegate makes the item inert, so clicks of any kind are ignored.
        if (clickDelegate != null)
        {
            // The delegate gets every click type unfiltered, so it must check ClickData itself to
            // tell a left click from a right one.
            clickDelegate.Invoke(ClickData);
        }
    }

    public override string GetStringForDisplay()
    {
        return DisplayText;
    }
}
public struct ContextMenuClickData
{
    public bool IsLeftClick;
    public bool IsDoubleLeftClick;
    public bool IsRightClick;
    public bool IsMiddleClick;


    public static ContextMenuClickData Create(bool IsLeftClick, bool IsDoubleLeftClick, bool IsRightClick, bool IsMiddleClick)
    {
        // All four fields are assigned before return, which is what lets the uninitialised local
        // be returned.
        ContextMenuClickData Data;
        Data.IsLeftClick = IsLeftClick;
        Data.IsDoubleLeftClick = IsDoubleLeftClick;
        Data.IsRightClick = IsRightClick;
        Data.IsMiddleClick = IsMiddleClick;
        return Data;
    }
}

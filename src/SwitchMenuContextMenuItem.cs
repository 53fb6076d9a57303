/*
 * A menu item that, on left click, plays a sound and switches the context menu window to another
 * item set, or, with a null target, hides the window from the next GUI frame.
 */
using Zenmevel.Universal;

public class SwitchMenuContextMenuItem : ContextMenuItem
{
    private readonly ContextMenuItemSet menuToSwitchTo;
    public string DisplayText;

    public SwitchMenuContextMenuItem(ContextMenuItemSet MenuToSwitchTo, string DisplayText)
    {
        menuToSwitchTo = MenuToSwitchTo;
        this.DisplayText = DisplayText;
    }


    public override void HandleClick(ContextMenuClickData ClickData)
    {
        // Only left clicks act; other buttons are ignored.
        if (ClickData.IsLeftClick)
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // A null target is used to close the menu: the window is simply not drawn next GUI
            // frame.
            if (menuToSwitchTo == null)
            {
                ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                return;
            }
            ContextMenuWindow.Instance.SwitchTo(menuToSwitchTo);
        }
    }

    public override string GetStringForDisplay()
    {
        return DisplayText;
    }
}

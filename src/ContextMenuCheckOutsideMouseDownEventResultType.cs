/// <summary>
/// What a context menu set did with a mouse-down outside the menu window.
/// </summary>
public enum ContextMenuCheckOutsideMouseDownEventResultType
{
    EventHadNoResult,
    EventHadResultShouldNotTryToCloseContextMenu,
    EventHadResultShouldTryToCloseContextMenu
}

/// <summary>
/// Handler type that takes one ContextMenuClickData and returns nothing.
/// </summary>
public delegate void ContextMenuClickDelegate( ContextMenuClickData ClickData );

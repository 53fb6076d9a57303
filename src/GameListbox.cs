using System.Collections.Generic;

/// <summary>
/// The popup list that HUD buttons open (ship lists, gift targets, galaxy and minimap modes,
/// find). Items are gathered between StartAddingItems and EndAddingItems and then shown through
/// the context menu window, one menu entry per item.
/// </summary>
public class GameListbox
{
    /// <summary>
    /// Matches the context menu window: 400 wide buttons, 26 pixels an entry, at most 20 entries
    /// before it scrolls, and 10 pixels of padding.
    /// </summary>
    private const int ITEM_WIDTH = 400;
    private const int ITEM_HEIGHT = 26;
    private const int MAX_ITEMS_SHOWN_AT_ONCE = 20;
    private const int PADDING = 10;

    private readonly List<GameListboxItem> items = new List<GameListboxItem>();
    private readonly List<ContextMenuItem> menuItems = new List<ContextMenuItem>();

    /// <summary>
    /// The heading of the list being shown; a button that finds its own title here closes the list
    /// on a second click.
    /// </summary>
    public string Title = string.Empty;

    /// <summary>
    /// The button that opened the list, or null when a window did.
    /// </summary>
    public IGameButton Owner;

    /// <summary>
    /// The size the list takes on screen, from RecalculateBounds, and its position once shown.
    /// </summary>
    public ZenmevelRectangle Bounds = ZenmevelRectangle.Create( 0, 0, 0, 0 );

    private bool isShown;

    /// <summary>
    /// True while this list is what the context menu window shows.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return this.isShown && this.items.Count > 0 &&
                ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame && ContextMenuWindow.Instance.Menu == null;
        }
    }

    public void StartAddingItems( string Title, IGameButton Owner )
    {
        this.StartAddingItems( Title, false, Owner );
    }

    /// <summary>
    /// Starts a new list; the earlier items are dropped unless AppendToExistingItems is set.
    /// </summary>
    public void StartAddingItems( string Title, bool AppendToExistingItems, IGameButton Owner )
    {
        if ( !AppendToExistingItems )
            this.items.Clear();
        this.Title = Title == null ? string.Empty : Title;
        this.Owner = Owner;
    }

    public void AddItem( GameListboxItem Item )
    {
        this.items.Add( Item );
    }

    /// <summary>
    /// Sizes the list for its items, so callers can place it before showing it.
    /// </summary>
    public void RecalculateBounds()
    {
        int shownItems = this.items.Count;
        if ( shownItems > MAX_ITEMS_SHOWN_AT_ONCE )
            shownItems = MAX_ITEMS_SHOWN_AT_ONCE;
        if ( shownItems < 1 )
            shownItems = 1;
        this.Bounds.Width = PADDING + ITEM_WIDTH + PADDING;
        this.Bounds.Height = PADDING + ( shownItems * ITEM_HEIGHT ) + PADDING;
    }

    /// <summary>
    /// Shows the gathered items at Point: its top-left corner, or its bottom-left corner when
    /// PositionIsForBottomLeft is set, so the list opens upward. An empty list is not shown.
    /// </summary>
    public void EndAddingItems( ZenmevelPoint Point, bool PositionIsForBottomLeft )
    {
        this.RecalculateBounds();
        if ( this.items.Count == 0 )
        {
            this.ClearItems();
            return;
        }

        this.menuItems.Clear();
        for ( int i = 0; i < this.items.Count; i++ )
            this.menuItems.Add( new LegacyPopupListboxContextMenuItem( this.items[i] ) );

        ContextMenuWindow.Instance.Show( Point.X, Point.Y, new List<ContextMenuItem>( this.menuItems ), PositionIsForBottomLeft );
        this.isShown = true;
        this.Bounds.X = (int)ContextMenuWindow.Instance.Bounds.x;
        this.Bounds.Y = (int)ContextMenuWindow.Instance.Bounds.y;
    }

    /// <summary>
    /// Empties and closes the list. The context menu window is closed only while it shows this
    /// list, not another menu.
    /// </summary>
    public void ClearItems()
    {
        if ( this.IsVisible )
            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        this.items.Clear();
        this.menuItems.Clear();
        this.Title = string.Empty;
        this.Owner = null;
        this.isShown = false;
    }
}

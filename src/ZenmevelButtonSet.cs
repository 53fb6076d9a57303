using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of item buttons. Items are laid out left to right in cells of the size per
/// item and wrap to a new row at the right edge; a cell width of 0 gives one full-width row per
/// item. A click on an enabled set queues the item click delegate with ZenmevelGUIManager.
/// </summary>
public class ZenmevelButtonSet<ItemType> : AbstractZenmevelControl
{
    /// <summary>
    /// Width kept free on the right for the vertical scrollbar.
    /// </summary>
    protected const int SCROLLBAR_ALLOWANCE = 20;

    protected readonly List<ItemType> items = new List<ItemType>();
    private readonly ZenmevelButtonSetItemClicked<ItemType> itemClickedDelegate;
    private readonly Func<ItemType, ZenmevelGUIContent> itemToGUIContentDelegate;
    private ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
    private Func<ItemType, GUIStyle> getGUIStyleForItemDelegate;

    protected int widthPerItem;
    protected int heightPerItem;

    public bool AlwaysShowScrollbar = false;
    /// <summary>
    /// Draws the items straight into the set's bounds, with no scroll view.
    /// </summary>
    public bool NeverShowScrollbar = false;
    public bool CenterTextHorizontally = true;
    /// <summary>
    /// Scrolls to the last item on the next draw, then resets.
    /// </summary>
    public bool ScrollToBottomOnNextDraw;

    private Vector2 scrollPosition;

    public ZenmevelButtonSet( int HeightPerItem, ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, Func<ItemType, ZenmevelGUIContent> ItemToGUIContentDelegate )
    {
        this.heightPerItem = HeightPerItem;
        this.itemClickedDelegate = ItemClickedDelegate;
        this.itemToGUIContentDelegate = ItemToGUIContentDelegate;
    }

    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.ClearItems();
        if ( Items != null )
        {
            foreach ( ItemType item in Items )
                this.AddItem( item );
        }
    }

    public virtual void AddItem( ItemType Item )
    {
        this.items.Add( Item );
    }

    public virtual void ClearItems()
    {
        this.items.Clear();
    }

    /// <summary>
    /// The live list; changing it bypasses any per-item state a subclass keeps.
    /// </summary>
    public List<ItemType> GetItems()
    {
        return this.items;
    }

    public int GetHeightPerItem()
    {
        return this.heightPerItem;
    }

    protected void SetSizePerItem( ZenmevelSize SizePerItem )
    {
        this.widthPerItem = SizePerItem.Width;
        this.heightPerItem = SizePerItem.Height;
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate )
    {
        this.itemMouseoverDelegate = NewItemMouseoverDelegate;
    }

    public void SetGetGUIStyleForItemDelegate( Func<ItemType, GUIStyle> NewGetGUIStyleForItemDelegate )
    {
        this.getGUIStyleForItemDelegate = NewGetGUIStyleForItemDelegate;
    }

    /// <summary>
    /// Whether the item at Index is drawn highlighted; no items are, unless a subclass says so.
    /// </summary>
    protected virtual bool GetIsItemHighlighted( int Index )
    {
        return false;
    }

    /// <summary>
    /// Runs before the click delegate is queued; subclasses update their selection here.
    /// </summary>
    protected virtual void HandleItemClicked( int Index )
    {
    }

    /// <summary>
    /// The content shown for an item: from the content delegate, or the item's ToString.
    /// </summary>
    protected virtual ZenmevelGUIContent GetContentForItem( ItemType Item )
    {
        if ( this.itemToGUIContentDelegate != null )
            return this.itemToGUIContentDelegate( Item );
        return ZenmevelGUIContent.GetNextFree( Item == null ? string.Empty : Item.ToString() );
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect selfBounds = this.GetBounds( ParentBounds );

        float usableWidth = this.NeverShowScrollbar ? selfBounds.width : selfBounds.width - SCROLLBAR_ALLOWANCE;
        float cellWidth = this.widthPerItem > 0 ? this.widthPerItem : usableWidth;
        int itemsPerRow = cellWidth > 0 ? Mathf.FloorToInt( usableWidth / cellWidth ) : 1;
        if ( itemsPerRow < 1 )
            itemsPerRow = 1;
        int rows = ( this.items.Count + itemsPerRow - 1 ) / itemsPerRow;
        Rect viewRect = new Rect( 0, 0, usableWidth, rows * this.heightPerItem );
        if ( viewRect.height < selfBounds.height )
            viewRect.height = selfBounds.height;

        // Item rects are relative to the origin below: the scroll view's content, or the set's own
        // bounds when there is no scroll view.
        Vector2 origin;
        if ( this.NeverShowScrollbar )
            origin = new Vector2( selfBounds.x, selfBounds.y );
        else
        {
            if ( this.ScrollToBottomOnNextDraw )
            {
                this.scrollPosition.y = Mathf.Max( 0, viewRect.height - selfBounds.height );
                this.ScrollToBottomOnNextDraw = false;
            }
            this.scrollPosition = GUI.BeginScrollView( selfBounds, this.scrollPosition, viewRect, false, this.AlwaysShowScrollbar );
            origin = Vector2.zero;
        }
        Vector2 scrollOffset = this.NeverShowScrollbar ? Vector2.zero : this.scrollPosition;

        for ( int i = 0; i < this.items.Count; i++ )
        {
            ItemType item = this.items[i];
            Rect itemRect = new Rect( origin.x + ( i % itemsPerRow ) * cellWidth, origin.y + ( i / itemsPerRow ) * this.heightPerItem, cellWidth, this.heightPerItem );

            if ( this.RenderItem( item, i, itemRect ) && this.IsEnabled )
            {
                this.HandleItemClicked( i );
                if ( this.itemClickedDelegate != null )
                    ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.itemClickedDelegate, item, Event.current.clickCount > 1 );
            }

            if ( this.itemMouseoverDelegate != null )
            {
                // The item rect in screen space, for comparing with the mouse; only the part
                // inside the set's bounds counts.
                Rect screenRect = new Rect( itemRect.x - origin.x + selfBounds.x - scrollOffset.x, itemRect.y - origin.y + selfBounds.y - scrollOffset.y, itemRect.width, itemRect.height );
                if ( screenRect.Contains( MousePositionFromTopLeft ) && selfBounds.Contains( MousePositionFromTopLeft ) )
                    this.itemMouseoverDelegate( item );
            }
        }

        if ( !this.NeverShowScrollbar )
            GUI.EndScrollView();

        this.TryMouseoverEvent( selfBounds, MousePositionFromTopLeft );
    }

    /// <summary>
    /// Draws one item as a button with its content over it; returns whether it was clicked.
    /// </summary>
    protected virtual bool RenderItem( ItemType Item, int Index, Rect ItemRect )
    {
        bool isHighlighted = this.GetIsItemHighlighted( Index );
        GUIStyle style = null;
        if ( isHighlighted )
            style = GUI.skin.customStyles[(int)CustomStyle.Tab];
        else if ( this.getGUIStyleForItemDelegate != null )
            style = this.getGUIStyleForItemDelegate( Item );
        bool wasClicked = style != null ? GUI.Button( ItemRect, string.Empty, style ) : GUI.Button( ItemRect, string.Empty );

        ZenmevelGUIContent content = this.GetContentForItem( Item );
        if ( content == null )
            return wasClicked;

        if ( content.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint )
        {
            float left = ItemRect.x + ( ( ItemRect.width - content.BottomImage.width ) / 2 ) + content.BottomImageOffset.X;
            float top = ItemRect.y + ( ( ItemRect.height - content.BottomImage.height ) / 2 ) + content.BottomImageOffset.Y;
            Game.Instance.renderer.DrawGUITexture( content.BottomImage, left, top );
        }

        Color textColor = isHighlighted ? ColorMath.Yellow : content.TextMainColor;
        if ( content.Text != null && content.Text.Length > 0 )
        {
            // A text offset places the text at that point of the cell; without one the text is
            // centred vertically, and horizontally when CenterTextHorizontally is set.
            if ( content.TextOffset.X != 0 || content.TextOffset.Y != 0 )
            {
                Rect textRect = new Rect( ItemRect.x + content.TextOffset.X, ItemRect.y + content.TextOffset.Y, ItemRect.width - content.TextOffset.X, ItemRect.height - content.TextOffset.Y );
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( textRect, content.Text, content.TextFont, false, false, textColor );
            }
            else
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( ItemRect, content.Text, content.TextFont, this.CenterTextHorizontally, true, textColor );
        }
        if ( content.SecondaryText != null && content.SecondaryText.Length > 0 )
        {
            Rect secondaryRect = new Rect( ItemRect.x + content.SecondaryTextOffset.X, ItemRect.y + content.SecondaryTextOffset.Y, ItemRect.width - content.SecondaryTextOffset.X, ItemRect.height - content.SecondaryTextOffset.Y );
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( secondaryRect, content.SecondaryText, content.SecondaryTextFont, false, false, textColor );
        }
        return wasClicked;
    }
}

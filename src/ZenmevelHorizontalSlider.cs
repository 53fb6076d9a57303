using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks one item of a list by position along a horizontal track: the left end is the first
/// item and the right end the last. A press or drag on the track of an enabled slider selects the
/// nearest item. The selected value can be shown as text at the right end.
/// </summary>
public class ZenmevelHorizontalSlider<ItemType> : AbstractZenmevelControl
{
    private readonly List<ItemType> items = new List<ItemType>();
    /// <summary>
    /// Index into items; -1 means nothing selected.
    /// </summary>
    private int selectedIndex = -1;
    /// <summary>
    /// Width at the right end of the control used for the value text; 0 shows no value.
    /// </summary>
    private readonly int valueLabelWidth;
    private readonly Action<ItemType> selectionChangedDelegate;
    private readonly Func<ItemType, string> itemToTextDelegate;

    public ZenmevelHorizontalSlider( int ValueLabelWidth, Action<ItemType> SelectionChangedDelegate, Func<ItemType, string> ItemToTextDelegate )
    {
        this.valueLabelWidth = ValueLabelWidth;
        this.selectionChangedDelegate = SelectionChangedDelegate;
        this.itemToTextDelegate = ItemToTextDelegate;
    }

    /// <summary>
    /// A new list drops the selection.
    /// </summary>
    public void SetItems( IEnumerable<ItemType> Items )
    {
        this.items.Clear();
        if ( Items != null )
            this.items.AddRange( Items );
        this.selectedIndex = -1;
    }

    public List<ItemType> GetItems()
    {
        return this.items;
    }

    /// <summary>
    /// Selects the first entry equal to the item, or nothing when it is not in the list.
    /// </summary>
    public void SetSelectedItem( ItemType NewSelectedItem )
    {
        this.selectedIndex = this.items.IndexOf( NewSelectedItem );
    }

    public void SetSelectionToFirstItemIfCurrentlyNull()
    {
        if ( this.selectedIndex == -1 && this.items.Count > 0 )
            this.selectedIndex = 0;
    }

    public ItemType GetSelectedItem()
    {
        if ( this.selectedIndex < 0 || this.selectedIndex >= this.items.Count )
            return default( ItemType );
        return this.items[this.selectedIndex];
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect bounds = this.GetBounds( ParentBounds );
        Rect trackBounds = new Rect( bounds.x, bounds.y, bounds.width - this.valueLabelWidth, bounds.height );

        GUI.Box( trackBounds, string.Empty, GUI.skin.button );

        if ( this.items.Count > 0 )
        {
            Event current = Event.current;
            if ( this.IsEnabled && ( current.type == EventType.MouseDown || current.type == EventType.MouseDrag ) && trackBounds.Contains( current.mousePosition ) )
            {
                // Example: 11 items on a 200 wide track put one step every 20 pixels, so a press
                // at x 50 from the left picks index 3 (2.5 rounded up).
                float fraction = ( current.mousePosition.x - trackBounds.x ) / trackBounds.width;
                int newIndex = Mathf.Clamp( Mathf.RoundToInt( fraction * ( this.items.Count - 1 ) ), 0, this.items.Count - 1 );
                if ( newIndex != this.selectedIndex )
                {
                    this.selectedIndex = newIndex;
                    if ( this.selectionChangedDelegate != null )
                        this.selectionChangedDelegate( this.items[newIndex] );
                }
            }

            if ( this.selectedIndex >= 0 && this.selectedIndex < this.items.Count )
            {
                // The thumb is a narrow box at the selected step.
                const float thumbWidth = 10;
                float step = this.items.Count > 1 ? (float)this.selectedIndex / ( this.items.Count - 1 ) : 0;
                Rect thumbBounds = new Rect( trackBounds.x + step * ( trackBounds.width - thumbWidth ), trackBounds.y, thumbWidth, trackBounds.height );
                GUI.Box( thumbBounds, string.Empty, GUI.skin.button );

                if ( this.valueLabelWidth > 0 )
                {
                    ItemType selected = this.items[this.selectedIndex];
                    string valueText = this.itemToTextDelegate != null ? this.itemToTextDelegate( selected ) : ( selected == null ? string.Empty : selected.ToString() );
                    Rect valueBounds = new Rect( trackBounds.xMax + 5, bounds.y, this.valueLabelWidth - 5, bounds.height );
                    ZenmevelGUIManager.Instance.DrawTextViaRenderer( valueBounds, valueText, FontType.LightNormalNowrap, false, true );
                }
            }
        }

        this.TryMouseoverEvent( bounds, MousePositionFromTopLeft );
    }
}

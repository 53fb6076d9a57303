using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button set whose items can be selected. A click toggles the item; with AllowMultiSelect off
/// it becomes the only selected item instead. Selected items are drawn highlighted unless
/// SuppressHighlightStyleForSelectedItems is set.
/// </summary>
public class ZenmevelButtonToggleSet<ItemType> : ZenmevelButtonSet<ItemType>
{
    /// <summary>
    /// Parallel to items: entry i tells whether items[i] is selected.
    /// </summary>
    private readonly List<bool> selectionStates = new List<bool>();

    public bool AllowMultiSelect = true;
    public bool SuppressHighlightStyleForSelectedItems = false;

    public ZenmevelButtonToggleSet( ZenmevelSize SizePerItem, ZenmevelButtonSetItemClicked<ItemType> ItemClickedDelegate, Func<ItemType, ZenmevelGUIContent> ItemToGUIContentDelegate )
        : base( SizePerItem.Height, ItemClickedDelegate, ItemToGUIContentDelegate )
    {
        this.SetSizePerItem( SizePerItem );
    }

    public override void AddItem( ItemType Item )
    {
        base.AddItem( Item );
        this.selectionStates.Add( false );
    }

    /// <summary>
    /// Removing the items also drops their selection.
    /// </summary>
    public override void ClearItems()
    {
        base.ClearItems();
        this.selectionStates.Clear();
    }

    private static bool GetAreSame( ItemType Left, ItemType Right )
    {
        if ( Left == null )
            return Right == null;
        return Right != null && Left.Equals( Right );
    }

    /// <summary>
    /// Selects every entry equal to Item; an item not in the list is ignored.
    /// </summary>
    public void AddSelectedItem( ItemType Item )
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            if ( GetAreSame( this.items[i], Item ) )
                this.selectionStates[i] = true;
        }
    }

    public void AddSelectedItems( IEnumerable<ItemType> Items )
    {
        foreach ( ItemType item in Items )
            this.AddSelectedItem( item );
    }

    public void RemoveSelectedItem( ItemType Item )
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            if ( GetAreSame( this.items[i], Item ) )
                this.selectionStates[i] = false;
        }
    }

    public void ClearSelection()
    {
        for ( int i = 0; i < this.selectionStates.Count; i++ )
            this.selectionStates[i] = false;
    }

    public void SetAllSelected()
    {
        for ( int i = 0; i < this.selectionStates.Count; i++ )
            this.selectionStates[i] = true;
    }

    public bool GetHasSelectedItem( ItemType Item )
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            if ( this.selectionStates[i] && GetAreSame( this.items[i], Item ) )
                return true;
        }
        return false;
    }

    public int SelectedItemCount
    {
        get
        {
            int count = 0;
            for ( int i = 0; i < this.selectionStates.Count; i++ )
            {
                if ( this.selectionStates[i] )
                    count++;
            }
            return count;
        }
    }

    /// <summary>
    /// The selected items, in list order.
    /// </summary>
    public IEnumerable<ItemType> GetSelectedItems()
    {
        for ( int i = 0; i < this.items.Count; i++ )
        {
            if ( this.selectionStates[i] )
                yield return this.items[i];
        }
    }

    protected override bool GetIsItemHighlighted( int Index )
    {
        return this.selectionStates[Index] && !this.SuppressHighlightStyleForSelectedItems;
    }

    protected override void HandleItemClicked( int Index )
    {
        if ( this.AllowMultiSelect )
            this.selectionStates[Index] = !this.selectionStates[Index];
        else
        {
            this.ClearSelection();
            this.selectionStates[Index] = true;
        }
    }
}

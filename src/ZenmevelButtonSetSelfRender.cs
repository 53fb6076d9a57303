using UnityEngine;

/// <summary>
/// A button set whose items draw themselves (game buttons, planetary summary entries). Null items
/// leave their cell empty and cannot be clicked.
/// </summary>
public class ZenmevelButtonSetSelfRender : ZenmevelButtonSet<IBoundedSelfRenderer>
{
    /// <summary>
    /// Which window the set sits in. Hover is tested in screen space against the item cells, so
    /// both windows are handled the same way.
    /// </summary>
    public ZenmevelButtonSetSelfRenderMouseoverCorrectionType MouseoverCorrectionType;

    public ZenmevelButtonSetSelfRender( int HeightPerItem, ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> ItemClickedDelegate )
        : base( HeightPerItem, ItemClickedDelegate, null )
    {
    }

    public void SetWidthPerItem( int WidthPerItem )
    {
        this.widthPerItem = WidthPerItem;
    }

    protected override bool RenderItem( IBoundedSelfRenderer Item, int Index, Rect ItemRect )
    {
        if ( Item == null )
            return false;
        bool wasClicked = GUI.Button( ItemRect, string.Empty );
        Item.RenderSelf( ItemRect, this.IsEnabled );
        return wasClicked;
    }
}

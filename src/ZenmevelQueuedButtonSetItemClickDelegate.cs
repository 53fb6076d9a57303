/// <summary>
/// A queued click on one item of a button set, with the item and whether it was a double click.
/// </summary>
public class ZenmevelQueuedButtonSetItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    private readonly ZenmevelButtonSetItemClicked<T> clickDelegate;
    private readonly T item;
    private readonly bool isDoubleClick;

    public ZenmevelQueuedButtonSetItemClickDelegate( ZenmevelButtonSetItemClicked<T> ClickDelegate, T Item, bool IsDoubleClick )
    {
        this.clickDelegate = ClickDelegate;
        this.item = Item;
        this.isDoubleClick = IsDoubleClick;
    }

    public override void Execute()
    {
        if ( this.clickDelegate != null )
            this.clickDelegate( this.item, this.isDoubleClick );
    }
}

/// <summary>
/// A queued selection change of a dropdown, with the new and the former item.
/// </summary>
public class ZenmevelQueuedSingleSelectItemClickDelegate<T> : ZenmevelQueuedClickDelegate
{
    private readonly ZenmevelSingleSelectSelectionChangedDelegate<T> selectionChangedDelegate;
    private readonly T item;
    private readonly T oldItem;

    public ZenmevelQueuedSingleSelectItemClickDelegate( ZenmevelSingleSelectSelectionChangedDelegate<T> SelectionChangedDelegate, T Item, T OldItem )
    {
        this.selectionChangedDelegate = SelectionChangedDelegate;
        this.item = Item;
        this.oldItem = OldItem;
    }

    public override void Execute()
    {
        if ( this.selectionChangedDelegate != null )
            this.selectionChangedDelegate( this.item, this.oldItem );
    }
}

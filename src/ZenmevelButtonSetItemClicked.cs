/// <summary>
/// Gets the clicked item; IsDoubleClick is true when Event.current.clickCount exceeded one.
/// </summary>
public delegate void ZenmevelButtonSetItemClicked<T>( T Item, bool IsDoubleClick );

/// <summary>
/// Returns an int from the item, its value before the click and the click type.
/// </summary>
public delegate int ZenmevelButtonSpinnerClickDelegate<T>( T Item, int ValueBeforeClick, ClickType MouseClickType );

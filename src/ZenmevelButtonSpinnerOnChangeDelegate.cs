/// <summary>
/// Takes an item together with a new int value for that item.
/// </summary>
public delegate void ZenmevelButtonSpinnerOnChangeDelegate<T>( T Item, int NewValue );

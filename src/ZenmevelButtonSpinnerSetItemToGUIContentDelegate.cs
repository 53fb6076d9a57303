/// <summary>
/// Builds the content shown for an item from the item and an int value.
/// </summary>
public delegate ZenmevelGUIContent ZenmevelButtonSpinnerSetItemToGUIContentDelegate<T>( T Item, int Value );

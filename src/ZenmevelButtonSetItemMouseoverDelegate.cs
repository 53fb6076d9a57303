/// <summary>
/// Called while drawing, once for each item whose visible cell is under the mouse.
/// </summary>
public delegate void ZenmevelButtonSetItemMouseoverDelegate<T>( T Item );

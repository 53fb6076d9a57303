/// <summary>
/// Draws a queued window's content from its left X and top Y.
/// </summary>
public delegate void ZenmevelQueuedWindowDelegate( int WindowLeftX, int WindowTopY );

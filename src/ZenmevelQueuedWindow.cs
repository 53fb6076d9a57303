using UnityEngine;

/// <summary>
/// One window box queued for drawing during the current GUI call: its bounds, tier and style, and
/// the delegate that draws its content once the box is drawn.
/// </summary>
public class ZenmevelQueuedWindow
{
    public Rect Bounds;
    public WindowOrderTier OrderTier;
    public GUIStyle Style;
    public ZenmevelQueuedWindowDelegate ContentGenerationDelegate;
    /// <summary>
    /// The window that queued itself, or null for dropdowns and tooltips.
    /// </summary>
    public AbstractZenmevelWindow WindowObject;
    public bool ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow;

    private ZenmevelQueuedWindow()
    {
    }

    public static ZenmevelQueuedWindow Create( Rect Bounds, WindowOrderTier OrderTier, GUIStyle Style, ZenmevelQueuedWindowDelegate ContentGenerationDelegate, AbstractZenmevelWindow WindowObject )
    {
        ZenmevelQueuedWindow window = new ZenmevelQueuedWindow();
        window.Bounds = Bounds;
        window.OrderTier = OrderTier;
        window.Style = Style;
        window.ContentGenerationDelegate = ContentGenerationDelegate;
        window.WindowObject = WindowObject;
        // Windows take part in strict z-order handling unless they say otherwise.
        if ( WindowObject != null )
            window.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = WindowObject.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow;
        return window;
    }
}

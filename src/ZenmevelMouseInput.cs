/*
 * Tracks a single pointer state: Update takes screen coordinates, stores them, maps them to a
 * world point, and records whether the pointer is over a shown GUI window, keeping the previous
 * answer as well. Optional edge-scrolling debug output wraps the update in before and after
 * snapshots written to an info file. ForGUI_GetClickType reads the current GUI event instead of
 * this stored state.
 */
using UnityEngine;

public class ZenmevelMouseInput
{
	public bool InsideGUIWindow = false;//true if the mouse is over a GUI window. False otherwise!
    public bool PreviousUpdateWasInsideGUIWindow = false;

	public bool LeftBeingHeldDown = false;
	public bool RightBeingHeldDown = false;
	public bool MiddleBeingHeldDown = false;

	public ZenmevelPoint ScreenPoint = ZenmevelPoint.Create( 0, 0 );
	public ZenmevelPoint WorldPoint = ZenmevelPoint.Create( 0, 0 );

	private ZenmevelMouseInput()
	{
	}

	/// <summary>
	/// The constructor is private, so this shared field is the only instance the shown code ever
	/// creates.
	/// </summary>
	public static readonly ZenmevelMouseInput NonGUIInstance = new ZenmevelMouseInput(); // ONLY FOR 3D CLICKING FROM NON-GUI CONTEXT

	public void Update( int X, int Y )
	{
        // The builder exists only while both debug flags are on, and every later use sits behind
        // the same check.
        System.Text.StringBuilder debugBuilderForEdgeScrollingDebugging = null;
        if (Game.Instance.GameSettings.EnableEdgeScrollingDebugging && Game.Instance.DebugOutputOn)
        {
            debugBuilderForEdgeScrollingDebugging = new System.Text.StringBuilder();
            debugBuilderForEdgeScrollingDebugging.Append("ZenmevelMouseInput.Update(), game second: ").AppendLine(Game.Instance.GameSecond.ToString());
            debugBuilderForEdgeScrollingDebugging.Append("PreUpdate ScreenPoint: ").AppendLine(this.ScreenPoint.ToString());
            debugBuilderForEdgeScrollingDebugging.Append("PreUpdate WorldPoint: ").AppendLine(this.WorldPoint.ToString());
        }

		switch ( Application.platform )
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.OSXDashboardPlayer:
				// On the macOS platforms a (0,0) reading is ignored completely, leaving the screen
				// point, world point and both window flags as they were.
				if ( X == 0 && Y == 0 )
				{
                    if (Game.Instance.GameSettings.EnableEdgeScrollingDebugging && Game.Instance.DebugOutputOn)
                    {
                        debugBuilderForEdgeScrollingDebugging.AppendLine("Cancelled for zero,zero mouse coordinate.");
                        Configuration.WriteToInfoFile("EdgeScrollingDebuggingInfo.txt", debugBuilderForEdgeScrollingDebugging.ToString());
                    }
                    return; //early eject, it always comes back as zero on first run for some reason
				}
				break;
		}



		ScreenPoint.X = X;
		ScreenPoint.Y = Y;

		// The world point is always recomputed from the new screen point, so the two stay in step.
		WorldPoint = Game.Instance.PointFromCursor( ScreenPoint );

        // This copy has to come before InsideGUIWindow is recomputed, so that callers can tell
        // when the pointer has just entered or left a window.
        this.PreviousUpdateWasInsideGUIWindow = InsideGUIWindow;
        if (ZenmevelGUIManager.Instance.GetIsZenmevelPointWithinAShownWindow(ScreenPoint))
		{
			InsideGUIWindow = true;
		}
		else
		{
			InsideGUIWindow = false;
		}

        if (Game.Instance.GameSettings.EnableEdgeScrollingDebugging && Game.Instance.DebugOutputOn)
        {
            debugBuilderForEdgeScrollingDebugging.Append("PostUpdate ScreenPoint: ").AppendLine(this.ScreenPoint.ToString());
            debugBuilderForEdgeScrollingDebugging.Append("PostUpdate WorldPoint: ").AppendLine(this.WorldPoint.ToString());
            Configuration.WriteToInfoFile("EdgeScrollingDebuggingInfo.txt", debugBuilderForEdgeScrollingDebugging.ToString());
        }
    }

	public override string ToString()
	{
        // The mouse button flags and the two points are listed one per line; the window flags are
        // left out.
        return "LeftBeingHeldDown: " + LeftBeingHeldDown + "\nRightBeingHeldDown: " + RightBeingHeldDown + "\nMiddleBeingHeldDown: " + MiddleBeingHeldDown + "\nScreenPoint: " + ScreenPoint + "\nWorldPoint: " + WorldPoint;
    } 

	/// <summary>
	/// Only valid while Event.current is set, i.e. inside GUI event handling. When SwapMouseButtons is
	/// active, buttons 0 and 1 are reported swapped; button 2 stays Middle either way.
	/// </summary>
	public ClickType ForGUI_GetClickType()
	{
        if (Game.Instance.ActiveKeyBinds[(int)KeyBind.SwapMouseButtons])
        {
            switch (Event.current.button)
            {
                case 0: return ClickType.Right;
                case 1: return ClickType.Left;
                case 2: return ClickType.Middle;
                default: return ClickType.Unrecognized;
            }
        }
        switch (Event.current.button)
		{
			case 0: return ClickType.Left;
			case 1: return ClickType.Right;
			case 2: return ClickType.Middle;
			default: return ClickType.Unrecognized;
		}
	}

}

/*
 * Keeps one shared instance that owns the game's immediate-mode GUI: the registered windows, the
 * floating side-of-screen controls, the single active textbox and expanded dropdown, the per-frame
 * tooltip text and a local message list. Other code shows or hides windows by setting their
 * ShouldBeDrawnNextGUIFrame flag, and most query methods scan AllWindows for flagged windows that
 * have a given property. DrawGUI, called every GUI frame, renders the floating controls and the
 * flagged windows, then queues the expanded dropdown and the tooltip into tiered z-order slots and
 * draws those slots last. Tooltip lines and a queued click delegate are collected while windows
 * render and are used up at the end of that same DrawGUI call, so they must be supplied again on
 * each call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Zenmevel.Universal;

/// <summary>
/// <para>This class manages the on screen GUI. There can be one win class per instance</para>
/// </summary>
public class ZenmevelGUIManager
{
    /// <summary>  
    /// <para>The width in pixels of a GUI Window scrollbar.</para>  
    /// </summary>
    public const int SCROLLBAR_WIDTH = 20;

    /// <summary>  
    /// <para>The height in pixels of a GUI Window scrollbar.</para>  
    /// </summary>
    public const int SCROLLBAR_HEIGHT = 20;

    /// <summary>  
    /// <para>The number of pixels between the edge of the window and the edge of the screen.</para>  
    /// </summary>
    public const int NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW =10;

    /// <summary>  
    /// <para>The number of pixels between each window.</para>  
    /// </summary>
    public const int NECESSARY_SPACE_BETWEEN_WINDOWS = 15;

    /// <summary>  
    /// <para>The local instance of this manager.</para>  
    /// </summary>
    public static ZenmevelGUIManager Instance = new ZenmevelGUIManager( );
    /// <summary>
    /// Private so that the static Instance field is the only way to reach the manager.
    /// </summary>
    private ZenmevelGUIManager( )
    {
        
    }

    /// <summary>
    /// DrawGUI resets this to zero on the last OnGUI call before an actual repaint.
    /// </summary>
    public float DeltaTimeSinceLastRepaint;

    /// <summary>
    /// Read only by ShowLastShownWindowOrThis; it is not assigned in this class.
    /// </summary>
    public AbstractZenmevelWindow LastShownWindow;

    private GUISkin lastSkinSet;

    /// <summary>
    /// The cached skin and the live GUI.skin are both compared, so the skin is reassigned when
    /// other code changed GUI.skin after the last call, even though the cache still matches.
    /// </summary>
    public void EnsureSkinIsSet( GUISkin Skin )
    {
        if ( this.lastSkinSet != Skin || GUI.skin != Skin )
        {
            GUI.skin = Skin;
            this.lastSkinSet = Skin;
        }
    }
#region window management

    /// <summary>
    /// One counter per tier, indexed by the tier cast to int. It is static, so IDs keep counting
    /// across every use of GetNextWindowIDForTier.
    /// </summary>
    private static int[] NextWindowIDsByTier = new int[ 5 ];
    /// <summary>
    /// Width of each tier's ID block: tier n hands out IDs starting at n * 1000000.
    /// </summary>
    private const int MAX_WINDOW_IDS_PER_TIER = 1000000;
    /// <summary>  
    /// <para>Call this to show a window.</para>  
    /// </summary>
    public void ShowWindow( AbstractZenmevelWindow Window )
    {
        // A null window is ignored rather than throwing.
        if ( Window == null )
            return;

        // Only raises the flag; the window is actually rendered by the next DrawGUI call.
        Window.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Window is touched only when LastShownWindow is null; otherwise the argument is ignored.
    /// </summary>
    public void ShowLastShownWindowOrThis( AbstractZenmevelWindow Window )
    {
        if ( LastShownWindow != null )
            LastShownWindow.ShouldBeDrawnNextGUIFrame = true;
        else
            Window.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Holds a single snapshot. Each push clears it first, so pushes do not nest.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> lastPushedWindowSet = new List<AbstractZenmevelWindow>();
    /// <summary>
    /// Records which windows are currently flagged for drawing but does not hide them; callers
    /// usually hide afterwards and restore with PopAndShowLastPushedWindowSet.
    /// </summary>
    public void PushCurrentVisibleWindowSet( )
    {
        lastPushedWindowSet.Clear( );
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( window.ShouldBeDrawnNextGUIFrame )
                lastPushedWindowSet.Add( window );
        }
    }

    /// <summary>
    /// Re-shows every recorded window and then empties the snapshot, so a second pop does nothing.
    /// Windows opened after the push stay as they are.
    /// </summary>
    public void PopAndShowLastPushedWindowSet( )
    {
        for ( int i = 0; i < lastPushedWindowSet.Count; i++ )
        {
            AbstractZenmevelWindow window = lastPushedWindowSet[i];
            this.ShowWindow( window );
        }
        lastPushedWindowSet.Clear( );
    }
    public void HideAllWindows( )
    {
        this.HideAllWindows( false );
    }
    /// <summary>
    /// Only windows with CanBeAutoClosed are hidden unless ReallyForceCloseEverything is true. The
    /// expanded dropdown and active textbox are always cleared, even when no window was hidden.
    /// </summary>
    public void HideAllWindows( bool ReallyForceCloseEverything )
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( window.ShouldBeDrawnNextGUIFrame )
            {
                if ( window.CanBeAutoClosed || ReallyForceCloseEverything )
                    window.ShouldBeDrawnNextGUIFrame = false;
            }
        }
        this.CloseExpandedDropdownAndActiveTextbox( );
    }
    /// <summary>
    /// Unlike HideAllWindows, this leaves the expanded dropdown and the active textbox alone.
    /// </summary>
    public void HideAnyVisibleInterruptWindows( )
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( window.ShouldBeDrawnNextGUIFrame && window.IsInterruptWindow )
                window.ShouldBeDrawnNextGUIFrame = false;
        }
    }

    /// <summary>
    /// Returns true on the first flagged window marked IsPopupAndShouldPreventOtherInput; false
    /// when none are flagged or AllWindows is empty.
    /// </summary>
    public bool GetIsPopupBlockingOtherInput( )
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( window.ShouldBeDrawnNextGUIFrame && window.IsPopupAndShouldPreventOtherInput )
                return true;
        }
        return false;
    }

    /// <summary>  
    /// <para>Hides the floating controls completely.</para>  
    /// </summary>
    public void HideFloatingControls( )
    {
        // Read by GetIsPointWithinAShownWindow and DrawGUI; hidden floating controls are neither
        // drawn nor hit-tested.
        this.shouldShowFloatingControls = false;
    }
    /// <summary>  
    /// <para>Shows the floating controls if they are not hidden.</para>  
    /// </summary>  
    public void ShowFloatingControls( )
    {
        this.shouldShowFloatingControls = true;
    }

    /// <summary>  
    /// <para>Each window will have another a consistent, unique ID based on its tier and the order it registers.</para>  
    /// </summary>  
    public static int GetNextWindowIDForTier( WindowOrderTier Tier )
    {
        // Example: with Tier cast to 2 and its counter at 3, this returns 2 * 1000000 + 3 =
        // 2000003 and moves the counter to 4. IDs stay inside their tier's block only while a
        // tier's counter is below 1000000.
        int id = NextWindowIDsByTier[(int)Tier] + (int)Tier * (MAX_WINDOW_IDS_PER_TIER);
        NextWindowIDsByTier[(int)Tier]++;
        return id;
    }

    /// <summary>  
    /// <para>Check to see if there are any active windows.  </para>  
    /// </summary>  
    public bool GetHasOpenWindow( bool IncludePaletteStyleWindows, bool IncludeWindowsThatAllowTitleScreenWindowOpeningButtons, bool IncludeWindwosThatAllowSettingsButton )
    {
        // Tooltip-style windows never count. Each Include flag that is false skips windows that
        // have the matching property, so a window with several of those properties is skipped if
        // any one of its flags is false. Example: with all three flags false, only a flagged
        // window that is neither palette-style nor allows either button returns true.
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            if ( win.ShouldBeDrawnNextGUIFrame && !win.IsTooltipStyleWindow )
            {
                if ( !IncludePaletteStyleWindows && win.IsPaletteStyleWindow )
                    continue;
                if ( !IncludeWindowsThatAllowTitleScreenWindowOpeningButtons && win.AllowsTitleScreenWindowOpeningButtons )
                    continue;
                if ( !IncludeWindwosThatAllowSettingsButton && win.AllowsSettingsButton )
                    continue;

                return true;
            }
        }
        return false;
    }

    /// <summary>  
    /// <para>Check to see if there are any active interrupt windows.  </para>  
    /// </summary>  
    public bool GetHasOpenInterruptWindow( )
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            if ( win.ShouldBeDrawnNextGUIFrame && win.IsInterruptWindow )
                return true;
        }
        return false;
    }
    /// <summary>  
    /// <para>Check to see if there are any active centered darkness windows.  </para>  
    /// </summary>  
    public bool GetHasOpenDarknessWindow( )
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            if ( win.ShouldBeDrawnNextGUIFrame && win.IsCenteredDarkness )
                return true;
        }
        return false;
    }

    /// <summary> 
    /// <para>Check to see if there are any active windows that contain textboxes.</para>  
    /// </summary>  
    public bool GetHasOpenTextboxWindow( )
    {
        // A visible window counts if it declares ContainsTextbox, or if it reports the current
        // ActiveTextbox as one of its own controls through GetContainsControl.
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            if ( !win.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( win.ContainsTextbox )
                return true;
            else if ( ZenmevelGUIManager.Instance.ActiveTextbox != null && win.GetContainsControl( ZenmevelGUIManager.Instance.ActiveTextbox ) )
                return true;
        }
        return false;
    }

    /// <summary> 
    /// <para>The active dropdown is not considered part of the window that rendered it, unless the window itself has overridden GetContainsControl to check it</para>  
    /// </summary>  
    public AbstractZenmevelControl ExpandedDropdown = null;

    /// <summary>
    /// Used both as the queued dropdown slot's bounds and to decide whether the mouse is over the
    /// dropdown when placing a tooltip; it is not assigned in this class.
    /// </summary>
    public Rect ExpandedDropdownWindowBounds;

    /// <summary>
    /// DrawGUI rewrites this on every call. While it is true, AddLineToNextTooltip accepts only
    /// DropdownItem lines.
    /// </summary>
    public bool RenderedExpandedDropdownLastFrame;

    /// <summary>
    /// Changed here only when CloseExpandedDropdownAndActiveTextbox actually closes a dropdown.
    /// </summary>
    public DateTime LastDropdownExpandedChangedTime = DateTime.Now;

    /// <summary> 
    /// <para>Check to see if there is an active window that suppresses the GameHUD, OR if the GameHUD has been set to disabled.</para>  
    /// </summary>  
    public bool GetHasOpenGameHUDSuppressingWindow( )
    {
        // A disabled HUD counts as suppressed even when no window is open.
        if ( !Game.Instance.IsHUDEnabled )
            return true;

        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            if ( win.ShouldBeDrawnNextGUIFrame && win.SuppressesGameHUD )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each flagged window has false and then true assigned, in that order, so it ends flagged
    /// visible. Windows that are not flagged are untouched.
    /// </summary>
    public void ReOpenOpenWindows( )
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            if ( win.ShouldBeDrawnNextGUIFrame )
            {
                win.ShouldBeDrawnNextGUIFrame = false;
                win.ShouldBeDrawnNextGUIFrame = true;
            }
        }
    }

    /// <summary>  
    /// <para>Checks all the shown windows that consume mouse clicks, the expanded dropdown, and the visible floating controls.</para>  
    /// </summary>  
    public bool GetIsPointWithinAShownWindow( Vector2 Point )
    {
        // Checks, in order: whether any GUI renders at all, visible windows that consume clicks,
        // the expanded dropdown's last popup content bounds, and the visible floating controls.
        // The dropdown is still checked when floating controls are hidden.
        if(!this.ShouldRenderAnyGUI)
            return false;
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            if ( !win.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( !win.ShouldConsumeMouseClicksWithinThemBeforeGameDoes )
                continue;
            if ( win.Bounds.Contains( Point ) )
                return true;
        }
        if ( this.ExpandedDropdown != null )
        {
            if ( this.ExpandedDropdown.GetLastPopupContentBounds( ).Contains( Point ) )
                return true;
        }

        if ( !this.shouldShowFloatingControls )
            return false;

        for ( int i = 0; i < this.FloatingControls.Count; i++ )
        {
            AbstractZenmevelControl control = this.FloatingControls[i];
            if ( !control.IsVisible )
                continue;
            if ( control.childBounds.Contains( Point ) )
                return true;
        }
        return false;
    }

    /// <summary>  
    /// <para>Just like <see cref="GetIsPointWithinAShownWindow(Vector2)"/> but this one takes an ZenmevelPoint struct instead.</para>  
    /// </summary>  
    public bool GetIsZenmevelPointWithinAShownWindow( ZenmevelPoint ZenmevelPoint )
    {
        // Only converts the point; the check itself is the same.
        return this.GetIsPointWithinAShownWindow( new Vector2( ZenmevelPoint.X, ZenmevelPoint.Y ) );
    }

    #endregion

#region global textboxes

    /// <summary>  
    /// <para>The current active textbox control, if there is any. Only one textbox can be open at a time, and it is always global for the entire GUI.</para>  
    /// </summary>  
    public AbstractZenmevelControl ActiveTextbox = null;


    /// <summary>
    /// The timestamp moves only when a dropdown was actually expanded. Clearing both fields
    /// together keeps a stale textbox or dropdown from surviving a window being hidden.
    /// </summary>
    public void CloseExpandedDropdownAndActiveTextbox( )
    {
        if ( this.ExpandedDropdown != null )
            LastDropdownExpandedChangedTime = DateTime.Now;
        this.ExpandedDropdown = null;
        this.ActiveTextbox = null;
    }

    #endregion

#region tooltips
    /// <summary>  
    /// <para>Adds a line to the tooltip rendered in the next GUI frame. Since the tooltip text is reset every frame, standard practice is to call this whenever a control's childBounds contains the current mouse position.</para>  
    /// </summary>
    public void AddLineToNextTooltip( string Line )
    {
        // Every overload funnels into the five-argument version, with the LightNormal font and
        // anchor (0,0), meaning cursor-relative, as defaults.
        this.AddLineToNextTooltip( Line, TooltipLinePriorityType.Normal );
    }

    public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType )
    {
        this.AddLineToNextTooltip( Line, FontType.LightNormal, PriorityType, 0, 0 );
    }

    public void AddLineToNextTooltip( string Line, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY )
    {
        this.AddLineToNextTooltip( Line, FontType.LightNormal, PriorityType, AnchorX, AnchorY );
    }

    public void AddLineToNextTooltip( string Line, FontType Font, TooltipLinePriorityType PriorityType )
    {
        this.AddLineToNextTooltip( Line, Font, PriorityType, 0, 0 );
    }

    /// <summary>
    /// Within one DrawGUI call, the first caller to add text owns the tooltip. Later
    /// non-DropdownItem lines are dropped, while DropdownItem lines keep appending. Font and anchor
    /// are overwritten by every accepted line, so the last accepted line's font and anchor apply to
    /// the whole tooltip.
    /// </summary>
    public void AddLineToNextTooltip( string Line, FontType Font, TooltipLinePriorityType PriorityType, int AnchorX, int AnchorY )
    {
        //Don't add NEW tooltip text if something else's text has already been added and rendered. Or we end up with weird interleaving.
        if ( PriorityType != TooltipLinePriorityType.DropdownItem && this.NextToolTipText != null && this.NextToolTipText != string.Empty)
            return;
        // While a dropdown was rendered in the previous call, only its items may add tooltip text.
        if ( PriorityType != TooltipLinePriorityType.DropdownItem && this.RenderedExpandedDropdownLastFrame )
            return;
        if (Line==string.Empty)
            return;


        // These are set before the text is appended, so an accepted line replaces the font and
        // anchor from earlier lines.
        this.NextToolTipFont = Font;
        this.NextToolTipAnchorX = AnchorX;
        this.NextToolTipAnchorY = AnchorY;

        // Example: adding "A" and then a DropdownItem line "B" leaves NextToolTipText as "A\nB".
        if ( this.NextToolTipText == null || this.NextToolTipText.Length == 0 )
        {
            this.NextToolTipText = Line;
        }
        else
        {
            this.NextToolTipText += "\n" + Line;
        }
    }

    /// <summary>
    /// A multi-line tooltip.  This is generally the one that players will think of when they think of tooltips.
    /// </summary>
    private string NextToolTipText = string.Empty;
    /// <summary>
    /// The font to use for the next tooltip line to be rendered
    /// </summary>
    private FontType NextToolTipFont = FontType.LightNormal;
    /// <summary>
    /// <para>Set this to a non-zero integer to have the tooltip render at a specific INTEGER screen coordinate. A value of zero means to use the floating version instead, which will be relative to wherever the cursor is.</para> 
    /// <para>Usually you want the floating version; the static version is primairly used for when you need to always have the tooltip render in the same place. <seealso cref="NextToolTipAnchorY"/></para>
    /// </summary>
    private int NextToolTipAnchorX = 0;
    /// <summary>
    /// <para>See <see cref="NextToolTipAnchorX"/></para>
    /// </summary>
    private int NextToolTipAnchorY = 0;


    /// <summary>
    /// Copies of the Next* values taken in DrawGUI. NextToolTipText is cleared before the queued
    /// tooltip slot is drawn, so TooltipWindowFunctionCall must read these copies.
    /// </summary>
    private string CurrentToolTipText = string.Empty;
    private FontType CurrentToolTipFont = FontType.LightNormal;

    private int CurrentToolTipAnchorX = 0;
    private int CurrentToolTipAnchorY = 0;


    /// <summary>
    /// Starts at -1 in every field and is recomputed whenever DrawGUI shows a tooltip.
    /// </summary>
    private Rect tooltipWindowBoxBounds = new Rect( -1, -1, -1, -1 );
    /// <summary>
    /// The measured text area; TooltipWindowFunctionCall draws into exactly this size.
    /// </summary>
    private ZenmevelSize tooltipSize;

    /// <summary>
    /// Draws the current tooltip text 6 pixels in from the slot's top-left corner, matching the 6 +
    /// 6 padding DrawGUI adds to the box width and height. A renderer is created first if none
    /// exists yet.
    /// </summary>
    private void TooltipWindowFunctionCall( int WindowLeftX, int WindowTopY )
    {
        if ( Game.Instance.renderer == null )
            Game.Instance.renderer = new UnityRenderer();

        if ( this.CurrentToolTipText != null && this.CurrentToolTipText != string.Empty && ContainsNonWhitespace(this.CurrentToolTipText) )
        {
            Game.Instance.renderer.DrawGUIText( this.CurrentToolTipText, WindowLeftX + 6, WindowTopY + 6,
                this.tooltipSize.Width, this.tooltipSize.Height, Color.white, this.CurrentToolTipFont );
        }
    }

    /// <summary>
    /// Only space, newline and tab count as blank; any other character, including a carriage
    /// return, counts as content. An empty string returns false.
    /// </summary>
    private bool ContainsNonWhitespace(string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            switch (text[i])
            {
                case ' ':
                case '\n':
                case '\t':
                    continue;

                default:
                    return true;
            }
        }

        return false;
    }

    #endregion

#region renderer wrappers
    /// <summary>
    /// Same as the six-argument version, with ColorMath.AlmostWhite as the text color.
    /// </summary>
    public void DrawTextViaRenderer( Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically )
    {
        this.DrawTextViaRenderer( Bounds, Text, FontType, CenterHorizontally, CenterVertically, ColorMath.AlmostWhite );
    }
    public void DrawTextViaRenderer( Rect Bounds, string Text, FontType FontType, bool CenterHorizontally, bool CenterVertically, Color Inner )
    {
        // Centering uses the measured size. Example: Bounds.x 100, width 200, text width 50 gives
        // x = round(100 + 150 / 2) = 175. The full bounds width and height are still passed to
        // DrawGUIText.
        ZenmevelSize textSize = Game.Instance.renderer.MeasureGUIText( Text, FontType);
        int x;
        if ( CenterHorizontally )
            x = (int)Mathf.Round( Bounds.x + ( Bounds.width - textSize.Width ) / 2 );
        else
            x = (int)Mathf.Round( Bounds.x );
        int y;
        if ( CenterVertically )
            y = (int)Mathf.Round( Bounds.y + ( Bounds.height - textSize.Height ) / 2 );
        else
            y = (int)Mathf.Round( Bounds.y );

        Game.Instance.renderer.DrawGUIText( Text, x, y, Bounds.width, Bounds.height, Inner, FontType);
    }

    public ZenmevelSize MeasureTextViaRenderer( string Text, FontType FontType )
    {
        return Game.Instance.renderer.MeasureGUIText( Text, FontType);
    }
    /// <summary>
    /// Passes MaxWidth as the wrap width, so the returned height reflects wrapped lines.
    /// </summary>
    public ZenmevelSize MeasureTextViaRenderer( string Text, FontType FontType, int MaxWidth )
    {
        return Game.Instance.renderer.MeasureGUIText(Text, MaxWidth, FontType);
    }
    #endregion

    /// <summary>
    /// A zero vector passed as the scroll argument to each floating control's Render.
    /// </summary>
    private readonly Vector2 FloatingControlsScrollArea = new Vector2( 0, 0 );
    /// <summary>  
    /// <para>The floating controls are outside the purview of windows. They are small controls that are rendered at the side of the screen, such as the HUD hide button and the speed increment/decrement buttons.</para>  
    /// </summary>
    public List<AbstractZenmevelControl> FloatingControls = new List<AbstractZenmevelControl>();
    /// <summary>  
    /// <para>All windows that have been registered, including ones that are currently invisible.</para>  
    /// </summary>
    public List<AbstractZenmevelWindow> AllWindows = new List<AbstractZenmevelWindow>();

    /// <summary>
    /// When false, DrawGUI returns immediately and GetIsPointWithinAShownWindow always returns
    /// false.
    /// </summary>
    public bool ShouldRenderAnyGUI = true;

    private bool shouldShowFloatingControls = true;

    /// <summary>
    /// These four lists are filled once, on the first DrawGUI call; an empty bottomLayerWindows is
    /// the signal that filling has not happened yet.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> bottomLayerWindows = new List<AbstractZenmevelWindow>();
    private readonly List<AbstractZenmevelWindow> popupWindows = new List<AbstractZenmevelWindow>();
    private readonly List<AbstractZenmevelWindow> psuedoTooltipWindows = new List<AbstractZenmevelWindow>();
    private readonly List<AbstractZenmevelWindow> interruptWindows = new List<AbstractZenmevelWindow>();

    /// <summary>
    /// Captured at the start of DrawGUI, before the mouse-up override can change
    /// Event.current.type, so callers see the event as it arrived.
    /// </summary>
    public UnityEngine.EventType InitialEventType = EventType.Ignore;

    /// <summary>
    /// Set by the mouse-up override in DrawGUI: queued slots in this tier and in tiers with smaller
    /// int values get the real event, and slots in tiers with larger values see it as Used.
    /// </summary>
    private WindowOrderTier LowestTierThatMayHandleTheEvent = WindowOrderTier.Bottom;
    private EventType EventTypeToHandle = EventType.Used;

    public KeyCode InitialKeyCode = KeyCode.None;
    public char InitialCharacter = NoCharacterReceived;
    /// <summary>
    /// The null character marks that the current event carried no typed character.
    /// </summary>
    public const char NoCharacterReceived = '\0';
        
    /// <summary>  
    /// <para>Call this every GUI frame to show the GUI.</para>  
    /// </summary>
    public void DrawGUI( )
    {
        // Order matters: the textbox is dropped if its window closed, the input is captured,
        // floating controls and flagged windows render (which fills tooltip text and may queue a
        // click), the dropdown and tooltip are queued, the mouse event is masked by tier, the
        // queued slots are drawn, and finally the queued click delegate runs.
        if ( !this.ShouldRenderAnyGUI )
            return;

        // A textbox whose last window is no longer flagged is dropped. A textbox with no
        // LastDrawnInWindow is kept.
        if ( this.ActiveTextbox != null )
        {
            if ( this.ActiveTextbox.LastDrawnInWindow != null )
            {
                if ( !this.ActiveTextbox.LastDrawnInWindow.ShouldBeDrawnNextGUIFrame )
                    this.ActiveTextbox = null;
            }
        }

        this.InitialEventType = Event.current.type;
        this.InitialKeyCode = Event.current.keyCode;
        this.InitialCharacter = Event.current.character;

        
        // The queue is emptied at the start and at the end, so only slots queued during this call
        // are drawn.
        QueuedWindows.Clear();

        Vector3 EventPosition = (Vector3)Event.current.mousePosition;

        // Computed once, before any window renders, so an interrupt window opened during this pass
        // does not change what this call draws.
        bool hasInterruptWindowOpen = this.GetHasOpenInterruptWindow();

        // Floating controls are skipped while a darkness or interrupt window is open, and they get
        // the full screen as their bounds.
        if ( this.shouldShowFloatingControls && !this.GetHasOpenDarknessWindow( ) && !hasInterruptWindowOpen )
        {
            Rect WindowBounds = new Rect( 0, 0, Game.Instance.ActualWidth, Game.Instance.ActualHeight );
            for ( int i = 0; i < this.FloatingControls.Count; i++ )
            {
                AbstractZenmevelControl floater = this.FloatingControls[i];
                if ( floater.IsVisible )
                    floater.Render( WindowBounds, this.FloatingControlsScrollArea, EventPosition );
            }
        }

        // Lazy one-time setup. GameButtonWindow instances are created first, if none exist, so
        // they can be added to the bottom layer.
        if (this.bottomLayerWindows.Count == 0)
        {
            if (GameButtonWindow.Instances.Count == 0)
                GameButtonWindow.Initialize(); 
            
            this.bottomLayerWindows.Add(AlertsWindow.Instance);
            this.bottomLayerWindows.Add(MessagesWindow.Instance);
            this.bottomLayerWindows.Add(ResourceWindow.Instance);
            this.bottomLayerWindows.Add(PlanetarySummaryWindow.Instance);
            foreach (GameButtonWindow window in GameButtonWindow.Instances)
            {
                this.bottomLayerWindows.Add(window);
            }
            this.bottomLayerWindows.Add(GameSmallButtonWindow.Instance);
            this.bottomLayerWindows.Add(SelectionDescriptionWindow.Instance);

            this.bottomLayerWindows.Add(LobbyOptions.Instance);
            this.bottomLayerWindows.Add(LobbyPlayer.Instance);
            
            this.popupWindows.Add(InGameStatsWindow.Instance);
            this.popupWindows.Add(UnitTypeSelectionWindow.Instance);
            this.popupWindows.Add(InGameMenu.Instance);
            this.popupWindows.Add(SaveGameMenu.Instance);
            this.popupWindows.Add(SettingsMenu.Instance);
            this.popupWindows.Add(InputBindingsMenu.Instance);
            this.popupWindows.Add(ChatPopup.Instance);
            this.popupWindows.Add(TextboxInputPopup.Instance);
            this.popupWindows.Add(PlanetNotesWindow.Instance);
            this.popupWindows.Add(PerPlayerControlsWindow.Instance);
            this.popupWindows.Add(ProfileMenu.Instance);
            this.popupWindows.Add(EditProfileWindow.Instance);
            this.popupWindows.Add(DirectConnectWindow.Instance);
            this.popupWindows.Add(FindLANGameWindow.Instance);
            this.popupWindows.Add(LoadGameMenu.Instance);
            this.popupWindows.Add(UpdateProgress.Instance);
            this.popupWindows.Add(LicenseKeysWindow.Instance);
            this.popupWindows.Add(ContextMenuWindow.Instance);

            this.psuedoTooltipWindows.Add(BonusShipTypeDetailWindow.Instance);
            this.psuedoTooltipWindows.Add(PlanetarySummaryItemDetailWindow.Instance);
            this.psuedoTooltipWindows.Add(ShipDetailWindow.Instance);
            this.psuedoTooltipWindows.Add(BuyTypeDetailWindow.Instance);
            this.psuedoTooltipWindows.Add(TechTypeDetailWindow.Instance);
            this.psuedoTooltipWindows.Add(PlanetDetailWindow.Instance);

            this.interruptWindows.Add(ConfirmPopup.Instance);
            this.interruptWindows.Add(ConnectionStatusWindow.Instance);
            this.interruptWindows.Add(Popup.Instance);
            this.interruptWindows.Add(LoadingWindow.Instance);
        }

        #region pre-GUI logic for special things
        // Pre-GUI logic runs once per frame, on the last OnGUI call before the actual repaint,
        // rather than on every event pass.
        if ( Game.IsLastOnGUICallBeforeActualRepaint )
        {
            LoadingWindow.Instance.PerformPreGUILogic( );

            LobbyPlayer.Instance.PerformPreGUILogic();
            LobbyOptions.Instance.PerformPreGUILogic();

            BonusShipTypeDetailWindow.Instance.PerformPreGUILogic( );

            AlertsWindow.Instance.PerformPreGUILogic( );
            MessagesWindow.Instance.PerformPreGUILogic( );
            PlanetarySummaryWindow.Instance.PerformPreGUILogic( );
            PlanetarySummaryItemDetailWindow.Instance.PerformPreGUILogic( );
            ResourceWindow.Instance.PerformPreGUILogic( );
            SelectionDescriptionWindow.Instance.PerformPreGUILogic( );
            ShipDetailWindow.Instance.PerformPreGUILogic( );
            BuyTypeDetailWindow.Instance.PerformPreGUILogic( );
            TechTypeDetailWindow.Instance.PerformPreGUILogic( );
            PlanetDetailWindow.Instance.PerformPreGUILogic( );

            ManagePlayersMenu.Instance.PerformPreGUILogic();

            ContextMenuWindow.Instance.PerformPreGUILogic();
            MessageLogButtonWindow.Instance.PerformPreGUILogic();
            GalaxyMapHelperWindow.Instance.PerformPreGUILogic();
            foreach (GameButtonWindow windowInstance in GameButtonWindow.Instances)
            {
                windowInstance.PerformPreGUILogic();
            }
            GameSmallButtonWindow.Instance.PerformPreGUILogic();
            MainMenu.Instance.PerformPreGUILogic();
        }
        #endregion

        // Set when any rendered window is always-on-top; this suppresses both the dropdown and the
        // tooltip for this call.
        bool anyWindowAlwaysOnTop = false;
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow win = this.AllWindows[i];
            // This flag is reset only on the first OnGUI call of a frame and only when no
            // interrupt window is open, so it keeps its value while an interrupt window is
            // showing.
            if ( Game.IsFirstOnGUICallOfGUIFrame && !hasInterruptWindowOpen )
                win.WasDrawnLastNonInterruptRepaint = false;

            if ( win.ShouldBeDrawnNextGUIFrame )
            {
                // While an interrupt window is open, only interrupt windows render.
                if ( !hasInterruptWindowOpen || win.IsInterruptWindow )
                {
                    if ( win.NeedsPreShow )
                        win.PreShow( );

                    //if the window is off the top or bottom edge of the screen, move it back on
                    if ( win.Bounds.y < 0 )
                        win.SetY( 0 );
                    else if ( win.Bounds.y > Game.Instance.ActualHeight - 30 )
                        win.SetY( Game.Instance.ActualHeight - 30 );

                    // The clamping keeps the top-left corner between 0 and 30 pixels short of the
                    // screen's right or bottom edge. Example: with an ActualWidth of 1920, x = -50
                    // becomes 0 and x = 1950 becomes 1890.
                    if ( win.Bounds.x < 0 )
                        win.SetX( 0 );
                    else if ( win.Bounds.x > Game.Instance.ActualWidth - 30 )
                        win.SetX( Game.Instance.ActualWidth - 30 );


                    win.Render( EventPosition );


                    // Any key code in the current event is forwarded to every rendered window,
                    // after that window has rendered.
                    if ( Event.current.keyCode != KeyCode.None )
                        win.HandleKeyDown( Event.current.keyCode, Event.current.modifiers );

                    if ( win.IsAlwaysOnTop )
                        anyWindowAlwaysOnTop = true;
                }
            }
        }

        // The dropdown's LastDrawnInWindow is read only when an interrupt window is open, so that
        // a dropdown from a non-interrupt window stays hidden behind it.
        bool shouldActuallyShowDropdown = this.ExpandedDropdown != null && ( !hasInterruptWindowOpen || this.ExpandedDropdown.LastDrawnInWindow.IsInterruptWindow ) && !anyWindowAlwaysOnTop;
        // A tooltip made only of spaces, newlines or tabs is treated as no tooltip.
        bool shouldActuallyShowTooltip = NextToolTipText != null && ContainsNonWhitespace(this.NextToolTipText) && !anyWindowAlwaysOnTop;

        if ( shouldActuallyShowDropdown )
        {
            this.RenderedExpandedDropdownLastFrame = true;
            this.ExpandedDropdown.RenderPopupContent( );
        }
        else
        {
            this.RenderedExpandedDropdownLastFrame = false;
        }

        // All positioning below writes the Current* copies and tooltipWindowBoxBounds; the Next*
        // values are left for clearing.
        if ( shouldActuallyShowTooltip )
        {
            //Tooltips do NOT respect the same darkness windows norms that the rest of the windows do.
            this.CurrentToolTipText = this.NextToolTipText;
            this.CurrentToolTipFont = this.NextToolTipFont;
            this.CurrentToolTipAnchorX = this.NextToolTipAnchorX;
            this.CurrentToolTipAnchorY = this.NextToolTipAnchorY;

            if ( Game.Instance.renderer == null )
                Game.Instance.renderer = new UnityRenderer();

            // Any nonzero anchor coordinate means a fixed position; (0,0) means the tooltip
            // follows the cursor.
            bool anchoredToTooltip = this.CurrentToolTipAnchorX != 0 || this.CurrentToolTipAnchorY != 0;

            bool placeToLeft = true;
            int maxWidth = -1;

            // When the mouse is over the expanded dropdown or a visible context menu, the tooltip
            // is anchored beside that popup on whichever side has more room. Example: on a
            // 1920-wide screen with the popup spanning x 1500 to 1700, the left side has 1490 and
            // the right has 1920 - 10 - 1700 = 210, so the anchor becomes 1495, the tooltip goes
            // to the left, and maxWidth is 1490.
            if ( !anchoredToTooltip ) //float relative to mouse
            {
                //but, if we're hovering over a dropdown or context menu, change our tooltip to be alongside it
                bool hoveringOverPopup = false;
                Rect popupBounds = ZenmevelRectangle.UnityRect_Empty;
                if ( this.ExpandedDropdown != null
                    && ExpandedDropdownWindowBounds.Contains( EventPosition ) )
                {
                    hoveringOverPopup = true;
                    popupBounds = ExpandedDropdownWindowBounds;
                }
                else if ( ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame )
                {
                    if ( ContextMenuWindow.Instance.Bounds.Contains( EventPosition) )
                    {
                        hoveringOverPopup = true;
                        popupBounds = ContextMenuWindow.Instance.Bounds;
                    }
                }

                if ( hoveringOverPopup )
                {
                    anchoredToTooltip = true;
                    
                    int spaceOnLeft = (int)popupBounds.x - NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW;
                    int spaceOnRight = Game.Instance.ActualWidth - NECESSARY_SPACE_BETWEEN_SCREEN_EDGE_AND_WINDOW - (int)popupBounds.xMax;

                    if (spaceOnRight > spaceOnLeft)
                    {
                        this.CurrentToolTipAnchorX = (int)popupBounds.xMax + 5;
                        placeToLeft = false;
                        maxWidth = spaceOnRight;
                    }
                    else
                    {
                        this.CurrentToolTipAnchorX = ( (int)popupBounds.x ) - 5;
                        placeToLeft = true;
                        maxWidth = spaceOnLeft;
                    }

                    // Vertically, the popup-side tooltip follows the mouse.
                    this.CurrentToolTipAnchorY = (int)EventPosition.y;
                }
            }

            int lineWidth;
            // In the anchored case the box starts 250 + 6 pixels left of the anchor, or exactly at
            // it when placed to the right, and 30 pixels below the anchor Y. The wrap width is
            // 250, reduced to maxWidth only when a popup side set one; an explicit anchor leaves
            // maxWidth at -1.
            if ( anchoredToTooltip )
            {
                if ( placeToLeft )
                    this.tooltipWindowBoxBounds.x = CurrentToolTipAnchorX - 250 - 6;
                else
                    this.tooltipWindowBoxBounds.x = CurrentToolTipAnchorX;
                this.tooltipWindowBoxBounds.y = CurrentToolTipAnchorY + 30;

                lineWidth = 250;
                if ( maxWidth >= 0 && lineWidth > maxWidth )
                    lineWidth = maxWidth;
            }
            else
            {
                // In the cursor-relative case the wrap width is the room left to the screen's
                // right edge minus 12 pixels of padding, but never below 250. Example: on a
                // 1920-wide screen with the mouse at x 1000, the box x is 994 and the width is
                // 1920 - 994 - 12 = 914.
                this.tooltipWindowBoxBounds.x = EventPosition.x - 6;
                this.tooltipWindowBoxBounds.y = EventPosition.y + 30;
                lineWidth = Game.Instance.ActualWidth - Mathf.RoundToInt(this.tooltipWindowBoxBounds.x) - 6 - 6;
                if ( lineWidth < 250 )
                    lineWidth = 250;
            }

            // At most one widening step follows, only when it makes the width larger and maxWidth
            // allows it. Example: at width 250, a height of 450 fails the 500 test but passes the
            // 400 test, so the text is measured again at 400.
            this.tooltipSize = Game.Instance.renderer.MeasureGUIText(CurrentToolTipText, lineWidth, CurrentToolTipFont);

            //if the height is getting too big, widen it
            if ( this.tooltipSize.Height > 500 && lineWidth < 500 && ( maxWidth < 0 || maxWidth >= 500 ) )
            {
                lineWidth = 500;
                this.tooltipSize = Game.Instance.renderer.MeasureGUIText(CurrentToolTipText, lineWidth, CurrentToolTipFont);
            }
            else if ( this.tooltipSize.Height > 400 && lineWidth < 400 && ( maxWidth < 0 || maxWidth >= 400 ) )
            {
                lineWidth = 400;
                this.tooltipSize = Game.Instance.renderer.MeasureGUIText(CurrentToolTipText, lineWidth, CurrentToolTipFont);
            }
            else if ( this.tooltipSize.Height > 300 && lineWidth < 300 && ( maxWidth < 0 || maxWidth >= 300 ) )
            {
                lineWidth = 300;
                this.tooltipSize = Game.Instance.renderer.MeasureGUIText(CurrentToolTipText, lineWidth, CurrentToolTipFont);
            }

            // Six pixels of padding on each side around the measured text.
            this.tooltipWindowBoxBounds.width = this.tooltipSize.Width + 6 + 6;
            this.tooltipWindowBoxBounds.height = this.tooltipSize.Height + 6 + 6;
            // A left-anchored box is shifted so its right edge sits on the anchor. A
            // right-anchored box is not clamped horizontally. A cursor-relative box is pulled back
            // inside the right screen edge.
            if ( anchoredToTooltip )
            {
                if ( placeToLeft )
                {
                    if ( this.tooltipWindowBoxBounds.xMax > CurrentToolTipAnchorX )
                        this.tooltipWindowBoxBounds.x = CurrentToolTipAnchorX - this.tooltipWindowBoxBounds.width;
                }
            }
            else if ( this.tooltipWindowBoxBounds.xMax > Game.Instance.ActualWidth )
                this.tooltipWindowBoxBounds.x = Game.Instance.ActualWidth - this.tooltipWindowBoxBounds.width;

            // The box is first pulled up to fit the screen bottom. If that leaves it starting
            // above mouse + 30, where it would cover the cursor, it is moved to 30 pixels above
            // the mouse instead, but only when that position stays below the top of the screen.
            if ( this.tooltipWindowBoxBounds.yMax > Game.Instance.ActualHeight )
                this.tooltipWindowBoxBounds.y = Game.Instance.ActualHeight - this.tooltipWindowBoxBounds.height;
            if ( this.tooltipWindowBoxBounds.y < EventPosition.y + 30 )
            {
                float newYToTryAbove = EventPosition.y - 30 - this.tooltipWindowBoxBounds.height;
                if ( newYToTryAbove > 0 )
                    this.tooltipWindowBoxBounds.y = newYToTryAbove;
            }

            
        }

        // Cleared on every call, so controls must add their tooltip lines again on each pass.
        NextToolTipText = string.Empty;

        // Only the dropdown slot is marked for strict z-order event handling; the tooltip slot
        // never blocks clicks.
        if ( !anyWindowAlwaysOnTop )
        {
            if ( shouldActuallyShowDropdown )
            {
                this.QueueWindowDisplay( this.ExpandedDropdownWindowBounds, WindowOrderTier.Dropdown, 
                    MainCameraLogic.Instance.CurrentSkin.window, this.ExpandedDropdown.RenderActualPopupContent, null, true );
            }
            if ( shouldActuallyShowTooltip )
            {
                this.QueueWindowDisplay( this.tooltipWindowBoxBounds, WindowOrderTier.Tooltip,
                    MainCameraLogic.Instance.CurrentSkin.customStyles[5], this.TooltipWindowFunctionCall, null, false );
            }
        }

        // Reset only on the pass just before the actual repaint.
        if ( Game.IsLastOnGUICallBeforeActualRepaint )
            this.DeltaTimeSinceLastRepaint = 0f;

        #region mouse-up override
        // Keyboard, repaint and layout events are never masked, and no masking happens unless the
        // dropdown is shown. Otherwise the search goes from CenteredDarkness upward through tier
        // values below 4 for the first strictly handled slot containing the mouse, and if one is
        // found the event is set to Used.
        bool shouldOverrideToUsed = true;
        switch ( Event.current.type )
        {
            case EventType.KeyDown:
            case EventType.Repaint:
            case EventType.Layout:
                shouldOverrideToUsed = false;
                break;

            default:
                break;
        }
        if ( !shouldActuallyShowDropdown )
            shouldOverrideToUsed = false;
        if ( shouldOverrideToUsed )
        {
            this.LowestTierThatMayHandleTheEvent = WindowOrderTier.Bottom;
            this.EventTypeToHandle = Event.current.type;

            bool foundWindowContainingMouseEvent = false;
            for ( WindowOrderTier thisTier = WindowOrderTier.CenteredDarkness; (int)thisTier < 4; thisTier++ )
            {
                for ( int i = 0; i < QueuedWindows.Count; i++ )
                {
                    ZenmevelQueuedWindow window = QueuedWindows[i];
                    if ( window.OrderTier != thisTier )
                        continue;
                    if ( !window.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow )
                        continue;
                    if ( window.Bounds.Contains( EventPosition ) )
                    {
                        this.LowestTierThatMayHandleTheEvent = thisTier;
                        foundWindowContainingMouseEvent = true;
                        break;
                    }
                }
                if ( foundWindowContainingMouseEvent )
                    break;
            }

            if ( foundWindowContainingMouseEvent )
            {
                Event.current.type = EventType.Used;
            }
        }
        #endregion

        bool alreadySetInitialEventTypeInQueuedWindowsHandler = false;
        // Tiers are drawn from Bottom's int value down to 0, so slots with smaller values are
        // drawn later and appear on top. Once the loop reaches the tier found by the override, the
        // original event type is restored, so slots beneath the mouse's slot see Used while that
        // slot and those drawn over it see the real event. If nothing was found, the original type
        // is restored at Bottom itself.
        for ( WindowOrderTier thisTier = WindowOrderTier.Bottom; (int)thisTier >= 0; thisTier-- )
        {
            if ( shouldOverrideToUsed && !alreadySetInitialEventTypeInQueuedWindowsHandler && thisTier <= this.LowestTierThatMayHandleTheEvent )
            {
                Event.current.type = this.EventTypeToHandle;
                alreadySetInitialEventTypeInQueuedWindowsHandler = true;
            }

            for ( int i = 0; i < QueuedWindows.Count; i++ )
            {
                ZenmevelQueuedWindow window = QueuedWindows[i];
                if ( window.OrderTier != thisTier )
                    continue;

                // A background box in the slot's style is drawn first, then the slot's content
                // delegate is called with the integer top-left of the slot.
                GUI.Box( window.Bounds, string.Empty, window.Style );

                window.ContentGenerationDelegate( (int)window.Bounds.xMin, (int)window.Bounds.yMin );
            }
        }
        this.QueuedWindows.Clear();

        // The click delegate runs only after all drawing is finished, and it is then discarded, so
        // at most one runs per DrawGUI call.
        if ( this.queuedClickDelegate != null )
            this.queuedClickDelegate.Execute();

        this.ClearQueuedDelegates();
    }

    /// <summary>
    /// Clears local messages, reinitializes every registered window, and hides all windows except
    /// the two lobby windows. It also drops the dropdown, the textbox and any queued slots, and
    /// stops forcing the minimap open.
    /// </summary>
    public void ReinitializeForNewGame( )
    {
        LocalMessages.Clear( );
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            window.ReinitializeForNewGame( );
            if ( window != LobbyOptions.Instance && window != LobbyPlayer.Instance )
                window.ShouldBeDrawnNextGUIFrame = false;
        }
        this.CloseExpandedDropdownAndActiveTextbox( );
        this.QueuedWindows.Clear( );
        MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
    }

    /// <summary>
    /// True while any local message is still marked IsNew; false for an empty list.
    /// </summary>
    public bool HasNewMessage
    {
        get
        {
            for ( int i = 0; i < LocalMessages.Count; i++ )
            {
                TextLine textLine = LocalMessages[i];
                if ( textLine.IsNew )
                    return true;
            }
            return false;
        }
    }


    public readonly List<TextLine> LocalMessages = new List<TextLine>();

    /// <summary>
    /// Every added message starts out marked new, and the stats window is told a chat line arrived
    /// since its log was last shown.
    /// </summary>
    public void AddLocalMessage( TextLine MessageTextLine )
    {
        MessageTextLine.IsNew = true;
        this.LocalMessages.Add( MessageTextLine );
        InGameStatsWindow.Instance.ChatLineHasComeInSinceLastLogDisplay = true;
    }
    public void AddLocalMessage( string MessageText )
    {
        // Plain-text messages get an empty first field, the LightNormal font and, unless a color
        // is given, ColorMath.LightBlue.
        TextLine tl = new TextLine(string.Empty, MessageText, FontType.LightNormal, ColorMath.LightBlue);
        this.AddLocalMessage( tl );
    }
    public void AddLocalMessage( string MessageText, Color Color )
    {
        TextLine tl = new TextLine(string.Empty, MessageText, FontType.LightNormal, Color );
        this.AddLocalMessage( tl );
    }

    
    /// <summary> 
    /// <para>The windows queued for display during the current GUI call. Each queued window has a specific render z-order tier, which ensures that dropdowns and tooltips actually appear over lower windows, and also contains a delegate, which it will use to actually display the window's content when the queued windows list is rendered.</para>  
    /// </summary>
    private readonly List<ZenmevelQueuedWindow> QueuedWindows = new List<ZenmevelQueuedWindow>();


    
    /// <summary>
    /// Leaves the strict z-order flag at whatever ZenmevelQueuedWindow.Create sets by default.
    /// </summary>
    public void QueueWindowDisplay( Rect Bounds, WindowOrderTier OrderTier, GUIStyle Style, ZenmevelQueuedWindowDelegate ContentGenerationDelegate, AbstractZenmevelWindow WindowObject )
    {
        ZenmevelQueuedWindow window = ZenmevelQueuedWindow.Create( Bounds, OrderTier, Style, ContentGenerationDelegate, WindowObject );
        this.QueuedWindows.Add( window );
    }

    /// <summary>
    /// Only slots with the strict flag set take part in the mouse-event masking in DrawGUI.
    /// </summary>
    public void QueueWindowDisplay( Rect Bounds, WindowOrderTier OrderTier, GUIStyle Style, ZenmevelQueuedWindowDelegate ContentGenerationDelegate, AbstractZenmevelWindow WindowObject, bool ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow )
    {
        ZenmevelQueuedWindow window = ZenmevelQueuedWindow.Create( Bounds, OrderTier, Style, ContentGenerationDelegate, WindowObject );
        window.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow;
        this.QueuedWindows.Add( window );
    }

    /// <summary>  
    /// <para>Tell the GUI window to startup a delegate when it's safe to do so.</para>  
    /// </summary>
    public void SetClickDelegateToBeCalled( ZenmevelButtonClickDelegate Delegate )
    {
        // Setting a delegate replaces any one already pending, so only the last click in a DrawGUI
        // call is run.
        this.ClearQueuedDelegates();
        this.queuedClickDelegate = new ZenmevelQueuedButtonClickDelegate( Delegate );
    }
    /// <summary>  
    /// <para>Tell the GUI window to startup a delegate when it's safe to do so.</para>  
    /// </summary>
    public void SetClickDelegateToBeCalled<T>( ZenmevelButtonSetItemClicked<T> Delegate, T Item, bool IsDoubleClick )
    {
        this.ClearQueuedDelegates();
        this.queuedClickDelegate = new ZenmevelQueuedButtonSetItemClickDelegate<T>( Delegate, Item, IsDoubleClick );
    }
    public void SetClickDelegateToBeCalled<T>( ZenmevelSingleSelectSelectionChangedDelegate<T> Delegate, T Item, T OldItem )
    {
        this.ClearQueuedDelegates( );
        this.queuedClickDelegate = new ZenmevelQueuedSingleSelectItemClickDelegate<T>( Delegate, Item, OldItem );
    }
    /// <summary>
    /// Holds at most one pending click; DrawGUI runs it after drawing and then clears it.
    /// </summary>
    private ZenmevelQueuedClickDelegate queuedClickDelegate = null;
    private void ClearQueuedDelegates()
    {
        this.queuedClickDelegate = null;
    }
}

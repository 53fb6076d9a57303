using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every GUI window. A window registers itself with ZenmevelGUIManager when it is built,
/// creates its controls once in SubclassInit through the Add methods below (which lay them out in
/// rows, columns, horizontal sections and unioned areas), and draws them each GUI call from Render
/// by queueing itself with the manager in its z-order tier.
/// </summary>
public abstract class AbstractZenmevelWindow
{
    /// <summary>
    /// Space between the window edge and its controls; windows that right-align a control by hand
    /// leave the same 2 pixels.
    /// </summary>
    private const int PADDING = 2;
    /// <summary>
    /// Height of the header strip that holds ToolbarText.
    /// </summary>
    private const int TOOLBAR_HEIGHT = 30;
    /// <summary>
    /// Gap between controls side by side in a row, and between layout columns: the lobby's chat
    /// box (300) and Send button (78) fill its 380-wide chat log, and its Generate Map button
    /// (272) spans a 120 label and a 150 dropdown.
    /// </summary>
    private const int HORIZONTAL_SPACING = 2;
    /// <summary>
    /// Gap below a row, a horizontal section and a unioned area. Controls stacked in a column or
    /// a vertical group touch, as the windows' blank labels that line columns up assume (a 20
    /// toggle and a 6 label beside a 26 dropdown); so the lobby with its logo fits from y 10 to
    /// 768, and its New Seed button (112) spans four rows of 26.
    /// </summary>
    private const int VERTICAL_SPACING = 2;

    /// <summary>
    /// The window's screen area. Controls are placed relative to its top-left corner.
    /// </summary>
    public Rect Bounds;

    public readonly WindowOrderTier OrderTier;
    public readonly int WindowID;

    /// <summary>
    /// Every control of the window, drawn in this order, so later controls end up on top.
    /// </summary>
    protected readonly List<AbstractZenmevelControl> controls = new List<AbstractZenmevelControl>();

    /// <summary>
    /// The box of the window drawn on the last render, in screen space.
    /// </summary>
    protected Rect windowBoxBounds;

    public string ToolbarText = string.Empty;
    public FontType ToolbarTextFont = FontType.LightNormal;

    public bool AllowsDragging = true;
    public bool IsPaletteStyleWindow;
    public bool SuppressesGameHUD;
    public bool CanBeAutoClosed = true;
    public bool IsCenteredDarkness;
    public bool IsInterruptWindow;
    public bool IsPopupAndShouldPreventOtherInput;
    public bool IsAlwaysOnTop;
    public bool IsTooltipStyleWindow;
    public bool AllowsTitleScreenWindowOpeningButtons;
    public bool AllowsSettingsButton;
    public bool ContainsTextbox;
    public bool CountsAsMainMenuWindow = true;
    public bool ShouldConsumeMouseClicksWithinThemBeforeGameDoes = true;
    public bool ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;
    public bool WasDrawnLastNonInterruptRepaint;

    /// <summary>
    /// Set whenever the window goes from hidden to shown; PreShow then runs before the next render.
    /// </summary>
    public bool NeedsPreShow;

    private bool hasInitialized;
    public bool HasInitialized
    {
        get
        {
            return this.hasInitialized;
        }
    }

    private bool shouldBeDrawnNextGUIFrame;
    /// <summary>
    /// Whether the window is shown. Switching it from false to true marks the window for PreShow,
    /// so setting false and then true again reruns the opening logic.
    /// </summary>
    public bool ShouldBeDrawnNextGUIFrame
    {
        get
        {
            return this.shouldBeDrawnNextGUIFrame;
        }
        set
        {
            if ( value && !this.shouldBeDrawnNextGUIFrame )
            {
                this.NeedsPreShow = true;
                if ( this.CountsAsMainMenuWindow )
                    ZenmevelGUIManager.Instance.LastShownWindow = this;
            }
            this.shouldBeDrawnNextGUIFrame = value;
        }
    }

    private Vector3 lastMousePositionFromTopLeft;
    private bool isBeingDragged;

    protected AbstractZenmevelWindow( WindowOrderTier OrderTier )
    {
        this.OrderTier = OrderTier;
        this.WindowID = ZenmevelGUIManager.GetNextWindowIDForTier( OrderTier );
        this.Bounds = new Rect( 0, 0, 0, 0 );
        ZenmevelGUIManager.Instance.AllWindows.Add( this );
    }

    #region subclass hooks
    /// <summary>
    /// Creates the controls. Runs once, on the first PreShow.
    /// </summary>
    protected virtual void SubclassInit()
    {
    }

    /// <summary>
    /// Clears whatever the window holds from the previous game.
    /// </summary>
    protected virtual void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Runs every time the window is about to appear, after SubclassInit.
    /// </summary>
    protected virtual void SubclassPreShow()
    {
    }

    /// <summary>
    /// Runs at the start of every render; returning false skips drawing the window this call.
    /// </summary>
    protected virtual bool SubclassPreRender()
    {
        return true;
    }

    /// <summary>
    /// Draws anything beyond the controls, after them, with the window's top-left corner given.
    /// </summary>
    protected virtual void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY )
    {
    }

    /// <summary>
    /// Runs once per frame before the GUI is drawn, whether or not the window is shown; windows
    /// that show and hide themselves decide it here.
    /// </summary>
    public virtual void PerformPreGUILogic()
    {
    }

    /// <summary>
    /// For the PerformPreGUILogic of windows over a running game: true outside a game, in the
    /// lobby, during chart export, on the setup screen and under a HUD-suppressing window.
    /// </summary>
    protected static bool GetIsGameHUDHidden()
    {
        return Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart ||
            Game.Instance.RunStatus == RunStatus.GameStart ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow();
    }

    /// <summary>
    /// Receives the key of the current GUI event while the window is shown.
    /// </summary>
    public virtual void HandleKeyDown( KeyCode KeyCode, EventModifiers EventModifiers )
    {
    }

    /// <summary>
    /// Whether Control is one of this window's controls.
    /// </summary>
    public virtual bool GetContainsControl( AbstractZenmevelControl Control )
    {
        return this.controls.Contains( Control );
    }
    #endregion

    #region lifecycle
    /// <summary>
    /// Creates the controls on the first call, then runs the subclass pre-show logic.
    /// </summary>
    public void PreShow()
    {
        this.NeedsPreShow = false;
        if ( !this.hasInitialized )
        {
            // Marked first, so controls are never added twice even if init is entered again.
            this.hasInitialized = true;
            this.SubclassInit();
        }
        this.SubclassPreShow();
    }

    public void ReinitializeForNewGame()
    {
        this.SubclassReinitializeForNewGame();
    }

    /// <summary>
    /// Queues the window with the manager; its controls are drawn when the manager draws the
    /// queued windows of its tier.
    /// </summary>
    public void Render( Vector3 MousePositionFromTopLeft )
    {
        if ( !this.hasInitialized )
            this.PreShow();
        if ( !this.SubclassPreRender() )
            return;

        this.lastMousePositionFromTopLeft = MousePositionFromTopLeft;
        if ( Game.IsLastOnGUICallBeforeActualRepaint && !this.IsInterruptWindow )
            this.WasDrawnLastNonInterruptRepaint = true;

        this.windowBoxBounds = this.Bounds;
        // Centred darkness windows go in the top-most tier, over every other window.
        WindowOrderTier tier = this.IsCenteredDarkness ? WindowOrderTier.CenteredDarkness : this.OrderTier;
        ZenmevelGUIManager.Instance.QueueWindowDisplay( this.windowBoxBounds, tier, MainCameraLogic.Instance.CurrentSkin.window, this.RenderContent, this );
    }

    private void RenderContent( int WindowLeftX, int WindowTopY )
    {
        if ( Game.Instance.renderer == null )
            Game.Instance.renderer = new UnityRenderer();

        Rect contentBounds = new Rect( WindowLeftX, WindowTopY, this.Bounds.width, this.Bounds.height );

        if ( this.ToolbarText != null && this.ToolbarText.Length > 0 )
        {
            Rect toolbarBounds = new Rect( WindowLeftX + PADDING, WindowTopY, this.Bounds.width - PADDING - PADDING, TOOLBAR_HEIGHT );
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( toolbarBounds, this.ToolbarText, this.ToolbarTextFont, false, true );
        }

        for ( int i = 0; i < this.controls.Count; i++ )
        {
            AbstractZenmevelControl control = this.controls[i];
            if ( !control.IsVisible )
                continue;
            control.LastDrawnInWindow = this;
            control.Render( contentBounds, Vector2.zero, this.lastMousePositionFromTopLeft );
        }

        this.SubclassCustomRender( Game.Instance.renderer, WindowLeftX, WindowTopY );

        if ( this.AllowsDragging )
            this.HandleDragging( contentBounds );
    }

    /// <summary>
    /// A press on the header strip above the first control starts a drag; the window then follows
    /// the mouse until the button is released.
    /// </summary>
    private void HandleDragging( Rect ContentBounds )
    {
        Event current = Event.current;
        switch ( current.type )
        {
            case EventType.MouseDown:
                Rect headerBounds = new Rect( ContentBounds.x, ContentBounds.y, ContentBounds.width, this.GetLayoutTop() );
                if ( headerBounds.Contains( current.mousePosition ) )
                    this.isBeingDragged = true;
                break;
            case EventType.MouseDrag:
                if ( this.isBeingDragged )
                    this.SetPosition( this.Bounds.x + current.delta.x, this.Bounds.y + current.delta.y );
                break;
            case EventType.MouseUp:
                this.isBeingDragged = false;
                break;
        }
    }

    /// <summary>
    /// Tooltips anchored to this window are placed to the left of it, level with its top edge.
    /// </summary>
    public int GetTooltipAnchorX()
    {
        return (int)this.Bounds.xMin - 5;
    }

    public int GetTooltipAnchorY()
    {
        // The manager places an anchored tooltip 30 pixels below the anchor.
        return (int)this.Bounds.yMin - 30;
    }
    #endregion

    #region position and size
    public void SetPosition( float X, float Y )
    {
        this.Bounds.x = X;
        this.Bounds.y = Y;
    }

    public void SetX( float X )
    {
        this.Bounds.x = X;
    }

    public void SetY( float Y )
    {
        this.Bounds.y = Y;
    }

    public void SetSize( float Width, float Height )
    {
        this.Bounds.width = Width;
        this.Bounds.height = Height;
    }

    public void SetWidth( float Width )
    {
        this.Bounds.width = Width;
    }

    public void SetHeight( float Height )
    {
        this.Bounds.height = Height;
    }

    public void CenterWindow()
    {
        this.Bounds.x = Mathf.Round( ( Game.Instance.ActualWidth - this.Bounds.width ) / 2 );
        this.Bounds.y = Mathf.Round( ( Game.Instance.ActualHeight - this.Bounds.height ) / 2 );
    }

    /// <summary>
    /// Sizes the window to hold every control, hidden ones included, plus the padding on the right
    /// and bottom. The position is kept.
    /// </summary>
    public void SetFromControls()
    {
        float maxRight = 0;
        float maxBottom = 0;
        for ( int i = 0; i < this.controls.Count; i++ )
        {
            Rect childBounds = this.controls[i].childBounds;
            if ( childBounds.xMax > maxRight )
                maxRight = childBounds.xMax;
            if ( childBounds.yMax > maxBottom )
                maxBottom = childBounds.yMax;
        }
        this.Bounds.width = maxRight + PADDING;
        this.Bounds.height = maxBottom + PADDING;
    }
    #endregion

    #region layout
    private bool layoutStarted;
    private float sectionTop;
    private float sectionMaxBottom;
    private float columnLeft;
    private float columnMaxRight;
    private float columnNextY;

    private bool isInRow;
    private float rowTop;
    private float rowNextX;
    private float rowMaxBottom;

    private bool isInVerticalGroup;
    private float groupLeft;
    private float groupNextY;
    private float groupMaxRight;

    private bool isInUnionedArea;
    private float unionLeft;
    private float unionTop;
    private float unionMaxBottom;

    /// <summary>
    /// Controls start below the header strip when the window has toolbar text, else at the padding.
    /// </summary>
    private float GetLayoutTop()
    {
        if ( this.ToolbarText != null && this.ToolbarText.Length > 0 )
            return TOOLBAR_HEIGHT + PADDING;
        return PADDING;
    }

    /// <summary>
    /// The layout origin is fixed on the first layout call, so ToolbarText set before it moves the
    /// controls below the header.
    /// </summary>
    private void EnsureLayoutStarted()
    {
        if ( this.layoutStarted )
            return;
        this.layoutStarted = true;
        this.sectionTop = this.GetLayoutTop();
        this.sectionMaxBottom = this.sectionTop;
        this.columnLeft = PADDING;
        this.columnMaxRight = PADDING;
        this.columnNextY = this.sectionTop;
    }

    /// <summary>
    /// Gives the control the next place in the layout and adds it to the window. Outside a row
    /// controls stack down the current column; in a row they go left to right; in a vertical group
    /// within a row they stack down from the row's top.
    /// </summary>
    private T PlaceControl<T>( T Control, float Width, float Height ) where T : AbstractZenmevelControl
    {
        this.EnsureLayoutStarted();
        float x;
        float y;
        if ( this.isInVerticalGroup )
        {
            x = this.groupLeft;
            y = this.groupNextY;
            this.groupNextY = y + Height;
            if ( x + Width > this.groupMaxRight )
                this.groupMaxRight = x + Width;
        }
        else if ( this.isInRow )
        {
            x = this.rowNextX;
            y = this.rowTop;
            this.rowNextX = x + Width + HORIZONTAL_SPACING;
        }
        else
        {
            x = this.columnLeft;
            y = this.columnNextY;
            this.columnNextY = y + Height;
        }

        if ( this.isInRow && y + Height > this.rowMaxBottom )
            this.rowMaxBottom = y + Height;
        if ( x + Width > this.columnMaxRight )
            this.columnMaxRight = x + Width;
        if ( y + Height > this.sectionMaxBottom )
            this.sectionMaxBottom = y + Height;
        if ( this.isInUnionedArea && y + Height > this.unionMaxBottom )
            this.unionMaxBottom = y + Height;

        Control.childBounds = new Rect( x, y, Width, Height );
        this.controls.Add( Control );
        return Control;
    }

    public void BeginRow()
    {
        this.EnsureLayoutStarted();
        this.isInRow = true;
        this.isInVerticalGroup = false;
        this.rowTop = this.columnNextY;
        this.rowNextX = this.columnLeft;
        this.rowMaxBottom = this.rowTop;
    }

    /// <summary>
    /// The column continues below the tallest control of the row; an empty row takes no space.
    /// </summary>
    public void EndRow()
    {
        this.EnsureLayoutStarted();
        this.isInRow = false;
        this.isInVerticalGroup = false;
        if ( this.rowMaxBottom > this.rowTop )
            this.columnNextY = this.rowMaxBottom + VERTICAL_SPACING;
    }

    public void BeginVerticalGroupWithinRow()
    {
        this.EnsureLayoutStarted();
        this.isInVerticalGroup = true;
        this.groupLeft = this.rowNextX;
        this.groupNextY = this.rowTop;
        this.groupMaxRight = this.rowNextX;
    }

    /// <summary>
    /// The row continues to the right of the widest control of the group.
    /// </summary>
    public void EndVerticalGroupWithinRow()
    {
        this.EnsureLayoutStarted();
        this.isInVerticalGroup = false;
        if ( this.groupMaxRight > this.groupLeft )
            this.rowNextX = this.groupMaxRight + HORIZONTAL_SPACING;
    }

    /// <summary>
    /// Starts a new column to the right of everything in the current one, at the top of the
    /// current horizontal section.
    /// </summary>
    public void EndLayoutColumnAndStartAnother()
    {
        this.EnsureLayoutStarted();
        this.isInRow = false;
        this.isInVerticalGroup = false;
        this.columnLeft = this.columnMaxRight + HORIZONTAL_SPACING;
        this.columnMaxRight = this.columnLeft;
        this.columnNextY = this.sectionTop;
    }

    /// <summary>
    /// Starts a new horizontal section below everything in the current one, back at the left edge
    /// (of the unioned area, when inside one).
    /// </summary>
    public void EndLayoutHorizontalSectionAndStartAnother()
    {
        this.EnsureLayoutStarted();
        this.isInRow = false;
        this.isInVerticalGroup = false;
        if ( this.sectionMaxBottom > this.sectionTop )
            this.sectionTop = this.sectionMaxBottom + VERTICAL_SPACING;
        this.StartSectionAt( this.isInUnionedArea ? this.unionLeft : PADDING, this.sectionTop );
    }

    private void StartSectionAt( float Left, float Top )
    {
        this.sectionTop = Top;
        this.sectionMaxBottom = Top;
        this.columnLeft = Left;
        this.columnMaxRight = Left;
        this.columnNextY = Top;
    }

    /// <summary>
    /// Begins an area whose alternate contents (tabs) are all laid out from the same top-left
    /// corner; each StartNewAlternateContentForUnionedArea goes back to that corner.
    /// </summary>
    public void BeginUnionedArea()
    {
        this.EnsureLayoutStarted();
        this.isInRow = false;
        this.isInVerticalGroup = false;
        this.isInUnionedArea = true;
        this.unionLeft = this.columnLeft;
        this.unionTop = this.columnNextY;
        this.unionMaxBottom = this.unionTop;
        this.StartSectionAt( this.unionLeft, this.unionTop );
    }

    public void StartNewAlternateContentForUnionedArea()
    {
        this.EnsureLayoutStarted();
        this.isInRow = false;
        this.isInVerticalGroup = false;
        this.StartSectionAt( this.unionLeft, this.unionTop );
    }

    /// <summary>
    /// Layout continues in a new section below the tallest of the alternate contents.
    /// </summary>
    public void EndUnionedArea()
    {
        this.EnsureLayoutStarted();
        this.isInRow = false;
        this.isInVerticalGroup = false;
        this.isInUnionedArea = false;
        float top = this.unionTop;
        if ( this.unionMaxBottom > this.unionTop )
            top = this.unionMaxBottom + VERTICAL_SPACING;
        this.StartSectionAt( this.unionLeft, top );
    }
    #endregion

    #region control creation
    public ZenmevelLabel AddLabel( int Width, int Height )
    {
        return this.AddLabel( Width, Height, string.Empty );
    }

    public ZenmevelLabel AddLabel( int Width, int Height, string Text )
    {
        ZenmevelLabel label = new ZenmevelLabel();
        label.SetText( Text );
        return this.PlaceControl( label, Width, Height );
    }

    public ZenmevelLabel AddLabel( int Width, int Height, string Text, FontType Font )
    {
        ZenmevelLabel label = new ZenmevelLabel();
        label.SetText( Text, Font );
        return this.PlaceControl( label, Width, Height );
    }

    /// <summary>
    /// A label exactly as large as its text on one line.
    /// </summary>
    public ZenmevelLabel AddAutosizedOneLineLabel( string Text )
    {
        return this.AddAutosizedOneLineLabel( Text, FontType.LightNormal );
    }

    public ZenmevelLabel AddAutosizedOneLineLabel( string Text, FontType Font )
    {
        ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( Text, Font );
        return this.AddLabel( size.Width, size.Height, Text, Font );
    }

    /// <summary>
    /// A label as large as its text wrapped at MaxWidth.
    /// </summary>
    public ZenmevelLabel AddAutosizedMultiLineLabel( string Text, FontType Font, int MaxWidth )
    {
        ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( Text, Font, MaxWidth );
        return this.AddLabel( size.Width, size.Height, Text, Font );
    }

    public ZenmevelDoubleBufferedLabel AddDoubleBufferedLabel( int Width, int Height, FontType Font )
    {
        ZenmevelDoubleBufferedLabel label = new ZenmevelDoubleBufferedLabel( Font );
        return this.PlaceControl( label, Width, Height );
    }

    public ZenmevelButton AddButton( int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate )
    {
        ZenmevelButton button = new ZenmevelButton( Text, ClickDelegate );
        return this.PlaceControl( button, Width, Height );
    }

    public ZenmevelToggle AddToggle( int Width, int Height, string LabelText )
    {
        return this.AddToggle( Width, Height, LabelText, null );
    }

    public ZenmevelToggle AddToggle( int Width, int Height, string LabelText, ZenmevelToggleChangedDelegate ChangedDelegate )
    {
        ZenmevelToggle toggle = new ZenmevelToggle();
        toggle.SetLabelText( LabelText );
        toggle.SetChangedDelegate( ChangedDelegate );
        return this.PlaceControl( toggle, Width, Height );
    }

    public ZenmevelTextbox AddTextbox( int Width, int Height, string Text )
    {
        ZenmevelTextbox textbox = new ZenmevelTextbox();
        textbox.SetText( Text );
        return this.PlaceControl( textbox, Width, Height );
    }

    public ZenmevelMultilineTextbox AddMultilineTextbox( int Width, int Height, string Text )
    {
        ZenmevelMultilineTextbox textbox = new ZenmevelMultilineTextbox();
        textbox.SetText( Text );
        return this.PlaceControl( textbox, Width, Height );
    }

    public ZenmevelSingleSelectDropdown<T> AddSingleSelect<T>( int Width, int Height, IEnumerable<T> Items, ZenmevelSingleSelectSelectionChangedDelegate<T> SelectionChangedDelegate )
    {
        return this.AddSingleSelect<T>( Width, Height, Items, SelectionChangedDelegate, null );
    }

    /// <summary>
    /// Each row of the expanded list is as tall as the dropdown itself.
    /// </summary>
    public ZenmevelSingleSelectDropdown<T> AddSingleSelect<T>( int Width, int Height, IEnumerable<T> Items, ZenmevelSingleSelectSelectionChangedDelegate<T> SelectionChangedDelegate, ZenmevelSingleSelectItemDelegate<T> ItemDelegate )
    {
        ZenmevelSingleSelectDropdown<T> dropdown = new ZenmevelSingleSelectDropdown<T>();
        this.PlaceControl( dropdown, Width, Height );
        dropdown.SetHeightPerItem( Height );
        dropdown.SetSelectionChangedDelegate( SelectionChangedDelegate );
        // The item delegate is set before the items, since it turns items into display text.
        dropdown.SetItemDelegate( ItemDelegate );
        dropdown.SetItems( Items );
        return dropdown;
    }

    public ZenmevelHorizontalSlider<T> AddHorizontalSlider<T>( int Width, int Height, int ValueLabelWidth, IEnumerable<T> Items )
    {
        return this.AddHorizontalSlider<T>( Width, Height, ValueLabelWidth, Items, null, null );
    }

    public ZenmevelHorizontalSlider<T> AddHorizontalSlider<T>( int Width, int Height, int ValueLabelWidth, IEnumerable<T> Items, Action<T> SelectionChangedDelegate )
    {
        return this.AddHorizontalSlider<T>( Width, Height, ValueLabelWidth, Items, SelectionChangedDelegate, null );
    }

    /// <summary>
    /// ValueLabelWidth is the part of Width, at the right, that shows the selected value as text
    /// (0 for none); ItemToTextDelegate makes that text, or ToString is used.
    /// </summary>
    public ZenmevelHorizontalSlider<T> AddHorizontalSlider<T>( int Width, int Height, int ValueLabelWidth, IEnumerable<T> Items, Action<T> SelectionChangedDelegate, Func<T, string> ItemToTextDelegate )
    {
        ZenmevelHorizontalSlider<T> slider = new ZenmevelHorizontalSlider<T>( ValueLabelWidth, SelectionChangedDelegate, ItemToTextDelegate );
        slider.SetItems( Items );
        return this.PlaceControl( slider, Width, Height );
    }

    public ZenmevelButtonSet<T> AddButtonSet<T>( int Width, int Height, int HeightPerItem, IEnumerable<T> Items, ZenmevelButtonSetItemClicked<T> ItemClickedDelegate, Func<T, ZenmevelGUIContent> ItemToGUIContentDelegate )
    {
        ZenmevelButtonSet<T> buttonSet = new ZenmevelButtonSet<T>( HeightPerItem, ItemClickedDelegate, ItemToGUIContentDelegate );
        buttonSet.SetItems( Items );
        return this.PlaceControl( buttonSet, Width, Height );
    }

    public ZenmevelButtonTextlineSet AddButtonTextlineSet( int Width, int Height, IEnumerable<TextLine> Items, ZenmevelButtonSetItemClicked<TextLine> ItemClickedDelegate, Func<TextLine, ZenmevelGUIContent> ItemToGUIContentDelegate )
    {
        ZenmevelButtonTextlineSet buttonSet = new ZenmevelButtonTextlineSet( ItemClickedDelegate, ItemToGUIContentDelegate );
        buttonSet.SetItems( Items );
        return this.PlaceControl( buttonSet, Width, Height );
    }

    public ZenmevelButtonSetSelfRender AddButtonSetSelfRender( int Width, int Height, int HeightPerItem, IEnumerable<IBoundedSelfRenderer> Items, ZenmevelButtonSetItemClicked<IBoundedSelfRenderer> ItemClickedDelegate )
    {
        ZenmevelButtonSetSelfRender buttonSet = new ZenmevelButtonSetSelfRender( HeightPerItem, ItemClickedDelegate );
        buttonSet.SetItems( Items );
        return this.PlaceControl( buttonSet, Width, Height );
    }

    public ZenmevelButtonToggleSet<T> AddButtonToggleSet<T>( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<T> Items, ZenmevelButtonSetItemClicked<T> ItemClickedDelegate, Func<T, ZenmevelGUIContent> ItemToGUIContentDelegate )
    {
        ZenmevelButtonToggleSet<T> buttonSet = new ZenmevelButtonToggleSet<T>( SizePerItem, ItemClickedDelegate, ItemToGUIContentDelegate );
        buttonSet.SetItems( Items );
        return this.PlaceControl( buttonSet, Width, Height );
    }

    public ZenmevelButtonFileDataSet AddButtonFileDataSet( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<ZenmevelButtonFileDataSet.FileData> Items, ZenmevelButtonSetItemClicked<ZenmevelButtonFileDataSet.FileData> ItemClickedDelegate )
    {
        ZenmevelButtonFileDataSet buttonSet = new ZenmevelButtonFileDataSet( SizePerItem, ItemClickedDelegate );
        buttonSet.SetItems( Items );
        return this.PlaceControl( buttonSet, Width, Height );
    }

    public ZenmevelButtonSpinnerSet<T> AddButtonSpinnerSet<T>( int Width, int Height, ZenmevelSize SizePerItem, IEnumerable<T> Items, ZenmevelButtonSpinnerClickDelegate<T> ItemClickedDelegate, ZenmevelButtonSpinnerSetItemToGUIContentDelegate<T> ItemToGUIContentDelegate )
    {
        ZenmevelButtonSpinnerSet<T> spinnerSet = new ZenmevelButtonSpinnerSet<T>();
        spinnerSet.SetSizePerItem( SizePerItem );
        spinnerSet.SetItemClickedDelegate( ItemClickedDelegate );
        spinnerSet.SetItemToGUIContentDelegate( ItemToGUIContentDelegate );
        spinnerSet.SetItems( Items );
        return this.PlaceControl( spinnerSet, Width, Height );
    }

    public ZenmevelGrid AddZenmevelGrid( int Width, int Height )
    {
        ZenmevelGrid grid = new ZenmevelGrid();
        return this.PlaceControl( grid, Width, Height );
    }
    #endregion
}

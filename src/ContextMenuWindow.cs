/*
 * Draws the singleton, draggable context menu as a column of button items under an optional
 * explanation label. In list mode, Show with a list fills the buttons directly and leaves Menu
 * null. In set mode, Show or SwitchTo stores a ContextMenuItemSet, and SubclassPreRender has that
 * set repopulate the buttons on every render, hiding the window if it yields none. The window also
 * holds multi-stage input state that menu items read and set, such as destination points, arc
 * radius, painted areas, text capture and snap flags. That state is cleared when the menu set
 * changes, on a list Show, or once the window stops drawing. The galaxy display and filter menus
 * are built on Game.Instance.PopupListbox rather than on this window.
 */
using Zenmevel.Universal;
using UnityEngine;
using System.Collections.Generic;

public delegate void ContextMenuCaptureTextInputDelegate(string Value);

public class ContextMenuWindow : AbstractZenmevelWindow
{
  /// <summary>
  /// Beyond 20 rows, the button set keeps this height and scrolls.
  /// </summary>
  private const int maxButtonsToShowAtOnce = 20;

  //top window
  protected ZenmevelLabel subclassExplanationLabel;
  private ZenmevelButtonSet<ContextMenuItem> buttonSet;

  //what we are showing right now
  public ContextMenuItemSet Menu;
  /// <summary>
  /// The multi-stage fields below are set and read by menu items during multi-step input, and
  /// ClearMultiStageInputFields resets them all together.
  /// </summary>
  public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);
  public ZenmevelPoint PointOnCircle = ZenmevelPoint.Create(0, 0);
  public readonly List<ZenmevelRectangle> PaintedAreas = new List<ZenmevelRectangle>();
  public ContextMenuCaptureTextInputDelegate TextReceivingDelegate;
  public string TextReceivingPrompt;

  //control vars
  private ContextMenuItemSet lastDrawnMenu = null;
  public bool ShouldDrawDestination;
  public bool IsSettingDestination;
  public bool ShouldDrawArcRadius;
  public bool IsSettingPointOnCircle;
  public bool ShouldDrawPaintedAreas;
  public bool ShouldCheckForSnap;
  public bool ShouldCheckForSnapIfShiftKeyHeld;
  public bool SnapToSignificantObject;


  private ContextMenuWindow() : base(WindowOrderTier.Top)
  {
    this.AllowsDragging = true;
  }

  public static ContextMenuWindow Instance = new ContextMenuWindow();

  #region Reinitilization
  protected override void SubclassReinitializeForNewGame()
  {
    this.Menu = null;
    this.lastDrawnMenu = null;
    this.ShouldDrawDestination = false;
    this.IsSettingDestination = false;
    this.DestinationPoint = ZenmevelPoint.Create(0, 0);
    this.ShouldDrawArcRadius = false;
    this.IsSettingPointOnCircle = false;
    this.PointOnCircle = ZenmevelPoint.Create(0, 0);
    this.ShouldDrawPaintedAreas = false;
    this.PaintedAreas.Clear();
    this.TextReceivingDelegate = null;
    this.TextReceivingPrompt = null;
    this.ShouldCheckForSnap = false;
    this.ShouldCheckForSnapIfShiftKeyHeld = false;
    this.SnapToSignificantObject = false;
  }
  #endregion

  #region Custom Layout
  protected override void SubclassInit()
  {
    // The label is 400 wide and never autosizes wider than that, so long explanation text wraps
    // instead of stretching the menu.
    this.subclassExplanationLabel = this.AddLabel(400, 40, string.Empty); 
    this.subclassExplanationLabel.MaximumWidthForAutosizeToText = (int)this.subclassExplanationLabel.childBounds.width;

    // The button set is 400x520 with 26 px rows, which is 20 rows to match maxButtonsToShowAtOnce.
    // A click passes left, double, right and middle flags read from the current mouse click type.
    this.buttonSet = this.AddButtonSet<ContextMenuItem>(400, 520, 26, null, (ContextMenuItem Item, bool IsDoubleClick) =>
    {
      Item.HandleClick(ContextMenuClickData.Create(ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left,
        IsDoubleClick,
        ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right,
        ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Middle));
    }, (ContextMenuItem Item) =>
    {
      return ZenmevelGUIContent.GetNextFree(Item.GetStringForDisplay());
    });
    // Hovering a button forwards to the item's HandleMouseover.
    this.buttonSet.SetItemMouseoverDelegate((ContextMenuItem Item) =>
    {
      Item.HandleMouseover();
    });
    this.buttonSet.NeverShowScrollbar = false;
    SetFromControls();
  }
  #endregion

  #region Pre-GUI Logic
  public override void PerformPreGUILogic()
  {

    // Once the window is hidden, the last menu is forgotten and the multi-stage inputs are
    // cleared, so the next set shown counts as new.
    if (!this.ShouldBeDrawnNextGUIFrame)
    {
      lastDrawnMenu = null;
      ClearMultiStageInputFields();
      return;
    }
    // Closes the menu outside live gameplay and whenever a HUD-suppressing window is open.
    if (Game.Instance == null || Game.Instance.InLobby
      || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameIsScrapped || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()) {
      this.ShouldBeDrawnNextGUIFrame = false; //don't show while in the lobby
      return;
    }
  }
  #endregion

  #region Rendering
  protected override void SubclassPreShow()
  {
  }

  /// <summary>
  /// Returning false here indicates that the rendering should be canceled
  /// </summary>
  protected override bool SubclassPreRender()
  {
    // Only set mode is handled here, while list-mode buttons from Show stay as they were set.
    if (this.Menu != null)
    {
      if (this.Menu != this.lastDrawnMenu)
      { //switching, so clear old text
        this.subclassExplanationLabel.SetText(string.Empty);
        this.subclassExplanationLabel.AutosizeToText();
      }

      // The explanation buffer is read and reset only when it has text, so the label keeps its
      // previous text while the same set stays up.
      if (!this.Menu.ExplanationBuffer.GetIsEmpty())
      {
        this.subclassExplanationLabel.SetText(this.Menu.ExplanationBuffer.GetStringAndResetForNextUpdate());
        this.subclassExplanationLabel.AutosizeToText();
      }

      // The second argument is true on the first render after the set changes.
      this.Menu.PopulateButtonSet(this.buttonSet, this.Menu != this.lastDrawnMenu);

      //if that failed due to some menu requirement, then don't show and cancel
      if (this.buttonSet.GetItems().Count <= 0)
      {
        this.ShouldBeDrawnNextGUIFrame = false;
        return false;
      }

      //now that we know if things are supposed to be here, we can redo our layout
      this.Resize();
      // The window is re-fitted on screen at its current top-left after resizing, because the row
      // count can change each render.
      this.TryForPosition((int)this.Bounds.x, (int)this.Bounds.y, false);
    }

    //do not do any other work in here, except if it has to do with internal settings about the context menu itself!

    lastDrawnMenu = this.Menu;
    return true;
  }
  #endregion

  #region API
  /// <summary>
  /// List mode: PreShow runs first if needed so that buttonSet exists. Menu is set to null so that
  /// SubclassPreRender leaves these items in place.
  /// </summary>
  public void Show(int DesiredX, int DesiredY, System.Collections.Generic.List<ContextMenuItem> MenuItems, bool PositionIsForBottomLeft)
  {
    if (!this.HasInitialized)
      this.PreShow();

    this.ClearMultiStageInputFields();
    this.Menu = null; //switch to internal, now that we have a whole new set of menu items
    this.buttonSet.ClearItems();
    this.buttonSet.SetItems(MenuItems);
    this.Resize();
    this.TryForPosition(DesiredX, DesiredY, PositionIsForBottomLeft);
    this.ShouldBeDrawnNextGUIFrame = true;
  }

  /// <summary>
  /// Set mode: the inputs are cleared only when a different set is shown. The buttons are emptied
  /// here and refilled by the set on the next pre-render, so Resize sizes for one row until then.
  /// </summary>
  public void Show(int DesiredX, int DesiredY, ContextMenuItemSet Menu, bool PositionIsForBottomLeft)
  {
    if (!this.HasInitialized)
      this.PreShow();

    if (this.Menu != Menu)
      this.ClearMultiStageInputFields();

    this.Menu = Menu;
    this.buttonSet.ClearItems();
    this.Resize();
    this.TryForPosition(DesiredX, DesiredY, PositionIsForBottomLeft);
    this.ShouldBeDrawnNextGUIFrame = true;
  }
  /// <summary>
  /// The window is positioned at the mouse only when no set was active before, so switching between
  /// sets keeps its current position.
  /// </summary>
  public void SwitchTo(ContextMenuItemSet Menu)
  {
    if (!this.HasInitialized)
      this.PreShow();

    bool isShowingForFirstTime = this.Menu == null;

    if (this.Menu != Menu)
      this.ClearMultiStageInputFields();

    this.Menu = Menu;
    this.buttonSet.ClearItems();
    this.Resize();
    if (isShowingForFirstTime)
      this.TryForPosition(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false);
    this.ShouldBeDrawnNextGUIFrame = true;
  }
  /// <summary>
  /// Does nothing if the menu is already open or the run is scrapped. It tells the game to skip the
  /// next mouse-up and opens the object menu if anything is selected, or the top-level menu if not.
  /// </summary>
  public void ShowDefaultIfAny(int DesiredX, int DesiredY, bool PositionIsForBottomLeft)
  {
    if (this.ShouldBeDrawnNextGUIFrame)
      return; //already showing

    if (Game.Instance.RunStatus == RunStatus.GameIsScrapped)
      return;

    Game.Instance.SkipNextMouseUp = true;

    if (Game.Instance.selectedObjs != null && Game.Instance.selectedObjs.Count > 0)
    {
      this.Show(DesiredX, DesiredY, GenericForegroundObjectTopLevelContextMenuItemSet.Instance, PositionIsForBottomLeft);
    }
    else
    {
      this.Show(DesiredX, DesiredY, TopLevelContextMenuItemSet.Instance, PositionIsForBottomLeft);
    }
  }
  #endregion

  #region Management
  private void Resize()
  {
    //resize us (and a tiny bit for our padding at the bottom)
    int numberOfButtons = this.buttonSet.GetItems().Count;

    if (numberOfButtons > maxButtonsToShowAtOnce)
      numberOfButtons = maxButtonsToShowAtOnce; //we'll have a scrollbar

    if (numberOfButtons < 1)
      numberOfButtons = 1;

    this.buttonSet.childBounds.y = this.subclassExplanationLabel.childBounds.yMax + 2;
    this.buttonSet.SetHeight(numberOfButtons * 26);

    // The buttons sit at the label's top when the label is empty, and 2 px below its bottom
    // otherwise.
    if (this.subclassExplanationLabel.GetText() == string.Empty)
      this.buttonSet.childBounds.y = this.subclassExplanationLabel.childBounds.y;
    else
      this.buttonSet.childBounds.y = this.subclassExplanationLabel.childBounds.yMax + 2;

    SetFromControls();
  }

  /// <summary>
  /// Keeps a 10 px margin on the right and bottom by shifting left or up. With width 400, X 1700
  /// and ActualWidth 1920, the right edge 2100 is 190 over 1910, so left becomes 1510.
  /// </summary>
  private void TryForPosition(int X, int Y, bool PositionIsForBottomLeft)
  {
    //calcualte the width and height
    int width = (int)this.Bounds.width;
    int left = X; //position is for the top left, then we'll resize. Since this is being constructed fresh anyway
    int right = left + width;
    int rightOversize = right - (Game.Instance.ActualWidth - 10);
    if (rightOversize > 0)
      left -= rightOversize; //pull it even further to the left, so it fits in the window

    int height = (int)this.Bounds.height;
    int top = Y;
    // With bottom-left anchoring, Y is treated as the bottom edge, so the window's height is
    // subtracted before the bottom check.
    if (PositionIsForBottomLeft)
      top -= height;
    int bottom = top + height;
    int bottomOversize = bottom - (Game.Instance.ActualHeight - 10);
    if (bottomOversize > 0)
      top -= bottomOversize;
    this.SetPosition(left, top);
  }
  #endregion

  #region Multi-Stage Input Fields
  /// <summary>
  /// Resets the same fields as reinitialization, except for Menu and lastDrawnMenu.
  /// </summary>
  private void ClearMultiStageInputFields()
  {
    this.ShouldDrawDestination = false;
    this.IsSettingDestination = false;
    this.DestinationPoint = ZenmevelPoint.Create(0, 0);
    this.ShouldDrawArcRadius = false;
    this.IsSettingPointOnCircle = false;
    this.PointOnCircle = ZenmevelPoint.Create(0, 0);
    this.ShouldDrawPaintedAreas = false;
    this.PaintedAreas.Clear();
    this.TextReceivingDelegate = null;
    this.TextReceivingPrompt = null;
    this.ShouldCheckForSnap = false;
    this.ShouldCheckForSnapIfShiftKeyHeld = false;
    this.SnapToSignificantObject = false;
  }
  #endregion

  #region Mouse Interaction
  public ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent(ClickType ClickType)
  {
    // The active set decides outside-click handling, and list mode reports no result.
    if (this.Menu != null)
      return this.Menu.CheckOutsideMouseDownEvent(ClickType);
    else
      return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
  }
  #endregion

  #region Core Context Menu Showers

  /// <summary>
  /// The list has a fixed set of base modes, then modes that depend on game options, minor
  /// factions, plots and champions, with the two custom modes last. Each entry is labelled by
  /// looking up the mode's enum name in the localized table.
  /// </summary>
  public void ShowGalaxyDisplayContextMenu(ZenmevelPoint WindowOpeningPoint)
  {
    Game.Instance.PopupListbox.StartAddingItems(Language.MMapModes, false, null);
    List<GalaxyDisplayMode> modes = new List<GalaxyDisplayMode>();
    modes.Add(GalaxyDisplayMode.Normal);
    modes.Add(GalaxyDisplayMode.My_Ships);
    modes.Add(GalaxyDisplayMode.My_And_Allied_Ships);
    modes.Add(GalaxyDisplayMode.Starships);
    modes.Add(GalaxyDisplayMode.Metal_Used);
    modes.Add(GalaxyDisplayMode.Knowledge_Found);
    modes.Add(GalaxyDisplayMode.My_Science_Labs);
    modes.Add(GalaxyDisplayMode.Scouts_And_Missiles);
    modes.Add(GalaxyDisplayMode.Last_Scouted);
    modes.Add(GalaxyDisplayMode.All_Constructors);
    modes.Add(GalaxyDisplayMode.DetectedThreat);
    modes.Add(GalaxyDisplayMode.Incoming_Waves);
    modes.Add(GalaxyDisplayMode.Hostile_Wormholes);
    modes.Add(GalaxyDisplayMode.DetectedAIPReducers);
    modes.Add(GalaxyDisplayMode.DetectedAdvancedResearchStations);
    modes.Add(GalaxyDisplayMode.DetectedAdvancedFactories);
    modes.Add(GalaxyDisplayMode.DetectedAdvancedStarshipConstructors);
    modes.Add(GalaxyDisplayMode.DetectedAIDesignBackupServers);
    modes.Add(GalaxyDisplayMode.DetectedFabricators);
    modes.Add(GalaxyDisplayMode.DetectedMinorFactionObjects);
    // The unexplored wormholes mode is listed only when the options do not show non-scouted
    // wormhole links.
    if (!Game.Instance.Options.ShowsNonScoutedWormholeLinks)  //was told in 5e to show this mode in eclipse mode
      modes.Add(GalaxyDisplayMode.Unexplored_Wormholes);
    if (Game.Instance.Options.HasCoreShieldGenerators)
      modes.Add(GalaxyDisplayMode.DetectedCoreShieldGenerators);
    if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BrokenGolemsEasy)
      || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BrokenGolemsModerate)
      || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BrokenGolemsHard)
      || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BotnetGolemEasy)
      || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BotnetGolemModerate)
      || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.BotnetGolemHard))
      modes.Add(GalaxyDisplayMode.DetectedBrokenGolems);
    if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.SpirecraftEasy)
      || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.SpirecraftModerate)
      || Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.SpirecraftHard))
      modes.Add(GalaxyDisplayMode.DetectedAsteroids);
    if (Game.Instance.Options.GetHasPlot(AIPlot.EXP2_Subroutines))
    {
       modes.Add(GalaxyDisplayMode.Detected_Hybrids);
       modes.Add(GalaxyDisplayMode.Detected_HybridFacilities);
    }
    if (OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
    {
      modes.Add(GalaxyDisplayMode.Champions);
      modes.Add(GalaxyDisplayMode.Nebula_Wormholes);
    }
    if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.ExodianBlade)){
        modes.Add(GalaxyDisplayMode.DistanceToHiddenExodianBlade);
    }
    modes.Add(GalaxyDisplayMode.Custom);
    modes.Add(GalaxyDisplayMode.CustomShipType);
    
    // The listbox is filled in the order built above, so that order is the order players see.
    for (int i = 0; i < modes.Count; i++)
    {
      Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyDisplay, modes[i], null, Language.CurrentGalaxyDisplay.GetValue(modes[i].ToString())));
    }
    // Bounds are recalculated after all items are added and before EndAddingItems opens the list
    // at the given point.
    Game.Instance.PopupListbox.RecalculateBounds();
    Game.Instance.PopupListbox.EndAddingItems(WindowOpeningPoint, false);

  }

  public void ShowGalaxyFilterContextMenu(ZenmevelPoint WindowOpeningPoint)
  {
    Game.Instance.PopupListbox.StartAddingItems(Language.MMapFilters, false, null);
    // Lists every enum value from AllUnits up to and including Eclipse by incrementing the enum,
    // each labelled from the localized filter table.
    for (GalaxyDisplayFilter mode = GalaxyDisplayFilter.AllUnits; mode <= GalaxyDisplayFilter.Eclipse; mode++)
    {
      Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyFilter, mode, null, Language.CurrentGalaxyDisplayFilter.GetValue(mode.ToString())));
    }
    Game.Instance.PopupListbox.RecalculateBounds();
    Game.Instance.PopupListbox.EndAddingItems(WindowOpeningPoint, false);
    
  }
  #endregion
}

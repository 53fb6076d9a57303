/*
 * Draws the hover panel for a purchasable unit type, or for the unit being placed while in
 * ship-placement input mode. Show stores an item for one frame, and PerformPreGUILogic turns that,
 * or placement mode, into visibility. SubclassCustomRender then chooses the item and clears Item,
 * so Show must be called again before the next pre-GUI pass to keep the panel up. Whenever the
 * item or any of its display inputs differs from the lastRendered snapshot, the line list is
 * rebuilt with ship-cap, locked and helper lines added. The panel is then drawn and placed either
 * at the bottom right or above the visible game button windows.
 */
using Zenmevel.Universal;
using UnityEngine;
using System.Collections.Generic;

public class BuyTypeDetailWindow : AbstractZenmevelWindow
{
  public static BuyTypeDetailWindow Instance = new BuyTypeDetailWindow();

  //what we are showing
  private ForegroundUnitType Item;
  /// <summary>
  /// A value of -1 means no modular template, and any other value is used to look up a template
  /// line for the item.
  /// </summary>
  public int TemplateIndex = -1;
  public bool IsForShipPlacement;
  public bool ParentButtonIsEnabled;
  public bool AreAllButtonsDisabled;
  public bool IsNonStandardDisplay;


  //control vars
  private ForegroundUnitType lastRenderedItem = null;
  /// <summary>
  /// These lastRendered fields snapshot every input that affects the line list, and a mismatch in
  /// any of them forces a rebuild.
  /// </summary>
  private int lastRenderedTemplateIndex = -1;
  private bool lastRenderedIsForShipPlacement;
  private bool lastRenderedParentButtonIsEnabled;
  private bool lastRenderedAreAllButtonsDisabled;
  private bool lastRenderedForReferenceTab;
  private bool lastRenderedIsNonStandardDisplay;
  private string lastRenderedCannotPlaceReason = string.Empty;
  private bool lastRenderedPlacementModeRed;
  /// <summary>
  /// Holds the full line list from GetTextLines plus the appended "tmp" helper lines.
  /// </summary>
  private List<TextLine> workingLines = new List<TextLine>();

  //drawing cache variables
  private List<TextLine> mouseOverLines = new List<TextLine>();

  private BuyTypeDetailWindow() : base(WindowOrderTier.Top)
  {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false;
    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
  }

  #region Reinitilization
  protected override void SubclassReinitializeForNewGame()
  {
    this.Item = null;
    this.TemplateIndex = -1;
    this.IsForShipPlacement = false;
    this.ParentButtonIsEnabled = false;
    this.AreAllButtonsDisabled = false;
    this.IsNonStandardDisplay = false;
    this.workingLines.Clear();
    this.mouseOverLines.Clear();
    this.lastRenderedItem = null;
    this.lastRenderedTemplateIndex = -1;
    this.lastRenderedIsForShipPlacement = false;
    this.lastRenderedParentButtonIsEnabled = false;
    this.lastRenderedAreAllButtonsDisabled = false;
    this.lastRenderedForReferenceTab = false;
    this.lastRenderedIsNonStandardDisplay = false;
    this.lastRenderedCannotPlaceReason = string.Empty;
    this.lastRenderedPlacementModeRed = false;
  }
  #endregion

  #region Custom Layout
  protected override void SubclassInit()
  {
    this.SetSize(740, 300);
  }
  #endregion


  #region Pre-GUI Logic
  //Makes sure that we don't linger on if our parent button closes for some reason
  public override void PerformPreGUILogic()
  {
    this.IsForShipPlacement = false; //always default this to off. We will determine if we are going to say it is on in SubclassCustomRender, where we know what we are showing
    // Hides the panel in the lobby, during chart export, after a scrapped run, or in the galaxy
    // view. A HUD-suppressing window also hides it, unless one of the three reference windows is
    // open, because the panel is shown over those.
    if (Game.Instance == null || Game.Instance.InLobby
      || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameIsScrapped
      || Game.Instance.ShowGalaxyView //this can happen in the shipyard with ctrl
      || (ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
          && !InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame
          && !UnitTypeSelectionWindow.Instance.ShouldBeDrawnNextGUIFrame
          && !PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame)) {
      this.ShouldBeDrawnNextGUIFrame = false; //don't show while in the lobby
      return;
    }
    // With no item from Show, only ship-placement mode can keep the panel visible.
    if  (this.Item == null)
    {
      if (Game.Instance.InputMode == InputMode.ShipPlacement)
      {
        this.ShouldBeDrawnNextGUIFrame = true; //showing while in ship placement does not use a show command!
        this.IsForShipPlacement = true;
        this.IsNonStandardDisplay = false;
        return;
      }
      this.ShouldBeDrawnNextGUIFrame = false; //waiting on someone to call show to show this
      return;
    }
    // An item was handed over by Show since the last repaint.
    this.ShouldBeDrawnNextGUIFrame = true;
  }
  #endregion

  #region Rendering
  protected override void SubclassCustomRender(UnityRenderer R, int WindowLeftX, int WindowTopY)
  {
    if (Event.current.type != EventType.Repaint)
      return; //don't do this ever but the repaint code

    ForegroundUnitType itemToShow = null;
    string cannotPlaceReason = string.Empty;
    if (this.IsForShipPlacement)
    {
      // The item in placement mode comes from the first unit placement's RightItem, looked up in
      // the UI player's UnitTypes array by its enum index.
      if (Game.Instance.ShipPlacementConstructionTemplate != null && Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 0 &&
          Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem != ForegroundObjectType.None)
      {
        ForegroundObjectType type = Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem;
        Player p = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        if (p.UnitTypes[(int)type] != null)
          itemToShow = p.UnitTypes[(int)type];
        cannotPlaceReason = Game.Instance.LastShipPlacementModeRedReason;
      }
    }
    else
    {
      itemToShow = this.Item;
    }
    // Because Item is cleared on every repaint, the panel drops out in the next pre-GUI pass
    // unless Show is called again.
    this.Item = null; //clear this out now, since we definitely don't want it sticking around

    if (itemToShow == null)
      return;

    // The reference layout applies when the panel serves one of the reference windows, ship
    // placement or a non-standard display. It blanks the name suffix and anchors the panel at the
    // bottom right.
    bool forReferenceTab = InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame
          || UnitTypeSelectionWindow.Instance.ShouldBeDrawnNextGUIFrame
          || PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame
          || this.IsForShipPlacement
          || IsNonStandardDisplay;

    // The rebuild happens only when something visible changed, which also covers the
    // placement-mode red flag and its reason text.
    if (this.lastRenderedItem != itemToShow
        || this.lastRenderedTemplateIndex != this.TemplateIndex
        || this.lastRenderedIsForShipPlacement != this.IsForShipPlacement
        || this.lastRenderedParentButtonIsEnabled != this.ParentButtonIsEnabled
        || this.lastRenderedAreAllButtonsDisabled != this.AreAllButtonsDisabled
        || this.lastRenderedForReferenceTab != forReferenceTab
        || this.lastRenderedIsNonStandardDisplay != this.IsNonStandardDisplay
        || this.lastRenderedCannotPlaceReason != cannotPlaceReason
        || this.lastRenderedPlacementModeRed != Game.Instance.LastShipPlacementModeRed )
    {
      //copy what we are rendering
      this.lastRenderedItem = itemToShow;
      this.lastRenderedTemplateIndex = this.TemplateIndex;
      this.lastRenderedIsForShipPlacement = this.IsForShipPlacement;
      this.lastRenderedParentButtonIsEnabled = this.ParentButtonIsEnabled;
      this.lastRenderedAreAllButtonsDisabled = this.AreAllButtonsDisabled;
      this.lastRenderedForReferenceTab = forReferenceTab;
      this.lastRenderedIsNonStandardDisplay = this.IsNonStandardDisplay;
      this.lastRenderedCannotPlaceReason = cannotPlaceReason;
      this.lastRenderedPlacementModeRed = Game.Instance.LastShipPlacementModeRed;

      List<ForegroundObject> selectedObjs = Game.Instance.selectedObjs;

      this.mouseOverLines.Clear();

      // Buy-mode lines are fetched for the local UI player, which replaces the previous working
      // list.
      this.workingLines = itemToShow.GetTextLines(R, UnitTypeTextLinesType.Buy, Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
      int heightOfLines = 0;
      int maxWidthOfLines = 550;
      // Units that can auto-place at a planet get an extra ctrl-click build hint line built from
      // their type name.
      if (itemToShow.Immutable.CanAutoPlaceAtPlanet)
        this.workingLines.Add(new TextLine("tmp", Language.CtrlClickBuild1+itemToShow.Immutable.TypeName+Language.CtrlClickBuild2, FontType.MediumTooltip, ColorMath.TemplateColor));
      // A template line is added only if the index resolves to a template for this item.
      if (this.TemplateIndex != -1)
      {
        ModularShipTemplate template = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex(itemToShow, this.TemplateIndex);
        if (template != null)
          this.workingLines.Add(new TextLine("tmp", Language.ModularShipTemplate+": " + template.DisplayName + "\n" + template.Description, FontType.MediumTooltip, ColorMath.TemplateColor));
      }
      // The cannot-place line appears only in placement mode while placement is red and a reason
      // was given.
      if (IsForShipPlacement && Game.Instance.LastShipPlacementModeRed && cannotPlaceReason != string.Empty)
        this.workingLines.Add(new TextLine("tmp", Language.CannotPlace + cannotPlaceReason, FontType.MediumTooltip, ColorMath.DarkRed));
      foreach (TextLine thisLine in this.workingLines)
      {
        switch (thisLine.Descriptor)
        {
          case "Nm":
            // The "Nm" line's AddedText is rewritten on every rebuild: it gets a ship-count suffix
            // when the parent button is enabled, nothing for the reference layout or when all
            // buttons are disabled, and the locked text otherwise.
            if (this.ParentButtonIsEnabled)
            {
              bool canHaveCap = true;
              int shipCapInUse;
              // The count comes from the local-player figure when the first selected object asks
              // for it. Otherwise a null player gets no suffix at all and a negative player number
              // counts as 0. A player number of 0 or more uses the per-planet count if the type
              // has a human per-planet cap and a current planet is known, and the type's
              // ShipCapUsed if not.
              if (selectedObjs != null && selectedObjs.Count > 0 && selectedObjs[0].UnitData.Immutable.NeedToDisplayLocalPlayerShipCapOnBuyUI)
              {
                shipCapInUse = itemToShow.ShipCapUsedByLocalPlayer_NonSimOnly;
              }
              else
              {
                if (itemToShow.Player == null)
                {
                  shipCapInUse = 0;
                  canHaveCap = false;
                }
                else if (itemToShow.Player.Number >= 0)
                {
                  if (itemToShow.Immutable.HumanPerPlanetShipCap > 0 && Game.Instance.LocalCurrentPlanetNonSim != null)
                  {
                    shipCapInUse = Game.Instance.LocalCurrentPlanetNonSim.GetNumberOfHumanPerPlanetCapUnitsOfThisTypeAndPlayer(itemToShow.Immutable.Type, itemToShow.PlayerNumber);
                  }
                  else
                  {
                    shipCapInUse = itemToShow.ShipCapUsed;
                  }
                }
                else
                {
                  shipCapInUse = 0;
                }
              }
              if (canHaveCap)
                thisLine.AddedText = "                    ("+ (itemToShow.Immutable.UsesShipCap?(shipCapInUse + Language.ShipsInService1 + itemToShow.GetEffectiveShipCap(null, false)):shipCapInUse.ToString()) + Language.ShipsInService2;
            }
            else if (forReferenceTab)
            {
              thisLine.AddedText = string.Empty;
            }
            else if (this.AreAllButtonsDisabled)
            {
              thisLine.AddedText = string.Empty;
            }
            else
            {
              thisLine.AddedText = Language.Locked;
              // Locked hero types whose prerequisite tech has a positive purchase cost get that
              // cost appended through a localized format string.
              if (SpecialModuleTypeExtensionMethods.GetIsHeroType(itemToShow.Immutable.SpecialModuleType) && itemToShow.Immutable.Prerequisite != TechType.None)
              {
                Tech tech = DatabaseContent.TechPrototypes[(int)itemToShow.Immutable.Prerequisite];
                if (tech.PurchaseCost > 0)
                {
                  thisLine.AddedText += ' ' + string.Format(Language.Current.GetValue("LockedSuffixForHeroModuleCost"), tech.PurchaseCost);
                }
              }
            }
            break;
          case "tmp":
            break;
          default:
            // In placement mode, other descriptors are skipped, so only the name and helper lines
            // count toward the size totals.
            if (this.IsForShipPlacement)
              continue;
            break;
        }
        heightOfLines += thisLine.TextSize.Height;
        if (thisLine.TextSize.Width > maxWidthOfLines)
          maxWidthOfLines = thisLine.TextSize.Width;
      }
      // The second pass copies lines into mouseOverLines: "Nm" and "tmp" lines are always kept,
      // and other lines are kept only outside placement mode.
      foreach (TextLine thisLine in this.workingLines)
      {
        switch (thisLine.Descriptor)
        {
          case "Nm":
          case "tmp":
            break;
          default:
            if (this.IsForShipPlacement)
              continue;
            break;
        }
        this.mouseOverLines.Add(thisLine);
      }

      //this shouldn't happen in the renderer! this is just a giant bug generator.
      while (this.workingLines.Count > 0 && this.workingLines[this.workingLines.Count-1].Descriptor == "tmp")
        this.workingLines.RemoveAt(this.workingLines.Count - 1); //let's unstore this
    }

    int curY = 5;
    bool hasExtraCostLine;
    string text;
    int widthToDraw;
    int highestCostLineHeight = 0;
    foreach (TextLine thisLine in this.mouseOverLines)
    {
      text = thisLine.DrawnText + thisLine.AddedText;

      // For a description-tagged line whose unit type has a cost line, the cost line is rendered
      // at the same position and the line's text is drawn over it.
      hasExtraCostLine = thisLine.UnitTypePurposeID == 1 && thisLine.UnitType != null && thisLine.UnitType.GetEffectiveHasCostLine(); //description ribbon tag
      if (hasExtraCostLine)
        thisLine.UnitType.RenderCostLine(Game.Instance.renderer, WindowLeftX + 5, WindowTopY + curY, Game.Instance.selectedObjs);
      widthToDraw = (int)this.Bounds.width - 10;
      Game.Instance.renderer.DrawGUIText(text, WindowLeftX + 5, WindowTopY + curY, widthToDraw, 10000f, thisLine.InnerColor, FontType.MediumTooltip);
      // Such a line advances by the height of the last measured line instead of its own. If the
      // line before it measured 18, it also takes 18, and if it comes first it adds 0.
      if (hasExtraCostLine)
        curY += highestCostLineHeight;
      else
      {
        highestCostLineHeight = Game.Instance.renderer.MeasureGUIText(text, widthToDraw, FontType.MediumTooltip).Height;
        curY += highestCostLineHeight;
      }
    }
    // The height becomes the 5 px top offset plus the sum of all row advances.
    this.SetHeight(curY + 0);
    if (forReferenceTab)
    {
      // Anchors the panel 10 px from the bottom-right corner: on 1920x1080 with a 740x200 panel,
      // it lands at 1170, 870.
      this.SetPosition(Game.Instance.ActualWidth - 10 - (int)this.Bounds.width, Game.Instance.ActualHeight - 10 - (int)this.Bounds.height);
    }
    else
    {
      // The bottom starts 10 px above the screen bottom and is raised to 15 px above the highest
      // visible Global, BuyOrTech or BuyQueue button window. For example, a window at yMin 900
      // gives maxY 885.
      float maxY = Game.Instance.ActualHeight - 10;
      foreach (GameButtonWindow window in GameButtonWindow.Instances)
      {
        if (!window.ShouldBeDrawnNextGUIFrame)
          continue;
        switch (window.GameButtonCategory)
        {
          case GameButtonCategory.Global:
          case GameButtonCategory.BuyOrTech:
          case GameButtonCategory.BuyQueue:
            if (window.Bounds.yMin - 15 < maxY)
              maxY = window.Bounds.yMin - 15;
            break;
        }
      }

      this.SetPosition(10, maxY - (int)this.Bounds.height);
    }
  }
  #endregion

  #region API
  /// <summary>
  /// Takes effect for a single repaint only, because the render clears Item, so hover code calls
  /// this every frame it wants the panel shown.
  /// </summary>
  public void Show(ForegroundUnitType Item, bool IsNonStandardDisplay)
  {
    this.Item = Item;
    this.IsNonStandardDisplay = IsNonStandardDisplay;
  }
  #endregion
}

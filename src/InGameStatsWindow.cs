/*
 * A single shared window that shows in-game statistics on tabbed pages. While the window is built,
 * each tab's controls are recorded in a per-tab list. Switching tabs hides every recorded control,
 * shows the chosen tab's list and moves the highlight from the old tab button to the new one.
 * Caches, paging state and refresh flags live in fields that SubclassReinitializeForNewGame clears
 * between games. Show does not switch tabs itself; it only marks the window for drawing and stores
 * the requested tab.
 */
using System.Collections.Generic;

using UnityEngine;


public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Created when the type initializes; the constructor is private, so this is the only instance.
    /// </summary>
    public static InGameStatsWindow Instance = new InGameStatsWindow();

    private static readonly Color defaultWorkingObjectiveColor = ColorMath.White;
    private const StatsWindowTab DEFAULT_TAB = StatsWindowTab.Scores;
    private const StatsWindowTab START_OF_SECOND_TAB_ROW = StatsWindowTab.ResourceFlowBreakout;
    private const FontType defaultWorkingObjectiveFontType = FontType.MediumInfo;
    private const int MAX_ROWS_PER_PAGE = 15;
    public StatsWindowTab CurrentTab;
    /// <summary>
    /// The tab that AddControlToCurrentTab files controls under; StartAddingControlsToTab sets it.
    /// </summary>
    private StatsWindowTab tabCurrentlyAddingControlsTo;
    /// <summary>
    /// Written by Show and read by nothing shown here.
    /// </summary>
    private StatsWindowTab externallyRequestedTab;

    #region ControlsForAllTabs
    /// <summary>
    /// Indexed by (int)StatsWindowTab in SwitchToTab. Every tab value must therefore fall in 0..11,
    /// and the button for the current tab must be set before any switch.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[ 12 ];
    /// <summary>
    /// ShowElementsForTab looks up a tab's list with the indexer. A tab that never had
    /// StartAddingControlsToTab called for it throws KeyNotFoundException when shown.
    /// </summary>
    private Dictionary<StatsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<StatsWindowTab, List<AbstractZenmevelControl>>();
    #endregion

    #region ScoresTab
    private readonly List<ZenmevelLabel> scoresPlayerNameLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerScoreLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerScoreRawLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerColorLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerStatusLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelLabel> scoresPlayerFPSLabels = new List<ZenmevelLabel>();
    private readonly List<ZenmevelButton> scoresPlayerCurrentlyViewingButtons = new List<ZenmevelButton>();
    private readonly List<ZenmevelButton> scoresPlayerSwitchUIToButtons = new List<ZenmevelButton>();
    private ZenmevelLabel galaxyStatsLabel;
    private ZenmevelLabel gameSpeedLabel;
    private ZenmevelLabel gameSpeedAnalysisLabel;
    private ZenmevelLabel performanceModeLabel;
    private ZenmevelSingleSelectDropdown<PerformanceModeData> performanceModeSelect;
    #endregion

    #region ObjectivesTab
    private ZenmevelButtonTextlineSet objectivesTextlineSet;
    #endregion

    #region ChatLogTab
    private ZenmevelButtonTextlineSet chatTextlineSet;
    private ZenmevelTextbox chatTextbox;
    private ZenmevelButton chatSendButton;
    #endregion

    #region LiveDataGridTabs
    /// <summary>
    /// -1 means no game second has been recorded yet. Both a tab switch and a new game put it back
    /// to -1.
    /// </summary>
    private int gameSecondOfLastLiveDataGridUpdate = -1;
    private ZenmevelLabel liveDataGridPlayerLabel;
    private ZenmevelSingleSelectDropdown<Player> liveDataGridPlayerSelect;
    #endregion

    #region ResourceFlowBreakoutTab
    private readonly List<ResourceFlowBreakoutLineItem> resourceFlowData = new List<ResourceFlowBreakoutLineItem>();
    private readonly List<ResourceFlowBreakoutLineItemComparer> resourceFlowDataSorters = new List<ResourceFlowBreakoutLineItemComparer>();
    private ZenmevelGrid resourceFlowBreakoutGrid;
    private ZenmevelToggle resourceFlowBreakoutSummaryModeToggle;
    #endregion

    #region ReferenceTab
    private ZenmevelSingleSelectDropdown<ForegroundUnitType> referenceUnitTypeSelect;
    private ZenmevelSingleSelectDropdown<ReferenceMarkFilter> referenceMarkFilterSelect;
    private ZenmevelSingleSelectDropdown<ReferenceScopeFilter> referenceScopeFilterSelect;
    private ZenmevelSingleSelectDropdown<ReferenceCategoryFilter> referenceCategoryFilterSelect;
    private ZenmevelSingleSelectDropdown<ReferenceComparisonType> referenceComparisonTypeSelect;
    private readonly List<ReferenceCombatMatchupLineItem> referencePossibleOpponentsData = new List<ReferenceCombatMatchupLineItem>();
    private readonly List<ReferenceCombatMatchupLineItemComparer> referencePossibleOpponentsSorters = new List<ReferenceCombatMatchupLineItemComparer>();
    private ZenmevelGrid referencePossibleOpponentsGrid;
    private bool referencePossibleOpponentsDataNeedsRefresh = false;
    private bool referencePossibleOpponentsDisplayNeedsRefresh = false;
    public ForegroundObjectType ReferenceTabShouldUseThisTypeOnNextOpen;
    private int currentPageOfReferenceResults = 0;
    private int currentNumberOfReferencePages = 0;
    private ZenmevelButton previousReferencePageButton;
    private ZenmevelButton nextReferencePageButton;
    private ZenmevelLabel pagingDescriptionLabel;
    /// <summary>
    /// A list kept as a field and reused, rather than a new list being made on each call.
    /// </summary>
    private readonly List<ForegroundObjectType> RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes = new List<ForegroundObjectType>();
    #endregion

    #region JournalTab
    private ZenmevelButtonSet<JournalEntry> journalButtonSet;
    private ZenmevelLabel journalDisplay;
    /// <summary>
    /// Public flags and a list that code outside these members can read and set. A new game resets
    /// all three.
    /// </summary>
    public bool WaitingForPlayersMessageIsShowing = false;
    public bool ChatLineHasComeInSinceLastLogDisplay = false;
    public readonly List<JournalEntry> JournalEntriesNotViewedYet = new List<JournalEntry>();
    private JournalEntry journalToShowOnNextShow = null;
    #endregion

    #region StatsTabs
    private readonly List<StatsMilitaryLineItem> statsMilitaryData = new List<StatsMilitaryLineItem>();
    private readonly List<StatsMilitaryLineItemComparer> statsMilitarySorters = new List<StatsMilitaryLineItemComparer>();
    private ZenmevelGrid statsMilitaryGrid;
    private readonly List<StatsEconomyLineItem> statsEconomyData = new List<StatsEconomyLineItem>();
    private readonly List<StatsEconomyLineItemComparer> statsEconomySorters = new List<StatsEconomyLineItemComparer>();
    private ZenmevelGrid statsEconomyGrid;
    private readonly List<StatsTechnologyLineItem> statsTechnologyData = new List<StatsTechnologyLineItem>();
    private readonly List<StatsTechnologyLineItemComparer> statsTechnologySorters = new List<StatsTechnologyLineItemComparer>();
    private ZenmevelGrid statsTechnologyGrid;
    private readonly List<StatsShipsByPlayerLineItem> statsShipsByPlayerData = new List<StatsShipsByPlayerLineItem>();
    private readonly List<StatsShipsByPlayerLineItemComparer> statsShipsByPlayerSorters = new List<StatsShipsByPlayerLineItemComparer>();
    private ZenmevelGrid statsShipsByPlayerGrid;
    private readonly List<StatsTypesByPlayerLineItem> statsTypesByPlayerData = new List<StatsTypesByPlayerLineItem>();
    private readonly List<StatsTypesByPlayerLineItemComparer> statsTypesByPlayerSorters = new List<StatsTypesByPlayerLineItemComparer>();
    private ZenmevelGrid statsTypesByPlayerGrid;
    #endregion

    #region CurrentObjectivesRelated
    private bool forceUpdateOfDataGrid = false;
    public bool HasViewedObjectives = false;
    private bool objectivesNeedsRefresh = false;
    private bool haveAddedObjective = false;
    private int objectiveNestingLevel = 0;
    private TextLine lastAddedObjectiveTextLine = null;
    private bool havePendingHeader = false;
    private FontType WorkingObjectiveFontType = FontType.MediumInfo;
    private Color WorkingObjectiveColor = defaultWorkingObjectiveColor;
    #endregion

    /// <summary>
    /// Places the window in the bottom order tier. Dragging is turned off, and the game HUD is
    /// suppressed while the window shows.
    /// </summary>
    private InGameStatsWindow()
        : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// The null checks cover reinitialization before the controls exist. Passing null to SetItems
    /// is how the player, unit-type and journal choices are emptied. Clearing the cached data
    /// lists, sorters and refresh flags means nothing from the last game carries over.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        if ( this.liveDataGridPlayerSelect != null )
            this.liveDataGridPlayerSelect.SetItems( null );
        if (this.referenceUnitTypeSelect != null)
            this.referenceUnitTypeSelect.SetItems( null );
        if ( this.journalButtonSet != null )
            this.journalButtonSet.SetItems( null );
        this.JournalEntriesNotViewedYet.Clear();
        this.journalToShowOnNextShow = null;
        this.WaitingForPlayersMessageIsShowing = false;
        this.ChatLineHasComeInSinceLastLogDisplay = false;
        this.ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;
        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
        this.resourceFlowData.Clear();
        this.resourceFlowDataSorters.Clear();
        this.objectivesNeedsRefresh = false;
        this.haveAddedObjective = false;
        this.objectiveNestingLevel = 0;
        this.lastAddedObjectiveTextLine = null;
        this.WorkingObjectiveFontType = FontType.MediumInfo;
        this.WorkingObjectiveColor = defaultWorkingObjectiveColor;
        this.referencePossibleOpponentsDataNeedsRefresh = false;
        this.referencePossibleOpponentsDisplayNeedsRefresh = false;
        this.referencePossibleOpponentsData.Clear();
        this.referencePossibleOpponentsSorters.Clear();
        this.journalToShowOnNextShow = null;
    }

    /// <summary>
    /// Acts only when the tab changes or IsForPreShow is true. Pre-show re-applies the highlight
    /// and visibility even for the current tab. For example, going from Scores to Chat with
    /// IsForPreShow false reverts the Scores button, turns the Chat button yellow, hides everything
    /// and then shows the Chat controls.
    /// </summary>
    private void SwitchToTab( StatsWindowTab NewTab, bool IsForPreShow )
    {
        if ( this.CurrentTab != NewTab || IsForPreShow )
        {
            //deselect old

            this.tabButtons[ (int)this.CurrentTab ].RevertTextColorToDefault();
            this.tabButtons[ (int)this.CurrentTab ].Style = null;

            //change

            this.CurrentTab = NewTab;

            //select new

            this.tabButtons[ (int)this.CurrentTab ].TextColor = ColorMath.Yellow;
            this.tabButtons[ (int)this.CurrentTab ].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];

            // Every tab's controls are hidden first, so only the new tab's list is visible
            // afterward. Any open dropdown or active textbox is closed as well.
            HideAllTabSpecificElements();
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            ShowElementsForTab( this.CurrentTab );

            // A switch forgets the last update second and clears any pending forced update.
            this.gameSecondOfLastLiveDataGridUpdate = -1;
            this.forceUpdateOfDataGrid = false;
        }
    }

    /// <summary>
    /// The list is created only the first time. Calling this again for the same tab appends to the
    /// existing list instead of replacing it. The base method
    /// StartNewAlternateContentForUnionedArea is called on every call.
    /// </summary>
    private void StartAddingControlsToTab( StatsWindowTab Tab )
    {
        this.tabCurrentlyAddingControlsTo = Tab;
        if ( !this.tabSpecificControls.ContainsKey( this.tabCurrentlyAddingControlsTo ) )
            this.tabSpecificControls.Add( this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );

        this.StartNewAlternateContentForUnionedArea();
    }

    /// <summary>
    /// Requires StartAddingControlsToTab to have run first. Otherwise the target is the enum's
    /// default value, and adding throws if that tab has no list.
    /// </summary>
    private void AddControlToCurrentTab( AbstractZenmevelControl Control )
    {
        this.tabSpecificControls[ this.tabCurrentlyAddingControlsTo ].Add( Control );
    }

    /// <summary>
    /// Walks every registered list, whatever the current tab is.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach ( KeyValuePair<StatsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls )
            foreach ( AbstractZenmevelControl control in kvp.Value )
                control.IsVisible = false;
    }

    /// <summary>
    /// Reads the list with the indexer, so the tab must have been registered.
    /// </summary>
    private void ShowElementsForTab( StatsWindowTab Tab )
    {
        List<AbstractZenmevelControl> controlsForTab = this.tabSpecificControls[ Tab ];
        foreach ( AbstractZenmevelControl control in controlsForTab )
            control.IsVisible = true;

        // The Scores and Chat tabs get extra setup beyond visibility. The chat box is emptied and
        // focused, so typing goes straight into it.
        if ( Tab == StatsWindowTab.Scores )
            PrepareForShowingScoresTab();
        if (Tab == StatsWindowTab.Chat)
        {
            this.chatTextbox.SetText( string.Empty );
            this.chatTextbox.SetFocus();
        }

        // The paging controls are set outside the per-tab lists, visible only on Reference. These
        // fields, and the player picker below, are dereferenced without checks, so they must be
        // built before any tab is shown.
        this.previousReferencePageButton.IsVisible = Tab == StatsWindowTab.Reference;
        this.pagingDescriptionLabel.IsVisible = Tab == StatsWindowTab.Reference;
        this.nextReferencePageButton.IsVisible = Tab == StatsWindowTab.Reference;

        // Only the resource-flow and the two by-player tabs show the player picker and its label.
        // Every other tab hides both.
        switch ( Tab )
        {
            case StatsWindowTab.ResourceFlowBreakout:
            case StatsWindowTab.StatsShipsByPlayer:
            case StatsWindowTab.StatsTypesByPlayer:
                this.liveDataGridPlayerLabel.IsVisible = true;
                this.liveDataGridPlayerSelect.IsVisible = true;
                break;
            default:
                this.liveDataGridPlayerLabel.IsVisible = false;
                this.liveDataGridPlayerSelect.IsVisible = false;
                break;
        }
    }

    /// <summary>
    /// Only marks the window to be drawn on the next GUI frame and stores the requested tab.
    /// CurrentTab and visibility are left unchanged here.
    /// </summary>
    public void Show(StatsWindowTab Tab)
    {
        this.ShouldBeDrawnNextGUIFrame = true;
        this.externallyRequestedTab = Tab;
    }
}

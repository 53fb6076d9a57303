/*
 * Builds and runs the lobby's game-options window: a singleton tabbed panel whose dropdowns,
 * toggles and spinner sets hold map, ship, game, AI and AI-plot settings. SubclassInit lays out
 * every control once and records which tab owns each one. SubclassPreShow fills the lists and
 * restores the selections from the last saved settings. Later edits go through change handlers
 * that, while IsGameHostNonSim holds, copy control values into the game options, clear player
 * readiness and broadcast an update. Edits that affect the map wait on countdowns in
 * SubclassPreRender, so a burst of changes merges into one rebuild; the static tempExpansions set
 * filled first decides which expansion-bound entries the other lists offer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LobbyOptions : AbstractZenmevelWindow
{
    /// <summary>
    /// Tab whose controls are visible. It starts as Map because that is the enum's first value, and
    /// it also indexes tabButtons, so it must stay below Length.
    /// </summary>
    private LobbyOptionsWindowTab currentTab;
    /// <summary>
    /// One button per tab, indexed by the tab's enum value; Length sizes the array, so the five
    /// real tabs get slots 0 to 4.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)LobbyOptionsWindowTab.Length];
    /// <summary>
    /// Tab that AddControlToCurrentTab files new controls under; it only matters while SubclassInit
    /// is building the layout.
    /// </summary>
    private LobbyOptionsWindowTab tabCurrentlyAddingControlsTo;
    /// <summary>
    /// Controls owned by each tab, filled during SubclassInit. Switching tabs hides every listed
    /// control and then shows one tab's list, so controls never added here, such as the tab buttons
    /// and spacer labels, keep their visibility whatever tab is chosen.
    /// </summary>
    private Dictionary<LobbyOptionsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<LobbyOptionsWindowTab, List<AbstractZenmevelControl>>();

    /// <summary>
    /// Set at the end of SubclassPreShow and cleared in PerformPreGUILogic when the window leaves
    /// the lobby, so it reads true only between a show and the next hide.
    /// </summary>
    public bool HasInitializedSinceLastNonDraw;
    /// <summary>
    /// Set on every pre-render and cleared together with the flag above when the lobby is left.
    /// </summary>
    public bool HasDrawnSinceLastNonDraw;
    /// <summary>
    /// While true, the next SubclassPreShow rebuilds every list and selection from the saved
    /// GameSettings and then clears it; while false, a show keeps whatever the controls already
    /// hold.
    /// </summary>
    public bool NeedToPopulateControlsFromSettings = true;
    /// <summary>
    /// While true on the host, the next pre-render copies all controls into the game options and
    /// builds a map at once, then clears it.
    /// </summary>
    public bool NeedToPopulateOptionsFromControls = true;

    /// <summary>
    /// Private, so the static Instance below is the window everyone uses. It sits in the bottom
    /// tier, can't be dragged, and claims mouse events by z-order while the pointer is inside it.
    /// </summary>
    private LobbyOptions()
        : base(WindowOrderTier.Bottom)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;
    }

    public static LobbyOptions Instance = new LobbyOptions();

    /// <summary>
    /// Scratch lists reused across calls and cleared at the start of each use. tempExpansions is
    /// the exception: it keeps the expansion set chosen by the last initialize or populate call,
    /// and the script, map style, campaign, minor faction and plot lists filter against it.
    /// </summary>
    private static readonly List<Expansion> tempExpansions = new List<Expansion>();
    private static readonly List<MapStyleEntry> tempMapStyleEntries = new List<MapStyleEntry>();
    private static readonly List<CampaignTypeData> tempCampaignTypeDatas = new List<CampaignTypeData>();
    private static readonly List<AIMinorFactionData> tempMinorFactions = new List<AIMinorFactionData>();
    /// <summary>
    /// Previous spinner values saved as (enum type, intensity) pairs, so they can be applied again
    /// after the item list has been replaced.
    /// </summary>
    private static readonly List<Pair<AIMinorFaction, int>> tempPreviousMinorFactions = new List<Pair<AIMinorFaction, int>>();
    private static readonly List<Pair<AIPlot, int>> tempPreviousFirstPlayerAIPlots = new List<Pair<AIPlot, int>>();
    private static readonly List<Pair<AIPlot, int>> tempPreviousSecondPlayerAIPlots = new List<Pair<AIPlot, int>>();
    private static readonly List<AIPlotData> tempAIPlots = new List<AIPlotData>();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Moves the highlight and the visible controls to NewTab. IsForPreShow forces the work even
    /// when NewTab is already current, so a freshly shown window rebuilds visibility and button
    /// styles. The old button is reset before currentTab changes; swapping those steps would
    /// restyle the new button and then reset it.
    /// </summary>
    private void SwitchToTab(LobbyOptionsWindowTab NewTab, bool IsForPreShow)
    {
        if (this.currentTab != NewTab || IsForPreShow)
        {
            this.tabButtons[(int)this.currentTab].RevertTextColorToDefault();
            this.tabButtons[(int)this.currentTab].Style = null;
            this.currentTab = NewTab;
            this.tabButtons[(int)this.currentTab].TextColor = ColorMath.Yellow;
            this.tabButtons[(int)this.currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[(int)CustomStyle.Tab];
            // Hiding every tab's controls before showing one tab's makes the result independent of
            // what was visible before. Closing any open dropdown or textbox keeps a list or caret
            // from a now-hidden control off the screen.
            this.HideAllTabSpecificElements();
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            this.ShowElementsForTab(this.currentTab);
        }
    }

    /// <summary>
    /// Begins filing controls under Tab. Each call also starts a new alternate content block in the
    /// shared unioned area, so all tabs occupy the same region. It must come before
    /// AddControlToCurrentTab for that tab, and a repeated call for the same tab keeps its existing
    /// list.
    /// </summary>
    private void StartAddingControlsToTab(LobbyOptionsWindowTab Tab)
    {
        this.tabCurrentlyAddingControlsTo = Tab;
        if (!this.tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo))
            this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
        this.StartNewAlternateContentForUnionedArea();
    }

    /// <summary>
    /// Files Control under the tab set by the last StartAddingControlsToTab. Callers wrap the
    /// Add... call in this one and store the same result in a field.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
    }

    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<LobbyOptionsWindowTab, List<AbstractZenmevelControl>> Pair in this.tabSpecificControls)
        {
            foreach (AbstractZenmevelControl Control in Pair.Value)
            {
                Control.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, so a tab never passed to StartAddingControlsToTab would throw
    /// KeyNotFoundException; SubclassInit registers all five tabs.
    /// </summary>
    private void ShowElementsForTab(LobbyOptionsWindowTab Tab)
    {
        List<AbstractZenmevelControl> ControlsForTab = this.tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl Control in ControlsForTab)
        {
            Control.IsVisible = true;
        }
    }

    /// <summary>
    /// Controls created in SubclassInit. Several of them start with no items and are filled when
    /// the window is shown.
    /// </summary>
    public ZenmevelSingleSelectDropdown<TextScenario> LobbySetupScriptSelect;
    public ZenmevelSingleSelectDropdown<int> NumberOfPlanetsSelect;
    public ZenmevelSingleSelectDropdown<MapStyleEntry> MapStyleSelect;
    public ZenmevelSingleSelectDropdown<CampaignTypeData> CampaignTypeSelect;
    public ZenmevelTextbox MapSeedTextbox;
    public ZenmevelButton GenerateMapButton;
    public ZenmevelButton GenerateNewMapSeedButton;
    public ZenmevelButton UntangleMapButton;

    public ZenmevelButtonToggleSet<Expansion> EnabledExpansionsToggleSet;

    public ZenmevelSingleSelectDropdown<ShipDifficultyData> ShipDifficultySelect;
    public ZenmevelButtonToggleSet<OptionalShipCategoryData> OptionalShipCategoryToggleSet;

    public ZenmevelSingleSelectDropdown<CombatStyleData> CombatStyleSelect;
    public ZenmevelSingleSelectDropdown<UnitCapScaleData> UnitCapScaleSelect;
    public ZenmevelSingleSelectDropdown<PerformanceModeData> PerformanceModeSelect;
    public ZenmevelSingleSelectDropdown<FogOfWarTypeData> FogOfWarTypeSelect;
    public ZenmevelToggle EnableCheatsToggle;
    public ZenmevelToggle ShowUnexploredPlanetsToggle;

    public ZenmevelButtonSpinnerSet<AIMinorFactionData> MinorFactionToggleSet;
    public ZenmevelButtonToggleSet<AIModifierData> AIModifierToggleSet;
    public ZenmevelSingleSelectDropdown<int> AutoAIProgressAmountSelect;
    public ZenmevelSingleSelectDropdown<int> AutoAIProgressIntervalSelect;

    public ZenmevelButtonSpinnerSet<AIPlotData> FirstAIPlayerPlotsToggleSet;
    public ZenmevelButtonSpinnerSet<AIPlotData> SecondAIPlayerPlotsToggleSet;

    /// <summary>
    /// All five accessibility setters below follow one rule: only Normal leaves the control
    /// enabled. ShowButLock and LockAndDoNotShow disable it, and for the toggle and spinner sets
    /// they also suppress the highlight on selected items. The label and tooltip delegates read the
    /// getters, so a change shows on the next draw.
    /// </summary>
    private LobbySettingAccessibility accessibility_MinorFactions;
    public LobbySettingAccessibility Accessibility_MinorFactions
    {
        get
        {
            return this.accessibility_MinorFactions;
        }
        set
        {
            this.accessibility_MinorFactions = value;
            // The setters touch controls created in SubclassInit, so they must not run before it.
            this.MinorFactionToggleSet.IsEnabled = (this.accessibility_MinorFactions == LobbySettingAccessibility.Normal);
            this.MinorFactionToggleSet.SuppressHighlightStyleForSelectedItems = (this.accessibility_MinorFactions != LobbySettingAccessibility.Normal);
        }
    }

    private LobbySettingAccessibility accessibility_AIModifiers;
    public LobbySettingAccessibility Accessibility_AIModifiers
    {
        get
        {
            return this.accessibility_AIModifiers;
        }
        set
        {
            this.accessibility_AIModifiers = value;
            this.AIModifierToggleSet.IsEnabled = (this.accessibility_AIModifiers == LobbySettingAccessibility.Normal);
            this.AIModifierToggleSet.SuppressHighlightStyleForSelectedItems = (this.accessibility_AIModifiers != LobbySettingAccessibility.Normal);
        }
    }

    /// <summary>
    /// The AutoAIP setting drives two dropdowns, so only IsEnabled changes here and no highlight is
    /// suppressed.
    /// </summary>
    private LobbySettingAccessibility accessibility_AutoAIP;
    public LobbySettingAccessibility Accessibility_AutoAIP
    {
        get
        {
            return this.accessibility_AutoAIP;
        }
        set
        {
            this.accessibility_AutoAIP = value;
            this.AutoAIProgressAmountSelect.IsEnabled = (this.accessibility_AutoAIP == LobbySettingAccessibility.Normal);
            this.AutoAIProgressIntervalSelect.IsEnabled = (this.accessibility_AutoAIP == LobbySettingAccessibility.Normal);
        }
    }

    private LobbySettingAccessibility accessibility_FirstPlayerAIPlots;
    public LobbySettingAccessibility Accessibility_FirstPlayerAIPlots
    {
        get
        {
            return this.accessibility_FirstPlayerAIPlots;
        }
        set
        {
            this.accessibility_FirstPlayerAIPlots = value;
            this.FirstAIPlayerPlotsToggleSet.IsEnabled = (this.accessibility_FirstPlayerAIPlots == LobbySettingAccessibility.Normal);
            this.FirstAIPlayerPlotsToggleSet.SuppressHighlightStyleForSelectedItems = (this.accessibility_FirstPlayerAIPlots != LobbySettingAccessibility.Normal);
        }
    }

    private LobbySettingAccessibility accessibility_SecondPlayerAIPlots;
    public LobbySettingAccessibility Accessibility_SecondPlayerAIPlots
    {
        get
        {
            return this.accessibility_SecondPlayerAIPlots;
        }
        set
        {
            this.accessibility_SecondPlayerAIPlots = value;
            this.SecondAIPlayerPlotsToggleSet.IsEnabled = (this.accessibility_SecondPlayerAIPlots == LobbySettingAccessibility.Normal);
            this.SecondAIPlayerPlotsToggleSet.SuppressHighlightStyleForSelectedItems = (this.accessibility_SecondPlayerAIPlots != LobbySettingAccessibility.Normal);
        }
    }

    /// <summary>
    /// Builds the whole layout once: a row of tab buttons, then a unioned area holding one block
    /// per tab. Each control goes through AddControlToCurrentTab so tab switching can hide and show
    /// it. Change handlers use one of two paths: HandleChangeToMapGenerationImpactingOption for
    /// edits that need a new map, and GenericSomethingGameImpactingChangedMethod for edits that
    /// don't. Both paths apply changes only while IsGameHostNonSim holds.
    /// </summary>
    protected override void SubclassInit()
    {
        this.BeginRow();

        // Loops over the real tabs and stops at the Length sentinel. Each button's caption key is
        // the enum name plus "Tab", so Ships reads the "ShipsTab" entry.
        for (LobbyOptionsWindowTab Tab = LobbyOptionsWindowTab.Map; Tab < LobbyOptionsWindowTab.Length; ++Tab)
        {
            // A for loop shares one variable across iterations. Without this copy, every button's
            // delegate would see the final value, Length, and index past the end of tabButtons.
            LobbyOptionsWindowTab TabForDelegate = Tab;
            this.tabButtons[(int)Tab] = this.AddButton(120, 26, Language.Current.GetValue(Tab.ToString() + "Tab"), delegate () { this.SwitchToTab(TabForDelegate, false); });
        }

        // The tab buttons are never filed under a tab, so HideAllTabSpecificElements leaves them
        // visible.
        this.EndRow();

        this.EndLayoutHorizontalSectionAndStartAnother();

        // Every StartAddingControlsToTab between here and EndUnionedArea opens another alternate
        // block in this shared area.
        this.BeginUnionedArea();

        this.StartAddingControlsToTab(LobbyOptionsWindowTab.Map);

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("LobbySetupScriptSelect")));
        // Items start null and are filled by InitializeLobbySetupScriptList; a null item means no
        // script.
        this.AddControlToCurrentTab(this.LobbySetupScriptSelect = this.AddSingleSelect(150, 26, null, delegate (TextScenario NewSelection, TextScenario OldSelection)
        {
            // On the host, choosing no script just unlocks every setting and queues a rebuild that
            // rereads all controls.
            if (NewSelection == null)
            {
                if (Game.Instance.IsGameHostNonSim)
                {
                    this.SetAllAccessibilityToNormal();
                    this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.All);
                }
                return;
            }

            // On the host, accessibility is reset before the scenario runs, so locks from a
            // previous script don't carry over. The scenario's operations run next and may change
            // controls, so all controls are then reread. Any exception is logged and the remaining
            // steps are skipped. Other machines do nothing here.
            if (Game.Instance.IsGameHostNonSim)
            {
                try
                {
                    this.SetAllAccessibilityToNormal();
                    NewSelection.ExecuteStartOfScenarioOperations();
                    this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.All);
                    // Refreshes the first two AI player control sets by index, so at least two
                    // must exist.
                    LobbyPlayer.Instance.AIPlayerControlSets[0].HandleChangeToAIPlayer();
                    LobbyPlayer.Instance.AIPlayerControlSets[1].HandleChangeToAIPlayer();
                }
                catch (Exception e)
                {
                    ZenmevelDebugging.ZenmevelDebugLog(e);
                }
            }
        },
        delegate (TextScenario Item, bool IsForExpandedList) {
            // A null item shows the none-selected text in both the closed box and the expanded
            // list.
            if (Item == null)
                return Language.NoneSelected;
            return Item.Name;
        }));
        this.LobbySetupScriptSelect.SetItemMouseoverDelegate(delegate (TextScenario Item)
        {
            // Adds the tooltip only while no dropdown is expanded or this one is, so hovering here
            // adds nothing while a different dropdown's list is open. The same test guards the
            // other dropdown tooltips below.
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.LobbySetupScriptSelect)
            {
                ZenmevelCharacterBuffer Tooltip = new ZenmevelCharacterBuffer();
                Tooltip.Add(Language.Current.GetValue("TLobbySetupScript"));
                Tooltip.Add("\n");
                Tooltip.Add(Language.Current.GetValue("DLobbySetupScript"));
                // The chosen script's own description is appended only for a real script.
                if (Item != null)
                    Tooltip.Add("\n\n").Add(Item.Description);
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Tooltip.ToString(), TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("NumPlanets")));
        // Planet counts come from Configuration and use the dropdown's default text. The handler
        // passes None, so no controls are copied into options; the map builder reads the count
        // straight from this dropdown.
        this.AddControlToCurrentTab(this.NumberOfPlanetsSelect = this.AddSingleSelect(150, 26, Configuration.ValidPlanetCounts, delegate (int NewSelection, int OldSelection)
        {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.None);
        }, null));
        this.NumberOfPlanetsSelect.SetItemMouseoverDelegate(delegate (int Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.NumberOfPlanetsSelect)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TNumPlanets") + "\n" + Language.Current.GetValue("DNumPlanets"), TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("MapStyle")));
        // Map style and campaign type pass Basics, so that section of the controls is copied into
        // options before the map is rebuilt.
        this.AddControlToCurrentTab(this.MapStyleSelect = this.AddSingleSelect(150, 26, null, delegate (MapStyleEntry NewSelection, MapStyleEntry OldSelection)
        {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
        }, null));
        this.MapStyleSelect.SetItemMouseoverDelegate(delegate (MapStyleEntry Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.MapStyleSelect)
            {
                // The tooltip puts the general heading and description first, then a blank line,
                // then the hovered style's own text and description.
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TMapStyle") + "\n" + Language.Current.GetValue("DMapStyle") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("CampaignType")));
        this.AddControlToCurrentTab(this.CampaignTypeSelect = this.AddSingleSelect(150, 26, null, delegate (CampaignTypeData NewSelection, CampaignTypeData OldSelection)
        {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
        }, null));
        this.CampaignTypeSelect.SetItemMouseoverDelegate(delegate (CampaignTypeData Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.CampaignTypeSelect)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TCampaignType") + "\n" + Language.Current.GetValue("DCampaignType") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("MapSeed")));
        // No change handler is attached to the seed box. A typed seed takes effect when Generate
        // Map is pressed or when another change rebuilds the map from the controls.
        this.AddControlToCurrentTab(this.MapSeedTextbox = this.AddTextbox(150, 26, string.Empty));
        // Seed entry is limited to integers from 0 to 2000000000 through the validation type and
        // the two bound delegates, which return fixed values.
        this.MapSeedTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.MapSeedTextbox.MinimumValueDelegate = delegate (ZenmevelTextbox NA)
        {
            return 0;
        };
        this.MapSeedTextbox.MaximumValueDelegate = delegate (ZenmevelTextbox NA)
        {
            return 2000000000;
        };
        this.MapSeedTextbox.SetMouseoverDelegate(delegate ()
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TMapSeed") + "\n" + Language.Current.GetValue("DMapSeed"), TooltipLinePriorityType.Normal);
        });
        this.EndRow();

        // Generate Map passes None, so nothing is copied into options. The host still clears
        // readiness, broadcasts and rebuilds from the current control values, including a typed
        // seed.
        this.AddControlToCurrentTab(this.GenerateMapButton = this.AddButton(272, 26, Language.Current.GetValue("GenerateMap"), delegate () {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.None);
        }));

        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.GenerateNewMapSeedButton = this.AddButton(100, 112, Language.Current.GetValue("NewSeed"), delegate () {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Writes a new random seed into the box before queueing the change, so both the Basics
            // read and the rebuilt map pick it up.
            this.MapSeedTextbox.SetText(Configuration.NonSimRandom.Next(1, 2000000000).ToString());
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
        }));

        this.AddControlToCurrentTab(this.UntangleMapButton = this.AddButton(100, 26, Language.Current.GetValue("Untangle"), delegate () {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // The same button starts or stops untangling depending on whether it is running;
            // SubclassPreRender relabels it each frame to match.
            if(MapUntangling.IsUntanglingRunningNow)
            {
                MapUntangling.StopUntanglingMap();
            }
            else
            {
                MapUntangling.StartUntanglingMap(-1);
            }
        }));
        this.UntangleMapButton.SetMouseoverDelegate(delegate ()
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("UntangleTooltip"), TooltipLinePriorityType.Normal);
        });

        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(250, 20, Language.Current.GetValue("Expansions")));
        // Items start null and are set to the available expansions when the window is shown. Any
        // toggle reads just the enabled-expansions section and queues a rebuild. Each caption key
        // is built from the enum's integer value, so an expansion with value 2 reads
        // "Expansion2NamePart".
        this.AddControlToCurrentTab(this.EnabledExpansionsToggleSet = this.AddButtonToggleSet(250, 156, ZenmevelSize.Create(250, 26), null, delegate (Expansion Item, bool IsDoubleClick) {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.EnabledExpansions);
        }, delegate (Expansion Item) {
            return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("Expansion" + (int)Item + "NamePart"));
        }));
        this.EnabledExpansionsToggleSet.SetItemMouseoverDelegate(delegate (Expansion A)
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TExpansions") + "\n" + Language.Current.GetValue("DExpansions"), TooltipLinePriorityType.Normal);
        });

        this.StartAddingControlsToTab(LobbyOptionsWindowTab.Ships);

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("AvailableShips")));
        // Ship difficulty items depend on trial mode and are set in SubclassPreShow.
        this.AddControlToCurrentTab(this.ShipDifficultySelect = this.AddSingleSelect(150, 26, null, delegate (ShipDifficultyData NewSelection, ShipDifficultyData OldSelection)
        {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
        }, delegate (ShipDifficultyData Item, bool IsForExpandedList) {
            return Item.Text;
        }));
        this.ShipDifficultySelect.SetItemMouseoverDelegate(delegate (ShipDifficultyData Item)
        {
            String ShownShipList;
            // Simple and Normal difficulties append a bulleted list of the ships they offer, taken
            // from the simple and complex type lists respectively, and skip any type the database
            // reports as disabled. Every other difficulty adds nothing.
            switch (Item.Type)
            {
                case ShipDifficulty.Simple:
                    System.Text.StringBuilder SBSimple = new System.Text.StringBuilder();
                    foreach (ShipType Type in DatabaseContent.SimpleShipTypeList)
                    {
                        if (DatabaseContent.IsTriangleOrBonusShipTypeDisabled(Type, true, true))
                            continue;
                        SBSimple.AppendLine(" - " + ShipTypeData.Dictionary[(int)Type].Name);
                    }
                    ShownShipList = "\n\n" + SBSimple.ToString();
                    break;
                case ShipDifficulty.Normal:
                    System.Text.StringBuilder SBNormal = new System.Text.StringBuilder();
                    foreach (ShipType Type in DatabaseContent.ComplexShipTypeList)
                    {
                        if (DatabaseContent.IsTriangleOrBonusShipTypeDisabled(Type, true, true))
                            continue;
                        SBNormal.AppendLine(" - " + ShipTypeData.Dictionary[(int)Type].Name);
                    }
                    ShownShipList = "\n\n" + SBNormal.ToString();
                    break;
                default:
                    ShownShipList = String.Empty;
                    break;
            }
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TAvailShips") + "\n" + Language.Current.GetValue("DAvailShips") + "\n\n" + Item.Text + "\n" + Item.Description + ShownShipList, TooltipLinePriorityType.DropdownItem);
        });
        this.EndRow();

        // Optional ship categories come from the full static list. SubclassPreShow and
        // PopulateFromGameOptions write their selections back by fixed dictionary index, so both
        // places must keep the same index for each category.
        this.AddControlToCurrentTab(this.OptionalShipCategoryToggleSet = this.AddButtonToggleSet(360, 104, ZenmevelSize.Create(120, 26), OptionalShipCategoryData.List, delegate (OptionalShipCategoryData Item, bool IsDoubleClick) {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.OptionalShipCategories);
        }, delegate (OptionalShipCategoryData Item) {
            return ZenmevelGUIContent.GetNextFree(Item.Text);
        }));
        this.OptionalShipCategoryToggleSet.SetItemMouseoverDelegate(delegate (OptionalShipCategoryData Item)
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TEnableShips") + "\n" + Language.Current.GetValue("DEnableShips") + "\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.Normal);
        });

        // Most settings on this tab use the immediate path, which applies the change without
        // rebuilding the map.
        this.StartAddingControlsToTab(LobbyOptionsWindowTab.GameOptions);


        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("CombatStyle")));
        this.AddControlToCurrentTab(this.CombatStyleSelect = this.AddSingleSelect(150, 26, CombatStyleData.List, delegate (CombatStyleData NewSelection, CombatStyleData OldSelection)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
        }, delegate (CombatStyleData Item, bool IsForExpandedList) {
            return Item.Text;
        }));
        this.CombatStyleSelect.SetItemMouseoverDelegate(delegate (CombatStyleData Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.CombatStyleSelect)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TLobbyCombatStyle") + "\n" + Language.Current.GetValue("DLobbyCombatStyle") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("UnitCapScale")));
        this.AddControlToCurrentTab(this.UnitCapScaleSelect = this.AddSingleSelect(150, 26, UnitCapScaleData.List, delegate (UnitCapScaleData NewSelection, UnitCapScaleData OldSelection)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
        }, delegate (UnitCapScaleData Item, bool IsForExpandedList) {
            return Item.Text;
        }));
        this.UnitCapScaleSelect.SetItemMouseoverDelegate(delegate (UnitCapScaleData Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.UnitCapScaleSelect)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("PerformanceMode")));
        this.AddControlToCurrentTab(this.PerformanceModeSelect = this.AddSingleSelect(150, 26, PerformanceModeData.List, delegate (PerformanceModeData NewSelection, PerformanceModeData OldSelection)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
        }, delegate (PerformanceModeData Item, bool IsForExpandedList) {
            return Item.Text;
        }));
        this.PerformanceModeSelect.SetItemMouseoverDelegate(delegate (PerformanceModeData Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.PerformanceModeSelect)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("Visibility")));
        this.AddControlToCurrentTab(this.FogOfWarTypeSelect = this.AddSingleSelect(150, 26, FogOfWarTypeData.List, delegate (FogOfWarTypeData NewSelection, FogOfWarTypeData OldSelection)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
        }, delegate (FogOfWarTypeData Item, bool IsForExpandedList) {
            return Item.Text;
        }));
        this.FogOfWarTypeSelect.SetItemMouseoverDelegate(delegate (FogOfWarTypeData Item)
        {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == this.FogOfWarTypeSelect)
            {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TVisibility") + "\n" + Language.Current.GetValue("DVisibility") + "\n\n" + Item.Text + "\n" + Item.Description, TooltipLinePriorityType.DropdownItem);
            }
        });
        this.EndRow();

        this.BeginRow();
        // An empty 200-wide label pads the toggle into the same column as the dropdowns above; the
        // next row does the same.
        this.AddControlToCurrentTab(this.AddLabel(200, 20, string.Empty));
        this.AddControlToCurrentTab(this.EnableCheatsToggle = this.AddToggle(220, 20, Language.Current.GetValue("EnableCheats"), delegate (bool NewValue)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.Basics);
            return true;
        }));
        this.EnableCheatsToggle.SetMouseoverDelegate(delegate ()
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TEnableCheats") + "\n" + Language.Current.GetValue("NEnableCheats"), TooltipLinePriorityType.Normal);
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, string.Empty));
        // Unlike its neighbours, this toggle goes through the map-generation path, so changing it
        // also rebuilds the map.
        this.AddControlToCurrentTab(this.ShowUnexploredPlanetsToggle = this.AddToggle(220, 20, Language.Current.GetValue("ShowsNonScoutedWormholeLinks"), delegate (bool NewValue)
        {
            this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.Basics);
            return true;
        }));
        this.ShowUnexploredPlanetsToggle.SetMouseoverDelegate(delegate ()
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("TShowsNonScoutedWormholeLinks") + "\n" + Language.Current.GetValue("NShowsNonScoutedWormholeLinks"), TooltipLinePriorityType.Normal);
        });
        this.EndRow();

        this.StartAddingControlsToTab(LobbyOptionsWindowTab.AIOptions);

        this.AddControlToCurrentTab(this.AddLabel(220, 20, Language.Current.GetValue("IncludedMinorFactions")));
        // Spinner sets hold an intensity per item, with 0 meaning off. Left click: 0 jumps to
        // DefaultIntensity, a value at or above MaximumIntensity wraps to 0, otherwise it rises by
        // one. Right click: 0 or below wraps to MaximumIntensity, otherwise it falls by one. Other
        // click types keep the value. With default 1 and maximum 3, left clicks go 0, 1, 2, 3, 0
        // and right clicks go 0, 3, 2, 1, 0.
        this.AddControlToCurrentTab(this.MinorFactionToggleSet = this.AddButtonSpinnerSet(220, 130, ZenmevelSize.Create(220, 26), null, delegate (AIMinorFactionData Item, int ValueBeforeClick, ClickType MouseClickType)
        {
            int Value = ValueBeforeClick;
            if (MouseClickType == ClickType.Left)
            {
                if (ValueBeforeClick == 0)
                    Value = Item.DefaultIntensity;
                else if (ValueBeforeClick >= Item.MaximumIntensity)
                    Value = 0;
                else
                    Value = ValueBeforeClick + 1;
            }
            else if (MouseClickType == ClickType.Right)
            {
                if (ValueBeforeClick <= 0)
                    Value = Item.MaximumIntensity;
                else
                    Value = ValueBeforeClick - 1;
            }
            return Value;
        }, delegate (AIMinorFactionData Item, int CurrentValue)
        {
            // A hidden setting shows placeholder text in place of names. Otherwise the name gains
            // a value/maximum suffix only for multi-level items that are on: at intensity 2 of 3
            // it reads "Name 2/3", while off or single-level items show just the name.
            if (this.Accessibility_MinorFactions == LobbySettingAccessibility.LockAndDoNotShow)
                return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
            string PrintedName = Item.Name;
            if (Item.MaximumIntensity > 1 && CurrentValue > 0)
                PrintedName += " " + CurrentValue + "/" + Item.MaximumIntensity;
            return ZenmevelGUIContent.GetNextFree(PrintedName);
        }));
        this.MinorFactionToggleSet.SetOnChangeDelegate(delegate (AIMinorFactionData Item, int NewValue)
        {
            // Only factions flagged ImpactsMapGen take the deferred rebuild path; the others apply
            // at once without a new map. Both paths read only the minor-faction section.
            if (Item != null && Item.ImpactsMapGen)
                this.HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType.MinorFactions);
            else
                this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.MinorFactions);
        });
        this.MinorFactionToggleSet.SetItemMouseoverDelegate(delegate (AIMinorFactionData Item)
        {
            // Tooltip text depends on accessibility. ShowButLock puts the locked notice and a
            // blank line before the usual text. LockAndDoNotShow shows only the hidden notice,
            // keeping the item's name and description out. Normal shows only the usual text. The
            // AI modifier, auto-progress and plot tooltips below follow the same rule.
            string Prefix = string.Empty;
            switch (this.Accessibility_MinorFactions)
            {
                case LobbySettingAccessibility.ShowButLock:
                    Prefix = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    Prefix = Language.Current.GetValue("HiddenByPreset_Tooltip");
                    break;
            }
            if (this.Accessibility_MinorFactions != LobbySettingAccessibility.LockAndDoNotShow)
                Prefix += Language.Current.GetValue("TMinorFaction") + "\n" + Language.Current.GetValue("DMinorFaction") + "\n\n" + Item.Name + "\n" + Item.Description;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Prefix, TooltipLinePriorityType.Normal);
        });

        this.EndLayoutColumnAndStartAnother();

        // An empty spacer between columns. It isn't filed under a tab, so it is never hidden, but
        // with no text it shows nothing.
        this.AddLabel(20, 20, string.Empty);

        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(180, 20, Language.Current.GetValue("AIModifier")));
        // Modifier items are set by InitializeAIModifiersList. Toggling one reads just the
        // modifier section and never rebuilds the map.
        this.AddControlToCurrentTab(this.AIModifierToggleSet = this.AddButtonToggleSet(180, 130, ZenmevelSize.Create(180, 26), null, delegate (AIModifierData Item, bool IsDoubleClick)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIMods);
        }, delegate (AIModifierData Item)
        {
            if (this.Accessibility_AIModifiers == LobbySettingAccessibility.LockAndDoNotShow)
                return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
            return ZenmevelGUIContent.GetNextFree(Item.Name);
        }));
        this.AIModifierToggleSet.SetItemMouseoverDelegate(delegate (AIModifierData Item)
        {
            string Prefix = string.Empty;
            switch (this.Accessibility_AIModifiers)
            {
                case LobbySettingAccessibility.ShowButLock:
                    Prefix = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    Prefix = Language.Current.GetValue("HiddenByPreset_Tooltip");
                    break;
            }
            if (this.Accessibility_AIModifiers != LobbySettingAccessibility.LockAndDoNotShow)
                Prefix += Language.Current.GetValue("TAIMod") + "\n" + Language.Current.GetValue("DAIMod") + "\n\n" + Item.Name + "\n" + Item.Description;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Prefix, TooltipLinePriorityType.Normal);
        });

        this.EndLayoutColumnAndStartAnother();

        this.AddLabel(20, 20, string.Empty);

        this.EndLayoutColumnAndStartAnother();

        // The auto-progress row is a dropdown set between text labels. When the setting is locked
        // and hidden, both dropdowns show the hidden placeholder for every entry.
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("AutoAIProgress1")));
        this.BeginRow();
        this.AddControlToCurrentTab(this.AutoAIProgressAmountSelect = this.AddSingleSelect(100, 26, Configuration.ValidAutoAIProgressAmounts, delegate (int NewSelection, int OldSelection)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AutoAIProgress);
        }, delegate (int Item, bool IsForExpandedList) {
            if (this.Accessibility_AutoAIP == LobbySettingAccessibility.LockAndDoNotShow)
                return Language.Current.GetValue("HiddenByPreset_Inline");
            return Item.ToString();
        }));
        this.AddControlToCurrentTab(this.AddLabel(50, 20, Language.Current.GetValue("AutoAIProgress2")));
        this.AutoAIProgressAmountSelect.SetMouseoverDelegate(delegate ()
        {
            string Prefix = string.Empty;
            switch (this.Accessibility_AutoAIP)
            {
                case LobbySettingAccessibility.ShowButLock:
                    Prefix = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    Prefix = Language.Current.GetValue("HiddenByPreset_Tooltip");
                    break;
            }
            if (this.Accessibility_AutoAIP != LobbySettingAccessibility.LockAndDoNotShow)
                Prefix += Language.Current.GetValue("TAutoAIProgAmnt") + "\n" + Language.Current.GetValue("DAutoAIProgAmnt");
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Prefix, TooltipLinePriorityType.Normal);
        });
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AutoAIProgressIntervalSelect = this.AddSingleSelect(100, 26, Configuration.ValidAutoAIProgressIntervals, delegate (int NewSelection, int OldSelection)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AutoAIProgress);
        }, delegate (int Item, bool IsForExpandedList) {
            if (this.Accessibility_AutoAIP == LobbySettingAccessibility.LockAndDoNotShow)
                return Language.Current.GetValue("HiddenByPreset_Inline");
            return Item.ToString();
        }));
        this.AddControlToCurrentTab(this.AddLabel(50, 20, Language.Current.GetValue("AutoAIProgress3")));
        this.AutoAIProgressIntervalSelect.SetMouseoverDelegate(delegate ()
        {
            string Prefix = string.Empty;
            switch (this.Accessibility_AutoAIP)
            {
                case LobbySettingAccessibility.ShowButLock:
                    Prefix = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    Prefix = Language.Current.GetValue("HiddenByPreset_Tooltip");
                    break;
            }
            if (this.Accessibility_AutoAIP != LobbySettingAccessibility.LockAndDoNotShow)
                Prefix += Language.Current.GetValue("TAutoAIProgTime") + "\n" + Language.Current.GetValue("DAutoAIProgTime");
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Prefix, TooltipLinePriorityType.Normal);
        });
        this.EndRow();

        // Two spinner sets, one per AI player, use the same click rule as the minor factions but
        // track their own values. Changes here never rebuild the map.
        this.StartAddingControlsToTab(LobbyOptionsWindowTab.AIPlots);

        this.AddControlToCurrentTab(this.AddLabel(180, 20, Language.Current.GetValue("FirstAI")));
        this.AddControlToCurrentTab(this.FirstAIPlayerPlotsToggleSet = this.AddButtonSpinnerSet(180, 130, ZenmevelSize.Create(180, 26), null, delegate (AIPlotData Item, int ValueBeforeClick, ClickType MouseClickType)
        {
            int Value = ValueBeforeClick;
            if (MouseClickType == ClickType.Left)
            {
                if (ValueBeforeClick == 0)
                    Value = Item.DefaultIntensity;
                else if (ValueBeforeClick >= Item.MaximumIntensity)
                    Value = 0;
                else
                    Value = ValueBeforeClick + 1;
            }
            else if (MouseClickType == ClickType.Right)
            {
                if (ValueBeforeClick <= 0)
                    Value = Item.MaximumIntensity;
                else
                    Value = ValueBeforeClick - 1;
            }
            return Value;
        }, delegate (AIPlotData Item, int CurrentValue)
        {
            if (this.Accessibility_FirstPlayerAIPlots == LobbySettingAccessibility.LockAndDoNotShow)
                return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
            string PrintedName = Item.Name;
            if (Item.MaximumIntensity > 1 && CurrentValue > 0)
                PrintedName += " " + CurrentValue + "/" + Item.MaximumIntensity;
            return ZenmevelGUIContent.GetNextFree(PrintedName);
        }));
        this.FirstAIPlayerPlotsToggleSet.SetOnChangeDelegate(delegate (AIPlotData Item, int NewValue)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIPlots);
        });
        this.FirstAIPlayerPlotsToggleSet.SetItemMouseoverDelegate(delegate (AIPlotData Item)
        {
            string Prefix = string.Empty;
            switch (this.Accessibility_FirstPlayerAIPlots)
            {
                case LobbySettingAccessibility.ShowButLock:
                    Prefix = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    Prefix = Language.Current.GetValue("HiddenByPreset_Tooltip");
                    break;
            }
            if (this.Accessibility_FirstPlayerAIPlots != LobbySettingAccessibility.LockAndDoNotShow)
                Prefix += Language.Current.GetValue("TAIPlot") + "\n" + Language.Current.GetValue("DAIPlot") + "\n\n" + Item.Name + "\n" + Item.Description;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Prefix, TooltipLinePriorityType.Normal);
        });

        this.EndLayoutColumnAndStartAnother();

        this.AddLabel(20, 20, string.Empty);

        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(180, 20, Language.Current.GetValue("SecondAI")));
        this.AddControlToCurrentTab(this.SecondAIPlayerPlotsToggleSet = this.AddButtonSpinnerSet(180, 130, ZenmevelSize.Create(180, 26), null, delegate (AIPlotData Item, int ValueBeforeClick, ClickType MouseClickType)
        {
            int Value = ValueBeforeClick;
            if (MouseClickType == ClickType.Left)
            {
                if (ValueBeforeClick == 0)
                    Value = Item.DefaultIntensity;
                else if (ValueBeforeClick >= Item.MaximumIntensity)
                    Value = 0;
                else
                    Value = ValueBeforeClick + 1;
            }
            else if (MouseClickType == ClickType.Right)
            {
                if (ValueBeforeClick <= 0)
                    Value = Item.MaximumIntensity;
                else
                    Value = ValueBeforeClick - 1;
            }
            return Value;
        }, delegate (AIPlotData Item, int CurrentValue)
        {
            if (this.Accessibility_SecondPlayerAIPlots == LobbySettingAccessibility.LockAndDoNotShow)
                return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("HiddenByPreset_Inline"));
            string PrintedName = Item.Name;
            if (Item.MaximumIntensity > 1 && CurrentValue > 0)
                PrintedName += " " + CurrentValue + "/" + Item.MaximumIntensity;
            return ZenmevelGUIContent.GetNextFree(PrintedName);
        }));
        this.SecondAIPlayerPlotsToggleSet.SetOnChangeDelegate(delegate (AIPlotData Item, int NewValue)
        {
            this.GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType.AIPlots);
        });
        this.SecondAIPlayerPlotsToggleSet.SetItemMouseoverDelegate(delegate (AIPlotData Item)
        {
            string Prefix = string.Empty;
            switch (this.Accessibility_SecondPlayerAIPlots)
            {
                case LobbySettingAccessibility.ShowButLock:
                    Prefix = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                    break;
                case LobbySettingAccessibility.LockAndDoNotShow:
                    Prefix = Language.Current.GetValue("HiddenByPreset_Tooltip");
                    break;
            }
            if (this.Accessibility_SecondPlayerAIPlots != LobbySettingAccessibility.LockAndDoNotShow)
                Prefix += Language.Current.GetValue("TAIPlot") + "\n" + Language.Current.GetValue("DAIPlot") + "\n\n" + Item.Name + "\n" + Item.Description;
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Prefix, TooltipLinePriorityType.Normal);
        });

        // Closes the tab area; SetFromControls then runs once, after every control exists.
        this.EndUnionedArea();

        this.SetFromControls();
    }

    /// <summary>
    /// Rebuilds the lobby script dropdown from the XML files in Logic/LobbySetupScripts and keeps
    /// the prior selection by name. It reads tempExpansions, so the expansion list must be
    /// initialized first, as SubclassPreShow does.
    /// </summary>
    private void InitializeLobbySetupScriptList()
    {
        // Operation types are initialized before any script file is parsed.
        TextScenarioOperationTypeData.Initialize();

        List<TextScenario> LobbySetupScripts = new List<TextScenario>();
        LobbySetupScripts.Add(null); // no script

        // Only the folder's top level is searched. Each name is stripped of its extension, and the
        // path is rebuilt with ".xml".
        string[] MapTemplateFiles = System.IO.Directory.GetFiles(Configuration.CurrentDirectory + "Logic/LobbySetupScripts/", "*.xml", System.IO.SearchOption.TopDirectoryOnly);
        for (int i = 0; i < MapTemplateFiles.Length; i++)
        {
            String TemplateName = System.IO.Path.GetFileNameWithoutExtension(MapTemplateFiles[i]);

            // HasRequiredExpansions becomes true when the script requires an expansion, other than
            // None, that isn't in tempExpansions; such scripts are skipped.
            bool HasRequiredExpansions = false;
            try
            {
                TextScenario Scenario = TextScenario.CreateBrandNewFromTemplateFilename(Configuration.CurrentDirectory + "Logic/LobbySetupScripts/" + TemplateName + ".xml");
                if(Scenario != null)
                {
                    for(int r = 0; r < Scenario.RequiredExpansions.Count; r++)
                    {
                        Expansion RequiredExpansion = Scenario.RequiredExpansions[r];
                        if(RequiredExpansion == Expansion.None)
                        {
                            continue;
                        }
                        if(!tempExpansions.Contains(RequiredExpansion))
                        {
                            HasRequiredExpansions = true;
                            break;
                        }
                    }
                }

                if(HasRequiredExpansions)
                {
                    continue;
                }

                LobbySetupScripts.Add(Scenario);
            }
            catch (Exception e)
            {
                // A file that fails to load is logged and skipped, and the remaining files still
                // load.
                ZenmevelDebugging.ZenmevelDebugLog(e);
            }
        }

        // Null entries sort first because false compares below true; real scripts follow in
        // ascending SortOrder. List.Sort is not stable, so scripts with equal SortOrder can come
        // out in either order.
        LobbySetupScripts.Sort(delegate (TextScenario Left, TextScenario Right)
        {
            if (Left == null || Right == null)
            {
                // Move null items to the front of the list
                return (Left != null).CompareTo(Right != null);
            }

            // Sort items by SortOrder, ascending
            return Left.SortOrder.CompareTo(Right.SortOrder);
        });

        // The previous choice is remembered by name because SetItems puts in newly loaded objects.
        String SelectedLobbySetupScript = this.LobbySetupScriptSelect.GetSelectedItem() == null ? null : this.LobbySetupScriptSelect.GetSelectedItem().Name;
        this.LobbySetupScriptSelect.SetItems(LobbySetupScripts);
        // Looks for the no-script entry when nothing real was selected, otherwise for a script
        // with the same name. When none matches, the fallback below selects the first item, which
        // after the sort is the no-script entry.
        for (int i = 0; i < this.LobbySetupScriptSelect.GetItems().Count; i++)
        {
            TextScenario Scenario = this.LobbySetupScriptSelect.GetItems()[i];
            if (Scenario == null)
            {
                if (SelectedLobbySetupScript == null)
                {
                    this.LobbySetupScriptSelect.SetSelectedItemByIndex(i);
                    break;
                }
                continue;
            }
            if (Scenario.Name == SelectedLobbySetupScript)
            {
                this.LobbySetupScriptSelect.SetSelectedItemByIndex(i);
                break;
            }
        }
        this.LobbySetupScriptSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }

    /// <summary>
    /// Unlocks every lobby setting: the three per-player settings on each AI control set and the
    /// five window-level ones. The setters re-enable the controls, so a script run after this
    /// starts from an unlocked state.
    /// </summary>
    public void SetAllAccessibilityToNormal()
    {
        for (int i = 0; i < LobbyPlayer.Instance.AIPlayerControlSets.Count; i++)
        {
            LobbyAIPlayerControlSet ControlSet = LobbyPlayer.Instance.AIPlayerControlSets[i];
            ControlSet.Accessibility_AIDifficulty = LobbySettingAccessibility.Normal;
            ControlSet.Accessibility_AIHandicap = LobbySettingAccessibility.Normal;
            ControlSet.Accessibility_AIType = LobbySettingAccessibility.Normal;
        }
        this.Accessibility_MinorFactions = LobbySettingAccessibility.Normal;
        this.Accessibility_AIModifiers = LobbySettingAccessibility.Normal;
        this.Accessibility_AutoAIP = LobbySettingAccessibility.Normal;
        this.Accessibility_FirstPlayerAIPlots = LobbySettingAccessibility.Normal;
        this.Accessibility_SecondPlayerAIPlots = LobbySettingAccessibility.Normal;
    }

    /// <summary>
    /// Runs before each show. The repopulation block runs only on the first show after
    /// NeedToPopulateControlsFromSettings is set: it clears the game, unlocks the settings,
    /// rebuilds the lists and restores each control from the last saved GameSettings. Every show
    /// then enables editing for the host only, resets to the Map tab and picks a new starfield
    /// style.
    /// </summary>
    protected override void SubclassPreShow()
    {
        if (NeedToPopulateControlsFromSettings)
        {
            Game.Instance.ClearEntireGame(true, true);

            LobbyOptions.Instance.SetAllAccessibilityToNormal();

            GameSettings LastGameSettings = Game.Instance.GameSettings;
            // Cleared before the list rebuilds, so an exception inside them still leaves the flag
            // false and the next show won't repopulate.
            this.NeedToPopulateControlsFromSettings = false;

            // Expansions must come first, because the script, map style, campaign, minor faction
            // and plot lists filter against the tempExpansions set it fills.
            this.InitializeExpansionsList();
            this.InitializeLobbySetupScriptList();
            this.InitializeMapStyleList();
            this.InitializeCampaignTypeList();

            this.NumberOfPlanetsSelect.SetSelectedItem(LastGameSettings.LastNumberOfPlanets);
            // Each saved value is looked up and selected. SetSelectionToFirstItemIfCurrentlyNull
            // then handles a saved entry that isn't in the filtered list, such as a map style
            // whose expansion is unavailable.
            this.MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[LastGameSettings.LastMapStyle]);
            this.MapStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.CampaignTypeSelect.SetSelectedItem(CampaignTypeData.Dictionary[LastGameSettings.LastCampaignType]);
            this.CampaignTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.MapSeedTextbox.SetText(LastGameSettings.LastMapSeed.ToString());

            // Trial mode limits the ship difficulty choices.
            if (Game.Instance.IsTrialModeEffective)
                this.ShipDifficultySelect.SetItems(ShipDifficultyData.TrialList);
            else
                this.ShipDifficultySelect.SetItems(ShipDifficultyData.List);
            this.ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[LastGameSettings.LastShipDifficulty]);
            this.ShipDifficultySelect.SetSelectionToFirstItemIfCurrentlyNull();

            // Each saved boolean turns on the category at a fixed dictionary index. The index
            // order differs from the order of these checks: teleporting is 1 and turrets is 6.
            this.OptionalShipCategoryToggleSet.ClearSelection();
            if (LastGameSettings.LastHasCloaking)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[0]);
            if (LastGameSettings.LastHasHeavyDefense)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[2]);
            if (LastGameSettings.LastHasMines)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[3]);
            if (LastGameSettings.LastHasParasites)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[4]);
            if (LastGameSettings.LastHasStarships)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[5]);
            if (LastGameSettings.LastHasTeleporting)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[1]);
            if (LastGameSettings.LastHasTractorBeams)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[7]);
            if (LastGameSettings.LastHasTurrets)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[6]);
            if (LastGameSettings.LastHasCoreShieldGenerators)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[8]);
            if (LastGameSettings.LastHasSwallowers)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[9]);
            if (LastGameSettings.LastHasFastDrones)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[10]);
            if (LastGameSettings.LastHasDireGuardianLairs)
                this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[11]);

            this.CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[LastGameSettings.LastCombatStyle]);
            this.CombatStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.UnitCapScaleSelect.SetSelectedItem(UnitCapScaleData.Dictionary[(int)LastGameSettings.LastUnitCapScaleType]);
            this.UnitCapScaleSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.PerformanceModeSelect.SetSelectedItem(PerformanceModeData.Dictionary[(int)LastGameSettings.LastPerformanceMode]);
            this.PerformanceModeSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[LastGameSettings.LastFowType]);
            this.FogOfWarTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.EnableCheatsToggle.SetIsOn(LastGameSettings.LastEnableCheats);
            this.ShowUnexploredPlanetsToggle.SetIsOn(LastGameSettings.LastShowsNonScoutedWormholeLinks);

            // Minor factions, modifiers and plots are rebuilt with both flags false, so their
            // selections come from the saved settings.
            this.InitializeMinorFactionList(false, false);
            this.InitializeAIModifiersList(false, false);
            this.AutoAIProgressAmountSelect.SetSelectedItem(LastGameSettings.LastAutoAIProgressAmount);
            this.AutoAIProgressAmountSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.AutoAIProgressIntervalSelect.SetSelectedItem(LastGameSettings.LastAutoAIProgressMinutes);
            this.AutoAIProgressIntervalSelect.SetSelectionToFirstItemIfCurrentlyNull();
            this.InitializePlotLists(false, false);

        }

        // Only the host can edit; on other machines the options are read-only.
        foreach (AbstractZenmevelControl Control in this.controls)
        {
            Control.IsEnabled = Game.Instance.IsGameHostNonSim;
        }

        // Tab buttons are re-enabled afterwards, in case the loop above disabled them, so every
        // machine can browse the tabs.
        foreach(AbstractZenmevelControl Control in this.tabButtons)
        {
            Control.IsEnabled = true;
        }

        this.SwitchToTab(LobbyOptionsWindowTab.Map, true);
        // Picks a random background starfield style each time the window is shown.
        Game.Instance.BaseStarfieldStyle = Configuration.NonSimRandom.Next(1, 14000001);

        this.HasInitializedSinceLastNonDraw = true;
    }

    /// <summary>
    /// Offers every available expansion and turns all of them on. It leaves tempExpansions holding
    /// that set for the lists built after it.
    /// </summary>
    private void InitializeExpansionsList()
    {
        InitializeTempExpansionsListFromAvailableList();
        this.EnabledExpansionsToggleSet.SetItems(tempExpansions);
        this.EnabledExpansionsToggleSet.AddSelectedItems(tempExpansions);
    }

    /// <summary>
    /// Collects expansions whose status is Available or TrialOnly. The loop starts at
    /// ZenithRemnant, so None is never added.
    /// </summary>
    private static void InitializeTempExpansionsListFromAvailableList()
    {
        tempExpansions.Clear();
        for (Expansion Type = Expansion.ZenithRemnant; Type < Expansion.Length; ++Type)
        {
            switch (Game.GetExpansionStatus(Type))
            {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    tempExpansions.Add(Type);
                    break;
            }
        }
    }

    /// <summary>
    /// Collects the same set as above, then drops any expansion switched off in the current
    /// options.
    /// </summary>
    private void InitializeTempExpansionsListFromEnabledList()
    {
        tempExpansions.Clear();
        for (Expansion Type = Expansion.ZenithRemnant; Type < Expansion.Length; ++Type)
        {
            switch (Game.GetExpansionStatus(Type))
            {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    tempExpansions.Add(Type);
                    break;
            }
        }
        for (int i = 0; i < tempExpansions.Count; i++)
        {
            // EnabledExpansions is indexed by the expansion's integer value.
            if (!Game.Instance.Options.EnabledExpansions[(int)(tempExpansions[i])])
            {
                tempExpansions.RemoveAt(i);
                // Decrementing i after RemoveAt rechecks the index the next element shifted into.
                // Removing index 1 from [A, B, C] moves C to index 1, which is checked next.
                i--;
            }
        }
    }

    /// <summary>
    /// Keeps map styles tied to no expansion or to one in tempExpansions. It then restores the old
    /// selection if that style survived, else selects the first style.
    /// </summary>
    private void InitializeMapStyleList()
    {
        tempMapStyleEntries.Clear();
        foreach (MapStyleEntry Entry in MapStyleEntry.List)
        {
            if (Entry.AssociatedExpansion == Expansion.None || tempExpansions.Contains(Entry.AssociatedExpansion))
                tempMapStyleEntries.Add(Entry);
        }
        MapStyleEntry OldSelectedItem = this.MapStyleSelect.GetSelectedItem();
        this.MapStyleSelect.SetItems(tempMapStyleEntries);
        this.MapStyleSelect.SetSelectedItem(OldSelectedItem);
        this.MapStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }

    /// <summary>
    /// Uses the same filter and selection rule as the map style list, for campaign types.
    /// </summary>
    private void InitializeCampaignTypeList()
    {
        tempCampaignTypeDatas.Clear();
        foreach (CampaignTypeData Entry in CampaignTypeData.List)
        {
            if (Entry.AssociatedExpansion == Expansion.None || tempExpansions.Contains(Entry.AssociatedExpansion))
                tempCampaignTypeDatas.Add(Entry);
        }
        CampaignTypeData OldSelectedItem = this.CampaignTypeSelect.GetSelectedItem();
        this.CampaignTypeSelect.SetItems(tempCampaignTypeDatas);
        this.CampaignTypeSelect.SetSelectedItem(OldSelectedItem);
        this.CampaignTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }

    /// <summary>
    /// Rebuilds the minor-faction spinner list for the current expansions. The selection comes from
    /// one source, in priority order: the current values when UseCurrentSelectionWherePossible,
    /// else Game.Instance.Options when SetSelectionFromOptionsInsteadOfSettings, else the last
    /// saved GameSettings. Only intensities of 1 or more are applied.
    /// </summary>
    private void InitializeMinorFactionList(bool SetSelectionFromOptionsInsteadOfSettings, bool UseCurrentSelectionWherePossible)
    {
        GameSettings LastGameSettings = Game.Instance.GameSettings;
        CurrentOptions Options = Game.Instance.Options;
        tempMinorFactions.Clear();
        tempPreviousMinorFactions.Clear();
        foreach (AIMinorFactionData Data in AIMinorFactionData.List)
        {
            if (Data.AssociatedExpansion == Expansion.None || tempExpansions.Contains(Data.AssociatedExpansion))
            {
                tempMinorFactions.Add(Data);
                // Current values are captured before SetItems and ClearSelection below would lose
                // them. Factions filtered out by the current expansions are not captured.
                if (this.MinorFactionToggleSet.GetCurrentValueOf(Data) > 0)
                    tempPreviousMinorFactions.Add(Pair<AIMinorFaction, int>.Create(Data.Type, this.MinorFactionToggleSet.GetCurrentValueOf(Data)));
            }
        }
        this.MinorFactionToggleSet.SetItems(tempMinorFactions);
        this.MinorFactionToggleSet.ClearSelection();
        if (UseCurrentSelectionWherePossible)
        {
            for (int i = 0; i < tempPreviousMinorFactions.Count; i++)
            {
                // Each pair stores the faction's enum value, which indexes back into the data
                // dictionary.
                this.MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[(int)tempPreviousMinorFactions[i].LeftItem], tempPreviousMinorFactions[i].RightItem);
            }
        }
        else if (SetSelectionFromOptionsInsteadOfSettings)
        {
            // Array position i is the faction's key in AIMinorFactionData.Dictionary.
            for (int i = 0; i < Options.AIMinorFactions.Length; i++)
            {
                if (Options.AIMinorFactions[i] >= 1)
                    this.MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[i], Options.AIMinorFactions[i]);
            }
        }
        else
        {
            for (int i = 0; i < LastGameSettings.LastAIMinorFactions.Length; i++)
            {
                if (LastGameSettings.LastAIMinorFactions[i] >= 1)
                    this.MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[i], LastGameSettings.LastAIMinorFactions[i]);
            }
        }
    }

    /// <summary>
    /// Follows the same three-source rule as the minor faction list, with three differences: items
    /// are filtered by GetShouldBeShown rather than by expansion, selections are on or off only,
    /// and the lists are local instead of the shared scratch ones.
    /// </summary>
    private void InitializeAIModifiersList(bool SetSelectionFromOptionsInsteadOfSettings, bool UseCurrentSelectionWherePossible)
    {
        GameSettings LastGameSettings = Game.Instance.GameSettings;
        CurrentOptions Options = Game.Instance.Options;
        List<AIModifierData> List = new List<AIModifierData>();
        List<AIModifierData> PreviouslySelectedModifiers = new List<AIModifierData>();
        foreach (AIModifierData Data in AIModifierData.List)
        {
            if (Data.GetShouldBeShown())
            {
                List.Add(Data);
                if (this.AIModifierToggleSet.GetHasSelectedItem(Data))
                    PreviouslySelectedModifiers.Add(Data);
            }
        }
        this.AIModifierToggleSet.SetItems(List);
        this.AIModifierToggleSet.ClearSelection();
        if (UseCurrentSelectionWherePossible)
        {
            for (int i = 0; i < PreviouslySelectedModifiers.Count; i++)
            {
                this.AIModifierToggleSet.AddSelectedItem(PreviouslySelectedModifiers[i]);
            }
        }
        else if (SetSelectionFromOptionsInsteadOfSettings)
        {
            for (int i = 0; i < Options.AIMods.Length; i++)
            {
                // Modifiers that shouldn't be shown stay off even when the options have them set.
                if (Options.AIMods[i] && AIModifierData.Dictionary[i].GetShouldBeShown())
                    this.AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[i]);
            }
        }
        else
        {
            for (int i = 0; i < LastGameSettings.LastAIMods.Length; i++)
            {
                if (LastGameSettings.LastAIMods[i] && AIModifierData.Dictionary[i].GetShouldBeShown())
                    this.AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds both AI players' plot spinner sets from one filtered list, using the same
    /// three-source priority as the minor faction list. Each player's values are captured and
    /// restored separately.
    /// </summary>
    private void InitializePlotLists(bool SetSelectionFromOptionsInsteadOfSettings, bool UseCurrentSelectionWherePossible)
    {
        GameSettings LastGameSettings = Game.Instance.GameSettings;
        CurrentOptions Options = Game.Instance.Options;
        tempAIPlots.Clear();
        tempPreviousFirstPlayerAIPlots.Clear();
        tempPreviousSecondPlayerAIPlots.Clear();
        foreach (AIPlotData Data in AIPlotData.List)
        {
            if (Data.AssociatedExpansion == Expansion.None || tempExpansions.Contains(Data.AssociatedExpansion))
            {
                tempAIPlots.Add(Data);
                if (this.FirstAIPlayerPlotsToggleSet.GetCurrentValueOf(Data) > 0)
                    tempPreviousFirstPlayerAIPlots.Add(Pair<AIPlot, int>.Create(Data.Type, this.FirstAIPlayerPlotsToggleSet.GetCurrentValueOf(Data)));
                if (this.SecondAIPlayerPlotsToggleSet.GetCurrentValueOf(Data) > 0)
                    tempPreviousSecondPlayerAIPlots.Add(Pair<AIPlot, int>.Create(Data.Type, this.SecondAIPlayerPlotsToggleSet.GetCurrentValueOf(Data)));
            }
        }
        this.FirstAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
        this.FirstAIPlayerPlotsToggleSet.ClearSelection();
        this.SecondAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
        this.SecondAIPlayerPlotsToggleSet.ClearSelection();
        if (UseCurrentSelectionWherePossible)
        {
            for (int i = 0; i < tempPreviousFirstPlayerAIPlots.Count; i++)
            {
                this.FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[(int)tempPreviousFirstPlayerAIPlots[i].LeftItem], tempPreviousFirstPlayerAIPlots[i].RightItem);
            }
            for (int i = 0; i < tempPreviousSecondPlayerAIPlots.Count; i++)
            {
                this.SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[(int)tempPreviousSecondPlayerAIPlots[i].LeftItem], tempPreviousSecondPlayerAIPlots[i].RightItem);
            }
        }
        else if (SetSelectionFromOptionsInsteadOfSettings)
        {
            for (int i = 0; i < Options.FirstAIPlayerPlots.Length; i++)
            {
                if (Options.FirstAIPlayerPlots[i] >= 1)
                    this.FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], Options.FirstAIPlayerPlots[i]);
            }
            for (int i = 0; i < Options.SecondAIPlayerPlots.Length; i++)
            {
                if (Options.SecondAIPlayerPlots[i] >= 1)
                    this.SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], Options.SecondAIPlayerPlots[i]);
            }
        }
        else
        {
            for (int i = 0; i < LastGameSettings.LastFirstAIPlayerPlots.Length; i++)
            {
                if (LastGameSettings.LastFirstAIPlayerPlots[i] >= 1)
                    this.FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], LastGameSettings.LastFirstAIPlayerPlots[i]);
            }

            for (int i = 0; i < LastGameSettings.LastSecondAIPlayerPlots.Length; i++)
            {
                if (LastGameSettings.LastSecondAIPlayerPlots[i] >= 1)
                    this.SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], LastGameSettings.LastSecondAIPlayerPlots[i]);
            }
        }
    }

    /// <summary>
    /// Copies Game.Instance.Options into the controls without reading anything back. It ends by
    /// setting each hideable section to LockAndDoNotShow when its galaxy-stats hide flag is on,
    /// else to Normal; ShowButLock is never set here.
    /// </summary>
    public void PopulateFromGameOptions()
    {
        tempExpansions.Clear();
        // Unlike the initialize methods, this loop starts at None, so an enabled None entry in the
        // options is also selected.
        for (Expansion Type = Expansion.None; Type < Expansion.Length; ++Type)
        {
            if (!Game.Instance.Options.EnabledExpansions[(int)Type])
                continue;
            tempExpansions.Add(Type);
        }
        this.EnabledExpansionsToggleSet.ClearSelection();
        this.EnabledExpansionsToggleSet.AddSelectedItems(tempExpansions);

        this.ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[Game.Instance.Options.AvailableShips]);
        this.OptionalShipCategoryToggleSet.ClearSelection();
        // Uses the same fixed category indexes as SubclassPreShow.
        if (Game.Instance.Options.HasCloaking)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[0]);
        if (Game.Instance.Options.HasHeavyDefense)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[2]);
        if (Game.Instance.Options.HasMines)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[3]);
        if (Game.Instance.Options.HasParasites)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[4]);
        if (Game.Instance.Options.HasStarships)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[5]);
        if (Game.Instance.Options.HasTeleporting)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[1]);
        if (Game.Instance.Options.HasTractorBeams)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[7]);
        if (Game.Instance.Options.HasTurrets)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[6]);
        if (Game.Instance.Options.HasCoreShieldGenerators)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[8]);
        if (Game.Instance.Options.HasSwallowers)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[9]);
        if (Game.Instance.Options.HasFastDrones)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[10]);
        if (Game.Instance.Options.HasDireGuardianLairs)
            this.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[11]);


        this.CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[Game.Instance.Options.CurrentCombatStyle]);
        // UnitCapScale and Performance are selected directly, while the other dropdowns go through
        // their data dictionaries.
        this.UnitCapScaleSelect.SetSelectedItem(Game.Instance.Options.UnitCapScale);
        this.PerformanceModeSelect.SetSelectedItem(Game.Instance.Options.Performance);
        this.FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[Game.Instance.Options.FowType]);
        this.EnableCheatsToggle.SetIsOn(Game.Instance.Options.EnableCheats);
        this.ShowUnexploredPlanetsToggle.SetIsOn(Game.Instance.Options.ShowsNonScoutedWormholeLinks);

        this.MinorFactionToggleSet.ClearSelection();
        for (int i = 0; i < Game.Instance.Options.AIMinorFactions.Length; i++)
        {
            if (Game.Instance.Options.AIMinorFactions[i] >= 1)
                this.MinorFactionToggleSet.AddSelectedItem(AIMinorFactionData.Dictionary[i], Game.Instance.Options.AIMinorFactions[i]);
        }

        this.AIModifierToggleSet.ClearSelection();
        for (int i = 0; i < Game.Instance.Options.AIMods.Length; i++)
        {
            if (Game.Instance.Options.AIMods[i] && AIModifierData.Dictionary[i].GetShouldBeShown())
                this.AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[i]);
        }

        this.AutoAIProgressAmountSelect.SetSelectedItem(Game.Instance.Options.AutoAIProgressAmount);
        this.AutoAIProgressIntervalSelect.SetSelectedItem(Game.Instance.Options.AutoAIProgressMinutes);

        this.FirstAIPlayerPlotsToggleSet.ClearSelection();
        for (int i = 0; i < Game.Instance.Options.FirstAIPlayerPlots.Length; i++)
        {
            if (Game.Instance.Options.FirstAIPlayerPlots[i] >= 1)
                this.FirstAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], Game.Instance.Options.FirstAIPlayerPlots[i]);
        }
        // The second plot set's items are reset to tempAIPlots, as the last InitializePlotLists
        // call left it, before its selection is applied.
        this.SecondAIPlayerPlotsToggleSet.SetItems(tempAIPlots);
        this.SecondAIPlayerPlotsToggleSet.ClearSelection();
        for (int i = 0; i < Game.Instance.Options.SecondAIPlayerPlots.Length; i++)
        {
            if (Game.Instance.Options.SecondAIPlayerPlots[i] >= 1)
                this.SecondAIPlayerPlotsToggleSet.AddSelectedItem(AIPlotData.Dictionary[i], Game.Instance.Options.SecondAIPlayerPlots[i]);
        }

        this.Accessibility_MinorFactions = Game.Instance.Options.HideMinorFactionsOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
        this.Accessibility_AIModifiers = Game.Instance.Options.HideAIModifiersOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
        this.Accessibility_AutoAIP = Game.Instance.Options.HideAutoAIPOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
        this.Accessibility_FirstPlayerAIPlots = Game.Instance.Options.HideFirstAIPlayerPlotsOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
        this.Accessibility_SecondPlayerAIPlots = Game.Instance.Options.HideSecondAIPlayerPlotsOnGalaxyStats ? LobbySettingAccessibility.LockAndDoNotShow : LobbySettingAccessibility.Normal;
    }

    /// <summary>
    /// IsFirstOnClient is passed on to MapGenerator. Both counters count down once per pre-render,
    /// and NextLobbyReadControlsIntoOptionsType names the control section to read when the pending
    /// option change fires.
    /// </summary>
    private bool IsFirstOnClient;
    private int NeedsMapGenerationCounter;
    private int ChangeToMapGenerationImpactingOptionCounter;
    private LobbyReadControlsIntoOptionsType NextLobbyReadControlsIntoOptionsType;

    /// <summary>
    /// Handles the per-frame host sync and the two deferred countdowns. With a change queued at
    /// frame 0, the option counter drops from 2 to 1 at frame 1 and fires at frame 2. There
    /// GenerateMap sets the map counter to 2, and the map check lowers it to 1 in that same frame,
    /// so the map is built at frame 3. A repeated change during the wait resets the counter, so a
    /// burst yields one rebuild.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        if (Game.Instance.IsGameHostNonSim)
        {
            // On the first render after the flag is set, the host copies all controls into options
            // and builds a map right away, without the countdown.
            if (this.NeedToPopulateOptionsFromControls)
            {
                this.NeedToPopulateOptionsFromControls = false;
                this.ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType.All);
                this.GenerateMapNow();
            }
        }

        // Keeps the window 10 pixels from the left and bottom edges, recomputed each frame so it
        // follows a resize.
        this.SetPosition(10, Game.Instance.ActualHeight - (int)this.Bounds.height - 10);

        if (this.ChangeToMapGenerationImpactingOptionCounter > 0)
        {
            this.ChangeToMapGenerationImpactingOptionCounter--;
            if (ChangeToMapGenerationImpactingOptionCounter <= 0)
                this.HandleChangeToMapGenerationImpactingOptionNow();
        }

        // When no map generation is pending and there are no planets, GenerateMap queues one, so
        // an empty lobby gets a map a couple of frames later on any machine.
        if (this.NeedsMapGenerationCounter > 0)
        {
            this.NeedsMapGenerationCounter--;
            if (NeedsMapGenerationCounter <= 0)
                this.GenerateMapNow();
        }
        else if (Game.Instance.planets.Count == 0)
            this.GenerateMap(); // if there is no map, always generate one

        this.HasDrawnSinceLastNonDraw = true;

        // Relabels the untangle button each frame to match whether untangling is running.
        if(MapUntangling.IsUntanglingRunningNow)
        {
            UntangleMapButton.SetText(Language.Current.GetValue("StopUntangle"));
        }
        else
        {
            UntangleMapButton.SetText(Language.Current.GetValue("Untangle"));
        }

        return base.SubclassPreRender();
    }

    /// <summary>
    /// Shows the window only while the game is in the lobby. On leaving, it hides and clears both
    /// since-last-non-draw flags. On entering, it shows, and if the window has been initialized,
    /// calls ReadControlsIntoOptions with All, with no host check here.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if (Game.Instance == null || !Game.Instance.InLobby)
        {
            if (this.ShouldBeDrawnNextGUIFrame == true)
            {
                this.ShouldBeDrawnNextGUIFrame = false;
                this.HasInitializedSinceLastNonDraw = false;
                this.HasDrawnSinceLastNonDraw = false;
            }
        }else
        {
            if(this.ShouldBeDrawnNextGUIFrame == false)
            {
                this.ShouldBeDrawnNextGUIFrame = true;
                
                if(this.HasInitialized)
                {
                    this.ReadControlsIntoOptions(LobbyReadControlsIntoOptionsType.All);
                }
            }
        }
    }

    /// <summary>
    /// Clears the current map and queues a new one from the control values. The selected map style
    /// and campaign entries are dereferenced directly, so both dropdowns need a selection first.
    /// </summary>
    private void GenerateMap()
    {
        Game.Instance.ClearEntireGame(false, false);
        // The seed box is an integer textbox, so empty text reads as seed 0.
        Int32 MapSeed = Convert.ToInt32(this.MapSeedTextbox.GetText());
        this.GenerateMap(MapSeed, this.NumberOfPlanetsSelect.GetSelectedItem(), this.MapStyleSelect.GetSelectedItem().Style, this.CampaignTypeSelect.GetSelectedItem().Type, false);
    }

    /// <summary>
    /// Queues generation from explicit values. A call matching the pending seed, planet count,
    /// style, campaign and first-on-client flag returns early while a generation is pending. The
    /// host broadcasts the values; other machines write them into their controls, because
    /// GenerateMapNow builds from the controls and not from these arguments. Either way, the map is
    /// built two pre-renders later.
    /// </summary>
    public void GenerateMap(Int32 MapSeed, Int32 NumberOfPlanets, MapStyle Style, CampaignType CampaignType, bool IsFirstOnClient)
    {
        if (this.NeedsMapGenerationCounter > 0 && Convert.ToInt32(this.MapSeedTextbox.GetText()) == MapSeed && NumberOfPlanets == this.NumberOfPlanetsSelect.GetSelectedItem() && Game.Instance.Options.MapStyle == Style && Game.Instance.Options.Campaign.Type == CampaignType && this.IsFirstOnClient == IsFirstOnClient)
            return; // already waiting to generate this
        Game.Instance.Options.MapStyle = Style;
        Game.Instance.Options.Campaign = CampaignTypeData.Dictionary[CampaignType];
        if(Game.Instance.IsGameHostNonSim)
        {
            Game.Instance.SendLobbyMapUpdate(NumberOfPlanets, MapSeed, Style, CampaignType, -1, false);
        }
        else
        {
            MapSeedTextbox.SetText(MapSeed.ToString());
            NumberOfPlanetsSelect.SetSelectedItem(NumberOfPlanets);
            Game.Instance.Options.MapStyle = Style;
            this.MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[Style]);
            this.MapStyleSelect.SetSelectionToFirstItemIfCurrentlyNull();
            Game.Instance.Options.Campaign = CampaignTypeData.Dictionary[CampaignType];
            this.CampaignTypeSelect.SetSelectedItem(CampaignTypeData.Dictionary[CampaignType]);
            this.CampaignTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        }
        this.IsFirstOnClient = IsFirstOnClient;
        this.NeedsMapGenerationCounter = 2;
    }

    /// <summary>
    /// Returns early until the controls exist and each dropdown has a selection, which can happen
    /// before init finishes or while a list is empty. The generator instance is not kept, so the
    /// work happens in its constructor.
    /// </summary>
    private void GenerateMapNow()
    {
        if (this.MapSeedTextbox == null || this.NumberOfPlanetsSelect == null || !this.NumberOfPlanetsSelect.HasSelectedItem() || this.MapStyleSelect == null || !this.MapStyleSelect.HasSelectedItem() || this.CampaignTypeSelect == null || !this.CampaignTypeSelect.HasSelectedItem())
            return;

        UnityEngine.Debug.Log("Generating map now");
        new MapGenerator(Convert.ToInt32(this.MapSeedTextbox.GetText()), this.NumberOfPlanetsSelect.GetSelectedItem(), this.MapStyleSelect.GetSelectedItem().Style, this.CampaignTypeSelect.GetSelectedItem(), this.IsFirstOnClient);
    }

    /// <summary>
    /// Queues a map-affecting change to fire in two pre-renders and merges it with one already
    /// queued. If the queued type is the same or None, the new type is kept; if it is a different
    /// real type, the read widens to All. Example: Basics queued, then EnabledExpansions arrives,
    /// so All is read. With MinorFactions queued and None arriving, the result is also All.
    /// </summary>
    public void HandleChangeToMapGenerationImpactingOption(LobbyReadControlsIntoOptionsType Type)
    {
        if(this.ChangeToMapGenerationImpactingOptionCounter > 0 && this.NextLobbyReadControlsIntoOptionsType != Type && this.NextLobbyReadControlsIntoOptionsType != LobbyReadControlsIntoOptionsType.None)
        {
            // This change would be different from the other queued changes
            this.NextLobbyReadControlsIntoOptionsType = LobbyReadControlsIntoOptionsType.All;
        }
        else
        {
            this.NextLobbyReadControlsIntoOptionsType = Type;
        }
        this.ChangeToMapGenerationImpactingOptionCounter = 2;
    }

    /// <summary>
    /// Fires the queued change on the host only. It reads the queued section unless it is None,
    /// resets the type to None for the next batch, clears readiness, broadcasts the options and
    /// queues a rebuild. On other machines the queued type is left as it was.
    /// </summary>
    private void HandleChangeToMapGenerationImpactingOptionNow()
    {
        if (Game.Instance.IsGameHostNonSim)
        {
            if(this.NextLobbyReadControlsIntoOptionsType != LobbyReadControlsIntoOptionsType.None)
            {
                this.ReadControlsIntoOptions(this.NextLobbyReadControlsIntoOptionsType);
            }
            this.NextLobbyReadControlsIntoOptionsType = LobbyReadControlsIntoOptionsType.None;

            LobbyPlayer.Instance.ClearPlayerReadiness();
            Game.Instance.SendLobbyGameOptionsUpdate(-1);
            this.GenerateMap();
        }
    }

    /// <summary>
    /// Immediate path for changes that don't reshape the map. On the host it reads just the given
    /// section, clears readiness and broadcasts the options, with no countdown and no rebuild.
    /// </summary>
    private void GenericSomethingGameImpactingChangedMethod(LobbyReadControlsIntoOptionsType Type)
    {
        if (Game.Instance.IsGameHostNonSim)
        {
            this.ReadControlsIntoOptions(Type);

            LobbyPlayer.Instance.ClearPlayerReadiness();
            Game.Instance.SendLobbyGameOptionsUpdate(-1);
        }
    }

    /// <summary>
    /// Tab order matches the button row. Length is a count sentinel that sizes tabButtons and ends
    /// the loops, not a real tab.
    /// </summary>
    private enum LobbyOptionsWindowTab
    {
        Map,
        Ships,
        GameOptions,
        AIOptions,
        AIPlots,
        Length,
    }
}

/*
 * Shows a two-tab window that lists the current profile's best map results and its achievements.
 * SubclassInit builds one button per tab. Inside a single unioned area, it creates each tab's grid
 * and label and records them under that tab with StartAddingControlsToTab and
 * AddControlToCurrentTab. HideAllTabSpecificElements and ShowElementsForTab later toggle
 * visibility from that registry. Each time a tab is shown, its grid is rebuilt from the profile
 * after clearing every row below the header. The high-score grid reuses the width computed for the
 * achievements grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AchievementsWindow : AbstractZenmevelWindow
{
    public enum AchievementsWindowTab : int
    {
        AllTimeHighScores = 0,
        Achievements,

        /// <summary>
        /// Count sentinel that sizes tabButtons and bounds the tab loop in SubclassInit, so it must
        /// stay the last member.
        /// </summary>
        Length
    }

    /// <summary>
    /// Display snapshot of one achievement; the constructor copies the given values and picks the
    /// icon from the level and completion flag.
    /// </summary>
    public class AchievementStatus
    {
        /// <summary>
        /// Six icons shared by every instance, loaded on the first construction; BronzeOff being
        /// null is the marker that nothing has been loaded yet.
        /// </summary>
        private static GameImage BronzeOff = null;
        private static GameImage BronzeOn;
        private static GameImage SilverOff;
        private static GameImage SilverOn;
        private static GameImage GoldOff;
        private static GameImage GoldOn;

        public AchievementLevel Level;
        public GameImage Icon;
        public string Name;
        public string OrderName;
        public string Description;
        public bool Complete;
        public bool SteamComplete;
        public DateTime CompletionDate;

        public AchievementStatus (AchievementLevel Level, string Name, string Description, string OrderName, bool Complete, DateTime CompletionDate, bool SteamComplete)
        {
            this.Level = Level;
            this.Name = Name;
            this.Description = Description;
            this.OrderName = OrderName;
            this.Complete = Complete;
            this.CompletionDate = CompletionDate;
            this.SteamComplete = SteamComplete;

            // Only BronzeOff is tested, so all six images are loaded together in one pass.
            if (BronzeOff == null)
            {
                BronzeOff = Game.Instance.LoadImage("Achievements/Bronze32Off", true, TextureWrapMode.Clamp);
                BronzeOn = Game.Instance.LoadImage("Achievements/Bronze32On", true, TextureWrapMode.Clamp);
                SilverOff = Game.Instance.LoadImage("Achievements/Silver32Off", true, TextureWrapMode.Clamp);
                SilverOn = Game.Instance.LoadImage("Achievements/Silver32On", true, TextureWrapMode.Clamp);
                GoldOff = Game.Instance.LoadImage("Achievements/Gold32Off", true, TextureWrapMode.Clamp);
                GoldOn = Game.Instance.LoadImage("Achievements/Gold32On", true, TextureWrapMode.Clamp);
            }

            // Silver and Gold are matched explicitly and every other level uses the bronze pair;
            // for example, a completed Gold achievement gets GoldOn and an incomplete Bronze one
            // gets BronzeOff.
            switch (this.Level)
            {
                case AchievementLevel.Silver:
                    if (this.Complete == true)
                    {
                        Icon = SilverOn;
                    }
                    else
                    {
                        Icon = SilverOff;
                    }
                    break;

                case AchievementLevel.Gold:
                    if (this.Complete == true)
                    {
                        Icon = GoldOn;
                    }
                    else
                    {
                        Icon = GoldOff;
                    }
                    break;

                default:
                    if (this.Complete == true)
                    {
                        Icon = BronzeOn;
                    }
                    else
                    {
                        Icon = BronzeOff;
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// Single shared instance; the constructor is private.
    /// </summary>
    public static AchievementsWindow Instance = new AchievementsWindow();


    /// <summary>
    /// Its only use here is as the high-score header row's minimum height.
    /// </summary>
    private const int MAXIMUM_HIGH_SCORES_TO_SHOW = 20;

    /// <summary>
    /// Height shared by the achievements grid and the high-score grid.
    /// </summary>
    private const int GRID_HEIGHT = 500;

    private const AchievementsWindowTab DEFAULT_TAB = AchievementsWindowTab.AllTimeHighScores;

    /// <summary>
    /// Indexed by the tab's integer value, e.g. index 1 holds the Achievements button.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[ (int)AchievementsWindowTab.Length];
    /// <summary>
    /// Per-tab list of controls, filled in SubclassInit and used to hide and show whole tabs at
    /// once.
    /// </summary>
    private Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<AchievementsWindowTab, List<AbstractZenmevelControl>>();
    private AchievementsWindowTab currentTab;
    /// <summary>
    /// Target list for AddControlToCurrentTab, set by StartAddingControlsToTab.
    /// </summary>
    private AchievementsWindowTab tabCurrentlyAddingControlsTo;

    private ZenmevelGrid allTimeHighScoreGrid;

    private ZenmevelGrid achievementsGrid;
    private ZenmevelLabel achievementsSummaryLabel;

    private ZenmevelButton closeButton;


    /// <summary>
    /// Sits in the bottom window tier, cannot be dragged and hides the game HUD while shown.
    /// </summary>
    private AchievementsWindow() : base( WindowOrderTier.Bottom )
    {
        AllowsDragging = false;
        SuppressesGameHUD = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {

    }

    /// <summary>
    /// Does nothing when NewTab is already current unless IsForPreShow is true, which forces the
    /// restyle and a refill of the grid; the tab buttons pass false.
    /// </summary>
    private void SwitchToTab(AchievementsWindowTab NewTab, bool IsForPreShow)
    {
        if (currentTab != NewTab || IsForPreShow == true)
        {
            // Clean up the current tab button
            ZenmevelButton currentTabButton = tabButtons[(int)currentTab];
            // The old button is reset before currentTab changes, otherwise both buttons would keep
            // the highlighted colour and style.
            currentTabButton.RevertTextColorToDefault();
            currentTabButton.Style = null;

            // Change to the new tab
            currentTab = NewTab;
            ZenmevelButton newTabButton = tabButtons[(int)currentTab];
            newTabButton.TextColor = ColorMath.Yellow;
            newTabButton.Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];

            // Hide and show the controls for the new tab
            HideAllTabSpecificElements();
            // Any expanded dropdown and active textbox are closed before the tab's controls are
            // swapped.
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            ShowElementsForTab(currentTab);
        }
    }

    /// <summary>
    /// The list is created only on the first call for a tab, so repeated calls for the same tab
    /// append to the existing list. Each call also starts a new alternate content block in the
    /// unioned area, so it belongs after BeginUnionedArea.
    /// </summary>
    private void StartAddingControlsToTab(AchievementsWindowTab Tab)
    {
        this.tabCurrentlyAddingControlsTo = Tab;
        if (this.tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo) == false)
        {
            this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
        }
        this.StartNewAlternateContentForUnionedArea();
    }
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        // Needs a prior StartAddingControlsToTab for the target tab; without its list the
        // dictionary indexer throws KeyNotFoundException.
        this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
    }

    /// <summary>
    /// Hides the controls of every registered tab, not only the current one.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<AchievementsWindowTab, List<AbstractZenmevelControl>> tabSpecificControlEntry in this.tabSpecificControls)
        {
            foreach (AbstractZenmevelControl control in tabSpecificControlEntry.Value)
            {
                control.IsVisible = false;
            }
        }
    }

    private void ShowElementsForTab(AchievementsWindowTab Tab)
    {
        // Throws KeyNotFoundException for a tab that never had controls registered; SubclassInit
        // registers both tabs.
        List<AbstractZenmevelControl> controls = this.tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl control in controls)
        {
            control.IsVisible = true;
        }

        // The grid is rebuilt on every show, so it reflects profile changes made since the last
        // time.
        if (Tab == AchievementsWindowTab.Achievements)
        {
            PopulateAchievementsGrid();
        }
        else if (Tab == AchievementsWindowTab.AllTimeHighScores)
        {
            PopulateHighScoresGrid();
        }
    }

    protected override void SubclassInit()
    {
        BeginRow();
        // One button per enum value below Length; the label key is "AchievementsWindowTab_" plus
        // the value's name, e.g. "AchievementsWindowTab_Achievements".
        for (AchievementsWindowTab tabIndex = AchievementsWindowTab.AllTimeHighScores; tabIndex < AchievementsWindowTab.Length; tabIndex++)
        {
            // We're trapped in the closure, so we need to move it to a temp variable first
            AchievementsWindowTab tab = tabIndex;
            this.tabButtons[(int)tabIndex] = AddButton(120, 26, Language.Current.GetValue("AchievementsWindowTab_" + tabIndex.ToString()), new ZenmevelButtonClickDelegate(delegate { SwitchToTab(tab, false); }));
        }
        EndRow();

        // Start the main content area
        EndLayoutHorizontalSectionAndStartAnother();

        // Main tab content area
        this.BeginUnionedArea();

        // Declared outside both blocks so the high-score block can reuse the width the
        // achievements block computes.
        int sharedGridWidth;

        // Achievements
        StartAddingControlsToTab(AchievementsWindowTab.Achievements);
        {
            int  iconWidth = 102;
            int  iconHeight = 36;
            int  nameWidth = 250;
            int  descWidth = 400;
            // Sum of the column widths plus 2-pixel gaps: without Steam, 102+2+36+2+250+2+400 =
            // 794; with Steam, a second 102-wide column and its gap add 104, giving 898.
            int  gridWidth = iconWidth + 2 + (SteamworksController.IsRunning == true ? iconWidth + 2 : 0) + iconHeight + 2 + nameWidth + 2 + descWidth;
            sharedGridWidth = gridWidth;

            AddControlToCurrentTab(this.achievementsGrid = AddZenmevelGrid(gridWidth, GRID_HEIGHT));
            this.achievementsGrid.OverallSizeShrinkageHack = 0.54f;
            // Row 0 is the header row; the populate methods clear from row 1 onward, so this row
            // survives every refill.
            ZenmevelGridRow row = this.achievementsGrid.AddRow();
            row.MinimumHeight = 20;
            row.MaximumHeight = 60;

            ZenmevelGridCell cell = row.AddCell( Language.Current.GetValue( "Achievements_Complete" ) , true);
            cell.ForegoundColor = ColorMath.LightYellow;
            cell.BackgroundColor = Color.black;
            ZenmevelGridColumnDefinition column = achievementsGrid.AddColumn();
            column.MinimumWidth = iconWidth;
            column.MaximumWidth = iconWidth;

            // The Steam column exists only while Steamworks is running; PopulateAchievementsGrid
            // checks the same flag so each row's cells line up with the columns.
            if (SteamworksController.IsRunning == true)
            {
                cell = row.AddCell( Language.Current.GetValue( "Achievements_Steam" ) , true);
                cell.ForegoundColor = ColorMath.LightYellow;
                cell.BackgroundColor = Color.black;
                column = achievementsGrid.AddColumn();
                column.MinimumWidth = iconWidth;
                column.MaximumWidth = iconWidth;
            }

            // The icon column has a blank header and is iconHeight (36) wide.
            cell = row.AddCell(string.Empty, true);
            column = achievementsGrid.AddColumn();
            column.MinimumWidth = iconHeight;
            column.MaximumWidth = iconHeight;

            cell = row.AddCell( Language.Current.GetValue( "Achievements_Name" ) , true);
            cell.ForegoundColor = ColorMath.LightYellow;
            cell.BackgroundColor = Color.black;
            column = achievementsGrid.AddColumn();
            column.MinimumWidth = nameWidth;
            column.MaximumWidth = nameWidth;

            cell = row.AddCell( Language.Current.GetValue( "Achievements_Description" ) , true);
            cell.ForegoundColor = ColorMath.LightYellow;
            cell.BackgroundColor = Color.black;
            column = achievementsGrid.AddColumn();
            column.MinimumWidth = descWidth;
            column.MaximumWidth = descWidth;

            // Text is set by PopulateAchievementsGrid with completion counts.
            AddControlToCurrentTab(this.achievementsSummaryLabel = AddLabel(550, 20, string.Empty));
        }

        // High Scores
        StartAddingControlsToTab(AchievementsWindowTab.AllTimeHighScores);
        {
            // The order of these 21 header keys must match the order of the 21 AddCell calls per
            // row in PopulateHighScoresGrid.
            List<string> headerLocaReferences = new List<string>();
            headerLocaReferences.Add("HighScores_Players");
            headerLocaReferences.Add("HighScores_AdjustedScore");
            headerLocaReferences.Add("HighScores_Result");
            headerLocaReferences.Add("HighScores_MapSeed");
            headerLocaReferences.Add("HighScores_ScoreOverTime");
            headerLocaReferences.Add("HighScores_PlayerScore");
            headerLocaReferences.Add("HighScores_TeamScore");
            headerLocaReferences.Add("HighScores_GameTime");
            headerLocaReferences.Add("HighScores_PlayerKillToLoss");
            headerLocaReferences.Add("HighScores_TeamKillToLoss");
            // These two entries go through the same lookup as the literal keys, so if no
            // translation exists, the value itself is used as the header text.
            headerLocaReferences.Add(Language.AI1);
            headerLocaReferences.Add(Language.AI2);
            headerLocaReferences.Add("HighScores_HandicapDiff");
            headerLocaReferences.Add("HighScores_Cheats");
            headerLocaReferences.Add("HighScores_PlayerKills");
            headerLocaReferences.Add("HighScores_PlayerMostBuilt");
            headerLocaReferences.Add("HighScores_AvailableShips");
            headerLocaReferences.Add("HighScores_DisabledShips");
            headerLocaReferences.Add("HighScores_AIModifiers");
            headerLocaReferences.Add("HighScores_AIMinorFactions");
            headerLocaReferences.Add("HighScores_Expansions");

            // Same width as the achievements grid, so both tabs occupy the same area.
            int  gridWidth = sharedGridWidth;
            AddControlToCurrentTab(this.allTimeHighScoreGrid = AddZenmevelGrid(gridWidth, GRID_HEIGHT));
            ZenmevelGridRow row = this.allTimeHighScoreGrid.AddRow();
            row.MinimumHeight = MAXIMUM_HIGH_SCORES_TO_SHOW;
            row.MaximumHeight = 60;

            foreach (string headerName in headerLocaReferences)
            {
                AddHighScoreGridColumn(row, headerName);
            }
        }

        // Close button
        closeButton = AddButton(200, 26, Language.Current.GetValue("OK") , new ZenmevelButtonClickDelegate(delegate { ShouldBeDrawnNextGUIFrame = false; }));

        // Finish up!
        this.SetFromControls();
    }

    /// <summary>
    /// Pins the close button to the bottom-right corner of the window bounds, then centers the
    /// window.
    /// </summary>
    protected override void SubclassPreShow()
    {
        closeButton.childBounds.y = this.Bounds.height - closeButton.childBounds.height;
        closeButton.childBounds.x = this.Bounds.width - closeButton.childBounds.width;
        this.CenterWindow();
    }

    /// <summary>
    /// Recentered before every render.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return true;
    }

    /// <summary>
    /// Acts only while hidden; on first use PreShow builds the controls. Sets currentTab directly
    /// and refreshes just that tab's content instead of going through SwitchToTab.
    /// </summary>
    public void Show(AchievementsWindowTab Tab)
    {
        if (this.ShouldBeDrawnNextGUIFrame == false)
        {
            if (this.HasInitialized == false)
            {
                PreShow();
            }
            this.ShouldBeDrawnNextGUIFrame = true;

            // Change to the current tab and update the content
            currentTab = Tab;
            HideAllTabSpecificElements();
            ShowElementsForTab(currentTab);
        }
    }

    // High Score Support Functions

    private void AddHighScoreGridColumn(ZenmevelGridRow HeaderRow, string ColumnHeadLabelLocaKey)
    {
        // An empty lookup result means no translation exists, so the key itself becomes the
        // header.
        string columnHeaderText = Language.Current.GetValueIfExists(ColumnHeadLabelLocaKey);
        if (columnHeaderText == string.Empty)
        {
            columnHeaderText = ColumnHeadLabelLocaKey;
        }
        ZenmevelGridCell cell = HeaderRow.AddCell(columnHeaderText, true);
        cell.ForegoundColor = ColorMath.LightYellow;
        cell.BackgroundColor = Color.black;
        // Each high-score column may size between 20 and 175 pixels.
        ZenmevelGridColumnDefinition column = HeaderRow.Table.AddColumn();
        column.MinimumWidth = 20;
        column.MaximumWidth = 175;
    }
    private void PopulateHighScoresGrid()
    {
        // Keeps the header row at index 0 and clears the rows below it.
        this.allTimeHighScoreGrid.ClearRowCellContents(1);
        List<PlayerGameResult> results = new List<PlayerGameResult>();
        // Copies the profile's best-result values into a list so they can be sorted.
        foreach (PlayerGameResult result in Game.Instance.GameSettings.CurrentProfile.BestMapResults.Values)
        {
            results.Add(result);
        }
        // Orders by AdjustedScore descending, then PScoreOverTime ascending, then TotalGameTime
        // ascending, then TotalPlayerScore descending; two results at 5,000 adjusted score are
        // therefore split by the lower score-over-time first.
        results.Sort(delegate(PlayerGameResult s1, PlayerGameResult s2)
        {
            int result = s2.AdjustedScore.CompareTo(s1.AdjustedScore);
            if (result == 0)
            {
                result = s1.PScoreOverTime.CompareTo(s2.PScoreOverTime);
            }
            if (result == 0)
            {
                result = s1.TotalGameTime.CompareTo(s2.TotalGameTime);
            }
            if (result == 0)
            {
                result = s2.TotalPlayerScore.CompareTo(s1.TotalPlayerScore);
            }
            return result;
        });
        foreach (PlayerGameResult result in results)
        {
            ZenmevelGridRow cells = this.allTimeHighScoreGrid.AddRow();
            cells.MinimumHeight = 20;
            cells.MaximumHeight = 200;

            ZenmevelGridCell cell = cells.AddCell(result.PlayerNames);
            cell = cells.AddCell(result.AdjustedScore.ToString("#,##0"));
            // Unfinished games show the incomplete text in light yellow; finished games show a win
            // in light green or a loss in red.
            cell = cells.AddCell(result.IsGameOver == true ? (result.IsVictory == true ? Language.Current.GetValue("HighScores_Win") : Language.Current.GetValue("HighScores_Loss")) : Language.Current.GetValue("HighScores_Incomplete"));
            cell.ForegoundColor = result.IsGameOver == true ? (result.IsVictory == true ? ColorMath.LightGreen : ColorMath.Red) : ColorMath.LightYellow;
            cell = cells.AddCell(result.MapSeed.ToString());
            cell = cells.AddCell(result.PScoreOverTime.ToString("#,##0"));
            cell = cells.AddCell(result.TotalPlayerScore.ToString("#,##0"));
            cell = cells.AddCell(result.TotalTeamScore.ToString("#,##0"));
            cell = cells.AddCell(Configuration.ToTimespanString(result.TotalGameTime));
            // Only ratios above 100 are green; exactly 100 shows orange.
            cell = cells.AddCell(result.PlayerKillToLossRatio.ToString("#,##0") + "%");
            cell.ForegoundColor = result.PlayerKillToLossRatio > 100 ? ColorMath.LightGreen : ColorMath.Orange;
            cell = cells.AddCell(result.TeamKillToLossRatio.ToString("#,##0") + "%");
            cell.ForegoundColor = result.TeamKillToLossRatio > 100 ? ColorMath.LightGreen : ColorMath.Orange;
            // Difficulty is rounded to two places and "0.##" drops trailing zeros, so 7.0 shows as
            // "7" and 3.456 as "3.46".
            cell = cells.AddCell(Language.CurrentAITypes.GetValue(result.AIType1.ToString()) + " (" + Math.Round(result.AIDifficulty1.ToDoubleNonSim(), 2).ToString("0.##") + Language.Current.GetValue( "AIDifficulty" ) );
            cell = cells.AddCell(Language.CurrentAITypes.GetValue(result.AIType2.ToString()) + " (" + Math.Round(result.AIDifficulty2.ToDoubleNonSim(), 2).ToString("0.##") + Language.Current.GetValue( "AIDifficulty" ) );
            cell = cells.AddCell(Math.Round(result.HandicapDiff.ToDoubleNonSim(), 2).ToString("#,##0.##"));
            cell = cells.AddCell(result.Options.HasUsedCheats ? Language.Yes : Language.No);
            cell = cells.AddCell(result.TotalPlayerKills.ToString("#,##0"));
            string mostBuilt = string.Empty;
            // The cell stays empty when no short ship name exists for the most-built ship.
            if (Language.CurrentShips.Contains(result.MostBuiltPlayerShip + "_Short"))
            {
                mostBuilt = Language.CurrentShips.GetValue(result.MostBuiltPlayerShip + "_Short") + " (" + result.MostBuiltPlayerShipCount.ToString("#,##0") + ")";
            }
            cell = cells.AddCell(mostBuilt);
            // "???" remains for any ShipDifficulty other than the three handled cases.
            string availableShips = "???";
            switch (result.Options.AvailableShips)
            {
                case ShipDifficulty.Normal:
                    availableShips = Language.Current.GetValue("TNormalShips");
                    break;

                case ShipDifficulty.Simple:
                    availableShips = Language.Current.GetValue("TSimpleShips");
                    break;

                case ShipDifficulty.Complex:
                    availableShips = Language.Current.GetValue("TComplexShips");
                    break;
            }
            cell = cells.AddCell(availableShips);
            cell = cells.AddCell(result.Options.GetDisabledShipTypesString());
            string mods = string.Empty;
            // Comma-joins the names of enabled AI modifiers by index; flags true, false, true give
            // the first and third names separated by ", ".
            for (int index = 0; index < result.Options.AIMods.Length; index++)
            {
                if (result.Options.AIMods[index] == false) continue;
                if (mods != string.Empty)
                {
                    mods += ", ";
                }
                mods += AIModifierData.Dictionary[index].Name;
            }
            cell = cells.AddCell(mods);

            string minorFactions = string.Empty;
            for (int index = 0; index < result.Options.AIMinorFactions.Length; index++)
            {
                // Factions with intensity 0 or less are skipped; the intensity number is appended
                // only when that faction's maximum intensity exceeds 1, e.g. a name followed by "
                // 3".
                if (result.Options.AIMinorFactions[index] <= 0) continue;
                if ( minorFactions != string.Empty )
                {
                    minorFactions += ", ";
                }
                minorFactions += Language.CurrentMinorFactions.GetValue(((AIMinorFaction)index).ToString());
                if (AIMinorFactionData.Dictionary[index].MaximumIntensity > 1)
                {
                    minorFactions += " " + result.Options.AIMinorFactions[index];
                }
            }
            cell = cells.AddCell(minorFactions);

            cell = cells.AddCell(result.Options.GetExpansionsString());
        }
    }

    // Achievment Support Functions

    private void PopulateAchievementsGrid()
    {
        // Keeps the header row and clears the rows below it.
        this.achievementsGrid.ClearRowCellContents(1);
        PlayerProfile profile = Game.Instance.GameSettings.CurrentProfile;
        bool completed = false;
        bool steamComplete = false;

        int totalComplete = 0;
        int totalAchievements = 0;
        int currentGold = 0, maxGold = 0;
        int currentSilver =0, maxSilver =0;
        int currentBronze =0, maxBronze =0;

        List<AchievementStatus> achievments = new List<AchievementStatus>();
        // Walks every AchievementType below Length, skipping types with no Achievement entry or
        // not marked for display; skipped ones count toward no total.
        for (int t = 0; t < (int)AchievementType.Length; t++)
        {
            AchievementType at = (AchievementType)t;
            if (!Achievement.Achievements.ContainsKey(at))
                continue;
            Achievement data = Achievement.Achievements[at];
            if (!data.IsToBeDisplayed)
                continue;

            completed = false;
            steamComplete = false;
            // With no profile, every achievement is listed as incomplete and not completed on
            // Steam.
            if (profile != null)
            {
                if (profile.CompletedAchievements.ContainsKey(data.Type) == true)
                {
                    completed = true;
                    totalComplete++;
                }
                if (profile.CompletedAchievementsSteam.ContainsKey(data.Type) == true)
                {
                    steamComplete = true;
                }
            }
            // The completion date is read from the profile only when completed; otherwise the
            // current time fills the slot, and the date cell is left blank for incomplete rows.
            achievments.Add(new AchievementStatus(data.Level, data.Name, data.Description, data.OrderName, completed, completed == true ? profile.CompletedAchievements[data.Type] : DateTime.Now, steamComplete));

            totalAchievements++;
            // Levels other than Gold and Silver are counted as bronze, matching the icon choice in
            // AchievementStatus.
            switch (data.Level)
            {
                case AchievementLevel.Gold:
                    maxGold++;
                    if (completed == true)
                    {
                        currentGold++;
                    }
                    break;

                case AchievementLevel.Silver:
                    maxSilver++;
                    if (completed == true)
                    {
                        currentSilver++;
                    }
                    break;

                default:
                    maxBronze++;
                    if (completed == true)
                    {
                        currentBronze++;
                    }
                    break;
            }
        }
        // Tab: Achievements, header label
        this.achievementsSummaryLabel.SetText( Language.Current.GetValue( "Achievements_Header" ) + " (" + totalComplete + "/" + totalAchievements + " " + Language.Current.GetValue( "Achievements_Header_Total" ) + ", " + currentBronze + "/" + maxBronze + " " + Language.Current.GetValue( "Achievements_Header_Bronze" ) + ", " + currentSilver + "/" + maxSilver + " " + Language.Current.GetValue( "Achievements_Header_Silver" ) + ", " + currentGold + "/" + maxGold + " " + Language.Current.GetValue( "Achievements_Header_Gold" ) + ")" );

        // Tab: Achievements, list
        achievments.Sort(delegate(AchievementStatus a1, AchievementStatus a2)
        {
            // Sort by the order name - sort column 1
            int result = a1.OrderName.CompareTo(a2.OrderName);
            // Level decides order only between entries with equal OrderName.
            if (result == 0)
            {
                // Sort by level - sort column 2
                result = a1.Level.CompareTo(a2.Level);
            }
            return result;
        });
        // Cells are added in header-column order, with the Steam cell only under the same
        // Steamworks check used to build the columns.
        foreach (AchievementStatus achievement in achievments)
        {
            ZenmevelGridRow cells = this.achievementsGrid.AddRow();
            cells.MinimumHeight = 20;
            cells.MaximumHeight = 200;

            // Completion date in the current culture's short date format, in green when complete.
            ZenmevelGridCell cell = cells.AddCell(achievement.Complete == true ? achievement.CompletionDate.ToShortDateString() : string.Empty);
            if (achievement.Complete == true)
            {
                cell.ForegoundColor = ColorMath.LightGreen;
            }
            if (SteamworksController.IsRunning == true)
            {
                cell = cells.AddCell(achievement.SteamComplete == true ? Language.Yes : string.Empty, true);
            }
            cell = cells.AddCell(achievement.Icon);
            cell = cells.AddCell(achievement.Name);
            if (achievement.Complete == true)
            {
                cell.ForegoundColor = ColorMath.LightGreen;
            }
            cell = cells.AddCell(achievement.Description);
            if (achievement.Complete == true)
            {
                cell.ForegoundColor = ColorMath.LightGreen;
            }
        }
    }
}

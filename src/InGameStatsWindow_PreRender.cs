/*
 * Refreshes the stats window's contents before it is drawn. It positions the window, rebuilds only
 * the content of the selected tab, and always updates the score rows and the game-speed readout.
 * The grid tabs (resource flow, military, economy, technology, ships and types by player) follow
 * one pattern: gather line items from game state into a list, order them with the tab's chain of
 * sorter delegates, grow the grid to one row per item below the header row, then write cell text
 * column by column. Those grid rebuilds share gameSecondOfLastLiveDataGridUpdate and
 * forceUpdateOfDataGrid, so each runs at most once per game second unless forced. Objectives, chat
 * and reference tabs use their own dirty flags instead.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class InGameStatsWindow : AbstractZenmevelWindow {
    /// <summary>
    /// Each tab-specific block checks CurrentTab itself, so on any call only the shown tab's grid
    /// or text is rebuilt, while the score and speed sections run on every call.
    /// </summary>
    protected override bool SubclassPreRender() {
        CenterWindow();
        // The window is centred first, then its top edge is set to the bottom of the resource
        // window plus MAX_ROWS_PER_PAGE, so SetY overrides the vertical part of the centring.
        SetY((int) ResourceWindow.Instance.Bounds.yMax + MAX_ROWS_PER_PAGE ); //if it were ever smaller, this needs to be not MAX_ROWS_PER_PAGE
        if (CurrentTab == StatsWindowTab.ResourceFlowBreakout) {
            // Summary mode merges ships of one object type into a single line. It also changes
            // which ships are kept, what the planet and reason columns show, and whether the name
            // cell acts as a button.
            bool forSummary = resourceFlowBreakoutSummaryModeToggle.GetIsOn();
            // The grid is rebuilt only when the game second has advanced since the last rebuild or
            // a rebuild was forced. The timestamp is shared with the other grid tabs, so after any
            // tab rebuilds, switching to another grid tab in the same game second shows its old
            // rows until the second ticks over, unless forceUpdateOfDataGrid is set.
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || this.forceUpdateOfDataGrid) {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                // Clearing the force flag here makes a forced request apply to exactly one
                // rebuild.
                this.forceUpdateOfDataGrid = false;
                // The same player selector feeds the ships-by-player and types-by-player tabs
                // below.
                Player pl = liveDataGridPlayerSelect.GetSelectedItem();

                // The list is rebuilt from scratch each time. A player with no resource event yet
                // leaves it empty, and the grid's data rows are still cleared further down.
                this.resourceFlowData.Clear();
                if (pl.HasHadResourceEvent) {
                    for (int i = 0; i < pl.HumanAllShips.Count; i++) {
                        ForegroundObject fg = pl.HumanAllShips[i];

                        if (!fg.IsBuyQueueEnabled) continue; //ignore low power ships
                        // A ship gathering no metal and producing none (LastMetalProduced of -1 or
                        // 0) is dropped in detail mode. In summary mode it is kept unless it also
                        // has zero energy use and zero energy produced. Example: a ship with
                        // EnergyUse 20 and no metal flow appears only in summary mode.
                        if (fg.PerSecondMetalGathered.RawValue == 0) {
                            if (fg.LastMetalProduced == -1 || fg.LastMetalProduced == 0) {
                                if (!forSummary) continue;
                                else {
                                    if (fg.UnitData.EnergyUse == 0 && fg.LastEnergyProduced == 0) continue;
                                }
                            }
                        }

                        // Net metal is LastMetalProduced minus PerSecondMetalGathered, with -1
                        // meaning there is no produced amount to add. Example: gathered 5 and
                        // produced 20 gives 15; gathered 5 and produced -1 gives -5.
                        FInt metalGatheredRate = Mat.Zero - fg.PerSecondMetalGathered;
                        if (fg.LastMetalProduced != -1) metalGatheredRate += fg.LastMetalProduced;

                        int powerProducedRate;
                        if (fg.IsBuyQueueEnabled) {
                            // Net energy is production minus the unit's energy use, or just the
                            // negated use when production is not positive. Example: produced 50
                            // with use 10 gives 40; produced 0 with use 10 gives -10.
                            if (fg.LastEnergyProduced > 0)
                                powerProducedRate = fg.LastEnergyProduced - fg.UnitData.EnergyUse;
                            else
                                powerProducedRate = 0 - fg.UnitData.EnergyUse;
                        } else { //should not actually get to this part
                            powerProducedRate = 0 - fg.UnitData.LowPowerEnergyUse;
                        }

                        // found is set only in summary mode, when an existing line for this object
                        // type absorbs the rates; otherwise a new line is added further down.
                        bool found = false;
                        ResourceFlowReason reason;
                        // Detail mode picks one reason in priority order: self-building, low
                        // power, assisting another object (Repairing when that object has nothing
                        // queued to build, Assisting otherwise), its own buy queue, then normal
                        // operation.
                        if (forSummary) {
                            // Linear search for an existing line with the same object type, so the
                            // cost grows with the number of distinct types already listed.
                            for (int j = 0; j < resourceFlowData.Count; j++) {
                                ResourceFlowBreakoutLineItem it = resourceFlowData[j];
                                if (it.FGObjectType == fg.UnitData.Immutable.Type) {
                                    it.MetalRate += metalGatheredRate;
                                    it.EnergyRate += powerProducedRate;
                                    found = true;
                                    // The modified copy is stored back at index j so the update
                                    // persists even if the line item is a value type.
                                    resourceFlowData[j] = it;
                                    break;
                                }
                            }
                            // Every summary line carries NormalOperation, and when the grid is
                            // filled the reason column shows the Summary label instead.
                            reason = ResourceFlowReason.NormalOperation;
                        } else if (fg.IsSelfBuilding) {
                            reason = ResourceFlowReason.SelfBuilding;
                        } else if (!fg.IsBuyQueueEnabled) {
                            reason = ResourceFlowReason.LowPowerOperation;
                        } else if (fg.ObjectToAssist != null) {
                            if (fg.ObjectToAssist.NextBuildType == ForegroundObjectType.None) {
                                reason = ResourceFlowReason.Repairing;
                            } else {
                                reason = ResourceFlowReason.Assisting;
                            }
                        } else if (fg.NextBuildType != ForegroundObjectType.None) {
                            reason = ResourceFlowReason.BuyQueue;
                        } else {
                            reason = ResourceFlowReason.NormalOperation;
                        }
                        if (!found) {
                            // Summary lines pass a null planet and -1 as the object number because
                            // one line stands for every ship of a type rather than one ship.
                            ResourceFlowBreakoutLineItem item = ResourceFlowBreakoutLineItem.Create(forSummary ? null : fg.CurrentPlanet, fg.UnitData, forSummary ? -1 : fg.FGObjectNumber, reason, metalGatheredRate, powerProducedRate);
                            resourceFlowData.Add(item);
                        }
                    }
                }
                //and now sort
                resourceFlowData.Sort(delegate(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right) {
                    // The comparator chains the user's sort columns. The first sorter giving a
                    // non-zero result decides, null entries are skipped, and a null list or all
                    // ties return 0. List.Sort is not stable, so tied lines may come out in a
                    // different order from one rebuild to the next.
                    if (resourceFlowDataSorters == null) return 0;
                    int compared;
                    for (int i = 0; i < resourceFlowDataSorters.Count; i++) {
                        if (resourceFlowDataSorters[i] == null) continue;
                        compared = resourceFlowDataSorters[i](Left, Right);
                        if (compared != 0) return compared;
                    }
                    return 0;
                });

                // Row 0 holds the column headers, so clearing and filling start at row 1.
                resourceFlowBreakoutGrid.ClearRowCellContents(1);
                // One row per line item plus the header. Example: 7 items need 8 rows, so a grid
                // with 5 rows gets 3 new rows of five empty cells. Rows are only ever added, so
                // when the list shrinks the surplus rows are not written by the fill loop and keep
                // what the clear above left them.
                int numRows = resourceFlowData.Count + 1;
                int newCellsNeeded = numRows - resourceFlowBreakoutGrid.Rows.Count;
                ZenmevelGridRow row;
                for (int i = 0; i < newCellsNeeded; i++) {
                    row = resourceFlowBreakoutGrid.AddRow();
                    row.AddCell(string.Empty, false);
                    row.AddCell(string.Empty, false);
                    row.AddCell(string.Empty, false);
                    row.AddCell(string.Empty, false);
                    row.AddCell(string.Empty, false);
                }

                // Cell order is name, planet, reason, metal rate and energy rate, matching the
                // five cells added to each new row.
                for (int i = 0; i < resourceFlowData.Count; i++) {
                    row = resourceFlowBreakoutGrid.Rows[i + 1];
                    ResourceFlowBreakoutLineItem item = resourceFlowData[i];
                    int a = 0;
                    // Cell 0 gets its text before a is incremented, so the button flag set next
                    // applies to that same cell. The name acts as a button only in detail mode,
                    // where each line is a single ship.
                    row.Cells[a].Text = item.FGObjectShortName;
                    row.Cells[a++].ShouldDrawAsButton = !forSummary;
                    // In summary mode, planet and reason both show the localized Summary label.
                    // Otherwise the reason's language key is the enum name with a
                    // ResourceFlowReason_ prefix.
                    row.Cells[a++].Text = forSummary ? Language.Current.GetValue("Summary") : item.PlanetName;
                    row.Cells[a++].Text = forSummary ? Language.Current.GetValue("Summary") : Language.Current.GetValue("ResourceFlowReason_" + item.Reason.ToString());
                    row.Cells[a++].Text = item.MetalRate.ReadableString;
                    row.Cells[a++].Text = item.EnergyRate.ToString();
                }
            }
        }
        // Galaxy stats are recomputed on every call while this tab is shown, with no per-second
        // throttle.
        if (CurrentTab == StatsWindowTab.GalaxyStats) {
            int totalHumanPlanets = 0;
            int totalLocalTeamPlanets = 0;
            int totalHumanEnemyTeamPlanets = 0;
            int totalLocalTeamHomePlanets = 0;
            int totalHumanEnemyHomePlanets = 0;
            int totalLivePlayers = 0;
            long totalAIUnits = 0;
            int totalAlliedUnits = 0;
            // All local-player and same-team counts below are taken relative to the player this
            // process shows the UI for.
            int localPlayer = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            PlanetUnitRollup pur;
            PlanetUnitHumanRollup unitData;
            // Unit totals are summed for every planet before the ownership check, so uncontrolled
            // planets still contribute units. Only the planet counts skip planets with a negative
            // ControllingPlayer.
            foreach (Planet p in Game.Instance.planets) {
                pur = p.TeamUnits[0];
                unitData = p.PlayerUnits[localPlayer];
                // totalLivePlayers accumulates the local player's unit count on each planet, not a
                // number of players. Team 0's allied units and the AI's dangerous ships, including
                // those in barracks or carriers, are summed alongside it.
                totalLivePlayers += unitData.Units.Count;
                totalAlliedUnits += pur.AlliedUnits.Count;
                totalAIUnits += p.GetDangerousAIShipCount (false) + p.GetCountOfDangerousAIShipsInBarracksOrCarriers();
                if (p.ControllingPlayer < 0)
                    continue;
                if (p.ControllingPlayer == localPlayer)
                    totalHumanPlanets++;

                //do not count inside Localplayer's count
                if (Player.AreSameTeam(p.ControllingPlayer, localPlayer)) {
                    // A planet counts as a home planet when its PlayerHomePlanet equals its
                    // controller, so a home planet held by another player counts as an ordinary
                    // planet for its holder.
                    totalLocalTeamPlanets++;
                    if (p.PlayerHomePlanet == p.ControllingPlayer)
                        totalLocalTeamHomePlanets++;
                } else {
                    totalHumanEnemyTeamPlanets++;
                    if (p.PlayerHomePlanet == p.ControllingPlayer)
                        totalHumanEnemyHomePlanets++;
                }
                    
            }

            // The local player's own unit count is taken out of the team-0 allied total summed
            // above.
            totalAlliedUnits -= totalLivePlayers;
            // When AreSameTeam holds for a player and itself, the same-team count includes the
            // local player's planets, and subtracting them leaves the teammates' planets. Example:
            // 3 own planets and 2 of a teammate give 5, then 2.
            totalLocalTeamPlanets -= totalHumanPlanets;

            // "???" remains only if the ship-difficulty option matches none of the three cases
            // below.
            string availableStr = "???";
            switch (Game.Instance.Options.AvailableShips) {
                case ShipDifficulty.Normal:
                    availableStr = Language.Current.GetValue ("TNormalShips");
                    break;
                case ShipDifficulty.Simple:
                    availableStr = Language.Current.GetValue ("TSimpleShips");
                    break;
                case ShipDifficulty.Complex:
                    availableStr = Language.Current.GetValue ("TComplexShips");
                    break;
            }

            // Each option list is either replaced by the hidden-by-preset text or joined with
            // commas, and the empty-string check keeps a separator off the front. Example: mods
            // enabled at indices 1 and 3 give those two names separated by a comma.
            string modString = string.Empty;
            if (Game.Instance.Options.HideAIModifiersOnGalaxyStats) {
                modString = Language.Current.GetValue("HiddenByPreset_Inline");
            } else {
                // AIMods is indexed in step with AIModifierData.Dictionary, so a true at index i
                // names entry i.
                for (int i = 0; i < Game.Instance.Options.AIMods.Length; i++) {
                    if (!Game.Instance.Options.AIMods [i])
                        continue;
                    if (modString != string.Empty)
                        modString += ", ";
                    modString += AIModifierData.Dictionary [i].Name;
                }
            }
            string miFacString = string.Empty;
            if (Game.Instance.Options.HideMinorFactionsOnGalaxyStats) {
                miFacString = Language.Current.GetValue ("HiddenByPreset_Inline");
            } else {
                // Each minor-faction entry holds an intensity, and zero or below means the faction
                // is not present. The intensity is appended only for factions whose
                // MaximumIntensity exceeds 1. Example: intensity 3 on a faction with maximum 10
                // gives its name followed by " 3".
                for (int i = 0; i < Game.Instance.Options.AIMinorFactions.Length; i++) {
                    if (Game.Instance.Options.AIMinorFactions [i] <= 0)
                        continue;
                    if (miFacString != string.Empty)
                        miFacString += ", ";
                    miFacString += Language.CurrentMinorFactions.GetValue (((AIMinorFaction)i).ToString ());
                    if (AIMinorFactionData.Dictionary [i].MaximumIntensity > 1)
                        miFacString += " " + Game.Instance.Options.AIMinorFactions [i];
                }
            }
            string firstPlotString = string.Empty;
            if (Game.Instance.Options.HideFirstAIPlayerPlotsOnGalaxyStats) {
                firstPlotString = Language.Current.GetValue ("HiddenByPreset_Inline");
            } else {
                // Same scheme as the minor factions, applied to the first AI player's plots and
                // checked against AIPlotData.
                for (int i = 0; i < Game.Instance.Options.FirstAIPlayerPlots.Length; i++) {
                    if (Game.Instance.Options.FirstAIPlayerPlots [i] <= 0)
                        continue;
                    if (firstPlotString != string.Empty)
                        firstPlotString += ", ";
                    firstPlotString += Language.CurrentAIPlots.GetValue (((AIPlot)i).ToString ());
                    if (AIPlotData.Dictionary [i].MaximumIntensity > 1)
                        firstPlotString += " " + Game.Instance.Options.FirstAIPlayerPlots [i];
                }
            }
            string secondPlotString = string.Empty;
            if (Game.Instance.Options.HideSecondAIPlayerPlotsOnGalaxyStats) {
                secondPlotString = Language.Current.GetValue ("HiddenByPreset_Inline");
            } else {
                // Repeats the plot listing for the second AI player's options.
                for (int i = 0; i < Game.Instance.Options.SecondAIPlayerPlots.Length; i++) {
                    if (Game.Instance.Options.SecondAIPlayerPlots [i] <= 0)
                        continue;
                    if (secondPlotString != string.Empty)
                        secondPlotString += ", ";
                    secondPlotString += Language.CurrentAIPlots.GetValue (((AIPlot)i).ToString ());
                    if (AIPlotData.Dictionary [i].MaximumIntensity > 1)
                        secondPlotString += " " + Game.Instance.Options.SecondAIPlayerPlots [i];
                }
            }

            // The text is built as amount / minutes, so 10 and 30 give "10 / 30". The whole string
            // is replaced when the preset hides it.
            string autoAIString = Game.Instance.Options.AutoAIProgressAmount + " / " + Game.Instance.Options.AutoAIProgressMinutes;
            if (Game.Instance.Options.HideAutoAIPOnGalaxyStats) {
                autoAIString = Language.Current.GetValue ("HiddenByPreset_Inline");
            }

            // The combat style is looked up by the current option index, while the unit-cap scale
            // is read directly from the options.
            CombatStyleData combatStyle = CombatStyleData.Dictionary [Game.Instance.Options.CurrentCombatStyle];
            UnitCapScaleData unitCapScale = Game.Instance.Options.UnitCapScale;

            // The label is one concatenation of localized fragments and values in a fixed order.
            // Unit counts use the #,##0 format, so 12345 shows with a group separator.
            galaxyStatsLabel.SetText(Language.DTotals1 + totalHumanPlanets + Language.DTotals2 + totalLocalTeamPlanets + Language.DTotals3
                + totalHumanEnemyTeamPlanets + Language.DTotals4 + totalLivePlayers.ToString("#,##0") + Language.DTotals5 + totalAlliedUnits.ToString("#,##0") + Language.DTotals6 + totalAIUnits.ToString("#,##0") + Language.DTotals7p
                + Game.GameVersionString + Language.DTotals7 + Game.Instance.MapRandomSeed + " / " + Language.CurrentMapStyles.GetValue(Game.Instance.Options.MapStyle.ToString()) + " / " + Game.Instance.Options.Campaign.Text + " / " + availableStr + Language.DTotals8
                + Game.Instance.Options.EnableCheats + Language.DTotals8aa + Game.Instance.Options.HasUsedCheats + Language.DTotals8a + autoAIString + Language.DTotals9 
                + modString + Language.DTotalsMF + miFacString + Language.DTotalsPlots1 + firstPlotString + Language.DTotalsPlots2 + secondPlotString
                + Language.DTotals10 + Game.Instance.Options.GetDisabledShipTypesString() + Language.DTotals10a + combatStyle.Text + Language.Current.GetValue("GalaxyStats_UnitCapScale") + unitCapScale.Text + Language.DTotals11 + Game.Instance.Options.GetExpansionsString() );
        }

        //fill in score data - this always happens
        bool hasDesync = false;
        // Score rows are filled on every call, whatever the tab. hasDesync is true when any player
        // reports a desync, and with debug output on it then appends each player's full score
        // string.
        foreach (Player pl in Game.Instance.players) {
            if (pl.HasDesync) {
                hasDesync = true;
            }
        }
        // The waiting marker with outstanding message counts is shown only while no next turn is
        // queued.
        bool noNextTurn = Game.Instance.NextTurns.Count == 0;
        {
            Player player;
            // Exactly the first ten player slots are visited, so the score label and button arrays
            // are indexed 0 to 9 in step with Game.Instance.players.
            for (int i = 0; i < 10; i++) {
                player = Game.Instance.players[i];
                // Only slots with an active human or AI player are written; labels of other slots
                // are left as they were.
                if (player.GetIsHumanOrAIPlayerInTheGame()) {
                    scoresPlayerScoreLabels[i].SetText(player.AdjustedScore.ToString("#,##0"));
                    scoresPlayerScoreRawLabels[i].SetText(player.Score.ToString("#,##0"));
                    // Status parts are appended in a fixed order. The first part shows
                    // not-connected for a disconnected human when this process is the non-sim
                    // host, otherwise the waiting count. Handicap carries a plus sign only when
                    // positive: 10 gives " (+10%)", -5 gives " (-5%)", and 0 adds nothing unless
                    // the preset hides it.
                    scoresPlayerStatusLabels[i].SetText(
                        (Game.Instance.IsGameHostNonSim && !player.IsConnected && player.Type == PlayerType.Player ? "(" + Language.Score_NotConn + ") " : player.IsBeingWaitedOn && noNextTurn ? "(" + Language.Score_Wait + ": " + player.OutstandingMessages + ") " : string.Empty)
                        + (player.LoadStatus != string.Empty ? "(" + player.LoadStatus + "%) " : string.Empty)
                        + (WaitingForPlayersMessageIsShowing && Game.Instance.IsGameHostNonSim  && player.Type == PlayerType.Player && player.IsLastStartedTurnSet ? "[" + Language.Score_LastTurn + ":" + player.LastStartedTurn + "] " : string.Empty)
                        + (player.HasDesync ? "(" + Language.Score_Desync + ")" : string.Empty)
                        + (hasDesync && Game.Instance.DebugOutputOn ? player.LastFullScoreString : string.Empty)
                        + (player.CommandStationsHome.Count == 0 && player.GetMaySelectHomeworlds() ? "(" + Language.Score_Dead + ") " : string.Empty)
                        + (player.HideHandicapOnGalaxyStats ? Language.Current.GetValue ("HandicapHiddenByPreset") : (player.HandicapInteger != 0 ? " (" + (player.HandicapInteger > 0 ? "+" : string.Empty) + player.HandicapInteger + "%)" : string.Empty))
                        + ((player.IsTrialPlayer || (Game.IsTrialMode && player.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))) ? " (" + Language.Score_Trial + ")" : string.Empty)
                        + (player.Type != PlayerType.Player && player.Type != PlayerType.AI && player.GetMaySelectHomeworlds() ? " (" + Language.Score_Disabled + ")" : string.Empty)
                    );

                    // The frames-per-second text and the planet number used below both come from
                    // the player's synced local data.
                    scoresPlayerFPSLabels[i].SetText(player.SyncedLocalDataSim.AverageFramesPerSecond);

                    string planetString;
                    // -10 is treated as viewing the galaxy. Any other number outside the planet
                    // list leaves the button text blank instead of indexing out of range.
                    if (player.SyncedLocalDataSim.PlanetNumber == -10) {
                        planetString = Language.Current.GetValue("Galaxy");
                    } else {
                        int number = player.SyncedLocalDataSim.PlanetNumber;
                        if (0 <= number && number < Game.Instance.planets.Count) {
                            planetString = Game.Instance.planets[number].Name;
                        } else {
                            planetString = string.Empty;
                        }
                    }
                    scoresPlayerCurrentlyViewingButtons[i].SetText (planetString);

                    // Switch buttons apply only to Player and PlayerCPUOnly slots and are visible
                    // only on the Scores tab. They are enabled only when that player effectively
                    // allows local control and is not the player this UI already shows.
                    if (player.Type == PlayerType.Player || player.Type == PlayerType.PlayerCPUOnly) {
                        scoresPlayerSwitchUIToButtons[i].IsVisible = CurrentTab == StatsWindowTab.Scores;
                        if (player.GetEffectiveAllowsLocalControl() && player.Number != Game.Instance.GetLocalPlayerNumber (GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) {
                            scoresPlayerSwitchUIToButtons[i].IsEnabled = CurrentTab == StatsWindowTab.Scores;
                        } else {
                            scoresPlayerSwitchUIToButtons[i].IsEnabled = false;
                        }
                    } else {
                        scoresPlayerSwitchUIToButtons[i].IsVisible = false;
                        scoresPlayerSwitchUIToButtons[i].IsEnabled = false;
                    }
                }
            }
        }

        performanceModeLabel.SetText(Language.Current.GetValue("CurrentPerformanceMode") + Game.Instance.Options.Performance.Text);
        string gameSpeedValue = string.Empty;

        // The colour follows the run scale. It is green between 90 and 110, or outside that range
        // when GameSpeed already points the same way (above 0 when fast, below 0 when slow). It is
        // yellow for fast or for slow from 60 up to 90, and red below 60. Example: 75 with
        // GameSpeed 0 is yellow, 50 is red, and 120 with GameSpeed 1 stays green.
        Color colorToUse = ColorMath.LightGreen;
        if (Game.Instance.Options.Performance.currentRunScale > 110f) {
            if (Game.Instance.GameSpeed > 0) {
                gameSpeedValue = Language.Current.GetValue("GameSpeedLabelFastNormal");
            } else {
                gameSpeedValue = Language.Current.GetValue("GameSpeedLabelFast");
                colorToUse = ColorMath.LightYellow;
            }
        } else if (Game.Instance.Options.Performance.currentRunScale < 90f) {
            if (Game.Instance.GameSpeed < 0) {
                gameSpeedValue = Language.Current.GetValue("GameSpeedLabelSlowNormal");
            } else if (Game.Instance.Options.Performance.currentRunScale < 60f ) {
                gameSpeedValue = Language.Current.GetValue("GameSpeedLabelVerySlow");
                colorToUse = ColorMath.LightRed;
            } else {
                gameSpeedValue = Language.Current.GetValue("GameSpeedLabelSlow");
                colorToUse = ColorMath.LightYellow;
            }
        } else {
            gameSpeedValue = Language.Current.GetValue("GameSpeedLabelNormal");
        }
        // The percentage is rounded to a whole number, so 104.6 shows as 105%, and both labels
        // share the chosen colour.
        gameSpeedLabel.SetText(Language.Current.GetValue("GameSpeedLabel") + Game.Instance.Options.Performance.currentRunScale.ToString("0") + "%");
        gameSpeedLabel.InnerColor = colorToUse;
        gameSpeedAnalysisLabel.SetText(gameSpeedValue);
        gameSpeedAnalysisLabel.InnerColor = colorToUse;

        // Objectives are rebuilt once per visit to the tab. Leaving the tab sets the refresh flag,
        // and the first call while it is shown clears the flag and rebuilds. HasViewedObjectives
        // is set on every call while the tab is open.
        if (CurrentTab == StatsWindowTab.Objectives) {
            this.HasViewedObjectives = true;
            if (objectivesNeedsRefresh) {
                objectivesNeedsRefresh = false;
                RefreshObjectivesContent();
            }
        } else {
            this.objectivesNeedsRefresh = true;
        }
        if (CurrentTab == StatsWindowTab.Chat) {
            // Chat is rebuilt only when a line has arrived since it was last shown, and the flag
            // is cleared before the rebuild.
            if (ChatLineHasComeInSinceLastLogDisplay) {
                ChatLineHasComeInSinceLastLogDisplay = false;
                RefreshChatContent();
            }
        }

        if (CurrentTab == StatsWindowTab.Reference) {
            // A data refresh is always followed by a display refresh, so both flags clear
            // together. A display-only request redraws from the data already held.
            if (referencePossibleOpponentsDataNeedsRefresh) {
                RefreshPossibleOpponentsData();
                RefreshPossibleOpponentsDisplay();
                referencePossibleOpponentsDataNeedsRefresh = false;
                referencePossibleOpponentsDisplayNeedsRefresh = false;
            } else if (referencePossibleOpponentsDisplayNeedsRefresh) {
                RefreshPossibleOpponentsDisplay();
                referencePossibleOpponentsDisplayNeedsRefresh = false;
            }
        }
        if (CurrentTab == StatsWindowTab.StatsMilitary) {
            // Same per-second throttle and shared timestamp as the other grid tabs.
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || this.forceUpdateOfDataGrid) {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;

                statsMilitaryData.Clear();

                // One line per player slot that is in the game, human or AI.
                for (int i = 0; i < Game.Instance.players.Length; i++) {
                    Player pl = Game.Instance.players[i];
                    if (!pl.GetIsHumanOrAIPlayerInTheGame()) continue;
                    statsMilitaryData.Add(StatsMilitaryLineItem.Create(pl));
                }

                // Same sorter chain as the resource grid: the first non-zero sorter decides, and
                // ties keep no guaranteed order.
                statsMilitaryData.Sort(delegate(StatsMilitaryLineItem Left, StatsMilitaryLineItem Right) {
                    if (statsMilitarySorters == null) return 0;
                    int compared;
                    for (int i = 0; i < statsMilitarySorters.Count; i++) {
                        if (statsMilitarySorters[i] == null) continue;
                        compared = statsMilitarySorters[i](Left, Right);
                        if (compared != 0) return compared;
                    }
                    return 0;
                });

                statsMilitaryGrid.ClearRowCellContents(1);
                // Existing data rows exclude the header, hence Rows.Count - 1. Example: 4 players
                // and a grid of 3 rows (header plus 2) need 2 more rows. A zero or negative result
                // adds none.
                int newRowsNeeded = statsMilitaryData.Count - (statsMilitaryGrid.Rows.Count - 1);
                for (int i = 0; i < newRowsNeeded; i++) {
                    ZenmevelGridRow row = statsMilitaryGrid.AddRow();
                    // Each row has 22 cells. They hold the name, ratio, killed, lost, five
                    // built-and-transfer columns and reclaimed, then a blank spacer before each of
                    // the military, defensive and economic groups of three.
                    for( int j = 0; j < 22; j++) {
                        row.AddCell(string.Empty, false);
                    }
                }

                for (int i = 0; i < statsMilitaryData.Count; i++) {
                    ZenmevelGridRow row = statsMilitaryGrid.Rows[i + 1];
                    StatsMilitaryLineItem item = statsMilitaryData[i];
                    int a = 0;
                    row.Cells[a++].Text = item.PlayerName;
                    // The kill-to-loss ratio is shown as a whole percentage.
                    row.Cells[a++].Text = item.KillToLossRatio.ToString("#,##0") + "%";
                    row.Cells[a++].Text = item.TotalShipsKilled.ToString("#,##0");
                    row.Cells[a++].Text = item.TotalShipsLost.ToString("#,##0");

                    // AI players show NA for the build and transfer counts. The same number of
                    // cells is still written, so later columns stay aligned.
                    if (item.PlayerType == PlayerType.AI) {
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                    } else {
                        row.Cells[a++].Text = item.TotalShipsBuilt.ToString("#,##0");
                        row.Cells[a++].Text = item.PercentSurvivingShips.ToString("#,##0");
                        row.Cells[a++].Text = item.TotalShipsSold.ToString("#,##0");
                        row.Cells[a++].Text = item.TotalShipsGiven.ToString("#,##0");
                        row.Cells[a++].Text = item.TotalShipsReceived.ToString("#,##0");
                    }
                    row.Cells[a++].Text = item.TotalShipsReclaimed.ToString("#,##0");

                    // Single-space cells are the spacer columns between groups.
                    row.Cells[a++].Text = " ";

                    if (item.PlayerType == PlayerType.AI) {
                        row.Cells[a++].Text = Language.NA;
                    } else {
                        row.Cells[a++].Text = item.MilitaryShipsBuilt.ToString("#,##0");
                    }
                    row.Cells[a++].Text = item.MilitaryShipsKilled.ToString("#,##0");
                    row.Cells[a++].Text = item.MilitaryShipsLost.ToString("#,##0");

                    row.Cells[a++].Text = " ";

                    if (item.PlayerType == PlayerType.AI) {
                        row.Cells[a++].Text = Language.NA;
                    } else {
                        row.Cells[a++].Text = item.DefensiveShipsBuilt.ToString("#,##0");
                    }
                    row.Cells[a++].Text = item.DefensiveShipsKilled.ToString("#,##0");
                    row.Cells[a++].Text = item.DefensiveShipsLost.ToString("#,##0");

                    row.Cells[a++].Text = " ";

                    if (item.PlayerType == PlayerType.AI) {
                        row.Cells[a++].Text = Language.NA;
                    } else {
                        row.Cells[a++].Text = item.EconomicShipsBuilt.ToString("#,##0");
                    }
                    row.Cells[a++].Text = item.EconomicShipsKilled.ToString("#,##0");
                    row.Cells[a++].Text = item.EconomicShipsLost.ToString("#,##0");
                }
            }
        }

        if (CurrentTab == StatsWindowTab.StatsEconomy) {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || this.forceUpdateOfDataGrid) {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;

                // One economy line per player in the game, ordered by the economy sorter chain
                // below.
                statsEconomyData.Clear();

                for (int i = 0; i < Game.Instance.players.Length; i++) {
                    Player pl = Game.Instance.players[i];
                    if (!pl.GetIsHumanOrAIPlayerInTheGame()) continue;
                    statsEconomyData.Add(StatsEconomyLineItem.Create(pl));
                }

                statsEconomyData.Sort(delegate(StatsEconomyLineItem Left, StatsEconomyLineItem Right) {
                    if (statsEconomySorters == null) return 0;
                    int compared;
                    for (int i = 0; i < statsEconomySorters.Count; i++) {
                        if (statsEconomySorters[i] == null) continue;
                        compared = statsEconomySorters[i](Left, Right);
                        if (compared != 0) return compared;
                    }
                    return 0;
                });

                statsEconomyGrid.ClearRowCellContents(1);
                int newRowsNeeded = statsEconomyData.Count - (statsEconomyGrid.Rows.Count - 1);
                for (int i = 0; i < newRowsNeeded; i++) {
                    ZenmevelGridRow row = statsEconomyGrid.AddRow();
                    for( int j = 0; j < 17; j++) {
                        row.AddCell(string.Empty, false);
                    }
                }

                for (int i = 0; i < statsEconomyData.Count; i++) {
                    ZenmevelGridRow row = statsEconomyGrid.Rows[i + 1];
                    StatsEconomyLineItem item = statsEconomyData[i];
                    int a = 0;
                    // The columns are the name, five metal figures, a spacer, then four knowledge
                    // figures. AI rows write NA and the spacer in the same positions so they align
                    // with human rows.
                    row.Cells[a++].Text = item.PlayerName;
                
                    if (item.PlayerType == PlayerType.AI) {
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;

                        row.Cells[a++].Text = " ";
                
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                        row.Cells[a++].Text = Language.NA;
                    } else {
                        row.Cells[a++].Text = item.MetalGatheredTotal.ToString("#,##0");
                        row.Cells[a++].Text = item.MetalSpentTotal.ToString("#,##0");
                        row.Cells[a++].Text = item.MetalNet.ToString("#,##0");
                        row.Cells[a++].Text = item.BestMetalRate.ToString("#,##0");
                        row.Cells[a++].Text = item.LastMetalHarvesterCount.ToString("#,##0");

                        row.Cells[a++].Text = " ";
                
                        row.Cells[a++].Text = item.KnowledgeGathered.ToString("#,##0");
                        row.Cells[a++].Text = item.KnowledgeSpent.ToString("#,##0");
                        row.Cells[a++].Text = item.KnowledgeNet.ToString("#,##0");
                        row.Cells[a++].Text = item.BestKnowledgeRate.ToString("#,##0");
                    }
                }
            }
        }

        if (CurrentTab == StatsWindowTab.StatsTechnology) {

            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || this.forceUpdateOfDataGrid) {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;

                statsTechnologyData.Clear();

                //header
                Player pl;
                // In header row 0, cells from index 1 get the names of the first eight player
                // slots. Cell 0 is not touched, and slots not in the game are not written.
                ZenmevelGridRow row = statsTechnologyGrid.Rows[0];
                for (int i = 0; i < 8; i++) {
                    pl = Game.Instance.players[i];
                    if (!pl.GetIsHumanOrAIPlayerInTheGame())
                        continue;
                    row.Cells[1 + i].Text = pl.Name;
                }
                
                //content
                for (TechType t = TechType.None; t < TechType.Length; t++) {
                    // A tech is listed once when it has a prototype and at least one of the first
                    // eight players has an unlock time for it. The break stops at the first such
                    // player so the tech is not added twice.
                    if (DatabaseContent.TechPrototypes[(int)t] == null) continue;
                    for (int i = 0; i < 8; i++) {
                        if (Game.Instance.players[i].Stats.TechTimes.ContainsKey(t)) {
                            statsTechnologyData.Add(StatsTechnologyLineItem.Create(DatabaseContent.TechPrototypes[(int)t], Game.Instance.players));
                            break;
                        }
                    }
                }

                statsTechnologyData.Sort(delegate(StatsTechnologyLineItem Left, StatsTechnologyLineItem Right) {
                    if (statsTechnologySorters == null) return 0;
                    int compared;
                    for (int i = 0; i < statsTechnologySorters.Count; i++) {
                        if (statsTechnologySorters[i] == null) continue;
                        compared = statsTechnologySorters[i](Left, Right);
                        if (compared != 0) return compared;
                    }
                    return 0;
                });

                statsTechnologyGrid.ClearRowCellContents(1);
                int newRowsNeeded = statsTechnologyData.Count - (statsTechnologyGrid.Rows.Count - 1);
                for (int i = 0; i < newRowsNeeded; i++) {
                    ZenmevelGridRow row2 = statsTechnologyGrid.AddRow();
                    // Nine cells: the tech name and one unlock time per player column.
                    for (int j = 0; j < 9; j++) {
                        row2.AddCell(string.Empty, false);
                    }
                }

                for (int i = 0; i < statsTechnologyData.Count; i++) {
                    ZenmevelGridRow row2 = statsTechnologyGrid.Rows[i + 1];
                    StatsTechnologyLineItem item = statsTechnologyData[i];
                    int a = 0;
                    row2.Cells[a++].Text = item.TechName;
                    int techTime;
                    for (int j = 0; j < 8; j++) {
                        techTime = item.TechUnlockTimes[j];
                        // -1 marks a tech the player has not unlocked and shows as a blank. Other
                        // values are formatted as a timespan.
                        if (techTime == -1) {
                            row2.Cells[a++].Text = " ";
                        } else {
                            row2.Cells[a++].Text = Configuration.ToTimespanString(techTime).ToString();
                        }
                    }
                }
            }
        }

        if (CurrentTab == StatsWindowTab.StatsShipsByPlayer) {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || this.forceUpdateOfDataGrid) {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                // The selected player is read once and used both to gather lines and to decide
                // whether the built column shows NA.
                Player pl = liveDataGridPlayerSelect.GetSelectedItem();

                statsShipsByPlayerData.Clear();
                {
                    ForegroundUnitType type;
                    StatsShipsByPlayerLineItem item;

                    for (ForegroundObjectType t = ForegroundObjectType.None; t < ForegroundObjectType.Length; t++) {
                        // Every unit type the player holds becomes a line unless built, killed,
                        // killed-by and lost are all zero.
                        if (pl.UnitTypes[(int)t] == null) continue;
                        type = pl.UnitTypes[(int)t];
                        item = StatsShipsByPlayerLineItem.Create(type, pl);
                        if (item.Built == 0 && item.Killed == 0 && item.KilledBy == 0 && item.Lost == 0)
                            continue;
                        statsShipsByPlayerData.Add(item);
                    }
                }

                statsShipsByPlayerData.Sort(delegate(StatsShipsByPlayerLineItem Left, StatsShipsByPlayerLineItem Right) {
                    if (statsShipsByPlayerSorters == null) return 0;
                    int compared;
                    for (int i = 0; i < statsShipsByPlayerSorters.Count; i++) {
                        if (statsShipsByPlayerSorters[i] == null) continue;
                        compared = statsShipsByPlayerSorters[i](Left, Right);
                        if (compared != 0) return compared;
                    }
                    // When all sorters tie, lines fall back to ordering by type name, which fixes
                    // their order between rebuilds.
                    return Left.ObjectTypeName.CompareTo(Right.ObjectTypeName);
                });

                statsShipsByPlayerGrid.ClearRowCellContents(1);
                // As in the other grids, the header row is excluded, and surplus rows are never
                // removed.
                int newRowsNeeded = statsShipsByPlayerData.Count - (statsShipsByPlayerGrid.Rows.Count - 1);
                for (int i = 0; i < newRowsNeeded; i++) {
                    ZenmevelGridRow row = statsShipsByPlayerGrid.AddRow();
                    for (int j = 0; j < 5; j++) {
                        row.AddCell(string.Empty, false);
                    }
                }

                for (int i = 0; i < statsShipsByPlayerData.Count; i++) {
                    ZenmevelGridRow row = statsShipsByPlayerGrid.Rows[i + 1];
                    StatsShipsByPlayerLineItem item = statsShipsByPlayerData[i];
                    int a = 0;
                    row.Cells[a++].Text = item.ObjectTypeName;
                    // Built shows NA for AI players; the other three counts are shown for
                    // everyone.
                    if (pl.Type == PlayerType.AI) {
                        row.Cells[a++].Text = Language.NA;
                    } else {
                        row.Cells[a++].Text = item.Built.ToString("#,##0");
                    }
                    row.Cells[a++].Text = item.Killed.ToString("#,##0");
                    row.Cells[a++].Text = item.Lost.ToString("#,##0");
                    row.Cells[a++].Text = item.KilledBy.ToString("#,##0");
                }
            }
        }

        if (CurrentTab == StatsWindowTab.StatsTypesByPlayer) {
            if (this.gameSecondOfLastLiveDataGridUpdate < Game.Instance.GameSecond || this.forceUpdateOfDataGrid) {
                this.gameSecondOfLastLiveDataGridUpdate = Game.Instance.GameSecond;
                this.forceUpdateOfDataGrid = false;
                Player pl = liveDataGridPlayerSelect.GetSelectedItem();

                statsTypesByPlayerData.Clear();
                {
                    ForegroundUnitType type;
                    StatsTypesByPlayerLineItem item;
                    bool found;

                    // Unit types are merged by their ShipType category. The first type of a
                    // category creates the line, and later ones are combined into it through
                    // AddDataFrom.
                    for (ForegroundObjectType t = ForegroundObjectType.None; t < ForegroundObjectType.Length; t++) {
                        if (pl.UnitTypes[(int)t] == null) continue;
                        type = pl.UnitTypes[(int)t];
                        found = false;
                        for (int i = 0; i < statsTypesByPlayerData.Count; i++) {
                            if (statsTypesByPlayerData[i].ShipType == type.Immutable.ShipType) {
                                found = true;
                                statsTypesByPlayerData[i].AddDataFrom(type, pl);
                                break;
                            }
                        }
                        if (!found) {
                            item = StatsTypesByPlayerLineItem.Create(type);
                            item.AddDataFrom(type, pl);
                            statsTypesByPlayerData.Add(item);
                        }
                    }
                }
                // Empty lines are removed only after merging, because a category's totals are
                // complete only once all its types are added. The loop runs backward so RemoveAt
                // does not shift items not yet visited.
                for (int i = statsTypesByPlayerData.Count - 1; i >= 0; i--) {
                    StatsTypesByPlayerLineItem item = statsTypesByPlayerData[i];
                    if (item.Built == 0 && item.Killed == 0 && item.KilledBy == 0 && item.Lost == 0)
                        statsTypesByPlayerData.RemoveAt(i);
                }

                statsTypesByPlayerData.Sort(delegate(StatsTypesByPlayerLineItem Left, StatsTypesByPlayerLineItem Right) {
                    // Null items compare as equal. Otherwise the usual sorter chain applies, with
                    // no name fallback.
                    if (Left == null || Right == null) return 0;
                    if (statsTypesByPlayerSorters == null) return 0;
                    int compared;
                    for (int i = 0; i < statsTypesByPlayerSorters.Count; i++) {
                        if (statsTypesByPlayerSorters[i] == null) continue;
                        compared = statsTypesByPlayerSorters[i](Left, Right);
                        if (compared != 0) return compared;
                    }
                    return 0;
                });

                statsTypesByPlayerGrid.ClearRowCellContents(1);
                int newRowsNeeded = statsTypesByPlayerData.Count - (statsTypesByPlayerGrid.Rows.Count - 1);
                for (int i = 0; i < newRowsNeeded; i++) {
                    ZenmevelGridRow row = statsTypesByPlayerGrid.AddRow();
                    for (int j = 0; j < 5; j++) {
                        row.AddCell(string.Empty, false);
                    }
                }

                for (int i = 0; i < statsTypesByPlayerData.Count; i++) {
                    ZenmevelGridRow row = statsTypesByPlayerGrid.Rows[i + 1];
                    StatsTypesByPlayerLineItem item = statsTypesByPlayerData[i];
                    int a = 0;
                    row.Cells[a++].Text = item.ShipTypeName;
                    if (pl.Type == PlayerType.AI) {
                        row.Cells[a++].Text = Language.NA;
                    } else {
                        row.Cells[a++].Text = item.Built.ToString("#,##0");
                    }
                    row.Cells[a++].Text = item.Killed.ToString("#,##0");
                    row.Cells[a++].Text = item.Lost.ToString("#,##0");
                    row.Cells[a++].Text = item.KilledBy.ToString("#,##0");
                }
            }
        }
        return true;
    }
}

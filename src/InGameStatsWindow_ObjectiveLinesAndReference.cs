/*
 * Builds the objectives list of the in-game stats window from localized lines that carry hover
 * tooltips and go-to-planet click actions, keeps the in-game chat list in sync, and drives a
 * reference grid that compares a selected unit type against filtered opponents. The objective
 * helpers share three pieces of state: a nesting level that sets indentation, a deferred-header
 * flag, and the last added text line. The Set* methods attach their delegates to that last line,
 * so they must run right after the Add call they belong to. On the reference side, sort changes
 * and grid clicks only raise refresh flags. RefreshPossibleOpponentsData rebuilds the list and the
 * paging. RefreshPossibleOpponentsDisplay then sorts the list and writes the current page into the
 * grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    #region objectives helpers
    /// <summary>
    /// Adds one line per unit, with the planet name appended. The planet is the unit's current
    /// planet, or its cold-storage planet if it has none. A unit with neither planet gets no line
    /// and no notice.
    /// </summary>
    private void Helper_DoStandardSingleObjectiveForEachFromUnitList(List<ForegroundObject> unitList, string objectiveKey)
    {
        foreach (ForegroundObject fg in unitList)
        {
            Planet planet = fg.CurrentPlanet != null ? fg.CurrentPlanet : fg.ColdStoragePlanet;
            if (planet != null)
                AddObjectiveLineWithStandardTooltipAndClickDelegate(objectiveKey, " " + planet.Name, fg);
        }
    }
    /// <summary>
    /// If no object is known but some are unknown, writes a single unknown-objective line.
    /// Otherwise it lists each known object. For example, known empty and unknown holding 3 gives
    /// one line, while both empty gives no lines at all.
    /// </summary>
    private void Helper_StandardUnknownAndKnownObjectivePair(List<ForegroundObject> knownList, List<ForegroundObject> unknownList, string unknownObjectiveKey, string knownObjectiveKey)
    {
        if (knownList.Count <= 0 && unknownList.Count > 0)
            AddObjectiveLineWithStandardTooltip(unknownObjectiveKey);
        else foreach (ForegroundObject fg in knownList)
            {
                Planet planet = fg.CurrentPlanet != null ? fg.CurrentPlanet : fg.ColdStoragePlanet;
                if (planet != null)
                    AddObjectiveLineWithStandardTooltipAndClickDelegate(knownObjectiveKey, " " + planet.Name, fg);
            }
    }
    /// <summary>
    /// Writes nothing when AllObjectList is empty. Unlike the helpers above, this reads only
    /// CurrentPlanet, so a known object held in cold storage gets no destroy line. If every known
    /// object lacks a planet, neither a destroy line nor the find line appears.
    /// </summary>
    private void AddDestroyOrFindObjectivesIfApplicable(List<ForegroundObject> AllObjectList, List<ForegroundObject> KnownObjectList, string DestroyObjectiveTooltip, string FindObjectiveTooltip)
    {
        if (AllObjectList.Count > 0)
        {
            if (KnownObjectList.Count > 0)
            {
                for (int i = 0; i < KnownObjectList.Count; i++)
                {
                    ForegroundObject fg = KnownObjectList[i];
                    Planet planet = fg.CurrentPlanet;
                    if (planet != null)
                    {
                        AddObjectiveLineWithStandardTooltipAndClickDelegate(DestroyObjectiveTooltip, " " + planet.Name, fg);
                    }
                }
            }
            else
            {
                AddObjectiveLineWithStandardTooltip(FindObjectiveTooltip);
            }
        }
    }
    /// <summary>
    /// Same as the two-argument overload with the header shown at once.
    /// </summary>
    private void BeginNewObjectivesSection(string ObjectiveTextLocaKey)
    {
        BeginNewObjectivesSection(ObjectiveTextLocaKey, false);
    }
    /// <summary>
    /// Headers indent 4 spaces per nesting level, while item lines indent 7, so items sit deeper
    /// than their header. With deferral on, the header is only stored in lastAddedObjectiveTextLine
    /// and is added by CheckForPendingHeader when the first item arrives, so an empty section never
    /// shows. The level is raised at the end, so every call needs a matching
    /// EndCurrentObjectivesSection.
    /// </summary>
    private void BeginNewObjectivesSection(string ObjectiveTextLocaKey, bool OnlyShowHeaderIfAnySubItemsAdded)
    {

        string nestingPrefix = string.Empty;
        for (int i = 0; i < this.objectiveNestingLevel; i++)
            nestingPrefix += "    ";

        string header = nestingPrefix + Language.Current.GetValue(ObjectiveTextLocaKey);

        this.lastAddedObjectiveTextLine = new TextLine("ObjectiveHeader", header, FontType.BlackSmall, ColorMath.YouBlue);
        // The tooltip follows the same key + "_Tooltip" convention as the objective lines, and it
        // is looked up at hover time.
        this.lastAddedObjectiveTextLine.MouseoverDelegate = delegate
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue(ObjectiveTextLocaKey + "_Tooltip"), TooltipLinePriorityType.Normal);
        };

        // This overwrites any earlier pending header. If that earlier section got no items, its
        // header is dropped for good.
        this.havePendingHeader = OnlyShowHeaderIfAnySubItemsAdded;
        if (!this.havePendingHeader)
            this.objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);

        this.haveAddedObjective = false;
        this.objectiveNestingLevel++;
    }
    /// <summary>
    /// Undoes the level raised by BeginNewObjectivesSection. If the level goes to zero or below,
    /// the indent loops run zero times and lines have no indent.
    /// </summary>
    private void EndCurrentObjectivesSection()
    {
        this.objectiveNestingLevel--;
    }
    private void AddObjectiveSpacer()
    {
        // A spacer counts as section content, so it releases a deferred header before being added.
        this.CheckForPendingHeader();
        this.objectivesTextlineSet.AddItem(new TextLine("ObjectiveSpacer", string.Empty, FontType.Normal, ColorMath.Transparent));
    }
    private void CheckForPendingHeader()
    {
        if (this.havePendingHeader)
        {
            this.objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);
            this.havePendingHeader = false;
        }
    }
    /// <summary>
    /// Every Add* overload ends here. Releasing a pending header first keeps it directly above its
    /// first item. Each level adds 7 spaces, so level 2 gives a 14-space prefix. The new line
    /// becomes lastAddedObjectiveTextLine, which the Set* methods then act on.
    /// </summary>
    private void AddRawStringObjectiveLine(string RawString, FontType FontType, Color Color)
    {
        this.CheckForPendingHeader();

        string nestingPrefix = string.Empty;
        for (int i = 0; i < this.objectiveNestingLevel; i++)
            nestingPrefix += "       ";

        string fullLine = nestingPrefix + RawString;

        this.lastAddedObjectiveTextLine = new TextLine("Objective", fullLine, FontType, Color);

        this.objectivesTextlineSet.AddItem(this.lastAddedObjectiveTextLine);

        this.haveAddedObjective = true;
    }
    private void AddObjectiveLine(string ObjectiveTextLocaKey, FontType FontType, Color Color)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey), FontType, Color);
    }
    private void AddObjectiveLine(string ObjectiveTextLocaKey)
    {
        AddObjectiveLine(ObjectiveTextLocaKey, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
    }
    private void AddObjectiveLineWithStandardTooltip(string ObjectiveTextLocaKey)
    {
        AddObjectiveLine(ObjectiveTextLocaKey, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
        // Passing an empty format parameter means any {0} placeholder in the tooltip text is
        // filled with nothing.
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", string.Empty);
    }
    private void AddObjectiveLineWithStandardTooltip(string ObjectiveTextLocaKey, string TitleSuffix)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey) + TitleSuffix, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", string.Empty);
    }
    /// <summary>
    /// The localized text is used as a format string: {0} gets the object's type name, and {1} gets
    /// the bonus ship designs tied to the planet, in parentheses. That design list is filled only
    /// for an AI design backup server that is on a planet; otherwise it is empty. TitleSuffix is
    /// appended after formatting, and the same design list fills {0} of the tooltip.
    /// </summary>
    private void AddObjectiveLineWithStandardTooltipAndClickDelegate(string ObjectiveTextLocaKey, string TitleSuffix, ForegroundObject ObjectToGoToWhenClicked)
    {
        string shipsAtest = string.Empty;
        if (ObjectToGoToWhenClicked != null && ObjectToGoToWhenClicked.UnitData.Immutable.Type == ForegroundObjectType.AIDesignBackupServer
            && ObjectToGoToWhenClicked.CurrentPlanet != null)
        {
            shipsAtest = ObjectToGoToWhenClicked.CurrentPlanet.GetStringOfAllAIBonusShipDesignsTiedToHere();
        }

        AddRawStringObjectiveLine(string.Format(Language.Current.GetValue(ObjectiveTextLocaKey), (ObjectToGoToWhenClicked == null ? string.Empty : ObjectToGoToWhenClicked.UnitData.Immutable.TypeName), shipsAtest.Length <= 0 ? string.Empty : "(" + shipsAtest + ")") + TitleSuffix, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", shipsAtest);
        SetClickPlanetOfLastAddedObjectiveTextLine(ObjectToGoToWhenClicked);
    }
    /// <summary>
    /// Has no format step, unlike the object overload. Clicking jumps to coordinates 0,0 on the
    /// given planet.
    /// </summary>
    private void AddObjectiveLineWithStandardTooltipAndClickDelegate(string ObjectiveTextLocaKey, string TitleSuffix, Planet PlanetToGoToWhenClicked)
    {
        AddRawStringObjectiveLine(Language.Current.GetValue(ObjectiveTextLocaKey) + TitleSuffix, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
        SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(ObjectiveTextLocaKey + "_Tooltip", string.Empty);
        SetClickPlanetOfLastAddedObjectiveTextLine(PlanetToGoToWhenClicked.PlanetNumber, 0, 0);
    }
    private void AddRawStringObjectiveLine(string RawString)
    {
        AddRawStringObjectiveLine(RawString, this.WorkingObjectiveFontType, this.WorkingObjectiveColor);
    }
    /// <summary>
    /// Language.Current.GetValue runs inside the delegate, so the tooltip text is read on each
    /// hover. FormatParam is fixed when the line is built.
    /// </summary>
    private void SetMouseoverLocaKeyOfLastAddedObjectiveTextLine(string LocaKey, string FormatParam)
    {
        this.lastAddedObjectiveTextLine.MouseoverDelegate = delegate
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(string.Format(Language.Current.GetValue(LocaKey), FormatParam), TooltipLinePriorityType.Normal);
        };
    }
    /// <summary>
    /// Captures the planet number and coordinates given now, so a later click goes to this fixed
    /// spot.
    /// </summary>
    private void SetClickPlanetOfLastAddedObjectiveTextLine(int PlanetNumber, int X, int Y)
    {
        this.lastAddedObjectiveTextLine.ClickDelegate = delegate
        {
            Game.Instance.GoToPlanet(PlanetNumber, X, Y);
        };
    }
    /// <summary>
    /// Uses the current planet first, then the cold-storage planet. With neither, it returns
    /// without setting a click action. The planet number is fixed at build time, but Obj is
    /// captured, so LocationCenter is read when the click happens and follows the object within
    /// that planet.
    /// </summary>
    private void SetClickPlanetOfLastAddedObjectiveTextLine(ForegroundObject Obj)
    {
        int planetNumber;
        if (Obj.CurrentPlanet != null)
            planetNumber = Obj.CurrentPlanet.PlanetNumber;
        else if (Obj.ColdStoragePlanet != null)
            planetNumber = Obj.ColdStoragePlanet.PlanetNumber;
        else
            return;
        this.lastAddedObjectiveTextLine.ClickDelegate = delegate
        {
            Game.Instance.GoToPlanet(planetNumber, Obj.LocationCenter.X, Obj.LocationCenter.Y);
        };
    }
    #endregion

    /// <summary>
    /// Rebuilds the chat list from scratch out of the manager's local messages on each call, then
    /// asks the next draw to scroll to the newest line.
    /// </summary>
    private void RefreshChatContent()
    {
        this.chatTextlineSet.ClearItems();
        foreach (TextLine item in ZenmevelGUIManager.Instance.LocalMessages)
        {
            this.chatTextlineSet.AddItem(item);
        }

        this.chatTextlineSet.ScrollToBottomOnNextDraw = true;
    }

    /// <summary>
    /// Sends the current textbox text, then clears the box for the next message.
    /// </summary>
    public void SendChat()
    {
        Game.Instance.ComposeAndSendIngameChat(this.chatTextbox.GetText());
        this.chatTextbox.SetText(string.Empty);
    }

    #region Reference screen
    /// <summary>
    /// The sorter list is in priority order: index 0 is the primary key and later entries break
    /// ties. Picking the column whose ascending comparer is already primary switches it to
    /// descending; any other case sorts ascending. The column's old entry is removed and the new
    /// one put in front. Example: [A_asc, B_desc] picking A gives [A_desc, B_desc], and then
    /// picking B gives [B_asc, A_desc].
    /// </summary>
    private void UpdateComparerList(ReferenceCombatMatchupLineItemComparer matchingAscendingComparer, ReferenceCombatMatchupLineItemComparer matchingDescendingComparer)
    {
        bool ascending = true;

        if (referencePossibleOpponentsSorters.Count > 0)
        {
            // Only the primary slot is checked, so a column that sits lower in the list always
            // comes back ascending.
            ascending = referencePossibleOpponentsSorters[0] != matchingAscendingComparer;

            for (int i = 0; i < referencePossibleOpponentsSorters.Count; i++)
            {
                ReferenceCombatMatchupLineItemComparer item = referencePossibleOpponentsSorters[i];

                if (item == matchingAscendingComparer || item == matchingDescendingComparer)
                {
                    referencePossibleOpponentsSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (ascending)
        {
            referencePossibleOpponentsSorters.Insert(0, matchingAscendingComparer);
        }
        else
        {
            referencePossibleOpponentsSorters.Insert(0, matchingDescendingComparer);
        }

        referencePossibleOpponentsDisplayNeedsRefresh = true;
    }

    /// <summary>
    /// Rebuilds the opponent rows from every database prototype, each row measured against the unit
    /// type selected in referenceUnitTypeSelect. A prototype must pass all filters in turn: not
    /// null, not omitted, non-empty type name, mark level, scope, then category. The grid itself is
    /// left unchanged here.
    /// </summary>
    private void RefreshPossibleOpponentsData()
    {
        referencePossibleOpponentsData.Clear();

        ForegroundUnitType baseType = referenceUnitTypeSelect.GetSelectedItem();
        ReferenceMarkFilter markFilter = referenceMarkFilterSelect.GetSelectedItem();
        ReferenceScopeFilter scope = referenceScopeFilterSelect.GetSelectedItem();
        // This scratch list is a reused field, so it is cleared before
        // FillEligibleForegroundObjectTypes adds to it.
        RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Clear();
        FillEligibleForegroundObjectTypes(RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes, scope);
        ReferenceCategoryFilter categoryFilter = referenceCategoryFilterSelect.GetSelectedItem();
        ReferenceComparisonType comparisonType = referenceComparisonTypeSelect.GetSelectedItem();

        bool hasFoundMatch;
        foreach (ForegroundObject proto in DatabaseContent.FgPrototypes)
        {
            if (proto == null)
                continue;

            ForegroundUnitType type = proto.UnitData;

            if (type.Immutable.IsOmittedFromReferenceComparison
                || type.Immutable.TypeName == string.Empty)
                continue;

            hasFoundMatch = false;
            switch (markFilter)
            {
                case ReferenceMarkFilter.MarkIShips: hasFoundMatch = type.Immutable.ShipLevel == 1; break;
                case ReferenceMarkFilter.MarkIIShips: hasFoundMatch = type.Immutable.ShipLevel == 2; break;
                case ReferenceMarkFilter.MarkIIIShips: hasFoundMatch = type.Immutable.ShipLevel == 3; break;
                case ReferenceMarkFilter.MarkIVShips: hasFoundMatch = type.Immutable.ShipLevel == 4; break;
                case ReferenceMarkFilter.MarkVShips: hasFoundMatch = type.Immutable.ShipLevel == 5; break;
                case ReferenceMarkFilter.NoMarkShips: hasFoundMatch = type.Immutable.ShipLevel == 0; break;
                case ReferenceMarkFilter.NoFilter: hasFoundMatch = true; break;
            }
            if (!hasFoundMatch)
                continue;

            // With any scope other than NoFilter, a scope that yields no types, such as an empty
            // selection, filters out every prototype.
            if (scope != ReferenceScopeFilter.NoFilter)
            {
                //trying to use object types instead here, to make it much simpler to use
                if (!RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Contains(type.Immutable.Type))
                    continue;
            }

            hasFoundMatch = false;
            switch (categoryFilter)
            {
                case ReferenceCategoryFilter.NoFilter: hasFoundMatch = true; break;
                case ReferenceCategoryFilter.NonCombatants: hasFoundMatch = type.AttackPower <= 0; break;
                case ReferenceCategoryFilter.NonWarheadCombatants: hasFoundMatch = type.AttackPower > 0 && !(type.Immutable.ShipType == ShipType.Launched_Missile); break;
                // Besides fighters, bombers and cruisers, any ship type flagged in
                // BonusShipTypeDictionary, indexed by its ShipType number, counts as a fleet ship.
                case ReferenceCategoryFilter.FleetShips: hasFoundMatch = type.Immutable.ShipType == ShipType.Fighter || type.Immutable.ShipType == ShipType.Bomber || type.Immutable.ShipType == ShipType.Cruiser || DatabaseContent.BonusShipTypeDictionary[(int)type.Immutable.ShipType]; break;
                case ReferenceCategoryFilter.Starships: hasFoundMatch = type.Immutable.IsStarship; break;
                case ReferenceCategoryFilter.Turrets: hasFoundMatch = type.Immutable.IsTurret; break;
                case ReferenceCategoryFilter.Warheads: hasFoundMatch = type.Immutable.ShipType == ShipType.Launched_Missile; break;
            }
            if (!hasFoundMatch)
                continue;

            referencePossibleOpponentsData.Add(ReferenceCombatMatchupLineItem.Create(baseType, type, comparisonType));
        }

        UpdateReferencePagingInfo();

        //we don't refresh the display, because we need to update the grid sizing before we do that - so, we call that manually
    }
    /// <summary>
    /// Adds each matching object type to List at most once. NoFilter adds nothing, and callers skip
    /// the type check in that case. Each scope group below is tested separately, and a scope
    /// outside every group leaves List unchanged.
    /// </summary>
    private static void FillEligibleForegroundObjectTypes(List<ForegroundObjectType> List, ReferenceScopeFilter Scope)
    {
        if (Scope == ReferenceScopeFilter.NoFilter)
            return;

        if (Scope == ReferenceScopeFilter.ShipsInMySelection)
        {
            List<ForegroundObject> selectedUnits = Game.Instance.selectedObjs;
            if (selectedUnits != null && selectedUnits.Count > 0)
            {
                for (int i = 0; i < selectedUnits.Count; i++)
                {
                    ForegroundObject fg = selectedUnits[i];
                    if (!List.Contains(fg.UnitData.Immutable.Type))
                        List.Add(fg.UnitData.Immutable.Type);
                }
            }
        }

        if (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy
            || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy
            || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet || Scope == ReferenceScopeFilter.HostileShipsInTheGalaxy)
        {
            // With no current planet, the "on this planet" scopes fall back to searching the whole
            // galaxy.
            bool thisPlanetOnly = Game.Instance.LocalCurrentPlanetNonSim != null && (Scope == ReferenceScopeFilter.MyShipsOnThisPlanet
                        || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet);

            bool myShipsOnly = Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy;

            bool friendlyShipsOnly = Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy;

            Planet planet;

            int localPlayer = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

            for (int i = 0; i < Game.Instance.planets.Count; i++)
            {
                planet = Game.Instance.planets[i];
                if (thisPlanetOnly && planet != Game.Instance.LocalCurrentPlanetNonSim)
                    continue;

                if (planet.IsObstacle)
                    continue;

                if (!planet.KnownToHumans())
                    continue;

                // Skips planets not scouted in the last 10 game seconds. Scouted at 100, a planet
                // is still used at second 110, since 110 < 110 is false, but is skipped at 111.
                if (planet.LastScoutedGameSecond + 10 < Game.Instance.GameSecond)
                    continue;

                // Units are grouped by the local player's team. "My" and "friendly" scopes both
                // read AlliedUnits, and "my" then also requires the local player as owner and
                // excludes units whose status is MinorFaction. Hostile scopes read EnemyUnits.
                PlanetUnitRollup planetRollup = planet.TeamUnits[Player.PlayerToTeam(localPlayer, false)];
                List<ForegroundObject> units;
                if (myShipsOnly || friendlyShipsOnly)
                    units = planetRollup.AlliedUnits;
                else
                    units = planetRollup.EnemyUnits;

                for (int j = 0; j < units.Count; j++)
                {
                    ForegroundObject fg = units[j];
                    if (myShipsOnly && (fg.UnitData.PlayerNumber != localPlayer ||
                                        fg.ActionStatus == ActionStatus.MinorFaction))
                        continue;

                    if (!List.Contains(fg.UnitData.Immutable.Type))
                        List.Add(fg.UnitData.Immutable.Type);
                }
            }
        }

        // The buildable list comes from the local player. The true flag for ShipsICanBuildOrUnlock
        // also takes in types the player could unlock.
        if (Scope == ReferenceScopeFilter.ShipsICanBuild || Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock)
        {
            bool forSimProgressionEnabledToo = Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock;
            Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).FillListWithTypesBuildableByThisPlayer(List, forSimProgressionEnabledToo, false);
        }
    }
    /// <summary>
    /// Clears the flag first, then sorts by the comparers in priority order. The first non-zero
    /// result decides, null entries are skipped, and a null sorter list makes all rows compare
    /// equal.
    /// </summary>
    private void RefreshPossibleOpponentsDisplay()
    {
        referencePossibleOpponentsDisplayNeedsRefresh = false;

        referencePossibleOpponentsData.Sort(delegate (ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right) {
            if (referencePossibleOpponentsSorters == null) return 0;

            for (int i = 0; i < referencePossibleOpponentsSorters.Count; i++)
            {
                if (referencePossibleOpponentsSorters[i] == null)
                    continue;

                int result = referencePossibleOpponentsSorters[i](Left, Right);
                if (result != 0)
                    return result;
            }

            return 0;
        });

        // Row 0 is the header, so data rows occupy indices 1 and up here and in the loops below.
        referencePossibleOpponentsGrid.ClearRowCellContents(1, false);

        // Pads the grid until it has MAX_ROWS_PER_PAGE data rows, each with ten empty cells to
        // match columns 0 to 9. If the grid already has that many, the count is zero or less and
        // no rows are added. Rows are never removed here.
        int blanksNeeded = MAX_ROWS_PER_PAGE - (referencePossibleOpponentsGrid.Rows.Count - 1);
        for (int i = 0; i < blanksNeeded; i++)
        {
            ZenmevelGridRow row = referencePossibleOpponentsGrid.AddRow();
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
            row.AddCell(string.Empty, false);
        }

        {
            // Page p shows items from p * MAX_ROWS_PER_PAGE onward. On a short last page, the
            // leftover rows keep the empty contents from the clear above.
            int startingIndex = currentPageOfReferenceResults * MAX_ROWS_PER_PAGE;
            for (int i = 0; i < MAX_ROWS_PER_PAGE && (i + startingIndex) < referencePossibleOpponentsData.Count; i++)
            {
                ZenmevelGridRow row = referencePossibleOpponentsGrid.Rows[i + 1];

                ReferenceCombatMatchupLineItem item = referencePossibleOpponentsData[i + startingIndex];

                row.Cells[0].Text = item.OpponentTypeShortName;
                row.Cells[0].ShouldDrawAsButton = true;

                row.Cells[1].Text = item.OpponentToMy_Multiplier.ReadableString;
                row.Cells[2].Text = item.OpponentToMy_ActualDamage.ToString();

                // A value of -1 means no shot count applies, so the cell is left blank instead of
                // showing -1.
                if (item.OpponentToMy_ShotsToKill != -1)
                    row.Cells[3].Text = item.OpponentToMy_ShotsToKill.ToString();
                else
                    row.Cells[3].Text = string.Empty;

                // Mat.NegativeOne plays the same role for times, leaving the cell blank.
                if (item.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                    row.Cells[4].Text = item.OpponentToMy_SecondsToKill.ReadableString;
                else
                    row.Cells[4].Text = string.Empty;

                // The result type's enum name picks its localized label. A known magnitude is
                // appended as a whole-number percent, so 37.6 shows as "(38%)".
                row.Cells[5].Text = Language.Current.GetValue("ReferenceComparisonResultType_" + item.ResultType);
                if (item.ResultMagnitude != Mat.NegativeOne)
                    row.Cells[5].Text += "(" + item.ResultMagnitude.ToDoubleNonSim().ToString("0") + "%)";

                row.Cells[6].Text = item.MyToOpponent_Multiplier.ReadableString;
                row.Cells[7].Text = item.MyToOpponent_ActualDamage.ToString();

                if (item.MyToOpponent_ShotsToKill != -1)
                    row.Cells[8].Text = item.MyToOpponent_ShotsToKill.ToString();
                else
                    row.Cells[8].Text = string.Empty;

                if (item.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                    row.Cells[9].Text = item.MyToOpponent_SecondsToKill.ReadableString;
                else
                    row.Cells[9].Text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Only name cells in data rows react. The visible row maps back to the sorted list as page *
    /// MAX_ROWS_PER_PAGE + row - 1. Clicking an opponent makes it the new base type and flags the
    /// data for a rebuild, since every row depends on the base type.
    /// </summary>
    private void ReferenceGridOverallClickHandler(int RowIndex, int ColumnIndex)
    {
        if (ColumnIndex != 0 || RowIndex == 0)//row != 0 as that's the header
            return;

        int index = MAX_ROWS_PER_PAGE * currentPageOfReferenceResults + RowIndex - 1;
        if (index < 0 || index >= referencePossibleOpponentsData.Count)
            return;

        ReferenceCombatMatchupLineItem item = referencePossibleOpponentsData[index];

        if (ColumnIndex == 0)
        {
            // Prototype slots can be null, so the selection changes only when a prototype exists
            // for that type.
            if (DatabaseContent.FgPrototypes[(int)item.OpponentType] != null)
            {
                referenceUnitTypeSelect.SetSelectedItem(DatabaseContent.FgPrototypes[(int)item.OpponentType].UnitData);
                referencePossibleOpponentsDataNeedsRefresh = true;
            }
        }
    }

    /// <summary>
    /// Uses the same row-to-index mapping as the click handler. Hovering a name opens the detail
    /// window, preferring the local player's own unit type entry and falling back to the database
    /// prototype when that slot is null.
    /// </summary>
    private void ReferenceGridOverallMouseoverHandler(int RowIndex, int ColumnIndex)
    {
        if (ColumnIndex != 0 || RowIndex == 0)//row != 0 as that's the header
            return;

        int index = MAX_ROWS_PER_PAGE * currentPageOfReferenceResults + RowIndex - 1;
        if (index < 0 || index >= referencePossibleOpponentsData.Count)
            return;

        ReferenceCombatMatchupLineItem item = referencePossibleOpponentsData[index];

        if (ColumnIndex == 0)
        {
            Player playerObj = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            if (playerObj.UnitTypes[(int)item.OpponentType] != null)
                BuyTypeDetailWindow.Instance.Show(playerObj.UnitTypes[(int)item.OpponentType], true);
            else if (DatabaseContent.FgPrototypes[(int)item.OpponentType] != null)
                BuyTypeDetailWindow.Instance.Show(DatabaseContent.FgPrototypes[(int)item.OpponentType].UnitData, true);
        }
    }
    #endregion
}

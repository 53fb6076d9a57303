public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Fills the ten rows of the scores tab, one per player slot, so `Game.Instance.players` and
    /// every label and button array must hold at least ten entries.
    /// </summary>
    private void PrepareForShowingScoresTab()
    {
        {
            for (int i = 0; i < 10; i++)
            {
                Player player = Game.Instance.players[i];
                // Slots with no human or AI player in the game show the disabled text and hide
                // every other widget in their row.
                if (!player.GetIsHumanOrAIPlayerInTheGame())
                {
                    scoresPlayerNameLabels[i].SetText(Language.Score_Disabled);
                    scoresPlayerScoreLabels[i].IsVisible = false;
                    scoresPlayerScoreRawLabels[i].IsVisible = false;
                    scoresPlayerColorLabels[i].IsVisible = false;
                    scoresPlayerStatusLabels[i].IsVisible = false;
                    scoresPlayerFPSLabels[i].IsVisible = false;
                    scoresPlayerCurrentlyViewingButtons[i].IsVisible = false;
                    scoresPlayerSwitchUIToButtons[i].IsVisible = false;
                }
                else
                {
                    // If either hide flag is set, the name is built with both flags; the plain
                    // name is used only when neither is set.
                    if (player.HideAITypeOnGalaxyStats || player.HideAIDifficultyOnGalaxyStats)
                    {
                        scoresPlayerNameLabels[i].SetText(player.ComputeAIPlayerName(player.HideAITypeOnGalaxyStats, player.HideAIDifficultyOnGalaxyStats));
                    }
                    else
                    {
                        scoresPlayerNameLabels[i].SetText(player.Name);
                    }
                    scoresPlayerScoreLabels[i].IsVisible = true;
                    scoresPlayerScoreRawLabels[i].IsVisible = true;
                    scoresPlayerColorLabels[i].IsVisible = true;
                    scoresPlayerColorLabels[i].SetTexture(ColorMath.GetSolidColorTexture_SideLength16_Alpha1(player.Color));
                    scoresPlayerStatusLabels[i].IsVisible = true;

                    // The FPS label and the currently-viewing button appear only for
                    // `PlayerType.Player`, while the switch-UI button also appears for
                    // `PlayerType.Closed`.
                    scoresPlayerFPSLabels[i].IsVisible = player.Type == PlayerType.Player;
                    scoresPlayerCurrentlyViewingButtons[i].IsVisible = player.Type == PlayerType.Player;
                    scoresPlayerSwitchUIToButtons[i].IsVisible = player.Type == PlayerType.Player || player.Type == PlayerType.Closed;
                }
            }
        }
        // Shows the current performance option, falling back to the first entry when nothing ends
        // up selected.
        performanceModeSelect.SetSelectedItem(Game.Instance.Options.Performance);
        performanceModeSelect.SetSelectionToFirstItemIfCurrentlyNull();
    }

    /// <summary>
    /// Makes the given column the primary sort key and flips its direction when it is already
    /// primary ascending. With `[A_asc, B_desc]`, clicking A gives `[A_desc, B_desc]` and clicking
    /// A again gives `[A_asc, B_desc]`, while clicking B gives `[B_asc, A_asc]`.
    /// </summary>
    private void UpdateComparerList(ResourceFlowBreakoutLineItemComparer matchingAscendingComparer, ResourceFlowBreakoutLineItemComparer matchingDescendingComparer)
    {
        bool addedAscending = true;
        if (resourceFlowDataSorters.Count > 0)
        {
            // An empty list keeps the default, so the first click on any column always sorts
            // ascending.
            addedAscending = resourceFlowDataSorters[0] != matchingAscendingComparer;

            // Removes the first entry for this column in either direction, so the column sits in
            // the list only once after the insert.
            for (int i = 0; i < resourceFlowDataSorters.Count; i++)
            {
                ResourceFlowBreakoutLineItemComparer other = resourceFlowDataSorters[i];
                if (other == matchingAscendingComparer || other == matchingDescendingComparer)
                {
                    resourceFlowDataSorters.RemoveAt(i);
                    break;
                }
            }
        }

        if (addedAscending)
        {
            resourceFlowDataSorters.Insert(0, matchingAscendingComparer);
        }
        else
        {
            resourceFlowDataSorters.Insert(0, matchingDescendingComparer);
        }
        // Clears the recorded game second of the last grid refresh and resets the force flag after
        // the sort order changes.
        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }
    private void ResourceFlowsGridOverallClickHandler(int RowIndex, int ColumnIndex)
    {
        // Only clicks on the object-name column react, and the header row is ignored.
        if (ColumnIndex != (int)ResourceFlowBreakoutWindowColumn.Column1_ObjName || RowIndex == (int)ResourceFlowBreakoutWindowRow.TopHeader)
            return;

        // Grid row 0 is the header, so grid row 1 maps to `resourceFlowData[0]`. The bounds check
        // drops rows that lie past the current data.
        int rowListIndex = RowIndex - 1;
        if (rowListIndex < 0 || rowListIndex >= this.resourceFlowData.Count)
            return;

        ResourceFlowBreakoutLineItem item = this.resourceFlowData[rowListIndex];
        if (ColumnIndex == (int)ResourceFlowBreakoutWindowColumn.Column1_ObjName)
        {
            // The object may no longer exist, in which case the click does nothing.
            ForegroundObject fgObj = Game.Instance.TryGetFgObject(item.FGObjectNumber);
            if (fgObj != null)
            {
                // A right click toggles pause on the unit, and any other click moves to the unit.
                if (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right)
                {
                    fgObj.InputHelper_TogglePauseOnUnit();
                }
                else
                {
                    fgObj.InputHelper_GotoUnit();
                }
            }
        }
    }
    private void ResourceFlowsGridOverallMouseoverHandler(int RowIndex, int ColumnIndex)
    {
        // Uses the same column, header and row-to-index checks as the click handler before looking
        // up the hovered object.
        if (ColumnIndex != (int)ResourceFlowBreakoutWindowColumn.Column1_ObjName || RowIndex == (int)ResourceFlowBreakoutWindowRow.TopHeader)
            return;

        int rowListIndex = RowIndex - 1;
        if (rowListIndex < 0 || rowListIndex >= this.resourceFlowData.Count)
            return;

        ResourceFlowBreakoutLineItem item = this.resourceFlowData[rowListIndex];
        if (ColumnIndex == (int)ResourceFlowBreakoutWindowColumn.Column1_ObjName)
        {
            ForegroundObject fgObj = Game.Instance.TryGetFgObject(item.FGObjectNumber);
            if (fgObj != null)
            {
            }
        }
    }
}

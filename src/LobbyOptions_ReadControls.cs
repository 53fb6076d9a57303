/*
 * Copies the current state of the lobby's controls into Game.Instance.Options, one section per
 * LobbyReadControlsIntoOptionsType value, or every section for All. Dropdowns are copied only when
 * they have a selection, so an empty dropdown leaves its option as it was, while toggles always
 * overwrite theirs. Array-valued options (minor factions, AI plots) are zeroed and then refilled
 * from the selected pairs, indexed by each item's Type. The optional ship categories pass through
 * a static list that GetHasSelectedOptionalShipCategory reads; the list is filled right before
 * those lookups and emptied right after.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Reading the lobby controls back into the game options (the host does this after a change; the
/// reverse of PopulateFromGameOptions).
/// </summary>
public partial class LobbyOptions
{
    /// <summary>
    /// Shared by every instance and filled only while the optional ship categories are being read;
    /// it is empty at all other times.
    /// </summary>
    private static readonly List<OptionalShipCategoryData> tempSelectedOptionalShipCategories = new List<OptionalShipCategoryData>();

    /// <summary>
    /// Type names the part of the controls to read; All reads every part.
    /// </summary>
    public void ReadControlsIntoOptions( LobbyReadControlsIntoOptionsType Type )
    {
        // None means nothing is pending, so the options are left untouched.
        if ( Type == LobbyReadControlsIntoOptionsType.None )
            return;
        bool all = Type == LobbyReadControlsIntoOptionsType.All;
        CurrentOptions options = Game.Instance.Options;

        if ( all || Type == LobbyReadControlsIntoOptionsType.Basics )
        {
            // Each HasSelectedItem guard keeps the previous option value when the dropdown has no
            // selection, rather than writing a default.
            if ( this.MapStyleSelect.HasSelectedItem() )
                options.MapStyle = this.MapStyleSelect.GetSelectedItem().Style;
            if ( this.CampaignTypeSelect.HasSelectedItem() )
                options.Campaign = this.CampaignTypeSelect.GetSelectedItem();
            if ( this.ShipDifficultySelect.HasSelectedItem() )
                options.AvailableShips = this.ShipDifficultySelect.GetSelectedItem().Type;
            if ( this.CombatStyleSelect.HasSelectedItem() )
                options.CurrentCombatStyle = this.CombatStyleSelect.GetSelectedItem().Type;
            if ( this.UnitCapScaleSelect.HasSelectedItem() )
                options.UnitCapScale = this.UnitCapScaleSelect.GetSelectedItem();
            if ( this.PerformanceModeSelect.HasSelectedItem() )
                options.Performance = this.PerformanceModeSelect.GetSelectedItem();
            if ( this.FogOfWarTypeSelect.HasSelectedItem() )
                options.FowType = this.FogOfWarTypeSelect.GetSelectedItem().Type;
            // Toggles are always on or off, so they are copied without a guard.
            options.EnableCheats = this.EnableCheatsToggle.GetIsOn();
            options.ShowsNonScoutedWormholeLinks = this.ShowUnexploredPlanetsToggle.GetIsOn();
        }

        if ( all || Type == LobbyReadControlsIntoOptionsType.EnabledExpansions )
        {
            // The base game (None) is not in the list and stays as it is.
            for ( Expansion expansion = Expansion.ZenithRemnant; expansion < Expansion.Length; ++expansion )
                options.EnabledExpansions[(int)expansion] = this.EnabledExpansionsToggleSet.GetHasSelectedItem( expansion );
            // Called once, after every expansion flag has been written, so it sees the whole new
            // set.
            options.DoOnEnabledExpansionsPossiblyChangedLogic();
        }

        if ( all || Type == LobbyReadControlsIntoOptionsType.OptionalShipCategories )
        {
            // Cleared first so a selection from an earlier read cannot linger, then filled with
            // the current selection for the lookups below.
            tempSelectedOptionalShipCategories.Clear();
            tempSelectedOptionalShipCategories.AddRange( this.OptionalShipCategoryToggleSet.GetSelectedItems() );
            options.HasCloaking = GetHasSelectedOptionalShipCategory( OptionalShipCategory.Cloaking );
            options.HasTeleporting = GetHasSelectedOptionalShipCategory( OptionalShipCategory.Teleporting );
            options.HasHeavyDefense = GetHasSelectedOptionalShipCategory( OptionalShipCategory.Defenses );
            options.HasMines = GetHasSelectedOptionalShipCategory( OptionalShipCategory.Mines );
            options.HasParasites = GetHasSelectedOptionalShipCategory( OptionalShipCategory.Parasite );
            options.HasStarships = GetHasSelectedOptionalShipCategory( OptionalShipCategory.SpecialCombat );
            options.HasTurrets = GetHasSelectedOptionalShipCategory( OptionalShipCategory.Turrets );
            options.HasTractorBeams = GetHasSelectedOptionalShipCategory( OptionalShipCategory.TractorBeams );
            options.HasCoreShieldGenerators = GetHasSelectedOptionalShipCategory( OptionalShipCategory.CoreShield );
            options.HasSwallowers = GetHasSelectedOptionalShipCategory( OptionalShipCategory.Swallower );
            options.HasFastDrones = GetHasSelectedOptionalShipCategory( OptionalShipCategory.FastDrone );
            options.HasDireGuardianLairs = GetHasSelectedOptionalShipCategory( OptionalShipCategory.DireGuardianLairs );
            // Emptied again so the static list does not keep the selection between calls.
            tempSelectedOptionalShipCategories.Clear();
        }

        if ( all || Type == LobbyReadControlsIntoOptionsType.MinorFactions )
        {
            // Every entry is zeroed first, so a faction that is no longer selected ends up as 0.
            // The selected ones then store their paired int at the index of their Type. For
            // example, with only faction type 3 selected and paired with 2, entry 3 becomes 2 and
            // every other entry becomes 0.
            for ( int i = 0; i < options.AIMinorFactions.Length; i++ )
                options.AIMinorFactions[i] = 0;
            foreach ( Pair<AIMinorFactionData, int> pair in this.MinorFactionToggleSet.GetSelectedItems() )
                options.AIMinorFactions[(int)pair.LeftItem.Type] = pair.RightItem;
        }

        if ( all || Type == LobbyReadControlsIntoOptionsType.AIMods )
        {
            // Modifiers the list does not show (their expansion is off, or the retired slots below
            // Schizophrenic, which have no data) keep their value.
            for ( int i = 0; i < options.AIMods.Length; i++ )
            {
                // Only modifiers that the list can show are overwritten.
                if ( AIModifierData.Dictionary[i] != null && AIModifierData.Dictionary[i].GetShouldBeShown() )
                    options.AIMods[i] = this.AIModifierToggleSet.GetHasSelectedItem( AIModifierData.Dictionary[i] );
            }
        }

        if ( all || Type == LobbyReadControlsIntoOptionsType.AutoAIProgress )
        {
            if ( this.AutoAIProgressAmountSelect.HasSelectedItem() )
                options.AutoAIProgressAmount = this.AutoAIProgressAmountSelect.GetSelectedItem();
            if ( this.AutoAIProgressIntervalSelect.HasSelectedItem() )
                options.AutoAIProgressMinutes = this.AutoAIProgressIntervalSelect.GetSelectedItem();
        }

        if ( all || Type == LobbyReadControlsIntoOptionsType.AIPlots )
        {
            // The two AI players' plots are read from separate toggle sets, each with the same
            // zero-then-fill pass as the minor factions.
            for ( int i = 0; i < options.FirstAIPlayerPlots.Length; i++ )
                options.FirstAIPlayerPlots[i] = 0;
            foreach ( Pair<AIPlotData, int> pair in this.FirstAIPlayerPlotsToggleSet.GetSelectedItems() )
                options.FirstAIPlayerPlots[(int)pair.LeftItem.Type] = pair.RightItem;
            for ( int i = 0; i < options.SecondAIPlayerPlots.Length; i++ )
                options.SecondAIPlayerPlots[i] = 0;
            foreach ( Pair<AIPlotData, int> pair in this.SecondAIPlayerPlotsToggleSet.GetSelectedItems() )
                options.SecondAIPlayerPlots[(int)pair.LeftItem.Type] = pair.RightItem;
        }

    }

    /// <summary>
    /// Only meaningful between the fill and the clear in ReadControlsIntoOptions; at any other time
    /// the list is empty and this returns false.
    /// </summary>
    private static bool GetHasSelectedOptionalShipCategory( OptionalShipCategory Category )
    {
        return tempSelectedOptionalShipCategories.Contains( OptionalShipCategoryData.Dictionary[(int)Category] );
    }
}

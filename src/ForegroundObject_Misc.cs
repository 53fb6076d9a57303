using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Display and input helpers
    /// <summary>
    /// The layer for this unit's order lines: one per player (minor factions share one), full
    /// strength for focal and kill lines, part transparent for the destination line and mid for
    /// the queued order lines.
    /// </summary>
    public DrawLayer GetLinesLayer( bool IsDestinationLine, bool IsCommandLine ) {
        DrawLayer first;
        if ( IsDestinationLine )
            first = DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player0_PartTrans;
        else if ( IsCommandLine )
            first = DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player0_MidTrans;
        else
            first = DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player0_FullTrans;
        // Each group holds players 0 to 9 and then the minor factions.
        int offset = this.ActionStatus == ActionStatus.MinorFaction ? 10 : this.UnitData.PlayerNumber;
        if ( offset < 0 || offset > 10 )
            offset = 10;
        return (DrawLayer)( (int)first + offset );
    }

    /// <summary>
    /// Moves the view to the unit, or to the transport it rides in.
    /// </summary>
    public void InputHelper_GotoUnit() {
        ForegroundObject shown = this.CurrentPlanet == null && this.TransportingObject != null ? this.TransportingObject : this;
        if ( shown.CurrentPlanet == null )
            return;
        Game.Instance.GoToPlanet( shown.CurrentPlanet.PlanetNumber, shown.LocationCenter.X, shown.LocationCenter.Y );
    }

    /// <summary>
    /// Asks for the unit's production to be paused or resumed, where it can be paused.
    /// </summary>
    public void InputHelper_TogglePauseOnUnit() {
        if ( !this.GetEffectiveCanPause() )
            return;
        GameCommand command = GameCommand.Create( GameCommandType.SetBuyQueueEnabled, false );
        command.Fill( this.FGObjectNumber, this.IsBuyQueueEnabled ? 0 : 1 );
        Game.Instance.RequestGameCommand( command );
    }

    /// <summary>
    /// Whether the selection filter treats the unit as a warship. CountLoadedTransports also
    /// counts a transport carrying units.
    /// </summary>
    public bool GetEffectiveIsMilitaryUnitForSelection( bool CountLoadedTransports ) {
        if ( this.UnitData.Immutable.IsMilitaryUnitForSelection )
            return true;
        return CountLoadedTransports && this.TransportObjects != null && this.TransportObjects.Count > 0;
    }
    #endregion

    #region Hacking
    /// <summary>
    /// The unit a sabotage hacker here would destroy: the costliest living unit on the planet that
    /// can be sabotaged and is not on the hacker's side, the lowest object number on a tie. The
    /// pick uses no randomness, so the display and the simulation agree.
    /// </summary>
    public ForegroundObject GetCurrentUnitSabotageTargetSimOrNonSim( Planet Planet ) {
        if ( Planet == null || Planet.FgCanBeSabotagedUnits == null )
            return null;
        tempStatic_eligibleSabotageTargets.Clear();
        for ( int i = 0; i < Planet.FgCanBeSabotagedUnits.Count; i++ ) {
            ForegroundObject fg = Planet.FgCanBeSabotagedUnits[i];
            if ( fg.Health <= 0 || fg.ToBeRemoved || this.GetIsOnPlayersTeam( fg.UnitData.PlayerNumber ) )
                continue;
            tempStatic_eligibleSabotageTargets.Add( fg );
        }
        ForegroundObject best = null;
        for ( int i = 0; i < tempStatic_eligibleSabotageTargets.Count; i++ ) {
            ForegroundObject fg = tempStatic_eligibleSabotageTargets[i];
            if ( best == null || fg.UnitData.MetalCost > best.UnitData.MetalCost ||
                 ( fg.UnitData.MetalCost == best.UnitData.MetalCost && fg.FGObjectNumber < best.FGObjectNumber ) )
                best = fg;
        }
        tempStatic_eligibleSabotageTargets.Clear();
        return best;
    }
    #endregion

    #region Loading
    /// <summary>
    /// Saves older than unit version 1 used a layout that this reader has no description of, so
    /// they fail loudly, as unknown fields do in ReadStateString.
    /// </summary>
    private bool ReadStateStringOld( string StateString ) {
        throw new Exception( "Unit saved with version 0 cannot be read (pre-version-1 layout): '" + StateString + "'" );
    }
    #endregion
}

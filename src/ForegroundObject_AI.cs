using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Coordination
    /// <summary>
    /// Puts the unit under Coordinator (null releases it), keeping both CoordinatedShips lists in
    /// step.
    /// </summary>
    public void AssignToCoordinator( ForegroundObject Coordinator ) {
        if ( this.CoordinatingShip == Coordinator )
            return;
        if ( this.CoordinatingShip != null && this.CoordinatingShip.CoordinatedShips != null )
            this.CoordinatingShip.CoordinatedShips.Remove( this );
        this.CoordinatingShip = Coordinator;
        if ( Coordinator != null ) {
            if ( Coordinator.CoordinatedShips == null )
                Coordinator.CoordinatedShips = new List<ForegroundObject>();
            if ( !Coordinator.CoordinatedShips.Contains( this ) )
                Coordinator.CoordinatedShips.Add( this );
            Coordinator.IsAIRefreshNeededNonSim = true;
        }
        this.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Once a second: coordinated ships that are gone are released, ships left on another planet
    /// are routed to this one, and idle ones that strayed beyond both radii come back to this
    /// ship (or to where it is heading).
    /// </summary>
    public void CheckForCoordinatedShipsThatNeedMoveOrders() {
        if ( this.CoordinatedShips == null || this.CurrentPlanet == null )
            return;
        ZenmevelPoint rallyPoint = Mat.IsPointEmpty( this.DestinationPoint ) ? this.LocationCenter : this.DestinationPoint;
        for ( int i = this.CoordinatedShips.Count - 1; i >= 0; i-- ) {
            if ( i >= this.CoordinatedShips.Count )
                continue;
            ForegroundObject ship = this.CoordinatedShips[i];
            if ( ship.Health <= 0 || ship.ToBeRemoved || ship.HasBeenRemoved ) {
                ship.AssignToCoordinator( null );
                continue;
            }
            if ( ship.CurrentPlanet == null || ship.EffectiveMoveSpeed <= 0 )
                continue;
            if ( ship.CurrentCommands != null && ship.CurrentCommands.Count > 0 )
                continue;
            if ( ship.CurrentPlanet != this.CurrentPlanet ) {
                List<Planet> path = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim( ship.CurrentPlanet, this.CurrentPlanet, ship.UnitData.PlayerNumber, true, false, true, true, true );
                Game.Instance.SetWormholePathForShip( ship, path );
                continue;
            }
            if ( ship.ObjectToKill != null )
                continue;
            int leash = this.UnitData.Immutable.LoneUnitRadius2X + ship.UnitData.Immutable.LoneUnitRadius2X;
            if ( Mat.ApproxDistanceBetweenPointsFast( ship.LocationCenter, rallyPoint, leash ) <= leash )
                continue;
            ship.SetDestination( rallyPoint, false, false );
        }
    }
    #endregion

    #region Galaxy-wide chases
    /// <summary>
    /// Kills the chase target once on its planet; until then flies there over the wormholes.
    /// </summary>
    public void ProcessGalaxyWideChaseLogicForNonAIUnits() {
        ForegroundObject target = this.TargetOfGalaxyWideChase;
        if ( target == null || this.CurrentPlanet == null )
            return;
        if ( target.Health <= 0 || target.ToBeRemoved || target.CurrentPlanet == null ) {
            this.TargetOfGalaxyWideChase = null;
            this.IsAIRefreshNeededNonSim = true;
            return;
        }
        if ( target.CurrentPlanet == this.CurrentPlanet ) {
            if ( this.ObjectToKill != target )
                this.SetObjectToKill( target, false, "gwc", true );
            return;
        }
        if ( this.GetHasCommandOfType( UnitCommandType.Wormhole ) || !this.GetEffectiveCanGoThroughWormholes() )
            return;
        List<Planet> path = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim( this.CurrentPlanet, target.CurrentPlanet, this.UnitData.PlayerNumber, true, false, true, true, true );
        Game.Instance.SetWormholePathForShip( this, path );
    }

    /// <summary>
    /// Picks, with the simulation's random source, one command station of a human player that is
    /// not on this unit's side, and chases it across the galaxy.
    /// </summary>
    public void TryToFindHumanCommandStationToChase() {
        TryToFindHumanCommandStationToChase_tempList.Clear();
        workingUnits.Clear();
        for ( int p = 0; p < Game.Instance.players.Length; p++ ) {
            Player player = Game.Instance.players[p];
            if ( player == null || player.Type == PlayerType.AI || this.GetIsOnPlayersTeam( player.Number ) )
                continue;
            for ( int i = 0; i < player.CommandStations.Count; i++ ) {
                ForegroundObject station = player.CommandStations[i];
                if ( station.Health <= 0 || station.ToBeRemoved || station.CurrentPlanet == null )
                    continue;
                workingUnits.Add( station );
                TryToFindHumanCommandStationToChase_tempList.Add( station.CurrentPlanet );
            }
        }
        this.StartGalaxyWideChaseOfOneOfWorkingUnits();
        TryToFindHumanCommandStationToChase_tempList.Clear();
    }

    /// <summary>
    /// As TryToFindHumanCommandStationToChase, for the guard posts of AI players on other sides.
    /// </summary>
    public void TryToFindAIGuardPostToChase() {
        workingUnits.Clear();
        for ( int p = 0; p < Game.Instance.planets.Count; p++ ) {
            Planet planet = Game.Instance.planets[p];
            if ( planet.FgNonWormholeNonSpecialForcesGuardPosts == null )
                continue;
            for ( int i = 0; i < planet.FgNonWormholeNonSpecialForcesGuardPosts.Count; i++ ) {
                ForegroundObject post = planet.FgNonWormholeNonSpecialForcesGuardPosts[i];
                if ( post.Health <= 0 || post.ToBeRemoved || post.UnitData.Player.Type != PlayerType.AI || this.GetIsOnPlayersTeam( post.UnitData.PlayerNumber ) )
                    continue;
                workingUnits.Add( post );
            }
        }
        this.StartGalaxyWideChaseOfOneOfWorkingUnits();
    }

    private void StartGalaxyWideChaseOfOneOfWorkingUnits() {
        if ( workingUnits.Count > 0 ) {
            this.TargetOfGalaxyWideChase = workingUnits[Game.Instance.GameRandomSim.Next( 0, workingUnits.Count )];
            this.IsAIRefreshNeededNonSim = true;
        }
        workingUnits.Clear();
    }
    #endregion

    #region Minor factions and spawners
    /// <summary>
    /// A preservation warden or roaming enclave that has fallen below the retreat threshold while
    /// enemies are present flees to a neighbouring planet without enemy military, picked with the
    /// simulation's random source.
    /// </summary>
    public void ProcessMinorFactionNeinzulEnclaveMainThreadLogic() {
        if ( this.CurrentPlanet == null || this.CurrentRollup == null || this.EffectiveMoveSpeed <= 0 )
            return;
        if ( this.HealthPercentAsInteger >= ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent )
            return;
        if ( this.CurrentRollup.EnemyMilitary.Count == 0 || this.GetHasCommandOfType( UnitCommandType.Wormhole ) )
            return;
        int team = Player.PlayerToTeam( this.UnitData.PlayerNumber, false );
        ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Clear();
        for ( int i = 0; i < this.CurrentPlanet.LinkedPlanets.Count; i++ ) {
            Planet planet = this.CurrentPlanet.LinkedPlanets[i];
            if ( planet.IsRemovedFromGame || planet.TeamUnits[team].EnemyMilitary.Count > 0 )
                continue;
            ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Add( planet );
        }
        if ( ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Count > 0 ) {
            Planet refuge = ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList[Game.Instance.GameRandomSim.Next( 0, ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Count )];
            this.SetObjectToKill( null, false, "nez", false );
            workingPlanetPath.Clear();
            workingPlanetPath.Add( refuge );
            Game.Instance.SetWormholePathForShip( this, workingPlanetPath );
            workingPlanetPath.Clear();
        }
        ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList.Clear();
    }

    private static readonly List<Planet> workingPlanetPath = new List<Planet>();

    /// <summary>
    /// An abstracted auto factory banks its output as build points, 20 a second (40 on a full
    /// cold-storage planet) as the other spawners gain, up to its quasi-stored maximum. When enemy
    /// military is on the planet and at least the minimum number of ships is banked, all banked
    /// ships come out, each of a type drawn from its possibilities.
    /// </summary>
    public void ProcessAbstractedAutoFactoryLogic() {
        int perShip = this.UnitData.AbstractedAutoFactoryBuildPointsPerShip;
        if ( perShip <= 0 || this.CurrentPlanet == null || this.CurrentRollup == null )
            return;
        this.InternalBuildPoints += this.CurrentPlanet.IsFullColdStorage ? 40 : 20;
        if ( this.UnitData.AbstractedAutoFactoryMaxBuildPointsStored > 0 && this.InternalBuildPoints > this.UnitData.AbstractedAutoFactoryMaxBuildPointsStored )
            this.InternalBuildPoints = this.UnitData.AbstractedAutoFactoryMaxBuildPointsStored;
        ForegroundObjectType[] possibilities = this.UnitData.Immutable.AutoCreatesOutsidePossibilities;
        if ( possibilities == null || possibilities.Length == 0 )
            return;
        int ships = this.InternalBuildPoints / perShip;
        int minimum = this.UnitData.AbstractedAutoFactoryMinimumShipsForSpawn < 1 ? 1 : this.UnitData.AbstractedAutoFactoryMinimumShipsForSpawn;
        if ( ships < minimum || this.CurrentRollup.EnemyMilitary.Count == 0 )
            return;
        for ( int i = 0; i < ships; i++ ) {
            // Drawn on every machine, so the simulations stay in step; only the host sends it.
            ForegroundObjectType type = possibilities[Game.Instance.GameRandomSim.Next( 0, possibilities.Length )];
            if ( type == ForegroundObjectType.None || !Game.Instance.IsGameHostNonSim )
                continue;
            GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
            command.Fill( -1, (int)type, this.UnitData.PlayerNumber, this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y, -33 );
            Game.Instance.RequestGameCommand( command );
        }
        this.InternalBuildPoints -= ships * perShip;
    }

    /// <summary>
    /// An alarm post going off alerts itself and every unit of its side on the planet; armed ones
    /// with nothing to shoot go after Triggerer when there is one.
    /// </summary>
    public void TriggerAlarm( ForegroundObject Triggerer ) {
        if ( this.CurrentPlanet == null || this.Health <= 0 || this.ToBeRemoved )
            return;
        this.Anger();
        for ( int i = 0; i < this.CurrentPlanet.FgPlayerUnits.Count; i++ ) {
            ForegroundObject ally = this.CurrentPlanet.FgPlayerUnits[i];
            if ( ally == this || ally.Health <= 0 || ally.ToBeRemoved || !Player.AreSameTeam( ally.UnitData.PlayerNumber, this.UnitData.PlayerNumber ) )
                continue;
            ally.LastAlertedGameSecond = Game.Instance.GameSecond;
            if ( Triggerer != null && ally.ObjectToKill == null && ally.UnitData.AttackPower > 0 && Triggerer.CurrentPlanet == this.CurrentPlanet )
                ally.SetObjectToKill( Triggerer, false, "alarm", true );
        }
    }
    #endregion
}

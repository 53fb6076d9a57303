/*
 * Keeps this player's unit counts and type-based unit lists in step as units are added and
 * removed. AddShip and RemoveShip both change the counts through Helper_ChangeCounts with +1 or
 * -1. They then have FillListsForShip collect every list the unit qualifies for into a shared
 * scratch list, and add the unit to or remove it from each of those lists. Removal also covers
 * lists and control groups whose membership changes while the unit lives. TrimHeapUsageDuringPlay
 * reuses the same scratch list to shrink the spare capacity of the unit lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The per-player unit lists and counts, kept as units enter and leave the game
/// (Game.AddFgObject and RemoveFgObject). ResetShips empties them.
/// </summary>
public partial class Player
{
    /// <summary>
    /// Scratch list of target lists shared by AddShip, RemoveShip and TrimHeapUsageDuringPlay, so
    /// no new list is built per call. Each of them clears it before filling it and again after use,
    /// so it holds no references to the player's lists between calls.
    /// </summary>
    private readonly List<List<ForegroundObject>> workingListsForShip = new List<List<ForegroundObject>>();

    public void AddShip( ForegroundObject Ship )
    {
        // The counts change by +1 here and by -1 in RemoveShip, so a unit that is added and then
        // removed leaves every count where it was.
        this.Helper_ChangeCounts( Ship, 1 );
        this.workingListsForShip.Clear();
        // FillListsForShip only appends, so the Clear above is what keeps targets from an earlier
        // call out of this one.
        this.FillListsForShip( Ship, this.workingListsForShip );
        // Game.AddFgObject registers each unit once, so no list is searched first.
        for ( int i = 0; i < this.workingListsForShip.Count; i++ )
            this.workingListsForShip[i].Add( Ship );
        this.workingListsForShip.Clear();
    }

    public void RemoveShip( ForegroundObject Ship )
    {
        this.Helper_ChangeCounts( Ship, -1 );
        this.workingListsForShip.Clear();
        // The lists are rebuilt from the unit's current type data and the player's current type.
        // Removal therefore reaches the same lists AddShip used only while those stay as they
        // were. List.Remove on a list that does not hold the unit returns false and changes
        // nothing, so the extra lists added below cost nothing when the unit was never in them.
        this.FillListsForShip( Ship, this.workingListsForShip );
        // Lists whose membership changes while the unit lives are cleared of it as well.
        this.workingListsForShip.Add( this.SelfBuilders );
        this.workingListsForShip.Add( this.HumanLowPower );
        this.workingListsForShip.Add( this.StarshipsAttacked );
        this.workingListsForShip.Add( this.StarshipsIdle );
        for ( int i = 0; i < this.workingListsForShip.Count; i++ )
            this.workingListsForShip[i].Remove( Ship );
        // Control group slots may be null and are skipped. A unit can sit in several groups, and
        // each group drops it.
        for ( int i = 0; i < this.HumanControlGroups.Length; i++ )
        {
            if ( this.HumanControlGroups[i] != null )
                this.HumanControlGroups[i].Remove( Ship );
        }
        this.workingListsForShip.Clear();
    }

    /// <summary>
    /// Change comes as +1 or -1 from the callers. The count arrays are indexed by the enum values
    /// cast to int, so they must be long enough for every Type and ShipType value. For example,
    /// removing a Mark II unit lowers its UnitTypeCounts and ShipTypeCounts entries, AllMyShipCount
    /// and MarkIIShipCount by one each.
    /// </summary>
    private void Helper_ChangeCounts( ForegroundObject Ship, int Change )
    {
        ForegroundUnitTypeImmutable immutable = Ship.UnitData.Immutable;
        this.UnitTypeCounts[(int)immutable.Type] += Change;
        this.ShipTypeCounts[(int)immutable.ShipType] += Change;
        this.AllMyShipCount += Change;
        // A ShipLevel outside 1 to 5, such as 0, changes only the three totals above and no mark
        // count.
        switch ( immutable.ShipLevel )
        {
            case 1: this.MarkIShipCount += Change; break;
            case 2: this.MarkIIShipCount += Change; break;
            case 3: this.MarkIIIShipCount += Change; break;
            case 4: this.MarkIVShipCount += Change; break;
            case 5: this.MarkVShipCount += Change; break;
        }
    }

    /// <summary>
    /// The lists a unit belongs to by its type. The Human lists hold only units of non-AI players.
    /// </summary>
    private void FillListsForShip( ForegroundObject Ship, List<List<ForegroundObject>> Lists )
    {
        // Every check is independent, so one unit can land in several lists. A scout goes into
        // both Scouts and ScoutsAndMissiles, while a launched missile goes only into
        // ScoutsAndMissiles.
        ForegroundUnitTypeImmutable immutable = Ship.UnitData.Immutable;
        ForegroundObjectType type = immutable.Type;
        ShipType shipType = immutable.ShipType;
        // Whether a list is human-only depends on this player's type, not on anything in the unit.
        bool isHuman = this.Type != PlayerType.AI;

        if ( shipType == ShipType.Command_Station )
            Lists.Add( this.CommandStations );
        // Any of the four home station types or the immutable AI home flag qualifies. A home
        // station whose ship type is Command_Station is also in CommandStations.
        if ( type == ForegroundObjectType.OrbitalCommandStationHome || type == ForegroundObjectType.OrbitalCommandStationHomeCore
          || type == ForegroundObjectType.OrbitalCommandStationHomeCoreII || type == ForegroundObjectType.OrbitalCommandStationHomeCoreIII
          || immutable.IsAIHomeCommandStation )
            Lists.Add( this.CommandStationsHome );
        if ( shipType == ShipType.Command_Station_Core )
            Lists.Add( this.CommandStationCores );
        if ( shipType == ShipType.Science )
            Lists.Add( this.ScienceLabs );
        if ( shipType == ShipType.Colony_Ship )
            Lists.Add( this.ColonyShips );
        if ( isHuman && immutable.HasBuildQueue )
            Lists.Add( this.HumanBuildQueues );
        // IsSelfBuilding is read from the live unit at the moment it is added. This is why
        // RemoveShip adds SelfBuilders to its targets without checking the flag.
        if ( Ship.IsSelfBuilding )
            Lists.Add( this.SelfBuilders );
        // Either a repair boost above zero or RepairsAllNearby is enough to count as a repairer.
        if ( immutable.RepairBoostRate > Mat.Zero || immutable.RepairsAllNearby )
            Lists.Add( this.Repairers );
        if ( shipType == ShipType.Engineer )
            Lists.Add( this.Engineers );
        if ( type == ForegroundObjectType.MobileBuilder )
            Lists.Add( this.MobileBuilders );
        if ( type == ForegroundObjectType.SpaceDock || type == ForegroundObjectType.MercenarySpaceDock )
            Lists.Add( this.SpaceDocks );
        if ( immutable.IsHumanWarpGate )
            Lists.Add( this.IntragalacticWarpGates );
        if ( immutable.IsScout )
            Lists.Add( this.Scouts );
        if ( immutable.IsScout || shipType == ShipType.Launched_Missile )
            Lists.Add( this.ScoutsAndMissiles );
        if ( shipType == ShipType.Data_Center )
            Lists.Add( this.DataCenters );
        if ( shipType == ShipType.Advanced_Research )
            Lists.Add( this.AdvancedResearchStations );
        if ( shipType == ShipType.Advanced_Factory )
            Lists.Add( this.AdvancedFactories );
        if ( type == ForegroundObjectType.AdvancedStarshipConstructor )
            Lists.Add( this.AdvancedStarshipConstructors );
        if ( type == ForegroundObjectType.CaptiveHumanSettlement )
            Lists.Add( this.CaptiveSettlements );
        if ( shipType == ShipType.BrokenGolem )
            Lists.Add( this.BrokenGolems );
        if ( shipType == ShipType.FabricatorCore || shipType == ShipType.FabricatorExperimental || shipType == ShipType.FabricatorExperimentalStarship )
            Lists.Add( this.Fabricators );
        if ( shipType == ShipType.DistributionNode )
            Lists.Add( this.DistributionNodes );
        if ( shipType == ShipType.AISuperTerminal )
            Lists.Add( this.AISuperTerminals );
        if ( shipType == ShipType.AICoProcessor )
            Lists.Add( this.AICoProcessors );
        if ( shipType == ShipType.Astro_Train )
            Lists.Add( this.AstroTrains );
        if ( type == ForegroundObjectType.AstroTrainStation || type == ForegroundObjectType.AstroTrainStationNoAIP )
            Lists.Add( this.AstroTrainStations );
        // Hero ships are split by owner: a non-AI player's go into HumanHeroShips and an AI
        // player's go into Champions.
        if ( immutable.IsHeroShip )
            Lists.Add( isHuman ? this.HumanHeroShips : this.Champions );
        // Every unit of a non-AI player goes into HumanAllShips. A positive energy production puts
        // the unit into both HumanReactors and HumanEnergyProducers.
        if ( isHuman )
        {
            Lists.Add( this.HumanAllShips );
            if ( immutable.BaseEnergyProduction > 0 )
            {
                Lists.Add( this.HumanReactors );
                Lists.Add( this.HumanEnergyProducers );
            }
            if ( immutable.BaseMetalProduction > 0 )
                Lists.Add( this.HumanMetalProducers );
            if ( immutable.BaseKnowledgeProduction > 0 )
                Lists.Add( this.HumanKnowledgeProducers );
            if ( immutable.HackerType != HackerType.None )
                Lists.Add( this.HumanHackers );
        }
    }

    /// <summary>
    /// Gives back spare capacity of the unit lists; all of it when TrimAggressively.
    /// </summary>
    public void TrimHeapUsageDuringPlay( bool TrimAggressively )
    {
        // A null GameSettings does not stop trimming. Only the suppress flag returns early,
        // leaving every list's capacity as it is.
        if ( Game.Instance.GameSettings != null && Game.Instance.GameSettings.SuppressMidgameMemoryTrimming )
            return;
        this.workingListsForShip.Clear();
        // This set also includes lists kept up outside FillListsForShip, such as StarshipsIdle,
        // StarshipsAttacked and HumanLowPower.
        List<List<ForegroundObject>> lists = this.workingListsForShip;
        lists.Add( this.StarshipsAttacked ); lists.Add( this.StarshipsIdle ); lists.Add( this.ColonyShips );
        lists.Add( this.CommandStationsHome ); lists.Add( this.CommandStations ); lists.Add( this.CommandStationCores );
        lists.Add( this.ScienceLabs ); lists.Add( this.HumanBuildQueues ); lists.Add( this.SelfBuilders );
        lists.Add( this.Repairers ); lists.Add( this.Engineers ); lists.Add( this.MobileBuilders );
        lists.Add( this.SpaceDocks ); lists.Add( this.IntragalacticWarpGates ); lists.Add( this.Scouts );
        lists.Add( this.ScoutsAndMissiles ); lists.Add( this.DataCenters ); lists.Add( this.AdvancedResearchStations );
        lists.Add( this.AdvancedFactories ); lists.Add( this.AdvancedStarshipConstructors ); lists.Add( this.CaptiveSettlements );
        lists.Add( this.BrokenGolems ); lists.Add( this.Fabricators ); lists.Add( this.ReserveCaches );
        lists.Add( this.DistributionNodes ); lists.Add( this.AISuperTerminals ); lists.Add( this.AICoProcessors );
        lists.Add( this.HumanReactors ); lists.Add( this.HumanLowPower ); lists.Add( this.HumanAllShips );
        lists.Add( this.AstroTrains ); lists.Add( this.AstroTrainStations ); lists.Add( this.Champions );
        lists.Add( this.HumanMetalProducers ); lists.Add( this.HumanKnowledgeProducers ); lists.Add( this.HumanEnergyProducers );
        lists.Add( this.HumanHackers ); lists.Add( this.HumanHeroShips );
        // Each list is trimmed with the same TrimAggressively setting.
        for ( int i = 0; i < lists.Count; i++ )
            Configuration.SafelyTrim( lists[i], TrimAggressively );
        this.workingListsForShip.Clear();
    }
}

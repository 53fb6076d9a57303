/*
 * Sorts every unit on one planet into one team's allied or enemy lists, and keeps those lists
 * current as units come, go and finish building. The constructor registers every list with the
 * base class through SetLists, with AllAutoUnits as the membership list, so RemoveShip, trimming
 * and clearing reach all of them. AddShip classifies each unit once, from its immutable type data
 * and its state at that moment; later changes to speed, attack power or player are not picked up
 * until the unit is removed and added again. Recalculate runs the per-second upkeep, and the
 * getters hand out the live lists rather than copies.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The units on one planet sorted from one team's side: its own ("Allied") and the other team's
/// ("Enemy") units, each also kept in the lists of the special roles the game looks up often. Team 0
/// holds the players below 8, team 1 the AI players. Every unit arriving on the planet is added to
/// both teams' rollups, and removed from both when it leaves; a unit counts as "Human" when its
/// player is a human player.
/// </summary>
public class PlanetUnitRollup : PlanetUnitLists
{
    /// <summary>
    /// AddShip compares this number with Player.PlayerToTeam of each unit's player number: an equal
    /// team puts the unit on the allied side, and any other team puts it on the enemy side.
    /// </summary>
    public readonly int BasicTeamNumber;
    public readonly Planet Planet;
    public readonly bool IsAITeam;

    /// <summary>
    /// Whether this team has supply here; set by the supply pass each second.
    /// </summary>
    public bool PlanetHasSupply;
    public FInt AIAlliedStrength;
    public FInt AIAlliedStrength2X;
    public FInt AIEnemyHumanStrength;
    /// <summary>
    /// Feedback damage gathered this second, shared among the allied units and then reset.
    /// </summary>
    public int TotalAmountOfFeedbackAmplificationToReceive;
    /// <summary>
    /// The speed boosts of all allied units added up; Recalculate sets it.
    /// </summary>
    public int AlliedSpeedBoostCount;
    /// <summary>
    /// Indexed by stagger type: the wait before the next planet-wide strike of that type, in game
    /// seconds; each strike adds its charge time and Recalculate counts it down.
    /// </summary>
    public int[] CurrentAreaOfEffectPlanetDelay = new int[Enum.GetValues( typeof( AreaOfEffectStaggerType ) ).Length];

    #region Lists
    /// <summary>
    /// The membership list holds every unit added, whichever its side. AddShip checks it to reject
    /// duplicates, and RemoveShip checks it before touching the other lists.
    /// </summary>
    public List<ForegroundObject> AllAutoUnits = new List<ForegroundObject>();

    /// <summary>
    /// Every unit of this team; Recalculate and both counting methods walk this list.
    /// </summary>
    public List<ForegroundObject> AlliedUnits = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedNonMinorFaction = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedMilitary = new List<ForegroundObject>();
    /// <summary>
    /// Filled from the IsOfficialMobileMilitary flag alone, not from the move speed or attack power
    /// tests, so it can differ from AlliedMilitary and MobileNonTeleportingUnits.
    /// </summary>
    public List<ForegroundObject> AlliedMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> MobileNonTeleportingUnits = new List<ForegroundObject>();
    /// <summary>
    /// AddShip puts a unit here when it arrives, but Recalculate empties and rebuilds this list
    /// from AlliedUnits every time it runs.
    /// </summary>
    public List<ForegroundObject> AlliedSelfBuildingUnits = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedForceFields = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedArmored = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCloaking = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedPlanetArmorBoosters = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedPlanetaryCloakers = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedInterPlanetMunitions = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedHybridHives = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedWarpDetectors = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedAdvancedWarpDetectors = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterMissiles = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterSniper = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterNegativeEnergy = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedFiniteCounters = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedLaserReducers = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedCounterAll = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedDecoyMissiles = new List<ForegroundObject>();
    public List<ForegroundObject> AlliedDecoyLasers = new List<ForegroundObject>();
    public List<ForegroundObject> IncreasesAllySpeedByOneHundredPercent = new List<ForegroundObject>();
    public List<ForegroundObject> IncreasesAllySpeedByTwoHundredPercent = new List<ForegroundObject>();

    /// <summary>
    /// These lists take only allied units whose player is non-null and of type Player.
    /// </summary>
    public List<ForegroundObject> HumanAlliedNonBlind = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedScouts = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedMobileScouts = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedUnofficialMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedStarships = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedConstructors = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAlliedTransports = new List<ForegroundObject>();
    /// <summary>
    /// Filled from CanBeTransported, so it holds every human allied unit able to be carried,
    /// whether or not it is in a transport now.
    /// </summary>
    public List<ForegroundObject> HumanPossiblyContainedInTransports = new List<ForegroundObject>();

    /// <summary>
    /// Takes every unit of any other team, invincible ones included; EnemyAutoUnits below leaves
    /// the invincible ones out.
    /// </summary>
    public List<ForegroundObject> EnemyUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyAutoUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMilitary = new List<ForegroundObject>();
    /// <summary>
    /// EnemyMilitary minus mines, where a mine is a unit of the Mine ship type or one with
    /// MineDamage above zero.
    /// </summary>
    public List<ForegroundObject> EnemyMilitaryNonMines = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMobile = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyDangerousUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyCloaking = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyStarships = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMajorWeapons = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyMarauders = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyTeleportPreventers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyOldStylePlanetArmorInhibitors = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyNewStylePlanetArmorInhibitors = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyReinforcementMultipliers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyBlackHoleMachines = new List<ForegroundObject>();
    /// <summary>
    /// Holds units of the Remains ship type and every mine, whether armed or not, by the same mine
    /// test as EnemyMilitaryNonMines.
    /// </summary>
    public List<ForegroundObject> EnemyRemainsAndMines = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyRadarJammers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemySupplyInterferers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyPlanetaryCloakers = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyStrongForceFields = new List<ForegroundObject>();
    public List<ForegroundObject> ReducesEnemySpeedByFiftyPercent = new List<ForegroundObject>();
    public List<ForegroundObject> ReducesEnemySpeedByThirtySevenPointFivePercent = new List<ForegroundObject>();
    public List<ForegroundObject> ReducesEnemySpeedByEighteenPointSevenFivePercent = new List<ForegroundObject>();
    /// <summary>
    /// These three take only enemy units whose player is non-null and of type Player.
    /// </summary>
    public List<ForegroundObject> EnemyHumanUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyHumanMilitaryUnits = new List<ForegroundObject>();
    public List<ForegroundObject> EnemyHumanSaboteurs = new List<ForegroundObject>();
    #endregion

    /// <summary>
    /// The constructor wires all lists into the base class, so it must run before any AddShip or
    /// RemoveShip call.
    /// </summary>
    public PlanetUnitRollup( int BasicTeamNumber, Planet Planet )
    {
        this.BasicTeamNumber = BasicTeamNumber;
        this.Planet = Planet;
        // Team 1 is the AI side.
        this.IsAITeam = BasicTeamNumber == 1;
        // The strength values start at zero; nothing in this class changes them afterwards.
        this.AIAlliedStrength = FInt.Zero;
        this.AIAlliedStrength2X = FInt.Zero;
        this.AIEnemyHumanStrength = FInt.Zero;
        // AllAutoUnits is both the membership list and the first entry of the array, so RemoveShip
        // also takes units out of it. A list left out of this array would keep units after they
        // leave the planet, and would never be trimmed or cleared.
        this.SetLists( this.AllAutoUnits, new List<ForegroundObject>[] {
            AllAutoUnits, AlliedUnits, AlliedNonMinorFaction, AlliedMilitary, AlliedMobileMilitary, MobileNonTeleportingUnits,
            AlliedSelfBuildingUnits, AlliedForceFields, AlliedArmored, AlliedCloaking, AlliedPlanetArmorBoosters, AlliedPlanetaryCloakers,
            AlliedInterPlanetMunitions, AlliedHybridHives, AlliedWarpDetectors, AlliedAdvancedWarpDetectors, AlliedCounterMissiles,
            AlliedCounterSniper, AlliedCounterNegativeEnergy, AlliedFiniteCounters, AlliedLaserReducers, AlliedCounterAll,
            AlliedDecoyMissiles, AlliedDecoyLasers, IncreasesAllySpeedByOneHundredPercent, IncreasesAllySpeedByTwoHundredPercent,
            HumanAlliedNonBlind, HumanAlliedScouts, HumanAlliedMobileScouts, HumanAlliedUnofficialMobileMilitary, HumanAlliedStarships,
            HumanAlliedConstructors, HumanAlliedTransports, HumanPossiblyContainedInTransports,
            EnemyUnits, EnemyAutoUnits, EnemyMilitary, EnemyMilitaryNonMines, EnemyMobile, EnemyDangerousUnits, EnemyCloaking,
            EnemyStarships, EnemyMajorWeapons, EnemyMarauders, EnemyTeleportPreventers, EnemyOldStylePlanetArmorInhibitors,
            EnemyNewStylePlanetArmorInhibitors, EnemyReinforcementMultipliers, EnemyBlackHoleMachines, EnemyRemainsAndMines,
            EnemyRadarJammers, EnemySupplyInterferers, EnemyPlanetaryCloakers, EnemyStrongForceFields, ReducesEnemySpeedByFiftyPercent,
            ReducesEnemySpeedByThirtySevenPointFivePercent, ReducesEnemySpeedByEighteenPointSevenFivePercent, EnemyHumanUnits,
            EnemyHumanMilitaryUnits, EnemyHumanSaboteurs } );
    }

    /// <summary>
    /// Adds the unit to the allied or the enemy lists that fit it; a unit already in AllAutoUnits
    /// is ignored, so adding twice does nothing.
    /// </summary>
    public void AddShip( ForegroundObject unit )
    {
        // A null unit or one already present is dropped here, before any list changes, so a
        // repeated add cannot put a unit into any list twice. Contains is a linear scan of
        // AllAutoUnits.
        if ( unit == null || this.AllAutoUnits.Contains( unit ) )
            return;
        this.AllAutoUnits.Add( unit );
        ForegroundUnitTypeImmutable data = unit.UnitData.Immutable;
        // A unit with no player counts as non-human, so it never enters the Human lists.
        bool isHuman = unit.UnitData.Player != null && unit.UnitData.Player.Type == PlayerType.Player;
        // The move speed is read once, when the unit is added. A unit with zero speed at that
        // moment stays out of the mobile lists even if it starts moving later.
        bool isMobile = unit.UnitData.MoveSpeed > 0;
        // Units of the Scout ship type are never military, whatever their attack power. For
        // example, a scout with attack power 10 is left out, while a frigate with attack power 10
        // is included.
        bool isMilitary = unit.UnitData.AttackPower > 0 && data.ShipType != ShipType.Scout;
        // This mine test is shared by EnemyMilitaryNonMines and EnemyRemainsAndMines.
        bool isMine = data.ShipType == ShipType.Mine || data.MineDamage > 0;
        bool isPlanetaryCloaker = data.Type == ForegroundObjectType.PlanetaryCloaker;

        // Allied and enemy lists are filled only in their own branch, so a unit never appears on
        // both sides of one rollup.
        if ( Player.PlayerToTeam( unit.UnitData.PlayerNumber, false ) == this.BasicTeamNumber )
        {
            this.AlliedUnits.Add( unit );
            // Any ActionStatus other than MinorFaction puts the unit in this list.
            if ( unit.ActionStatus != ActionStatus.MinorFaction )
                this.AlliedNonMinorFaction.Add( unit );
            if ( isMilitary )
                this.AlliedMilitary.Add( unit );
            if ( data.IsOfficialMobileMilitary )
                this.AlliedMobileMilitary.Add( unit );
            // Despite its name, this list lives only on the allied side: it holds allied units
            // with speed above zero that do not use teleportation.
            if ( isMobile && !data.UsesTeleportation )
                this.MobileNonTeleportingUnits.Add( unit );
            if ( unit.IsSelfBuilding )
                this.AlliedSelfBuildingUnits.Add( unit );
            if ( data.CreatesForceField )
                this.AlliedForceFields.Add( unit );
            // Only a positive base armor rating counts; a rating of zero leaves the unit out.
            if ( data.BaseArmorRating > 0 )
                this.AlliedArmored.Add( unit );
            if ( data.HasCloaking )
                this.AlliedCloaking.Add( unit );
            if ( data.IsPlanetaryArmorBooster )
                this.AlliedPlanetArmorBoosters.Add( unit );
            if ( isPlanetaryCloaker )
                this.AlliedPlanetaryCloakers.Add( unit );
            // Interplanetary boosters also reach the linked planets, where CurrentPlanet differs.
            if ( data.HasInterplanetaryEffect && data.MunitionsBoostAmount > FInt.Zero )
                this.AlliedInterPlanetMunitions.Add( unit );
            if ( data.ShipType == ShipType.SubroutineAvatar )
                this.AlliedHybridHives.Add( unit );
            if ( data.HasWarpDetection )
                this.AlliedWarpDetectors.Add( unit );
            if ( data.HasAdvancedWarpDetection )
                this.AlliedAdvancedWarpDetectors.Add( unit );
            if ( data.FiresCounterMissiles )
                this.AlliedCounterMissiles.Add( unit );
            if ( data.FiresCounterSniperFlares )
                this.AlliedCounterSniper.Add( unit );
            if ( data.FiresCounterDarkMatterFlares )
                this.AlliedCounterNegativeEnergy.Add( unit );
            if ( data.IsFiniteCounterPlatform )
                this.AlliedFiniteCounters.Add( unit );
            if ( data.ReducesLazers )
                this.AlliedLaserReducers.Add( unit );
            if ( data.AttractsAllIncomingShots )
                this.AlliedCounterAll.Add( unit );
            if ( data.AttractsAllIncomingMissiles )
                this.AlliedDecoyMissiles.Add( unit );
            if ( data.AttractsAllIncomingLasers )
                this.AlliedDecoyLasers.Add( unit );
            if ( data.IncreasesAllySpeedByOneHundredPercent )
                this.IncreasesAllySpeedByOneHundredPercent.Add( unit );
            if ( data.IncreasesAllySpeedByTwoHundredPercent )
                this.IncreasesAllySpeedByTwoHundredPercent.Add( unit );
            // The Human lists are nested under the allied branch, so a human unit of another team
            // goes to the EnemyHuman lists instead.
            if ( isHuman )
            {
                if ( !data.IsBlind )
                    this.HumanAlliedNonBlind.Add( unit );
                // Scout membership comes from the IsScout flag, not from the Scout ship type used
                // by the military test, so the two can disagree. Mobile scouts are a subset of the
                // scouts.
                if ( data.IsScout )
                {
                    this.HumanAlliedScouts.Add( unit );
                    if ( isMobile )
                        this.HumanAlliedMobileScouts.Add( unit );
                }
                if ( data.IsUnofficialMobileMilitary )
                    this.HumanAlliedUnofficialMobileMilitary.Add( unit );
                if ( data.IsStarship )
                    this.HumanAlliedStarships.Add( unit );
                if ( data.ShipType == ShipType.Constructor )
                    this.HumanAlliedConstructors.Add( unit );
                if ( data.TransportCapacity > 0 )
                    this.HumanAlliedTransports.Add( unit );
                if ( data.CanBeTransported )
                    this.HumanPossiblyContainedInTransports.Add( unit );
            }
        }
        else
        {
            this.EnemyUnits.Add( unit );
            // Invincible enemy units stay in EnemyUnits but are left out of this list;
            // GetEnemyAutoUnitsForObject chooses between the two.
            if ( !data.IsInvincible )
                this.EnemyAutoUnits.Add( unit );
            // EnemyMilitaryNonMines is filled only inside this branch, which keeps it a subset of
            // EnemyMilitary.
            if ( isMilitary )
            {
                this.EnemyMilitary.Add( unit );
                if ( !isMine )
                    this.EnemyMilitaryNonMines.Add( unit );
            }
            if ( isMobile )
                this.EnemyMobile.Add( unit );
            if ( data.IsDangerousShip )
                this.EnemyDangerousUnits.Add( unit );
            if ( data.HasCloaking )
                this.EnemyCloaking.Add( unit );
            if ( data.IsStarship )
                this.EnemyStarships.Add( unit );
            if ( data.IsMajorWeapon )
                this.EnemyMajorWeapons.Add( unit );
            // Any one of these three ship types counts as a marauder.
            if ( data.ShipType == ShipType.Marauder || data.ShipType == ShipType.HumanMarauderCombatShip || data.ShipType == ShipType.HumanMarauderStarbase )
                this.EnemyMarauders.Add( unit );
            // A unit that blocks only enemy teleportation and one that blocks all teleportation
            // both land in this list.
            if ( data.PreventsEnemyTeleportation || data.PreventsAllTeleportation )
                this.EnemyTeleportPreventers.Add( unit );
            if ( data.IsOldStylePlanetaryArmorInhibitor )
                this.EnemyOldStylePlanetArmorInhibitors.Add( unit );
            if ( data.IsNewStylePlanetaryArmorInhibitor )
                this.EnemyNewStylePlanetArmorInhibitors.Add( unit );
            if ( data.AIReinforceBonus > 0 )
                this.EnemyReinforcementMultipliers.Add( unit );
            if ( data.ShipType == ShipType.BlackHoleMachine )
                this.EnemyBlackHoleMachines.Add( unit );
            if ( data.ShipType == ShipType.Remains || isMine )
                this.EnemyRemainsAndMines.Add( unit );
            if ( data.RadarJammerLevel > 0 )
                this.EnemyRadarJammers.Add( unit );
            if ( data.InterferesWithSupply )
                this.EnemySupplyInterferers.Add( unit );
            if ( isPlanetaryCloaker )
                this.EnemyPlanetaryCloakers.Add( unit );
            // Only force-field makers without the weak flag are counted here; weak ones stay out
            // of this list.
            if ( data.CreatesForceField && !data.IsWeakForceField )
                this.EnemyStrongForceFields.Add( unit );
            if ( data.ReducesEnemySpeedByFiftyPercent )
                this.ReducesEnemySpeedByFiftyPercent.Add( unit );
            if ( data.ReducesEnemySpeedByThirtySevenPointFivePercent )
                this.ReducesEnemySpeedByThirtySevenPointFivePercent.Add( unit );
            if ( data.ReducesEnemySpeedByEighteenPointSevenFivePercent )
                this.ReducesEnemySpeedByEighteenPointSevenFivePercent.Add( unit );
            if ( isHuman )
            {
                this.EnemyHumanUnits.Add( unit );
                if ( isMilitary )
                    this.EnemyHumanMilitaryUnits.Add( unit );
                if ( data.ShipType == ShipType.Saboteur )
                    this.EnemyHumanSaboteurs.Add( unit );
            }
        }
    }

    /// <summary>
    /// Once a second: the allied speed boosts are summed again, the list of allied units still
    /// building is brought up to date (units finish building without leaving the planet), and the
    /// strike delays count down.
    /// </summary>
    public void Recalculate()
    {
        int speedBoost = 0;
        // The list is cleared first and refilled from AlliedUnits, so a unit that has finished
        // building drops out without ever leaving the planet.
        this.AlliedSelfBuildingUnits.Clear();
        for ( int i = 0; i < this.AlliedUnits.Count; i++ )
        {
            ForegroundObject unit = this.AlliedUnits[i];
            // A unit still building adds none of its speed boost. For example, finished units with
            // boosts 2 and 3 and a building unit with boost 4 give a total of 5.
            if ( unit.IsSelfBuilding )
                this.AlliedSelfBuildingUnits.Add( unit );
            else if ( unit.UnitData.Immutable.SpeedBoostCount > 0 )
                speedBoost += unit.UnitData.Immutable.SpeedBoostCount;
        }
        this.AlliedSpeedBoostCount = speedBoost;
        // Each delay goes down by one per call and stops at zero. For example, a delay of 3
        // reaches zero after three calls and then stays there.
        for ( int i = 0; i < this.CurrentAreaOfEffectPlanetDelay.Length; i++ )
        {
            if ( this.CurrentAreaOfEffectPlanetDelay[i] > 0 )
                this.CurrentAreaOfEffectPlanetDelay[i]--;
        }
    }

    /// <summary>
    /// Both parameters are ignored, and the live EnemyUnits list comes back, so a caller that
    /// changes it changes the rollup.
    /// </summary>
    public List<ForegroundObject> GetEnemyUnitsForObject( ForegroundObject Object, bool IncludeUntargetable )
    {
        return this.EnemyUnits;
    }

    public List<ForegroundObject> GetEnemyAutoUnitsForObject( ForegroundObject Object, bool IncludeUntargetable )
    {
        // When IncludeUntargetable is true, the full enemy list comes back with invincible units
        // in it; otherwise EnemyAutoUnits comes back. The Object argument is ignored.
        return IncludeUntargetable ? this.EnemyUnits : this.EnemyAutoUnits;
    }

    public int GetNumberOfMyShipsOfType( int PlayerNumber, ForegroundObjectType Type )
    {
        // The count is a linear pass over AlliedUnits, counting units that match both the player
        // number and the type. A player with no allied units here gives 0.
        int count = 0;
        for ( int i = 0; i < this.AlliedUnits.Count; i++ )
        {
            if ( this.AlliedUnits[i].UnitData.PlayerNumber == PlayerNumber && this.AlliedUnits[i].UnitData.Immutable.Type == Type )
                count++;
        }
        return count;
    }

    public int GetNumberOfAlliedShipsOfType( ForegroundObjectType Type )
    {
        // Like GetNumberOfMyShipsOfType, but any allied player's units match, so only the type is
        // checked.
        int count = 0;
        for ( int i = 0; i < this.AlliedUnits.Count; i++ )
        {
            if ( this.AlliedUnits[i].UnitData.Immutable.Type == Type )
                count++;
        }
        return count;
    }
}

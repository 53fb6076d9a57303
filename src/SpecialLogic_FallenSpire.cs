using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The fallen spire campaign as a single shared instance. It keeps track of the story objects in
/// the galaxy (shards, cities, transceivers), marks survey markers that human ships are near each
/// second, tells whether a spire city may grow, and once the humans complete an exo-galactic
/// transceiver it moves to the exo-galactic attack: after a warning time the imperial spire sends
/// its assault fleet against the transceiver.
/// </summary>
public class SpecialLogic_FallenSpire
{
    public static SpecialLogic_FallenSpire Instance = new SpecialLogic_FallenSpire();
    private SpecialLogic_FallenSpire()
    {
    }

    private const int CurrentSerializationVersion = 1;
    private const int SURVEY_RANGE = 1500;
    private const int ASSAULT_WARNING_SECONDS = 60 * 20;
    private const int ASSAULT_WARNING_SECONDS_FOR_TESTING = 60;
    private const int DEFAULT_ASSAULT_FLEET_SIZE = 3;
    /// <summary>
    /// The imperial spire fields its assault fleet as the second AI player.
    /// </summary>
    private const int IMPERIAL_SPIRE_PLAYER = 9;

    /// <summary>
    /// Short timings for trying the campaign out (a cheat switches it).
    /// </summary>
    public bool UseTestTimingValues;
    public FallenSpireStage Stage = FallenSpireStage.ExoGalacticAttack - 1;
    public int AssaultFleetArrivesAtGameSecond = -1;
    public readonly HashSet<ForegroundObject> SurveyableObjectsSurveyedThisGameSecond = new HashSet<ForegroundObject>();

    private readonly Dictionary<ForegroundObjectType, List<ForegroundObject>> storyObjectsByType = new Dictionary<ForegroundObjectType, List<ForegroundObject>>();

    public void PerformClearEntireGameLogic()
    {
        this.Stage = FallenSpireStage.ExoGalacticAttack - 1;
        this.AssaultFleetArrivesAtGameSecond = -1;
        this.SurveyableObjectsSurveyedThisGameSecond.Clear();
        this.storyObjectsByType.Clear();
    }

    /// <summary>
    /// Written as "version,stage,assault second,test timing".
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( CurrentSerializationVersion );
        Builder.Append( ',' ).Append( (int)this.Stage );
        Builder.Append( ',' ).Append( this.AssaultFleetArrivesAtGameSecond );
        Builder.Append( ',' ).Append( this.UseTestTimingValues ? 1 : 0 );
    }

    public void ReadStateFromString( string SerializedString )
    {
        string[] pieces = SerializedString.Split( ',' );
        this.Stage = (FallenSpireStage)Convert.ToInt32( pieces[1] );
        this.AssaultFleetArrivesAtGameSecond = Convert.ToInt32( pieces[2] );
        this.UseTestTimingValues = pieces.Length > 3 && pieces[3] == "1";
    }

    #region Story objects
    public void PerformPostCreateLogicForObject( ForegroundObject Object )
    {
        ForegroundObjectType type = Object.UnitData.Immutable.Type;
        List<ForegroundObject> list;
        if ( !this.storyObjectsByType.TryGetValue( type, out list ) )
        {
            list = new List<ForegroundObject>();
            this.storyObjectsByType[type] = list;
        }
        if ( !list.Contains( Object ) )
            list.Add( Object );
    }

    public void PerformPreRemovalLogicForObject( ForegroundObject Object )
    {
        List<ForegroundObject> list;
        if ( this.storyObjectsByType.TryGetValue( Object.UnitData.Immutable.Type, out list ) )
            list.Remove( Object );
        this.SurveyableObjectsSurveyedThisGameSecond.Remove( Object );
    }

    /// <summary>
    /// How many story objects of the type are in the galaxy, not counting those still building.
    /// </summary>
    public int GetStoryRelatedUnitTypeCountExcludingSelfBuildingUnits( ForegroundObjectType Type )
    {
        List<ForegroundObject> list;
        if ( !this.storyObjectsByType.TryGetValue( Type, out list ) )
            return 0;
        int count = 0;
        for ( int i = 0; i < list.Count; i++ )
        {
            if ( !list[i].IsSelfBuilding )
                count++;
        }
        return count;
    }

    /// <summary>
    /// A damaged story object shows its health in percent over it; an undamaged one shows nothing
    /// (null).
    /// </summary>
    public string GetLabelForRenderHealthPhaseOfStoryRelatedObject( ForegroundObject Object )
    {
        int maxHealth = Object.UnitData.MaxHealth;
        if ( maxHealth <= 0 || Object.Health >= maxHealth )
            return null;
        return ( (long)Object.Health * 100 / maxHealth ) + "%";
    }

    /// <summary>
    /// A spire city cannot grow while an AI warp gate stands on its planet (blocked by the warp
    /// grid), nor while it is still building or its planet is not held by its own team (other
    /// blocker).
    /// </summary>
    public void GetCityGrowthBlockingFlags( ForegroundObject City, out bool BlockedByWarpGrid, out bool OtherGrowthBlocker )
    {
        BlockedByWarpGrid = false;
        OtherGrowthBlocker = false;
        Planet planet = City.CurrentPlanet;
        if ( planet == null || City.IsSelfBuilding || planet.ControllingPlayer < 0 || !Player.AreSameTeam( planet.ControllingPlayer, City.UnitData.PlayerNumber ) )
            OtherGrowthBlocker = true;
        if ( planet == null )
            return;
        for ( int i = 0; i < planet.FgWarpGates.Count; i++ )
        {
            if ( !Player.AreSameTeam( planet.FgWarpGates[i].UnitData.PlayerNumber, City.UnitData.PlayerNumber ) )
            {
                BlockedByWarpGrid = true;
                break;
            }
        }
    }

    /// <summary>
    /// The spire's weapons strengthen the showdown by one whole step once the exo-galactic attack
    /// has begun.
    /// </summary>
    public FInt GetSuperweaponMultiplierBasedOnCurrentState()
    {
        return this.Stage >= FallenSpireStage.ExoGalacticAttack ? FInt.One : FInt.Zero;
    }
    #endregion

    public void PerformPerGameSecondMainThreadLogic()
    {
        MarkSurveyedObjects();

        if ( this.Stage < FallenSpireStage.ExoGalacticAttack )
        {
            ForegroundObject transceiver = GetCompletedHumanTransceiver();
            if ( transceiver == null )
                return;
            this.Stage = FallenSpireStage.ExoGalacticAttack;
            this.AssaultFleetArrivesAtGameSecond = Game.Instance.GameSecond + ( this.UseTestTimingValues ? ASSAULT_WARNING_SECONDS_FOR_TESTING : ASSAULT_WARNING_SECONDS );
            return;
        }

        if ( this.AssaultFleetArrivesAtGameSecond < 0 || Game.Instance.GameSecond < this.AssaultFleetArrivesAtGameSecond )
            return;
        this.AssaultFleetArrivesAtGameSecond = -1;
        ForegroundObject target = GetCompletedHumanTransceiver();
        if ( target == null )
            target = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        if ( target != null && Game.Instance.IsGameHostNonSim )
            SpawnImperialSpireAssaultFleet( ForegroundObjectType.ImperialSpireSuperDreadnought, target, -1 );
    }

    private ForegroundObject GetCompletedHumanTransceiver()
    {
        List<ForegroundObject> list;
        if ( !this.storyObjectsByType.TryGetValue( ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver, out list ) )
            return null;
        for ( int i = 0; i < list.Count; i++ )
        {
            if ( !list[i].IsSelfBuilding && list[i].UnitData.PlayerNumber < 8 )
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// A survey marker counts as surveyed this second when a human ship is within survey range of
    /// it on its planet.
    /// </summary>
    private void MarkSurveyedObjects()
    {
        this.SurveyableObjectsSurveyedThisGameSecond.Clear();
        for ( int p = 0; p < Game.Instance.planets.Count; p++ )
        {
            List<ForegroundObject> units = Game.Instance.planets[p].FgPlayerUnits;
            for ( int i = 0; i < units.Count; i++ )
            {
                ForegroundObject marker = units[i];
                if ( marker.UnitData.Immutable.ShipType != ShipType.SurveyMarker )
                    continue;
                for ( int j = 0; j < units.Count; j++ )
                {
                    ForegroundObject ship = units[j];
                    if ( ship.UnitData.PlayerNumber >= 8 || ship.UnitData.Player == null || ship.UnitData.Player.Type == PlayerType.AI || ship.UnitData.MoveSpeed <= 0 )
                        continue;
                    if ( Mat.DistanceBetweenPoints( ship.LocationCenter, marker.LocationCenter ) <= SURVEY_RANGE )
                    {
                        this.SurveyableObjectsSurveyedThisGameSecond.Add( marker );
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends the imperial spire's assault fleet of the given type at the target's planet, coming in
    /// at the wormhole farthest from the target; a count below 1 sends the standard fleet.
    /// </summary>
    public void SpawnImperialSpireAssaultFleet( ForegroundObjectType Type, ForegroundObject Target, int Count )
    {
        if ( Target == null || Target.CurrentPlanet == null )
            return;
        if ( Count < 1 )
            Count = DEFAULT_ASSAULT_FLEET_SIZE;
        Planet planet = Target.CurrentPlanet;
        ZenmevelPoint entry = Target.LocationCenter;
        int farthest = -1;
        for ( int i = 0; i < planet.FgWormholes.Count; i++ )
        {
            int distance = Mat.DistanceBetweenPoints( planet.FgWormholes[i].LocationCenter, Target.LocationCenter );
            if ( distance > farthest )
            {
                farthest = distance;
                entry = planet.FgWormholes[i].LocationCenter;
            }
        }
        StringBuilder types = new StringBuilder();
        int totalShips = 0;
        EventAttackLogic.AddEntryToCompositionStringBuilder( types, Type, Count, ref totalShips );
        GameCommand command = GameCommand.Create( GameCommandType.SpawnEventAttack, false );
        command.Fill( -Count, IMPERIAL_SPIRE_PLAYER, planet.PlanetNumber, entry.X, entry.Y, Target.FGObjectNumber, types.ToString(), (int)ArmadaCoordinationType.CoordinateAgainstAllTargets );
        Game.Instance.RequestGameCommand( command );
    }

    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        if ( this.AssaultFleetArrivesAtGameSecond < 0 )
            return;
        int secondsLeft = Math.Max( 0, this.AssaultFleetArrivesAtGameSecond - Game.Instance.GameSecond );
        AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "ImperialSpireAssaultIncoming" ) + " " + Configuration.ToMinutesString( secondsLeft ), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
    }
}

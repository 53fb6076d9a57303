using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// An announced AI attack: the ships that come out of the wormhole from FromPlanet on ToPlanet at
/// GameSecondToEmerge, or, for a cross-planet attack, the AI ships from all over the galaxy that then
/// set out for ToPlanet. A wave is kept both in the game's list and in its target planet's list
/// until it launches.
/// </summary>
public class InboundWave
{
    public readonly int FromPlanetNumber;
    public readonly int ToPlanetNumber;
    public readonly int GameSecondToEmerge;
    public readonly int PlayerNumber;
    public readonly string WaveSource;

    public ZenmevelSparseLookup<ForegroundObjectType, int> Units = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// The ships placed straight into the game at the wormhole.
    /// </summary>
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesForDirectAdd = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// The overflow past the wave fleet size, which arrives packed in carriers.
    /// </summary>
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesForCarrierAdd = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    public bool IsCrossPlanetAttack;
    public bool IsFinalCPA;
    public FInt OverrideNumberOfShipsForCPA = FInt.Zero;

    private const int MaxLaunchTries = 3;
    private const int ShipsPerCarrier = 100;
    private int failedLaunchTries;

    public InboundWave( int FromPlanetNumber, int ToPlanetNumber, int GameSecondToEmerge, int PlayerNumber, string WaveSource )
    {
        this.FromPlanetNumber = FromPlanetNumber;
        this.ToPlanetNumber = ToPlanetNumber;
        this.GameSecondToEmerge = GameSecondToEmerge;
        this.PlayerNumber = PlayerNumber;
        this.WaveSource = WaveSource == null ? string.Empty : WaveSource;
    }

    public Planet FromPlanet
    {
        get { return Game.Instance.planets[this.FromPlanetNumber]; }
    }

    public Planet ToPlanet
    {
        get { return Game.Instance.planets[this.ToPlanetNumber]; }
    }

    public int TotalShipsInWave
    {
        get
        {
            if ( this.IsCrossPlanetAttack )
                return this.OverrideNumberOfShipsForCPA.IntValue;
            int total = 0;
            for ( int i = 0; i < this.Units.GetPairCount(); i++ )
                total += this.Units.GetPairByIndex( i ).Value;
            return total;
        }
    }

    /// <summary>
    /// The type when the whole wave is of one ship type, for the details on mouseover; None
    /// otherwise.
    /// </summary>
    public ForegroundObjectType WaveSingleFleetShipType
    {
        get
        {
            if ( this.Units.GetPairCount() == 1 )
                return this.Units.GetPairByIndex( 0 ).Key;
            return ForegroundObjectType.None;
        }
    }

    public string GetWaveAlertString()
    {
        StringBuilder builder = new StringBuilder();
        if ( this.IsCrossPlanetAttack )
            builder.Append( Language.Current.GetValue( "CrossPlanetAttack" ) ).Append( ' ' ).Append( this.TotalShipsInWave );
        else
            builder.Append( this.TotalShipsInWave ).Append( ' ' ).Append( Language.Header_wave ).Append( ' ' ).Append( this.ToPlanet.Name );
        if ( this.WaveSource.Length > 0 )
            builder.Append( " (" ).Append( this.WaveSource ).Append( ')' );
        builder.Append( ' ' ).Append( Configuration.ToMinutesString( Math.Max( 0, this.GameSecondToEmerge - Game.Instance.GameSecond ) ) );
        return builder.ToString();
    }

    #region Launch
    /// <summary>
    /// Called each second; once the wave is due it launches. A wave that cannot launch (no wormhole
    /// to come out of) tries again the next seconds and is dropped after three tries. Returns true
    /// when the wave has left the lists.
    /// </summary>
    public bool CheckWave()
    {
        if ( Game.Instance.GameSecond < this.GameSecondToEmerge )
            return false;
        bool launched = this.IsCrossPlanetAttack ? LaunchCrossPlanetAttack() : LaunchAtWormhole();
        if ( !launched )
        {
            this.failedLaunchTries++;
            if ( this.failedLaunchTries < MaxLaunchTries )
                return false;
        }
        this.ToPlanet.InboundWaves.Remove( this );
        Game.Instance.InboundWaves.Remove( this );
        Game.Instance.InboundWavesSorted = null;
        return true;
    }

    private bool LaunchAtWormhole()
    {
        Planet toPlanet = this.ToPlanet;
        OtherObject exit = null;
        for ( int i = 0; i < toPlanet.FgWormholes.Count; i++ )
        {
            OtherObject wormhole = toPlanet.FgWormholes[i];
            if ( exit == null || wormhole.MobileData.WormholeData.WormholeEndpoint == this.FromPlanet )
                exit = wormhole;
        }
        if ( exit == null )
            return false;
        int x = exit.LocationCenter.X;
        int y = exit.LocationCenter.Y;

        for ( int i = 0; i < this.TypesForDirectAdd.GetPairCount(); i++ )
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesForDirectAdd.GetPairByIndex( i );
            for ( int j = 0; j < pair.Value; j++ )
                AddShip( pair.Key, x, y );
        }

        ForegroundObject carrier = null;
        for ( int i = 0; i < this.TypesForCarrierAdd.GetPairCount(); i++ )
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesForCarrierAdd.GetPairByIndex( i );
            for ( int j = 0; j < pair.Value; j++ )
            {
                if ( carrier == null || carrier.BarracksContainedUnits.Count >= ShipsPerCarrier )
                {
                    carrier = AddShip( ForegroundObjectType.AICarrier, x, y );
                    if ( carrier == null )
                        break;
                    if ( carrier.BarracksContainedUnits == null )
                        carrier.BarracksContainedUnits = new List<ForegroundObjectType>();
                }
                carrier.BarracksContainedUnits.Add( pair.Key );
            }
        }
        return true;
    }

    private ForegroundObject AddShip( ForegroundObjectType Type, int X, int Y )
    {
        AddFGObjectFailureReason reason;
        Game.Instance.GlobalLastFGObjectNumber++;
        return Game.Instance.AddFgObject( Game.Instance.GlobalLastFGObjectNumber, X, Y, this.ToPlanet, Type, this.PlayerNumber, false, false, false, true, false, true, false,
            ActionStatus.Normal, null, -1, false, false, false, false, null, out reason );
    }

    /// <summary>
    /// Sends up to OverrideNumberOfShipsForCPA of the player's mobile military from the other
    /// planets along the shortest wormhole path to the target.
    /// </summary>
    private bool LaunchCrossPlanetAttack()
    {
        Planet target = this.ToPlanet;
        int remaining = this.OverrideNumberOfShipsForCPA.IntValue;
        for ( int p = 0; p < Game.Instance.planets.Count && remaining > 0; p++ )
        {
            Planet planet = Game.Instance.planets[p];
            if ( planet == target || planet.TeamUnits[1] == null )
                continue;
            List<ForegroundObject> military = planet.TeamUnits[1].AlliedMobileMilitary;
            List<Planet> path = null;
            for ( int i = 0; i < military.Count && remaining > 0; i++ )
            {
                ForegroundObject unit = military[i];
                if ( unit.UnitData.PlayerNumber != this.PlayerNumber || unit.IsSelfBuilding || unit.CurrentPlanet != planet )
                    continue;
                if ( path == null )
                    path = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim( planet, target, this.PlayerNumber, true, false, true, false, false );
                if ( path.Count == 0 )
                    break;
                unit.ClearCommands( true, false, false, true );
                for ( int j = 0; j < path.Count; j++ )
                {
                    if ( path[j] == planet )
                        continue;
                    UnitCommand command = UnitCommand.Create();
                    command.Fill( UnitCommandType.Wormhole, path[j].PlanetNumber, 1, 0 );
                    unit.AddCommand( command, false, false );
                }
                remaining--;
            }
        }
        return true;
    }
    #endregion

    #region Text Form
    /// <summary>
    /// The wave as one line with no ':' or '|' in it, so it fits in the planet's saved state:
    /// "from,to,second,player,cross,final,override raw,source,units,direct,carrier", each ship list
    /// written as type*count pairs joined with '/'.
    /// </summary>
    public string GetCommaString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append( this.FromPlanetNumber ).Append( ',' );
        builder.Append( this.ToPlanetNumber ).Append( ',' );
        builder.Append( this.GameSecondToEmerge ).Append( ',' );
        builder.Append( this.PlayerNumber ).Append( ',' );
        builder.Append( this.IsCrossPlanetAttack ? 1 : 0 ).Append( ',' );
        builder.Append( this.IsFinalCPA ? 1 : 0 ).Append( ',' );
        builder.Append( this.OverrideNumberOfShipsForCPA.RawValue ).Append( ',' );
        builder.Append( this.WaveSource.Replace( ",", " " ).Replace( ":", " " ).Replace( "|", " " ) ).Append( ',' );
        AppendLookup( builder, this.Units );
        builder.Append( ',' );
        AppendLookup( builder, this.TypesForDirectAdd );
        builder.Append( ',' );
        AppendLookup( builder, this.TypesForCarrierAdd );
        return builder.ToString();
    }

    private static void AppendLookup( StringBuilder Builder, ZenmevelSparseLookup<ForegroundObjectType, int> Lookup )
    {
        for ( int i = 0; i < Lookup.GetPairCount(); i++ )
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = Lookup.GetPairByIndex( i );
            if ( i > 0 )
                Builder.Append( '/' );
            Builder.Append( (int)pair.Key ).Append( '*' ).Append( pair.Value );
        }
    }

    private static void ReadLookup( string Text, ZenmevelSparseLookup<ForegroundObjectType, int> Lookup )
    {
        if ( Text.Length == 0 )
            return;
        string[] pairs = Text.Split( '/' );
        for ( int i = 0; i < pairs.Length; i++ )
        {
            string[] parts = pairs[i].Split( '*' );
            Lookup.SetItemForKey( (ForegroundObjectType)Convert.ToInt32( parts[0] ), Convert.ToInt32( parts[1] ) );
        }
    }

    /// <summary>
    /// Reads what GetCommaString wrote; text that does not read back gives null.
    /// </summary>
    public static InboundWave ReadCommaString( string Text )
    {
        string[] parts = Text.Split( ',' );
        if ( parts.Length < 11 )
            return null;
        InboundWave wave = new InboundWave( Convert.ToInt32( parts[0] ), Convert.ToInt32( parts[1] ), Convert.ToInt32( parts[2] ), Convert.ToInt32( parts[3] ), parts[7] );
        wave.IsCrossPlanetAttack = parts[4] == "1";
        wave.IsFinalCPA = parts[5] == "1";
        wave.OverrideNumberOfShipsForCPA = FInt.Create( Convert.ToInt64( parts[6] ), false );
        ReadLookup( parts[8], wave.Units );
        ReadLookup( parts[9], wave.TypesForDirectAdd );
        ReadLookup( parts[10], wave.TypesForCarrierAdd );
        return wave;
    }
    #endregion
}

using System;
using System.Collections.Generic;

/// <summary>
/// One player's own units on one planet, with the lists the planet display reads. Only units of
/// this player are taken; slots with no player in them get no units at all.
/// </summary>
public class PlanetUnitHumanRollup : PlanetUnitLists
{
    public readonly int PlayerNumber;
    public readonly Planet Planet;

    public List<ForegroundObject> Units = new List<ForegroundObject>();
    public List<ForegroundObject> MyRemains = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyMobileScouts = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyUnofficialMobileMilitary = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyScienceLabs = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyConstructors = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMyStarships = new List<ForegroundObject>();

    public PlanetUnitHumanRollup( int PlayerNumber, Planet Planet )
    {
        this.PlayerNumber = PlayerNumber;
        this.Planet = Planet;
        this.SetLists( this.Units, new List<ForegroundObject>[] { Units, MyRemains, HumanMyMobileScouts, HumanMyUnofficialMobileMilitary,
            HumanMyScienceLabs, HumanMyConstructors, HumanMyStarships } );
    }

    /// <summary>
    /// True while the player slot is open or closed, so no one plays in it.
    /// </summary>
    public bool IsEmptyPlayer
    {
        get
        {
            if ( Game.Instance.players == null || this.PlayerNumber >= Game.Instance.players.Length )
                return true;
            Player player = Game.Instance.players[this.PlayerNumber];
            return player == null || player.Type == PlayerType.Open || player.Type == PlayerType.Closed;
        }
    }

    public void AddShip( ForegroundObject unit )
    {
        if ( unit == null || unit.UnitData.PlayerNumber != this.PlayerNumber || this.Units.Contains( unit ) )
            return;
        ForegroundUnitTypeImmutable data = unit.UnitData.Immutable;
        this.Units.Add( unit );
        if ( data.ShipType == ShipType.Remains )
            this.MyRemains.Add( unit );
        if ( data.IsScout && unit.UnitData.MoveSpeed > 0 )
            this.HumanMyMobileScouts.Add( unit );
        if ( data.IsUnofficialMobileMilitary )
            this.HumanMyUnofficialMobileMilitary.Add( unit );
        if ( data.ShipType == ShipType.Science )
            this.HumanMyScienceLabs.Add( unit );
        if ( data.ShipType == ShipType.Constructor )
            this.HumanMyConstructors.Add( unit );
        if ( data.IsStarship )
            this.HumanMyStarships.Add( unit );
    }
}

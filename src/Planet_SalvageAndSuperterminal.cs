using System;
using System.Collections.Generic;

/// <summary>
/// What the humans' harvesters make of the planet's salvage, and the AI's answer to a
/// superterminal hack on the planet.
/// </summary>
public partial class Planet
{
    /// <summary>
    /// The share of processed salvage that becomes metal: the share of the planet's metal spots
    /// that human harvesters hold, so a planet with every spot harvested converts it all. Zero on a
    /// planet that no human controls.
    /// </summary>
    public FInt GetHumanSalvageRate()
    {
        if ( this.ControllingPlayer < 0 || Player.PlayerToTeam( this.ControllingPlayer, true ) != Player.HUMAN_TEAM )
            return Mat.Zero;
        if ( this.FgEnergyCapsules.Count <= 0 )
            return Mat.Zero;
        int humanHarvesters = 0;
        for ( int i = 0; i < this.FgMetalHarvesters.Count; i++ )
        {
            if ( this.FgMetalHarvesters[i].UnitData.Player.Type != PlayerType.AI )
                humanHarvesters++;
        }
        if ( humanHarvesters >= this.FgEnergyCapsules.Count )
            return Mat.One;
        return (FInt)humanHarvesters / this.FgEnergyCapsules.Count;
    }

    /// <summary>
    /// One response to a superterminal tick: the AI that holds the planet (else the first AI)
    /// spawns ships from its normal buy list of the planet's tier around Location, until the
    /// superterminal spawn strength is spent. Only the host sends the buy commands. A response
    /// after the superterminal died uses up one of the ticks left to do.
    /// </summary>
    public void DoSuperterminalHackResponseTick( ZenmevelPoint Location, ref int AbilityRechargeSeconds, bool IsPostResponse )
    {
        if ( IsPostResponse && this.SuperterminalTicksToDoAfterSuperterminalDies > 0 )
            this.SuperterminalTicksToDoAfterSuperterminalDies--;

        Player aiPlayer = Game.Instance.players[8];
        if ( this.OrbitalCommandStation != null && this.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
            aiPlayer = this.OrbitalCommandStation.UnitData.Player;

        int tierLevelToUse = aiPlayer.AITechLevel + 1;
        if ( this.IsCoreAIPlanet || this.PlayerHomePlanet >= 0 || tierLevelToUse > 5 )
            tierLevelToUse = 5;
        Buy buy = aiPlayer.GetBuyForRoll( Hacking_WildRollResultType.SwitchBackToNormalSpawn, tierLevelToUse );
        if ( buy == null || buy.SubTypes.Count <= 0 )
            return;

        FInt spawnStrength = HackingLogic.Instance.GetSuperterminalHackSpawnStrength( true, IsPostResponse );
        // Draws random types until the strength is spent; the last one may overshoot.
        int spawned = 0;
        while ( spawnStrength > Mat.Zero )
        {
            ForegroundObjectType type = buy.SubTypes[Game.Instance.GameRandomSim.Next( 0, buy.SubTypes.Count )];
            FInt unitStrength = aiPlayer.UnitTypes[(int)type].StrengthIgnoringMark;
            if ( unitStrength <= Mat.Zero )
                break;
            spawnStrength -= unitStrength;
            if ( Game.Instance.IsGameHostNonSim )
            {
                // Eight ships to a ring, each ring 3500 farther out.
                ZenmevelPoint offset = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, (FInt)( 3500 * ( 1 + spawned / 8 ) ), (FInt)( 45 * ( spawned % 8 ) ) );
                GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                command.Fill( -1, (int)type, aiPlayer.Number, this.PlanetNumber, Location.X + offset.X, Location.Y + offset.Y, -165 ); //hacking priority, as these are hacking responses
                Game.Instance.RequestGameCommand( command );
            }
            spawned++;
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AI naming and command stations, team-wide bonus unlocks, per-player alerts and the bookkeeping
/// around each construction event.
/// </summary>
public partial class Player
{
    /// <summary>
    /// "Type (difficulty)", with either part replaced by the hidden-by-preset text.
    /// </summary>
    public string ComputeAIPlayerName( bool HideAIType, bool HideAIDifficulty )
    {
        string typeText = HideAIType ? Language.Current.GetValue( "HiddenByPreset_InlineShort" ) : this.AITypeData.Name;
        string difficultyText = HideAIDifficulty
            ? Language.Current.GetValue( "HiddenByPreset_InlineShort" )
            : Language.Current.GetValue( "AIDifficulty_" + this.AIDifficulty.ToDoubleNonSim().ToString( "0.#" ) );
        return typeText + " (" + difficultyText + ")";
    }

    public ForegroundObjectType AIPlayersOnly_GetHomeCommandStationType()
    {
        return this.AITypeData.HomeCommandStationType;
    }

    /// <summary>
    /// The AI type's own station if it has one, else the planet subcommander's pick for the
    /// planet's mark, else the normal subcommander's.
    /// </summary>
    public ForegroundObjectType AIPlayersOnly_GetNormalOrbitalCommandStationType( Planet Planet, MersenneTwister Random )
    {
        if ( this.AITypeData.OverridingNonHomeCommandStationType != ForegroundObjectType.None )
            return this.AITypeData.OverridingNonHomeCommandStationType;
        ForegroundObjectType result = ForegroundObjectType.None;
        if ( Planet.SubcommanderType != AISubcommanderType.None )
            result = AISubcommanderTypeData.Lookup[(int)Planet.SubcommanderType].GetCommandStationType( Planet, Random );
        if ( result == ForegroundObjectType.None )
            result = AISubcommanderTypeData.Lookup[(int)AISubcommanderType.Normal].GetCommandStationType( Planet, Random );
        return result;
    }

    /// <summary>
    /// Unlocks the bonus type for every human in the game on this player's team, and tells them
    /// unless Silently.
    /// </summary>
    public void UnlockSpecificBonusUnitTypeForPlayerTeam( Planet SourcePlanet, ShipType ShipType, bool UnlockTechIIForFree, bool Silently )
    {
        bool anyUnlocked = false;
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player player = Game.Instance.players[i];
            if ( !AreSameTeam( player.Number, this.Number ) || !player.GetIsHumanPlayerInTheGame() )
                continue;
            if ( player.UnlockBonusShipType( ShipType, UnlockTechIIForFree ) )
                anyUnlocked = true;
        }
        if ( anyUnlocked && !Silently )
            ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( string.Empty, Language.Current.GetValue( "ShipUnlocked" ) + ShipTypeData.Dictionary[(int)ShipType].Name, FontType.ChatText, ColorMath.Gold ) );
    }

    /// <summary>
    /// Alerts about this player that the player whose UI this process shows should see: its own
    /// energy shortage, and salvage an AI is holding for a reprisal wave.
    /// </summary>
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
        if ( this.Type == PlayerType.AI )
        {
            if ( this.AISalvage > 0 )
                AlertList.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "AISalvageAlert" ), this.Name, this.AISalvage ), ColorMath.LightRed, (Planet)null ) );
            return;
        }
        if ( this.Number != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
            return;
        if ( this.IsShortOnEnergy )
            AlertList.Add( new IncomingWaveInfo( Language.InsufEnergy, ColorMath.LightRed, (Planet)null ) );
    }

    /// <summary>
    /// The metal out counted up to the end of the last construction events.
    /// </summary>
    private FInt metalOutAfterLastConstructionEvents = Mat.Zero;

    /// <summary>
    /// Runs for every player before any construction event of the turn. At the first event of a
    /// new game second, the metal out of the second before (its upkeep and construction) becomes
    /// the shown figure, and only the upkeep this second's resource event has already added stays
    /// counted. Helpers charge their spending to their own player, so this must not run in the
    /// middle of the events.
    /// </summary>
    public void PreCompileConstructionEventData()
    {
        if ( this.LastConstructionEventGameSecond == Game.Instance.GameSecond )
            return;
        this.LastActualMetalOutPerEvent = this.metalOutAfterLastConstructionEvents;
        this.CurrentActualMetalOutPerEvent -= this.metalOutAfterLastConstructionEvents;
        this.metalOutAfterLastConstructionEvents = Mat.Zero;
    }

    /// <summary>
    /// Runs for every player after all construction events of the turn.
    /// </summary>
    public void PostCompileConstructionEventData()
    {
        this.LastConstructionEventGameSecond = Game.Instance.GameSecond;
        this.metalOutAfterLastConstructionEvents = this.CurrentActualMetalOutPerEvent;
    }
}

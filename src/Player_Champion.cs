using System;
using System.Collections.Generic;

/// <summary>
/// The champion of the free agent roles: experience and levels, the module unlock points each
/// level brings, the shadow capacitor its abilities draw on, and its respawn.
/// </summary>
public partial class Player
{
    private const int ExperiencePerLevelStep = 500;
    private const int ShadowCapacitorBase = 100;
    private const int ShadowCapacitorPerLevel = 10;
    private const int SecondsBetweenRespawns = 60;

    /// <summary>
    /// Reaching level L takes 500 * L * (L - 1) points in all: 1000 for level 2, 3000 for level 3.
    /// </summary>
    private static int GetExperiencePointsRequiredForLevel( int Level )
    {
        if ( Level <= 1 )
            return 0;
        long result = (long)ExperiencePerLevelStep * Level * ( Level - 1 );
        if ( result > int.MaxValue )
            return int.MaxValue;
        return (int)result;
    }

    public int GetNumberOfExperiencePointsRequiredForPreviousLevel()
    {
        return GetExperiencePointsRequiredForLevel( this.ExperienceLevel );
    }

    public int GetNumberOfExperiencePointsRequiredForNextLevel()
    {
        return GetExperiencePointsRequiredForLevel( this.ExperienceLevel + 1 );
    }

    /// <summary>
    /// Adds the points and raises the level past every threshold they cross.
    /// </summary>
    public void GainExperience( int Points )
    {
        if ( Points <= 0 )
            return;
        if ( this.ExperiencePoints > int.MaxValue - Points )
            this.ExperiencePoints = int.MaxValue;
        else
            this.ExperiencePoints += Points;
        if ( this.ExperienceLevel < 1 )
            this.ExperienceLevel = 1;
        while ( this.GetNumberOfExperiencePointsRequiredForNextLevel() < int.MaxValue
             && this.ExperiencePoints >= this.GetNumberOfExperiencePointsRequiredForNextLevel() )
            this.ExperienceLevel++;
    }

    /// <summary>
    /// One point per level past the first, less what has been spent on module unlocks.
    /// </summary>
    public int GetAvailableModuleUnlockPoints()
    {
        int result = this.ExperienceLevel - 1 - this.SpentModuleUnlockPoints;
        return result < 0 ? 0 : result;
    }

    public int GetMaxStoredShadowCapacitor()
    {
        int level = this.ExperienceLevel < 1 ? 1 : this.ExperienceLevel;
        return ShadowCapacitorBase + ShadowCapacitorPerLevel * ( level - 1 );
    }

    /// <summary>
    /// Per resource event; only a player with a champion charges one.
    /// </summary>
    private int GetEffectiveShadowCapacitorRechargeRate()
    {
        if ( !this.GetShouldReceiveExperiencePoints() )
            return 0;
        return 1;
    }

    public ForegroundObject GetChampionUnit()
    {
        return this.HumanHeroShips.Count > 0 ? this.HumanHeroShips[0] : null;
    }

    public ForegroundObjectType GetStartingHeroUnitType()
    {
        if ( !this.GetShouldReceiveExperiencePoints() )
            return ForegroundObjectType.None;
        return this.CurrentlySelectedHeroUnitType;
    }

    private bool GetIsRespawnCooldownOver()
    {
        return Game.Instance.GameSecond - this.LastHomeCoreCreatedSecond >= SecondsBetweenRespawns;
    }

    public bool GetShouldRespawnHeroUnit()
    {
        return this.GetShouldReceiveExperiencePoints() && this.HumanHeroShips.Count == 0 && this.GetIsRespawnCooldownOver();
    }

    private ForegroundObjectType GetRespawnHeroType()
    {
        return this.CurrentlySelectedHeroUnitType;
    }

    /// <summary>
    /// A helper has no homeworld; it builds from a home core, which it gets once the game is under
    /// way and gets back after losing it.
    /// </summary>
    public bool GetShouldRespawnHumanHomeCommandStation()
    {
        if ( !this.GetIsSeatedHumanPlayer() || this.HumanPlayerRole != HumanPlayerRole.HelperOnly )
            return false;
        return this.CommandStationsHome.Count == 0 && this.GetIsRespawnCooldownOver();
    }

    /// <summary>
    /// Each home core after the first is a mark stronger, up to the third.
    /// </summary>
    private ForegroundObjectType GetRespawnHomeCommandStationType()
    {
        int level = this.LastHomeCoreLevel;
        if ( this.LastHomeCoreLevel < 2 )
            this.LastHomeCoreLevel++;
        switch ( level )
        {
            case 0:
                return ForegroundObjectType.OrbitalCommandStationHomeCore;
            case 1:
                return ForegroundObjectType.OrbitalCommandStationHomeCoreII;
            default:
                return ForegroundObjectType.OrbitalCommandStationHomeCoreIII;
        }
    }
}

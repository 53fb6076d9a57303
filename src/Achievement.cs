using System;
using System.Collections.Generic;

/// <summary>
/// The achievements a player profile can earn, and the checks that award them. A completed
/// achievement is written into the current profile with its date and the settings are saved. The
/// in-game ones are checked about once a minute for the player logged in on this machine, the
/// others when the game ends (or at once, for the ones the game awards directly).
/// </summary>
public class Achievement
{
    /// <summary>
    /// Knowledge the player must have stored, unspent, for the extreme knowledge saver.
    /// </summary>
    public const int EXTREME_KNOWLEDGE_SAVER_AMOUNT = 100000;
    /// <summary>
    /// Metal and knowledge the player must both have stored at once for maxed out resources.
    /// </summary>
    public const int MAXED_OUT_RESOURCES_AMOUNT = 1000000;

    public static readonly Dictionary<AchievementType, Achievement> Achievements = new Dictionary<AchievementType, Achievement>();

    public readonly AchievementType Type;
    public readonly AchievementLevel Level;
    public readonly bool IsToBeDisplayed;
    public readonly bool IsCheckedDuringTheGame;

    private Achievement( AchievementType Type, AchievementLevel Level, bool IsCheckedDuringTheGame )
    {
        this.Type = Type;
        this.Level = Level;
        this.IsToBeDisplayed = true;
        this.IsCheckedDuringTheGame = IsCheckedDuringTheGame;
    }

    public string Name
    {
        get { return Language.Current.GetValue( "Achievement_" + this.Type + "_Name" ); }
    }

    public string Description
    {
        get { return Language.Current.GetValue( "Achievement_" + this.Type + "_Description" ); }
    }

    /// <summary>
    /// Achievements are listed by name, so the grades of one achievement stay together.
    /// </summary>
    public string OrderName
    {
        get { return this.Type.ToString(); }
    }

    /// <summary>
    /// Fills the table once; the grade is the end of the type's name.
    /// </summary>
    public static void Initialize()
    {
        if ( Achievements.Count > 0 )
            return;
        for ( AchievementType type = AchievementType.Detrencher_Bronze; type < AchievementType.Length; type++ )
        {
            string name = type.ToString();
            AchievementLevel level = name.EndsWith( "_Gold" ) ? AchievementLevel.Gold : name.EndsWith( "_Silver" ) ? AchievementLevel.Silver : AchievementLevel.Bronze;
            Achievements[type] = new Achievement( type, level, name.Contains( "_Ingame_" ) );
        }
    }

    private static PlayerProfile GetProfile()
    {
        if ( Game.Instance == null || Game.Instance.GameSettings == null )
            return null;
        return Game.Instance.GameSettings.CurrentProfile;
    }

    /// <summary>
    /// With CountSteamToo, an achievement marked done on Steam also counts.
    /// </summary>
    public static bool GetIsAlreadyComplete( AchievementType Type, bool CountSteamToo )
    {
        PlayerProfile profile = GetProfile();
        if ( profile == null )
            return false;
        if ( profile.CompletedAchievements.ContainsKey( Type ) )
            return true;
        return CountSteamToo && profile.CompletedAchievementsSteam.ContainsKey( Type );
    }

    /// <summary>
    /// Records the achievement in the current profile, saves and tells the player; nothing happens
    /// without a profile, during a tutorial, or when it is already done.
    /// </summary>
    public static void ImmediatelyMarkComplete( AchievementType Type )
    {
        PlayerProfile profile = GetProfile();
        if ( profile == null || Game.Instance.CurrentTutorial != null || profile.CompletedAchievements.ContainsKey( Type ) )
            return;
        profile.CompletedAchievements[Type] = DateTime.Now;
        Game.Instance.GameSettings.SaveToDisk();
        Achievement data;
        if ( Achievements.TryGetValue( Type, out data ) )
            ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "AchievementUnlocked" ) + " " + data.Name );
    }

    public static void CheckSpecificIngameCompletion( AchievementType Type )
    {
        if ( GetIsAlreadyComplete( Type, false ) )
            return;
        Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
        if ( player == null || player.Type == PlayerType.AI )
            return;
        bool isComplete = false;
        switch ( Type )
        {
            case AchievementType.ExtremeKSaver_Ingame_Gold:
                isComplete = player.StoredKnowledge >= EXTREME_KNOWLEDGE_SAVER_AMOUNT;
                break;
            case AchievementType.MaxedOutResources_Ingame_Gold:
                isComplete = player.StoredMetal.IntValue >= MAXED_OUT_RESOURCES_AMOUNT && player.StoredKnowledge >= MAXED_OUT_RESOURCES_AMOUNT;
                break;
        }
        if ( isComplete )
            ImmediatelyMarkComplete( Type );
    }

    public static void CheckAllIngameCompletion()
    {
        foreach ( KeyValuePair<AchievementType, Achievement> pair in Achievements )
        {
            if ( pair.Value.IsCheckedDuringTheGame )
                CheckSpecificIngameCompletion( pair.Key );
        }
    }

    /// <summary>
    /// At the end of the game: the detrencher is earned by winning it.
    /// </summary>
    public static void CheckAllEndGameCompletion()
    {
        Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
        if ( player == null || player.Type == PlayerType.AI )
            return;
        if ( player.HasWon )
            ImmediatelyMarkComplete( AchievementType.Detrencher_Bronze );
    }
}

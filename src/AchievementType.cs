/// <summary>
/// An achievement. The value indexes the achievement table (Length slots) and is written to the
/// achievements file; loops start at Detrencher_Bronze.
/// </summary>
public enum AchievementType
{
    Detrencher_Bronze = 0,
    ExtremeKSaver_Ingame_Gold,
    MaxedOutResources_Ingame_Gold,
    EXP6_WonViaExodianBlade_Gold,
    Length,
}

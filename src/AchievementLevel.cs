/// <summary>
/// The grade of an achievement.
/// </summary>
public enum AchievementLevel
{
    Bronze,
    Silver,
    Gold,
}

/// <summary>
/// Which ship set a game uses. Values 0 to 2 get a ShipDifficultyData entry; the value is written
/// to save and settings files.
/// </summary>
public enum ShipDifficulty
{
    Simple = 0,
    Normal = 1,
    Complex = 2,
}

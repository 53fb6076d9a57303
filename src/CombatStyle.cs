/// <summary>
/// The combat speed setting of a game. Values 0 to 2 get a CombatStyleData entry; the value is
/// written to save and settings files.
/// </summary>
public enum CombatStyle
{
    Normal = 0,
    FastAndDangerous = 1,
    Blitz = 2,
}

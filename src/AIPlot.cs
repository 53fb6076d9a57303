/// <summary>
/// An optional AI behaviour module ("plot"). The value indexes the plot intensity arrays of
/// CurrentOptions and AIPlotData.Dictionary (Length slots), orders the plot list and is written to save
/// files; its name is the localization key. Some callers use the numbers: 0 is Avenger, 5 is the astro
/// train plot the Train_Master AI needs, 11 is warp relays. Defender and WrathOfNature are retired
/// (AIPlotData marks them with Expansion.Length).
/// </summary>
public enum AIPlot
{
    Avenger = 0,
    Defender = 1,
    WrathOfNature = 2,
    CounterAttackPosts = 3,
    EXP2_Subroutines = 4,
    AstroTrains = 5,
    EXP2_AdvancedSubroutines = 6,
    EXP3_Beachheads = 7,
    EXP5_Hunter = 8,
    EXP5_Shark = 9,
    EXP5_Shark_B = 10,
    WarpRelays = 11,
    EXP6_Preemption = 12,
    Length = 13,
}

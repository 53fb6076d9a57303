/// <summary>
/// An optional AI behaviour module ("plot"). The value indexes the plot intensity arrays of
/// CurrentOptions and AIPlotData.Dictionary (Length slots), orders the plot list, is written to save
/// files, and its name is the localization key. AIPlotData builds entries from Avenger on.
/// </summary>
public enum AIPlot
{
    Defender = 0,
    WrathOfNature = 1,
    Avenger = 2,
    AstroTrains,
    CounterAttackPosts,
    WarpRelays,
    EXP2_Subroutines,
    EXP2_AdvancedSubroutines,
    EXP3_Beachheads,
    EXP5_Hunter,
    EXP5_Shark,
    EXP5_Shark_B,
    EXP6_Preemption,
    Length,
}

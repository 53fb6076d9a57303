/// <summary>
/// The performance setting. PerformanceModeData builds one entry for each value from Insane to 6;
/// the value is written to the settings file.
/// </summary>
public enum PerformanceMode
{
    Insane = 0,
    VeryHigh,
    High,
    Average,
    Low,
    VeryLow,
    ExtremelyLow,
}

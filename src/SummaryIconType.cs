/// <summary>
/// The small icon a unit type gets in the planetary summary. The planetary summary sorts
/// descending on this value, so mobile units come before fixed ones.
/// </summary>
public enum SummaryIconType
{
    FixedMilitary = 0,
    FixedNonMilitary,
    MobileMilitary,
    MobileNonMilitary
}

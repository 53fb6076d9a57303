/// <summary>
/// Z-order tier of a queued window. Tiers are drawn from Bottom down to CenteredDarkness, so a
/// lower number ends up on top; the values must stay contiguous from 0 with Bottom last.
/// </summary>
public enum WindowOrderTier
{
    CenteredDarkness = 0,
    Tooltip = 1,
    Dropdown = 2,
    Top = 3,
    Bottom = 4
}

/// <summary>
/// How a text scenario condition compares two ints. Written to scenario files as a number.
/// </summary>
public enum TextScenarioIntComparisonType
{
    None = 0,
    EqualTo,
    NotEqualTo,
    LessThan,
    LessThanOrEqualTo,
    GreaterThan,
    GreaterThanOrEqualTo,
}

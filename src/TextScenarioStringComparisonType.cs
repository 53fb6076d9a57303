/// <summary>
/// How a text scenario condition compares two strings. Written to scenario files as a number.
/// </summary>
public enum TextScenarioStringComparisonType
{
    None = 0,
    EqualTo,
    NotEqualTo,
}

/// <summary>
/// An operator of a text scenario string expression. Written to scenario files as a number.
/// </summary>
public enum TextScenarioStringOperatorType
{
    None = 0,
    Concatenate,
}

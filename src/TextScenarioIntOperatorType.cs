/// <summary>
/// An operator of a text scenario int expression. Written to scenario files as a number.
/// </summary>
public enum TextScenarioIntOperatorType
{
    None = 0,
    Add,
    Subtract,
}

/// <summary>
/// The type of a text scenario variable. Written to scenario files as a number; the name is
/// the keyword of the scenario grammar.
/// </summary>
public enum TextScenarioVariableType
{
    None = 0,
    Int,
    String,
}

/// <summary>
/// A string a text scenario reads from the game state. Written to scenario files as a number.
/// </summary>
public enum TextScenarioStringGamestateInputType
{
    None = 0,
    EmptyString,
}

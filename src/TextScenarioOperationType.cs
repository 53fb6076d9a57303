/// <summary>
/// The kind of a text scenario operation. The value indexes TextScenarioOperationTypeData.Lookup
/// and is written to scenario files; the name is the keyword of the scenario grammar. Grammar 1
/// finds a keyword by counting from DeclareAndInitializeVariable up to 10, so every keyword follows it.
/// </summary>
public enum TextScenarioOperationType
{
    None = 0,
    DeclareAndInitializeVariable,
    ChangeLobby,
    ChangeVariable,
    DeclareNamedSequenceOfOperations,
    ExecuteNamedSequenceOfOperations,
    IfElseBranch,
    Loop,
    TerminateLoop,
    GoBackToStartOfLoop,
    TerminateScript,
}

/// <summary>
/// The kind of a text scenario operation. The value indexes TextScenarioOperationTypeData.Lookup
/// and is written to scenario files; the name is the keyword of the scenario grammar.
/// </summary>
public enum TextScenarioOperationType
{
    None = 0,
    ChangeLobby,
    ChangeVariable,
    DeclareAndInitializeVariable,
    DeclareNamedSequenceOfOperations,
    ExecuteNamedSequenceOfOperations,
    IfElseBranch,
    Loop,
    TerminateLoop,
    GoBackToStartOfLoop,
    TerminateScript,
}

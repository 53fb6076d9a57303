/// <summary>
/// One entry per text scenario operation type, looked up by the type's value; Initialize fills the
/// table once.
/// </summary>
public class TextScenarioOperationTypeData
{
    public static TextScenarioOperationTypeData[] Lookup = new TextScenarioOperationTypeData[(int)TextScenarioOperationType.TerminateScript + 1];
    private static bool HasInitialized = false;

    public readonly TextScenarioOperationType Type;

    private TextScenarioOperationTypeData( TextScenarioOperationType Type )
    {
        this.Type = Type;
    }

    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( int i = 0; i < Lookup.Length; i++ )
            Lookup[i] = new TextScenarioOperationTypeData( (TextScenarioOperationType)i );
    }
}

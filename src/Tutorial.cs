using System.Collections.Generic;

/// <summary>
/// A running tutorial: which one it is, how much the AI is held back during it, and the steps still
/// to complete, the current one first. Each game second the current step is checked, and a step
/// whose goal is met is removed so the next one becomes current.
/// </summary>
public class Tutorial
{
    /// <summary>
    /// One tutorial step: its number within the tutorial and the check that tells it is done.
    /// </summary>
    public class TutorialStep
    {
        public readonly int InternalStepNumber;
        public readonly System.Func<bool> IsComplete;

        public TutorialStep( int InternalStepNumber, System.Func<bool> IsComplete )
        {
            this.InternalStepNumber = InternalStepNumber;
            this.IsComplete = IsComplete;
        }
    }

    private static bool HasInitialized = false;

    public readonly TutorialType InternalTutorialNumber;
    public readonly TutorialLevel TutorialLevel;
    public readonly List<TutorialStep> Steps = new List<TutorialStep>();

    public Tutorial( TutorialType InternalTutorialNumber, TutorialLevel TutorialLevel )
    {
        this.InternalTutorialNumber = InternalTutorialNumber;
        this.TutorialLevel = TutorialLevel;
    }

    /// <summary>
    /// Called once at start-up with the other data tables; later calls do nothing.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
    }

    public void Process()
    {
        while ( this.Steps.Count > 0 && this.Steps[0].IsComplete() )
            this.Steps.RemoveAt( 0 );
    }
}

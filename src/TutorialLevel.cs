/// <summary>
/// Which tutorial is running.
/// </summary>
public enum TutorialLevel
{
    None,
}

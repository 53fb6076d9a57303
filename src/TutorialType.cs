/// <summary>
/// The kind of a tutorial. Sent to other machines as a number.
/// </summary>
public enum TutorialType
{
}

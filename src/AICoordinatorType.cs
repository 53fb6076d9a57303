/// <summary>
/// The kind of an AI coordinator.
/// </summary>
public enum AICoordinatorType
{
}

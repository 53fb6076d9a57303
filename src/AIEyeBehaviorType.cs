/// <summary>
/// Flags describing how an AI eye guard post behaves; tested with Contains. Length marks a unit
/// type that is not an eye.
/// </summary>
[System.Flags]
public enum AIEyeBehaviorType
{
    None = 0,
    StandardSpawning = 1,
    StandsDownWhenNotTriggered = 2,
    Length = 4,
}

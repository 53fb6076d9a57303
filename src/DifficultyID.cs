/// <summary>
/// A named difficulty step, passed where an int depth or level is expected. Hard is the hop depth
/// of a counter wave (the other counter wave caller passes 3 as well).
/// </summary>
public enum DifficultyID
{
    Hard = 3,
}

/// <summary>
/// The shader a queued sprite is drawn with. DelayedRenderer sorts by this value, so sprites of
/// one image are grouped by shader in this order. None draws nothing.
/// </summary>
public enum FinalShaderType
{
    None,
    Normal,
    Additive,
    AdditiveDouble,
    InverseAdditive,
    HSV,
    HSVAdditive,
    Experimental,
}

/// <summary>
/// How a queued sprite maps its texture: None is the whole image, Basic adds flips, skews and
/// sprite sheet UVs, and the Extended modes set the UV range from a draw size and offset.
/// </summary>
public enum UVUseType
{
    None,
    Basic,
    ExtendedTiled,
    ExtendedStretched,
}

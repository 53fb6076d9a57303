/// <summary>
/// How ColorMath.LayerTextureIntoTexture puts one texture onto another: CopyOver blends by the
/// source alpha, Diffuse multiplies the target by the source colour.
/// </summary>
public enum TextureLayerType
{
    CopyOver,
    Diffuse,
}

/// <summary>
/// Blend mode a sprite asks for; GameImage.GetFinalShaderType turns it into the FinalShaderType
/// that picks the material.
/// </summary>
public enum ShaderType
{
    Normal,
    Additive,
    AdditiveDouble,
}

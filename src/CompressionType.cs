/// <summary>
/// Texture compression applied when a GameImage is loaded.
/// </summary>
public enum CompressionType
{
    None,
}

using UnityEngine;

/// <summary>
/// Something the renderer can draw as a sprite: a whole GameImage, or one frame of a sprite sheet
/// (GameImageIndexer). Sizes are in pixels.
/// </summary>
public interface IGameImage
{
    /// <summary>
    /// Shared by everything drawn from the same texture, so draws can be grouped by it.
    /// </summary>
    int ID { get; }
    int SpriteWidth { get; }
    int SpriteHeight { get; }
    int SpriteHalfWidth { get; }
    int SpriteHalfHeight { get; }
    int DesiredImageSize { get; }
    float TextureScale { get; }
    bool IsTextureReady { get; }
    bool ShouldSkipSortingBasedOnShader { get; }
    bool ShouldInvertSortingBasedOnDrawOrder { get; }

    Texture2D GetTexture();

    /// <summary>
    /// True while the texture is not ready to draw; the image is then queued for loading.
    /// </summary>
    bool CheckIfNeedsToLoad();

    /// <summary>
    /// A material for this texture and shader from the per-frame pools, or null while the texture
    /// or the shader is not loaded, or for FinalShaderType.None.
    /// </summary>
    Material GetMaterial( FinalShaderType FinalShaderType, bool UseDrawMeshNow );
}

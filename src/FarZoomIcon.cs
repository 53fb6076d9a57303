using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit type's far zoom icon for one colour: the icon image, its border in IconColor, and an
/// optional overlay (a niche image) set OverlayYOffset pixels up from the bottom.
/// </summary>
public class FarZoomIcon
{
    public readonly Color IconColor;
    public readonly GameImage BorderImage;
    public readonly GameImage Image;
    public readonly GameImage OverlayImage;
    public readonly int OverlayYOffset;

    /// <summary>
    /// Textures for the GUI, one per icon colour (serialized) they were drawn in.
    /// </summary>
    private readonly Dictionary<int, ManyLayerTexture> guiTextures = new Dictionary<int, ManyLayerTexture>();

    private FarZoomIcon( Color IconColor, GameImage BorderImage, GameImage Image, GameImage OverlayImage, int OverlayYOffset )
    {
        this.IconColor = IconColor;
        this.BorderImage = BorderImage;
        this.Image = Image;
        this.OverlayImage = OverlayImage;
        this.OverlayYOffset = OverlayYOffset;
    }

    public static FarZoomIcon GetFarZoomIcon( Color IconColor, GameImage BorderImage, GameImage Image, GameImage OverlayImage, int OverlayYOffset )
    {
        return new FarZoomIcon( IconColor, BorderImage, Image, OverlayImage, OverlayYOffset );
    }

    /// <summary>
    /// Draws the icon in the GUI with its upper-left corner at X, Y: the image tinted by the colour
    /// that SerializedColor holds (see ColorMath.SerializeToInt), the border in IconColor, and the
    /// overlay centred across. Draws nothing until the images are loaded.
    /// </summary>
    public void RenderGUI( int X, int Y, int SerializedColor )
    {
        if ( this.Image == null )
            return;
        ManyLayerTexture texture;
        if ( !this.guiTextures.TryGetValue( SerializedColor, out texture ) )
        {
            int overlayLeft = 0;
            if ( this.OverlayImage != null )
                overlayLeft = ( this.Image.SpriteWidth - this.OverlayImage.SpriteWidth ) / 2;
            texture = ManyLayerTexture.CreateQuadLayer( this.Image, this.BorderImage, null, this.OverlayImage,
                ColorMath.DeserializeFromInt( SerializedColor ), this.IconColor, ColorMath.White, ColorMath.White,
                TextureLayerType.Diffuse, TextureLayerType.CopyOver, TextureLayerType.CopyOver, TextureLayerType.CopyOver,
                0f, 0f, 0f, 0f, false, false, false, overlayLeft, this.OverlayYOffset );
            this.guiTextures[SerializedColor] = texture;
        }
        Texture2D finalTexture = texture.FinalTexture;
        if ( finalTexture == null )
            return;
        Game.Instance.renderer.DrawGUITexture( finalTexture, X, Y );
    }
}

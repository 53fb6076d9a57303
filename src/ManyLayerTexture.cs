/*
 * Builds one composite Texture2D from up to four images, each optionally tinted, and caches it.
 * Reading FinalTexture calls TryCompile while the cache is null. TryCompile does nothing until
 * Image0 is set and every non-null image reports IsTextureReady; it asks unready images to load,
 * so a later read can succeed. Layers are drawn in order 0 to 3 onto a transparent texture sized
 * from Image0: first the plain image, then a colour mask blended with that layer's type and
 * factor. Only layer 3 is placed at an offset. The factory methods only fill fields, and changing
 * fields after the texture is built has no effect on it.
 */
using UnityEngine;
using System;

public class ManyLayerTexture {

  /// <summary>
  /// Image0 is required: without it TryCompile never builds. Its texture's width and height set the
  /// size of the final texture.
  /// </summary>
  public IGameImage Image0;
  public IGameImage Image1;
  public IGameImage Image2;
  public IGameImage Image3;

  public Color Image0Color = ColorMath.White;
  public Color Image1Color = ColorMath.White;
  public Color Image2Color = ColorMath.White;
  public Color Image3Color = ColorMath.White;

  public TextureLayerType Image0LayerType;
  public TextureLayerType Image1LayerType;
  public TextureLayerType Image2LayerType;
  public TextureLayerType Image3LayerType;

  public float Image0LayerFactor;
  public float Image1LayerFactor;
  public float Image2LayerFactor;
  public float Image3LayerFactor;

  /// <summary>
  /// When a LayerOnly flag is true, the image itself is not copied in and only its colour mask is
  /// layered. The mask is then made even when the colour is White.
  /// </summary>
  public bool Image1LayerOnly;
  public bool Image2LayerOnly;
  public bool Image3LayerOnly;

  /// <summary>
  /// Pixel offsets used only for layer 3, passed to both its copy and its mask; layers 0 to 2 are
  /// drawn without offsets.
  /// </summary>
  public int Layer3OffsetFromLeft;
  public int Layer3OffsetFromBottom;

  /// <summary>
  /// Cache for the built texture. It stays null until TryCompile finishes, and once it is set it is
  /// never rebuilt.
  /// </summary>
  private Texture2D finalTexture;

  public ManyLayerTexture() {
  }

  /// <summary>
  /// Can return null while Image0 is missing or any image is still loading. Each such read repeats
  /// the readiness check and the load requests, so callers should read again later rather than keep
  /// the null.
  /// </summary>
  public Texture2D FinalTexture {
    get {
      if ( this.finalTexture == null ) {
        TryCompile();
      }
      return finalTexture;
    }
  }



  public static ManyLayerTexture CreateTriLayer( GameImage Image0, GameImage Image1, GameImage Image2,
                                                 Color Image0Color, Color Image1Color, Color Image2Color,
                                                 TextureLayerType Image0LayerType, TextureLayerType Image1LayerType, TextureLayerType Image2LayerType,
                                                 float Image0LayerFactor, float Image1LayerFactor, float Image2LayerFactor,
                                                 bool Image1LayerOnly, bool Image2LayerOnly
                                               ) {

    return new ManyLayerTexture() {
      Image0 = Image0, Image1 = Image1, Image2 = Image2,

      Image0Color = Image0Color, Image1Color = Image1Color, Image2Color = Image2Color, 

      Image0LayerType = Image0LayerType, Image1LayerType = Image1LayerType, Image2LayerType = Image2LayerType,

      Image0LayerFactor = Image0LayerFactor, Image1LayerFactor = Image1LayerFactor, Image2LayerFactor = Image2LayerFactor,

      Image1LayerOnly = Image1LayerOnly, Image2LayerOnly = Image2LayerOnly,
    };
  }

  /// <summary>
  /// Unlike CreateTriLayer, Image0Color stays at its default White, so TryCompile copies Image0
  /// without a mask step. Image0LayerType and Image0LayerFactor keep their defaults.
  /// </summary>
  public static ManyLayerTexture CreateTriLayerMinusZero( GameImage Image0, GameImage Image1, GameImage Image2,
                                                  Color Image1Color, Color Image2Color,
                                                  TextureLayerType Image1LayerType, TextureLayerType Image2LayerType,
                                                  float Image1LayerFactor, float Image2LayerFactor,
                                                  bool Image1LayerOnly, bool Image2LayerOnly
                                                ) {

    return new ManyLayerTexture() {
      Image0 = Image0, Image1 = Image1, Image2 = Image2,

      Image1Color = Image1Color, Image2Color = Image2Color,

      Image1LayerType = Image1LayerType, Image2LayerType = Image2LayerType,

      Image1LayerFactor = Image1LayerFactor, Image2LayerFactor = Image2LayerFactor,

      Image1LayerOnly = Image1LayerOnly, Image2LayerOnly = Image2LayerOnly,
    };
  }


  /// <summary>
  /// Only the quad-layer factories set Image3 and the layer 3 offsets; the tri-layer ones leave
  /// Image3 null, so TryCompile skips layer 3.
  /// </summary>
  public static ManyLayerTexture CreateQuadLayer( GameImage Image0, GameImage Image1, GameImage Image2, GameImage Image3,
                                                 Color Image0Color, Color Image1Color, Color Image2Color, Color Image3Color,
                                                 TextureLayerType Image0LayerType, TextureLayerType Image1LayerType, TextureLayerType Image2LayerType, TextureLayerType Image3LayerType,
                                                 float Image0LayerFactor, float Image1LayerFactor, float Image2LayerFactor, float Image3LayerFactor,
                                                 bool Image1LayerOnly, bool Image2LayerOnly, bool Image3LayerOnly, int Layer3OffsetFromLeft, int Layer3OffsetFromBottom
                                               ) {

    return new ManyLayerTexture() {
      Image0 = Image0, Image1 = Image1, Image2 = Image2, Image3 = Image3,

      Image0Color = Image0Color, Image1Color = Image1Color, Image2Color = Image2Color, Image3Color = Image3Color,

      Image0LayerType = Image0LayerType, Image1LayerType = Image1LayerType, Image2LayerType = Image2LayerType, Image3LayerType = Image3LayerType,

      Image0LayerFactor = Image0LayerFactor, Image1LayerFactor = Image1LayerFactor, Image2LayerFactor = Image2LayerFactor, Image3LayerFactor = Image3LayerFactor,

      Image1LayerOnly = Image1LayerOnly, Image2LayerOnly = Image2LayerOnly, Image3LayerOnly = Image3LayerOnly,

      Layer3OffsetFromLeft = Layer3OffsetFromLeft, Layer3OffsetFromBottom = Layer3OffsetFromBottom,
    };
  }

  /// <summary>
  /// Same as CreateQuadLayer without Image0's colour settings, so Image0 is only copied. This
  /// overload takes IGameImage, while the other factories take GameImage.
  /// </summary>
  public static ManyLayerTexture CreateQuadLayerMinusZero( IGameImage Image0, IGameImage Image1, IGameImage Image2, IGameImage Image3,
                                                 Color Image1Color, Color Image2Color, Color Image3Color,
                                                 TextureLayerType Image1LayerType, TextureLayerType Image2LayerType, TextureLayerType Image3LayerType,
                                                 float Image1LayerFactor, float Image2LayerFactor, float Image3LayerFactor,
                                                 bool Image1LayerOnly, bool Image2LayerOnly, bool Image3LayerOnly, int Layer3OffsetFromLeft, int Layer3OffsetFromBottom
                                               ) {

    return new ManyLayerTexture() {
      Image0 = Image0, Image1 = Image1, Image2 = Image2, Image3 = Image3,

      Image1Color = Image1Color, Image2Color = Image2Color, Image3Color = Image3Color,

      Image1LayerType = Image1LayerType, Image2LayerType = Image2LayerType, Image3LayerType = Image3LayerType,

      Image1LayerFactor = Image1LayerFactor, Image2LayerFactor = Image2LayerFactor, Image3LayerFactor = Image3LayerFactor,

      Image1LayerOnly = Image1LayerOnly, Image2LayerOnly = Image2LayerOnly, Image3LayerOnly = Image3LayerOnly,

      Layer3OffsetFromLeft = Layer3OffsetFromLeft, Layer3OffsetFromBottom = Layer3OffsetFromBottom,
    };
  }


  private void TryCompile() {
    // Guards against building twice once the texture exists.
    if ( this.finalTexture != null ) {
      return;
    }
    if ( this.Image0 == null ) {
      return;
    }

    // Every image is checked instead of returning at the first unready one, so all of them get
    // their load request in the same call.
    bool readyToCreate = true;
    if ( !this.Image0.IsTextureReady ) {
      readyToCreate = false;
      this.Image0.CheckIfNeedsToLoad();
    }
    if ( this.Image1 != null && !this.Image1.IsTextureReady ) {
      readyToCreate = false;
      this.Image1.CheckIfNeedsToLoad();
    }
    if ( this.Image2 != null && !this.Image2.IsTextureReady ) {
      readyToCreate = false;
      this.Image2.CheckIfNeedsToLoad();
    }
    if ( this.Image3 != null && !this.Image3.IsTextureReady ) {
      readyToCreate = false;
      this.Image3.CheckIfNeedsToLoad();
    }
    if ( !readyToCreate ) { 
      return ; //we'll try again later, once they're loaded!
    }

    // The target starts fully transparent at Image0's size. Image0 is then layered in with
    // CopyOver, whose factor argument is given as 0.
    this.finalTexture = ColorMath.CreateColoredTexture( this.Image0.GetTexture().width, this.Image0.GetTexture().height, new Color( 0, 0, 0, 0 ), false );
    ColorMath.LayerTextureIntoTexture( this.Image0.GetTexture(), this.finalTexture, TextureLayerType.CopyOver, 0, true, false );
    
    // White counts as no tint: for the default colour no mask is made, and Image0LayerType and
    // Image0LayerFactor go unused.
    if ( this.Image0Color != ColorMath.White ) {
      Texture2D colorMask = ColorMath.CreateTextureColorMask( this.Image0.GetTexture(), this.Image0Color, false );
      // A null mask only skips the blend; the copy already made for this layer stays.
      if ( colorMask != null ) {
        ColorMath.LayerTextureIntoTexture( colorMask, this.finalTexture, this.Image0LayerType, this.Image0LayerFactor, true, false );
        // The mask is a temporary Texture2D, which holds its memory until destroyed; destroying it
        // right after the blend frees it.
        UnityEngine.Object.Destroy( colorMask );
      }
    }


    if ( this.Image1 != null ) {
      if ( !this.Image1LayerOnly ) {
        ColorMath.LayerTextureIntoTexture( this.Image1.GetTexture(), this.finalTexture, TextureLayerType.CopyOver, 0, true, false );
      }
      // LayerOnly forces the mask step even for White, since a layer-only image would otherwise
      // add nothing. For example, Image1LayerOnly true with Image1Color White skips the copy and
      // still blends a White mask using Image1LayerType and Image1LayerFactor.
      if ( this.Image1Color != ColorMath.White || this.Image1LayerOnly ) {
        Texture2D colorMask = ColorMath.CreateTextureColorMask( this.Image1.GetTexture(), this.Image1Color, false );
        if ( colorMask != null ) {
          ColorMath.LayerTextureIntoTexture( colorMask, this.finalTexture, this.Image1LayerType, this.Image1LayerFactor, true, false );
          UnityEngine.Object.Destroy( colorMask );
        }
      }
    }

    if ( this.Image2 != null ) {
      if ( !this.Image2LayerOnly ) {
        ColorMath.LayerTextureIntoTexture( this.Image2.GetTexture(), this.finalTexture, TextureLayerType.CopyOver, 0, true, false );
      }
      if ( this.Image2Color != ColorMath.White || this.Image2LayerOnly ) {
        Texture2D colorMask = ColorMath.CreateTextureColorMask( this.Image2.GetTexture(), this.Image2Color, false );
        if ( colorMask != null ) {
          ColorMath.LayerTextureIntoTexture( colorMask, this.finalTexture, this.Image2LayerType, this.Image2LayerFactor, true, false );
          UnityEngine.Object.Destroy( colorMask );
        }
      }
    }

    if ( this.Image3 != null ) {
      if ( !this.Image3LayerOnly ) {
        // Layer 3 uses the overload that takes offsets, so it lands at Layer3OffsetFromLeft,
        // Layer3OffsetFromBottom. The mask call below uses the same offsets, so copy and tint line
        // up.
        ColorMath.LayerTextureIntoTexture( this.Image3.GetTexture(), this.finalTexture, TextureLayerType.CopyOver, 0, true, this.Layer3OffsetFromLeft, this.Layer3OffsetFromBottom, false );
      }
      if ( this.Image3Color != ColorMath.White || this.Image3LayerOnly ) {
        Texture2D colorMask = ColorMath.CreateTextureColorMask( this.Image3.GetTexture(), this.Image3Color, false );
        if ( colorMask != null ) {
          ColorMath.LayerTextureIntoTexture( colorMask, this.finalTexture, this.Image3LayerType, this.Image3LayerFactor, true, this.Layer3OffsetFromLeft, this.Layer3OffsetFromBottom, false );
          UnityEngine.Object.Destroy( colorMask );
        }
      }
    }
  }
}

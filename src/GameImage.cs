using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// An image file loaded into a texture. Loading is queued (QueueForLoading) and then run by
/// Game.UpdateStreaming through StartLoading and CheckLoad, a few at a time. A file that cannot be
/// read gives a blank texture of the desired size, so missing art draws nothing rather than
/// stopping the game.
/// </summary>
public class GameImage : IGameImage
{
    #region Static
    /// <summary>
    /// Images waiting to load or loading. Game.UpdateStreaming starts them and removes them when
    /// done or failed.
    /// </summary>
    public static readonly List<GameImage> LoadingGameImages = new List<GameImage>();
    /// <summary>
    /// Loaded images by name, one dictionary per wrap mode; filled by Game.LoadImage.
    /// </summary>
    public static readonly Dictionary<string, GameImage> GameImagesClamp = new Dictionary<string, GameImage>();
    public static readonly Dictionary<string, GameImage> GameImagesRepeat = new Dictionary<string, GameImage>();
    private static readonly List<GameImage> allGameImages = new List<GameImage>();

    public static int LoadedTextureWWWs = 0;
    public static int LoadedTextureWWWErrors = 0;

    private static int nextID = 1;

    public static FinalShaderType GetFinalShaderType( ShaderType ShaderType )
    {
        switch ( ShaderType )
        {
            case ShaderType.Additive:
                return FinalShaderType.Additive;
            case ShaderType.AdditiveDouble:
                return FinalShaderType.AdditiveDouble;
            default:
                return FinalShaderType.Normal;
        }
    }

    /// <summary>
    /// Active: file images with a texture. Inactive: file images without one yet. Permanent: images
    /// made from a texture built in code. Custom: textures ColorMath has made.
    /// </summary>
    public static void CountImagesInUnmanagedMemory( out int ActiveCount, out int InactiveCount, out int PermanentCount, out int CustomCount )
    {
        ActiveCount = 0;
        InactiveCount = 0;
        PermanentCount = 0;
        for ( int i = 0; i < allGameImages.Count; i++ )
        {
            GameImage image = allGameImages[i];
            if ( image.isMadeFromTexture )
                PermanentCount++;
            else if ( image.Texture != null )
                ActiveCount++;
            else
                InactiveCount++;
        }
        CustomCount = ColorMath.CustomTextureCount;
    }
    #endregion

    public readonly int ID;
    /// <summary>
    /// The name the image was asked for by, such as "Images/Ships/Raider/1".
    /// </summary>
    public readonly string Filename;
    public readonly string FilePath;
    public readonly CompressionType Compression;
    public readonly TextureWrapMode WrapMode;
    public readonly bool IsHighPriorityLoad;

    public Texture2D Texture;
    public ShaderType PreferredShader = ShaderType.Normal;
    public bool IsCurrentlyLoading;
    public bool FailedToLoad;
    public bool ShouldSkipSortingBasedOnShader;
    public bool ShouldInvertSortingBasedOnDrawOrder;
    public float TextureScale = 1f;

    private int desiredImageSize;
    private bool isMadeFromTexture;
    private bool isBlankForMissingFile;
    private WWW www;

    /// <summary>
    /// An image read from FilePath (a .png) once it is loaded.
    /// </summary>
    public GameImage( string Filename, string FilePath, CompressionType Compression, bool IsHighPriorityLoad, TextureWrapMode WrapMode )
    {
        this.ID = nextID++;
        this.Filename = Filename;
        this.FilePath = FilePath;
        this.Compression = Compression;
        this.IsHighPriorityLoad = IsHighPriorityLoad;
        this.WrapMode = WrapMode;
        allGameImages.Add( this );
    }

    /// <summary>
    /// An image of a texture made in code; it is ready at once and never loads.
    /// </summary>
    public GameImage( string Filename, Texture2D Texture )
    {
        this.ID = nextID++;
        this.Filename = Filename;
        this.FilePath = string.Empty;
        this.Compression = CompressionType.None;
        this.WrapMode = TextureWrapMode.Clamp;
        this.Texture = Texture;
        this.isMadeFromTexture = true;
        allGameImages.Add( this );
    }

    #region Sizes
    /// <summary>
    /// The size the image is drawn at, both ways; 0 until set, and then the texture's own size
    /// is used.
    /// </summary>
    public int DesiredImageSize
    {
        get { return this.desiredImageSize; }
    }

    public void SetDesiredImageSize( int Size )
    {
        this.desiredImageSize = Size;
        // A blank stand-in made before the size was known is remade at the size.
        if ( this.isBlankForMissingFile && Size > 0 && this.Texture != null && this.Texture.width != Size )
            this.Texture = this.CreateBlankTexture();
    }

    public int ImageWidth
    {
        get
        {
            if ( this.Texture != null )
                return this.Texture.width;
            return this.desiredImageSize;
        }
    }

    public int ImageHeight
    {
        get
        {
            if ( this.Texture != null )
                return this.Texture.height;
            return this.desiredImageSize;
        }
    }

    public int SpriteWidth
    {
        get { return this.desiredImageSize > 0 ? this.desiredImageSize : this.ImageWidth; }
    }

    public int SpriteHeight
    {
        get { return this.desiredImageSize > 0 ? this.desiredImageSize : this.ImageHeight; }
    }

    public int SpriteHalfWidth
    {
        get { return this.SpriteWidth / 2; }
    }

    public int SpriteHalfHeight
    {
        get { return this.SpriteHeight / 2; }
    }
    #endregion

    #region Loading
    public bool IsTextureReady
    {
        get { return this.Texture != null; }
    }

    public Texture2D GetTexture()
    {
        return this.Texture;
    }

    /// <summary>
    /// Adds the image to LoadingGameImages unless it is loaded, loading, queued or failed.
    /// </summary>
    public void QueueForLoading()
    {
        if ( this.Texture != null || this.IsCurrentlyLoading || this.FailedToLoad )
            return;
        if ( LoadingGameImages.Contains( this ) )
            return;
        LoadingGameImages.Add( this );
    }

    public bool CheckIfNeedsToLoad()
    {
        if ( this.Texture != null )
            return false;
        this.QueueForLoading();
        return true;
    }

    /// <summary>
    /// Starts reading the file. Returns false when there is nothing to start or it could not be
    /// started; the latter marks the image FailedToLoad.
    /// </summary>
    public bool StartLoading()
    {
        if ( this.Texture != null || this.IsCurrentlyLoading || this.FailedToLoad )
            return false;
        try
        {
            this.www = new WWW( "file://" + Path.GetFullPath( this.FilePath ) );
            this.IsCurrentlyLoading = true;
            return true;
        }
        catch ( Exception e )
        {
            ZenmevelDebugging.ZenmevelDebugLog( "Could not start loading " + this.FilePath + ": " + e.Message, Verbosity.Silent );
            this.www = null;
            this.FailedToLoad = true;
            return false;
        }
    }

    /// <summary>
    /// Finishes a load whose file has been read. True when the image is done: it has a texture (or
    /// failed); false while it is still loading, or when it is not loading and has no texture.
    /// </summary>
    public bool CheckLoad()
    {
        if ( !this.IsCurrentlyLoading )
            return this.Texture != null || this.FailedToLoad;
        if ( !this.www.isDone )
            return false;

        try
        {
            LoadedTextureWWWs++;
            Texture2D texture = null;
            if ( string.IsNullOrEmpty( this.www.error ) && this.www.bytes != null && this.www.bytes.Length > 0 )
            {
                texture = new Texture2D( 2, 2 );
                if ( !texture.LoadImage( this.www.bytes ) )
                {
                    UnityEngine.Object.Destroy( texture );
                    texture = null;
                }
            }
            else
                LoadedTextureWWWErrors++;

            if ( texture == null )
            {
                texture = this.CreateBlankTexture();
                this.isBlankForMissingFile = true;
            }
            texture.wrapMode = this.WrapMode;
            this.Texture = texture;
        }
        catch ( Exception e )
        {
            ZenmevelDebugging.ZenmevelDebugLog( "Could not load " + this.FilePath + ": " + e.Message, Verbosity.Silent );
            this.FailedToLoad = true;
        }
        finally
        {
            this.www.Dispose();
            this.www = null;
            this.IsCurrentlyLoading = false;
        }
        return true;
    }

    private Texture2D CreateBlankTexture()
    {
        int size = this.desiredImageSize > 0 ? this.desiredImageSize : 1;
        Texture2D texture = new Texture2D( size, size );
        texture.wrapMode = this.WrapMode;
        return texture;
    }
    #endregion

    /// <summary>
    /// Takes the next material of the shader's per-frame pool and sets this texture on it.
    /// </summary>
    public Material GetMaterial( FinalShaderType FinalShaderType, bool UseDrawMeshNow )
    {
        if ( this.Texture == null )
            return null;

        Material mat;
        switch ( FinalShaderType )
        {
            case FinalShaderType.Normal:
                mat = UseDrawMeshNow ? DelayedRenderer.GetNextMatNormalImmediate() : DelayedRenderer.GetNextMatNormalDelayed();
                break;
            case FinalShaderType.Additive:
                mat = DelayedRenderer.GetNextMatAdditive();
                break;
            case FinalShaderType.AdditiveDouble:
                mat = DelayedRenderer.GetNextMatAdditiveDouble();
                break;
            case FinalShaderType.InverseAdditive:
                mat = DelayedRenderer.GetNextMatInverseAdditive();
                break;
            case FinalShaderType.HSV:
                mat = DelayedRenderer.GetNextMatHSV();
                break;
            case FinalShaderType.HSVAdditive:
                mat = DelayedRenderer.GetNextMatHSVAdditive();
                break;
            case FinalShaderType.Experimental:
                mat = DelayedRenderer.GetNextMatExperimental();
                break;
            default:
                return null;
        }
        if ( mat == null )
            return null;
        mat.mainTexture = this.Texture;
        return mat;
    }

    #region IGameImage
    int IGameImage.ID
    {
        get { return this.ID; }
    }

    float IGameImage.TextureScale
    {
        get { return this.TextureScale; }
    }

    bool IGameImage.ShouldSkipSortingBasedOnShader
    {
        get { return this.ShouldSkipSortingBasedOnShader; }
    }

    bool IGameImage.ShouldInvertSortingBasedOnDrawOrder
    {
        get { return this.ShouldInvertSortingBasedOnDrawOrder; }
    }
    #endregion
}

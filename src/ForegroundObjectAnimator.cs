using UnityEngine;

/// <summary>
/// The images of one kind of foreground object and the frame it is showing. Frames come from
/// BaseImageName: with MaxAnimationIndex 0 the single image BaseImageName, otherwise
/// BaseImageName1 to BaseImageNameN, or, with a SpriteDict, squares of SpriteDictImageSize pixels
/// read row by row from the top of the 1024x1024 sheets BaseImageName_Dict and _Dict2. The far
/// zoom images are FarZoomImageName/Icon and /Border, with /Icon32 and /Border32 as the small ones
/// when present.
/// </summary>
public class ForegroundObjectAnimator
{
    public const float FRAMES_PER_SECOND = 30f;
    public const int SPRITE_DICT_SHEET_SIZE = 1024;

    public readonly ForegroundObjectType Type;
    /// <summary>
    /// Shared by every object of the type and advanced once a frame by Game; other animators are
    /// advanced by their own object.
    /// </summary>
    public bool IsTypeBasedAnimator;

    public string BaseImageName = string.Empty;
    public string FarZoomImageName = string.Empty;
    public int MaxAnimationIndex;
    public int MaxAnimationSkipCount;
    /// <summary>
    /// A looping animation starts again at the first frame; the others run forward and back.
    /// Either way counter.HasHitEnd is set once the last frame has been passed.
    /// </summary>
    public bool IsAnimationLooping;
    public SpriteDict SpriteDict = SpriteDict.None;
    public int SpriteDictImageSize;
    public bool FarZoomImageRotates;
    public FInt FarZoomImageRotationOffsetRadians;
    public FInt FarZoomImageRotationOffsetDegrees;
    /// <summary>
    /// Objects whose image would be drawn narrower than this many pixels are skipped; 0 never skips.
    /// </summary>
    public int SkipIfSmallerThan;

    public IGameImage[] Images;
    /// <summary>
    /// The frame to draw now.
    /// </summary>
    public IGameImage Image;
    public GameImage ColorMaskImage;
    public GameImage FarZoomImage;
    public GameImage FarZoomBorderImage;
    public GameImage FarZoomImageSmall;
    public GameImage FarZoomBorderImageSmall;

    public Counter counter;
    /// <summary>
    /// Index of the frame last shown.
    /// </summary>
    public int LastAnimation;

    public ForegroundObjectAnimator( ForegroundObjectType Type )
    {
        this.Type = Type;
        this.counter = new Counter( FRAMES_PER_SECOND, 0, 1, false, false );
    }

    /// <summary>
    /// Finds the frames, the colour mask (when LoadColorMask) and the far zoom images (when
    /// IncludeFarZoomImages and a far zoom name is set), and sets the counter up for the frames.
    /// Images are taken from those already loaded; with LoadIfMissing the missing ones are loaded.
    /// </summary>
    public void InitializeImages( bool LoadColorMask, bool LoadIfMissing, bool IncludeFarZoomImages )
    {
        int frameCount = this.MaxAnimationIndex > 0 ? this.MaxAnimationIndex : 1;
        this.Images = new IGameImage[frameCount];

        if ( this.SpriteDict == SpriteDict.None )
        {
            if ( this.MaxAnimationIndex <= 0 )
                this.Images[0] = FindImage( this.BaseImageName, 0, LoadIfMissing );
            else
            {
                for ( int i = 0; i < frameCount; i++ )
                    this.Images[i] = FindImage( this.BaseImageName + ( i + 1 ), 0, LoadIfMissing );
            }
        }
        else if ( this.SpriteDictImageSize > 0 )
        {
            int sheetCount = this.SpriteDict == SpriteDict.d1024_1024 ? 2 : 1;
            GameImage[] sheets = new GameImage[sheetCount];
            for ( int s = 0; s < sheetCount; s++ )
                sheets[s] = FindImage( this.BaseImageName + "_Dict" + ( s > 0 ? ( s + 1 ).ToString() : string.Empty ), SPRITE_DICT_SHEET_SIZE, LoadIfMissing );

            int framesPerRow = SPRITE_DICT_SHEET_SIZE / this.SpriteDictImageSize;
            int framesPerSheet = framesPerRow * framesPerRow;
            float frameUV = this.SpriteDictImageSize / (float)SPRITE_DICT_SHEET_SIZE;
            for ( int i = 0; i < frameCount; i++ )
            {
                int sheet = i / framesPerSheet;
                if ( sheet >= sheetCount || sheets[sheet] == null )
                    continue;
                int inSheet = i % framesPerSheet;
                int column = inSheet % framesPerRow;
                int row = inSheet / framesPerRow;
                // UVs count up from the bottom, rows count down from the top.
                Rect uvs = new Rect( column * frameUV, 1f - ( ( row + 1 ) * frameUV ), frameUV, frameUV );
                this.Images[i] = new GameImageIndexer( sheets[sheet], uvs, this.SpriteDictImageSize );
            }
        }
        this.Image = this.Images[0];
        this.LastAnimation = 0;

        if ( LoadColorMask )
            this.ColorMaskImage = FindImage( this.BaseImageName + "ColorMask", 0, LoadIfMissing );

        if ( IncludeFarZoomImages && !string.IsNullOrEmpty( this.FarZoomImageName ) )
        {
            this.FarZoomImage = FindImage( this.FarZoomImageName + "/Icon", 0, LoadIfMissing );
            this.FarZoomBorderImage = FindImage( this.FarZoomImageName + "/Border", 0, LoadIfMissing );
            this.FarZoomImageSmall = FindImage( this.FarZoomImageName + "/Icon32", 0, false );
            if ( this.FarZoomImageSmall == null )
                this.FarZoomImageSmall = this.FarZoomImage;
            this.FarZoomBorderImageSmall = FindImage( this.FarZoomImageName + "/Border32", 0, false );
            if ( this.FarZoomBorderImageSmall == null )
                this.FarZoomBorderImageSmall = this.FarZoomBorderImage;
        }

        this.counter = new Counter( FRAMES_PER_SECOND, 0, frameCount, !this.IsAnimationLooping, false );
    }

    private static GameImage FindImage( string ImageName, int SizeWidthHeight, bool LoadIfMissing )
    {
        GameImage image;
        if ( GameImage.GameImagesClamp.TryGetValue( ImageName, out image ) )
            return image;
        if ( !LoadIfMissing )
            return null;
        return Game.Instance.LoadImage( ImageName, SizeWidthHeight, TextureWrapMode.Clamp );
    }

    /// <summary>
    /// Moves the animation on by the frame's time and shows the frame it reaches.
    /// </summary>
    public void UpdateNonSim()
    {
        if ( this.Images == null || this.Images.Length == 0 )
            return;
        int frame = this.counter.Update();
        if ( frame < 0 || frame >= this.Images.Length )
            frame = 0;
        this.LastAnimation = frame;
        this.Image = this.Images[frame];
    }
}

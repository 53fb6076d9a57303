using UnityEngine;

/// <summary>
/// A range circle of one radius in pixels, drawn with the shared range image, whose circle has a
/// radius of 512 pixels. The static part holds the circles by radius and the shared values that
/// make circles turn, beams scroll and highlights pulse, moved on in real time each frame.
/// </summary>
public class Circle
{
    public const int MAX_RADIUS = 1000;
    public const int RANGE_IMAGE_RADIUS = 512;
    public const float ROTATION_DEGREES_PER_SECOND = 20f;

    /// <summary>
    /// Circles by radius, 1 to MAX_RADIUS; built by Initialize.
    /// </summary>
    public static Circle[] Sizes = new Circle[0];
    public static GameImage RangeImage;
    public static GameImage RangeImageFilled;

    public static float RotationDegreesFloatNonSim = 0f;
    public static float InverseRotationDegreesFloatNonSim = 0f;

    // Scrolling offsets in pixels, for beam textures: 0 up to the number in the name, wrapping.
    public static readonly Counter Offset64FastNonSim = new Counter( 128f, 0, 64, false, true );
    public static readonly Counter Offset32MediumNonSim = new Counter( 32f, 0, 32, false, true );
    public static readonly Counter Offset32SlowNonSim = new Counter( 16f, 0, 32, false, true );
    public static readonly Counter Offset8SlowNonSim = new Counter( 4f, 0, 8, false, true );

    /// <summary>
    /// Pulses from 0 up to 49 and back, about once a second each way.
    /// </summary>
    public static FInt Offset50NonSim = 0;
    private static readonly Counter offset50Counter = new Counter( 50f, 0, 50, true, true );

    /// <summary>
    /// Switches every half second, for things that flash while being built.
    /// </summary>
    public static bool UseAltColorForBuilding = false;
    private static readonly Counter altColorCounter = new Counter( 2f, 0, 2, false, true );

    public readonly int Radius;

    private Circle( int Radius )
    {
        this.Radius = Radius;
    }

    /// <summary>
    /// Builds the circles, and with a screen also loads the range images.
    /// </summary>
    public static void Initialize( bool IsUILess )
    {
        Sizes = new Circle[MAX_RADIUS + 1];
        for ( int radius = 1; radius <= MAX_RADIUS; radius++ )
            Sizes[radius] = new Circle( radius );

        if ( !IsUILess )
        {
            RangeImage = Game.Instance.LoadImage( "Circles/Range", RANGE_IMAGE_RADIUS * 2, TextureWrapMode.Clamp );
            RangeImageFilled = Game.Instance.LoadImage( "Circles/RangeFilled", RANGE_IMAGE_RADIUS * 2, TextureWrapMode.Clamp );
        }
    }

    public static void UpdateCircleRotationNonSim()
    {
        RotationDegreesFloatNonSim += ROTATION_DEGREES_PER_SECOND * Game.Instance.RealFullDeltaTime;
        while ( RotationDegreesFloatNonSim >= 360f )
            RotationDegreesFloatNonSim -= 360f;
        InverseRotationDegreesFloatNonSim = 360f - RotationDegreesFloatNonSim;

        Offset64FastNonSim.Update();
        Offset32MediumNonSim.Update();
        Offset32SlowNonSim.Update();
        Offset8SlowNonSim.Update();
        Offset50NonSim = offset50Counter.Update();
        UseAltColorForBuilding = altColorCounter.Update() == 1;
    }

    public void Render( UnityRenderer R, ZenmevelPoint Anchor, Color DiffuseColor, bool Rotates, DrawFrom DrawFrom, DrawLayer Layer )
    {
        this.RenderScaled( R, Anchor, DiffuseColor, Rotates, 1f, DrawFrom, Layer );
    }

    /// <summary>
    /// Draws the circle at Scale times its radius, turning with the shared rotation when Rotates.
    /// </summary>
    public void RenderScaled( UnityRenderer R, ZenmevelPoint Anchor, Color DiffuseColor, bool Rotates, float Scale, DrawFrom DrawFrom, DrawLayer Layer )
    {
        R.DrawImageScaled( RangeImage, Anchor.X, Anchor.Y, DiffuseColor, ShaderType.Normal,
            Rotates ? RotationDegreesFloatNonSim : 0f, ( this.Radius * Scale ) / RANGE_IMAGE_RADIUS, DrawFrom, Layer );
    }
}

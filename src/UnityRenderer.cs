/*
 * Queues sprite quads and lines into per-layer DelayedRenderer slots, and draws immediate-mode GUI
 * text, boxes and textures. Every quad path follows the same order: guard against missing or
 * still-loading images, shift game-unit coordinates by the viewport, apply the optional render
 * scale and colour offset, cull against the screen, flip Y using ActualHeight, and add the
 * platform half-pixel offset. It then builds a TRS matrix and hands it to the DelayedRenderer
 * instance returned for the requested layer. Per-draw settings such as NextHueShift,
 * NextSkipIfSmallerThan, RenderScale and DiffuseOffsets live on the instance and are read by each
 * call. Reset must have copied ActualHeight from the game before quads are positioned correctly.
 */
using UnityEngine;
using System;
using Zenmevel.Universal;

public class UnityRenderer
{
    /// <summary>
    /// Subtracted from each incoming diffuse or text colour through ColorMath.SubtractColors, but
    /// only while UseDiffuseOffset is true.
    /// </summary>
    public Color DiffuseOffsets = Color.black;
    public bool UseDiffuseOffset = false;
    /// <summary>
    /// Screen height used to turn the top-down Y of callers into the bottom-up Y of the quad
    /// matrices. It stays 0 until Reset copies it from the game.
    /// </summary>
    public int ActualHeight;
    /// <summary>
    /// Shared "Line" texture for all instances, loaded on the first line draw that needs it and
    /// reused afterwards.
    /// </summary>
    public static IGameImage lineImage;
    /// <summary>
    /// Added to both X and Y of every quad position. It is 0 unless the constructor detects a
    /// Windows platform.
    /// </summary>
    private float platformPixelOffset = 0f;
    /// <summary>
    /// When false, every image, line and GUI texture method returns before drawing. GUI text is not
    /// affected.
    /// </summary>
    public bool ActuallyDrawImages = true;
    /// <summary>
    /// Passed unchanged to every DelayedRenderer slot filled by this instance.
    /// </summary>
    public float NextHueShift = 0f;

    /// <summary>
    /// Multiplies positions, sizes and thickness while UseRenderScale is true. Line methods in game
    /// units also multiply coordinates by it when UseRenderScale is false.
    /// </summary>
    public float RenderScale = 1f;
    /// <summary>
    /// Used only by DrawImage. It pulls RenderScale toward or away from 1; see the worked example
    /// there.
    /// </summary>
    public float RenderScaleMMultiplier = 1f;
    public bool UseRenderScale = false;
    public bool UseRenderScaleMultiplier = false;

    /// <summary>
    /// Minimum half-width and half-height, in pixels after scaling, below which DrawImage drops the
    /// sprite. Most DrawImage exits reset it to 1, so a larger value set by a caller applies to the
    /// next call only.
    /// </summary>
    public float NextSkipIfSmallerThan = 1f;


    /// <summary>
    /// Chooses the half-pixel offset once, from the platform the player or editor runs on.
    /// </summary>
    public UnityRenderer()
    {
        switch( Application.platform )
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                platformPixelOffset = .5f;//some platforms have this half pixel issue
                break;
        }
    }

    /// <summary>
    /// Of these debug statics, only Debug_DrawImage is read here. It logs when a draw is skipped
    /// because the shader type resolves to None.
    /// </summary>
    public static bool Debug_DrawImage;

    public static bool Debug_DrawImage_DebugTextOnly;

    public static int Debug_NumberOfDrawImageCallsLastCycle;

    public static int Debug_NumberOfDrawImageCallsToHonorThisCycle;

    public static int Debug_NumberOfDrawImageCallsHonoredThisCycle;

    public static bool Debug_DisableCulling;

    public static int Debug_LastDebugDrawnIndex = -1;

    /// <summary>
    /// Call before drawing a frame so quad Y-flipping uses the current screen height. It also
    /// caches the far-zoom flag.
    /// </summary>
    public void Reset()
    {
        this.ActualHeight = Game.Instance.ActualHeight;
        this.IsFarZoom = Game.Instance.GetIsFarZoom();
    }

    /// <summary>
    /// The shorter DrawImage overloads fill in white colour, the Normal shader, no rotation, no
    /// flipping and no UV mode, then forward to the full overload.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, DrawFrom DrawFrom, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, Color.white, ShaderType.Normal, 0, false, false, 0f, 0f, 0f, 0f, false, UVUseType.None, DrawFrom, Layer);
    }

    public bool DrawImage(IGameImage Img, int X, int Y, ShaderType ShaderType, float RotationDegrees, DrawFrom DrawFrom, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, Color.white, ShaderType, RotationDegrees, false, false, 0f, 0f, 0f, 0f, false, UVUseType.None, DrawFrom, Layer);
    }

    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, DrawFrom DrawFrom, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, false, false, 0f, 0f, 0f, 0f, false, UVUseType.None, DrawFrom, Layer);
    }

    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, FlipX, FlipY, 0f, 0f, 0f, 0f, SkipEffectivePositioning, UVUseType.None, DrawFrom, Layer);
    }

    /// <summary>
    /// Returns true when a quad was handed to a DelayedRenderer, or when the shader resolves to
    /// None after all checks pass. Returns false when the image is null, still loading or too
    /// small, when drawing is off, when no sprite exists, when the colour is near fully
    /// transparent, or when the sprite is off screen.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, DrawLayer Layer)
    {
        if (Img == null)
        {
            this.NextSkipIfSmallerThan = 1;
            return false;
        }

        // An image still needing to load is skipped this call rather than drawn blank.
        if (Img.CheckIfNeedsToLoad())
        {
            this.NextSkipIfSmallerThan = 1;
            return false;
        }

        if (!this.ActuallyDrawImages)
        {
            this.NextSkipIfSmallerThan = 1;
            return false;
        }

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject SpriteObject = Game.Instance.GetSpriteForImage(Img);
        if (SpriteObject == null)
        {
            this.NextSkipIfSmallerThan = 1;
            return false;
        }

        // Game-unit modes become screen pixels by subtracting the viewport origin. Screen modes
        // keep X and Y as given.
        switch (DrawFrom)
        {
            case global::DrawFrom.UpperLeftGameUnits:
            case global::DrawFrom.CenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
                break;
        }

        if (this.UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);
        // Compared after the offset subtraction, so an offset can fade a colour into being
        // skipped. This exit leaves NextSkipIfSmallerThan unchanged.
        if (DiffuseColor.a <= .01f)
            return false;//will be totally invisible, no point drawing

        // Wraps by one turn only. For example, 370 becomes 10 and -30 becomes 330.
        if (RotationDegrees > 360)
            RotationDegrees -= 360;
        if (RotationDegrees < 0)
            RotationDegrees += 360;

        Vector3 ScaleVec;
        float RenderScale = 1;
        if (this.UseRenderScale)
        {
            RenderScale = this.RenderScale;
            if (this.UseRenderScaleMultiplier)
                RenderScale = 1f - ( ( 1f - RenderScale ) * this.RenderScaleMMultiplier );
            // Positions are scaled as well as sizes, so the whole screen layout shrinks toward the
            // origin, not just each sprite.
            X = Mathf.RoundToInt(X * RenderScale );
            Y = Mathf.RoundToInt( Y * RenderScale );
            ScaleVec = new Vector3(RenderScale, RenderScale, 1);
        }
        else
        {
            ScaleVec = new Vector3(1, 1, 1);
        }

        // Half sizes come from the sprite object, not the texture, and are scaled the same way as
        // the position. Example: 32 at scale 0.75 gives 24.
        float halfHeight = SpriteObject.fixedHalfHeight ;
        float halfWidth = SpriteObject.fixedHalfWidth ;
        if (this.UseRenderScale)
        {
            halfHeight *=  RenderScale;
            halfWidth *=  RenderScale;
            
        }

        // With the default threshold of 1, a sprite whose scaled half-size is below one pixel is
        // not drawn.
        if (halfHeight < this.NextSkipIfSmallerThan ||
            halfWidth < this.NextSkipIfSmallerThan)
        {
            this.NextSkipIfSmallerThan = 1;
            return false;
        }

        // Tiled drawing takes its height from DrawHeight rather than the sprite, and this happens
        // after the size check. Width still comes from the sprite.
        if( UVUseType == global::UVUseType.ExtendedTiled )
        {
            halfHeight = DrawHeight / 2f;
            if( this.UseRenderScale )
                halfHeight *= RenderScale;
        }


        float X1 = 0;
        float Y1 = 0;
        // X1,Y1 is the top-left corner in screen pixels. Centre modes back off by half the size.
        // Upper-left modes use the point directly.
        switch (DrawFrom)
        {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                X1 = X - halfWidth;
                Y1 = Y - halfHeight;
                break;
            default:
                X1 = X;
                Y1 = Y;
                break;
        }

        float X2 = X1 + halfWidth + halfWidth;
        float Y2 = Y1 + halfHeight + halfHeight;

        // Culls only when the box lies wholly beyond an edge. Partly visible sprites are kept.
        if (X2 < 0 || Y2 < 0 ||
            X1 > Game.Instance.ActualWidth ||
            Y1 > Game.Instance.ActualHeight  )
        {
            this.NextSkipIfSmallerThan = 1;
            return false;
        }



        // Converts the top-left box to a bottom-left corner in bottom-up coordinates. Example:
        // ActualHeight 600, centre Y 100, halfHeight 20 gives y = 600 - 100 - 20 = 480, the height
        // of the sprite's lower edge.
        Vector3 NewPosition;
        switch (DrawFrom)
        {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                NewPosition = new Vector3(X - halfWidth, ActualHeight - Y - halfHeight, 1);
                break;
            default:
                NewPosition = new Vector3(X, ActualHeight - Y - ( halfHeight + halfHeight ), 1);
                break;
        }

        NewPosition.x +=  platformPixelOffset;
        NewPosition.y +=  platformPixelOffset;

        // Any positive angle swings the corner around the sprite's middle by the same angle the
        // matrix applies, so the sprite turns in place. At 0 the identity rotation is kept.
        Quaternion ModifiedRotationQuat = Quaternion.identity;
        if (RotationDegrees > 0)

        {
                //the "flip" causes it to go counter clockwise else it is the opposite!
                RotationDegrees = -RotationDegrees;
                ModifiedRotationQuat = RotateAround(new Vector3(NewPosition.x + halfWidth, NewPosition.y + halfHeight, NewPosition.z), ref NewPosition, new Vector3(0, 0, 1), ref RotationDegrees);
        }

        // Every check and the position math still run before this point. Only the hand-off to a
        // DelayedRenderer is skipped, and the call still reports success.
        if (FinalShaderType == FinalShaderType.None)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1g", Verbosity.Silent);
            this.NextSkipIfSmallerThan = 1;
            return true;//we don't need to update anything!
        }

        // Translation is the corner, rotation is the swung quaternion, and scale is the render
        // scale or 1. Sprite size itself is not in the matrix.
        Matrix4x4 Matrix = Matrix4x4.TRS(NewPosition, ModifiedRotationQuat, ScaleVec);

        // A slot is taken from the layer's pool and filled according to the UV mode. The tiled and
        // stretched modes pass identical arguments here.
        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree( Layer );
        switch (UVUseType)
        {
            case UVUseType.None:
                DelayedRenderer.SetUVUseTypeNone(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, this.NextHueShift );
                break;
            case UVUseType.Basic:
                DelayedRenderer.SetUVUseTypeBasic(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, FlipX, FlipY, null, this.NextHueShift );
                break;
            case UVUseType.ExtendedTiled:
                DelayedRenderer.SetUVUseTypeExtended(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, FlipX, FlipY, null, DrawWidth, DrawHeight, UVX, UVY, this.NextHueShift, TileType.XY, FadeType.None );
                break;
            case UVUseType.ExtendedStretched:
                DelayedRenderer.SetUVUseTypeExtended(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, FlipX, FlipY, null, DrawWidth, DrawHeight, UVX, UVY, this.NextHueShift, TileType.XY, FadeType.None );
                break;
        }

        this.NextSkipIfSmallerThan = 1;
        return true;
    }

    /// <summary>
    /// Rotates position about point by angle around axis, writing the moved position back through
    /// the ref parameter. It returns the rotation so the caller's matrix turns the quad by the same
    /// amount. When point equals position, the position is unchanged and only the quaternion is
    /// used.
    /// </summary>
    private Quaternion RotateAround(Vector3 point, ref Vector3 position, Vector3 axis, ref float angle)
    {
        Quaternion rotatedDelta = Quaternion.AngleAxis(angle, axis);
        Vector3 requestedPosition = position - point;
        requestedPosition = rotatedDelta * requestedPosition;
        position = point + requestedPosition;
        return rotatedDelta;
    }

    /// <summary>
    /// Forwards with SkipEffectivePositioning set to false.
    /// </summary>
    public bool DrawImageScaled(IGameImage Img, float X, float Y, Color DiffuseColor, ShaderType ShaderType, float Rotation, float Scale, DrawFrom DrawFrom, DrawLayer Layer)
    {
        return DrawImageScaled(Img, X, Y, DiffuseColor, ShaderType, Rotation, Scale, false, DrawFrom, Layer);
    }

    /// <summary>
    /// Like DrawImage, but Scale multiplies the sprite size and goes into the matrix. There is no
    /// size threshold, no RenderScaleMMultiplier and no UV mode: it always fills a plain UV slot.
    /// It never changes NextSkipIfSmallerThan.
    /// </summary>
    public bool DrawImageScaled( IGameImage Img, float X, float Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float Scale, bool SkipEffectivePositioning, DrawFrom DrawFrom, DrawLayer Layer )
    {
        if (ChatPopup.Instance.ShouldBeDrawnNextGUIFrame)
        {
            //do nothing for area chat areas
        }

        if (Img == null)
            return false;

        if (Img.CheckIfNeedsToLoad())
            return false;

        if (!this.ActuallyDrawImages)
            return false;

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject SpriteObject = Game.Instance.GetSpriteForImage(Img);
        if (SpriteObject == null)
            return false;

        switch (DrawFrom)
        {
            case global::DrawFrom.UpperLeftGameUnits:
            case global::DrawFrom.CenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
                break;
        }

        if (this.UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);
        if (DiffuseColor.a <= .01f)
            return false;//will be totally invisible, no point drawing

        if (RotationDegrees > 360)
            RotationDegrees -= 360;
        if (RotationDegrees < 0)
            RotationDegrees += 360;

        // Example: fixedHalfWidth 16, Scale 2 and RenderScale 0.5 give HalfWidth 16 and a matrix
        // scale of 1.
        float HalfWidth = ( SpriteObject.fixedHalfWidth * Scale );
        float HalfHeight = ( SpriteObject.fixedHalfHeight * Scale );
        Vector3 ScaleVec;
        // X and Y are floats here but are still rounded to whole pixels when render scale is
        // active.
        if (this.UseRenderScale)
        {
            HalfWidth *=  this.RenderScale;
            HalfHeight *=  this.RenderScale;
            X = Mathf.RoundToInt(X *  this.RenderScale);
            Y = Mathf.RoundToInt(Y *  this.RenderScale);
            ScaleVec = new Vector3( this.RenderScale * Scale, this.RenderScale * Scale, 1);
        }
        else
        {
            ScaleVec = new Vector3( Scale, Scale, 1);
        }

        float X1 = 0;
        float Y1 = 0;
        switch (DrawFrom)
        {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                X1 = X - HalfWidth;
                Y1 = Y - HalfHeight;
                break;
            default:
                X1 = X;
                Y1 = Y;
                break;
        }

        float X2 = X1 + HalfWidth + HalfWidth;
        float Y2 = Y1 + HalfHeight + HalfHeight;

        // Same edge-only culling as DrawImage, using the scaled half sizes.
        if (X2 < 0 || Y2 < 0 ||
            X1 > Game.Instance.ActualWidth ||
            Y1 > Game.Instance.ActualHeight  )
        {
            return false;
        }



        Vector3 NewPosition;
        switch (DrawFrom)
        {
            case global::DrawFrom.CenterScreen:
            case global::DrawFrom.CenterGameUnits:
                NewPosition = new Vector3(X -  HalfWidth, ActualHeight - Y -  HalfHeight, 1);
                break;
            default:
                NewPosition = new Vector3(X, ActualHeight - Y - ( HalfHeight + HalfHeight ), 1);
                break;
        }

        NewPosition.x +=  platformPixelOffset;
        NewPosition.y +=  platformPixelOffset;

        Quaternion ModifiedRotationQuat = Quaternion.identity;
        if (RotationDegrees > 0)
        {
                //the "flip" causes it to go counter clockwise else it is the opposite!
                RotationDegrees = -RotationDegrees;
                ModifiedRotationQuat = RotateAround(new Vector3(NewPosition.x +  HalfWidth, NewPosition.y +  HalfHeight, NewPosition.z), ref NewPosition, new Vector3(0, 0, 1), ref RotationDegrees);
        }

        if (FinalShaderType == FinalShaderType.None)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1g", Verbosity.Silent);
            return true;//we don't need to update anything!
        }

        Matrix4x4 Matrix = Matrix4x4.TRS(NewPosition, ModifiedRotationQuat, ScaleVec);

        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree( Layer );
        DelayedRenderer.SetUVUseTypeNone(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, this.NextHueShift );

        return true;
    }

    /// <summary>
    /// Set from the game in Reset and not read elsewhere in this class.
    /// </summary>
    public bool IsFarZoom;

    //---- DRAW GUI TEXT

    public int DrawGUIText( string Text, int X, int Y, float Width, float Height, Color C, FontType Type )
    {
        // GUI.Label calls are made only during the last OnGUI pass before the real repaint. In any
        // other pass nothing is drawn and 0 is returned. The return value is 0 on both paths.
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return 0;

        if ( this.UseDiffuseOffset )
            C = ColorMath.SubtractColors( C, this.DiffuseOffsets );

        GUIStyle Style = GetGUIStyle( Type );
        // The shared style object returned by GetGUIStyle has its text colour overwritten, so the
        // colour persists for later users of that style.
        Style.normal.textColor = C;
        // One extra pixel in each direction is added to the label rectangle.
        Rect Rect = new Rect( X, Y, Width + 1, Height + 1 );
        GUI.Label( Rect, Text, Style );
        return 0;
    }

    /// <summary>
    /// Measures the text, wrapped to MaxWidth when it is wider, then draws a skin custom-style box
    /// padded around it before the label.
    /// </summary>
    public int DrawGUITextWithBox( string Text, int X, int Y, int MaxWidth, Color C, FontType Type, int GUIStyleIndex )
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return 0;

        if ( this.UseDiffuseOffset )
            C = ColorMath.SubtractColors( C, this.DiffuseOffsets );

        ZenmevelSize size = MeasureGUIText( Text, MaxWidth, Type );

        // The box extends 4 px left, 2 px up and 4 px right. Example: text at (50,30) measuring
        // 100x20 gives a box of (46,28,108,22).
        GUI.Box( new Rect( X - 4, Y - 2, size.Width + 8, size.Height + 2 ), string.Empty, MainCameraLogic.Instance.CurrentSkin.customStyles[GUIStyleIndex] );

        GUIStyle Style = GetGUIStyle( Type );
        Style.normal.textColor = C;
        Rect Rect = new Rect( X, Y, size.Width + 1, size.Height + 1 );
        GUI.Label( Rect, Text, Style );
        return 0;
    }

    /// <summary>
    /// Draws the image's texture at its native pixel size with X,Y as the top-left corner.
    /// </summary>
    public void DrawGUIImage( GameImage Image, float X, float Y )
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return;

        if ( Image == null )
            return;

        // A missing texture triggers a load request unless an earlier load already failed. Either
        // way, nothing is drawn this call.
        if (Image.Texture == null )
        {
            if (!Image.FailedToLoad )
            {
                Image.QueueForLoading();
            }
            return;
        }

        if (!this.ActuallyDrawImages)
            return;

        // Zero-sized textures are skipped.
        if ( Image.Texture.width <= 0 || Image.Texture.height <= 0 )
            return;

        GUI.DrawTexture( new Rect( X, Y, Image.Texture.width, Image.Texture.height ), Image.Texture );
    }

    /// <summary>
    /// Stretches the texture into R. Load handling matches the position-only overload, and empty or
    /// negative rectangles are skipped.
    /// </summary>
    public void DrawGUIImage( GameImage Image, Rect R )
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return;

        if ( Image == null )
            return;

        if ( Image.Texture == null )
        {
            if ( !Image.FailedToLoad )
            {
                Image.QueueForLoading();
            }
            return;
        }

        if (!this.ActuallyDrawImages)
            return;

        if ( R.width <= 0 || R.height <= 0 )
            return;

        GUI.DrawTexture( R, Image.Texture );
    }

    /// <summary>
    /// Same as the Rect overload, but passes Unity's scale mode and alpha-blend flag to
    /// GUI.DrawTexture.
    /// </summary>
    public void DrawGUIImage( GameImage Image, Rect R, ScaleMode Scale, bool AlphaBlend )
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return;

        if ( Image == null )
            return;

        if ( Image.Texture == null )
        {
            if ( !Image.FailedToLoad )
            {
                Image.QueueForLoading();
            }
            return;
        }

        if (!this.ActuallyDrawImages)
            return;

        if ( R.width <= 0 || R.height <= 0 )
            return;

        GUI.DrawTexture( R, Image.Texture, Scale, AlphaBlend );
    }

    /// <summary>
    /// Texture2D overloads skip the loading step and draw the given texture if it exists, drawing
    /// is on, and the size or rectangle is positive.
    /// </summary>
    public void DrawGUITexture( Texture2D Texture, float X, float Y )
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return;

        if ( Texture == null )
            return;

        if (!this.ActuallyDrawImages)
            return;

        if ( Texture.width <= 0 || Texture.height <= 0 )
            return;

        GUI.DrawTexture( new Rect( X, Y, Texture.width, Texture.height ), Texture );
    }

    public void DrawGUITexture(Texture2D Texture, Rect R)
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return;

        if ( Texture == null )
            return;

        if (!this.ActuallyDrawImages)
            return;
        
        if ( R.width <= 0 || R.height <= 0 )
            return;

        GUI.DrawTexture(R, Texture);
    }

    public void DrawGUITexture( Texture2D Texture, Rect R, ScaleMode Scale, bool AlphaBlend )
    {
        if ( !Game.IsLastOnGUICallBeforeActualRepaint )
            return;

        if ( Texture == null )
            return;

        if (!this.ActuallyDrawImages)
            return;

        if ( R.width <= 0 || R.height <= 0 )
            return;

        GUI.DrawTexture(R, Texture, Scale, AlphaBlend);
    }

    /// <summary>
    /// Maps a FontType to one of the styles held by MainCameraLogic. A type without a case returns
    /// null.
    /// </summary>
    public static GUIStyle GetGUIStyle( FontType Type )
    {
        GUIStyle Style = null;
        switch ( Type )
        {
            case FontType.LightNormal:
                Style = MainCameraLogic.Instance.StyleLightNormal;
                break;
            case FontType.LightNormalNowrap:
                Style = MainCameraLogic.Instance.StyleLightNormalNowrap;
                break;

            case FontType.LightSmall:
                Style = MainCameraLogic.Instance.StyleLightSmall;
                break;

            case FontType.BlackSemiSmall:
                Style = MainCameraLogic.Instance.StyleBlackSemiSmall;
                break;
            case FontType.BlackSmall:
                Style = MainCameraLogic.Instance.StyleBlackSmall;
                break;

            case FontType.BlackBig:
                Style = MainCameraLogic.Instance.StyleBlackBig;
                break;

            case FontType.ChatText:
                Style = MainCameraLogic.Instance.StyleChatText;
                break;

            case FontType.MediumBold:
                Style = MainCameraLogic.Instance.StyleMediumBold;
                break;

            case FontType.MediumInfo:
                Style = MainCameraLogic.Instance.StyleMediumInfo;
                break;

            case FontType.MediumSmallerInfo:
                Style = MainCameraLogic.Instance.StyleMediumSmallerInfo;
                break;

            case FontType.MediumTooltip:
                Style = MainCameraLogic.Instance.StyleMediumTooltip;
                break;

            case FontType.Normal:
                Style = MainCameraLogic.Instance.StyleNormal;
                break;

            case FontType.NormalSmaller:
                Style = MainCameraLogic.Instance.StyleNormalSmaller;
                break;

            case FontType.SemiMiniscule:
                Style = MainCameraLogic.Instance.StyleSemiMiniscule;
                break;

            case FontType.SmallBold:
                Style = MainCameraLogic.Instance.StyleSmallBold;
                break;

            case FontType.SmallInfo:
                Style = MainCameraLogic.Instance.StyleSmallInfo;
                break;

            case FontType.TinyBold:
                Style = MainCameraLogic.Instance.StyleTinyBold;
                break;

            case FontType.IngameOverlay:
                Style = MainCameraLogic.Instance.StyleIngameOverlay;
                break;

            case FontType.WinLossGiant:
                Style = MainCameraLogic.Instance.StyleWinLossGiant;
                break;

            case FontType.TinyTiny:
                Style = MainCameraLogic.Instance.StyleTinyTiny;
                break;
        }

        return Style;
    }

    /// <summary>
    /// One GUIContent is reused by every measurement call. Its text is overwritten each time, so
    /// the result is tied to the most recent call.
    /// </summary>
    private GUIContent measurementContent = new GUIContent();     

    /// <summary>
    /// Returns the single-line size rounded up to whole pixels, or 0x0 when the font type has no
    /// style.
    /// </summary>
    public ZenmevelSize MeasureGUIText( string Text, FontType Type )
    {
        GUIStyle Style = GetGUIStyle( Type );
        if ( Style != null )
        {
            this.measurementContent.text = Text;
            Vector2 Result = Style.CalcSize(this.measurementContent);
            return ZenmevelSize.Create(Mathf.CeilToInt(Result.x), Mathf.CeilToInt(Result.y));
        }

        return ZenmevelSize.Create(0, 0);
    }

    /// <summary>
    /// Caps the width at MaxWidth and recomputes height for wrapped text. MaxWidth of 0 or less
    /// means no cap.
    /// </summary>
    public ZenmevelSize MeasureGUIText( string Text, int MaxWidth, FontType Type )
    {
        GUIStyle Style = GetGUIStyle( Type );
        if ( Style != null )
        {
            this.measurementContent.text = Text;
            Vector2 Result = Style.CalcSize(this.measurementContent);

            // Example: natural size 300x18 with MaxWidth 200 gives width 200 and whatever height
            // CalcHeight reports for wrapping at 200.
            if ( Result.x > MaxWidth && MaxWidth > 0 )
            {
                Result.x = MaxWidth;
                Result.y = Style.CalcHeight(this.measurementContent, MaxWidth);
            }

            return ZenmevelSize.Create(Mathf.CeilToInt(Result.x), Mathf.CeilToInt(Result.y));
        }

        return ZenmevelSize.Create(0, 0);
    }

    /// <summary>
    /// Measures with the current skin's button style and returns the raw float size without
    /// rounding.
    /// </summary>
    public Vector2 MeasureButtonText( string Text )
    {
        GUIStyle Style = GUI.skin.button;
        if ( Style != null )
        {
            this.measurementContent.text = Text;
            Vector2 Result = Style.CalcSize(this.measurementContent);
            return Result;
        }

        Vector2 Ret = default(Vector2 );
        Ret.x = 0;
        Ret.y = 0;
        return Ret;
    }

    /// <summary>
    /// Queues text into a DelayedGUIText slot instead of drawing it now. Game-unit points are first
    /// converted to screen points by the game.
    /// </summary>
    public void DrawDelayedGUIText(string Text, int X, int Y, Color DiffuseColor, FontType Type, DrawIn DrawIn )
    {
        if (DrawIn == DrawIn.GameUnits )
        {
            ZenmevelPoint Point = Game.Instance.PointToCursor( X, Y );
            X = Point.X;
            Y = Point.Y;
        }

        // Text is assumed to reach at most about 100 px left and 40 px up of its origin, so
        // origins beyond those margins are dropped.
        if ( X > Game.Instance.ActualWidth ||
             Y > Game.Instance.ActualHeight ||
             X < -100 || Y < -40 )
            return;

        DelayedGUIText DGT = DelayedGUIText.GetNextFree();
        // The 10000x10000 area lets the text take its natural size. A style index of -1 is passed.
        DGT.SetTextToDisplay(Text, X, Y, 10000, 10000, DiffuseColor, Type, -1, false);
    }

    /// <summary>
    /// Forwards with a style index of -1.
    /// </summary>
    public void DrawDelayedGUIText( string Text, int X, int Y, float Width, float Height, Color DiffuseColor, FontType Type, DrawIn DrawIn )
    {
        this.DrawDelayedGUIText(Text, X, Y, Width, Height, DiffuseColor, Type, DrawIn, -1);
    }

    public void DrawDelayedGUIText( string Text, int X, int Y, float Width, float Height, Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex )
    {
        if ( DrawIn == DrawIn.GameUnits )
        {
            ZenmevelPoint Point = Game.Instance.PointToCursor( X, Y );
            X = Point.X;
            Y = Point.Y;
        }

        // Culls using the given size: the text is dropped only when its whole area falls beyond an
        // edge.
        if ( X > Game.Instance.ActualWidth ||
             Y > Game.Instance.ActualHeight ||
             X < -Width || Y < -Height )
            return;

        DelayedGUIText DGT = DelayedGUIText.GetNextFree();
        DGT.SetTextToDisplay(Text, X, Y, Width, Height, DiffuseColor, Type, GUIStyleIndex, false);
    }

    /// <summary>
    /// Forwards without suppressing drawing under the mouse.
    /// </summary>
    public void DrawDelayedGUITextAutosized( string Text, int X, int Y, int MaxWidth, AnchorLocation Anchor, Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex )
    {
        this.DrawDelayedGUITextAutosized(Text, X, Y, MaxWidth, Anchor, DiffuseColor, Type, DrawIn, GUIStyleIndex, false);
    }

    /// <summary>
    /// Measures the text, then shifts the origin so the anchor names the point's position on the
    /// text box, before culling and queuing.
    /// </summary>
    public void DrawDelayedGUITextAutosized( string Text, int X, int Y, int MaxWidth, AnchorLocation Anchor, Color DiffuseColor, FontType Type, DrawIn DrawIn, int GUIStyleIndex, bool SuppressDrawingUnderMouse )
    {
        if ( DrawIn == DrawIn.GameUnits )
        {
            ZenmevelPoint Point = Game.Instance.PointToCursor( X, Y );
            X = Point.X;
            Y = Point.Y;
        }

        ZenmevelSize ActualSize = this.MeasureGUIText( Text, MaxWidth, Type );

        // Up anchors place the text above the point (full height removed). Centre, Left and Right
        // centre it vertically. Down anchors leave the top at the point.
        switch ( Anchor )
        {
            case AnchorLocation.Up:
			case AnchorLocation.UpLeft:
			case AnchorLocation.UpRight:
                Y -= ActualSize.Height;
                break;

            case AnchorLocation.Center:
            case AnchorLocation.Left:
            case AnchorLocation.Right:
                Y -= (ActualSize.Height/2);
                break;
        }

        // Example: Center with size 80x20 at (200,100) gives an origin of (160,90). Left anchors
        // keep X as given.
        switch ( Anchor )
        {
            case AnchorLocation.Center:
            case AnchorLocation.Up:
            case AnchorLocation.Down:
                X -= (ActualSize.Width / 2);
                break;

            case AnchorLocation.Right:
            case AnchorLocation.UpRight:
            case AnchorLocation.DownRight:
                X -= (ActualSize.Width);
                break;
        }

        // Culling uses the measured size, so the text is dropped only once the whole box is off
        // screen.
        if ( X > Game.Instance.ActualWidth ||
             Y > Game.Instance.ActualHeight ||
             X < -ActualSize.Width || Y < -ActualSize.Height)
            return;

        DelayedGUIText DGT = DelayedGUIText.GetNextFree();
        DGT.SetTextToDisplay(Text, X, Y, ActualSize.Width, ActualSize.Height, DiffuseColor, Type, GUIStyleIndex, SuppressDrawingUnderMouse);
    }

    /// <summary>
    /// These overloads use the shared line image with no UV offset and allow point flipping.
    /// </summary>
    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer )
    {
        return this.DrawLineAngled(P1X, P1Y, P2X, P2Y, FullThickness, DiffuseColor, ShaderType.Normal, null, 0, 0, UVUseType.None, DrawIn, false, Layer);
    }

    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, ShaderType ShaderType, GameImage OverridingImage, DrawIn DrawIn, DrawLayer Layer)
    {
        return this.DrawLineAngled(P1X, P1Y, P2X, P2Y, FullThickness, DiffuseColor, ShaderType, OverridingImage, 0, 0, UVUseType.None, DrawIn, false, Layer);
    }

    /// <summary>
    /// Draws a line of FullThickness from P1 to P2 as one rotated, stretched quad. Returns false
    /// for missing or loading images, disabled drawing, no sprite, lines thinner than 0.5 px, or
    /// lines shorter than 5 px after scaling.
    /// </summary>
    public bool DrawLineAngled( float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, ShaderType ShaderType, IGameImage OverridingImage, float UVX, float UVY, UVUseType UVUseType, DrawIn DrawIn, bool DisallowPointFlipping, DrawLayer Layer )
    {
        IGameImage Img;
        if (OverridingImage != null)
            Img = OverridingImage;
        else
        {
            // The shared image is fetched with repeat wrapping so tiled UVs can run along the
            // line.
            if (lineImage == null)
                lineImage = Game.Instance.GetGameImage("Line", TextureWrapMode.Repeat );

            Img = lineImage;
        }

        if (Img == null)
            return false;

        if (Img.CheckIfNeedsToLoad())
            return false;

        if (!this.ActuallyDrawImages)
            return false;

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject SpriteObject = Game.Instance.GetSpriteForImage(Img);
        if (SpriteObject == null)
            return false;

        if ( DrawIn == DrawIn.GameUnits )
        {
            P1X -= Game.Instance.ViewportX;
            P1Y -= Game.Instance.ViewportY;

            P2X -= Game.Instance.ViewportX;
            P2Y -= Game.Instance.ViewportY;
        }

        // Thickness is scaled only when UseRenderScale is true. Game-unit points are scaled by
        // RenderScale in both branches.
        if ( this.UseRenderScale )
        {
            FullThickness *=  this.RenderScale;
            P1X *=  this.RenderScale;
            P1Y *=  this.RenderScale;
            P2X *=  this.RenderScale;
            P2Y *=  this.RenderScale;
        }
        else if ( DrawIn == DrawIn.GameUnits )
        {
            P1X *=  this.RenderScale;
            P1Y *=  this.RenderScale;
            P2X *=  this.RenderScale;
            P2Y *=  this.RenderScale;
        }

        if (FullThickness < .5)
            return false;//too small, don't draw

        if (this.UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);

        // Orders the endpoints so P1 is not left of, or above, P2 on either axis. Example: (0,0)
        // to (10,0) becomes (10,0) to (0,0).
        if ( !DisallowPointFlipping )
        {
            if (P1X < P2X || P1Y < P2Y)
            {
                float TempX = P2X;
                float TempY = P2Y;
                P2X = P1X;
                P2Y = P1Y;
                P1X = TempX;
                P1Y = TempY;
            }
        }

        // Length is measured before the perpendicular shift. The shift moves both ends equally, so
        // the length does not change.
        float Length = (float)(Mat.DistanceBetweenPointsD(P1X, P1Y, P2X, P2Y ));
        if (Length < 5 )
            return false;//too small, don't draw

        // Both ends are shifted half the thickness along the line's normal so the quad edge sits
        // off the centreline.
        float HalfThickness = (FullThickness/2f);

        float Delta_X = (P2X - P1X );
        float Delta_Y = (P2Y - P1Y );
        float OffsetNewX;
        float OffsetNewY;
        // Vertical lines shift along X and horizontal lines along Y. These shift directions are
        // fixed, not derived from the direction of travel.
        if (Delta_X == 0 )
        {
            OffsetNewX = HalfThickness;
            OffsetNewY = 0;
        }
        else if (Delta_Y == 0)
        {
            OffsetNewX = 0;
            OffsetNewY = HalfThickness;
        }
        else
        {
            // The normal is (-dy, dx) divided by length. Example: dx 3, dy 4, length 5 and
            // HalfThickness 1 give an offset of (-0.8, 0.6).
            float Normalized_X = -(Delta_Y / Length );
            float Normalized_Y = (Delta_X / Length );
            OffsetNewX = (HalfThickness * Normalized_X );
            OffsetNewY = (HalfThickness * Normalized_Y );
        }

        P1X +=  OffsetNewX;
        P1Y +=  OffsetNewY;
        P2X +=  OffsetNewX;
        P2Y +=  OffsetNewY;

        // Angle of the shifted segment in degrees, computed by the game's math helper.
        float Rotation = (float)(Mat.AngleBetweenPointsDegreesDouble( P1X, P1Y, P2X, P2Y ));

        if (FinalShaderType == FinalShaderType.None)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1g", Verbosity.Silent);
            return true;
        }

        // Only Y is flipped against ActualHeight, because the quad's anchor is the shifted P1
        // itself, not a box corner.
        Vector3 PositionToUse = new Vector3(P1X,  ActualHeight - P1Y, 1);
        PositionToUse.x +=  platformPixelOffset;
        PositionToUse.y +=  platformPixelOffset;

        Quaternion ModifiedRotationQuat = Quaternion.identity;

            //the "flip" causes it to go counter clockwise else it is the opposite!
            Rotation = -Rotation;
            // The pivot equals the position, so the position stays put and only the rotation
            // quaternion is taken. This runs even for a zero angle.
            ModifiedRotationQuat = RotateAround(new Vector3(PositionToUse.x, PositionToUse.y, PositionToUse.z), ref PositionToUse, new Vector3(0, 0, 1), ref Rotation);


        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree( Layer );
        switch (UVUseType)
        {
            case UVUseType.None:
                {
                    // Stretches the sprite so its width covers the line and its height equals the
                    // thickness. Example: Length 100 with SpriteWidth 4 gives XScale 25.
                    float XScale = Length / Img.SpriteWidth;
                    float YScale = (FullThickness) / Img.SpriteHeight;

                    Matrix4x4 Matrix = Matrix4x4.TRS(PositionToUse, ModifiedRotationQuat, new Vector3(XScale, YScale, 1));
                    DelayedRenderer.SetUVUseTypeNone(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, this.NextHueShift );
                    break;
                }
            case UVUseType.ExtendedTiled:
                {
                    // Tiled lines keep X scale at 1 and pass Length as the draw width, so the
                    // texture repeats along the line instead of stretching.
                    float YScale = (FullThickness) / Img.SpriteHeight;
                    Matrix4x4 Matrix = Matrix4x4.TRS(PositionToUse, ModifiedRotationQuat, new Vector3(1, YScale, 1));
                    DelayedRenderer.SetUVUseTypeExtended(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, false, false, null, Length, Img.SpriteHeight, UVX, UVY, this.NextHueShift, TileType.XY, FadeType.None);//project height for UV since we don't trust the UV
                    break;
                }
            case UVUseType.ExtendedStretched:
                {
                    // Stretched lines scale like the plain case but pass the sprite's own size as
                    // the UV draw area.
                    float XScale = Length / Img.SpriteWidth;
                    float YScale = (FullThickness) / Img.SpriteHeight;
                    Matrix4x4 Matrix = Matrix4x4.TRS(PositionToUse, ModifiedRotationQuat, new Vector3(XScale, YScale, 1));
                    DelayedRenderer.SetUVUseTypeExtended(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, false, false, null, Img.SpriteWidth, Img.SpriteHeight, UVX, UVY, this.NextHueShift, TileType.XY, FadeType.None );
                    break;
                }
        }

        return true;
    }

    /// <summary>
    /// Forwards with the Normal shader.
    /// </summary>
    public bool DrawLineHorizontal( int X1, int X2, int Y, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer )
    {
        return this.DrawLineHorizontal(X1, X2, Y, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, Layer) ;
    }
    /// <summary>
    /// Draws an axis-aligned quad from X1 to X2 at row Y using the shared line image. HalfThickness
    /// is the distance above and below Y.
    /// </summary>
    public bool DrawLineHorizontal( int X1, int X2, int Y, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, DrawLayer Layer )
    {
        if (lineImage == null)
            lineImage = Game.Instance.GetGameImage("Line", TextureWrapMode.Repeat );

        IGameImage Img = lineImage;
        if (Img == null)
            return false;

        if (Img.CheckIfNeedsToLoad())
            return false;

        if (!this.ActuallyDrawImages)
            return false;

        if ( DrawIn == DrawIn.GameUnits )
        {
            X1 -= Game.Instance.ViewportX;
            X2 -= Game.Instance.ViewportX;
            Y -= Game.Instance.ViewportY;
        }

        // Integer coordinates are re-rounded after scaling. Game-unit coordinates are scaled even
        // when UseRenderScale is off, but thickness is not.
        if ( this.UseRenderScale )
        {
            HalfThickness *=  this.RenderScale;
            X1 = Mathf.RoundToInt( X1 *  this.RenderScale );
            X2 = Mathf.RoundToInt( X2 *  this.RenderScale );
            Y = Mathf.RoundToInt( Y *  this.RenderScale );
        }
        else if ( DrawIn == DrawIn.GameUnits )
        {
            X1 = Mathf.RoundToInt( X1 *  this.RenderScale );
            X2 = Mathf.RoundToInt( X2 *  this.RenderScale );
            Y = Mathf.RoundToInt( Y *  this.RenderScale );
        }

        // Culls against the viewport size rather than ActualWidth and ActualHeight. Thickness
        // counts toward vertical visibility.
        if (X2 < 0 || Y+HalfThickness < 0 ||
            X1 > Game.Instance.ViewportWidth ||
            Y-HalfThickness > Game.Instance.ViewportHeight  )
        {
            return false;
        }

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject SpriteObject = Game.Instance.GetSpriteForImage(Img);
        if (SpriteObject == null)
            return false;

        if (this.UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);

        // The bottom-left corner sits HalfThickness below Y in the flipped coordinates.
        Vector3 NewPosition = new Vector3(X1, ActualHeight - Y - HalfThickness, 1);
        NewPosition.x +=  platformPixelOffset;
        NewPosition.y +=  platformPixelOffset;

        if (FinalShaderType == FinalShaderType.None)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1g", Verbosity.Silent);
            return true;
        }

        // X scale is half the span, via a right shift, and Y scale is HalfThickness. Example: X1
        // 10 and X2 110 give 50. A shift rounds odd or negative spans down.
        Matrix4x4 Matrix = Matrix4x4.TRS(NewPosition, Quaternion.identity, new Vector3((X2-X1)>>1, HalfThickness, 1));

        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree( Layer );
        DelayedRenderer.SetUVUseTypeNone(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, this.NextHueShift );

        return true;
    }

    /// <summary>
    /// Forwards with the Normal shader.
    /// </summary>
    public bool DrawLineVertical( int X, int Y1, int Y2, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer )
    {
        return this.DrawLineVertical(X, Y1, Y2, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, Layer);
    }
    /// <summary>
    /// Vertical counterpart of DrawLineHorizontal: a quad at column X from Y1 to Y2, HalfThickness
    /// to each side.
    /// </summary>
    public bool DrawLineVertical( int X, int Y1, int Y2, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, DrawLayer Layer )
    {
        if (lineImage == null)
            lineImage = Game.Instance.GetGameImage("Line", TextureWrapMode.Repeat );

        IGameImage Img = lineImage;
        if (Img == null)
            return false;

        if (Img.CheckIfNeedsToLoad())
            return false;

        if (!this.ActuallyDrawImages)
            return false;

        if ( DrawIn == DrawIn.GameUnits )
        {
            X -= Game.Instance.ViewportX;
            Y1 -= Game.Instance.ViewportY;
            Y2 -= Game.Instance.ViewportY;
        }

        if ( this.UseRenderScale )
        {
            HalfThickness *=  this.RenderScale;
            X = Mathf.RoundToInt( X *  this.RenderScale );
            Y1 = Mathf.RoundToInt( Y1 *  this.RenderScale );
            Y2 = Mathf.RoundToInt( Y2 *  this.RenderScale );
        }
        else if ( DrawIn == DrawIn.GameUnits )
        {
            X = Mathf.RoundToInt( X *  this.RenderScale );
            Y1 = Mathf.RoundToInt( Y1 *  this.RenderScale );
            Y2 = Mathf.RoundToInt( Y2 *  this.RenderScale );
        }

        // Thickness counts toward horizontal visibility. Y1 is tested against the bottom and Y2
        // against the top, so the span is expected to run from Y1 down to Y2.
        if (X + HalfThickness < 0 || Y2 < 0 ||
            X - HalfThickness > Game.Instance.ViewportWidth ||
            Y1 > Game.Instance.ViewportHeight  )
        {
            return false;
        }

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject SpriteObject = Game.Instance.GetSpriteForImage(Img);
        if (SpriteObject == null)
            return false;

        if (this.UseDiffuseOffset)
            DiffuseColor = ColorMath.SubtractColors(DiffuseColor, this.DiffuseOffsets);

        // The lower end Y2 becomes the bottom edge after the flip, and X backs off by
        // HalfThickness to the left side.
        Vector3 NewPosition = new Vector3(X - HalfThickness, ActualHeight - Y2, 1);
        NewPosition.x +=  platformPixelOffset;
        NewPosition.y +=  platformPixelOffset;

        if (FinalShaderType == FinalShaderType.None)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1g", Verbosity.Silent);
            return true;
        }

        // Y scale is half the span via a right shift. Example: Y1 20 and Y2 220 give 100.
        Matrix4x4 Matrix = Matrix4x4.TRS(NewPosition, Quaternion.identity, new Vector3(HalfThickness, (Y2-Y1)>>1, 1));

        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree( Layer );
        DelayedRenderer.SetUVUseTypeNone(Img.ID, Img, FinalShaderType, Matrix, SpriteObject, DiffuseColor, this.NextHueShift );

        return true;
    }
}

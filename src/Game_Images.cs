using System;
using System.IO;
using System.Text;
using UnityEngine;

public partial class Game
{
    //names of the images whose files were not found; written to MissingImages.txt after LoadImages
    private readonly StringBuilder imagesNotFoundList = new StringBuilder();

    public GameImage LoadImage( string ImageName )
    {
        return this.LoadImage( ImageName, 0, 0, TextureWrapMode.Clamp );
    }

    public GameImage LoadImage( string ImageName, int SizeWidthHeight )
    {
        return this.LoadImage( ImageName, SizeWidthHeight, 0, TextureWrapMode.Clamp );
    }

    /// <summary>
    /// LoadImmediately queues the file for reading now instead of when the image is first drawn.
    /// </summary>
    public GameImage LoadImage( string ImageName, bool LoadImmediately, TextureWrapMode WrapMode )
    {
        return this.LoadImage( ImageName, 0, 0, WrapMode, CompressionType.None, LoadImmediately, false );
    }

    /// <summary>
    /// An image loaded before under this name (by LoadImage) with this wrap mode, or null.
    /// </summary>
    public GameImage GetGameImage( string ImageName, TextureWrapMode WrapMode )
    {
        GameImage image;
        if ( WrapMode == TextureWrapMode.Clamp )
        {
            if ( GameImage.GameImagesClamp.TryGetValue( ImageName, out image ) )
                return image;
        }
        else
        {
            if ( GameImage.GameImagesRepeat.TryGetValue( ImageName, out image ) )
                return image;
        }
        return null;
    }

    /// <summary>
    /// An image of the .png at this path, below the data folder when IsInDataFolder is set. A file
    /// that is not there is noted in imagesNotFoundList; the image then draws blank.
    /// </summary>
    private GameImage LoadImageInner( string ImagePath, bool IsInDataFolder, CompressionType Compression, bool LoadImmediately,
        bool IsHighPriorityLoad, TextureWrapMode WrapMode )
    {
        string filePath = ( IsInDataFolder ? Configuration.CurrentDirectory : string.Empty ) + ImagePath + ".png";
        if ( !File.Exists( filePath ) )
            this.imagesNotFoundList.AppendLine( ImagePath );

        GameImage image = new GameImage( ImagePath, filePath, Compression, IsHighPriorityLoad, WrapMode );
        // Images to load at once are queued for UpdateStreaming now; the others are queued when
        // first drawn. DisableAllImages keeps every image from being queued here.
        if ( !DisableAllImages && ( LoadImmediately || IsHighPriorityLoad || ForceImmediateLoadOfAllImages ) )
            image.QueueForLoading();
        return image;
    }

    /// <summary>
    /// An image of the .png at this path as given, not below the data folder.
    /// </summary>
    private GameImage LoadImageRaw( string ImagePath, bool LoadImmediately, bool IsHighPriorityLoad, TextureWrapMode WrapMode )
    {
        return this.LoadImageInner( ImagePath, false, CompressionType.None, LoadImmediately, IsHighPriorityLoad, WrapMode );
    }

    [System.Runtime.InteropServices.DllImport( "user32.dll" )]
    private static extern IntPtr GetForegroundWindow();

    [System.Runtime.InteropServices.DllImport( "user32.dll" )]
    private static extern uint GetWindowThreadProcessId( IntPtr WindowHandle, out uint ProcessID );

    /// <summary>
    /// The ID of the process that owns the window with the keyboard focus (Windows only; elsewhere
    /// the call throws DllNotFoundException, which the caller catches).
    /// </summary>
    private static uint GetProcessIDThatHasFocusInternal()
    {
        uint processID;
        GetWindowThreadProcessId( GetForegroundWindow(), out processID );
        return processID;
    }
}

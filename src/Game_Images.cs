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
    /// The image of this name and wrap mode: the one loaded before, or else the one of the file
    /// Images/ImageName.png, loaded now at its own size (blank when there is no such file).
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
        return this.LoadImage( ImageName, 0, 0, WrapMode );
    }

    /// <summary>
    /// Loads the interface images that the windows, buttons and the minimap take by name, at the
    /// size of their files (0), so each is there even when its file is missing (it then draws
    /// blank). The names of missing files are written to MissingImages.txt.
    /// </summary>
    private void LoadImages()
    {
        //resources
        this.LoadImage( "MetalSmall", 0, TextureWrapMode.Clamp );
        this.LoadImage( "KnowledgeSmall", 0, TextureWrapMode.Clamp );
        this.LoadImage( "HackingSmall", 0, TextureWrapMode.Clamp );
        this.LoadImage( "AILevelSmall", 0, TextureWrapMode.Clamp );
        this.LoadImageList( "Energy", 1, 3, 0, false, TextureWrapMode.Clamp );
        this.LoadImageList( "Resources/GatherPoint/", 1, 5, 0, false, TextureWrapMode.Clamp );

        //buttons
        string[] buttons = new string[] { "ButtonBuy", "ButtonColony", "ButtonCommand", "ButtonDisplayMinimap", "ButtonEmpty", "ButtonEngineer",
            "ButtonFindGalaxy", "ButtonFlare", "ButtonFlareGalaxy", "ButtonGalaxyBlank", "ButtonLowPower", "ButtonMobileBuilder", "ButtonNotesGalaxy",
            "ButtonQueue", "ButtonReactors", "ButtonScience", "ButtonScouts", "ButtonSmallPanelBottom", "ButtonSmallPanelCenter", "ButtonSmallPanelTop",
            "ButtonSpaceDock", "ButtonTech", "ButtonUnload", "GiveButton", "MapButton",
            "BuyQueueOnce", "BuyQueuePause", "BuyQueuePlay", "BuyQueueRepeat", "BuyQueueReset", "Buy/Fighter", "Tech/Check" };
        for ( int i = 0; i < buttons.Length; i++ )
            this.LoadImage( buttons[i], 0, TextureWrapMode.Clamp );

        //minimap
        string[] miniMap = new string[] { "MiniMapArrow", "MiniMapBlip", "MiniMapBlipMetal", "MiniMapMinus", "MiniMapPlus", "MiniMapWormhole",
            "MiniMapWormholeActive" };
        for ( int i = 0; i < miniMap.Length; i++ )
            this.LoadImage( miniMap[i], 0, TextureWrapMode.Clamp );
        this.LoadImageWithBorder( "MiniMapFlare", 0 );

        //players and planets
        this.LoadImageWithBorder( "PlayerMe", 0 );
        this.LoadImageWithBorder( "PlayerAlly", 0 );
        this.LoadImageWithBorder( "PlayerEnemy", 0 );
        this.LoadShipIcon( "GalaxyView/Cloaked", 0 );
        this.LoadImage( "Starfield/Planets/Cloaked", 0, TextureWrapMode.Clamp );
        this.LoadImage( "Starfield/Planets/Exploded", 0, TextureWrapMode.Clamp );
        this.LoadImage( "Line", 0, TextureWrapMode.Repeat );

        //logos of the title screen and the lobby header: the vendor's only with a vendor code, an
        //expansion's from its own folder, only when it is installed
        Game.gameLogo = this.LoadImage( "Logos/Game", 0, TextureWrapMode.Clamp );
        Game.zenmevelLogo = this.LoadImage( "Logos/Zenmevel", 0, TextureWrapMode.Clamp );
        if ( Game.VendorCode != string.Empty )
            Game.vendorLogo = this.LoadImage( "Logos/Vendor" + Game.VendorCode, 0, TextureWrapMode.Clamp );
        for ( int i = 1; i < Game.ExpansionLogos.Length; i++ )
        {
            if ( Game.GetExpansionStatus( (Expansion)i ) != ExpansionsStatus.Missing )
                Game.ExpansionLogos[i] = this.LoadImage( "Logos/Expansion" + i, 0, i, TextureWrapMode.Clamp );
        }

        //the summary of the planet in view takes its images as it is made
        Game.planetarySummary = new PlanetarySummary();

        if ( this.imagesNotFoundList.Length > 0 )
            Configuration.WriteToErrorFile( "MissingImages.txt", "Missing Images", this.imagesNotFoundList.ToString() );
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
}

/*
 * Calls GameImage's streaming steps by hand, in the order Game.UpdateStreaming uses: queue, start,
 * check. The path points at a file that does not exist. The failed read still yields a blank
 * texture of the desired 32-pixel size, adds one to the error counter and leaves the image
 * unqueued.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RenderTests {
    [Fact]
    public void MissingImageFileStreamsInAsBlankTextureOfItsDesiredSize() {
        string path = Path.Combine( Path.GetTempPath(), "no-such-image-" + Guid.NewGuid().ToString( "N" ) + ".png" );
        GameImage image = new GameImage( "Images/NoSuchImage", path, CompressionType.None, false, TextureWrapMode.Clamp );
        image.SetDesiredImageSize( 32 );
        // The counter is static and shared, so the test compares against its earlier value rather
        // than zero.
        int errorsBefore = GameImage.LoadedTextureWWWErrors;

        // The first draw attempt queues it; Game.UpdateStreaming then starts it and checks it.
        Assert.True( image.CheckIfNeedsToLoad() );
        Assert.Contains( image, GameImage.LoadingGameImages );
        Assert.False( image.CheckLoad() );
        Assert.True( image.StartLoading() );
        Assert.True( image.CheckLoad() );
        GameImage.LoadingGameImages.Remove( image );

        Assert.False( image.FailedToLoad );
        Assert.Equal( 32, image.Texture.width );
        Assert.Equal( 32, image.Texture.height );
        Assert.Equal( 16, image.SpriteHalfWidth );
        Assert.Equal( errorsBefore + 1, GameImage.LoadedTextureWWWErrors );
        Assert.False( image.CheckIfNeedsToLoad() );
        Assert.DoesNotContain( image, GameImage.LoadingGameImages );
    }
}

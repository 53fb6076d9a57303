using UnityEngine;

/// <summary>
/// Shown while game updates are being downloaded; the game's update loop opens and closes it. It
/// tells whether the current update is still downloading or being saved, and how many more wait.
/// </summary>
public class UpdateProgress : AbstractZenmevelWindow
{
    public static UpdateProgress Instance = new UpdateProgress();

    private ZenmevelLabel label;

    private UpdateProgress() : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "UpdateProgress_Header" );
        this.label = this.AddLabel( 400, 50, string.Empty );
        this.SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        // The download in progress has already left UpdatesToDownload, so those counted are
        // the ones still waiting.
        string text = Language.Current.GetValue( "UpdateProgress_Downloading" );
        if ( Game.Instance.UpdateWWW != null && Game.Instance.UpdateWWW.isDone )
            text = Language.Current.GetValue( "UpdateProgress_Saving" );
        text += "\n" + Language.Current.GetValue( "UpdateProgress_Remaining" ) + " " + Game.Instance.UpdatesToDownload.Count;
        this.label.SetText( text, FontType.LightNormal );

        // Bottom-right corner, clear of the title screen buttons.
        this.SetPosition( Game.Instance.ActualWidth - this.Bounds.width - 10, Game.Instance.ActualHeight - this.Bounds.height - 10 );
        return base.SubclassPreRender();
    }
}

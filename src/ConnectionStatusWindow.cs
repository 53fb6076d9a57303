using UnityEngine;

/// <summary>
/// Interrupt window shown while this process waits on the network link: joining a host, or a
/// sync to arrive. It closes itself once the lobby or the game is reached; the simulation and the
/// host's sync sending close it too. Cancel drops the link to the host.
/// </summary>
public class ConnectionStatusWindow : AbstractZenmevelWindow
{
    public static ConnectionStatusWindow Instance = new ConnectionStatusWindow();

    /// <summary>
    /// The line shown; Show sets it.
    /// </summary>
    public string Content = string.Empty;

    private ZenmevelLabel label;
    private ZenmevelButton btnCancel;

    private ConnectionStatusWindow() : base( WindowOrderTier.Bottom )
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.IsInterruptWindow = true;
        this.IsCenteredDarkness = true;
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = string.Empty;
    }

    protected override void SubclassInit()
    {
        this.label = this.AddLabel( 20, 20, this.Content );
        // The text wraps at 450 pixels.
        this.label.MaximumWidthForAutosizeToText = 450;
        this.btnCancel = this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            NetworkClientWrapper.Instance.ShutDown( false );
            this.ShouldBeDrawnNextGUIFrame = false;
        } );

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // Cancel sits 10 pixels below the text, centred.
        this.label.SetText( this.Content, FontType.LightNormal );
        this.label.AutosizeToText();

        this.btnCancel.childBounds.y = this.label.childBounds.yMax + 10f;
        this.SetFromControls();
        this.btnCancel.childBounds.x = ( this.Bounds.width - this.btnCancel.childBounds.width ) / 2f;
    }

    protected override bool SubclassPreRender()
    {
        // Reaching the lobby or a running game ends the wait.
        if ( Game.Instance.InLobby || Game.Instance.RunStatus == RunStatus.Running )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return false;
        }
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Shows Content; calling it again while shown replaces the text on the next show.
    /// </summary>
    public void Show( string Content )
    {
        this.Content = Content;
        if ( this.ShouldBeDrawnNextGUIFrame )
            this.NeedsPreShow = true;
        this.ShouldBeDrawnNextGUIFrame = true;
    }
}

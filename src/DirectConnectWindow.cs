using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Joins a hosted game by its address. The address is kept in the settings for next time;
/// joining goes through the game's network client, on the port of the settings.
/// </summary>
public class DirectConnectWindow : AbstractZenmevelWindow
{
    public static DirectConnectWindow Instance = new DirectConnectWindow();

    private ZenmevelTextbox addressTextbox;
    private ZenmevelLabel errorLabel;

    private DirectConnectWindow() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
        this.ContainsTextbox = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "DirectConnect" );

        this.BeginRow();
        this.AddLabel( 150, 26, Language.Current.GetValue( "DirectConnect_ServerAddress" ) );
        this.addressTextbox = this.AddTextbox( 250, 26, string.Empty );
        this.addressTextbox.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
        this.EndRow();

        this.errorLabel = this.AddLabel( 420, 40, string.Empty );

        this.BeginRow();
        this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.AddButton( 200, 26, Language.Current.GetValue( "Connect" ), new ZenmevelButtonClickDelegate( this.HandleConnectClick ) );
        this.EndRow();

        this.SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        this.addressTextbox.SetText( Game.Instance.GameSettings.LastManualServerIP );
        this.errorLabel.SetText( string.Empty );
        this.addressTextbox.SetFocus();
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// This process joins as a client, under the current profile's name; a host that cannot be
    /// reached leaves the window open with the reason.
    /// </summary>
    private void HandleConnectClick()
    {
        string address = this.addressTextbox.GetText();
        address = address == null ? string.Empty : address.Trim();
        if ( address == string.Empty )
            return;

        Game.Instance.GameSettings.LastManualServerIP = address;
        Game.Instance.GameSettings.SaveToDisk();

        string error = Join( address );
        if ( error != null )
        {
            this.errorLabel.SetText( error );
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Joins the host at the address (also for a game that Find LAN Game found). Returns why it
    /// could not be reached, or null once the link is open.
    /// </summary>
    public static string Join( string Address )
    {
        Game.Instance.IsGameHostNonSim = false;
        try
        {
            NetworkClientWrapper.Instance.ConnectToServer( Address );
        }
        catch ( SocketException e )
        {
            return Language.Current.GetValue( "DirectConnect_Failed" ) + " " + e.Message;
        }
        ConnectionStatusWindow.Instance.Show( Language.Current.GetValue( "DirectConnect_Connecting" ) + " " + Address );
        return null;
    }
}

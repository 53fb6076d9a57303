using UnityEngine;

/// <summary>
/// Looks for games hosted on the local network. The game's network client ends each search at its
/// next discovery check without finding any, since its link carries no broadcast; the window then
/// says so and offers to join by address instead.
/// </summary>
public class FindLANGameWindow : AbstractZenmevelWindow
{
    public static FindLANGameWindow Instance = new FindLANGameWindow();

    private ZenmevelLabel statusLabel;

    private FindLANGameWindow() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "FindLANGame" );

        this.statusLabel = this.AddLabel( 420, 40, string.Empty );

        this.BeginRow();
        this.AddButton( 130, 26, Language.Current.GetValue( "Close" ), delegate
        {
            NetworkClientWrapper.Instance.IsDiscovering = false;
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.AddButton( 130, 26, Language.Current.GetValue( "FindLANGame_SearchAgain" ), delegate
        {
            NetworkClientWrapper.Instance.IsDiscovering = true;
        } );
        this.AddButton( 130, 26, Language.Current.GetValue( "DirectConnect" ), delegate
        {
            NetworkClientWrapper.Instance.IsDiscovering = false;
            this.ShouldBeDrawnNextGUIFrame = false;
            DirectConnectWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        this.EndRow();

        this.SetFromControls();
    }

    /// <summary>
    /// Every opening starts a search.
    /// </summary>
    protected override void SubclassPreShow()
    {
        NetworkClientWrapper.Instance.IsDiscovering = true;
    }

    protected override bool SubclassPreRender()
    {
        this.statusLabel.SetText( Language.Current.GetValue( NetworkClientWrapper.Instance.IsDiscovering ? "FindLANGame_Searching" : "FindLANGame_NoneFound" ) );
        this.CenterWindow();
        return base.SubclassPreRender();
    }
}

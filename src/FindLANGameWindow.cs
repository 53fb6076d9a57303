/*
 * Lists games found on the local network and joins one on click. Opening the window turns
 * NetworkClientWrapper discovery on. Before each draw, the status label and the host list are
 * refreshed from its DiscoveredGames map, which is keyed by address. Joining, Close and Direct
 * Connect turn discovery off and hide this window, and Direct Connect also shows
 * DirectConnectWindow.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Looks for games hosted on the local network (NetworkClientWrapper.DiscoveryStatusCheck) and
/// lists the hosts that answered; a click on one joins it. Direct Connect joins by address.
/// </summary>
public class FindLANGameWindow : AbstractZenmevelWindow
{
    public static FindLANGameWindow Instance = new FindLANGameWindow();

    private ZenmevelLabel statusLabel;
    private ZenmevelButtonSet<string> gamesList;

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
        this.gamesList = this.AddButtonSet<string>( 420, 130, 26, null, delegate( string Address, bool IsDoubleClick )
        {
            string error = DirectConnectWindow.Join( Address );
            // Join returns null on success or an error text; on failure the error goes into the
            // status label and the window stays open.
            if ( error != null )
            {
                this.statusLabel.SetText( error );
                return;
            }
            NetworkClientWrapper.Instance.IsDiscovering = false;
            this.ShouldBeDrawnNextGUIFrame = false;
        }, delegate( string Address )
        {
            ZenmevelGUIContent guiContent = ZenmevelGUIContent.GetNextFree();
            // Each entry shows the value DiscoveredGames holds for its address, followed by the
            // address in brackets.
            guiContent.Text = NetworkClientWrapper.Instance.DiscoveredGames[Address] + " (" + Address + ")";
            return guiContent;
        } );

        this.BeginRow();
        this.AddButton( 130, 26, Language.Current.GetValue( "Close" ), delegate
        {
            NetworkClientWrapper.Instance.IsDiscovering = false;
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.AddButton( 130, 26, Language.Current.GetValue( "FindLANGame_SearchAgain" ), delegate
        {
            // Only turns discovery back on; the label and list catch up in the pre-render step.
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
        Dictionary<string, string> games = NetworkClientWrapper.Instance.DiscoveredGames;
        // The label is set only while searching or when no game is known; otherwise it keeps
        // whatever text it last had.
        if ( NetworkClientWrapper.Instance.IsDiscovering || games.Count == 0 )
            this.statusLabel.SetText( Language.Current.GetValue( NetworkClientWrapper.Instance.IsDiscovering ? "FindLANGame_Searching" : "FindLANGame_NoneFound" ) );
        // The items are reset from the map's keys only when the two counts differ, not on every
        // frame.
        if ( this.gamesList.GetItems().Count != games.Count )
            this.gamesList.SetItems( games.Keys );
        this.CenterWindow();
        return base.SubclassPreRender();
    }
}

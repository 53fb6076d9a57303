using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// The title screen menu: a new game (the lobby, hosted by this process), loading a save, joining
/// a hosted game by address or on the local network, settings, profiles, achievements and high
/// scores, license keys, and leaving the game. It shows itself on the title screen whenever no
/// other menu window is open, so closing any of those brings it back.
/// </summary>
public class MainMenu : AbstractZenmevelWindow
{
    public static MainMenu Instance = new MainMenu();

    private ZenmevelButton btnLicenseKeys;

    private MainMenu() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
        // Lets the check for other open windows below leave this one out.
        this.AllowsTitleScreenWindowOpeningButtons = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.AddButton( 300, 40, Language.Current.GetValue( "MainMen_btnNewGame" ), delegate
        {
            this.OpenFromMenu( null );
            this.StartNewGameLobby();
        } );
        this.AddButton( 300, 40, Language.Current.GetValue( "MainMen_btnLoadGame" ), delegate
        {
            this.OpenFromMenu( LoadGameMenu.Instance );
        } );
        this.AddButton( 300, 40, Language.Current.GetValue( "MainMen_btnDirectConnect" ), delegate
        {
            this.OpenFromMenu( DirectConnectWindow.Instance );
        } );
        this.AddButton( 300, 40, Language.Current.GetValue( "MainMen_btnFindLANGame" ), delegate
        {
            this.OpenFromMenu( FindLANGameWindow.Instance );
        } );
        this.AddButton( 300, 40, Language.Current.GetValue( "MainMen_btnSetting" ), delegate
        {
            this.OpenFromMenu( SettingsMenu.Instance );
        } );
        this.AddButton( 300, 40, Language.Current.GetValue( "MainMen_btnProfiles" ), delegate
        {
            this.OpenFromMenu( ProfileMenu.Instance );
        } );
        this.BeginRow();
        this.AddButton( 140, 40, Language.Current.GetValue( "MainMen_btnHighScores" ), delegate
        {
            this.OpenFromMenu( null );
            AchievementsWindow.Instance.Show( AchievementsWindow.AchievementsWindowTab.AllTimeHighScores );
        } );
        this.AddButton( 140, 40, Language.Current.GetValue( "MainMen_btnAchievements" ), delegate
        {
            this.OpenFromMenu( null );
            AchievementsWindow.Instance.Show( AchievementsWindow.AchievementsWindowTab.Achievements );
        } );
        this.EndRow();
        this.btnLicenseKeys = this.AddButton( 300, 40, Language.Current.GetValue( "MainMen_btnLicenseKeys" ), delegate
        {
            this.OpenFromMenu( LicenseKeysWindow.Instance );
        } );
        this.AddButton( 300, 40, Language.Current.GetValue( "ExitToOS" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            ConfirmPopup.Instance.Show( Language.Current.GetValue( "ReallyExit" ) + "\n" + Language.Current.GetValue( "ConfirmExit" ), new ZenmevelButtonClickDelegate( delegate ()
            {
                this.ShouldBeDrawnNextGUIFrame = false;
                Game.Instance.HideAllWindows();
                Game.Instance.ForceClose();
            } ), null );
        } );

        this.SetFromControls();
    }

    /// <summary>
    /// Shown on the title screen (no game, not in the lobby, nothing loading) while no other menu
    /// window is open; hidden otherwise.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        bool isAtTitleScreen = Game.Instance != null && !Game.Instance.InLobby &&
            Game.Instance.RunStatus == RunStatus.GameStart &&
            Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None &&
            !LoadingWindow.Instance.WouldBeShownIfNotBlocked;
        bool shouldShow = isAtTitleScreen && !ZenmevelGUIManager.Instance.GetHasOpenWindow( false, false, true );
        if ( this.ShouldBeDrawnNextGUIFrame != shouldShow )
            this.ShouldBeDrawnNextGUIFrame = shouldShow;
    }

    protected override bool SubclassPreRender()
    {
        // Entering keys is offered only while this copy runs as a trial.
        this.btnLicenseKeys.IsVisible = this.btnLicenseKeys.IsEnabled = Game.Instance.IsTrialModeLocal;
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Closes the menu and opens Window in its place, if one is given.
    /// </summary>
    private void OpenFromMenu( AbstractZenmevelWindow Window )
    {
        Game.Instance.PlaySound( "TabChange", SoundType.Interface );
        this.ShouldBeDrawnNextGUIFrame = false;
        if ( Window != null )
            Window.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Opens the lobby with this process as the host, the reverse of the lobby's Exit: the host
    /// server starts listening so others may join, and the lobby windows show themselves once
    /// InLobby is set. A player profile is needed first, for the host's seat.
    /// </summary>
    private void StartNewGameLobby()
    {
        if ( Game.Instance.GameSettings.CurrentProfile == null )
        {
            ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            return;
        }
        try
        {
            NetworkServerWrapper.Instance.StartServer();
        }
        catch ( SocketException e )
        {
            Game.Instance.ShowModelessPopup( Language.Current.GetValue( "MainMen_HostFailed" ), e.Message );
            return;
        }
        Game.Instance.IsGameHostNonSim = true;
        Game.Instance.InLobby = true;
    }
}

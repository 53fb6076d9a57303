/*
 * Builds a centered in-game menu of localized buttons that switch between game windows or end the
 * session. SubclassInit lays out the controls once: five 400-pixel buttons stacked, then two rows
 * that each hold two 190-pixel buttons with an 18-pixel blank label between them. Each handler
 * first plays the interface "TabChange" sound. Most handlers then clear this window's draw flag
 * and raise another window's flag, so the swap shows on the next GUI frame. Quit and exit instead
 * open a confirm popup and act only inside its callback.
 */
using Zenmevel.Universal;
using UnityEngine;

/// <summary>
/// A floating popup styled window that allows the player to exit / save, and things like that
/// </summary>
public class InGameMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// Private, so the static Instance is the only menu. It sits in the Bottom tier, cannot be
    /// dragged and hides the game HUD while open.
    /// </summary>
    private InGameMenu()
        : base( WindowOrderTier.Bottom )
    {
        AllowsDragging = false;
        SuppressesGameHUD = true;
    }

    public static InGameMenu Instance = new InGameMenu();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        AddButton( 400, 40, Language.Current.GetValue( "ReturnToGame" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        AddButton( 400, 40, Language.Current.GetValue( "SaveGame" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
            SaveGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        AddButton( 400, 40, Language.Current.GetValue( "btnManagePlayers" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
            ManagePlayersMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        AddButton( 400, 40, Language.Current.GetValue( "MainMen_btnSetting" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        AddButton( 400, 40, Language.Current.GetValue( "ViewControls" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
            // Set before the bindings menu's draw flag is raised, so the flag is already in place
            // the next time that menu draws.
            InputBindingsMenu.Instance.WasNotOpenedFromSettingsThisTime = true;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        BeginRow();
        AddButton( 190, 40, Language.Current.GetValue( "MainMen_btnHighScores" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
            AchievementsWindow.Instance.Show( AchievementsWindow.AchievementsWindowTab.AllTimeHighScores );
        } );
        // A blank spacer between the two half-width buttons: 190 + 18 + 190 = 398 pixels, close to
        // the 400-pixel buttons above.
        AddLabel( 18, 20, string.Empty );
        AddButton( 190, 40, Language.Current.GetValue( "MainMen_btnAchievements" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
            AchievementsWindow.Instance.Show( AchievementsWindow.AchievementsWindowTab.Achievements );
        } );
        EndRow();
        BeginRow();
        AddButton( 190, 40, Language.Current.GetValue( "QuitGame" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // The message joins two localized strings with a newline. Hiding every window and
            // shutting down run only from the confirmation delegate, never directly from this
            // click.
            ConfirmPopup.Instance.Show( Language.Current.GetValue( "ReallyQuit" ) + "\n" + Language.Current.GetValue( "ConfirmQuit" ), new ZenmevelButtonClickDelegate( delegate ()
            {
                this.ShouldBeDrawnNextGUIFrame = false;
                Game.Instance.HideAllWindows();
                Game.Instance.ShutdownGame( false, true );
            } ), null );
        } );
        AddLabel( 18, 20, string.Empty );
        AddButton( 190, 40, Language.Current.GetValue( "ExitToOS" ), delegate ()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // Mirrors Quit Game, but the confirmed action calls ForceClose instead of ShutdownGame
            // after all windows are hidden.
            ConfirmPopup.Instance.Show( Language.Current.GetValue( "ReallyExit" ) + "\n" + Language.Current.GetValue( "ConfirmExit" ), new ZenmevelButtonClickDelegate( delegate ()
            {
                this.ShouldBeDrawnNextGUIFrame = false;
                Game.Instance.HideAllWindows();
                Game.Instance.ForceClose();
            } ), null ); ;
        } );

        EndRow();

        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
    }

    protected override bool SubclassPreRender()
    {
        // Centered on every prerender, before the base prerender runs, so the window stays
        // centered as its size or the screen changes.
        CenterWindow();
        return base.SubclassPreRender();
    }
}

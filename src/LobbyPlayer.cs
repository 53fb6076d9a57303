/*
 * Drives the multiplayer lobby window, with eight human player slots, two AI slots, a chat log and
 * start/exit buttons. SubclassInit builds the controls once, SubclassPreShow resets them to
 * defaults and restores the last AI choices, and SubclassPreRender and PerformPreGUILogic keep the
 * view in step with Game.Instance.players every frame. Incoming player data flows the other way
 * through UpdatePlayerDisplayFromData, which decides what each slot shows and who may edit it.
 * Player numbers 0 to 7 map directly onto HumanPlayerControlSets and 8 and 9 onto
 * AIPlayerControlSets. Starting runs HandleClick_StartGame's expansion and home planet checks
 * before StartGame, and BeginGameFromLobby or BeginGameAfterFullSync then move the game into play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;


/// <summary>
/// A single shared window; the private constructor means the static Instance is the only object,
/// and every member reads and writes the global Game.Instance state rather than holding its own
/// copy of player data.
/// </summary>
public class LobbyPlayer : AbstractZenmevelWindow
{

    /// <summary>
    /// Scrolling label that shows ChatMessages joined one per line; it is rebuilt in
    /// SubclassPreRender, not when a message is added.
    /// </summary>
    private ZenmevelLabel chatLogDisplay;
    /// <summary>
    /// Chat input; it is read and cleared by SendLobbyChatMessage, which Send, the Return key and
    /// nothing else in this class call, and it is blanked again in SubclassPreShow.
    /// </summary>
    public ZenmevelTextbox chatTextBox;
    /// <summary>
    /// Enabled only on the host (set in SubclassPreShow), so clients can see but not press it.
    /// </summary>
    public ZenmevelButton btnStartGame;
    /// <summary>
    /// Created only when the screen is at least 768 pixels tall, so it stays null on smaller
    /// screens and every later use checks for null first.
    /// </summary>
    private ZenmevelLabel headerLabel;

    /// <summary>
    /// Built in SubclassInit with one entry per human player number 0 to 7, so the list index
    /// equals the player number and code indexes it with player numbers directly.
    /// </summary>
    public readonly List<LobbyHumanPlayerControlSet> HumanPlayerControlSets = new List<LobbyHumanPlayerControlSet>();
    /// <summary>
    /// Two entries for players 8 and 9; the index is the player number minus 8, so player 9 is
    /// AIPlayerControlSets[1].
    /// </summary>
    public readonly List<LobbyAIPlayerControlSet> AIPlayerControlSets = new List<LobbyAIPlayerControlSet>();
    /// <summary>
    /// Only the count of this list is compared in SubclassPreRender, so the log redraws when
    /// messages are added or removed, not when an existing entry is replaced in place.
    /// </summary>
    public readonly List<string> ChatMessages = new List<string>();
    /// <summary>
    /// Created during static initialisation so other code can call Instance without a null check;
    /// the controls themselves only exist after SubclassInit has run.
    /// </summary>
    public static LobbyPlayer Instance = new LobbyPlayer(); //just assign it right away


    /// <summary>
    /// Count of ChatMessages last written to chatLogDisplay; -1 can never equal a list count, so
    /// setting it forces the next SubclassPreRender to rebuild the log.
    /// </summary>
    private int numberOfChatMessagesAtLastRender = -1;



    /// <summary>
    /// Placed in the bottom window tier, not draggable, and claims mouse events by z-order while
    /// the pointer is inside it.
    /// </summary>
    private LobbyPlayer() : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;

        this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;
    }

    /// <summary>
    /// Intentionally empty; the per-session reset of controls and players happens in
    /// SubclassPreShow each time the lobby is shown.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }


    /// <summary>
    /// Lays out every control once, row by row; the loop bounds fix the slot count at eight humans
    /// and two AIs, which the rest of the class assumes when indexing by player number.
    /// </summary>
    protected override void SubclassInit()
    {
        if (Game.Instance.ActualHeight >= 768)
        {
            // Reserved space for the game logo, whose texture is attached later in
            // SubclassPreRender once it is loaded.
            this.headerLabel = this.AddLabel( 380, 150, string.Empty );
            this.headerLabel.TextureOffsetX = -8;
        }


        //player 1 line
        for ( int i = 0; i < 8; i++ )
        {
            // Each control set receives its player number here, which later calls such as
            // UpdatePlayerDisplayFromData rely on to pair the row with Game.Instance.players.
            this.BeginRow();
            this.HumanPlayerControlSets.Add( new LobbyHumanPlayerControlSet( this, i ) );
            EndRow();
        }

        //ai1
        for ( int i = 8; i < 10; i++ )
        {
            this.BeginRow();
            this.AIPlayerControlSets.Add( new LobbyAIPlayerControlSet( this, i ) );
            EndRow();
        }

        //chat
        this.AddLabel( 4, 4, string.Empty ); //mild separator
        // The 200-pixel-high log scrolls and is told to jump to the bottom each time it is
        // rebuilt.
        this.chatLogDisplay = this.AddLabel( 380, 200, string.Empty );
        this.chatLogDisplay.UseScrolling = true;
        this.BeginRow();
        this.chatTextBox = this.AddTextbox( 300, 26, string.Empty );
        this.AddButton( 78, 26, Language.Current.GetValue( "Send" ), delegate
        {
            this.SendLobbyChatMessage();
        } );
        EndRow();

        //exit / start
        this.BeginRow();
        this.btnStartGame = this.AddButton( 100, 40, Language.Current.GetValue( "StartGame" ), delegate
        {
            HandleClick_StartGame();
        } );
        // Leaving the lobby drops host status, leaves the lobby, resets option accessibility,
        // clears the whole game and shuts both the server and client wrappers; Escape in
        // HandleKeyDown runs the same steps in the same order.
        this.AddButton( 100, 40, Language.Current.GetValue( "Exit" ), delegate
        {
            Game.Instance.IsGameHostNonSim = false;
            Game.Instance.InLobby = false;
            LobbyOptions.Instance.SetAllAccessibilityToNormal();
            Game.Instance.ClearEntireGame( true, true );
            NetworkServerWrapper.Instance.ShutDown( false );
            NetworkClientWrapper.Instance.ShutDown( false );
        } );
        EndRow();

        // Runs after all controls exist so it can read them.
        this.SetFromControls();
    }


    /// <summary>
    /// Resets every slot each time the lobby opens; on the host player 0 becomes the local player
    /// and is marked ready, while every other human slot starts open, not ready and with its detail
    /// controls hidden until player data arrive through UpdatePlayerDisplayFromData.
    /// </summary>
    protected override void SubclassPreShow()
    {
        // The first AI set gets true and the second false; the meaning of the flag is inside
        // LobbyAIPlayerControlSet.
        this.AIPlayerControlSets[0].Initialize( true );
        this.AIPlayerControlSets[1].Initialize( false );

        GameSettings gameSettings = Game.Instance.GameSettings;

        if ( Game.Instance.IsGameHostNonSim )
        {
            // The host always occupies slot 0, and that player's record is reset and refilled from
            // the current settings and profile.
            Game.Instance.SetLoggedInLocalPlayerNumberAs( 0 );
            Player player = Game.Instance.players[0];
            player.Reset( true );
            player.Type = PlayerType.Player;
            player.Name = gameSettings.CurrentPlayerName;
            player.Color = gameSettings.CurrentProfile.PreferredColor;
            player.IsReadyToStart = true;
        }

        // The slot state choices include an extra option only when the AncientShadows expansion is
        // enabled; DoEnabledExpansionsPossiblyChangedLogic swaps the same two lists when
        // expansions change later.
        List<LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState> baseList = LobbyHumanPlayerControlSet.SlotStateListWithout4thExpansion; //we'll need this below
        if ( Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] )
            baseList = LobbyHumanPlayerControlSet.SlotStateListWith4thExpansion;


        //HumanPlayerControlSets[0] is THIS PLAYER
        this.HumanPlayerControlSets[0].SlotStateSelect.SetItems( baseList );
        // Slot 0 starts as Open rather than Reserved because it holds a live local player, not a
        // placeholder.
        this.HumanPlayerControlSets[0].SlotStateSelect.SetSelectedItem( LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open ); //this tells it whether we're currently reserving the slot or not
        this.HumanPlayerControlSets[0].PlayerIsReadyToggle.SetIsOn( true );
        this.HumanPlayerControlSets[0].RoleSelect.SetItems( HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption );
        this.HumanPlayerControlSets[0].RoleSelect.SetSelectedItem( HumanPlayerRoleData.Lookup[(int)HumanPlayerRole.Normal] );
        if ( Game.Instance.IsGameHostNonSim )
        {
            Game.Instance.SetLoggedInLocalPlayerNumberAs( 0 ); //needed for the button updates below
            Game.Instance.players[0].HumanPlayerRole = HumanPlayerRole.Normal;
            // Refreshing slot 0 from player data turns on its visibility and sets editing rights
            // according to the local player number set above.
            this.UpdatePlayerDisplayFromData( 0 );
        }

        //all the rest of HumanPlayerControlSets
        for ( int i = 1; i < this.HumanPlayerControlSets.Count; i++ )
        {
            this.HumanPlayerControlSets[i].SlotStateSelect.SetItems( baseList );
            this.HumanPlayerControlSets[i].SlotStateSelect.SetSelectedItem( LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open );
            this.HumanPlayerControlSets[i].PlayerIsReadyToggle.SetIsOn( false );
            // Each other slot's player record is reset to the Normal role alongside its control so
            // the two agree before any network data arrive.
            Game.Instance.players[i].HumanPlayerRole = HumanPlayerRole.Normal;
            this.HumanPlayerControlSets[i].RoleSelect.SetItems( HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption );
            this.HumanPlayerControlSets[i].RoleSelect.SetSelectedItem( HumanPlayerRoleData.Lookup[(int)HumanPlayerRole.Normal] );

            this.HumanPlayerControlSets[i].PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            // Selects handicap 0 first and falls back to the first list item if 0 is not an entry.
            this.HumanPlayerControlSets[i].PlayerHandicapSelect.SetSelectedItem( 0 );
            this.HumanPlayerControlSets[i].PlayerHandicapSelect.SetSelectionToFirstItemIfCurrentlyNull();

            // Only the host may open, close or reserve other seats; clients see the selector
            // disabled.
            this.HumanPlayerControlSets[i].SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
            this.HumanPlayerControlSets[i].PlayerIsReadyToggle.IsEnabled = false;
            this.HumanPlayerControlSets[i].PlayerIsReadyToggle.IsVisible = false;
            this.HumanPlayerControlSets[i].RoleSelect.IsEnabled = false;
            this.HumanPlayerControlSets[i].RoleSelect.IsVisible = false;
            this.HumanPlayerControlSets[i].PlayerColorSelect.IsEnabled = false;
            this.HumanPlayerControlSets[i].PlayerColorSelect.IsVisible = false;
            this.HumanPlayerControlSets[i].PlayerHandicapSelect.IsEnabled = false;
            this.HumanPlayerControlSets[i].PlayerHandicapSelect.IsVisible = false;
        }


        //AIPlayerControlSets[0]
        if ( gameSettings.LastAI1Type.Count > 0 && AITypeData.Dictionary[(int)gameSettings.LastAI1Type[0]] != null )
            this.AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)gameSettings.LastAI1Type[0]] );
        this.AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        // The secondary type is restored only when Vengeance is enabled and a second type was
        // saved; otherwise it is cleared, and the following line then picks the first item, so the
        // selector never stays empty.
        if ( Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance] && gameSettings.LastAI1Type.Count > 1 && AITypeData.Dictionary[(int)gameSettings.LastAI1Type[1]] != null )
            this.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)gameSettings.LastAI1Type[1]] );
        else
            this.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.SetSelectedItem( null );
        this.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        // Difficulty is restored by list position, unlike colour and handicap, which are restored
        // by value.
        this.AIPlayerControlSets[0].PlayerAIDifficultySelect.SetSelectedItemByIndex( gameSettings.LastAI1Difficulty );
        this.AIPlayerControlSets[0].PlayerColorSelect.SetSelectedItem( gameSettings.LastAI1Color );
        this.AIPlayerControlSets[0].PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
        this.AIPlayerControlSets[0].PlayerHandicapSelect.SetSelectedItem( gameSettings.LastAI1Handicap );
        this.AIPlayerControlSets[0].PlayerHandicapSelect.SetSelectionToFirstItemIfCurrentlyNull();

        this.AIPlayerControlSets[0].PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim; //normal first one
        // The secondary AI type control is hidden without Vengeance and can be edited only when
        // visible and on the host.
        this.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.IsVisible = Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance];
        this.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.IsEnabled = this.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.IsVisible && Game.Instance.IsGameHostNonSim;
        this.AIPlayerControlSets[0].PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        this.AIPlayerControlSets[0].PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        this.AIPlayerControlSets[0].PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;

        // Called after all selections are in place.
        this.AIPlayerControlSets[0].HandleChangeToAIPlayer();


        //AIPlayerControlSets[1]
        if ( gameSettings.LastAI2Type.Count > 0 && AITypeData.Dictionary[(int)gameSettings.LastAI2Type[0]] != null )
            this.AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)gameSettings.LastAI2Type[0]] );
        this.AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        if ( Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance] && gameSettings.LastAI2Type.Count > 1 && AITypeData.Dictionary[(int)gameSettings.LastAI2Type[1]] != null )
            this.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)gameSettings.LastAI2Type[1]] );
        else
            this.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.SetSelectedItem( null );
        this.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
        this.AIPlayerControlSets[1].PlayerAIDifficultySelect.SetSelectedItemByIndex( gameSettings.LastAI2Difficulty );
        this.AIPlayerControlSets[1].PlayerColorSelect.SetSelectedItem( gameSettings.LastAI2Color );
        this.AIPlayerControlSets[1].PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
        this.AIPlayerControlSets[1].PlayerHandicapSelect.SetSelectedItem( gameSettings.LastAI2Handicap );
        this.AIPlayerControlSets[1].PlayerHandicapSelect.SetSelectionToFirstItemIfCurrentlyNull();

        this.AIPlayerControlSets[1].PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim; //normal first one
        this.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.IsVisible = Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance];
        this.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.IsEnabled = this.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.IsVisible && Game.Instance.IsGameHostNonSim;
        this.AIPlayerControlSets[1].PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        this.AIPlayerControlSets[1].PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        this.AIPlayerControlSets[1].PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;

        // Called once the second AI's selections are set, as for the first.
        this.AIPlayerControlSets[1].HandleChangeToAIPlayer();



        // Clears the chat of the previous session and adds the welcome line; the -1 reset makes
        // the next render show it even if the new count matches the old one.
        this.ChatMessages.Clear();
        this.numberOfChatMessagesAtLastRender = -1;
        this.ChatMessages.Add( Language.Current.GetValue( "WelcomeLobby" ) );
        this.chatTextBox.SetText( string.Empty );

        this.btnStartGame.IsEnabled = Game.Instance.IsGameHostNonSim;

        // Called after local defaults are set, so data returned for existing players can overwrite
        // them through UpdatePlayerDisplayFromData.
        Game.Instance.QueryAllLobbyData();

        // The first time a host opens the lobby, the seen flag is saved to disk before the popup
        // shows, so the message appears only once per profile.
        if ( Game.Instance.IsGameHostNonSim && Game.Instance.GameSettings.CurrentProfile.GetShouldShowLobbyWelcomeMessage() )
        {
            Game.Instance.GameSettings.CurrentProfile.HasSeenLobbyWelcomeMessage = true;
            Game.Instance.GameSettings.SaveToDisk();
            Popup.Instance.Show( Language.Current.GetValue( "FirstTimeLobbyMessage" ) );
        }
    }


    /// <summary>
    /// Draws this window only while the game is in the lobby and LobbyOptions is being drawn and
    /// has initialised since it last stopped drawing; any failed check hides it. The flag is
    /// written only when it changes.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if (Game.Instance == null || !Game.Instance.InLobby || Instance == null || !LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame ||
            !LobbyOptions.Instance.HasInitialized || !LobbyOptions.Instance.HasInitializedSinceLastNonDraw)
        {
            if (this.ShouldBeDrawnNextGUIFrame) //so we don't spam it
                this.ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            if (!this.ShouldBeDrawnNextGUIFrame) //so we don't spam it
                this.ShouldBeDrawnNextGUIFrame = true;
        }
    }


    /// <summary>
    /// Runs before each draw: attaches the logo when available, mirrors readiness from player data
    /// into the toggles, lets AI sets reposition, pins the window to the top right and rebuilds the
    /// chat log if the message count changed. Returning true lets the render go ahead.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // The logo may not be loaded when the window is built, so this keeps retrying each frame
        // until the header has a texture.
        if (this.headerLabel != null && this.headerLabel.GetTexture() == null && Game.gameLogo != null && Game.gameLogo.Texture != null)
            this.headerLabel.SetTexture(Game.gameLogo.Texture);

        for ( int i = 0; i < this.HumanPlayerControlSets.Count; i++ )
        {
            LobbyHumanPlayerControlSet playerControlSet = this.HumanPlayerControlSets[i];

            Player player = Game.Instance.players[i];

            // Player data are the source of truth for readiness; the toggle is only rewritten on a
            // mismatch, which covers readiness changed by ClearPlayerReadiness or by the network.
            if ( playerControlSet.PlayerIsReadyToggle.GetIsOn() != player.IsReadyToStart )
                playerControlSet.PlayerIsReadyToggle.SetIsOn( player.IsReadyToStart );
        }

        for ( int i = 0; i < this.AIPlayerControlSets.Count; i++ )
            this.AIPlayerControlSets[i].UpdatePositionForPreRender();

        //position repair
        this.SetPosition( Game.Instance.ActualWidth - (int)this.Bounds.width - 10, 10 );


        if ( this.numberOfChatMessagesAtLastRender != this.ChatMessages.Count ) //so we don't spam this
        {
            // Builds from a snapshot and stores the snapshot's count, so a message added after the
            // copy leaves the counts unequal and is picked up on the next frame.
            List<string> fromCopy = new List<string>( this.ChatMessages );
            StringBuilder builder = new StringBuilder();
            for ( int i = 0; i < fromCopy.Count; i++ )
                builder.AppendLine( fromCopy[i] );
            this.chatLogDisplay.SetText( builder.ToString() );
            this.chatLogDisplay.ScrollToBottomOnNextDraw = true;
            this.numberOfChatMessagesAtLastRender = fromCopy.Count;
        }

        return true;
    }


    /// <summary>
    /// Return sends the typed chat line; Escape leaves the lobby with the same teardown as the Exit
    /// button. Other keys are ignored here.
    /// </summary>
    public override void HandleKeyDown( KeyCode KeyCode, EventModifiers EventModifiers )
    {
        switch ( KeyCode )
        {
            case KeyCode.Return:
                this.SendLobbyChatMessage();
                break;
            case KeyCode.Escape:
                Game.Instance.IsGameHostNonSim = false;
                Game.Instance.InLobby = false;
                LobbyOptions.Instance.SetAllAccessibilityToNormal();
                Game.Instance.ClearEntireGame( true, true );
                NetworkServerWrapper.Instance.ShutDown( false );
                NetworkClientWrapper.Instance.ShutDown( false );
                break;
        }
    }


    /// <summary>
    /// Sends the typed text prefixed with the profile's player name and a colon, then clears the
    /// box; an empty box sends nothing. For a name of Pilot and text hi the message is "Pilot: hi".
    /// </summary>
    private void SendLobbyChatMessage()
    {
        string chat = this.chatTextBox.GetText();

        if ( chat == string.Empty )
            return;

        // The line is not added to ChatMessages here; the local log only changes if something adds
        // it to that list.
        Game.Instance.SendLobbyChat( Game.Instance.GameSettings.CurrentProfile.PlayerName + ": " + chat, true );
        this.chatTextBox.SetText( string.Empty );
    }


    /// <summary>
    /// On the host, drops every ready flag whenever slot data change so players must confirm again;
    /// it does nothing when the lobby is hidden, on clients, or with at most one human.
    /// </summary>
    public void ClearPlayerReadiness()
    {
        if (!this.ShouldBeDrawnNextGUIFrame || !Game.Instance.IsGameHostNonSim )
            return;

        // Counts every player whose type is Player, including the host, so a single host alone in
        // the lobby keeps its ready state.
        int humanPlayersWithSlotsOpen = 0;
        foreach ( Player player in Game.Instance.players )
        {
            if ( player.Type == PlayerType.Player )
                humanPlayersWithSlotsOpen++;
        }
        if ( humanPlayersWithSlotsOpen <= 1 ) //don't have to worry about it in solitaire
            return;

        foreach ( Player player in Game.Instance.players )
        {
            // Only players that were ready get a network update; with three humans of whom two
            // were ready, exactly two updates are sent.
            if ( !player.IsReadyToStart )
                continue;

            player.IsReadyToStart = false;
            Game.Instance.SendReadinessUpdate( player.Number, -1, true );
        }
    }


    /// <summary>
    /// Checks that each enabled expansion is installed locally and by every other human, shows all
    /// problems together and stops if there are any, then asks for confirmation when a player
    /// controls more than one planet before starting.
    /// </summary>
    private void HandleClick_StartGame()
    {
        Game.Instance.PlaySound( "TabChange", SoundType.Interface ); //yeah, it's not a specific sound, but this is effectively the same as a tab change, which is the 'go' of the lobby

        string missingExpansionMessage = string.Empty;
        // Walks every expansion value from None through DestroyerOfWorlds inclusive, skipping
        // those not enabled for this game.
        for ( Expansion i = Expansion.None; i <= Expansion.DestroyerOfWorlds; i++ )
        {
            if ( !Game.Instance.Options.EnabledExpansions[(int)i] ) //must be enabled for this game to even worry about it
                continue;

            //first make sure this player has it installed
            switch ( Game.GetExpansionStatus( i ) )
            {
                // A trial copy or a full copy both count as present locally; any other status adds
                // a not installed line for this expansion.
                case ExpansionsStatus.TrialOnly: //it doesn't matter!! the lobby host will be told this later
                case ExpansionsStatus.Available: //this is what we want
                    break;

                default:
                    // A newline goes only between entries, so a single problem gives a one-line
                    // message with no leading blank line.
                    if (missingExpansionMessage != string.Empty)
                        missingExpansionMessage += "\n";
                    missingExpansionMessage += Language.Current.GetValue("Expansion" + (int)i + "NameFull") +
                        Language.Current.GetValue("ExpansionStartNotInstalled");
                    break;
            }

            //ok, they have it - but do EVERYONE else have it?
            foreach ( Player player in Game.Instance.players )
            {
                // Other humans are checked even when the local player lacks the expansion, so one
                // expansion can produce several lines, one per player missing it.
                if ( player.Number == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) //don't check yourself
                    continue;
                if ( player.Type != PlayerType.Player )
                    continue;

                if ( !player.AvailableExpansions[(int)i] )
                {
                    if (missingExpansionMessage != string.Empty)
                        missingExpansionMessage += "\n";
                    missingExpansionMessage += Language.Current.GetValue("Expansion" + (int)i + "NameFull") +
                        Language.Current.GetValue("ExpansionStartOtherMissing") + player.Name;
                }
            }
        }
        if ( missingExpansionMessage != string.Empty )
        {
            Game.Instance.ShowModelessPopup( Language.Current.GetValue( "ExpansionStartTitle" ), missingExpansionMessage );
            return;
        }

        // In defender campaigns the multiple home planet check is skipped entirely.
        if ( !Game.Instance.Options.Campaign.IsDefender )
        {
            // Marks each player number the first time it controls a planet; finding a second
            // planet for the same number means someone holds more than one, which triggers the
            // confirmation.
            bool[] playerWithHomePlanetLookup = new bool[8];
            foreach ( Planet planet in Game.Instance.planets )
            {
                // Planets with a negative controlling player belong to nobody and are ignored.
                if ( planet.ControllingPlayer < 0 )
                    continue;
                if ( playerWithHomePlanetLookup[planet.ControllingPlayer] ) //uh oh, we already have a planet in here, so one of the planets has been taken over!
                {
                    // Starting still goes ahead if the host confirms; declining simply leaves the
                    // lobby open.
                    ConfirmPopup.Instance.Show( Language.Current.GetValue( "MultipleHomesT" ) + "\n" +
                        Language.Current.GetValue( "MultipleHomes1" ) + "\n\n" +
                        Language.Current.GetValue( "MultipleHomes2" ) +
                        Language.Current.GetValue( "MultipleHomes3" ) +
                        Language.Current.GetValue( "MultipleHomes4" ) +
                        Language.Current.GetValue( "MultipleHomes5" ), delegate
                        {
                            StartGame();
                        }, null );
                    return; //don't go any farther until they sort this out (or not)
                }
                playerWithHomePlanetLookup[planet.ControllingPlayer] = true;
            }
        }

        // Reached only when every expansion check passed and either the home planet check was
        // skipped or found no player with two planets.
        StartGame();
    }

    /// <summary>
    /// Hands off to Game.StartGameFromLobby; it is public so other code can also start the game.
    /// </summary>
    public void StartGame()
    {
        Game.Instance.StartGameFromLobby();
    }
    /// <summary>
    /// Starts play for a fresh game: focuses the first planet the local player controls, hides
    /// windows, sets turn 1, resets cycles, zooms from the scenic start, runs the game and restarts
    /// the AI loop, then unfreezes the game loop last.
    /// </summary>
    public void BeginGameFromLobby()
    {
        int loggedInPlayerNumber = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        List<Planet> planets = Game.Instance.planets;
        // Stops at the first planet controlled by the local player; if there is none, no current
        // planet is set here.
        foreach ( Planet planet in planets )
        {
            if ( planet.ControllingPlayer == loggedInPlayerNumber )
            {
                Game.Instance.SetCurrentPlanet( planet, false );
                break;
            }
        }


        Game.Instance.HideAllWindows();
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;

        Game.Instance.Turn = 1;

        Game.Instance.ProcessingTurn = Game.Instance.Turn;
        // With Turn set to 1, 1 % 2 is 1, so the first processed turn is not a full statistics and
        // cold storage turn; turn 2 would be.
        Game.Instance.IsFullStatisticsAndColdStorageTurn = Game.Instance.ProcessingTurn % 2 == 0; //see comments in other version of this
        Game.Instance.ProcessCycle = 0;
        Game.Instance.CurrentCyclesPerTurn = Game.Instance.Options.Performance.BaseCyclesPerTurn;

        // The first call passes a zero speed and the second passes the settings' scenic speed,
        // taking the view from StartingScenicZoom to a zoom of one.
        Game.Instance.SetZoomWithSpeed( Game.Instance.StartingScenicZoom, true, true, Mat.Zero );
        Game.Instance.SetZoomWithSpeed( Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed );

        Game.Instance.SetIsGameOver( false );
        Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;

        Game.Instance.SetRunStatus( RunStatus.Running, false );

        // The first argument is false here but true in BeginGameAfterFullSync; otherwise both
        // start paths restart the AI in the same order before announcing the turn.
        AILoop.Instance.ClearAILoop( false, true, true );
        AILoop.Instance.EnsureAIRunning();
        AILoop.Instance.SendAllQueuedAICommands( true );
        Game.Instance.SendTurnStarting( Game.Instance.Turn, true );

        Game.Instance.ResetLatency();

        // Update is called with 1, 2, 3 and 4 in that order, the same as in
        // BeginGameAfterFullSync.
        DatabaseContent.Update( 1 );
        DatabaseContent.Update( 2 );
        DatabaseContent.Update( 3 );
        DatabaseContent.Update( 4 );

        Game.Instance.FreezeGameLoop = false; //this was true so that we wouldn't process for a few seconds until the lobby finished, in case of delays in the original lobby processing


    }

    /// <summary>
    /// Starts play after a full sync: unlike BeginGameFromLobby it leaves the current turn as it
    /// is, leaves the lobby explicitly and resets the consecutive turn count.
    /// </summary>
    public void BeginGameAfterFullSync()
    {
        // Finds a planet to focus by trying, in order, the local player's home planet, a planet it
        // controls, a planet holding its units, and a planet controlled by a teammate; each step
        // runs only if the earlier ones left LocalCurrentPlanetNonSim null.
        int loggedInPlayerNumber = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        List<Planet> planets = Game.Instance.planets;
        foreach (Planet planet in planets)
        {
            if (planet.PlayerHomePlanet == loggedInPlayerNumber)
            {
                Game.Instance.SetCurrentPlanet(planet, false);
                break;
            }
        }
        if (Game.Instance.LocalCurrentPlanetNonSim == null)
        {
            foreach (Planet planet in planets)
            {
                if (planet.ControllingPlayer == loggedInPlayerNumber)
                {
                    Game.Instance.SetCurrentPlanet(planet, false);
                    break;
                }
            }
        }
        if (Game.Instance.LocalCurrentPlanetNonSim == null)
        {
            foreach (Planet planet in planets)
            {
                // PlayerUnits is indexed by the local player number, so this looks only at the
                // local player's own units on each planet.
                if (planet.PlayerUnits[loggedInPlayerNumber].Units.Count > 0)
                {
                    Game.Instance.SetCurrentPlanet(planet, false);
                    break;
                }
            }
        }
        if (Game.Instance.LocalCurrentPlanetNonSim == null)
        {
            foreach (Planet planet in planets)
            {
                if (Player.AreSameTeam(loggedInPlayerNumber, planet.ControllingPlayer))
                {
                    Game.Instance.SetCurrentPlanet(planet, false);
                    break;
                }
            }
        }


        // Set here because this path does not pass through code in this file that clears the lobby
        // flag.
        Game.Instance.InLobby = false;
        Game.Instance.SetViewportCenteredOnFriendlyUnits();
        Game.Instance.ShowGalaxyView = false;

        Game.Instance.SetZoomWithSpeed( Game.Instance.StartingScenicZoom, true, true, Mat.Zero );
        Game.Instance.SetZoomWithSpeed( Mat.One, false, true, Game.Instance.GameSettings.ScenicZoomSpeed );

        Game.Instance.SetIsGameOver( false );
        Game.Instance.ShowScore = Game.Instance.GameSettings.ShowScoreByDefault;

        Game.Instance.ConsecutiveTurnCount = 0; //just to be safe it starts at zero

        Game.Instance.SetRunStatus( RunStatus.Running, false );

        // Passes true as the first argument, unlike the fresh start path, before restarting the AI
        // and announcing the current turn.
        AILoop.Instance.ClearAILoop( true, true, true );
        AILoop.Instance.EnsureAIRunning();
        AILoop.Instance.SendAllQueuedAICommands( true );
        Game.Instance.SendTurnStarting( Game.Instance.Turn, true );
        Game.Instance.ResetLatency();

        DatabaseContent.Update( 1 );
        DatabaseContent.Update( 2 );
        DatabaseContent.Update( 3 );
        DatabaseContent.Update( 4 );

        Game.Instance.FreezeGameLoop = false;
    }

    /// <summary>
    /// Copies one player's ready flag into that slot's toggle; AI numbers 8 and up have no toggle
    /// and are ignored.
    /// </summary>
    public void UpdatePlayerReadinessFromData( int PlayerNumber )
    {
        Player player = Game.Instance.players[PlayerNumber];

        if ( PlayerNumber < 8 )
        {
            LobbyHumanPlayerControlSet playerControlSet = this.HumanPlayerControlSets[PlayerNumber];
            playerControlSet.PlayerIsReadyToggle.SetIsOn( player.IsReadyToStart );
        }
        else
        {
            //no ready for the AI - they're never not ready!
        }
    }

    /// <summary>
    /// Applies one player's record to its slot's controls and sets which of them are visible and
    /// editable, then lets ClearPlayerReadiness run if the lobby is shown. IsUpdatingFromData is
    /// true for the whole update and false at the end.
    /// </summary>
    public void UpdatePlayerDisplayFromData( int PlayerNumber )
    {
        Player player = Game.Instance.players[PlayerNumber];


        if ( PlayerNumber < 8 )
        {
            LobbyHumanPlayerControlSet playerControlSet = this.HumanPlayerControlSets[PlayerNumber];

            // Set before the controls change and cleared at the end of the method.
            player.IsUpdatingFromData = true;

            playerControlSet.RoleSelect.SetSelectedItem( HumanPlayerRoleData.Lookup[(int)player.HumanPlayerRole] );
            playerControlSet.RoleSelect.SetSelectionToFirstItemIfCurrentlyNull();

            playerControlSet.PlayerColorSelect.SetSelectedItem( player.Color ); //this has to happen before the slotstateselect so it can accurately run UpdateMarkerSetPositionAndAccessiblity()
            playerControlSet.PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            // Handicap is restored by its integer value without a fallback to the first item.
            playerControlSet.PlayerHandicapSelect.SetSelectedItem( player.HandicapInteger ); //don't need to repair; if they don't match, it will be reset elsewhere


            // The slot type decides visibility: a joined human shows all controls but only the
            // local player may edit them; an open slot shows only the slot selector; a reserved
            // closed slot shows colour and handicap that the host may set; a plain closed slot
            // shows nothing extra.
            switch ( player.Type )
            {
                case PlayerType.Player:
                    playerControlSet.SlotStateSelect.SetSelectedItem( LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open );
                    playerControlSet.PlayerIsReadyToggle.IsVisible = true;
                    playerControlSet.PlayerHandicapSelect.IsVisible = true;
                    playerControlSet.RoleSelect.IsVisible = true;
                    playerControlSet.PlayerColorSelect.IsVisible = true;

                    // Each of these four compares against the player shown in this process, so on
                    // any machine only its own row is editable.
                    playerControlSet.PlayerIsReadyToggle.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                    playerControlSet.PlayerHandicapSelect.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                    playerControlSet.RoleSelect.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                    playerControlSet.PlayerColorSelect.IsEnabled = PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );

                    //unlike all the others, you can boot players for all the others, but not for the current player
                    playerControlSet.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim && PlayerNumber > 0; //the first player can never be closed like that, so it does no good to ever let the host try to do it
                    break;

                case PlayerType.Open:
                    playerControlSet.SlotStateSelect.SetSelectedItem( LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open );
                    playerControlSet.PlayerIsReadyToggle.IsVisible = false;
                    playerControlSet.PlayerHandicapSelect.IsVisible = false;
                    playerControlSet.RoleSelect.IsVisible = false;
                    playerControlSet.PlayerColorSelect.IsVisible = false;

                    playerControlSet.PlayerIsReadyToggle.IsEnabled = false;
                    playerControlSet.PlayerHandicapSelect.IsEnabled = false;
                    playerControlSet.RoleSelect.IsEnabled = false;
                    playerControlSet.PlayerColorSelect.IsEnabled = false;

                    // Host-only control of the slot state applies to open and closed slots alike.
                    playerControlSet.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                    break;

                case PlayerType.Closed:
                    if (player.SlotIsReservedInLobby)
                    {
                        playerControlSet.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Reserved);
                        playerControlSet.PlayerIsReadyToggle.IsVisible = false;
                        playerControlSet.PlayerHandicapSelect.IsVisible = true;
                        playerControlSet.RoleSelect.IsVisible = false;
                        playerControlSet.PlayerColorSelect.IsVisible = true;

                        playerControlSet.PlayerIsReadyToggle.IsEnabled = false;
                        playerControlSet.PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                        playerControlSet.RoleSelect.IsEnabled = false;
                        playerControlSet.PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;

                        playerControlSet.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                    }
                    else
                    {
                        playerControlSet.SlotStateSelect.SetSelectedItem(LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Closed);
                        playerControlSet.PlayerIsReadyToggle.IsVisible = false;
                        playerControlSet.PlayerHandicapSelect.IsVisible = false;
                        playerControlSet.RoleSelect.IsVisible = false;
                        playerControlSet.PlayerColorSelect.IsVisible = false;

                        playerControlSet.PlayerIsReadyToggle.IsEnabled = false;
                        playerControlSet.PlayerHandicapSelect.IsEnabled = false;
                        playerControlSet.RoleSelect.IsEnabled = false;
                        playerControlSet.PlayerColorSelect.IsEnabled = false;

                        playerControlSet.SlotStateSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
                    }
                    break;
            }


            // Runs after the type switch, so for helper-only and free agent roles it hides and
            // disables the handicap even if the type case just showed it.
            switch ( player.HumanPlayerRole )
            {
                case HumanPlayerRole.HelperOnly:
                case HumanPlayerRole.FreeAgent:
                    playerControlSet.PlayerHandicapSelect.IsVisible = playerControlSet.PlayerHandicapSelect.IsEnabled = false;
                    break;
            }
        }
        else
        {
            // AI players 8 and 9 map to AI sets 0 and 1; every AI control is editable only on the
            // host.
            LobbyAIPlayerControlSet playerControlSet = this.AIPlayerControlSets[PlayerNumber - 8];

            player.IsUpdatingFromData = true;

            playerControlSet.PlayerColorSelect.SetSelectedItem( player.Color ); //this has to happen before player.Type is set to AI so it can accurately run UpdateMarkerSetPositionAndAccessiblity()
            playerControlSet.PlayerColorSelect.SetSelectionToFirstItemIfCurrentlyNull();
            playerControlSet.PlayerHandicapSelect.SetSelectedItem( player.HandicapInteger );
            playerControlSet.PlayerAIDifficultySelect.SetSelectedItem( player.AIDifficulty );
            // The primary AI type always uses the first entry of AITypes; a secondary is shown
            // only when the list has more than one entry and is cleared otherwise.
            playerControlSet.PlayerAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)player.AITypeData.AITypes[0]] );
            if ( player.AITypeData.AITypes.Count > 1 )
                playerControlSet.PlayerSecondaryAITypeSelect.SetSelectedItem( AITypeData.Dictionary[(int)player.AITypeData.AITypes[1]] );
            else
                playerControlSet.PlayerSecondaryAITypeSelect.SetSelectedItem( null );

            // Each hide flag in the player record maps to Single accessibility when set and Normal
            // when not.
            playerControlSet.Accessibility_AIType = player.HideAITypeOnGalaxyStats ? LobbySettingAccessibility.Single : LobbySettingAccessibility.Normal;
            playerControlSet.Accessibility_AIDifficulty = player.HideAIDifficultyOnGalaxyStats ? LobbySettingAccessibility.Single : LobbySettingAccessibility.Normal;
            playerControlSet.Accessibility_AIHandicap = player.HideHandicapOnGalaxyStats ? LobbySettingAccessibility.Single : LobbySettingAccessibility.Normal;

            playerControlSet.PlayerAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim; //normal first one
            playerControlSet.PlayerSecondaryAITypeSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
            playerControlSet.PlayerAIDifficultySelect.IsEnabled = Game.Instance.IsGameHostNonSim;
            playerControlSet.PlayerColorSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
            playerControlSet.PlayerHandicapSelect.IsEnabled = Game.Instance.IsGameHostNonSim;
        }

        // Any display change from data on a visible host lobby unreadies everyone, through the
        // guards in ClearPlayerReadiness.
        if ( this.ShouldBeDrawnNextGUIFrame ) //if we're not visible, don't clear players
            ClearPlayerReadiness();

        player.IsUpdatingFromData = false;
    }

    /// <summary>
    /// After the enabled expansions change, reconciles every human slot: a role no longer offered
    /// is reset to Normal and the seat reopened if it was not open, both choice lists are reloaded
    /// with the previous selections kept where possible, and the result is sent over the network
    /// and shown again.
    /// </summary>
    public void DoEnabledExpansionsPossiblyChangedLogic()
    {
        for ( int i = 0; i < this.HumanPlayerControlSets.Count; i++ )
        {
            LobbyHumanPlayerControlSet playerControlSet = this.HumanPlayerControlSets[i];

            // The membership check uses the enabled list before it is reloaded below, so an
            // existing role that is still offered is left alone.
            if ( !HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption.Contains( playerControlSet.RoleSelect.GetSelectedItem() ) )
            {
                playerControlSet.RoleSelect.SetSelectedItem( HumanPlayerRoleData.Lookup[(int)HumanPlayerRole.Normal] );
                if ( playerControlSet.SlotStateSelect.GetSelectedItem() != LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open )
                {
                    // A closed or reserved seat holding a role that is no longer allowed is turned
                    // back into an open Normal seat in the player record as well as in the
                    // control.
                    Player player = Game.Instance.players[playerControlSet.PlayerNumber];
                    player.SlotIsReservedInLobby = false;
                    player.Type = PlayerType.Open;
                    player.HumanPlayerRole = HumanPlayerRole.Normal;
                    playerControlSet.SlotStateSelect.SetSelectedItem( LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState.Open );
                }
            }

            // Capture the current role first because SetItems replaces the list; the role is then
            // reselected, and if it is absent the first item is chosen.
            HumanPlayerRoleData previousRoleSelectValue = playerControlSet.RoleSelect.GetSelectedItem();
            playerControlSet.RoleSelect.SetItems( HumanPlayerRoleData.ListForEnabledExpansionsWithoutNoneOption );
            playerControlSet.RoleSelect.SetSelectedItem( previousRoleSelectValue ); //this should persist, but also updates the lookup in case it is the next one we are about to fetch.
            playerControlSet.RoleSelect.SetSelectionToFirstItemIfCurrentlyNull();

            // Same keep-then-restore pattern for slot state: Reserved exists only in the
            // AncientShadows list, so losing that expansion leaves the reselection empty and the
            // first item is chosen instead.
            LobbyHumanPlayerControlSet.LobbyHumanPlayerSlotState previousSlotStateValue = playerControlSet.SlotStateSelect.GetSelectedItem();
            if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] )
                playerControlSet.SlotStateSelect.SetItems( LobbyHumanPlayerControlSet.SlotStateListWithout4thExpansion );
            else
                playerControlSet.SlotStateSelect.SetItems( LobbyHumanPlayerControlSet.SlotStateListWith4thExpansion );
            playerControlSet.SlotStateSelect.SetSelectedItem( previousSlotStateValue ); //this is the "is a virtual seat being reserved" flag, significant
            playerControlSet.SlotStateSelect.SetSelectionToFirstItemIfCurrentlyNull();

            // Pushes the reconciled control state into the player record and the network before
            // the display refresh reads it back.
            playerControlSet.UseControlStateToUpdatePlayerStructureAndSendOverNetwork();


            // Refreshing from data applies the visibility rules for the possibly changed slot type
            // and role, and can unready players through ClearPlayerReadiness.
            UpdatePlayerDisplayFromData( playerControlSet.PlayerNumber );
        }
    }
}

/*
 * Edits a planet's name and notes in a centered window. Show copies the planet's current name,
 * notes and number into the controls. Save sends the edited notes and name as two gzip-compressed
 * game commands for that stored number. Both buttons put input back to Normal and hide the window.
 */
using Zenmevel.Universal;
namespace Zenmevel.Universal
{
    public class PlanetNotesWindow : AbstractZenmevelWindow
    {
        ZenmevelTextbox planetNameTextbox;
        ZenmevelMultilineTextbox planetNotesTextArea;
        /// <summary>
        /// Number of the planet being edited, set by Show and read when Save is clicked; -1 until a
        /// planet has been shown.
        /// </summary>
        int planetNumber = -1;

        //private constructor to enforce the singleton instance for safety; use Instance to access
        private PlanetNotesWindow() : base( WindowOrderTier.Bottom ) {
            AllowsDragging = false;
            this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = false;
        }
        public static PlanetNotesWindow Instance = new PlanetNotesWindow();
        
        protected override void SubclassReinitializeForNewGame()
        {
            planetNumber = -1;
        }

        protected override void SubclassInit()
        {
            ToolbarText = Language.Current.GetValue( "EnterNotes" );
            planetNameTextbox = this.AddTextbox( 380, 26, string.Empty );
            planetNotesTextArea = this.AddMultilineTextbox( 400, 300, string.Empty );

            BeginRow();
            // Empty spacer label that pushes the Cancel and Save buttons to the right of the row.
            AddLabel( 216, 20, string.Empty );
            // Cancel sends nothing; the text boxes keep the edits until the next Show overwrites
            // them.
            AddButton( 80, 26, Language.Current.GetValue( "Cancel" ), delegate() {
                Game.Instance.InputMode = InputMode.Normal;
                Game.Instance.PlaySound( "TabChange", SoundType.Interface );
        
                ShouldBeDrawnNextGUIFrame = false;
            } );
            AddButton( 80, 26, Language.Current.GetValue( "Save" ), delegate () {
                GameCommand command = GameCommand.Create( GameCommandType.SetPlanetNotes );
                command.Fill( planetNumber, Compressor.CompressStringGZip( planetNotesTextArea.GetText(), false ) );
                Game.Instance.RequestGameCommand( command );

                command = GameCommand.Create( GameCommandType.SetPlanetName );
                command.Fill( planetNumber, Compressor.CompressStringGZip( planetNameTextbox.GetText(), false ) );
                Game.Instance.RequestGameCommand( command );

        
                Game.Instance.InputMode = InputMode.Normal;
                Game.Instance.PlaySound( "TabChange", SoundType.Interface );
        
                ShouldBeDrawnNextGUIFrame = false;
            } );
            EndRow();

            this.SetFromControls();
        }

        protected override bool SubclassPreRender()
        {
            // Recentered before every render, so the window stays centered if the screen size
            // changes.
            CenterWindow();
            return base.SubclassPreRender();
        }

        public void Show( Planet TargetPlanet )
        {
            if ( !ShouldBeDrawnNextGUIFrame ) //if it were true, then we are already open
            {
                // The controls are created during initialization, so it has to run before SetText
                // is called on them.
                if ( !HasInitialized ) 
                    PreShow();

                ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
                ShouldBeDrawnNextGUIFrame = true;
                planetNumber = TargetPlanet.PlanetNumber;
                planetNameTextbox.SetText( TargetPlanet.Name );
                planetNotesTextArea.SetText( TargetPlanet.Notes );
                planetNotesTextArea.SetFocus();
            }
        }



    }
}

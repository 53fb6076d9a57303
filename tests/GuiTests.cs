/*
 * Checks window layout, key bindings and a lobby right click. LayoutWindow builds one of two
 * layouts when PreShow initializes it, and the layout tests compare each control's childBounds and
 * the window's Bounds with pixel sums traced from the 2-pixel gaps. The bindings test works on the
 * default InputBindings in memory, while the last test runs the host as its own process through
 * HostRun and reads the screens it prints.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiTests {
    // Lays out its controls the way the game's windows do, and hands them to the test.
    private class LayoutWindow : AbstractZenmevelWindow {
        /// <summary>
        /// Filled by SubclassInit in the order the tests index it, so it stays null until PreShow
        /// has run the init.
        /// </summary>
        public AbstractZenmevelControl[] Placed;
        /// <summary>
        /// Picks which of the two layouts SubclassInit builds: plain rows and columns, or a unioned
        /// area of two tabs.
        /// </summary>
        private readonly bool useUnion;

        public LayoutWindow( bool UseUnion ) : base( WindowOrderTier.Top ) {
            this.useUnion = UseUnion;
        }

        protected override void SubclassInit() {
            if ( !this.useUnion ) {
                this.BeginRow();
                ZenmevelLabel rowLabel = this.AddLabel( 100, 20 );
                ZenmevelButton rowButton = this.AddButton( 50, 26, "B", null );
                this.EndRow();
                ZenmevelLabel below = this.AddLabel( 30, 20 );
                // The widest control so far sets where the new column starts; here that is the
                // row, 2+100+2+50 = 154 wide.
                this.EndLayoutColumnAndStartAnother();
                ZenmevelLabel nextColumn = this.AddLabel( 40, 20 );
                this.Placed = new AbstractZenmevelControl[] { rowLabel, rowButton, below, nextColumn };
            } else {
                // Setting a toolbar text reserves the 30-pixel header that the union test expects
                // above its controls.
                this.ToolbarText = "Header";
                this.BeginUnionedArea();
                // Each alternate content starts back at the area's top-left corner, so the two
                // tabs overlap rather than stack.
                this.StartNewAlternateContentForUnionedArea();
                ZenmevelLabel firstTab = this.AddLabel( 100, 50 );
                this.StartNewAlternateContentForUnionedArea();
                ZenmevelLabel secondTabTop = this.AddLabel( 80, 20 );
                ZenmevelLabel secondTabBottom = this.AddLabel( 80, 40 );
                this.EndUnionedArea();
                ZenmevelLabel belowUnion = this.AddLabel( 20, 20 );
                this.Placed = new AbstractZenmevelControl[] { firstTab, secondTabTop, secondTabBottom, belowUnion };
            }
            // Placed is set before this call, and the window's size is taken from the controls
            // already added.
            this.SetFromControls();
        }
    }

    [Fact]
    public void RowsAndColumnsPlaceControlsAndSizeTheWindow() {
        LayoutWindow window = new LayoutWindow( false );
        window.PreShow();
        Assert.True( window.HasInitialized );
        // The row runs left to right, 2 apart; the next control goes 2 below the row's tallest
        // control; a new column starts 2 right of the widest one, back at the top.
        Assert.Equal( new Rect( 2, 2, 100, 20 ), window.Placed[0].childBounds );
        // 104 = 2 + the label's 100 width + 2.
        Assert.Equal( new Rect( 104, 2, 50, 26 ), window.Placed[1].childBounds );
        // 30 = 2 + the row's tallest control (the 26-high button) + 2.
        Assert.Equal( new Rect( 2, 30, 30, 20 ), window.Placed[2].childBounds );
        // 156 = the row's 154-pixel extent + 2, at the top again.
        Assert.Equal( new Rect( 156, 2, 40, 20 ), window.Placed[3].childBounds );
        // The window ends 2 pixels past the rightmost and lowest controls.
        Assert.Equal( 198f, window.Bounds.width );
        Assert.Equal( 52f, window.Bounds.height );
    }

    [Fact]
    public void UnionedTabsShareTheirCornerAndLayoutContinuesBelowTheTallest() {
        LayoutWindow window = new LayoutWindow( true );
        window.PreShow();
        // The toolbar header takes the top 30 pixels; stacked controls touch.
        Assert.Equal( 32f, window.Placed[0].childBounds.y );
        Assert.Equal( 32f, window.Placed[1].childBounds.y );
        Assert.Equal( 52f, window.Placed[2].childBounds.y );
        Assert.Equal( 2f, window.Placed[3].childBounds.x );
        // The second tab is the taller one (20 + 40 = 60), so the next control goes at 32 + 60 + 2
        // = 94, at the left margin.
        Assert.Equal( 94f, window.Placed[3].childBounds.y );
    }

    [Fact]
    public void DefaultBindingsCoverEveryBindAndDescribeTheirKeys() {
        InputBindings bindings = InputBindings.CreateDefaultInputBindings();
        Assert.Equal( (int)KeyBind.MAX_KEYBIND - 1, bindings.Bindings.Count );
        Assert.Equal( "LeftShift", bindings.Bindings[KeyBind.Shift].GetHumanReadableDescription() );
        // Center has no default key, and its description is then the empty string.
        Assert.Equal( string.Empty, bindings.Bindings[KeyBind.Center].GetHumanReadableDescription() );
        Assert.Equal( InputContext.ContextMenu_SpecialMove, bindings.Bindings[KeyBind.ContextMenu_Move_Execute].Context );
        Assert.True( bindings.Bindings[KeyBind.ContextMenu_Move_Execute].TriesToAutoCloseContextMenu );
        Assert.False( bindings.Bindings[KeyBind.ContextMenu_Move_ToggleGroupMove].TriesToAutoCloseContextMenu );

        // What the settings file reads back replaces the keys but keeps the bind's context.
        bindings.ReassignBinding( KeyBind.ContextMenu_Move_Execute, KeyCode.Return, KeyCode.LeftControl, KeyCode.None, KeyCode.None, KeyCode.None );
        // The modifier is named first and joined to the main key with a plus.
        Assert.Equal( "LeftControl+Return", bindings.Bindings[KeyBind.ContextMenu_Move_Execute].GetHumanReadableDescription() );
        Assert.Equal( InputContext.ContextMenu_SpecialMove, bindings.Bindings[KeyBind.ContextMenu_Move_Execute].Context );
    }

    [Fact]
    public void TheRightClickThatOpensALobbyPlanetsBonusShipWindowClicksNoneOfItsButtons() {
        HostRun run = new HostRun();
        // Map seed 12345; its planet at 452,274 lies under a button of the window that the release opens.
        run.Run( 120, HostRun.Script( HostRun.FirstProfileAndNewGame.Take( 5 ), "85 click 200 737" )
            .Concat( Enumerable.Range( 86, 13 ).Select( f => f + " key Backspace" ) )
            .Concat( new[] { "99 type 12345", "101 click 148 765", "110 move 452 274", "112 screen", "115 rclick 452 274", "117 screen" } ).ToArray() );
        Assert.Contains( "] Zacuock (Bulletproof)\n", run.Screen( "frame 112" ) );
        // The window opens on the release, yet the bonus shown stays Bulletproof, so no button
        // under the cursor took the click.
        Assert.Contains( "] Zacuock (Bulletproof)\n", run.Screen( "frame 117" ) );
        Assert.Contains( "] ChooseBonusShip\n", run.Screen( "frame 117" ) );
    }
}

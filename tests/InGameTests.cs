using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostRun;

/// <summary>
/// Jobs of a running game (HostRun.FirstProfileAndNewGame has it running by frame 200): autosave,
/// chat and cheats, saving, managing players, planet marks, the galaxy map, per-player controls,
/// the stats window and the alerts.
/// </summary>
public class InGameTests {
    private static string[] Script( params IEnumerable<string>[] Parts ) {
        return Parts.SelectMany( part => part ).ToArray();
    }

    private static void Autosaves( string Interval, bool Written ) {
        HostRun run = new HostRun();
        File.AppendAllText( run.LocalFile( "settings.dat" ), "AutosaveInterval:" + Interval + "\n" ); // in minutes
        run.Run( 3900, HostRun.FirstProfileAndNewGame ); // a minute of game time
        Assert.Equal( "01:0", run.Clock( "last frame" ).Substring( 0, 4 ) );
        Assert.Equal( Written, File.Exists( run.LocalFile( Path.Combine( "Save", "Autosave.sav" ) ) ) );
    }

    [Fact]
    public void AutosaveWritesAtTheSetIntervalAndNotWithZero() {
        Autosaves( "1", true );
        Autosaves( "0", false );
    }

    [Fact]
    public void ACheatIsPlainChatUntilCheatsAreEnabledThenTheMetalCheatRaisesMetalAndDestroyClearsAnAIPlanet() {
        HostRun run = new HostRun();
        // The stats window, its Chat tab with its box and Send, and its Objectives tab.
        const string Stats = "click 72 757", ChatTab = "click 593 78", Box = "click 400 586", Send = "click 719 586";
        const string Objectives = "click 471 78";
        run.Run( 4300, Script( HostRun.FirstProfileAndNewGame, From( 200, Stats, ChatTab ),
            From( 204, Box, "type p 100000 metal", Send ), new string[] { "230 screen" },
            From( 232, Box, "type cmd:enable cheats", Send ), From( 260, Box, "type p 100000 metal", Send, Box, "type scout all planets", Send ),
            // The first AI home's objective shows its planet, and the galaxy view takes it out of
            // view: its idle guards go into cold storage, where the destroy cheat a minute on
            // reaches them.
            new string[] { "390 screen", "400 " + Objectives, "402 screen", "405 click 600 191", "410 click 1038 586" },
            new string[] { "420 click 32 757", "430 click 200 735" },
            From( 4000, Stats, ChatTab, Box, "type destroy all units on planet", Send ), new string[] { "4100 " + Objectives, "4110 screen" } ) );
        Assert.Contains( "Tester:    p 100000 metal\n", run.Screen( "frame 230" ) );
        Assert.DoesNotMatch( @"Label \[126,12 121x18\] 100,", run.Screen( "frame 230" ) );
        Assert.Matches( @"Label \[126,12 121x18\] 100,0", run.Screen( "frame 390" ) );
        Assert.Contains( "Objective_DestroyFirstAIHomeCommandStation", run.Screen( "frame 402" ) );
        Assert.DoesNotContain( "Objective_DestroyFirstAIHomeCommandStation", run.Screen( "frame 4110" ) );
        Assert.NotEqual( run.Clock( "frame 4110" ), run.Clock( "last frame" ) );
    }

    [Fact]
    public void AShotThatAForceFieldBlocksIsShownAndTheGameGoesOn() {
        HostRun run = new HostRun();
        // At the home, our fighters under our force field, and AI fighters (player 8) that fire into it.
        run.Run( 1000, Script( HostRun.FirstProfileAndNewGame, new string[] { "200 click 72 757" }, HostRun.Chat( 204, "cmd:enable cheats" ),
            HostRun.Chat( 300, "spawn specific fg type,forcefieldgenerator,500,500" ), HostRun.Chat( 310, "spawn specific fg type,fighteriv,500,500,10" ),
            HostRun.Chat( 320, "spawn specific fg type,fighteriv,4000,500,10,8" ) ) );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ) );
    }

    [Fact]
    public void AGamePausedByFocusLossResumesWithThePauseKey() {
        HostRun run = new HostRun();
        // Updates without OnPostRender: the game pauses itself.
        run.Run( 800, Script( HostRun.FirstProfileAndNewGame, From( 300, "blur", "blur", "blur" ),
            new string[] { "350 screen", "450 screen", "500 key Pause" } ) );
        Assert.Equal( run.Clock( "frame 350" ), run.Clock( "frame 450" ) );
        Assert.NotEqual( run.Clock( "frame 450" ), run.Clock( "last frame" ) );
    }

    [Fact]
    public void ANamedSaveIsWrittenAndAnEmptyNameIsRefused() {
        HostRun run = new HostRun();
        string saves = Path.Combine( run.OwnData(), "Save" );
        run.Run( 240, Script( HostRun.FirstProfileAndNewGame, From( 200, "key Escape", "click 639 319" ), // Esc menu, Save Game
            new string[] { "204 click 744 628", "206 screen", "208 click 590 602", "209 type first save", "212 click 744 628", "230 screen" } ) );
        Assert.Contains( "WindowHeader_SaveGame", run.Screen( "frame 206" ) );
        Assert.DoesNotContain( "WindowHeader_SaveGame", run.Screen( "frame 230" ) );
        Assert.Equal( new string[] { "first save.sav" }, Directory.GetFiles( saves ).Select( Path.GetFileName ).ToArray() );
    }

    [Fact]
    public void ARenameShowsInTheStatsWindowAndDisablingTheOnlyPlayerIsRefused() {
        HostRun run = new HostRun();
        run.Run( 260, Script( HostRun.FirstProfileAndNewGame, From( 200, "key Escape", "click 639 359", "click 509 291" ), From( 203, Backspaces ),
            new string[] { "213 type Renamed", "214 click 664 522", "230 click 72 757", "232 screen", "234 click 1038 586" }, // Save; stats
            From( 240, "key Escape", "click 639 359" ), new string[] { "244 click 636 291", "246 click 636 355", "248 click 664 522", "250 screen" } ) );
        Assert.Contains( "Label [167,143 251x21] Renamed\n", run.Screen( "frame 232" ) );
        Assert.Contains( "ManagePlayers_OnePlayerHeader", run.Screen( "frame 250" ) );
        Assert.True( File.Exists( run.LocalFile( Path.Combine( "Save", "Autosave_Autosave_PrePlayerEdit.sav" ) ) ) );
    }

    [Fact]
    public void PlanetNotesNameAndPriorityAreKeptAnEmptyNameIsRefusedAndFindCountsShips() {
        HostRun run = new HostRun();
        // With this seed the lobby map puts a start planet at 747,456; claimed, it shows in the
        // galaxy view at 1118,597.
        File.AppendAllText( run.LocalFile( "settings.dat" ), "LastMapSeed:12345\n" );
        const string Notes = "click 36 478", Planet = "click 1118 597";
        // Names and notes are commands, in force some turns later.
        run.Run( 360, Script( HostRun.FirstProfileAndNewGame.Take( 5 ), new string[] { "90 click 747 456", HostRun.FirstProfileAndNewGame.Last() },
            From( 200, "click 32 757", "click 200 727", Notes, Planet, "type metal here", "click 600 252" ), From( 206, Backspaces ),
            From( 216, "type Newhome", "click 780 578" ),
            From( 250, Notes, Planet, "screen", "click 600 252" ), From( 254, Backspaces ), From( 264, "click 780 578" ), // an empty name
            From( 300, Notes, Planet, "screen", "click 698 578" ), // reopen, Cancel
            From( 310, "click 36 190", Planet ), From( 320, "click 36 446", "click 250 723" ), new string[] { "350 screen" } ) ); // priority 3; find scouts
        Assert.Contains( "] Newhome\n", run.Screen( "frame 252" ) );
        Assert.Contains( "] metal here\n", run.Screen( "frame 252" ) );
        Assert.Contains( "] Newhome\n", run.Screen( "frame 302" ) );
        Assert.Contains( "CursorPriority3", run.Screen( "frame 350" ) );
        Assert.Contains( "GalaxyMapHelperWindow_Finding Scout", run.Screen( "frame 350" ) );
        Assert.Contains( "] 2\n", run.Screen( "frame 350" ) ); // the home planet's two scouts
    }

    [Fact]
    public void GalaxyDisplayAndFilterAreSavedAndTheMinimapSizeIsCapped() {
        HostRun run = new HostRun();
        run.Run( 230, Script( HostRun.FirstProfileAndNewGame, From( 200, "click 1202 367", "click 1202 367", "click 1202 367", "click 1202 367" ), // minimap +
            From( 210, "click 32 757", "click 200 727", "click 607 747", "click 700 359" ), From( 218, "click 841 747", "click 864 541" ) ) ); // Starships; My Units
        string settings = File.ReadAllText( run.LocalFile( "settings.dat" ) );
        Assert.Contains( "LastGalaxyDisplay:" + (int)GalaxyDisplayMode.Starships + "\n", settings );
        Assert.Contains( "LastGalaxyFilter3:" + (int)GalaxyDisplayFilter.MyUnits + "\n", settings );
        Assert.Contains( "MinimapSize:3\n", settings );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ) );
    }

    [Fact]
    public void APerPlayerToggleIsSavedAndKeptAndCancelAfterAChangeAsksFirst() {
        HostRun run = new HostRun();
        // Brave scouts, Save; the change is a command, in force on a later turn.
        run.Run( 310, Script( HostRun.FirstProfileAndNewGame, new string[] { "200 click 92 757", "202 click 165 350", "204 click 920 665" },
            new string[] { "300 click 92 757", "302 screen", "303 click 165 350", "304 click 770 665", "306 screen" } ) ); // reopen, change, Cancel
        Assert.Contains( "Toggle [160,340 240x20] [x]", run.Screen( "frame 302" ) );
        Assert.Contains( "Global_ConfirmAbandonUnsavedChanges", run.Screen( "frame 306" ) );
    }

    [Fact]
    public void EachStatsTabShowsItsTableWithNumbers() {
        HostRun run = new HostRun();
        // Tab buttons: Scores, Galaxy Stats, Objectives, Reference; Military, Economy, Technology,
        // Resource Flow, Ships and Types by Player. Chat is the cheat test's; the journal is empty
        // at the start, as are the technology (no tech researched) and the two by-player tables
        // (nothing built or lost), which show their headers.
        string[] tabs = { "227 78", "349 78", "471 78", "715 78", "227 106", "349 106", "471 106", "593 106", "715 106", "837 106" };
        string[] headers = { null, null, null, null, null, null, "StatTech", null, "StatShip", "StatType" };
        run.Run( 230, Script( HostRun.FirstProfileAndNewGame, new string[] { "200 click 72 757" },
            tabs.SelectMany( ( tab, i ) => From( 202 + 2 * i, "click " + tab, "screen" ) ) ) );
        for ( int i = 0; i < tabs.Length; i++ ) {
            string screen = run.Screen( "frame " + ( 203 + 2 * i ) );
            if ( headers[i] != null )
                Assert.Contains( "] " + headers[i] + "\n", screen );
            else // below the tab buttons, a cell with a number
                Assert.Matches( new Regex( @"^\w+ \[[0-9.]+,(119|1[2-9][0-9]|[2-6][0-9][0-9])[^\]]*\] [^\n]*[0-9]", RegexOptions.Multiline ), screen );
        }
    }

    [Fact]
    public void APlanetWarningsClickShowsItsPlanet() {
        // A mining golem near the player raises a planet warning in most games, not all (where it
        // lands is random): a game without one is started again, a few times at most.
        for ( int attempt = 0; attempt < 4; attempt++ ) {
            HostRun run = new HostRun();
            run.Run( 304, Script( HostRun.FirstProfileAndNewGame, new string[] { "299 screen", "300 click 100 89", "302 screen" } ) );
            string warning = Regex.Match( run.Screen( "frame 299" ), @"Label \[12,81 [0-9x]+\] Warn_MiningGolem1(\w+)Warn_MiningGolem2" ).Groups[1].Value;
            if ( warning == "" )
                continue;
            Assert.DoesNotContain( "Label [12,12 91x18] " + warning + "\n", run.Screen( "frame 299" ) );
            Assert.Contains( "Label [12,12 91x18] " + warning + "\n", run.Screen( "frame 302" ) );
            return;
        }
        Assert.True( false, "no planet warning in four games" );
    }
}

/*
 * Each test drives the host through HostRun with a frame-stamped script of clicks, keys, typing
 * and screen dumps. It then reads those dumps and the files in the run's local folder. Scripts
 * either start with the whole of HostRun.FirstProfileAndNewGame or with only its first three
 * steps. The three steps leave a profile named Tester without starting a game. Files written
 * before Run are in place when the host starts.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Profiles, settings, the key binds file and the licence window, each through the host with a
/// fresh local folder; a second run in the same folder is a restart.
/// </summary>
public class ProfileSettingsTests {
    private const string CloseLicencePrompt = "30 click 460 543"; // trial with a profile: the prompt opens at the start
    /// <summary>
    /// Take(3) keeps only the profile steps, so the later clicks act on the title screen's menus.
    /// </summary>
    private static readonly string[] SettingsAutosaveSeven = HostRun.Script( HostRun.FirstProfileAndNewGame.Take( 3 ), // Settings, autosave interval 7
        "50 click 640 399", "52 click 477 229", "53 key Backspace", "54 key Backspace", "55 type 7" );

    [Fact]
    public void ProfilesRefuseAnEmptyNameAreAddedPickedRenamedDeletedAndKeptOverARestart() {
        HostRun run = new HostRun();
        run.Run( 80, "40 click 720 453", "41 screen", "42 type Alpha", "44 click 720 453", // empty name, then the first profile
            "50 click 640 439", "52 click 816 311", "54 type Beta", "56 click 720 453", // Profiles, Add New
            "58 click 500 337", "60 click 633 519", // select Beta, Set Selected
            "62 click 640 439", "64 click 816 337", "66 type Two", "68 click 720 453", "70 screen", // Edit Selected: rename
            "72 click 500 311", "74 click 816 363", "76 click 640 390", "78 screen" ); // delete Alpha, confirm
        // Frame 41 is right after the first click with an empty name, so the refusal shows before
        // Alpha is typed.
        Assert.Contains( "EditProfile_NameRequired", run.Screen( "frame 41" ) );
        Assert.Contains( "] Alpha", run.Screen( "frame 70" ) );
        // Typing in Edit Selected appends to the existing name, so Beta plus Two gives BetaTwo. It
        // is still marked Current because Set Selected chose it.
        Assert.Contains( "] BetaTwo Current", run.Screen( "frame 70" ) );
        Assert.DoesNotContain( "Alpha", run.Screen( "frame 78" ) );

        // The second run in the same folder is a restart, so the list it shows comes from what was
        // saved.
        run.Run( 40, CloseLicencePrompt, "32 click 640 439", "34 screen" );
        Assert.Contains( "] BetaTwo Current", run.Screen( "frame 34" ) );
        Assert.DoesNotContain( "Alpha", run.Screen( "frame 34" ) );
    }

    [Fact]
    public void ANumberAndAToggleAreSavedAndReadBackOnTheNextStart() {
        HostRun run = new HostRun();
        run.Run( 60, HostRun.Script( SettingsAutosaveSeven, "56 click 200 268", "58 click 1040 686" ) ); // keep autosaves, Save
        string settings = File.ReadAllText( run.LocalFile( "settings.dat" ) );
        // The "\n" pins the value to exactly 7, not a number that merely begins with 7.
        Assert.Contains( "AutosaveInterval:7\n", settings );
        Assert.Contains( "KeepAutosaves:1\n", settings );

        run.Run( 40, CloseLicencePrompt, "32 click 640 399", "34 screen" );
        // The saved values are read back through the settings window's drawn label and toggle.
        Assert.Contains( "Label [442,216 70x26] 7\n", run.Screen( "frame 34" ) );
        Assert.Contains( "Toggle [190,258 360x20] [x]", run.Screen( "frame 34" ) );
    }

    [Fact]
    public void AnInvalidWindowWidthIsRefusedAndNothingIsWritten() {
        HostRun run = new HostRun();
        run.Run( 70, HostRun.Script( SettingsAutosaveSeven, "56 click 372 145", "57 click 400 501", "58 key Backspace", "59 key Backspace", "60 key Backspace", "61 key Backspace",
            "62 type 500", "64 click 1040 686", "66 screen" ) ); // window width 500, Save
        Assert.Contains( "InvalidWindowWidth", run.Screen( "frame 66" ) );
        // The refused save writes nothing at all, so even the autosave interval typed earlier in
        // the same window is missing.
        Assert.DoesNotContain( "AutosaveInterval:7\n", File.ReadAllText( run.LocalFile( "settings.dat" ) ) );
    }

    [Fact]
    public void ABrokenSettingsFileFallsBackToTheBackup() {
        HostRun run = new HostRun();
        run.Run( 50, HostRun.Script( HostRun.FirstProfileAndNewGame.Take( 3 ) ) );
        // Overwrites the file with an unparsable value. The next start must still find the Tester
        // profile, which comes from the backup.
        File.WriteAllText( run.LocalFile( "settings.dat" ), "FromVersion:broken\n" );
        run.Run( 40, CloseLicencePrompt, "32 click 640 439", "34 screen" );
        Assert.Contains( "] Tester Current", run.Screen( "frame 34" ) );
    }

    [Fact]
    public void ABindMovedInTheBindingsFileActsOnTheNewKey() {
        HostRun run = new HostRun();
        // Written before the first run, so the host reads it at start. ShowGameMenu is bound only
        // to F10, so Escape at frame 200 opens no menu.
        File.WriteAllText( run.LocalFile( "inputbindings.dat" ), "KeyBinding:ShowGameMenu|F10|None|None|None|None\n" );
        run.Run( 240, HostRun.Script( HostRun.FirstProfileAndNewGame, "200 key Escape", "202 screen", "210 key F10", "212 screen" ) );
        Assert.DoesNotContain( "ReturnToGame", run.Screen( "frame 202" ) );
        Assert.Contains( "ReturnToGame", run.Screen( "frame 212" ) );
    }

    [Fact]
    public void AWrongLicenceKeyIsRefusedAndTheGameStaysInTrial() {
        HostRun run = new HostRun();
        run.Run( 60, HostRun.Script( HostRun.FirstProfileAndNewGame.Take( 3 ),
            "50 click 640 521", "52 click 700 303", "53 type ABCDE-12345-FGHIJ", "54 click 662 543", "55 screen" ) );
        Assert.Contains( "LicenseKeysWindow_KeyInvalid", run.Screen( "frame 55" ) );

        // Skip(3) drops the profile steps, since the profile from the first run already exists.
        run.Run( 240, HostRun.Script( HostRun.FirstProfileAndNewGame.Skip( 3 ), CloseLicencePrompt, "220 screen" ) );
        Assert.Contains( "TrialRemaining 179:", run.Screen( "frame 220" ) );
    }

    [Fact]
    public void TheVendorCodeOfVendorDatAsksForThatVendorsLogo() {
        HostRun run = new HostRun();
        // Written into the run's data folder before the host starts, so the start reads the code.
        File.WriteAllText( Path.Combine( run.OwnData(), "vendor.dat" ), "TGC\n" );
        run.Run( 30 );
        // No such logo image is present, so the request shows up as its path in MissingImages.txt.
        Assert.Contains( "Images/Logos/VendorTGC", File.ReadAllText( run.LocalFile( "MissingImages.txt" ) ) );
    }
}

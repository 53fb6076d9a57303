using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Giving to a teammate: a guest joins the host's game, and the host gives it a space dock from
/// the selection's Give list and metal from the give-resources menu.
/// </summary>
public class GiveTests {
    private const string SpaceDocks = @"Label \[389,776 [0-9x]+\] ";

    private static IEnumerable<int> Metal( string Screens ) {
        // The resource bar's first number is the stored metal.
        return Regex.Matches( Screens, @"Label \[126,12 [0-9x]+\] ([0-9][0-9,]*)\r?$", RegexOptions.Multiline )
            .Cast<Match>().Select( m => int.Parse( m.Groups[1].Value.Replace( ",", "" ) ) );
    }

    [Fact]
    public void TheHostGivesItsGuestASpaceDockAndOnlyMetalItHas() {
        HostRun host = new HostRun(), guest = new HostRun();
        // The metal cheat takes cheats turned on in the lobby; with two players they cannot be turned on later.
        File.AppendAllText( host.LocalFile( "settings.dat" ), "LastEnableCheats:1\n" );
        string[] hostScript = NetworkTests.HostLobbyThen( "9000 click 1047 172", "9100 click 935 746",
            "9150 click 392 757", "9152 click 200 655", "9154 click 200 693", "9158 click 640 400", // select a space dock
            "9170 click 72 682", "9185 click 200 632", "9290 screen", // Give, Guest
            // With nothing selected, the menu key and a right click open the top menu: give resources,
            // mark Guest, metal up to 1,000, Execute, with less metal than that.
            "9300 key Tab", "9301 rclick 640 400", "9305 click 700 414", "9310 click 700 414", "9312 click 700 440", "9316 click 700 466",
            "9420 click 72 757", "9421 click 593 78", "9422 click 400 586", "9423 type p 100000 metal", "9424 click 719 586",
            "9430 click 1038 586", "9530 key Tab", "9531 rclick 640 400", "9535 click 700 414", "9540 click 700 466", "9640 screen" );
        List<string> guestScript = new List<string>( NetworkTests.GuestProfile ) {
            "60 click 640 319", "66 type 127.0.0.1", "100 click 732 449", "1500 click 1047 200" };
        for ( int frame = 9000; frame <= 14000; frame += 100 )
            guestScript.Add( frame + " screen" );
        NetworkTests.RunPair( host, 9800, hostScript, guest, 14000, guestScript.ToArray() );

        Assert.Matches( SpaceDocks + "1", host.Screen( "frame 9290" ) );
        Assert.Matches( SpaceDocks + "3", guest.Output );
        // The first Execute gives nothing; the second gives 1,000 of the cheat's metal.
        Assert.InRange( Metal( host.Screen( "frame 9640" ) ).Single(), 99000, 99999 );
        Assert.InRange( Metal( guest.Output ).Max(), 1000, 1999 );
        Assert.False( File.Exists( host.LocalFile( "UnhandledErrors.txt" ) ) );
    }
}

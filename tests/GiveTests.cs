using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Giving to a teammate: a guest joins the host's game, and the host gives it a space dock from
/// the selection's Give list and metal from the give-resources menu.
/// </summary>
[Collection( "Process pairs" )]
public class GiveTests {
    private const string SpaceDocks = @"Label \[389,776 [0-9x]+\] ";

    // The resource bar's first number is the stored metal.
    private const string Metal = "126,12";

    [Fact]
    public void TheHostGivesItsGuestASpaceDockAndOnlyMetalItHas() {
        HostRun host = new HostRun(), guest = new HostRun();
        // The metal cheat takes cheats turned on in the lobby; with two players they cannot be turned on later.
        File.AppendAllText( host.LocalFile( "settings.dat" ), "LastEnableCheats:1\n" );
        string[] hostScript = NetworkTests.HostLobbyThen( "9000 click 1047 172", "9100 click 935 746",
            "11150 click 392 757", "11152 click 200 655", "11154 click 200 693", "11158 click 640 400", // select a space dock
            "11170 click 72 682", "11185 click 200 632", // Give, Guest
            // With nothing selected, the menu key and a right click open the top menu: give resources,
            // mark Guest, metal up to 1,000, Execute, with less metal than that.
            "11300 key Tab", "11301 rclick 640 400", "11305 click 700 414", "11310 click 700 414", "11312 click 700 440", "11316 click 700 466",
            "11420 click 72 757", "11421 click 593 78", "11422 click 400 586", "11423 type p 100000 metal", "11424 click 719 586",
            "11430 click 1038 586", "11530 key Tab", "11531 rclick 640 400", "11535 click 700 414", "11540 click 700 466" );
        List<string> guestScript = new List<string>( NetworkTests.GuestProfile ) {
            "60 click 640 319", "66 type 127.0.0.1", "100 click 732 449", "1500 click 1047 200" };
        // The guest starts after the host and lags it, so it looks from early on.
        for ( int frame = 3000; frame <= 22000; frame += 100 )
            guestScript.Add( frame + " screen" );
        NetworkTests.RunPair( host, 14000, hostScript, guest, 22000, guestScript.ToArray() );

        Assert.Matches( SpaceDocks + "1", host.Screen( "last frame" ) );
        Assert.Matches( SpaceDocks + "3", guest.Output );
        // The first Execute gives nothing; the second gives 1,000 of the cheat's metal.
        Assert.InRange( HostRun.Numbers( host.Screen( "last frame" ), Metal ).Single(), 99000, 99999 );
        Assert.InRange( HostRun.Numbers( guest.Output, Metal ).Max(), 1000, 1999 );
        Assert.False( File.Exists( host.LocalFile( "UnhandledErrors.txt" ) ) );
    }
}

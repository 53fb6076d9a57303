using Xunit;

/// <summary>
/// The AI's taunts and the game-over music, as a player meets them through the host.
/// </summary>
public class VoiceAndMusicTests {
    [Fact]
    public void TalktomeInTheChatBoxShowsATauntLine() {
        HostRun run = new HostRun();
        run.Run( 300, HostRun.Script( HostRun.FirstProfileAndNewGame, "200 key Return", "202 type talktome", "204 click 836 450", "300 screen" ) );
        // The line's text, Taunt_HumanPlanetLost_1 in the language strings.
        Assert.Contains( "human planet lost", run.Screen( "frame 300" ) );
    }
}

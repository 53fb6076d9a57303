using System.Collections.Generic;
using Xunit;

public class HostInputTests {
    [Fact]
    public void TheCursorHoversAButtonForItsTooltipAndAFrameWithoutRenderPausesTheGame() {
        List<string> script = new List<string>( HostRun.FirstProfileAndNewGame );
        script.AddRange( new string[] {
            "200 screen", "201 move 30 757", "210 screen", // over the galaxy/planet view button
            "300 blur", "301 blur", "302 blur", "350 screen", "450 screen",
        } );
        HostRun run = new HostRun();
        run.Run( 451, script.ToArray() );
        Assert.DoesNotContain( "GameButton_SwitchBetweenGalaxyAndPlanetView_Tooltip", run.Screen( "frame 200" ) );
        Assert.Contains( "GameButton_SwitchBetweenGalaxyAndPlanetView_Tooltip", run.Screen( "frame 210" ) );
        // Updates without OnPostRender mean the window lost the focus: the game pauses itself.
        Assert.Equal( run.Clock( "frame 350" ), run.Clock( "frame 450" ) );
    }
}

using System.IO;
using Xunit;

/// <summary>
/// Research as a player reaches it in the host: the science lab is picked from the Science
/// button's list, the view goes to it, a click selects it, and its tech menu opens the research
/// category.
/// </summary>
public class ResearchTests {
    // The resource bar's knowledge number.
    private const string Knowledge = "446,12";

    [Fact]
    public void TheSelectedScienceLabResearchesATechWithKnowledgeOnly() {
        HostRun run = new HostRun();
        run.Run( 341, HostRun.Script( HostRun.FirstProfileAndNewGame,
            "150 click 312 757", "152 click 200 655", "154 click 200 693", "158 click 640 400", // the science lab
            "170 click 32 607", "175 screen", "176 click 32 557", // the research category; a tech without knowledge
            // The stats window's chat: cheats on, then the knowledge cheat; Close.
            "180 click 72 757", "181 click 593 78", "182 click 400 586", "183 type cmd:enable cheats", "184 click 719 586",
            "200 click 400 586", "201 type p 10000 knowledge", "202 click 719 586", "210 click 1038 586",
            "240 screen", "250 click 32 557", "320 screen",
            "330 click 72 757", "332 click 471 106", "340 screen" ) ); // Stats > Technology
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ), run.Output );
        Assert.Contains( "NotEnoughKnowledgeButtons", run.Screen( "frame 175" ) );
        Assert.True( run.Number( "frame 320", Knowledge ) < run.Number( "frame 240", Knowledge ), "knowledge did not go down" );
        Assert.Matches( @"Label \[171,\d+ [0-9x]+\] Tech_UnlockEngineerDroneII", run.Screen( "frame 340" ) );
    }
}

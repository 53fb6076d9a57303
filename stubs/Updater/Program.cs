// Stand-in for the game maker's updater program, which this machine lacks. The game starts it from
// the install's UDA/ folder (data/UDA/ZenmevelUpdater_Linux.x86 runs this) once its updates are
// downloaded, then closes. It applies nothing: it records what it was asked, its arguments and
// the folder it was started in, on its output.
using System;

public static class Program {
    public static int Main( string[] args ) {
        Console.WriteLine( "updater stand-in: started in " + Environment.CurrentDirectory + " with arguments [" + string.Join( " ", args ) + "]" );
        return 0;
    }
}

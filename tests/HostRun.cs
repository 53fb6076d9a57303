using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Runs the host (host/, Unity's part) as its own process, as a player starts the game: a fresh
/// local folder, an input script, and a network port of its own so runs never share one.
/// </summary>
public class HostRun {
    public static readonly string[] FirstProfileAndNewGame = {
        "40 click 640 375", "41 type Tester", "43 click 700 452", // the first profile
        "60 click 640 239", "80 click 640 430", "100 click 930 746", // new game, close the lobby note, start
    };

    /// <summary>The first profile, then Load Game and the first save listed.</summary>
    public static readonly string[] FirstProfileAndLoadTheFirstSave = {
        "40 click 640 375", "41 type Tester", "43 click 700 452", "60 click 640 279", "70 click 440 212", "75 click 968 615",
    };

    /// <summary>From frame 300 on: the Esc menu, Save, the name and Save.</summary>
    public static string[] SaveAs( string Name ) {
        return new string[] { "300 key Escape", "310 click 639 319", "313 click 500 600", "315 type " + Name, "320 click 744 628" };
    }

    /// <summary>The stats window's chat tab (the window open), from Frame on: the tab, the text box, the text, Send.</summary>
    public static IEnumerable<string> Chat( int Frame, string Text ) {
        return new string[] { Frame + " click 593 78", ( Frame + 2 ) + " click 400 586", ( Frame + 3 ) + " type " + Text, ( Frame + 5 ) + " click 719 586" };
    }

    public static readonly string[] Backspaces = Enumerable.Repeat( "key Backspace", 10 ).ToArray();

    /// <summary>The lines, one a frame from Frame on.</summary>
    public static IEnumerable<string> From( int Frame, params string[] Lines ) {
        return Lines.Select( ( line, i ) => ( Frame + i ) + " " + line );
    }

    /// <summary>A script: the lines of Start (say FirstProfileAndNewGame), then the rest.</summary>
    public static string[] Script( IEnumerable<string> Start, params string[] Rest ) {
        return Start.Concat( Rest ).ToArray();
    }

    public readonly string Local;
    public string Output;
    /// <summary>The install folder that holds RuntimeData/; OwnData gives a run its own copy.</summary>
    public string Data = Path.Combine( Root, "data" );
    /// <summary>The game's own arguments, given after the host's options.</summary>
    public string GameArguments = string.Empty;

    public HostRun() {
        this.Local = Path.Combine( Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString( "N" ) );
        Directory.CreateDirectory( this.Local );
        File.WriteAllText( this.LocalFile( "settings.dat" ), "NetworkPort:" + FreePort() + "\n" );
    }

    public static int FreePort() {
        TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
        probe.Start();
        int port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
        probe.Stop();
        return port;
    }

    public static string Root {
        get {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while ( !Directory.Exists( Path.Combine( root, "data", "RuntimeData" ) ) )
                root = Path.GetDirectoryName( root.TrimEnd( '/' ) );
            return root;
        }
    }

    /// <summary>Copies the data folder for this run, for jobs that read or write files in RuntimeData/.</summary>
    public string OwnData() {
        this.Data = this.Local + "-data";
        string from = Path.Combine( Root, "data" );
        foreach ( string file in Directory.GetFiles( from, "*", SearchOption.AllDirectories ) ) {
            string to = this.Data + file.Substring( from.Length );
            Directory.CreateDirectory( Path.GetDirectoryName( to ) );
            File.Copy( file, to );
        }
        return Path.Combine( this.Data, "RuntimeData" );
    }

    public string LocalFile( string Name ) {
        return Path.Combine( this.Local, Name );
    }

    /// <summary>Runs the host for the given frames with the script, keeping this run's local folder.</summary>
    public string Run( int Frames, params string[] Script ) {
        string script = this.Local + "-" + Guid.NewGuid().ToString( "N" ) + ".txt";
        File.WriteAllLines( script, Script );
        string exe = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "Host.exe" );
        ProcessStartInfo info = new ProcessStartInfo( "mono", "\"" + exe + "\" --data \"" + this.Data + "\" --local \"" + this.Local
            + "\" --frames " + Frames + " --input \"" + script + "\" " + this.GameArguments ) {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        using ( Process process = Process.Start( info ) ) {
            System.Threading.Tasks.Task<string> errors = process.StandardError.ReadToEndAsync();
            this.Output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            this.Output += errors.Result;
        }
        return this.Output;
    }

    /// <summary>What the screen line of the given frame printed ("frame 400" or "last frame").</summary>
    public string Screen( string Heading ) {
        int start = this.Output.IndexOf( "--- screen, " + Heading + " ---", StringComparison.Ordinal );
        Assert.True( start >= 0, Heading + " was not printed:\n" + this.Output );
        int end = this.Output.IndexOf( "--- screen,", start + 10, StringComparison.Ordinal );
        return end < 0 ? this.Output.Substring( start ) : this.Output.Substring( start, end - start );
    }

    /// <summary>The numbers that the labels at At (say "126,12", the resource bar's metal) show in Text, in order.</summary>
    public static IEnumerable<int> Numbers( string Text, string At ) {
        return Regex.Matches( Text, @"Label \[" + At + @" [0-9x]+\] ([0-9][0-9,]*)\r?$", RegexOptions.Multiline )
            .Cast<Match>().Select( m => int.Parse( m.Groups[1].Value.Replace( ",", "" ) ) );
    }

    /// <summary>The number that the label at At shows on that frame's screen.</summary>
    public int Number( string Heading, string At ) {
        List<int> numbers = Numbers( this.Screen( Heading ), At ).ToList();
        Assert.True( numbers.Count > 0, "no number at " + At + " in " + Heading );
        return numbers[0];
    }

    /// <summary>The game clock of the resource bar on that frame's screen.</summary>
    public string Clock( string Heading ) {
        Match m = Regex.Match( this.Screen( Heading ), @"Label \[12,29 [0-9x]+\] (\d\d:\d\d)" );
        Assert.True( m.Success, "no game clock in " + Heading );
        return m.Groups[1].Value;
    }
}

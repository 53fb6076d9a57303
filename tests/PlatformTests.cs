/*
 * Exercises the network wrappers and the language tables directly, without the host. Two recording
 * subclasses capture what the wrappers pass on to the game. RunFramesUntil pumps the server's and
 * client's per-frame checks so queued traffic is delivered before each assertion. The loopback
 * test runs in a fixed order: start, connect, join, messages both ways, a sync cut into packets,
 * then shutdown. The language test points Configuration at a temporary folder with a two-line
 * English table, then restores the old paths and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

public class PlatformTests {
    // The wrappers hand what they receive to the game; these record it instead.
    private class RecordingServer : NetworkServerWrapper {
        /// <summary>
        /// Each join is stored as "index:name:trial:expansions", so one string comparison checks
        /// all four arguments.
        /// </summary>
        public readonly List<string> Joins = new List<string>();
        /// <summary>
        /// Each message is stored as "seat:connection:data".
        /// </summary>
        public readonly List<string> Messages = new List<string>();

        protected override void OnClientJoined( int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions ) {
            this.Joins.Add( ConnectionIndex + ":" + PlayerName + ":" + IsTrialPlayer + ":" + AvailableExpansions );
        }

        protected override void HandleClientMessage( int PlayerNumber, int ConnectionIndex, string EncodedData ) {
            this.Messages.Add( PlayerNumber + ":" + ConnectionIndex + ":" + EncodedData );
        }
    }

    private class RecordingClient : NetworkClientWrapper {
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Set by OnConnectionLost. The loopback test polls it after the host shuts down.
        /// </summary>
        public bool LostConnection = false;

        protected override void HandleServerMessage( string EncodedData ) {
            this.Messages.Add( EncodedData );
        }

        protected override void OnConnectionLost() {
            this.LostConnection = true;
        }
    }

    private static int GetFreePort() {
        // Port 0 makes the operating system pick an unused loopback port. The number is read back
        // and the listener stopped, so nothing listens there afterwards.
        TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
        probe.Start();
        int port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
        probe.Stop();
        return port;
    }

    // Runs both sides' per-frame checks until the condition holds, for at most five seconds.
    private static void RunFramesUntil( RecordingServer Server, RecordingClient Client, Func<bool> Condition ) {
        // The deadline is wall-clock time. With a 5 ms sleep per round, the loop makes at most
        // about a thousand rounds.
        DateTime giveUp = DateTime.Now.AddSeconds( 5 );
        while ( !Condition() && DateTime.Now < giveUp ) {
            Server.CheckServer();
            Client.CheckClient();
            Thread.Sleep( 5 );
        }
        // Checked once more after the loop, so a timeout fails here rather than at a later index
        // into an empty list.
        Assert.True( Condition() );
    }

    [Fact]
    public void ClientJoinsHostOverLoopbackAndMessagesGoBothWays() {
        int port = GetFreePort();
        RecordingServer server = new RecordingServer();
        RecordingClient client = new RecordingClient();
        try {
            server.StartServer( port );
            Assert.True( server.IsServerRunning );
            // true is the trial flag and "1-3" the expansions string; both come back in the join
            // record.
            client.ConnectToServer( "127.0.0.1", port, "Ann|ie", true, "1-3" );
            Assert.True( client.IsClientRunning );

            // The join message names the player (without the field separator) and what it owns.
            RunFramesUntil( server, client, () => server.Joins.Count == 1 );
            // 0 is the connection index of the first and only client.
            Assert.Equal( "0:Annie:True:1-3", server.Joins[0] );

            server.SendPerConnectionIndexMessage( false, NetworkMessageType.C_LobbyGameIsFull, "No seats", 0 );
            RunFramesUntil( server, client, () => client.Messages.Count == 1 );
            // The client receives the message type's number, a '|', then the payload.
            Assert.Equal( (int)NetworkMessageType.C_LobbyGameIsFull + "|No seats", client.Messages[0] );

            // Before a seat is assigned the sender's seat is -1; the connection index is 0.
            client.SendMessageToServer( NetworkMessageType.S_PingServer, string.Empty );
            RunFramesUntil( server, client, () => server.Messages.Count == 1 );
            // Even an empty payload keeps the trailing '|'.
            Assert.Equal( "-1:0:" + (int)NetworkMessageType.S_PingServer + "|", server.Messages[0] );

            // A sync cut into packets arrives as that many messages that join back to the whole.
            string sync = "0123456789abcdefghij";
            // 3 is the packet count: the twenty characters arrive as three messages.
            server.SendGlobalMessage( false, NetworkMessageType.S_SendingSync, sync, 3 );
            // The count of 4 is the earlier LobbyGameIsFull message plus the three packets, which
            // is why the loop reads indexes 1 to 3.
            RunFramesUntil( server, client, () => client.Messages.Count == 4 );
            string prefix = (int)NetworkMessageType.S_SendingSync + "|";
            string joined = string.Empty;
            for ( int i = 1; i < 4; i++ ) {
                Assert.StartsWith( prefix, client.Messages[i] );
                joined += client.Messages[i].Substring( prefix.Length );
            }
            // Joining the pieces in arrival order must give back the original string, so the
            // packets arrive in order.
            Assert.Equal( sync, joined );

            // When the host stops, the client notices the lost link at its next check.
            server.ShutDown( true );
            Assert.False( server.IsServerRunning );
            // The client only sees the loss during its own CheckClient, so the pump must keep
            // running after the server stops.
            RunFramesUntil( server, client, () => client.LostConnection );
            Assert.False( client.IsClientRunning );
        } finally {
            // Shutting down again here also closes the sockets when an assertion fails partway
            // through.
            client.ShutDown( true );
            server.ShutDown( true );
        }
    }

    [Fact]
    public void JoiningWithNoHostListeningFails() {
        RecordingClient client = new RecordingClient();
        // Nothing listens on the fresh port, so the connect throws. ThrowsAny also accepts
        // subclasses of SocketException.
        Assert.ThrowsAny<SocketException>( () => client.ConnectToServer( "127.0.0.1", GetFreePort(), "Ann", false, string.Empty ) );
        Assert.False( client.IsClientRunning );
    }

    [Fact]
    public void MissingKeyShowsTheKeyAndIsLoggedOnce() {
        // A unique folder per run keeps this test's language file and error logs apart from every
        // other run.
        string folder = Path.Combine( Path.GetTempPath(), "PlatformTests_" + Guid.NewGuid().ToString( "N" ) );
        // Both paths are static settings. They are saved here and restored in finally so later
        // tests see the originals.
        string oldDirectory = Configuration.CurrentDirectory;
        string oldAppData = Configuration.LocalApplicationDataFolder;
        try {
            Directory.CreateDirectory( Path.Combine( folder, "Language/en" ) );
            File.WriteAllLines( Path.Combine( folder, "Language/en/Strings.txt" ), new string[] { "Yes=Yes indeed", "Cmd_EnableCheats=cmd:enable cheats" } );
            Configuration.CurrentDirectory = folder + "/";
            Configuration.LocalApplicationDataFolder = Path.Combine( folder, "appdata" );
            // Reads folder/Language/en/Strings.txt as written above, because CurrentDirectory now
            // points at the temporary folder.
            Language.Initialize( "en" );

            Assert.Equal( "cmd:enable cheats", Language.Current.GetValue( "Cmd_EnableCheats" ) );
            Assert.Equal( "Yes indeed", Language.Yes );
            // A fixed string the table lacks shows its own name.
            Assert.Equal( "NA", Language.NA );

            // The file lives under the redirected appdata folder, not the user's real one.
            string errorFile = Configuration.GetLocalApplicationDataFolder() + "LocalizationMissingErrors.txt";
            // The start-up clears the error files; later misses are written again, each once.
            File.Delete( errorFile );
            Assert.Equal( "NoSuchKey", Language.Current.GetValue( "NoSuchKey" ) );
            // Asked twice but expected on only one line of the file, so a repeated miss is not
            // logged again.
            Assert.Equal( "NoSuchKey", Language.Current.GetValue( "NoSuchKey" ) );
            // A miss in the Ships table is logged with its own table name, which gives the second
            // line.
            Assert.Equal( "Ship_X", Language.CurrentShips.GetValue( "Ship_X" ) );
            Assert.Equal( string.Empty, Language.Current.GetValueIfExists( "OtherMissingKey" ) );
            Assert.False( Language.Current.Contains( "NoSuchKey" ) );
            // Exactly these two lines, so neither the GetValueIfExists miss nor Contains writes to
            // the log.
            Assert.Equal( new string[] { "Strings: NoSuchKey", "Ships: Ship_X" }, File.ReadAllLines( errorFile ) );

            // A string read once while a table is built is gone afterwards.
            Assert.Equal( "Yes indeed", Language.Current.GetValueOnce( "Yes" ) );
            Assert.False( Language.Current.Contains( "Yes" ) );
        } finally {
            Configuration.CurrentDirectory = oldDirectory;
            Configuration.LocalApplicationDataFolder = oldAppData;
            // The recursive delete also removes the Language and appdata subfolders.
            Directory.Delete( folder, true );
        }
    }
}

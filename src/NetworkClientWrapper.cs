using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// This process's client of the game's host. On the host (and in single player) it talks to the
/// host's server in process; on a joining process it holds a TCP link to the host's port. Messages
/// are "type|content" text, as NetworkServerWrapper sends them. CheckClient, once a frame, hands the
/// messages that have arrived to the game.
/// </summary>
public class NetworkClientWrapper {
    public static readonly NetworkClientWrapper Instance = new NetworkClientWrapper();

    private NetworkConnection connection;
    //messages from this process's own server, handled at the next CheckClient
    private readonly Queue<string> messagesFromLocalServer = new Queue<string>();
    private long localMessagesHandled;
    private string lastServerAddress = string.Empty;
    private int lastServerPort;
    private string lastPlayerName = string.Empty;
    private bool lastIsTrialPlayer;
    private string lastAvailableExpansions = string.Empty;

    /// <summary>
    /// Set while looking for games on the local network: DiscoveryStatusCheck sends the search,
    /// gathers the hosts' answers for SearchSeconds, then clears it.
    /// </summary>
    public bool IsDiscovering = false;
    /// <summary>
    /// The hosts that answered the last search: address to the host's name.
    /// </summary>
    public readonly Dictionary<string, string> DiscoveredGames = new Dictionary<string, string>();
    private const double SearchSeconds = 2;
    private UdpClient discoveryClient;
    private DateTime discoveryEnds;

    /// <summary>
    /// True while linked to a host in another process.
    /// </summary>
    public bool IsClientRunning {
        get { return this.connection != null && this.connection.IsOpen; }
    }

    /// <summary>
    /// Joins the host at the given address on the port of the game settings, asking for a seat
    /// under the current profile's name.
    /// </summary>
    public void ConnectToServer( string ServerAddress ) {
        string playerName = Game.Instance.GameSettings.CurrentProfile == null ? string.Empty : Game.Instance.GameSettings.CurrentProfile.PlayerName;
        // The host reads the expansions as dash-separated numbers, such as "1-3".
        StringBuilder expansions = new StringBuilder();
        for ( int i = 1; i < 7; i++ ) {
            ExpansionsStatus status = Game.GetExpansionStatus( (Expansion)i );
            if ( status != ExpansionsStatus.Available && status != ExpansionsStatus.TrialOnly )
                continue;
            if ( expansions.Length > 0 )
                expansions.Append( '-' );
            expansions.Append( i );
        }
        this.ConnectToServer( ServerAddress, Game.Instance.GameSettings.NetworkPort, playerName, Game.IsTrialMode, expansions.ToString() );
    }

    /// <summary>
    /// Opens the link and sends the join message "name|is trial|expansions"; the host answers
    /// with a seat or with C_LobbyGameIsFull.
    /// </summary>
    public void ConnectToServer( string ServerAddress, int Port, string PlayerName, bool IsTrialPlayer, string AvailableExpansions ) {
        this.ShutDown( false );
        this.lastServerAddress = ServerAddress;
        this.lastServerPort = Port;
        this.lastPlayerName = PlayerName;
        this.lastIsTrialPlayer = IsTrialPlayer;
        this.lastAvailableExpansions = AvailableExpansions;
        TcpClient client = new TcpClient();
        client.Connect( ServerAddress, Port );
        this.connection = new NetworkConnection( client );
        this.connection.Send( Configuration.GetSanitizedStringForStringBasedSerialization( PlayerName ) + "|" + Configuration.WriteBool( IsTrialPlayer ) + "|" + AvailableExpansions );
    }

    /// <summary>
    /// Joins the last host again after the link was lost; the host gives the seat back by name.
    /// </summary>
    public void TryReconnect() {
        if ( this.lastServerAddress == string.Empty )
            return;
        try {
            this.ConnectToServer( this.lastServerAddress, this.lastServerPort, this.lastPlayerName, this.lastIsTrialPlayer, this.lastAvailableExpansions );
            Game.Instance.DisconnectedFromServer = false;
        } catch ( SocketException ) {
            //still unreachable; the game asks again later
        }
    }

    /// <summary>
    /// Drops the link to the host. A full shutdown also forgets the local messages not yet handled.
    /// </summary>
    public void ShutDown( bool IsFull ) {
        if ( this.connection != null ) {
            this.connection.Close();
            this.connection = null;
        }
        if ( IsFull ) {
            lock ( this.messagesFromLocalServer )
                this.messagesFromLocalServer.Clear();
        }
    }

    /// <summary>
    /// Sends over the link when joined to another process; on the host the message goes to its own
    /// server in process. A client that has lost its link sends nothing.
    /// </summary>
    public void SendMessageToServer( NetworkMessageType Type, string Content ) {
        string text = (int)Type + "|" + Content;
        if ( this.IsClientRunning )
            this.connection.Send( text );
        else if ( Game.Instance.IsGameHostNonSim )
            NetworkServerWrapper.Instance.ReceiveFromLocalClient( text );
    }

    /// <summary>
    /// Called by this process's own server: the message is handled at the next CheckClient, like
    /// one from the network.
    /// </summary>
    public void ReceiveFromLocalServer( string Text ) {
        lock ( this.messagesFromLocalServer )
            this.messagesFromLocalServer.Enqueue( Text );
    }

    /// <summary>
    /// Once a frame: hands the host's messages to the game and notes a lost link.
    /// </summary>
    public void CheckClient() {
        if ( this.connection != null ) {
            foreach ( string text in this.connection.ReadMessages() )
                this.HandleServerMessage( text );
            // A message may have shut the link down already (a full game, a kick).
            if ( this.connection != null && !this.connection.IsOpen ) {
                this.connection = null;
                this.OnConnectionLost();
            }
        }

        while ( true ) {
            string text;
            lock ( this.messagesFromLocalServer ) {
                if ( this.messagesFromLocalServer.Count == 0 )
                    break;
                text = this.messagesFromLocalServer.Dequeue();
            }
            this.localMessagesHandled++;
            this.HandleServerMessage( text );
        }
    }

    /// <summary>
    /// Once a frame. A search is one datagram to the broadcast address of this machine's loopback
    /// network on the port of the game settings, where a host in its lobby answers with its name
    /// (NetworkServerWrapper.AnswerSearches).
    /// </summary>
    public void DiscoveryStatusCheck() {
        if ( !this.IsDiscovering ) {
            if ( this.discoveryClient != null ) {
                this.discoveryClient.Close();
                this.discoveryClient = null;
            }
            return;
        }
        if ( this.discoveryClient == null ) {
            this.DiscoveredGames.Clear();
            this.discoveryClient = new UdpClient( new IPEndPoint( IPAddress.Any, 0 ) );
            this.discoveryClient.EnableBroadcast = true;
            byte[] search = Encoding.UTF8.GetBytes( NetworkServerWrapper.SearchText );
            this.discoveryClient.Send( search, search.Length, new IPEndPoint( IPAddress.Parse( "127.255.255.255" ), Game.Instance.GameSettings.NetworkPort ) );
            this.discoveryEnds = DateTime.UtcNow.AddSeconds( SearchSeconds );
        }
        while ( this.discoveryClient.Available > 0 ) {
            IPEndPoint from = new IPEndPoint( IPAddress.Any, 0 );
            string answer = Encoding.UTF8.GetString( this.discoveryClient.Receive( ref from ) );
            this.DiscoveredGames[from.Address.ToString()] = answer;
        }
        if ( DateTime.UtcNow >= this.discoveryEnds ) {
            this.IsDiscovering = false;
            this.discoveryClient.Close();
            this.discoveryClient = null;
        }
    }

    /// <summary>
    /// A message from the host, as "type|content"; the same form as a line of a save.
    /// </summary>
    protected virtual void HandleServerMessage( string EncodedData ) {
        Game.Instance.ClientReceivingEncodedData( EncodedData );
    }

    protected virtual void OnConnectionLost() {
        Game.Instance.DisconnectedFromServer = true;
    }

    public string GetPerformanceString() {
        StringBuilder builder = new StringBuilder();
        builder.Append( "Linked to host: " ).Append( this.IsClientRunning );
        if ( this.lastServerAddress != string.Empty )
            builder.Append( " (" ).Append( this.lastServerAddress ).Append( ":" ).Append( this.lastServerPort ).Append( ")" );
        builder.AppendLine();
        builder.Append( "Local messages handled: " ).Append( this.localMessagesHandled ).AppendLine();
        if ( this.connection != null ) {
            builder.Append( "Sent " ).Append( this.connection.MessagesSent ).Append( " / " ).Append( this.connection.BytesSent.ToString( "#,##0" ) ).Append( " bytes" )
                .Append( ", received " ).Append( this.connection.MessagesReceived ).Append( " / " ).Append( this.connection.BytesReceived.ToString( "#,##0" ) ).Append( " bytes" ).AppendLine();
        }
        return builder.ToString();
    }
}

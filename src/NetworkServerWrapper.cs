using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// The host's side of the network. Remote clients connect over TCP on GameSettings.NetworkPort;
/// the host's own client is reached in process, so a single-player game runs the same lock-step
/// loop with no socket at all. Messages are "type|content" text, where type is the number of a
/// NetworkMessageType. Everything runs on the main thread: CheckServer, once a frame, takes in
/// joins and messages and hands them to the game.
/// </summary>
public class NetworkServerWrapper {
    public static readonly NetworkServerWrapper Instance = new NetworkServerWrapper();

    private TcpListener listener;
    //answers the searches of Find LAN Game, on the same port number
    private UdpClient searchListener;
    public const string SearchText = "FindLANGame";
    //the index in this list is the connection index the game uses
    private readonly List<NetworkConnection> connections = new List<NetworkConnection>();
    //messages from this process's own client, handled at the next CheckServer
    private readonly Queue<string> messagesFromLocalClient = new Queue<string>();
    //player name to seat, from S_RememberPlayerConnection after a load
    private readonly Dictionary<string, int> rememberedPlayerNumbers = new Dictionary<string, int>();
    private long localMessagesHandled;

    public bool IsServerRunning {
        get { return this.listener != null; }
    }

    /// <summary>
    /// Starts listening for clients on the port of the game settings.
    /// </summary>
    public void StartServer() {
        this.StartServer( Game.Instance.GameSettings.NetworkPort );
    }

    public void StartServer( int Port ) {
        if ( this.listener != null )
            return;
        TcpListener newListener = new TcpListener( IPAddress.Any, Port );
        newListener.Start();
        try {
            this.searchListener = new UdpClient( new IPEndPoint( IPAddress.Any, Port ) );
        } catch ( SocketException ) {
            newListener.Stop(); // the port stays free for the next try
            throw;
        }
        this.listener = newListener;
    }

    /// <summary>
    /// Stops listening and drops every client. A full shutdown also forgets the remembered seats
    /// and the local messages not yet handled.
    /// </summary>
    public void ShutDown( bool IsFull ) {
        if ( this.listener != null ) {
            this.listener.Stop();
            this.listener = null;
            this.searchListener.Close();
            this.searchListener = null;
        }
        foreach ( NetworkConnection connection in this.connections )
            connection.Close();
        this.connections.Clear();
        if ( IsFull ) {
            this.rememberedPlayerNumbers.Clear();
            lock ( this.messagesFromLocalClient )
                this.messagesFromLocalClient.Clear();
        }
    }

    /// <summary>
    /// Starts a new record in a text stream of messages (a full sync or a save): a new line, then
    /// "type|".
    /// </summary>
    public void AppendMessageHeader( StringBuilder Builder, NetworkMessageType Type ) {
        Builder.Append( '\n' ).Append( (int)Type ).Append( '|' );
    }

    private static string Encode<T>( T Type, string Content ) {
        return Convert.ToInt32( Type ) + "|" + Content;
    }

    /// <summary>
    /// Sends to every connected client, and to this process's own client when SendToSelf.
    /// </summary>
    public void SendGlobalMessage<T>( bool SendToSelf, T Type, string Content ) {
        string text = Encode( Type, Content );
        foreach ( NetworkConnection connection in this.connections )
            connection.Send( text );
        if ( SendToSelf )
            NetworkClientWrapper.Instance.ReceiveFromLocalServer( text );
    }

    /// <summary>
    /// As above, with the content cut into NumPerPacket messages of the same type; the receiver
    /// joins them again (it was told the full length first).
    /// </summary>
    public void SendGlobalMessage<T>( bool SendToSelf, T Type, string Content, int NumPerPacket ) {
        foreach ( string piece in SplitContent( Content, NumPerPacket ) )
            this.SendGlobalMessage( SendToSelf, Type, piece );
    }

    /// <summary>
    /// Sends to the client playing the given seat. The seat of this process is reached in process,
    /// when SendToSelf.
    /// </summary>
    public void SendPerPlayerMessage<T>( bool SendToSelf, T Type, string Content, int PlayerNumber ) {
        string text = Encode( Type, Content );
        if ( PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ) ) {
            if ( SendToSelf )
                NetworkClientWrapper.Instance.ReceiveFromLocalServer( text );
            return;
        }
        foreach ( NetworkConnection connection in this.connections ) {
            if ( connection.PlayerNumber == PlayerNumber )
                connection.Send( text );
        }
    }

    public void SendPerPlayerMessage<T>( bool SendToSelf, T Type, string Content, int PlayerNumber, int NumPerPacket ) {
        foreach ( string piece in SplitContent( Content, NumPerPacket ) )
            this.SendPerPlayerMessage( SendToSelf, Type, piece, PlayerNumber );
    }

    /// <summary>
    /// Sends to one connection, as the join answer before a seat is known. A seat number sent in
    /// C_ReconnectPlayer or C_LobbyPlayerNumberAssigned ("number|name|...") becomes that
    /// connection's seat. S_RememberPlayerConnection ("number|name") is for the server itself: a
    /// client joining later under that name gets that seat.
    /// </summary>
    public void SendPerConnectionIndexMessage( bool SendToSelf, NetworkMessageType Type, string Content, int ConnectionIndex ) {
        if ( Type == NetworkMessageType.S_RememberPlayerConnection ) {
            string[] parts = Content.Split( '|' );
            this.rememberedPlayerNumbers[parts[1]] = Convert.ToInt32( parts[0] );
            return;
        }
        if ( ConnectionIndex < 0 || ConnectionIndex >= this.connections.Count )
            return;
        NetworkConnection connection = this.connections[ConnectionIndex];
        if ( Type == NetworkMessageType.C_ReconnectPlayer || Type == NetworkMessageType.C_LobbyPlayerNumberAssigned )
            this.SetSeat( connection, Convert.ToInt32( Content.Split( '|' )[0] ) );
        connection.Send( Encode( Type, Content ) );
        if ( SendToSelf )
            NetworkClientWrapper.Instance.ReceiveFromLocalServer( Encode( Type, Content ) );
    }

    /// <summary>
    /// Called by this process's own client: the message is handled at the next CheckServer, like
    /// one from the network.
    /// </summary>
    public void ReceiveFromLocalClient( string Text ) {
        lock ( this.messagesFromLocalClient )
            this.messagesFromLocalClient.Enqueue( Text );
    }

    /// <summary>
    /// Once a frame: takes in new clients, hands their joins and messages to the game, notes who
    /// has left, then hands over the messages of this process's own client.
    /// </summary>
    public void CheckServer() {
        if ( this.listener != null ) {
            while ( this.listener.Pending() )
                this.connections.Add( new NetworkConnection( this.listener.AcceptTcpClient() ) );
        }

        for ( int i = 0; i < this.connections.Count; i++ ) {
            NetworkConnection connection = this.connections[i];
            foreach ( string text in connection.ReadMessages() ) {
                if ( !connection.HasJoined ) {
                    connection.HasJoined = true;
                    this.HandleJoin( i, text );
                } else {
                    this.HandleClientMessage( connection.PlayerNumber, i, text );
                }
            }
            if ( !connection.IsOpen && connection.PlayerNumber >= 0 ) {
                this.SetPlayerConnected( connection.PlayerNumber, false );
                connection.PlayerNumber = -1;
            }
        }

        while ( true ) {
            string text;
            lock ( this.messagesFromLocalClient ) {
                if ( this.messagesFromLocalClient.Count == 0 )
                    break;
                text = this.messagesFromLocalClient.Dequeue();
            }
            this.localMessagesHandled++;
            this.HandleClientMessage( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ), -1, text );
        }
        if ( this.searchListener != null )
            this.AnswerSearches();
    }

    /// <summary>
    /// A host in its lobby answers each Find LAN Game search with its player's name; the searcher
    /// joins it at the address the answer came from.
    /// </summary>
    private void AnswerSearches() {
        while ( this.searchListener.Available > 0 ) {
            IPEndPoint from = new IPEndPoint( IPAddress.Any, 0 );
            string search = Encoding.UTF8.GetString( this.searchListener.Receive( ref from ) );
            if ( search != SearchText || !Game.Instance.InLobby )
                continue;
            byte[] answer = Encoding.UTF8.GetBytes( Game.Instance.players[0].Name );
            this.searchListener.Send( answer, answer.Length, from );
        }
    }

    // The join message is "name|is trial|available expansions" (see NetworkClientWrapper).
    private void HandleJoin( int ConnectionIndex, string Text ) {
        string[] parts = Text.Split( '|' );
        string playerName = parts[0];
        bool isTrialPlayer = parts.Length > 1 && Configuration.ReadBool( parts[1] );
        string availableExpansions = parts.Length > 2 ? parts[2] : string.Empty;
        int rememberedSeat;
        if ( this.rememberedPlayerNumbers.TryGetValue( playerName, out rememberedSeat ) )
            this.SetSeat( this.connections[ConnectionIndex], rememberedSeat );
        this.OnClientJoined( ConnectionIndex, playerName, isTrialPlayer, availableExpansions );
    }

    private void SetSeat( NetworkConnection Connection, int PlayerNumber ) {
        Connection.PlayerNumber = PlayerNumber;
        this.SetPlayerConnected( PlayerNumber, true );
    }

    private void SetPlayerConnected( int PlayerNumber, bool IsConnected ) {
        if ( Game.Instance.players != null && PlayerNumber >= 0 && PlayerNumber < Game.Instance.players.Length )
            Game.Instance.players[PlayerNumber].IsConnected = IsConnected;
    }

    /// <summary>
    /// A client asks for a seat; the game answers through SendPerConnectionIndexMessage.
    /// </summary>
    protected virtual void OnClientJoined( int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions ) {
        Game.Instance.AssignNumberToPlayer( ConnectionIndex, PlayerName, IsTrialPlayer, AvailableExpansions );
    }

    /// <summary>
    /// A message from a client: the seat it plays (-1 before one is assigned), its connection
    /// index (-1 for this process's own client) and the "type|content" text.
    /// </summary>
    protected virtual void HandleClientMessage( int PlayerNumber, int ConnectionIndex, string EncodedData ) {
        Game.Instance.ServerReceivingEncodedData( PlayerNumber, ConnectionIndex, EncodedData );
    }

    public string GetPerformanceString() {
        StringBuilder builder = new StringBuilder();
        builder.Append( "Listening: " ).Append( this.IsServerRunning ).Append( ", clients: " ).Append( this.connections.Count ).AppendLine();
        builder.Append( "Local messages handled: " ).Append( this.localMessagesHandled ).AppendLine();
        for ( int i = 0; i < this.connections.Count; i++ ) {
            NetworkConnection connection = this.connections[i];
            builder.Append( "#" ).Append( i ).Append( " seat " ).Append( connection.PlayerNumber ).Append( connection.IsOpen ? string.Empty : " (gone)" )
                .Append( ": sent " ).Append( connection.MessagesSent ).Append( " / " ).Append( connection.BytesSent.ToString( "#,##0" ) ).Append( " bytes" )
                .Append( ", received " ).Append( connection.MessagesReceived ).Append( " / " ).Append( connection.BytesReceived.ToString( "#,##0" ) ).Append( " bytes" ).AppendLine();
        }
        return builder.ToString();
    }

    /// <summary>
    /// Cuts Content into Count pieces of about the same length (at least one piece, and none
    /// empty unless Content is).
    /// </summary>
    private static List<string> SplitContent( string Content, int Count ) {
        List<string> pieces = new List<string>();
        if ( Count < 1 )
            Count = 1;
        if ( Count > Content.Length )
            Count = Math.Max( 1, Content.Length );
        int pieceLength = ( Content.Length + Count - 1 ) / Count;
        if ( pieceLength == 0 ) {
            pieces.Add( Content );
            return pieces;
        }
        for ( int start = 0; start < Content.Length; start += pieceLength )
            pieces.Add( Content.Substring( start, Math.Min( pieceLength, Content.Length - start ) ) );
        return pieces;
    }
}

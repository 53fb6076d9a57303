using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// One TCP link between the host and a client. Every message is a frame: a 4-byte little-endian
/// length, then that many bytes of UTF-8 text. Reading never blocks: ReadMessages takes what has
/// arrived and returns the complete frames.
/// </summary>
public class NetworkConnection {
    private readonly TcpClient client;
    private readonly NetworkStream stream;
    private byte[] buffer = new byte[8192];
    private int bufferCount = 0;

    public bool IsOpen = true;
    public long MessagesSent, BytesSent, MessagesReceived, BytesReceived;

    //host side: the seat this connection plays, once known; -1 before
    public int PlayerNumber = -1;
    //host side: the first frame of a connection is the join message, not a game message
    public bool HasJoined = false;

    public NetworkConnection( TcpClient Client ) {
        this.client = Client;
        this.client.NoDelay = true;
        this.stream = Client.GetStream();
    }

    public void Send( string Text ) {
        if ( !this.IsOpen )
            return;
        byte[] body = Encoding.UTF8.GetBytes( Text );
        byte[] frame = new byte[4 + body.Length];
        BitConverter.GetBytes( body.Length ).CopyTo( frame, 0 );
        if ( !BitConverter.IsLittleEndian )
            Array.Reverse( frame, 0, 4 );
        body.CopyTo( frame, 4 );
        try {
            this.stream.Write( frame, 0, frame.Length );
            this.MessagesSent++;
            this.BytesSent += frame.Length;
        } catch ( Exception ) {
            this.Close();
        }
    }

    /// <summary>
    /// The frames that have fully arrived, in order. Marks the connection closed when the other
    /// side has gone.
    /// </summary>
    public List<string> ReadMessages() {
        List<string> messages = new List<string>();
        if ( !this.IsOpen )
            return messages;
        try {
            // Readable with nothing to read means the other side closed the link.
            if ( this.client.Client.Poll( 0, SelectMode.SelectRead ) && this.client.Available == 0 ) {
                this.Close();
                return messages;
            }
            while ( this.client.Available > 0 ) {
                if ( this.bufferCount == this.buffer.Length )
                    Array.Resize( ref this.buffer, this.buffer.Length * 2 );
                int read = this.stream.Read( this.buffer, this.bufferCount, this.buffer.Length - this.bufferCount );
                if ( read <= 0 ) {
                    this.Close();
                    break;
                }
                this.bufferCount += read;
                this.BytesReceived += read;
            }
        } catch ( Exception ) {
            this.Close();
        }

        int position = 0;
        while ( this.bufferCount - position >= 4 ) {
            byte[] lengthBytes = new byte[4];
            Array.Copy( this.buffer, position, lengthBytes, 0, 4 );
            if ( !BitConverter.IsLittleEndian )
                Array.Reverse( lengthBytes );
            int length = BitConverter.ToInt32( lengthBytes, 0 );
            if ( this.bufferCount - position - 4 < length )
                break;
            messages.Add( Encoding.UTF8.GetString( this.buffer, position + 4, length ) );
            this.MessagesReceived++;
            position += 4 + length;
        }
        if ( position > 0 ) {
            Array.Copy( this.buffer, position, this.buffer, 0, this.bufferCount - position );
            this.bufferCount -= position;
        }
        return messages;
    }

    public void Close() {
        this.IsOpen = false;
        try {
            this.client.Close();
        } catch ( Exception ) {
            //already closed
        }
    }
}

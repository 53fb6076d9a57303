using System;
using System.Globalization;
using System.Text;

/// <summary>
/// The writing counterpart of ZenmevelDeserializationBuffer: values are written one after another
/// with a ',' between them, and what is written here reads back in the same order there. Add
/// writes a value alone; AddDelimiterAnd writes the separator first. Ints and longs are plain
/// digits, bools are 0 or 1, floats use a '.' point, and a string is its length, a separator,
/// then its characters (an empty string is its length 0 alone). The separator after a value
/// comes from whatever is written next.
/// </summary>
public class ZenmevelSerializationBuffer {
    private const char DELIMITER = ',';
    private readonly StringBuilder builder = new StringBuilder();

    #region Buffer
    /// <summary>
    /// One shared instance handed out through AcquireTemporaryBuffer, and only one holder may have
    /// it at a time.
    /// </summary>
    static readonly ZenmevelSerializationBuffer temporaryBuffer = new ZenmevelSerializationBuffer();
    static bool temporaryBufferIsAvailable = true;
    #endregion

    public ZenmevelSerializationBuffer() {
    }

    #region Add
    public ZenmevelSerializationBuffer AddDelimiter() {
        this.builder.Append( DELIMITER );
        return this;
    }

    public ZenmevelSerializationBuffer Add( int Item ) {
        this.builder.Append( Item.ToString( CultureInfo.InvariantCulture ) );
        return this;
    }

    public ZenmevelSerializationBuffer Add( long Item ) {
        this.builder.Append( Item.ToString( CultureInfo.InvariantCulture ) );
        return this;
    }

    /// <summary>Written as 1 or 0, which ReadBool reads back.</summary>
    public ZenmevelSerializationBuffer Add( bool Item ) {
        this.builder.Append( Item ? '1' : '0' );
        return this;
    }

    /// <summary>The character itself; a digit character reads back as that digit.</summary>
    public ZenmevelSerializationBuffer Add( char Item ) {
        this.builder.Append( Item );
        return this;
    }

    /// <summary>Digits with a '.' point and no exponent, as ReadFloat expects.</summary>
    public ZenmevelSerializationBuffer Add( float Item ) {
        this.builder.Append( Item.ToString( "0.#######", CultureInfo.InvariantCulture ) );
        return this;
    }

    /// <summary>
    /// The length, a separator, then the characters. A null or empty string is only its length
    /// 0, since ReadString reads no characters and no trailing separator for it.
    /// </summary>
    public ZenmevelSerializationBuffer Add( string Item ) {
        if ( string.IsNullOrEmpty( Item ) ) {
            this.builder.Append( '0' );
            return this;
        }
        this.builder.Append( Item.Length.ToString( CultureInfo.InvariantCulture ) );
        this.builder.Append( DELIMITER );
        this.builder.Append( Item );
        return this;
    }

    public ZenmevelSerializationBuffer AddDelimiterAnd( int Item ) {
        return this.AddDelimiter().Add( Item );
    }

    public ZenmevelSerializationBuffer AddDelimiterAnd( long Item ) {
        return this.AddDelimiter().Add( Item );
    }

    public ZenmevelSerializationBuffer AddDelimiterAnd( bool Item ) {
        return this.AddDelimiter().Add( Item );
    }

    public ZenmevelSerializationBuffer AddDelimiterAnd( char Item ) {
        return this.AddDelimiter().Add( Item );
    }

    public ZenmevelSerializationBuffer AddDelimiterAnd( float Item ) {
        return this.AddDelimiter().Add( Item );
    }

    public ZenmevelSerializationBuffer AddDelimiterAnd( string Item ) {
        return this.AddDelimiter().Add( Item );
    }
    #endregion

    public void Clear() {
        this.builder.Length = 0;
    }

    public override string ToString() {
        return this.builder.ToString();
    }

    #region AcquireTemporaryBuffer/ReleaseTemporaryBuffer
    public static ZenmevelSerializationBuffer AcquireTemporaryBuffer() {
        if ( !temporaryBufferIsAvailable ) {
            // Released before the throw, as the reading buffer does, so it doesn't stay stuck.
            ReleaseTemporaryBuffer();
            throw new Exception( "ZenmevelSerializationBuffer.AcquireTemporaryBuffer() called twice since last call to ReleaseTemporaryBuffer (if any)! Calling code needs to use a different instance." );
        }
        temporaryBufferIsAvailable = false;
        return temporaryBuffer;
    }

    public static void ReleaseTemporaryBuffer() {
        if ( temporaryBufferIsAvailable )
            throw new Exception( "ZenmevelSerializationBuffer.ReleaseTemporaryBuffer() called twice since last call to AcquireTemporaryBuffer (or called before AcquireTemporaryBuffer was ever called)!" );

        temporaryBufferIsAvailable = true;
        // Emptied so the next holder starts from nothing.
        temporaryBuffer.Clear();
    }
    #endregion
}

/// <summary>
/// Growable char array that builds text through chained Add calls and reuses its storage after
/// Clear, so only ToString allocates a string.
/// </summary>
public class ZenmevelCharacterBuffer {
    private const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16; //2,147,483,647, 16 allows plenty of room for the - and a comma...
    private char[] buffer;
    private int indexOfNextCharacter;
    #region Initialization
    public ZenmevelCharacterBuffer() {
        buffer = new char[512];
        indexOfNextCharacter = 0;
    }
    #endregion

    char[] temporaryIntReadingArray = new char[MAX_CHARACTER_LENGTH_OF_32_BIT_INT];
    #region Add
    public ZenmevelCharacterBuffer Add( int Item ) {
        // Reserves room for the widest int before anything is written, so the sign and digit
        // writes below need no further bounds checks.
        if ( indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_32_BIT_INT >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
            ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_32_BIT_INT ); //this is likewise a buffer more to be safe
        }

        // Zero needs its own case because the digit loop below runs only while Item > 0 and would
        // write nothing.
        if ( Item == 0 ) { //this is a special-cased little thing
            buffer[indexOfNextCharacter++] = '0';
            return this;
        }

        if ( Item < 0 ) {
            buffer[indexOfNextCharacter++] = '-';
            // Negating int.MinValue leaves it negative, so the loop below writes no digits and
            // only the '-' remains.
            Item = -Item;
        }

        int tempIndex = 0;
        // Digits come out least significant first into the scratch array, for example 407 gives
        // '7','0','4', and are reversed when copied out.
        while ( Item > 0 )
        {
            int lastDigit = Item % 10;
            char nextChar;
            switch( lastDigit ) {
                case 0: nextChar = '0'; break;
                case 1: nextChar = '1'; break;
                case 2: nextChar = '2'; break;
                case 3: nextChar = '3'; break;
                case 4: nextChar = '4'; break;
                case 5: nextChar = '5'; break;
                case 6: nextChar = '6'; break;
                case 7: nextChar = '7'; break;
                case 8: nextChar = '8'; break;
                case 9: nextChar = '9'; break;
                default: nextChar = '0'; break;
            }

            temporaryIntReadingArray[tempIndex++] = nextChar;
            Item /= 10;
        }

        // Only the first tempIndex slots belong to this number; anything past them is left over
        // from an earlier, longer number.
        for ( int i = tempIndex - 1 ; i >= 0; i-- ) { //we cannot just copy the buffer content, because it is backward and/or has remainders in it from previous uses
            buffer[indexOfNextCharacter++] = temporaryIntReadingArray[i]; 
        }

        return this;
    }

    public ZenmevelCharacterBuffer Add( string Item ) {
        int neededLength = Item.Length;
        // The test uses >= so at least one slot always stays free; an empty string still grows the
        // buffer when it is exactly full.
        if ( indexOfNextCharacter + neededLength >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
            ResizeForAdditionalLength( neededLength ); //this is likewise a buffer more to be safe
        }
        
        for ( int i = 0; i < neededLength; i++ ) {
            buffer[indexOfNextCharacter++] = Item[i]; //we do increment afterword on purpose
        }
        return this;
    }

    public ZenmevelCharacterBuffer Add( char Item ) {
        if ( indexOfNextCharacter + 1 >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
            ResizeForAdditionalLength( 1 ); //this is likewise a buffer more to be safe
        }
        
        buffer[indexOfNextCharacter++] = Item;
        return this;
    }

    public ZenmevelCharacterBuffer Add( bool Item ) {
        if ( Item ) {
            return Add( "true" );
        } else {
            return Add( "false" );
        }
    }

    /// <summary>
    /// Reads the other buffer's private array directly, and only its first GetLength characters
    /// count.
    /// </summary>
    public ZenmevelCharacterBuffer Add( ZenmevelCharacterBuffer OtherBuffer ) {
        int otherBufferLength = OtherBuffer.GetLength();
        if ( indexOfNextCharacter + otherBufferLength >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
            ResizeForAdditionalLength( otherBufferLength ); //this is likewise a buffer more to be safe
        }

        for ( int i = 0; i < otherBufferLength; i++ ) {
            buffer[indexOfNextCharacter++] = OtherBuffer.buffer[i]; //we do increment afterword on purpose
        }
        return this;
    }

    /// <summary>Copying the whole contents and rearranging it sucks, but there are times we need it</summary>
    public void Prepend( string Item ) {
        int neededLength = Item.Length;
        if ( indexOfNextCharacter + neededLength >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
            ResizeForAdditionalLength( neededLength ); //this is likewise a buffer more to be safe
        }

        // Shifts from the end backwards so no character is overwritten before it has been moved.
        for ( int i = indexOfNextCharacter - 1; i >= 0; i-- ) {
            buffer[i+neededLength] = buffer[i];
        }

        indexOfNextCharacter += neededLength;
        for ( int i = 0; i < neededLength; i++ ) {
            buffer[i] = Item[i]; //we do increment afterword on purpose
        }
    }
    #endregion
    #region ResizeForAdditionalLength
    /// <summary>Will expand the buffer to be large enough to hold this much additional content</summary>
    private void ResizeForAdditionalLength( int NeedsToAccomodateThisMuchMore ) {
        int newSizeMultiplier = 1;
        // Doubles the size until the content fits, so each resize costs a single allocation and
        // copy; 512 plus a 600-character need becomes 2048.
        while ( indexOfNextCharacter + NeedsToAccomodateThisMuchMore >= buffer.Length << newSizeMultiplier ) {
            newSizeMultiplier++;
        }
        ResizeTo( buffer.Length << newSizeMultiplier );
    }

    private void ResizeTo ( int NewSize ) {
        char[] newBuffer = new char[NewSize];
        // Copies the whole old array, including slots past indexOfNextCharacter, which later
        // writes will overwrite.
        for ( int i = 0; i < buffer.Length; i++ ) {
            newBuffer[i] = buffer[i];
        }
        buffer = newBuffer;
    }
    #endregion

    /// <summary>Note that this is only good for use with ToString inside of string concatenation, string.format, or things written to debug log or whatever - will not work with GUI labels or anything else that will actually retain this</summary>
    public override string ToString() {
        // Allocates a new string on every call.
        return new string( buffer, 0, indexOfNextCharacter );
    }

    public void Clear() {
        indexOfNextCharacter = 0;
    }

    public bool GetIsEmpty() {
        return indexOfNextCharacter == 0;
    }

    public int GetLength() {
        return indexOfNextCharacter;
    }

    /// <summary>
    /// Returns the live array, so callers see later changes and must read only the first GetLength
    /// characters.
    /// </summary>
    public char[] GetInternalBuffer() {
        return buffer;
    }
}

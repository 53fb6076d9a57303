using System;

/// <summary>Kind of a special case thing, for minimal-GC-overhead construction of strings.</summary>
public class ZenmevelCharacterDoubleBuffer {
    private const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16; //2,147,483,647, 16 allows plenty of room for the - and a comma two for safety
    private const int MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS = 16;
    private char[] buffer;
    private int indexOfNextCharacter;
    #region Initialization
    public ZenmevelCharacterDoubleBuffer() {
        buffer = new char[32];
        indexOfNextCharacter = 0;
    }
    #endregion

    /// <summary>
    /// Holds the last string handed out, so an unchanged result can be returned without allocating.
    /// </summary>
    string lastToStringResult = string.Empty;
    char[] temporaryIntReadingArray = new char[MAX_CHARACTER_LENGTH_OF_32_BIT_INT];
    #region Add
    public ZenmevelCharacterDoubleBuffer Add( int Item ) {
        return Add( Item, ZenmevelCharacterBufferIntSpecialFormat.None );
    }

    public ZenmevelCharacterDoubleBuffer Add( string Item ) {
        int neededLength = Item.Length;
        if ( indexOfNextCharacter + neededLength >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
            ResizeForAdditionalLength( neededLength ); //this is likewise a buffer more to be safe
        }
        
        for ( int i = 0; i < neededLength; i++ ) {
            buffer[indexOfNextCharacter++] = Item[i]; //we do increment afterword on purpose
        }
        return this;
    }

    public ZenmevelCharacterDoubleBuffer Add( int Item, ZenmevelCharacterBufferIntSpecialFormat Format ) {
        // Commas and the clock format are separate values of one enum, so a call can use only one
        // of them.
        switch ( Format ) { //must only use one of these, the below switch statement takes care of getting it correct
            case ZenmevelCharacterBufferIntSpecialFormat.None:
            case ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas:
                bool includeCommas = Format == ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas;
                // Three extra slots allow for up to three commas, as in 2,147,483,647.
                int neededLength = MAX_CHARACTER_LENGTH_OF_32_BIT_INT + ( includeCommas ? 3 : 0 ); //now we have to account for the commas
                if ( indexOfNextCharacter + neededLength >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
                    ResizeForAdditionalLength( neededLength ); //this is likewise a buffer more to be safe
                }

                if ( Item == 0 ) { //this is a special-cased little thing
                    buffer[indexOfNextCharacter++] = '0';
                    return this;
                }

                if ( Item < 0 ) {
                    buffer[indexOfNextCharacter++] = '-';
                    Item = -Item;
                }

                int tempIndex = 0;
                int currentDigit = 0;
                while ( Item > 0 ) {
                    int lastDigit = Item % 10;
                    char nextChar;
                    switch ( lastDigit ) {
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

                    // The comma goes in before digits 3, 6 and 9, counted from zero at the right;
                    // since the array is reversed later, it lands to the left of each group of
                    // three.
                    switch ( currentDigit ) {
                        case 3:
                        case 6:
                        case 9:
                            if ( includeCommas )
                                temporaryIntReadingArray[tempIndex++] = ',';
                            break;
                    }

                    temporaryIntReadingArray[tempIndex++] = nextChar;
                    Item /= 10;
                    currentDigit++;
                }

                for ( int i = tempIndex - 1; i >= 0; i-- ) { //we cannot just copy the buffer content, because it is backward and/or has remainders in it from previous uses
                    buffer[indexOfNextCharacter++] = temporaryIntReadingArray[i]; 
                }

                break;
            case ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS:
                if ( indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
                    ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS ); //this is likewise a buffer more to be safe
                }

                // Splits a count of seconds; 3725 gives hours 1, minutes 2 and seconds 5, written
                // as "1:02:05".
                int seconds = Item % 60; Item /= 60;
                int minutes = Item % 60; Item /= 60;
                int hours = Item;

                // Hours appear only when non-zero, so 125 seconds is written as "02:05".
                if ( hours > 0 ) {
                    // Hours are written through Add(int), with no commas, and that call checks
                    // capacity again.
                    Add( hours ); buffer[indexOfNextCharacter++] = ':';
                }

                // Zero-pads to two digits by hand, since the None format writes no leading zeros.
                if ( minutes < 10 ) { buffer[indexOfNextCharacter++] = '0'; }
                Add( minutes, ZenmevelCharacterBufferIntSpecialFormat.None ); buffer[indexOfNextCharacter++] = ':';

                if ( seconds < 10 ) { buffer[indexOfNextCharacter++] = '0'; }
                Add( seconds, ZenmevelCharacterBufferIntSpecialFormat.None );

                break;
        }
        return this;
    }

    public ZenmevelCharacterDoubleBuffer Add( char Item ) {
        if ( indexOfNextCharacter + 1 >= buffer.Length ) { //so if we only have, like, 15 open, there could still be an issue
            ResizeForAdditionalLength( 1 ); //this is likewise a buffer more to be safe
        }
        
        buffer[indexOfNextCharacter++] = Item;
        return this;
    }

    public ZenmevelCharacterDoubleBuffer Add( ZenmevelCharacterDoubleBuffer OtherBuffer ) {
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
        while ( indexOfNextCharacter + NeedsToAccomodateThisMuchMore >= buffer.Length << newSizeMultiplier ) {
            newSizeMultiplier++;
        }
        ResizeTo( buffer.Length << newSizeMultiplier );
    }

    private void ResizeTo ( int NewSize ) {
        char[] newBuffer = new char[NewSize];
        for ( int i = 0; i < buffer.Length; i++ ) {
            newBuffer[i] = buffer[i];
        }
        buffer = newBuffer;
    }
    #endregion

    public string GetStringAndResetForNextUpdate() {
        // When the length matches, it compares character by character and allocates only on the
        // first difference; the read index resets to zero on every path.
        if ( indexOfNextCharacter == lastToStringResult.Length ) {
            for ( int i = 0; i < indexOfNextCharacter; i++ ) {
                if ( buffer[i] != lastToStringResult[i] ) {
                    lastToStringResult = new string( buffer, 0, indexOfNextCharacter );
                    indexOfNextCharacter = 0;
                    return lastToStringResult;
                }
            }
            indexOfNextCharacter = 0;
            return lastToStringResult;
        } else {
            lastToStringResult = new string( buffer, 0, indexOfNextCharacter );
            indexOfNextCharacter = 0;
            return lastToStringResult;
        }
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

    public char[] GetInternalBuffer() {
        return buffer;
    }
}

/*
 * Sequential reader over one string, kept as a cursor that each read advances. Numeric reads stop
 * on the first non-digit and consume that delimiter, so values are read back in the order they
 * were written, separated by any single character. Strings are length-prefixed. A single saved
 * cursor allows rewinding. A static shared instance is lent out through Acquire and Release and
 * must be pointed at input with ClearAndSwitchTo before reading.
 */
using System;

public class ZenmevelDeserializationBuffer {
    private string buffer;
    private int nextDataIndex;
    /// <summary>
    /// A single slot; each SaveCurrentReadPoint overwrites the previous saved position.
    /// </summary>
    private int savedDataIndex;
    private ZenmevelDeserializationBuffer( string Input ) {
        buffer = Input;
        nextDataIndex = 0;
    }

    #region Buffer
    /// <summary>
    /// Starts with null input, so it must be given a string through ClearAndSwitchTo before any
    /// read touches buffer.Length.
    /// </summary>
    static readonly ZenmevelDeserializationBuffer temporaryBuffer = ZenmevelDeserializationBuffer.Create( null );
    /// <summary>
    /// False while some caller holds the shared instance between Acquire and Release.
    /// </summary>
    static bool temporaryBufferIsAvailable = true;
    #endregion

    #region Create
    public static ZenmevelDeserializationBuffer Create( string Input ) {
        return new ZenmevelDeserializationBuffer( Input );
    }

    /// <summary>
    /// Reuses this instance for new input and restarts reading at index 0.
    /// </summary>
    public void ClearAndSwitchTo( string Input ) {
        this.buffer = Input;
        this.nextDataIndex = 0;
    }
    #endregion
    #region Reading r431 SLOW VERSION VERY BACKSIDE, see http://www.codeproject.com/Articles/823/Fast-integer-parsing-using-expressions-and-pattern
    public int ReadInt32() {
        bool wasSuccessful; //we don't need it, but we need something to pass for the arg
        return TryReadInt32( out wasSuccessful, true );
    }

    /// <summary>
    /// On failure either throws FormatException or sets WasSuccessful false and returns 0,
    /// depending on ThrowExceptionOnFailure. For "12,-5," the first call returns 12 and leaves the
    /// cursor at 3, just past the comma, so the next call returns -5.
    /// </summary>
    public int TryReadInt32( out bool WasSuccessful, bool ThrowExceptionOnFailure ) {
        if ( buffer.Length <= nextDataIndex ) {
            if ( ThrowExceptionOnFailure )
                throw new FormatException( "TryReadInt32: Data.Length <= DataStringIndex" );
            else {
                WasSuccessful = false;
                return 0;
            }
        }

        // Kept only to build the error text if no digits are found.
        int startingIndex = nextDataIndex;

        int result = 0;
        bool foundAnyDigits = false;
        bool foundNegative = false;
        
        // Only one leading minus is accepted, and it must be the very first character at the
        // cursor.
        if ( buffer[nextDataIndex] == '-' ) {
            foundNegative = true;
            nextDataIndex++;
        }

        while ( nextDataIndex < buffer.Length ) {
            char nextChar = buffer[nextDataIndex];

            // The terminating character is consumed along with the digits, which is why
            // consecutive values need exactly one separator between them.
            if ( nextChar < '0' || nextChar > '9' ) {
                nextDataIndex++;
                break;
            }

            int digitValue = nextChar - '0'; //this conversion is magically fast!
            result *= 10;
            result += digitValue;
            foundAnyDigits = true;
            nextDataIndex++;
        }

        if ( !foundAnyDigits ) {
            if ( ThrowExceptionOnFailure ) {
				// Spans from the start to just past the consumed delimiter, is at least 1 and is
				// clipped to the string end. For "x5" at index 0, the message shows "(x)" followed
				// by "x5".
				int endingIndex = nextDataIndex - startingIndex;
				if ( endingIndex < 1 )
					endingIndex = 1; //to avoid infinity loops
				if ( startingIndex + endingIndex > buffer.Length )
					endingIndex = buffer.Length - startingIndex;
                throw new FormatException( "TryReadInt32: No Valid Integer Found (" + buffer.Substring( startingIndex, endingIndex ) + ")" + buffer.Substring( startingIndex ) );
            } else {
                WasSuccessful = false;
                return 0;
            }
        }

        if ( foundNegative ) {
            result = -result;
        }
        WasSuccessful = true;
        return result;
    }

    public long ReadInt64() {
        bool wasSuccessful; //we don't need it, but we need something to pass for the arg
        return TryReadInt64( out wasSuccessful, true );
    }

    /// <summary>
    /// Same algorithm as TryReadInt32, with a long accumulator so larger values can be read.
    /// </summary>
    public long TryReadInt64( out bool WasSuccessful, bool ThrowExceptionOnFailure ) {
        if ( buffer.Length <= nextDataIndex ) {
            if ( ThrowExceptionOnFailure )
                throw new FormatException( "TryReadInt64: Data.Length <= DataStringIndex" );
            else {
                WasSuccessful = false;
                return 0;
            }
        }

        int startingIndex = nextDataIndex;

        long result = 0;
        bool foundAnyDigits = false;
        bool foundNegative = false;

        if ( buffer[nextDataIndex] == '-' ) {
            foundNegative = true;
            nextDataIndex++;
        }

        while ( nextDataIndex < buffer.Length ) {
            char nextChar = buffer[nextDataIndex];

            if ( nextChar < '0' || nextChar > '9' ) {
                nextDataIndex++;
                break;
            }

            int digitValue = nextChar - '0'; //this conversion is magically fast!
            result *= 10;
            result += digitValue;
            foundAnyDigits = true;
            nextDataIndex++;
        }

        if ( !foundAnyDigits ) {
            if ( ThrowExceptionOnFailure ) {
				int endingIndex = nextDataIndex - startingIndex;
				if ( endingIndex < 1 )
					endingIndex = 1; //to avoid infinity loops
				if ( startingIndex + endingIndex > buffer.Length )
					endingIndex = buffer.Length - startingIndex;
                throw new FormatException( "TryReadInt64: No Valid Integer Found (" + buffer.Substring( startingIndex, endingIndex ) + ")" + buffer.Substring( startingIndex ) );
            } else {
                WasSuccessful = false;
                return 0;
            }
        }

        if ( foundNegative ) {
            result = -result;
        }

        WasSuccessful = true;
        return result;
    }

    public float ReadFloat() {
        bool wasSuccessful; //we don't need it, but we need something to pass for the arg
        return TryReadFloat( out wasSuccessful, true );
    }

    /// <summary>
    /// Builds all digits into one int and divides by a power of ten at the end. "12.5;" gives
    /// result 125 and decimalScalar 10, returning 12.5, with the cursor past the ';'.
    /// </summary>
    public float TryReadFloat( out bool WasSuccessful, bool ThrowExceptionOnFailure ) {
        if ( buffer.Length <= nextDataIndex ) {
            if ( ThrowExceptionOnFailure )
                throw new FormatException( "TryReadFloat: Data.Length <= DataStringIndex" );
            else {
                WasSuccessful = false;
                return 0;
            }
        }

        int result = 0;
        bool foundAnyDigits = false;
        bool foundNegative = false;

        if ( buffer[nextDataIndex] == '-' ) {
            foundNegative = true;
            nextDataIndex++;
        }

        // -1 means no decimal point has been seen yet; after the point it counts the fraction
        // digits.
        int decimalsFound = -1;
        // Multiplied by 10 for each digit after the point, so it equals 10 raised to the number of
        // fraction digits.
        int decimalScalar = 1;

        while ( nextDataIndex < buffer.Length ) {
            char nextChar = buffer[nextDataIndex];

            // A second point fails, as does a point before any digit, so ".5" is rejected.
            if ( nextChar == '.' ) {
                if ( decimalsFound != -1) {
                    if ( ThrowExceptionOnFailure )
                        throw new FormatException( "TryReadFloat: Multiple Decimals from \n" + buffer );
                    else {
                        WasSuccessful = false;
                        return 0;
                    }
                }

                if ( !foundAnyDigits ) {
                    if ( ThrowExceptionOnFailure )
                        throw new FormatException( "TryReadFloat: Number Started With A Decimal \n" + buffer );
                    else {
                        WasSuccessful = false;
                        return 0;
                    }
                }
                decimalsFound = 0;
            } else {
                if ( nextChar < '0' || nextChar > '9' ) {
                    nextDataIndex++;
                    break;
                }

                int digitValue = nextChar - '0';
                result *= 10;
                result += digitValue;
                foundAnyDigits = true;
                if ( decimalsFound >= 0 ) {
                    decimalScalar *= 10;
                }
                if ( decimalsFound != -1 ) {
                    decimalsFound++;
                }
            }
            // Points and digits advance here; the terminator advanced before its break.
            nextDataIndex++;
        }

        // A point followed by no digits, as in "3.;", is rejected.
        if ( decimalsFound == 0 ) { //we found only decimals before a null character!
            if ( ThrowExceptionOnFailure )
                throw new FormatException( "TryReadFloat: Number Ended With A Decimal \n" + buffer );
            else {
                WasSuccessful = false;
                return 0;
            }
        }


        if ( !foundAnyDigits ) {
            if ( ThrowExceptionOnFailure )
                throw new FormatException( "TryReadInt32: No Valid Integer Found \n" + buffer );
            else {
                WasSuccessful = false;
                return 0;
            }
        }

        if ( foundNegative ) {
            result = -result;
        }

        // With no fraction digits decimalScalar stays 1 and the integer is returned unchanged.
        float toReturn = (float) result;
        if ( decimalScalar > 1 ) {
            toReturn = toReturn / decimalScalar;
        }

        WasSuccessful = true;
        return toReturn;
    }

    /// <summary>
    /// Reads an integer and accepts only 0 or 1; any other value throws even though the integer has
    /// already been consumed.
    /// </summary>
    public bool ReadBool() {
        int i = ReadInt32();
        switch ( i ) {
            case 0:
                return false;
            case 1:
                return true;
            default:
                throw new FormatException( "ReadBool: Can Only Accept 0 or 1, found:" + i );
        }
    }

    /// <summary>
    /// Format is the length, one delimiter, the characters, and one more character. For "5,hello,"
    /// this returns "hello" and moves past the final comma. A length of zero or less returns empty
    /// without skipping a trailing character.
    /// </summary>
    public string ReadString() {
        int stringLength = ReadInt32();
        if ( stringLength <= 0 ) {
            return string.Empty;
        }

        string toReturn = buffer.Substring( nextDataIndex, stringLength );
        nextDataIndex += stringLength;
        nextDataIndex++; //to make sure methods properly know that there is a terminal character beyond this point

        return toReturn;
    }
    #endregion
    #region DebugOnly_GetInternalBuffer
    public string DebugOnly_GetInternalBuffer() {
        return buffer;
    }

    public int DebugOnly_GetCurrentIndex() {
        return nextDataIndex;
    }

    public string DebugOnly_GetContentsStartingFromIndex( int Index ) {
        return buffer.Substring( Index );
    }

    public string DebugOnly_GetRemainingContentsAsSeparateString() {
        return buffer.Substring( nextDataIndex );
    }

    /// <summary>
    /// Returns the text consumed since Index, or empty when the cursor is not past it.
    /// </summary>
    public string DebugOnly_GetContentsStartingFromIndexToCurrentIndex( int Index ) {
        int length = nextDataIndex - Index;
        if ( length <= 0 )
            return string.Empty;
        return buffer.Substring( Index, length );
    }
    #endregion
    #region SaveCurrentReadPoint/RevertToSavedReadPoint
    /// <summary>
    /// Pair with RevertToSavedReadPoint to re-read from here after a speculative parse.
    /// </summary>
    public void SaveCurrentReadPoint() {
        savedDataIndex = nextDataIndex;
    }

    public void RevertToSavedReadPoint() {
        nextDataIndex = savedDataIndex;
    }
    #endregion


    #region AcquireTemporaryBuffer/ReleaseTemporaryBuffer
    /// <summary>
    /// Hands out the one shared instance. A second Acquire without a Release first releases it,
    /// which switches the holder's input to null, and then throws.
    /// </summary>
    public static ZenmevelDeserializationBuffer AcquireTemporaryBuffer() {
        if ( !temporaryBufferIsAvailable ) {
            ReleaseTemporaryBuffer();
            throw new Exception( "ZenmevelInputBuffer.AcquireTemporaryBuffer() called twice since last call to ReleaseTemporaryBuffer (if any)! Calling code needs to use a different instance." );
        }
        temporaryBufferIsAvailable = false;
        return temporaryBuffer;
    }

    /// <summary>
    /// Throws if nothing holds the buffer, then marks it free and drops its input string.
    /// </summary>
    public static void ReleaseTemporaryBuffer() {
        if ( temporaryBufferIsAvailable )
            throw new Exception( "ZenmevelInputBuffer.ReleaseTemporaryBuffer() called twice since last call to AcquireTemporaryBuffer (or called before AcquireTemporaryBuffer was ever called)!" );

        temporaryBufferIsAvailable = true;
        temporaryBuffer.ClearAndSwitchTo( null );
    }
    #endregion
}

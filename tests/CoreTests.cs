/*
 * Checks the core value types in isolation: FInt fixed-point arithmetic for truncation, rounding
 * and large products, MersenneTwister for repeatability and bounds, and that values written by
 * ZenmevelSerializationBuffer read back in order through ZenmevelDeserializationBuffer. Each test
 * builds its own objects, so no state is shared between them.
 */
using Xunit;

public class CoreTests {
    [Fact]
    public void FIntArithmeticTruncatesAndRounds() {
        // FromParts(1, 500) is 1.5 and FromParts(2, 250) is 2.25, so the product must read 3.375
        // exactly.
        Assert.Equal( "3.375", ( FInt.FromParts( 1, 500 ) * FInt.FromParts( 2, 250 ) ).ReadableString );
        // 10 / 3 in 16 fractional bits, truncated: 218453 / 65536.
        Assert.Equal( 218453L, ( (FInt)10 / (FInt)3 ).RawValue );
        // Division by an int truncates toward zero: 3.5 gives 3, and -3.5 gives -3, not -4.
        Assert.Equal( 3, ( (FInt)7 / 2 ).IntValue );
        Assert.Equal( -3, ( (FInt)( -7 ) / 2 ).IntValue );
        // 2.500 sits exactly halfway and goes up to 3, while 2.499 goes down to 2.
        Assert.Equal( 3, FInt.FromParts( 2, 500 ).GetNearestIntPreferringHigher() );
        Assert.Equal( 2, FInt.FromParts( 2, 499 ).GetNearestIntPreferringHigher() );
        Assert.True( FInt.Create( 1, false ) == FInt.Smallest && FInt.Smallest > 0 );
        // Large values multiply without overflowing in between.
        Assert.Equal( 2000000000L, ( (FInt)40000 * (FInt)50000 ).RawValue >> 16 );

        // The pair keeps whole units apart from raw fractions: 0.75 + 0.75 = 1.5, so 1 carries
        // into whole and fractionalRaw keeps 0.5 as 32768 of 65536.
        long whole = 0;
        long fractionalRaw = 0;
        FInt.AddFIntToFractionalAndIntegralLongPair( ref whole, ref fractionalRaw, FInt.FromParts( 0, 750 ) );
        FInt.AddFIntToFractionalAndIntegralLongPair( ref whole, ref fractionalRaw, FInt.FromParts( 0, 750 ) );
        Assert.Equal( 1L, whole );
        Assert.Equal( 32768L, fractionalRaw );
    }

    [Fact]
    public void MersenneTwisterRepeatsForTheSameSeedAndKeepsItsBounds() {
        // MT19937's first output for seed 5489 is 3499211612; Next() keeps the top 31 bits.
        Assert.Equal( 1749605806, new MersenneTwister( 5489 ).Next() );

        // Reseeding the second generator with 1234 must make it replay the same sequence as the
        // first, whatever seed it was built with.
        MersenneTwister first = new MersenneTwister( 1234 );
        MersenneTwister second = new MersenneTwister( 99 );
        second.ReinitializeWithSeed( 1234 );
        bool sawFour = false;
        for ( int i = 0; i < 2000; i++ ) {
            // Next(1, 4) never returns 4, but NextWithInclusiveUpperBound can, and 2000 draws
            // should reach it at least once.
            int value = first.Next( 1, 4 );
            Assert.Equal( value, second.Next( 1, 4 ) );
            Assert.InRange( value, 1, 3 );
            int inclusive = first.NextWithInclusiveUpperBound( 1, 4 );
            Assert.Equal( inclusive, second.NextWithInclusiveUpperBound( 1, 4 ) );
            Assert.InRange( inclusive, 1, 4 );
            sawFour |= inclusive == 4;
        }
        Assert.True( sawFour );
        // With equal bounds, Next returns that bound.
        Assert.Equal( 5, first.Next( 5, 5 ) );
    }

    [Fact]
    public void SerializationBufferReadsBackThroughDeserializationBuffer() {
        ZenmevelSerializationBuffer writer = new ZenmevelSerializationBuffer();
        writer.Add( -12 );
        writer.AddDelimiterAnd( true );
        // A comma inside a string and an empty string must both come back intact.
        writer.AddDelimiterAnd( "a,b" );
        writer.AddDelimiterAnd( string.Empty );
        writer.AddDelimiterAnd( 123456789012L );
        writer.AddDelimiterAnd( '0' );
        writer.AddDelimiterAnd( 1.25f );
        writer.AddDelimiterAnd( 7 );

        // Fields must be read back in the order and with the types they were written.
        ZenmevelDeserializationBuffer reader = ZenmevelDeserializationBuffer.Create( writer.ToString() );
        Assert.Equal( -12, reader.ReadInt32() );
        Assert.True( reader.ReadBool() );
        Assert.Equal( "a,b", reader.ReadString() );
        Assert.Equal( string.Empty, reader.ReadString() );
        Assert.Equal( 123456789012L, reader.ReadInt64() );
        // The char '0' was written as a field that reads back as the integer 0.
        Assert.Equal( 0, reader.ReadInt32() );
        Assert.Equal( 1.25f, reader.ReadFloat() );
        Assert.Equal( 7, reader.ReadInt32() );
    }
}

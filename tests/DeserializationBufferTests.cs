/*
 * Checks ZenmevelDeserializationBuffer on hand-written comma-separated text: reading fields in
 * order, rejecting a bool other than 0 or 1, and a soft failure when a read comes up empty.
 */
using System;
using Xunit;

public class DeserializationBufferTests {
    [Fact]
    public void ReadsSeparatedFieldsInOrder() {
        ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.Create( "-12,1,5,hello,34," );
        Assert.Equal( -12, buffer.ReadInt32() );
        Assert.True( buffer.ReadBool() );
        Assert.Equal( "hello", buffer.ReadString() );
        Assert.Equal( 34, buffer.ReadInt32() );
    }

    [Fact]
    public void BoolOtherThanZeroOrOneAndReadPastEndFail() {
        ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.Create( "2," );
        Assert.Throws<FormatException>( () => buffer.ReadBool() );
        bool wasSuccessful;
        // The Try form reports failure through wasSuccessful and returns 0 instead of throwing.
        Assert.Equal( 0, buffer.TryReadInt32( out wasSuccessful, false ) );
        Assert.False( wasSuccessful );
    }
}

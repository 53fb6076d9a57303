using System;

/// <summary>
/// A named whole-number variable a text scenario declares and changes.
/// </summary>
public class TextScenarioIntVariable
{
    public string UniqueName = string.Empty;
    public int IntValue;

    private TextScenarioIntVariable()
    {
    }

    public static TextScenarioIntVariable Create()
    {
        return new TextScenarioIntVariable();
    }

    /// <summary>
    /// Written as name, then value; DeserializeFrom reads the same order.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer )
    {
        Buffer.Add( this.UniqueName );
        Buffer.AddDelimiterAnd( this.IntValue );
    }

    public static TextScenarioIntVariable DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion )
    {
        TextScenarioIntVariable toReturn = TextScenarioIntVariable.Create();
        toReturn.UniqueName = InputBuffer.ReadString();
        toReturn.IntValue = InputBuffer.ReadInt32();
        return toReturn;
    }
}

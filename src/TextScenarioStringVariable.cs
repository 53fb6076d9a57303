using System;

/// <summary>
/// A named text variable a text scenario declares and changes.
/// </summary>
public class TextScenarioStringVariable
{
    public string UniqueName = string.Empty;
    public string StringValue = string.Empty;

    private TextScenarioStringVariable()
    {
    }

    public static TextScenarioStringVariable Create()
    {
        return new TextScenarioStringVariable();
    }

    /// <summary>
    /// Written as name, then value; DeserializeFrom reads the same order.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer )
    {
        Buffer.Add( this.UniqueName );
        Buffer.AddDelimiter();
        Buffer.Add( this.StringValue );
    }

    public static TextScenarioStringVariable DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion )
    {
        TextScenarioStringVariable toReturn = TextScenarioStringVariable.Create();
        toReturn.UniqueName = InputBuffer.ReadString();
        toReturn.StringValue = InputBuffer.ReadString();
        return toReturn;
    }
}

/*
 * Holds a named list of scenario operations, of the kind TextScenario keeps among its declarations
 * and finds by UniqueName. It is written as the name, then the operation count and each operation,
 * and DeserializeFrom reads it back in that order.
 */
using System;
using System.Collections.Generic;

public class TextScenarioNamedSequenceOfOperations {
  public string UniqueName = string.Empty;
  public List<TextScenarioOperation> Operations = new List<TextScenarioOperation>();

  private TextScenarioNamedSequenceOfOperations() {
  }

  public static TextScenarioNamedSequenceOfOperations Create() {
    TextScenarioNamedSequenceOfOperations toReturn = new TextScenarioNamedSequenceOfOperations();

    return toReturn;
  }

  public void SerializeTo( ZenmevelSerializationBuffer Buffer ) {
    Buffer.Add( this.UniqueName );


    Buffer.AddDelimiterAnd( this.Operations.Count );
    for ( int i = 0; i < this.Operations.Count; i++ ) {
      Buffer.AddDelimiter();
      this.Operations[i].SerializeTo( Buffer );
    }
  }

  /// <summary>
  /// Reads the name, then the count and that many operations, passing FromWorldSerializationVersion
  /// to each; it must mirror SerializeTo.
  /// </summary>
  public static TextScenarioNamedSequenceOfOperations DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion ) {
    TextScenarioNamedSequenceOfOperations toReturn = TextScenarioNamedSequenceOfOperations.Create();

    toReturn.UniqueName = InputBuffer.ReadString();


    int operationCount = InputBuffer.ReadInt32();
    for ( int i = 0; i < operationCount; i++ ) {
      toReturn.Operations.Add( TextScenarioOperation.DeserializeFrom( InputBuffer, FromWorldSerializationVersion ) );
    }

    return toReturn;
  }
}

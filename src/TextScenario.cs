/*
 * Holds a lobby scenario: name, description, sort order, required expansions and a list of setup
 * operations, plus lists of declared int variables, string variables and named sequences.
 * CreateBrandNewFromTemplateFilename loads it from XML in one of two grammars. In grammar 1 each
 * child element is an operation; in grammar 2, script text is cut into operations by
 * ReadOperationFromString. SerializeTo and DeserializeFrom write and read the same five
 * count-prefixed lists in the same order. ExecuteStartOfScenarioOperations clears the
 * declarations, then runs the operations, passing each one this scenario. The lookup methods
 * search the declared lists by name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;

public class TextScenario {
  public string Name = string.Empty;
  public string Description = string.Empty;
  /// <summary>
  /// 999 is the value kept when the template has no SortOrder attribute, because the loader passes
  /// the current value as the default.
  /// </summary>
  public int SortOrder = 999;

  /// <summary>
  /// Serialized as the integer value of each Expansion.
  /// </summary>
  public readonly List<Expansion> RequiredExpansions = new List<Expansion>();

  public readonly List<TextScenarioOperation> LobbySetupScriptOperations = new List<TextScenarioOperation>();
  public readonly List<TextScenarioIntVariable> DeclaredIntVariables = new List<TextScenarioIntVariable>();
  public readonly List<TextScenarioStringVariable> DeclaredStringVariables = new List<TextScenarioStringVariable>();
  public readonly List<TextScenarioNamedSequenceOfOperations> DeclaredNamedSequencesOfOperations = new List<TextScenarioNamedSequenceOfOperations>();

  /// <summary>
  /// Private, so instances come only from CreateBrandNew, the template loader or DeserializeFrom.
  /// </summary>
  private TextScenario() {
  }

  private static TextScenario CreateBrandNew() {
    TextScenario toReturn = new TextScenario();

    return toReturn;
  }

  /// <summary>
  /// Writes five count-prefixed lists in a fixed order: expansions, setup operations, int
  /// variables, string variables, named sequences. Only the first count is written without a
  /// leading delimiter; every later value or item is preceded by one. DeserializeFrom reads in the
  /// same order, so both must change together.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer ) {
    Buffer.Add( this.RequiredExpansions.Count );
    for ( int i = 0; i < this.RequiredExpansions.Count; i++ ) {
      Buffer.AddDelimiterAnd( (int)(this.RequiredExpansions[i]) );
    }

    Buffer.AddDelimiterAnd( this.LobbySetupScriptOperations.Count );
    for ( int i = 0; i < this.LobbySetupScriptOperations.Count; i++ ) {
      Buffer.AddDelimiter();
      this.LobbySetupScriptOperations[i].SerializeTo( Buffer );
    }

    Buffer.AddDelimiterAnd( this.DeclaredIntVariables.Count );
    for ( int i = 0; i < this.DeclaredIntVariables.Count; i++ ) {
      Buffer.AddDelimiter();
      this.DeclaredIntVariables[i].SerializeTo( Buffer );
    }

    Buffer.AddDelimiterAnd( this.DeclaredStringVariables.Count );
    for ( int i = 0; i < this.DeclaredStringVariables.Count; i++ ) {
      Buffer.AddDelimiter();
      this.DeclaredStringVariables[i].SerializeTo( Buffer );
    }

    Buffer.AddDelimiterAnd( this.DeclaredNamedSequencesOfOperations.Count );
    for ( int i = 0; i < this.DeclaredNamedSequencesOfOperations.Count; i++ ) {
      Buffer.AddDelimiter();
      this.DeclaredNamedSequencesOfOperations[i].SerializeTo( Buffer );
    }
  }

  /// <summary>
  /// Reads the five lists in SerializeTo's order, passing FromWorldSerializationVersion on to each
  /// item's DeserializeFrom. Name, Description and SortOrder are not part of this data and keep
  /// their defaults.
  /// </summary>
  public static TextScenario DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion ) {
    TextScenario toReturn = new TextScenario();

    int expansionCount = InputBuffer.ReadInt32();
    for ( int i = 0; i < expansionCount; i++ ) {
      toReturn.RequiredExpansions.Add( (Expansion)InputBuffer.ReadInt32() );
    }

    int operationCount = InputBuffer.ReadInt32();
    for ( int i = 0; i < operationCount; i++ ) {
      toReturn.LobbySetupScriptOperations.Add( TextScenarioOperation.DeserializeFrom( InputBuffer, FromWorldSerializationVersion ) );
    }

    int intVarCount = InputBuffer.ReadInt32();
    for ( int i = 0; i < intVarCount; i++ ) {
      toReturn.DeclaredIntVariables.Add( TextScenarioIntVariable.DeserializeFrom( InputBuffer, FromWorldSerializationVersion ) );
    }

    int stringVarCount = InputBuffer.ReadInt32();
    for ( int i = 0; i < stringVarCount; i++ ) {
      toReturn.DeclaredStringVariables.Add( TextScenarioStringVariable.DeserializeFrom( InputBuffer, FromWorldSerializationVersion ) );
    }

    int namedSequenceCount = InputBuffer.ReadInt32();
    for ( int i = 0; i < namedSequenceCount; i++ ) {
      toReturn.DeclaredNamedSequencesOfOperations.Add( TextScenarioNamedSequenceOfOperations.DeserializeFrom( InputBuffer, FromWorldSerializationVersion ) );
    }

    return toReturn;
  }

  /// <summary>
  /// Returns null, after an assertion, when the file can't be parsed or lacks exactly one
  /// LobbySetupScriptOperations child.
  /// </summary>
  public static TextScenario CreateBrandNewFromTemplateFilename( string XMLFilename ) {
    TextScenario toReturn = TextScenario.CreateBrandNew();

    XmlElement xml = ZenmevelXML.ZenmevelLoadRootElement( XMLFilename );
    if ( xml == null ) {
      ZenmevelDebugging.ProcessAssertionFailure( "Unable to parse lobby script " + XMLFilename );
      return null;
    }

    string expansions = ZenmevelXML.ZenmevelGetAttributeAsString( xml, "RequiresExpansions" );
    // Each comma-separated part that Convert.ToInt32 rejects is skipped; for example "1,x,3" adds
    // expansions 1 and 3.
    if ( expansions.Length > 0 ) {
      string[] expansionStrings = expansions.Split( ',' );
      for ( int i = 0; i < expansionStrings.Length; i++ ) {
        try {
          int expansionIntValue = System.Convert.ToInt32( expansionStrings[i] );
          toReturn.RequiredExpansions.Add( (Expansion)expansionIntValue );
        } catch {
          //whatever, ignore the bit that couldn't be parsed
        }
      }
    }

    toReturn.Name = ZenmevelXML.ZenmevelGetAttributeAsString( xml, "Name" );
    toReturn.Description = ZenmevelXML.ZenmevelGetAttributeAsString( xml, "Description" );
    toReturn.SortOrder = ZenmevelXML.ZenmevelGetAttributeAsInt( xml, "SortOrder", toReturn.SortOrder );
    // Without a GrammarVersion attribute, the file is read as grammar 1.
    int parseWithGrammarVersion = ZenmevelXML.ZenmevelGetAttributeAsInt( xml, "GrammarVersion", 1 );
    
    List<XmlElement> lobbySetupScriptOperationsNode = ZenmevelXML.ZenmevelGetChildrenOfType( xml, "LobbySetupScriptOperations" );
    // Zero or several LobbySetupScriptOperations elements both fail the load.
    if ( lobbySetupScriptOperationsNode.Count != 1 ) {
      ZenmevelDebugging.ProcessAssertionFailure( "TextScenario.CreateBrandNewFromTemplateFilename(): Error parsing " + XMLFilename + ", requires exactly 1 LobbySetupScriptOperations child node; found " + lobbySetupScriptOperationsNode.Count );
      return null;
    }

    // Grammar 1 takes each child element as one operation. A version other than 1 or 2 reads no
    // operations and still returns the scenario.
    if ( parseWithGrammarVersion == 1 ) {
      List<XmlElement> lobbySetupScriptOperationChildren = ZenmevelXML.ZenmevelGetChildren( lobbySetupScriptOperationsNode[0] );
      for ( int i = 0; i < lobbySetupScriptOperationChildren.Count; i++ ) {
        toReturn.LobbySetupScriptOperations.Add( TextScenarioOperation.CreateFromXmlElement( lobbySetupScriptOperationChildren[i] ) );
      }
    } else if ( parseWithGrammarVersion == 2 ) {
      string scriptText = lobbySetupScriptOperationsNode[0].InnerText;
      // Strips each // comment up to the end of its line, since '.' does not match a newline. This
      // happens before splitting, so a ';' or brace inside a comment doesn't end an operation.
      scriptText = Regex.Replace( scriptText, @"//.*", string.Empty);

      // Shared index that each ReadOperationFromString call advances past the operation it read.
      int readingFromIndex = 0;

      // Reading stops at the first null, which covers both the end of the text and a parse error;
      // operations read before an error are kept. For "a; b{ c; }" this adds two operations, then
      // the third call returns null.
      while ( true ) {
        TextScenarioOperation op = ReadOperationFromString( XMLFilename, scriptText, ref readingFromIndex );
        if ( op != null ) {
          toReturn.LobbySetupScriptOperations.Add( op );
        } else {
          break; //we're out of operations to read!
        }
      }
    }


    return toReturn;
  }

  /// <summary>
  /// Reads one operation starting at readingFromIndex and leaves the index just past its
  /// terminator. An operation ends at a ';' outside braces, or at the '}' that closes its outermost
  /// '{'. For example, "a;  b{ c; }" gives "a;" first, then "  b{ c; }". Returns null on trailing
  /// whitespace only, an unmatched '}', or unterminated text.
  /// </summary>
  public static TextScenarioOperation ReadOperationFromString( string XMLFilename, string scriptText, ref int readingFromIndex ) {
    TextScenarioOperation toReturn = null;

    int startReadingFrom = readingFromIndex;

    // Set by any non-whitespace character, so trailing whitespace after the last operation ends
    // quietly instead of raising the unterminated-operation assertion.
    bool encounteredNonWhitespaceBuffer = false;
    bool terminated = false;
    bool encounteredSignificantTextThatEnds = false;

    // Depth of '{' nesting. A ';' only ends the operation at depth 0, so in "b{ c; }" the inner
    // ';' stays part of the body.
    int curlyBracesNestingCount = 0;


    while ( readingFromIndex < scriptText.Length ) {
      char check = scriptText[readingFromIndex];

      if ( check == ';' ) {
        encounteredNonWhitespaceBuffer = true;

        if ( curlyBracesNestingCount <= 0 ) {
          terminated = true;
          //done, but I want to continue incrementing readingFromIndex
        }
      } else if ( check == '{' ) {
        encounteredNonWhitespaceBuffer = true;

        curlyBracesNestingCount++;
      } else if ( check == '}' ) {
        encounteredNonWhitespaceBuffer = true;

        // A '}' at depth 0 has no matching '{'. The assertion shows this operation's text so far
        // and the whole script up to this point.
        if ( curlyBracesNestingCount <= 0 ) {
          ZenmevelDebugging.ProcessAssertionFailure( "TextScenario.CreateBrandNewFromTemplateFilename(): Error parsing " + XMLFilename + ", } encountered in context where there is no { to match; " + Environment.NewLine +
                                                  "Text tried to parse for this operation: " + Environment.NewLine +
                                                  scriptText.Substring( startReadingFrom, readingFromIndex - startReadingFrom ) + Environment.NewLine +
                                                  "Text of script up to this point:" + Environment.NewLine +
                                                  scriptText.Substring( 0, readingFromIndex )
                                                );
          return null;
        }

        curlyBracesNestingCount--;
        // Returning to depth 0 ends the operation at its closing brace, with no ';' needed after
        // it.
        if ( curlyBracesNestingCount == 0 ) {
          terminated = true;
        }
      } else {
        if ( !encounteredNonWhitespaceBuffer ) {
          if ( !char.IsWhiteSpace( check ) ) {
            encounteredNonWhitespaceBuffer = true;
          }
        }
      }

      // The index moves past the terminator before leaving, so the next call starts at the
      // following character.
      if ( terminated ) {
        readingFromIndex++;
        break;
      }
      readingFromIndex++;
    }
    // Reaching the end of the text without a terminator raises an assertion only when something
    // other than whitespace was read.
    if ( !terminated ) {
      if ( !encounteredSignificantTextThatEnds && encounteredNonWhitespaceBuffer ) {
        ZenmevelDebugging.ProcessAssertionFailure( "TextScenario.CreateBrandNewFromTemplateFilename(): Error parsing " + XMLFilename + ", } encountered operation with no termination (either ; or a body enclosed in { and } ); " + Environment.NewLine +
                                          "Text tried to parse for this operation: " + Environment.NewLine +
                                          scriptText.Substring( startReadingFrom, readingFromIndex - startReadingFrom ) + Environment.NewLine +
                                          "Text of script up to this point:" + Environment.NewLine +
                                          scriptText.Substring( 0, readingFromIndex )
                                        );
      }
      return null;
    }
    // The terminator stays in the operation text, as the parser reads it to close the statement
    // or body. When the text ran to the end, the last character is dropped.
    int operationEndingIndex = ( readingFromIndex >= scriptText.Length ? scriptText.Length - 1 : readingFromIndex );
    // An empty span (for example a lone ';' that ends the text) yields null, which ends the
    // caller's reading loop.
    if ( operationEndingIndex > startReadingFrom ) {
      string operationTextAsString = scriptText.Substring( startReadingFrom, operationEndingIndex - startReadingFrom );
      toReturn = TextScenarioOperation.GrammarVersion2_CreateFromString( operationTextAsString );
    }

    return toReturn;
  }

  public void ExecuteStartOfScenarioOperations() {
    // A run starts with none of the last run's declarations, so the script can be chosen again.
    this.DeclaredIntVariables.Clear();
    this.DeclaredStringVariables.Clear();
    this.DeclaredNamedSequencesOfOperations.Clear();
    // Debug output lists every setup operation through WriteDebugDescriptionToBuffer at depth 0
    // before any of them runs.
    if ( Game.Instance.DebugOutputOn ) {
      ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
      buffer.Add( "Calling ExecuteStartOfScenarioOperations on" + this.Name + ", operations:\n");
      for ( int i = 0; i < this.LobbySetupScriptOperations.Count; i++ ) {
        TextScenarioOperation operation = this.LobbySetupScriptOperations[i];
        operation.WriteDebugDescriptionToBuffer( buffer, 0 );
      }
      ZenmevelDebugging.ZenmevelDebugLog( buffer.ToString(), DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent );
    }

    // Operations run in list order and each receives this scenario. Error and TerminateScript both
    // skip all remaining operations; any other result moves on to the next one.
    for ( int i = 0; i < this.LobbySetupScriptOperations.Count; i++ ) {
      TextScenarioOperation operation = this.LobbySetupScriptOperations[i];
      TextScenarioOperation.OperationExecutionResultType result = operation.Execute( this );

      switch ( result ) {
        case TextScenarioOperation.OperationExecutionResultType.Error:
          return;
        case TextScenarioOperation.OperationExecutionResultType.TerminateScript:
          return;
      }
    }
  }

  /// <summary>
  /// Linear search by exact, case-sensitive name. If a name was declared twice the first match
  /// wins, and null means it was not declared.
  /// </summary>
  public TextScenarioIntVariable GetIntVariableByUniqueName( string UniqueName ) {
    for ( int i = 0; i < this.DeclaredIntVariables.Count; i++ ) {
      TextScenarioIntVariable intVar = this.DeclaredIntVariables[i];
      if ( intVar.UniqueName == UniqueName ) {
        return intVar;
      }
    }
    return null;
  }

  /// <summary>
  /// Same first-match, null-when-absent lookup over the declared string variables.
  /// </summary>
  public TextScenarioStringVariable GetStringVariableByUniqueName( string UniqueName ) {
    for ( int i = 0; i < this.DeclaredStringVariables.Count; i++ ) {
      TextScenarioStringVariable stringVar = this.DeclaredStringVariables[i];
      if ( stringVar.UniqueName == UniqueName ) {
        return stringVar;
      }
    }
    return null;
  }

  /// <summary>
  /// Same first-match, null-when-absent lookup over the declared named sequences.
  /// </summary>
  public TextScenarioNamedSequenceOfOperations GetNamedSequenceOfOperationsByUniqueName( string UniqueName ) {
    for ( int i = 0; i < this.DeclaredNamedSequencesOfOperations.Count; i++ ) {
      TextScenarioNamedSequenceOfOperations sequence = this.DeclaredNamedSequencesOfOperations[i];
      if ( sequence.UniqueName == UniqueName ) {
        return sequence;
      }
    }
    return null;
  }
}

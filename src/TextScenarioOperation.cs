/*
 * Represents one step of a lobby-setup script as a tree node and carries it through its whole
 * life. It is built either from an XML element (CreateFromXmlElement) or from a C-like text
 * statement (GrammarVersion2_CreateFromString with its character readers), flattened into a
 * delimited buffer by SerializeTo, rebuilt by DeserializeFrom, and finally run by Execute against
 * a TextScenario. One class holds the fields for every operation kind; which fields matter depends
 * on TypeData.Type and, for lobby changes, on ChangeType. Execute reads operand values through
 * EvaluateIntOperand and EvaluateStringOperand and combines them with the expression and
 * comparison helpers. It then declares or changes scenario variables, recurses into branch, loop
 * and named-sequence children, or sets lobby controls, passing nested control flow back up as
 * OperationExecutionResultType values while malformed operations surface as exceptions.
 */
using Zenmevel.Universal;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// This class is the base unit of a game configuration-defining script.  Operations can do simple things,
/// like declare a string or int variable (with an associated initial value chosen based on an expression),
/// affect the lobby settings (e.g., set the value of a dropdown, or set whether or not a control is locked),
/// create a reusable, named sequence of commands, call such a sequence of commands, add a conditional check,
/// or create a loop.  They essentially compile into an abstract syntax tree that is executed on
/// the client; that way not a bunch of XML has to be transferred when starting a multiplayer game.
/// 
/// The base set of operations that is available is bound to this class, but the available operations
/// (or what effects each operation has) can be extended as needed.
/// </summary>
public class TextScenarioOperation
{
    /// <summary>
    /// Entry from TextScenarioOperationTypeData.Lookup chosen by operation type; Execute,
    /// SerializeTo, the XML parser and the debug writer all branch on TypeData.Type. The
    /// text-grammar path leaves it null until
    /// GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols recognises the
    /// statement name, and GrammarVersion2_CreateFromString treats a null here as an unknown
    /// statement.
    /// </summary>
    public TextScenarioOperationTypeData TypeData;

    //these are populated based on TextScenarioOperationType
    public string TargetVariableName = string.Empty;
    /// <summary>
    /// Read only by DeclareAndInitializeVariable: Int or String decides which scenario list
    /// receives the new variable and which evaluator computes its start value, while None makes
    /// Execute throw.
    /// </summary>
    public TextScenarioVariableType NewVariableType;
    /// <summary>
    /// Combines the two int operands in EvaluateIntExpression; None means the result is just the
    /// first operand, so a one-operand assignment leaves Operand2Source unused.
    /// ExpressionStringOperatorType plays the same role for string variables.
    /// </summary>
    public TextScenarioIntOperatorType ExpressionIntOperatorType;
    public TextScenarioStringOperatorType ExpressionStringOperatorType;

    /// <summary>
    /// Selects which slot supplies the first operand (Int1, the variable named in IntVariable1Name,
    /// String1, a gamestate input, or an enum-name list held in String1); both evaluators switch on
    /// it. None yields 0 for ints and an empty string for strings.
    /// </summary>
    public TextScenarioOperandSource Operand1Source;
    /// <summary>
    /// Selector for the second operand, used by Add, Subtract and Concatenate, by comparisons, and
    /// by lobby changes that need a second number, such as an intensity or the second part of an AI
    /// difficulty.
    /// </summary>
    public TextScenarioOperandSource Operand2Source;

    /// <summary>
    /// Literal for operand source Int1; it also serves as the lower bound when a gamestate input is
    /// RandomInt, with Int2 as the upper bound.
    /// </summary>
    public int Int1;
    /// <summary>
    /// Name of an already declared int variable, looked up at execution time when an operand source
    /// is IntVariable1; a name that has not been declared makes the evaluator throw.
    /// </summary>
    public string IntVariable1Name = string.Empty;
    /// <summary>
    /// Gamestate input used when an operand source is GamestateInt1, such as RandomInt or a current
    /// intensity; the XML parser fills it from the GamestateInt1 attribute or, by default, from a
    /// GetRandom element name.
    /// </summary>
    public TextScenarioIntGamestateInputType FirstIntGametateInputType;

    /// <summary>
    /// Text literal for operand source String1; it also carries the input for enum-literal operand
    /// sources, where it holds one or more comma-separated enum names, and for the
    /// Current...Intensity gamestate inputs, where it holds a single enum name.
    /// </summary>
    public string String1 = string.Empty;
    public string StringVariable1Name = string.Empty;
    /// <summary>
    /// Gamestate string input for GamestateString1; EvaluateStringOperand supports only EmptyString
    /// here and throws for None or any other value.
    /// </summary>
    public TextScenarioStringGamestateInputType FirstStringGametateInputType;

    /// <summary>
    /// Literal for operand source Int2, and the upper bound paired with Int1 for RandomInt.
    /// </summary>
    public int Int2;
    public string IntVariable2Name = string.Empty;
    public TextScenarioIntGamestateInputType SecondIntGametateInputType;

    public string String2 = string.Empty;
    public string StringVariable2Name = string.Empty;
    public TextScenarioStringGamestateInputType SecondStringGametateInputType;

    /// <summary>
    /// Body of a DeclareNamedSequenceOfOperations operation; it stays null for other types and is
    /// handed to the declared sequence when that operation executes. SerializeTo writes a count of
    /// 0 when it is null.
    /// </summary>
    public List<TextScenarioOperation> ContainedOperations;
    /// <summary>
    /// Comparison used by IfElseBranch and Loop when not None; Execute checks it before
    /// StringComparisonType, so when both are set the int comparison wins. A Loop with both None
    /// runs its body on every pass.
    /// </summary>
    public TextScenarioIntComparisonType IntComparisonType;
    public TextScenarioStringComparisonType StringComparisonType;

    /// <summary>
    /// Operations run when the condition holds; for a Loop this list is the body repeated on each
    /// pass. It is created lazily by AddOperationToPerformIfConditionIsTrue, so it is null when
    /// there is no branch content.
    /// </summary>
    public List<TextScenarioOperation> IfTrue;
    /// <summary>
    /// Operations run when an IfElseBranch condition is false; Loop does not run it, because a
    /// false loop condition ends the loop.
    /// </summary>
    public List<TextScenarioOperation> IfFalse;

    /// <summary>
    /// Which lobby setting a ChangeLobby operation alters; in XML it can come from the element name
    /// itself, e.g. an element named SetMapSeed yields ChangeLobby with ChangeType SetMapSeed.
    /// </summary>
    public TextScenarioChangeType ChangeType;

    /// <summary>
    /// Upper bound on Loop passes; the XML parser requires 1 through 99999 for Loop nodes. Execute
    /// runs it as a countdown, so a loop can stop earlier through its condition or TerminateLoop
    /// but cannot run more passes than this.
    /// </summary>
    public int MaximumIterations;

    /// <summary>
    /// Source position taken from IXmlLineInfo when available; -1 means unknown, and LogError
    /// leaves out the position text in that case.
    /// </summary>
    public int LineNumber = -1;
    public int LinePosition = -1;
    /// <summary>
    /// XML or statement text the operation was parsed from, kept for log messages. SerializeTo does
    /// not write it, so operations rebuilt by DeserializeFrom keep the empty default here.
    /// </summary>
    public string DebugOriginalXml = string.Empty;

    /// <summary>
    /// Private so outside code must go through Create, the XML parser, DeserializeFrom or the text
    /// parser, each of which fills TypeData before the object is used.
    /// </summary>
    private TextScenarioOperation()
    { }

    /// <summary>
    /// Looks up the type data by the enum's integer value, so Lookup needs an entry at that index
    /// for every type passed in.
    /// </summary>
    public static TextScenarioOperation Create(TextScenarioOperationType Type)
    {
        return new TextScenarioOperation()
        {
            TypeData = TextScenarioOperationTypeData.Lookup[(int)Type]
        };
    }

    /// <summary>
    /// Writes every field except DebugOriginalXml as delimiter-separated values in a fixed order
    /// that DeserializeFrom reads back one for one; adding, removing or reordering a write here
    /// requires the identical change there. Child lists are written inline and recursively, so one
    /// call flattens the whole subtree.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer)
    {
        // The type goes first with no leading delimiter because DeserializeFrom reads it first to
        // decide whether an operation follows at all (None means no operation) and to build the
        // object through Create.
        Buffer.Add((int)TypeData.Type);
        Buffer.AddDelimiterAnd(TargetVariableName);
        Buffer.AddDelimiterAnd((int)NewVariableType);
        Buffer.AddDelimiterAnd((int)ExpressionIntOperatorType);
        Buffer.AddDelimiterAnd((int)ExpressionStringOperatorType);

        Buffer.AddDelimiterAnd((int)Operand1Source);
        Buffer.AddDelimiterAnd((int)Operand2Source);

        Buffer.AddDelimiterAnd(Int1);
        Buffer.AddDelimiterAnd(IntVariable1Name);
        Buffer.AddDelimiterAnd((int)FirstIntGametateInputType);
        Buffer.AddDelimiterAnd(String1);
        Buffer.AddDelimiterAnd(StringVariable1Name);
        Buffer.AddDelimiterAnd((int)FirstStringGametateInputType);

        Buffer.AddDelimiterAnd(Int2);
        Buffer.AddDelimiterAnd(IntVariable2Name);
        Buffer.AddDelimiterAnd((int)SecondIntGametateInputType);
        Buffer.AddDelimiterAnd(String2);
        Buffer.AddDelimiterAnd(StringVariable2Name);
        Buffer.AddDelimiterAnd((int)SecondStringGametateInputType);

        Buffer.AddDelimiterAnd((int)IntComparisonType);
        Buffer.AddDelimiterAnd((int)StringComparisonType);

        // A missing list is written as a zero count so the reader's loop runs zero times; an empty
        // list takes the other branch and writes its Count, which is also 0.
        if (ContainedOperations == null)
        {
            Buffer.AddDelimiterAnd('0');
        }
        else
        {
            // Count first, then each child preceded by its own delimiter; e.g. two children
            // produce count 2 followed by two complete nested records, each beginning with its own
            // type.
            Buffer.AddDelimiterAnd(ContainedOperations.Count);
            for (int i = 0; i < ContainedOperations.Count; i++)
            {
                Buffer.AddDelimiter();
                ContainedOperations[i].SerializeTo(Buffer);
            }
        }

        if (IfTrue == null)
        {
            Buffer.AddDelimiterAnd('0');
        }
        else
        {
            Buffer.AddDelimiterAnd(IfTrue.Count);
            for (int i = 0; i < IfTrue.Count; i++)
            {
                Buffer.AddDelimiter();
                IfTrue[i].SerializeTo(Buffer);
            }
        }

        if (IfFalse == null)
        {
            Buffer.AddDelimiterAnd('0');
        }
        else
        {
            Buffer.AddDelimiterAnd(IfFalse.Count);
            for (int i = 0; i < IfFalse.Count; i++)
            {
                Buffer.AddDelimiter();
                IfFalse[i].SerializeTo(Buffer);
            }
        }

        // These trailing fields come after all three nested lists, so a reader reaches them only
        // after consuming every child record.
        Buffer.AddDelimiterAnd((int)ChangeType);
        Buffer.AddDelimiterAnd(MaximumIterations);

        Buffer.AddDelimiterAnd(LineNumber);
        Buffer.AddDelimiterAnd(LinePosition);
    }

    /// <summary>
    /// Reads one operation record in SerializeTo's order and recurses once per child for each of
    /// the three counts. A leading type of None yields null, and an integer that is not a defined
    /// operation type throws. FromWorldSerializationVersion is passed down to every nested call.
    /// </summary>
    public static TextScenarioOperation DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, int FromWorldSerializationVersion)
    {
        // The type is read before anything else, so a None or undefined record stops here before
        // any other field is consumed.
        TextScenarioOperationType operationType = (TextScenarioOperationType)InputBuffer.ReadInt32();
        if (operationType == TextScenarioOperationType.None)
            return null;
        // Enum.IsDefined rejects integers that have no named TextScenarioOperationType member
        // before Create uses the value as an index into the lookup table.
        if (!System.Enum.IsDefined(typeof(TextScenarioOperationType), operationType))
        {
            throw new System.Exception("TextScenarioOperation.DeserializeFrom(): operation type value " + (int)operationType + " does not match any TextScenarioOperationType.");
        }
        // Create sets TypeData; the reads that follow overwrite the field defaults in the same
        // order SerializeTo wrote them.
        TextScenarioOperation newObject = Create(operationType);

        newObject.TargetVariableName = InputBuffer.ReadString();
        newObject.NewVariableType = (TextScenarioVariableType)InputBuffer.ReadInt32();
        newObject.ExpressionIntOperatorType = (TextScenarioIntOperatorType)InputBuffer.ReadInt32();
        newObject.ExpressionStringOperatorType = (TextScenarioStringOperatorType)InputBuffer.ReadInt32();

        newObject.Operand1Source = (TextScenarioOperandSource)InputBuffer.ReadInt32();
        newObject.Operand2Source = (TextScenarioOperandSource)InputBuffer.ReadInt32();

        newObject.Int1 = InputBuffer.ReadInt32();
        newObject.IntVariable1Name = InputBuffer.ReadString();
        newObject.FirstIntGametateInputType = (TextScenarioIntGamestateInputType)InputBuffer.ReadInt32();
        newObject.String1 = InputBuffer.ReadString();
        newObject.StringVariable1Name = InputBuffer.ReadString();
        newObject.FirstStringGametateInputType = (TextScenarioStringGamestateInputType)InputBuffer.ReadInt32();

        newObject.Int2 = InputBuffer.ReadInt32();
        newObject.IntVariable2Name = InputBuffer.ReadString();
        newObject.SecondIntGametateInputType = (TextScenarioIntGamestateInputType)InputBuffer.ReadInt32();
        newObject.String2 = InputBuffer.ReadString();
        newObject.StringVariable2Name = InputBuffer.ReadString();
        newObject.SecondStringGametateInputType = (TextScenarioStringGamestateInputType)InputBuffer.ReadInt32();

        newObject.IntComparisonType = (TextScenarioIntComparisonType)InputBuffer.ReadInt32();
        newObject.StringComparisonType = (TextScenarioStringComparisonType)InputBuffer.ReadInt32();

        // Each count drives recursive reads of nested records; the Add helpers create a list on
        // first use, so a count of 0 leaves the list null, as it was before serialization. A
        // nested record whose type is None is added to the list as null.
        int count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++)
            newObject.AddContainedOperation(DeserializeFrom(InputBuffer, FromWorldSerializationVersion));

        count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++)
            newObject.AddOperationToPerformIfConditionIsTrue(DeserializeFrom(InputBuffer, FromWorldSerializationVersion));

        count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++)
            newObject.AddOperationToPerformIfConditionIsFalse(DeserializeFrom(InputBuffer, FromWorldSerializationVersion));

        // Read after all children because SerializeTo writes them after the nested lists.
        newObject.ChangeType = (TextScenarioChangeType)InputBuffer.ReadInt32();
        newObject.MaximumIterations = InputBuffer.ReadInt32();

        newObject.LineNumber = InputBuffer.ReadInt32();
        newObject.LinePosition = InputBuffer.ReadInt32();

        return newObject;
    }

    /// <summary>
    /// Creates the list lazily so operations without children keep it null, which SerializeTo,
    /// Execute and the debug writer treat as having no children. The two helpers below follow the
    /// same pattern for IfTrue and IfFalse.
    /// </summary>
    private void AddContainedOperation(TextScenarioOperation Operation)
    {
        if (ContainedOperations == null)
            ContainedOperations = new List<TextScenarioOperation>();
        ContainedOperations.Add(Operation);
    }

    private void AddOperationToPerformIfConditionIsTrue(TextScenarioOperation Operation)
    {
        if (IfTrue == null)
            IfTrue = new List<TextScenarioOperation>();
        IfTrue.Add(Operation);
    }

    private void AddOperationToPerformIfConditionIsFalse(TextScenarioOperation Operation)
    {
        if (IfFalse == null)
            IfFalse = new List<TextScenarioOperation>();
        IfFalse.Add(Operation);
    }

    /// <summary>
    /// Builds an operation, and recursively its children, from one XML element. The element name
    /// selects the operation type and may also imply a change type or an operand; attributes then
    /// fill the fields, and any attribute name that nothing reads is rejected. If, Loop and
    /// IfElseBranch elements collect branch children, named sequences collect their body, and line
    /// info plus the outer XML are kept for diagnostics.
    /// </summary>
    public static TextScenarioOperation CreateFromXmlElement(XmlElement Element)
    {
        TextScenarioChangeType changeTypeFromNodeName = TextScenarioChangeType.None;
        TextScenarioOperandSource operand1TypeFromNodeName = TextScenarioOperandSource.None;
        TextScenarioIntGamestateInputType gamestateInt1TypeFromNodeName = TextScenarioIntGamestateInputType.None;
        bool isIfElseBranchWithNoElse = false;
        // The ref outputs are defaults implied by the element name; they stay None or false unless
        // the name is a change type, GetRandom or If, and later attribute reads use them as
        // fallbacks.
        TextScenarioOperationType operationType = ParseTextScenarioOperationTypeFromString(Element.Name,
            ref changeTypeFromNodeName, ref operand1TypeFromNodeName, ref gamestateInt1TypeFromNodeName,
            ref isIfElseBranchWithNoElse);
        TextScenarioOperation newObject = TextScenarioOperation.Create(operationType);

        // From here on every attribute name requested through ZenmevelXML is recorded, so the
        // check after the reads can find attributes on the element that nothing asked for. A new
        // attribute must be read between this call and GetRememberedRequestedAttributeNames, or it
        // will be reported as unknown.
        ZenmevelXML.StartRememberingRequestedAttributeNames();

        newObject.TargetVariableName = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "UniqueName");
        // TargetVariable overrides UniqueName: UniqueName is read first and then passed as the
        // default for TargetVariable, so with both present the TargetVariable value wins, and with
        // only UniqueName that value is kept.
        newObject.TargetVariableName = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "TargetVariable", newObject.TargetVariableName);
        newObject.NewVariableType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioVariableType>(Element, "VariableType");
        newObject.ExpressionIntOperatorType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntOperatorType>(Element, "IntOperator");
        newObject.ExpressionStringOperatorType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringOperatorType>(Element, "StringOperator");

        // Three-level fallback: an explicit Operand1 attribute, otherwise the source implied by a
        // change-type element name, otherwise (if still None) the source implied by the GetRandom
        // name. E.g. <SetNumberOfPlanets Int1="40"/> gets Operand1Source Int1 without naming
        // Operand1.
        newObject.Operand1Source = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioOperandSource>(Element, "Operand1",
            GetImplicitOperand1SourceBasedOnChangeType(changeTypeFromNodeName));
        if (newObject.Operand1Source == TextScenarioOperandSource.None)
            newObject.Operand1Source = operand1TypeFromNodeName;
        newObject.Operand2Source = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioOperandSource>(Element, "Operand2",
            GetImplicitOperand2SourceBasedOnChangeType(changeTypeFromNodeName));

        newObject.Int1 = ZenmevelXML.ZenmevelGetAttributeAsInt(Element, "Int1");
        newObject.IntVariable1Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "IntVariable1");
        // The GetRandom element name supplies RandomInt as the default here, pairing with
        // Operand1Source GamestateInt1 from above, so such an element needs only a target and the
        // Int1 and Int2 bounds.
        newObject.FirstIntGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntGamestateInputType>(Element, "GamestateInt1", gamestateInt1TypeFromNodeName);
        newObject.String1 = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "String1");
        newObject.StringVariable1Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "StringVariable1");
        newObject.FirstStringGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringGamestateInputType>(Element, "GamestateString1");

        newObject.Int2 = ZenmevelXML.ZenmevelGetAttributeAsInt(Element, "Int2");
        newObject.IntVariable2Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "IntVariable2");
        newObject.SecondIntGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntGamestateInputType>(Element, "GamestateInt2");
        newObject.String2 = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "String2");
        newObject.StringVariable2Name = ZenmevelXML.ZenmevelGetAttributeAsString(Element, "StringVariable2");
        newObject.SecondStringGametateInputType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringGamestateInputType>(Element, "SeocndStringGamestateInput");

        newObject.IntComparisonType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioIntComparisonType>(Element, "IntComparison");
        newObject.StringComparisonType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioStringComparisonType>(Element, "StringComparison");

        // Defaults to the change type implied by the element name, so change-type elements need no
        // ChangeType attribute; an explicit attribute still takes precedence.
        newObject.ChangeType = ZenmevelXML.ZenmevelGetAttributeAsEnum<TextScenarioChangeType>(Element, "ChangeType", changeTypeFromNodeName);

        newObject.MaximumIterations = ZenmevelXML.ZenmevelGetAttributeAsInt(Element, "MaximumIterations");

        // Compares the attributes the element actually has with those requested above; any
        // attribute that was never requested, such as a misspelled name, makes parsing throw
        // instead of being silently ignored.
        List<string> knownAttributes = ZenmevelXML.GetRememberedRequestedAttributeNames();
        List<string> specifiedAttributes = ZenmevelXML.ZenmevelGetAllAttributeNames(Element);
        for (int i = 0; i < specifiedAttributes.Count; i++)
        {
            string attributeName = specifiedAttributes[i];
            if (!knownAttributes.Contains(attributeName))
            {
                throw new System.Exception("TestScenarioOperation.CreateFromXmlElement(): operation node had attribute named '" + attributeName +
                    "', which does not match any attribute name the game looks for.");
            }
        }

        // Loops must carry a bound from 1 through 99999; the error text treats a missing
        // MaximumIterations attribute as failing this check as well.
        if (newObject.TypeData.Type == TextScenarioOperationType.Loop)
        {
            if (newObject.MaximumIterations <= 0 ||
                newObject.MaximumIterations > 99999)
            {
                throw new System.Exception("TestScenarioOperation.CreateFromXmlElement(): operation node of type Loop had MaximumInterations value either undefined or outside allowed range of 1-99999");
            }
        }

        if (newObject.TypeData.Type == TextScenarioOperationType.IfElseBranch ||
            newObject.TypeData.Type == TextScenarioOperationType.Loop)
        {
            //special case: <If> and <Loop> elements allow their IfTrue content to be stored
            //directly under them for convenience
            isIfElseBranchWithNoElse |= newObject.TypeData.Type == TextScenarioOperationType.Loop;

            // Loop bodies, and elements named If, take their operations as direct children;
            // elements named IfElseBranch wrap them in at most one IfTrue and one IfFalse child.
            // The flag forced on just above for Loop sends loops down the direct-children path.
            XmlElement ifTrueElement = null;
            // Direct-children mode treats every child element as an operation, so a wrapper named
            // IfTrue or IfFalse under an If or Loop element is itself looked up as an operation
            // name.
            if (isIfElseBranchWithNoElse)
            {
                ifTrueElement = Element;
            }
            else
            {
                // More than one IfTrue child throws, with the element's XML appended for context;
                // having none is allowed and leaves IfTrue null.
                List<XmlElement> ifTrues = ZenmevelXML.ZenmevelGetChildrenOfType(Element, "IfTrue");
                if (ifTrues.Count > 1)
                {
                    throw new System.Exception("TextScenarioOperation.CreateFromXmlElement(): Error parsing operation node, requires 0 or 1 IfTrue children, found " + ifTrues.Count + "\nxml as follows:\n\n" + Element.OuterXml);
                }
                else if (ifTrues.Count == 1)
                {
                    ifTrueElement = ifTrues[0];
                }
                //else it can have none, if there's no work to do for that branch
            }
            // Each child element is parsed recursively and appended in document order, which is
            // the order Execute runs them in.
            if (ifTrueElement != null)
            {
                List<XmlElement> ifTrueOperations = ZenmevelXML.ZenmevelGetChildren(ifTrueElement);
                for (int i = 0; i < ifTrueOperations.Count; i++)
                {
                    newObject.AddOperationToPerformIfConditionIsTrue(CreateFromXmlElement(ifTrueOperations[i]));
                }
            }

            XmlElement elseElement = null;
            // No IfFalse lookup happens in direct-children mode, so If and Loop elements get no
            // else branch from XML.
            if (!isIfElseBranchWithNoElse)
            {
                List<XmlElement> ifFalses = ZenmevelXML.ZenmevelGetChildrenOfType(Element, "IfFalse");
                if (ifFalses.Count > 1)
                {
                    throw new System.Exception("TextScenarioOperation.CreateFromXmlElement(): Error parsing operation node, requires 0 or 1 IfFalse children, found " + ifFalses.Count + "\nxml as follows:\n\n" + Element.OuterXml);
                }
                else if (ifFalses.Count == 1)
                {
                    elseElement = ifFalses[0];
                }
                //else it can have none, if there's no work to do for that branch
            }
            if (elseElement != null)
            {
                List<XmlElement> ifFalseOperations = ZenmevelXML.ZenmevelGetChildren(elseElement);
                for (int i = 0; i < ifFalseOperations.Count; i++)
                {
                    newObject.AddOperationToPerformIfConditionIsFalse(CreateFromXmlElement(ifFalseOperations[i]));
                }
            }
        }
        else if (newObject.TypeData.Type == TextScenarioOperationType.DeclareNamedSequenceOfOperations)
        {
            // A named sequence with no child operations throws, so a sequence declared from XML
            // has at least one operation.
            List<XmlElement> containedOperations = ZenmevelXML.ZenmevelGetChildren(Element);
            if (containedOperations.Count <= 0)
            {
                throw new System.Exception("TextScenarioOperation.CreateFromXmlElement(): Error parsing DeclareNamedSequenceOfOperations operation node, requires 1 or more children, found " + containedOperations.Count + "\nxml as follows:\n\n" + Element.OuterXml);
            }
            for (int i = 0; i < containedOperations.Count; i++)
            {
                newObject.AddContainedOperation(CreateFromXmlElement(containedOperations[i]));
            }
        }

        // Keeps the full element text, children included, so error logs and
        // WriteDebugDescriptionToBuffer can show the source of a failing node.
        newObject.DebugOriginalXml = Element.OuterXml;
        // Position is recorded only when the element implements IXmlLineInfo and reports having
        // line info; otherwise LineNumber and LinePosition stay -1.
        if (Element is IXmlLineInfo)
        {
            IXmlLineInfo lineInfo = (IXmlLineInfo)Element;
            if (lineInfo.HasLineInfo())
            {
                newObject.LineNumber = lineInfo.LineNumber;
                newObject.LinePosition = lineInfo.LinePosition;
            }
        }

        return newObject;
    }

    /// <summary>
    /// Parses one statement of the text grammar: a name, a parenthesised parameter list, then
    /// either ';' or, for If and Loop names, a brace-enclosed body. Syntax errors go through
    /// ProcessAssertionFailure and return null, while wrong parameter counts or kinds throw from
    /// the symbol parser. Example: SetNumberOfPlanets(40); yields ChangeLobby with Operand1Source
    /// Int1 and Int1 40.
    /// </summary>
    public static TextScenarioOperation GrammarVersion2_CreateFromString(string OperationText)
    {
        int index = 0;

        // The cursor starts at index 0 of OperationText; body statements are later read through
        // TextScenario.ReadOperationFromString with this same cursor passed by reference.
        int readingFromIndex = index;
        ReadWhitespace(OperationText, ref readingFromIndex);

        // An empty symbol means the text ended after whitespace or ReadNextSymbol met a disallowed
        // character; both cases return null here.
        string firstSymbol = ReadNextSymbol(OperationText, ref readingFromIndex);
        if (firstSymbol.Length <= 0)
            return null;

        // Only these names are followed by a body instead of ';'; a new If or Loop statement name
        // must be added both here and in the symbol parser's switch, or its body is rejected as a
        // missing ';'.
        bool shouldRead_IfOrLoopBody = false;
        switch (firstSymbol)
        {
            case "IfLeftIntEqualToRightInt":
            case "IfLeftIntNotEqualToRightInt":
            case "IfLeftIntLessThanRightInt":
            case "IfLeftIntLessThanOrEqualToRightInt":
            case "IfLeftIntGreaterThanOrEqualToRightInt":
            case "IfLeftIntGreaterThanRightInt":
            case "LoopForAtMostThisManyIterations":
                shouldRead_IfOrLoopBody = true;
                break;
        }

        ReadWhitespace(OperationText, ref readingFromIndex);
        // The opening parenthesis is required even for statements without parameters, e.g.
        // TerminateLoop();.
        if (!ReadOpeningOfParameterList(OperationText, ref readingFromIndex))
        {
            ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, operation name must be followed by a paramter list (which starts with the '(' character)");
            return null;
        }

        List<string> parameterList = new List<string>();
        // Reads parameters until ')'. Trace for "(1, x)": ')' is not found at '1', no comma is
        // needed for the first parameter, and symbol "1" is read; the next pass finds ',' instead
        // of ')', consumes it and reads "x"; the last pass consumes ')'. "()" ends at once with no
        // parameters, and "(1,)" fails because the symbol after the comma is empty.
        while (true)
        {
            if (ReadCloseOfParameterList(OperationText, ref readingFromIndex))
                break;

            // A comma is required only between parameters, so "(1 2)" fails here at the '2'.
            if ((parameterList.Count > 0) && !ReadParameterListDelimiter(OperationText, ref readingFromIndex))
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, ',' expected between parameters in parameter list");
                return null;
            }

            ReadWhitespace(OperationText, ref readingFromIndex);

            string thisParameterSymbol = ReadNextSymbol(OperationText, ref readingFromIndex);
            if (thisParameterSymbol.Length <= 0)
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, parameter list or ')' expected after '('");
                return null;
            }
            parameterList.Add(thisParameterSymbol);
        }

        // Plain statements end with ';' after ')', with whitespace allowed in between; If and Loop
        // skip this because their body follows instead.
        if (!shouldRead_IfOrLoopBody)
        {
            if (!ReadCloseOfStatement(OperationText, ref readingFromIndex))
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, ';' expected after parameter list");
                return null;
            }
        }

        // Built with the private constructor, so TypeData is null until the symbol parser
        // recognises FirstSymbol; the null check below detects an unrecognised name.
        TextScenarioOperation newObject = new TextScenarioOperation();
        GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols(firstSymbol, parameterList, newObject);

        if (newObject.TypeData == null)
        {
            return null;
        }

        // The body is parsed after the header so the header's fields are already set; every body
        // statement lands in IfTrue, which Execute runs for both If and Loop.
        if (shouldRead_IfOrLoopBody)
        {
            ReadWhitespace(OperationText, ref readingFromIndex);
            if (!ReadOpeningOfOperationBody(OperationText, ref readingFromIndex))
            {
                ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: syntax error, If/Loop must be followed by a body (0 or more operations enclosed between '{' and '}')");
                return null;
            }

            // Statements are read one at a time through the shared cursor until '}' is consumed;
            // any null result aborts the whole statement with an assertion failure.
            while (true)
            {
                if (ReadCloseOfOperationBody(OperationText, ref readingFromIndex))
                    break;

                TextScenarioOperation bodyOperation = TextScenario.ReadOperationFromString("(parsing body of operation, script name not available)", OperationText, ref readingFromIndex);
                if (bodyOperation != null)
                {
                    newObject.AddOperationToPerformIfConditionIsTrue(bodyOperation);
                }
                else
                {
                    ZenmevelDebugging.ProcessAssertionFailure("TextScenarioOperation::GrammarVersion2_CreateFromString: If/Loop body must be terminated by a '}' (this error is also generated if the body cannot be parsed into a sequence of operations, see earlier log messages)");
                    return null;
                }
            }
        }

        // Stores the entire OperationText given to this call, not only the characters this
        // statement consumed.
        newObject.DebugOriginalXml = OperationText;
        return newObject;
    }

    /// <summary>
    /// This helper and the five after it share one pattern: skip whitespace, then consume the
    /// target character and return true, or stop on the first other character without consuming it
    /// and return false; running off the end also returns false. Whitespace already skipped stays
    /// consumed. E.g. on "  }x" from index 0 this returns true with the cursor on 'x', and on "  x"
    /// it returns false with the cursor on 'x'.
    /// </summary>
    private static bool ReadCloseOfOperationBody(string OperationText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < OperationText.Length)
        {
            char c = OperationText[ReadingFromIndex];
            switch (c)
            {
                case '}':
                    ReadingFromIndex++;
                    return true;
                default:
                    if (char.IsWhiteSpace(c))
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            ReadingFromIndex++;
        }
        return false;
    }

    /// <summary>
    /// Used after an If or Loop header, so '{' must be the next non-whitespace character after the
    /// closing parenthesis.
    /// </summary>
    private static bool ReadOpeningOfOperationBody(string OperationText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < OperationText.Length)
        {
            char c = OperationText[ReadingFromIndex];
            switch (c)
            {
                case '{':
                    ReadingFromIndex++;
                    return true;
                default:
                    if (char.IsWhiteSpace(c))
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            ReadingFromIndex++;
        }
        return false;
    }

    /// <summary>
    /// Called only for the second and later parameters; on failure the cursor rests on the
    /// character that was found instead of ','.
    /// </summary>
    private static bool ReadParameterListDelimiter(string ScriptText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                case ',':
                    ReadingFromIndex++;
                    return true;
                default:
                    if (char.IsWhiteSpace(c))
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            ReadingFromIndex++;
        }
        return false;
    }

    /// <summary>
    /// Used after the parameter list of non-body statements; a failed check leaves the cursor on
    /// the offending character.
    /// </summary>
    private static bool ReadCloseOfStatement(string ScriptText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                case ';':
                    ReadingFromIndex++;
                    return true;
                default:
                    if (char.IsWhiteSpace(c))
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            ReadingFromIndex++;
        }
        return false;
    }

    /// <summary>
    /// Called at the top of every parameter pass, so it also consumes any whitespace before a
    /// parameter or a comma.
    /// </summary>
    private static bool ReadCloseOfParameterList(string ScriptText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                case ')':
                    ReadingFromIndex++;
                    return true;
                default:
                    if (char.IsWhiteSpace(c))
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            ReadingFromIndex++;
        }
        return false;
    }

    /// <summary>
    /// Used once, after the statement name; text such as a name followed directly by ';' fails
    /// here.
    /// </summary>
    private static bool ReadOpeningOfParameterList(string ScriptText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                case '(':
                    ReadingFromIndex++;
                    return true;
                default:
                    if (char.IsWhiteSpace(c))
                    {
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }
            ReadingFromIndex++;
        }
        return false;
    }

    /// <summary>
    /// Advances past whitespace only; callers use it before reading a symbol because ReadNextSymbol
    /// treats a leading space as the end of an empty symbol.
    /// </summary>
    private static void ReadWhitespace(string ScriptText, ref int ReadingFromIndex)
    {
        while (ReadingFromIndex < ScriptText.Length)
        {
            if (!char.IsWhiteSpace(ScriptText[ReadingFromIndex]))
                break;
            ReadingFromIndex++;
        }
    }

    /// <summary>
    /// Returns the run of characters up to the next '(', ')', ',' or whitespace, leaving the cursor
    /// on that delimiter. Letters, digits, '_' and '"' are the only characters accepted inside;
    /// anything else logs an assertion failure and returns empty. E.g. from index 0 in "Foo(1)" it
    /// returns "Foo" with the cursor at 3; starting on a delimiter it returns empty without moving.
    /// </summary>
    private static string ReadNextSymbol(string ScriptText, ref int ReadingFromIndex)
    {
        if (ReadingFromIndex >= ScriptText.Length)
            return string.Empty;

        int symbolStart = ReadingFromIndex;
        bool foundEndOfSymbol = false;

        while (ReadingFromIndex < ScriptText.Length)
        {
            char c = ScriptText[ReadingFromIndex];
            switch (c)
            {
                // Delimiters end the symbol without being consumed, so the caller's bracket and
                // comma readers see them next.
                case '(':
                case ')':
                case ',':
                    foundEndOfSymbol = true;
                    break;
                default:
                    if (char.IsWhiteSpace(c))
                    {
                        foundEndOfSymbol = true;
                    }
                    else
                    {
                        // A double quote is accepted like a letter, so a string literal is a
                        // symbol that happens to contain quotes; it cannot contain spaces, commas
                        // or parentheses because those end the symbol first.
                        // GetCategoryOfParameter checks the quotes afterwards.
                        if (!char.IsDigit(c) && !char.IsLetter(c) && c != '_' && c != '"')
                        {
                            ZenmevelDebugging.ProcessAssertionFailure("ReadNextSymbol: syntax error: character '" + c + "' encountered where a symbol was expected; symbols must be composed of letters, digits, the underscore character, or (if it is a string literal) the double-quote character.");
                            return string.Empty;
                        }
                    }
                    break;
            }

            if (foundEndOfSymbol)
                break;
            ReadingFromIndex++;
        }

        // Reaching the end of the text also ends the symbol, so a symbol that runs to the end of
        // input is returned whole.
        int symbolLength = ReadingFromIndex - symbolStart;
        if (symbolLength <= 0)
            return string.Empty;
        return ScriptText.Substring(symbolStart, symbolLength);
    }

    /// <summary>
    /// Gives the operand-1 source an element named after a change type relies on, so such XML works
    /// without an Operand1 attribute; enum-valued settings map to the matching enum-literal source,
    /// which EvaluateIntOperand resolves from names in String1. Unlisted change types return None.
    /// </summary>
    private static TextScenarioOperandSource GetImplicitOperand1SourceBasedOnChangeType(TextScenarioChangeType ChangeTypeFromNodeName)
    {
        switch (ChangeTypeFromNodeName)
        {
            case TextScenarioChangeType.SetNumberOfPlanets:
                return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetMapStyle:
                return TextScenarioOperandSource.MapStyleLiteral;
            case TextScenarioChangeType.SetCampaignType:
                return TextScenarioOperandSource.CampaignTypeLiteral;

            case TextScenarioChangeType.SetMapSeed:
                return TextScenarioOperandSource.Int1;

            case TextScenarioChangeType.SetShipDifficulty:
                return TextScenarioOperandSource.ShipDifficultyLiteral;
            case TextScenarioChangeType.AddOptionalShipCategory:
            case TextScenarioChangeType.RemoveOptionalShipCategory:
                return TextScenarioOperandSource.OptionalShipCategoryLiteral;

            case TextScenarioChangeType.SetCombatStyle:
                return TextScenarioOperandSource.CombatStyleLiteral;
            case TextScenarioChangeType.SetUnitCapScale:
                return TextScenarioOperandSource.UnitCapScaleTypeLiteral;
            case TextScenarioChangeType.SetFogOfWarType:
                return TextScenarioOperandSource.FogOfWarTypeLiteral;

            case TextScenarioChangeType.SetMinorFactionIntensity:
                return TextScenarioOperandSource.MinorFactionLiteral;

            case TextScenarioChangeType.AddAIModifier:
            case TextScenarioChangeType.RemoveAIModifier:
                return TextScenarioOperandSource.AIModifierLiteral;

            case TextScenarioChangeType.SetAutoAIPMagnitude:
                return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetAutoAIPInterval:
                return TextScenarioOperandSource.Int1;

            case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity:
                return TextScenarioOperandSource.AIPlotLiteral;
            case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity:
                return TextScenarioOperandSource.AIPlotLiteral;

            case TextScenarioChangeType.SetFirstAIType:
                return TextScenarioOperandSource.AITypeLiteral;
            case TextScenarioChangeType.SetSecondAIType:
                return TextScenarioOperandSource.AITypeLiteral;

            case TextScenarioChangeType.SetShowUnexploredPlanets:
                return TextScenarioOperandSource.Int1;

            case TextScenarioChangeType.SetFirstAIDifficulty:
                return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetSecondAIDifficulty:
                return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetFirstAIHandicap:
                return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetSecondAIHandicap:
                return TextScenarioOperandSource.Int1;

            // Accessibility changes take a string operand from String1, which Execute matches
            // against Normal, ShowButLock or LockAndDoNotShow.
            case TextScenarioChangeType.SetAccessibilityOf_FirstAIType:
            case TextScenarioChangeType.SetAccessibilityOf_SecondAIType:
            case TextScenarioChangeType.SetAccessibilityOf_FirstAIDifficulty:
            case TextScenarioChangeType.SetAccessibilityOf_SecondAIDifficulty:
            case TextScenarioChangeType.SetAccessibilityOf_FirstAIHandicap:
            case TextScenarioChangeType.SetAccessibilityOf_SecondAIHandicap:
            case TextScenarioChangeType.SetAccessibilityOf_MinorFactions:
            case TextScenarioChangeType.SetAccessibilityOf_AIModifiers:
            case TextScenarioChangeType.SetAccessibilityOf_AutoAIP:
            case TextScenarioChangeType.SetAccessibilityOf_FirstPlayerAIPlots:
            case TextScenarioChangeType.SetAccessibilityOf_SecondPlayerAIPlots:
                return TextScenarioOperandSource.String1;
        }
        return TextScenarioOperandSource.None;
    }
    /// <summary>
    /// Only change types with a second value get a default: the intensity setters take it from Int1
    /// while their first operand is an enum literal in String1, and the difficulty setters take the
    /// second part from Int2. Everything else returns None.
    /// </summary>
    private static TextScenarioOperandSource GetImplicitOperand2SourceBasedOnChangeType(TextScenarioChangeType ChangeTypeFromNodeName)
    {
        switch (ChangeTypeFromNodeName)
        {
            case TextScenarioChangeType.SetMinorFactionIntensity:
                return TextScenarioOperandSource.Int1;

            case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity:
                return TextScenarioOperandSource.Int1;
            case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity:
                return TextScenarioOperandSource.Int1;

            case TextScenarioChangeType.SetFirstAIDifficulty:
                return TextScenarioOperandSource.Int2;
            case TextScenarioChangeType.SetSecondAIDifficulty:
                return TextScenarioOperandSource.Int2;
        }
        return TextScenarioOperandSource.None;
    }

    /// <summary>
    /// Maps an XML element name to an operation type by exact, case-sensitive match against enum
    /// member names: first operation types, then change types (which become ChangeLobby and report
    /// the change type through the ref), then the case-insensitive names GetRandom and If. Anything
    /// else is logged and returns None. Each ref parameter is written only in the branch that
    /// matches, so callers must initialise them.
    /// </summary>
    public static TextScenarioOperationType ParseTextScenarioOperationTypeFromString(string Value,
        ref TextScenarioChangeType ChangeTypeOrNone, ref TextScenarioOperandSource Operand1Type,
        ref TextScenarioIntGamestateInputType GamestateIntInput1Type, ref bool IsIfElseBranchWithNoElse)
    {
        //Enumerate through the operation types, then the change types, then the exceptions
        for (TextScenarioOperationType type = TextScenarioOperationType.DeclareAndInitializeVariable; (int)type < 11; type++)
        {
            if (type.ToString().Equals(Value))
                return type;
        }

        // The same name matching over change types, from SetNumberOfPlanets up to but not
        // including integer 43; a matched name makes the element a ChangeLobby whose change type
        // needs no attribute.
        for (TextScenarioChangeType type = TextScenarioChangeType.SetNumberOfPlanets; (int)type < 43; type++)
        {
            if (type.ToString().Equals(Value))
            {
                ChangeTypeOrNone = type;
                return TextScenarioOperationType.ChangeLobby;
            }
        }

        // GetRandom is shorthand for ChangeVariable whose first operand is the RandomInt gamestate
        // input, so the element supplies only a target and the Int1 and Int2 bounds.
        if (Value.Equals("GetRandom", System.StringComparison.OrdinalIgnoreCase))
        {
            Operand1Type = TextScenarioOperandSource.GamestateInt1;
            GamestateIntInput1Type = TextScenarioIntGamestateInputType.RandomInt;
            return TextScenarioOperationType.ChangeVariable;
        }

        // If means IfElseBranch with its true-branch operations written directly under the
        // element; the flag tells CreateFromXmlElement not to look for IfTrue and IfFalse
        // wrappers.
        if (Value.Equals("If", System.StringComparison.OrdinalIgnoreCase))
        {
            IsIfElseBranchWithNoElse = true;
            return TextScenarioOperationType.IfElseBranch;
        }

        // An unknown name is only logged; CreateFromXmlElement still builds an operation from the
        // None type it returns.
        ZenmevelDebugging.ZenmevelDebugLog("Unknown TextScenarioOperationType '" + Value + "'", DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);

        return TextScenarioOperationType.None;
    }

    /// <summary>
    /// Fills OperationObject from a statement name and its raw parameter texts. Each case sets
    /// TypeData, fixes the change type or operator the name implies, checks the parameter count,
    /// then classifies each parameter with GetCategoryOfParameter and stores it as a literal or
    /// variable reference, throwing on a disallowed kind. Target variable names must be quoted
    /// string literals, while operands read from variables are bare names; an unknown name returns
    /// false with TypeData still null.
    /// </summary>
    public static bool GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols(string FirstSymbol,
        List<string> ParameterSymbols, TextScenarioOperation OperationObject)
    {
        switch (FirstSymbol)
        {
            // DeclareVariable("Int", "count") declares an int named count; no operand is set, so
            // Execute initialises it from source None, giving 0 for an int and an empty string for
            // a string.
            case "DeclareVariable":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.DeclareAndInitializeVariable];
                if (ParameterSymbols.Count != 2)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                // The type must be exactly Int or String inside quotes, compared case-sensitively
                // with the enum member names.
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.StringLiteral:
                        string literalValue = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                        if (literalValue == TextScenarioVariableType.Int.ToString())
                        {
                            OperationObject.NewVariableType = TextScenarioVariableType.Int;
                        }
                        else if (literalValue == TextScenarioVariableType.String.ToString())
                        {
                            OperationObject.NewVariableType = TextScenarioVariableType.String;
                        }
                        else
                            throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires that parameter 1 be either \"Int\" or \"String\"");
                        break;
                    case ParameterCategory.IntLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 1");
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 1");
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.StringLiteral:
                        OperationObject.TargetVariableName = GetActualStringLiteralFromParsedText(ParameterSymbols[1]);
                        break;
                    case ParameterCategory.IntLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 2");
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 2");
                }
                break;
            // SetIntVariableToValue("x", 5) stores literal 5 in Int1, while
            // SetIntVariableToValue("x", y) reads variable y at execution time. The operator stays
            // None, so the assignment is just the first operand.
            case "SetIntVariableToValue":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];
                if (ParameterSymbols.Count != 2)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.StringLiteral:
                        OperationObject.TargetVariableName = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.IntLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                        OperationObject.Int1 = System.Convert.ToInt32(ParameterSymbols[1]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    case ParameterCategory.Variable:
                        OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                        OperationObject.IntVariable1Name = ParameterSymbols[1];
                        break;
                }
                break;
            // Both names share parsing and differ only in the operator. Trace:
            // SetIntVariableToLeftMinusRight("d", 10, n) sets literal 10 as operand 1 and variable
            // n as operand 2, so with n equal to 3 Execute assigns 10 - 3 = 7 to d.
            case "SetIntVariableToSum":
            case "SetIntVariableToLeftMinusRight":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];
                switch (FirstSymbol)
                {
                    case "SetIntVariableToSum":
                        OperationObject.ExpressionIntOperatorType = TextScenarioIntOperatorType.Add;
                        break;
                    case "SetIntVariableToLeftMinusRight":
                        OperationObject.ExpressionIntOperatorType = TextScenarioIntOperatorType.Subtract;
                        break;
                }
                if (ParameterSymbols.Count != 3)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 3 parameters, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.StringLiteral:
                        OperationObject.TargetVariableName = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.IntLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                        OperationObject.Int1 = System.Convert.ToInt32(ParameterSymbols[1]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    case ParameterCategory.Variable:
                        OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                        OperationObject.IntVariable1Name = ParameterSymbols[1];
                        break;
                }
                // The third parameter fills the second operand slot, so left and right map to
                // operand 1 and operand 2 in that order.
                switch (GetCategoryOfParameter(ParameterSymbols[2]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                        OperationObject.Int2 = System.Convert.ToInt32(ParameterSymbols[2]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 3");
                    case ParameterCategory.Variable:
                        OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                        OperationObject.IntVariable2Name = ParameterSymbols[2];
                        break;
                }
                break;
            // Reads a current lobby value into a variable: the second parameter is a quoted enum
            // name stored in String1, which EvaluateIntOperand parses with Enum.Parse only at
            // execution time, so a bad name is not caught here.
            case "SetIntVariableToCurrentMinorFactionIntensity":
            case "SetIntVariableToCurrentFirstPlayerAIPlotIntensity":
            case "SetIntVariableToCurrentSecondPlayerAIPlotIntensity":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];
                OperationObject.Operand1Source = TextScenarioOperandSource.GamestateInt1;
                switch (FirstSymbol)
                {
                    case "SetIntVariableToCurrentMinorFactionIntensity":
                        OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.CurrentMinorFactionIntensity;
                        break;
                    case "SetIntVariableToCurrentFirstPlayerAIPlotIntensity":
                        OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.CurrentFirstPlayerAIPlotIntensity;
                        break;
                    case "SetIntVariableToCurrentSecondPlayerAIPlotIntensity":
                        OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.CurrentSecondPlayerAIPlotIntensity;
                        break;
                }
                if (ParameterSymbols.Count != 2)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.StringLiteral:
                        OperationObject.TargetVariableName = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.IntLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.IntLiteral:
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 2");
                    case ParameterCategory.StringLiteral:
                        OperationObject.String1 = GetActualStringLiteralFromParsedText(ParameterSymbols[1]);
                        break;
                }
                break;
            // SetIntVariableToRandom("r", 1, 6) stores bounds 1 and 6 in Int1 and Int2; both must
            // be int literals, and Execute draws the value from Configuration.NonSimRandom with
            // them.
            case "SetIntVariableToRandom":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeVariable];
                OperationObject.Operand1Source = TextScenarioOperandSource.GamestateInt1;
                OperationObject.FirstIntGametateInputType = TextScenarioIntGamestateInputType.RandomInt;
                if (ParameterSymbols.Count != 3)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 3 parameters, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.StringLiteral:
                        OperationObject.TargetVariableName = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.IntLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal (a variable name, not a variable) as parameter 1");
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Int1 = System.Convert.ToInt32(ParameterSymbols[1]);
                        break;
                    case ParameterCategory.StringLiteral:
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept an int literal as parameter 2");
                }
                switch (GetCategoryOfParameter(ParameterSymbols[2]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Int2 = System.Convert.ToInt32(ParameterSymbols[2]);
                        break;
                    case ParameterCategory.StringLiteral:
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept an int literal as parameter 3");
                }
                break;

            // Single-number lobby settings: one int literal or variable name becomes operand 1,
            // and the inner switch picks the change type with the same name as the statement.
            case "SetNumberOfPlanets":
            case "SetMapSeed":
            case "SetAutoAIPMagnitude":
            case "SetAutoAIPInterval":
            case "SetFirstAIHandicap":
            case "SetSecondAIHandicap":
            case "SetShowUnexploredPlanets":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                switch (FirstSymbol)
                {
                    case "SetNumberOfPlanets":
                        OperationObject.ChangeType = TextScenarioChangeType.SetNumberOfPlanets;
                        break;
                    case "SetMapSeed":
                        OperationObject.ChangeType = TextScenarioChangeType.SetMapSeed;
                        break;
                    case "SetAutoAIPMagnitude":
                        OperationObject.ChangeType = TextScenarioChangeType.SetAutoAIPMagnitude;
                        break;
                    case "SetAutoAIPInterval":
                        OperationObject.ChangeType = TextScenarioChangeType.SetAutoAIPInterval;
                        break;
                    case "SetFirstAIHandicap":
                        OperationObject.ChangeType = TextScenarioChangeType.SetFirstAIHandicap;
                        break;
                    case "SetSecondAIHandicap":
                        OperationObject.ChangeType = TextScenarioChangeType.SetSecondAIHandicap;
                        break;
                    case "SetShowUnexploredPlanets":
                        OperationObject.ChangeType = TextScenarioChangeType.SetShowUnexploredPlanets;
                        break;
                }
                if (ParameterSymbols.Count != 1)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameter, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                        OperationObject.Int1 = System.Convert.ToInt32(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 1");
                    case ParameterCategory.Variable:
                        OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                        OperationObject.IntVariable1Name = ParameterSymbols[0];
                        break;
                }
                break;

            // AI difficulty takes two numbers, each a literal or a variable, as operand 1 and
            // operand 2; Execute combines them into one difficulty value.
            case "SetFirstAIDifficulty":
            case "SetSecondAIDifficulty":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                switch (FirstSymbol)
                {
                    case "SetFirstAIDifficulty":
                        OperationObject.ChangeType = TextScenarioChangeType.SetFirstAIDifficulty;
                        break;
                    case "SetSecondAIDifficulty":
                        OperationObject.ChangeType = TextScenarioChangeType.SetSecondAIDifficulty;
                        break;
                }
                if (ParameterSymbols.Count != 2)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                        OperationObject.Int1 = System.Convert.ToInt32(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 1");
                    case ParameterCategory.Variable:
                        OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                        OperationObject.IntVariable1Name = ParameterSymbols[0];
                        break;
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                        OperationObject.Int2 = System.Convert.ToInt32(ParameterSymbols[1]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    case ParameterCategory.Variable:
                        OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                        OperationObject.IntVariable2Name = ParameterSymbols[1];
                        break;
                }
                break;
            // Enum-valued settings take one quoted string whose content goes to String1, with an
            // operand source naming the enum, so the text is turned into an enum value only when
            // Execute calls EvaluateIntOperand.
            case "SetMapStyle":
            case "SetCampaignType":
            case "SetShipDifficulty":
            case "SetCombatStyle":
            case "SetUnitCapScale":
            case "SetFogOfWarType":
            case "SetFirstAIType":
            case "SetSecondAIType":
            case "AddAIModifier":
            case "RemoveAIModifier":
            case "AddOptionalShipCategory":
            case "RemoveOptionalShipCategory":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                // Holds the enum-literal source chosen by the statement name; it is applied only
                // after the parameter is confirmed to be a string literal.
                TextScenarioOperandSource operand1SourceOfStringLiteral = TextScenarioOperandSource.None;
                switch (FirstSymbol)
                {
                    case "SetMapStyle":
                        OperationObject.ChangeType = TextScenarioChangeType.SetMapStyle;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.MapStyleLiteral;
                        break;
                    case "SetCampaignType":
                        OperationObject.ChangeType = TextScenarioChangeType.SetCampaignType;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.CampaignTypeLiteral;
                        break;
                    case "SetShipDifficulty":
                        OperationObject.ChangeType = TextScenarioChangeType.SetShipDifficulty;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.ShipDifficultyLiteral;
                        break;
                    case "SetCombatStyle":
                        OperationObject.ChangeType = TextScenarioChangeType.SetCombatStyle;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.CombatStyleLiteral;
                        break;
                    case "SetUnitCapScale":
                        OperationObject.ChangeType = TextScenarioChangeType.SetUnitCapScale;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.UnitCapScaleTypeLiteral;
                        break;
                    case "SetFogOfWarType":
                        OperationObject.ChangeType = TextScenarioChangeType.SetFogOfWarType;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.FogOfWarTypeLiteral;
                        break;
                    case "SetFirstAIType":
                        OperationObject.ChangeType = TextScenarioChangeType.SetFirstAIType;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.AITypeLiteral;
                        break;
                    case "SetSecondAIType":
                        OperationObject.ChangeType = TextScenarioChangeType.SetSecondAIType;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.AITypeLiteral;
                        break;
                    case "AddAIModifier":
                        OperationObject.ChangeType = TextScenarioChangeType.AddAIModifier;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.AIModifierLiteral;
                        break;
                    case "RemoveAIModifier":
                        OperationObject.ChangeType = TextScenarioChangeType.RemoveAIModifier;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.AIModifierLiteral;
                        break;
                    case "AddOptionalShipCategory":
                        OperationObject.ChangeType = TextScenarioChangeType.AddOptionalShipCategory;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.OptionalShipCategoryLiteral;
                        break;
                    case "RemoveOptionalShipCategory":
                        OperationObject.ChangeType = TextScenarioChangeType.RemoveOptionalShipCategory;
                        operand1SourceOfStringLiteral = TextScenarioOperandSource.OptionalShipCategoryLiteral;
                        break;
                }
                if (ParameterSymbols.Count != 1)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameter, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.IntLiteral:
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 1");
                    case ParameterCategory.StringLiteral:
                        OperationObject.Operand1Source = operand1SourceOfStringLiteral;
                        OperationObject.String1 = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                        break;
                }
                break;

            // Intensity setters take a quoted enum name into String1 and an intensity, literal or
            // variable, as operand 2; the statement names SetFirstAIPlayerAIPlotIntensity and
            // SetSecondAIPlayerAIPlotIntensity map to the change types
            // SetFirstPlayerAIPlotIntensity and SetSecondPlayerAIPlotIntensity.
            case "SetMinorFactionIntensity":
            case "SetFirstAIPlayerAIPlotIntensity":
            case "SetSecondAIPlayerAIPlotIntensity":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];

                TextScenarioOperandSource stringLiteralOperandSource = TextScenarioOperandSource.None;
                switch (FirstSymbol)
                {
                    case "SetMinorFactionIntensity":
                        OperationObject.ChangeType = TextScenarioChangeType.SetMinorFactionIntensity;
                        stringLiteralOperandSource = TextScenarioOperandSource.MinorFactionLiteral;
                        break;
                    case "SetFirstAIPlayerAIPlotIntensity":
                        OperationObject.ChangeType = TextScenarioChangeType.SetFirstPlayerAIPlotIntensity;
                        stringLiteralOperandSource = TextScenarioOperandSource.AIPlotLiteral;
                        break;
                    case "SetSecondAIPlayerAIPlotIntensity":
                        OperationObject.ChangeType = TextScenarioChangeType.SetSecondPlayerAIPlotIntensity;
                        stringLiteralOperandSource = TextScenarioOperandSource.AIPlotLiteral;
                        break;
                }

                if (ParameterSymbols.Count != 2)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.IntLiteral:
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept a string literal as parameter 1");
                    case ParameterCategory.StringLiteral:
                        OperationObject.Operand1Source = stringLiteralOperandSource;
                        OperationObject.String1 = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                        break;
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                        OperationObject.Int2 = System.Convert.ToInt32(ParameterSymbols[1]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    case ParameterCategory.Variable:
                        OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                        OperationObject.IntVariable2Name = ParameterSymbols[1];
                        break;
                }
                break;

            // Parameterless bulk changes; the change type is found by matching the statement name
            // against change-type member names over the same range as the XML parser, so each name
            // listed here must equal a member name exactly.
            case "AddAllOptionalShipCategories":
            case "RemoveAllOptionalShipCategories":
            case "RemoveAllAIModifiers":
            case "RemoveAllFirstPlayerAIPlots":
            case "RemoveAllSecondPlayerAIPlots":
            case "RemoveAllMinorFactions":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                for (TextScenarioChangeType type = TextScenarioChangeType.SetNumberOfPlanets; (int)type < 43; type++)
                {
                    if (type.ToString().Equals(FirstSymbol))
                    {
                        OperationObject.ChangeType = type;
                        break;
                    }
                }
                if (ParameterSymbols.Count != 0)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 0 parameters, found " + ParameterSymbols.Count);
                break;

            // Accessibility statements take one parameter whose first and last characters are
            // stripped, with no category check, and the rest is stored in String1; Execute accepts
            // Normal, ShowButLock or LockAndDoNotShow, ignoring case.
            case "SetAccessibilityOf_FirstAIType":
            case "SetAccessibilityOf_SecondAIType":
            case "SetAccessibilityOf_FirstAIDifficulty":
            case "SetAccessibilityOf_SecondAIDifficulty":
            case "SetAccessibilityOf_FirstAIHandicap":
            case "SetAccessibilityOf_SecondAIHandicap":
            case "SetAccessibilityOf_MinorFactions":
            case "SetAccessibilityOf_AIModifiers":
            case "SetAccessibilityOf_AutoAIP":
            case "SetAccessibilityOf_FirstPlayerAIPlots":
            case "SetAccessibilityOf_SecondPlayerAIPlots":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.ChangeLobby];
                for (TextScenarioChangeType type = TextScenarioChangeType.SetNumberOfPlanets; (int)type < 43; type++)
                {
                    if (type.ToString().Equals(FirstSymbol))
                    {
                        OperationObject.ChangeType = type;
                        break;
                    }
                }
                if (ParameterSymbols.Count != 1)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameters, found " + ParameterSymbols.Count);
                OperationObject.Operand1Source = TextScenarioOperandSource.String1;
                OperationObject.String1 = GetActualStringLiteralFromParsedText(ParameterSymbols[0]);
                break;

            // Loop-control statements set only TypeData; any parameters given are left unread.
            // SkipToNextLoopIteration maps to GoBackToStartOfLoop.
            case "TerminateLoop":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.TerminateLoop];
                break;
            case "SkipToNextLoopIteration":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.GoBackToStartOfLoop];
                break;

            // Each If name fixes an int comparison of operand 1 against operand 2, both literal or
            // variable; GrammarVersion2_CreateFromString then parses the brace body into IfTrue.
            // Text statements never fill IfFalse.
            case "IfLeftIntEqualToRightInt":
            case "IfLeftIntNotEqualToRightInt":
            case "IfLeftIntLessThanRightInt":
            case "IfLeftIntLessThanOrEqualToRightInt":
            case "IfLeftIntGreaterThanOrEqualToRightInt":
            case "IfLeftIntGreaterThanRightInt":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.IfElseBranch];
                switch (FirstSymbol)
                {
                    case "IfLeftIntEqualToRightInt":
                        OperationObject.IntComparisonType = TextScenarioIntComparisonType.EqualTo;
                        break;
                    case "IfLeftIntNotEqualToRightInt":
                        OperationObject.IntComparisonType = TextScenarioIntComparisonType.NotEqualTo;
                        break;
                    case "IfLeftIntLessThanRightInt":
                        OperationObject.IntComparisonType = TextScenarioIntComparisonType.LessThan;
                        break;
                    case "IfLeftIntLessThanOrEqualToRightInt":
                        OperationObject.IntComparisonType = TextScenarioIntComparisonType.LessThanOrEqualTo;
                        break;
                    case "IfLeftIntGreaterThanOrEqualToRightInt":
                        OperationObject.IntComparisonType = TextScenarioIntComparisonType.GreaterThanOrEqualTo;
                        break;
                    case "IfLeftIntGreaterThanRightInt":
                        OperationObject.IntComparisonType = TextScenarioIntComparisonType.GreaterThan;
                        break;
                }
                if (ParameterSymbols.Count != 2)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 2 parameters, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand1Source = TextScenarioOperandSource.Int1;
                        OperationObject.Int1 = System.Convert.ToInt32(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 1");
                    case ParameterCategory.Variable:
                        OperationObject.Operand1Source = TextScenarioOperandSource.IntVariable1;
                        OperationObject.IntVariable1Name = ParameterSymbols[0];
                        break;
                }
                switch (GetCategoryOfParameter(ParameterSymbols[1]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.Operand2Source = TextScenarioOperandSource.Int2;
                        OperationObject.Int2 = System.Convert.ToInt32(ParameterSymbols[1]);
                        break;
                    case ParameterCategory.StringLiteral:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' cannot accept a string literal as parameter 2");
                    case ParameterCategory.Variable:
                        OperationObject.Operand2Source = TextScenarioOperandSource.IntVariable2;
                        OperationObject.IntVariable2Name = ParameterSymbols[1];
                        break;
                }
                break;

            // The bound must be an int literal; IntComparisonType stays None, so Execute runs the
            // body on every pass until the bound is used up or a TerminateLoop arrives.
            case "LoopForAtMostThisManyIterations":
                OperationObject.TypeData = TextScenarioOperationTypeData.Lookup[(int)TextScenarioOperationType.Loop];
                if (ParameterSymbols.Count != 1)
                    throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' requires exactly 1 parameter, found " + ParameterSymbols.Count);
                switch (GetCategoryOfParameter(ParameterSymbols[0]))
                {
                    case ParameterCategory.IntLiteral:
                        OperationObject.MaximumIterations = System.Convert.ToInt32(ParameterSymbols[0]);
                        break;
                    case ParameterCategory.StringLiteral:
                    case ParameterCategory.Variable:
                        throw new System.Exception("GrammarVersion2_ParseTextScenarioOperationFromFirstSymbolAndParameterSymbols: operation '" + FirstSymbol + "' can only accept an int literal as parameter 1");
                }
                break;
        }

        // TypeData is still null here only when no case matched FirstSymbol; cases that match but
        // reject their parameters have already thrown.
        if (OperationObject.TypeData == null)
        {
            ZenmevelDebugging.ZenmevelDebugLog("Unknown TextScenarioOperationType '" + FirstSymbol + "'", DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Strips the first and last character, e.g. the parameter text "abc" with its quotes becomes
    /// abc; GetCategoryOfParameter ensures a string literal is at least two characters long and
    /// ends with a quote.
    /// </summary>
    private static string GetActualStringLiteralFromParsedText(string ParsedText)
    {
        return ParsedText.Substring(1, ParsedText.Length - 2);
    }

    /// <summary>
    /// Kind of a raw parameter, decided purely from its characters by GetCategoryOfParameter.
    /// </summary>
    public enum ParameterCategory
    {
        IntLiteral,
        StringLiteral,
        Variable
    }

    /// <summary>
    /// Classifies by the first character: a digit or '-' means an int literal whose remaining
    /// characters must be digits, '"' means a string literal that must end with another quote, and
    /// anything else is a variable name of letters, digits and '_'. E.g. 42 and -7 are IntLiteral,
    /// 4a throws, "x" is StringLiteral, a lone quote throws, and my_var is Variable.
    /// </summary>
    private static ParameterCategory GetCategoryOfParameter(string ParameterSymbol)
    {
        if (ParameterSymbol.Length <= 0)
            throw new System.Exception("GetCategoryOfParameter: parameter length is zero");
        // The digit check starts at the second character, so a lone '-' is also classified as an
        // int literal.
        if (char.IsDigit(ParameterSymbol[0]) ||
            ParameterSymbol[0] == '-')
        {
            for (int i = 1; i < ParameterSymbol.Length; i++)
            {
                if (!char.IsDigit(ParameterSymbol[i]))
                {
                    throw new System.Exception("GetCategoryOfParameter: invalid parameter encountered: " + ParameterSymbol + " , it starts with a digit or minus sign, denoting an int literal, but contains non-digit characters after the first character");
                }
            }
            return ParameterCategory.IntLiteral;
        }
        // Quotes inside the literal are accepted; only the last character must be a quote, and the
        // length check stops a single quote from counting as both the opening and the closing one.
        if (ParameterSymbol[0] == '"')
        {
            if (ParameterSymbol.Length <= 1 || ParameterSymbol[ParameterSymbol.Length - 1] != '"')
            {
                throw new System.Exception("GetCategoryOfParameter: invalid parameter encountered: " + ParameterSymbol + " , it starts a double-quote character, denoting a string literal, but does not have a terminating double-quote character (double-quotes in the middle of the literal are considered part of it, it must end in a separate double-quote to be properly terminated)");
            }
            return ParameterCategory.StringLiteral;
        }
        // Any other first character starts a variable name; char.IsLetter accepts Unicode letters,
        // not only ASCII ones.
        for (int i = 0; i < ParameterSymbol.Length; i++)
        {
            if (!(char.IsDigit(ParameterSymbol[i]) || char.IsLetter(ParameterSymbol[i]) || ParameterSymbol[i] == '_'))
            {
                throw new System.Exception("GetCategoryOfParameter: invalid parameter encountered: " + ParameterSymbol + " , it does not start with a digit, minus sign, or double-quote character, denoting a variable name, but contains characters that are not letters, digits, or the underscore character");
            }
        }
        return ParameterCategory.Variable;
    }

    /// <summary>
    /// Logs a formatted error block with the source position when known and the original text;
    /// Execute uses it for lobby values that evaluate fine but are not valid choices, and then
    /// returns Error instead of throwing.
    /// </summary>
    public void LogError(string Message)
    {
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        buffer.Add("------Error Encountered Executing Operation node");
        if (LineNumber != -1)
        {
            buffer.Add(" at line ").Add(LineNumber);
            if (LinePosition != -1)
            {
                buffer.Add(", position ").Add(LinePosition);
            }
        }
        buffer.Add(System.Environment.NewLine);
        buffer.Add("---Error message as follows:").Add(System.Environment.NewLine).Add(Message).Add(System.Environment.NewLine).Add(System.Environment.NewLine);
        buffer.Add("---Original XML of Operation node as follows:").Add(System.Environment.NewLine).Add(DebugOriginalXml);

        ZenmevelDebugging.ZenmevelDebugLog(buffer.ToString(), DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
    }

    /// <summary>
    /// Outcome of Execute that drives control flow: Success continues with the next operation,
    /// Error and TerminateScript unwind all the way up, and TerminateLoop and GoBackToStartOfLoop
    /// unwind until the nearest Loop acts on them.
    /// </summary>
    public enum OperationExecutionResultType
    {
        Success,
        Error,
        TerminateLoop,
        TerminateScript,
        GoBackToStartOfLoop
    }

    /// <summary>
    /// Runs this operation against the scenario. Variable operations read and write the scenario's
    /// declared lists, control-flow operations run child lists recursively and translate their
    /// results, and ChangeLobby checks a value against the live lobby control before setting it.
    /// Malformed operations throw; rejected lobby values are logged through LogError and return
    /// Error.
    /// </summary>
    public OperationExecutionResultType Execute(TextScenario Scenario)
    {
        // Any operation type or change type without a case below does nothing and reports Success.
        try
        {
            switch (TypeData.Type)
            {
                case TextScenarioOperationType.DeclareAndInitializeVariable:
                    switch (NewVariableType)
                    {
                        case TextScenarioVariableType.None:
                            throw new System.Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had NewVariableType == None.");
                        case TextScenarioVariableType.Int:
                            {
                                if (TargetVariableName == string.Empty)
                                    throw new System.Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to the empty string.");
                                // Names are unique across both kinds, so an int and a string
                                // variable cannot share a name and ChangeVariable can find its
                                // target by name alone. Executing the same declaration twice, for
                                // example inside a loop, throws here.
                                if (Scenario.GetIntVariableByUniqueName(TargetVariableName) != null ||
                                    Scenario.GetStringVariableByUniqueName(TargetVariableName) != null)
                                {
                                    throw new System.Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to '" + TargetVariableName + "' which had already been declared");
                                }
                                TextScenarioIntVariable intVariable = TextScenarioIntVariable.Create();
                                intVariable.UniqueName = TargetVariableName;
                                // The start value is computed like an assignment, e.g. Int1 3 and
                                // Int2 4 with operator Add give 7; with no operands set it is 0.
                                int value1 = EvaluateIntOperand(Scenario, Operand1Source);
                                int value2 = EvaluateIntOperand(Scenario, Operand2Source);
                                int value = EvaluateIntExpression(Scenario, value1, value2);
                                intVariable.IntValue = value;
                                Scenario.DeclaredIntVariables.Add(intVariable);
                                ZenmevelDebugging.ZenmevelDebugLog("Declared int variable '" + intVariable.UniqueName +
                                    "' = " + intVariable.IntValue + "\n\n" + DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
                            }
                            break;
                        case TextScenarioVariableType.String:
                            {
                                if (TargetVariableName == string.Empty)
                                    throw new System.Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to the empty string.");
                                if (Scenario.GetIntVariableByUniqueName(TargetVariableName) != null ||
                                    Scenario.GetStringVariableByUniqueName(TargetVariableName) != null)
                                {
                                    throw new System.Exception("TextScenarioOperation.Execute(): operation type DeclareAndInitializeVariable had TargetVariableName equal to '" + TargetVariableName + "' which had already been declared");
                                }
                                TextScenarioStringVariable stringVariable = TextScenarioStringVariable.Create();
                                stringVariable.UniqueName = TargetVariableName;
                                string value1 = EvaluateStringOperand(Scenario, Operand1Source);
                                string value2 = EvaluateStringOperand(Scenario, Operand2Source);
                                string value = EvaluateStringExpression(Scenario, value1, value2);
                                stringVariable.StringValue = value;
                                Scenario.DeclaredStringVariables.Add(stringVariable);
                                ZenmevelDebugging.ZenmevelDebugLog("Declared string variable '" + stringVariable.UniqueName +
                                    "' = " + stringVariable.StringValue + "\n\n" + DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
                            }
                            break;
                    }
                    break;

                case TextScenarioOperationType.ChangeVariable:
                    {
                        if (TargetVariableName == string.Empty)
                            throw new System.Exception("TextScenarioOperation.Execute(): operation type ChangeVariable had TargetVariableName equal to the empty string.");
                        // The int list is searched first, then the string list; the uniqueness
                        // check at declaration means at most one of them matches. The old value is
                        // logged before the new one is stored.
                        TextScenarioIntVariable intVar = Scenario.GetIntVariableByUniqueName(TargetVariableName);
                        TextScenarioStringVariable stringVar = Scenario.GetStringVariableByUniqueName(TargetVariableName);
                        if (intVar != null)
                        {
                            int value1 = EvaluateIntOperand(Scenario, Operand1Source);
                            int value2 = EvaluateIntOperand(Scenario, Operand2Source);
                            int value = EvaluateIntExpression(Scenario, value1, value2);
                            ZenmevelDebugging.ZenmevelDebugLog("Changed int variable '" + intVar.UniqueName + "' : " + intVar.IntValue + " => " + value + "\n\n" + DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
                            intVar.IntValue = value;
                        }
                        else if (stringVar != null)
                        {
                            string value1 = EvaluateStringOperand(Scenario, Operand1Source);
                            string value2 = EvaluateStringOperand(Scenario, Operand2Source);
                            string value = EvaluateStringExpression(Scenario, value1, value2);
                            ZenmevelDebugging.ZenmevelDebugLog("Changed string variable '" + stringVar.UniqueName + "' : " + stringVar.StringValue + " => " + value + "\n\n" + DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
                            stringVar.StringValue = value;
                        }
                        else
                            throw new System.Exception("TextScenarioOperation.Execute(): operation type ChangeVariable but TargetVariableName '" +
                                TargetVariableName + "' not declared as either int or string.");
                    }
                    break;

                // Declaration happens at run time, so a named sequence can be executed only after
                // its declaring operation has run, and declaring the same name a second time
                // throws.
                case TextScenarioOperationType.DeclareNamedSequenceOfOperations:
                    {
                        if (TargetVariableName == string.Empty)
                            throw new System.Exception("TextScenarioOperation.Execute(): operation type DeclareNamedSequenceOfOperations had UniqueName equal to the empty string.");
                        if (Scenario.GetNamedSequenceOfOperationsByUniqueName(TargetVariableName) != null)
                        {
                            throw new System.Exception("TextScenarioOperation.Execute(): operation type DeclareNamedSequenceOfOperations had UniqueName equal to '" + TargetVariableName + "' but that name has already been used for a previously declared sequence.");
                        }

                        TextScenarioNamedSequenceOfOperations subscript = TextScenarioNamedSequenceOfOperations.Create();
                        subscript.UniqueName = TargetVariableName;
                        // The declared sequence takes this operation's ContainedOperations, which
                        // ExecuteNamedSequenceOfOperations runs later by name.
                        subscript.Operations = ContainedOperations;
                        Scenario.DeclaredNamedSequencesOfOperations.Add(subscript);
                    }
                    break;

                // The sequence name is evaluated as a string operand, so it can come from a
                // literal in String1 or from a string variable chosen at run time.
                case TextScenarioOperationType.ExecuteNamedSequenceOfOperations:
                    {
                        string subscriptName = EvaluateStringOperand(Scenario, Operand1Source);
                        if (subscriptName == string.Empty)
                            throw new System.Exception("TextScenarioOperation.Execute(): operation type ExecuteNamedSequenceOfOperations had first operand that evaluated to the empty string.");

                        TextScenarioNamedSequenceOfOperations namedSequenceOfOperations = Scenario.GetNamedSequenceOfOperationsByUniqueName(subscriptName);
                        if (namedSequenceOfOperations == null)
                        {
                            throw new System.Exception("TextScenarioOperation.Execute(): operation type ExecuteNamedSequenceOfOperations had first operand evaluated to '" + subscriptName + "' , which did not match any declared named sequence of operations.");
                        }
                        // Runs the sequence in order and returns any non-Success result unchanged,
                        // so a TerminateLoop or GoBackToStartOfLoop inside a sequence acts on the
                        // loop that called it.
                        for (int i = 0; i < namedSequenceOfOperations.Operations.Count; i++)
                        {
                            TextScenarioOperation innerOperation = namedSequenceOfOperations.Operations[i];
                            OperationExecutionResultType innerResult = namedSequenceOfOperations.Operations[i].Execute(Scenario);
                            switch (innerResult)
                            {
                                case OperationExecutionResultType.Error:
                                case OperationExecutionResultType.TerminateLoop:
                                case OperationExecutionResultType.TerminateScript:
                                case OperationExecutionResultType.GoBackToStartOfLoop:
                                    return innerResult;
                            }
                        }
                    }
                    break;

                // If and Loop share one while loop, with an If using a budget of 1. The countdown
                // is decremented before each pass, so MaximumIterations 3 runs passes with
                // counters 2, 1 and 0 and stops when it reaches -1.
                case TextScenarioOperationType.IfElseBranch:
                case TextScenarioOperationType.Loop:
                    {
                        bool isForLoop = TypeData.Type == TextScenarioOperationType.Loop;
                        int forLoopRemainderCounter = isForLoop ? this.MaximumIterations : 1;

                        while (true)
                        {
                            // Decrementing first means a pass cut short by GoBackToStartOfLoop
                            // still uses up one iteration.
                            forLoopRemainderCounter--;
                            if (forLoopRemainderCounter < 0)
                                break;

                            bool evaluationResult;

                            // The condition is evaluated again on every pass, so a Loop with a
                            // comparison acts as a bounded while loop over variables its body
                            // changes.
                            if (this.IntComparisonType != TextScenarioIntComparisonType.None)
                            {
                                int value1 = EvaluateIntOperand(Scenario, Operand1Source);
                                int value2 = EvaluateIntOperand(Scenario, Operand2Source);
                                evaluationResult = EvaluateIntComparison(Scenario, value1, value2);
                            }
                            else if (this.StringComparisonType != TextScenarioStringComparisonType.None)
                            {
                                string value1 = EvaluateStringOperand(Scenario, Operand1Source);
                                string value2 = EvaluateStringOperand(Scenario, Operand2Source);
                                evaluationResult = EvaluateStringComparison(Scenario, value1, value2);
                            }
                            else if (isForLoop)
                            {
                                // A Loop without any comparison always proceeds, so only
                                // MaximumIterations or TerminateLoop ends it; an If without a
                                // comparison throws instead.
                                evaluationResult = true;
                            }
                            else throw new System.Exception("TextScenarioOperation.Execute(): operation type IfElseBranch but both this.IntComparisonType and this.StringComparisonType are None; one must be specified.");

                            if (evaluationResult)
                            {
                                if (IfTrue != null)
                                {
                                    // Set when a body operation asks to skip ahead inside a Loop;
                                    // it stops the body and then continues the outer while, which
                                    // starts the next pass.
                                    bool performGoBackToStartOfLoop = false;
                                    for (int i = 0; i < IfTrue.Count; i++)
                                    {
                                        TextScenarioOperation innerOperation = IfTrue[i];
                                        OperationExecutionResultType innerResult = IfTrue[i].Execute(Scenario);
                                        switch (innerResult)
                                        {
                                            case OperationExecutionResultType.Error:
                                            case OperationExecutionResultType.TerminateScript:
                                                return innerResult;
                                            // A Loop absorbs TerminateLoop and finishes with
                                            // Success; an If passes it up so an enclosing Loop can
                                            // absorb it.
                                            case OperationExecutionResultType.TerminateLoop:
                                                if (isForLoop)
                                                {
                                                    return OperationExecutionResultType.Success;
                                                }
                                                else
                                                {
                                                    return OperationExecutionResultType.TerminateLoop;
                                                }
                                            // Inside a Loop this moves on to the next pass; inside
                                            // an If it is passed up to the enclosing Loop.
                                            case OperationExecutionResultType.GoBackToStartOfLoop:
                                                if (isForLoop)
                                                {
                                                    performGoBackToStartOfLoop = true;
                                                }
                                                else
                                                {
                                                    return OperationExecutionResultType.GoBackToStartOfLoop;
                                                }
                                                break;
                                        }
                                        if (performGoBackToStartOfLoop)
                                            break;
                                    }
                                    if (performGoBackToStartOfLoop)
                                        continue;
                                }
                            }
                            else
                            {
                                // A false condition ends a Loop; for an If the else list runs
                                // once, and the countdown then reaching -1 ends its single pass.
                                if (isForLoop)
                                    break;
                                else
                                {
                                    if (IfFalse != null)
                                    {
                                        for (int i = 0; i < IfFalse.Count; i++)
                                        {
                                            TextScenarioOperation innerOperation = IfFalse[i];
                                            OperationExecutionResultType innerResult = IfFalse[i].Execute(Scenario);
                                            switch (innerResult)
                                            {
                                                case OperationExecutionResultType.Error:
                                                case OperationExecutionResultType.TerminateLoop:
                                                case OperationExecutionResultType.TerminateScript:
                                                case OperationExecutionResultType.GoBackToStartOfLoop:
                                                    return innerResult;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                // Most change cases evaluate their operand, check it against the items the lobby
                // control currently offers, and only then write; a value outside the list is
                // logged and returns Error before anything is changed.
                case TextScenarioOperationType.ChangeLobby:
                    {
                        switch (ChangeType)
                        {
                            case TextScenarioChangeType.SetNumberOfPlanets:
                                {
                                    // The planet count must be one of the dropdown's items
                                    // exactly; a value between two offered counts is rejected, not
                                    // rounded.
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    if (!LobbyOptions.Instance.NumberOfPlanetsSelect.GetItems().Contains(value))
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in the number-of-planets dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.NumberOfPlanetsSelect.SetSelectedItem(value);
                                }
                                break;

                            case TextScenarioChangeType.SetMapStyle:
                                {
                                    // The operand is an enum's integer value; with a
                                    // MapStyleLiteral source it is the integer of a name picked
                                    // from String1, and the cast lets it be compared with each
                                    // item's Style and then looked up in MapStyleEntry.Dictionary.
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.MapStyleSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Style == (MapStyle)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.MapStyleSelect.SetSelectedItem(MapStyleEntry.Dictionary[(MapStyle)value]);
                                }
                                break;
                            case TextScenarioChangeType.SetCampaignType:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.CampaignTypeSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (CampaignType)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.CampaignTypeSelect.SetSelectedItem(CampaignTypeData.Dictionary[(CampaignType)value]);
                                }
                                break;
                            case TextScenarioChangeType.SetMapSeed:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    // Map seeds are range-checked instead of matched against a
                                    // list, 1 through 1999999999 inclusive, so 0 is rejected; the
                                    // value is written into the seed textbox as text.
                                    if (value < 1 ||
                                        value > 1999999999)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', the valid range is 1 through 1999999999.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.MapSeedTextbox.SetText(value.ToString());
                                }
                                break;
                            case TextScenarioChangeType.SetShipDifficulty:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.ShipDifficultySelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (ShipDifficulty)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.ShipDifficultySelect.SetSelectedItem(ShipDifficultyData.Dictionary[(ShipDifficulty)value]);
                                }
                                break;
                            case TextScenarioChangeType.AddOptionalShipCategory:
                            case TextScenarioChangeType.RemoveOptionalShipCategory:
                                {
                                    // Add and Remove share the same validation and differ only in
                                    // the final toggle-set call chosen by ChangeType.
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.OptionalShipCategoryToggleSet.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Category == (OptionalShipCategory)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that toggle set.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    switch (ChangeType)
                                    {
                                        case TextScenarioChangeType.AddOptionalShipCategory:
                                            LobbyOptions.Instance.OptionalShipCategoryToggleSet.AddSelectedItem(OptionalShipCategoryData.Dictionary[value]);
                                            break;
                                        case TextScenarioChangeType.RemoveOptionalShipCategory:
                                            LobbyOptions.Instance.OptionalShipCategoryToggleSet.RemoveSelectedItem(OptionalShipCategoryData.Dictionary[value]);
                                            break;
                                    }
                                }
                                break;
                            case TextScenarioChangeType.AddAllOptionalShipCategories:
                                {
                                    LobbyOptions.Instance.OptionalShipCategoryToggleSet.SetAllSelected();
                                }
                                break;
                            case TextScenarioChangeType.RemoveAllOptionalShipCategories:
                                {
                                    LobbyOptions.Instance.OptionalShipCategoryToggleSet.ClearSelection();
                                }
                                break;
                            case TextScenarioChangeType.SetCombatStyle:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.CombatStyleSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (CombatStyle)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.CombatStyleSelect.SetSelectedItem(CombatStyleData.Dictionary[(CombatStyle)value]);
                                }
                                break;
                            case TextScenarioChangeType.SetUnitCapScale:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.UnitCapScaleSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (UnitCapScaleType)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.UnitCapScaleSelect.SetSelectedItem(UnitCapScaleData.Dictionary[value]);
                                }
                                break;
                            case TextScenarioChangeType.SetFogOfWarType:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.FogOfWarTypeSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (FogOfWarType)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.FogOfWarTypeSelect.SetSelectedItem(FogOfWarTypeData.Dictionary[(FogOfWarType)value]);
                                }
                                break;
                            case TextScenarioChangeType.SetMinorFactionIntensity:
                                {
                                    // The first operand picks the faction from the toggle set's
                                    // items, and the second is its intensity, checked only after
                                    // the faction is found because the allowed range comes from
                                    // that faction's MaximumIntensity. E.g. with MaximumIntensity
                                    // 10, intensities 0 through 10 pass and 11 returns Error.
                                    int value1 = EvaluateIntOperand(Scenario, Operand1Source);
                                    AIMinorFactionData factionData = null;
                                    var items = LobbyOptions.Instance.MinorFactionToggleSet.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (AIMinorFaction)value1)
                                        {
                                            factionData = items[i];
                                            break;
                                        }
                                    }
                                    if (factionData == null)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value1 + "', which is not an item in that toggle set.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    int value2 = EvaluateIntOperand(Scenario, Operand2Source);
                                    if (value2 < 0 || value2 > factionData.MaximumIntensity)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but second operand evaluated to '" + value2 + "', the allowable range for first operand '" + value1 + "' is 0 through " + factionData.MaximumIntensity + " (inclusive).");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.MinorFactionToggleSet.AddSelectedItem(factionData, value2);
                                }
                                break;
                            case TextScenarioChangeType.RemoveAllMinorFactions:
                                {
                                    LobbyOptions.Instance.MinorFactionToggleSet.ClearSelection();
                                }
                                break;
                            case TextScenarioChangeType.AddAIModifier:
                            case TextScenarioChangeType.RemoveAIModifier:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.AIModifierToggleSet.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (AIModifier)value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that toggle set.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    switch (ChangeType)
                                    {
                                        case TextScenarioChangeType.AddAIModifier:
                                            LobbyOptions.Instance.AIModifierToggleSet.AddSelectedItem(AIModifierData.Dictionary[value]);
                                            break;
                                        case TextScenarioChangeType.RemoveAIModifier:
                                            LobbyOptions.Instance.AIModifierToggleSet.RemoveSelectedItem(AIModifierData.Dictionary[value]);
                                            break;
                                    }
                                }
                                break;
                            case TextScenarioChangeType.AddAllAIModifiers:
                                {
                                    LobbyOptions.Instance.AIModifierToggleSet.SetAllSelected();
                                }
                                break;
                            case TextScenarioChangeType.RemoveAllAIModifiers:
                                {
                                    LobbyOptions.Instance.AIModifierToggleSet.ClearSelection();
                                }
                                break;
                            case TextScenarioChangeType.SetAutoAIPMagnitude:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.AutoAIProgressAmountSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i] == value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.AutoAIProgressAmountSelect.SetSelectedItem(value);
                                }
                                break;
                            case TextScenarioChangeType.SetAutoAIPInterval:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyOptions.Instance.AutoAIProgressIntervalSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i] == value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.AutoAIProgressIntervalSelect.SetSelectedItem(value);
                                }
                                break;
                            case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity:
                            case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity:
                                {
                                    int value1 = EvaluateIntOperand(Scenario, Operand1Source);
                                    AIPlotData plotData = null;
                                    // Both plot change types look the plot up in the first
                                    // player's toggle set and check the intensity against that
                                    // entry; the write below goes to the set that matches
                                    // ChangeType.
                                    var items = LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i].Type == (AIPlot)value1)
                                        {
                                            plotData = items[i];
                                            break;
                                        }
                                    }
                                    if (plotData == null)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value1 + "', which is not an item in that toggle set.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    int value2 = EvaluateIntOperand(Scenario, Operand2Source);
                                    if (value2 < 0 || value2 > plotData.MaximumIntensity)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but second operand evaluated to '" + value2 + "', the allowable range for first operand '" + value1 + "' is 0 through " + plotData.MaximumIntensity + " (inclusive).");
                                        return OperationExecutionResultType.Error;
                                    }
                                    switch (ChangeType)
                                    {
                                        case TextScenarioChangeType.SetFirstPlayerAIPlotIntensity:
                                            LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.AddSelectedItem(plotData, value2);
                                            break;
                                        case TextScenarioChangeType.SetSecondPlayerAIPlotIntensity:
                                            LobbyOptions.Instance.SecondAIPlayerPlotsToggleSet.AddSelectedItem(plotData, value2);
                                            break;
                                    }
                                }
                                break;
                            case TextScenarioChangeType.RemoveAllFirstPlayerAIPlots:
                                {
                                    LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.ClearSelection();
                                }
                                break;
                            case TextScenarioChangeType.RemoveAllSecondPlayerAIPlots:
                                {
                                    LobbyOptions.Instance.SecondAIPlayerPlotsToggleSet.ClearSelection();
                                }
                                break;
                            case TextScenarioChangeType.SetFirstAIType:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAITypeSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        // Each AI type item is matched by the integer of its first
                                        // AITypes entry; the two AI type cases differ only in the
                                        // control-set index, 0 for the first AI and 1 for the
                                        // second.
                                        if ((int)items[i].AITypes[0] == value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[value]);
                                }
                                break;
                            case TextScenarioChangeType.SetSecondAIType:
                                {
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerAITypeSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if ((int)items[i].AITypes[0] == value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[value]);
                                }
                                break;
                            case TextScenarioChangeType.SetShowUnexploredPlanets:
                                {
                                    // A yes-or-no setting carried as an int: 1 turns the toggle
                                    // on, 0 turns it off, and any other value is rejected.
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    if (value != 0 && value != 1)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', allowed values are 0 and 1.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    LobbyOptions.Instance.ShowUnexploredPlanetsToggle.SetIsOn(value == 1);
                                }
                                break;
                            case TextScenarioChangeType.SetFirstAIDifficulty:
                            case TextScenarioChangeType.SetSecondAIDifficulty:
                                {
                                    // Two operands form one difficulty value: the second is
                                    // multiplied by 100 and passed with the first to
                                    // FInt.FromParts, e.g. 2 and 5 become FromParts(2, 500).
                                    // Membership is checked against the first AI's difficulty list
                                    // for both change types, and the log shows the pair as
                                    // value1.value2.
                                    int value1 = EvaluateIntOperand(Scenario, Operand1Source);
                                    int value2 = EvaluateIntOperand(Scenario, Operand2Source);
                                    FInt value = FInt.FromParts(value1, value2 * 100);
                                    bool found = false;
                                    var items = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAIDifficultySelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i] == value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand and second operand together evaluated to '" + value1 + "." + value2 + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    switch (ChangeType)
                                    {
                                        case TextScenarioChangeType.SetFirstAIDifficulty:
                                            LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAIDifficultySelect.SetSelectedItem(value);
                                            break;
                                        case TextScenarioChangeType.SetSecondAIDifficulty:
                                            LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerAIDifficultySelect.SetSelectedItem(value);
                                            break;
                                    }
                                }
                                break;
                            case TextScenarioChangeType.SetFirstAIHandicap:
                            case TextScenarioChangeType.SetSecondAIHandicap:
                                {
                                    // Handicap values are checked against the first AI control
                                    // set's list for both change types, then written to control
                                    // set 0 or 1 according to ChangeType.
                                    int value = EvaluateIntOperand(Scenario, Operand1Source);
                                    bool found = false;
                                    var items = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerHandicapSelect.GetItems();
                                    for (int i = 0; i < items.Count; i++)
                                    {
                                        if (items[i] == value)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found)
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not an item in that dropdown.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    switch (ChangeType)
                                    {
                                        case TextScenarioChangeType.SetFirstAIHandicap:
                                            LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerHandicapSelect.SetSelectedItem(value);
                                            break;
                                        case TextScenarioChangeType.SetSecondAIHandicap:
                                            LobbyPlayer.Instance.AIPlayerControlSets[1].PlayerHandicapSelect.SetSelectedItem(value);
                                            break;
                                    }
                                }
                                break;
                            case TextScenarioChangeType.SetAccessibilityOf_FirstAIType:
                            case TextScenarioChangeType.SetAccessibilityOf_SecondAIType:
                            case TextScenarioChangeType.SetAccessibilityOf_FirstAIDifficulty:
                            case TextScenarioChangeType.SetAccessibilityOf_SecondAIDifficulty:
                            case TextScenarioChangeType.SetAccessibilityOf_FirstAIHandicap:
                            case TextScenarioChangeType.SetAccessibilityOf_SecondAIHandicap:
                            case TextScenarioChangeType.SetAccessibilityOf_MinorFactions:
                            case TextScenarioChangeType.SetAccessibilityOf_AIModifiers:
                            case TextScenarioChangeType.SetAccessibilityOf_AutoAIP:
                            case TextScenarioChangeType.SetAccessibilityOf_FirstPlayerAIPlots:
                            case TextScenarioChangeType.SetAccessibilityOf_SecondPlayerAIPlots:
                                {
                                    // The accessibility word is matched ignoring case, so
                                    // showbutlock is accepted as ShowButLock; any other text
                                    // returns Error.
                                    string value = EvaluateStringOperand(Scenario, Operand1Source);
                                    LobbySettingAccessibility accessibility;
                                    if (value.Equals("Normal", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        accessibility = LobbySettingAccessibility.Normal;
                                    }
                                    else if (value.Equals("ShowButLock", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        accessibility = LobbySettingAccessibility.ShowButLock;
                                    }
                                    else if (value.Equals("LockAndDoNotShow", System.StringComparison.OrdinalIgnoreCase))
                                    {
                                        accessibility = LobbySettingAccessibility.LockAndDoNotShow;
                                    }
                                    else
                                    {
                                        LogError("TextScenarioOperation.Execute(): operation type ChangeLobby with TextScenarioChangeType." + ChangeType + ", but first operand evaluated to '" + value + "', which is not a valid operand for this operation.");
                                        return OperationExecutionResultType.Error;
                                    }
                                    // AI-specific settings go to the per-player control sets,
                                    // index 0 for the first AI and 1 for the second, while the
                                    // rest are fields of LobbyOptions.
                                    switch (ChangeType)
                                    {
                                        case TextScenarioChangeType.SetAccessibilityOf_FirstAIType:
                                            LobbyPlayer.Instance.AIPlayerControlSets[0].Accessibility_AIType = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_SecondAIType:
                                            LobbyPlayer.Instance.AIPlayerControlSets[1].Accessibility_AIType = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_FirstAIDifficulty:
                                            LobbyPlayer.Instance.AIPlayerControlSets[0].Accessibility_AIDifficulty = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_SecondAIDifficulty:
                                            LobbyPlayer.Instance.AIPlayerControlSets[1].Accessibility_AIDifficulty = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_FirstAIHandicap:
                                            LobbyPlayer.Instance.AIPlayerControlSets[0].Accessibility_AIHandicap = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_SecondAIHandicap:
                                            LobbyPlayer.Instance.AIPlayerControlSets[1].Accessibility_AIHandicap = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_MinorFactions:
                                            LobbyOptions.Instance.Accessibility_MinorFactions = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_AIModifiers:
                                            LobbyOptions.Instance.Accessibility_AIModifiers = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_AutoAIP:
                                            LobbyOptions.Instance.Accessibility_AutoAIP = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_FirstPlayerAIPlots:
                                            LobbyOptions.Instance.Accessibility_FirstPlayerAIPlots = accessibility;
                                            break;
                                        case TextScenarioChangeType.SetAccessibilityOf_SecondPlayerAIPlots:
                                            LobbyOptions.Instance.Accessibility_SecondPlayerAIPlots = accessibility;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    break;

                // Loop-control operations change nothing themselves; they only return the signal
                // that If, Loop and named-sequence execution pass up or act on.
                case TextScenarioOperationType.GoBackToStartOfLoop:
                    return OperationExecutionResultType.GoBackToStartOfLoop;

                case TextScenarioOperationType.TerminateLoop:
                    return OperationExecutionResultType.TerminateLoop;

                case TextScenarioOperationType.TerminateScript:
                    return OperationExecutionResultType.TerminateScript;
            }
        }
        catch (System.Exception exc)
        {
            // Every nested Execute has this wrapper, so as an exception climbs out of a deep child
            // the log receives that child's source first and then each ancestor's source before
            // the rethrow.
            ZenmevelDebugging.ZenmevelDebugLog("DebugOriginalXmlForInformationWithException:\n" + DebugOriginalXml, DebugLogDestination.LobbySetupScriptLog, Verbosity.Silent);
            throw exc;
        }

        return OperationExecutionResultType.Success;
    }

    /// <summary>
    /// Uses == on strings, which compares ordinally and is case-sensitive; only EqualTo and
    /// NotEqualTo are handled, and any other value, None included, throws.
    /// </summary>
    private bool EvaluateStringComparison(TextScenario Scenario, string Operand1Value, string Operand2Value)
    {
        switch (StringComparisonType)
        {
            case TextScenarioStringComparisonType.EqualTo:
                return Operand1Value == Operand2Value;
            case TextScenarioStringComparisonType.NotEqualTo:
                return Operand1Value != Operand2Value;
        }
        throw new System.Exception("TextScenarioOperation.EvaluateStringComparison(): TextScenarioStringComparisonType." + StringComparisonType.ToString()
            + " has no case defined!");
    }

    /// <summary>
    /// Operand 1 is the left side, e.g. LessThan with 2 and 5 is true; None or an unlisted value
    /// throws, which is why Execute calls this only after checking that IntComparisonType is not
    /// None.
    /// </summary>
    private bool EvaluateIntComparison(TextScenario Scenario, int Operand1Value, int Operand2Value)
    {
        switch (IntComparisonType)
        {
            case TextScenarioIntComparisonType.EqualTo:
                return Operand1Value == Operand2Value;
            case TextScenarioIntComparisonType.NotEqualTo:
                return Operand1Value != Operand2Value;
            case TextScenarioIntComparisonType.LessThan:
                return Operand1Value < Operand2Value;
            case TextScenarioIntComparisonType.LessThanOrEqualTo:
                return Operand1Value <= Operand2Value;
            case TextScenarioIntComparisonType.GreaterThan:
                return Operand1Value > Operand2Value;
            case TextScenarioIntComparisonType.GreaterThanOrEqualTo:
                return Operand1Value >= Operand2Value;
        }
        throw new System.Exception("TextScenarioOperation.EvaluateIntComparison(): TextScenarioIntComparisonType." + IntComparisonType.ToString()
            + " has no case defined!");
    }

    /// <summary>
    /// None returns operand 1 alone, which is how plain assignments and declarations without a
    /// second operand work; Concatenate appends operand 2 with no separator.
    /// </summary>
    private string EvaluateStringExpression(TextScenario Scenario, string Operand1Value, string Operand2Value)
    {
        switch (ExpressionStringOperatorType)
        {
            case TextScenarioStringOperatorType.None:
                return Operand1Value;
            case TextScenarioStringOperatorType.Concatenate:
                return Operand1Value + Operand2Value;
        }
        throw new System.Exception("TextScenarioOperation.EvaluateStringExpression(): TextScenarioStringOperatorType." + ExpressionStringOperatorType.ToString()
            + " has no case defined!");
    }

    /// <summary>
    /// Turns any supported source into text: int literals and int variables are formatted with
    /// ToString, string sources are returned as they are, and gamestate strings support only
    /// EmptyString. Enum-literal and gamestate-int sources are not handled and reach the throwing
    /// default.
    /// </summary>
    private string EvaluateStringOperand(TextScenario Scenario, TextScenarioOperandSource OperandSource)
    {
        string value;
        switch (OperandSource)
        {
            // None gives an empty string, so a missing second operand has no effect under operator
            // None or Concatenate.
            case TextScenarioOperandSource.None:
                value = string.Empty;
                break;
            // Int sources become decimal text, e.g. Int1 12 gives "12", so string variables can be
            // built from numbers with Concatenate.
            case TextScenarioOperandSource.Int1:
            case TextScenarioOperandSource.Int2:
                switch (OperandSource)
                {
                    case TextScenarioOperandSource.Int1:
                        value = Int1.ToString();
                        break;
                    default:
                        value = Int2.ToString();
                        break;
                }
                break;
            case TextScenarioOperandSource.IntVariable1:
            case TextScenarioOperandSource.IntVariable2:
                {
                    string variableName;
                    switch (OperandSource)
                    {
                        case TextScenarioOperandSource.IntVariable1:
                            variableName = IntVariable1Name;
                            break;
                        default:
                            variableName = IntVariable2Name;
                            break;
                    }
                    TextScenarioIntVariable intVariable = Scenario.GetIntVariableByUniqueName(variableName);
                    if (intVariable == null)
                        throw new System.Exception("TextScenarioOperation.Execute(): OperandSource of IntVariable1 or IntVariable2 used, but designated variable name '" + variableName + "' has not yet been declared.");
                    value = intVariable.IntValue.ToString();
                    break;
                }
            case TextScenarioOperandSource.String1:
            case TextScenarioOperandSource.String2:
                switch (OperandSource)
                {
                    case TextScenarioOperandSource.String1:
                        value = String1;
                        break;
                    default:
                        value = String2;
                        break;
                }
                break;
            case TextScenarioOperandSource.StringVariable1:
            case TextScenarioOperandSource.StringVariable2:
                {
                    string variableName;
                    switch (OperandSource)
                    {
                        case TextScenarioOperandSource.StringVariable1:
                            variableName = StringVariable1Name;
                            break;
                        default:
                            variableName = StringVariable2Name;
                            break;
                    }
                    TextScenarioStringVariable stringVariable = Scenario.GetStringVariableByUniqueName(variableName);
                    if (stringVariable == null)
                        throw new System.Exception("TextScenarioOperation.Execute(): OperandSource of StringVariable1 or StringVariable2 used, but designated variable name '" + variableName + "' has not yet been declared.");
                    value = stringVariable.StringValue;
                    break;
                }

            // Only EmptyString is supported here; None and every other input type throw.
            case TextScenarioOperandSource.GamestateString1:
            case TextScenarioOperandSource.GamestateString2:
                {
                    TextScenarioStringGamestateInputType gamestateStringInputType;
                    switch (OperandSource)
                    {
                        case TextScenarioOperandSource.GamestateString1:
                            gamestateStringInputType = FirstStringGametateInputType;
                            break;
                        default:
                            gamestateStringInputType = SecondStringGametateInputType;
                            break;
                    }
                    switch (gamestateStringInputType)
                    {
                        case TextScenarioStringGamestateInputType.None:
                            throw new System.Exception("TextScenarioOperation.Execute(): OperandSource of GamestateString1Type or GamestateString2Type used, but was TextScenarioStringGamestateInputType.None; this must be specified.");
                        case TextScenarioStringGamestateInputType.EmptyString:
                            value = string.Empty;
                            break;
                        default:
                            throw new System.Exception("TextScenarioOperation.Execute(): OperandSource of GamestateString1Type or GamestateString2Type used, but was TextScenarioStringGamestateInputType." + gamestateStringInputType.ToString() + " which had no case defined.");
                    }
                    break;
                }
            default:
                throw new System.Exception("TextScenarioOperation.Execute(): evaluating int expression found invalid OperandSource: " + OperandSource.ToString());
        }
        return value;
    }

    /// <summary>
    /// Plain int arithmetic, e.g. Subtract with 10 and 3 returns 7; None returns operand 1 and
    /// ignores operand 2.
    /// </summary>
    private int EvaluateIntExpression(TextScenario Scenario, int Operand1Value, int Operand2Value)
    {
        switch (ExpressionIntOperatorType)
        {
            case TextScenarioIntOperatorType.None:
                return Operand1Value;
            case TextScenarioIntOperatorType.Add:
                return Operand1Value + Operand2Value;
            case TextScenarioIntOperatorType.Subtract:
                return Operand1Value - Operand2Value;
        }
        throw new System.Exception("TextScenarioOperation.EvaluateIntExpression(): TextScenarioIntOperatorType." + ExpressionIntOperatorType.ToString()
            + " has no case defined!");
    }

    /// <summary>
    /// Resolves the int value of a source: literals from Int1 or Int2, declared variables by name,
    /// gamestate inputs from the random source or the lobby's current toggle values, and
    /// enum-literal sources by picking one of the names in String1 and returning its integer value.
    /// </summary>
    private int EvaluateIntOperand(TextScenario Scenario, TextScenarioOperandSource OperandSource)
    {
        int value;
        switch (OperandSource)
        {
            // None yields 0, so an unused second operand contributes nothing under Add or
            // Subtract.
            case TextScenarioOperandSource.None:
                value = 0;
                break;
            case TextScenarioOperandSource.Int1:
            case TextScenarioOperandSource.Int2:
                switch (OperandSource)
                {
                    case TextScenarioOperandSource.Int1:
                        value = Int1;
                        break;
                    default:
                        value = Int2;
                        break;
                }
                break;
            case TextScenarioOperandSource.IntVariable1:
            case TextScenarioOperandSource.IntVariable2:
                {
                    string variableName;
                    switch (OperandSource)
                    {
                        case TextScenarioOperandSource.IntVariable1:
                            variableName = IntVariable1Name;
                            break;
                        default:
                            variableName = IntVariable2Name;
                            break;
                    }
                    TextScenarioIntVariable intVariable = Scenario.GetIntVariableByUniqueName(variableName);
                    if (intVariable == null)
                        throw new System.Exception("TextScenarioOperation.Execute(): OperandSource of IntVariable1 or IntVariable2 used, but designated variable name '" + variableName + "' has not yet been declared.");
                    value = intVariable.IntValue;
                    break;
                }
            case TextScenarioOperandSource.GamestateInt1:
            case TextScenarioOperandSource.GamestateInt2:
                {
                    TextScenarioIntGamestateInputType gamestateIntInputType;
                    switch (OperandSource)
                    {
                        case TextScenarioOperandSource.GamestateInt1:
                            gamestateIntInputType = FirstIntGametateInputType;
                            break;
                        default:
                            gamestateIntInputType = SecondIntGametateInputType;
                            break;
                    }
                    switch (gamestateIntInputType)
                    {
                        case TextScenarioIntGamestateInputType.None:
                            throw new System.Exception("TextScenarioOperation.Execute(): OperandSource of GamestateInt1Type or GamestateInt2Type used, but was TextScenarioIntGamestateInputType.None; this must be specified.");
                        // RandomInt uses Int1 and Int2 as bounds whichever gamestate slot asked
                        // for it, so both slots share one range.
                        case TextScenarioIntGamestateInputType.RandomInt:
                            value = Configuration.NonSimRandom.NextWithInclusiveUpperBound(Int1, Int2);
                            break;
                        // String1 must hold a single enum member name, since Enum.Parse throws for
                        // anything else and Execute's catch logs and rethrows it; the result is
                        // the toggle set's current value for that entry.
                        case TextScenarioIntGamestateInputType.CurrentMinorFactionIntensity:
                            {
                                AIMinorFaction faction = (AIMinorFaction)(int)System.Enum.Parse(typeof(AIMinorFaction), String1);
                                value = LobbyOptions.Instance.MinorFactionToggleSet.GetCurrentValueOf(AIMinorFactionData.Dictionary[(int)faction]);
                            }
                            break;
                        case TextScenarioIntGamestateInputType.CurrentFirstPlayerAIPlotIntensity:
                            {
                                AIPlot plot = (AIPlot)(int)System.Enum.Parse(typeof(AIPlot), String1);
                                value = LobbyOptions.Instance.FirstAIPlayerPlotsToggleSet.GetCurrentValueOf(AIPlotData.Dictionary[(int)plot]);
                            }
                            break;
                        case TextScenarioIntGamestateInputType.CurrentSecondPlayerAIPlotIntensity:
                            {
                                AIPlot plot = (AIPlot)(int)System.Enum.Parse(typeof(AIPlot), String1);
                                value = LobbyOptions.Instance.SecondAIPlayerPlotsToggleSet.GetCurrentValueOf(AIPlotData.Dictionary[(int)plot]);
                            }
                            break;
                        default:
                            throw new System.Exception("TextScenarioOperation.Execute(): OperandSource of GamestateInt1Type or GamestateInt2Type used, but was TextScenarioIntGamestateInputType." + gamestateIntInputType.ToString() + " which had no case defined.");
                    }
                    break;
                }
            // The enum type is chosen by source so that one String1 parser serves every
            // enum-valued lobby setting.
            case TextScenarioOperandSource.MapStyleLiteral:
            case TextScenarioOperandSource.CampaignTypeLiteral:
            case TextScenarioOperandSource.ShipDifficultyLiteral:
            case TextScenarioOperandSource.OptionalShipCategoryLiteral:
            case TextScenarioOperandSource.CombatStyleLiteral:
            case TextScenarioOperandSource.UnitCapScaleTypeLiteral:
            case TextScenarioOperandSource.FogOfWarTypeLiteral:
            case TextScenarioOperandSource.MinorFactionLiteral:
            case TextScenarioOperandSource.AIModifierLiteral:
            case TextScenarioOperandSource.AIPlotLiteral:
            case TextScenarioOperandSource.AITypeLiteral:
                {
                    System.Type enumType;
                    switch (OperandSource)
                    {
                        case TextScenarioOperandSource.MapStyleLiteral:
                            enumType = typeof(MapStyle);
                            break;
                        case TextScenarioOperandSource.CampaignTypeLiteral:
                            enumType = typeof(CampaignType);
                            break;
                        case TextScenarioOperandSource.ShipDifficultyLiteral:
                            enumType = typeof(ShipDifficulty);
                            break;
                        case TextScenarioOperandSource.OptionalShipCategoryLiteral:
                            enumType = typeof(OptionalShipCategory);
                            break;
                        case TextScenarioOperandSource.CombatStyleLiteral:
                            enumType = typeof(CombatStyle);
                            break;
                        case TextScenarioOperandSource.UnitCapScaleTypeLiteral:
                            enumType = typeof(UnitCapScaleType);
                            break;
                        case TextScenarioOperandSource.FogOfWarTypeLiteral:
                            enumType = typeof(FogOfWarType);
                            break;
                        case TextScenarioOperandSource.MinorFactionLiteral:
                            enumType = typeof(AIMinorFaction);
                            break;
                        case TextScenarioOperandSource.AIModifierLiteral:
                            enumType = typeof(AIModifier);
                            break;
                        case TextScenarioOperandSource.AIPlotLiteral:
                            enumType = typeof(AIPlot);
                            break;
                        case TextScenarioOperandSource.AITypeLiteral:
                            enumType = typeof(AIType);
                            break;
                        default:
                            throw new System.Exception("Script Compiler Error, no case to define enumType for " + OperandSource);
                    }
                    // String1 may list several comma-separated names; every one is checked with
                    // Enum.Parse before any is chosen, so one bad name fails the operation even if
                    // it would not have been picked. E.g. "A,B,C" checks three names, then one is
                    // picked at random and its integer value returned.
                    string[] items = String1.Split(',');
                    for (int i = 0; i < items.Length; i++)
                    {
                        try
                        {
                            System.Enum.Parse(enumType, items[i]);
                        }
                        catch
                        {
                            throw new System.Exception("String1 given for " + OperandSource + " operand contained " + items[i] + " which is not a valid value of that enum");
                        }
                    }
                    // Configuration.NonSimRandom chooses which listed name is used, so a script
                    // can randomise a lobby setting by listing several alternatives in String1.
                    string randomValue = items[Configuration.NonSimRandom.Next(0, items.Length)];
                    int enumValue = (int)System.Enum.Parse(enumType, randomValue);
                    value = enumValue;
                }
                break;
            default:
                throw new System.Exception("TextScenarioOperation.Execute(): evaluating int expression found invalid OperandSource: " + OperandSource.ToString());
        }
        return value;
    }


    /// <summary>
    /// Writes an indented outline: one tab per level, the type name, then either the source text
    /// followed by the IfTrue children one level deeper, or just the source text. Only IfTrue is
    /// descended into, so IfFalse and named-sequence bodies show up only as part of their parent's
    /// stored source text.
    /// </summary>
    public void WriteDebugDescriptionToBuffer(ZenmevelCharacterBuffer Buffer, int IndentLevel)
    {
        for (int i = 0; i < IndentLevel; i++)
        {
            Buffer.Add('\t');
        }
        Buffer.Add(TypeData.Type.ToString());
        // Operations with a non-empty IfTrue list put line breaks around their source so each
        // child starts on its own indented line; the others end with a single newline after their
        // source.
        if (IfTrue != null && IfTrue.Count > 0)
        {
            Buffer.Add('\n');
            Buffer.Add(DebugOriginalXml);
            Buffer.Add('\n');
            for (int i = 0; i < IfTrue.Count; i++)
            {
                IfTrue[i].WriteDebugDescriptionToBuffer(Buffer, IndentLevel + 1);
            }
        }
        else
        {
            Buffer.Add(DebugOriginalXml).Add('\n');
        }
    }
}

/// <summary>
/// Applies one queued message to the shared AILoop.Instance state: the two Create overloads build a
/// command type plus a boxed argument array, and ParseDataIntoAILoop casts the arguments by
/// position for that type and writes them into planets, players, plots and loop settings. The
/// planet commands depend on order: every Planet command has to run before PlanetSyncComplete,
/// because links and wormholes are resolved by ID only at that point. After a successful parse the
/// argument array is wiped, so each command can be parsed only once.
/// </summary>
public struct AICommand
{
    public AICommandType CommandType;
    public object[] CommandObjects;

	/// <summary>
	/// With no arguments, every branch that checks CommandObjects returns early, so this overload
	/// suits only types that read no arguments.
	/// </summary>
	public static AICommand Create( AICommandType CommandType )
	{
		AICommand toReturn;
		toReturn.CommandType = CommandType;
		toReturn.CommandObjects = null;
		return toReturn;
	}

	/// <summary>
	/// The params array becomes the command's own array, and the cleanup after parsing nulls its
	/// elements in place.
	/// </summary>
	public static AICommand Create( AICommandType CommandType, params object[] CommandObjects )
	{
		AICommand toReturn;
		toReturn.CommandType = CommandType;
		toReturn.CommandObjects = CommandObjects;
		return toReturn;
	}

	public void ParseDataIntoAILoop()
	{
		if ( CommandType == AICommandType.None ) return;
		// A null player table, or any null slot in it (checked next), clears the whole loop and
		// drops the command without running the switch.
		if ( AILoop.Instance.players == null ) { AILoop.Instance.ClearAILoop( true, true, true ); return; }
		for ( int i = 0; i < AILoop.Instance.players.Length; i++ )
		{
			if ( AILoop.Instance.players[i] == null ) { AILoop.Instance.ClearAILoop( true, true, true ); return; }
		}

        switch (this.CommandType)
        {
            // Arguments are read by fixed position: 0 is the game second, 1 an approximate second,
            // and 7, 8 and 9 the sync cycle and the two target planet IDs.
            case AICommandType.AITurn:
                {
                    if (CommandObjects == null)
                        return;
                    AILoop.Instance.CanDoTurnCommands = true;
                    AILoop.Instance.GameSecond = (int)CommandObjects[0];
                    int SetApproximateGameSecond = (int)CommandObjects[1];
                    // LastAICommand only moves forward; an older approximate second such as 40
                    // against a stored 55 leaves 55 in place.
                    if (SetApproximateGameSecond > AILoop.Instance.LastAICommand)
                        AILoop.Instance.LastAICommand = SetApproximateGameSecond;

                    AILoop.Instance.CurrentAISyncCycle = (int)CommandObjects[7];
                    AILoop.Instance.CurrentSpecialForcesTargetPlanetID = (int)CommandObjects[8];
                    AILoop.Instance.CurrentThreatFleetTargetPlanetID = (int)CommandObjects[9];

                    break;
                }
            case AICommandType.RemoveUnit:
                {
                    if (CommandObjects == null)
                        return;
                    int UnitNetworkTimerID = (int)CommandObjects[0];
                    AILoop.Instance.RemoveUnit(UnitNetworkTimerID, true);
                    break;
                }
            case AICommandType.Planet:
                {
                    if (CommandObjects == null)
                        return;
                    int SendID = (int)CommandObjects[0];
                    // A planet seen for the first time is created and put in both the ID lookup
                    // and the list, so later commands can find it by ID.
                    AIPlanet sender = AILoop.Instance.TryGetAIPlanet(SendID);
                    if (sender == null)
                    {
                        sender = new AIPlanet(SendID);
                        AILoop.Instance.globalPlanetsInternal[SendID] = sender;
                        AILoop.Instance.globalPlanetsList.Add(sender);
                    }

                    sender.ReadStateAtAI((AIPlanet.AIPlanetData)CommandObjects[1]);
                    
                    //don't actually read links until we have every single planet

                    break;
                }
            case AICommandType.PlanetSyncComplete:
                {
                    //all planets are here, the links available no longer contain the full backlink.. so we have to go through and link then both ways
                    for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
                    {
                        AIPlanet planet = AILoop.Instance.globalPlanetsList[i];
                        // Planet A with number 5 listing 3 is processed here, but planet 3 listing
                        // 5 is skipped because 5 > 3, so each pair is handled once, from the
                        // higher-numbered side. IDs with no known planet are skipped.
                        foreach (int otherID in planet.WorkingLinkedPlanetIds)
                        {
                            if (otherID > planet.PlanetNumber)
                                continue;
                            AIPlanet other = AILoop.Instance.TryGetAIPlanet( otherID );
                            if ( other == null )
                                continue;
                            planet.AddLinkedPlanet( other );
                        }
						// Clearing the working IDs keeps a second PlanetSyncComplete from adding
						// the same links again.
						planet.WorkingLinkedPlanetIds.Clear();

                        //now the same thing for wormholes
                        foreach (AIPlanet.AIPlanetWormhole wormhole in planet.Wormholes)
                        {
                            if (wormhole == null)
                                continue;
                            AIPlanet other = AILoop.Instance.TryGetAIPlanet(wormhole.LinkedPlanetID);
                            if (other == null)
                                continue;
                            wormhole.LinkedPlanet = other;
                        }
                    }
                    break;
                }
            case AICommandType.FullSyncComplete:
                {
                    break;
                }
            case AICommandType.PlanetUpdate:
                {
                    if (CommandObjects == null)
                        return;
					AIPlanet planet = AILoop.Instance.TryGetAIPlanet((int)CommandObjects[0]);
					if (planet != null)
                    {
                        // Convert accepts any boxed numeric or boolean type here, whereas the
                        // direct casts used elsewhere need an exact boxed int.
                        planet.ControllingPlayer = System.Convert.ToInt32(CommandObjects[1]);
                        planet.IsHomePlanet = System.Convert.ToBoolean(CommandObjects[2]);
                    }
                    break;
                }
            case AICommandType.WormholeGridUpdate:
                {
                    if (CommandObjects == null)
                        return;
                    if (CommandObjects.Length <= 0)
                        return;
                    string serializedBuffer = (string)CommandObjects[0];
                    // The buffer holds a source count, then for each source its planet ID, a link
                    // count and that many linked IDs.
                    ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.Create(serializedBuffer);
                    int length = buffer.ReadInt32();
                    for (int i = 0; i < length; i++)
                    {
                        int sourcePlanetID = buffer.ReadInt32();
                        AIPlanet source = AILoop.Instance.TryGetAIPlanet(sourcePlanetID);
                        // The links of an unknown source are still read from the buffer, which
                        // keeps the read position aligned for the next source.
                        if( source != null )
                            source.LinkedPlanets.Clear();
                        int linkLength = buffer.ReadInt32();
                        for (int j = 0; j < linkLength; j++)
                        {
                            int LinkedPlanetID = buffer.ReadInt32();
                            AIPlanet linked = AILoop.Instance.TryGetAIPlanet(LinkedPlanetID);
                            if( source != null && linked != null )
                                source.LinkedPlanets.Add(linked);
                        }
                    }
                    break;
                }
            case AICommandType.SetInitialMissionsForUnit:
                {
                    if (CommandObjects == null)
                        return;
                    if (SpecialAISubroutineLogic.InitialMissionTable == null)
                        SpecialAISubroutineLogic.InitialMissionTable = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<AISubroutineMissionDescription>>();
                    int unitID = (int)CommandObjects[0];
                    // Any earlier mission list for this unit is replaced rather than extended; the
                    // table itself is created on first use.
                    SpecialAISubroutineLogic.InitialMissionTable[unitID] = new System.Collections.Generic.List<AISubroutineMissionDescription>();

                    AISubroutineMissionDescription[] missions = (AISubroutineMissionDescription[])CommandObjects[1];
                    for (int i = 0; i < missions.Length; i++)
                    {
                        SpecialAISubroutineLogic.InitialMissionTable[unitID].Add(missions[i]);
                    }
                    break;
                }
            case AICommandType.AddPlot:
                {
                    if (this.CommandObjects == null)
                        return;
                    int Player = (int)CommandObjects[0];
                    // Only player indices 8 and 9 are accepted; any other index is dropped
                    // silently.
                    if (Player < 8 || Player > 9)
                        return;
                    AIPlot Plot = (AIPlot)CommandObjects[1];
                    int WhenToRemove = (int)CommandObjects[2];
                    AIPlayer ForPlayer = AILoop.Instance.players[Player];
                    if (ForPlayer == null)
                    {
                        AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed("AICommand.ParseDataIntoLoop:ParanoiaAssert1");
                        return;
                    }
                    if ( ForPlayer.EnabledPlots == null )
                    {
                        AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed("AICommand.ParseDataIntoLoop:ParanoiaAssert2");
                        return;
                    }
                    bool hadFound = false;
                    // Plots are matched with ==, so a plot already enabled just gets its new
                    // removal time and is never listed twice through this path.
                    for ( int i = 0; i < ForPlayer.EnabledPlots.Count; i++ )
                    {
                        if ( ForPlayer.EnabledPlots[i].LeftItem == Plot )
                        {
                            ForPlayer.EnabledPlots[i] = Pair<AIPlot, int>.Create( Plot, WhenToRemove );
                            hadFound = true;
                            break;
                        }
                    }
                    if (!hadFound)
                    {
                        ForPlayer.EnabledPlots.Add( Pair<AIPlot, int>.Create( Plot, WhenToRemove ) );
                    }

                    break;
                }
            case AICommandType.SyncUnitScale:
                {
                    AILoop.Instance.UnitCapScale = (UnitCapScaleData)CommandObjects[0];
                    break;
                }
            default:
                {
                    // The throw leaves the argument array uncleared, as do the early returns
                    // above.
                    throw new System.Exception("Unknown AICommand " + this.CommandType );
                }
        }
        // Because the struct is copied by value, setting CommandObjects to null affects only this
        // copy, while nulling the elements empties the array for every holder.
        if (CommandObjects != null)
        {
            for (int i = 0; i < CommandObjects.Length; i++)
            {
                CommandObjects[i] = null;
            }
            CommandObjects = null;
        }
	}
}

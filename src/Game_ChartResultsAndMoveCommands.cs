/*
 * Turns recorded unit-versus-unit battle results into a spreadsheet chart and a compact data file,
 * and turns the local player's current selection into move, attack, transport, assist,
 * gather-point and wormhole commands. Result export is multi-process: a core with index above 1
 * writes its results to its own part file and quits, while core 1 polls until every other core's
 * part file exists, merges them, and writes both outputs. The command methods each scan
 * LocalCurrentPlanetNonSim.FgPlayerUnits for selected, selectable units. They split those units
 * into lists by whether each one defaults to group movement, and track the slowest boostable and
 * non-boostable speed of the group units. They send one command through RequestGameCommand per
 * non-empty list, with speeds zeroed for lists that do not move as a group. The viewport helpers
 * compute centre points with a (0,0) default, which callers test with Mat.IsPointEmpty before
 * choosing a fallback.
 */
using System;
using System.Collections.Generic;
using System.Text;

public partial class Game 
{
    /// <summary>
    /// Runs at most once per game, guarded by UnitRelativeHasFinished. The core index picks the
    /// role: a core above 1 serialises its results and quits, core 1 first merges part files from
    /// cores 2 to UnitTypesNumberOfCores, and any other index builds the outputs from its own
    /// results alone. Outputs are an .xls chart with one row per attacking type and one column per
    /// type, plus a pipe-delimited data file.
    /// </summary>
    private void FinishExportUnitRelativeChart()
    {
        if ( this.UnitRelativeHasFinished )
            return;
        // The flag is set before any file work, so a later call returns at once even if this one
        // is still polling for part files.
        this.UnitRelativeHasFinished = true;

        // Each result writes itself into the shared builder through CreateStateString. The merging
        // core later reads these back line by line with CreateFromStateString.
        if ( this.UnitTypesCoreIndex > 1 ) {
            StringBuilder builder = new StringBuilder();
            foreach ( UnitRelativeStrengthResult result in this.UnitRelativeStrengthResults ) {
                result.CreateStateString( builder );
            }
            // The old part file is removed first, so the file holds only this run's results.
            if (System.IO.File.Exists( this.UnitTypesCoreFilename ))
                System.IO.File.Delete( this.UnitTypesCoreFilename );
            Configuration.AppendTextToFile( this.UnitTypesCoreFilename, builder.ToString(), 0 );
            // Application.Quit does not end the method by itself, so the return stops this core
            // from going on to build the chart.
            UnityEngine.Application.Quit();
            return;
        } else if ( this.UnitTypesCoreIndex == 1 ) {
            // Slot i tracks the part file of core i+2. For example, with 4 cores, slots 0 to 2 map
            // to UnitRelativeDataPart2.dat to UnitRelativeDataPart4.dat.
            string[] PartFiles = new string[this.UnitTypesNumberOfCores-1];
            bool[] PartChecks = new bool[this.UnitTypesNumberOfCores-1];

            for ( int i = 0; i < PartFiles.Length; i++ ) {
                PartFiles[i] = Configuration.GetLocalApplicationDataFolder()+"Data/UnitRelativeDataPart"+(i+2)+".dat";
            }
            // missing is seeded non-empty only so the loop body runs at least once. Each pass
            // rebuilds it as a list of core numbers whose files are not there yet, for example "3,
            // 4". The loop ends only when a pass finds nothing missing, and there is no time
            // limit.
            string missing = "2";
            while ( missing != string.Empty ) {
                missing = string.Empty;
                for ( int i = 0; i < PartChecks.Length; i++ ) {
                    // A part already read is skipped, so its results are never added twice on
                    // later passes.
                    if ( PartChecks[i] )
                        continue;
                    if ( !System.IO.File.Exists( PartFiles[i] ) ) {
                        if ( missing != string.Empty )
                            missing += ", ";
                        missing += (i+2).ToString();
                        continue;
                    }
                    string[] lines = System.IO.File.ReadAllLines( PartFiles[i] );
                    PartChecks[i] = true;
                    foreach ( string line in lines ) {
                        // Lines that CreateFromStateString cannot turn into a result come back
                        // null and are dropped.
                        UnitRelativeStrengthResult result = UnitRelativeStrengthResult.CreateFromStateString(line);
                        if ( result != null ) 
                            this.UnitRelativeStrengthResults.Add( result );
                    }
                }
                // The sleep also runs after the final pass, so a successful merge still waits one
                // extra 200 ms.
                System.Threading.Thread.Sleep(200); 
            }
        }

        // Used only as a set of every type that appears on either side of any result.
        Dictionary<ForegroundObjectType, bool> UnitTypes = new Dictionary<ForegroundObjectType, bool>();
        foreach ( UnitRelativeStrengthResult result in this.UnitRelativeStrengthResults ) {
            UnitTypes[result.AttackingType] = true;
            UnitTypes[result.DefendingType] = true;
        }

        List<ForegroundUnitType> readyTypes = new List<ForegroundUnitType>(); 
        // Player 0's UnitTypes array is indexed by the type's enum value. Types whose entry is
        // null there get neither a row nor a column.
        ForegroundUnitType[] allTypes = this.players[0].UnitTypes;
        foreach ( ForegroundObjectType fg in UnitTypes.Keys ) {
            if ( allTypes[(int)fg] != null )
                readyTypes.Add( allTypes[(int)fg] );
        }
        // Orders rows and columns by ShortName and breaks ties by the enum name. For example, two
        // types both named "Raider" are ordered by their enum names.
        readyTypes.Sort(
            delegate (ForegroundUnitType r1, ForegroundUnitType r2 )
            { 
                int result = r1.Immutable.ShortName.CompareTo(r2.Immutable.ShortName);
                if ( result == 0 ) 
                    result = r1.Immutable.Type.ToString().CompareTo(r2.Immutable.Type.ToString());
                return result;
            }
        );
        // Indexed as lookup[attacker][defender]. If a pair occurs more than once, the later result
        // overwrites the earlier one.
        Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>> lookup = new Dictionary<ForegroundObjectType, Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>>();
        foreach ( UnitRelativeStrengthResult result in this.UnitRelativeStrengthResults ) {
            if ( !lookup.ContainsKey( result.AttackingType ) ) {
                lookup[result.AttackingType] = new Dictionary<ForegroundObjectType, UnitRelativeStrengthResult>();
            }
            lookup[result.AttackingType][result.DefendingType] = result;
        }

        string outputFile = Configuration.GetLocalApplicationDataFolder()+"Data/UnitRelativeChart.xls";
        ExcelDataTable outputBlock = new ExcelDataTable();
        outputBlock.TableName = "Relative Ship Strengths " + GameVersionString;
        ExcelDataRow headerRow = outputBlock.AddRow();
        // The corner cell labels the columns. The arrow is written pre-escaped as &gt;, as is the
        // time-cap text below.
        headerRow.AddCell("Attacking --&gt;", "s22");
        foreach ( ForegroundUnitType result in readyTypes )
            headerRow.AddCell(result.Immutable.ShortName, "s22");
        // Alternates the row styles: the name cell uses s22 or s27, and the data cells use s23 or
        // s26. The style flips only after a row is actually written.
        bool shaded = false;
        UnitRelativeStrengthResult attacker = null;
        string hp = "";
        foreach ( ForegroundUnitType result1 in readyTypes ) {
            // Types with no attack power still appear as columns, as defenders, but never get a
            // row.
            if ( result1.AttackPower <= 0 )
                continue;
            if ( !lookup.ContainsKey( result1.Immutable.Type ) )
                continue;
            headerRow = outputBlock.AddRow();
            headerRow.AddCell(result1.Immutable.ShortName, shaded ? "s27" : "s22");
            foreach ( ForegroundUnitType result2 in readyTypes ) {
                hp = shaded ? "s26" : "s23";
                // The first ContainsKey is always true at this point, because of the check above.
                // Only the defender lookup can miss.
                if ( lookup.ContainsKey( result1.Immutable.Type ) && lookup[result1.Immutable.Type].ContainsKey(result2.Immutable.Type)) {
                    attacker = lookup[result1.Immutable.Type][result2.Immutable.Type];
                } else {
                    attacker = null;
                }
                // A battle that reached the time cap is shown as "&gt;Ns", where N is the cap,
                // rather than as a measured time.
                if ( attacker != null && attacker.TimeTaken >= MAX_RELATIVE_TIME ) {
                    headerRow.AddCell( "&gt;"+MAX_RELATIVE_TIME+"s", hp);
                } else if ( attacker != null && attacker.ShipsRemaining > 0 ) {
                    // Reached only when the attacker still has ships. For example, TimeTaken 1250
                    // and HealthPercentRemaining 42 give "1,250s 42%". A pair with no ships
                    // remaining, or no result at all, leaves the cell empty.
                    headerRow.AddCell( attacker.TimeTaken.ToString("#,##0")+"s "+attacker.HealthPercentRemaining.ToString("##0")+"%", hp);
                } else {
                    headerRow.AddCell(string.Empty, hp);
                }
            }
            shaded = !shaded;
        }
        ExcelExport.ExportExcel(outputFile, outputBlock);
        

        // Uses the same comparison as the first sort, so the data file follows the chart's
        // ordering.
        readyTypes.Sort(
            delegate (ForegroundUnitType r1, ForegroundUnitType r2 )
            {
                int result = r1.Immutable.ShortName.CompareTo(r2.Immutable.ShortName);
                if ( result == 0 ) 
                    result = r1.Immutable.Type.ToString().CompareTo(r2.Immutable.Type.ToString());
                return result;
            }
        );
        // Written directly under the local data folder, not in its Data subfolder like the chart
        // and part files.
        string outputFile2 = Configuration.GetLocalApplicationDataFolder()+"UnitRelative.dat";
        if (System.IO.File.Exists(outputFile2))
            System.IO.File.Delete(outputFile2);
        StringBuilder dataBuilder = new StringBuilder();
        UnitRelativeStrengthResult entry;
        // Each attacker gives one line "attacker|defender,health,time:defender,health,time", with
        // lines joined by "\n" and no trailing newline. For example: "5|5,100,30:7,42,1250".
        // Unlike the chart, types without attack power are included, and times are written raw
        // rather than capped.
        foreach ( ForegroundUnitType result1 in readyTypes ) {
            if ( !lookup.ContainsKey( result1.Immutable.Type ) )
                continue;
            if ( dataBuilder.Length > 0 ) 
                dataBuilder.Append("\n");
            dataBuilder.Append((int)result1.Immutable.Type+"|");
            bool first = true;
            foreach ( ForegroundUnitType result2 in readyTypes ) {
                if ( lookup.ContainsKey( result1.Immutable.Type ) && lookup[result1.Immutable.Type].ContainsKey(result2.Immutable.Type)) {
                    entry = lookup[result1.Immutable.Type][result2.Immutable.Type];
                } else {
                    entry = null;
                }
                // Missing pairs are simply left out, so the number of entries can differ from line
                // to line.
                if ( entry == null )
                    continue;
                if ( first ) { 
                    first = false;
                }
                else
                    dataBuilder.Append(":");
                dataBuilder.Append((int)result2.Immutable.Type+","+entry.HealthPercentRemaining+","+entry.TimeTaken);
            }
        }
        Configuration.AppendTextToFile(outputFile2, dataBuilder.ToString(), 0);
        // The count includes results merged from every part file.
        Instance.DebugText = "Export Completed Successfully for "+this.UnitRelativeStrengthResults.Count.ToString("#,##0")+" combat scenarios.";
    }

    #region SetSelectedUnitsToMove
    /// <summary>
    /// Appends the FGObjectNumbers of selected, selectable units to the builder, comma-separated,
    /// with each ship's non-null module numbers right after it. The two speed refs are only ever
    /// lowered: a value of 0 or less on entry counts as unset. IsGroupMove can be cleared here but
    /// is never set.
    /// </summary>
    public void GetSelectedShipsAsCommaDelimitedFGObjectNumberList(StringBuilder stringBuilder, ref int SlowestBoostableGroupMoveSpeed, ref int SlowestNonBoostableGroupMoveSpeed, bool IncludeStationaryShips, bool IncludeModulesOfShips, ref bool IsGroupMove)
    {
        bool foundAtLeastOneMover = false;
        foreach (ForegroundObject fgShip in this.LocalCurrentPlanetNonSim.FgPlayerUnits)
        {
            if (fgShip.IsSelectedNonSim)
                if (fgShip.CanBeSelectedNonSim)
                {
                    if (fgShip.UnitData.MoveSpeed != 0 || IncludeStationaryShips)
                    {
                        // A comma is added whenever the builder already has text, including text
                        // present before this call.
                        if (stringBuilder.Length != 0)
                            stringBuilder.Append(",");
                        stringBuilder.Append(fgShip.FGObjectNumber);
                        // Teleporters and zero-speed units do not count as movers. If none is
                        // found, IsGroupMove is forced false at the end.
                        if (fgShip.UnitData.MoveSpeed > 0 && !fgShip.UnitData.Immutable.UsesTeleportation)
                            foundAtLeastOneMover = true;
                        if (fgShip.UnitData.MoveSpeed >= 1)
                        {
                            // Teleporting units feed the slowest-speed values only when
                            // IsGroupMove was already true on entry.
                            if ( IsGroupMove || !fgShip.UnitData.Immutable.UsesTeleportation )
                            {
                                if (fgShip.UnitData.Immutable.ImmuneToSpeedBoosting)
                                {
                                    // Keeps the minimum of positive speeds. For example, speeds 3,
                                    // 5 and 2 leave 2.
                                    if (SlowestNonBoostableGroupMoveSpeed <= 0)
                                        SlowestNonBoostableGroupMoveSpeed = fgShip.UnitData.MoveSpeed;
                                    else if (fgShip.UnitData.MoveSpeed < SlowestNonBoostableGroupMoveSpeed)
                                        SlowestNonBoostableGroupMoveSpeed = fgShip.UnitData.MoveSpeed;
                                }
                                else
                                {
                                    if (SlowestBoostableGroupMoveSpeed <= 0)
                                        SlowestBoostableGroupMoveSpeed = fgShip.UnitData.MoveSpeed;
                                    else if (fgShip.UnitData.MoveSpeed < SlowestBoostableGroupMoveSpeed)
                                        SlowestBoostableGroupMoveSpeed = fgShip.UnitData.MoveSpeed;
                                }
                            }
                        }

                        // Modules are added without any speed or selection checks, and they never
                        // affect the speeds or the mover flag.
                        if (IncludeModulesOfShips && fgShip.Modules != null)
                        {
                            foreach (ForegroundObject fgModule in fgShip.Modules)
                            {
                                if (fgModule == null)
                                    continue;
                                stringBuilder.Append(",").Append(fgModule.FGObjectNumber);
                            }
                        }
                    }
                }
        }
        if ( !foundAtLeastOneMover )
            IsGroupMove = false;
    }

    /// <summary>
    /// Rebuilds the four move flags from the per-unit state of every selected, selectable unit with
    /// non-zero speed. Group and formation become true if any unit has them. Free roaming wins over
    /// attack move: once any free-roaming unit is seen, IsAttackMove is cleared and later
    /// attack-moving units cannot set it again.
    /// </summary>
    public void SetMoveFlagsFromSelectedShips(out bool IsGroupMove, out bool IsFormationMove, out bool IsAttackMove, out bool IsFreeRoamingDefenderMove)
    {
        IsGroupMove = false;
        IsFormationMove = false;
        IsAttackMove = false;
        IsFreeRoamingDefenderMove = false;

        foreach (ForegroundObject fg in this.LocalCurrentPlanetNonSim.FgPlayerUnits)
        {
            if (fg.IsSelectedNonSim)
                if (fg.CanBeSelectedNonSim)
                {
                    if (fg.UnitData.MoveSpeed != 0)
                    {
                        if (fg.SlowestNonBoostableGroupMoveSpeed > 0 || fg.SlowestBoostableGroupMoveSpeed > 0)
                            IsGroupMove = true;
                        if (fg.FormationOffsetX != 0 || fg.FormationOffsetY != 0)
                            IsFormationMove = true;
                        if (fg.IsFreeRoaming)
                        {
                            IsFreeRoamingDefenderMove = true;
                            IsAttackMove = false;
                        }
                        else if (fg.IsAttackMoving && !IsFreeRoamingDefenderMove)
                            IsAttackMove = true;
                    }
                }
        }
    }

    /// <summary>
    /// Splits the selection into mobile units and stationary ones, and picks out the stationary
    /// ones able to hold a gather point. Mobile units are sent to a transport, assist or move
    /// command depending on ClickedAlly. Gather points are set only when no mobile unit is
    /// selected. Each command list is also split by whether its units default to group movement.
    /// </summary>
    public void SendMoveCommand(ZenmevelPoint CommandPoint, ForegroundObject ClickedAlly)
    {
        List<ForegroundObject> units = LocalCurrentPlanetNonSim.FgPlayerUnits;
        List<ForegroundObject> moveUnits = new List<ForegroundObject>();
        List<ForegroundObject> rallyPointUnits = new List<ForegroundObject>();
        List<ForegroundObject> buildRallyPointUnits = new List<ForegroundObject>();
        foreach (ForegroundObject unit in units)
        {
            if (unit.IsSelectedNonSim)
                if (unit.CanBeSelectedNonSim)
                {
                    // A stationary unit qualifies for a gather point if it has a build queue with
                    // at least one buy category and is not flagged against gather points, or if it
                    // is explicitly allowed to set one.
                    if (unit.UnitData.MoveSpeed == 0)
                    {
                        if ((unit.UnitData.Immutable.HasBuildQueue && unit.UnitData.Immutable.BuyCategories.Length > 0 && !unit.UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu) || unit.UnitData.Immutable.CanSetGatherPoint)
                            buildRallyPointUnits.Add(unit);
                        rallyPointUnits.Add(unit);
                    }
                    else
                    {
                        moveUnits.Add(unit);
                    }
                }
        }
        // Selecting only stationary units that cannot hold a gather point plays the buzz. An empty
        // selection returns silently.
        if (moveUnits.Count == 0 && buildRallyPointUnits.Count == 0)
        {
            if (rallyPointUnits.Count > 0)
            {
                this.PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            }
            return;
        }
        if (moveUnits.Count > 0)
        {
            foreach (ForegroundObject rallyPointUnit in rallyPointUnits)
                moveUnits.Remove(rallyPointUnit);
            this.SetSelectedCenter();
            buildRallyPointUnits.Clear(); //don't set build rally points if they've given a move order
        }

        // True if at least one mobile unit does not teleport. This feeds each unit's group-move
        // decision below.
        bool IsGroupMove = GetDoesGroupHaveNonTeleporters(moveUnits);

        int SlowestBoostableGroupMoveSpeed = 0;
        int SlowestNonBoostableGroupMoveSpeed = 0;
        // Only units that default to group movement contribute speeds. The same test later sends
        // them to the group lists, so the speeds describe exactly those lists.
        foreach (ForegroundObject moveUnit in moveUnits)
        {
            if (moveUnit.UnitData.MoveSpeed <= 0)
                continue;
            if (!moveUnit.GetEffectiveShouldDefaultToGroupMoveNonSim(IsGroupMove))
                continue;
            if (moveUnit.UnitData.Immutable.ImmuneToSpeedBoosting)
            {
                if (SlowestNonBoostableGroupMoveSpeed <= 0)
                    SlowestNonBoostableGroupMoveSpeed = moveUnit.UnitData.MoveSpeed;
                else if (moveUnit.UnitData.MoveSpeed < SlowestNonBoostableGroupMoveSpeed)
                    SlowestNonBoostableGroupMoveSpeed = moveUnit.UnitData.MoveSpeed;
            }
            else
            {
                if (SlowestBoostableGroupMoveSpeed <= 0)
                    SlowestBoostableGroupMoveSpeed = moveUnit.UnitData.MoveSpeed;
                else if (moveUnit.UnitData.MoveSpeed < SlowestBoostableGroupMoveSpeed)
                    SlowestBoostableGroupMoveSpeed = moveUnit.UnitData.MoveSpeed;
            }
        }
        bool IsFormationModifierDown = this.ActiveKeyBinds[(int)KeyBind.GroupSpacingModifier];
        // Gives 2 when the command-override key is held, which wins over the queue key. Otherwise
        // it gives 1 when the queue key is held, else 0.
        int IsSimpleQueueModifierDown = this.ActiveKeyBinds[(int)KeyBind.CommandOverrideModifier] ? 2 : this.ActiveKeyBinds[(int)KeyBind.ShiftQueue] ? 1 : 0;
        int IsFighterEscortModifierDown = this.ActiveKeyBinds[(int)KeyBind.FighterEscortModifier] ? 1 : 0;
        StringBuilder oneModuleToTransportIDList = new StringBuilder();
        StringBuilder oneModuleToTransportIDList_NotGroupMove = new StringBuilder();
        StringBuilder oneModuleToAssistIDList = new StringBuilder();
        StringBuilder oneModuleToAssistIDList_NotGroupMove = new StringBuilder();
        StringBuilder unitIDsRegularMove = new StringBuilder(moveUnits.Count * 7);
        StringBuilder unitIDsRegularMove_NotGroupMove = new StringBuilder(moveUnits.Count * 7);
        // Each unit lands in exactly one of six builders. Transport is chosen if the unit can be
        // carried and ClickedAlly is a different unit with capacity, not self-building and not
        // blocking entry. Otherwise assist is chosen if the unit has engineering range, does not
        // repair everything nearby, and ClickedAlly is a different unit. Anything else goes to a
        // regular move.
        foreach (ForegroundObject moveUnit in moveUnits)
        {
            bool ShouldDefaultToGroupMove = moveUnit.GetEffectiveShouldDefaultToGroupMoveNonSim(IsGroupMove);
            StringBuilder stringBuilder;
            if (moveUnit.UnitData.Immutable.CanBeTransported && ClickedAlly != null && moveUnit != ClickedAlly && ClickedAlly.UnitData.Immutable.TransportCapacity > 0 && !ClickedAlly.IsSelfBuilding && !ClickedAlly.UnitData.Immutable.BlocksShipsFromEnteringTransport)
                stringBuilder = ShouldDefaultToGroupMove ? oneModuleToTransportIDList : oneModuleToTransportIDList_NotGroupMove;
            else if (moveUnit.UnitData.Immutable.EngineeringRange > 0 && !moveUnit.UnitData.Immutable.RepairsAllNearby && ClickedAlly != null && moveUnit != ClickedAlly)
                stringBuilder = ShouldDefaultToGroupMove ? oneModuleToAssistIDList : oneModuleToAssistIDList_NotGroupMove;
            else
                stringBuilder = ShouldDefaultToGroupMove ? unitIDsRegularMove : unitIDsRegularMove_NotGroupMove;
            
            if (stringBuilder.Length > 0)
                stringBuilder.Append(",");
            stringBuilder.Append(moveUnit.FGObjectNumber);
        }
        GameCommand gameCommand = null;
        // The transport and assist builders can only be filled when ClickedAlly is set, so they
        // are sent only here.
        if (ClickedAlly != null)
        {
            if (oneModuleToTransportIDList.Length > 0)
            {
                gameCommand = GameCommand.Create(GameCommandType.SetTransportTarget, false);
                // The payload is IDs, target, queue mode, escort flag, then the two group speeds.
                // The non-group variants below send 0 for both speeds.
                gameCommand.Fill(new object[] { oneModuleToTransportIDList, ClickedAlly.FGObjectNumber, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)SlowestBoostableGroupMoveSpeed, (int)SlowestNonBoostableGroupMoveSpeed });
                this.RequestGameCommand(gameCommand);
            }
            if (oneModuleToTransportIDList_NotGroupMove.Length > 0)
            {
                gameCommand = GameCommand.Create(GameCommandType.SetTransportTarget, false);
                gameCommand.Fill(new object[] { oneModuleToTransportIDList_NotGroupMove, ClickedAlly.FGObjectNumber, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)0, (int)0 });
                this.RequestGameCommand(gameCommand);
            }

            if (oneModuleToAssistIDList.Length > 0)
            {
                gameCommand = GameCommand.Create(GameCommandType.SetAssistTarget, false);
                gameCommand.Fill(new object[] { oneModuleToAssistIDList, ClickedAlly.FGObjectNumber, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)SlowestBoostableGroupMoveSpeed, (int)SlowestNonBoostableGroupMoveSpeed });
                this.RequestGameCommand(gameCommand);
            }
            if (oneModuleToAssistIDList_NotGroupMove.Length > 0)
            {
                gameCommand = GameCommand.Create(GameCommandType.SetAssistTarget, false);
                gameCommand.Fill(new object[] { oneModuleToAssistIDList_NotGroupMove, ClickedAlly.FGObjectNumber, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)0, (int)0 });
                this.RequestGameCommand(gameCommand);
            }
        }
        // Used unchanged: the commanded point itself is sent, not an offset from the selection
        // centre.
        ZenmevelPoint RelativeShift = CommandPoint;
        if (unitIDsRegularMove.Length > 0)
        {
            if (IsFormationModifierDown)
            {
                // In this branch the trailing formation flag is always 1.
                gameCommand = GameCommand.Create(GameCommandType.SetFormation, false);
                gameCommand.Fill(new object[] { unitIDsRegularMove, RelativeShift.X, RelativeShift.Y, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)SlowestBoostableGroupMoveSpeed, (int)SlowestNonBoostableGroupMoveSpeed, IsFormationModifierDown ? 1 : 0 });
            }
            else
            {
                gameCommand = GameCommand.Create(GameCommandType.SetMoveDestination, false);
                gameCommand.Fill(new object[] { unitIDsRegularMove, RelativeShift.X, RelativeShift.Y, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)SlowestBoostableGroupMoveSpeed, (int)SlowestNonBoostableGroupMoveSpeed });
            }
            this.RequestGameCommand(gameCommand);
        }
        if (unitIDsRegularMove_NotGroupMove.Length > 0)
        {
            if (IsFormationModifierDown)
            {
                gameCommand = GameCommand.Create(GameCommandType.SetFormation, false);
                gameCommand.Fill(new object[] { unitIDsRegularMove_NotGroupMove, RelativeShift.X, RelativeShift.Y, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)0, (int)0, IsFormationModifierDown ? 1 : 0 });
            }
            else
            {
                gameCommand = GameCommand.Create(GameCommandType.SetMoveDestination, false);
                gameCommand.Fill(new object[] { unitIDsRegularMove_NotGroupMove, RelativeShift.X, RelativeShift.Y, (int)IsSimpleQueueModifierDown, (int)IsFighterEscortModifierDown, (int)0, (int)0 });
            }
            this.RequestGameCommand(gameCommand);
        }

        // This list is empty whenever mobile units were selected, because it was cleared above. A
        // building that is itself the clicked ally gets (0,0) instead of the commanded point.
        foreach (ForegroundObject fgShip in buildRallyPointUnits)
        {
            gameCommand = GameCommand.Create(GameCommandType.SetGatherPoint, false);
            gameCommand.Fill(new object[] { fgShip.FGObjectNumber, fgShip == ClickedAlly ? 0 : CommandPoint.X, fgShip == ClickedAlly ? 0 : CommandPoint.Y, IsSimpleQueueModifierDown });
            this.RequestGameCommand(gameCommand);
        }

        this.SetSelectedCenter();
    }

    /// <summary>
    /// Returns true at the first unit with positive speed that does not teleport. An empty list, or
    /// only teleporters and stationary units, gives false.
    /// </summary>
    public bool GetDoesGroupHaveNonTeleporters(List<ForegroundObject> Group)
    {
        foreach (ForegroundObject fgShip in Group)
        {
            if (fgShip.UnitData.MoveSpeed <= 0)
                continue;
            if (fgShip.UnitData.Immutable.UsesTeleportation)
                continue;
            return true;
        }
        return false;
    }
    

    /// <summary>
    /// Stores the truncated average LocationCenter of the selected, selectable units in
    /// SelectedCenter. The sums are longs so that adding many coordinates cannot overflow an int.
    /// For example, (10,20) and (15,25) give (12,22). No selection gives (0,0), and if anything
    /// throws, SelectedCenter is left unchanged.
    /// </summary>
    public void SetSelectedCenter()
    {
        List<ForegroundObject> units = LocalCurrentPlanetNonSim.FgPlayerUnits;
        long xTotal = 0;
        long yTotal = 0;
        int totalRecorded = 0;
        foreach (ForegroundObject unit in units)
        {
            if (unit.IsSelectedNonSim)
                if (unit.CanBeSelectedNonSim)
                {
                xTotal += unit.LocationCenter.X;
                yTotal += unit.LocationCenter.Y;
                totalRecorded++;
                }
        }

        try
        {
            if (totalRecorded > 0)
            {
                this.SelectedCenter = ZenmevelPoint.Create(Convert.ToInt32(xTotal / totalRecorded), Convert.ToInt32(yTotal / totalRecorded));
            }
            else
                this.SelectedCenter = ZenmevelPoint.Create(0, 0);
        }
        catch
        {
        }
    }
    #endregion

    #region ViewportManagement
    /// <summary>
    /// Centres on the first wormhole on the current planet whose endpoint is WormholeFrom. If none
    /// is found, it falls back to the friendly-unit centre for the player whose UI this process
    /// shows.
    /// </summary>
    public void SetViewportCenteredOnWormhole(Planet WormholeFrom)
    {
        ZenmevelPoint firstPointPicked = ZenmevelPoint.Create(0, 0);
        foreach ( OtherObject worm in LocalCurrentPlanetNonSim.FgWormholes )
            if ( worm.MobileData.WormholeData.WormholeEndpoint == WormholeFrom ) {
                firstPointPicked = worm.LocationCenter;
                break;
            }
        if ( Mat.IsPointEmpty(firstPointPicked) )
            firstPointPicked = this.GetFriendlyUnitCenterAtPlanet(LocalCurrentPlanetNonSim, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ));
        this.SetViewportCenter(firstPointPicked.X, firstPointPicked.Y);
    }
    /// <summary>
    /// Tries the friendly-unit centre, then the planet's orbital command station if it belongs to
    /// the local player's team, then (0,0).
    /// </summary>
    public void SetViewportCenteredOnFriendlyUnits()
    {
        if (LocalCurrentPlanetNonSim == null)
            return;
        ZenmevelPoint firstPointPicked = this.GetFriendlyUnitCenterAtPlanet(LocalCurrentPlanetNonSim, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ));
        if ( Mat.IsPointEmpty(firstPointPicked) )
        {
            if (LocalCurrentPlanetNonSim.OrbitalCommandStation != null)
                if (Player.AreSameTeam( LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.PlayerNumber, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )) {
                    firstPointPicked = LocalCurrentPlanetNonSim.OrbitalCommandStation.LocationCenter;
                }
        }   
        if (Mat.IsPointEmpty(firstPointPicked))
            firstPointPicked = ZenmevelPoint.Create(0, 0);
        this.SetViewportCenter(firstPointPicked.X, firstPointPicked.Y);
    }

    /// <summary>
    /// When no selected units are found, the viewport is left where it is.
    /// </summary>
    public void SetViewportCenteredOnSelectedUnits()
    {
        if (LocalCurrentPlanetNonSim == null)
            return;
        ZenmevelPoint firstPointPicked = this.GetSelectedUnitCenterAtPlanet(LocalCurrentPlanetNonSim, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
        if (Mat.IsPointEmpty(firstPointPicked))
            return;
        this.SetViewportCenter(firstPointPicked.X, firstPointPicked.Y);
    }

    /// <summary>
    /// Returns the first available of: the player's own command station, the player's own
    /// constructor, an ally's command station, an ally's constructor, the average of the player's
    /// armed or mobile non-constructor units, the average of the allies' ones, or (0,0).
    /// Minor-faction units are ignored throughout. With several constructors or stations, the last
    /// one in the list wins.
    /// </summary>
    public ZenmevelPoint GetFriendlyUnitCenterAtPlanet(Planet P, int PlayerNumber)
    {
        if (P == null)
            return ZenmevelPoint.Create( 0, 0 );
        List<ForegroundObject> units = P.FgPlayerUnits;
        long xTotalFriendlyStuff = 0;
        long yTotalFriendlyStuff = 0;
        int totalRecordedFriendlyStuff = 0;

        long xTotalCombatStuff = 0;
        long yTotalCombatStuff = 0;
        int combatStuffCount = 0;

        //OK - if the viewport was flung to the moon, we need a backup plan 
        ZenmevelPoint pointOfCommandStation = ZenmevelPoint.Create( 0, 0 );
        ZenmevelPoint pointOfConstructor = ZenmevelPoint.Create( 0, 0 );
        ZenmevelPoint pointOfCommandStation_FriendlyStuff = ZenmevelPoint.Create( 0, 0 );
        ZenmevelPoint pointOfConstructor_FriendlyStuff = ZenmevelPoint.Create( 0, 0 );

        foreach (ForegroundObject unit in units)
        {
            if ( unit.ActionStatus == ActionStatus.MinorFaction )
                continue;

            // Own units and allied units are tallied separately, so the player's own forces always
            // take priority over allied ones at each step.
            if ( unit.UnitData.PlayerNumber == PlayerNumber ) 
            {
                if ( unit.UnitData.AttackPower > 0 || unit.UnitData.MoveSpeed > 0 ) {
                    if ( unit.UnitData.Immutable.ShipType != ShipType.Constructor ) { //if this is a non constructor combat unit, we like that
                        xTotalCombatStuff += unit.LocationCenter.X;
                        yTotalCombatStuff += unit.LocationCenter.Y;
                        combatStuffCount++;
                    }
                }        
                if ( unit.UnitData.Immutable.ShipType == ShipType.Constructor ) {
                    pointOfConstructor = unit.LocationCenter;
                }
                if ( unit.UnitData.Immutable.ShipType == ShipType.Command_Station ) {
                    pointOfCommandStation = unit.LocationCenter;
                }
            }
            else if ( Player.AreSameTeam( unit.UnitData.PlayerNumber, PlayerNumber ) )
            {
                if ( unit.UnitData.AttackPower > 0 || unit.UnitData.MoveSpeed > 0 ) {
                    if ( unit.UnitData.Immutable.ShipType != ShipType.Constructor ) { //if this is a non constructor combat unit, we like that
                        xTotalFriendlyStuff += unit.LocationCenter.X;
                        yTotalFriendlyStuff += unit.LocationCenter.Y;
                        totalRecordedFriendlyStuff++;
                    }
                }       
                if ( unit.UnitData.Immutable.ShipType == ShipType.Constructor ) {
                    pointOfConstructor_FriendlyStuff = unit.LocationCenter;
                }
                if ( unit.UnitData.Immutable.ShipType == ShipType.Command_Station ) {
                    pointOfCommandStation_FriendlyStuff = unit.LocationCenter;
                }
            }
        }

        //step 1: if we have a command station, show the location of that.  This is the highest priority.
        if ( !Mat.IsPointEmpty( pointOfCommandStation ) ) {
            return pointOfCommandStation;
        }

        //step 2: if we have a constructor, for some reason, show that
        if ( !Mat.IsPointEmpty( pointOfConstructor ) ) {
            return pointOfConstructor;
        }

        //step 3: if an ally has a command station or constructor, show that
        if ( !Mat.IsPointEmpty( pointOfCommandStation_FriendlyStuff ) ) {
            return pointOfCommandStation_FriendlyStuff;
        }
        if ( !Mat.IsPointEmpty( pointOfConstructor_FriendlyStuff ) ) {
            return pointOfConstructor_FriendlyStuff;
        }

        //step 4: average combat ships together 
        try
        {
            // Integer division truncates. For example, x totals of 301 over 2 units give 150.
            if (combatStuffCount > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(xTotalCombatStuff / combatStuffCount), Convert.ToInt32(yTotalCombatStuff / combatStuffCount));
            }
            else if (totalRecordedFriendlyStuff > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(xTotalFriendlyStuff / totalRecordedFriendlyStuff), Convert.ToInt32(yTotalFriendlyStuff / totalRecordedFriendlyStuff));
            }
            else
                return ZenmevelPoint.Create(0, 0);
        }
        catch
        {
            return ZenmevelPoint.Create(0, 0);
        }
    }

    /// <summary>
    /// Averages the positions of the given player's selected units. Unlike SetSelectedCenter, it
    /// does not check CanBeSelectedNonSim. Gives (0,0) when none match or when anything throws.
    /// </summary>
    public ZenmevelPoint GetSelectedUnitCenterAtPlanet(Planet P, int PlayerNumber)
    {
        if (P == null)
            return ZenmevelPoint.Create(0, 0);

        List<ForegroundObject> units = P.FgPlayerUnits;
        long xTotal = 0;
        long yTotal = 0;
        int totalRecorded = 0;
        foreach (ForegroundObject unit in units)
        {
            if (unit.UnitData.PlayerNumber != PlayerNumber)
                continue;

            if (!unit.IsSelectedNonSim)
                continue;

            xTotal += unit.LocationCenter.X;
            yTotal += unit.LocationCenter.Y;
            totalRecorded++;
        }
        try
        {
            if (totalRecorded > 0)
            {
                return ZenmevelPoint.Create(Convert.ToInt32(xTotal / totalRecorded), Convert.ToInt32(yTotal / totalRecorded));
            }
        }
        catch
        {
        }

        return ZenmevelPoint.Create(0, 0);
    }
    #endregion

    #region SetSelectedUnitsToAttack
    /// <summary>
    /// One pass over the planet's units does two jobs: it gathers the selected units plus their
    /// living modules, and it finds which unit the cursor is over. If several units are under the
    /// cursor, the last enemy and the last ally found win. Hovering only an ally becomes a move
    /// command toward it. Otherwise, the attack needs an enemy target and at least one attacker
    /// with attack power.
    /// </summary>
    private void SendAttackCommand(ZenmevelPoint CommandPoint)
    {
        List<ForegroundObject> units = LocalCurrentPlanetNonSim.FgPlayerUnits;
        List<ForegroundObject> attackUnits = new List<ForegroundObject>();
        ForegroundObject enemyAttackObject = null;
        bool zoomIsFar = GetIsFarZoom();
        ForegroundObject allyTarget = null;
        foreach (ForegroundObject unit in units)
        {
            if (unit.IsSelectedNonSim)
                if (unit.CanBeSelectedNonSim)
                {
                    // A module already added through its parent is skipped. A module that precedes
                    // its parent in the list is added on its own, and the parent's loop then skips
                    // it through Contains.
                    if ( unit.UnitData.Immutable.ShipType == ShipType.ShipModule && attackUnits.Contains( unit ) )
                        continue;
                    attackUnits.Add(unit);

                    //Add all alive modules
                    if (unit.Modules != null)
                    {
                        foreach (ForegroundObject module in unit.Modules)
                        {
                            if (module == null) 
                                continue;
                            // Modules being removed or with no health are not sent into the
                            // attack.
                            if ( module.ToBeRemoved || module.Health <= 0 )
                                continue;
                            if ( attackUnits.Contains( module ) )
                                continue;
                            attackUnits.Add(module);
                        }
                    }
                }

            // Hover state is refreshed for every unit on the planet, not just the selected ones,
            // because any of them can be the target.
            unit.SetCursorIsOver(zoomIsFar, true);
            if (unit.CursorIsOver)
            {                
                if ( unit.ActionStatus == ActionStatus.MinorFaction )
                {

                    // Minor factions count as allies or enemies by stance alone. Fully cloaked
                    // hostile ones cannot be picked, and stances not listed here are ignored.
                    switch (unit.UnitData.Immutable.MinorFactionStance)
                    {
                        case MinorFactionStance.PlayerAlly:
                        case MinorFactionStance.AllyToAll:
                            allyTarget = unit;
                            break;
                        case MinorFactionStance.EnemyToAll:
                        case MinorFactionStance.AIAlly:
                            if (unit.CloakingLevel != CloakingLevel.Full)
                                enemyAttackObject = unit;
                            break;
                    }
                }
                else if ( !Player.AreSameTeam(unit.UnitData.PlayerNumber, Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor )) )
                    enemyAttackObject = unit;
                else
                    allyTarget = unit;
            }
        }

        // An enemy under the cursor takes precedence over an ally that is also under it.
        if ( enemyAttackObject == null && allyTarget != null ) {
            this.SendMoveCommand(CommandPoint, allyTarget);
            return;
        }

        if (attackUnits.Count == 0 || enemyAttackObject == null)
        {
            PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            return;
        }

        bool someCanAttack = false;
        // Modules are in the list too, so a ship whose module has attack power lets the whole
        // attack go ahead.
        foreach (ForegroundObject unit in attackUnits)
        {
            if ( !someCanAttack )
                someCanAttack = unit.UnitData.AttackPower > 0;
        }

        if ( !someCanAttack ) 
        {
            PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
            return;
        }

        if ( enemyAttackObject == null ) 
        {
            return;
        }
        else if ( !enemyAttackObject.UnitData.Immutable.GetIsManuallyTargetable(Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ) {
            // A target that cannot be targeted manually is rejected only when the planet's
            // ControllingPlayer lies outside 0 to 7.
            if ( LocalCurrentPlanetNonSim.ControllingPlayer < 0 || LocalCurrentPlanetNonSim.ControllingPlayer >= 8) {
                this.PlaySound("Buzz", SoundType.Interface);
                return;
            }
        }

        bool IsGroupMove = GetDoesGroupHaveNonTeleporters(attackUnits);

        int SlowestBoostableGroupMoveSpeed = 0;
        int SlowestNonBoostableGroupMoveSpeed = 0;
        StringBuilder normalList = new StringBuilder(attackUnits.Count * 7);
        StringBuilder overrideList = new StringBuilder(attackUnits.Count * 7);
        bool ShouldDefaultToGroup;
        foreach (ForegroundObject attacker in attackUnits)
        {
            ShouldDefaultToGroup = attacker.GetEffectiveShouldDefaultToGroupMoveNonSim(IsGroupMove);
            // Only group-defaulting units with speed of at least 1 set the slowest speeds,
            // matching the split into normalList below.
            if (ShouldDefaultToGroup && attacker.UnitData.MoveSpeed >= 1 )
            {
                if (attacker.UnitData.Immutable.ImmuneToSpeedBoosting)
                {
                    if (SlowestNonBoostableGroupMoveSpeed <= 0)
                        SlowestNonBoostableGroupMoveSpeed = attacker.UnitData.MoveSpeed;
                    else if (attacker.UnitData.MoveSpeed < SlowestNonBoostableGroupMoveSpeed)
                        SlowestNonBoostableGroupMoveSpeed = attacker.UnitData.MoveSpeed;
                }
                else
                {
                    if (SlowestBoostableGroupMoveSpeed <= 0)
                        SlowestBoostableGroupMoveSpeed = attacker.UnitData.MoveSpeed;
                    else if (attacker.UnitData.MoveSpeed < SlowestBoostableGroupMoveSpeed)
                        SlowestBoostableGroupMoveSpeed = attacker.UnitData.MoveSpeed;
                }
            }
        }

        int IsSimpleQueueModifierDown = this.ActiveKeyBinds[(int)KeyBind.CommandOverrideModifier] ? 2 : this.ActiveKeyBinds[(int)KeyBind.ShiftQueue] ? 1 : 0;
        // The attack payload carries the hold-fire flag in the slot where move commands carry the
        // escort flag.
        int IsHoldFireModifierDown = this.ActiveKeyBinds[(int)KeyBind.HoldFire] ? 1 : 0;
        StringBuilder stringBuilder;
        foreach (ForegroundObject attacker in attackUnits)
        {
            ShouldDefaultToGroup = attacker.GetEffectiveShouldDefaultToGroupMoveNonSim(IsGroupMove);
            stringBuilder = ShouldDefaultToGroup ? normalList : overrideList;
            if (stringBuilder.Length > 0)
                stringBuilder.Append(",");
            stringBuilder.Append(attacker.FGObjectNumber);
        }

        GameCommand gameCommand;
        if (normalList.Length > 0)
        {
            gameCommand = GameCommand.Create(GameCommandType.SetAttackTarget, false);
            // The payload is IDs, target number, queue mode, hold fire, the two group speeds, then
            // a trailing 0.
            gameCommand.Fill(new object[] { normalList, enemyAttackObject.FGObjectNumber, (int)IsSimpleQueueModifierDown, (int)IsHoldFireModifierDown, (int)SlowestBoostableGroupMoveSpeed, (int)SlowestNonBoostableGroupMoveSpeed, 0 });
            this.RequestGameCommand(gameCommand);
        }
        if (overrideList.Length > 0) 
        {
            gameCommand = GameCommand.Create(GameCommandType.SetAttackTarget, false);
            gameCommand.Fill(new object[] { overrideList, enemyAttackObject.FGObjectNumber, (int)IsSimpleQueueModifierDown, (int)IsHoldFireModifierDown, (int)0, (int)0, 0 }); //don't need speed boosting if not in a group
            this.RequestGameCommand(gameCommand);
        }
    }
    #endregion

    #region SetSelectedUnitsToTravelWormhole
    /// <summary>
    /// Routes selected, selectable units toward DestinationPlanet. If the planet is not known to
    /// humans, only scouts are sent and other units are silently left out. Group defaults are
    /// computed with true rather than the group's own teleporter test, and the speeds are zeroed
    /// afterwards if no mobile non-teleporter is in the group.
    /// </summary>
    private void SendWormholeCommand(Planet DestinationPlanet, bool IsImplicitWormholeChoice)
    {
        List<ForegroundObject> units = LocalCurrentPlanetNonSim.FgPlayerUnits;
        bool IsHoldFireModifierDown = this.ActiveKeyBinds[(int)KeyBind.HoldFire];
        List<ForegroundObject> enterUnits = new List<ForegroundObject>();
        int SlowestBoostableGroupMoveSpeed = 0;
        int SlowestNonBoostableGroupMoveSpeed = 0;
        StringBuilder attackNormalList = new StringBuilder(enterUnits.Count * 7);
        StringBuilder attackOverrideList = new StringBuilder(enterUnits.Count * 7);
        bool ShouldDefaultToGroup;
        StringBuilder stringBuilder;

        foreach (ForegroundObject unit in units)
        {
            if ( !unit.IsSelectedNonSim )
                continue;
            if ( !unit.CanBeSelectedNonSim ) 
                continue;
            if ( !DestinationPlanet.KnownToHumans() && !unit.UnitData.Immutable.IsScout )
                continue;

            // Passing true here means each unit's own setting alone decides whether it joins the
            // group list.
            ShouldDefaultToGroup = unit.GetEffectiveShouldDefaultToGroupMoveNonSim(true);
            enterUnits.Add(unit);
            if (ShouldDefaultToGroup)
            {
                if (unit.UnitData.MoveSpeed >= 1)
                {
                    if (unit.UnitData.Immutable.ImmuneToSpeedBoosting)
                    {
                        if (SlowestNonBoostableGroupMoveSpeed <= 0)
                            SlowestNonBoostableGroupMoveSpeed = unit.UnitData.MoveSpeed;
                        else if (unit.UnitData.MoveSpeed < SlowestNonBoostableGroupMoveSpeed)
                            SlowestNonBoostableGroupMoveSpeed = unit.UnitData.MoveSpeed;
                    }
                    else
                    {
                        if (SlowestBoostableGroupMoveSpeed <= 0)
                            SlowestBoostableGroupMoveSpeed = unit.UnitData.MoveSpeed;
                        else if (unit.UnitData.MoveSpeed < SlowestBoostableGroupMoveSpeed)
                            SlowestBoostableGroupMoveSpeed = unit.UnitData.MoveSpeed;
                    }
                }
                stringBuilder = attackNormalList;
            }
            else
            {
                stringBuilder = attackOverrideList;
            }
            if (stringBuilder.Length > 0)
                stringBuilder.Append(",");
            stringBuilder.Append(unit.FGObjectNumber);
        }

        // A group made only of teleporters or stationary units sends no speed matching.
        if ( !this.GetDoesGroupHaveNonTeleporters( enterUnits ) ) {
            SlowestNonBoostableGroupMoveSpeed = 0;
            SlowestBoostableGroupMoveSpeed = 0;
        }

        int IsSimpleQueueModifierDown = this.ActiveKeyBinds[(int)KeyBind.CommandOverrideModifier] ? 2 : this.ActiveKeyBinds[(int)KeyBind.ShiftQueue] ? 1 : 0;
        if (attackNormalList.Length > 0)
        {
            GameCommand gameCommand = GameCommand.Create(GameCommandType.SetWormholePath, false);
            // The destination is sent as "A" plus the planet number, for example "A12". The last
            // field is 1 when the wormhole choice was implicit.
            gameCommand.Fill(new object[] { attackNormalList, ("A"+DestinationPlanet.PlanetNumber), (int)IsSimpleQueueModifierDown, (IsHoldFireModifierDown?1:0), (int)SlowestBoostableGroupMoveSpeed, (int)SlowestNonBoostableGroupMoveSpeed, (IsImplicitWormholeChoice ? 1 : 0) });
            this.RequestGameCommand(gameCommand);
        }
        if (attackOverrideList.Length > 0)
        {
            GameCommand gameCommand = GameCommand.Create(GameCommandType.SetWormholePath, false);
            gameCommand.Fill(new object[] { attackOverrideList, ("A"+DestinationPlanet.PlanetNumber), (int)IsSimpleQueueModifierDown, (IsHoldFireModifierDown?1:0), (int)0, (int)0, (IsImplicitWormholeChoice ? 1 : 0) });
            this.RequestGameCommand(gameCommand);
        }
    }
    #endregion
}

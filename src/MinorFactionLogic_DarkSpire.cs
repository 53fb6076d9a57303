/*
 * Tracks the strength of non-Dark-Spire units that die on planets holding a
 * DarkSpireVengeanceSpawner. Once that strength reaches a threshold, it spends it on Vengeance
 * ships spread over every planet that has ever triggered a spawn. A per-second pass caches the
 * spawner planets. On seconds where GameSecond % 297 == 29 it recounts the faction's ships,
 * attaches loose combat ships to command ships and starts chases. The recounted ship count sets
 * the spawn mix. State round-trips through a comma-separated string, and the reader appends to
 * lists, so PerformClearEntireGameLogic must run before ReadStateFromString.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public class MinorFactionLogic_DarkSpire
{
    /// <summary>
    /// The private constructor leaves Instance as the only way to reach this logic.
    /// </summary>
    private MinorFactionLogic_DarkSpire() { }
    public static MinorFactionLogic_DarkSpire Instance = new MinorFactionLogic_DarkSpire();


    /// <summary>
    /// These three multiply the strength of the normal Vengeance combat ship to give spawn costs in
    /// GetSpawnCostFor; a Wraith pays the unmultiplied base.
    /// </summary>
    private const int COST_MULTIPLIER_NORMAL_COMBAT_SHIP = 5;
    private const int COST_MULTIPLIER_ADVANCED_COMBAT_SHIP = 25;
    private const int COST_MULTIPLIER_COMMAND_SHIP = 125;

    /// <summary>
    /// Strength of qualifying deaths not yet spent. After a trigger it is zero or negative, and a
    /// negative value is a debt that later deaths must repay before the next trigger.
    /// </summary>
    private FInt AccumulatedDeadStrength = Mat.Zero;
    private int NumberOfSpawnsThusFar = 0;
    /// <summary>
    /// Set by the periodic recount, raised by one for each ship spawned, and used to pick the
    /// spawn-mix tier.
    /// </summary>
    private int NumberOfDarkSpireVengeanceShipsLastCheck = 0;
    /// <summary>
    /// Each planet appears at most once. Every later trigger spawns on all of them, not only on the
    /// planet where the latest death happened.
    /// </summary>
    private readonly List<int> PlanetIDsThatSpawnsHaveBeenTriggeredFrom = new List<int>();
    /// <summary>
    /// Per-type death counts since the last trigger. They are used only for the log text, and are
    /// saved and loaded.
    /// </summary>
    private readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesGainedStrengthFromSinceLastTrigger = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// Not serialized. It is rebuilt by PerformPerGameSecondMainThreadLogic whenever it is empty,
    /// so deaths reported before that rebuild are ignored.
    /// </summary>
    private readonly List<int> PlanetIDsThatHaveDarkSpireBasesOnThem = new List<int>();
    /// <summary>
    /// Spawn tallies for the current trigger, across all planets and for one planet. They only feed
    /// the log and are cleared inside each trigger.
    /// </summary>
    private readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesSpawnedByTrigger = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    private readonly ZenmevelSparseLookup<ForegroundObjectType, int> TypesSpawnedByTriggerOnThisPlanet = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    /// <summary>
    /// Resets the persisted counters and the spawner cache. The two spawn tallies are not touched
    /// here because each trigger clears them itself.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        this.AccumulatedDeadStrength = Mat.Zero;
        this.NumberOfSpawnsThusFar = 0;
        this.NumberOfDarkSpireVengeanceShipsLastCheck = 0;
        this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Clear();
        this.PlanetIDsThatHaveDarkSpireBasesOnThem.Clear();
        this.TypesGainedStrengthFromSinceLastTrigger.Clear();
    }
    //this is highly reliant upon the above reset logic, should probably never be used separately
    private const int CurrentSerializationVersion = 2;
    /// <summary>
    /// Writes version, raw fixed-point dead strength, spawn count, the triggered planet IDs as
    /// count then values, the death tally as count then key/value pairs, and finally the version-2
    /// ship count. ReadStateFromString consumes fields in exactly this order.
    /// </summary>
    public void SerializeStateToStringBuilder(System.Text.StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);

        // RawValue stores the fixed-point number exactly, so reading it back as Int64 restores the
        // same value.
        Builder.Append(',').Append(this.AccumulatedDeadStrength.RawValue);
        Builder.Append(',').Append(this.NumberOfSpawnsThusFar);

        Builder.Append(',').Append(this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Count);
        for (int i = 0; i < this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Count; i++)
        {
            Builder.Append(',').Append(this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom[i]);
        }

        Builder.Append(',').Append(this.TypesGainedStrengthFromSinceLastTrigger.GetPairCount());
        for (int i = 0; i < this.TypesGainedStrengthFromSinceLastTrigger.GetPairCount(); i++)
        {
            Builder.Append(',').Append((int)this.TypesGainedStrengthFromSinceLastTrigger.GetPairByIndex(i).Key);
            Builder.Append(',').Append(this.TypesGainedStrengthFromSinceLastTrigger.GetPairByIndex(i).Value);
        }

        Builder.Append(',').Append(this.NumberOfDarkSpireVengeanceShipsLastCheck);
    }
    /// <summary>
    /// Parses the writer's layout by advancing Index across the split fields. Lists and lookups are
    /// added to, not replaced, so callers reset first.
    /// </summary>
    public void ReadStateFromString(string SerializedString)
    {
        string[] StringArray = SerializedString.Split(new char[] { ',' });
        int Version = Convert.ToInt32(StringArray[0]);
        int Index = 1;


        this.AccumulatedDeadStrength.RawValue = Convert.ToInt64(StringArray[Index++]);
        this.NumberOfSpawnsThusFar = Convert.ToInt32(StringArray[Index++]);

        int count = Convert.ToInt32(StringArray[Index++]);
        for (int i = 0; i < count; i++)
        {
            this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Add(Convert.ToInt32(StringArray[Index++]));
        }

        count = Convert.ToInt32(StringArray[Index++]);
        for (int i = 0; i < count; i++)
        {
            this.TypesGainedStrengthFromSinceLastTrigger.SetItemForKey((ForegroundObjectType)Convert.ToInt32(StringArray[Index++]), Convert.ToInt32(StringArray[Index++]));
        }

        // Version 1 strings end before this field. In that case
        // NumberOfDarkSpireVengeanceShipsLastCheck keeps its current value, which is zero after a
        // reset.
        if (Version >= 2)
        {
            this.NumberOfDarkSpireVengeanceShipsLastCheck = Convert.ToInt32(StringArray[Index++]);
        }
    }

    /// <summary>
    /// Nothing runs unless the AncientShadows expansion is on and the DarkSpire intensity option is
    /// above zero.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows])
            return;
        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] <= 0)
            return;

        // The scan repeats on every call while no planet has a spawner. Once one is found the
        // cache stays fixed until PerformClearEntireGameLogic clears it.
        if (this.PlanetIDsThatHaveDarkSpireBasesOnThem.Count <= 0)
        {
            for (int i = 0; i < Game.Instance.planets.Count; i++)
            {
                Planet planet = Game.Instance.planets[i];
                if (planet.IsObstacle) continue;
                if (this.PlanetIDsThatHaveDarkSpireBasesOnThem.Contains(planet.PlanetNumber)) continue;
                if (planet.GetCountOfType(ForegroundObjectType.DarkSpireVengeanceSpawner) <= 0) continue;

                this.PlanetIDsThatHaveDarkSpireBasesOnThem.Add(planet.PlanetNumber);
            }
        }

        int ModulusToUse = 297;
        int ModulusOffset = 29;
        // With a modulus of 297 and an offset of 29, the recount runs on game seconds 29, 326, 623
        // and so on.
        if (Game.Instance.GameSecond % ModulusToUse == ModulusOffset)
        {
            // Restarting at zero makes this pass a fresh total over all non-obstacle planets.
            this.NumberOfDarkSpireVengeanceShipsLastCheck = 0;

            for (int i = 0; i < Game.Instance.planets.Count; i++)
            {
                Planet planet = Game.Instance.planets[i];
                if (planet.IsObstacle) continue;
                // These static lists are shared scratch space. They are cleared before and after
                // each planet, so nothing carries over between planets or calls.
                tempStatic_CommandShips.Clear();
                tempStatic_NonCommandShips.Clear();
                for (int o = 0; o < planet.FgPlayerUnits.Count; o++)
                {
                    ForegroundObject fgObj = planet.FgPlayerUnits[o];
                    switch (fgObj.UnitData.Immutable.Type)
                    {
                        case ForegroundObjectType.VengeanceDarkSpireNormalCombatShip:
                        case ForegroundObjectType.VengeanceDarkSpireAdvancedCombatShip:
                        case ForegroundObjectType.DarkSpireWraith:
                            this.NumberOfDarkSpireVengeanceShipsLastCheck++;

                            // Combat ships already following a coordinator are counted but not
                            // reassigned.
                            if (fgObj.CoordinatingShip == null)
                                tempStatic_NonCommandShips.Add(fgObj);
                            break;
                        case ForegroundObjectType.VengeanceDarkSpireCommandShip:
                            this.NumberOfDarkSpireVengeanceShipsLastCheck++;
                            tempStatic_CommandShips.Add(fgObj);
                            break;
                    }
                }

                // Loose ships are dealt round-robin to the command ships on the same planet. For
                // example, five loose ships and two command ships go to indexes 0,1,0,1,0, giving
                // three and two.
                if (tempStatic_NonCommandShips.Count > 0 && tempStatic_CommandShips.Count > 0)
                {
                    int target = 0;
                    for (int o = 0; o < tempStatic_NonCommandShips.Count; o++)
                    {
                        ForegroundObject fgObj = tempStatic_NonCommandShips[o];
                        fgObj.AssignToCoordinator(tempStatic_CommandShips[target]);
                        target++;
                        if (target >= tempStatic_CommandShips.Count)
                            target = 0;
                    }
                }

                //for the chase logic, because those need to move, only need to do on *some* of these
                if (tempStatic_CommandShips.Count > 0)
                {
                    for (int o = 0; o < tempStatic_CommandShips.Count; o++)
                    {
                        ForegroundObject fgObj = tempStatic_CommandShips[o];

                        // A command ship already in a galaxy-wide chase keeps its target.
                        if (fgObj.TargetOfGalaxyWideChase != null)
                            continue;

                        // The object number splits command ships into thirds: remainder 0 looks
                        // for a human command station, remainder 1 looks for an AI guard post, and
                        // remainder 2 does not start a chase.
                        switch (fgObj.FGObjectNumber % 3)
                        {
                            case 0:
                                fgObj.TryToFindHumanCommandStationToChase();
                                break;
                            case 1:
                                fgObj.TryToFindAIGuardPostToChase();
                                break;
                            case 2:
                                break;
                        }


                    }
                }
                tempStatic_CommandShips.Clear();
                tempStatic_NonCommandShips.Clear();
            }
        }
    }

    private static readonly List<ForegroundObject> tempStatic_CommandShips = new List<ForegroundObject>();
    private static readonly List<ForegroundObject> tempStatic_NonCommandShips = new List<ForegroundObject>();

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {

    }

    private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Called for each unit death. Only deaths on cached spawner planets of units outside the
    /// DarkSpire splinter faction add strength.
    /// </summary>
    public void ProcessDeathOfUnitOn(ForegroundObject Unit, Planet Planet)
    {
        if (Planet == null) return;
        if (!this.PlanetIDsThatHaveDarkSpireBasesOnThem.Contains(Planet.PlanetNumber)) return;

        if (Unit.UnitData.Immutable.SplinterFactionType == SplinterFactionType.DarkSpire) return;

        this.TypesGainedStrengthFromSinceLastTrigger.SetItemForKey(Unit.UnitData.Immutable.Type, this.TypesGainedStrengthFromSinceLastTrigger.GetItemForKey(Unit.UnitData.Immutable.Type) + 1);
        FInt Contribution = Unit.UnitData.Strength;
        // A unit that was itself in a galaxy-wide chase contributes a tenth of its strength. A
        // unit of strength 50 adds 5.
        if (Unit.TargetOfGalaxyWideChase != null)
            Contribution = Contribution / 10;
        this.AccumulatedDeadStrength += Contribution;

        // With a threshold of 200, the spawn response below runs on the first death that lifts the
        // balance to 200 or more. A negative debt delays that point.
        FInt StrengthThreshold = (FInt)200;

        if (this.AccumulatedDeadStrength >= StrengthThreshold)
        {
            this.loggingBuffer.Clear();



            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                // The per-type lines use each type's database strength times its death count. They
                // can differ from what was really added, because of the divide-by-ten rule for
                // chasers.
                this.loggingBuffer.Add("AccumulatedDeadStrength has reached ").Add(this.AccumulatedDeadStrength.ReadableString).Add(", exceeding spawn threshold of ").Add(StrengthThreshold.ReadableString).Add(", contributing deaths since last spawn:").Add(Environment.NewLine);
                int total = 0;
                FInt totalStrength = Mat.Zero;
                FInt strengthForLine = Mat.Zero;
                for (int i = 0; i < this.TypesGainedStrengthFromSinceLastTrigger.GetPairCount(); i++)
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesGainedStrengthFromSinceLastTrigger.GetPairByIndex(i);
                    total += pair.Value;
                    FInt strength = DatabaseContent.UnitTypes[(int)pair.Key].Strength;
                    strengthForLine = pair.Value * strength;
                    totalStrength += strengthForLine;
                    this.loggingBuffer.Add(pair.Value).Add(" ").Add(pair.Key.ToString()).Add(" @ ").Add(strength.ReadableString).Add(" each, so total for line = ").Add(strengthForLine.ReadableString).Add(Environment.NewLine);

                }
                this.loggingBuffer.Add("Dark Spire spawn response:").Add(Environment.NewLine);
            }






            // The triggering planet joins the permanent list, so it also receives a share in every
            // later trigger.
            if (!PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Contains(Planet.PlanetNumber))
                PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Add(Planet.PlanetNumber);


            FInt StrengthToUse = Mat.Zero;
            FInt StrengthActuallySpent = Mat.Zero;
            this.TypesSpawnedByTrigger.Clear();
            for (int i = 0; i < this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom.Count; i++)
            {
                Planet CurrentPlanet = Game.Instance.planets[this.PlanetIDsThatSpawnsHaveBeenTriggeredFrom[i]];
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    this.loggingBuffer.Add("Spawning on planet ").Add(CurrentPlanet.Name).Add(Environment.NewLine);
                }

                // Each planet gets the full balance divided by 40, not a split of it. For example,
                // 200 gives 5 per planet, doubled to 10 on the triggering planet, then multiplied
                // by intensity. With intensity 2 and three listed planets, that is 20+10+10 = 40
                // to spend.
                FInt baseStrengthForPlanet = this.AccumulatedDeadStrength / (FInt)40;
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    this.loggingBuffer.Add("baseStrengthForPlanet = this.AccumulatedDeadStrength / (FInt)40 = ").Add(baseStrengthForPlanet.ReadableString).Add(Environment.NewLine);
                }

                FInt isPlanetCausingSpawnMultiplier = Mat.One;
                if (CurrentPlanet == Planet)
                    isPlanetCausingSpawnMultiplier += Mat.One;
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    this.loggingBuffer.Add("isPlanetCausingSpawnMultiplier = (2 if the same planet as triggered this spawn, 1 otherwise) = ")
                        .Add(isPlanetCausingSpawnMultiplier.ReadableString).Add(Environment.NewLine);
                }

                FInt factionIntensityMultiplier = (FInt)Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire];
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    this.loggingBuffer.Add("factionIntensityMultiplier = ")
                        .Add(factionIntensityMultiplier.ReadableString).Add(Environment.NewLine);
                }

                FInt strengthForPlanet = baseStrengthForPlanet * isPlanetCausingSpawnMultiplier * factionIntensityMultiplier;
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    this.loggingBuffer.Add("strengthForPlanet = baseStrengthForPlanet * isPlanetCausingSpawnMultiplier * factionIntensityMultiplier = ")
                        .Add(strengthForPlanet.ReadableString).Add(Environment.NewLine);
                }
                StrengthToUse += strengthForPlanet;
                this.TypesSpawnedByTriggerOnThisPlanet.Clear();

                // The loop stops after 1000 draws per planet, even if strength remains, which ends
                // it when costs are zero.
                int limit = 1000;
                while (strengthForPlanet > Mat.Zero && limit > 0)
                {
                    limit--;
                    // percent is compared against cumulative thresholds. Below 100 ships the mix
                    // is 2 command, 5 advanced, 10 normal and 83 Wraith out of 100 draws.
                    int percent = Game.Instance.GameRandomSim.Next(0, 100);
                    int shipCount = this.NumberOfDarkSpireVengeanceShipsLastCheck;
                    int numberOfCommand;
                    int numberOfAdvanced;
                    int numberOfNormal;

                    if (shipCount < 100)
                    {
                        numberOfCommand = 2;
                        numberOfAdvanced = 5;
                        numberOfNormal = 10;
                    }
                    else if (shipCount < 500)
                    {
                        numberOfCommand = 4;
                        numberOfAdvanced = 10;
                        numberOfNormal = 20;
                    }
                    else if (shipCount < 1000)
                    {
                        numberOfCommand = 8;
                        numberOfAdvanced = 20;
                        numberOfNormal = 40;
                    }
                    else if (shipCount < 5000)
                    {
                        numberOfCommand = 16;
                        numberOfAdvanced = 40;
                        numberOfNormal = 100 - numberOfCommand - numberOfAdvanced;
                    }
                    else if (shipCount < 10000)
                    {
                        numberOfCommand = 32;
                        numberOfAdvanced = 100 - numberOfCommand;
                        numberOfNormal = 0;
                    }
                    else
                    {
                        numberOfCommand = 64;
                        numberOfAdvanced = 100 - numberOfCommand;
                        numberOfNormal = 0;
                    }

                    ForegroundObjectType toSpawn;
                    if (percent < numberOfCommand)
                    {
                        toSpawn = ForegroundObjectType.VengeanceDarkSpireCommandShip;
                    }
                    else if (percent < numberOfCommand + numberOfAdvanced)
                    {
                        toSpawn = ForegroundObjectType.VengeanceDarkSpireAdvancedCombatShip;
                    }
                    else if (percent < numberOfCommand + numberOfAdvanced + numberOfNormal)
                    {
                        toSpawn = ForegroundObjectType.VengeanceDarkSpireNormalCombatShip;
                    }
                    else
                    {
                        toSpawn = ForegroundObjectType.DarkSpireWraith;
                    }

                    ForegroundUnitType ut = DatabaseContent.UnitTypes[(int)toSpawn];

                    // The spawn point is placed a random distance of 1000 upward and a random
                    // angle from the origin of the planet's coordinate space.
                    ZenmevelPoint randomPoint = Mat.GetPointFromCircleCenter(ZenmevelPoint.ZeroZeroInstance, (FInt)Game.Instance.GameRandomSim.Next(1000, 50000), (FInt)Game.Instance.GameRandomSim.Next(0, 360));
                    // Only the host issues the AIBuyShip command. The counters and strength below
                    // advance whether or not this machine issues it.
                    if (Game.Instance.IsGameHostNonSim)
                    {
                        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        command.Fill(-1, (int)toSpawn, 0, CurrentPlanet.PlanetNumber, randomPoint.X, randomPoint.Y, -97);
                        Game.Instance.RequestGameCommand(command);
                    }
                    // Raising the count at once lets later draws in the same trigger move into a
                    // higher tier.
                    NumberOfDarkSpireVengeanceShipsLastCheck++;


                    // The loop ends only after strength drops to zero or below, so each planet
                    // usually overspends. For example, 10 strength against a cost of 25 spends 25,
                    // leaving -15.
                    strengthForPlanet -= GetSpawnCostFor(toSpawn);
                    StrengthActuallySpent += GetSpawnCostFor(toSpawn);
                    this.TypesSpawnedByTriggerOnThisPlanet.SetItemForKey(toSpawn, (this.TypesSpawnedByTriggerOnThisPlanet.GetItemForKey(toSpawn) + 1));
                    this.TypesSpawnedByTrigger.SetItemForKey(toSpawn, (this.TypesSpawnedByTrigger.GetItemForKey(toSpawn) + 1));
                }

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    this.loggingBuffer.Add("This-Planet Spawn Summary: ").Add(Environment.NewLine);
                    int total = 0;
                    FInt totalStrength = Mat.Zero;
                    FInt strengthForLine = Mat.Zero;
                    for (int j = 0; j < this.TypesSpawnedByTriggerOnThisPlanet.GetPairCount(); j++)
                    {
                        ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesSpawnedByTriggerOnThisPlanet.GetPairByIndex(j);
                        total += pair.Value;
                        FInt strength = GetSpawnCostFor(pair.Key);
                        strengthForLine = pair.Value * strength;
                        totalStrength += strengthForLine;
                        this.loggingBuffer.Add(pair.Value).Add(" ").Add(pair.Key.ToString()).Add(" @ ").Add(strength.ReadableString).Add(" each, so total for line = ").Add(strengthForLine.ReadableString).Add(Environment.NewLine);

                    }
                    this.loggingBuffer.Add("Planet total: ").Add(total).Add(" ships, ").Add(totalStrength.ReadableString).Add(" strength ").Add(Environment.NewLine);
                }
                // Cleared so the next planet's summary counts only its own spawns.
                this.TypesSpawnedByTriggerOnThisPlanet.Clear();
            }

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                this.loggingBuffer.Add("All-Planets Spawn Summary: ").Add(Environment.NewLine);
                int total = 0;
                FInt totalStrength = Mat.Zero;
                FInt strengthForLine = Mat.Zero;
                for (int j = 0; j < this.TypesSpawnedByTrigger.GetPairCount(); j++)
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = this.TypesSpawnedByTrigger.GetPairByIndex(j);
                    total += pair.Value;
                    FInt strength = GetSpawnCostFor(pair.Key);
                    strengthForLine = pair.Value * strength;
                    totalStrength += strengthForLine;
                    this.loggingBuffer.Add(pair.Value).Add(" ").Add(pair.Key.ToString()).Add(" @ ").Add(strength.ReadableString).Add(" each, so total for line = ").Add(strengthForLine.ReadableString).Add(Environment.NewLine);

                }
                this.loggingBuffer.Add("Grand total: ").Add(total).Add(" ships, ").Add(totalStrength.ReadableString).Add(" strength ").Add(Environment.NewLine);
            }
            // Planned minus spent is positive only when the 1000-draw cap cut a planet short, and
            // that surplus is discarded. Zero or a negative debt is kept, and later deaths must
            // first lift the balance back up.
            this.AccumulatedDeadStrength = StrengthToUse - StrengthActuallySpent;
            if (this.AccumulatedDeadStrength > Mat.Zero)
            {
                this.AccumulatedDeadStrength = Mat.Zero;
            }
            else if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                this.loggingBuffer.Add("Now in debt, balance: ").Add(this.AccumulatedDeadStrength.ReadableString).Add(Environment.NewLine);
            }
            // Starts the per-type death log over for the next trigger.
            this.TypesGainedStrengthFromSinceLastTrigger.Clear();
            this.TypesSpawnedByTrigger.Clear();

            this.NumberOfSpawnsThusFar++;

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                // The log is written only with advanced logging on, after all state changes for
                // this trigger are complete.
                Configuration.WriteToInfoFile("LogicLog_MinorFaction_DarkSpire.txt", "During on-death Dark Spire logic check, faction intensity set at " +
                    Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] + "; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + this.loggingBuffer.ToString());
            }
        }
    }

    /// <summary>
    /// Every cost scales from the normal combat ship's database strength. If that strength were 4,
    /// a normal ship would cost 20, an advanced ship 100, a command ship 500, and a Wraith 4.
    /// </summary>
    private FInt GetSpawnCostFor(ForegroundObjectType SpawnType)
    {
        FInt BaseCost = DatabaseContent.UnitTypes[(int)ForegroundObjectType.VengeanceDarkSpireNormalCombatShip].Strength;
        switch (SpawnType)
        {
            case ForegroundObjectType.VengeanceDarkSpireNormalCombatShip: BaseCost *= COST_MULTIPLIER_NORMAL_COMBAT_SHIP; break;
            case ForegroundObjectType.VengeanceDarkSpireAdvancedCombatShip: BaseCost *= COST_MULTIPLIER_ADVANCED_COMBAT_SHIP; break;
            case ForegroundObjectType.VengeanceDarkSpireCommandShip: BaseCost *= COST_MULTIPLIER_COMMAND_SHIP; break;
        }
        return BaseCost;
    }
}

/*
 * Keeps a banked pool of defensive strength for each of the two AI players, in player slots 8 and
 * 9, and turns that strength into ships. A once-per-second tick grows each pool toward a computed
 * maximum, absorbs idle reserve ships back into the pool, and spends pool strength on new ships at
 * qualifying AI-held planets. The CPA fill path spends from both pools at once and returns ship
 * types instead of spawning them. Both spending paths share DoStrategicReserveDeployment and a set
 * of static scratch lists, which are cleared at the start and end of each entry point. The two
 * pool values and the list of planets with live deployments are the instance state that the
 * save/load methods write and read.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class StrategicReservesLogic
{
    /// <summary>
    /// Written as the first comma-separated field on save; ReadStateFromString skips that field.
    /// </summary>
    private const int CurrentSerializationVersion = 1;
    /// <summary>
    /// Size of the per-role scratch arrays. Every role loop runs from SpecialForcesShipRole.None up
    /// to this bound and indexes by (int)role, so each role value in use must be below 9.
    /// </summary>
    private const int SpecialForcesRoleCount = 9;

    /// <summary>
    /// The single shared instance; the constructor is private, so callers reach the logic through
    /// this field.
    /// </summary>
    public static StrategicReservesLogic Instance = new StrategicReservesLogic();

    /// <summary>
    /// Static scratch shared by every entry point. Log text collects here, is written out only when
    /// advanced logging is on, and is then cleared.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer tempLogging_StrategicReservesBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Counts how many ships of each type a deployment picked; it is read only to build the
    /// "actually bought" log summary.
    /// </summary>
    private static readonly ZenmevelSparseLookup<ForegroundObjectType, int> tempLogging_StrategicReservesTypesSpawned = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    /// <summary>
    /// One list per role of the unit types the AI may buy. DoStrategicReserveDeployment fills and
    /// clears these lists and creates each one on first use.
    /// </summary>
    private static readonly List<ForegroundUnitType>[] temp_BuyableTypesByRole = new List<ForegroundUnitType>[SpecialForcesRoleCount];
    /// <summary>
    /// Each role's share of the spawn budget; reset to zero before each deployment.
    /// </summary>
    private static readonly FInt[] temp_TargetStrengthPercentageByRole = new FInt[SpecialForcesRoleCount];
    private static readonly List<ForegroundObjectType> temp_TypesToBuy = new List<ForegroundObjectType>();

    /// <summary>
    /// Banked strength for the AI in slot 8. Absorption, timed growth and donations raise it;
    /// deployments lower it, clamped at zero.
    /// </summary>
    private FInt StoredFirstPlayerStrength = Mat.Zero;
    /// <summary>
    /// The same pool for the AI in slot 9.
    /// </summary>
    private FInt StoredSecondPlayerStrength = Mat.Zero;

    /// <summary>
    /// Planet numbers, used as indices into Game.Instance.planets, where reserve ships were
    /// deployed and not all absorbed back. Additions check Contains, so no number appears twice.
    /// </summary>
    private List<int> PlanetsWithActiveDeployments = new List<int>();

    #region Save/Load methods

    private StrategicReservesLogic() { }

    /// <summary>
    /// Resets both pools, the planet list and the static scratch, so a new or loaded game starts
    /// from empty state.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        StoredFirstPlayerStrength = Mat.Zero;
        StoredSecondPlayerStrength = Mat.Zero;
        PlanetsWithActiveDeployments.Clear();

        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();
    }

    /// <summary>
    /// Writes "version,first raw,second raw,count,planets..." with no trailing comma. For example,
    /// raw pools 5000 and 0 with planets 3 and 7 give "1,5000,0,2,3,7".
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(StoredFirstPlayerStrength.RawValue);
        Builder.Append(',').Append(StoredSecondPlayerStrength.RawValue);
        Builder.Append(',').Append(PlanetsWithActiveDeployments.Count);
        for (int i = 0; i < PlanetsWithActiveDeployments.Count; i++)
        {
            Builder.Append(',').Append(PlanetsWithActiveDeployments[i]);
        }
    }

    public void ReadStateFromString(string SerializedString)
    {
        // Field 0 is the version, fields 1 and 2 are the raw pool values, field 3 is the planet
        // count, and the planet numbers follow from index 4.
        string[] splitString = SerializedString.Split(new char[] { ',' });
        //the serialization version (first entry) is for future use but is not needed at this point

        StoredFirstPlayerStrength.RawValue = Convert.ToInt64(splitString[1]);
        StoredSecondPlayerStrength.RawValue = Convert.ToInt64(splitString[2]);
        int count = Convert.ToInt32(splitString[3]);
        // Planets are appended to whatever the list already holds, so this expects the list to
        // have been cleared beforehand.
        for (int i = 0; i < count; i++)
        {
            PlanetsWithActiveDeployments.Add(Convert.ToInt32(splitString[4 + i]));
        }
    }

    #endregion

    /// <summary>
    /// Strategic reserve deployment can be done on various planets.  Who gets to deploy from the reserve is
    /// based on whose orbital is nearby
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        // Scratch is cleared on entry as well as on exit, because DoCPAFillFromStrategicReserve
        // uses the same static buffers.
        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();

        // No reserve activity takes place while a tutorial runs.
        if (Game.Instance.CurrentTutorial != null)
            return;

        // Sets the cadence of the absorb-and-grow pass below, and also how much strength each
        // growth step adds.
        const int secondsPerStrategicReserveDeployment = 70;
        // Integer division gives 11, so the deployment pass runs every 11 game seconds.
        const int secondsPerAddToReserveCheck = 70 / 6;

        // On game seconds divisible by 70, except second 0 and while the warp grid is shut down,
        // this tick absorbs idle reserve ships and grows both pools.
        bool checkForDeploymentFromReserve = Game.Instance.GameSecond > 0 && ((Game.Instance.GameSecond % secondsPerStrategicReserveDeployment) == 0)
            && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown();
        // On game seconds divisible by 11, regardless of the warp grid, this tick deploys reserve
        // ships onto qualifying planets. Both passes can fall on the same second, for example
        // second 770.
        bool checkForAddToReserve = Game.Instance.GameSecond > 0 && ((Game.Instance.GameSecond % secondsPerAddToReserveCheck) == 0);

        if (!checkForDeploymentFromReserve && !checkForAddToReserve)
            return;

        // The code assumes the two AI players occupy slots 8 and 9 of the player array; every
        // method here uses those slots.
        Player firstAIPlayer = Game.Instance.players[8];
        Player secondAIPlayer = Game.Instance.players[9];
        // Maximums are recomputed on each active tick from difficulty, AI type and AI progress, so
        // the cap moves as the game changes.
        FInt firstPlayerMaxStrategicReserve = GetMaxStrategicReserve(firstAIPlayer,
            Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null);
        FInt secondPlayerMaxStrategicReserve = GetMaxStrategicReserve(secondAIPlayer,
            Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null);

        bool didSomething = false;
        if (checkForDeploymentFromReserve)
        {
            // Any 70-second tick counts as activity, so its log is written even when nothing was
            // absorbed or grown.
            didSomething = true;
            // Reserve ships whose finite engine health has fallen to or below this value are
            // absorbed, even on planets still allowed to keep them.
            FInt armorPercentThresholdToAllowStoringStrength = FInt.FromParts(0, 300);
            for (int i = 0; i < PlanetsWithActiveDeployments.Count; i++)
            {
                Planet planet = Game.Instance.planets[PlanetsWithActiveDeployments[i]];
                bool allowedToAddFromThisPlanet;
                // This is the same eligibility test the deployment pass uses. It needs an AI-owned
                // command station, enough importance to the AI (very important, or mildly
                // important when the AI type uses its reserve to defend such planets), and a
                // simulated human military strength of at least FromParts(50, 0). A planet that
                // fails loses all of its reserve ships to absorption.
                if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                    allowedToAddFromThisPlanet = false;
                else if (!planet.GetIsAtVeryImportantToTheAI() && (!planet.OrbitalCommandStation.UnitData.Player.AITypeData.UsesStrategicReserveToDefendImportantPlanets || !planet.GetIsAtLeastMildlyImportantToTheAI()))
                    allowedToAddFromThisPlanet = false;
                else if (planet.LastHumanMilitaryStrengthSim < FInt.FromParts(50, 0))
                    allowedToAddFromThisPlanet = false;
                else
                    allowedToAddFromThisPlanet = true;

                // This flag becomes true when a live reserve ship stays on the planet. If no ship
                // stays, the planet leaves the active list.
                bool foundAnyNonStrategicReserveUnit = false;
                for (int j = 0; j < planet.FgPlayerUnits.Count; j++)
                {
                    ForegroundObject fo = planet.FgPlayerUnits[j];
                    // Only AI-owned units, with player number 8 or above, in StrategicReserve
                    // behaviour are considered.
                    if (fo.UnitData.PlayerNumber < 8)
                        continue;
                    if (fo.AIBehaviorType != AIBehaviorType.StrategicReserve)
                        continue;

                    // Units already dying or moving away are neither absorbed again nor counted as
                    // staying.
                    if (fo.ToBeRemoved || fo.ToBeRegeneratedOnAnotherPlanet || fo.Health <= 0) //ignore things already gone
                        continue;

                    // These command-ship and hero types are passed over entirely, so they neither
                    // return strength to the pool nor keep the planet on the active list.
                    switch (fo.UnitData.Immutable.Type)
                    {
                        case ForegroundObjectType.AIFreeAgentBasicCommandShip:
                        case ForegroundObjectType.AIHeroZenithFrigate:
                        case ForegroundObjectType.AIHeroNeinzulFrigate:
                        case ForegroundObjectType.AIHeroSpireFrigate:
                            continue; //never store these
                    }

                    // A unit is absorbed when its planet no longer qualifies, or when it has
                    // finite engine health at or below the threshold. Units with infinite engine
                    // health are absorbed only by the planet test.
                    if (!allowedToAddFromThisPlanet || (fo.UnitData.Immutable.BaseEngineHealth < ForegroundObject.INFINITE_ENGINE_HEALTH && fo.EngineHealthRemaining <= armorPercentThresholdToAllowStoringStrength))
                    {
                        // The unit is killed and its full Strength goes back to its owner's pool,
                        // capped at that player's maximum. Any strength above the cap is lost.
                        fo.Die(DeathCause.AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA, null);
                        if (fo.UnitData.PlayerNumber == firstAIPlayer.Number)
                        {
                            StoredFirstPlayerStrength += fo.UnitData.Strength;
                            if (StoredFirstPlayerStrength > firstPlayerMaxStrategicReserve)
                                StoredFirstPlayerStrength = firstPlayerMaxStrategicReserve;
                        }
                        else if (fo.UnitData.PlayerNumber == secondAIPlayer.Number)
                        {
                            StoredSecondPlayerStrength += fo.UnitData.Strength;
                            if (StoredSecondPlayerStrength > secondPlayerMaxStrategicReserve)
                                StoredSecondPlayerStrength = secondPlayerMaxStrategicReserve;
                        }
                    }
                    else
                    {
                        foundAnyNonStrategicReserveUnit = true;
                    }
                }
                // Removing at i and stepping i back keeps the next planet from being skipped.
                if (!foundAnyNonStrategicReserveUnit)
                {
                    PlanetsWithActiveDeployments.RemoveAt(i);
                    i--;
                    continue;
                }
            }

            //now deploy if any needed
            for (int i = 0; i < 2; i++)
            {
                // Index 0 handles the slot-8 AI and index 1 the slot-9 AI. This loop grows each
                // pool toward its maximum.
                Player player;
                FInt playerMaxStrategicReserve;
                FInt playerCurrentStoredReserve;
                if (i == 0)
                {
                    player = firstAIPlayer;
                    playerMaxStrategicReserve = firstPlayerMaxStrategicReserve;
                    playerCurrentStoredReserve = StoredFirstPlayerStrength;
                }
                else
                {
                    player = secondAIPlayer;
                    playerMaxStrategicReserve = secondPlayerMaxStrategicReserve;
                    playerCurrentStoredReserve = StoredSecondPlayerStrength;
                }

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    tempLogging_StrategicReservesBuffer
                        .Add("*Doing add-to-reserve check for player ").Add(player.Number).Add(Environment.NewLine)
                        .Add("playerMaxStrategicReserve = ").Add(playerMaxStrategicReserve.ReadableString).Add(Environment.NewLine)
                        .Add("playerCurrentStoredReserve = ").Add(playerCurrentStoredReserve.ReadableString).Add(Environment.NewLine);

                FInt strengthMissing = playerMaxStrategicReserve - playerCurrentStoredReserve;

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    tempLogging_StrategicReservesBuffer
                        .Add("strengthMissing = playerMaxStrategicReserve - playerCurrentStoredReserve = ").Add(strengthMissing.ReadableString).Add(Environment.NewLine);

                // Growth stops once the pool is less than one strength point short of its maximum.
                if (strengthMissing < FInt.One)
                    continue;

                // Worked example: with a maximum of 9000 this is 19600 / 9000 * 90 = 196 seconds.
                FInt numberOfSecondsToSpawn196Strength = ((FInt)196 * 100) / playerMaxStrategicReserve * 90;

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    tempLogging_StrategicReservesBuffer
                        .Add("numberOfSecondsToSpawn196Strength = ( ( 196 * 100 ) / playerMaxStrategicReserve ) * 90 = ").Add(numberOfSecondsToSpawn196Strength.ReadableString).Add(Environment.NewLine);

                // This simplifies to maximum * 70 / 9000. For a maximum of 9000 that is 13720 /
                // 196 = 70 per tick, so an empty pool fills in about 9000 game seconds whatever
                // its maximum, apart from fixed-point rounding.
                FInt strengthToSpawn = (FInt)(secondsPerStrategicReserveDeployment * 196) / numberOfSecondsToSpawn196Strength;

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    tempLogging_StrategicReservesBuffer
                        .Add("strengthToSpawn = (FInt)( secondsPerAddToReserveCheck * 196 ) / numberOfSecondsToSpawn196Strength = ")
                        .Add(strengthToSpawn.ReadableString).Add(Environment.NewLine);

                // The last step is trimmed so the pool lands exactly on its maximum.
                if (strengthToSpawn > strengthMissing)
                    strengthToSpawn = strengthMissing;

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    tempLogging_StrategicReservesBuffer
                        .Add("strengthToSpawn = Min(strengthToSpawn,strengthMissing) = ")
                        .Add(strengthToSpawn.ReadableString).Add(Environment.NewLine);

                FInt newReserveStrength;
                if (i == 0)
                {
                    // The assignment updates the field and captures the new value for the log in
                    // one step.
                    newReserveStrength = StoredFirstPlayerStrength += strengthToSpawn;
                }
                else
                {
                    newReserveStrength = StoredSecondPlayerStrength += strengthToSpawn;
                }

                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    tempLogging_StrategicReservesBuffer
                        .Add("new reserve strength for player = ")
                        .Add(newReserveStrength.ReadableString).Add(Environment.NewLine);
            }
        }

        if (checkForAddToReserve)
        {
            // Planets are visited in index order, and each deployment lowers the pool that later
            // planets in the same tick see.
            for (int planetNumber = 0; planetNumber < Game.Instance.planets.Count; planetNumber++)
            {
                Planet planet = Game.Instance.planets[planetNumber];
                // Applies the absorb pass's eligibility tests, and also skips obstacle and offroad
                // planets and planets without a unit rollup.
                if (planet.IsObstacle || planet.IsOffroad)
                    continue;

                if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                    continue;

                if (!planet.GetIsAtVeryImportantToTheAI() && (!planet.OrbitalCommandStation.UnitData.Player.AITypeData.UsesStrategicReserveToDefendImportantPlanets || !planet.GetIsAtLeastMildlyImportantToTheAI()))
                    continue;
                if (planet.LastHumanMilitaryStrengthSim < FInt.FromParts(50, 0))
                    continue;

                PlanetUnitRollup rollup = planet.OrbitalCommandStation.CurrentRollup;
                if (rollup == null)
                    continue;

                int numberOfShipsOnPlanet = rollup.AlliedUnits.Count;
                // Planets with 3500 or more allied units get no new ships;
                // DoStrategicReserveDeployment repeats this test.
                if (numberOfShipsOnPlanet >= 3500)
                    continue; //do not deploy if the planet is already at max defense capacity

                // A null type list means a real deployment at this planet. A true result counts as
                // activity for logging.
                if (DoStrategicReserveDeployment(firstAIPlayer, secondAIPlayer, firstPlayerMaxStrategicReserve, secondPlayerMaxStrategicReserve,
                    planet, null, 0, false, 0,false))
                {
                    didSomething = true;
                }
            }
        }

        // Ticks with no activity write nothing to the log file; whatever GetMaxStrategicReserve
        // buffered is simply cleared.
        if (Game.Instance.GameSettings.EnableAdvancedLogging && didSomething)
        {
            Configuration.WriteToInfoFile("LogicLog_AIMechanic_StrategicReserve.txt", "Strategic Reserve Logic check; Game Time: "
                + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + tempLogging_StrategicReservesBuffer.ToString());
        }


        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();
    }

    /// <summary>
    /// During CPA fill phase the AI can choose to pull ships from its strategic reserve
    /// </summary>
    public List<ForegroundObjectType> DoCPAFillFromStrategicReserve(int MaxRequestedShips, bool IsFirstStageOfCPAFill, int CPATechLevel, bool IsSharkDeployment)
    {
        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();

        Player firstAIPlayer = Game.Instance.players[8];
        Player secondAIPlayer = Game.Instance.players[9];

        FInt firstPlayerMaxStrategicReserve;
        FInt secondPlayerMaxStrategicReserve;
        // A shark deployment uses zero maximums. DoStrategicReserveDeployment then spends
        // MaxRequestedShips as strength without touching either pool.
        if (IsSharkDeployment)
        {
            firstPlayerMaxStrategicReserve = Mat.Zero;
            secondPlayerMaxStrategicReserve = Mat.Zero;
        }
        else
        {
            // The maximums are recomputed on each call, so the combined CPA pool reflects current
            // difficulty and AI progress.
            firstPlayerMaxStrategicReserve = GetMaxStrategicReserve(firstAIPlayer,
                Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null);
            secondPlayerMaxStrategicReserve = GetMaxStrategicReserve(secondAIPlayer,
                Game.Instance.GameSettings.EnableAdvancedLogging ? tempLogging_StrategicReservesBuffer : null);
        }
        // A fresh list is returned on each call; it stays empty when the deployment returns false.
        List<ForegroundObjectType> types = new List<ForegroundObjectType>();
        if (DoStrategicReserveDeployment(firstAIPlayer, secondAIPlayer, firstPlayerMaxStrategicReserve, secondPlayerMaxStrategicReserve,
            null, types, MaxRequestedShips, IsFirstStageOfCPAFill, CPATechLevel, IsSharkDeployment))
        {
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                Configuration.WriteToInfoFile("LogicLog_AIMechanic_StrategicReserve.txt", (IsSharkDeployment ? "Shark Plot" : "Strategic Reserve")
                    + " contributing to CPA; Game Time: "
                    + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + tempLogging_StrategicReservesBuffer.ToString());
        }

        tempLogging_StrategicReservesBuffer.Clear();
        tempLogging_StrategicReservesTypesSpawned.Clear();
        return types;
    }

    /// <summary>
    /// Core routine for both spending paths. With a null type list it buys ships at the given
    /// planet for that planet's AI owner, issuing commands on the host. With a list it picks types
    /// for a CPA from both AIs' buy options and appends them to the list. It sizes a strength
    /// budget, splits it across ship roles, draws random types per role until each share is spent
    /// or the population cap is hit, and deducts the spent strength from the pools.
    /// </summary>
    private bool DoStrategicReserveDeployment(Player firstAIPlayer, Player secondAIPlayer,
        FInt firstPlayerMaxStrategicReserve, FInt secondPlayerMaxStrategicReserve, Planet planet,
        List<ForegroundObjectType> FillThisTypeListForCPAInsteadOfActualDeployment, int MaxRequestedShips,
        bool IsFirstStageOfCPAFill, int CPATechLevel, bool IsSharkDeployment)
    {
        int numberOfShipsOnPlanet;
        int maxTargetPopulation;
        // Planet mode caps the planet at 4000 units, counting ships already present. CPA mode
        // starts from zero and caps at the requested ship count.
        if (FillThisTypeListForCPAInsteadOfActualDeployment == null)
        {
            PlanetUnitRollup rollup = planet.OrbitalCommandStation.CurrentRollup;
            if (rollup == null)
                return false;

            numberOfShipsOnPlanet = rollup.AlliedUnits.Count;
            if (numberOfShipsOnPlanet >= 3500)
                return false; //do not deploy if the planet is already at max defense capacity

            //determine if we have a slightly raised max we want to hit for this planet
            maxTargetPopulation = 4000;
        }
        else
        {
            numberOfShipsOnPlanet = 0;
            maxTargetPopulation = MaxRequestedShips;
        }

        // The cleanup at the end runs only when some role had buyable types, so this reset is what
        // guarantees a clean start.
        for (int i = 0; i < temp_BuyableTypesByRole.Length; i++)
        {
            if (temp_BuyableTypesByRole[i] == null)
                temp_BuyableTypesByRole[i] = new List<ForegroundUnitType>();
            temp_BuyableTypesByRole[i].Clear();
            temp_TargetStrengthPercentageByRole[i] = FInt.Zero;
        }
        temp_TypesToBuy.Clear();

        FInt playerMaxStrategicReserve;
        FInt playerCurrentStoredReserve;
        // CPA mode treats both pools as one combined pool with a combined maximum.
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null)
        {
            playerMaxStrategicReserve = firstPlayerMaxStrategicReserve + secondPlayerMaxStrategicReserve;
            playerCurrentStoredReserve = StoredFirstPlayerStrength + StoredSecondPlayerStrength;
        }
        else if (planet.OrbitalCommandStation.UnitData.PlayerNumber == firstAIPlayer.Number)
        {
            playerMaxStrategicReserve = firstPlayerMaxStrategicReserve;
            playerCurrentStoredReserve = StoredFirstPlayerStrength;
        }
        else
        {
            playerMaxStrategicReserve = secondPlayerMaxStrategicReserve;
            playerCurrentStoredReserve = StoredSecondPlayerStrength;
        }

        FInt strengthToSpawn;
        if (IsSharkDeployment)
        {
            // For sharks the requested ship count is used directly as the strength budget, with no
            // pool or cap involved.
            strengthToSpawn = (FInt)MaxRequestedShips;

            tempLogging_StrategicReservesBuffer
                       .Add("**Doing Shark Plot Contribution to CPA.").Add(Environment.NewLine)
                       .Add("strengthToSpawn = ").Add(strengthToSpawn.ReadableString).Add(Environment.NewLine);
        }
        else
        {
            // Sums the strength of every AI reserve unit already on the planet, including any
            // marked for removal, and counts it against the planet's share.
            FInt existingStrategicReservesStrengthOnPlanet = Mat.Zero;
            if (FillThisTypeListForCPAInsteadOfActualDeployment == null)
            {
                for (int i = 0; i < planet.FgPlayerUnits.Count; i++)
                {
                    ForegroundObject fo = planet.FgPlayerUnits[i];
                    if (fo.UnitData.PlayerNumber < 8)
                        continue;
                    if (fo.AIBehaviorType != AIBehaviorType.StrategicReserve)
                        continue;

                    existingStrategicReservesStrengthOnPlanet += fo.UnitData.Strength;
                }
            }

            FInt maxAllowedReserveDeploymentPercent;
            if (FillThisTypeListForCPAInsteadOfActualDeployment == null)
            {
                // Home planets may hold up to the whole maximum, core AI planets FromParts(0, 300)
                // of it and other planets FromParts(0, 100). CPA fills use FromParts(0, 500) in
                // the first stage and the whole combined maximum afterward.
                if (planet.WasOriginallyHomePlanet)
                    maxAllowedReserveDeploymentPercent = FInt.One;
                else if (planet.IsCoreAIPlanet)
                    maxAllowedReserveDeploymentPercent = FInt.FromParts(0, 300);
                else
                    maxAllowedReserveDeploymentPercent = FInt.FromParts(0, 100);
            }
            else
            {
                if (IsFirstStageOfCPAFill)
                    maxAllowedReserveDeploymentPercent = FInt.FromParts(0, 500); //in the first stage we want to add ships so we can use later
                else
                    maxAllowedReserveDeploymentPercent = FInt.One;
            }

            // Home planets wait until the pool holds a quarter of its maximum; with a maximum of
            // 1000, nothing is sent home below 250 stored.
            if (FillThisTypeListForCPAInsteadOfActualDeployment == null && planet.WasOriginallyHomePlanet
                && playerCurrentStoredReserve < playerMaxStrategicReserve / 4)
            {
                return false; //do not start to fill home planets until the player at least has 25% of his max strategic reserve
            }

            // Worked example: a maximum of 1000 with a share allowing 300 leaves an overflow of
            // 700. With 900 stored, only 200 may be spent, and with 50 already on the planet the
            // 250 wanted is trimmed to 200. A smaller share therefore draws only on stored
            // strength above the maximum minus the allowed amount.
            FInt maxAllowedStrengthForReserve = playerMaxStrategicReserve * maxAllowedReserveDeploymentPercent;
            FInt overflowStrengthThatCannotFitInAllowed = playerMaxStrategicReserve - maxAllowedStrengthForReserve;
            FInt strengthLeftToSpawnUntilMatchStoredReserve = playerCurrentStoredReserve - overflowStrengthThatCannotFitInAllowed;
            strengthToSpawn = maxAllowedStrengthForReserve - existingStrategicReservesStrengthOnPlanet;
            //we cannot deploy more strength than is stored
            if (strengthToSpawn > strengthLeftToSpawnUntilMatchStoredReserve)
                strengthToSpawn = strengthLeftToSpawnUntilMatchStoredReserve;
            //we cannot deploy more strength than is stored
            if (strengthToSpawn > playerCurrentStoredReserve)
                strengthToSpawn = playerCurrentStoredReserve;


            if (strengthToSpawn >= FInt.One && Game.Instance.GameSettings.EnableAdvancedLogging)
                tempLogging_StrategicReservesBuffer
                    .Add("**Doing Strategic Reserve Deployment to ")
                    .Add(FillThisTypeListForCPAInsteadOfActualDeployment == null 
                    ? planet.Name 
                    : IsFirstStageOfCPAFill ? "(Pre-filling CPA)" : "(Post-filling CPA)").Add(Environment.NewLine)
                    .Add("maxAllowedReserveDeploymentPercent = ").Add(maxAllowedReserveDeploymentPercent.ReadableString).Add(Environment.NewLine)
                    .Add("playerMaxStrategicReserve = ").Add(playerMaxStrategicReserve.ReadableString).Add(Environment.NewLine)
                    .Add("playerCurrentStoredReserve = ").Add(playerCurrentStoredReserve.ReadableString).Add(" (")
                      .Add((playerCurrentStoredReserve * 100 / playerMaxStrategicReserve).ReadableString).Add("%)").Add(Environment.NewLine)
                    .Add("existingStrategicReservesStrengthOnPlanet = ").Add(existingStrategicReservesStrengthOnPlanet.ReadableString).Add(Environment.NewLine)
                    .Add("strengthToSpawn = Min(playerCurrentStoredReserve,( playerMaxStrategicReserve * maxAllowedReserveDeploymentPercent ) - existingStrategicReservesStrengthOnPlanet) = ")
                    .Add(strengthToSpawn.ReadableString).Add(Environment.NewLine)
                .Add("maxTargetPopulation = ").Add(maxTargetPopulation).Add(Environment.NewLine)
                .Add("currentPopulation = ").Add(numberOfShipsOnPlanet).Add(Environment.NewLine);
        }

        // With less than one strength point to spend, nothing is deployed and the planet is not
        // added to the active list.
        if (strengthToSpawn < FInt.One)
            return false;

        // From here on the planet is tracked, so the 70-second pass can later absorb its reserve
        // ships.
        if (FillThisTypeListForCPAInsteadOfActualDeployment == null && !PlanetsWithActiveDeployments.Contains(planet.PlanetNumber))
            PlanetsWithActiveDeployments.Add(planet.PlanetNumber);

        int techLevel = firstAIPlayer.AITechLevel;
        if (techLevel < secondAIPlayer.AITechLevel)
            techLevel = secondAIPlayer.AITechLevel;
        // CPA requests use the CPA's tech level; planet deployments use level 5 when asking for
        // buy options.
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null)
            techLevel = CPATechLevel; //cpa tries to enforce techlevels, so give it some help
        else
            techLevel = 5;//since this is not a CPA type request, we can add any type shard regardless of tech level

        // Buy options come from each AI's normal spawn roll at that tech level.
        Buy firstMayBuy = firstAIPlayer.GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, techLevel);
        Buy secondMayBuy = secondAIPlayer.GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, techLevel);

        //figure out who might buy this
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null || planet.OrbitalCommandStation.UnitData.PlayerNumber == firstAIPlayer.Number)
        {
            // Planet mode offers only the owner's types, while CPA mode merges both AIs' types.
            // Contains keeps each type once per role.
            for (int i = 0; i < firstMayBuy.SubTypes.Count; i++)
            {
                ForegroundObjectType type = firstMayBuy.SubTypes[i];
                ForegroundUnitType unitType = DatabaseContent.UnitTypes[(int)type];
                SpecialForcesShipRole role = unitType.Immutable.GetSpecialForcesRole();

                if (!temp_BuyableTypesByRole[(int)role].Contains(unitType))
                    temp_BuyableTypesByRole[(int)role].Add(unitType);
            }
        }
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null || planet.OrbitalCommandStation.UnitData.PlayerNumber == secondAIPlayer.Number)
        {
            for (int i = 0; i < secondMayBuy.SubTypes.Count; i++)
            {
                ForegroundObjectType type = secondMayBuy.SubTypes[i];
                ForegroundUnitType unitType = DatabaseContent.UnitTypes[(int)type];
                SpecialForcesShipRole role = unitType.Immutable.GetSpecialForcesRole();

                if (!temp_BuyableTypesByRole[(int)role].Contains(unitType))
                    temp_BuyableTypesByRole[(int)role].Add(unitType);
            }
        }

        // The CPA role shares give CopperPlatedBastard far more than any other role, while planet
        // deployments spread the shares more evenly. Both sets are rescaled below, so the raw
        // values need not sum to one.
        if (FillThisTypeListForCPAInsteadOfActualDeployment != null)
        {
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.CopperPlatedBastard] = FInt.FromParts(0, 800);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.AntiBomber] = FInt.FromParts(0, 30);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.LongRange] = FInt.FromParts(0, 30);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Gravity] = FInt.FromParts(0, 30);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.DefenseCracker] = FInt.FromParts(0, 30);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Reclamator] = FInt.FromParts(0, 30);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Tractor] = FInt.FromParts(0, 30);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.None] = FInt.FromParts(0, 20);
        }
        else
        {
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.AntiBomber] = FInt.FromParts(0, 333);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.LongRange] = FInt.FromParts(0, 110);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Gravity] = FInt.FromParts(0, 70);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.DefenseCracker] = FInt.FromParts(0, 90);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Reclamator] = FInt.FromParts(0, 70);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.Tractor] = FInt.FromParts(0, 110);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.CopperPlatedBastard] = FInt.FromParts(0, 70);
            temp_TargetStrengthPercentageByRole[(int)SpecialForcesShipRole.None] = FInt.FromParts(0, 157);
        }


        //if we don't have any values for a given role then zero that role out in the targetStrengthPercentageByRole array
        for (SpecialForcesShipRole role = SpecialForcesShipRole.None; (int)role < SpecialForcesRoleCount; role++)
        {
            // Roles that no AI can currently buy get no share, which frees their budget for the
            // others.
            if (temp_BuyableTypesByRole[(int)role].Count <= 0)
                temp_TargetStrengthPercentageByRole[(int)role] = FInt.Zero;
        }

        FInt totalPercentageConfigured = FInt.Zero;
        for (SpecialForcesShipRole role = SpecialForcesShipRole.None; (int)role < SpecialForcesRoleCount; role++)
            totalPercentageConfigured += temp_TargetStrengthPercentageByRole[(int)role];
        // If no role has a buyable type, nothing is bought, yet the method still returns true and
        // the planet stays in the active list.
        if(totalPercentageConfigured > FInt.Zero)
        {
            // A total below one has its shortfall shared in proportion to each remaining share.
            // For example, with two shares of 0.3 left, the spare 0.4 adds 0.2 to each, giving 0.5
            // apiece. A total above one is left as it is.
            FInt spareAmountToRedistribute = FInt.One - totalPercentageConfigured;
            if (spareAmountToRedistribute > FInt.Zero)
            {
                for (SpecialForcesShipRole role = SpecialForcesShipRole.None; (int)role < SpecialForcesRoleCount; role++)
                {
                    FInt addAmount = (temp_TargetStrengthPercentageByRole[(int)role] / totalPercentageConfigured) * spareAmountToRedistribute;
                    if (addAmount <= FInt.Zero)
                        continue;
                    temp_TargetStrengthPercentageByRole[(int)role] += addAmount;

                }
            }

            for (SpecialForcesShipRole role = SpecialForcesShipRole.None; (int)role < SpecialForcesRoleCount; role++)
            {
                // This is a strength budget for the role: its share times strengthToSpawn.
                FInt targetPercent = (temp_TargetStrengthPercentageByRole[(int)role] * strengthToSpawn);
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    tempLogging_StrategicReservesBuffer
                        .Add("allocating ").Add(temp_TargetStrengthPercentageByRole[(int)role].ReadableString)
                        .Add(" out of 1 (").Add(targetPercent.ReadableString).Add(" strength) for role: ").Add(role.ToString()).Add(" , eligible types:");
                    for (int i = 0; i < temp_BuyableTypesByRole[(int)role].Count; i++)
                    {
                        if (i > 0)
                            tempLogging_StrategicReservesBuffer.Add(", ");
                        tempLogging_StrategicReservesBuffer.Add(temp_BuyableTypesByRole[(int)role][i].Immutable.Type.ToString());
                    }
                    tempLogging_StrategicReservesBuffer.Add(Environment.NewLine);
                }


                // Ships are drawn until the budget reaches zero or below, so the last ship may
                // overshoot. A budget of 100 with ships of strength 30 buys four, 120 strength in
                // all.
                while (targetPercent > FInt.Zero)
                {
                    if (numberOfShipsOnPlanet >= maxTargetPopulation)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                            tempLogging_StrategicReservesBuffer
                                .Add(           "Stopping here because expected AI population of planet is now >= 4000")
                                .Add(Environment.NewLine);
                        break; //this whole role is done; the planet is far enough along for now
                    }

                    // Types are drawn uniformly at random from the role's list, using the
                    // simulation's random generator.
                    ForegroundUnitType typeToBuy = temp_BuyableTypesByRole[(int)role]
                        [Game.Instance.GameRandomSim.Next(0, temp_BuyableTypesByRole[(int)role].Count)];
                    temp_TypesToBuy.Add(typeToBuy.Immutable.Type);
                    tempLogging_StrategicReservesTypesSpawned[typeToBuy.Immutable.Type]++;
                    FInt strengthOfBuyOption = typeToBuy.Strength;

                    targetPercent -= strengthOfBuyOption;
                    if (!IsSharkDeployment)
                    {
                        if (FillThisTypeListForCPAInsteadOfActualDeployment != null)
                        {
                            // CPA mode deducts half the ship's strength from each pool, each
                            // clamped at zero. The combined deduction matches the ship's strength
                            // while both pools hold enough.
                            FInt amountToRemove = new FInt() { RawValue = strengthOfBuyOption.RawValue >> 1 };
                            StoredFirstPlayerStrength -= amountToRemove;
                            if (StoredFirstPlayerStrength < 0)
                                StoredFirstPlayerStrength = Mat.Zero;
                            StoredSecondPlayerStrength -= amountToRemove;
                            if (StoredSecondPlayerStrength < 0)
                                StoredSecondPlayerStrength = Mat.Zero;
                            playerCurrentStoredReserve = StoredFirstPlayerStrength + StoredSecondPlayerStrength;
                        }
                        else if (planet.OrbitalCommandStation.UnitData.PlayerNumber == firstAIPlayer.Number)
                        {
                            // Planet mode deducts the full strength from the owner's pool. Because
                            // the pool is clamped at zero, the final overshoot may cost less than
                            // its strength.
                            StoredFirstPlayerStrength -= strengthOfBuyOption;
                            if (StoredFirstPlayerStrength < 0)
                                StoredFirstPlayerStrength = Mat.Zero;
                            playerCurrentStoredReserve = StoredFirstPlayerStrength;
                        }
                        else
                        {
                            StoredSecondPlayerStrength -= strengthOfBuyOption;
                            if (StoredSecondPlayerStrength < 0)
                                StoredSecondPlayerStrength = Mat.Zero;
                            playerCurrentStoredReserve = StoredSecondPlayerStrength;
                        }
                    }

                    // Counts toward the population cap: 4000 on a planet, or the requested number
                    // of ships for a CPA.
                    numberOfShipsOnPlanet++;
                }

                // Once the cap is reached, the remaining roles get nothing this time.
                if (numberOfShipsOnPlanet >= maxTargetPopulation)
                {
                    break; //this planet is far enouth along for now, do not visit other roles
                }
            }

            //finally deduct the buy
            if (FillThisTypeListForCPAInsteadOfActualDeployment == null)
            {
                // The pools were already reduced above wherever this runs. AIBuyShip commands, one
                // per chosen type at the command station's location, are requested only when
                // Game.Instance.IsGameHostNonSim holds.
                for (int i = 0; i < temp_TypesToBuy.Count; i++)
                {
                    if (Game.Instance.IsGameHostNonSim)
                    {
                        GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        gc.Fill(-1, (int)temp_TypesToBuy[i], planet.OrbitalCommandStation.UnitData.PlayerNumber, planet.OrbitalCommandStation.CurrentPlanet.PlanetNumber,
                            planet.OrbitalCommandStation.LocationCenter.X, planet.OrbitalCommandStation.LocationCenter.Y, -460);
                        Game.Instance.RequestGameCommand(gc);
                    }
                }
            }
            else
            {
                // CPA callers receive the chosen types; no ships are spawned here.
                FillThisTypeListForCPAInsteadOfActualDeployment.AddRange(temp_TypesToBuy);
            }

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempLogging_StrategicReservesBuffer.Add("actually bought: ").Add(Environment.NewLine);
                int overallCount = 0;
                FInt overallStrength = Mat.Zero;
                FInt subtypeStrength = Mat.Zero;
                // Each log line reports the count, the unit strength and their product. The grand
                // total can exceed strengthToSpawn because of the per-role overshoot.
                for (int i = 0; i < tempLogging_StrategicReservesTypesSpawned.GetPairCount(); i++)
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = tempLogging_StrategicReservesTypesSpawned.GetPairByIndex(i);
                    overallCount += pair.Value;
                    FInt strengthOfUnitType = DatabaseContent.UnitTypes[(int)pair.Key].Strength;
                    subtypeStrength = pair.Value * strengthOfUnitType;
                    overallStrength += subtypeStrength;
                    tempLogging_StrategicReservesBuffer
                        .Add(pair.Value).Add(" ").Add(pair.Key.ToString()).Add(" @ ").Add(strengthOfUnitType.ReadableString).Add(" each, so total for line = ")
                        .Add(subtypeStrength.ReadableString).Add(Environment.NewLine);
                }
                tempLogging_StrategicReservesBuffer
                    .Add("Grand total: ").Add(overallCount).Add(" ships, ").Add(overallStrength.ReadableString).Add(" strength ").Add(Environment.NewLine);
                // Shark mode leaves the pools untouched, so no remaining-reserve line is logged.
                if (!IsSharkDeployment)
                {
                    tempLogging_StrategicReservesBuffer
                        .Add("Remaining reserve: ").Add(playerCurrentStoredReserve.ReadableString).Add(" out of ")
                        .Add(playerMaxStrategicReserve.ReadableString).Add(" (").Add((playerCurrentStoredReserve * 100 / playerMaxStrategicReserve).ReadableString)
                        .Add("%)").Add(Environment.NewLine);
                }
            }

            //cleanup the lists for next time
            for (int i = 0; i < temp_BuyableTypesByRole.Length; i++)
            {
                // Cleared here so the static lists hold no types between calls.
                temp_BuyableTypesByRole[i].Clear();
                temp_TargetStrengthPercentageByRole[i] = FInt.Zero;
            }
            temp_TypesToBuy.Clear();
        }
        return true;
    }

    /// <summary>
    /// The maximum is FromParts(19, 800) times the total special difficulty modifier, times the AI
    /// type's StrategicReserveMultiplier, times the effective AI progress. Effective progress is
    /// 200 unless the Lazy_AI modifier is on; then it is the AI's effective progress capped at 200.
    /// With equal other factors, a Lazy_AI game at progress 100 has half the maximum of a normal
    /// game.
    /// </summary>
    private FInt GetMaxStrategicReserve(Player ForPlayer, ZenmevelCharacterBuffer LogTarget)
    {
        FInt baseStrengthFactor = FInt.FromParts(19, 800);

        if (LogTarget != null)
            LogTarget.Add("*Computing MaxStrategicReserve for player ")
                .Add(ForPlayer.Number).Add(Environment.NewLine)
            .Add("baseStrengthFactor = ").Add(baseStrengthFactor.ReadableString).Add(Environment.NewLine);

        FInt specialDifficultyFactor = Game.Instance.Options.TotalSpecialDifficultyModifier;

        if (LogTarget != null)
            LogTarget.Add("specialDifficultyFactor = Game.Instance.Options.TotalSpecialDifficultyModifier"
                + " (based on difficulty, homeworld count, handicap) = ").Add(specialDifficultyFactor.ReadableString).Add(Environment.NewLine);

        FInt aiTypeFactor = ForPlayer.AITypeData.StrategicReserveMultiplier;

        if (LogTarget != null)
            LogTarget.Add("aiTypeFactor = ").Add(aiTypeFactor.ReadableString).Add(Environment.NewLine);

        FInt effectiveAIP;
        if (Game.Instance.Options.AIMods[(int)AIModifier.Lazy_AI])
        {
            effectiveAIP = (FInt)ForPlayer.AIProgressionLevelEffective;
            if (effectiveAIP > 200)
                effectiveAIP = (FInt)200;
            if (LogTarget != null)
                LogTarget.Add("effectiveAIP = min(AIP,200) = ").Add(effectiveAIP.ReadableString).Add(Environment.NewLine);
        }
        else
        {
            effectiveAIP = (FInt)200;
            if (LogTarget != null)
                LogTarget.Add("effectiveAIP = (since Lazy-AI is not on, this is always 200; if you don't like that take it up with sample_handle) = ").Add(effectiveAIP.ReadableString).Add(Environment.NewLine);
        }

        FInt maxStrategicReserve = baseStrengthFactor * specialDifficultyFactor * aiTypeFactor * effectiveAIP;
        if (LogTarget != null)
            LogTarget.Add("maxStrategicReserve = baseStrengthFactor * difficultyFactor * aiTypeFactor * effectiveAIP = ").Add(maxStrategicReserve.ReadableString).Add(Environment.NewLine);
        return maxStrategicReserve;
    }

    /// <summary>
    /// Adds at most one alert per AI, when some tracked planet's command station belongs to it,
    /// showing its pool as a whole-number percentage of its maximum. For example, 450 stored of 900
    /// shows "50".
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (PlanetsWithActiveDeployments.Count > 0)
        {
            bool firstAIFound = false;
            bool secondAIFound = false;
            for (int i = 0; i < PlanetsWithActiveDeployments.Count; i++)
            {
                Planet planet = Game.Instance.planets[PlanetsWithActiveDeployments[i]];
                // A tracked planet may have lost its command station, or the station may now
                // belong to a non-AI player; such planets raise no alert.
                if (planet.OrbitalCommandStation == null)
                    continue;
                if (planet.OrbitalCommandStation.UnitData.PlayerNumber < 8)
                    continue;
                if(planet.OrbitalCommandStation.UnitData.PlayerNumber == 8)
                    firstAIFound = true;
                else if (planet.OrbitalCommandStation.UnitData.PlayerNumber == 9)
                    secondAIFound = true;
            }
            if (firstAIFound)
            {
                // The maximum is recomputed here without logging.
                FInt maxStrategicReserveFirstPlayer = GetMaxStrategicReserve(Game.Instance.players[8], null);
                AlertList.Add(new IncomingWaveInfo(
                    string.Format(Language.Current.GetValue("FirstAIStrategicReserveDeployment"),
                    (StoredFirstPlayerStrength * 100 / maxStrategicReserveFirstPlayer).ToDoubleNonSim().ToString("0")), AlertsWindow.WARP_ME, null));
            }
            if (secondAIFound)
            {
                FInt maxStrategicReserveSecondPlayer = GetMaxStrategicReserve(Game.Instance.players[9], null);
                AlertList.Add(new IncomingWaveInfo(
                    string.Format(Language.Current.GetValue("SecondAIStrategicReserveDeployment"),
                    (StoredSecondPlayerStrength * 100 / maxStrategicReserveSecondPlayer).ToDoubleNonSim().ToString("0")), AlertsWindow.WARP_ME, null));
            }
        }
    }

    /// <summary>
    /// Tries to donate the given amount of defensive strength to a player's pool of strategic reserve strength
    /// </summary>
    public FInt ProcessDonationFromReinforcements(Player player, FInt AmountOffered, ZenmevelCharacterBuffer LogTarget)
    {
        // Accepts only what fits under the maximum and returns the accepted amount. For example, a
        // maximum of 500, a balance of 450 and an offer of 100 add 50 and return 50.
        FInt maxStrategicReserve = GetMaxStrategicReserve(player, null);
        FInt balance = Mat.Zero;
        // Players outside slots 8 and 9 have no pool, so their balance reads as zero.
        if (player.Number == 8)
        {
            balance = StoredFirstPlayerStrength;
        }
        else if (player.Number == 9)
        {
            balance = StoredSecondPlayerStrength;
        }

        FInt capacityLeft = maxStrategicReserve - balance;
        // A balance above the maximum, as after the maximum has fallen, gives zero capacity rather
        // than a negative amount.
        if (capacityLeft < 0)
            capacityLeft = Mat.Zero;

        FInt amountToAdd = AmountOffered;
        if (amountToAdd > capacityLeft)
            amountToAdd = capacityLeft;

        if (amountToAdd > Mat.Zero)
        {
            FInt newBalance = Mat.Zero;
            if (player.Number == 8)
            {
                newBalance = StoredFirstPlayerStrength += amountToAdd;
            }
            else if (player.Number == 9)
            {
                newBalance = StoredSecondPlayerStrength += amountToAdd;
            }
            if (LogTarget != null)
                LogTarget.Add(Environment.NewLine).Add("donated ").Add(amountToAdd.ReadableString)
                    .Add(" to this player's strategic reserve, SR balance is now ")
                    .Add(newBalance.ReadableString).Add(" (max is ").Add(maxStrategicReserve.ReadableString).Add(")");
        }
        else
        {
            if (LogTarget != null)
                LogTarget.Add(Environment.NewLine).Add("donated nothing to this player's strategic reserve, because balance (").Add(balance.ReadableString)
                    .Add(") is >= max (").Add(maxStrategicReserve.ReadableString).Add(")");
        }


        return amountToAdd;
    }
}

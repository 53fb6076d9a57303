/*
 * Keeps the list of off-road scenarios for the running game and everything derived from it. It
 * saves and loads that list, ticks each scenario once per game second, counts wins, losses and
 * conclusions by type, and hands out rewards. Rewards come from GiveSuccessRewards, or from
 * champion level-ups under the alternate progression option, and become hull, module-line and
 * fortress unlocks that Helper_DoTechUnlockForAllHumanPlayers applies to every non-AI player. All
 * access goes through the single Instance. The scenario list and the session list of spawned
 * starbases are the shared state: map generation adds scenarios, PerformClearEntireGameLogic
 * empties the state, and loading appends saved scenarios.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Linq;

public class OffroadScenarioLogic
{
    /// <summary>
    /// The private constructor below makes this the only instance; the static helpers in this class
    /// read and write state through it.
    /// </summary>
    public static readonly OffroadScenarioLogic Instance = new OffroadScenarioLogic();
    private OffroadScenarioLogic()
    {

    }

    /// <summary>
    /// Static, so it is shared across games. When true, GiveSuccessRewards grants every race, mark
    /// 4, fifty module lines, fifty fortress techs and a hundredfold experience base, and
    /// GetUnlockStateOfNonHumanHulls reports every race as unlocked. GiveSuccessRewards turns it on
    /// itself when the scenario being rewarded is the one set in TESTING_THIS_SCENARIO_TYPE.
    /// </summary>
    public static bool DEBUG_GIVE_EVERYTHING = false;
    /// <summary>
    /// Thresholds on concluded scenarios, won or lost, read by
    /// GetHighestChampionMarkThatShouldBeRewarded: below 1 gives mark 1, below 4 gives mark 2,
    /// below 8 gives mark 3, and anything higher gives mark 4.
    /// </summary>
    public const int DO_NOT_GRANT_DESTROYER_UNTIL_COMPLETED_SCENARIO_COUNT = 1;
    public const int DO_NOT_GRANT_CRUISER_UNTIL_COMPLETED_SCENARIO_COUNT = 4;
    public const int DO_NOT_GRANT_BATTLESHIP_UNTIL_COMPLETED_SCENARIO_COUNT = 8;

    /// <summary>
    /// Written first by SerializeScenarioDataTo. DeserializeScenarioDataFrom reads fields added
    /// later only when the stored version is high enough, so older saves still load; raising this
    /// value needs a matching gated read.
    /// </summary>
    private const int SCENARIO_DATA_VERSION = 11;
    /// <summary>
    /// Saved from data version 10 on and reset to false when the game is cleared.
    /// </summary>
    public bool AllowDuplicateScenarios = false;
    /// <summary>
    /// Both magnitude counters are saved from data version 11 on and reset to zero when the game is
    /// cleared; loading an older save leaves them as they were.
    /// </summary>
    public int TotalAlternateChampionUnlockMagnitude = 0;
    public int SpentAlternateChampionUnlockMagnitude = 0;

    /// <summary>
    /// Kept in insertion order from map generation or loading; every lookup here that returns a
    /// single scenario takes the first match in this order.
    /// </summary>
    private readonly List<OffroadScenario> ScenariosInCurrentGame = new List<OffroadScenario>();
    
    /// <summary>
    /// Starbase types already spawned by the alternate progression this session, so the same type
    /// is not spawned twice. It is cleared with the game but not serialized, so after a load only
    /// the planet check in the spawning method stops repeats.
    /// </summary>
    private List<ForegroundObjectType> OtherSplinterFactionsGrantedThisSession = new List<ForegroundObjectType>();

    public void SerializeScenarioDataTo(ZenmevelSerializationBuffer Buffer)
    {
        // The write order here is the read order in DeserializeScenarioDataFrom: version, count,
        // each scenario, the duplicate flag, then the two magnitudes.
        Buffer.Add(SCENARIO_DATA_VERSION);
        Buffer.AddDelimiterAnd(this.ScenariosInCurrentGame.Count);
        for (int i = 0; i < this.ScenariosInCurrentGame.Count; i++)
        {
            // Each scenario writes its own fields after a delimiter; the count written above tells
            // the reader how many scenarios to expect.
            Buffer.AddDelimiter();
            this.ScenariosInCurrentGame[i].SerializeTo(Buffer);
        }
        Buffer.AddDelimiterAnd(this.AllowDuplicateScenarios);
        Buffer.AddDelimiterAnd(this.TotalAlternateChampionUnlockMagnitude);
        Buffer.AddDelimiterAnd(this.SpentAlternateChampionUnlockMagnitude);
    }
    public void DeserializeScenarioDataFrom(ZenmevelDeserializationBuffer InputBuffer)
    {
        // The stored version is also passed to each scenario so it can read its own older layouts.
        int version = InputBuffer.ReadInt32();
        int scenarioCount = InputBuffer.ReadInt32();
        // Appends to the existing list rather than replacing it; PerformClearEntireGameLogic is
        // what empties the list.
        for (int i = 0; i < scenarioCount; i++)
            this.ScenariosInCurrentGame.Add(OffroadScenario.DeserializeFrom(InputBuffer, version));
        // A save below version 10 stops after the scenarios, version 10 adds the duplicate flag,
        // and version 11 adds the two magnitudes; any field not present keeps its current value.
        if (version >= 10)
            this.AllowDuplicateScenarios = InputBuffer.ReadBool();
        if (version >= SCENARIO_DATA_VERSION)
        {
            this.TotalAlternateChampionUnlockMagnitude = InputBuffer.ReadInt32();
            this.SpentAlternateChampionUnlockMagnitude = InputBuffer.ReadInt32();
        }
    }

    public void PerformPerGameSecondLogic()
    {
        // The flavor journal entry is created at most once, because the existence check turns
        // later seconds into no-ops. Which of the two entries appears depends on whether the
        // ChampionAltProgress option is above zero.
        if (Instance.GetDoesGameHaveAnyChampionPlayers())
        {
            if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionAltProgress] > 0)
            {
                if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.Flavor_StartingWithAShadowShip_Alternate))
                    JournalEntry.GenerateNewJournalEntry(JournalEntryType.Flavor_StartingWithAShadowShip_Alternate);
            }
            else
            { 
                if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.Flavor_StartingWithAShadowShip))
                    JournalEntry.GenerateNewJournalEntry(JournalEntryType.Flavor_StartingWithAShadowShip);
            }
        }
            
        // Every scenario is ticked each second, including ones already concluded; each scenario
        // decides for itself what to do.
        for (int i = 0; i < this.ScenariosInCurrentGame.Count; i++)
        {
            this.ScenariosInCurrentGame[i].PerformPerGameSecondLogic();
        }
    }
    public void PerformClearEntireGameLogic()
    {
        // Resets everything this instance holds for a game, including the session list of spawned
        // starbases.
        this.ScenariosInCurrentGame.Clear();
        this.AllowDuplicateScenarios = false;
        this.TotalAlternateChampionUnlockMagnitude = 0;
        this.SpentAlternateChampionUnlockMagnitude = 0;
        this.OtherSplinterFactionsGrantedThisSession.Clear();

    }
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        // Each scenario appends its own alerts to the shared list, in list order.
        for (int i = 0; i < this.ScenariosInCurrentGame.Count; i++)
        {
            this.ScenariosInCurrentGame[i].CheckForAlertsToAdd(AlertList);
        }
    }


    public OffroadScenarioTypeData PickRandomScenarioTypeData(MersenneTwister Random, bool IsForPreGame)
    {
        // FillWorkingList rebuilds a shared static list on every call, so its contents hold only
        // until the next fill; an empty list yields null instead of a pick.
        OffroadScenarioTypeData.FillWorkingList(IsForPreGame);
        if (OffroadScenarioTypeData.WorkingList.Count <= 0)
            return null;
        return OffroadScenarioTypeData.WorkingList[Random.Next(0, OffroadScenarioTypeData.WorkingList.Count)];
    }

    /// <summary>
    /// ONLY call this from within map generation.
    /// </summary>
    public OffroadScenario MapGenOnly_CreateNewScenario(OffroadScenarioType Type)
    {
        // Adds the new scenario to the game list as well as returning it, so it is saved and
        // ticked from then on; duplicate types are not checked here.
        OffroadScenario newScenario = OffroadScenario.Create(Type);
        this.ScenariosInCurrentGame.Add(newScenario);
        return newScenario;
    }

    public OffroadScenario GetScenarioContainingPlanet(Planet Planet)
    {
        // A null planet returns null; otherwise the result is the first scenario whose involved
        // planet numbers include this planet, or null when none does.
        if (Planet == null) return null;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (!scenario.InvolvedPlanetIDs.Contains(Planet.PlanetNumber)) continue;
            return scenario;
        }
        return null;
    }

    public bool GetDoesGameAlreadyHaveScenarioOfType(OffroadScenarioType Type)
    {
        // True as soon as any scenario of the type exists, whatever its progress.
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (scenario.TypeData.Type != Type) continue;
            return true;
        }
        return false;
    }
    public bool GetDoesGameHaveAnyChampionPlayers()
    {
        // Without the expansion flag at index 4 there are no champions at all. Otherwise one
        // non-AI player in the FreeAgent or NormalAndFreeAgent role is enough; hero ships are not
        // checked here, unlike in GetNumberOfChampionsInGame.
        if (!Game.Instance.Options.EnabledExpansions[4]) return false;
        foreach (Player player in Game.Instance.players)
        {
            if (player.Type == PlayerType.AI) continue;
            if (player.HumanPlayerRole != HumanPlayerRole.FreeAgent && player.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent) continue;
            return true;
        }
        return false;
    }

    public int GetNumberOfScenariosCompletedSuccessfully()
    {
        // Counts only wins; scenarios that were lost or are still running are skipped.
        int count = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (!scenario.GetHasBeenCompletedSuccessfully()) continue;
            count++;
        }
        return count;
    }

    public int GetNumberOfScenariosOfTypeCompletedSuccessfully(OffroadScenarioType Type)
    {
        // A cutoff of -1 switches off the time filter in the overload below.
        return this.GetNumberOfScenariosOfTypeCompletedSuccessfully(Type, -1); //do not restrict by concluded times
    }
    public int GetNumberOfScenariosOfTypeCompletedSuccessfully(OffroadScenarioType Type, int OnlyCountIfConcludedBeforeGameSecond)
    {
        int count = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (scenario.TypeData.Type != Type) continue;
            if (!scenario.GetHasBeenCompletedSuccessfully()) continue;
            // Scenarios concluded exactly at the cutoff still count because the test is strictly
            // greater: with cutoff 300, one concluded at 300 counts and one at 301 does not. Any
            // negative cutoff disables the check.
            if (OnlyCountIfConcludedBeforeGameSecond >= 0 && scenario.GameSecondConcluded > OnlyCountIfConcludedBeforeGameSecond) continue;
            count++;
        }
        return count;
    }

    public int GetNumberOfScenariosOfTypeCompletedUnsuccessfully(OffroadScenarioType Type)
    {
        // Counts losses only, after filtering by type.
        int count = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (scenario.TypeData.Type != Type) continue;
            if (!scenario.GetHasBeenCompletedUnsuccessfully()) continue;
            count++;
        }
        return count;
    }
    public int GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully()
    {
        // Counts concluded scenarios of any type, won or lost; this is the figure the mark
        // thresholds use.
        int count = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (!scenario.GetHasBeenCompletedSuccessfully() && !scenario.GetHasBeenCompletedUnsuccessfully()) continue;
            count++;
        }
        return count;
    }

    public int GetGameSecondOfConclusionOfScenarioType(OffroadScenarioType Type)
    {
        // Returns the conclusion second of the first concluded scenario of the type in list order,
        // skipping ones still running, or -1 when none has concluded.
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (scenario.TypeData.Type != Type) continue;
            if (!scenario.GetHasBeenCompletedUnsuccessfully() && !scenario.GetHasBeenCompletedSuccessfully()) continue; //don't even check if it is incomplete
            return scenario.GameSecondConcluded;
        }
        return -1;
    }
    public int GetGameSecondOfStartingOfScenarioType(OffroadScenarioType Type)
    {
        // Returns the start second of the first scenario of the type that has one; a negative
        // start second counts as not started, and -1 means none has started.
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (scenario.TypeData.Type != Type) continue;
            if (scenario.GameSecondStarted < 0) continue; //ignore if it doesn't have a start time
            return scenario.GameSecondStarted;
        }
        return -1;
    }

    public int GetNumberOfScenariosGenerated()
    {
        // Placeholder scenarios whose type is ScenarioNotYetSelected are not counted as generated.
        int count = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (scenario.TypeData.Type == OffroadScenarioType.ScenarioNotYetSelected) continue;
            count++;
        }
        return count;
    }
    public int GetNumberOfScenariosGeneratedOfType(OffroadScenarioType Type)
    {
        // Counts every scenario of the type regardless of its state; passing
        // ScenarioNotYetSelected counts placeholders.
        int count = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (scenario.TypeData.Type != Type) continue;
            count++;
        }
        return count;
    }
    public bool GetHasThisTypeOfScenarioBeenCompleted(OffroadScenarioType Type)
    {
        // True if any scenario of the type has concluded, won or lost.
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (!scenario.GetHasBeenCompletedSuccessfully() && !scenario.GetHasBeenCompletedUnsuccessfully()) continue;
            if (scenario.TypeData.Type != Type) continue;
            return true;
        }
        return false;
    }



    public TechType GetNewModuleLineToOpenAsSuccessReward(MersenneTwister Random, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        // Builds the candidate pool from the race flags, and each tech is added under exactly one
        // condition, so none appears twice. With only the Spire flag set, the pool is the
        // polarizer, impulse reaction, translocator, photon lance, rail cluster, rail cannon,
        // plasma siege cannon and tachyon pulse emitter unlocks. With all flags false it is empty
        // and the result is None.
        List<TechType> possibs = new List<TechType>();
        // The three hero bay modules are offered if any of the human, Zenith or Neinzul flags is
        // set, but not for Spire alone.
        if (IncludeHumanStuff || IncludeNeinzulStuff || IncludeZenithStuff)
        {
            //hero weapons to all
            possibs.Add(TechType.UnlockHeroBomberBayModule);
            possibs.Add(TechType.UnlockHeroSlicerBayModule);
            possibs.Add(TechType.UnlockHeroInterceptorBayModule);
        }
        if (IncludeHumanStuff)
        {
            possibs.Add(TechType.UnlockHeroHeavyBeamModule);
        }
        if (IncludeHumanStuff || IncludeZenithStuff)
        {
            possibs.Add(TechType.UnlockHeroFlakModule);
        }
        if (IncludeZenithStuff)
        {
            possibs.Add(TechType.UnlockHeroHeatBeamModule);
        }
        if (IncludeZenithStuff || IncludeNeinzulStuff)
        {
            possibs.Add(TechType.UnlockHeroAcidJetModule);
        }
        if (IncludeZenithStuff || IncludeSpireStuff)
        {
            possibs.Add(TechType.UnlockHeroPolarizerModule);
        }
        if (IncludeZenithStuff || IncludeSpireStuff)
        {
            possibs.Add(TechType.UnlockHeroImpulseReactionModule);
        }
        if (IncludeZenithStuff || IncludeHumanStuff)
        {
            possibs.Add(TechType.UnlockHeroParalyzerModule);
        }
        if (IncludeNeinzulStuff || IncludeHumanStuff)
        {
            possibs.Add(TechType.UnlockHeroNanosubverterModule);
        }
        if (IncludeNeinzulStuff)
        {
            possibs.Add(TechType.UnlockHeroInsanityInducerModule);
        }
        if (IncludeNeinzulStuff || IncludeHumanStuff)
        {
            possibs.Add(TechType.UnlockHeroDoomAcceleratorModule);
        }
        if (IncludeNeinzulStuff || IncludeSpireStuff)
        {
            possibs.Add(TechType.UnlockHeroTranslocatorModule);
        }
        if (IncludeSpireStuff)
        {
            possibs.Add(TechType.UnlockHeroPhotonLanceModule);
        }
        if (IncludeSpireStuff || IncludeZenithStuff)
        {
            possibs.Add(TechType.UnlockHeroRailClusterModule);
        }
        if (IncludeSpireStuff || IncludeHumanStuff)
        {
            possibs.Add(TechType.UnlockHeroRailCannonModule);
        }
        if (IncludeSpireStuff)
        {
            possibs.Add(TechType.UnlockHeroPlasmaSiegeCannonModule);
        }

        // The projected shadow unlocks share the same pool, so they compete with the weapon
        // modules for each pick.
        if (IncludeHumanStuff)
        {
            possibs.Add(TechType.UnlockProjectedShadowAttackBooster);
        }
        if (IncludeZenithStuff || IncludeSpireStuff)
        {
            possibs.Add(TechType.UnlockProjectedShadowTachyonPulseEmitter);
        }
        if (IncludeNeinzulStuff)
        {
            possibs.Add(TechType.UnlockProjectedShadowDecoy);
        }

        // The helper filters out anything already owned or lacking its prerequisite, so repeated
        // calls work through the pool until it runs dry and returns None.
        return this.Helper_GetRandomEligibleTechFrom(Random, possibs);
    }
    public TechType GetNewNonChampionTechToOpenAsSuccessReward(MersenneTwister Random, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        // Only Zenith, Neinzul and Spire fortress unlocks exist here; the human flag adds nothing,
        // so a call with only human stuff always gets None.
        List<TechType> possibs = new List<TechType>();
        if (IncludeZenithStuff)
        {
            possibs.Add(TechType.UnlockModularZenithFortress);
        }
        if (IncludeNeinzulStuff)
        {
            possibs.Add(TechType.UnlockModularNeinzulFortress);
        }
        if (IncludeSpireStuff)
        {
            possibs.Add(TechType.UnlockModularSpireFortress);
        }

        return this.Helper_GetRandomEligibleTechFrom(Random, possibs);
    }
    private TechType Helper_GetRandomEligibleTechFrom(MersenneTwister Random, List<TechType> PossibleTechTypes)
    {
        // Shuffles the caller's list in place three times with the same generator. Each shuffle
        // advances the generator, so the outcome depends on how many draws came before from the
        // same seed.
        Configuration.Randomize(PossibleTechTypes, Random);
        Configuration.Randomize(PossibleTechTypes, Random);
        Configuration.Randomize(PossibleTechTypes, Random);
        // Returns the first shuffled tech that no human player owns yet and whose prerequisite, if
        // any, some human player already owns. A tech with a missing prerequisite is only skipped
        // for now and can be picked by a later call once the prerequisite is granted; None when
        // nothing qualifies.
        foreach (TechType possib in PossibleTechTypes)
        {
            if (this.GetDoPlayersHaveTechAlready(possib)) continue;
            Tech tech = DatabaseContent.TechPrototypes[(int)possib];
            if (tech.Prerequisite != TechType.None && !this.GetDoPlayersHaveTechAlready(tech.Prerequisite)) continue;
            return possib;
        }
        return TechType.None;
    }

    public bool GetDoPlayersHaveTechAlready(TechType TechType)
    {
        // True if any non-AI player has unlocked the tech, so ownership is pooled across all human
        // players.
        foreach (Player p in Game.Instance.players)
        {
            if (p.Type == PlayerType.AI) continue;
            if (!p.UnlockedTechTypes.Contains(TechType)) continue;
            return true;
        }
        return false;
    }
    public void GrantBonusExperienceToAllChampions(int XP)
    {
        // The highest level is taken before the grant so the level-up check below sees every level
        // this grant crosses.
        int maxExpBeforeIncrement = this.GetHighestLevelOfChampion();
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            Player p = Game.Instance.players[i];
            if (p.Type == PlayerType.AI) continue;
            // Players who should not receive experience are skipped here, while
            // GetHighestLevelOfChampion still looks at every non-AI player.
            if (!p.GetShouldReceiveExperiencePoints()) continue;
            p.GainExperience(XP);
        }


        // Level-up rewards apply only when the ChampionAltProgress option is above zero.
        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionAltProgress] > 0 )
            AltProgress_CheckForLevelUpReward( maxExpBeforeIncrement );
    }
    private void AltProgress_CheckForLevelUpReward(int previousLevel)
    {
        // Walks every level from the one after previousLevel up to the current highest, so a jump
        // from level 3 to 11 fires the rewards for 4, 6, 8 and 10 in that order. Levels not
        // listed, and levels above 100, give nothing. Because only levels above previousLevel are
        // handled, one grant never repeats a reward crossed before it.
        int levelNow = this.GetHighestLevelOfChampion();
        // The option value also acts as a difficulty gate. The splinter spawn at 19 needs at least
        // 2 and the fortress at 16 needs 3. The fortress at 40 and the spawn at 43 need 4, and the
        // spawns at 8, 34 and 61 and the fortress at 58 need 5.
        int altProgressionDifficulty = Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionAltProgress];

        for ( int l = previousLevel + 1; l <= levelNow; l++ )
        {
            switch ( l )
            {
                // Module lines come at 2, 6, 13, 22, 28, 37, 46 and 55, then every third level
                // from 64 to 100; a new hull race comes at 4, 25 and 49, and a new hull mark at
                // 10, 31 and 52.
                case 2:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 4:
                    AltProgress_TryGrantHullRace(l);
                    break;
                case 6:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 8:
                    if (altProgressionDifficulty >= 5)
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld(l);
                    break;
                case 10:
                    // The argument is the mark to reach, not the level: level 10 opens mark 2,
                    // level 31 mark 3 and level 52 mark 4.
                    AltProgress_TryGrantHullSize(2);
                    break;
                case 13:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 16:
                    if ( altProgressionDifficulty >= 3 ) 
                        AltProgress_GrantOneRandomModFortType(l); 
                    break;
                case 19:
                    if (altProgressionDifficulty >= 2 )
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld(l);
                    break;
                case 22:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 25:
                    AltProgress_TryGrantHullRace(l);
                    break;
                case 28:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 31:
                    AltProgress_TryGrantHullSize(3);
                    break;
                case 34:
                    if (altProgressionDifficulty >= 5 )
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld(l);
                    break;
                case 37:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 40:
                    if (altProgressionDifficulty >= 4 )
                        AltProgress_GrantOneRandomModFortType(l);  
                    break;
                case 43:
                    if (altProgressionDifficulty >= 4 )
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld(l);
                    break;
                case 46:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 49:
                    AltProgress_TryGrantHullRace(l);
                    break;
                case 52:
                    AltProgress_TryGrantHullSize(4);
                    break;
                case 55:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
                case 58:
                    if ( altProgressionDifficulty >= 5)
                        AltProgress_GrantOneRandomModFortType(l);   
                    break;
                case 61:
                    if ( altProgressionDifficulty >= 5)
                        AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld(l);
                    break;
                case 64:
                case 67:
                case 70:
                case 73:
                case 76:
                case 79:
                case 82:
                case 85:
                case 88:
                case 91:
                case 94:
                case 97:
                case 100:
                    AltProgress_TryToGrantNewModuleLine(l);
                    break;
            }
        }
    }
    public void GrantBonusKnowledgeToAllNonChampions(int Knowledge)
    {
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            Player p = Game.Instance.players[i];
            if (p.Type == PlayerType.AI) continue;
            if (!p.GetShouldReceiveKnowledge()) continue;
            // Knowledge is added straight to each eligible human player's stored pool.
            p.StoredKnowledge += Knowledge;
        }

        //Secret Alternate Progression
        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionAltProgress] > 0)
            Instance.GrantBonusExperienceToAllChampions(Knowledge * Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionAltProgress]);
    }

    public void AltProgress_TryGrantHullRace(int ForLevel)
    {
        // Seeding from the level plus half the map seed makes the draw repeatable, so the same
        // level on the same map, with the same races still locked, picks the same race. The other
        // level-based reward methods use the same seed formula.
        MersenneTwister r = new MersenneTwister(ForLevel + (Game.Instance.MapRandomSeed >> 1));
        int highestMark = this.GetHighestChampionMarkUnlocked();

        bool zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls(out zenithHullsUnlocked, out neinzulHullsUnlocked, out spireHullsUnlocked);

        // Codes 1, 2 and 3 stand for Zenith, Neinzul and Spire in the switch below. Only races
        // with no hull unlocked are candidates, and at most one of them is opened.
        List<int> lockedRaces = new List<int>();
        if (!zenithHullsUnlocked) lockedRaces.Add(1);
        if (!neinzulHullsUnlocked) lockedRaces.Add(2);
        if (!spireHullsUnlocked) lockedRaces.Add(3);
        if (lockedRaces.Count > 0)
        {
            switch (lockedRaces[r.Next(0, lockedRaces.Count)])
            {
                case 1:
                    zenithHullsUnlocked = true;
                    break;
                case 2:
                    neinzulHullsUnlocked = true;
                    break;
                case 3:
                    spireHullsUnlocked = true;
                    break;
            }
        }

        // Unlocks human hulls and every open race, including the new one, up to the mark already
        // reached, so the new race catches up with the others. When every race was already open,
        // this still fills any missing hulls up to that mark.
        Instance.UnlockAllLockedHullsOfTheseRacesUpToThisMark(true, zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked, highestMark);
    }
    public void AltProgress_TryGrantHullSize(int NewMarkLevel)
    {
        bool zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls(out zenithHullsUnlocked, out neinzulHullsUnlocked, out spireHullsUnlocked);

        // Raises the mark for human hulls and for races already open, without opening a new race.
        Instance.UnlockAllLockedHullsOfTheseRacesUpToThisMark( true, zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked, NewMarkLevel );
    }

    /// <summary>
    /// Will never get more than one module line per call.
    /// </summary>
    private static void AltProgress_TryToGrantNewModuleLine(int ForLevel)
    {
        MersenneTwister r = new MersenneTwister(ForLevel + (Game.Instance.MapRandomSeed >> 1));

        bool zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls(out zenithHullsUnlocked, out neinzulHullsUnlocked, out spireHullsUnlocked);
        // Human modules are always eligible, and other races' modules only once their hulls are
        // unlocked. Only one pick is made, and a None result grants nothing.
        TechType moduleLine = Instance.GetNewModuleLineToOpenAsSuccessReward(r, true, zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked);
        if (moduleLine != TechType.None)
            Instance.Helper_DoTechUnlockForAllHumanPlayers(moduleLine, true, false); 
    }

    /// <summary>
    /// Will never grant more than one random mod fort type.
    /// </summary>
    private void AltProgress_GrantOneRandomModFortType(int ForLevel)
    {
        MersenneTwister r = new MersenneTwister(ForLevel + (Game.Instance.MapRandomSeed >> 1));

        // All four race flags are set, so every still-locked fortress unlock is a candidate.
        // Passing false for IsHeroTech routes the message to players who start with a human home
        // command station.
        TechType fort = this.GetNewNonChampionTechToOpenAsSuccessReward(r, true, true, true, true);
        if (fort != TechType.None)
            this.Helper_DoTechUnlockForAllHumanPlayers(fort, false, false);
    }
    /// <summary>
    /// Will never grant more than one random splinter faction.
    /// </summary>
    private void AltProgress_SpawnOneRandomSplinterFactionOnFirstPlayerHomeworld(int ForLevel)
    {
        MersenneTwister r = new MersenneTwister(ForLevel + (Game.Instance.MapRandomSeed >> 1));

        // These are the five candidate allied starbase types; at most one is spawned per call.
        List<ForegroundObjectType> possibs = new List<ForegroundObjectType>();
        possibs.Add(ForegroundObjectType.HumanMinerStarbaseLarge);
        possibs.Add(ForegroundObjectType.HumanResistanceStarbaseLarge);
        possibs.Add(ForegroundObjectType.ZenithRefugeeStarbaseLarge);
        possibs.Add(ForegroundObjectType.NeinzulMournerStarbaseLarge);
        possibs.Add(ForegroundObjectType.GraySpireStarbaseLarge);

        // The starbase is placed at the human home command station. Without that station or its
        // planet nothing happens, the session list is not updated, and that level's reward is not
        // retried later.
        ForegroundObject cc = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        if (cc == null) return;
        Planet planet = cc.CurrentPlanet;
        if (planet == null) return;

        List<ForegroundObjectType> trimmed = new List<ForegroundObjectType>();
        for (int i = 0; i < possibs.Count; i++)
        {
            ForegroundObjectType ft = possibs[i];
            // A type already present on the planet, or already spawned this session, is left out;
            // when all five are excluded the call ends without a message.
            if (planet.GetCountOfType(ft) > 0) continue; //we won't do more than 1
            if (OtherSplinterFactionsGrantedThisSession.Contains(ft)) continue; //we won't do more than 1
            trimmed.Add(ft);
        }
        if (trimmed.Count <= 0) return; //we're done

        ForegroundObjectType finalPick = trimmed[r.Next(0, trimmed.Count)];
        ForegroundUnitTypeImmutable unittype = DatabaseContent.ImmutableUnitTypes[(int)finalPick];

        int systemAIID = -97;
        // Only the non-simulating host issues the buy command, which then goes through the game
        // command queue. Every machine that runs this method still records the pick and shows the
        // message.
        if (Game.Instance.IsGameHostNonSim)
        {
            GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
            // The command puts the starbase under the home station owner's control, at the
            // station's center position on its planet.
            command.Fill(new object[] { -1,
                                        (int)finalPick,
                                        cc.UnitData.Player.Number,                          //new owner
                                        planet.PlanetNumber,
                                        cc.LocationCenter.X,
                                        cc.LocationCenter.Y,
                                        systemAIID  });
            Game.Instance.RequestGameCommand(command);
        }
        OtherSplinterFactionsGrantedThisSession.Add(finalPick);

        // The message text comes from the localized key, with the unit type name and planet name
        // filled in.
        ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( string.Empty, string.Format( Language.Current.GetValue( "AltProgressAlliedStarbaseSpawn" ), unittype.TypeName, planet.Name ), FontType.ChatText, ColorMath.Gold) );
    }

    public int GetFoldoutCountControlledByPlayer(ForegroundObjectType Type, Player Player)
    {
        // A null player gives zero, and only successfully completed scenarios contribute their
        // foldouts.
        if (Player == null) return 0;
        int count = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            if (!scenario.GetHasBeenCompletedSuccessfully()) continue;
            count += scenario.GetFoldoutCountControlledByPlayer(Type, Player);
        }
        return count;
    }

    public FInt GetGeneralOffroadScenarioDifficultyMultiplier()
    {
        // The result is One plus wins times FromParts(0, 100), plus FromParts(0, 350) for each
        // live champion beyond the first, all multiplied by a factor for the highest unlocked
        // mark. For example, 2 wins, 3 live champions and mark 3 give (One + 2×FromParts(0,100) +
        // 2×FromParts(0,350)) × FromParts(2,200).
        FInt baseOne = Mat.One; //base
        int championCount = this.GetNumberOfChampionsInGame();
        int offroadscenariosWon = this.GetNumberOfScenariosCompletedSuccessfully();
        // When a real scenario type is set for testing, wins come from that type's test setting
        // and the mark is forced to 3, but the champion count stays live.
        if (OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected
            && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.Length)
        {
            offroadscenariosWon = OffroadScenarioTypeData.Lookup[(int)OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE].TestOnly_BalanceTestAssumeThisManyPreviousWins;
        }
        baseOne += offroadscenariosWon * FInt.FromParts(0, 100); //add a little bit for each previous win
        if (championCount > 1)
            baseOne += (championCount - 1) * FInt.FromParts(0, 350); //for each new guy, add a good number

        int highestChampionMark = this.GetHighestChampionMarkUnlocked();
        if (OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected
            && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.Length)
        {
            highestChampionMark = 3;
        }

        // Mark 1, or any value outside 2 to 4, leaves the base unchanged.
        switch (highestChampionMark)
        {
            case 1:
                break;
            case 2:
                baseOne *= FInt.FromParts(1, 600);
                break;
            case 3:
                baseOne *= FInt.FromParts(2, 200);
                break;
            case 4:
                baseOne *= FInt.FromParts(2, 800);
                break;
        }

        return baseOne;
    }
    public int GetNumberOfChampionsInGame()
    {
        int champions = 0;
        foreach (Player player in Game.Instance.players)
        {
            // Only ships that currently sit on a planet count, summed over all players in the two
            // free-agent roles; two such players with two and one live hero ships give 3.
            if (player.HumanPlayerRole != HumanPlayerRole.FreeAgent && player.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
                continue; //ignore non-free-agents, non-players, and anyone not in the scenario at all this round

            for ( int j = 0; j < player.HumanHeroShips.Count; j++ )
            {
                ForegroundObject fo = player.HumanHeroShips[j];
                if (fo.CurrentPlanet == null) continue; //ignore dead ships

                champions++;
            }
        }
        return champions;
    }
    public int GetHighestChampionMarkThatShouldBeRewarded()
    {
        // Counts losses as well as wins: 0 concluded gives mark 1, 1 to 3 give mark 2, 4 to 7 give
        // mark 3, and 8 or more give mark 4.
        int completedScenarios = this.GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully();
        if (completedScenarios < DO_NOT_GRANT_DESTROYER_UNTIL_COMPLETED_SCENARIO_COUNT) return 1;
        else if (completedScenarios < DO_NOT_GRANT_CRUISER_UNTIL_COMPLETED_SCENARIO_COUNT) return 2;
        else if (completedScenarios < DO_NOT_GRANT_BATTLESHIP_UNTIL_COMPLETED_SCENARIO_COUNT) return 3;
        else return 4;
    }
    public int GetHighestChampionMarkUnlocked()
    {
        // Checks from the top mark down, and any race counts, so one Spire battleship unlock gives
        // 4 even if only destroyers are owned elsewhere; with no destroyer or better the result is
        // 1.
        if (this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroHumanBattleship) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroZenithBattleship) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroNeinzulBattleship) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroSpireBattleship))
            return 4;

        if (this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroHumanCruiser) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroZenithCruiser) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroNeinzulCruiser) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroSpireCruiser))
            return 3;

        if (this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroHumanDestroyer) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroZenithDestroyer) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroNeinzulDestroyer) ||
                this.GetDoPlayersHaveTechAlready(TechType.UnlockHeroSpireDestroyer))
            return 2;

        return 1;
    }

    public bool UnlockAllLockedHullsOfTheseRacesUpToThisMark(bool IncludeHuman, bool IncludeZenith, bool IncludeNeinzul, bool IncludeSpire, int HighestMark)
    {
        // Each race grants from its highest allowed mark downward. The race's running flag is
        // passed as SuppressShowMessage, so only the first hull actually granted for a race shows
        // a message. For Zenith at mark 3 with nothing owned, the cruiser is granted with a
        // message and the destroyer and frigate silently.
        bool didAnything = false;
        // The human branch has no frigate step, so with HighestMark 1 it grants nothing.
        if (IncludeHuman)
        {
            bool human = false;
            if (HighestMark >= 4)
                human = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroHumanBattleship, true, human) || human;
            if (HighestMark >= 3)
                human = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroHumanCruiser, true, human) || human;
            if (HighestMark >= 2)
                human = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroHumanDestroyer, true, human) || human;

            didAnything = (didAnything || human);
        }
        if (IncludeZenith)
        {
            bool zenith = false;
            if (HighestMark >= 4)
                zenith = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroZenithBattleship, true, zenith) || zenith;
            if (HighestMark >= 3)
                zenith = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroZenithCruiser, true, zenith) || zenith;
            if (HighestMark >= 2)
                zenith = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroZenithDestroyer, true, zenith) || zenith;
            //frigate is always free
            zenith = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroZenithFrigate, true, zenith) || zenith;
                
            didAnything = (didAnything || zenith);                
        }
        if (IncludeNeinzul)
        {
            bool neinzul = false;
            if (HighestMark >= 4)
                neinzul = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroNeinzulBattleship, true, neinzul) || neinzul;
            if (HighestMark >= 3)
                neinzul = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroNeinzulCruiser, true, neinzul) || neinzul;
            if (HighestMark >= 2)
                neinzul = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroNeinzulDestroyer, true, neinzul) || neinzul;
            //frigate is always free
            neinzul = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroNeinzulFrigate, true, neinzul) || neinzul;

            didAnything = (didAnything || neinzul);
        }
        if (IncludeSpire)
        {
            bool spire = false;
            if (HighestMark >= 4)
                spire = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroSpireBattleship, true, spire) || spire;
            if (HighestMark >= 3)
                spire = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroSpireCruiser, true, spire) || spire;
            if (HighestMark >= 2)
                spire = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroSpireDestroyer, true, spire) || spire;
            //frigate is always free
            spire = Helper_DoTechUnlockForAllHumanPlayers(TechType.UnlockHeroSpireFrigate, true, spire) || spire;

            didAnything = (didAnything || spire);
        }

        // True if at least one hull was newly granted to at least one player in any race.
        return didAnything;
    }

    public bool Helper_DoTechUnlockForAllHumanPlayers(TechType UnlockToGrant, bool IsHeroTech, bool SuppressShowMessage)
    {
        bool didAnything = false;
        foreach (Player p in Game.Instance.players)
        {
            if (p.Type == PlayerType.AI) continue;
            // Players who already own the tech are skipped, so the return value reflects new
            // grants only.
            if (p.UnlockedTechTypes.Contains(UnlockToGrant)) continue; //already have it? don't re-grant it

            bool showMessage = false;
            // Hero unlocks notify players who earn experience, other unlocks notify players who
            // start with a human home command station, and suppression silences both.
            if (!SuppressShowMessage)
            {
                if (IsHeroTech && p.GetShouldReceiveExperiencePoints()) showMessage = true;
                if (!IsHeroTech && p.GetStartsWithHumanHomeCommandStation()) showMessage = true;
            }

            p.ResearchTech(UnlockToGrant, true, showMessage, false);

            didAnything = true;
        }
        return didAnything;
    }
    public int GetHighestLevelOfChampion()
    {
        // Starts at 1, so a game with no human players, or with all of them at level 1, returns 1;
        // the experience eligibility check used when granting is not applied here.
        int highest = 1;
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            Player p = Game.Instance.players[i];
            if (p.Type == PlayerType.AI) continue;

            if (p.ExperienceLevel > highest)
                highest = p.ExperienceLevel;
        }
        return highest;
    }

    public int GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions(SplinterFactionType SplinterFactionType, int OnlyCountIfConcludedBeforeGameSecond)
    {
        // In testing mode, allied factions get a fixed +1 and hostile ones -1 without looking at
        // scenarios; a faction type not listed falls through to the normal count.
        if (OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected)
        { //for testing, just assume that something is going to go your way
            switch (SplinterFactionType)
            {
                case global::SplinterFactionType.HumanMiner:
                case global::SplinterFactionType.ZenithRefugee:
                case global::SplinterFactionType.NeinzulMourner:
                case global::SplinterFactionType.GraySpire:
                case global::SplinterFactionType.HumanResistance:
                    return 1;
                case global::SplinterFactionType.HumanMarauder:
                case global::SplinterFactionType.NeinzulAstrid:
                case global::SplinterFactionType.DarkSpire:
                case global::SplinterFactionType.ZenithArchitect:
                    return -1;
            }
        }

        int modifierSum = 0;
        foreach (OffroadScenario scenario in this.ScenariosInCurrentGame)
        {
            // Only concluded scenarios count, and a non-negative cutoff drops those concluded
            // after it, using the same strictly-greater test as the completion counts.
            if (!scenario.GetHasBeenCompletedSuccessfully() && !scenario.GetHasBeenCompletedUnsuccessfully()) continue;
            if (OnlyCountIfConcludedBeforeGameSecond >= 0 && scenario.GameSecondConcluded > OnlyCountIfConcludedBeforeGameSecond) continue;
            bool won = scenario.GetHasBeenCompletedSuccessfully();

            // Each scenario type moves some factions: allied factions gain one on a win and lose
            // one on a loss, opposing factions do the reverse, and other types leave the sum
            // unchanged. BrawlRoyale moves all nine factions. For HumanMiner, a won
            // HumanMinersVsHumanMarauders and a lost BrawlRoyale give +1 - 1 = 0.
            switch (SplinterFactionType)
            {
                case global::SplinterFactionType.HumanMiner:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                        case OffroadScenarioType.HumanMinersVsHumanMarauders:
                            if (won) modifierSum++;
                            else modifierSum--;
                            break;
                    } break;
                case global::SplinterFactionType.HumanMarauder:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                        case OffroadScenarioType.HumanMinersVsHumanMarauders:
                            if (won) modifierSum--;
                            else modifierSum++;
                            break;
                    } break;
                case global::SplinterFactionType.HumanResistance:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                            if (won) modifierSum++;
                            else modifierSum--;
                            break;
                    } break;
                case global::SplinterFactionType.ZenithRefugee:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                        case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                            if (won) modifierSum++;
                            else modifierSum--;
                            break;
                    } break;
                case global::SplinterFactionType.ZenithArchitect:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.GraySpireArcade:
                        case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                            if (won) modifierSum--;
                            else modifierSum++;
                            break;
                    } break;
                case global::SplinterFactionType.NeinzulMourner:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                        case OffroadScenarioType.MournersArcade:
                            if (won) modifierSum++;
                            else modifierSum--;
                            break;
                    } break;
                case global::SplinterFactionType.NeinzulAstrid:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                        case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                            if (won) modifierSum--;
                            else modifierSum++;
                            break;
                    } break;
                case global::SplinterFactionType.GraySpire:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.GraySpireArcade:
                        case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                        case OffroadScenarioType.BrawlRoyale:
                            if (won) modifierSum++;
                            else modifierSum--;
                            break;
                    } break;
                case global::SplinterFactionType.DarkSpire:
                    switch (scenario.TypeData.Type)
                    {
                        case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                        case OffroadScenarioType.BrawlRoyale:
                        case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                            if (won) modifierSum--;
                            else modifierSum++;
                            break;
                    } break;
            }
        }
        return modifierSum;
    }

    public static void GiveSuccessRewards(OffroadScenarioType FromType,
        int FirstPlanetNumber,
        int NumberOfNewModuleLines,
        int NumberOfNewNonChampionTechs,
        FInt RewardScale,
        bool IncludeHumanStuff,
        bool IncludeZenithStuff,
        bool IncludeNeinzulStuff,
        bool IncludeSpireStuff)
    {
        // Rewarding the scenario type set for testing turns on the static give-everything flag,
        // and this call leaves it on.
        if (!DEBUG_GIVE_EVERYTHING && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE == FromType
            && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected)
        {
            DEBUG_GIVE_EVERYTHING = true;
        }

        // Seeding from the first planet number plus half the map seed makes a scenario's rewards
        // repeatable. The same generator is then shared by every module and fortress pick below,
        // so their order matters.
        MersenneTwister r = new MersenneTwister(FirstPlanetNumber + (Game.Instance.MapRandomSeed >> 1));
        TechType techType;

        // BrawlRoyale always grants up to mark 4. Otherwise mark 4 is cut to 3 while no cruiser is
        // unlocked, so 9 concluded scenarios with only destroyers owned grant mark 3 this time.
        int levelToGrantIn = Instance.GetHighestChampionMarkThatShouldBeRewarded();
        if (FromType == OffroadScenarioType.BrawlRoyale)
            levelToGrantIn = 4; //free full access for these special events
        //Also, if they won enough scenarios but have not yet unlocked the third tier, they aren't eligible for the fourth
        else if (levelToGrantIn > 3 && Instance.GetHighestChampionMarkUnlocked() < 3)
            levelToGrantIn = 3;

        if (DEBUG_GIVE_EVERYTHING)
        {//for debugging, we HAVE TO get all the things
            levelToGrantIn = 4;
            IncludeHumanStuff = true;
            IncludeNeinzulStuff = true;
            IncludeSpireStuff = true;
            IncludeZenithStuff = true;
            NumberOfNewModuleLines = 50;
            NumberOfNewNonChampionTechs = 50;
        }

        //determine if non-human hulls have been unlocked
        bool zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked;
        GetUnlockStateOfNonHumanHulls(out zenithHullsUnlocked, out neinzulHullsUnlocked, out spireHullsUnlocked);
        // A race gets hulls if it was already open or if this scenario includes it; human hulls
        // are always included.
        zenithHullsUnlocked = zenithHullsUnlocked || IncludeZenithStuff;
        neinzulHullsUnlocked = neinzulHullsUnlocked || IncludeNeinzulStuff;
        spireHullsUnlocked = spireHullsUnlocked || IncludeSpireStuff;

        bool didNewHullsViaMark = Instance.UnlockAllLockedHullsOfTheseRacesUpToThisMark(true, zenithHullsUnlocked, neinzulHullsUnlocked, spireHullsUnlocked, levelToGrantIn);
        if (!didNewHullsViaMark)
            NumberOfNewModuleLines++; //if they didn't get any new hulls from your newly unlocked mark of hulls, give an extra module line to keep things at par

        // Each pass draws from the pool minus what is now owned, and a None result simply uses up
        // that pass, so fewer lines than requested are granted once the pool is exhausted.
        for (int i = 0; i < NumberOfNewModuleLines; i++)
        {
            techType = Instance.GetNewModuleLineToOpenAsSuccessReward(r, IncludeHumanStuff, IncludeZenithStuff, IncludeNeinzulStuff, IncludeSpireStuff);
            if (techType != TechType.None)
                Instance.Helper_DoTechUnlockForAllHumanPlayers( techType, true, false );
        }

        // Fortress picks use the same generator after the module picks, and with only human stuff
        // included they always come back None.
        for (int i = 0; i < NumberOfNewNonChampionTechs; i++)
        {
            techType = Instance.GetNewNonChampionTechToOpenAsSuccessReward(r, IncludeHumanStuff, IncludeZenithStuff, IncludeNeinzulStuff, IncludeSpireStuff);
            if (techType != TechType.None)
                Instance.Helper_DoTechUnlockForAllHumanPlayers( techType, false, false );
        }

        // Experience is 5000 times (9 + highest level) / 9 times RewardScale, taken as IntValue:
        // at level 9 with scale 1 that is 5000 × 18 / 9 = 10000. The level is read before the
        // grant, and the give-everything flag multiplies the base by 100.
        int highestLevel = Instance.GetHighestLevelOfChampion();
        FInt bonusPerScenarioComplete = (FInt)5000;
        if (DEBUG_GIVE_EVERYTHING) bonusPerScenarioComplete *= 100;
        FInt levelScaler = ((FInt)9 + (FInt)highestLevel) / (FInt)9;
        FInt extraScaler = bonusPerScenarioComplete*levelScaler * RewardScale;
        Instance.GrantBonusExperienceToAllChampions(extraScaler.IntValue);

        // The fixed 500 knowledge also feeds alternate progression, so under that option champions
        // get a second experience grant here.
        Instance.GrantBonusKnowledgeToAllNonChampions(500);
    }

    private static void GetUnlockStateOfNonHumanHulls(out bool areZenithHullsUnlocked, 
                                                    out bool areNeinzulHullsUnlocked, 
                                                    out bool areSpireHullsUnlocked)
    {
        // A race counts as unlocked when any human player owns any of its four hull marks, or
        // whenever the give-everything flag is on.
        areZenithHullsUnlocked = Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroZenithFrigate) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroZenithDestroyer) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroZenithCruiser) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroZenithBattleship) ||
            DEBUG_GIVE_EVERYTHING;
        areNeinzulHullsUnlocked = Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroNeinzulFrigate) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroNeinzulDestroyer) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroNeinzulCruiser) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroNeinzulBattleship) ||
            DEBUG_GIVE_EVERYTHING;
        areSpireHullsUnlocked = Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroSpireFrigate) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroSpireDestroyer) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroSpireCruiser) ||
            Instance.GetDoPlayersHaveTechAlready(TechType.UnlockHeroSpireBattleship) ||
            DEBUG_GIVE_EVERYTHING;
    }

    public bool GenerateAppropriateWinJournalEntryIfAny()
    {
        // Needs at least one win of each of these five types, with no time cutoff. The entry is
        // generated on each call that finds all five, and returning true tells the caller it
        // happened.
        if ( this.GetNumberOfScenariosOfTypeCompletedSuccessfully(OffroadScenarioType.HumanMinersVsHumanMarauders) > 0 &&
             this.GetNumberOfScenariosOfTypeCompletedSuccessfully(OffroadScenarioType.HumanRebelsRoamingEnclaveRescue) > 0 &&
             this.GetNumberOfScenariosOfTypeCompletedSuccessfully(OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire) > 0 &&
             this.GetNumberOfScenariosOfTypeCompletedSuccessfully(OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids) > 0 &&
             this.GetNumberOfScenariosOfTypeCompletedSuccessfully(OffroadScenarioType.BrawlRoyale) > 0  )
        {
            JournalEntry.GenerateNewJournalEntry(JournalEntryType.AncientShadows_Win_ReterraformingOfEarth);
            return true;
        }
        return false;
    }
}

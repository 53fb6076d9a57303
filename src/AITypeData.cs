/*
 * Builds and catalogs the settings for each AI type. A constructor runs a fixed chain of switches
 * on one primary AIType to set its expansion, difficulty tier, technologist flag, sort order,
 * behaviour flags, multipliers and unlock lists. Initialize builds one instance per enum value
 * into the static Dictionary, indexed by the enum's integer, and a sorted List that leaves out
 * None. FillWorkingList filters List into the shared static WorkingList by trial mode, options,
 * expansion status and tier. The composite constructor runs the single-type setup for its first
 * type, then merges the other types' Dictionary entries through the Collate helpers, so Initialize
 * must run before any composite is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An instance built from one type keeps a single element in AITypes. The composite constructor
/// appends more types and overwrites many fields with merged values. The public fields are plain
/// mutable state that is read elsewhere.
/// </summary>
public class AITypeData {
    /// <summary>
    /// Assigned only in constructors. It is "_NONE_" for None, the localized name when the
    /// associated expansion is not Missing, and otherwise the enum name plus "*". The composite
    /// constructor assigns it again after chaining, which a readonly field allows inside a
    /// constructor. It is the third sort key and is listed by name in Random descriptions.
    /// </summary>
    public readonly string Name = string.Empty;
    /// <summary>
    /// Starts empty and is filled by InitializeOrReinitializeDescription. A type whose expansion is
    /// Missing keeps it empty until ReinitializeDescriptions runs. A composite keeps the first
    /// type's text because the composite constructor never rebuilds it.
    /// </summary>
    public string Description = string.Empty;
    /// <summary>
    /// Element 0 is the primary type that every switch in the constructor and in the description
    /// builder reads. Later elements exist only for composites and are reached only through the
    /// Collate helpers, which look each one up in Dictionary.
    /// </summary>
    public readonly List<AIType> AITypes = new List<AIType>();
    /// <summary>
    /// Types that the first constructor switch does not list stay at None. None skips the expansion
    /// status lookup in the constructor and both expansion filters in FillWorkingList, so such
    /// types always count as available.
    /// </summary>
    public Expansion AssociatedExpansion = Expansion.None;
    /// <summary>
    /// At most one of IsEasier, IsModerate and IsHarder is ever true, because the difficulty switch
    /// can match only one case label. Random types and None have none of them set. These flags
    /// choose OrderIndex and act as exclusions in FillWorkingList.
    /// </summary>
    public bool IsEasier = false;
    public bool IsModerate = false;
    public bool IsHarder = false;
    /// <summary>
    /// Set independently of tier, so a type can be both harder and technologist, as Heroic and
    /// Brutal are. It is the second sort key and the only test applied when FillWorkingList runs
    /// with TechnologistOnly.
    /// </summary>
    public bool IsTechnologist = false;
    public bool IsRandom = false;
    /// <summary>
    /// True for the easier tier and for Random_Easier. While trial mode is in effect,
    /// FillWorkingList drops every other entry before any other check.
    /// </summary>
    public bool IsAvailableInTrial = false;
    /// <summary>
    /// Primary sort key. Random types get the fixed slots 0, 5, 6, 10, 11, 15 and 16. Concrete
    /// types get 1, 7 or 12 by tier, so each random bucket sorts next to the tiers it draws from.
    /// </summary>
    public int OrderIndex = 0;
    public bool GetsMoreStarshipsInWaves = false;
    public bool GetsHighTechLevels = false;
    public bool GetsTagTeamerLogic = false;
    public bool GetsSpecialForcesCaptainLogic = false;
    public bool GetsWarpJumperLogic = false;
    public bool GetsTrainMasterLogic = false;
    public bool GetsExperimentalistLogic = false;
    public bool GetsMineEnthusiastLogic = false;
    public bool GetsScorchedEarthLogic = false;
    public bool GetsNeinzulYoungsterLogic = false;
    public bool GetsTheCoreLogic = false;
    public bool GetsStealthMasterLogic = false;
    public bool GetsHeroicLogic = false;
    public bool GetsSpeedRacerLogic = false;
    public bool GetsExtraWormholePosts = false;
    public bool NeverGetsMoreThanOneWormholePostPerWormhole = false;
    public bool GetsBackdoorHackerLogic = false;
    public bool MostlyRestrictedToZenithTypes = false;
    public bool MostlyRestrictedtoSpireTypes = false;
    /// <summary>
    /// Set only in the Random_* cases of the constructor's last switch. For example, Random_Harder
    /// sets Hard and Technologist, while Random_Harder_Non_Technologist sets only Hard. Composites
    /// do not merge these flags, so they stay as the first type set them.
    /// </summary>
    public bool IsRandom_IncludesEasier = false;
    public bool IsRandom_IncludesModerate = false;
    public bool IsRandom_IncludesHard = false;
    public bool IsRandom_IncludesTechnologist = false;
    public bool GetsCamouflagerLogic = false;
    /// <summary>
    /// DoesNotSendWaves and the reinforcement flag below are set together by Turtle,
    /// Teleporter_Turtle, Technologist_Turtle, ShieldNinny and SupportCorps. In a composite they
    /// can still differ. DoesNotSendWaves is kept only if every sub-type has it, while the
    /// reinforcement flag is kept if any has it. Turtle plus Bully therefore gives false and true.
    /// </summary>
    public bool DoesNotSendWaves = false;
    public bool GetsAReinforcementWhenItNormallyWouldGetAWave = false;
    /// <summary>
    /// Only Bully sets the lowest-score flag and only Assassin sets the highest-score flag. Both
    /// are merged with the all-of rule, so a composite of Assassin and Bully ends with both flags
    /// false.
    /// </summary>
    public bool PicksOnLowestScorePlayer = false;
    public bool PicksOnHighestScorePlayer = false;
    public bool GetsExtraBomberStarships = false;
    public bool GetsSupportCorpsLogic = false;
    public bool GetsThiefLogic = false;
    public bool GetsExtraRaidStarships = false;
    public bool GetsSpireCapitalShipsInWaves = false;
    public bool GetsChampionsInWaves = false;
    public bool DoesNotTargetNonGameWinningIrreplaceables = false;
    public bool DoesNotGetAdditionalBonusTypes = false;
    public bool PrefersArtilleryUnits = false;
    public bool PrefersForcefieldImmuneUnits = false;
    public bool UsesNormalGuardPostsInsteadOfWormholeGuardPosts = false;
    public bool UsesStrategicReserveToDefendImportantPlanets = false;
    public bool IsVengeful = false;
    public bool SendsMimicReprisals = false;
    public bool UsesOnlyGuardians = false;
    public bool UsesOnlyStarships = false;
    public bool IsCowardly = false;
    public bool GetsExtraBrutalPostsAllOver = false;
    public bool KitesWithEverything = false;
    public bool DoesQuadraticWaves = false;
    /// <summary>
    /// Only FortressKing replaces this default. A composite takes the first sub-type, in list
    /// order, whose value differs from AIHomeCommandStation.
    /// </summary>
    public ForegroundObjectType HomeCommandStationType = ForegroundObjectType.AIHomeCommandStation;
    /// <summary>
    /// This field has no initializer, so it holds the enum's default value unless FortressKing sets
    /// it. The composite constructor recomputes it and skips past ForegroundObjectType.None.
    /// </summary>
    public ForegroundObjectType OverridingNonHomeCommandStationType;
    /// <summary>
    /// The list references are readonly, but their contents are filled per type in the constructor.
    /// For composites, CollateListFromSubTypes merges them without duplicates, keeping the order in
    /// which entries were first seen.
    /// </summary>
    public readonly List<ShipType> AutomaticallyUnlockedBonusShipTypes = new List<ShipType>();
    public readonly List<ForegroundObjectType> AutomaticallyUnlockedCoreShipTypes = new List<ForegroundObjectType>();
    public readonly List<ForegroundObjectType> AutomaticallyUnlockedSpecialTypes = new List<ForegroundObjectType>();
    public readonly List<ForegroundObjectType> ExtraStructureTypesToSeedInMapgen = new List<ForegroundObjectType>();
    /// <summary>
    /// These default to 0. Each non-random case of the constructor's last switch sets all three,
    /// while Random types and None keep 0. A composite takes the largest value of each across its
    /// sub-types, so Alarmist (6, 9, 9) with Turtle (10, 10, 10) gives 10, 10, 10.
    /// </summary>
    public int StartupOnly_RegularPlanetDefensiveLevel;
    public int StartupOnly_CorePlanetDefensiveLevel;
    public int StartupOnly_HomePlanetDefensiveLevel;
    /// <summary>
    /// Defaults to 80, and some types override it with 30, 40, 100 or 160. A composite takes the
    /// largest value, so Turtle (30) combined with Bully (80) yields 80.
    /// </summary>
    public int EyeFrequencyDivisor = 80;

    public FInt DataCenterCountMultiplier = Mat.One;

    /// <summary>
    /// Mat.One is the neutral default. The raider-style types lower the two planet-count
    /// multipliers and Mad_Bomber sets them to Mat.Zero. Composites take the maximum, so Mad_Bomber
    /// combined with any type left at Mat.One ends at Mat.One.
    /// </summary>
    public FInt NumberOfPlanetsToGetExtraForcefieldsMultiplier = Mat.One;
    public FInt NumberOfForcefieldsPerPlanetMulitplier = Mat.One;
    public FInt NumberOfPlanetsToGetExtraFortressesMultiplier = Mat.One;

    public FInt WaveSizeMultiplier = Mat.One;
    /// <summary>
    /// Unlike its neighbours, this field does not default to Mat.One. Only StarfleetCommander
    /// replaces it, and a composite keeps the larger of its sub-types' values.
    /// </summary>
    public FInt StarshipBudgetMultiplier = FInt.FromParts(0, 84);
    public FInt ReinforcementsMultiplier = Mat.One;
    public FInt CPASizeMultiplier = Mat.One;
    public FInt StrategicReserveMultiplier = Mat.One;
    /// <summary>
    /// Defaults to Mat.Zero, and only Exotic and ViciousExotic set it. The maximum is taken from
    /// Mat.Zero, so ViciousExotic combined with a type at the default yields 2.
    /// </summary>
    public FInt UsesExoAttacksInsteadOfWavesWithThisMultiplier = Mat.Zero;
    public FInt WaveIntervalMultiplier = Mat.One;

    /// <summary>
    /// Has no initializer, so it starts at 0.0. Among the cases, only Mad_Bomber raises it.
    /// StartupOnly_PercentDefensive starts at 0.1, and several defensive types raise it to 0.2.
    /// </summary>
    public double StartupOnly_PercentExplosive;
    public double StartupOnly_PercentDefensive = 0.1;

    public FInt SalvageMultiplier = Mat.One;

    /// <summary>
    /// The host defensive share is a double, while the host explosive share is an FInt. Composites
    /// merge them with CollateDoubleFromSubTypes and CollateFIntFromSubTypes_Maximum respectively.
    /// </summary>
    public double HostOnly_percentDefensive = 0.01;
    public FInt HostOnly_percentExplosive = Mat.Zero;

    /// <summary>
    /// 3/100d divides an int by a double and gives 0.03; written as 3/100 it would be integer
    /// division and give 0. Some types set these chances to 0.00 and others raise them, up to 0.80.
    /// Composites take the largest value, so Turtle (0.00) combined with Feeding_Parasite (0.80)
    /// gives 0.80.
    /// </summary>
    public double HostOnly_percentChanceParasiteWave = 3/100d;
    public double HostOnly_percentChanceBomberWave = 6/100d;
    public double HostOnly_percentChanceStealthWave = 6/100d;

    /// <summary>
    /// Receives the same seven entries at the end of the single-type constructor, and a composite
    /// gets them once through the chained call. SelectSubcommanderTypeForPlanet passes this list to
    /// AISubcommanderTypeData.GetEligibleList.
    /// </summary>
    public readonly List<AISubcommanderType> EligibleSubcommanderTypes = new List<AISubcommanderType>();



    /// <summary>
    /// Derives every field from one AIType through a fixed sequence of switches. The difficulty
    /// switch and the last switch both throw for any value without a case, so each AIType that
    /// Initialize reaches needs a case in both. Name is set before the description is built because
    /// the description's default branch copies Name.
    /// </summary>
    public AITypeData(AIType Type) {
        // Added first because every later step reads AITypes[0] rather than the parameter, and the
        // description builder relies on it too.
        AITypes.Add(Type);
        // Maps each type to the expansion that gates it. Types that are not listed keep
        // Expansion.None.
        switch (AITypes[0]) {
            case AIType.ZenithDescendant:
            case AIType.Camouflager:
            case AIType.OneWayDoormaster:
            case AIType.TagTeamer:
            case AIType.SpeedRacer:
            case AIType.Experimentalist:
            case AIType.RadarJammer:
            case AIType.Golemite:
            case AIType.StarfleetCommander:
            case AIType.Peacemaker:
            case AIType.GravDriller:
            case AIType.ShieldNinny:
            case AIType.Alarmist:
            case AIType.Raid_Engine:
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;
            case AIType.NeinzulClusterBomber:
            case AIType.NeinzulYoungster:
            case AIType.NeinzulNester:
            case AIType.NeinzulViralEnthusiast:
            case AIType.SupportCorps:
            case AIType.WarpJumper:
                AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                break;
            case AIType.CraftySpire:
            case AIType.Spireling:
            case AIType.Vanilla:
            case AIType.Everything:
            case AIType.Retaliatory:
            case AIType.Thief:
            case AIType.ExtremeRaider:
            case AIType.SpireHammer:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                break;
            case AIType.FortressKing:
            case AIType.Heroic:
                AssociatedExpansion = Expansion.AncientShadows;
                break;
            case AIType.Chivalric:
            case AIType.Vengeful:
            case AIType.ViciousExotic:
            case AIType.Exotic:
            case AIType.Artillerist:
            case AIType.Bouncer:
            case AIType.Reservist:
            case AIType.Vorpal:
                AssociatedExpansion = Expansion.Vengeance;
                break;
            case AIType.Vanguard:
            case AIType.Cowardly:
            case AIType.Mime:
            case AIType.KiteFlier:
            case AIType.StarshipFanatic:
            case AIType.Quadratic:
            case AIType.Brutal:
            case AIType.Overreactive:
                AssociatedExpansion = Expansion.DestroyerOfWorlds;
                break;
        }

        // Independent of the tier switch below, so a type can appear here and in any tier group.
        switch (AITypes[0]) {
            case AIType.Technologist_Homeworlder:
            case AIType.Technologist_Parasite:
            case AIType.Technologist_Raider:
            case AIType.Technologist_Sledge_Hammer:
            case AIType.Technologist_Turtle:
            case AIType.Heroic:
            case AIType.CraftySpire:
            case AIType.Raid_Engine:
            case AIType.The_Core:
            case AIType.ViciousExotic:
            case AIType.Brutal:
                IsTechnologist = true;
                break;
        }

        // Assigns exactly one tier or the random marker. C# forbids duplicate case labels, so a
        // type cannot land in two groups.
        switch (AITypes[0]) {
            //Easier AI Types
            case AIType.Turtle:
            case AIType.Entrenched_Homeworlder:
            case AIType.Sledge_Hammer:
            case AIType.Fortress_Baron:
            case AIType.The_Tank:
            case AIType.Train_Master:
            case AIType.Mine_Enthusiast:
            case AIType.GravDriller:
            case AIType.ShieldNinny:
            case AIType.NeinzulViralEnthusiast:
            case AIType.Vanilla:
            case AIType.SupportCorps:
            case AIType.Chivalric:
            case AIType.Bouncer:
            case AIType.Cowardly:
                IsEasier = true;
                // Only the easier tier is flagged for trial here. Random_Easier gets the same flag
                // in the ordering switch below.
                IsAvailableInTrial = true;
                break;

            //Moderate AI Types
            case AIType.Vicious_Raider:
            case AIType.Assassin:
            case AIType.Bully:
            case AIType.Mad_Bomber:
            case AIType.Feeding_Parasite:
            case AIType.Teleporter_Turtle:
            case AIType.Backdoor_Hacker:
            case AIType.Counter_Spy:
            case AIType.Stealth_Master:
            case AIType.Camouflager:
            case AIType.Experimentalist:
            case AIType.ZenithDescendant:
            case AIType.NeinzulClusterBomber:
            case AIType.NeinzulYoungster:
            case AIType.SpeedRacer:
            case AIType.Peacemaker:
            case AIType.OneWayDoormaster:
            case AIType.TagTeamer:
            case AIType.Spireling:
            case AIType.Thief:
            case AIType.Artillerist:
            case AIType.Exotic:
            case AIType.Reservist:
            case AIType.KiteFlier:
                IsModerate = true;
                break;

            //Harder AI Types
            case AIType.Raid_Engine:
            case AIType.Retaliatory:
            case AIType.StarfleetCommander:
            case AIType.Golemite:
            case AIType.RadarJammer:
            case AIType.NeinzulNester:
            case AIType.The_Core:
            case AIType.Technologist_Raider:
            case AIType.Technologist_Parasite:
            case AIType.Technologist_Turtle:
            case AIType.Technologist_Sledge_Hammer:
            case AIType.Heroic:
            case AIType.Technologist_Homeworlder:
            case AIType.CraftySpire:
            case AIType.Everything:
            case AIType.ExtremeRaider:
            case AIType.SpireHammer:
            case AIType.FortressKing:
            case AIType.Vengeful:
            case AIType.ViciousExotic:
            case AIType.Alarmist:
            case AIType.Brutal:
            case AIType.Quadratic:
            case AIType.Special_Forces_Captain:
            case AIType.Scorched_Earth:
            case AIType.Shadow_Master:
            case AIType.Attritioner:
            case AIType.WarpJumper:
            case AIType.Vorpal:
            case AIType.Mime:
            case AIType.Vanguard:
            case AIType.StarshipFanatic:
            case AIType.Overreactive:
                IsHarder = true;
                break;

            //Random
            case AIType.Random_Easier:
            case AIType.Random_Moderate:
            case AIType.Random_Harder:
            case AIType.Random_All:
            case AIType.Random_Moderate_And_Easier:
            case AIType.Random_Harder_Non_Technologist:
            case AIType.Random_All_Non_Technologist:
                IsRandom = true;
                break;
            // None gets no tier and no exception. It is also the only value for which Initialize
            // skips adding the instance to List.
            case AIType.None:
                //This is not a valid AIType.
                break;
            default:
                // Also reached for any integer cast to AIType that names no member. Initialize
                // produces such values if Dictionary.Length runs past the enum's last member.
                throw new Exception(AITypes[0] + " is not assigned a difficulty.");
        }

        // None gets a fixed marker name and no description call here, so its Description is later
        // filled only by the builder's default branch if that builder is ever called for it.
        if (AITypes[0] == AIType.None) {
            Name = "_NONE_";
        } else {
            // The status defaults to Available, so types with no expansion never call
            // Game.GetExpansionStatus.
            ExpansionsStatus Status = ExpansionsStatus.Available;
            if (AssociatedExpansion != Expansion.None) {
                Status = Game.GetExpansionStatus(AssociatedExpansion);
            }
            // Only a Missing expansion changes the result. TrialOnly and Available both get the
            // localized name from Language.CurrentAITypes, keyed by the enum name.
            if (Status != ExpansionsStatus.Missing) {
                Name = Language.CurrentAITypes.GetValue(AITypes[0].ToString());
                // For Random types this call reads the static List. During Initialize, List holds
                // only the entries built before this one.
                InitializeOrReinitializeDescription(false); //We will need to reinitialize this identically after we get the options, though.
            } else {
                // Uses the raw enum name with a trailing "*". No description is built here, so
                // Description stays empty until ReinitializeDescriptions.
                Name = AITypes[0] + "*";
            }
        }

        // The sorted List comes out as Random_Easier (0), the easier types (1), Random_Moderate
        // (5), Random_Moderate_And_Easier (6), the moderate types (7), Random_Harder (10),
        // Random_Harder_Non_Technologist (11), the harder types (12), Random_All_Non_Technologist
        // (15) and Random_All (16).
        switch (AITypes[0]) {
            case AIType.Random_Easier:
                OrderIndex = 0;
                IsAvailableInTrial = true;
                break;
            case AIType.Random_Moderate:
                OrderIndex = 5;
                break;
            case AIType.Random_Moderate_And_Easier:
                OrderIndex = 6;
                break;
            case AIType.Random_Harder:
                OrderIndex = 10;
                break;
            case AIType.Random_Harder_Non_Technologist:
                OrderIndex = 11;
                break;
            case AIType.Random_All_Non_Technologist:
                OrderIndex = 15;
                break;
            case AIType.Random_All:
                OrderIndex = 16;
                break;
            default:
                // At most one tier flag is set, so these three ifs never overwrite one another.
                // None has no tier flag and keeps OrderIndex 0.
                if (IsEasier) OrderIndex = 1;
                if (IsModerate) OrderIndex = 7;
                if (IsHarder) OrderIndex = 12;
                break;
        }

        // Applies per-type overrides on top of the field initializers, and anything a case leaves
        // alone keeps its initializer value. The default branch throws, so None and every Random
        // type need explicit cases even when they set little or nothing.
        switch (AITypes[0]) {
            case AIType.None:
                break;
            case AIType.Alarmist:
                {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.AlarmPost);

                    // Assigning an int here relies on FInt's implicit conversion from int, and 2
                    // replaces the Mat.One default.
                    NumberOfForcefieldsPerPlanetMulitplier = 2;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.Artillerist: {
                    EyeFrequencyDivisor = 160;

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    // In a composite these two flags merge differently.
                    // DoesNotGetAdditionalBonusTypes survives only if every sub-type has it, while
                    // PrefersArtilleryUnits survives if any sub-type has it.
                    DoesNotGetAdditionalBonusTypes = true;
                    PrefersArtilleryUnits = true;

                    // The bonus ship list and the core list are filled side by side here.
                    // Composites merge each list on its own, in first-seen order.
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Sniper);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Munitions);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithBombardment);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.GrenadeLauncher);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithElectricBomber);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SentinelFrigate);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithSiegeEngine);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreSniper);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreMunitionsBooster);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreZenithBombardment);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreGrenadeLauncher);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreZenithElectricBomber);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreSentinelFrigate);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreZenithSiegeEngine);

                    // Artillerist is the only case that adds to AutomaticallyUnlockedSpecialTypes.
                    AutomaticallyUnlockedSpecialTypes.Add(ForegroundObjectType.AIGuardianArtillery);
                    AutomaticallyUnlockedSpecialTypes.Add(ForegroundObjectType.AIGuardianSpireImplosion);
                    break;
                }
            case AIType.Assassin: {
                    PicksOnHighestScorePlayer = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);
                    break;
                }
            case AIType.Attritioner: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.AttritionEmitter);

                    EyeFrequencyDivisor = 160;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);
                    break;
                }
            case AIType.Backdoor_Hacker: {
                    GetsBackdoorHackerLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Bouncer: {
                    UsesNormalGuardPostsInsteadOfWormholeGuardPosts = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Bully: {
                    PicksOnLowestScorePlayer = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);
                    break;
                }
            case AIType.Camouflager: {
                    GetsCamouflagerLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Chivalric: {
                    DoesNotTargetNonGameWinningIrreplaceables = true;

                    CPASizeMultiplier = FInt.FromParts(1, 500);

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Counter_Spy: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.CounterSpy);

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.CraftySpire: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.SpirecraftAttritioner);

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.Entrenched_Homeworlder: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.CaptiveHumanSettlement);

                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;
                    break;
                }
            case AIType.Everything: {
                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;

                    // Copies every core bonus type, then every bonus ship type except those whose
                    // ShipTypeData entry has DoNotSeedIntoNewGame. ShipTypeData.Dictionary must
                    // already hold an entry for each bonus ship type, because the flag is read
                    // from it directly.
                    foreach (ForegroundObjectType CoreBonusType in DatabaseContent.CoreBonusTypes) {
                        AutomaticallyUnlockedCoreShipTypes.Add(CoreBonusType);
                    }
                    foreach (ShipType ShipType in DatabaseContent.AllBonusShipTypes) {
                        if (ShipTypeData.Dictionary[(int)ShipType].DoNotSeedIntoNewGame) continue;
                        AutomaticallyUnlockedBonusShipTypes.Add(ShipType);
                    }
                    break;
                }
            case AIType.Exotic: {
                    // Exotic and ViciousExotic are the only cases that make
                    // UsesExoAttacksInsteadOfWavesWithThisMultiplier non-zero.
                    UsesExoAttacksInsteadOfWavesWithThisMultiplier = FInt.FromParts(0, 200);
                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Experimentalist: {
                    GetsExperimentalistLogic = true;
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);
                    break;
                }
            case AIType.ExtremeRaider: {
                    GetsExtraRaidStarships = true;

                    EyeFrequencyDivisor = 160;

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = FInt.FromParts(0, 500);
                    NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts(0, 500);
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    HostOnly_percentChanceParasiteWave = 0.06d;
                    HostOnly_percentChanceBomberWave = 0.14d;

                    ReinforcementsMultiplier = FInt.FromParts(0, 800);

                    WaveSizeMultiplier = FInt.FromParts(1, 500);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Raider);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreRaider);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireStealthBattleship);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreSpireStealthBattleship);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Cutlass);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Vampire);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreDemonHand);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Teleport_Raider);
                    break;
                }
            case AIType.Feeding_Parasite: {
                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    HostOnly_percentChanceParasiteWave = 0.80d;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);
                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Parasite);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Vampire);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireTeleportingLeech);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingNanoswarm);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreLeech);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreDemonHand);
                    break;
                }
            case AIType.Fortress_Baron: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.SuperFortress);

                    // 8 is converted implicitly from int. FortressKing uses the same value for
                    // this multiplier.
                    NumberOfPlanetsToGetExtraFortressesMultiplier = 8;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    HostOnly_percentDefensive = 0.05d;
                    break;
                }
            case AIType.FortressKing: {
                    NumberOfPlanetsToGetExtraFortressesMultiplier = 8;

                    // FortressKing is the only case that replaces either command station type. The
                    // composite merge keeps its values whenever no earlier sub-type has already
                    // changed them.
                    HomeCommandStationType = ForegroundObjectType.AIModularFortressHomeCommandStation;
                    OverridingNonHomeCommandStationType = ForegroundObjectType.AIModularFortressCommandStation;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    HostOnly_percentDefensive = 0.05d;
                    break;
                }
            case AIType.Golemite: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.ArmoredGolem);

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.GravDriller: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.GravityDrillStation);

                    EyeFrequencyDivisor = 40;
                    GetsExtraWormholePosts = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);
                    WaveSizeMultiplier = FInt.FromParts(1, 250);
                    break;
                }
            case AIType.Heroic: {
                    GetsChampionsInWaves = true;
                    GetsHeroicLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.Mad_Bomber: {
                    GetsExtraBomberStarships = true;

                    // Mat.Zero is set here for both planet-count multipliers, but composites take
                    // the maximum, so any partner left at Mat.One restores Mat.One.
                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = Mat.Zero;
                    NumberOfPlanetsToGetExtraFortressesMultiplier = Mat.Zero;
                    EyeFrequencyDivisor = 160;
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    // StartupOnly_PercentExplosive is a double, while HostOnly_percentExplosive
                    // below is an FInt built with FInt.FromParts. Each is merged by its own helper
                    // in composites.
                    StartupOnly_PercentExplosive = 0.4d;
                    StartupOnly_RegularPlanetDefensiveLevel = 1;
                    StartupOnly_CorePlanetDefensiveLevel = 1;
                    StartupOnly_HomePlanetDefensiveLevel = 1;

                    HostOnly_percentExplosive = FInt.FromParts(0, 400);
                    HostOnly_percentChanceBomberWave = 0.30d;

                    ReinforcementsMultiplier = FInt.FromParts(0, 700);
                    WaveSizeMultiplier = FInt.FromParts(2, 000);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithElectricBomber);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithChameleon);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithBombardment);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Cutlass);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreBomber);

                    break;
                }
            case AIType.Mine_Enthusiast: {
                    GetsMineEnthusiastLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.NeinzulClusterBomber: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.NeinzulCluster);

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;
                    break;
                }
            case AIType.NeinzulNester: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.NeinzulNest);

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;
                    break;
                }
            case AIType.NeinzulViralEnthusiast: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.NeinzulViralCluster);

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;
                    break;
                }
            case AIType.NeinzulYoungster: {
                    GetsNeinzulYoungsterLogic = true;

                    // NeinzulYoungster is one of the cases that change WaveIntervalMultiplier,
                    // along with Sledge_Hammer and Technologist_Sledge_Hammer.
                    WaveIntervalMultiplier = FInt.FromParts(0, 500);
                    EyeFrequencyDivisor = 160;
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 1;
                    StartupOnly_CorePlanetDefensiveLevel = 1;
                    StartupOnly_HomePlanetDefensiveLevel = 1;

                    // Zeroes all three wave chances. Merges take the largest value, so a composite
                    // still gets these wave kinds from any other sub-type that has them.
                    HostOnly_percentChanceParasiteWave = 0.00d;
                    HostOnly_percentChanceBomberWave = 0.00d;
                    HostOnly_percentChanceStealthWave = 0.00d;

                    ReinforcementsMultiplier = FInt.FromParts(0, 800);
                    WaveSizeMultiplier = FInt.FromParts(1, 500);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingCommando);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingTiger);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingVulture);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingWeasel);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingNanoswarm);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingFirefly);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingShrike);
                    break;
                }
            case AIType.OneWayDoormaster: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.BlackHoleMachine);

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;
                    break;
                }
            case AIType.Peacemaker: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.CoreWarheadInterceptor);

                    EyeFrequencyDivisor = 40;
                    NumberOfForcefieldsPerPlanetMulitplier = 2;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;
                    break;
                }
            case AIType.RadarJammer: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.RadarJammerII);

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = FInt.FromParts(0, 500);
                    NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts(0, 500);

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;
                    break;
                }
            case AIType.Raid_Engine: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.RaidEngine);

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    HostOnly_percentDefensive = 0.05d;
                    break;
                }
            case AIType.Reservist: {
                    UsesStrategicReserveToDefendImportantPlanets = true;
                    // Reservist is the only case that raises StrategicReserveMultiplier, which a
                    // composite merges by maximum.
                    StrategicReserveMultiplier = 3;

                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;
                    break;
                }
            case AIType.Retaliatory: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.AIWarpCounterattackGuardPost);

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    HostOnly_percentDefensive = 0.05d;
                    break;
                }
            case AIType.Scorched_Earth: {
                    GetsScorchedEarthLogic = true;

                    EyeFrequencyDivisor = 160;

                    StartupOnly_RegularPlanetDefensiveLevel = 9;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.Shadow_Master: {
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.PlanetaryCloaker);

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    HostOnly_percentChanceStealthWave = 0.80d;

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Plane);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Raptor);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Autocannon);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.EtherJet);
                    
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Vampire);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Eye_Bot);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Infiltrator);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireStealthBattleship);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreAstroPlane);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CorePredator);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreAutocannonMinipod);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreDemonHand);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreInfiltrator);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreEyeBot);
                    break;
                }
            case AIType.ShieldNinny: {
                    // ShieldNinny pairs DoesNotSendWaves with the reinforcement flag, as the
                    // turtle types and SupportCorps do.
                    DoesNotSendWaves = true;
                    GetsAReinforcementWhenItNormallyWouldGetAWave = true;
                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.PlanetaryShieldBooster);

                    EyeFrequencyDivisor = 40;
                    GetsExtraWormholePosts = true;
                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = 4;
                    NumberOfForcefieldsPerPlanetMulitplier = 3;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;
                    HostOnly_percentDefensive = 0.08d;

                    HostOnly_percentChanceParasiteWave = 0.00d;
                    HostOnly_percentChanceBomberWave = 0.00d;
                    break;
                }
            case AIType.Special_Forces_Captain: {
                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = FInt.FromParts(0, 500);
                    NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts(0, 500);
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    GetsSpecialForcesCaptainLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.SpeedRacer: {
                    GetsSpeedRacerLogic = true;

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = FInt.FromParts(0, 500);
                    NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts(0, 500);
                    EyeFrequencyDivisor = 100;

                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);
                    break;
                }
            case AIType.SpireHammer: {
                    GetsSpireCapitalShipsInWaves = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.Spireling: {
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireArmorRotter);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireBladeSpawner);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireGravityDrain);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireGravityRipper);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireMaw);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireMiniRam);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireStealthBattleship);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireTeleportingLeech);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireTractorPlatform);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireRailcluster);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireCorvette);
                    break;
                }
            case AIType.StarfleetCommander: {
                    GetsMoreStarshipsInWaves = true;

                    EyeFrequencyDivisor = 100;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);
                    // StarfleetCommander is the only case that replaces the
                    // StarshipBudgetMultiplier default.
                    StarshipBudgetMultiplier = FInt.FromParts(0, 334);
                    break;
                }
            // Has the same unlock lists and stealth-wave chance as Shadow_Master, but without the
            // extra mapgen structure.
            case AIType.Stealth_Master: {
                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    HostOnly_percentChanceStealthWave = 0.80d;

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Plane);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Raptor);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Autocannon);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.EtherJet);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Vampire);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Eye_Bot);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Infiltrator);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireStealthBattleship);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreAstroPlane);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CorePredator);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreAutocannonMinipod);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreDemonHand);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreInfiltrator);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreEyeBot);
                    break;
                }
            case AIType.SupportCorps: {
                    GetsSupportCorpsLogic = true;

                    DoesNotSendWaves = true;
                    GetsAReinforcementWhenItNormallyWouldGetAWave = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.Sledge_Hammer: {
                    // Sledge_Hammer and Technologist_Sledge_Hammer share these wave values. The
                    // technologist variant differs only in also setting GetsHighTechLevels.
                    WaveIntervalMultiplier = FInt.FromParts(2, 500);
                    WaveSizeMultiplier = FInt.FromParts(2, 0);

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.TagTeamer: {
                    GetsTagTeamerLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 6;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            case AIType.Technologist_Homeworlder: {
                    GetsHighTechLevels = true;

                    ExtraStructureTypesToSeedInMapgen.Add(ForegroundObjectType.CaptiveHumanSettlement);

                    StartupOnly_RegularPlanetDefensiveLevel = 7;
                    StartupOnly_CorePlanetDefensiveLevel = 7;
                    StartupOnly_HomePlanetDefensiveLevel = 7;
                    break;
                }
            case AIType.Technologist_Parasite: {
                    GetsHighTechLevels = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    HostOnly_percentChanceParasiteWave = 0.80d;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);
                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Parasite);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Vampire);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireTeleportingLeech);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingNanoswarm);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreLeech);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreDemonHand);
                    break;
                }
            case AIType.Technologist_Raider: {
                    GetsHighTechLevels = true;
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = FInt.FromParts(0, 500);
                    NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts(0, 500);
                    EyeFrequencyDivisor = 160;

                    StartupOnly_RegularPlanetDefensiveLevel = 3;
                    StartupOnly_CorePlanetDefensiveLevel = 3;
                    StartupOnly_HomePlanetDefensiveLevel = 3;

                    ReinforcementsMultiplier = FInt.FromParts(0, 800);

                    WaveSizeMultiplier = FInt.FromParts(1, 500);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Raider);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreRaider);
                    break;
                }
            case AIType.Technologist_Sledge_Hammer: {
                    GetsHighTechLevels = true;
                    WaveIntervalMultiplier = FInt.FromParts(2, 500);
                    WaveSizeMultiplier = FInt.FromParts(2, 0);

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Technologist_Turtle: {
                    DoesNotSendWaves = true;
                    GetsAReinforcementWhenItNormallyWouldGetAWave = true;
                    GetsHighTechLevels = true;

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = 3;
                    NumberOfForcefieldsPerPlanetMulitplier = 2;

                    EyeFrequencyDivisor = 30;
                    GetsExtraWormholePosts = true;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 10;
                    StartupOnly_CorePlanetDefensiveLevel = 10;
                    StartupOnly_HomePlanetDefensiveLevel = 10;
                    HostOnly_percentDefensive = 0.08d;

                    HostOnly_percentChanceParasiteWave = 0.00d;
                    HostOnly_percentChanceBomberWave = 0.00d;
                    break;
                }
            case AIType.Teleporter_Turtle: {
                    DoesNotSendWaves = true;
                    GetsAReinforcementWhenItNormallyWouldGetAWave = true;

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = 3;
                    NumberOfForcefieldsPerPlanetMulitplier = 2;

                    EyeFrequencyDivisor = 30;
                    GetsExtraWormholePosts = true;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 10;
                    StartupOnly_CorePlanetDefensiveLevel = 10;
                    StartupOnly_HomePlanetDefensiveLevel = 10;
                    HostOnly_percentDefensive = 0.08d;

                    HostOnly_percentChanceParasiteWave = 0.00d;
                    HostOnly_percentChanceBomberWave = 0.00d;

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Teleport_Raider);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Teleport_Station);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireTeleportingLeech);
                    break;
                }
            case AIType.The_Core: {
                    GetsTheCoreLogic = true;

                    EyeFrequencyDivisor = 160;

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    // Like Everything, this copies every core bonus type, but it adds no bonus
                    // ship types.
                    foreach (ForegroundObjectType CoreBonusType in DatabaseContent.CoreBonusTypes) {
                        AutomaticallyUnlockedCoreShipTypes.Add(CoreBonusType);
                    }
                    break;
                }
            case AIType.The_Tank: {
                    EyeFrequencyDivisor = 160;

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Tank);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Armored);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.YounglingTiger);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreArmorShip);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreYounglingTiger);
                    break;
                }
            case AIType.Thief: {
                    GetsThiefLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 2;
                    StartupOnly_CorePlanetDefensiveLevel = 2;
                    StartupOnly_HomePlanetDefensiveLevel = 2;
                    
                    HostOnly_percentChanceParasiteWave = 0.8d;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);
                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Parasite);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreLeech);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.EtherJet);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireTractorPlatform);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreSpireTractorPlatform);
                    break;
                }
            case AIType.Train_Master: {
                    GetsTrainMasterLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 9;
                    StartupOnly_CorePlanetDefensiveLevel = 9;
                    StartupOnly_HomePlanetDefensiveLevel = 9;
                    break;
                }
            // Matches Technologist_Turtle except that GetsHighTechLevels is not set.
            // Teleporter_Turtle also matches, but adds three unlocked ship types.
            case AIType.Turtle: {
                    DoesNotSendWaves = true;
                    GetsAReinforcementWhenItNormallyWouldGetAWave = true;

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = 3;
                    NumberOfForcefieldsPerPlanetMulitplier = 2;

                    EyeFrequencyDivisor = 30;
                    GetsExtraWormholePosts = true;

                    StartupOnly_PercentDefensive = 0.2d;
                    StartupOnly_RegularPlanetDefensiveLevel = 10;
                    StartupOnly_CorePlanetDefensiveLevel = 10;
                    StartupOnly_HomePlanetDefensiveLevel = 10;
                    HostOnly_percentDefensive = 0.08d;

                    HostOnly_percentChanceParasiteWave = 0.00d;
                    HostOnly_percentChanceBomberWave = 0.00d;
                    break;
                }
            case AIType.Vanilla: {
                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Vengeful: {
                    IsVengeful = true;
                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.ViciousExotic: {
                    // The int 2 is converted implicitly to FInt and replaces the Mat.Zero default.
                    UsesExoAttacksInsteadOfWavesWithThisMultiplier = 2;
                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Vicious_Raider: {
                    EyeFrequencyDivisor = 160;
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    NumberOfPlanetsToGetExtraForcefieldsMultiplier = FInt.FromParts(0, 500);
                    NumberOfPlanetsToGetExtraFortressesMultiplier = FInt.FromParts(0, 500);

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    HostOnly_percentChanceParasiteWave = 0.06d;
                    HostOnly_percentChanceBomberWave = 0.14d;

                    ReinforcementsMultiplier = FInt.FromParts(0, 800);

                    WaveSizeMultiplier = FInt.FromParts(1, 500);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Raider);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreRaider);
                    break;
                }
            case AIType.Vorpal: {
                    EyeFrequencyDivisor = 160;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    CPASizeMultiplier = FInt.FromParts(2, 0);

                    DoesNotGetAdditionalBonusTypes = true;
                    PrefersForcefieldImmuneUnits = true;

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Eye_Bot);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Infiltrator);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Cutlass);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.SpireMiniRam);

                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreEyeBot);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreInfiltrator);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreVorticularCutlass);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreSpireMiniRam);
                    break;
                }
            case AIType.WarpJumper: {
                    GetsWarpJumperLogic = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;
                    break;
                }
            case AIType.ZenithDescendant: {
                    NeverGetsMoreThanOneWormholePostPerWormhole = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 4;
                    StartupOnly_CorePlanetDefensiveLevel = 4;
                    StartupOnly_HomePlanetDefensiveLevel = 4;

                    ReinforcementsMultiplier = FInt.FromParts(0, 900);

                    WaveSizeMultiplier = FInt.FromParts(1, 250);

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithAutoBomb);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithBeamFrigate);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithBombardment);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithChameleon);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithElectricBomber);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithMirror);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithParalyzer);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithPolarizer);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithViralShredder);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithMedicFrigate);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithSiegeEngine);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.ZenithReprocessor);
                    break;
                }
            case AIType.Mime: {
                    SendsMimicReprisals = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Vanguard: {
                    UsesOnlyGuardians = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.StarshipFanatic: {
                    UsesOnlyStarships = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Cowardly: {
                    IsCowardly = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Brutal: {
                    GetsExtraBrutalPostsAllOver = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.KiteFlier: {
                    KitesWithEverything = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;

                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Raptor);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CorePredator);
                    AutomaticallyUnlockedBonusShipTypes.Add(ShipType.Plane);
                    AutomaticallyUnlockedCoreShipTypes.Add(ForegroundObjectType.CoreAstroPlane);
                    break;
                }
            case AIType.Quadratic: {
                    DoesQuadraticWaves = true;

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            case AIType.Overreactive: {
                    // Overreactive is the only case that changes SalvageMultiplier from Mat.One.
                    SalvageMultiplier = FInt.FromParts(5, 0);

                    StartupOnly_RegularPlanetDefensiveLevel = 5;
                    StartupOnly_CorePlanetDefensiveLevel = 5;
                    StartupOnly_HomePlanetDefensiveLevel = 5;
                    break;
                }
            // The Random cases only mark which tiers they include. Their tier flags stay false
            // apart from IsRandom, which the difficulty switch set.
            case AIType.Random_Easier: {
                    IsRandom_IncludesEasier = true;
                    break;
                }
            case AIType.Random_Moderate: {
                    IsRandom_IncludesModerate = true;
                    break;
                }
            case AIType.Random_Moderate_And_Easier: {
                    IsRandom_IncludesEasier = true;
                    IsRandom_IncludesModerate = true;
                    break;
                }
            case AIType.Random_Harder: {
                    IsRandom_IncludesHard = true;
                    IsRandom_IncludesTechnologist = true;
                    break;
                }
            case AIType.Random_All: {
                    IsRandom_IncludesEasier = true;
                    IsRandom_IncludesModerate = true;
                    IsRandom_IncludesHard = true;
                    IsRandom_IncludesTechnologist = true;
                    break;
                }
            case AIType.Random_Harder_Non_Technologist: {
                    IsRandom_IncludesHard = true;
                    break;
                }
            case AIType.Random_All_Non_Technologist: {
                    IsRandom_IncludesEasier = true;
                    IsRandom_IncludesModerate = true;
                    IsRandom_IncludesHard = true;
                    break;
                }
            // Reached by any AIType with no case above, including every integer that names no
            // member.
            default: {
                    throw new Exception("AITypeData::ctor: no other-flags case defined for type " + Type + "!");
                }
        }
        // Runs for every instance, composites included, through the chained constructor, so the
        // list always holds these seven entries once.
        EligibleSubcommanderTypes.Add(AISubcommanderType.Normal);
        EligibleSubcommanderTypes.Add(AISubcommanderType.Paranoid);
        EligibleSubcommanderTypes.Add(AISubcommanderType.Obstructionist);
        EligibleSubcommanderTypes.Add(AISubcommanderType.KnifeFighter);
        EligibleSubcommanderTypes.Add(AISubcommanderType.Lobber);
        EligibleSubcommanderTypes.Add(AISubcommanderType.Bunkerer);
        EligibleSubcommanderTypes.Add(AISubcommanderType.RudeGesture);
    }
    /// <summary>
    /// Requires Initialize to have run, because each Collate helper reads Dictionary[(int)SubType];
    /// before that the entries are null and the first field access throws NullReferenceException.
    /// An empty list throws ArgumentOutOfRangeException on AITypesForComposite[0] before anything
    /// is built. Fields that are not recomputed below keep the first type's values, including the
    /// tier flags, IsTechnologist, OrderIndex, AssociatedExpansion, Description and the
    /// IsRandom_Includes flags.
    /// </summary>
    public AITypeData(List<AIType> AITypesForComposite) : this(AITypesForComposite[0]) {
        // Starts at index 1 because the chained constructor already added the first type.
        for (int a = 1; a < AITypesForComposite.Count; ++a) {
            AITypes.Add(AITypesForComposite[a]);
        }

        // Unlike the single-type path, this ignores expansion status, so no "*" marker appears.
        // Only the first two names are joined, so [Turtle, Bully, Thief] becomes Turtle's name, "
        // / ", then Bully's name.
        Name = Language.CurrentAITypes.GetValue(AITypes[0].ToString());
        if (AITypes.Count > 1) Name = Name + " / " + Language.CurrentAITypes.GetValue(AITypes[1].ToString());

        // Each flag in this block merges with PreferTrue set, so one sub-type having the flag is
        // enough to make the composite's flag true.
        GetsMoreStarshipsInWaves = CollateBoolFromSubTypes(true, SubData => SubData.GetsMoreStarshipsInWaves);
        GetsHighTechLevels = CollateBoolFromSubTypes(true, SubData => SubData.GetsHighTechLevels);
        GetsTagTeamerLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsTagTeamerLogic);
        GetsSpecialForcesCaptainLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsSpecialForcesCaptainLogic);
        GetsWarpJumperLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsWarpJumperLogic);
        GetsTrainMasterLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsTrainMasterLogic);
        GetsExperimentalistLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsExperimentalistLogic);
        GetsMineEnthusiastLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsMineEnthusiastLogic);
        GetsScorchedEarthLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsScorchedEarthLogic);
        GetsNeinzulYoungsterLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsNeinzulYoungsterLogic);
        GetsTheCoreLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsTheCoreLogic);
        GetsStealthMasterLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsStealthMasterLogic);
        GetsHeroicLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsHeroicLogic);
        GetsSpeedRacerLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsSpeedRacerLogic);
        GetsExtraWormholePosts = CollateBoolFromSubTypes(true, SubData => SubData.GetsExtraWormholePosts);
        GetsBackdoorHackerLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsBackdoorHackerLogic);
        GetsCamouflagerLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsCamouflagerLogic);
        GetsExtraBomberStarships = CollateBoolFromSubTypes(true, SubData => SubData.GetsExtraBomberStarships);
        GetsSupportCorpsLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsSupportCorpsLogic);
        GetsThiefLogic = CollateBoolFromSubTypes(true, SubData => SubData.GetsThiefLogic);
        GetsExtraRaidStarships = CollateBoolFromSubTypes(true, SubData => SubData.GetsExtraRaidStarships);
        GetsSpireCapitalShipsInWaves = CollateBoolFromSubTypes(true, SubData => SubData.GetsSpireCapitalShipsInWaves);
        GetsChampionsInWaves = CollateBoolFromSubTypes(true, SubData => SubData.GetsChampionsInWaves);
        GetsAReinforcementWhenItNormallyWouldGetAWave = CollateBoolFromSubTypes(true, SubData => SubData.GetsAReinforcementWhenItNormallyWouldGetAWave);
        DoesNotTargetNonGameWinningIrreplaceables = CollateBoolFromSubTypes(true, SubData => SubData.DoesNotTargetNonGameWinningIrreplaceables);
        PrefersArtilleryUnits = CollateBoolFromSubTypes(true, SubData => SubData.PrefersArtilleryUnits);
        PrefersForcefieldImmuneUnits = CollateBoolFromSubTypes(true, SubData => SubData.PrefersForcefieldImmuneUnits);
        UsesNormalGuardPostsInsteadOfWormholeGuardPosts = CollateBoolFromSubTypes(true, SubData => SubData.UsesNormalGuardPostsInsteadOfWormholeGuardPosts);
        UsesStrategicReserveToDefendImportantPlanets = CollateBoolFromSubTypes(true, SubData => SubData.UsesStrategicReserveToDefendImportantPlanets);
        IsVengeful = CollateBoolFromSubTypes(true, SubData => SubData.IsVengeful);
        SendsMimicReprisals = CollateBoolFromSubTypes(true, SubData => SubData.SendsMimicReprisals);
        UsesOnlyGuardians = CollateBoolFromSubTypes(true, SubData => SubData.UsesOnlyGuardians);
        UsesOnlyStarships = CollateBoolFromSubTypes(true, SubData => SubData.UsesOnlyStarships);
        IsCowardly = CollateBoolFromSubTypes(true, SubData => SubData.IsCowardly);
        GetsExtraBrutalPostsAllOver = CollateBoolFromSubTypes(true, SubData => SubData.GetsExtraBrutalPostsAllOver);
        KitesWithEverything = CollateBoolFromSubTypes(true, SubData => SubData.KitesWithEverything);
        DoesQuadraticWaves = CollateBoolFromSubTypes(true, SubData => SubData.DoesQuadraticWaves);

        // These flags merge with PreferTrue false, so the composite's flag is true only when every
        // sub-type has it.
        NeverGetsMoreThanOneWormholePostPerWormhole = CollateBoolFromSubTypes(false, SubData => SubData.NeverGetsMoreThanOneWormholePostPerWormhole);
        MostlyRestrictedToZenithTypes = CollateBoolFromSubTypes(false, SubData => SubData.MostlyRestrictedToZenithTypes);
        MostlyRestrictedtoSpireTypes = CollateBoolFromSubTypes(false, SubData => SubData.MostlyRestrictedtoSpireTypes);
        DoesNotSendWaves = CollateBoolFromSubTypes(false, SubData => SubData.DoesNotSendWaves);
        PicksOnLowestScorePlayer = CollateBoolFromSubTypes(false, SubData => SubData.PicksOnLowestScorePlayer);
        PicksOnHighestScorePlayer = CollateBoolFromSubTypes(false, SubData => SubData.PicksOnHighestScorePlayer);
        DoesNotGetAdditionalBonusTypes = CollateBoolFromSubTypes(false, SubData => SubData.DoesNotGetAdditionalBonusTypes);

        // For each field, the first sub-type in list order whose value differs from the given
        // default wins.
        HomeCommandStationType = CollateForegroundObjectTypeFromSubTypes(ForegroundObjectType.AIHomeCommandStation, SubData => SubData.HomeCommandStationType);
        OverridingNonHomeCommandStationType = CollateForegroundObjectTypeFromSubTypes(ForegroundObjectType.None, SubData => SubData.OverridingNonHomeCommandStationType);

        // TargetList already holds the first type's entries from the chained constructor, and only
        // new entries from the other sub-types are appended.
        CollateListFromSubTypes(AutomaticallyUnlockedBonusShipTypes, SubData => SubData.AutomaticallyUnlockedBonusShipTypes);
        CollateListFromSubTypes(AutomaticallyUnlockedCoreShipTypes, SubData => SubData.AutomaticallyUnlockedCoreShipTypes);
        CollateListFromSubTypes(AutomaticallyUnlockedSpecialTypes, SubData => SubData.AutomaticallyUnlockedSpecialTypes);
        CollateListFromSubTypes(ExtraStructureTypesToSeedInMapgen, SubData => SubData.ExtraStructureTypesToSeedInMapgen);

        // Each integer setting becomes the largest value among the sub-types.
        StartupOnly_RegularPlanetDefensiveLevel = CollateIntFromSubTypes(SubData => SubData.StartupOnly_RegularPlanetDefensiveLevel);
        StartupOnly_CorePlanetDefensiveLevel = CollateIntFromSubTypes(SubData => SubData.StartupOnly_CorePlanetDefensiveLevel);
        StartupOnly_HomePlanetDefensiveLevel = CollateIntFromSubTypes(SubData => SubData.StartupOnly_HomePlanetDefensiveLevel);
        EyeFrequencyDivisor = CollateIntFromSubTypes(SubData => SubData.EyeFrequencyDivisor);

        // Each FInt setting becomes the largest value among the sub-types, counting up from
        // Mat.Zero.
        DataCenterCountMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.DataCenterCountMultiplier);

        NumberOfPlanetsToGetExtraForcefieldsMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.NumberOfPlanetsToGetExtraForcefieldsMultiplier);
        NumberOfForcefieldsPerPlanetMulitplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.NumberOfForcefieldsPerPlanetMulitplier);
        NumberOfPlanetsToGetExtraFortressesMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.NumberOfPlanetsToGetExtraFortressesMultiplier);

        WaveSizeMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.WaveSizeMultiplier);
        ReinforcementsMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.ReinforcementsMultiplier);
        StarshipBudgetMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.StarshipBudgetMultiplier);
        CPASizeMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.CPASizeMultiplier);
        StrategicReserveMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.StrategicReserveMultiplier);
        UsesExoAttacksInsteadOfWavesWithThisMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.UsesExoAttacksInsteadOfWavesWithThisMultiplier);
        WaveIntervalMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.WaveIntervalMultiplier);
        HostOnly_percentExplosive = CollateFIntFromSubTypes_Maximum(SubData => SubData.HostOnly_percentExplosive);

        SalvageMultiplier = CollateFIntFromSubTypes_Maximum(SubData => SubData.SalvageMultiplier);

        // Each double setting becomes the largest value among the sub-types, counting up from 0.
        StartupOnly_PercentDefensive = CollateDoubleFromSubTypes(SubData => SubData.StartupOnly_PercentDefensive);
        StartupOnly_PercentExplosive = CollateDoubleFromSubTypes(SubData => SubData.StartupOnly_PercentExplosive);
        HostOnly_percentDefensive = CollateDoubleFromSubTypes(SubData => SubData.HostOnly_percentDefensive);
        HostOnly_percentChanceParasiteWave = CollateDoubleFromSubTypes(SubData => SubData.HostOnly_percentChanceParasiteWave);
        HostOnly_percentChanceBomberWave = CollateDoubleFromSubTypes(SubData => SubData.HostOnly_percentChanceBomberWave);
        HostOnly_percentChanceStealthWave = CollateDoubleFromSubTypes(SubData => SubData.HostOnly_percentChanceStealthWave);
    }

    /// <summary>
    /// A shared output buffer: every FillWorkingList call clears and refills it, including the
    /// calls made while building Random descriptions. Callers must read it before anything else
    /// triggers another fill.
    /// </summary>
    public static List<AITypeData> WorkingList = new List<AITypeData>();
    /// <summary>
    /// Holds every type except None, sorted by SortListOfAITypes, and is the source for
    /// FillWorkingList and ReinitializeDescriptions.
    /// </summary>
    private static List<AITypeData> List = new List<AITypeData>();
    /// <summary>
    /// Indexed by (int)AIType and includes the None entry. Its length also sets where Initialize's
    /// loop stops.
    /// </summary>
    public static AITypeData[] Dictionary = new AITypeData[80];
    private static bool HasInitialized = false;
    /// <summary>
    /// Each case joins localized strings with "\n". The Random cases, except Random_All, also call
    /// FillWorkingList and append one name per line from WorkingList, replacing that shared list's
    /// contents as they go. RandomsUseCurrentOptions is passed through as
    /// MustBeEnabledInCurrentOptions, so the listed names can be narrowed to the current expansions
    /// and options.
    /// </summary>
    private void InitializeOrReinitializeDescription(bool RandomsUseCurrentOptions) {
        switch (AITypes[0]) {
            case AIType.Assassin:
                Description = Language.Current.GetValue("TAITAssassin") + "\n" + Language.Current.GetValue("NAITAssassin") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Attritioner:
                Description = Language.Current.GetValue("TAITAttritioner") + "\n" + Language.Current.GetValue("NAITAttritioner") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITAttritioner") + "\n";
                break;
            case AIType.Backdoor_Hacker:
                Description = Language.Current.GetValue("TAITBackHacker") + "\n" + Language.Current.GetValue("NAITBackHacker") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITBackHacker") + "\n";
                break;
            case AIType.Bully:
                Description = Language.Current.GetValue("TAITBully") + "\n" + Language.Current.GetValue("NAITBully") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Counter_Spy:
                Description = Language.Current.GetValue("TAITCounterSpy") + "\n" + Language.Current.GetValue("NAITCounterSpy") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITCounterSpy") + "\n";
                break;
            case AIType.Entrenched_Homeworlder:
                Description = Language.Current.GetValue("TAITEntHomeworld") + "\n" + Language.Current.GetValue("NAITEntHomeworld") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITEntHomeworld") + "\n";
                break;
            case AIType.Feeding_Parasite:
                Description = Language.Current.GetValue("TAITParasite") + "\n" + Language.Current.GetValue("NAITParasite") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITParasite") + "\n";
                break;
            case AIType.Fortress_Baron:
                Description = Language.Current.GetValue("TAITFortress") + "\n" + Language.Current.GetValue("NAITFortress") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITFortress") + "\n";
                break;
            case AIType.Mad_Bomber:
                Description = Language.Current.GetValue("TAITMadBomber") + "\n" + Language.Current.GetValue("NAITMadBomber") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("UAITMadBomber") + "\n";
                break;
            case AIType.Mine_Enthusiast:
                Description = Language.Current.GetValue("TAITMine") + "\n" + Language.Current.GetValue("NAITMine") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Random_Easier:
                Description = Language.Current.GetValue("TAITRandomEasy") + "\n" + Language.Current.GetValue("NAITRandomEasy") + "\n" + Language.Current.GetValue("TAIIncludes") + "\n";
                // The flags are, in order, Easier, Moderate, Harder, Technologist,
                // TechnologistOnly, Random, MustBeEnabledInCurrentOptions and IsForFirstAI. With
                // IsForFirstAI false, the Train_Master option check reads SecondAIPlayerPlots.
                FillWorkingList(true, false, false, false, false, false, RandomsUseCurrentOptions, false);
                foreach (AITypeData AITypeData in WorkingList) {
                    Description = Description + AITypeData.Name + "\n";
                }
                break;
            case AIType.Random_Moderate:
                Description = Language.Current.GetValue("TAITRandomModer") + "\n" + Language.Current.GetValue("NAITRandomModer") + "\n" + Language.Current.GetValue("TAIIncludes") + "\n";
                FillWorkingList(false, true, false, false, false, false, RandomsUseCurrentOptions, false);
                foreach (AITypeData AITypeData in WorkingList) {
                    Description = Description + AITypeData.Name + "\n";
                }
                break;
            case AIType.Random_Moderate_And_Easier:
                Description = Language.Current.GetValue("TAITRandomModerEasy") + "\n" + Language.Current.GetValue("NAITRandomModerEasy") + "\n" + Language.Current.GetValue("TAIIncludes") + "\n";
                FillWorkingList(true, true, false, false, false, false, RandomsUseCurrentOptions, false);
                foreach (AITypeData AITypeData in WorkingList) {
                    Description = Description + AITypeData.Name + "\n";
                }
                break;
            case AIType.Random_Harder:
                Description = Language.Current.GetValue("TAITRandomHard") + "\n" + Language.Current.GetValue("NAITRandomHard") + "\n" + Language.Current.GetValue("TAIIncludes") + "\n";
                // Passing both Harder and Technologist keeps types such as Heroic that are harder
                // and technologist at once. The non-technologist variant below drops them.
                FillWorkingList(false, false, true, true, false, false, RandomsUseCurrentOptions, false);
                foreach (AITypeData AITypeData in WorkingList) {
                    Description = Description + AITypeData.Name + "\n";
                }
                break;
            case AIType.Random_Harder_Non_Technologist:
                Description = Language.Current.GetValue("TAITRandomHardNonTechno") + "\n" + Language.Current.GetValue("NAITRandomHardNonTechno") + "\n" + Language.Current.GetValue("TAIIncludes") + "\n";
                FillWorkingList(false, false, true, false, false, false, RandomsUseCurrentOptions, false);
                foreach (AITypeData AITypeData in WorkingList) {
                    Description = Description + AITypeData.Name + "\n";
                }
                break;
            case AIType.Random_All:
                // Lists no names and uses a fixed "includes all" line instead, so WorkingList is
                // left untouched.
                Description = Language.Current.GetValue("TAITRandomAll") + "\n" + Language.Current.GetValue("NAITRandomAll") + "\n" + Language.Current.GetValue("TAIIncludes") + "\n" + Language.Current.GetValue("NAIIncludesAll") + "\n";
                break;
            case AIType.Random_All_Non_Technologist:
                Description = Language.Current.GetValue("TAITRandomAllNonTechno") + "\n" + Language.Current.GetValue("NAITRandomAllNonTechno") + "\n" + Language.Current.GetValue("TAIIncludesAllExcept") + "\n";
                // TechnologistOnly collects just the technologist types, which are appended under
                // the "all except" heading.
                FillWorkingList(false, false, false, false, true, false, RandomsUseCurrentOptions, false);
                foreach (AITypeData AITypeData in WorkingList) {
                    Description = Description + AITypeData.Name + "\n";
                }
                break;
            case AIType.Scorched_Earth:
                Description = Language.Current.GetValue("TAITScorched") + "\n" + Language.Current.GetValue("NAITScorched") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Shadow_Master:
                Description = Language.Current.GetValue("TAITShadow") + "\n" + Language.Current.GetValue("NAITShadow") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITStealth") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITShadow") + "\n";
                break;
            case AIType.Sledge_Hammer:
                Description = Language.Current.GetValue("TAITHammer") + "\n" + Language.Current.GetValue("NAITHammer") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Special_Forces_Captain:
                Description = Language.Current.GetValue("TAITSpecialForces") + "\n" + Language.Current.GetValue("NAITSpecialForces") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Stealth_Master:
                Description = Language.Current.GetValue("TAITStealth") + "\n" + Language.Current.GetValue("NAITStealth") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITStealth") + "\n";
                break;
            case AIType.Technologist_Homeworlder:
                Description = Language.Current.GetValue("TAITTechHomeworld") + "\n" + Language.Current.GetValue("NAITTechHomeworld") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITEntHomeworld") + "\n";
                break;
            case AIType.Technologist_Parasite:
                Description = Language.Current.GetValue("TAITTechParasite") + "\n" + Language.Current.GetValue("NAITTechParasite") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITParasite") + "\n";
                break;
            case AIType.Technologist_Raider:
                Description = Language.Current.GetValue("TAITTechRaider") + "\n" + Language.Current.GetValue("NAITTechRaider") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITRaider") + "\n";
                break;
            case AIType.Technologist_Sledge_Hammer:
                Description = Language.Current.GetValue("TAITTechHammer") + "\n" + Language.Current.GetValue("NAITTechHammer") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Technologist_Turtle:
                Description = Language.Current.GetValue("TAITTechTurtle") + "\n" + Language.Current.GetValue("NAITTechTurtle") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Teleporter_Turtle:
                Description = Language.Current.GetValue("TAITTeleTurtle") + "\n" + Language.Current.GetValue("NAITTeleTurtle") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITTeleTurtle") + "\n";
                break;
            case AIType.The_Core:
                Description = Language.Current.GetValue("TAITCore") + "\n" + Language.Current.GetValue("NAITCore") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITCore") + "\n";
                break;
            case AIType.The_Tank:
                Description = Language.Current.GetValue("TAITTank") + "\n" + Language.Current.GetValue("NAITTank") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITTank") + "\n";
                break;
            case AIType.Train_Master:
                Description = Language.Current.GetValue("TAITTrain") + "\n" + Language.Current.GetValue("NAITTrain") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITTrain") + "\n";
                break;
            case AIType.Turtle:
                Description = Language.Current.GetValue("TAITTurtle") + "\n" + Language.Current.GetValue("NAITTurtle") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Vicious_Raider:
                Description = Language.Current.GetValue("TAITRaider") + "\n" + Language.Current.GetValue("NAITRaider") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITRaider") + "\n";
                break;
            case AIType.Alarmist:
                Description = Language.Current.GetValue("TAITAlarmist") + "\n" + Language.Current.GetValue("NAITAlarmist") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITAlarmist") + "\n";
                break;
            case AIType.Raid_Engine:
                Description = Language.Current.GetValue("TAITRaidEngine") + "\n" + Language.Current.GetValue("NAITRaidEngine") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITRaidEngine") + "\n";
                break;
            case AIType.Camouflager:
                Description = Language.Current.GetValue("TAITCamouflager") + "\n" + Language.Current.GetValue("NAITCamouflager") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Experimentalist:
                Description = Language.Current.GetValue("TAITExperimentalist") + "\n" + Language.Current.GetValue("NAITExperimentalist") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITExperimentalist") + "\n";
                break;
            case AIType.StarfleetCommander:
                Description = Language.Current.GetValue("TAITStarfleetCommander") + "\n" + Language.Current.GetValue("NAITStarfleetCommander") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.ZenithDescendant:
                Description = Language.Current.GetValue("TAITZenithDescendant") + "\n" + Language.Current.GetValue("NAITZenithDescendant") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITZenithDescendant") + "\n";
                break;
            case AIType.Golemite:
                Description = Language.Current.GetValue("TAITGolemite") + "\n" + Language.Current.GetValue("NAITGolemite") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITGolemite") + "\n";
                break;
            case AIType.SpeedRacer:
                Description = Language.Current.GetValue("TAITSpeedRacer") + "\n" + Language.Current.GetValue("NAITSpeedRacer") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Peacemaker:
                Description = Language.Current.GetValue("TAITPeacemaker") + "\n" + Language.Current.GetValue("NAITPeacemaker") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITPeacemaker") + "\n";
                break;
            case AIType.RadarJammer:
                Description = Language.Current.GetValue("TAITRadarJammer") + "\n" + Language.Current.GetValue("NAITRadarJammer") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITRadarJammer") + "\n";
                break;
            case AIType.OneWayDoormaster:
                Description = Language.Current.GetValue("TAITOneWayDoormaster") + "\n" + Language.Current.GetValue("NAITOneWayDoormaster") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITOneWayDoormaster") + "\n";
                break;
            case AIType.TagTeamer:
                Description = Language.Current.GetValue("TAITTagTeamer") + "\n" + Language.Current.GetValue("NAITTagTeamer") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.ShieldNinny:
                Description = Language.Current.GetValue("TAITShieldNinny") + "\n" + Language.Current.GetValue("NAITShieldNinny") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITShieldNinny") + "\n";
                break;
            case AIType.GravDriller:
                Description = Language.Current.GetValue("TAITGravDriller") + "\n" + Language.Current.GetValue("NAITGravDriller") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITGravDriller") + "\n";
                break;
            case AIType.NeinzulClusterBomber:
                Description = Language.Current.GetValue("TAITNeinzulClusterBomber") + "\n" + Language.Current.GetValue("NAITNeinzulClusterBomber") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITNeinzulClusterBomber") + "\n";
                break;
            case AIType.NeinzulViralEnthusiast:
                Description = Language.Current.GetValue("TAITNeinzulViralEnthusiast") + "\n" + Language.Current.GetValue("NAITNeinzulViralEnthusiast") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITNeinzulViralEnthusiast") + "\n";
                break;
            case AIType.NeinzulNester:
                Description = Language.Current.GetValue("TAITNeinzulNester") + "\n" + Language.Current.GetValue("NAITNeinzulNester") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITNeinzulNester") + "\n";
                break;
            case AIType.NeinzulYoungster:
                Description = Language.Current.GetValue("TAITNeinzulYoungster") + "\n" + Language.Current.GetValue("NAITNeinzulYoungster") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.SupportCorps:
                Description = Language.Current.GetValue("TAITSupportCorps") + "\n" + Language.Current.GetValue("NAITSupportCorps") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.WarpJumper:
                Description = Language.Current.GetValue("TAITWarpJumper") + "\n" + Language.Current.GetValue("NAITWarpJumper") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Vanilla:
                Description = Language.Current.GetValue("TAITVanilla") + "\n" + Language.Current.GetValue("NAITVanilla") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Everything:
                Description = Language.Current.GetValue("TAITEverything") + "\n" + Language.Current.GetValue("NAITEverything") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("UAITEverything") + "\n";
                break;
            case AIType.Retaliatory:
                Description = Language.Current.GetValue("TAITRetaliatory") + "\n" + Language.Current.GetValue("NAITRetaliatory") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("UAIUniqueNone") + "\n";
                break;
            case AIType.Spireling:
                Description = Language.Current.GetValue("TAITSpireling") + "\n" + Language.Current.GetValue("NAITSpireling") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITSpireling") + "\n";
                break;
            case AIType.CraftySpire:
                Description = Language.Current.GetValue("TAITCraftySpire") + "\n" + Language.Current.GetValue("NAITCraftySpire") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITCraftySpire") + "\n";
                break;
            case AIType.Thief:
                Description = Language.Current.GetValue("TAITThief") + "\n" + Language.Current.GetValue("NAITThief") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITThief") + "\n";
                break;
            case AIType.ExtremeRaider:
                Description = Language.Current.GetValue("TAITExtremeRaider") + "\n" + Language.Current.GetValue("NAITExtremeRaider") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAITExtremeRaider") + "\n";
                break;
            case AIType.SpireHammer:
                Description = Language.Current.GetValue("TAITSpireHammer") + "\n" + Language.Current.GetValue("NAITSpireHammer") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITSpireHammer") + "\n";
                break;
            case AIType.Heroic:
                Description = Language.Current.GetValue("TAITHeroic") + "\n" + Language.Current.GetValue("NAITHeroic") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITHeroic") + "\n";
                break;
            case AIType.FortressKing:
                Description = Language.Current.GetValue("TAITFortressKing") + "\n" + Language.Current.GetValue("NAITFortressKing") + "\n" + Language.Current.GetValue("TAIUniqueShips") + "\n" + Language.Current.GetValue("UAITFortressKing") + "\n";
                break;
            case AIType.Chivalric:
                Description = Language.Current.GetValue("TAIChivalric") + "\n" + Language.Current.GetValue("NAIChivalric") + "\n";
                break;
            case AIType.Artillerist:
                Description = Language.Current.GetValue("TAIArtillerist") + "\n" + Language.Current.GetValue("NAIArtillerist") + "\n" + Language.Current.GetValue("TAIExtraShips") + "\n" + Language.Current.GetValue("EAIArtillerist") + "\n";
                break;
            case AIType.Bouncer:
                Description = Language.Current.GetValue("TAIBouncer") + "\n" + Language.Current.GetValue("NAIBouncer") + "\n";
                break;
            case AIType.Exotic:
                Description = Language.Current.GetValue("TAIExotic") + "\n" + Language.Current.GetValue("NAIExotic") + "\n";
                break;
            case AIType.Reservist:
                Description = Language.Current.GetValue("TAIReservist") + "\n" + Language.Current.GetValue("NAIReservist") + "\n";
                break;
            case AIType.Vorpal:
                Description = Language.Current.GetValue("TAIVorpal") + "\n" + Language.Current.GetValue("NAIVorpal") + "\n";
                break;
            case AIType.Vengeful:
                Description = Language.Current.GetValue("TAIVengeful") + "\n" + Language.Current.GetValue("NAIVengeful") + "\n";
                break;
            case AIType.ViciousExotic:
                Description = Language.Current.GetValue("TAIViciousExotic") + "\n" + Language.Current.GetValue("NAIViciousExotic") + "\n";
                break;
            case AIType.Mime:
                Description = Language.Current.GetValue("TAIMime") + "\n" + Language.Current.GetValue("NAIMime") + "\n";
                break;
            case AIType.Vanguard:
                Description = Language.Current.GetValue("TAIVanguard") + "\n" + Language.Current.GetValue("NAIVanguard") + "\n";
                break;
            case AIType.StarshipFanatic:
                Description = Language.Current.GetValue("TAIStarshipFanatic") + "\n" + Language.Current.GetValue("NAIStarshipFanatic") + "\n";
                break;
            case AIType.Cowardly:
                Description = Language.Current.GetValue("TAICowardly") + "\n" + Language.Current.GetValue("NAICowardly") + "\n";
                break;
            case AIType.Brutal:
                Description = Language.Current.GetValue("TAIBrutal") + "\n" + Language.Current.GetValue("NAIBrutal") + "\n";
                break;
            case AIType.KiteFlier:
                Description = Language.Current.GetValue("TAIKiteFlier") + "\n" + Language.Current.GetValue("NAIKiteFlier") + "\n";
                break;
            case AIType.Quadratic:
                Description = Language.Current.GetValue("TAIQuadratic") + "\n" + Language.Current.GetValue("NAIQuadratic") + "\n";
                break;
            case AIType.Overreactive:
                Description = Language.Current.GetValue("TAIOverreactive") + "\n" + Language.Current.GetValue("NAIOverreactive") + "\n";
                break;
            default:
                // Reached by None, which yields "_NONE_", and by any type without its own case,
                // whose description is then simply its Name.
                Description = Name;
                break;
        }
    }
    /// <summary>
    /// HasInitialized makes repeat calls return at once. The loop builds one instance per integer
    /// from None up to Dictionary.Length - 1 and stores each at that index. Instances are built in
    /// enum order, so the Random descriptions built during construction see only earlier entries;
    /// ReinitializeDescriptions rebuilds them later against the full list. Those descriptions call
    /// FillWorkingList, which reads Game.Instance, so that must already exist.
    /// </summary>
    public static void Initialize() {
        if (HasInitialized) return;
        HasInitialized = true;

        for (AIType Type = AIType.None; (int)Type < Dictionary.Length; ++Type) {
            AITypeData AITypeData = new AITypeData(Type);
            if (Type != AIType.None) List.Add(AITypeData);
            Dictionary[(int)Type] = AITypeData;
        }

        // List is sorted once here. Later FillWorkingList calls sort their filtered copies again.
        SortListOfAITypes(List);
    }
    /// <summary>
    /// Does nothing before Initialize. Otherwise it rebuilds the Description of every entry in
    /// List, including types whose expansion is Missing; None is not in List. Passing true narrows
    /// the Random descriptions to what the current options allow. WorkingList is overwritten as a
    /// side effect.
    /// </summary>
    public static void ReinitializeDescriptions(bool RandomsUseCurrentOptions) {
        if (HasInitialized == false) return;
        for (int a = 0; a < List.Count; ++a) {
            AITypeData AITypeData = List[a];
            AITypeData.InitializeOrReinitializeDescription(RandomsUseCurrentOptions);
        }
    }
    /// <summary>
    /// Sorts by OrderIndex, then non-technologist before technologist, since false.CompareTo(true)
    /// is negative, then by name through string.CompareTo. For example, Vengeful and Heroic both
    /// have OrderIndex 12, and Vengeful sorts first because it is not a technologist.
    /// </summary>
    private static void SortListOfAITypes(List<AITypeData> ListToSort) {
        ListToSort.Sort(delegate (AITypeData s1, AITypeData s2) {
            //First ordering criterion: order
            int ComparedValue = s1.OrderIndex.CompareTo(s2.OrderIndex);
            if (ComparedValue != 0) return ComparedValue;

            //Second ordering criterion: is technologist.
            ComparedValue = s1.IsTechnologist.CompareTo(s2.IsTechnologist);
            if (ComparedValue != 0) return ComparedValue;

            //Third ordering criterion: name, alphabetical.
            return s1.Name.CompareTo(s2.Name);
        });
    }
    /// <summary>
    /// Rebuilds WorkingList from List, which never contains None. The tier booleans act as
    /// exclusions: a type is dropped if any flag it carries is not allowed. Expansion status and
    /// GameSettings checks apply whether or not MustBeEnabledInCurrentOptions is set, and the
    /// result is sorted the same way as List.
    /// </summary>
    public static void FillWorkingList(bool Easier, bool Moderate, bool Harder, bool Technologist, bool TechnologistOnly, bool Random,
        bool MustBeEnabledInCurrentOptions, bool IsForFirstAI) {
        // Discards the previous call's result, so callers must not hold WorkingList across another
        // fill.
        WorkingList.Clear();
        // Declared outside the loop but reset for each entry before the status switch.
        bool IncludedByCurrentSelectedExpansions = false;
        foreach (AITypeData AITypeData in List) {
            //First, check trial mode.
            if (Game.Instance.IsTrialModeEffective && AITypeData.IsAvailableInTrial == false) continue;

            //Second, check whether in our selected game options.
            if (MustBeEnabledInCurrentOptions) {
                // Requires the type's expansion to be switched on in the current game options.
                // Types with Expansion.None skip this check.
                if (AITypeData.AssociatedExpansion != Expansion.None &&
                    Game.Instance.Options.EnabledExpansions[(int)AITypeData.AssociatedExpansion] == false) {
                    continue;
                }
                // Each of these checks ties a type to a game option. ExtremeRaider is dropped by
                // either the teleporting or the cloaking check, and Thief by either the parasites
                // or the cloaking check.
                if (Game.Instance.Options.HasMines == false && AITypeData.AITypes[0] == AIType.Mine_Enthusiast) continue;
                if (Game.Instance.Options.HasStarships == false && AITypeData.AITypes[0] == AIType.StarfleetCommander) continue;
                if (Game.Instance.Options.HasHeavyDefense == false && AITypeData.AITypes[0] == AIType.Fortress_Baron) continue;
                if (Game.Instance.Options.HasHeavyDefense == false && AITypeData.AITypes[0] == AIType.FortressKing) continue;
                if (Game.Instance.Options.HasTeleporting == false && (AITypeData.AITypes[0] == AIType.Teleporter_Turtle ||
                    AITypeData.AITypes[0] == AIType.ExtremeRaider)) continue;
                if (Game.Instance.Options.HasParasites == false && (AITypeData.AITypes[0] == AIType.Technologist_Parasite ||
                    AITypeData.AITypes[0] == AIType.Feeding_Parasite || AITypeData.AITypes[0] == AIType.Thief)) continue;
                if (Game.Instance.Options.HasCloaking == false && (AITypeData.AITypes[0] == AIType.Camouflager ||
                    AITypeData.AITypes[0] == AIType.Counter_Spy || AITypeData.AITypes[0] == AIType.Shadow_Master ||
                    AITypeData.AITypes[0] == AIType.Stealth_Master || AITypeData.AITypes[0] == AIType.Thief ||
                    AITypeData.AITypes[0] == AIType.ExtremeRaider)) continue;
                // Element 5 of the first AI's plot array is checked when IsForFirstAI is true, and
                // otherwise the second AI's. A value at or below zero drops Train_Master.
                if (IsForFirstAI) {
                    if (Game.Instance.Options.FirstAIPlayerPlots[5] <= 0 &&
                        AITypeData.AITypes[0] == AIType.Train_Master) {
                        continue;
                    }
                } else if (Game.Instance.Options.SecondAIPlayerPlots[5] <= 0 &&
                    AITypeData.AITypes[0] == AIType.Train_Master) {
                    continue;
                }
            }

            // Only TrialOnly or Available keeps a type. Any other status skips it even when
            // options are not being checked.
            if (AITypeData.AssociatedExpansion != Expansion.None) {
                IncludedByCurrentSelectedExpansions = false;
                switch (Game.GetExpansionStatus(AITypeData.AssociatedExpansion)) {
                    case ExpansionsStatus.TrialOnly:
                    case ExpansionsStatus.Available:
                        IncludedByCurrentSelectedExpansions = true;
                        break;
                }
                if (IncludedByCurrentSelectedExpansions == false) continue;
            }
            // Per-type disabling in GameSettings applies to every call, whatever the other flags
            // are.
            if (Game.Instance.GameSettings.IsAITypeDisabled(AITypeData.AITypes[0])) {
                continue;
            }
            // TechnologistOnly ignores the tier and Random flags. Random types are never
            // technologist, so they always drop out here.
            if (TechnologistOnly) {
                if (AITypeData.IsTechnologist == false) continue;
            } else {
                // For example, with Harder and Technologist true and the rest false, Heroic is
                // kept, Turtle drops on IsEasier, and every Random type drops on IsRandom.
                if (Easier == false && AITypeData.IsEasier == true) continue;
                if (Moderate == false && AITypeData.IsModerate == true) continue;
                if (Harder == false && AITypeData.IsHarder == true) continue;
                if (Technologist == false && AITypeData.IsTechnologist == true) continue;
                if (Random == false && AITypeData.IsRandom == true) continue;
            }

            WorkingList.Add(AITypeData);
        } //End iteration over data in list of AI Types

        //Sort based on ordering properties.
        SortListOfAITypes(WorkingList);
    } //End FillWorkingList(...)
    /// <summary>
    /// With PreferTrue set, this returns true at the first sub-type that has the flag. Otherwise it
    /// returns false at the first that lacks it. For [Turtle, Bully], DoesNotSendWaves (all-of)
    /// stops at Bully with false. For [Bully, Turtle], GetsExtraWormholePosts (any-of) passes Bully
    /// and returns true at Turtle.
    /// </summary>
    private bool CollateBoolFromSubTypes(bool PreferTrue, GetBoolFromAITypeDataDelegate Delegate) {
        bool RetVal = false;
        AITypeData AITypeDataForType;
        foreach (AIType SubType in AITypes) {
            AITypeDataForType = Dictionary[(int)SubType];
            RetVal = Delegate(AITypeDataForType);
            if (RetVal) {
                if (PreferTrue) return true;
            } else if (PreferTrue == false) return false;
        }
        // AITypes always has at least one element, so the value returned here is the last
        // sub-type's, which is false for any-of and true for all-of.
        return RetVal; //Will be the opposite of what we desired.
    }
    private delegate bool GetBoolFromAITypeDataDelegate(AITypeData SubData);
    /// <summary>
    /// Returns the first sub-type value that differs from Default, in list order. If every sub-type
    /// holds Default, Default itself comes back.
    /// </summary>
    private ForegroundObjectType CollateForegroundObjectTypeFromSubTypes(ForegroundObjectType Default,
        GetForegroundObjectTypeFromAITypeDataDelegate Delegate) {
        ForegroundObjectType RetVal;
        AITypeData AITypeDataForType;
        foreach (AIType SubType in AITypes) {
            AITypeDataForType = Dictionary[(int)SubType];
            RetVal = Delegate(AITypeDataForType);
            if (RetVal != Default) return RetVal;
        }
        return Default;
    }
    private delegate ForegroundObjectType GetForegroundObjectTypeFromAITypeDataDelegate(AITypeData SubData);
    /// <summary>
    /// The first type's entries are already in TargetList, so its pass adds nothing. Later entries
    /// are checked with the linear Contains and appended only if new, keeping first-seen order.
    /// </summary>
    private void CollateListFromSubTypes<T>(List<T> TargetList, GetListFromAITypeDataDelegate<T> Delegate) {
        List<T> ExtractedList;
        AITypeData AITypeDataForType;
        foreach (AIType SubType in AITypes) {
            AITypeDataForType = Dictionary[(int)SubType];
            ExtractedList = Delegate(AITypeDataForType);
            foreach (T Member in ExtractedList) {
                if (TargetList.Contains(Member)) continue;
                TargetList.Add(Member);
            }
        }
    }
    private delegate List<T> GetListFromAITypeDataDelegate<T>(AITypeData SubData);
    /// <summary>
    /// Starts from 0, so a negative value from every sub-type would come back as 0. For Everything
    /// (5) with Turtle (10), this returns 10.
    /// </summary>
    private int CollateIntFromSubTypes(GetIntFromAITypeDataDelegate Delegate) {
        int RetVal = 0;
        int Extracted;
        AITypeData AITypeDataForType;
        foreach (AIType SubType in AITypes) {
            AITypeDataForType = Dictionary[(int)SubType];
            Extracted = Delegate(AITypeDataForType);
            if (Extracted > RetVal) RetVal = Extracted;
        }
        return RetVal;
    }
    /// <summary>
    /// Starts from Mat.Zero, so the result is never below zero. Mad_Bomber's Mat.Zero multipliers
    /// combined with another type's Mat.One return Mat.One.
    /// </summary>
    private FInt CollateFIntFromSubTypes_Maximum(GetFIntFromAITypeDataDelegate Delegate) {
        FInt RetVal = Mat.Zero;
        FInt Extracted;
        AITypeData AITypeDataForType;
        foreach (AIType SubType in AITypes) {
            AITypeDataForType = Dictionary[(int)SubType];
            Extracted = Delegate(AITypeDataForType);
            if (Extracted > RetVal) RetVal = Extracted;
        }
        return RetVal;
    }
    private delegate int GetIntFromAITypeDataDelegate(AITypeData SubData);
    private FInt CollateFIntFromSubTypes_Minimum(GetFIntFromAITypeDataDelegate Delegate) {
        FInt RetVal = Mat.Zero;
        FInt Extracted;
        AITypeData AITypeDataForType;
        bool IsFirst = true;
        foreach (AIType SubType in AITypes) {
            AITypeDataForType = Dictionary[(int)SubType];
            Extracted = Delegate(AITypeDataForType);
            if (IsFirst || Extracted < RetVal) RetVal = Extracted;
            IsFirst = false;
        }
        return RetVal;
    }
    private delegate FInt GetFIntFromAITypeDataDelegate(AITypeData SubData);
    /// <summary>
    /// Starts from 0, so the largest non-negative value wins. For example, Mad_Bomber's 0.30
    /// bomber-wave chance beats ExtremeRaider's 0.14.
    /// </summary>
    private double CollateDoubleFromSubTypes(GetDoubleFromAITypeDataDelegate Delegate) {
        double RetVal = 0;
        double Extracted;
        AITypeData AITypeDataForType;
        foreach (AIType SubType in AITypes) {
            AITypeDataForType = Dictionary[(int)SubType];
            Extracted = Delegate(AITypeDataForType);
            if (Extracted > RetVal) RetVal = Extracted;
        }
        return RetVal;
    }
    private delegate double GetDoubleFromAITypeDataDelegate(AITypeData SubData);

    /// <summary>
    /// Returns Normal at once for a player home planet or a planet next to a human homeworld,
    /// without drawing from RandomToUse. Otherwise it draws once to decide whether a subcommander
    /// appears, and once more to pick one, so how many values are consumed depends on the planet.
    /// </summary>
    public AISubcommanderType SelectSubcommanderTypeForPlanet(Planet Planet, MersenneTwister RandomToUse) {
        if (Planet.GetHasAdjacentHumanHomeworld()) return AISubcommanderType.Normal;
        if (Planet.PlayerHomePlanet >= 0) return AISubcommanderType.Normal;
        int Eligibility = 0;

        // The eligibility threshold comes from AIOriginalTechLevel: 5 or more gives 66, 4 gives
        // 50, 3 gives 25, and anything lower gives 0.
        if (Planet.AIOriginalTechLevel >= 5) Eligibility = 66;
        else if (Planet.AIOriginalTechLevel >= 4) Eligibility = 50;
        else if (Planet.AIOriginalTechLevel >= 3) Eligibility = 25;
        else Eligibility = 0;

        // With tech level 3 the threshold is 25, so a roll of 24 goes on to pick a subcommander
        // while 25 or more returns Normal. With a threshold of 0, every roll returns Normal.
        if (RandomToUse.Next(0, 100) >= Eligibility) return AISubcommanderType.Normal; //No subcommander for this one.
        // Picks uniformly by index from the list that GetEligibleList returns. The input list
        // includes Normal, so this step can also yield Normal.
        List<AISubcommanderTypeData> EligibleSubcommanderTypeData = AISubcommanderTypeData.GetEligibleList(EligibleSubcommanderTypes);
        return EligibleSubcommanderTypeData[RandomToUse.Next(0, EligibleSubcommanderTypeData.Count)].Type;
    }
}

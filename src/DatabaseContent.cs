/*
 * Builds and holds the game's static prototype tables for techs, buy categories, player units and
 * non-unit objects, along with lookup flags for bonus, simple, complex, Zenith, Spire and core
 * types. Update must run step 1 before anything reads those tables. Its first call fills the flag
 * arrays and creates every prototype; later calls rebuild techs and buy categories and only
 * refresh the existing unit prototypes. The disable checks combine the prototypes with
 * Game.Instance.Options to decide which triangle and bonus ship types a game may use.
 * ExportExcelSecondaries writes spreadsheets and a text file from the finished prototypes, and a
 * per-type queue pool recycles OtherObject instances.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;


public partial class DatabaseContent {
    /// <summary>
    /// Cap for each per-type queue in ReusableObjects. ReplaceReusableObject drops an object
    /// instead of queueing it once its queue holds more than this many, because the test is
    /// strictly greater. A queue therefore stops growing at 2001 entries.
    /// </summary>
    const int MAXIMUM_REUSABLES_PER_POOL = 2000;

    public static string[] UnitRelativeLines;

    /// <summary>
    /// Each is a Tech.
    /// </summary>
    public static Tech[] TechPrototypes = new Tech[(int)TechType.Length];
    /// <summary>
    /// Indexed by TechType. During the first Update step 1, each prerequisite tech records the
    /// ShipType of the first unit prototype, in ForegroundObjectType order, that requires it and is
    /// visible to tech prototype selection. A slot counts as free only while it reads
    /// ShipType.None.
    /// </summary>
    public static ShipType[] TechShipTypes = new ShipType[(int)TechType.Length];

    /// <summary>
    /// Each is a ForegroundUnitTypeImmutable
    /// </summary>
    public static ForegroundUnitTypeImmutable[] ImmutableUnitTypes = new ForegroundUnitTypeImmutable[(int)ForegroundObjectType.Length]; //note that this includes dummy stuff to simplify indices; characters that aren't needed will be null

    /// <summary>
    /// Indexed by TechType. Holds the unit type with the lowest ShipLevel among the visible
    /// prototypes that require that tech, so a tech needed by Mk II and Mk III of one line points
    /// at the Mk II data. When two levels are equal, the earlier ForegroundObjectType is kept.
    /// </summary>
    public static ForegroundUnitType[] TechUnitTypes = new ForegroundUnitType[(int)TechType.Length];

    /// <summary>
    /// Each is a Buy.
    /// </summary>
    public static Buy[] BuyCategories = new Buy[(int)BuyCategory.Length];

    /// <summary>
    /// Each is a ForegroundObject
    /// </summary>
    public static ForegroundObject[] FgPrototypes = new ForegroundObject[(int)ForegroundObjectType.Length]; //note that this includes dummy stuff to simplify indices; characters that aren't needed will be null 

    /// <summary>
    /// Each is a OtherObject
    /// </summary>
    public static OtherObject[] OtherPrototypes = new OtherObject[(int)ForegroundObjectType.Length]; //note that this includes dummy stuff to simplify indices; characters that aren't needed will be null

    /// <summary>
    /// Each is a ForegroundUnitType
    /// </summary>
    public static ForegroundUnitType[] UnitTypes = new ForegroundUnitType[(int)ForegroundObjectType.Length]; //note that this includes dummy stuff to simplify indices; characters that aren't needed will be null

    /// <summary>
    /// These are the FgPrototypes that qualify as a Triangle Bonus, which includes Static Bonuses
    /// </summary>
    public static ForegroundObject[] FgTriangleAndBonusPrototypes = new ForegroundObject[(int)ShipType.Length]; //note that this includes dummy stuff to simplify indices; characters that aren't needed will be null
    /// <summary>
    /// These are the ForegroundObjectType prototypes that relate to the ship type and mark
    /// </summary>
    static readonly ForegroundObjectType[][] TriangleAndBonusTypesByShipTypeAndMark = new ForegroundObjectType[(int)ShipType.Length][];

    /// <summary>
    /// Indexed by ShipType. Set during the first Update step 1 for every entry of AllBonusShipTypes
    /// plus Fighter, Bomber, Hunter and Cruiser. The AgainstBasic export uses it to leave out units
    /// whose ship type is not in this set.
    /// </summary>
    public static bool[] MobileMilitaryShipTypes = new bool[(int)ShipType.Length];

    /// <summary>
    /// Note that this also includes the Force Field and Heavy Defense
    /// </summary>
    public static bool[] BonusShipTypeDictionary = new bool[(int)ShipType.Length];
    /// <summary>
    /// Note that this also includes the Force Field and Heavy Defense
    /// </summary>
    public static List<ShipType> CurrentBonusShipTypes = new List<ShipType>();
    /// <summary>
    /// Note that this also includes the Force Field and Heavy Defense - and does not take in to account what ships are available in the current game
    /// </summary>
    public static ShipType[] AllBonusShipTypes = new ShipType[] { ShipType.Anti_Armor, ShipType.Armored, ShipType.Cutlass, ShipType.Deflector, ShipType.Infiltrator, ShipType.MLRS, ShipType.Parasite, ShipType.Plane, ShipType.Raider, ShipType.Raptor, ShipType.Shield, ShipType.Sniper
                                                                    , ShipType.Spider, ShipType.Tank, ShipType.Lazer_Gatling, ShipType.Autocannon, ShipType.Teleport_Raider, ShipType.Teleport_Station
                                                                    , ShipType.Bulletproof, ShipType.Electric_Shuttle, ShipType.MicroFighter, ShipType.EtherJet, ShipType.Vampire, ShipType.Eye_Bot, ShipType.Munitions
                                                                    , ShipType.ZenithBombardment, ShipType.ZenithAutoBomb, ShipType.GrenadeLauncher, ShipType.ZenithElectricBomber
                                                                    , ShipType.SentinelFrigate, ShipType.ZenithMirror, ShipType.ZenithParalyzer, ShipType.ShieldBooster, ShipType.ZenithBeamFrigate
                                                                    , ShipType.ZenithChameleon, ShipType.ZenithPolarizer, ShipType.ZenithViralShredder, ShipType.ImpulseReactionEmitter, ShipType.AcidSprayer
                                                                    , ShipType.YounglingCommando, ShipType.YounglingTiger, ShipType.YounglingVulture, ShipType.YounglingWeasel, ShipType.YounglingNanoswarm
                                                                    , ShipType.SpireArmorRotter, ShipType.SpireBladeSpawner, ShipType.SpireGravityDrain, ShipType.SpireGravityRipper, ShipType.SpireMaw, ShipType.SpireMiniRam
                                                                    , ShipType.SpireStealthBattleship, ShipType.SpireTeleportingLeech, ShipType.SpireTractorPlatform, ShipType.ZenithMedicFrigate, ShipType.TackleDroneLauncher
                                                                    , ShipType.NeinzulScapegoat, ShipType.SpireRailcluster, ShipType.ZenithSiegeEngine, ShipType.ZenithReprocessor, ShipType.YounglingFirefly
                                                                    , ShipType.Saboteur, ShipType.SpireCorvette, ShipType.LightningTorpedoFrigate, ShipType.ZenithDevestator, ShipType.NeinzulRailpod
                                                                    , ShipType.ZenithHydra, ShipType.ProtectorStarship, ShipType.NeinzulCombatCarrier, ShipType.YounglingShrike, ShipType.Powerslaver
                                                                    , ShipType.TranslocatorStarship, ShipType.LightningStarship };
    /// <summary>
    /// When in Nasty as AI mode, these Static Bonuses cannot be chosen
    /// </summary>
    public static ShipType[] NastyAsAIBonusShipTypes = new ShipType[] { ShipType.Infiltrator, ShipType.Shield, ShipType.MicroFighter, ShipType.Eye_Bot, ShipType.Munitions, ShipType.ZenithBombardment, ShipType.SpireBladeSpawner, ShipType.SpireGravityDrain, ShipType.TackleDroneLauncher, ShipType.ZenithSiegeEngine, ShipType.LightningTorpedoFrigate, ShipType.ZenithDevestator };

    /// <summary>
    /// Indexed by ForegroundObjectType. True when the enum member's name contains "Zenith"; filled
    /// once during the first Update step 1.
    /// </summary>
    public static bool[] IsZenithType = new bool[(int)ForegroundObjectType.Length];
    /// <summary>
    /// True when the enum member's name contains "Spire" but not "Zenith". The Zenith test runs
    /// first, so a name containing both words is flagged only as Zenith.
    /// </summary>
    public static bool[] IsSpireType = new bool[(int)ForegroundObjectType.Length];

    /// <summary>
    /// Index-by-ForegroundObjectType form of CoreBonusTypes. It is true exactly for the types in
    /// that array.
    /// </summary>
    public static bool[] CoreBonusTypeDictionary = new bool[(int)ForegroundObjectType.Length];
    /// <summary>
    /// Copied into CoreBonusTypeDictionary only once, on the first Update step 1. Changes made to
    /// this array afterwards do not reach the lookup.
    /// </summary>
    public static ForegroundObjectType[] CoreBonusTypes = new ForegroundObjectType[] { ForegroundObjectType.CoreArmorShip, ForegroundObjectType.CoreAstroPlane
                    , ForegroundObjectType.CoreBattleCruiser, ForegroundObjectType.CoreBomber, ForegroundObjectType.CoreDemonHand, ForegroundObjectType.CoreDrone
                    , ForegroundObjectType.CoreLeech, ForegroundObjectType.CorePredator, ForegroundObjectType.CoreRaider, ForegroundObjectType.CoreZenithBombardment
                    , ForegroundObjectType.CoreGrenadeLauncher, ForegroundObjectType.CoreZenithElectricBomber, ForegroundObjectType.CoreSentinelFrigate, ForegroundObjectType.CoreZenithMirror
                    , ForegroundObjectType.CoreZenithParalyzer, ForegroundObjectType.CoreZenithBeamFrigate
                    , ForegroundObjectType.CoreZenithChameleon, ForegroundObjectType.CoreZenithPolarizer, ForegroundObjectType.CoreImpulseReactionEmitter
                    , ForegroundObjectType.CoreAcidSprayer, ForegroundObjectType.CoreYounglingCommando, ForegroundObjectType.CoreYounglingTiger
                    , ForegroundObjectType.CoreYounglingVulture, ForegroundObjectType.CoreYounglingWeasel, ForegroundObjectType.CoreYounglingNanoswarm
                    , ForegroundObjectType.CoreFighter, ForegroundObjectType.CoreMicroFighter, ForegroundObjectType.CoreBulletproofFighter
                    , ForegroundObjectType.CoreSpireArmorRotter, ForegroundObjectType.CoreSpireBladeSpawner, ForegroundObjectType.CoreSpireGravityDrain
                    , ForegroundObjectType.CoreSpireGravityRipper, ForegroundObjectType.CoreSpireMaw, ForegroundObjectType.CoreSpireMiniRam
                    , ForegroundObjectType.CoreSpireStealthBattleship, ForegroundObjectType.CoreSpireTeleportingLeech, ForegroundObjectType.CoreSpireTractorPlatform
                    , ForegroundObjectType.CoreZenithMedicFrigate, ForegroundObjectType.CoreTackleDroneLauncher, ForegroundObjectType.CoreNeinzulScapegoat
                    , ForegroundObjectType.CoreSpireRailcluster, ForegroundObjectType.CoreZenithSiegeEngine, ForegroundObjectType.CoreZenithReprocessor
                    , ForegroundObjectType.CoreYounglingFirefly, ForegroundObjectType.CoreSaboteur, ForegroundObjectType.CoreSpireCorvette, ForegroundObjectType.CoreSpaceTank
                    , ForegroundObjectType.CoreSniper, ForegroundObjectType.CoreElectricShuttle, ForegroundObjectType.CoreVorticularCutlass, ForegroundObjectType.CoreInfiltrator
                    , ForegroundObjectType.CoreEyeBot, ForegroundObjectType.CoreAutocannonMinipod, ForegroundObjectType.CoreDeflectorDrone, ForegroundObjectType.CoreEtherJet
                    , ForegroundObjectType.CoreShieldBearer, ForegroundObjectType.CoreAntiArmorShip, ForegroundObjectType.CoreMLRS, ForegroundObjectType.CoreMunitionsBooster
                    , ForegroundObjectType.CoreTeleportRaider, ForegroundObjectType.CoreTeleportBattleStation, ForegroundObjectType.CoreZenithAutoBomb, ForegroundObjectType.CoreShieldBooster
                    , ForegroundObjectType.CoreZenithViralShredder, ForegroundObjectType.CoreZenithDevestator, ForegroundObjectType.CoreNeinzulRailpod, ForegroundObjectType.CoreZenithHydra
                    , ForegroundObjectType.CoreProtectorStarship, ForegroundObjectType.CoreYounglingShrike

    };

    /// <summary>
    /// Indexed by ForegroundObjectType. False for the shots, explosions, rocks, junk, wormholes and
    /// retired or unused entries named in Update's switch, and true for everything else. Types
    /// marked true get a ForegroundUnitTypeImmutable and a ForegroundObject prototype. The others
    /// get an OtherObject prototype instead.
    /// </summary>
    public static bool[] FgObjectIsPlayerUnit = new bool[(int)ForegroundObjectType.Length];

    /// <summary>
    /// Basically, all of the available unit choices less the triangle bonuses
    /// </summary>
    public static List<ShipType> SimpleShipTypeList = new List<ShipType>();
    /// <summary>
    /// Basically, all of the available unit choices less the triangle bonuses
    /// </summary>
    public static bool[] SimpleShipTypeDictionary = new bool[(int)ShipType.Length];
    /// <summary>
    /// Basically, all of the available unit choices less the triangle bonuses
    /// </summary>
    public static ShipType[] SimpleShipTypes = new ShipType[] { ShipType.Anti_Armor, ShipType.Armored, ShipType.MLRS, ShipType.Parasite, ShipType.Plane, ShipType.Raider, ShipType.Raptor
                                                            , ShipType.Tank, ShipType.Lazer_Gatling, ShipType.Autocannon, ShipType.Bulletproof, ShipType.Electric_Shuttle, ShipType.MicroFighter
                                                            , ShipType.ZenithBombardment, ShipType.SpireRailcluster, ShipType.ZenithDevestator, ShipType.ZenithHydra};

    /// <summary>
    /// These are the bonus military ships that are not in the Simple category
    /// </summary>
    public static List<ShipType> ComplexShipTypeList = new List<ShipType>();
    /// <summary>
    /// These are the bonus military ships that are not in the Simple category
    /// </summary>
    public static bool[] ComplexShipTypeDictionary = new bool[(int)ShipType.Length];
    /// <summary>
    /// These are the bonus military ships that are not in the Simple category
    /// </summary>
    public static ShipType[] ComplexShipTypes = new ShipType[] { ShipType.Spider, ShipType.Teleport_Raider, ShipType.Teleport_Station, ShipType.EtherJet, ShipType.Eye_Bot, ShipType.Munitions
                                , ShipType.ZenithAutoBomb, ShipType.ShieldBooster, ShipType.YounglingVulture, ShipType.SpireArmorRotter, ShipType.SpireBladeSpawner
                                                            , ShipType.SpireMaw, ShipType.SpireTractorPlatform, ShipType.ZenithMedicFrigate, ShipType.TackleDroneLauncher, ShipType.NeinzulScapegoat
                                                            , ShipType.ZenithSiegeEngine, ShipType.YounglingFirefly
                                                            , ShipType.SpireCorvette, ShipType.LightningTorpedoFrigate , ShipType.ProtectorStarship , ShipType.Powerslaver};

    /// <summary>
    /// Filled by Update step 4. Entry i holds i + (i-1) + ... + 1, so entry 4 is 10 and entry 0 is
    /// 0. With 5000 entries, the largest value is 4999 × 5000 / 2 = 12,497,500, which fits in an
    /// int.
    /// </summary>
    public static int[] DecelerationRangeTable1 = new int[5000];
    /// <summary>
    /// Entry i adds i, i-2, i-4 and so on while the term stays above zero. Entry 5 is 5+3+1 = 9 and
    /// entry 4 is 4+2 = 6.
    /// </summary>
    public static int[] DecelerationRangeTable2 = new int[5000];
    /// <summary>
    /// Entry i adds i, i-3, i-6 and so on while the term stays above zero. Entry 7 is 7+4+1 = 12
    /// and entry 6 is 6+3 = 9.
    /// </summary>
    public static int[] DecelerationRangeTable3 = new int[5000];

    /// <summary>
    /// Guards the one-time setup inside Update step 1. Once true, further step 1 calls only rebuild
    /// techs and buy categories and refresh the existing unit prototypes; they create no new ones.
    /// </summary>
    static bool HasUpdatedFirstTime = false;

    /// <summary>
    /// Upper bound used by UpdateDoAllSteps. Steps 2 and 3 have empty bodies in Update, so raising
    /// this value without adding a matching branch only adds calls that do nothing.
    /// </summary>
    public static int NUMBER_OF_STEPS_IN_UPDATE = 4;

    /// <summary>
    /// One queue of idle OtherObject instances per ForegroundObjectType. ReplaceReusableObject
    /// creates each queue on first use, so a null slot means no object of that type has been
    /// returned yet.
    /// </summary>
    public static Queue<OtherObject>[] ReusableObjects = new Queue<OtherObject>[(int)ForegroundObjectType.Length];
    /// <summary>
    /// Incremented by GetNewReusableObject each time it serves a request from a queue.
    /// </summary>
    public static int ReusedObjects = 0;
    /// <summary>
    /// Incremented by GetNewReusableObject each time no queued object was available and a fresh one
    /// came from Game.Instance.AddOtherObject.
    /// </summary>
    public static int NewReusableObjects = 0;

    /// <summary>
    /// Rebuilds the list from scratch, keeping the AllBonusShipTypes entries that the current game
    /// options allow, in that array's order. It reads FgTriangleAndBonusPrototypes. Before Update
    /// step 1 has filled that table, every slot is null and every bonus type counts as enabled.
    /// </summary>
    public static void RecalculateCurrentBonusShipTypes() {
        CurrentBonusShipTypes.Clear();
        foreach ( ShipType type in AllBonusShipTypes ) {
            // Both flags are false, so the Normal/Simple ship difficulty and every per-game option
            // toggle are applied.
            if ( !IsTriangleOrBonusShipTypeDisabled( type, false, false ) )
                CurrentBonusShipTypes.Add( type );
        }
    }

    /// <summary>
    /// Returns true when a triangle or bonus ship type must be kept out of the game. A type without
    /// a prototype in FgTriangleAndBonusPrototypes is reported as not disabled. A prototype without
    /// UnitData is reported as disabled. IgnoreAvailableShips skips only the ship difficulty
    /// filter; IgnoreGameOptions is passed on to skip the feature toggles.
    /// </summary>
    public static bool IsTriangleOrBonusShipTypeDisabled( ShipType Type, bool IgnoreAvailableShips, bool IgnoreGameOptions ) {
        if ( FgTriangleAndBonusPrototypes[(int)Type] == null )
            return false;
        ForegroundObject proto = FgTriangleAndBonusPrototypes[(int)Type];
        if ( proto.UnitData == null )
            return true;

        // The prototype stored for the ship type is the first mark met in ForegroundObjectType
        // order. Its immutable data stands in for the whole ship type in the feature and expansion
        // checks.
        if ( IsShipDisabledForNonTriangleOrBonusRelatedReason( IgnoreGameOptions, proto.UnitData.Immutable.Type ) )
            return true;

        // The difficulty filter applies only to types flagged in BonusShipTypeDictionary. Under
        // Normal, types in the complex list are disabled; under Simple, only the simple list
        // survives; any other AvailableShips value passes everything. Example: Spider is disabled
        // under Normal because it is in ComplexShipTypes, and under Simple because it is not in
        // SimpleShipTypes.
        if ( BonusShipTypeDictionary[(int)Type] && !IgnoreAvailableShips ) {
            switch ( Game.Instance.Options.AvailableShips ) {
                case ShipDifficulty.Normal:
                    if ( ComplexShipTypeDictionary[(int)Type] )
                        return true;
                    break;
                case ShipDifficulty.Simple:
                    if ( !SimpleShipTypeDictionary[(int)Type] )
                        return true;
                    break;
            }
        }

        // Runs even when both ignore flags are set. A ship type whose ShipTypeData entry is marked
        // DoNotSeedIntoNewGame is therefore reported disabled whenever it has a prototype with
        // unit data.
        if ( ShipTypeData.Dictionary[(int)Type].DoNotSeedIntoNewGame )
            return true;

        return false;
    }

    /// <summary>
    /// Checks a unit's own traits against the game's feature options and expansions.
    /// IgnoreGameOptions skips only the feature toggles; the expansion and DoNotSeedIntoNewGames
    /// checks always apply. Type must have an entry in ImmutableUnitTypes. The first Update step 1
    /// creates entries only for types flagged in FgObjectIsPlayerUnit, and every other slot stays
    /// null.
    /// </summary>
    public static bool IsShipDisabledForNonTriangleOrBonusRelatedReason( bool IgnoreGameOptions, ForegroundObjectType Type ) {
        ForegroundUnitTypeImmutable immutable = ImmutableUnitTypes[(int)Type];

        if ( !IgnoreGameOptions ) {
            // Each feature option that is switched off disables any unit that uses that feature.
            // For example, with HasTractorBeams off, a unit whose TractorBeamRange is above zero
            // is disabled, while a unit with range 0 passes that test.
            if ( !Game.Instance.Options.HasParasites
              && immutable.IsReclamator )
                return true;
            if ( !Game.Instance.Options.HasCloaking
              && immutable.HasCloaking )
                return true;
            if ( !Game.Instance.Options.HasTeleporting
              && immutable.UsesTeleportation )
                return true;
            if ( !Game.Instance.Options.HasTractorBeams
              && immutable.TractorBeamRange > 0 )
                return true;
            // Both swallow flags fall under one option. Turning off HasSwallowers removes units
            // that swallow any enemy ship and units that swallow only enemy starships.
            if ( !Game.Instance.Options.HasSwallowers ) {
                if ( immutable.SwallowsEnemyShips
                  || immutable.SwallowsEnemyStarshipsOnly )
                    return true;
            }
            if ( !Game.Instance.Options.HasStarships
              && immutable.IsStarship )
                return true;
            if ( !Game.Instance.Options.HasFastDrones
              && immutable.IsFastDroneLauncher )
                return true;
        }
        // An AssociatedExpansion equal to Expansion.Length counts as disabled before the
        // EnabledExpansions lookup below is reached.
        if ( immutable.AssociatedExpansion == Expansion.Length )
            return true;
        // Units with Expansion.None skip the lookup. A unit tied to any other expansion is
        // disabled unless that expansion's slot in the game's EnabledExpansions is true.
        if ( immutable.AssociatedExpansion != Expansion.None
          && !Game.Instance.Options.EnabledExpansions[(int)immutable.AssociatedExpansion] )
            return true;
        if ( immutable.DoNotSeedIntoNewGames )
            return true;

        return false;
    }

    /// <summary>
    /// Runs the update method for all steps.
    /// </summary>
    public static void UpdateDoAllSteps() {
        // Steps run in ascending order from 1. Step 4 does not read anything step 1 builds. A
        // caller that runs steps singly must still run step 1 before anything reads the prototype
        // tables.
        for ( int i = 1; i <= NUMBER_OF_STEPS_IN_UPDATE; i++ )
            Update( i );
    }

    /// <summary>
    /// 1. Regenerate all loaded items from their prototypes.
    /// 4. Fill the deceleration range tables.
    /// </summary>
    public static void Update( int Step ) {
        // Step 1 always recreates every Tech and Buy object, replacing the earlier ones.
        // HasUpdatedFirstTime decides whether the unit prototypes are built or only refreshed.
        if ( Step == 1 ) {
            #region Update8_1 - Regenerate all loaded items from their prototypes


            // Each Tech is stored under its own Type rather than the loop index.
            for ( int i = 0; i < (int)TechType.Length; i++ ) {
                Tech tt = new Tech( (TechType)i );
                TechPrototypes[(int)tt.Type] = tt;
            }

            for ( int i = 0; i < (int)BuyCategory.Length; i++ ) {
                // Every buy category starts from the same defaults: both flags false, Mat.Zero,
                // AITypeData.Dictionary[0], -1 and four nulls.
                Buy buy = new Buy( (BuyCategory)i, false, false, Mat.Zero, AITypeData.Dictionary[0], -1, null, null, null, null );
                BuyCategories[(int)buy.Type] = buy;
            }

            // Later step 1 calls keep the same ForegroundObject prototypes and refresh them in
            // place. Each is reinitialized, has its dependent variables recomputed at 0,0 for its
            // own player number, and has its text lines reset. AISubroutineTypeData is then
            // rescaled, and the method returns early, skipping all the one-time table building
            // below.
            if ( HasUpdatedFirstTime ) {
                foreach ( ForegroundObject fg in FgPrototypes ) {
                    if ( fg == null )
                        continue;
                    fg.UnitData.PerformAnyNecessaryReinitialization();
                    fg.InitializeDependentVariables( 0, 0, fg.UnitData.PlayerNumber, fg.UnitData.Immutable.Type );
                    fg.UnitData.ResetTextLines();
                }
                AISubroutineTypeData.UpdateForScale();
                return;
            } else {
                // Set before the tables are built, so any later call takes the refresh branch
                // above.
                HasUpdatedFirstTime = true;

                // Every bonus ship type is flagged as both bonus and mobile military. The four
                // basic lines that follow are added to the mobile set only.
                foreach ( ShipType type in AllBonusShipTypes ) {
                    BonusShipTypeDictionary[(int)type] = true;
                    MobileMilitaryShipTypes[(int)type] = true;
                }

                MobileMilitaryShipTypes[(int)ShipType.Fighter] = true;
                MobileMilitaryShipTypes[(int)ShipType.Bomber] = true;
                MobileMilitaryShipTypes[(int)ShipType.Hunter] = true;
                MobileMilitaryShipTypes[(int)ShipType.Cruiser] = true;

                foreach ( ForegroundObjectType type in CoreBonusTypes )
                    CoreBonusTypeDictionary[(int)type] = true;

                // Zenith and Spire membership is decided from the enum member's name text.
                // Renaming a member can move it into or out of either set.
                for ( ForegroundObjectType type = ForegroundObjectType.None ; type < ForegroundObjectType.Length ; type++ ) {
                    string str = type.ToString();
                    if ( str.Contains( "Zenith" ) ) {
                        IsZenithType[(int)type] = true;
                    } else if ( str.Contains( "Spire" ) ) {
                        IsSpireType[(int)type] = true;
                    }
                }

                // The lists are appended to without being cleared first, so running this block
                // twice would duplicate their entries. The HasUpdatedFirstTime guard limits it to
                // one run. The dictionaries are the index-by-ShipType form of the same two sets.
                foreach ( ShipType type in SimpleShipTypes ) {
                    SimpleShipTypeList.Add( type );
                    SimpleShipTypeDictionary[(int)type] = true;
                }

                foreach ( ShipType type in ComplexShipTypes ) {
                    ComplexShipTypeList.Add( type );
                    ComplexShipTypeDictionary[(int)type] = true;
                }

                // Both lists are ordered alphabetically by enum member name, using
                // string.CompareTo, which compares by the current culture.
                SimpleShipTypeList.Sort( delegate( ShipType s1, ShipType s2 ) {
                    return s1.ToString().CompareTo( s2.ToString() );
                } );
                ComplexShipTypeList.Sort( delegate( ShipType s1, ShipType s2 ) {
                    return s1.ToString().CompareTo( s2.ToString() );
                } );

                // Names every ForegroundObjectType that is not a player unit. Any member not
                // listed here, including a newly added one, becomes a player unit by default and
                // gets a ForegroundUnitTypeImmutable in the next loop.
                for ( ForegroundObjectType type = ForegroundObjectType.None ; type < ForegroundObjectType.Length ; type++ ) {
                    switch ( type ) {
                    case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorII:
                    case ForegroundObjectType.Junk1: case ForegroundObjectType.Junk2: case ForegroundObjectType.Junk3: case ForegroundObjectType.Junk4: case ForegroundObjectType.Junk5: case ForegroundObjectType.Junk6: case ForegroundObjectType.Junk7: case ForegroundObjectType.Junk8: case ForegroundObjectType.Junk9: case ForegroundObjectType.Junk10:
                    case ForegroundObjectType.Junk11: case ForegroundObjectType.Junk12: case ForegroundObjectType.Junk13: case ForegroundObjectType.Junk14: case ForegroundObjectType.Junk15: case ForegroundObjectType.Junk16: case ForegroundObjectType.Junk17: case ForegroundObjectType.Junk18: case ForegroundObjectType.Junk19: case ForegroundObjectType.Junk20:
                    case ForegroundObjectType.Junk21: case ForegroundObjectType.Junk22: case ForegroundObjectType.Junk23: case ForegroundObjectType.Junk24: case ForegroundObjectType.Junk25: case ForegroundObjectType.Junk26: case ForegroundObjectType.Junk27: case ForegroundObjectType.Junk28: case ForegroundObjectType.Junk29: case ForegroundObjectType.Junk30:
                    case ForegroundObjectType.Junk31: case ForegroundObjectType.Junk32: case ForegroundObjectType.Junk33: case ForegroundObjectType.Junk34: case ForegroundObjectType.Junk35: case ForegroundObjectType.Junk36: case ForegroundObjectType.Junk37: case ForegroundObjectType.Junk38:
                    case ForegroundObjectType.EnergyCapsule: case ForegroundObjectType.ShotEnergyBomb: case ForegroundObjectType.ShotFastLazer: case ForegroundObjectType.Wormhole: case ForegroundObjectType.ShotArmorPiercingMissle: case ForegroundObjectType.DeprecatedDoNotRemove_CrystalDeposit: case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvester:
                    case ForegroundObjectType.Rock1: case ForegroundObjectType.Rock2: case ForegroundObjectType.Rock3: case ForegroundObjectType.Rock4: case ForegroundObjectType.Rock5: case ForegroundObjectType.Rock6: case ForegroundObjectType.Rock7: case ForegroundObjectType.Rock8: case ForegroundObjectType.Rock9: case ForegroundObjectType.Rock10: case ForegroundObjectType.Rock11: case ForegroundObjectType.Rock12:
                    case ForegroundObjectType.DeprecatedDoNotRemove_CrystalManufactory:
                    case ForegroundObjectType.DeprecatedDoNotRemove_MetalManufactory:
                    case ForegroundObjectType.ShotMLRSMissile: case ForegroundObjectType.ShotTinyRapid: case ForegroundObjectType.ShotParalyzer:
                    case ForegroundObjectType.Unused13:
                    case ForegroundObjectType.Unused14: case ForegroundObjectType.Unused15: case ForegroundObjectType.Unused16:
                    case ForegroundObjectType.Unused2:
                    case ForegroundObjectType.ExplosionLarge2: case ForegroundObjectType.ExplosionLargeGrenade: case ForegroundObjectType.ExplosionGrenade: case ForegroundObjectType.ShotGrenade: case ForegroundObjectType.ShotGrenadeII: case ForegroundObjectType.ShotGrenadeIII: case ForegroundObjectType.ShotGrenadeIV: case ForegroundObjectType.ShotGrenadeV: case ForegroundObjectType.Unused1:
                    case ForegroundObjectType.ShotElectric: case ForegroundObjectType.ShotBlades:
                    case ForegroundObjectType.UnusedCoreCommandStationOld: case ForegroundObjectType.UnusedCoreCommandPostOld: case ForegroundObjectType.UnusedCoreCommandPostStealthOld:
                    case ForegroundObjectType.ShotNegativeEnergy: case ForegroundObjectType.ShotNegativeEnergyFlare: case ForegroundObjectType.ShotDoubleLazer: case ForegroundObjectType.ShotStar: case ForegroundObjectType.ExplosionLargeGreen:
                    case ForegroundObjectType.UnusedControlNodeAllowTeamControlOfShips: case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerI: case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerII: case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerIII: case ForegroundObjectType.UnusedControlNodeAutoFRDMilitary: case ForegroundObjectType.UnusedControlNodeAutoFRDEngineers: case ForegroundObjectType.UnusedControlNodeFRDLimitedTo80000: case ForegroundObjectType.UnusedControlNodeAutoBuildRebuilders: case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistAllies: case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistQueues: case ForegroundObjectType.Unused12:
                    case ForegroundObjectType.UnusedControlNodeMakeFormationOffsetsSticky: case ForegroundObjectType.UnusedControlNodeNoEvadeBehaviorOnFriendlyPlanets: case ForegroundObjectType.UnusedControlNodeMRSRepairedShipsStayAtMRS: case ForegroundObjectType.ShotShotgun: case ForegroundObjectType.ExplosionTazerLightningBall: case ForegroundObjectType.UnusedControlNodeEngineersPreferNonMilitary: case ForegroundObjectType.UnusedControlNodeDisableAutoManufactoryManagement: case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerI: case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerII: case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerIII: case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildRebuilders:
                    case ForegroundObjectType.UnusedControlNodeNoRallyingToAlliedRallyPost: case ForegroundObjectType.UnusedControlNodeReclaimedShipsRallyToRallyPost:
                    case ForegroundObjectType.ShotFlakGrenade:
                    case ForegroundObjectType.ShotMissile: case ForegroundObjectType.ShotDouble: case ForegroundObjectType.ShotTiny: case ForegroundObjectType.ShotBasicLazer: case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactor: case ForegroundObjectType.None:
                    case ForegroundObjectType.ShotBasic: case ForegroundObjectType.Shield: case ForegroundObjectType.ExplosionLarge: case ForegroundObjectType.Unused4: case ForegroundObjectType.Unused5: case ForegroundObjectType.Unused6: case ForegroundObjectType.Unused7: case ForegroundObjectType.Unused8: case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIII:
                    case ForegroundObjectType.ShotArmorPiercingMissleFast:
                    case ForegroundObjectType.ExplosionSmall: case ForegroundObjectType.WormholeActive:
                    case ForegroundObjectType.ExplosionLightningBall: case ForegroundObjectType.ShotEnergyWave: case ForegroundObjectType.ShotFlameWave: case ForegroundObjectType.ShotHitmanNLaserDoubleRed: case ForegroundObjectType.ShotHitmanNLaserDoubleOrange: case ForegroundObjectType.ShotHitmanNLaserDoubleGreen: case ForegroundObjectType.ShotHitmanNLaserDoubleBlue: case ForegroundObjectType.ShotHitmanNLaserDoublePurple:
                    case ForegroundObjectType.ShotRam:
                    case ForegroundObjectType.ShotImplosionQuarterOfAPercent: case ForegroundObjectType.ShotImplosionHalfOfAPercent: case ForegroundObjectType.ShotImplosionOnePercent: case ForegroundObjectType.ShotImplosionTwoPercent: case ForegroundObjectType.ShotImplosionFourPercent:
                    case ForegroundObjectType.ShotFlare:
                    case ForegroundObjectType.UnusedCommandPostOld: case ForegroundObjectType.UnusedStealthCommandPostOld:
                    case ForegroundObjectType.ShotAcid:
                    case ForegroundObjectType.ShotImpulseReactive:
                    case ForegroundObjectType.ShotEnergyBurst:
                    case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorRemains: case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIRemains: case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIIRemains: case ForegroundObjectType.UnusedControlNodeSniperFocusFire: case ForegroundObjectType.UnusedControlNodeNonSniperFocusFire:
                    case ForegroundObjectType.ShotFlakGrenadeII:
                    case ForegroundObjectType.ShotFlakGrenadeIII:
                    case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterII:
                    case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterIII:
                    case ForegroundObjectType.ShotFlakGrenadeIV:
                    case ForegroundObjectType.ShotFlakGrenadeV:
                    case ForegroundObjectType.ShotImplosionThreePercent:
                    case ForegroundObjectType.ShotImplosionFivePercent:
                    case ForegroundObjectType.ShotIon:
                    case ForegroundObjectType.ShotLightning:
                    case ForegroundObjectType.UnusedPermaMineOld:
                    case ForegroundObjectType.ShotArtillery:
                    case ForegroundObjectType.ShotBeamWeapon:
                    case ForegroundObjectType.ShotTranslocationLightning:
                    case ForegroundObjectType.ShotMassDriver:
                    case ForegroundObjectType.ShotRailgun:
                    case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistLowPowerShips:
                    case ForegroundObjectType.ShotAntimatterBomb:
                    case ForegroundObjectType.ShotHaltingEnergyBurst:
                    case ForegroundObjectType.ExplosionLargeBlue:
                    case ForegroundObjectType.ShotFusionCutter:
                    case ForegroundObjectType.ShotSiegePlasma:
                    case ForegroundObjectType.WormholeOffroad:
                    case ForegroundObjectType.Length:
                        FgObjectIsPlayerUnit[(int)type] = false;
                        break;
                    default:
                        FgObjectIsPlayerUnit[(int)type] = true;
                        break;
                    }
                }

                //step one: make the actual immutable units
                for ( int i = 0 ; i < (int)ForegroundObjectType.Length ; i++ ) {
                    // Immutable data is created only for player unit types. The later loops rely
                    // on the remaining null slots to skip those types.
                    if ( !FgObjectIsPlayerUnit[i] )
                        continue;
                    ImmutableUnitTypes[i] = new ForegroundUnitTypeImmutable( (ForegroundObjectType)i );
                }

                //step two: make the data types for each object
                for ( int i = 0 ; i < UnitTypes.Length ; i++ ) {
                    ForegroundUnitTypeImmutable immutable = ImmutableUnitTypes[i];
                    if ( immutable == null )
                        continue;
                    ImmutableUnitTypes[i].DoPostAllImmutableCreationChecks();
                }

                //step three: make the stuff that we actually rely upon
                for ( int i = 0 ; i < (int)ForegroundObjectType.Length ; i++ ) {
                    ForegroundUnitTypeImmutable immutable = ImmutableUnitTypes[i];
                    if ( immutable == null )
                        continue;

                    // Each prototype sits at 0,0 with player number -1 and gets its own
                    // ForegroundUnitType wrapping the immutable. FgPrototypes and UnitTypes are
                    // both indexed by the immutable's Type and share the same UnitData object.
                    ForegroundObject fg = new ForegroundObject( -1, 0, 0, -1, (ForegroundObjectType)i, ActionStatus.Normal, false, new ForegroundUnitType( immutable, -1, false ) );
                    fg.InitializeDependentVariables( 0, 0, -1, (ForegroundObjectType)i );

                    FgPrototypes[(int)fg.UnitData.Immutable.Type] = fg;
                    UnitTypes[(int)fg.UnitData.Immutable.Type] = fg.UnitData;

                    if ( fg.UnitData.Immutable.IsTriangleOrBonusFleetShip ) {
                        if ( TriangleAndBonusTypesByShipTypeAndMark[(int)fg.UnitData.Immutable.ShipType] == null )
                            TriangleAndBonusTypesByShipTypeAndMark[(int)fg.UnitData.Immutable.ShipType] = new ForegroundObjectType[5];
                        TriangleAndBonusTypesByShipTypeAndMark[(int)fg.UnitData.Immutable.ShipType][fg.UnitData.Immutable.ShipLevel - 1] = fg.UnitData.Immutable.Type;
                        if ( FgTriangleAndBonusPrototypes[(int)fg.UnitData.Immutable.ShipType] == null ) {
                            FgTriangleAndBonusPrototypes[(int)fg.UnitData.Immutable.ShipType] = fg;
                        }
                    }

                    // Only prototypes that name a prerequisite tech and are visible to tech
                    // prototype selection feed TechShipTypes and TechUnitTypes.
                    if ( fg.UnitData.Immutable.Prerequisite != TechType.None
                      && !fg.UnitData.Immutable.IsInvisibleToTechPrototypeSelection ) {
                        if ( TechShipTypes[(int)fg.UnitData.Immutable.Prerequisite] == ShipType.None )
                            TechShipTypes[(int)fg.UnitData.Immutable.Prerequisite] = fg.UnitData.Immutable.ShipType;
                        if ( TechUnitTypes[(int)fg.UnitData.Immutable.Prerequisite] == null ) {
                            TechUnitTypes[(int)fg.UnitData.Immutable.Prerequisite] = fg.UnitData;
                        } else {
                            ForegroundUnitType ut = TechUnitTypes[(int)fg.UnitData.Immutable.Prerequisite];
                            // A strictly lower ShipLevel replaces the stored unit. If Mk III is
                            // met before Mk II, the Mk II data wins once it is reached.
                            if ( ut.Immutable.ShipLevel > fg.UnitData.Immutable.ShipLevel )
                                TechUnitTypes[(int)fg.UnitData.Immutable.Prerequisite] = fg.UnitData;
                        }
                    }
                }

                // Every type not flagged as a player unit, None included, gets an OtherObject
                // prototype at 0,0 with a null planet, stored under its TypeData.Type.
                for ( int i = 0 ; i < (int)ForegroundObjectType.Length ; i++ ) {
                    if ( FgObjectIsPlayerUnit[i] )
                        continue;
                    OtherObject other = new OtherObject( 0, 0, null, (ForegroundObjectType)i );
                    OtherPrototypes[(int)other.TypeData.Type] = other;
                }
            }
            #endregion
        } else if ( Step == 2 ) {
        } else if ( Step == 3 ) {
        } else if ( Step == 4 ) {
            // Rebuilds all three tables from scratch on every call. Entry i sums i, i-k, i-2k and
            // so on for the terms above zero, with k equal to 1, 2 and 3 for the three tables.
            int j=0;
            int total=0;
            for ( int i = 0 ; i < DecelerationRangeTable1.Length ; i++ ) {
                j = i;
                total=0;
                while ( j > 0 ) {
                    total+=j;
                    j--;
                }
                DecelerationRangeTable1[i] = total;
            }
            for ( int i = 0 ; i < DecelerationRangeTable2.Length ; i++ ) {
                j = i;
                total = 0;
                while ( j > 0 ) {
                    total += j;
                    j -= 2;
                }
                DecelerationRangeTable2[i] = total;
            }
            for ( int i = 0 ; i < DecelerationRangeTable3.Length ; i++ ) {
                j = i;
                total = 0;
                while ( j > 0 ) {
                    total += j;
                    j-=3;
                }
                DecelerationRangeTable3[i] = total;
            }
        }
    }

    /// <summary>
    /// Writes six .xls tables and one text file into the Data subfolder of the local application
    /// data folder, then closes the game when EndProgram is true. Every table name ends with
    /// Game.GameVersionString. Update step 1 must have run, because the method reads FgPrototypes,
    /// OtherPrototypes and TechPrototypes throughout.
    /// </summary>
    public static void ExportExcelSecondaries( bool EndProgram ) {
        // The Data folder is created first so every ExportExcel and AppendTextToFile call below
        // has a directory to write into.
        if ( !Directory.Exists( Configuration.GetLocalApplicationDataFolder() + "Data/" ) )
            Directory.CreateDirectory( Configuration.GetLocalApplicationDataFolder() + "Data/" );


        #region Export StrongWeakData
        // The table, row, toggle, styleRef and column counters are reused by the first two tables.
        // Each is re-initialised before the AgainstBasic rows are built.
        bool toggle = false;

        ExcelDataTable table;
        string dir;
        ExcelDataRow row;

        List<StrongWeakData> data = new List<StrongWeakData>();
        string styleRef = string.Empty;
        bool skip = false;
        foreach ( ForegroundObject fg in FgPrototypes ) {
            //first, exclude things for sure
            if ( fg == null )
                continue;
            // Units lacking strength or weakness data, units at ShipLevel 0 and units flagged
            // IsSkippedInStrongWeakXML are left out. StrongWeakData's constructor needs both lists
            // to be non-null.
            if ( fg.UnitData.Immutable.RelativeStrengths == null || fg.UnitData.Immutable.RelativeWeaknesses == null || fg.UnitData.Immutable.ShipLevel == 0 || fg.UnitData.Immutable.IsSkippedInStrongWeakXML )
                continue;

            //now make sure this is the right type of unit
            if ( fg.UnitData.Immutable.IsStarship
              || fg.UnitData.Immutable.IsTurret )
                continue; //we are not dealing with new units right now, nor turrets
            // Only bonus ship types pass. Heavy_Defense and Force_Field are excluded by name,
            // whatever their flag. Triangle lines such as Fighter are absent from
            // BonusShipTypeDictionary, so they are skipped as well.
            switch ( fg.UnitData.Immutable.ShipType ) {
            case ShipType.Heavy_Defense:
            case ShipType.Force_Field:
                skip = true;
                break;
            default:
                skip = !BonusShipTypeDictionary[(int)fg.UnitData.Immutable.ShipType];
                break;
            }
            if ( skip )
                continue; //we also don't want static bonuses; no, not even Heavy Defense/Force Field

            data.Add( new StrongWeakData( fg.UnitData ) );
        }
        data.Sort( delegate( StrongWeakData sw1, StrongWeakData sw2 ) {
            int val = sw1.ShipTypeDesc.CompareTo( sw2.ShipTypeDesc );
            if ( val == 0 )
                return sw1.ShipLevel.CompareTo( sw2.ShipLevel );
            return val;
        } );
        dir = Configuration.GetLocalApplicationDataFolder() + "Data/StrongWeak.xls";
        table = new ExcelDataTable();
        table.TableName = "Strong - Weak Ships " + Game.GameVersionString;
        row = table.AddRow();
        row.AddCell( string.Empty, "s22" );//for ship type names
        row.AddCell( "Mark I", "s22" );
        row.AddCell( "Mark II", "s22" );
        row.AddCell( "Mark III", "s22" );
        row.AddCell( "Mark IV", "s22" );
        row.AddCell( "Mark V", "s22" );

        toggle = false;
        ShipType type = ShipType.None;
        int num = 5;
        int current = 5;
        foreach ( StrongWeakData sw in data ) {
            if ( sw.ShipType != type ) {
                for ( ; current < num ; current++ )
                    row.AddCell( string.Empty, styleRef );
                row = table.AddRow();
                // Name and data styles alternate between ship types. The first type gets s22 for
                // its name and s23 for its data, the second gets s27 and s26, and the pattern
                // repeats.
                row.AddCell( sw.ShipTypeDesc, toggle ? "s27" : "s22" );
                if ( toggle )
                    styleRef = "s26";
                else
                    styleRef = "s23";

                type = sw.ShipType;
                toggle = !toggle;
                current = 0;
            }
            // Each cell shows how many types the unit is strong against and weak against, for
            // example "3  /  2".
            row.AddCell( sw.StrongAgainst + "  /  " + sw.WeakAgainst, styleRef );
            current++;
        }
        // Pads the last row, which no later type change closes.
        for ( ; current < num ; current++ )
            row.AddCell( string.Empty, styleRef );

        ExcelExport.ExportExcel( dir, table );




        ForegroundUnitType[][] deadlies = new ForegroundUnitType[][] {
                    new ForegroundUnitType[]{
                        FgPrototypes[(int)ForegroundObjectType.ArmorShip].UnitData,//ship type
                        FgPrototypes[(int)ForegroundObjectType.Hunter3].UnitData,
                        FgPrototypes[(int)ForegroundObjectType.Raider3].UnitData},
                    new ForegroundUnitType[]{
                        FgPrototypes[(int)ForegroundObjectType.AstroPlane].UnitData,//ship type
                        FgPrototypes[(int)ForegroundObjectType.Herc4].UnitData,
                        FgPrototypes[(int)ForegroundObjectType.Predator4].UnitData},
                    new ForegroundUnitType[]{
                        FgPrototypes[(int)ForegroundObjectType.BattleCruiser].UnitData,//ship type
                        FgPrototypes[(int)ForegroundObjectType.Aggressor3].UnitData,
                        FgPrototypes[(int)ForegroundObjectType.Orion4].UnitData},
                    new ForegroundUnitType[]{
                        FgPrototypes[(int)ForegroundObjectType.SpireTractorPlatform].UnitData,//ship type
                        FgPrototypes[(int)ForegroundObjectType.SpireTractorPlatformMk2].UnitData,
                        FgPrototypes[(int)ForegroundObjectType.SpireTractorPlatformMk3].UnitData},
                };
        #region Export AgainstBasicData
        dir = Configuration.GetLocalApplicationDataFolder() + "Data/AgainstBasic.xls";
        table = new ExcelDataTable();
        table.TableName = "Weak Against Basic " + Game.GameVersionString;
        row = table.AddRow();
        row.AddCell( string.Empty, "s22" );//for ship type names
        row.AddCell( "Mark I", "s22" );
        row.AddCell( "Mark II", "s22" );
        row.AddCell( "Mark III", "s22" );
        row.AddCell( "Mark IV", "s22" );
        // The ShipType tie-break stops two ship types with the same display name from
        // interleaving. A new table row starts whenever sw.ShipType changes.
        data.Sort( delegate( StrongWeakData sw1, StrongWeakData sw2 ) {
            int val = sw1.ShipTypeDesc.CompareTo( sw2.ShipTypeDesc );
            if ( val == 0 )
                val = sw1.ShipType.CompareTo( sw2.ShipType );
            if ( val == 0 )
                return sw1.ShipLevel.CompareTo( sw2.ShipLevel );
            return val;
        } );
        toggle = false;
        type = ShipType.None;
        // This table has four mark columns, matching the four rows of deadlies.
        num = 4;
        current = 4;
        string weakTo = string.Empty;
        foreach ( StrongWeakData sw in data ) {
            if ( sw.ShipLevel == 5 )
                continue; //we don't want MkV ships at all...
            if ( sw.UnitType.Immutable.NicheImage != null )
                continue; //we don't want niche ships
            if ( !MobileMilitaryShipTypes[(int)sw.UnitType.Immutable.ShipType] )
                continue; //exclude unmovable units

            if ( sw.ShipType != type ) {
                for ( ; current < num ; current++ )
                    row.AddCell( string.Empty, styleRef );
                row = table.AddRow();
                row.AddCell( sw.ShipTypeDesc, toggle ? "s27" : "s22" );
                if ( toggle )
                    styleRef = "s26";
                else
                    styleRef = "s23";

                type = sw.ShipType;
                toggle = !toggle;
                current = 0;
            }
            weakTo = string.Empty;
            // The exported unit is tested for a weakness against each reference unit's ShipType in
            // its level's row. Matches are joined with spaces as Fi, B or Fr, and any other ship
            // type shows as ?. For example, weaknesses against the row's Fighter and Cruiser types
            // give "Fi Fr".
            ForegroundUnitType[] list = deadlies[sw.ShipLevel - 1];
            foreach ( ForegroundUnitType listType in list ) {
                if ( !sw.UnitType.Immutable.RelativeWeaknesses.AgainstTypes.ContainsKey( listType.Immutable.ShipType ) )
                    continue;
                if ( weakTo != string.Empty )
                    weakTo += " ";
                switch ( listType.Immutable.ShipType ) {
                case ShipType.Fighter: weakTo += "Fi"; break;
                case ShipType.Bomber: weakTo += "B"; break;
                case ShipType.Cruiser: weakTo += "Fr"; break;
                default: weakTo += "?"; break;
                }
            }
            // An empty result is written as "NONE!" in the style of the row's name cell. toggle
            // was flipped when the row began, so !toggle recovers the value the name cell used.
            if ( weakTo == string.Empty )
                row.AddCell( "NONE!", !toggle ? "s27" : "s22" );
            else
                row.AddCell( weakTo, styleRef );
            current++;
        }
        for ( ; current < num ; current++ )
            row.AddCell( string.Empty, styleRef );

        ExcelExport.ExportExcel( dir, table );
        #endregion
        #endregion




        // Both ship data tables list every non-null prototype, sorted by ShortName with
        // string.CompareTo.
        List<ForegroundObject> fgList = new List<ForegroundObject>();

        foreach ( ForegroundObject fg in FgPrototypes ) {
            if ( fg == null )
                continue;
            fgList.Add( fg );
        }
        fgList.Sort( delegate( ForegroundObject s1, ForegroundObject s2 ) {
            return s1.UnitData.Immutable.ShortName.CompareTo( s2.UnitData.Immutable.ShortName );
        } );

        dir = Configuration.GetLocalApplicationDataFolder() + "Data/ShipDataFull.xls";
        table = new ExcelDataTable();
        table.TableName = "Ship Data " + Game.GameVersionString;
        row = table.AddRow();
        row.AddCell( "ObjectType", "s22" );
        row.AddCell( "ShortName", "s22" );//for ship type names
        row.AddCell( "Attack Ammo", "s22" );
        row.AddCell( "Attack Power", "s22" );
        row.AddCell( "Attack Range", "s22" );
        row.AddCell( "Reload Speed", "s22" );
        row.AddCell( "Speed", "s22" );
        row.AddCell( "Health", "s22" );
        row.AddCell( "Armor Rating", "s22" );
        row.AddCell( "Armor Type", "s22" );
        row.AddCell( "Engine Health", "s22" );
        row.AddCell( "Metal Cost", "s22" );
        row.AddCell( "Energy Cost", "s22" );
        row.AddCell( "Ship Cap", "s22" );
        row.AddCell( "Time To Build", "s22" );
        row.AddCell( "Strengths ", "s22" );
        row.AddCell( "Weaknesses", "s22" );
        row.AddCell( "Abilities", "s22" );
        row.AddCell( "Immunities", "s22" );
        row.AddCell( "Resource Generation", "s22" );
        row.AddCell( "Description", "s22" );
        row.AddCell( "Bonuses", "s22" );
        foreach ( ForegroundObject fg in fgList ) {
            row = table.AddRow();
            row.AddCell( fg.UnitData.Immutable.Type.ToString(), "s27" );
            row.AddCell( fg.UnitData.Immutable.ShortName, "s27" );

            // The four weapon columns are left blank for units with no attack power. A negative
            // AttackRange has 1000 added before display, so -200 is shown as 800.
            if ( fg.UnitData.AttackPower > 0 ) {
                // The ammo text comes from the OtherObject prototype for the unit's ShotType.
                // Update step 1 creates one for every type that is not a player unit.
                row.AddCell( OtherPrototypes[(int)fg.UnitData.Immutable.ShotType].TypeData.ShotType, "s27" );
                row.AddCell( fg.UnitData.AttackPower.ToString( "#,##0" ), "s27" );
                row.AddCell( ( fg.UnitData.Immutable.AttackRange >= 0 ? fg.UnitData.Immutable.AttackRange : fg.UnitData.Immutable.AttackRange + 1000 ).ToString( "#,##0" ), "s27" );
                row.AddCell( fg.UnitData.AttackRechargeSeconds.ToString( "#,##0" ), "s27" );
            } else {
                row.AddCell( string.Empty, "s27" );
                row.AddCell( string.Empty, "s27" );
                row.AddCell( string.Empty, "s27" );
                row.AddCell( string.Empty, "s27" );
            }
            row.AddCell( fg.UnitData.MoveSpeed.ToString(), "s27" );

            row.AddCell( fg.UnitData.MaxHealth.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.ArmorRating.ToString( "#,##0" ), "s27" );
            row.AddCell( HullTypeData.Dictionary[(int)fg.UnitData.Immutable.HullType].Name, "s27" );
            // Engine health at or above ForegroundObject.INFINITE_ENGINE_HEALTH prints as "Inf"
            // instead of a number.
            row.AddCell( fg.UnitData.EngineHealth >= ForegroundObject.INFINITE_ENGINE_HEALTH ? "Inf" : fg.UnitData.EngineHealth.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.MetalCost.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.EnergyUse.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.Immutable.BaseShipCap.ToString( "#,##0" ), "s27" );
            // Build seconds are shown through TimeSpan, so 90 seconds prints as 00:01:30. No
            // planet or player context is passed, and Mat.Zero is the last argument.
            row.AddCell( new TimeSpan( 0, 0, fg.UnitData.GetBuildSecondsDisplayOnly( null, null, Mat.Zero ) ).ToString(), "s27" );
            row.AddCell( "????", "s27" );
            row.AddCell( "????", "s27" );
            row.AddCell( fg.UnitData.Immutable.GetAbilitiesString(), "s27" );
            row.AddCell( fg.UnitData.Immutable.GetImmunitiesString(), "s27" );
            row.AddCell( fg.UnitData.GetResourceGenerationString(), "s27" );
            row.AddCell( fg.UnitData.Immutable.StoreDescription, "s27" );
            // styleRef is reused here as a text buffer. It collects each hull-type multiplier that
            // differs from Mat.One, rounded to three decimals and paired with the name at the same
            // index in HullTypeData.Dictionary. A 1.5 multiplier at index 2 reads as "1.5"
            // followed by that hull's name, with entries separated by commas.
            styleRef = string.Empty;
            int x = 0;
            foreach ( FInt hullBonus in fg.UnitData.Immutable.AttackAgainstHullTypeBonuses ) {
                if ( hullBonus != Mat.One ) {
                    if ( styleRef != string.Empty )
                        styleRef += ", ";
                    styleRef += Math.Round( hullBonus.ToDoubleNonSim(), 3 ).ToString( "#,##0.###" ) + " " + HullTypeData.Dictionary[x].Name;
                }
                x++;
            }
            row.AddCell( styleRef, "s27" );
        }

        ExcelExport.ExportExcel( dir, table );


        // Repeats the full table's columns up to build time, leaving out abilities, immunities,
        // resources, description and hull bonuses.
        List<ForegroundObject> fgList2 = new List<ForegroundObject>();

        foreach ( ForegroundObject fg in FgPrototypes ) {
            if ( fg == null )
                continue;
            fgList2.Add( fg );
        }
        fgList2.Sort( delegate( ForegroundObject s1, ForegroundObject s2 ) {
            return s1.UnitData.Immutable.ShortName.CompareTo( s2.UnitData.Immutable.ShortName );
        } );

        dir = Configuration.GetLocalApplicationDataFolder() + "Data/ShipDataStatsOnly.xls";
        table = new ExcelDataTable();
        table.TableName = "Ship Data " + Game.GameVersionString;
        row = table.AddRow();
        row.AddCell( "ObjectType", "s22" );
        row.AddCell( "ShortName", "s22" );//for ship type names
        row.AddCell( "Attack Ammo", "s22" );
        row.AddCell( "Attack Power", "s22" );
        row.AddCell( "Attack Range", "s22" );
        row.AddCell( "Reload Speed", "s22" );
        row.AddCell( "Speed", "s22" );
        row.AddCell( "Health", "s22" );
        row.AddCell( "Armor Rating", "s22" );
        row.AddCell( "Armor Type", "s22" );
        row.AddCell( "Engine Health", "s22" );
        row.AddCell( "Metal Cost", "s22" );
        row.AddCell( "Energy Cost", "s22" );
        row.AddCell( "Ship Cap", "s22" );
        row.AddCell( "Time To Build", "s22" );
        foreach ( ForegroundObject fg in fgList2 ) {
            row = table.AddRow();
            row.AddCell( fg.UnitData.Immutable.Type.ToString(), "s27" );
            row.AddCell( fg.UnitData.Immutable.ShortName, "s27" );

            if ( fg.UnitData.AttackPower > 0 ) {
                row.AddCell( OtherPrototypes[(int)fg.UnitData.Immutable.ShotType].TypeData.ShotType, "s27" );
                row.AddCell( fg.UnitData.AttackPower.ToString( "#,##0" ), "s27" );
                row.AddCell( ( fg.UnitData.Immutable.AttackRange >= 0 ? fg.UnitData.Immutable.AttackRange : fg.UnitData.Immutable.AttackRange + 1000 ).ToString( "#,##0" ), "s27" );
                row.AddCell( fg.UnitData.AttackRechargeSeconds.ToString( "#,##0" ), "s27" );
            } else {
                row.AddCell( string.Empty, "s27" );
                row.AddCell( string.Empty, "s27" );
                row.AddCell( string.Empty, "s27" );
                row.AddCell( string.Empty, "s27" );
            }
            row.AddCell( fg.UnitData.MoveSpeed.ToString(), "s27" );

            row.AddCell( fg.UnitData.MaxHealth.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.ArmorRating.ToString( "#,##0" ), "s27" );
            row.AddCell( HullTypeData.Dictionary[(int)fg.UnitData.Immutable.HullType].Name, "s27" );
            row.AddCell( fg.UnitData.EngineHealth >= ForegroundObject.INFINITE_ENGINE_HEALTH ? "Inf" : fg.UnitData.EngineHealth.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.MetalCost.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.EnergyUse.ToString( "#,##0" ), "s27" );
            row.AddCell( fg.UnitData.Immutable.BaseShipCap.ToString( "#,##0" ), "s27" );
            row.AddCell( new TimeSpan( 0, 0, fg.UnitData.GetBuildSecondsDisplayOnly( null, null, Mat.Zero ) ).ToString(), "s27" );
        }

        ExcelExport.ExportExcel( dir, table );


        // Category techs and None are left out, so the IsCategory comparison in the sort always
        // ties and the list ends up ordered by NameFull. Update step 1 fills every TechPrototypes
        // slot, so no element here is null.
        List<Tech> tBox = new List<Tech>();

        foreach ( Tech t in TechPrototypes ) {
            if ( t.IsCategory )
                continue;
            if ( t.Type == TechType.None )
                continue;
            tBox.Add( t );
        }
        tBox.Sort( delegate( Tech s1, Tech s2 ) {
            int val = s1.IsCategory.CompareTo( s2.IsCategory );
            if ( val == 0 )
                val = s1.NameFull.CompareTo( s2.NameFull );
            return val;
        } );

        dir = Configuration.GetLocalApplicationDataFolder() + "Data/TechData.xls";
        table = new ExcelDataTable();
        table.TableName = "Tech Data " + Game.GameVersionString;
        row = table.AddRow();
        row.AddCell( "Tech", "s22" );
        row.AddCell( "Knowledge Cost", "s22" );
        row.AddCell( "Prerequisite", "s22" );
        foreach ( Tech t in tBox ) {
            row = table.AddRow();
            row.AddCell( t.NameFull, "s22" );
            row.AddCell( t.PurchaseCost.ToString( "#,##0" ), "s22" );
            // The prerequisite is shown by its NameFull, looked up through TechPrototypes.
            if ( t.Prerequisite != TechType.None )
                row.AddCell( TechPrototypes[(int)t.Prerequisite].NameFull, "s22" );
            else
                row.AddCell( string.Empty, "s22" );
        }


        ExcelExport.ExportExcel( dir, table );


        // Only category techs are kept, ordered by NameFull. Each row counts the category's
        // SubTypes and sums their PurchaseCost.
        List<Tech> sizeBox = new List<Tech>();
        foreach ( Tech t in TechPrototypes ) {
            if ( t.IsCategory )
                sizeBox.Add( t );
        }
        sizeBox.Sort( delegate( Tech s1, Tech s2 ) {
            int val = s1.IsCategory.CompareTo( s2.IsCategory );
            if ( val == 0 )
                val = s1.NameFull.CompareTo( s2.NameFull );
            return val;
        } );

        dir = Configuration.GetLocalApplicationDataFolder() + "Data/KnowledgeBreakdown.xls";
        table = new ExcelDataTable();
        table.TableName = "Knowledge Breakdown " + Game.GameVersionString;
        row = table.AddRow();
        row.AddCell( "Category", "s22" );
        row.AddCell( "# Techs", "s22" );
        row.AddCell( "Total Knowledge", "s22" );
        row.AddCell( "# Planet Required", "s22" );

        int iTotalTech = 0;
        int iTotalKnowledge = 0;
        int iCategoryTech = 0;
        int iCategoryKnowledge = 0;
        Tech t2;
        foreach ( Tech tSize in sizeBox ) {
            row = table.AddRow();
            row.AddCell( tSize.NameFull, "s22" );
            iCategoryTech = 0;
            iCategoryKnowledge = 0;
            // Every listed sub type is counted and its cost added, whatever its own IsCategory
            // value.
            foreach ( TechType ttype in tSize.SubTypes ) {
                t2 = TechPrototypes[(int)ttype];
                iCategoryTech++;
                iCategoryKnowledge += t2.PurchaseCost;
            }
            row.AddCell( iCategoryTech.ToString( "#,##0" ), "s22" );
            row.AddCell( iCategoryKnowledge.ToString( "#,##0" ), "s22" );
            // The last column divides the category's knowledge by 3000, so a category costing
            // 45,000 shows 15.00. The TOTAL row applies the same division to the grand total.
            row.AddCell( ( (double)iCategoryKnowledge / 3000d ).ToString( "#,##0.00" ), "s22" );
            iTotalTech += iCategoryTech;
            iTotalKnowledge += iCategoryKnowledge;
        }
        row = table.AddRow();
        row.AddCell( "TOTAL", "s22" );
        row.AddCell( iTotalTech.ToString( "#,##0" ), "s22" );
        row.AddCell( iTotalKnowledge.ToString( "#,##0" ), "s22" );
        row.AddCell( ( (double)iTotalKnowledge / 3000d ).ToString( "#,##0.00" ), "s22" );


        ExcelExport.ExportExcel( dir, table );




        // builder collects the AI progress text, which is written to a .txt file rather than a
        // spreadsheet.
        StringBuilder builder = new StringBuilder();
        List<ForegroundObject> aiPointFGs = new List<ForegroundObject>();
        foreach ( ForegroundObject f in FgPrototypes ) {
            if ( f == null )
                continue;
            // A prototype is kept when any of the four AI progress values is positive.
            // AISuperTerminal is always kept because of its special rule line.
            if ( f.UnitData.Immutable.PositiveAIProgressionOnDeath <= 0 && f.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly <= 0 && f.UnitData.GetEffectiveKillNegativeAIP() <= 0 && f.UnitData.PositiveAIProgressionOnMetamorphosis <= 0 && f.UnitData.Immutable.Type != ForegroundObjectType.AISuperTerminal )
                continue;
            aiPointFGs.Add( f );
        }
        // Groups entries by AssociatedExpansion, then orders each group by death value, highest
        // first. The AI-only value is used when it is positive, and the plain on-death value
        // otherwise. Ties fall back to TypeName. Two units worth 20 and 5 in one expansion are
        // listed 20 first.
        aiPointFGs.Sort( delegate( ForegroundObject s1, ForegroundObject s2 ) {
            int val = s1.UnitData.Immutable.AssociatedExpansion.CompareTo( s2.UnitData.Immutable.AssociatedExpansion );
            if ( val != 0 )
                return val;
            val = ( s2.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly > 0 ? s2.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly : s2.UnitData.Immutable.PositiveAIProgressionOnDeath )
                .CompareTo( s1.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly > 0 ? s1.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly : s1.UnitData.Immutable.PositiveAIProgressionOnDeath );
            if ( val != 0 )
                return val;
            return s1.UnitData.Immutable.TypeName.CompareTo( s2.UnitData.Immutable.TypeName );
        } );
        string dirAIProg = Configuration.GetLocalApplicationDataFolder() + "Data/AIProgressIncreases.txt";
        Expansion curExpansion = Expansion.None;
        foreach ( ForegroundObject f in aiPointFGs ) {
            // A header with the expansion's numeric value is written whenever the expansion
            // changes. curExpansion starts at Expansion.None, so entries of Expansion.None get a
            // header only if another expansion sorts ahead of them.
            if ( curExpansion != f.UnitData.Immutable.AssociatedExpansion ) {
                builder.Append( "\n\n'''Expansion " + (int)f.UnitData.Immutable.AssociatedExpansion + "'''\n" );
                curExpansion = f.UnitData.Immutable.AssociatedExpansion;
            }
            // Each entry is a "* " bullet with the TypeName between triple apostrophes, followed
            // by one spaced field per positive value. A unit worth 10 on death adds "    +10 AI
            // Progress If Killed".
            builder.Append( "* '''" + f.UnitData.Immutable.TypeName + "'''" );
            if ( f.UnitData.Immutable.PositiveAIProgressionOnDeath > 0 )
                builder.Append( "    +" + f.UnitData.Immutable.PositiveAIProgressionOnDeath + " AI Progress If Killed" );
            if ( f.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly > 0 )
                builder.Append( "    +" + f.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly + " AI Progress If Killed (AI ONLY)" );
            if ( f.UnitData.GetEffectiveKillNegativeAIP() > 0 )
                builder.Append( "    -" + f.UnitData.GetEffectiveKillNegativeAIP() + " AI Progress Kill Bonus" );
            if ( f.UnitData.PositiveAIProgressionOnMetamorphosis > 0 )
                builder.Append( "    +" + f.UnitData.PositiveAIProgressionOnMetamorphosis + " AI Progress On Metamorphosis" );
            // AISuperTerminal gets a fixed rule line in place of a computed value.
            if ( f.UnitData.Immutable.Type == ForegroundObjectType.AISuperTerminal )
                builder.Append( "    Special Rules: -2/+1 AI Progress Every 15 Seconds" );
            builder.Append( "\n" );
        }
        // Any existing file is deleted first, so the file written by AppendTextToFile starts from
        // this run's text.
        if ( File.Exists( dirAIProg ) )
            File.Delete( dirAIProg );
        Configuration.AppendTextToFile( dirAIProg, builder.ToString(), 0 );

        // ForceClose is reached only after all seven outputs have been written.
        if ( EndProgram ) {
            Game.Instance.ForceClose();
        }
    }


    /// <summary>
    /// Calls ResetTextLines on every non-null unit prototype. Each repeated Update step 1 performs
    /// the same reset.
    /// </summary>
    public static void ResetUnlockedShipTypes() {
        foreach ( ForegroundObject other in FgPrototypes ) {
            if ( other == null )
                continue;

            other.UnitData.ResetTextLines();
        }
    }

    /// <summary>
    /// Serves a request from the type's queue when it has an idle object, moving that object to the
    /// given center and planet. Otherwise it asks Game.Instance.AddOtherObject for a new one. Every
    /// call increments exactly one of ReusedObjects and NewReusableObjects. Queued objects were
    /// reset by ReplaceReusableObject when they were handed back.
    /// </summary>
    public static OtherObject GetNewReusableObject( int CenterX, int CenterY, Planet Planet, ForegroundObjectType Type ) {
        OtherObject o = null;

        Queue<OtherObject> q = ReusableObjects[(int)Type];
        if ( q != null && q.Count > 0 ) {
            o = q.Dequeue();
            ReusedObjects++;
            o.LocationCenter = ZenmevelPoint.Create( CenterX, CenterY );
            o.CurrentPlanet = Planet;
        } else {
            o = Game.Instance.AddOtherObject( CenterX, CenterY, Planet, Type );
            NewReusableObjects++;
            // During the unit relative chart export, only shots may be created fresh; asking for
            // any other type throws. An object served from a queue never reaches this test.
            if ( Game.Instance.IsExportingUnitRelativeChart && !o.TypeData.IsShot )
                throw new Exception( "Tried to get other object " + Type + " during unit relative export!" );
        }

        return o;
    }
    /// <summary>
    /// Hands an object back to its type's queue for later use by GetNewReusableObject, creating the
    /// queue on first use. When the queue already holds more than MAXIMUM_REUSABLES_PER_POOL
    /// objects, the method returns without resetting or keeping the object.
    /// </summary>
    public static void ReplaceReusableObject( OtherObject obj ) {
        Queue<OtherObject> q = ReusableObjects[(int)obj.TypeData.Type];
        if ( q == null ) {
            q = new Queue<OtherObject>();
            ReusableObjects[(int)obj.TypeData.Type] = q;
        }
        if ( q.Count > MAXIMUM_REUSABLES_PER_POOL )
            return; //don't keep too many of these

        // Clears the planet and both removal flags, resets mobile data when present and
        // reinitializes the object at 0,0. Its real position is set again when
        // GetNewReusableObject next hands it out.
        obj.CurrentPlanet = null;
        obj.HasBeenRemoved = false;
        obj.ToBeRemoved = false;
        if ( obj.MobileData != null )
            obj.MobileData.Reset( obj );
        obj.InitializeOtherObjeect( 0, 0 );
        // Only animators that are not type-based are reset: the last animation goes back to 0, the
        // counter is cleared and looping is turned off. Type-based animators are left unchanged.
        if ( obj.Animator != null && !obj.Animator.IsTypeBasedAnimator ) {
            obj.Animator.LastAnimation = 0;
            obj.Animator.counter.Reset();
            obj.Animator.IsAnimationLooping = false;
        }

        q.Enqueue( obj );
    }


    public static ForegroundUnitType GetHighestMarkDatabaseUnitDataForTriangleOrBonusShipTypeAndShipLevel( ShipType ShipType ) {
        ForegroundObjectType[] types = TriangleAndBonusTypesByShipTypeAndMark[(int)ShipType];
        if ( types == null )
            return null;
        ForegroundObjectType type = ForegroundObjectType.None;
        for ( int i = types.Length - 1 ; i >= 0 ; i-- ) {
            type = types[i];
            if ( type != ForegroundObjectType.None )
                break;
        }
        if ( type == ForegroundObjectType.None )
            return null; //no ship type at this level, which is common for bonuses

        return UnitTypes[(int)type];
    }

    /// <summary>
    /// Row data for the StrongWeak and AgainstBasic exports. It holds the unit's level, ship type
    /// and ShipTypeData display name, plus the sizes of its relative strength and weakness lists.
    /// The constructor reads both lists, so it must be given a unit whose RelativeStrengths and
    /// RelativeWeaknesses are both non-null.
    /// </summary>
    class StrongWeakData {
        public int ShipLevel;
        public ShipType ShipType;
        public string ShipTypeDesc = string.Empty;
        public ForegroundUnitType UnitType;

        public int StrongAgainst;
        public int WeakAgainst;

        public StrongWeakData( ForegroundUnitType UnitType ) {
            this.UnitType = UnitType;

            this.ShipLevel = UnitType.Immutable.ShipLevel;
            this.ShipType = UnitType.Immutable.ShipType;
            ShipTypeDesc = ShipTypeData.Dictionary[(int)this.ShipType].Name;
            StrongAgainst = UnitType.Immutable.RelativeStrengths.AgainstTypesList.Count;
            WeakAgainst = UnitType.Immutable.RelativeWeaknesses.AgainstTypesList.Count;
        }

    }
}

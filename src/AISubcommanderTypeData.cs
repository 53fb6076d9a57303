/*
 * Builds, once per subcommander kind, a table of the command station and guard post types an AI
 * may place at each of five marks, plus flags that steer where those structures go on a planet.
 * Initialize fills the static Lookup array by running the constructor for every kind, and the
 * constructor fills the per-mark lists through the Add helpers and sets the placement flags.
 * Callers then filter kinds with GetEligibleList by expansion status, pick a command station type
 * and guard post types for a planet's tech level, and ask for placement points, which the flags
 * route to one of several location routines. Initialize must run before any Lookup entry is read.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// An object representing where subcommanders are likely to build.
/// </summary>
public class AISubcommanderTypeData {

    #region instance fields
    /// <summary>
    /// Contains an extremely limited subset of ForegroundObjectTypes to pick from
    /// </summary>
    private readonly List<ForegroundObjectType>[] EligibleCommandStationTypesByMark = new List<ForegroundObjectType>[5];

    /// <summary>
    /// Contains an extremely limited subset of ForegroundObjectTypes to pick from
    /// </summary>
    private readonly List<ForegroundObjectType>[] EligibleGuardPostTypesByMark = new List<ForegroundObjectType>[5];

    /// <summary>
    /// The type we map a subcommander to when it's made to build certain types of objects
    /// </summary>
    public readonly AISubcommanderType Type;

    /// <summary>
    /// If this is None, then this is part of the core AIs. 
    /// When this is disabled, it shouldn't even be given to a planet... the AIs will act as if it didn't exist.
    /// </summary>
    private readonly Expansion AssociatedExpansion;

    /// <summary>
    /// Overrides most distribution logic and puts command stations farther from wormholes.
    /// </summary>
    private readonly bool PlacesCommandStationFarFromWormholes;

    /// <summary>
    /// Overrides most distribution logic and puts command stations in the per-object-attack-range of wormholes.
    /// </summary>
    private readonly bool PlacesCommandStationInAttackRangeOfWormholes;


    /// <summary>
    /// Overrides most distribution logic and puts guard posts farther from wormholes and your existing posts.
    /// </summary>
    private readonly bool PlacesGuardPostsFarFromWormholesAndEachOther;

    /// <summary>
    /// Overrides most distribution logic and puts guard posts in the per-object-attack-range of wormholes.
    /// </summary>
    private readonly bool PlacesGuardPostsInAttackRangeOfWormholes;

    /// <summary>
    /// Overrides most distribution logic and puts guard posts right next to the command station.
    /// </summary>
    private readonly bool PlacesGuardPostsVeryNearCommandStation;

    /// <summary>
    /// Used for anything planet-attacking, so that they don't sit on top of the wormholes
    /// </summary>
    private readonly bool TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes;
    #endregion

    #region static fields
    #region static stuff for the construction of the instance objects
    /// <summary>
    /// Set only by RudeGesture, to 4; every other kind leaves it at 0. Nothing here reads it except
    /// GetNonCoreGuardPostTypes, which hands it out through its out parameter.
    /// </summary>
    private readonly int CanOnlyPickFirstTypeBeforeGuardPostCount;
    #endregion

    /// <summary>
    /// Shared result buffer of GetEligibleList; each call clears and refills it, so a caller that
    /// keeps the returned list across calls must copy it first.
    /// </summary>
    public static List<AISubcommanderTypeData> WorkingList = new List<AISubcommanderTypeData>();
    /// <summary>
    /// Indexed by the integer value of AISubcommanderType; every slot stays null until Initialize
    /// runs.
    /// </summary>
    public static AISubcommanderTypeData[] Lookup = new AISubcommanderTypeData[(int)AISubcommanderType.Length];
    /// <summary>
    /// Lets Initialize run its body only on the first call; later calls return at once.
    /// </summary>
    static bool HasInitialized = false;
    /// <summary>
    /// Scratch list for GetCommandStationType, cleared before and after each use so no entries
    /// carry over between calls.
    /// </summary>
    static readonly List<ForegroundObjectType> tempTypeList = new List<ForegroundObjectType>();
    #endregion

    #region static methods
    /// <summary>
    /// Adds the nine base guard post families to all five marks with mark suffixes, then the
    /// special forces command post to each mark. Used by Normal, Obstructionist and Bunkerer.
    /// </summary>
    private void AddStandardGuardPosts() {
        AddEligibleGuardPostTypes_UseMarkInference( ForegroundObjectType.AISpireShieldSphereGuardPost,
            ForegroundObjectType.AIShortRangeGuardPost,
            ForegroundObjectType.AIStealthGuardPost,
            ForegroundObjectType.AIMLRSGuardPost,
            ForegroundObjectType.AIMissileGuardPost,
            ForegroundObjectType.AIArachnidGuardPost,
            ForegroundObjectType.AIPassiveGuardPost,
            ForegroundObjectType.AICommandStationShieldGuardPost,
            ForegroundObjectType.AIWarpCounterattackGuardPost );
        //always add spec forces for every mark
        for ( int i = 1; i <= 5; i++ ) {
            // No suffix is applied here, so every mark gets the identical type.
            AddEligibleGuardPostTypesForMark( i, ForegroundObjectType.SpecialForcesCommandPost );
        }
    }
    /// <summary>
    /// Adds each of the eleven families to every mark Times times over, so each mark's list holds
    /// Times copies of each suffixed type; Bunkerer passes 4.
    /// </summary>
    private void AddVengeanceGuardPosts( int Times ) {
        AddEligibleGuardPostTypes_UseMarkInference( Times,
            ForegroundObjectType.AIGuardPost_Disassembler,
            ForegroundObjectType.AIGuardPost_Enclave,
            ForegroundObjectType.AIGuardPost_Gravity,
            ForegroundObjectType.AIGuardPost_Implosion,
            ForegroundObjectType.AIGuardPost_MunitionsBoosting,
            ForegroundObjectType.AIGuardPost_Plasma,
            ForegroundObjectType.AIGuardPost_Sniper,
            ForegroundObjectType.AIGuardPost_Spider,
            ForegroundObjectType.AIGuardPost_Tachyon,
            ForegroundObjectType.AIGuardPost_Tractor,
            ForegroundObjectType.AIGuardPost_Widow );
    }
    private void AddEligibleCommandStationTypesForMark( int Mark, params ForegroundObjectType[] Types ) {
        // Marks are 1-based and the arrays 0-based; a Mark outside 1 to 5 gives an index outside
        // the five-slot array and throws.
        int index = Mark - 1;
        foreach ( ForegroundObjectType Type in Types ) {
            this.EligibleCommandStationTypesByMark[index].Add( Type );
        }
    }
    /// <summary>
    /// Gives every mark the same unsuffixed types, so the Vengeance kinds that use this get the
    /// same station choices at every tech level.
    /// </summary>
    private void AddEligibleCommandStationTypesForAllMarks( params ForegroundObjectType[] Types ) {
        for ( int mark = 1; mark <= 5; mark++ ) {
            AddEligibleCommandStationTypesForMark( mark, Types );
        }
    }
    private void AddEligibleGuardPostTypesForMark( int Mark, params ForegroundObjectType[] Types ) {
        int index = Mark - 1;
        foreach ( ForegroundObjectType Type in Types ) {
            this.EligibleGuardPostTypesByMark[index].Add( Type );
        }
    }
    private void AddEligibleGuardPostTypes_UseMarkInference( int TimesToAdd, params ForegroundObjectType[] Types ) {
        // Repeating the add leaves duplicates: a type added with TimesToAdd 10 appears ten times
        // in each mark's list, and GetNonCoreGuardPostTypes keeps those copies.
        for ( int t = 0; t < TimesToAdd; t++ ) {
            AddEligibleGuardPostTypes_UseMarkInference( Types );
        }
    }
    private void AddEligibleGuardPostTypes_UseMarkInference( params ForegroundObjectType[] Types ) {
        // The loop index is the 0-based array slot, not the 1-based mark.
        for ( int mark = 0; mark < 5; mark++ ) {
            string suffix;
            // Derives each slot's type from the mark 1 name: slot 0 uses the name as is, slots 1
            // to 4 append II, III, IV or V. For example AIMLRSGuardPost yields AIMLRSGuardPostII
            // for slot 1 and AIMLRSGuardPostV for slot 4.
            switch ( mark ) {
                case 0: suffix = string.Empty; break;
                case 1: suffix = "II"; break;
                case 2: suffix = "III"; break;
                case 3: suffix = "IV"; break;
                case 4:
                default: suffix = "V"; break;
            }
            foreach ( ForegroundObjectType Type in Types ) {
                // Enum.Parse throws an ArgumentException if the built name is not a member of
                // ForegroundObjectType, so every family passed in needs all five suffixed members.
                this.EligibleGuardPostTypesByMark[mark].Add( (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), Type.ToString() + suffix ) );
            }
        }
    }
    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;
        // Builds one instance per enum value from 0 up to but excluding Length, so None also gets
        // an entry, with empty lists and no flags.
        for ( AISubcommanderType type = 0; type < AISubcommanderType.Length; type++ ) {
            AISubcommanderTypeData dat = new AISubcommanderTypeData( type );
            Lookup[(int)type] = dat;
        }
    }
    #endregion

    #region constructor and methods for instances of this type

    /// <summary>
    /// Constructs the data for the given subcommander type
    /// </summary>
    /// <param name="Type"></param>
    public AISubcommanderTypeData( AISubcommanderType Type ) {
        this.Type = Type;
        // Both arrays must hold empty lists before the switch, because every Add helper appends to
        // them directly.
        for ( int i = 0; i < 5; i++ ) {
            this.EligibleCommandStationTypesByMark[i] = new List<ForegroundObjectType>();
            this.EligibleGuardPostTypesByMark[i] = new List<ForegroundObjectType>();
        }
        // Normal sets no flags; every other kind sets one command station flag and one guard post
        // flag, and Lobber also sets the closeness flag. A kind with no matching flag falls
        // through to the default placements in the GetPointTo methods.
        switch ( this.Type ) {
            case AISubcommanderType.None:
            // Both leave the lists empty, so GetCommandStationType returns None and
            // GetNonCoreGuardPostTypes returns an empty list for them.
            case AISubcommanderType.Length: //this will never happen, it's just used as a placeholder
                break;
            //this is the standard one based only on tech level
            case AISubcommanderType.Normal:
                //command stations:
                //new stuff
                //mark 1 and 2
                AddEligibleCommandStationTypesForMark( 1, ForegroundObjectType.OrbitalCommandStationAI );
                // Marks 1 and 2 share the base station, so a tech level 1 or 2 planet both get
                // OrbitalCommandStationAI; each mark holds a single candidate for this kind.
                AddEligibleCommandStationTypesForMark( 2, ForegroundObjectType.OrbitalCommandStationAI );
                //mark 3
                AddEligibleCommandStationTypesForMark( 3, ForegroundObjectType.OrbitalCommandStationIIAI );
                //mark 4 and 5
                AddEligibleCommandStationTypesForMark( 4, ForegroundObjectType.OrbitalCommandStationIIIAI );
                AddEligibleCommandStationTypesForMark( 5, ForegroundObjectType.OrbitalCommandStationIIIAI );

                //GUARD POSTS:

                //this is the base list, plus spec forces for everyone
                //all tech levels
                AddStandardGuardPosts();
                // With no placement flags, Normal's stations get the random circle point and its
                // guard posts get the zero point.
                break;
            case AISubcommanderType.Obstructionist:
                // Tying a kind to Vengeance makes GetIsEligible reject it unless that expansion is
                // enabled in the options and owned or on trial.
                this.AssociatedExpansion = Expansion.Vengeance;
                this.PlacesCommandStationFarFromWormholes = true;
                this.PlacesGuardPostsInAttackRangeOfWormholes = true;

                //command stations:
                //old stuff
                AddEligibleCommandStationTypesForAllMarks( ForegroundObjectType.AICommandStation_Gravity,
                ForegroundObjectType.AICommandStation_MunitionsBoosting,
                ForegroundObjectType.AICommandStation_TroopAccelerating,
                ForegroundObjectType.AICommandStation_Translocator );
                //new stuff
                //none yet

                //GUARD POSTS:
                //the standard ones first
                AddStandardGuardPosts();
                //then the vengeance ones
                AddEligibleGuardPostTypes_UseMarkInference( 10,
                ForegroundObjectType.AIGuardPost_Spider,
                ForegroundObjectType.AIGuardPost_Tractor,
                ForegroundObjectType.AIGuardPost_Widow,
                ForegroundObjectType.AIGuardPost_Disassembler,
                ForegroundObjectType.AISpireShieldSphereGuardPost );
                // Each mark's list starts with the standard block, then ten copies of each of five
                // families. AISpireShieldSphereGuardPost is in both, so its first position, which
                // GetNonCoreGuardPostTypes sorts by, comes from the standard block.
                break;
            case AISubcommanderType.KnifeFighter:
                this.AssociatedExpansion = Expansion.Vengeance;
                // Both stations and guard posts go through the wormhole attack-range routine, with
                // the closeness limit off.
                this.PlacesCommandStationInAttackRangeOfWormholes = true;
                this.PlacesGuardPostsInAttackRangeOfWormholes = true;

                //command stations:
                //old stuff
                AddEligibleCommandStationTypesForAllMarks( ForegroundObjectType.AICommandStation_Missile,
                ForegroundObjectType.AICommandStation_MunitionsBoosting,
                ForegroundObjectType.AICommandStation_PhotonLance,
                ForegroundObjectType.AICommandStation_TroopAccelerating,
                ForegroundObjectType.AICommandStation_Laser,
                ForegroundObjectType.AICommandStation_MLRS,
                ForegroundObjectType.AICommandStation_Needler );
                //new stuff
                //none yet

                //GUARD POSTS:
                //mark 1 stuff
                AddEligibleGuardPostTypes_UseMarkInference( 1,
                ForegroundObjectType.AIShortRangeGuardPost,
                ForegroundObjectType.AIMLRSGuardPost,
                ForegroundObjectType.AIMissileGuardPost,
                ForegroundObjectType.AIPassiveGuardPost,
                ForegroundObjectType.AIArachnidGuardPost );
                //mark 2+ stuff
                AddEligibleGuardPostTypes_UseMarkInference( 10,
                ForegroundObjectType.AIGuardPost_Enclave,
                ForegroundObjectType.AIGuardPost_MunitionsBoosting );
                // The first call adds its five families to all five marks once each; the second
                // adds ten copies of two families, so those two make up most entries of every
                // mark's list.
                break;
            case AISubcommanderType.Lobber:
                this.AssociatedExpansion = Expansion.Vengeance;
                this.PlacesCommandStationInAttackRangeOfWormholes = true;
                this.PlacesGuardPostsInAttackRangeOfWormholes = true;
                // Lobber is the only kind setting this, so only its wormhole-range placements
                // penalise spots closer to a wormhole than half the circle radius.
                this.TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes = true;

                //command stations:
                //old stuff
                AddEligibleCommandStationTypesForAllMarks( ForegroundObjectType.AICommandStation_Missile,
                ForegroundObjectType.AICommandStation_MunitionsBoosting,
                ForegroundObjectType.AICommandStation_Sniper,
                ForegroundObjectType.AICommandStation_TroopAccelerating );

                //GUARD POSTS:
                //all new stuff
                AddEligibleGuardPostTypes_UseMarkInference( 10,
                ForegroundObjectType.AIGuardPost_Implosion,
                ForegroundObjectType.AIGuardPost_Plasma,
                ForegroundObjectType.AIGuardPost_Sniper );
                // Lobber's guard lists hold only these three families, ten copies each per mark.
                break;
            case AISubcommanderType.Bunkerer:
                AssociatedExpansion = Expansion.Vengeance;
                this.PlacesCommandStationFarFromWormholes = true;
                // Guard posts are placed at the command station's center when one exists.
                this.PlacesGuardPostsVeryNearCommandStation = true;

                //command stations:
                //old stuff
                AddEligibleCommandStationTypesForAllMarks( ForegroundObjectType.AICommandStation_TroopAccelerating,
                ForegroundObjectType.AICommandStation_MunitionsBoosting,
                ForegroundObjectType.AICommandStation_Gravity,
                ForegroundObjectType.AICommandStation_Translocator );

                //GUARD POSTS:
                AddStandardGuardPosts();
                // Four copies of each of the eleven Vengeance families follow the standard block
                // in every mark's list.
                AddVengeanceGuardPosts( 4 );
                break;
            case AISubcommanderType.RudeGesture:
                this.AssociatedExpansion = Expansion.Vengeance;
                this.PlacesCommandStationFarFromWormholes = true;
                this.PlacesGuardPostsVeryNearCommandStation = true;

                //command stations:
                //old stuff
                AddEligibleCommandStationTypesForAllMarks( ForegroundObjectType.AICommandStation_TroopAccelerating,
                ForegroundObjectType.AICommandStation_MunitionsBoosting,
                ForegroundObjectType.AICommandStation_Gravity,
                ForegroundObjectType.AICommandStation_Translocator,
                ForegroundObjectType.AICommandStation_Missile,
                ForegroundObjectType.AICommandStation_Tachyon );

                //GUARD POSTS:
                AddEligibleGuardPostTypes_UseMarkInference( ForegroundObjectType.AIWarpCounterattackGuardPost,
                    ForegroundObjectType.AISpireShieldSphereGuardPost,
                    ForegroundObjectType.AIGuardPost_Implosion,
                    ForegroundObjectType.AIArachnidGuardPost );
                //the above are intended to make him worried about doing non-warp-responder things
                CanOnlyPickFirstTypeBeforeGuardPostCount = 4;
                // RudeGesture's lists hold one entry per family per mark, led by the warp
                // counterattack post; the count of 4 set just above is handed out with its guard
                // post list.
                break;
            case AISubcommanderType.Paranoid:
                AssociatedExpansion = Expansion.Vengeance;
                this.PlacesCommandStationFarFromWormholes = true;
                // Paranoid is the only kind that spreads guard posts away from wormholes and from
                // one another.
                this.PlacesGuardPostsFarFromWormholesAndEachOther = true;

                //command stations:
                //old stuff
                AddEligibleCommandStationTypesForAllMarks( ForegroundObjectType.AICommandStation_Tachyon,
                ForegroundObjectType.AICommandStation_Gravity,
                ForegroundObjectType.AICommandStation_Translocator );
                
                //GUARD POSTS:
                AddEligibleGuardPostTypes_UseMarkInference(
                ForegroundObjectType.AICommandStationShieldGuardPost );
                // Paranoid's guard lists hold a single family, so its filtered guard post list can
                // only contain that one type.
                break;
        }
    }
    /// <summary>
    /// Kinds whose AssociatedExpansion is None pass at once; any other kind needs both the options
    /// flag for its expansion and a status of TrialOnly or Available.
    /// </summary>
    private bool GetIsEligible() {
        bool eligible = false;
        //Stop if it's not enabled. You'll probably get it when the game's core stuff is loaded, and that expansion gets activated.
        if (AssociatedExpansion != Expansion.None && Game.Instance.Options.EnabledExpansions[(int)AssociatedExpansion] == false) {
            return false;
        }
        //check for trial or regularly-owned stuff
        if ( AssociatedExpansion != Expansion.None ) {
            eligible = false;
            // Any status other than the two listed leaves eligible false and rejects the kind.
            switch ( Game.GetExpansionStatus( AssociatedExpansion ) ) {
                case ExpansionsStatus.TrialOnly: //trial only
                case ExpansionsStatus.Available: //purchased!
                    eligible = true;
                    break;
            }
            //we just don't have it at all
            if (!eligible) { return false; }
        }
        //success!
        return true;
    }
    /// <summary>
    /// Keeps the order of TypesToTry and drops ineligible kinds; a kind listed twice appears twice.
    /// Returns the shared WorkingList, not a new list.
    /// </summary>
    public static List<AISubcommanderTypeData> GetEligibleList( List<AISubcommanderType> TypesToTry ) {
        WorkingList.Clear();
        for ( int index = 0; index < TypesToTry.Count; index++ ) {
            AISubcommanderType Type = TypesToTry[index];
            // If Initialize has not run, this entry is null and the next line throws a
            // NullReferenceException.
            AISubcommanderTypeData dat = Lookup[(int)Type];
            if ( !dat.GetIsEligible() ) continue;
            WorkingList.Add( dat );
        }
        return WorkingList;
    }

    /// <summary>
    /// Note: This is not a recommended method to use for high-volume stuff. 
    /// Just call it once per AI, not once per planet.
    /// </summary>
    public ForegroundObjectType GetCommandStationType( Planet Planet, MersenneTwister RandomToUse )
    {
        tempTypeList.Clear();
        // Core AI planets use mark 5 whatever their tech level; other planets use their original
        // tech level, which must be 1 to 5 for the index to fall inside the array.
        int checkTechLevel = Planet.IsCoreAIPlanet ? 5 : Planet.AIOriginalTechLevel;
        int markIndex = checkTechLevel - 1;
        List<ForegroundObjectType> types = EligibleCommandStationTypesByMark[markIndex];
        for ( int i = 0; i < types.Count; i++ ) {
            ForegroundObjectType type = types[i];
            // A disabled type is skipped, so the pick is drawn only from types currently allowed.
            if ( DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason( false, type ) ) continue; //don't cache this yet, since it's a scenario/level-triggered effect
            tempTypeList.Add( type );
        }
        // Draws a random index into the filtered list; if the mark's list was empty or every type
        // was filtered out, None is returned.
        ForegroundObjectType result = tempTypeList.Count > 0 ? tempTypeList[RandomToUse.Next( 0, tempTypeList.Count )] : ForegroundObjectType.None;
        tempTypeList.Clear();
        return result;
    }

    /// <summary>
    /// Takes the controlling player's guard post buy category for the planet's mark, keeps only
    /// subtypes that also appear in this kind's list for that mark, and orders them by their first
    /// position in that list.
    /// </summary>
    public List<ForegroundObjectType> GetNonCoreGuardPostTypes(Planet Planet, MersenneTwister RandomToUse, out int CanOnlyPickFirstTypeBeforeGuardPostCount)
    {
        Player player = Game.Instance.players[Planet.ControllingPlayer];
        int tl = Planet.IsCoreAIPlanet ? 5 : Planet.AIOriginalTechLevel;
        int planetMarkIndex = tl - 1;
        BuyCategory ToBuyCategory;
        switch ( tl ) {
            case 1: ToBuyCategory = BuyCategory.AIGuardPostsI; break;
            case 2: ToBuyCategory = BuyCategory.AIGuardPostsII; break;
            case 3: ToBuyCategory = BuyCategory.AIGuardPostsIII; break;
            case 4: ToBuyCategory = BuyCategory.AIGuardPostsIV; break;
            case 5:
            default: ToBuyCategory = BuyCategory.AIGuardPostsV; break;
        }
        List<ForegroundObjectType> allPossibleNonCoreGuardPostTypes = player.AIBuyCategoriesBase[(int)ToBuyCategory].SubTypes;
        List<ForegroundObjectType> guardPostTypes = new List<ForegroundObjectType>();
        for ( int i = 0; i < allPossibleNonCoreGuardPostTypes.Count; i++ ) {
            ForegroundObjectType type = allPossibleNonCoreGuardPostTypes[i];
            // A subtype is added once per matching entry, so a family added ten times yields ten
            // copies; for example KnifeFighter at mark 2 with AIGuardPost_EnclaveII in the
            // category gets ten copies of it.
            for ( int j = 0; j < this.EligibleGuardPostTypesByMark[planetMarkIndex].Count; j++ ) {
                if ( this.EligibleGuardPostTypesByMark[planetMarkIndex][j] != type ) continue;
                guardPostTypes.Add( type );
            }
        }
        //now sort them
        guardPostTypes.Sort( ( Left, Right ) => {
            return this.EligibleGuardPostTypesByMark[planetMarkIndex].IndexOf( Left ).CompareTo( this.EligibleGuardPostTypesByMark[planetMarkIndex].IndexOf( Right ) );
        } );
        // Copies the instance field into the out parameter so callers get it with the list.
        CanOnlyPickFirstTypeBeforeGuardPostCount = this.CanOnlyPickFirstTypeBeforeGuardPostCount;
        return guardPostTypes;
    }

    public ZenmevelPoint GetPointToTryForCommandStation(ForegroundObjectType StationType, Planet planet, MersenneTwister RandomToUse)
    {
        // The far-from-wormholes flag is checked first; no kind sets both station flags.
        if ( this.PlacesCommandStationFarFromWormholes ) {
            return AIStartup.GetLocationForIrreplaceableThatShouldNotGoNearWormhole( planet, true, RandomToUse );
        } else if ( this.PlacesCommandStationInAttackRangeOfWormholes ) {
            return GetLocationForObjectThatIsInAttackRangeOfWormholes( StationType, planet, TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes, RandomToUse );
        }
        // Kinds with neither station flag, such as Normal, get a random point around the origin
        // from the circle helper with the arguments 600 and 51100.
        return Mat.GetRandomPointFromCircleCenter( RandomToUse, ZenmevelPoint.Create( 0, 0 ), 600, 51100, false );
    }

    public ZenmevelPoint GetPointToTryForGuardPost(ForegroundObjectType PostType, Planet planet, MersenneTwister RandomToUse)
    {
        // Checked in order: spread-out first, then wormhole attack range, then near the command
        // station; no kind sets more than one of these.
        if (this.PlacesGuardPostsFarFromWormholesAndEachOther) {
            return AIStartup.GetLocationForIrreplaceableThatShouldNotGoNearWormhole( planet, true, true, RandomToUse );
        } else if (this.PlacesGuardPostsInAttackRangeOfWormholes) {
            return GetLocationForObjectThatIsInAttackRangeOfWormholes( PostType, planet, TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes, RandomToUse );
        } else if (this.PlacesGuardPostsVeryNearCommandStation) {
            // With no command station on the planet this falls through to the zero point.
            if ( planet.OrbitalCommandStation != null ) return planet.OrbitalCommandStation.LocationCenter;
        }
        // Kinds with none of the three guard post flags, including Normal, get the zero point.
        return ZenmevelPoint.ZeroZeroInstance;
    }
    static ZenmevelPoint GetLocationForObjectThatIsInAttackRangeOfWormholes( ForegroundObjectType PostType, Planet planet, bool NotMuchCloserThanAttackRange, MersenneTwister RandomToUse ) {
        ForegroundUnitTypeImmutable type = DatabaseContent.ImmutableUnitTypes[(int)PostType];
        // The base reach sits 1000 short of the weapon range, so a unit with AttackRange 8000
        // starts at 7000.
        int attackRange = type.AttackRange - 1000;

        //Tractor
        if ( type.TractorBeamRange > 0 ) {
            attackRange = type.TractorBeamRange - 1000;
        } else 
        //DestabilizingField
        if ( type.CreatesForceField && type.MaxForceFieldRadius > 0 ) {
            attackRange = type.MaxForceFieldRadius / 2;
        } else 
        //Gravity
        if (type.GravitationalBeamRange > 0 && type.GravitationalBeamRange < 100000) {
            attackRange = type.GravitationalBeamRange / 2;
        } else 
        //BOOST
        if ( type.MunitionsBoostRange > 0 && type.GravitationalBeamRange < 100000 ) {
            attackRange = type.MunitionsBoostRange / 2;
        } else 
        //SWALLOW
        if ( type.SwallowsEnemyShips && type.SecondaryEngineeringRange > 0 ) {
            attackRange = type.SecondaryEngineeringRange - 1000;
        }

        // Clamps the reach to 1000 through 30000; an AttackRange of 1500 gives 500, raised here to
        // 1000.
        if ( attackRange < 1000 ) attackRange = 1000;
        if ( attackRange > 30000 ) attackRange = 30000;

        List<OtherObject> wormholes = planet.FgWormholes;
        // The planet needs at least one wormhole, or this index lookup throws.
        OtherObject target = wormholes[RandomToUse.Next( 0, wormholes.Count )];
        // Candidates sit 500 inside the reach from the chosen wormhole, so that wormhole normally
        // counts as covered; a reach of 7000 gives a radius of 6500.
        int circleRadius = attackRange - 500;
        int minHowCloseWeCanGo = 0;
        if ( NotMuchCloserThanAttackRange ) {
            // With the flag on, spots nearer than half the radius to any wormhole are marked; a
            // radius of 6500 sets the limit to 3250. With it off the limit is 0 and no spot is
            // marked.
            minHowCloseWeCanGo = circleRadius / 2;
        }
        // Returned unchanged if every candidate is skipped for lying too far from the origin.
        ZenmevelPoint bestSpot = target.LocationCenter;
        int bestNormalCount = -1;
        bool bestHadWayForBuilder = false;
        // Tries 36 points on the circle around the chosen wormhole, at angles 0 to 350 in steps of
        // 10.
        for ( int therem = 0; therem < 360; therem += 10 ) {
            ZenmevelPoint tryThis = Mat.GetPointFromCircleCenter( target.LocationCenter, (FInt)circleRadius, (FInt)therem );
            // Skips candidates whose approximate distance from the planet's origin is 60000 or
            // more.
            if ( Mat.ApproxDistanceBetweenPointsFast( tryThis, ZenmevelPoint.ZeroZeroInstance, 60000 ) >= 60000 ) continue;
            int normalCount = 0;
            bool hadWayForBuilder = false;
            for ( int i = 0; i < wormholes.Count; i++ ) {
                OtherObject coveredWormhole = wormholes[i];
                int distanceFromThisSpotForTheCoveredTarget = Mat.ApproxDistanceBetweenPointsFast( tryThis, coveredWormhole.LocationCenter, attackRange ); //approx
                // Counts every wormhole within reach of this spot, not only the chosen one, so a
                // spot between two wormholes can cover both.
                if ( distanceFromThisSpotForTheCoveredTarget < attackRange ) {
                    normalCount++;
                }
                if ( distanceFromThisSpotForTheCoveredTarget < minHowCloseWeCanGo ) {
                    hadWayForBuilder = true;
                }
            }
            // Takes the first kept spot, any spot covering strictly more wormholes, or a spot that
            // is not too close when the current best is; ties that change nothing keep the earlier
            // angle.
            if ( bestNormalCount == -1
                || normalCount > bestNormalCount
                || ( bestHadWayForBuilder && !hadWayForBuilder ) ) {
                bestSpot = tryThis;
                bestNormalCount = normalCount;
                bestHadWayForBuilder = hadWayForBuilder;
            }
        }
        return bestSpot;
    }
    #endregion
}

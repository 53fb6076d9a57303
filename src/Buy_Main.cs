using System;
using System.Collections.Generic;

/// <summary>
/// One buy category: the unit types a builder's buy menu shows under one button, or the shopping
/// list the AI draws from (Player.AIBuyCategoriesWave and AIBuyCategoriesBase). The database keeps
/// one per category for the menus; every AI player gets two more, filtered by its own unlocks.
/// </summary>
public partial class Buy
{
    public readonly BuyCategory Type;
    public readonly bool IsForAI;
    /// <summary>
    /// Each AI player gets one list for its waves and one for its base defense.
    /// </summary>
    public readonly bool IsForBaseDefense;
    public readonly FInt AIDifficulty;
    public readonly AITypeData AIData;
    public readonly int PlayerNumber;
    // The owning AI player's unlock lists; null for the database categories, which skip those
    // filters in AddSubType.
    private readonly List<ShipType> UnlockedBonusShipTypes;
    private readonly List<ShipType> CorruptedBonusShipTypes;
    private readonly List<ForegroundObjectType> UnlockedCoreBonusTypes;
    private readonly List<ForegroundObjectType> UnlockedSpecialTypes;

    /// <summary>
    /// The types this category offers, in menu order. A type listed twice is twice as likely to
    /// be picked by the AI.
    /// </summary>
    public readonly List<ForegroundObjectType> SubTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// Categories whose types the menu interleaves under this button instead of SubTypes.
    /// </summary>
    public BuyCategory[] SubCategories = new BuyCategory[0];
    /// <summary>
    /// The Buy objects of SubCategories, looked up once by the menu.
    /// </summary>
    public Buy[] SubCategoryBuys;
    /// <summary>
    /// Categories of one group share one remembered selection in the buy menu.
    /// </summary>
    public readonly string Group;
    /// <summary>
    /// The category shown after this one when its menu runs past one page; 0 for none.
    /// </summary>
    public BuyCategory OverflowCategory;
    /// <summary>
    /// The page of the menu this button shows; 20 columns a page.
    /// </summary>
    public int PageOffset;
    /// <summary>
    /// Holding any of these fabricators shows the category whatever the other conditions say.
    /// </summary>
    public List<ForegroundObjectType> AlsoShowsIfAnyOfTheseFabsHacked;
    /// <summary>
    /// ShipType.None for no condition.
    /// </summary>
    public ShipType OnlyShowsIfThisBonusTypeIsUnlocked = ShipType.None;
    public readonly bool OnlyShowsIfAnyCoreTurretControllerHeldByTeam;
    public readonly bool IsHeroAbilityCategory;

    public Buy( BuyCategory Type, bool IsForAI, bool IsForBaseDefense, FInt AIDifficulty, AITypeData AIData, int PlayerNumber,
        List<ShipType> UnlockedBonusShipTypes, List<ShipType> CorruptedBonusShipTypes,
        List<ForegroundObjectType> UnlockedCoreBonusTypes, List<ForegroundObjectType> UnlockedSpecialTypes )
    {
        this.Type = Type;
        this.IsForAI = IsForAI;
        this.IsForBaseDefense = IsForBaseDefense;
        this.AIDifficulty = AIDifficulty;
        this.AIData = AIData;
        this.PlayerNumber = PlayerNumber;
        this.UnlockedBonusShipTypes = UnlockedBonusShipTypes;
        this.CorruptedBonusShipTypes = CorruptedBonusShipTypes;
        this.UnlockedCoreBonusTypes = UnlockedCoreBonusTypes;
        this.UnlockedSpecialTypes = UnlockedSpecialTypes;

        string name = Type.ToString();
        int mark = GetMarkFromCategoryName( name );
        this.Group = name.StartsWith( "Hero" ) ? "Hero" : "Main";
        this.IsHeroAbilityCategory = name.StartsWith( "Hero" ) && name.EndsWith( "Abilities" );
        this.OnlyShowsIfAnyCoreTurretControllerHeldByTeam = Type == BuyCategory.CoreTurret;

        switch ( Type )
        {
            #region Hero modules and abilities
            // Frigate, destroyer, cruiser and battleship are hero marks 1 to 4.
            case BuyCategory.HeroHumanFrigateModules: this.Helper_AddHeroModules( 1, true, false, false, false ); break;
            case BuyCategory.HeroHumanDestroyerModules: this.Helper_AddHeroModules( 2, true, false, false, false ); break;
            case BuyCategory.HeroHumanCruiserModules: this.Helper_AddHeroModules( 3, true, false, false, false ); break;
            case BuyCategory.HeroHumanBattleshipModules: this.Helper_AddHeroModules( 4, true, false, false, false ); break;
            case BuyCategory.HeroZenithFrigateModules: this.Helper_AddHeroModules( 1, false, true, false, false ); break;
            case BuyCategory.HeroZenithDestroyerModules: this.Helper_AddHeroModules( 2, false, true, false, false ); break;
            case BuyCategory.HeroZenithCruiserModules: this.Helper_AddHeroModules( 3, false, true, false, false ); break;
            case BuyCategory.HeroZenithBattleshipModules: this.Helper_AddHeroModules( 4, false, true, false, false ); break;
            case BuyCategory.HeroNeinzulFrigateModules: this.Helper_AddHeroModules( 1, false, false, true, false ); break;
            case BuyCategory.HeroNeinzulDestroyerModules: this.Helper_AddHeroModules( 2, false, false, true, false ); break;
            case BuyCategory.HeroNeinzulCruiserModules: this.Helper_AddHeroModules( 3, false, false, true, false ); break;
            case BuyCategory.HeroNeinzulBattleshipModules: this.Helper_AddHeroModules( 4, false, false, true, false ); break;
            case BuyCategory.HeroSpireFrigateModules: this.Helper_AddHeroModules( 1, false, false, false, true ); break;
            case BuyCategory.HeroSpireDestroyerModules: this.Helper_AddHeroModules( 2, false, false, false, true ); break;
            case BuyCategory.HeroSpireCruiserModules: this.Helper_AddHeroModules( 3, false, false, false, true ); break;
            case BuyCategory.HeroSpireBattleshipModules: this.Helper_AddHeroModules( 4, false, false, false, true ); break;
            // The abilities do not depend on the hero's mark.
            case BuyCategory.HeroHumanAbilities: this.Helper_AddHeroAbilities( 1, true, false, false, false ); break;
            case BuyCategory.HeroZenithAbilities: this.Helper_AddHeroAbilities( 1, false, true, false, false ); break;
            case BuyCategory.HeroNeinzulAbilities: this.Helper_AddHeroAbilities( 1, false, false, true, false ); break;
            case BuyCategory.HeroSpireAbilities: this.Helper_AddHeroAbilities( 1, false, false, false, true ); break;
            #endregion

            #region Starships and drones
            case BuyCategory.StarshipI:
            case BuyCategory.StarshipII:
            case BuyCategory.StarshipIII:
            case BuyCategory.StarshipIV:
            case BuyCategory.StarshipCore:
                this.CtorHelperAddStarshipConstructorTypesForMarks( mark, mark, ShipType.None );
                break;
            case BuyCategory.NeinzulI:
            case BuyCategory.NeinzulII:
            case BuyCategory.NeinzulIII:
            case BuyCategory.NeinzulIV:
                this.CtorHelperAddNeinzulDroneTypesForMarks( mark, mark );
                break;
            case BuyCategory.AIExtremeRaiderStarshipsI:
            case BuyCategory.AIExtremeRaiderStarshipsII:
            case BuyCategory.AIExtremeRaiderStarshipsIII:
            case BuyCategory.AIExtremeRaiderStarshipsIV:
            case BuyCategory.AIExtremeRaiderStarshipsV:
                // The raid line of the starship constructor: without cloaking it stops at mark 2.
                this.CtorHelperAddTypesByMarks( mark, mark, ForegroundObjectType.RaidStarship, ForegroundObjectType.RaidStarshipII,
                    Game.Instance.Options.HasCloaking ? ForegroundObjectType.CloakedRaidStarship : ForegroundObjectType.None,
                    Game.Instance.Options.HasCloaking ? ForegroundObjectType.CloakFieldStarship : ForegroundObjectType.None,
                    Game.Instance.Options.HasCloaking ? ForegroundObjectType.CloakFieldStarshipII : ForegroundObjectType.None );
                break;
            case BuyCategory.AIMadBomberStarshipsI:
            case BuyCategory.AIMadBomberStarshipsII:
            case BuyCategory.AIMadBomberStarshipsIII:
            case BuyCategory.AIMadBomberStarshipsIV:
            case BuyCategory.AIMadBomberStarshipsV:
                this.CtorHelperAddTypesByMarks( mark, mark, ForegroundObjectType.BomberStarship, ForegroundObjectType.BomberStarshipII,
                    ForegroundObjectType.BomberStarshipIII, ForegroundObjectType.BomberStarshipIV, ForegroundObjectType.BomberStarshipV );
                break;
            #endregion

            case BuyCategory.Core:
                // Core categories are checked against the core bonus unlocks in AddSubType.
                for ( int i = 0; i < DatabaseContent.CoreBonusTypes.Length; i++ )
                    this.AddSubType( DatabaseContent.CoreBonusTypes[i] );
                break;
            case BuyCategory.DireGuardians:
                // The special guardians an AI unlocks one at a time (Player.UnlockRandomSpecialType).
                this.AddSubType( ForegroundObjectType.AIGuardianArtillery );
                this.AddSubType( ForegroundObjectType.AIGuardianEMP );
                this.AddSubType( ForegroundObjectType.AIGuardianSelfDestruction );
                this.AddSubType( ForegroundObjectType.AIGuardianSpireImplosion );
                this.AddSubType( ForegroundObjectType.AIGuardianWarpGate );
                break;
            default:
                // The AI's lists run past the named categories; those slots stay empty.
                if ( Enum.IsDefined( typeof( BuyCategory ), Type ) )
                    this.AddSubTypesFromUnitData( mark );
                break;
        }
    }

    public string Name
    {
        get { return Language.Current.GetValue( "BuyCategory_" + this.Type ); }
    }

    public string ButtonText
    {
        get { return this.Name; }
    }

    public string Description
    {
        get { return Language.Current.GetValue( "BuyCategory_" + this.Type + "_Description" ); }
    }

    /// <summary>
    /// The mark a category name ends with: I to V, and Core for mark 5. 1 when it has none.
    /// </summary>
    private static int GetMarkFromCategoryName( string Name )
    {
        if ( Name.EndsWith( "Core" ) )
            return 5;
        // Longer endings first, so "III" is not read as "II" and "IV" not as "V".
        if ( Name.EndsWith( "III" ) )
            return 3;
        if ( Name.EndsWith( "IV" ) )
            return 4;
        if ( Name.EndsWith( "II" ) )
            return 2;
        if ( Name.EndsWith( "V" ) )
            return 5;
        return 1;
    }

    /// <summary>
    /// Categories defined by the kind of unit: read from the unit data, in type order. The unit
    /// data is built after the first database pass creates the categories, so that pass leaves
    /// them empty; the lobby and game start rebuild them.
    /// </summary>
    private void AddSubTypesFromUnitData( int Mark )
    {
        for ( int i = (int)ForegroundObjectType.Fighter; i < (int)ForegroundObjectType.Length; i++ )
        {
            ForegroundUnitTypeImmutable unit = DatabaseContent.ImmutableUnitTypes[i];
            if ( unit == null )
                continue;
            if ( this.GetIncludesUnit( unit, Mark ) )
                this.AddSubType( (ForegroundObjectType)i );
        }
    }

    private bool GetIncludesUnit( ForegroundUnitTypeImmutable Unit, int Mark )
    {
        bool isFleetShipOfMark = Unit.IsTriangleOrBonusFleetShip && !Unit.IsStarship && Unit.ShipLevel == Mark;
        switch ( this.Type )
        {
            case BuyCategory.I:
            case BuyCategory.II:
            case BuyCategory.III:
            case BuyCategory.IV:
                return isFleetShipOfMark;
            // The wave themes: the fleet ships of the mark that fit the theme.
            case BuyCategory.BomberI:
            case BuyCategory.BomberII:
            case BuyCategory.BomberIII:
            case BuyCategory.BomberIV:
                return isFleetShipOfMark && Unit.Type.ToString().Contains( "Bomb" );
            case BuyCategory.StealthI:
            case BuyCategory.StealthII:
            case BuyCategory.StealthIII:
            case BuyCategory.StealthIV:
                return isFleetShipOfMark && Unit.HasCloaking;
            case BuyCategory.ParasiteI:
            case BuyCategory.ParasiteII:
            case BuyCategory.ParasiteIII:
            case BuyCategory.ParasiteIV:
                return isFleetShipOfMark && Unit.IsReclamator;
            case BuyCategory.ExplosiveI:
            case BuyCategory.ExplosiveII:
            case BuyCategory.ExplosiveIII:
            case BuyCategory.ExplosiveIV:
                return isFleetShipOfMark && Unit.IsSelfDamaging;
            case BuyCategory.MainCombatGuardiansI:
            case BuyCategory.MainCombatGuardiansII:
            case BuyCategory.MainCombatGuardiansIII:
            case BuyCategory.MainCombatGuardiansIV:
            case BuyCategory.MainCombatGuardiansV:
            case BuyCategory.AIGuardiansI:
                return Unit.ShipType == ShipType.Guardian && Unit.ShipLevel == Mark;
            // Guard posts: the AI's sentinels and garrisons take every post up to the tech level,
            // home planets all of them.
            case BuyCategory.AIGuardPostsI:
            case BuyCategory.AIGuardPostsII:
            case BuyCategory.AIGuardPostsIII:
            case BuyCategory.AIGuardPostsIV:
            case BuyCategory.AIGuardPostsV:
                return Unit.ShipLevel <= Mark && Unit.Type.ToString().Contains( "GuardPost" );
            case BuyCategory.TL1Posts:
            case BuyCategory.TL2Posts:
            case BuyCategory.TL3Posts:
            case BuyCategory.TL4Posts:
            case BuyCategory.TL5Posts:
                return Unit.ShipLevel <= this.Type - BuyCategory.TL1Posts + 1 && Unit.Type.ToString().Contains( "GuardPost" );
            case BuyCategory.HomePlanetPosts:
                return Unit.Type.ToString().Contains( "GuardPost" );
            // Mark V turrets are the core turrets, shown only while the team holds a core turret
            // controller.
            case BuyCategory.Turret:
                return ( Unit.IsTurret && Unit.ShipLevel < 5 ) || Unit.ShipType == ShipType.Mine;
            case BuyCategory.Defense:
                return Unit.ShipType == ShipType.Force_Field || Unit.ShipType == ShipType.Heavy_Defense;
            case BuyCategory.Constructors:
                return Unit.ShipType == ShipType.Constructor;
            // Producers of metal, energy or knowledge, and engineers; command stations have
            // their own category.
            case BuyCategory.Economy:
                if ( Unit.ShipType == ShipType.Command_Station )
                    return false;
                return Unit.BaseMetalProduction > 0 || Unit.BaseEnergyProduction > 0 || Unit.BaseKnowledgeProduction > 0 || Unit.ShipType == ShipType.Engineer;
            case BuyCategory.CommandBuildingCommand:
                return Unit.ShipType == ShipType.Command_Station;
            case BuyCategory.CoreTurret:
                return Unit.IsTurret && Unit.ShipLevel >= 5;
            case BuyCategory.Experimental:
                return Unit.ShipType == ShipType.Experimental || Unit.ShipType == ShipType.ExperimentalStarship;
            case BuyCategory.SupportCorps:
                return Unit.ShipType == ShipType.Golem;
            case BuyCategory.Omnipotent:
                // Everything a player can own.
                return true;
            default:
                return false;
        }
    }
}

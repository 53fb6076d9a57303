/*
 * Derives a unit type's stats, flags, costs and images from the text of its enum name.
 * InitializeType resets the "not set" markers and then takes one of three paths: hero and fortress
 * modules go to the module helper, the splinter-faction units to their own helper, and every other
 * type has its ship type and mark parsed from the name. It then clamps the level, fills in the
 * family stats through InitializeStatsByShipType, adjusts splinter units, adds foldouts and loads
 * images. The name parsers share GetNameWithoutMark, so changing the roman-suffix rule moves
 * marks, ship types and module families together. Order matters: ShipType and ShipLevel must be
 * set before the stats, and the stats before the hull pick, which reads the move speed.
 */
using System;
using UnityEngine;

public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// Fills in the per-type data by rule. The type's name gives the mark (its roman suffix) and
    /// the ship type (the name itself, or the ship class a part of the name stands for); the ship
    /// type then picks the family, and each family gets its stats, scaled by mark, through the
    /// balance helpers. The constructor derives everything else from what is set here.
    /// </summary>
    private void InitializeType()
    {
        // The enum name is the only input the rules below read. A value without a name yields a
        // digit string, which matches none of the prefix or keyword tests, so
        // GetShipTypeFromTypeName gives it Sensor.
        string typeName = this.Type.ToString();

        // The "not set" markers the constructor replaces or tests for.
        this.ShipType = ShipType.Length;
        this.IntelShipTypeEnemyTeam = ShipType.Length;
        this.IntelShipTypeMyTeam = ShipType.Length;
        this.ExoShieldShipType = ShipType.Length;
        this.HullType = HullType.Length;
        this.SimulationType = ForegroundObjectType.Length;
        this.LoadedNameType = ForegroundObjectType.Length;
        this.LoadedDescriptionType = ForegroundObjectType.Length;
        this.NameAddendumTextType = ForegroundObjectType.Length;
        this.EnclosureRelatedType = ForegroundObjectType.Length;
        this.SelfAttritionIfNotNearThisType = ForegroundObjectType.Length;
        this.DropsOnDeath = ForegroundObjectType.Length;
        this.AIEyeBehaviorType = AIEyeBehaviorType.Length;
        // Auto-targeting defaults to Normal and base energy use to zero. Among the families below,
        // only remains and asteroids change the targeting level.
        this.PlayerAutoTargetLevel = PlayerAutoTargetLevel.Normal;
        this.BaseEnergyUse = 0;

        // A type counts as an AI one when its name starts or ends with "AI". The flag reaches only
        // the command-station branch of the stats and the image loader.
        bool isAIType = typeName.StartsWith( "AI" ) || typeName.EndsWith( "AI" );
        // This is set only on the module path. It later makes the method skip the unlock tech, the
        // family stats and the images, which the module helper provides instead.
        bool isModuleDone = false;

        // Hero and fortress modules: their helper sets mark, ship type, images and costs.
        if ( ( typeName.StartsWith( "Hero" ) || typeName.StartsWith( "Fortress" ) ) && typeName.Contains( "Module" ) )
        {
            this.InitializeHeroOrFortressModuleFromName( typeName );
            isModuleDone = true;
        }
        else if ( typeName.Contains( "HumanMiner" ) || typeName.Contains( "HumanMarauder" ) || typeName.Contains( "HumanResistance" ) ||
            typeName.Contains( "ZenithRefugee" ) || typeName.Contains( "ZenithArchitect" ) || typeName.Contains( "NeinzulAstrid" ) ||
            typeName.Contains( "NeinzulMourner" ) || typeName.Contains( "DarkSpire" ) || typeName.Contains( "GraySpire" ) )
        {
            // The splinter factions: their helper sets ship type, stance and shared flags.
            this.SetShipTypeAndRelatedFields();
            // Splinter units have no roman suffix to read, so the level comes from keywords.
            // "Starbase" or "CommandShip" gives 3, "Advanced" gives 2 and anything else gives 1.
            // "Starbase" is tested first, so a name holding both "Advanced" and "Starbase" is
            // level 3.
            this.ShipLevel = typeName.Contains( "Starbase" ) || typeName.Contains( "CommandShip" ) ? 3 : typeName.Contains( "Advanced" ) ? 2 : 1;
        }
        else
        {
            // The ship type is parsed before the level, so both the family stats and the ship-type
            // table lookup further down see it.
            this.ShipType = GetShipTypeFromTypeName( typeName );
            // The mark comes from the roman suffix. When the name without it is a type of its own,
            // that mark I type also gives the description.
            int mark = GetMarkFromHeroOrModFortModuleTypeString( typeName );
            // For an unmarked name this is the whole name. A type whose own name is defined
            // therefore takes the middle branch below, and the plain mark is used only when the
            // stripped name is not a type of its own. For example, "FighterIII" strips to
            // "Fighter".
            string baseName = GetNameWithoutMark( typeName );
            // Core bonus types are fixed at level 5 whatever their suffix says. The test needs
            // both the "Core" prefix and membership in CoreBonusTypes.
            if ( typeName.StartsWith( "Core" ) && Array.IndexOf( DatabaseContent.CoreBonusTypes, this.Type ) >= 0 )
                this.ShipLevel = 5;
            else if ( baseName.Length > 0 && Enum.IsDefined( typeof( ForegroundObjectType ), baseName ) )
                this.SetShipLevelAndLoadedDescriptionTypeFromTypeString();
            else
                this.ShipLevel = mark;
        }
        if ( this.ShipLevel < 1 )
            this.ShipLevel = 1;

        // The expansion is filled in only when nothing set one. The bound test keeps the table
        // read inside the array even while ShipType still holds the ShipType.Length marker, and
        // null entries are skipped.
        if ( this.AssociatedExpansion == Expansion.None && (int)this.ShipType < ShipTypeData.Dictionary.Length && ShipTypeData.Dictionary[(int)this.ShipType] != null )
            this.AssociatedExpansion = ShipTypeData.Dictionary[(int)this.ShipType].AssociatedExpansion;
        // Both flags come straight from the name: a "Mercenary" prefix and a "Foldout" suffix.
        this.IsMercenaryShip = typeName.StartsWith( "Mercenary" );
        this.IsFoldout = typeName.EndsWith( "Foldout" );
        // Values without a name, and the unused and deprecated ones, are never seeded.
        this.DoNotSeedIntoNewGames = !Enum.IsDefined( typeof( ForegroundObjectType ), this.Type ) ||
            typeName.StartsWith( "Unused" ) || typeName.StartsWith( "Deprecated" ) || typeName.StartsWith( "DEBUG" );
        if ( !isModuleDone )
        {
            // The tech name is "Unlock" plus the full name, mark included, so each mark is looked
            // up on its own. For example, "FighterII" looks for "UnlockFighterII", and a name
            // without a matching tech gets TechType.None.
            this.Prerequisite = GetUnlockTechFromName( typeName );
            // This is a default radius that most families below overwrite; families that don't set
            // one keep 40.
            this.LoneUnitRadius = 40;
            // Non-module types get their family stats only after ShipType and ShipLevel are final,
            // since every branch reads one or both.
            this.InitializeStatsByShipType( typeName, isAIType );
        }
        // This runs after the family stats, so it scales their values instead of being overwritten
        // by them. Default means no adjustment.
        if ( this.SplinterFactionType != SplinterFactionType.Default )
        {
            this.BaseMaxHealth = this.AdjustHealthForSplinterFaction( this.BaseMaxHealth );
            this.BaseAttackPower = this.AdjustDamageForSplinterFaction( this.BaseAttackPower );
            this.AttackRange = this.AdjustRangeForSplinterFaction( this.AttackRange );
            this.BaseMoveSpeed = this.AdjustSpeedForSplinterFaction( this.BaseMoveSpeed );
        }

        // A type that folds out of another when captured adds one per extra player.
        ForegroundObjectType foldout;
        // A type named "X" gets a foldout only when "XFoldout" is itself a named type other than
        // None or Length. Otherwise TryParseForegroundObjectType returns false and nothing is
        // added.
        if ( TryParseForegroundObjectType( typeName + "Foldout", out foldout ) )
            this.AddFoldoutOnCapture( TechType.None, foldout );

        // Images come last because their paths use ShipType and AssociatedExpansion as settled
        // above. Module types skip this step.
        if ( !isModuleDone )
            this.InitializeImagesByRule( isAIType );
    }

    /// <summary>
    /// The stats of each family of ship types. Stored values are a hundred times the values used
    /// in play (the constructor divides them); marks scale them through the cap helpers.
    /// </summary>
    private void InitializeStatsByShipType( string TypeName, bool IsAIType )
    {
        // The level is read once here. The hero call in the starship branch later replaces
        // ShipLevel with the hero's mark, after that branch's cap-based stats have already been
        // set.
        int level = this.ShipLevel;
        switch ( this.ShipType )
        {
            #region Starships
            case ShipType.Leech_Starship:
            case ShipType.SubroutineAvatar:
            case ShipType.EnclaveStarship:
            case ShipType.RefugeeShip:
            case ShipType.SpireFrigate:
            case ShipType.SpireDestroyer:
            case ShipType.SpireCruiser:
            case ShipType.SpireBattleship:
            case ShipType.SpireDreadnought:
            case ShipType.SpireSuperDreadnought:
            case ShipType.RiotStarship:
            case ShipType.SuperHybrid:
            case ShipType.FreeAgentMainShip:
            case ShipType.Raid_Starship:
            case ShipType.Fleet_Starship:
            case ShipType.Alien_Starship:
            case ShipType.Dreadnought:
            case ShipType.Bomber_Starship:
            case ShipType.Starship_All:
            case ShipType.Cloaker_Starship:
            case ShipType.ZenithStarship:
            case ShipType.SpireStarship:
            case ShipType.SpireCorvette:
            case ShipType.ZenithDevestator:
            case ShipType.ProtectorStarship:
            case ShipType.NeinzulCombatCarrier:
            case ShipType.LightningStarship:
            case ShipType.TranslocatorStarship:
            case ShipType.Scout_Starship:
            case ShipType.ExperimentalStarship:
                this.SetShipcap54321( 2 );
                this.UsesScaledShipCaps = true;
                this.BaseMoveSpeed = 28;
                this.AttackRange = 6000;
                this.LoneUnitRadius = 60;
                this.SetBaseHealthByMkICapHealth( 10 * 4000000 );
                this.SetBaseAttackPowerByMkICapDPS( 10 * 40000 );
                this.SetMetalCostFromMkICapCosts( 10 * 4000, 10 * 2000 );
                this.SetEnergyCostFromCapCosts( 10 * 1000 );
                // Only the scout and cloaker starships get extras on top of the shared starship
                // stats.
                if ( this.ShipType == ShipType.Scout_Starship )
                {
                    this.IsScout = true;
                    this.IsScoutForListings = true;
                }
                if ( this.ShipType == ShipType.Cloaker_Starship )
                    this.CloakingBoostRange = 3000;
                // Hero starships then take their mark, hardpoints and buy categories from the
                // name. Because this follows the cap-based stats, those stats were computed with
                // the level from InitializeType.
                if ( TypeName.Contains( "Hero" ) )
                    this.InitializeHeroShipFromName( TypeName );
                break;
            #endregion

            #region Turrets
            // Every turret kind shares its cap, health and costs; only the weapon differs, and it
            // is chosen in the inner switch.
            case ShipType.HeavyBeamTurret:
            case ShipType.Flak_Turret:
            case ShipType.Tractor_Beam:
            case ShipType.Turret_All:
            case ShipType.Basic_Turret:
            case ShipType.MLRS_Turret:
            case ShipType.Missile_Turret:
            case ShipType.Laser_Turret:
            case ShipType.Lightning_Turret:
            case ShipType.Counter_Turret:
            case ShipType.Grav_Turret:
            case ShipType.Sniper_Turret:
                this.SetShipcap54321( 8 );
                this.UsesScaledShipCaps = true;
                // Sniper turrets reach 20,000; every other turret reaches 8,000.
                this.AttackRange = this.ShipType == ShipType.Sniper_Turret ? 20000 : 8000;
                this.LoneUnitRadius = 30;
                this.SetBaseHealthByMkICapHealth( 40 * 500000 );
                this.SetMetalCostFromMkICapCosts( 40 * 500, 40 * 250 );
                this.SetEnergyCostFromCapCosts( 40 * 50 );
                switch ( this.ShipType )
                {
                    case ShipType.Tractor_Beam:
                        // Turrets get two beams per mark, so a mark III tractor turret has 6.
                        this.NumberTractorBeams = 2 * level;
                        this.TractorBeamRange = 4000;
                        this.BaseAttackPower = 0;
                        break;
                    case ShipType.Grav_Turret:
                        this.GravitationalBeamRange = 6000;
                        this.GravitationalBeamMaxSpeed = 16;
                        this.BaseAttackPower = 0;
                        break;
                    case ShipType.Counter_Turret:
                        // Each counter kind is picked by a keyword in the type name, so one type
                        // could carry several. Counter turrets do no direct damage.
                        this.FiresCounterMissiles = TypeName.Contains( "Missile" );
                        this.FiresCounterDarkMatterFlares = TypeName.Contains( "NegativeEnergy" );
                        this.FiresCounterSniperFlares = TypeName.Contains( "Sniper" );
                        this.BaseAttackPower = 0;
                        break;
                    default:
                        // The shot comes from the ShipType's enum name. For example, Flak_Turret
                        // fires ShotFlakGrenade, Sniper_Turret ShotMassDriver and Basic_Turret
                        // ShotBasic.
                        this.ShotType = GetShotTypeForShipType( this.ShipType );
                        this.SetBaseAttackPowerByMkICapDPS( 40 * 4000 );
                        break;
                }
                // Moves the cap to the per-planet cap, so it has to follow the cap-based balancing.
                this.Helper_SetMainCombatTurretStuff();
                break;
            #endregion

            #region Heavy combat units: golems, guardians, hunter-killers, fortresses
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.Guardian:
            case ShipType.AISentinel:
            case ShipType.AIHunterKiller:
            case ShipType.Avenger:
            case ShipType.Carrier:
            case ShipType.SuperFortress:
            case ShipType.Heavy_Defense:
                // These heavy units ignore the ship cap and scale linearly by level. A mark II
                // golem stores 10,000,000 health and 100,000 attack.
                this.UsesShipCap = false;
                this.BaseMoveSpeed = 20;
                // Broken golems and both fortress kinds are fixed in place, whatever the shared
                // speed above says.
                if ( this.ShipType == ShipType.BrokenGolem || this.ShipType == ShipType.Heavy_Defense || this.ShipType == ShipType.SuperFortress )
                    this.BaseMoveSpeed = 0;
                this.AttackRange = 8000;
                this.LoneUnitRadius = 80;
                this.BaseMaxHealth = 5000000 * level;
                if ( this.ShipType != ShipType.BrokenGolem )
                    this.BaseAttackPower = 50000 * level;
                else
                    this.BaseAttackPower = 0;
                this.SetMetalCost( 20000, 10000 );
                if ( this.ShipType == ShipType.Carrier )
                {
                    // Carriers hold ships of their own mark's AI category; mark 5 holds the core ones.
                    this.TransportCapacity = 40;
                    // The cast relies on BuyCategory's values 1 to 4 being the mark categories. A
                    // level above 4 is mapped explicitly to Core.
                    this.AddAutoCreatesInside( TechType.None, level <= 4 ? (BuyCategory)level : BuyCategory.Core );
                }
                break;
            #endregion

            #region Command stations
            case ShipType.Command_Station:
            case ShipType.Command_Station_Core:
                this.UsesShipCap = false;
                this.AttackRange = 7000;
                this.LoneUnitRadius = 100;
                // Health and attack scale linearly by level: a mark II station stores 40,000,000
                // health and 20,000 attack.
                this.BaseMaxHealth = 20000000 * level;
                this.BaseAttackPower = 10000 * level;
                this.SetMetalCost( 10000, 5000 );
                this.SetRegenRate( 600 );
                this.CanSetGatherPoint = true;
                // AI stations only record whether they are a home station. Player stations instead
                // produce energy and metal and take the default build list; a mark III player
                // station makes 6,000 energy and 30 metal.
                if ( IsAIType )
                {
                    this.IsAIHomeCommandStation = TypeName.Contains( "Home" );
                }
                else
                {
                    this.BaseEnergyProduction = 2000 * level;
                    this.BaseMetalProduction = 10 * level;
                    this.BuyCategories = defaultCommandStationBuyCategories;
                }
                break;
            #endregion

            #region Force fields
            case ShipType.Force_Field:
                this.UsesShipCap = false;
                this.LoneUnitRadius = 60;
                this.BaseMaxHealth = 10000000 * level;
                this.BaseAttackPower = 0;
                this.CreatesForceField = true;
                this.MaxForceFieldRadius = 3000 + 1000 * level;
                this.SetMetalCost( 3000, 1500 );
                this.SetRegenRate( 300 );
                break;
            #endregion

            #region Mobile non-combat: engineers, scouts, transports, colony ships
            case ShipType.Engineer:
                this.UsesShipCap = false;
                this.BaseMoveSpeed = 32;
                this.BaseMaxHealth = 300000 * level;
                this.BaseAttackPower = 0;
                this.EngineeringRange = 3000;
                // Engineers assist building and repair at a rate equal to their mark, converted to
                // FInt.
                this.BuildAssistBoostRate = (FInt)level;
                this.RepairBoostRate = (FInt)level;
                this.SetMetalCost( 200, 100 );
                break;
            case ShipType.Scout:
                this.UsesShipCap = false;
                this.BaseMoveSpeed = 60;
                this.BaseMaxHealth = 150000 * level;
                this.BaseAttackPower = 0;
                this.IsScout = true;
                this.IsScoutForListings = true;
                this.SetMetalCost( 200, 100 );
                break;
            case ShipType.Transport:
                this.UsesShipCap = false;
                this.BaseMoveSpeed = 32;
                this.BaseMaxHealth = 500000 * level;
                this.BaseAttackPower = 0;
                // Capacity grows by 40 per mark, so a mark II transport carries 80.
                this.TransportCapacity = 40 * level;
                this.SetMetalCost( 1000, 500 );
                break;
            case ShipType.Colony_Ship:
            case ShipType.MysteriousColonyShip:
            case ShipType.SpireColonyShip:
            case ShipType.SurveyShip:
            case ShipType.MiningShip:
                this.UsesShipCap = false;
                this.BaseMoveSpeed = 24;
                // Colony, survey and mining ships share one unarmed profile with 1,000,000 health
                // per mark.
                this.BaseMaxHealth = 1000000 * level;
                this.BaseAttackPower = 0;
                this.SetMetalCost( 2000, 1000 );
                break;
            case ShipType.Launched_Missile:
                this.UsesShipCap = false;
                this.BaseMoveSpeed = 60;
                this.BaseMaxHealth = 100000 * level;
                // Missiles hit for twice their health: 200,000 attack against 100,000 health at
                // mark I, over a short 1,000 range.
                this.BaseAttackPower = 200000 * level;
                this.AttackRange = 1000;
                this.SetMetalCost( 5000, 2500 );
                break;
            case ShipType.Astro_Train:
                this.UsesShipCap = false;
                this.BaseMoveSpeed = 24;
                this.LoneUnitRadius = 60;
                this.BaseMaxHealth = 2000000 * level;
                this.BaseAttackPower = 0;
                break;
            #endregion

            #region Economy and production structures
            case ShipType.Resource:
            case ShipType.Science:
            case ShipType.Advanced_Research:
            case ShipType.Data_Center:
            case ShipType.Constructor:
            case ShipType.Advanced_Factory:
            case ShipType.Gate:
            case ShipType.HumanLooking:
            case ShipType.SpireCityFacility:
            case ShipType.SpireCivilians:
            case ShipType.SpireExoGalacticTransceiver:
                this.UsesShipCap = false;
                this.LoneUnitRadius = 60;
                this.BaseMaxHealth = 1000000 * level;
                this.BaseAttackPower = 0;
                this.SetMetalCost( 1000, 500 );
                // Production is picked by keywords in the full type name, so a name matching both
                // lists produces both energy and metal. For example, a mark II type whose name
                // holds "Harvester" makes 40 metal.
                if ( TypeName.Contains( "Energy" ) || TypeName.Contains( "Power" ) || TypeName.Contains( "Converter" ) || TypeName.Contains( "Reactor" ) )
                    this.BaseEnergyProduction = 5000 * level;
                if ( TypeName.Contains( "Metal" ) || TypeName.Contains( "Harvester" ) )
                    this.BaseMetalProduction = 20 * level;
                // Both science kinds make 10 knowledge per mark.
                if ( this.ShipType == ShipType.Science || this.ShipType == ShipType.Advanced_Research )
                    this.BaseKnowledgeProduction = 10 * level;
                // The science labs (the home start has one; the Science button lists them) open the
                // tech menu.
                if ( TypeName.StartsWith( "ScienceLab" ) )
                    this.AvailableTechTypes = new TechType[] { TechType.Research };
                // The AI's warp gate is where its waves and reinforcements come in.
                if ( this.Type == ForegroundObjectType.WarpGate )
                {
                    this.IsWarpGateWave = true;
                    this.IsWarpGateReinforce = true;
                }
                // Only builders get a gather point and a build list.
                // GetBuyCategoriesForConstructorName returns null for names it does not match, and
                // that null is stored as the BuyCategories.
                if ( this.ShipType == ShipType.Constructor || this.ShipType == ShipType.Advanced_Factory )
                {
                    this.CanSetGatherPoint = true;
                    this.BuyCategories = GetBuyCategoriesForConstructorName( TypeName );
                    // A "Mobile" builder moves at 24. Its positive speed lets the hull pick below
                    // give it the Medium hull, since Constructor is on the Medium list.
                    if ( TypeName.StartsWith( "Mobile" ) )
                        this.BaseMoveSpeed = 24;
                }
                break;
            #endregion

            #region Ship modules that no helper handles
            case ShipType.ShipModule:
                this.UsesShipCap = false;
                this.LoneUnitRadius = 20;
                this.BaseMaxHealth = 1000;
                this.InitializeModuleWeaponFromName( TypeName );
                this.SetMetalCost( 1000, 500 );
                // A corvette module is small when it appears among the level 1 corvette hardpoint
                // modules for mark 5, and large otherwise.
                if ( TypeName.StartsWith( "Corvette" ) )
                    this.SpecialModuleType = GetListOfLevel1HardpointModulesForCorvette( 5 ).Contains( this.Type ) ? SpecialModuleType.CorvetteSmall : SpecialModuleType.CorvetteLarge;
                break;
            #endregion

            #region Leftovers and scenery
            case ShipType.Remains:
                this.UsesShipCap = false;
                this.BaseMaxHealth = 100000 * level;
                this.BaseAttackPower = 0;
                this.PlayerAutoTargetLevel = PlayerAutoTargetLevel.None;
                break;
            case ShipType.Asteroid:
                this.UsesShipCap = false;
                this.LoneUnitRadius = 80;
                // Asteroids keep a fixed health whatever their level, and they are invincible and
                // never auto-targeted.
                this.BaseMaxHealth = 1000000;
                this.BaseAttackPower = 0;
                this.IsInvincible = true;
                this.PlayerAutoTargetLevel = PlayerAutoTargetLevel.None;
                break;
            case ShipType.Mine:
                this.UsesShipCap = false;
                this.LoneUnitRadius = 20;
                this.BaseMaxHealth = 100000 * level;
                this.BaseAttackPower = 0;
                // Mine damage equals its health: 100,000 per mark.
                this.MineDamage = 100000 * level;
                this.SetMetalCost( 200, 100 );
                break;
            #endregion

            #region Mobile combat ships
            case ShipType.Fighter:
            case ShipType.Bomber:
            case ShipType.Cruiser:
            case ShipType.Hunter:
            case ShipType.Marauder:
            case ShipType.ResistanceFighter:
            case ShipType.Experimental:
            case ShipType.NeinzulLaserDrone:
            case ShipType.NeinzulMLRSDrone:
            case ShipType.NeinzulMissileDrone:
            case ShipType.NeinzulNeedlerDrone:
            case ShipType.BeamDrone:
            case ShipType.RailDrone:
            case ShipType.SpiderDrone:
            case ShipType.GravDrone:
            case ShipType.GravityDrone:
            case ShipType.ImplosionDrone:
            case ShipType.ShredderDrone:
            case ShipType.TeuthidaDrone:
            case ShipType.TackleDrone:
            case ShipType.SpireBlade:
            case ShipType.ZenithHydraHead:
            case ShipType.SpirecraftAttritioner:
            case ShipType.SpirecraftImplosion:
            case ShipType.SpirecraftIon:
            case ShipType.SpirecraftJumpship:
            case ShipType.SpirecraftMartyr:
            case ShipType.SpirecraftPenetrator:
            case ShipType.SpirecraftRam:
            case ShipType.SpirecraftScout:
            case ShipType.SpirecraftShieldBearer:
            case ShipType.SpirecraftSiegeTower:
            case ShipType.HumanMinerCombatShip:
            case ShipType.HumanMarauderCombatShip:
            case ShipType.HumanResistanceCombatShip:
            case ShipType.ZenithRefugeeCombatShip:
            case ShipType.ZenithArchitectCombatShip:
            case ShipType.NeinzulAstridCombatShip:
            case ShipType.NeinzulMournerCombatShip:
            case ShipType.DarkSpireCombatShip:
            case ShipType.GraySpireCombatShip:
                // All these share InitializeFleetShipStats. Only fighters, bombers, cruisers and
                // the bonus ship types get cap scaling there.
                this.InitializeFleetShipStats();
                break;
            #endregion

            default:
                // The bonus fleet ships are mobile combat ships; everything else is a structure.
                if ( Array.IndexOf( DatabaseContent.AllBonusShipTypes, this.ShipType ) >= 0 )
                {
                    this.InitializeFleetShipStats();
                    // The player's saboteur hacks the ship designs of the AI planet it waits on
                    // once its minute of recharge has run out, and fights no one: the rollups count
                    // saboteurs apart from military units. The AI's core form keeps fleet stats.
                    if ( this.Type == ForegroundObjectType.Saboteur )
                    {
                        this.HackerType = HackerType.ShipDesignHacker;
                        this.MovementCausesAbilityRechargeCounterToBeSetTo = 60;
                        this.ShouldSetOnCreation_MovementCausesAbilityRechargeCounterToBeSetTo = true;
                        this.ShowAbilityRechargeCountdown = true;
                        this.SuppressAbilityRechargeCountdownIfPlanetNotHackable = true;
                        this.BaseAttackPower = 0;
                    }
                    break;
                }
                // Any other ship type is a fixed-cost structure with 5,000,000 health per mark and
                // no attack unless it is a guard post.
                this.UsesShipCap = false;
                this.LoneUnitRadius = 80;
                this.BaseMaxHealth = 5000000 * level;
                this.SetMetalCost( 5000, 2500 );
                if ( this.ShipType == ShipType.Barracks )
                {
                    // Barracks hold mark I fleet ships of the triangle.
                    this.TransportCapacity = 40;
                    // Barracks auto-create four fighters and four bombers; no cruisers are added.
                    this.AddAutoCreatesInside( TechType.None, ForegroundObjectType.Fighter, 4 );
                    this.AddAutoCreatesInside( TechType.None, ForegroundObjectType.Bomber, 4 );
                }
                // Guard posts are matched by name, not by ship type. A mark III guard post attacks
                // for 60,000 at 8,000 range.
                if ( TypeName.Contains( "GuardPost" ) )
                {
                    this.AttackRange = 8000;
                    this.BaseAttackPower = 20000 * level;
                }
                else
                    this.BaseAttackPower = 0;
                break;
        }
        // The hull is filled in only when nothing set it, so a hull set by a helper above is kept.
        // A Length result leaves the marker for the constructor's table.
        if ( this.HullType == HullType.Length )
            this.HullType = this.GetHullTypeTheConstructorTableLacks();
    }

    /// <summary>
    /// The hull of the ship types that the constructor's hull table does not name: fixed ones are
    /// structural, the big mobile ones ultra heavy, starships heavy, every other mobile one medium.
    /// Types the table names keep HullType.Length here, so the table decides.
    /// </summary>
    private HullType GetHullTypeTheConstructorTableLacks()
    {
        // Types the constructor's table handles return the marker at once, before the speed test.
        // A broken golem therefore keeps Length despite its zero speed.
        switch ( this.ShipType )
        {
            case ShipType.Command_Station:
            case ShipType.Command_Station_Core:
            case ShipType.Remains:
            case ShipType.ShipModule:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.Teleport_Station:
            case ShipType.Launched_Missile:
                return HullType.Length;
        }
        // Turrets are found by their enum name, so Tractor_Beam, whose name has no "Turret" in it,
        // is not caught here.
        if ( this.GetIsTurretShipType() )
            return HullType.Length;
        // This must run after the stats. Any remaining type whose speed is zero or less becomes
        // Structural before the mobile lists below are read.
        if ( this.BaseMoveSpeed <= 0 )
            return HullType.Structural;
        // Mobile types map to their hull from these lists. A mobile type on none of them returns
        // the marker, for example Fleet_Starship.
        switch ( this.ShipType )
        {
            case ShipType.Avenger:
            case ShipType.Carrier:
            case ShipType.Guardian:
            case ShipType.AISentinel:
            case ShipType.AIHunterKiller:
            case ShipType.SuperFortress:
            case ShipType.Heavy_Defense:
            case ShipType.SpirecraftAttritioner:
            case ShipType.SpirecraftImplosion:
            case ShipType.SpirecraftIon:
            case ShipType.SpirecraftJumpship:
            case ShipType.SpirecraftMartyr:
            case ShipType.SpirecraftPenetrator:
            case ShipType.SpirecraftRam:
            case ShipType.SpirecraftScout:
            case ShipType.SpirecraftShieldBearer:
            case ShipType.SpirecraftSiegeTower:
                return HullType.UltraHeavy;
            case ShipType.LightningStarship:
            case ShipType.TranslocatorStarship:
            case ShipType.SpireStarship:
            case ShipType.ZenithStarship:
                return HullType.Heavy;
            case ShipType.Astro_Train:
            case ShipType.Constructor:
            case ShipType.Engineer:
            case ShipType.Transport:
            case ShipType.Colony_Ship:
            case ShipType.MysteriousColonyShip:
            case ShipType.SpireColonyShip:
            case ShipType.SurveyShip:
            case ShipType.MiningShip:
            case ShipType.Hunter:
            case ShipType.Marauder:
            case ShipType.ResistanceFighter:
            case ShipType.Experimental:
            case ShipType.Eye_Bot:
            case ShipType.LightningTorpedoFrigate:
            case ShipType.NeinzulRailpod:
            case ShipType.NeinzulScapegoat:
            case ShipType.ZenithHydra:
            case ShipType.ZenithHydraHead:
            case ShipType.TackleDrone:
            case ShipType.SpireBlade:
            case ShipType.SpireArmorRotter:
            case ShipType.SpireBladeSpawner:
            case ShipType.SpireGravityDrain:
            case ShipType.SpireGravityRipper:
            case ShipType.SpireMaw:
            case ShipType.SpireMiniRam:
            case ShipType.SpireRailcluster:
            case ShipType.SpireStealthBattleship:
            case ShipType.SpireTeleportingLeech:
            case ShipType.SpireTractorPlatform:
            case ShipType.HumanMinerCombatShip:
            case ShipType.HumanMarauderCombatShip:
            case ShipType.HumanResistanceCombatShip:
            case ShipType.ZenithRefugeeCombatShip:
            case ShipType.ZenithArchitectCombatShip:
            case ShipType.NeinzulAstridCombatShip:
            case ShipType.NeinzulMournerCombatShip:
            case ShipType.DarkSpireCombatShip:
            case ShipType.GraySpireCombatShip:
                return HullType.Medium;
        }
        return HullType.Length;
    }

    /// <summary>
    /// Fleet ships share one cap-based balance: the cap by mark is 8,6,4,2,1 times 24 (192 at
    /// mark I, the standard cap), and health, damage and costs are the cap's totals split across
    /// it. Ships that are not triangle or bonus ships get the mark I cap without scaling.
    /// </summary>
    private void InitializeFleetShipStats()
    {
        // A ship is capped when it is a triangle ship or any bonus ship type. The rest, such as
        // the drone and spirecraft kinds, take the uncapped branch.
        bool isCapped = this.ShipType == ShipType.Fighter || this.ShipType == ShipType.Bomber || this.ShipType == ShipType.Cruiser ||
            Array.IndexOf( DatabaseContent.AllBonusShipTypes, this.ShipType ) >= 0;
        this.BaseMoveSpeed = 40;
        // ShipType.Sniper gets 20,000 range; every other fleet ship gets 5,000.
        this.AttackRange = this.ShipType == ShipType.Sniper ? 20000 : 5000;
        this.LoneUnitRadius = 20;
        this.ShotType = GetShotTypeForShipType( this.ShipType );
        if ( isCapped )
        {
            // The cap totals below are written as NewStandardShipCap times a per-ship figure, for
            // example health as NewStandardShipCap × 200,000.
            this.SetShipcap86421( 24 );
            this.UsesScaledShipCaps = true;
            this.DoNotScaleShipCapByShipLevel = false;
            this.SetBaseHealthByMkICapHealth( NewStandardShipCap * 200000 );
            this.SetBaseAttackPowerByMkICapDPS( NewStandardShipCap * 2500 );
            this.SetMetalCostFromMkICapCosts( NewStandardShipCap * 400, NewStandardShipCap * 200 );
            this.SetEnergyCostFromCapCosts( NewStandardShipCap * 100 );
        }
        else
        {
            this.UsesShipCap = false;
            // Uncapped ships scale health linearly, so a mark III one stores 600,000, and all of
            // them pay the same metal cost whatever their mark.
            this.BaseMaxHealth = 200000 * this.ShipLevel;
            this.SetBaseAttackPowerByMkICapDPS( NewStandardShipCap * 2500, NewStandardShipCap );
            this.SetMetalCost( 400, 200 );
        }
        // The triangle: each of the three beats the hull of the next one in the code's order
        // (fighter, bomber, cruiser).
        switch ( this.ShipType )
        {
            case ShipType.Fighter: this.SetHullTypeAttackBonus( HullType.Polycrystal, 2 ); break;
            case ShipType.Bomber: this.SetHullTypeAttackBonus( HullType.Artillery, 2 ); break;
            case ShipType.Cruiser: this.SetHullTypeAttackBonus( HullType.Light, 2 ); break;
        }
    }

    /// <summary>
    /// The hero ships of the AI and the players carry two rows of hardpoints from the hero module
    /// lists of their faction and class (frigate, destroyer, cruiser, battleship are marks 1 to 4).
    /// </summary>
    private void InitializeHeroShipFromName( string TypeName )
    {
        // The mark is read from the class suffix. Any name ending in none of the first three
        // classes is taken as mark 4, for example one ending in "Battleship".
        int mark = TypeName.EndsWith( "Frigate" ) ? 1 : TypeName.EndsWith( "Destroyer" ) ? 2 : TypeName.EndsWith( "Cruiser" ) ? 3 : 4;
        bool zenith = TypeName.Contains( "Zenith" );
        bool neinzul = TypeName.Contains( "Neinzul" );
        bool spire = TypeName.Contains( "Spire" );
        // A name with none of the Zenith, Neinzul or Spire keywords is human. A name with several
        // keywords sets several flags, and the list helpers receive them all.
        bool human = !zenith && !neinzul && !spire;
        this.ShipLevel = mark;
        this.IsHeroShip = true;
        // The two lists are built once, used by both points of their row, and passed on to the AI
        // template helper.
        ForegroundObjectType[] level1 = GetListOfLevel1HardpointModulesForHero( mark, human, zenith, neinzul, spire ).ToArray();
        ForegroundObjectType[] level2 = GetListOfLevel2HardpointModulesForHero( mark, human, zenith, neinzul, spire ).ToArray();
        // The left and right points (x at ±40) take level 1 modules; the top and bottom points (y
        // at ±40) take level 2 modules.
        this.ShipAttachmentPoints = new ShipAttachmentPoint[] {
            new ShipAttachmentPoint( -40, 0, level1 ),
            new ShipAttachmentPoint( 40, 0, level1 ),
            new ShipAttachmentPoint( 0, -40, level2 ),
            new ShipAttachmentPoint( 0, 40, level2 )
        };
        // One buy category covers modules and one covers abilities, both chosen by mark and
        // faction.
        this.BuyCategories = new BuyCategory[] {
            GetModuleBuyCategoryForHeroShipType( mark, human, zenith, neinzul, spire ),
            GetAbilityBuyCategoryForHeroShipType( mark, human, zenith, neinzul, spire )
        };
        this.DefineAITemplatesForHeroOrModFortUnit( level1, level2, mark );
    }

    /// <summary>
    /// The mark I hero and fortress versions, the unlock techs and the module size all follow from
    /// the module's family name (the name without the Hero or Fortress prefix and the mark).
    /// </summary>
    private void InitializeHeroOrFortressModuleFromName( string TypeName )
    {
        // This is reached from InitializeType only for names that start with Hero or Fortress and
        // contain Module, so the prefix is one of those two.
        string prefix = TypeName.StartsWith( "Hero" ) ? "Hero" : "Fortress";
        // For example, "FortressXModuleII" becomes "FortressXModule" and then "XModule", so the
        // versions looked up are "HeroXModule" and "FortressXModule".
        string family = GetNameWithoutMark( TypeName ).Substring( prefix.Length );
        ForegroundObjectType heroVersion;
        ForegroundObjectType fortressVersion;
        // A family with no hero version, or no fortress version, gets None for that version.
        if ( !TryParseForegroundObjectType( "Hero" + family, out heroVersion ) )
            heroVersion = ForegroundObjectType.None;
        if ( !TryParseForegroundObjectType( "Fortress" + family, out fortressVersion ) )
            fortressVersion = ForegroundObjectType.None;
        // The size test checks the mark 5 level 1 hero lists with every faction flag on: a listed
        // hero version is small, and anything else is large.
        SpecialModuleType size = GetListOfLevel1HardpointModulesForHero( 5, true, true, true, true ).Contains( heroVersion ) ? SpecialModuleType.HeroSmall : SpecialModuleType.HeroLarge;
        this.AssociatedExpansion = Expansion.None;
        this.HeroAndFortressModuleHelper_SetMarkLevelAndOtherThingsFromType( heroVersion, fortressVersion,
            GetUnlockTechFromName( "Hero" + family ), GetUnlockTechFromName( "Hero" + family + "II" ), GetUnlockTechFromName( "Hero" + family + "III" ),
            GetUnlockTechFromName( "Hero" + family + "IV" ), GetUnlockTechFromName( "Hero" + family + "V" ), size, 5 );
        this.UsesShipCap = false;
        // This runs after the helper has set the mark, so the field radius and damage below scale
        // with that mark.
        this.InitializeModuleWeaponFromName( TypeName );
    }

    /// <summary>
    /// Shield and forcefield modules project a field; construction modules do nothing themselves;
    /// every other module is a weapon of its mark.
    /// </summary>
    private void InitializeModuleWeaponFromName( string TypeName )
    {
        // The keywords are tested in order: shield or forcefield first, then the non-combat kinds,
        // and a weapon for everything else.
        if ( TypeName.Contains( "Shield" ) || TypeName.Contains( "Forcefield" ) )
        {
            this.CreatesForceField = true;
            // The radius is 600 plus 200 per mark, so mark III gives 1,200.
            this.MaxForceFieldRadius = 600 + 200 * this.ShipLevel;
            this.BaseAttackPower = 0;
        }
        else if ( TypeName.Contains( "Construction" ) || TypeName.Contains( "Colonizer" ) || TypeName.StartsWith( "ProjectedShadow" ) )
            this.BaseAttackPower = 0;
        else
        {
            this.AttackRange = 5000;
            // Weapon modules deal 3,000 attack per mark at a fixed 5,000 range; a mark IV module
            // stores 12,000.
            this.BaseAttackPower = 3000 * this.ShipLevel;
        }
    }

    /// <summary>
    /// The images follow the type's name: "Ships/&lt;type&gt;/" close up and "GalaxyView/&lt;ship
    /// type&gt;" far out. Player types share one animator per close zoom image; AI types load
    /// their own static images.
    /// </summary>
    private void InitializeImagesByRule( bool IsAIType )
    {
        // The close-zoom folder is named after LoadedCloseZoomImageType and the far-zoom image
        // after the ship type, so all types of one ship type use the same galaxy-view image name.
        string closeZoomFolder = "Ships/" + this.LoadedCloseZoomImageType + "/";
        string farZoomImageName = "GalaxyView/" + this.ShipType;
        if ( IsAIType )
        {
            // The sizes 128 for close zoom and 32 for far zoom match the player path. Returning
            // here keeps AI types off the player animator.
            this.LoadStaticImagesIfNotLoadedAndInitialize( closeZoomFolder, farZoomImageName, 128, this.LoadColorMask, 32, false, Mat.Zero,
                false, false );
            return;
        }
        // Player close-zoom images are loaded from the folder at size 128 with clamped wrapping,
        // and the icon receives the expansion as its int value.
        Game.Instance.LoadImageList( closeZoomFolder, 1, 1, 128, this.LoadColorMask, TextureWrapMode.Clamp );
        Game.Instance.LoadShipIcon( farZoomImageName, 32, (int)this.AssociatedExpansion );
        // The animator is set up from the far-zoom image name.
        this.InitializePlayerTypeAnimator( farZoomImageName, 1, 0 );
    }

    private bool GetIsTurretShipType()
    {
        // The test reads the enum name: Basic_Turret and HeavyBeamTurret count, Tractor_Beam does
        // not, and CoreTurretController is excluded by hand.
        return this.ShipType.ToString().Contains( "Turret" ) && this.ShipType != ShipType.CoreTurretController;
    }

    /// <summary>
    /// Builders build by their name: the space dock the fleet marks, the advanced factory the
    /// core ships, the starship constructors the starship marks, the mobile builder command stations.
    /// </summary>
    private static BuyCategory[] GetBuyCategoriesForConstructorName( string TypeName )
    {
        // "AdvancedStarshipConstructor" also contains "StarshipConstructor", so it must be tested
        // first.
        if ( TypeName.Contains( "AdvancedStarshipConstructor" ) )
            return new BuyCategory[] { BuyCategory.StarshipIV, BuyCategory.StarshipCore };
        if ( TypeName.Contains( "StarshipConstructor" ) )
            return new BuyCategory[] { BuyCategory.StarshipI, BuyCategory.StarshipII, BuyCategory.StarshipIII };
        if ( TypeName.Contains( "AdvancedFactory" ) )
            return new BuyCategory[] { BuyCategory.Core };
        // These two names are compared exactly, so their lists apply only to the unmarked names;
        // any other builder name gets null.
        if ( TypeName == "SpaceDock" )
            return new BuyCategory[] { BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV };
        if ( TypeName == "MobileBuilder" )
            return new BuyCategory[] { BuyCategory.CommandBuildingCommand };
        return null;
    }

    /// <summary>
    /// The weapon a ship type fires, by its class: missile and MLRS types fire missiles, laser and
    /// beam types lasers, sniper types mass drivers, the rest basic shells.
    /// </summary>
    private static ForegroundObjectType GetShotTypeForShipType( ShipType ShipType )
    {
        string name = ShipType.ToString();
        // The first match wins, so "MLRS" is tested before "Missile". Both the "Laser" and "Lazer"
        // spellings count.
        if ( name.Contains( "MLRS" ) )
            return ForegroundObjectType.ShotMLRSMissile;
        if ( name.Contains( "Missile" ) )
            return ForegroundObjectType.ShotMissile;
        if ( name.Contains( "Laser" ) || name.Contains( "Lazer" ) || name.Contains( "Beam" ) )
            return ForegroundObjectType.ShotBasicLazer;
        if ( name.Contains( "Lightning" ) || name.Contains( "Electric" ) )
            return ForegroundObjectType.ShotLightning;
        if ( name.Contains( "Sniper" ) )
            return ForegroundObjectType.ShotMassDriver;
        // Flak_Turret gets ShotFlakGrenade, and a name with no keyword, such as Basic_Turret or
        // Fighter, gets ShotBasic.
        if ( name.Contains( "Flak" ) || name.Contains( "Grenade" ) )
            return ForegroundObjectType.ShotFlakGrenade;
        return ForegroundObjectType.ShotBasic;
    }

    /// <summary>
    /// The tech that unlocks a type is named "Unlock" and the type's name; types without one are
    /// available from the start.
    /// </summary>
    private static TechType GetUnlockTechFromName( string TypeName )
    {
        string techName = "Unlock" + TypeName;
        // IsDefined guards Enum.Parse, which would throw on a name that is not in the enum.
        if ( Enum.IsDefined( typeof( TechType ), techName ) )
            return (TechType)Enum.Parse( typeof( TechType ), techName );
        return TechType.None;
    }

    private static bool TryParseForegroundObjectType( string Name, out ForegroundObjectType Result )
    {
        // Result is None on failure. IsDefined with a string matches names only, so a numeric
        // string is rejected before Enum.Parse, which would otherwise accept it.
        Result = ForegroundObjectType.None;
        if ( !Enum.IsDefined( typeof( ForegroundObjectType ), Name ) )
            return false;
        Result = (ForegroundObjectType)Enum.Parse( typeof( ForegroundObjectType ), Name );
        // The markers None and Length parse but are reported as failures, even though Result then
        // holds them; callers use Result only on true.
        return Result != ForegroundObjectType.None && Result != ForegroundObjectType.Length;
    }

    /// <summary>
    /// The name without its roman mark suffix, tested in the same order as the mark helpers.
    /// </summary>
    private static string GetNameWithoutMark( string TypeName )
    {
        // "||" binds looser than "&&", so this reads: ends in IV, or ends in II but not III.
        // "FighterIV" and "FighterII" each lose two letters, while "FighterIII" falls through.
        if ( TypeName.EndsWith( "IV" ) || TypeName.EndsWith( "II" ) && !TypeName.EndsWith( "III" ) )
            return TypeName.Substring( 0, TypeName.Length - 2 );
        // III is tested after II, so a name ending in III loses three letters, not two.
        if ( TypeName.EndsWith( "III" ) )
            return TypeName.Substring( 0, TypeName.Length - 3 );
        // A lone trailing V counts as mark V, so "FighterV" becomes "Fighter". No rule strips a
        // single trailing I.
        if ( TypeName.EndsWith( "V" ) )
            return TypeName.Substring( 0, TypeName.Length - 1 );
        return TypeName;
    }

    private static bool TryGetShipTypeFromClassName( string Name, out ShipType Result )
    {
        // On failure Result holds ShipType.Length, the "no type" marker.
        Result = ShipType.Length;
        if ( Name.Length > 0 && Enum.IsDefined( typeof( ShipType ), Name ) )
        {
            Result = (ShipType)Enum.Parse( typeof( ShipType ), Name );
            // A defined name that is one of the markers counts as a failure and skips the alias
            // list.
            return Result != ShipType.None && Result != ShipType.Length;
        }
        // Unit names that spell a ship class differently.
        switch ( Name )
        {
            case "ArmorShip": Result = ShipType.Armored; return true;
            case "AntiArmorShip": Result = ShipType.Anti_Armor; return true;
            case "AstroPlane": case "SpacePlane": Result = ShipType.Plane; return true;
            case "SpaceTank": Result = ShipType.Tank; return true;
            case "LazerGatling": Result = ShipType.Lazer_Gatling; return true;
            case "AutocannonMinipod": Result = ShipType.Autocannon; return true;
            case "TeleportRaider": Result = ShipType.Teleport_Raider; return true;
            case "TeleportBattleStation": Result = ShipType.Teleport_Station; return true;
            case "BulletproofFighter": Result = ShipType.Bulletproof; return true;
            case "ElectricShuttle": Result = ShipType.Electric_Shuttle; return true;
            case "EyeBot": case "RaidEye": Result = ShipType.Eye_Bot; return true;
            case "MunitionsBooster": Result = ShipType.Munitions; return true;
            case "DeflectorDrone": Result = ShipType.Deflector; return true;
            case "VorticularCutlass": Result = ShipType.Cutlass; return true;
            case "ShieldBearer": Result = ShipType.Shield; return true;
            case "BattleCruiser": Result = ShipType.Cruiser; return true;
            case "Leech": Result = ShipType.Parasite; return true;
            case "Predator": Result = ShipType.Raptor; return true;
            case "Interceptor": Result = ShipType.Fighter; return true;
        }
        return false;
    }

    /// <summary>
    /// The ship type a unit name stands for: the name itself (without mark, "Core" or "Mercenary"
    /// prefix) when it is a ship class, otherwise the class its name parts show. Types that fit
    /// nothing are sensors: fixed structures without special rules.
    /// </summary>
    private static ShipType GetShipTypeFromTypeName( string TypeName )
    {
        ShipType result;
        // Digits are trimmed after the mark is removed. For example, "Rock12" becomes "Rock", and
        // "SpaceTankIII" becomes "SpaceTank", which the alias list maps to Tank.
        string name = GetNameWithoutMark( TypeName ).TrimEnd( '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' );
        // This is tested on the full name before any other rule, so any type ending in "Remains"
        // is Remains whatever its prefix.
        if ( TypeName.EndsWith( "Remains" ) )
            return ShipType.Remains;
        if ( TryGetShipTypeFromClassName( name, out result ) )
            return result;
        // Prefixes are stripped by length: 4 for "Core", 9 for "Mercenary" and 2 for "AI". For
        // example, "CoreFighter" becomes "Fighter", which is then looked up as a ship class.
        if ( name.StartsWith( "Core" ) && TryGetShipTypeFromClassName( name.Substring( 4 ), out result ) )
            return result;
        if ( name.StartsWith( "Mercenary" ) && TryGetShipTypeFromClassName( name.Substring( 9 ), out result ) )
            return result;
        if ( name.StartsWith( "AI" ) && TryGetShipTypeFromClassName( name.Substring( 2 ), out result ) )
            return result;
        ForegroundObjectType type;
        // Core bonus types whose name is no ship class are mark V fleet ships all the same.
        if ( TryParseForegroundObjectType( TypeName, out type ) && Array.IndexOf( DatabaseContent.CoreBonusTypes, type ) >= 0 )
            return ShipType.Fighter;

        // Asteroids are matched by prefix or by these exact names, before the module and structure
        // rules.
        if ( name.StartsWith( "Junk" ) || name.StartsWith( "Rock" ) || name.StartsWith( "Resource_" ) ||
            name == "Adamantite" || name == "Titanite" || name == "Reptite" || name == "Ebonite" || name == "Pysite" || name == "Xampite" )
            return ShipType.Asteroid;
        // "&&" binds tighter than "||". A name containing "Module" is a module unless it ends in
        // "Factory", which lets such factories reach the Constructor rule, and any
        // "ProjectedShadow" name is a module.
        if ( name.Contains( "Module" ) && !name.EndsWith( "Factory" ) || name.StartsWith( "ProjectedShadow" ) )
            return ShipType.ShipModule;
        // From here on the first matching keyword rule wins, so a later rule never sees a name an
        // earlier rule caught.
        if ( name.Contains( "Golem" ) )
            return name.Contains( "Broken" ) ? ShipType.BrokenGolem : ShipType.Golem;
        if ( name.Contains( "Controller" ) )
            return ShipType.CoreTurretController;
        if ( name.Contains( "Train" ) && !name.Contains( "Station" ) )
            return ShipType.Astro_Train;
        // Order decides inside turrets too. A name with "Missile" but not "Counter" is a missile
        // turret, while a counter-missile name goes on to Counter_Turret. An unmatched "Core"
        // turret is Turret_All, and any other turret is Basic_Turret.
        if ( name.Contains( "Turret" ) )
        {
            if ( name.Contains( "Flak" ) ) return ShipType.Flak_Turret;
            if ( name.Contains( "TractorBeam" ) ) return ShipType.Tractor_Beam;
            if ( name.Contains( "MLRS" ) ) return ShipType.MLRS_Turret;
            if ( name.Contains( "Missile" ) && !name.Contains( "Counter" ) ) return ShipType.Missile_Turret;
            if ( name.Contains( "Lazer" ) ) return ShipType.Laser_Turret;
            if ( name.Contains( "Lightning" ) ) return ShipType.Lightning_Turret;
            if ( name.Contains( "Counter" ) ) return ShipType.Counter_Turret;
            if ( name.Contains( "Gravitational" ) ) return ShipType.Grav_Turret;
            if ( name.Contains( "Sniper" ) ) return ShipType.Sniper_Turret;
            if ( name.StartsWith( "Core" ) ) return ShipType.Turret_All;
            return ShipType.Basic_Turret;
        }
        // GuardPost and DireGuardianLair are tested before "Guardian", so "DireGuardianLair"
        // becomes Command_Post rather than Guardian.
        if ( name.Contains( "GuardPost" ) || name.Contains( "DireGuardianLair" ) )
            return ShipType.Command_Post;
        if ( name.Contains( "CommandPost" ) )
            return name.Contains( "Wormhole" ) ? ShipType.WormholeGuardPost : ShipType.Command_Post;
        if ( name.Contains( "AlarmPost" ) )
            return name.Contains( "Special" ) ? ShipType.AlarmPostSpecial : ShipType.AlarmPost;
        if ( name.Contains( "Guardian" ) )
            return ShipType.Guardian;
        if ( name.Contains( "CommandStation" ) || name == "CityCommandCenter" )
            return ShipType.Command_Station;
        if ( name.Contains( "ForceField" ) || name.Contains( "Forcefield" ) || name.Contains( "ShieldGenerator" ) || name.Contains( "AIPShield" ) || name == "ShieldBlock" )
            return ShipType.Force_Field;
        if ( name.Contains( "PlanetaryShieldBooster" ) )
            return ShipType.PlanetShieldBooster;
        if ( name.Contains( "Inhibitor" ) )
            return ShipType.PlanetShieldInhibitor;
        // InitializeType sends hero and fortress modules to their own helper first, so through
        // that path this rule sees only non-module fortress names.
        if ( name.Contains( "Fortress" ) )
            return ShipType.Heavy_Defense;
        if ( name.Contains( "SuperDreadnought" ) )
            return ShipType.SpireSuperDreadnought;
        if ( name.Contains( "SpireHeavyBeamFrigate" ) )
            return ShipType.SpireFrigate;
        if ( name.Contains( "Enclave" ) )
            return ShipType.EnclaveStarship;
        if ( name.Contains( "FreeAgent" ) )
            return ShipType.FreeAgentMainShip;
        // "Hero" is tested before "Starship", so every hero name that reaches this rule becomes
        // Fleet_Starship. The starship branch of the stats then runs the hero setup for it.
        if ( name.Contains( "Hero" ) )
            return ShipType.Fleet_Starship;
        // Within starships the first keyword wins: "Cloak" is tested before "Raid", so a name with
        // both is a cloaker, and a starship with none of these keywords is Fleet_Starship.
        if ( name.Contains( "Starship" ) || name == "Flagship" )
        {
            if ( name.Contains( "Cloak" ) ) return ShipType.Cloaker_Starship;
            if ( name.Contains( "Raid" ) ) return ShipType.Raid_Starship;
            if ( name.Contains( "Leech" ) ) return ShipType.Leech_Starship;
            if ( name.Contains( "Bomber" ) ) return ShipType.Bomber_Starship;
            if ( name.Contains( "Scout" ) ) return ShipType.Scout_Starship;
            if ( name.Contains( "Zenith" ) || name.Contains( "Zinth" ) ) return ShipType.ZenithStarship;
            if ( name.Contains( "Spire" ) ) return ShipType.SpireStarship;
            if ( name.Contains( "Riot" ) ) return ShipType.RiotStarship;
            return ShipType.Fleet_Starship;
        }
        if ( name.Contains( "SpireTractorPlatform" ) )
            return ShipType.SpireTractorPlatform;
        if ( name.Contains( "Carrier" ) || name.Contains( "Mothership" ) || name.Contains( "Broodship" ) )
            return ShipType.Carrier;
        if ( name.Contains( "RaidEngine" ) )
            return ShipType.RaidEngine;
        if ( name.Contains( "BlackHoleMachine" ) )
            return ShipType.BlackHoleMachine;
        if ( name.Contains( "GravityDrill" ) )
            return ShipType.GravityDrill;
        if ( name.Contains( "Engineer" ) || name.Contains( "Rebuilder" ) || name.Contains( "CleanupDrone" ) || name.Contains( "RepairStation" ) )
            return ShipType.Engineer;
        if ( name.Contains( "Harvester" ) || name.Contains( "EnergyCollector" ) || name.Contains( "MatterConverter" ) || name.Contains( "PowerGenerator" ) ||
            name.Contains( "EnergyReactor" ) || name.Contains( "DysonConverter" ) || name.Contains( "CrystalDeposit" ) || name.Contains( "Manufactory" ) )
            return ShipType.Resource;
        if ( name.Contains( "ScienceLab" ) || name.Contains( "Archive" ) )
            return ShipType.Science;
        if ( name.Contains( "ResearchStation" ) )
            return ShipType.Advanced_Research;
        if ( name.Contains( "DataCenter" ) || name.Contains( "BackupServer" ) )
            return ShipType.Data_Center;
        if ( name.Contains( "AdvancedFactory" ) )
            return ShipType.Advanced_Factory;
        // This rule is reached only after the "AdvancedFactory" rule, so that name keeps
        // Advanced_Factory; any other name ending in "Factory" becomes a builder.
        if ( name.Contains( "SpaceDock" ) || name.Contains( "StarshipConstructor" ) || name == "MobileBuilder" || name.EndsWith( "Factory" ) )
            return ShipType.Constructor;
        if ( name.Contains( "WarpGate" ) || name.StartsWith( "Wormhole" ) )
            return ShipType.Gate;
        if ( name.Contains( "Transport" ) )
            return ShipType.Transport;
        if ( name.Contains( "Scout" ) )
            return ShipType.Scout;
        // These are suffix tests. A name ending in "Mine" is a mine and one ending in "Missile" a
        // launched missile, but turret names containing "Missile" were already caught by the
        // turret rule.
        if ( name.EndsWith( "Mine" ) )
            return ShipType.Mine;
        if ( name.EndsWith( "Missile" ) )
            return ShipType.Launched_Missile;
        if ( name.Contains( "Subroutine" ) )
            return name.Contains( "Avatar" ) ? ShipType.SubroutineAvatar : ShipType.SubroutineFacility;
        if ( name.Contains( "SuperHybrid" ) )
            return ShipType.SuperHybrid;
        if ( name.StartsWith( "Neinzul" ) )
            return ShipType.NeinzulHabitat;
        // Names starting with "FallenSpire_" are split by keyword. A "Shard" name that also
        // contains "Reactor" falls through to SpireCityFacility.
        if ( name.StartsWith( "FallenSpire_" ) )
        {
            if ( name.Contains( "RefugeeShip" ) ) return ShipType.RefugeeShip;
            if ( name.Contains( "ColonyShip" ) ) return ShipType.SpireColonyShip;
            if ( name.Contains( "Transceiver" ) ) return ShipType.SpireExoGalacticTransceiver;
            if ( name.Contains( "Shard" ) && !name.Contains( "Reactor" ) ) return ShipType.Shard;
            return ShipType.SpireCityFacility;
        }
        if ( name.Contains( "SpireCivilian" ) )
            return ShipType.SpireCivilians;
        if ( name.Contains( "Human" ) )
            return ShipType.HumanLooking;
        if ( name.Contains( "Bomber" ) )
            return ShipType.Bomber;
        return ShipType.Sensor;
    }
}

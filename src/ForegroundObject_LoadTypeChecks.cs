/*
 * Decides, while a save is being loaded, how each foreground object's stored type is treated:
 * whether an AI-owned object of a given type is flagged, and which current type replaces an old or
 * mismatched one. The checks read shared state through Game.Instance: the player table, game
 * options, the DatabaseContent table and a temporary map from object numbers to parent numbers.
 * They rewrite the caller's type through a ref parameter. Each upgrade check returns true exactly
 * when it changed that type. Where a replacement is drawn from a list, the generator is seeded
 * from the object's own FGObjectNumber, so every machine loading the same save makes the same
 * choice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class ForegroundObject
{
    #region STUFF THAT USED TO BE IN FOREGROUNDSTORAGE
    /// <summary>
    /// Returns true when an AI-owned object's saved type is flagged on load, and false for every
    /// non-AI owner. The result comes from three layers. A fixed list of types is flagged outright.
    /// Several groups are flagged only under a condition on the planet, the options or the save
    /// version. Anything that reaches the end is flagged when DatabaseContent marks it as not a
    /// player unit.
    /// </summary>
    private bool CheckAIRemoveUnusedFGTypeOnLoad(Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber, int FGVersion) //This method must be deterministic in order to keep savegames synced with multiplayer games
    {
        // PlayerNumber must be a valid index into Game.Instance.players; it is not range-checked
        // here, unlike in CheckModuleUpgradeOnLoad.
        if (Game.Instance.players[PlayerNumber].Type != PlayerType.AI)
        {
            return false;
        }

        switch (Type)
        {
            // Every type in this fall-through run is flagged for an AI owner with no planet or
            // version test, so adding a type here flags it in every loaded save.
            case ForegroundObjectType.ExperimentalEngineer:
            case ForegroundObjectType.CleanupDrone:
            case ForegroundObjectType.TurretRemains:
            case ForegroundObjectType.TurretIIRemains:
            case ForegroundObjectType.TurretIIIRemains:
            case ForegroundObjectType.SniperTurretRemains:
            case ForegroundObjectType.SpiderTurretRemains:
            case ForegroundObjectType.MLRSTurretRemains:
            case ForegroundObjectType.MLRSTurretIIRemains:
            case ForegroundObjectType.MLRSTurretIIIRemains:
            case ForegroundObjectType.MissileTurretRemains:
            case ForegroundObjectType.MissileTurretIIRemains:
            case ForegroundObjectType.MissileTurretIIIRemains:
            case ForegroundObjectType.LazerTurretRemains:
            case ForegroundObjectType.LazerTurretIIRemains:
            case ForegroundObjectType.LazerTurretIIIRemains:
            case ForegroundObjectType.LightningTurretRemains:
            case ForegroundObjectType.LightningTurretIIRemains:
            case ForegroundObjectType.LightningTurretIIIRemains:
            case ForegroundObjectType.CounterSniperTurretRemains:
            case ForegroundObjectType.CounterNegativeEnergyTurretRemains:
            case ForegroundObjectType.CounterMissileTurretRemains:
            case ForegroundObjectType.TractorBeamTurretRemains:
            case ForegroundObjectType.TractorBeamTurretIIRemains:
            case ForegroundObjectType.TractorBeamTurretIIIRemains:
            case ForegroundObjectType.GravitationalTurretRemains:
            case ForegroundObjectType.GravitationalTurretIIRemains:
            case ForegroundObjectType.GravitationalTurretIIIRemains:
            case ForegroundObjectType.TachyonBeamEmitterRemains:
            case ForegroundObjectType.StealthTachyonBeamEmitterRemains:
            case ForegroundObjectType.CoreTurretRemains:
            case ForegroundObjectType.HeavyBeamTurret:
            case ForegroundObjectType.HeavyBeamTurretII:
            case ForegroundObjectType.HeavyBeamTurretIII:
            case ForegroundObjectType.HeavyBeamTurretRemains:
            case ForegroundObjectType.HeavyBeamTurretIIRemains:
            case ForegroundObjectType.HeavyBeamTurretIIIRemains:
            case ForegroundObjectType.FlakTurret:
            case ForegroundObjectType.FlakTurretII:
            case ForegroundObjectType.FlakTurretIII:
            case ForegroundObjectType.FlakTurretRemains:
            case ForegroundObjectType.FlakTurretIIRemains:
            case ForegroundObjectType.FlakTurretIIIRemains:
            case ForegroundObjectType.MLRSTurretIII:
            case ForegroundObjectType.SpiderTurret:
            case ForegroundObjectType.MissileTurretII:
            case ForegroundObjectType.MissileTurretIII:
            case ForegroundObjectType.LazerTurretII:
            case ForegroundObjectType.LazerTurretIII:
            case ForegroundObjectType.TractorBeamTurretIII:
            case ForegroundObjectType.LightningTurretII:
            case ForegroundObjectType.LightningTurretIII:
            case ForegroundObjectType.GravitationalTurret:
            case ForegroundObjectType.GravitationalTurretII:
            case ForegroundObjectType.GravitationalTurretIII:
            case ForegroundObjectType.FortressIRemains:
            case ForegroundObjectType.FortressIIRemains:
            case ForegroundObjectType.FortressIIIRemains:
            case ForegroundObjectType.ForcefieldIRemains:
            case ForegroundObjectType.ForcefieldIIRemains:
            case ForegroundObjectType.ForcefieldIIIRemains:
            case ForegroundObjectType.HardenedForcefieldIRemains:
            case ForegroundObjectType.HardenedForcefieldIIRemains:
            case ForegroundObjectType.HardenedForcefieldIIIRemains:
            case ForegroundObjectType.EconICommandStationRemains:
            case ForegroundObjectType.EconIICommandStationRemains:
            case ForegroundObjectType.EconIIICommandStationRemains:
            case ForegroundObjectType.LogisticsICommandStationRemains:
            case ForegroundObjectType.LogisticsIICommandStationRemains:
            case ForegroundObjectType.LogisticsIIICommandStationRemains:
            case ForegroundObjectType.MilitaryICommandStationRemains:
            case ForegroundObjectType.MilitaryIICommandStationRemains:
            case ForegroundObjectType.MilitaryIIICommandStationRemains:
            case ForegroundObjectType.WarpJammerCommandStationRemains:
            case ForegroundObjectType.CounterMissileTurret:
            case ForegroundObjectType.MLRSTurret:
            case ForegroundObjectType.MLRSTurretII:
            case ForegroundObjectType.TractorBeamTurretII:
            case ForegroundObjectType.CounterSniperTurret:
            case ForegroundObjectType.MissileTurret:
            case ForegroundObjectType.TractorBeamTurret:
            case ForegroundObjectType.CoreTurret:
            case ForegroundObjectType.CounterNegativeEnergyTurret:
            case ForegroundObjectType.MobileRepairStation:
            case ForegroundObjectType.EngineerDroneII:
            case ForegroundObjectType.MineLayer:
            case ForegroundObjectType.TurretII:
            case ForegroundObjectType.TurretIII:
            case ForegroundObjectType.TachyonBeamEmitter:
            case ForegroundObjectType.StealthTachyonBeamEmitter:
            case ForegroundObjectType.LightningTurret:
            case ForegroundObjectType.LazerTurret:
            case ForegroundObjectType.Turret:
            case ForegroundObjectType.SniperTurret:
            case ForegroundObjectType.EngineerDrone:
            case ForegroundObjectType.EngineerDroneIII:
            case ForegroundObjectType.MiniFortressRemains:
                return true;

            // A data center is flagged only on a core AI planet. With a null planet, or on any
            // other planet, control breaks out and the DatabaseContent test at the end still
            // decides.
            case ForegroundObjectType.DataCenter:
                if (PlanetToBe != null)
                {
                    if (PlanetToBe.IsCoreAIPlanet)
                    {
                        return true;
                    }
                }
                break;

            // Core shield generators are flagged on a planet that originally was, or currently is,
            // a player home (PlayerHomePlanet of 0 or more). They are also flagged anywhere when
            // the options turn core shield generators off. A null planet skips only the home test;
            // the option test still runs.
            case ForegroundObjectType.CoreShieldGeneratorGroupAPrime:
            case ForegroundObjectType.CoreShieldGeneratorGroupBSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupCSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupDSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupESecondary:
                if (PlanetToBe != null)
                {
                    if (PlanetToBe.WasOriginallyHomePlanet || PlanetToBe.PlayerHomePlanet >= 0)
                    {
                        return true;
                    }
                }
                if (!Game.Instance.Options.HasCoreShieldGenerators)
                {
                    return true;
                }
                break;

            // These three groups are version gates: the type is flagged only when the save's
            // FGVersion is below the group's threshold (8 for blade spawners, 9 for trains, 10 for
            // torpedo frigates). For example, a train saved at version 8 is flagged, while one
            // saved at version 9 breaks out to the final table test.
            case ForegroundObjectType.SpireBladeSpawner:
            case ForegroundObjectType.SpireBladeSpawnerII:
            case ForegroundObjectType.SpireBladeSpawnerIII:
            case ForegroundObjectType.SpireBladeSpawnerIV:
            case ForegroundObjectType.CoreSpireBladeSpawner:
                if (FGVersion < 8)
                {
                    return true;
                }
                break;

            case ForegroundObjectType.BoosterTrain:
            case ForegroundObjectType.BoosterTrainII:
            case ForegroundObjectType.BoosterTrainIII:
            case ForegroundObjectType.RegeneratorTrain:
            case ForegroundObjectType.RegeneratorTrainII:
            case ForegroundObjectType.RegeneratorTrainIII:
            case ForegroundObjectType.AstroTrain:
            case ForegroundObjectType.AstroTrainII:
            case ForegroundObjectType.AstroTrainIII:
            case ForegroundObjectType.TurretTrain:
            case ForegroundObjectType.TurretTrainII:
            case ForegroundObjectType.TurretTrainIII:
                if (FGVersion < 9)
                {
                    return true;
                }
                break;

            case ForegroundObjectType.LightningTorpedoFrigate:
            case ForegroundObjectType.LightningTorpedoFrigateII:
            case ForegroundObjectType.LightningTorpedoFrigateIII:
            case ForegroundObjectType.LightningTorpedoFrigateIV:
            case ForegroundObjectType.CoreLightningTorpedoFrigate:
                if (FGVersion < 10)
                {
                    return true;
                }
                break;
        }

        // Reached by every type not already flagged, including those that broke out of a
        // conditional case above. A type whose FgObjectIsPlayerUnit entry is false is flagged, so
        // the table needs an entry for every enum value cast to int here.
        if (DatabaseContent.FgObjectIsPlayerUnit[(int)Type] == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rewrites an AI-owned object's saved type to its current AI counterpart and returns true only
    /// if the type changed; non-AI owners get false with Type untouched. A first switch maps legacy
    /// or player-side types to AI types. A second pass then swaps AI forcefields for the core
    /// forcefield on planets that were originally home planets.
    /// </summary>
    private bool CheckAIUpgradeOnLoad(Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber) //This method must be deterministic in order to keep savegames synced with multiplayer games
    {
        // Fetched once so the orbital station and post cases below can draw from this player's own
        // lists.
        Player MyPlayer = Game.Instance.players[PlayerNumber];
        if (MyPlayer.Type != PlayerType.AI)
        {
            return false;
        }

        // Kept so the final comparison reports whether either pass changed the type.
        ForegroundObjectType OldType = Type;

        switch (Type)
        {
            case ForegroundObjectType.LightForceFieldGenerator:
                Type = ForegroundObjectType.AIForceField;
                break;
            case ForegroundObjectType.ForceFieldGenerator:
                Type = ForegroundObjectType.AIForceFieldII;
                break;
            case ForegroundObjectType.MobileForceFieldGenerator:
                Type = ForegroundObjectType.AIForceFieldIII;
                break;
            case ForegroundObjectType.Fortress:
                Type = ForegroundObjectType.AIFortressI;
                break;
            case ForegroundObjectType.FortressII:
                Type = ForegroundObjectType.AIFortressII;
                break;
            case ForegroundObjectType.FlyingFortress:
                Type = ForegroundObjectType.AIFortressIII;
                break;
            case ForegroundObjectType.SuperFortress:
                Type = ForegroundObjectType.AISuperFortress;
                break;

            // The replacement station type comes from the player, which is handed a generator
            // seeded with FGObjectNumber so the same object gets the same result on every machine
            // and every reload.
            case ForegroundObjectType.OrbitalCommandStation:
                Type = MyPlayer.AIPlayersOnly_GetNormalOrbitalCommandStationType(PlanetToBe, new MersenneTwister(FGObjectNumber));
                break;

            case ForegroundObjectType.ArmoredGolem:
                Type = ForegroundObjectType.ArmoredGolemAI;
                break;
            case ForegroundObjectType.ArtilleryGolem:
                Type = ForegroundObjectType.ArtilleryGolemAI;
                break;
            case ForegroundObjectType.BlackWidowGolem:
                Type = ForegroundObjectType.BlackWidowGolemAI;
                break;
            case ForegroundObjectType.RegeneratorGolem:
                Type = ForegroundObjectType.RegeneratorGolemAI;
                break;
            case ForegroundObjectType.BotnetGolem:
                Type = ForegroundObjectType.BotnetGolemAI;
                break;

            case ForegroundObjectType.UnusedCoreCommandStationOld:
                Type = MyPlayer.AIPlayersOnly_GetHomeCommandStationType();
                break;
            case ForegroundObjectType.UnusedCoreCommandPostOld:
            case ForegroundObjectType.UnusedCoreCommandPostStealthOld:
                {
                    // Old core posts draw from the home-planet post list. The index comes from a
                    // generator seeded with FGObjectNumber, so the same object always gets the
                    // same entry.
                    List<ForegroundObjectType> MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.HomePlanetPosts].SubTypes;
                    Type = MyList[new MersenneTwister(FGObjectNumber).Next(0, MyList.Count)];

                    break;
                }
            case ForegroundObjectType.UnusedCommandPostOld:
            case ForegroundObjectType.UnusedStealthCommandPostOld:
                {
                    // The post list is chosen by planet: home planet first, then core AI planet,
                    // then the planet's original tech level. The order matters, because a planet
                    // passing the home test never reaches the core check and so uses the home
                    // list.
                    List<ForegroundObjectType> MyList = null;
                    if (PlanetToBe.PlayerHomePlanet >= 0)
                    {
                        MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.HomePlanetPosts].SubTypes;
                    }
                    else if (PlanetToBe.IsCoreAIPlanet)
                    {
                        MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.TL5Posts].SubTypes;
                    }
                    else
                    {
                        // Tech levels 2 to 5 map to their own lists, and any other value (for
                        // example 0, 1 or 6) falls to the TL1 list. For example, a planet that is
                        // neither home nor core, with AIOriginalTechLevel 3, draws from TL3Posts.
                        switch (PlanetToBe.AIOriginalTechLevel)
                        {
                            case 2:
                                MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.TL2Posts].SubTypes;
                                break;
                            case 3:
                                MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.TL3Posts].SubTypes;
                                break;
                            case 4:
                                MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.TL4Posts].SubTypes;
                                break;
                            case 5:
                                MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.TL5Posts].SubTypes;
                                break;
                            default:
                                MyList = MyPlayer.AIBuyCategoriesBase[(int)BuyCategory.TL1Posts].SubTypes;
                                break;
                        }
                    }

                    // Same seeded draw as the core-post case, so loading the same save elsewhere
                    // yields the same post type.
                    Type = MyList[new MersenneTwister(FGObjectNumber).Next(0, MyList.Count)];
                    break;
                }
            case ForegroundObjectType.UnusedPermaMineOld:
                Type = ForegroundObjectType.Mine;
                break;
            case ForegroundObjectType.RaidStarship:
                Type = ForegroundObjectType.AIRaidStarship;
                break;
            case ForegroundObjectType.RaidStarshipII:
                Type = ForegroundObjectType.AIRaidStarshipII;
                break;
            case ForegroundObjectType.RaidStarshipIII:
                Type = ForegroundObjectType.AIRaidStarshipIII;
                break;
            case ForegroundObjectType.SpirecraftShieldBearer:
                Type = ForegroundObjectType.AISpirecraftShieldBearer;
                break;
            case ForegroundObjectType.SpirecraftShieldBearerII:
                Type = ForegroundObjectType.AISpirecraftShieldBearerII;
                break;
            case ForegroundObjectType.SpirecraftShieldBearerIII:
                Type = ForegroundObjectType.AISpirecraftShieldBearerIII;
                break;
            case ForegroundObjectType.SpirecraftShieldBearerIV:
                Type = ForegroundObjectType.AISpirecraftShieldBearerIV;
                break;
            case ForegroundObjectType.SpirecraftShieldBearerV:
                Type = ForegroundObjectType.AISpirecraftShieldBearerV;
                break;

            case ForegroundObjectType.PlanetaryShieldInhibitor:
                Type = ForegroundObjectType.NewPlanetaryArmorInhibitor;
                break;
        }

        // Runs after the first switch, so it also sees types produced there. For example, a
        // LightForceFieldGenerator on an original home planet becomes AIForceField and then
        // CoreAIForceField. A type saved as AIForceField, II or III is caught here too, which
        // makes the method return true even though the first switch left it alone.
        if (PlanetToBe != null &&
            PlanetToBe.WasOriginallyHomePlanet)
        {
            switch (Type)
            {
                case ForegroundObjectType.AIForceField:
                    Type = ForegroundObjectType.CoreAIForceField;
                    break;
                case ForegroundObjectType.AIForceFieldII:
                    Type = ForegroundObjectType.CoreAIForceField;
                    break;
                case ForegroundObjectType.AIForceFieldIII:
                    Type = ForegroundObjectType.CoreAIForceField;
                    break;
            }
        }

        // A change made by either pass counts; a list draw is reported as a change whenever the
        // picked type differs from the saved one.
        return (OldType != Type);
    }

    /// <summary>
    /// Converts deprecated or replaced types for any owner and returns true only if the type
    /// changed. Unlike the AI checks it has no owner test, but PlayerNumber must still be a valid
    /// index because players is read with it.
    /// </summary>
    private bool CheckNonAIUpgradeOnLoad(Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber)
    {
        Player MyPlayer = Game.Instance.players[PlayerNumber];

        ForegroundObjectType OldType = Type;

        switch (Type)
        {
            case ForegroundObjectType.DeprecatedDoNotRemove_CrystalDeposit:
                Type = ForegroundObjectType.EnergyCapsule;
                break;
            case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvester:
                Type = ForegroundObjectType.MetalHarvester;
                break;
            case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterII:
                Type = ForegroundObjectType.MetalHarvesterII;
                break;
            case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterIII:
                Type = ForegroundObjectType.MetalHarvesterIII;
                break;

            // Same inhibitor mapping as in CheckAIUpgradeOnLoad, so AI and non-AI objects of this
            // type get the same replacement.
            case ForegroundObjectType.PlanetaryShieldInhibitor:
                Type = ForegroundObjectType.NewPlanetaryArmorInhibitor;
                break;
        }

        return (OldType != Type);
    }

    /// <summary>
    /// Rewrites a module's saved type according to the hull it is attached to and who owns it,
    /// returning true only if the type changed. The hull is found through the temporary map in
    /// Game.Instance, keyed by this object's FGObjectNumber, so that map must be filled before this
    /// runs. With no entry, or a parent that TryGetFgObject doesn't find, only the ownership rule
    /// can apply.
    /// </summary>
    public bool CheckModuleUpgradeOnLoad(ref ForegroundObjectType Type, int PlayerNumber)
    {

        ForegroundObject MyShipHullFGObject = null;
        if (Game.Instance.ClientReceivingData_tempParentToModuleFGNumberMappings.ContainsKey(FGObjectNumber))
        {
            int ParentNumber = Game.Instance.ClientReceivingData_tempParentToModuleFGNumberMappings[FGObjectNumber];
            MyShipHullFGObject = Game.Instance.TryGetFgObject(ParentNumber);
        }

        ForegroundObjectType OldType = Type;

        bool IsAnyPlayerOwned = false; //Planetary defenses, for instance
        bool IsSpireCity = false;
        bool IsAnyCapitalShip = false;

        // The hull type sets at most one of the two flags: the two fallen-spire city types mark a
        // spire city, and the five spire warship types mark a capital ship.
        if (MyShipHullFGObject != null)
        {
            switch (MyShipHullFGObject.UnitData.Immutable.Type)
            {
                case ForegroundObjectType.FallenSpire_SpireShardReactor:
                case ForegroundObjectType.FallenSpire_SpireHabitationCenter:
                    IsSpireCity = true;
                    break;

                case ForegroundObjectType.SpireDestroyer:
                case ForegroundObjectType.SpireBattleship:
                case ForegroundObjectType.SpireDreadnought:
                case ForegroundObjectType.SpireCruiser:
                case ForegroundObjectType.SpireSuperDreadnought:
                    IsAnyCapitalShip = true;
                    break;
            }
        }

        // Ownership is range-checked here: a negative or too-large PlayerNumber, or a null player
        // slot, leaves IsAnyPlayerOwned false rather than throwing.
        if (PlayerNumber >= 0 &&
            PlayerNumber < Game.Instance.players.Length)
        {
            Player MyPlayer = Game.Instance.players[PlayerNumber];
            if (MyPlayer != null &&
                MyPlayer.Type != PlayerType.AI)
            {
                IsAnyPlayerOwned = true;
            }
        }

        // Laser and heavy beam modules on a spire city become the spire-city variant of the same
        // tier. Other module types, and modules on other hulls, pass through unchanged.
        if (IsSpireCity)
        {
            switch (Type)
            {
                case ForegroundObjectType.LaserCannonModule:
                    Type = ForegroundObjectType.SpireCityLaserCannonModule;
                    break;
                case ForegroundObjectType.LaserCannonModuleII:
                    Type = ForegroundObjectType.SpireCityLaserCannonModuleII;
                    break;
                case ForegroundObjectType.LaserCannonModuleIII:
                    Type = ForegroundObjectType.SpireCityLaserCannonModuleIII;
                    break;
                case ForegroundObjectType.LaserCannonModuleIV:
                    Type = ForegroundObjectType.SpireCityLaserCannonModuleIV;
                    break;
                case ForegroundObjectType.HeavyBeamCannonModuleI:
                    Type = ForegroundObjectType.SpireCityHeavyBeamCannonModule;
                    break;
                case ForegroundObjectType.HeavyBeamCannonModuleII:
                    Type = ForegroundObjectType.SpireCityHeavyBeamCannonModuleII;
                    break;
                case ForegroundObjectType.HeavyBeamCannonModuleIII:
                    Type = ForegroundObjectType.SpireCityHeavyBeamCannonModuleIII;
                    break;
            }
        }

        // Forcefield modules become capital-ship shield generators of the same tier on a spire
        // capital ship of any owner, and on any non-AI owner's object even when no hull was found.
        // For example, a human player's ForcefieldModuleII with no mapped parent becomes
        // SpireCapitalShipShieldGeneratorII and the method returns true. An AI-owned one on a
        // spire city hull stays unchanged. The two switches match disjoint types, so their order
        // does not affect the result.
        if (IsAnyCapitalShip ||
            IsAnyPlayerOwned)
        {
            switch (Type)
            {
                case ForegroundObjectType.ForcefieldModule:
                    Type = ForegroundObjectType.SpireCapitalShipShieldGenerator;
                    break;
                case ForegroundObjectType.ForcefieldModuleII:
                    Type = ForegroundObjectType.SpireCapitalShipShieldGeneratorII;
                    break;
                case ForegroundObjectType.ForcefieldModuleIII:
                    Type = ForegroundObjectType.SpireCapitalShipShieldGeneratorIII;
                    break;
                case ForegroundObjectType.ForcefieldModuleIV:
                    Type = ForegroundObjectType.SpireCapitalShipShieldGeneratorIV;
                    break;
            }
        }

        return (Type != OldType);
    }

    #endregion
}

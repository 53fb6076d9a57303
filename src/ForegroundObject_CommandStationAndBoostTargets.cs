/*
 * Runs a command station's upkeep for its owner on one planet, and works out per-unit behavior
 * flags and support-boost targets for ForegroundObject. DoCommandStationLogic counts the owner's
 * units and remains on the planet and compares them with auto-build quotas from galaxy-wide and
 * per-planet settings. For any shortfall it asks Game.Instance for PlaceNewShip commands. It also
 * turns on free roaming through the GetEffectiveShouldAutoFRD checks, destroys flagged enemy
 * cloaked units and keeps metal harvesters matched to energy capsules. The GetEffectiveShould
 * methods share one pattern: a player-wide default from GalaxySettings is overridden by the
 * settings of each control group the unit belongs to, and an OverrideOff group wins outright. The
 * three TryFind methods rebuild this unit's armor, munitions and cloaking target lists from the
 * planet rollup; armor and munitions also keep a count or amount on each target in step with the
 * list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Units are grouped together in PlanetaryRollups that contain the info for all the units any given player owns on a given planet
/// And the ForegroundObject is the individual UnitData for a given piece of unit's info
/// </summary>
public partial class ForegroundObject
{
    /// <summary>
    /// Established in the Simulation
    /// </summary>
    private int DoCommandStationLogic(bool ObeyGlobalAutoBuildControls,
        bool ObeyPerPlanetAutoBuildControls)
    {
        // Stamps the game second of this run first; the method has no early return, so the stamp
        // is set on every call whatever branches follow.
        this.LastCommandStationLogicSecond = Game.Instance.GameSecond;

        PlayerPlanetSettings playerPlanetSettings;

        int myPlanetNumber = this.CurrentRollup.Planet.PlanetNumber; //cache to reduce lookups; we do two checks for this value

        // Per-planet settings are created on first use, so the lookup below always finds an entry
        // and a new planet starts from PlayerPlanetSettings defaults.
        if (!this.UnitData.Player.PerPlanetSettings.ContainsKey(myPlanetNumber))
            this.UnitData.Player.PerPlanetSettings[myPlanetNumber] = new PlayerPlanetSettings();

        playerPlanetSettings = this.UnitData.Player.PerPlanetSettings[myPlanetNumber];

        // Drone quotas add the galaxy-wide and per-planet counts when each source is obeyed; e.g.
        // a global quota of 2 and a per-planet quota of 1 with both flags set give a target of 3.
        int desiredEnergyDrone = 0;
        if (ObeyGlobalAutoBuildControls)
            desiredEnergyDrone += this.UnitData.Player.GalaxySettings.AutoBuildEngineerI;
        if (ObeyPerPlanetAutoBuildControls)
            desiredEnergyDrone += playerPlanetSettings.AutoBuildEngineerI;

        int desiredEnergyDroneII = 0;
        // Tier II and III quotas stay at zero until the matching tech is unlocked, so those drones
        // are never auto-built before then.
        if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockEngineerDroneII))
        {
            if (ObeyGlobalAutoBuildControls)
                desiredEnergyDroneII += this.UnitData.Player.GalaxySettings.AutoBuildEngineerII;
            if (ObeyPerPlanetAutoBuildControls)
                desiredEnergyDroneII += playerPlanetSettings.AutoBuildEngineerII;
        }
        int desiredEnergyDroneIII = 0;
        if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockEngineerDroneIII))
        {
            if (ObeyGlobalAutoBuildControls)
                desiredEnergyDroneIII += this.UnitData.Player.GalaxySettings.AutoBuildEngineerIII;
            if (ObeyPerPlanetAutoBuildControls)
                desiredEnergyDroneIII += playerPlanetSettings.AutoBuildEngineerIII;
        }
        // The minelayer quota is driven by the AutoBuildRebuilder settings and summed the same way
        // as the drones.
        int desiredMinelayers = 0;
        if (ObeyGlobalAutoBuildControls)
            desiredMinelayers += this.UnitData.Player.GalaxySettings.AutoBuildRebuilder;
        if (ObeyPerPlanetAutoBuildControls)
            desiredMinelayers += playerPlanetSettings.AutoBuildRebuilder;

        // Energy collectors are a yes/no target: either obeyed source being on makes the desired
        // count 1, and two enabled sources still give 1, not 2.
        int desiredEnergyCollectors = 0;
        if (ObeyGlobalAutoBuildControls && this.UnitData.Player.GalaxySettings.AutoBuildEnergyCollector)
            desiredEnergyCollectors = this.UnitData.Player.GalaxySettings.AutoBuildEnergyCollector ? 1 : 0;
        if (ObeyPerPlanetAutoBuildControls && playerPlanetSettings.AutoBuildEnergyCollector)
            desiredEnergyCollectors = playerPlanetSettings.AutoBuildEnergyCollector ? 1 : 0;

        // Matter converters take the larger of the two obeyed quotas rather than their sum; e.g.
        // global 2 and per-planet 3 give 3.
        int desiredMatterConverters = 0;
        if (ObeyGlobalAutoBuildControls && desiredMatterConverters < this.UnitData.Player.GalaxySettings.AutoBuildMatterConverter)
            desiredMatterConverters = this.UnitData.Player.GalaxySettings.AutoBuildMatterConverter;
        if (ObeyPerPlanetAutoBuildControls && desiredMatterConverters < playerPlanetSettings.AutoBuildMatterConverter)
            desiredMatterConverters = playerPlanetSettings.AutoBuildMatterConverter;

        int existingEnergyDrone = 0;
        int existingEnergyDroneII = 0;
        int existingEnergyDroneIII = 0;
        int existingMinelayers = 0;
        int existingEnergyCollectors = 0;
        int existingMatterConverters = 0;

        // Tallies this player's units on the planet by type; remains of collectors and converters
        // count as existing, so a destroyed building that left remains does not raise a shortfall.
        for (int i = 0; i < this.CurrentMyRollup.Units.Count; i++)
        {
            ForegroundObject unit = this.CurrentMyRollup.Units[i];

            //determine auto free roam
            if (((unit.GetEffectiveShouldAutoFRDMilitary() || unit.GetEffectiveShouldAutoFRDEngineers() || unit.GetEffectiveShouldAutoFRDRebuilder())))
            {
                // Any of the three checks returning true switches the unit to free roaming; each
                // check returns false for a unit already free roaming, so this only fires on the
                // switch.
                unit.SetIsFreeRoaming(true);
                // A focal point still at Mat.ZeroPoint is replaced by the destination, or by the
                // current location when the destination is also zero.
                if (unit.FocalPoint == Mat.ZeroPoint)
                {
                    if (unit.DestinationPoint == Mat.ZeroPoint)
                        unit.FocalPoint = unit.LocationCenter;
                    else
                        unit.FocalPoint = unit.DestinationPoint;
                }
            }
            switch (unit.UnitData.Immutable.Type)
            {
                    #region EngineerDrone
                case ForegroundObjectType.EngineerDrone:
                    existingEnergyDrone++;
                    break;
                    #endregion
                    #region EngineerDroneII
                case ForegroundObjectType.EngineerDroneII:
                    existingEnergyDroneII++;
                    break;
                    #endregion
                    #region EngineerDroneIII
                case ForegroundObjectType.EngineerDroneIII:
                    existingEnergyDroneIII++;
                    break;
                    #endregion
                    #region Minelayer
                case ForegroundObjectType.MineLayer:
                    existingMinelayers++;
                    break;
                    #endregion
                    #region EnergyCollector
                case ForegroundObjectType.EnergyCollector:
                case ForegroundObjectType.EnergyCollectorRemains:
                    existingEnergyCollectors++;
                    break;
                    #endregion
                    #region MatterConverter
                case ForegroundObjectType.MatterConverter:
                case ForegroundObjectType.MatterConverterRemains:
                    existingMatterConverters++;
                    break;
                    #endregion
            } //end switch of type
        } //end for of my units
        // Remains held in MyRemains add to the same collector and converter tallies as remains
        // found in Units above.
        for (int i = 0; i < this.CurrentMyRollup.MyRemains.Count; i++)
        {
            ForegroundObject unit = this.CurrentMyRollup.MyRemains[i];
            switch (unit.UnitData.Immutable.Type)
            {
                    #region EnergyCollector
                case ForegroundObjectType.EnergyCollectorRemains:
                    existingEnergyCollectors++;
                    break;
                    #endregion
                    #region MatterConverter
                case ForegroundObjectType.MatterConverterRemains:
                    existingMatterConverters++;
                    break;
                    #endregion
            } //end switch of type
        } //end for of my remains

        //Hard count cap of 100 enemies; if you've got more 
        //than that then I'm not sure how you're playing
        //so it's a waste of CPU to even try this
        if (Game.Instance.IsGameHostNonSim && this.CurrentRollup.EnemyMobile.Count < 100)
        {
            ForegroundUnitType type; //all of these are kind of slow, so trying to ensure that we only construct the ones we're actually using
            // Each unit kind gets at most one placement request per call, so a shortfall of
            // several is closed one unit per run of this method.
            if (existingEnergyDrone < desiredEnergyDrone)
            {
                // The player's unit type table is indexed by the ForegroundObjectType value.
                type = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.EngineerDrone];
                // Placement goes ahead when the type still has cap room on this planet and uses no
                // energy, or when its energy use is below the player's net energy minus buffer;
                // e.g. a drone using 5 energy is requested with net-minus-buffer at 8 but not at
                // 5.
                if ((type.GetShipCapRemaining(this.CurrentPlanet) > 0 && type.EnergyUse == 0) || (type.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer()))
                {
                    // The unit is not spawned here; a command is queued through Game.Instance,
                    // placed at this station's centre.
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.EngineerDrone, this.UnitData.PlayerNumber,
                        this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y,
                        1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }
            if (existingEnergyDroneII < desiredEnergyDroneII)
            {
                //Engineer Drone II
                type = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.EngineerDroneII];
                if ((type.GetShipCapRemaining(this.CurrentPlanet) > 0 && type.EnergyUse == 0) || (type.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer()))
                {
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.EngineerDroneII, this.UnitData.PlayerNumber,
                        this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y,
                        1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }
            if (existingEnergyDroneIII < desiredEnergyDroneIII)
            {
                //Engineer Drone III
                type = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.EngineerDroneIII];
                if ((type.GetShipCapRemaining(this.CurrentPlanet) > 0 && type.EnergyUse == 0) || (type.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer()))
                {
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.EngineerDroneIII, this.UnitData.PlayerNumber,
                        this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y,
                        1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }
            // Minelayers pass through the same cap-or-energy test as the drones.
            if (existingMinelayers < desiredMinelayers)
            {
                type = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.MineLayer];
                if ((type.GetShipCapRemaining(this.CurrentPlanet) > 0 && type.EnergyUse == 0) || (type.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer()))
                {
                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                    command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.MineLayer, this.UnitData.PlayerNumber,
                        this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y,
                        1, 0, 1);
                    Game.Instance.RequestGameCommand(command);
                }
            }
            //replace energy collectors
            if (existingEnergyCollectors < desiredEnergyCollectors)
            {
                // Collectors and converters are requested without the cap and energy test the
                // drones go through.
                GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.EnergyCollector, this.UnitData.PlayerNumber,
                    this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y,
                    1, 0, 1);
                Game.Instance.RequestGameCommand(command);
            }
            //replace matter converters
            if (existingMatterConverters < desiredMatterConverters)
            {
                GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                command.Fill(-1, this.FGObjectNumber, (int)ForegroundObjectType.MatterConverter, this.UnitData.PlayerNumber,
                    this.CurrentPlanet.PlanetNumber, this.LocationCenter.X, this.LocationCenter.Y,
                    1, 0, 1);
                Game.Instance.RequestGameCommand(command);
            }
        }
        //these live up here, since we need to check them even when there's no one around (to get rid of them!)
        for (int i = 0; i < this.CurrentRollup.EnemyCloaking.Count; i++)
        {
            ForegroundObject unit = this.CurrentRollup.EnemyCloaking[i];
            // Only enemy units flagged to die when an enemy command station is built, in Normal
            // action status and on another team, are destroyed; this loop runs whether or not the
            // host and enemy-count gate above passed.
            if (!unit.UnitData.Immutable.IsDestroyedWithConstructionOfEnemyCommandStation)
                continue;
            if (unit.ActionStatus != ActionStatus.Normal)
                continue;
            if (Player.AreSameTeam(unit.UnitData.PlayerNumber, this.UnitData.PlayerNumber))
                continue;
            unit.Die(DeathCause.IsDestroyedWithConstructionOfEnemyCommandStation);
        }

        if (ObeyGlobalAutoBuildControls)
        {
            // Harvester upkeep runs with no tutorial at all and in tutorials numbered 2 or higher,
            // and only when global auto-build controls are obeyed.
            if (Game.Instance.CurrentTutorial == null || (int)Game.Instance.CurrentTutorial.InternalTutorialNumber >= 2 /*for the time being, the tutorials don't have any relavent elements to the harvester replacement stuff*/)
            {
                #region Metal Harvester Auto-Replacement Code
                //now we get to the actual harvester replacement logic
                bool ignoreHarvesters = false;
                // Any enemy military non-mine presence blocks harvester upkeep; when the player's
                // setting ignores cloaked ships, only a mobile enemy that is not fully cloaked
                // blocks it.
                if (this.CurrentRollup.EnemyMilitaryNonMines.Count > 0)
                {
                    if (!this.UnitData.Player.GalaxySettings.HarvesterAutobuildIgnoresCloakedShips)
                    {
                        ignoreHarvesters = true;
                    }
                    else
                    {
                        //if they're only vulnerable but fully cloaked, we don't care
                        for (int i = 0; i < this.CurrentRollup.EnemyMilitaryNonMines.Count; i++)
                        {
                            ForegroundObject enemy = this.CurrentRollup.EnemyMilitaryNonMines[i];
                            if (enemy.UnitData.Immutable.BaseMoveSpeed <= 0) //ignore defenses
                                continue;
                            if (enemy.CloakingLevel == CloakingLevel.Full)
                                continue;
                            ignoreHarvesters = true;
                            break;
                        }
                    }
                }

                if (!ignoreHarvesters)
                {
                    // Fewer harvesters than capsules triggers rebuilding; more harvesters than
                    // capsules destroys all of them below; equal counts do nothing.
                    if (this.CurrentPlanet.FgMetalHarvesters.Count < this.CurrentPlanet.FgEnergyCapsules.Count)
                    {
                        ForegroundUnitType type;
                        // Picks the highest harvester tier whose tech is unlocked, checking III
                        // before II.
                        if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterIII))
                        {
                            type = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.MetalHarvesterIII];
                        }
                        else if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterII))
                        {
                            type = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.MetalHarvesterII];
                        }
                        else
                        {
                            type = this.UnitData.Player.UnitTypes[(int)ForegroundObjectType.MetalHarvester];
                        }
                        // The cap-or-energy test is checked once for the chosen tier before any
                        // placement.
                        if ((type.GetShipCapRemaining(this.CurrentPlanet) > 0 && type.EnergyUse == 0) ||
                           (type.EnergyUse < this.UnitData.Player.GetNetEnergyMinusBuffer()))
                        {
                            // Requests go out at the location of each capsule on the planet, so 3
                            // capsules yield 3 requests whatever the current harvester count.
                            for (int add = 0; add < this.CurrentPlanet.FgEnergyCapsules.Count; add++)
                            {
                                OtherObject capsule = this.CurrentPlanet.FgEnergyCapsules[add];
                                // Placement is only requested on the host non-sim side, the same
                                // gate used for the other auto-builds.
                                if (Game.Instance.IsGameHostNonSim)
                                { //just assign this to the capsule!
                                    GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                    command.Fill(-1, this.FGObjectNumber, (int)type.Immutable.Type, this.UnitData.PlayerNumber,
                                        this.CurrentPlanet.PlanetNumber, capsule.LocationCenter.X, capsule.LocationCenter.Y,
                                        1, 0);
                                    Game.Instance.RequestGameCommand(command);
                                }
                            }
                        }
                    }
                    else if (this.CurrentPlanet.FgMetalHarvesters.Count > this.CurrentPlanet.FgEnergyCapsules.Count)
                    {
                        // Surplus harvesters are all destroyed with ResetMetalHarvester after a
                        // local message naming the planet.
                        ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("MetalHarvestersReset") + this.CurrentPlanet.Name);

                        for (int i = 0; i < this.CurrentPlanet.FgMetalHarvesters.Count; i++)
                        {
                            this.CurrentPlanet.FgMetalHarvesters[i].Die(DeathCause.ResetMetalHarvester);
                        }
                    }
                }
                #endregion Metal Harvester Auto-Replacement Code
            }
        }
        // Always returns 1; the result does not reflect what the work above did.
        return 1;
    }

    /// <summary>
    /// Resolves whether a military unit should switch to free roaming: the galaxy setting or any
    /// member group set to OverrideOn enables it, any member group set to OverrideOff vetoes it,
    /// and an enabled unit must still pass the requirements below.
    /// </summary>
    private bool GetEffectiveShouldAutoFRDMilitary()
    {
        if (this.IsFreeRoaming)
            return false; //if we're already in that mode, then leave it alone

        //check if we're totally off in player settings, no matter what
        bool isOverriden = this.UnitData.Player.GalaxySettings.AutoFRDMilitary;

        //check if we're overridden on in control groups
        bool isOverriddenOnInControlGroups = false;
        if (this.ControlGroup != null)
        {
            PlayerControlGroupSettings[] groupSettings = this.UnitData.Player.PerControlGroupSettings;
            // Walks control-group indices below OLD_TARGET_LIST_THRESHOLD_IN_SECONDS and reads
            // settings only for groups whose ControlGroup flag is set; an OverrideOff returns at
            // once, so one vetoing group beats any number of OverrideOn groups.
            for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
            {
                if (!this.ControlGroup[i])
                    continue;
                PlayerControlGroupSettings settings = groupSettings[i];
                switch (settings.AutoFRDMilitary)
                {
                    case TernarySetting.OverrideOff:
                        return false;
                    case TernarySetting.OverrideOn:
                        isOverriddenOnInControlGroups = true;
                        break;
                }
            }
        }
        // An enabled unit passes only if it can attack, can move, is not attack-moving, has
        // IsBuyQueueEnabled set, holds no commands and is eligible by type.
        if (isOverriddenOnInControlGroups || isOverriden)
        {
            if (this.UnitData.AttackPower <= 0)
                return false; //no free roam for civilian ships
            if (this.UnitData.MoveSpeed <= 0)
                return false; //no free mining harvesters, sir
            if (this.IsAttackMoving)
                return false; //no free roaming if it's attack moving, since that just leads to headaches for the poor player, though the AI sometimes does it
            if (!this.IsBuyQueueEnabled)
                return false; //no free roaming if they're queued to be bought, either, since it has the same headache implications
            if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                return false; //can't be free roaming if you've got orders!
            if (!this.UnitData.Immutable.EligibleForAutoFRDBehavior)
                return false; //I don't think I need the checks above this for this case, but they're better safe. -- Hide and cloak drones buzzing around randomly just looks bad
            return true;
        }
        // Reaching here means neither source enabled it, so isOverriden is false and this returns
        // false.
        return isOverriden;
    }

    /// <summary>
    /// Engineer counterpart of the military check: non-engineers and minelayers are excluded up
    /// front, and the group resolution reads AutoFRDEngineer; it has no attack, speed or
    /// attack-move requirements.
    /// </summary>
    private bool GetEffectiveShouldAutoFRDEngineers()
    {
        if (this.IsFreeRoaming)
            return false; //if we're already in that mode, then leave it alone

        if (this.UnitData.Immutable.ShipType != ShipType.Engineer)
            return false;
        if (this.UnitData.Immutable.Type == ForegroundObjectType.MineLayer)
        {
            return false;
        }
        //check if we're totally off in player settings, no matter what
        bool isOverriden = this.UnitData.Player.GalaxySettings.AutoFRDEngineers;

        //check if we're overridden on in control groups
        bool isOverriddenOnInControlGroups = false;
        if (this.ControlGroup != null)
        {
            PlayerControlGroupSettings[] groupSettings = this.UnitData.Player.PerControlGroupSettings;
            // Same group walk as the military check, with OverrideOff returning false immediately.
            for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
            {
                if (!this.ControlGroup[i])
                    continue;
                PlayerControlGroupSettings settings = groupSettings[i];
                switch (settings.AutoFRDEngineer)
                {
                    case TernarySetting.OverrideOff:
                        return false;
                    case TernarySetting.OverrideOn:
                        isOverriddenOnInControlGroups = true;
                        break;
                }
            }
        }
        if (isOverriddenOnInControlGroups || isOverriden)
        {
            if (!this.IsBuyQueueEnabled)
                return false; //no free roaming if they're queued to be bought, either, since it has the same headache implications
            if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                return false; //can't be free roaming if you've got orders!
            if (!this.UnitData.Immutable.EligibleForAutoFRDBehavior)
                return false; //I don't think I need the checks above this for this case, but they're better safe. -- Hide and cloak drones buzzing around randomly just looks bad
            return true;
        }
        return isOverriden;
    }

    /// <summary>
    /// Minelayer-only counterpart: only engineer-type MineLayer units pass the early checks, so
    /// each engineer is judged by exactly one of this check and the engineer check.
    /// </summary>
    private bool GetEffectiveShouldAutoFRDRebuilder()
    {
        if (this.IsFreeRoaming)
            return false; //if we're already in that mode, then leave it alone

        if (this.UnitData.Immutable.ShipType != ShipType.Engineer)
            return false;
        if (this.UnitData.Immutable.Type != ForegroundObjectType.MineLayer)
        {
            return false;
        }
        //check if we're totally off in player settings, no matter what
        bool isOverriden = this.UnitData.Player.GalaxySettings.AutoFRDRebuilders;

        //check if we're overridden on in control groups
        bool isOverriddenOnInControlGroups = false;
        if (this.ControlGroup != null)
        {
            PlayerControlGroupSettings[] groupSettings = this.UnitData.Player.PerControlGroupSettings;
            for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
            {
                if (!this.ControlGroup[i])
                    continue;
                PlayerControlGroupSettings settings = groupSettings[i];
                switch (settings.AutoFRDRebuilder)
                {
                    case TernarySetting.OverrideOff:
                        return false;
                    case TernarySetting.OverrideOn:
                        isOverriddenOnInControlGroups = true;
                        break;
                }
            }
        }
        if (isOverriddenOnInControlGroups || isOverriden)
        {
            if (!this.IsBuyQueueEnabled)
                return false; //no free roaming if they're queued to be bought, either, since it has the same headache implications
            if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                return false; //can't be free roaming if you've got orders!
            if (!this.UnitData.Immutable.EligibleForAutoFRDBehavior)
                return false; //I don't think I need the checks above this for this case, but they're better safe. -- Hide and cloak drones buzzing around randomly just looks bad
            return true;
        }
        return isOverriden;
    }
    
    /// <summary>
    /// Decides whether the unit kites: range-based eligibility sets the default, a member group's
    /// OverrideOn forces it and OverrideOff forbids it, with OverrideOff winning.
    /// </summary>
    private bool GetEffectiveShouldAutoKite()
    {
        if (!this.UnitData.Immutable.EligibleForAutoRetreatBehavior)
            return false;

        if (this.ActionStatus != ActionStatus.Normal)
            return false; //if we're hiding or cloaking, I shouldn't alter that behavior -- otherwise drones start bouncing off of enemy fleets and other annoyances

        // A unit kites by default when its attack range exceeds the player's threshold; a
        // threshold of 0 or less disables this, and AI players that kite with everything use 1000;
        // e.g. threshold 3000 with range 5000 kites, while range 3000 does not.
        int distanceNeeded = this.UnitData.Player.GalaxySettings.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange;
        if (this.UnitData.Player.AITypeData.KitesWithEverything)
        {
            distanceNeeded = 1000;
        }
        bool doesAIKiteThisUnit = false;
        if ((distanceNeeded > 0) &&
            (this.UnitData.Immutable.AttackRange > distanceNeeded))
        {
            doesAIKiteThisUnit = true;
        }
        // Units outside any control group use the range rule alone.
        if (this.ControlGroup == null)
            return doesAIKiteThisUnit;
        PlayerControlGroupSettings[] groupSettings = this.UnitData.Player.PerControlGroupSettings;
        bool groupSaysShouldKite = false;
        for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings settings = groupSettings[i];
            switch (settings.AutoKite)
            {
                    //these override the base unit's settings
                case TernarySetting.OverrideOff:
                    return false;
                case TernarySetting.OverrideOn:
                    groupSaysShouldKite = true;
                    break;
            }
        } //end group for
        if (groupSaysShouldKite)
            return true;
        return doesAIKiteThisUnit;
    }
    /// <summary>
    /// Resolves grouped movement for a selection, then flips the answer when Ctrl is held; a
    /// selection made only of teleporters never group-moves, Ctrl or not.
    /// </summary>
    public bool GetEffectiveShouldDefaultToGroupMoveNonSim(bool DoesSelectionHaveNonTeleporters)
    {
        if (!DoesSelectionHaveNonTeleporters)
            return false;
        bool unitSaysGroup = this.UnitData.Player.GalaxySettings.IsShipMovementGrouped;
        // Ctrl inverts every outcome: e.g. grouped movement on by default with Ctrl held gives
        // false, and a member group set to OverrideOff with Ctrl held gives true.
        bool controlKeyDown = Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl];
        if (this.ControlGroup == null)
            return controlKeyDown ? !unitSaysGroup : unitSaysGroup;
        PlayerControlGroupSettings[] groupSettings = this.UnitData.Player.PerControlGroupSettings;
        bool groupSaysGroupMove = false;
        // Member groups decide the answer before Ctrl is applied: OverrideOff means false and
        // OverrideOn means true, each then inverted by Ctrl.
        for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings settings = groupSettings[i];
            switch (settings.IsShipMovementGrouped)
            {
                    //these override the base unit's settings
                case TernarySetting.OverrideOff:
                    return controlKeyDown ? true : false;
                case TernarySetting.OverrideOn:
                    groupSaysGroupMove = true;
                    break;
            }
        } //end group for
        if (groupSaysGroupMove)
            return controlKeyDown ? false : true;
        return controlKeyDown ? !unitSaysGroup : unitSaysGroup;
    }
    /// <summary>
    /// Sticky formation offsets follow the galaxy default unless a member group overrides it; an
    /// OverrideOff group returns false before later groups are read.
    /// </summary>
    public bool GetEffectiveShouldStickyFormationOffsets()
    {
        bool unitSaysYes = this.UnitData.Player.GalaxySettings.MakeFormationOffsetsSticky;
        if (this.ControlGroup == null)
            return unitSaysYes;
        PlayerControlGroupSettings[] groupSettings = this.UnitData.Player.PerControlGroupSettings;
        bool groupSaysYes = false;
        for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings settings = groupSettings[i];
            switch (settings.MakeFormationOffsetsSticky)
            {
                    //these override the base unit's settings
                case TernarySetting.OverrideOff:
                    return false;
                case TernarySetting.OverrideOn:
                    groupSaysYes = true;
                    break;
            }
        } //end group for
        if (groupSaysYes)
            return true;
        return unitSaysYes;
    }
    /// <summary>
    /// Uses the strictest reserve threshold among member groups and returns true when it exceeds
    /// stored metal; e.g. groups asking 500 and 2000 with 1500 metal stored return true. Units in
    /// no control group never suspend.
    /// </summary>
    public bool GetEffectiveShouldSuspendSpendingDueToLowReserves()
    {
        if (this.ControlGroup == null)
            return false;
        PlayerControlGroupSettings[] settingArray = this.UnitData.Player.PerControlGroupSettings;
        //loop through all the groups to find the most stringent settings required
        int hardReserveRequired = 0;
        for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings settings = settingArray[i];
            if (hardReserveRequired < settings.SuspendBuildingIfMPlusCLessThan)
                hardReserveRequired = settings.SuspendBuildingIfMPlusCLessThan;
        }
        return (hardReserveRequired > this.UnitData.Player.StoredMetal.IntValue);
    }

    /// <summary>
    /// True when any member control group has BatchAutoExplore set; a unit in no group gets false.
    /// </summary>
    public bool GetEffectiveShouldBatchAutoExplore()
    {
        if (this.ControlGroup == null)
            return false;
        PlayerControlGroupSettings[] settingArray = this.UnitData.Player.PerControlGroupSettings;
        for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings settings = settingArray[i];
            if (settings.BatchAutoExplore)
                return true;
        }
        return false;
    }
    /// <summary>
    /// True when any member control group has BatchAutoScoutPicket set; a unit in no group gets
    /// false.
    /// </summary>
    public bool GetEffectiveShouldBatchAutoScoutPicket()
    {
        if (this.ControlGroup == null)
            return false;
        PlayerControlGroupSettings[] settingArray = this.UnitData.Player.PerControlGroupSettings;
        for (int i = 0; i < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS; i++)
        {
            if (!this.ControlGroup[i])
                continue;
            PlayerControlGroupSettings settings = settingArray[i];
            if (settings.BatchAutoScoutPicket)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds this unit's armor-boost target list from AlliedArmored and returns 1 only when a
    /// rescan ran. Each target's InternalArmorBoostedCount is raised when it is added and lowered
    /// when it is released, so other boosters can see it is taken.
    /// </summary>
    private int TryFindArmorBoostTargets()
    {
        int model = 0;

        // With negative energy every current target is released: its count drops by one and its AI
        // is flagged for refresh, then the list empties.
        if (this.PlayerHasNegativeEnergy)
        {
            if (this.ArmorBoostObjects != null)
            {
                for (int i = 0; i < this.ArmorBoostObjects.Count; i++)
                {
                    ForegroundObject unitData = this.ArmorBoostObjects[i];
                    unitData.InternalArmorBoostedCount--;
                    unitData.IsAIRefreshNeededNonSim = true;
                }
                this.ArmorBoostObjects.Clear();
            }
        }
        else
        {
            if (this.ArmorBoostObjects == null)
                this.ArmorBoostObjects = new List<ForegroundObject>();

            List<ForegroundObject> alliedObjects = this.CurrentRollup.AlliedArmored;
            // Rescans only when the rollup holds more than one armored ally; otherwise the
            // previous targets are kept as they are and 0 is returned.
            if (alliedObjects.Count > 1)
            {
                ForegroundObject loopU;
                // Old targets are released before the scan, so units this booster held count as
                // free again and can be picked back up below.
                for (int i = 0; i < this.ArmorBoostObjects.Count; i++)
                {
                    loopU = this.ArmorBoostObjects[i];
                    loopU.InternalArmorBoostedCount--;
                    loopU.IsAIRefreshNeededNonSim = true;
                }
                this.ArmorBoostObjects.Clear();

                int range = this.UnitData.Immutable.ShieldBoostRange;
                // Returning 1 signals that the list was rebuilt this call, even if no ally
                // qualified.
                model = 1;

                int currentArea = 0;
                loopU = null;
                for (int i = 0; i < alliedObjects.Count; i++)
                {
                    loopU = alliedObjects[i];
                    // Capacity is checked before each candidate, so the last unit added can push
                    // the total past the limit; e.g. a limit of 100 and two units of area 60 both
                    // get boosted, for a total of 120.
                    if (currentArea >= this.UnitData.ShieldBoostCircularArea)
                        break; //if we're over our limit, then we're done

                    if (loopU == this)
                        continue; //can't target yourself
                    if (loopU.Health <= 0 || loopU.ToBeRemoved)
                        continue; //don't stack the weak, they just subtract from the stronger
                    if (loopU.UnitData.Immutable.ImmuneToShieldBoosting)
                        continue;
                    //already armor boosted...
                    if (loopU.InternalArmorBoostedCount > 0)
                        continue;
                    if (loopU.CloakingLevel == CloakingLevel.Full)
                        continue; //would give away the position of the target!
                    if (loopU.ActionStatus == ActionStatus.MinorFaction)
                        continue; //don't boost minor faction stuff
                    //Fast distance check
                    if (!Mat.BasicRangeCheck(this.LocationCenter, loopU.LocationCenter, this.UnitData.Immutable.ShieldBoostRange))
                        continue;
                    //Sort of slow distance check
                    if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, loopU.LocationCenter, range) > range)
                        continue;

                    //ok, if we made it here, we can boost it
                    this.ArmorBoostObjects.Add(loopU);
                    // Raising the count marks the target as taken, so any booster that scans
                    // afterwards skips it.
                    loopU.InternalArmorBoostedCount++;
                    currentArea += loopU.UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
                    loopU.IsAIRefreshNeededNonSim = true;
                } //end loop through all units on the planet
            }
        }
        return model;
    }

    /// <summary>
    /// Rebuilds munitions-boost targets from AlliedMilitary and returns 1 when a rescan ran.
    /// Instead of a count, each target carries InternalMunitionsBoostedAmount and a
    /// LastMunitionsBoostedBy link to the booster that holds it.
    /// </summary>
    private int TryFindMunitionsBoostTargets()
    {
        int shoot = 0;

        // Negative energy sets the boosted amount on every current target back to zero and empties
        // the list.
        if (this.PlayerHasNegativeEnergy)
        {
            if (this.MunitionsBoostObjects != null)
            {
                ForegroundObject unitData;
                for (int i = 0; i < this.MunitionsBoostObjects.Count; i++)
                {
                    unitData = this.MunitionsBoostObjects[i];
                    unitData.InternalMunitionsBoostedAmount = Mat.Zero;
                }
                this.MunitionsBoostObjects.Clear();
            }
        }
        else
        {
            if (this.MunitionsBoostObjects == null)
                this.MunitionsBoostObjects = new List<ForegroundObject>();

            List<ForegroundObject> alliedObjects = this.CurrentRollup.AlliedMilitary;

            int range = this.UnitData.Immutable.MunitionsBoostRange;
            // As with armor, a rollup with one or fewer military allies leaves the old list
            // untouched; otherwise old targets are zeroed and released before scanning.
            if (alliedObjects.Count > 1)
            {
                ForegroundObject loopU;
                for (int i = 0; i < this.MunitionsBoostObjects.Count; i++)
                {
                    loopU = this.MunitionsBoostObjects[i];
                    loopU.InternalMunitionsBoostedAmount = Mat.Zero;
                }
                this.MunitionsBoostObjects.Clear();

                shoot = 1;

                int currentArea = 0;
                loopU = null;
                for (int i = 0; i < alliedObjects.Count; i++)
                {
                    loopU = alliedObjects[i];

                    if (loopU == this)
                        continue; //can't target yourself
                    if (loopU.Health <= 0 || loopU.ToBeRemoved)
                        continue; //don't stack the weak, they just subtract from the stronger
                    if (loopU.UnitData.Immutable.ImmuneToMunitionsBoosting)
                        continue;
                    //already munitions boosted...
                    if (loopU.InternalMunitionsBoostedAmount >= loopU.UnitData.Immutable.MaximumPersonalMunitionsBoost)
                        continue;
                    if (loopU.CloakingLevel == CloakingLevel.Full)
                        continue; //would give away the position of the target!
                    // A range of 100000 or more drops both the capacity limit and the distance
                    // checks, so every eligible ally in the rollup is boosted.
                    if (range < 100000)
                    {
                        if (currentArea >= this.UnitData.MunitionsBoostCircularArea)
                            break; //if we're over our limit, then we're done
                        //Fast distance check
                        if (!Mat.BasicRangeCheck(this.LocationCenter, loopU.LocationCenter, this.UnitData.Immutable.MunitionsBoostRange))
                            continue;
                        //Sort of slow distance check
                        if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, loopU.LocationCenter, range) > range)
                            continue;
                    }
                    // An ally already boosted by at least this booster's amount is left with its
                    // current booster.
                    if (loopU.InternalMunitionsBoostedAmount >= this.UnitData.Immutable.MunitionsBoostAmount)
                    {
                        continue;
                    }

                    //ok, if we made it here, we can boost it
                    //DONT STACK:
                    if (loopU.LastMunitionsBoostedBy != null &&
                       loopU.LastMunitionsBoostedBy.MunitionsBoostObjects != null &&
                       loopU.LastMunitionsBoostedBy.MunitionsBoostObjects.Contains(loopU))
                    {
                        // The previous booster drops the target and its amount is zeroed before
                        // this booster's amount is added, so the two do not add up; e.g. a target
                        // holding 20 from a booster that still lists it ends at 50 when this
                        // booster gives 50.
                        loopU.LastMunitionsBoostedBy.MunitionsBoostObjects.Remove(loopU);
                        loopU.InternalMunitionsBoostedAmount = Mat.Zero;
                    }
                    this.MunitionsBoostObjects.Add(loopU);
                    loopU.LastMunitionsBoostedBy = this;

                    // When the previous booster no longer lists the target, any amount the target
                    // still carries is added to rather than reset.
                    loopU.InternalMunitionsBoostedAmount += this.UnitData.Immutable.MunitionsBoostAmount;
                    currentArea += loopU.UnitData.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
                }
            }
        }
        return shoot;
    }
    /// <summary>
    /// Picks cloaking-boost targets and returns 1 when a scan ran. With a ship passed in, only that
    /// ship is considered, with a count of 1, a range of 10000 and immobile targets allowed. Unlike
    /// armor and munitions, no counter is kept on the targets.
    /// </summary>
    public int TryFindCloakingBoostTargets(ForegroundObject OnlyTryToBoostThisShipIfNotNull)
    {
        int cloaking = 0;

        if (this.PlayerHasNegativeEnergy)
        {
            // Negative energy only empties the list; nothing is changed on the targets.
            if (this.CloakingBoostObjects != null)
                this.CloakingBoostObjects.Clear();
        }
        else
        {
            if (this.CloakingBoostObjects == null)
                this.CloakingBoostObjects = new List<ForegroundObject>();

            List<ForegroundObject> alliedObjects = this.CurrentRollup.AlliedCloaking;
            int count = this.UnitData.Immutable.CloakingBoosterCount;
            int range = this.UnitData.Immutable.CloakingBoostRange;

            // A super cloaking booster, or a unit with an exo-shield ship type, widens the
            // candidates from AlliedCloaking to every allied unit on the planet.
            bool hasCloakingSuperForce = this.UnitData.Immutable.HasSuperCloakingBooster ||
                this.UnitData.Immutable.ExoShieldShipType != ShipType.None;

            bool isMove = false; //don't want to whine about moving if there's no cloak support
            if (hasCloakingSuperForce)
            {
                alliedObjects = this.CurrentRollup.AlliedUnits;
            }

            if (OnlyTryToBoostThisShipIfNotNull != null)
            {
                #region new temp list
                //we absolutely need to empty the tempList again when we're done, otherwise we'll get a subtle memory leak
                tempList_TryFindCloakingBoostTargets.Clear();
                // The shared temp list holds only the requested ship; it is cleared before use and
                // again at the end of the method.
                alliedObjects = tempList_TryFindCloakingBoostTargets;
                alliedObjects.Add(OnlyTryToBoostThisShipIfNotNull);
                count = 1;
                range = 10000;
                isMove = true;
                #endregion new temp list
            }

            // Scanning needs at least one candidate, room under the target count and this unit not
            // itself cloaking-boosted. Existing targets are kept and new ones appended, and the
            // Contains check below prevents duplicates.
            if (alliedObjects.Count > 0 && this.CloakingBoostObjects.Count < count &&
                !this.IsCloakingBoosted)
            {
                //Check if we are already cloaking, never stop our own cloak
                cloaking = 1;

                //get new targets
                ForegroundObject loopU;
                for (int i = 0; i < alliedObjects.Count; i++)
                {
                    loopU = alliedObjects[i];

                    if (loopU == this)
                        continue; //can't target yourself
                    if (loopU.Health <= 0)
                        continue; //can't cloak what doesn't exist
                    // Immobile units are skipped unless a specific ship was requested.
                    if ((loopU.UnitData.MoveSpeed <= 0
                        && (!isMove)
                        ))
                        continue; //no immobile cloak
                    if (loopU.ToBeRemoved)
                        continue; //no cloak for scrap heap
                    if (loopU.CloakingBoostObjects != null && loopU.CloakingBoostObjects.Count > 0)
                        continue; //no using up your cloak booster on a booster itself, if it's a buff
                    if (loopU.WillStillBeCloakingBoostedNextSecond)
                        continue; //no double casting, lower tier cloaks will steal from higher tier ones
                    // Without a super force, boosters of a lower ship level are skipped. Among
                    // boosters of the same level, a higher-numbered one skips a lower-numbered
                    // one; e.g. booster 12 may boost booster 17, but 17 skips 12.
                    if (!hasCloakingSuperForce && loopU.UnitData.Immutable.ShipLevel < this.UnitData.Immutable.ShipLevel &&
                        loopU.UnitData.Immutable.CloakingBoosterCount > 0)
                        continue;
                    //so as to prevent boosters from recasting on eachother afer they're interrupted
                    if (this.FGObjectNumber > loopU.FGObjectNumber &&
                        loopU.UnitData.Immutable.ShipLevel == this.UnitData.Immutable.ShipLevel &&
                        loopU.UnitData.Immutable.CloakingBoosterCount > 0)
                        continue;

                    //Sort of slow distance check
                    if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, loopU.LocationCenter, range) > range)
                        continue;

                    if (loopU.UnitData.Immutable.HasSuperCloakingBooster)
                        continue; //can't cloak these
                    // Force-field makers are skipped unless their force field is weak.
                    if (loopU.UnitData.Immutable.CreatesForceField &&
                        !loopU.UnitData.Immutable.IsWeakForceField)
                        continue;
                    if (loopU.UnitData.Immutable.ShipType == ShipType.ShipModule)
                        continue; //no cloaking modules

                    if (loopU.UnitData.Immutable.ImmuneToCloaking)
                        continue;

                    if (this.CloakingBoostObjects.Contains(loopU))
                        continue;
                    this.CloakingBoostObjects.Add(loopU);
                } //end loop through all units on the planet

                // Sorting only runs when there are two or more targets to order.
                if (this.CloakingBoostObjects.Count > 1)
                {
                    // Orders targets best first: IsBuyQueueEnabled, then scouts, transports, units
                    // with buy categories, higher ship level, higher metal cost and finally higher
                    // FGObjectNumber, which gives a fixed order for units with different numbers.
                    this.CloakingBoostObjects.Sort(
                        delegate(ForegroundObject s1, ForegroundObject s2)
                        {
                            if (s1.IsBuyQueueEnabled && !s2.IsBuyQueueEnabled)
                                return -1;
                            if (s2.IsBuyQueueEnabled && !s1.IsBuyQueueEnabled)
                                return 1;

                            if (s1.UnitData.Immutable.IsScout && !s2.UnitData.Immutable.IsScout)
                                return -1;
                            if (s2.UnitData.Immutable.IsScout && !s1.UnitData.Immutable.IsScout)
                                return 1;

                            if (s1.UnitData.Immutable.TransportCapacity > 0 &&
                                s2.UnitData.Immutable.TransportCapacity <= 0)
                                return -1;
                            if (s2.UnitData.Immutable.TransportCapacity > 0 &&
                                s1.UnitData.Immutable.TransportCapacity <= 0)
                                return 1;

                            //try to keep the buyable ships first, because they can escape more and you'll
                            //need them in desperation to get out of a sticky situation
                            if (s1.UnitData.Immutable.BuyCategories != null && s1.UnitData.Immutable.BuyCategories.Length > 0)
                            {
                                if (s2.UnitData.Immutable.BuyCategories == null || s2.UnitData.Immutable.BuyCategories.Length <= 0)
                                    return -1;
                            }
                            if (s2.UnitData.Immutable.BuyCategories != null && s2.UnitData.Immutable.BuyCategories.Length > 0)
                            {
                                if (s1.UnitData.Immutable.BuyCategories == null || s1.UnitData.Immutable.BuyCategories.Length <= 0)
                                    return 1;
                            }

                            if (s1.UnitData.Immutable.ShipLevel > s2.UnitData.Immutable.ShipLevel)
                                return -1;
                            if (s2.UnitData.Immutable.ShipLevel > s1.UnitData.Immutable.ShipLevel)
                                return 1;

                            if (s1.UnitData.MetalCost > s2.UnitData.MetalCost)
                                return -1;
                            if (s2.UnitData.MetalCost > s1.UnitData.MetalCost)
                                return 1;
                            
                            if (s1.FGObjectNumber > s2.FGObjectNumber)
                                return -1;
                            if (s2.FGObjectNumber > s1.FGObjectNumber)
                                return 1;
                            return 0;
                        }
                            );
                }
                // Trimming from the end keeps the highest-priority targets; e.g. a count of 2 with
                // four candidates keeps the first two after sorting.
                while (this.CloakingBoostObjects.Count > count)
                {
                    this.CloakingBoostObjects.RemoveAt(this.CloakingBoostObjects.Count - 1);
                }
            }
        }
        // Runs on every path, including the negative-energy one, so the temp list never keeps the
        // requested ship after the call.
        if (OnlyTryToBoostThisShipIfNotNull != null)
        {
            tempList_TryFindCloakingBoostTargets.Clear();
        }
        return cloaking;
    }
}

/*
 * Rebuilds a foreground object from a pipe-delimited save string, then handles where the object
 * sits, what it collides with and a few derived values. ReadStateString walks each segment,
 * dispatches on a two-digit numeric prefix, and writes either straight into live fields or into
 * OnlyForDuringLoadingData, which keeps the loaded planet and other objects referred to by number
 * instead of by reference. Writes through the LocationCenter setter go to SetPosition. SetPosition
 * clamps the coordinates and pushes the unit out of enemy strong force fields. It also shoves
 * enemy movers out of the unit's own field, drags tractored objects by the same delta and shifts a
 * per-frame beam point. GetCurrentStrength adds a cached sum for carried or barracks units, and
 * older save layouts are migrated inside the reader by FgVersion checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;

public partial class ForegroundObject {
    /// <summary>
    /// Returns false for an empty string, and false when the main segment resolves to no usable
    /// type or a removal check drops it; otherwise it returns true. FgVersion 0 or below goes to
    /// ReadStateStringOld instead. Fields set by segments before an early false return keep their
    /// values. Any failure inside a segment comes out as a new Exception.
    /// </summary>
    public bool ReadStateString(string StateString, int FgVersion) {
        if (StateString == string.Empty) {
            return false;
        }
        if (FgVersion < 1) {
            return this.ReadStateStringOld(StateString);
        }
        // Replaced on every call, so planet and object-number references from a previous read
        // never carry over into this one.
        OnlyForDuringLoadingData = new LoadedForegroundObjectData();
        // Set when an upgrade check reports that the saved type had to be replaced; the Health
        // segment then ignores the saved value.
        bool NewlyCreatedMissingFGType = false;
        // Each segment is a two-character number naming the field, followed by its value; for
        // example "07abc" gives prefix "07" and value "abc". Many values are split again on ':'
        // into miniSegments.
        string[] segments = StateString.Split('|');
        string prefix = string.Empty;
        string value = string.Empty;
        string[] miniSegments = null;
        // Stays None until the main segment is read; if it is still None after the upgrade and
        // removal checks, the method returns false.
        ForegroundObjectType type = (ForegroundObjectType.None);
        for (int i = 0; i < segments.Length; i++) {
            string segment = segments[i];
            try {
                // Segments shorter than two characters are skipped, which includes the empty
                // strings that Split yields for a trailing or doubled '|'.
                if (segment.Length < 2) continue;
                prefix = segment.Substring(0, 2);
                value = segment.Substring(2);
                miniSegments = null;
                int prefixVal;
                // A prefix that does not parse as an integer is reported through the catch below,
                // like every other failure in this loop.
                if (!int.TryParse(prefix, out prefixVal)) throw new Exception("Non-numeric prefix '" + prefix + "'");
                // Integer values that match no case reach the default branch, which throws.
                switch ((FGStateStringPrefixes)prefixVal) {
                    case FGStateStringPrefixes.MainSegment:
                        // The main segment holds seven ':' fields in this order: object number,
                        // build progress, reload progress, planet index, type, upgrades and the
                        // game second since which the object has existed. A shorter list throws
                        // and is wrapped by the catch.
                        miniSegments = value.Split(':');
                        this.FGObjectNumber = Convert.ToInt32(miniSegments[0]);
                        int LastBuildProgressInt = Convert.ToInt32(miniSegments[1]);
                        int LastReloadProgressInt = Convert.ToInt32(miniSegments[2]);
                        int LoadedPlanetID = Convert.ToInt32(miniSegments[3]);
                        // A negative planet index means the object is on no planet; any other
                        // value indexes Game.Instance.planets directly.
                        this.OnlyForDuringLoadingData.LoadedPlanet = LoadedPlanetID < 0 ? null : Game.Instance.planets[LoadedPlanetID];
                        type = (ForegroundObjectType)(Int32)(Convert.ToInt32(miniSegments[4]));
                        int upgradesInt = Convert.ToInt32(miniSegments[5]);
                        this.ExistedSinceGameSecond = Convert.ToInt32(miniSegments[6]);

                        // The three upgrade checks run in order and stop at the first that returns
                        // true. Each one may rewrite type through ref.
                        NewlyCreatedMissingFGType = this.CheckAIUpgradeOnLoad(this.OnlyForDuringLoadingData.LoadedPlanet, ref type, upgradesInt);
                        if (!NewlyCreatedMissingFGType) NewlyCreatedMissingFGType = this.CheckNonAIUpgradeOnLoad(this.OnlyForDuringLoadingData.LoadedPlanet, ref type, upgradesInt);
                        if (!NewlyCreatedMissingFGType) NewlyCreatedMissingFGType = this.CheckModuleUpgradeOnLoad(ref type, upgradesInt);

                        // The removal checks run only when no upgrade check replaced the type;
                        // either one returning true stops the whole load with false.
                        if (!NewlyCreatedMissingFGType) {
                            if (this.CheckAIRemoveUnusedFGTypeOnLoad(this.OnlyForDuringLoadingData.LoadedPlanet, ref type, upgradesInt, FgVersion)) {
                                return false;
                            }
                            if (this.CheckNonAIRemoveUnusedFGTypeOnLoad(this.OnlyForDuringLoadingData.LoadedPlanet, ref type, upgradesInt)) {
                                return false;
                            }
                        }
                        if (type == ForegroundObjectType.None) {
                            return false;
                        }

                        // The dependent variables are set up from the resolved type and the
                        // progress values. The migrations just below read this.UnitData
                        // immediately afterwards, as do several later segments, among them Health
                        // and ControlGroups.
                        this.InitializeDependentVariables(LastBuildProgressInt, LastReloadProgressInt, upgradesInt, type);
                        
                        // Writes the field directly, so none of SetPosition's force-field and
                        // tractor logic runs. For example, a stored X of 500 with a half width of
                        // 32 becomes 532.
                        if (FgVersion < 2) {
                            this.locationCenter.X = locationCenter.X + this.UnitData.Immutable.Animator.Image.SpriteHalfWidth;
                            this.locationCenter.Y = locationCenter.Y + this.UnitData.Immutable.Animator.Image.SpriteHalfHeight;
                        }
                        if (FgVersion < 5) {//defaulting behavior for migrating roamers to the new dedicated AIBehaviorType for them
                            if (this.UnitData.Immutable.BeginsAsPlanetaryRoamer) {
                                this.AIBehaviorType = AIBehaviorType.PlantaryRoamer;
                            }
                        }

                        // Assigning through the LocationCenter property routes the replacement
                        // point through SetPosition.
                        if (this.OnlyForDuringLoadingData.LoadedPlanet != null && Mat.IsPointEmpty(this.LocationCenter)) { //should only get here if the FG file has an empty coordinate in it
                            this.LocationCenter = Mat.DefaultNonEmptyPoint;
                        }

                        break;
                    case FGStateStringPrefixes.GuardingObjectNumber:
                        // Only the number is kept here; the guarded object itself is not looked up
                        // in this method.
                        this.OnlyForDuringLoadingData.LoadedGuardingObjectNumber = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.CloakLastChangedGameSecond:
                        // Two ':' fields: none-seconds, then recharge-seconds. Below version 4
                        // each is divided by 20 with integer truncation, so a saved 250 becomes
                        // 12.
                        miniSegments = value.Split(':');
                        if (FgVersion >= 4)
                        {
                            this.CloakingNoneSeconds = Convert.ToInt32(miniSegments[0]);
                            this.CloakingRechargeSeconds = Convert.ToInt32(miniSegments[1]);
                        }
                        else
                        {
                            this.CloakingNoneSeconds = Convert.ToInt32(miniSegments[0]) / 20;
                            this.CloakingRechargeSeconds = Convert.ToInt32(miniSegments[1]) / 20;
                        }
                        break;
                    case FGStateStringPrefixes.RotationDegrees:
                        // The segment name says degrees, but the raw integer goes into
                        // RotationRadiansSim, whose setter also refreshes rotationDegreesNonSim.
                        this.RotationRadiansSim = FInt.Create(Convert.ToInt64(value), false);
                        break;
                    case FGStateStringPrefixes.Health:
                        if (NewlyCreatedMissingFGType) {//this new version has a pretty good end result... but it's going to behave weird, so just set it to max health and say no more.
                            this.SetHealth(this.UnitData.MaxHealth, false, false, false, null);
                        } else {
                            // Below FgVersionToWrite, a type with a nonzero BecomesAtFullHealth
                            // has its saved health divided by 100 and floored at 1. For example,
                            // 250 becomes 2, and 40 becomes 0 and is then raised to 1.
                            int SavedHealth = Convert.ToInt32(value);
                            if (FgVersion < ForegroundObject.FgVersionToWrite && this.UnitData.Immutable.BecomesAtFullHealth != 0) {
                                SavedHealth /= 100;
                                if (SavedHealth < 1) SavedHealth = 1;
                            }
                            this.SetHealth(SavedHealth, false, false, false, null);
                        }
                        // Health is read back after SetHealth, so whatever value SetHealth left
                        // behind decides whether the object counts as scrapped on load.
                        if (this.Health <= 0) {
                            this.WasScrapped = ScrappedType.ZeroHealthOnLoad;
                        }
                        break;
                    case FGStateStringPrefixes.WeaponLoadingProgress:
                        // Uses the same divide-by-20 rule for versions below 4 as the cloak and
                        // paralysis segments.
                        if (FgVersion >= 4)
                        {
                            this.AttackRechargeSeconds = Convert.ToInt32(value);
                        }
                        else
                        {
                            this.AttackRechargeSeconds = Convert.ToInt32(value) / 20;
                        }
                        // The full recharge value is taken after the conversion, so both fields
                        // hold the same number.
                        this.FullAttackRechargeSeconds = this.AttackRechargeSeconds;
                        if (FgVersion < 7) { //Combining AttackRecharge and AbilityRecharge in FgVersion 7
                            // Only a unit whose attack recharge is still pending, and whose type
                            // has an ability recharge, starts with the full ability recharge of
                            // its type.
                            if (this.AttackRechargeSeconds > 0 && this.UnitData.Immutable.AbilityRechargeSeconds > 0) {
                                this.AbilityRechargeSeconds = this.UnitData.Immutable.AbilityRechargeSeconds;
                            }
                        }
                        break;
                    case FGStateStringPrefixes.WhetherSelfBuilding:
                        // Flag segments like this one, BuyQueueDisabled and BuyQueueLooping work
                        // by their presence alone; their value part is ignored.
                        this.IsSelfBuilding = true;
                        break;
                    case FGStateStringPrefixes.LastBuildResourceCost:
                        // Below version 6, one amount becomes the stored build resources and build
                        // points are reset to 0. From version 6 the value is "points:a:b", and a
                        // and b are summed into stored resources; "5:100:40" gives 5 build points
                        // and the sum of FInt.Create(100) and FInt.Create(40).
                        if (FgVersion < 6) {
                            FInt ResourcesAlreadyPaidEffectively = FInt.Create(Convert.ToInt64(value), false);
                            this.SetStoredBuildResources(ResourcesAlreadyPaidEffectively, false);
                            this.InternalBuildPoints = 0;
                        } else {
                            miniSegments = value.Split(':');
                            this.InternalBuildPoints = Convert.ToInt32(miniSegments[0]);
                            this.SetStoredBuildResources(FInt.Create(Convert.ToInt64(miniSegments[1]), false) + FInt.Create(Convert.ToInt64(miniSegments[2]), false), false);
                        }
                        break;
                    case FGStateStringPrefixes.NextConstructionType:
                        this.NextBuildType = (ForegroundObjectType)(Int32)(Convert.ToInt32(value));
                        break;
                    case FGStateStringPrefixes.BuyQueueDisabled:
                        this.IsBuyQueueEnabled = false;
                        break;
                    case FGStateStringPrefixes.BuyQueue:
                        miniSegments = value.Split(':');
                        // The queue is replaced rather than appended to, and items for which
                        // ReadCommaString returns null are dropped.
                        this.BuyQueue = new List<BuyQueueItem>();
                        for (int j = 0; j < miniSegments.Length; j++) {
                            string contents = miniSegments[j];
                            BuyQueueItem createdItem = BuyQueueItem.ReadCommaString(this, contents);
                            if (createdItem != null) {
                                this.BuyQueue.Add(createdItem);
                            }
                        }
                        break;
                    case FGStateStringPrefixes.ControlGroups:
                        miniSegments = value.Split(':');
                        if (miniSegments.Length > 0 && this.UnitData.Immutable.ShipType != ShipType.ShipModule) { //ships which can't be in a control group, such as modules, were erroneously picking up control groups in the past; prevent that moving forward
                            // The tracker is created only when one is needed, and each saved
                            // number is passed to Set with both flags true.
                            if (this.ControlGroup == null) this.ControlGroup = new ControlGroupTracker(this);
                            for (int j = 0; j < miniSegments.Length; j++) {
                                this.ControlGroup.Set(Convert.ToInt32(miniSegments[j]), true, true);
                            }
                        }
                        break;
                    case FGStateStringPrefixes.BuyQueueLooping:
                        this.IsBuyQueueLooping = true;
                        break;
                    case FGStateStringPrefixes.GatherPoint:
                        miniSegments = value.Split(':');
                        // The value is "x:y" in integers.
                        this.GatherPoint = ZenmevelPoint.Create(Convert.ToInt32(miniSegments[0]), Convert.ToInt32(miniSegments[1]));
                        break;
                    case FGStateStringPrefixes.ObjectToKillNumber:
                        this.OnlyForDuringLoadingData.LoadedObjectToKillNumber = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.ObjectToAssistNumber:
                        this.OnlyForDuringLoadingData.LoadedObjectToAssistNumber = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.TractorBeamObjects:
                        miniSegments = value.Split(':');
                        // The array is sized to the number of saved entries. The numbers stay
                        // unresolved in OnlyForDuringLoadingData.
                        this.OnlyForDuringLoadingData.LoadedTractorBeamObjects = new int[miniSegments.Length];
                        for (int j = 0; j < miniSegments.Length; j++) {
                            this.OnlyForDuringLoadingData.LoadedTractorBeamObjects[j] = Convert.ToInt32(miniSegments[j]);
                        }
                        break;
                    case FGStateStringPrefixes.LastShotFiredGameSecond:
                        this.LastShotFiredGameSecond = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.LastAngeredGameSecond:
                        this.LastAngeredGameSecond = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.DestinationPoint:
                        miniSegments = value.Split(':');
                        ZenmevelPoint point = ZenmevelPoint.Create(Convert.ToInt32(miniSegments[0]), Convert.ToInt32(miniSegments[1]));
                        // The destination goes in through SetDestinationInner with false, and the
                        // object is then marked as already checked.
                        this.SetDestinationInner(point, false);
                        this.HasCheckedDestination = true;
                        break;
                    case FGStateStringPrefixes.SpecialForcesAble:
                        // An empty value means SpecialForces; otherwise the value is the numeric
                        // behavior type.
                        if (value.Length > 0) {
                            this.AIBehaviorType = (AIBehaviorType)(Convert.ToInt32(value));
                        } else {
                            this.AIBehaviorType = AIBehaviorType.SpecialForces;
                        }
                        break;
                    case FGStateStringPrefixes.DestinationAIBlocking:
                        this.IsDestinationAIBlocking = true;
                        break;
                    case FGStateStringPrefixes.EngineDamage:
                        this.EngineDamage = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.IsSettledAtLocation:
                        this.IsSettledAtLocation = true;
                        break;
                    case FGStateStringPrefixes.IsAttackMoving:
                        this.IsAttackMoving = true;
                        break;
                    case FGStateStringPrefixes.DestinationMovesByPlayer:
                        this.IsDestinationSetByPlayer = true;
                        break;
                    case FGStateStringPrefixes.FocalPoint:
                        miniSegments = value.Split(':');
                        this.FocalPoint = ZenmevelPoint.Create(Convert.ToInt32(miniSegments[0]), Convert.ToInt32(miniSegments[1]));
                        break;
                    case FGStateStringPrefixes.StoredUnitCommands:
                        miniSegments = value.Split(':');
                        if (miniSegments.Length > 0) {
                            this.OnlyForDuringLoadingData.LoadedUnitCommands = new UnitCommand[miniSegments.Length];
                            for (int j = 0; j < miniSegments.Length; j++) {
                                this.OnlyForDuringLoadingData.LoadedUnitCommands[j] = UnitCommand.CreateFromStateString(miniSegments[j]);
                            }
                        }
                        break;
                    case FGStateStringPrefixes.RemainingParalysis:
                        if (FgVersion >= 4)
                        {
                            this.ParalysisSeconds = Convert.ToInt32(value);
                        }
                        else
                        {
                            this.ParalysisSeconds = Convert.ToInt32(value) / 20;
                        }
                        break;
                    case FGStateStringPrefixes.SlowestGroupMoveSpeed:
                        // Without ':' the whole value is the boostable speed and the non-boostable
                        // speed is 0. With ':' both are read, and a non-boostable speed below 6 is
                        // zeroed; "40:5" gives 40 and 0, while "40:8" gives 40 and 8.
                        if (value.IndexOf(":") < 0) {
                            this.SlowestBoostableGroupMoveSpeed = Convert.ToInt32(value);
                            this.SlowestNonBoostableGroupMoveSpeed = 0;
                        } else {
                            miniSegments = value.Split(':');
                            if (miniSegments.Length > 0) {
                                this.SlowestBoostableGroupMoveSpeed = Convert.ToInt32(miniSegments[0]);
                                this.SlowestNonBoostableGroupMoveSpeed = Convert.ToInt32(miniSegments[1]);
                                if (this.SlowestNonBoostableGroupMoveSpeed < 6) {
                                    this.SlowestNonBoostableGroupMoveSpeed = 0;
                                }
                            }
                        }
                        break;
                    case FGStateStringPrefixes.ImmobilityRetreating:
                        // Goes through SetIsFreeRoaming, so its same-value and warhead early
                        // returns apply here as well.
                        this.SetIsFreeRoaming(true);
                        break;
                    case FGStateStringPrefixes.LoadedTransportObjects:
                        miniSegments = value.Split(':');
                        this.OnlyForDuringLoadingData.LoadedTransportObjects = new int[miniSegments.Length];
                        for (int j = 0; j < miniSegments.Length; j++) {
                            this.OnlyForDuringLoadingData.LoadedTransportObjects[j] = Convert.ToInt32(miniSegments[j]);
                        }
                        break;
                    case FGStateStringPrefixes.ObjectToTransportNumber:
                        this.OnlyForDuringLoadingData.LoadedObjectToTransportNumber = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.IsWaitingAtTransportFocalPoint:
                        // Restores the focal point, the waiting flag and free roaming together,
                        // from a "x:y" value.
                        miniSegments = value.Split(':');
                        this.FocalPoint = ZenmevelPoint.Create(Convert.ToInt32(miniSegments[0]), Convert.ToInt32(miniSegments[1]));
                        this.IsWaitingAtFocalPoint = true;
                        this.SetIsFreeRoaming(true);
                        break;
                    case FGStateStringPrefixes.NextForegroundToConstructNumber:
                        this.NextBuildFGObjectNumber = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.PreferredTargetType:
                        this.SetPreferredTargetType((ForegroundObjectType)(Int32)(Convert.ToInt32(value)));
                        break;
                    case FGStateStringPrefixes.ActionStatus:
                        this.ActionStatus = (ActionStatus)Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.ToBeRegeneratedOnAnotherPlanet:
                        this.ToBeRegeneratedOnAnotherPlanet = true;
                        break;
                    case FGStateStringPrefixes.LastPerPlanetTimerStarted:
                        this.LastPerPlanetTimerStarted = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.InvisibilityCloakFailCount:
                        this.InvisibilityCloakFailCount = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.FormationOffset:
                        miniSegments = value.Split(':');
                        this.FormationOffsetX = Convert.ToInt32(miniSegments[0]);
                        this.FormationOffsetY = Convert.ToInt32(miniSegments[1]);
                        break;
                    // Accepted without effect, so that this prefix does not reach the throwing
                    // default branch.
                    case FGStateStringPrefixes.RESERVED42:
                        break;
                    case FGStateStringPrefixes.ShipAttachmentPoints:
                        // Only types that have attachment points read this segment. The mapping
                        // array and Modules are created the first time, every slot is reset to -1,
                        // and then entry j gives the module number at point j. For example, a
                        // three-entry list whose middle entry equals SERIALIZED_NULL leaves slot 1
                        // at -1.
                        if (UnitData.Immutable.ShipAttachmentPoints != null && UnitData.Immutable.ShipAttachmentPoints.Length > 0) {
                            miniSegments = value.Split(':');
                            if (OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings == null) {
                                OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings = new int[this.UnitData.Immutable.ShipAttachmentPoints.Length];
                                this.Modules = new ForegroundObject[this.UnitData.Immutable.ShipAttachmentPoints.Length];
                            }
                            for (int j = 0; j < UnitData.Immutable.ShipAttachmentPoints.Length; j++) {
                                OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings[j] = -1;
                            }
                            for (int j = 0; j < miniSegments.Length; j++) {
                                if (miniSegments[j] != ForegroundObject.SERIALIZED_NULL) {
                                    OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings[j] = Convert.ToInt32(miniSegments[j]);
                                    //I know we want to do this, but we might not be loaded yet, so use the temporary dictionary object for now
                                    Game.Instance.ClientReceivingData_tempParentToModuleFGNumberMappings[OnlyForDuringLoadingData.LoadingState_ShipAttachmentPointToFGObjectMappings[j]] = FGObjectNumber;
                                }
                            }
                        }
                        break;
                    case FGStateStringPrefixes.LastModuleTypeToAttachmentPointMappings:
                        if (UnitData.Immutable.ShipAttachmentPoints != null && UnitData.Immutable.ShipAttachmentPoints.Length > 0) {
                            miniSegments = value.Split(':');
                            // The array is sized to the attachment-point count of the type, and
                            // each ':' entry is cast to a type.
                            if (this.LastModuleTypeToAttachmentPointMappings == null) this.LastModuleTypeToAttachmentPointMappings = new ForegroundObjectType[this.UnitData.Immutable.ShipAttachmentPoints.Length];
                            for (int j = 0; j < miniSegments.Length; j++) {
                                this.LastModuleTypeToAttachmentPointMappings[j] = (ForegroundObjectType)(Int32)Convert.ToInt32(miniSegments[j]);
                            }
                        }
                        break;
                    case FGStateStringPrefixes.Unloading:
                        this.Unloading = true;
                        break;
                    case FGStateStringPrefixes.LastTransportUnloadGameSecond:
                        this.LastTransportUnloadGameSecond = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.IsGuardingObjectCoordinator:
                        this.OnlyForDuringLoadingData.LoadedGuardingIsObjectCoordinator = true;
                        break;
                    case FGStateStringPrefixes.SubroutineType:
                        this.SubroutineType = (AISubroutineType)Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.SubroutineMissions:
                        // The list is replaced, and each ':' piece is parsed by the
                        // AISubroutineMissionDescription constructor.
                        this.SubroutineMissions = new List<AISubroutineMissionDescription>();
                        miniSegments = value.Split(':');
                        for (int j = 0; j < miniSegments.Length; j++) {
                            string subValue = miniSegments[j];
                            this.SubroutineMissions.Add(new AISubroutineMissionDescription(subValue));
                        }
                        break;
                    case FGStateStringPrefixes.SubroutineMaturityExperiencePoints:
                        this.SubroutineMaturityExperiencePoints = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.BarracksContainedUnits:
                        miniSegments = value.Split(':');
                        this.BarracksContainedUnits = new List<ForegroundObjectType>();
                        for (int j = 0; j < miniSegments.Length; j++) {
                            string subValue = miniSegments[j];
                            // Empty pieces are skipped, so an empty value leaves an empty list
                            // rather than throwing.
                            if (subValue == "") continue;
                            ForegroundObjectType unitTypeInContainer = (ForegroundObjectType)Convert.ToInt32(subValue);
                            this.BarracksContainedUnits.Add(unitTypeInContainer);
                        }
                        break;
                    case FGStateStringPrefixes.LastDamagedByMineGameSecond:
                        this.LastDamagedByMineGameSecond = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.TransportUnloadQueue:
                        // The value is a ':' list of "type,amount" pairs; "5,3:7,1" yields two
                        // queue items, with amounts 3 and 1.
                        miniSegments = value.Split(':');
                        this.TransportUnloadQueue = new List<TransportUnloadQueueItem>();
                        for (int j = 0; j < miniSegments.Length; j++) {
                            string subValue = miniSegments[j];
                            if (subValue == "") continue;
                            string[] flyweightMiniSegments = subValue.Split(',');
                            ForegroundObjectType unitTypeInQueue = (ForegroundObjectType)Convert.ToInt32(flyweightMiniSegments[0]);
                            int amount = Convert.ToInt32(flyweightMiniSegments[1]);
                            this.TransportUnloadQueue.Add(new TransportUnloadQueueItem(unitTypeInQueue, amount));
                        }
                        break;
                    case FGStateStringPrefixes.TargetOfGalaxyWideChaseFGObjectNumber:
                        this.OnlyForDuringLoadingData.LoadedTargetOfGalaxyWideChaseFGObjectNumber = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.AbilityRechargeProgress:
                        this.AbilityRechargeSeconds = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.LastDamagedGameSecond:
                        this.LastDamagedGameSecond = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.ArmorDamage:
                        this.ArmorDamage = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.IsAutoExploring:
                        this.IsAutoExploring = true;
                        break;
                    case FGStateStringPrefixes.IsDestinationLockedInForAttackRun:
                        this.IsDestinationLockedInForAttackRun = true;
                        break;
                    case FGStateStringPrefixes.PlayerReclamationAmounts:
                        // Sized to the current player count. Extra saved values are ignored and
                        // missing ones stay 0; with 3 players, "10:20" gives [10, 20, 0]. The two
                        // cases that follow use the same rule.
                        this.PlayerReclamationAmounts = new int[Game.Instance.players.Length];
                        miniSegments = value.Split(':');
                        for (int j = 0; j < miniSegments.Length && j < this.PlayerReclamationAmounts.Length; j++) {
                            this.PlayerReclamationAmounts[j] = Convert.ToInt32(miniSegments[j]);
                        }
                        break;
                    case FGStateStringPrefixes.PlayerReprocessingAmounts:
                        this.PlayerReprocessingAmounts = new int[Game.Instance.players.Length];
                        miniSegments = value.Split(':');
                        for (int j = 0; j < miniSegments.Length && j < this.PlayerReprocessingAmounts.Length; j++) {
                            this.PlayerReprocessingAmounts[j] = Convert.ToInt32(miniSegments[j]);
                        }
                        break;
                    case FGStateStringPrefixes.PlayerOverloadingAmounts:
                        this.PlayerOverloadingAmounts = new int[Game.Instance.players.Length];
                        miniSegments = value.Split(':');
                        for (int j = 0; j < miniSegments.Length && j < this.PlayerOverloadingAmounts.Length; j++) {
                            this.PlayerOverloadingAmounts[j] = Convert.ToInt32(miniSegments[j]);
                        }
                        break;
                    case FGStateStringPrefixes.BeenFreeThreatSinceGameSecond:
                        this.BeenFreeThreatSinceGameSecond = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.CarrierOnly_PartialDamageDone:
                        this.CarrierOnly_PartialDamageDone = Convert.ToInt32(value);
                        break;
                    case FGStateStringPrefixes.Flags:
                        this.Flags = (ForegroundObjectFlags)Convert.ToInt32(value);
                        break;
                    
                    default:
                        throw new Exception("Unknown prefix '" + prefix + "'");
                }
            } catch (Exception e) {
                // The new exception carries the raw segment, its value part and the inner
                // exception's text on separate lines; the inner exception is kept only as text.
                throw new Exception(segment + "\n" + value + "\n" + e.ToString());
            }
        }
        // These fixups run after every segment has been read, so they see the final type and
        // flags.
        if (this.UnitData.MoveSpeed <= 0) {
            this.IsSettledAtLocation = true;
        }
        // Force-field and exo-shield types start with the field on, unless they are still
        // self-building or the field is suppressed by cloak.
        if (this.UnitData.Immutable.CreatesForceField || this.UnitData.Immutable.ExoShieldShipType != ShipType.None) {
            if (!this.IsSelfBuilding && !this.GetEffectiveIsForcefieldSuppressedByCloak()) {
                this.SetIsForceFieldOn(true);
            }
        }

        //Great, now time to go and make some fixups
        if (this.OnlyForDuringLoadingData.LoadedPlanet != null) {
            // A home command station on a planet records its owner as that planet's home player
            // and marks the planet as originally a home planet.
            if (this.UnitData.Immutable.IsAIHomeCommandStation || this.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome) {
                this.OnlyForDuringLoadingData.LoadedPlanet.PlayerHomePlanet = this.UnitData.PlayerNumber;
                this.OnlyForDuringLoadingData.LoadedPlanet.WasOriginallyHomePlanet = true;
            }
        }
        // Runs after the move-speed check above, so an AI unit ends up unsettled even with zero
        // move speed, unless its type has AbsolutelyShouldNotMoveOnLoad.
        if (this.UnitData.Player.Type == PlayerType.AI && !this.UnitData.Immutable.AbsolutelyShouldNotMoveOnLoad) {
            this.IsSettledAtLocation = false;
        }

        return true;
    }

    public int GetEffectiveMetalProduction() {
        return this.UnitData.FinalMetalProduction;
    }


    /// <summary>
    /// Each value is summed into the aggregate hash. Because X and Y are added together, (3,5) and
    /// (5,3) contribute the same amount, and a destination at (0,0) counts as no destination.
    /// </summary>
    public void CalculateForAggregateHash() {
        Game.Instance.AddToAggregateShipHash(this.locationCenter.X + this.locationCenter.Y);//determinism testing
        if (this.ObjectToKill != null) {
            Game.Instance.AddToAggregateShipHash(this.ObjectToKill.FGObjectNumber);
        }
        if (this.DestinationPoint.X != 0 || this.DestinationPoint.Y != 0) {
            Game.Instance.AddToAggregateShipHash(this.DestinationPoint.X + this.DestinationPoint.Y);
            if (!this.HasCheckedDestination) {
                Game.Instance.AddToAggregateShipHash(this.FGObjectNumber);//this is so that the timing of when we set has checked destination can be compared, because that would otherwise only have a very small chance to hash in order
            }
        }
    }

    /// <summary>
    /// A force-field type reports a square of side twice the field radius around its center; radius
    /// 300 at (1000,2000) gives (700,1700,600,600). Any other type reports its sprite rectangle
    /// centered on its location.
    /// </summary>
    public ZenmevelRectangle CalculateDisplayBounds() {
        if (this.UnitData.Immutable.CreatesForceField) {
            int size = this.CurrentForceFieldRadius + this.CurrentForceFieldRadius;
            return ZenmevelRectangle.Create(this.LocationCenter.X - this.CurrentForceFieldRadius, this.LocationCenter.Y - this.CurrentForceFieldRadius,
                    size, size);
        } else {
            IGameImage gameImage = this.UnitData.Immutable.Animator.Image;
            return ZenmevelRectangle.Create(this.LocationCenter.X - gameImage.SpriteHalfWidth, this.LocationCenter.Y - gameImage.SpriteHalfHeight,
                    gameImage.SpriteWidth,
                    gameImage.SpriteHeight);
        }
    }

    /// <summary>
    /// Coordinates are clamped to plus or minus 2,000,000,000 before anything else, so
    /// 2,100,000,000 becomes 2,000,000,000. The old position is kept so the later tractor and beam
    /// steps can apply the final movement delta.
    /// </summary>
    public void SetPosition(int X, int Y) {
        if (X < -2000000000) X = -2000000000;
        if (X > 2000000000) X = 2000000000;

        if (Y < -2000000000) Y = -2000000000;
        if (Y > 2000000000) Y = 2000000000;

        int oldX = this.locationCenter.X;
        int oldY = this.locationCenter.Y;
        // The unit is unsettled only when a coordinate actually changes; a call with the current
        // position keeps the flag as it was.
        if (this.locationCenter.X != X || this.locationCenter.Y != Y) {
            this.IsSettledAtLocation = false;
        }
        this.locationCenter.X = X;
        this.locationCenter.Y = Y;

        // The push-out applies only to units on a planet with a rollup, whose type cannot pass
        // through force fields and which are not modules.
        if (this.CurrentPlanet != null && !this.UnitData.Immutable.CanMoveThroughForcefields
           && this.UnitData.Immutable.ShipType != ShipType.ShipModule && this.CurrentRollup != null) {
            PlanetUnitRollup rollup = this.CurrentRollup;
            List<ForegroundObject> objects = rollup.EnemyStrongForceFields;
            if (objects.Count > 0) {
                int rangeToTestBespoke;
                ZenmevelPoint testLoc = this.locationCenter;

                int retriesLeft = 0;
                int foundRange = 0;
                ForegroundObject result = null;
                ForegroundObject firstFound = null;

                ZenmevelPoint combinedPoint = ZenmevelPoint.Create(0, 0);
                ZenmevelPoint tempCalculatedPoint;
                FInt tempCalculatedAngle;

                // Desperate mode is chosen when Mat.VeryBasicWrongRange between the new and old
                // positions is under 1000. In that mode the search stops at a second overlapping
                // field, and the final point may be rolled back to the old position.
                bool desperateFind = Mat.VeryBasicWrongRange(this.locationCenter.X, this.locationCenter.Y, oldX, oldY) < 1000;

                for (int i = 0; i < objects.Count; i++) {
                    ForegroundObject obj = objects[i];
                    if (!obj.IsForceFieldOn) continue;

                    // A field overlaps when the distance between centers is at most the unit's
                    // LoneUnitRadius plus the field radius. The cheap approximate test filters
                    // first, and only survivors get the exact distance.
                    rangeToTestBespoke = this.UnitData.Immutable.LoneUnitRadius + obj.CurrentForceFieldRadius;

                    int approxDist = Mat.ApproxDistanceBetweenPointsFast(obj.locationCenter, testLoc, rangeToTestBespoke);
                    if (approxDist > rangeToTestBespoke) continue;

                    //if we reach here, then we have to do a more precise calculation
                    int actualDist = Mat.DistanceBetweenPoints(obj.LocationCenter, testLoc);
                    if (actualDist > rangeToTestBespoke) continue;

                    // result ends as the last overlapping field. retriesLeft counts the first
                    // overlap plus every later one whose center differs from the first, and
                    // combinedPoint sums the centers of those counted.
                    result = obj;
                    if (firstFound == null) {
                        firstFound = obj;
                        retriesLeft++;
                        combinedPoint.X += result.locationCenter.X;
                        combinedPoint.Y += result.locationCenter.Y;
                    }

                    if (result.locationCenter != firstFound.locationCenter) {
                        retriesLeft++;
                        combinedPoint.X += result.locationCenter.X;
                        combinedPoint.Y += result.locationCenter.Y;
                    }
                    // The overlap depth is field radius minus distance plus unit radius, and the
                    // largest depth seen is kept. Radius 200, unit radius 20 and distance 150 give
                    // 70.
                    int foundRangeTest = obj.CurrentForceFieldRadius - actualDist + this.UnitData.Immutable.LoneUnitRadius;
                    if (foundRange < foundRangeTest) foundRange = foundRangeTest;
                    // While only one field has counted, the test point becomes the current
                    // location moved foundRange away from that field's center. It is always built
                    // from locationCenter, not from the previous test point.
                    if (retriesLeft == 1 || desperateFind) { //going back a bit based on the distance vector from the first found location
                        if (retriesLeft > 1) break; //fall out of the loop, the following code will use it
                        tempCalculatedPoint = this.locationCenter;
                        tempCalculatedAngle = Mat.AngleBetweenPointsRadians(result.locationCenter, testLoc);
                        tempCalculatedPoint.Y += (foundRange * Mat.Sin(tempCalculatedAngle)).IntValue;
                        tempCalculatedPoint.X += (foundRange * Mat.Cos(tempCalculatedAngle)).IntValue;
                        testLoc = tempCalculatedPoint;
                    }
                }
                if (retriesLeft > 0) {
                    // With several fields, the unit is pushed away from the average of their
                    // centers. Note that Cos is paired with X and Sin with Y here.
                    if (retriesLeft > 1) {
                        // Centers at (0,0) and (400,0) average to (200,0); the averaging divides
                        // by the count using integer division.
                        combinedPoint.X /= retriesLeft;
                        combinedPoint.Y /= retriesLeft;
                        tempCalculatedAngle = Mat.AngleBetweenPointsRadians(combinedPoint, this.locationCenter);
                        testLoc = ZenmevelPoint.Create(this.locationCenter.X + (foundRange * Mat.Cos(tempCalculatedAngle)).IntValue,
                            this.locationCenter.Y + (foundRange * Mat.Sin(tempCalculatedAngle)).IntValue);
                        // In desperate mode, if the pushed point still lies inside any active
                        // field, the unit goes back to where it was before this call.
                        if (desperateFind) {
                            ForegroundObject result2 = null;
                            for (int i = 0; i < objects.Count; i++) {
                                result2 = objects[i];
                                if (!result2.IsForceFieldOn) continue;

                                rangeToTestBespoke = this.UnitData.Immutable.LoneUnitRadius + result2.CurrentForceFieldRadius;

                                if (Mat.ApproxDistanceBetweenPointsFast(result2.locationCenter, testLoc, rangeToTestBespoke) > rangeToTestBespoke) continue;
                                //if we reach here, then we have to do a more precise calculation
                                if (Mat.DistanceBetweenPoints(result2.locationCenter, testLoc) > rangeToTestBespoke) continue;

                                //We're still inside a force field, so just go back to the old X/Y
                                testLoc.X = oldX;
                                testLoc.Y = oldY;
                                break;
                            }
                        }
                    }
                    // The field is written directly, so the adjusted point is not run through this
                    // method again.
                    this.locationCenter = testLoc;
                }
                // Any overlap at all, not just a counted one, kills a type whose explosions equal
                // death, after its position has been adjusted, with the last overlapping field as
                // the cause.
                if (result != null && this.UnitData.Immutable.ExplosionsEqualsDeath) {
                    this.ObjectThatTriggeredAreaDamage = result;
                    this.Die(DeathCause.ExplodedOnContactWithForcefield, result);
                }
            }
        }

        // This is the reverse case: an active strong field owned by this unit shoves enemy mobile
        // units. Immobile units, units that can pass through fields and units with strong fields
        // of their own are skipped.
        if (this.UnitData.Immutable.CreatesForceField && this.IsForceFieldOn && !this.UnitData.Immutable.IsWeakForceField && this.CurrentRollup != null) {
            List<ForegroundObject> objects = this.CurrentRollup.EnemyMobile;
            for (int i = 0; i < objects.Count; i++) {
                ForegroundObject obj = objects[i];
                if (obj.UnitData.MoveSpeed <= 0 || obj.UnitData.Immutable.CanMoveThroughForcefields) continue;
                if (obj.UnitData.Immutable.CreatesForceField && !obj.UnitData.Immutable.IsWeakForceField) continue;
                int rangeToTestBespoke = obj.UnitData.Immutable.LoneUnitRadius + this.CurrentForceFieldRadius;

                int approxDist = Mat.ApproxDistanceBetweenPointsFast(obj.LocationCenter, this.LocationCenter, rangeToTestBespoke);
                // Only the approximate distance test decides whether an enemy is pushed.
                if (approxDist > rangeToTestBespoke) continue;

                // The enemy is placed on the ring at its radius plus this field's radius from this
                // center, along its current bearing; field radius 300 and unit radius 20 put it
                // 320 away. The enemy's field is written directly, so its own SetPosition logic
                // does not run.
                ZenmevelPoint loc = this.LocationCenter;
                FInt angle = Mat.AngleBetweenPointsRadians(loc, obj.LocationCenter);
                loc.Y += (rangeToTestBespoke * Mat.Sin(angle)).IntValue;
                loc.X += (rangeToTestBespoke * Mat.Cos(angle)).IntValue;
                obj.locationCenter = loc;

                if (obj.UnitData.Immutable.ExplosionsEqualsDeath) {
                    obj.ObjectThatTriggeredAreaDamage = this;
                    obj.Die(DeathCause.ExplodedOnContactWithForcefield, this);
                }
            }
        }
        if (this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0) {
            // The delta is taken after the push-out, so tractored objects follow the unit's final
            // position rather than the requested one.
            int xDelta = this.locationCenter.X - oldX;
            int yDelta = this.locationCenter.Y - oldY;
            for (int i = 0; i < this.TractorBeamObjects.Count; i++) {
                ForegroundObject obj = this.TractorBeamObjects[i];
                // Tractored objects on the same planet move through SetPosition, so their own
                // push-out and tractor steps run in turn.
                if (obj.CurrentPlanet == this.CurrentPlanet)
                    obj.SetPosition(obj.locationCenter.X + xDelta, obj.locationCenter.Y + yDelta);
            }
        }

        // Only per-frame beams that are not the re-aimable kind, and that have a non-empty point,
        // are shifted by the final movement delta.
        if (this.UnitData.Immutable.BeamWeaponUsesPerFrameLogic && !this.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic && !Mat.IsPointEmpty(this.BeamWeaponPoint)) {
            ZenmevelPoint point = this.BeamWeaponPoint;
            point.X += this.locationCenter.X - oldX;
            point.Y += this.locationCenter.Y - oldY;
            this.BeamWeaponPoint = point;
        }
        // Set on every call, including calls that left the position unchanged.
        this.IsAIRefreshNeededNonSim = true;
    }
    public ZenmevelPoint LocationCenter {
        get {
            return this.locationCenter;
        }
        set {
            // Any write to LocationCenter goes through SetPosition, with its clamping and
            // push-outs.
            this.SetPosition(value.X, value.Y);
        }
    }

    //this is only appropriate to use in the case of projectiles hitting other units, or other units trying to exactly path onto this one
    public ZenmevelPoint GetCollisionLocationCenter(ForegroundObject OtherObject) {
        // The lower-number rule means only one of two same-team movers reports its destination to
        // the other. With objects 4 and 9, object 4 returns its destination when asked about 9,
        // while 9 returns its current location when asked about 4.
        if (this.UnitData.Immutable.CollidesWithDestination && //we have to be a mover
            OtherObject.UnitData.Immutable.CollidesWithDestination && //the other has to be a mover
            !OtherObject.UnitData.Immutable.BuiltViaDirectPlacement && //the other has to not be a gasser or similar
            this.EffectiveMoveSpeed > 0 && //we have to be moving
            !Mat.IsPointEmpty(this.DestinationPoint) && //we have to have someplace to go
            this.FGObjectNumber < OtherObject.FGObjectNumber &&
            Player.AreSameTeam(OtherObject.UnitData.PlayerNumber, this.UnitData.PlayerNumber) // only factor for non-hostiles
            ) {
            return this.DestinationPoint;//if all those conditions are met, then we're basically going to the place we're heading, because we'll go overtop of the unit at its current position, in order to get to the one further along forward... well, minus 1 cell, but depending on the update order, that might count...
        }
        return this.LocationCenter;//if we're not going to get there very quickly and reliably, we're still basically where we are anyway
    }

    public FInt RotationRadiansSim {
        get {
            return this.rotationRadiansSim;
        }
        set {
            if (this.rotationRadiansSim == value) return;//avoid a bit of extraneous work when the value is the same as before;
            this.rotationRadiansSim = value;
            this.rotationDegreesNonSim = value.ToFloatNonSimRadiansToDegrees();
        }
    }

    /// <summary>
    /// The short overload always includes contained units.
    /// </summary>
    public FInt GetCurrentStrength(bool IncludeMunitionsBoostingAndSimilar) {
        return this.GetCurrentStrength(IncludeMunitionsBoostingAndSimilar, true);
    }
    public FInt GetCurrentStrength(bool IncludeMunitionsBoostingAndSimilar, bool IncludeContents) {
        // A self-building unit counts as zero strength, with no boost or contents added.
        if (this.IsSelfBuilding) return Mat.Zero;
        FInt Result = this.UnitData.Strength;
        if (IncludeMunitionsBoostingAndSimilar && this.EffectiveMunitionsBoostedAmount != Mat.Zero) {
            // The boost multiplies by one plus the boosted amount, so an amount equal to Mat.One
            // doubles the strength.
            Result *= (this.EffectiveMunitionsBoostedAmount + Mat.One);
        }
        if (IncludeContents) {
            // Transported units take priority over barracks contents, and swallowing types skip
            // the transport branch and fall through to the barracks check. Both branches share
            // lastContainedUnitsCount and LastContainedUnitsStrength.
            if (this.TransportObjects != null && this.TransportObjects.Count > 0 && !this.UnitData.Immutable.SwallowsEnemyShips) {
                // The cached sum is rebuilt only when the count differs from the last one
                // recorded, or when the stored sum is negative.
                if (this.lastContainedUnitsCount != this.TransportObjects.Count || this.LastContainedUnitsStrength < 0) {
                    this.lastContainedUnitsCount = this.TransportObjects.Count;
                    this.LastContainedUnitsStrength = Mat.Zero;
                    for (int i = 0; i < this.TransportObjects.Count; i++) {
                        this.LastContainedUnitsStrength += this.TransportObjects[i].UnitData.Strength;
                    }
                    this.IsAIRefreshNeededNonSim = true;
                }
                return Result + this.LastContainedUnitsStrength;
            } else if (this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0) {
                if (this.lastContainedUnitsCount != this.BarracksContainedUnits.Count || this.LastContainedUnitsStrength < 0) {
                    this.lastContainedUnitsCount = this.BarracksContainedUnits.Count;
                    this.LastContainedUnitsStrength = Mat.Zero;
                    for (int i = 0; i < this.BarracksContainedUnits.Count; i++) {
                        ForegroundObjectType containedType = this.BarracksContainedUnits[i];
                        // The barracks entry is looked up by its numeric value in the owner's
                        // UnitTypes, and missing entries add nothing.
                        ForegroundUnitType type = this.UnitData.Player.UnitTypes[(int)containedType];
                        if (type != null)
                            this.LastContainedUnitsStrength += type.Strength;
                    }
                    this.IsAIRefreshNeededNonSim = true;
                }
                return Result + this.LastContainedUnitsStrength;
            }
        }

        return Result;
    }

    /// <summary>
    /// Only turning free roaming on can be refused; turning it off always goes through when the
    /// value differs.
    /// </summary>
    public void SetIsFreeRoaming(bool NewValue) {
        if (NewValue == this.IsFreeRoaming) {
            return; //prevents an unnecessary IsAIRefreshNeededNonSim from happening
        }
        if (NewValue && this.UnitData.Immutable.ShipType == ShipType.Launched_Missile && this.ActionStatus == ActionStatus.Normal && this.UnitData.Player.GalaxySettings.PreventWarheadFRD) {
            return; //prevents player-spawned warheads from becoming FRD when they run out of fuel
        }
        this.IsFreeRoaming = NewValue;
    }


    /// <summary>
    /// Both the angered and the alerted game seconds take the current game second.
    /// </summary>
    public void Anger() {
        LastAngeredGameSecond = Game.Instance.GameSecond;
        LastAlertedGameSecond = Game.Instance.GameSecond;
        if (this.UnitData.Player.Type == PlayerType.AI) IsBuyQueueEnabled = true; //this is the "defense degenerate" toggle
    }

    /// <summary>
    /// The image index is the object number modulo the array length. With a length of 8, number 17
    /// gives 1, number 16 gives 0 and is raised to 1, and a negative remainder is also raised to 1.
    /// Each image is loaded on first use and then kept in the array.
    /// </summary>
    public GameImage GetCamouflageImage() {
        int which = this.FGObjectNumber % CamouflageImages.Length;
        if (which < 1) which = 1;//number 0 is a specialty camouflage, and we should just never get it otherwise
        if (CamouflageImages[which] == null) {
            CamouflageImages[which] = Game.Instance.GetGameImage("Junk/" + which, UnityEngine.TextureWrapMode.Clamp);
        }
        return CamouflageImages[which];
    }
}

/*
 * Turns one foreground object's simulation state into a single text line appended to a shared
 * StringBuilder. CreateStateString always writes a "00" record first. It then adds a
 * two-character-prefixed record for each field whose value differs from its default, with pipes
 * between records and colons between values inside a record, and ends the line with a newline. The
 * private AddStateStringValue and AddStateStringValues helpers add the pipe only when the builder
 * has grown past the position the caller captured for this object. Several objects can therefore
 * be written one after another into the same builder, each on its own line.
 */
using Zenmevel.Universal;
using Steamworks;
using System;
using System.Text;
using UnityEngine;
using System.Linq;
using System.Runtime.CompilerServices;

public partial class ForegroundObject
{
    /// <summary>
    /// HasDesynced only suppresses the raw rotation record "03"; every other record is decided by
    /// the object's own fields.
    /// </summary>
    public void CreateStateString(StringBuilder Builder, bool HasDesynced)
    {
        // An unindexed object writes nothing at all, not even the terminating newline, so it
        // leaves no line in the output.
        if (this.FGObjectNumber < 0)
            return; //this fg object hasn't been indexed, so we can't make a state string for it
        // prelength is handed to every helper so each record can tell whether this object's line
        // already has content. Because "00" is always written first, every later record gets a
        // leading pipe.
        int prelength = Builder.Length;
        // In each list block below this is reset to true, meaning the next item is the first one.
        // The first item goes through a helper, which adds the pipe and prefix, and every later
        // item is appended after a colon.
        bool alreadyAddedSomething = true;

        // The planet value prefers ColdStoragePlanet, then CurrentPlanet, then -1. For example,
        // object 5 centered at (100,200) on planet 3 begins its line with "005:100:200:3:"
        // followed by type, player number and ExistedSinceGameSecond.
        AddStateStringValues(Builder, prelength, "00", new int[]{ FGObjectNumber, locationCenter.X, locationCenter.Y,
            ColdStoragePlanet != null ? ColdStoragePlanet.PlanetNumber : (CurrentPlanet != null ? CurrentPlanet.PlanetNumber : -1),
            (int)UnitData.Immutable.Type, UnitData.PlayerNumber, ExistedSinceGameSecond});
        if (GuardingObject != null)
            AddStateStringValue(Builder, prelength, "01", GuardingObject.FGObjectNumber);
        if ((CloakingNoneSeconds > 0 || CloakingRechargeSeconds > 0))
            AddStateStringValues(Builder, prelength, "02", new int[] { CloakingNoneSeconds, CloakingRechargeSeconds });
        // The raw simulation rotation is stored only for moving units whose rotation is not driven
        // by targeting or a rotation speed, and only while no desync has been reported.
        if (UnitData.MoveSpeed > 0 && !UnitData.Immutable.RotatesToTarget && UnitData.Immutable.RotationSpeed == Mat.Zero && !HasDesynced)
            AddStateStringValue(Builder, prelength, "03", this.RotationRadiansSim.RawValue);
        // Health is recorded when it is below maximum, or when a nonzero starting health is set
        // and the current health differs from it.
        if (Health < UnitData.MaxHealth || (UnitData.StartingHealth != 0 && (Health != UnitData.StartingHealth)))
            AddStateStringValue(Builder, prelength, "04", Health);
        if (AttackRechargeSeconds > 0)
            AddStateStringValue(Builder, prelength, "05", AttackRechargeSeconds);
        // Records written with string.Empty carry only their prefix; the presence of the prefix is
        // the whole value.
        if (IsSelfBuilding)
            AddStateStringValue(Builder, prelength, "06", string.Empty);
        // Written as three long values; the third is always 0.
        if (InternalBuildPoints > 0 || StoredBuildMetal > Mat.Zero)
            AddStateStringValues(Builder, prelength, "07", new long[] { InternalBuildPoints, StoredBuildMetal.RawValue, 0});
        if (nextBuildType != ForegroundObjectType.None)
            AddStateStringValue(Builder, prelength, "08", (int)nextBuildType);
        if (!isBuyQueueEnabled)
            AddStateStringValue(Builder, prelength, "09", string.Empty);
        // ReSharper disable once UsePatternMatching
        if (BuyQueue != null && BuyQueue.Count > 0)
        {
            // Nothing is written for an empty or null queue. Each item's comma string becomes one
            // colon-separated entry after the "10" prefix.
            alreadyAddedSomething = true;
            foreach (BuyQueueItem item in BuyQueue)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    AddStateStringValue(Builder, prelength, "10", item.GetCommaString());
                }
                else
                {
                    Builder.Append(":");
                    Builder.Append(item.GetCommaString());
                }
            }
        }
        if (ControlGroup != null)
        {
            alreadyAddedSomething = true;
            // Only slots 0 to 9 are checked. For example, if groups 1 and 4 are set, this writes
            // "|111:4". If none are set, no "11" record appears.
            for (int i = 0; i < 10; i++)
            {
                if (ControlGroup[i])
                {
                    if (alreadyAddedSomething)
                    {
                        alreadyAddedSomething = false;
                        AddStateStringValue(Builder, prelength, "11", i);
                    }
                    else
                    {
                        Builder.Append(":");
                        Builder.Append(i);
                    }
                }
            }
        }
        if (IsBuyQueueLooping)
            AddStateStringValue(Builder, prelength, "12", string.Empty);
        if (!Mat.IsPointEmpty(GatherPoint))
            AddStateStringValues(Builder, prelength, "13", new int[] { GatherPoint.X, GatherPoint.Y });
        if (ObjectToKill != null && ObjectToKillSetByPlayer)
            AddStateStringValue(Builder, prelength, "14", ObjectToKill.FGObjectNumber);
        if (ObjectToAssist != null && ObjectToAssistSetByPlayer)
            AddStateStringValue(Builder, prelength, "15", ObjectToAssist.FGObjectNumber);
        // ReSharper disable once UsePatternMatching
        if (TractorBeamObjects != null)
        {
            alreadyAddedSomething = true;
            foreach (ForegroundObject tracObj in TractorBeamObjects)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    AddStateStringValue(Builder, prelength, "16", tracObj.FGObjectNumber);
                }
                else
                {
                    Builder.Append(":");
                    Builder.Append(tracObj.FGObjectNumber);
                }
            }
        }
        // The shot is kept only for six seconds. At GameSecond 100, a shot fired at second 94 or
        // later is written, and one at 93 is dropped.
        if (LastShotFiredGameSecond > 0 && LastShotFiredGameSecond >= Game.Instance.GameSecond - 6/*that's just how long it stays highlighted*/)
            AddStateStringValue(Builder,prelength, "17", LastShotFiredGameSecond);
        if (LastAngeredGameSecond > 0)
            AddStateStringValue(Builder, prelength,"18", LastAngeredGameSecond);
        if (!Mat.IsPointEmpty(DestinationPoint))
            AddStateStringValues(Builder, prelength,"19", new int[] { DestinationPoint.X, DestinationPoint.Y });
        if (AIBehaviorType != AIBehaviorType.Normal)
            AddStateStringValue(Builder, prelength,"20", (int)AIBehaviorType);
        if (IsDestinationAIBlocking)
            AddStateStringValue(Builder, prelength,"21", string.Empty);
        if (EngineDamage > 0)
            AddStateStringValue(Builder, prelength,"22", EngineDamage);
        if (IsSettledAtLocation && UnitData.MoveSpeed > 0)
            AddStateStringValue(Builder, prelength,"23", string.Empty);
        if (IsAttackMoving)
            AddStateStringValue(Builder, prelength,"24", string.Empty);
        if (IsDestinationSetByPlayer)
            AddStateStringValue(Builder, prelength,"25", string.Empty);
        if (!Mat.IsPointEmpty(FocalPoint))
            AddStateStringValues(Builder, prelength,"26", new int[] { FocalPoint.X, FocalPoint.Y });

        //AI has more reliable reconstruction per-unit
        // ReSharper disable once UsePatternMatching
        if (CurrentCommands != null && (UnitData.Player.Type != PlayerType.AI || UnitData.Immutable.ShipType == ShipType.Astro_Train))
        {
            // Commands write themselves. The first command that actually appends text gets "|27"
            // with the pipe included, because it bypasses the helpers and "00" is always before
            // it.
            alreadyAddedSomething = true;
            foreach (UnitCommand command in CurrentCommands)
            {
                int length = Builder.Length;
                command.CreateStateString(Builder, alreadyAddedSomething ? "|27" : ":");
                // Comparing lengths detects a command that wrote nothing. Such a command keeps the
                // "first" slot open, so the next one still gets the "|27" prefix instead of a
                // colon.
                bool appended = length != Builder.Length;
                if (!appended)
                    continue;
                if (alreadyAddedSomething)
                    alreadyAddedSomething = false;
            }
        }
        if (ParalysisSeconds > 0)
            AddStateStringValue(Builder, prelength,"28", ParalysisSeconds);
        // "29" holds two values when both speeds are positive and one when only the boostable
        // speed is. A positive non-boostable speed alone writes nothing, so a reader can tell the
        // cases apart by the number of values.
        if (SlowestBoostableGroupMoveSpeed > 0 && SlowestNonBoostableGroupMoveSpeed > 0)
            AddStateStringValues(Builder, prelength, "29", new int[] { SlowestBoostableGroupMoveSpeed, SlowestNonBoostableGroupMoveSpeed });
        else if (SlowestBoostableGroupMoveSpeed > 0) //just one then
            AddStateStringValues(Builder, prelength,"29", new int[] { SlowestBoostableGroupMoveSpeed });

        if (IsFreeRoaming)
            AddStateStringValue(Builder, prelength,"30", string.Empty);

        // ReSharper disable once UsePatternMatching
        if (TransportObjects != null)
        {
            alreadyAddedSomething = true;
            foreach (ForegroundObject tran in TransportObjects)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    AddStateStringValue(Builder, prelength,"31", tran.FGObjectNumber);
                }
                else
                {
                    Builder.Append(":");
                    Builder.Append(tran.FGObjectNumber);
                }
            }
        }
        if (ObjectToTransport != null)
            AddStateStringValue(Builder, prelength,"32", ObjectToTransport.FGObjectNumber);
        // "33" repeats the FocalPoint coordinates already written under "26" and marks that the
        // object is waiting there.
        if (IsWaitingAtFocalPoint)
            AddStateStringValues(Builder, prelength,"33", new int[] { FocalPoint.X, FocalPoint.Y });
        if (NextBuildFGObjectNumber > 0)
            AddStateStringValue(Builder, prelength,"34", NextBuildFGObjectNumber);
        if (PreferredTargetType != ForegroundObjectType.None)
            AddStateStringValue(Builder, prelength,"35", (int)PreferredTargetType);
        if (ActionStatus != ActionStatus.Normal)
            AddStateStringValue(Builder, prelength,"36", (int)ActionStatus);
        if (ToBeRegeneratedOnAnotherPlanet)
            AddStateStringValue(Builder, prelength,"37", string.Empty);
        if (LastPerPlanetTimerStarted > 0)
            AddStateStringValue(Builder, prelength,"38", LastPerPlanetTimerStarted);
        if (InvisibilityCloakFailCount > 0)
            AddStateStringValue(Builder, prelength,"39", InvisibilityCloakFailCount);
        if (FormationOffsetX != 0 || FormationOffsetY != 0)
            AddStateStringValues(Builder, prelength,"40", new int[] { FormationOffsetX, FormationOffsetY });
        // Module records are written only for units whose immutable data declares attachment
        // points.
        if (UnitData.Immutable.ShipAttachmentPoints != null && UnitData.Immutable.ShipAttachmentPoints.Length > 0)
        {
            alreadyAddedSomething = true;
            foreach (ForegroundObject module in Modules)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    // Empty module slots are written as SERIALIZED_NULL instead of being skipped,
                    // so every entry keeps its slot position in the colon-separated list.
                    AddStateStringValue(Builder, prelength,"42", module == null ? SERIALIZED_NULL : module.FGObjectNumber.ToString());
                }
                else
                {
                    Builder.Append(":");
                    Builder.Append(module == null ? SERIALIZED_NULL : module.FGObjectNumber.ToString());
                }
            }
            // The "first" marker is reset so the type mapping starts its own "43" record instead
            // of continuing the "42" list.
            alreadyAddedSomething = true;
            foreach (ForegroundObjectType attachmentPointType in LastModuleTypeToAttachmentPointMappings)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    AddStateStringValue(Builder, prelength, "43", (int)attachmentPointType);
                }
                else
                {
                    Builder.Append(":");
                    Builder.Append((int)attachmentPointType);
                }
            }
        }
        if (Unloading)
            AddStateStringValue(Builder, prelength,"44", string.Empty);
        // Only an unload that happened in the current game second is recorded.
        if (LastTransportUnloadGameSecond == Game.Instance.GameSecond)
            AddStateStringValue(Builder, prelength,"45", LastTransportUnloadGameSecond);
        // "46" flags that the coordinating ship is the same object this one is guarding.
        if (CoordinatingShip != null && CoordinatingShip == GuardingObject)
            AddStateStringValue(Builder, prelength,"46", string.Empty);
        if (SubroutineType != AISubroutineType.None)
            AddStateStringValue(Builder, prelength,"47", (int)SubroutineType);
        if (SubroutineMissions != null && SubroutineMissions.Count > 0)
        {
            alreadyAddedSomething = true;
            foreach (AISubroutineMissionDescription desc in SubroutineMissions)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    AddStateStringValue(Builder, prelength,"48", desc.SerializeToString());
                }
                else
                    Builder.Append(":").Append(desc.SerializeToString());
            }
        }
        if (SubroutineMaturityExperiencePoints != 0)
            AddStateStringValue(Builder, prelength,"49", SubroutineMaturityExperiencePoints);
        if (BarracksContainedUnits != null && BarracksContainedUnits.Count > 0)
        {
            alreadyAddedSomething = true;
            foreach (ForegroundObjectType fgType in BarracksContainedUnits)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    AddStateStringValue(Builder, prelength,"50", ((int)fgType).ToString());
                }
                else
                {
                    Builder.Append(":");
                    Builder.Append(((int)fgType).ToString());
                }
            }
        }
        // A mine hit is kept only while it is within OLD_TARGET_LIST_THRESHOLD_IN_SECONDS of the
        // current game second.
        if (LastDamagedByMineGameSecond > 0 && LastDamagedByMineGameSecond >= Game.Instance.GameSecond - OLD_TARGET_LIST_THRESHOLD_IN_SECONDS)
            AddStateStringValue(Builder, prelength,"51", LastDamagedByMineGameSecond);

        if (TransportUnloadQueue != null && TransportUnloadQueue.Count > 0)
        {
            alreadyAddedSomething = true;
            // Each entry is a "type,amount" pair, because the comma and amount follow every item
            // including the first. For example, items of type 7 amount 2 and type 9 amount 5 write
            // "|527,2:9,5".
            foreach (TransportUnloadQueueItem item in TransportUnloadQueue)
            {
                if (alreadyAddedSomething)
                {
                    alreadyAddedSomething = false;
                    AddStateStringValue(Builder, prelength,"52", ((int)item.Type).ToString());
                }
                else
                {
                    Builder.Append(":");
                    Builder.Append(((int)item.Type).ToString());
                }
                Builder.Append(",");
                Builder.Append(item.AmountToUnload.ToString());
            }
        }
        if (TargetOfGalaxyWideChase != null)
            AddStateStringValue(Builder, prelength,"53", TargetOfGalaxyWideChase.FGObjectNumber);

        if (AbilityRechargeSeconds > 0)
            AddStateStringValue(Builder, prelength,"54", AbilityRechargeSeconds);
        if (LastDamagedGameSecond > 0)
        {
            // Damage stays recorded for 30 seconds on AI-owned units and for 6 seconds on all
            // others, checked against the current game second.
            int secondsToDisplayDamage = UnitData.Player.Type==PlayerType.AI ? 30 : 6;
            if (LastDamagedGameSecond >= Game.Instance.GameSecond - secondsToDisplayDamage)
                AddStateStringValue(Builder, prelength,"55", LastDamagedGameSecond);
        }

        if (ArmorDamage > 0)
            AddStateStringValue(Builder, prelength,"56", ArmorDamage);
        if (IsAutoExploring)
            AddStateStringValue(Builder, prelength,"57", string.Empty);
        if (IsDestinationLockedInForAttackRun)
            AddStateStringValue(Builder, prelength,"58", string.Empty);
        if (PlayerReclamationAmounts != null)
        {
            // The prefix is written with an empty value, and then one amount per player follows
            // directly, so the first amount sits next to the prefix. With three players and
            // amounts 0, 10 and 5, this writes "|590:10:5". The array must have at least
            // players.Length entries.
            AddStateStringValue(Builder, prelength,"59", string.Empty);
            for (int i = 0; i < Game.Instance.players.Length; i++)
            {
                if (i > 0)
                    Builder.Append(':');
                Builder.Append(PlayerReclamationAmounts[i]);
            }
        }
        if (PlayerReprocessingAmounts != null)
        {
            // Same layout as "59": one reprocessing amount per player, joined by colons.
            AddStateStringValue(Builder, prelength,"60", string.Empty);
            for (int i = 0; i < Game.Instance.players.Length; i++)
            {
                if (i > 0)
                    Builder.Append(':');
                Builder.Append(PlayerReprocessingAmounts[i]);
            }
        }
        if (PlayerOverloadingAmounts != null)
        {
            // Same layout as "59": one overloading amount per player, joined by colons.
            AddStateStringValue(Builder, prelength,"61", string.Empty);
            for (int i = 0; i < Game.Instance.players.Length; i++)
            {
                if (i > 0)
                    Builder.Append(':');
                Builder.Append(PlayerOverloadingAmounts[i]);
            }
        }
        if (BeenFreeThreatSinceGameSecond > 0)
            AddStateStringValue(Builder, prelength,"62", BeenFreeThreatSinceGameSecond);
        if (CarrierOnly_PartialDamageDone > 0)
            AddStateStringValue(Builder, prelength,"63", CarrierOnly_PartialDamageDone);
        // Flags is written as a single integer, so all flag bits travel in one value.
        if (Flags != 0)
            AddStateStringValue(Builder,prelength,"64", (int)Flags);
        // The newline ends this object's line whatever records were added, so consecutive objects
        // in one builder stay separable.
        Builder.Append("\n");
    }

    /// <summary>
    /// Writes one record. A pipe is added first if the builder has grown past
    /// StartingBuilderLength, so the first record of a line has no separator. A prefix that is not
    /// exactly two characters raises an exception, which keeps the record layout parseable by fixed
    /// width.
    /// </summary>
    private void AddStateStringValue(StringBuilder Builder, int StartingBuilderLength, string Prefix, int Value)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);
        Builder.Append(Value.ToString());
    }
    /// <summary>
    /// Same as the int overload, but for long values.
    /// </summary>
    private void AddStateStringValue(StringBuilder Builder, int StartingBuilderLength, string Prefix, long Value)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);
        Builder.Append(Value.ToString());
    }
    /// <summary>
    /// Used for presence-only flags, with an empty value, and for values already formatted as text,
    /// such as module numbers or SERIALIZED_NULL.
    /// </summary>
    private void AddStateStringValue(StringBuilder Builder, int StartingBuilderLength, string Prefix, string Value)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);
        Builder.Append(Value.ToString());
    }
    /// <summary>
    /// Writes several values under one prefix, joined by colons. For example, prefix "13" with 4
    /// and 9 writes "134:9". An empty array writes the prefix alone.
    /// </summary>
    private void AddStateStringValues(StringBuilder Builder, int StartingBuilderLength, string Prefix, params int[] Values)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);
        bool first = true;
        foreach (int val in Values)
        {
            if (first)
                first = false;
            else
                Builder.Append(":");
            Builder.Append(val.ToString());
        }
    }
    /// <summary>
    /// The long variant, used for "07", where the build points, raw metal value and trailing zero
    /// are all written as longs.
    /// </summary>
    private void AddStateStringValues(StringBuilder Builder, int StartingBuilderLength, string Prefix, params long[] Values)
    {
        if (StartingBuilderLength < Builder.Length)
            Builder.Append("|");
        if (Prefix.Length != 2)
            throw new Exception("Invalid prefix '" + Prefix + "'!");
        Builder.Append(Prefix);
        bool first = true;
        foreach (long val in Values)
        {
            //Let add sign between values
            if (first)
                first = false;
            else
                Builder.Append(":");
            Builder.Append(val.ToString());
        }
    }
}

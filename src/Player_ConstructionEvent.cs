/*
 * Runs one economy tick of building and repairing for a player, then holds AI setup helpers. Three
 * stages run in order. First, human build queues put metal into the front buy-queue item. Second,
 * self-building units fill their own cost until they complete. Third, repair units heal hull and
 * engine damage. Each building stage turns a per-second rate into a per-frame amount with
 * Performance.PercentOfSecondPerFrame. It lets the unit itself draw first, then each assisting
 * object, and records who could not pay in IsFailingToAssist. Metal checks go through
 * GetCanAffordMetalCost and DeductMetalCosts, which refuse an unaffordable amount whole rather
 * than spending part of it.
 */
using System;
using System.Collections.Generic;

public partial class Player
{

    /// <summary>
    /// Human players only run this once HasHadResourceEvent is set; AI players always run it. The
    /// queue stage is skipped for AI, but the self-builder and repairer stages run for both.
    /// CurrentActualMetalOutPerEvent is raised by each share as soon as it is computed. That
    /// happens before the share is capped to the remaining cost and before the affordability check,
    /// so it reflects the amount requested this frame.
    /// </summary>
    public void DoConstructionEvent()
    {
        if (!this.HasHadResourceEvent && this.Type != PlayerType.AI)
            return; //not perfect, but probably good enough


        // Working values shared by every constructor and builder below; each is reassigned before
        // use, so nothing carries from one unit to the next.
        FInt totalPercentToGather = Mat.Zero, percentToGatherForAssistanceObject = Mat.Zero;
        ForegroundObject assistanceObject = null;

        GameCommand command;

        // Fraction of a second per frame, used to scale every per-second rate. For example, with a
        // ratio of 0.25, a BuildMetalPerSecond of 40 gives 10 metal this frame. Dividing by it
        // turns a frame's spend back into a per-second display rate.
        FInt ratio = Game.Instance.Options.Performance.PercentOfSecondPerFrame;

        // The queue stage is for non-AI players. IsShortOnEnergy is cleared here each tick and set
        // again only when a fully funded item is held back by the energy check further down.
        if (this.Type != PlayerType.AI)
        {
            this.IsShortOnEnergy = false;

            // Iterated by index. This stage never adds to or removes from HumanBuildQueues, so the
            // index stays valid.
            for (int BuildQueueIndex = 0; BuildQueueIndex < this.HumanBuildQueues.Count; BuildQueueIndex++)
            {
                ForegroundObject Constructor = this.HumanBuildQueues[BuildQueueIndex];

                // A paralysed constructor is skipped outright: it spends nothing, and its
                // assistants' flags keep whatever they were.
                if (Constructor.ParalysisSeconds > 0)
                    continue;

                // Created on demand so the assistant loops below can read Count without null
                // checks.
                if (Constructor.AssistingObjects == null)
                    Constructor.AssistingObjects = new List<ForegroundObject>();

                // Any of these conditions stops spending for this constructor this frame.
                // Assistants are flagged as failing only when the constructor is at full health;
                // below full health their flags are left alone.
                if (Constructor.IsSelfBuilding || !Constructor.IsBuyQueueEnabled || Constructor.BuyQueue == null || this.GalaxySettings.PauseAllConstructors
                    || !Constructor.HasSupply || !Constructor.HasAssistableBuildQueue
                    || Constructor.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                {
                    if (Constructor.Health == Constructor.UnitData.MaxHealth)
                        for (int i = 0; i < Constructor.AssistingObjects.Count; ++i)
                            Constructor.AssistingObjects[i].IsFailingToAssist = true;
                }
                else if (Constructor.BuyQueue.Count == 0)
                {
                    if (Constructor.NextBuildType != ForegroundObjectType.None)
                    {
                        DatabaseContent.FgPrototypes[(int)Constructor.NextBuildType].UnitData.ReturnCostsToPlayer(this, Constructor.StoredBuildMetal);
                        Constructor.NextBuildType = ForegroundObjectType.None;
                        Constructor.SetStoredBuildResources(Mat.Zero,false);
                    }
                    if (Constructor.Health == Constructor.UnitData.MaxHealth)
                        for (int i = 0; i < Constructor.AssistingObjects.Count; ++i)
                            Constructor.AssistingObjects[i].IsFailingToAssist = true;
                }
                else
                {
                    // Only the front item is funded. Later items wait until earlier ones are
                    // bought or skipped.
                    BuyQueueItem BuildItem = Constructor.BuyQueue[0];
                    ForegroundUnitType QueueItemUnitData = this.UnitTypes[(Int32)BuildItem.TypeToBuild];
                    int RemovedCount = 0;
                    bool isWarheadDelaySkip = false;
                    // Asks whether the front item must be passed over (ship cap, no module
                    // attachment point, or warhead delay). isWarheadDelaySkip is handed on to
                    // AfterBuyQueueBuild for each skip.
                    bool NeedsToSkipBuildItem = this.Helper_GetNeedsToSkipBuildItem(BuildItem, Constructor, QueueItemUnitData, out isWarheadDelaySkip);
                    // Each pass calls AfterBuyQueueBuild(true, …) and re-reads BuyQueue[0].
                    // RemovedCount limits the passes to the queue's current Count. If every item
                    // keeps needing a skip, the loop ends with NeedsToSkipBuildItem still true,
                    // and the branch at the next if flags the assistants instead of funding
                    // anything.
                    while (NeedsToSkipBuildItem && RemovedCount < Constructor.BuyQueue.Count)
                    {
                        // The refund happens only on the first skip. After it, stored metal is
                        // zero and a second refund would return nothing.
                        if (RemovedCount == 0 && Constructor.NextBuildType != ForegroundObjectType.None)
                        {
                            DatabaseContent.FgPrototypes[(int)Constructor.NextBuildType].UnitData.ReturnCostsToPlayer(this, Constructor.StoredBuildMetal);
                            Constructor.SetStoredBuildResources(Mat.Zero,false);
                        }
                        Constructor.AfterBuyQueueBuild(true,isWarheadDelaySkip);
                        if (Constructor.BuyQueue.Count > 0)
                        {
                            BuildItem = Constructor.BuyQueue[0];
                            RemovedCount++;
                            QueueItemUnitData = this.UnitTypes[(Int32)BuildItem.TypeToBuild];
                            NeedsToSkipBuildItem = this.Helper_GetNeedsToSkipBuildItem(BuildItem, Constructor, QueueItemUnitData, out isWarheadDelaySkip);
                        }
                        else
                        {
                            // The queue ran out while skipping. A null BuildItem sends control to
                            // the no-progress branch below.
                            BuildItem = null;
                            break;
                        }
                    }
                    // No fundable item remains, so nothing is gathered this frame.
                    if (BuildItem == null || NeedsToSkipBuildItem)
                    {
                        if (Constructor.Health == Constructor.UnitData.MaxHealth)
                            for (int i = 0; i < Constructor.AssistingObjects.Count; ++i)
                                Constructor.AssistingObjects[i].IsFailingToAssist = true;
                    }
                    else
                    {
                        // The target changed, for example because the front item was bought or a
                        // skip exposed a new type. Metal stored for the old type is refunded
                        // first, so it is not carried over into the new item's cost.
                        if (Constructor.NextBuildType != BuildItem.TypeToBuild)
                        {
                            if (Constructor.NextBuildType != ForegroundObjectType.None)
                                DatabaseContent.FgPrototypes[(int)Constructor.NextBuildType].UnitData.ReturnCostsToPlayer(this, Constructor.StoredBuildMetal);
                            Constructor.IsFailingToAssist = false;
                            Constructor.SetStoredBuildResources(Mat.Zero,false);
                            Constructor.NextBuildType = BuildItem.TypeToBuild;
                        }
                        if (Constructor.NextBuildUnitData != null)
                        {
                            // The host asks for an object number for the next unit. Funding goes
                            // ahead meanwhile, but the purchase below waits until
                            // NextBuildFGObjectNumber is above zero.
                            if (Game.Instance.IsGameHostNonSim && Constructor.NextBuildFGObjectNumber <= 0)
                            {
                                command = GameCommand.Create(GameCommandType.AllocateFgObjectNumber, false);
                                command.Fill(-1,
                                             BuildItem.Parent.FGObjectNumber);
                                Game.Instance.RequestGameCommand(command);
                            }

                            // The gather loop runs only while stored metal is short of the item's
                            // MetalCost. Once it is full, the frame goes straight to the purchase
                            // check.
                            if (Constructor.StoredBuildMetal < Constructor.NextBuildUnitData.MetalCost)
                            {
                                assistanceObject = null;
                                // Full per-frame amount before any rate multiplier. Both the
                                // constructor's own share and each assistant's share are fractions
                                // or multiples of it.
                                if (Constructor.NextBuildUnitData.BuildMetalPerSecond > 0)
                                    totalPercentToGather = Constructor.NextBuildUnitData.BuildMetalPerSecond * ratio;
                                else
                                    totalPercentToGather = Mat.Zero;

                                // Index -1 stands for the constructor itself, so it draws before
                                // any assistant. Each later index is one assisting object. The
                                // loop breaks as soon as stored metal reaches MetalCost, so later
                                // assistants spend nothing that frame.
                                for (Int32 i = -1; i < Constructor.AssistingObjects.Count; i++)
                                {
                                    if (Constructor.StoredBuildMetal >= Constructor.NextBuildUnitData.MetalCost)
                                        break;
                                    if (i >= 0)
                                        assistanceObject = Constructor.AssistingObjects[i];
                                    else
                                        assistanceObject = null;

                                    // The under-fire rule blocks assistance within 6 game seconds
                                    // of damage (30 if the constructor's owner is AI). For
                                    // example, damaged at second 100 with a human owner: 106 is
                                    // still blocked because 100+6>=106, while 107 is allowed. The
                                    // constructor's own share is not affected.
                                    if (assistanceObject != null && !Constructor.UnitData.Immutable.CanReceiveConstructionAssistanceUnderFire)
                                    {
                                        if (Constructor.LastDamagedGameSecond +
                                            (Constructor.UnitData.Player.Type != PlayerType.AI ? 6 : 30) >=
                                            Game.Instance.GameSecond)
                                        {
                                            assistanceObject.IsFailingToAssist = true;
                                            continue;
                                        }
                                    }

                                    if (assistanceObject != null)
                                    {
                                        // Disabled or self-building assistants are passed over
                                        // without touching their flag.
                                        if (!assistanceObject.IsBuyQueueEnabled || assistanceObject.IsSelfBuilding)
                                            continue;
                                        // An assistant short on reserves fails, unless it assists
                                        // for free and so needs no metal.
                                        if (assistanceObject.GetEffectiveShouldSuspendSpendingDueToLowReserves() &&
                                            !assistanceObject.UnitData.Immutable.RepairsAndAssistsForFree)
                                        {
                                            assistanceObject.IsFailingToAssist = true;
                                            continue;
                                        }
                                        //don't assist constructors that can't assist!
                                        if (Constructor.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                                        {
                                            assistanceObject.IsFailingToAssist = true;
                                            continue;
                                        }
                                        // Out-of-range assistants contribute nothing and are
                                        // marked failing.
                                        if (!assistanceObject.IsInAssistanceRange)
                                        {
                                            assistanceObject.IsFailingToAssist = true;
                                            continue;
                                        }

                                        // A zero or negative boost rate skips the assistant
                                        // without changing its flag.
                                        if (assistanceObject.UnitData.Immutable.BuildAssistBoostRate <= Mat.Zero)
                                            continue;
                                        assistanceObject.IsFailingToAssist = false;
                                        // The assistant's share is the total scaled by its boost.
                                        // For example, a total of 10 with BuildAssistBoostRate 0.5
                                        // gives 5.
                                        percentToGatherForAssistanceObject = totalPercentToGather *
                                                                              assistanceObject.UnitData.Immutable.BuildAssistBoostRate;
                                    }
                                    else
                                    {
                                        // The constructor's own share, taken from index -1, is
                                        // scaled by BuildRateForNormalQueueProduction rather than
                                        // by a boost rate.
                                        if (Constructor.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                                        {
                                            Constructor.IsFailingToAssist = true;
                                            continue;
                                        }
                                        percentToGatherForAssistanceObject = totalPercentToGather *
                                                                              Constructor.UnitData.Immutable.BuildRateForNormalQueueProduction;
                                    }

                                    // Outflow is charged to whoever would pay: this player for the
                                    // constructor's share, and the assistant's own player for an
                                    // assistant's share.
                                    if (assistanceObject == null)
                                        this.CurrentActualMetalOutPerEvent += percentToGatherForAssistanceObject;
                                    else
                                        assistanceObject.UnitData.Player.CurrentActualMetalOutPerEvent += percentToGatherForAssistanceObject;

                                    // Caps the share at what is still missing. For example, cost
                                    // 100, stored 95, share 10 gives 5, so stored metal never goes
                                    // above MetalCost.
                                    if (Constructor.StoredBuildMetal + percentToGatherForAssistanceObject >
                                        Constructor.NextBuildUnitData.MetalCost)
                                        percentToGatherForAssistanceObject = Constructor.NextBuildUnitData.MetalCost -
                                                                              Constructor.StoredBuildMetal;
                                    // Guards against a negative share, for instance if stored
                                    // metal is already above cost.
                                    if (percentToGatherForAssistanceObject < Mat.Zero)
                                        percentToGatherForAssistanceObject = Mat.Zero;
                                    // The constructor's share must be affordable by this player.
                                    // An assistant's share must be affordable by its own player,
                                    // unless the assistant assists for free, in which case no
                                    // check is made.
                                    if ((assistanceObject == null &&
                                         this.GetCanAffordMetalCost(percentToGatherForAssistanceObject)) ||
                                        (assistanceObject != null &&
                                         (assistanceObject.UnitData.Player.GetCanAffordMetalCost(percentToGatherForAssistanceObject) ||
                                          assistanceObject.UnitData.Immutable.RepairsAndAssistsForFree)))
                                    {
                                        if (assistanceObject == null)
                                        {
                                            // PerSecondMetalGathered converts the frame's actual
                                            // spend back to a per-second rate. For example, 5
                                            // spent with a ratio of 0.25 shows as 20.
                                            this.DeductMetalCosts(percentToGatherForAssistanceObject, out FInt trueMetalSpent);
                                            Constructor.PerSecondMetalGathered = trueMetalSpent / ratio;
                                            Constructor.IsFailingToAssist = false;
                                        }
                                        else
                                        {
                                            // Free assistants add their share without deducting
                                            // anything and leave PerSecondMetalGathered unchanged.
                                            if (!assistanceObject.UnitData.Immutable.RepairsAndAssistsForFree)
                                            {
                                                assistanceObject.UnitData.Player.DeductMetalCosts(
                                                    percentToGatherForAssistanceObject, out FInt trueMetalSpent);
                                                assistanceObject.PerSecondMetalGathered = trueMetalSpent / ratio;
                                            }
                                            assistanceObject.IsFailingToAssist = false;
                                        }

                                        // Stored metal grows by the capped share whether it was
                                        // paid for or free.
                                        Constructor.SetStoredBuildResources(Constructor.StoredBuildMetal + percentToGatherForAssistanceObject,false);
                                    }
                                    else
                                    {
                                        // A share that cannot be paid adds nothing and marks the
                                        // one who failed. The loop then goes on to the next
                                        // assistant.
                                        if (assistanceObject == null)
                                            Constructor.IsFailingToAssist = true;
                                        else
                                            assistanceObject.IsFailingToAssist = true;
                                        continue;
                                    }
                                }
                            }

                            // Purchase needs full funding and an allocated object number. Without
                            // the number, the funded item waits here with its metal kept.
                            if (Constructor.StoredBuildMetal >= Constructor.NextBuildUnitData.MetalCost &&
                                Constructor.NextBuildFGObjectNumber > 0)
                            {
                                // The new unit's EnergyUse must fit within the net energy left
                                // after the buffer. If not, everything is flagged and `continue`
                                // moves to the next constructor. Stored metal is kept, and the
                                // cloak-recharge step below is skipped for this constructor this
                                // frame.
                                if (Constructor.NextBuildUnitData.EnergyUse > 0 &&
                                    Constructor.NextBuildUnitData.EnergyUse > this.GetNetEnergyMinusBuffer())
                                {
                                    //NO going until you have power
                                    this.IsShortOnEnergy = true;
                                    Constructor.IsFailingToAssist = true;
                                    if (Constructor.Health == Constructor.UnitData.MaxHealth)
                                        foreach (ForegroundObject iao in Constructor.AssistingObjects)
                                            iao.IsFailingToAssist = true;
                                    continue; 
                                }


                                // The display rate drops to zero once the item is paid for.
                                Constructor.PerSecondMetalGathered = Mat.Zero;
                                Constructor.IsFailingToAssist = false;

                                // When the item lists destination module indices, the first one
                                // goes to this unit. It is removed only if the purchase actually
                                // returns an object. Without a list, -1 is passed.
                                bool shouldRemoveDestInIndex = false;
                                int destIndex = -1;
                                if (BuildItem.DestinationModuleIndices != null && BuildItem.DestinationModuleIndices.Count > 0)
                                {
                                    shouldRemoveDestInIndex = true;
                                    destIndex = BuildItem.DestinationModuleIndices[0];
                                }

                                ForegroundObject newObject = Constructor.BuyNextItemInQueue(Constructor.NextBuildFGObjectNumber, Constructor.NextBuildUnitData.Immutable.Type, BuildItem.TemplateIndex, destIndex);
                                if (newObject != null)
                                {
                                    // The used object number is cleared to -1, so the allocation
                                    // request above fires again for the next item.
                                    Constructor.NextBuildFGObjectNumber = -1;
                                    if (shouldRemoveDestInIndex)
                                        BuildItem.DestinationModuleIndices.RemoveAt(0);
                                }
                            }

                            // While a fundable item is active, and unless the constructor is
                            // immune to tachyon beams, CloakingRechargeSeconds is raised to at
                            // least 2 on the constructor and its parent ship. The value is only
                            // raised here, never lowered.
                            if (!Constructor.UnitData.Immutable.IsImmuneToTachyonBeams)
                            {
                                Int32 cloakNew = 2;
                                if (cloakNew > Constructor.CloakingRechargeSeconds)
                                {
                                    Constructor.CloakingRechargeSeconds = cloakNew;
                                }
                                if (Constructor.ParentShip != null && cloakNew > Constructor.ParentShip.CloakingRechargeSeconds)
                                {
                                    Constructor.ParentShip.CloakingRechargeSeconds = cloakNew;
                                }
                            }
                        }
                        else
                        {
                            // No unit data for the pending type: nothing is gathered. The
                            // constructor itself is not flagged, and its assistants are flagged
                            // only at full health.
                            Constructor.IsFailingToAssist = false;
                            if (Constructor.Health == Constructor.UnitData.MaxHealth)
                                foreach (ForegroundObject iao in Constructor.AssistingObjects)
                                    iao.IsFailingToAssist = true;
                        }
                    }
                }
            }
        }

        // Self-builder stage, for both humans and AI. A unit under construction pays for its own
        // MetalCost, helped by its assistants.
        ForegroundObject builder;
        Planet planetWithJumpNeighbor = null;

        // Indexed so that a completed builder can be removed from SelfBuilders mid-loop; the i--
        // after removal keeps the next builder from being skipped.
        for (int i = 0; i < this.SelfBuilders.Count; i++)
        {
            builder = this.SelfBuilders[i];

            if (builder.AssistingObjects == null)
                builder.AssistingObjects = new List<ForegroundObject>();

            // For AI players, a builder in Normal status damaged within the grace window (6 or 30
            // seconds by its owner's type) makes no progress at all this frame, assistants
            // included.
            if (this.Type == PlayerType.AI
                && builder.ActionStatus == ActionStatus.Normal
                && builder.LastDamagedGameSecond + (builder.UnitData.Player.Type != PlayerType.AI ? 6 : 30) >=
                Game.Instance.GameSecond)
                continue;//no AI constructing at full power when you're getting shot up

            // Any of these conditions marks the builder and all its assistants as failing and
            // skips it. They are paralysis, no build rate, buy queue disabled, no supply, or a
            // rebuild stall on a planet whose human command station died, when this unit type
            // observes that stall.
            if (builder.ParalysisSeconds > 0 || builder.UnitData.BuildMetalPerSecond <= Mat.Zero || !builder.IsBuyQueueEnabled ||
                !builder.HasSupply 
                || (builder.CurrentPlanet != null && builder.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond 
                && builder.UnitData.Immutable.OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds > 0))
            {
                builder.IsFailingToAssist = true;
                foreach (ForegroundObject iao in builder.AssistingObjects)
                    iao.IsFailingToAssist = true;
                continue;
            }

            assistanceObject = null;

            // The per-frame amount is forced to at least FInt.Create(1, false) when the positive
            // rate times the ratio comes out zero or below, so a slow builder still advances.
            if (builder.UnitData.BuildMetalPerSecond > 0)
            {
                totalPercentToGather = builder.UnitData.BuildMetalPerSecond * ratio;

                //if they are busy but not out of power, make at least a tiny bit of progress
                if (totalPercentToGather <= Mat.Zero)
                    totalPercentToGather = FInt.Create(1, false);
            }
            else
                totalPercentToGather = Mat.Zero;

            // Same draw order as the queue stage: the builder first at index -1, then each
            // assistant, stopping once stored metal reaches the builder's own MetalCost.
            for (Int32 j = -1; j < builder.AssistingObjects.Count; j++)
            {
                if (builder.StoredBuildMetal >= builder.UnitData.MetalCost)
                    break;
                if (j >= 0)
                    assistanceObject = builder.AssistingObjects[j];
                else
                    assistanceObject = null;

                if (assistanceObject != null && !builder.UnitData.Immutable.CanReceiveConstructionAssistanceUnderFire)
                {
                    if (builder.LastDamagedGameSecond + (builder.UnitData.Player.Type != PlayerType.AI ? 6 : 30) >=
                        Game.Instance.GameSecond)
                    {
                        assistanceObject.IsFailingToAssist = true;
                        continue;
                    }
                }

                if (assistanceObject != null)
                {
                    if (!assistanceObject.IsBuyQueueEnabled || assistanceObject.IsSelfBuilding)
                        continue;
                    if (assistanceObject.GetEffectiveShouldSuspendSpendingDueToLowReserves() &&
                        !assistanceObject.UnitData.Immutable.RepairsAndAssistsForFree)
                    {
                        assistanceObject.IsFailingToAssist = true;
                        continue;
                    }
                    //don't assist constructors that can't assist!
                    if (builder.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                    {
                        assistanceObject.IsFailingToAssist = true;
                        continue;
                    }
                    if (!assistanceObject.IsInAssistanceRange)
                    {
                        assistanceObject.IsFailingToAssist = true;
                        continue;
                    }

                    if (assistanceObject.UnitData.Immutable.BuildAssistBoostRate <= Mat.Zero)
                        continue;
                    assistanceObject.IsFailingToAssist = false;
                    percentToGatherForAssistanceObject = totalPercentToGather * assistanceObject.UnitData.Immutable.BuildAssistBoostRate;
                    // A positive total with a boost that rounds the share down to zero still
                    // yields the minimum FInt.Create(1, false).
                    if (totalPercentToGather > Mat.Zero && percentToGatherForAssistanceObject <= Mat.Zero)
                        percentToGatherForAssistanceObject = FInt.Create(1, false);
                    //at least some, if we're really using some
                }
                else
                {
                    if (builder.GetEffectiveShouldSuspendSpendingDueToLowReserves())
                    {
                        builder.IsFailingToAssist = true;
                        continue;
                    }
                    // Unlike queue production, the builder's own share is the full per-frame total
                    // with no rate multiplier.
                    percentToGatherForAssistanceObject = totalPercentToGather;
                }

                // Free-to-build units do not count toward metal outflow, whoever's share it is.
                if (!builder.UnitData.Immutable.IsActuallyFreeToBuild)
                {
                    if (assistanceObject == null)
                        this.CurrentActualMetalOutPerEvent += percentToGatherForAssistanceObject;
                    else
                        assistanceObject.UnitData.Player.CurrentActualMetalOutPerEvent += percentToGatherForAssistanceObject;
                }

                // Caps the share to what is still missing, as in the queue stage.
                if (builder.StoredBuildMetal + percentToGatherForAssistanceObject > builder.UnitData.MetalCost)
                    percentToGatherForAssistanceObject = builder.UnitData.MetalCost - builder.StoredBuildMetal;
                if (percentToGatherForAssistanceObject < Mat.Zero)
                    percentToGatherForAssistanceObject = Mat.Zero;
                // For AI players this check always passes: an AI self-builder progresses whether
                // or not anyone can afford the share.
                if ((assistanceObject == null && this.GetCanAffordMetalCost(percentToGatherForAssistanceObject)) ||
                    (assistanceObject != null &&
                     (assistanceObject.UnitData.Player.GetCanAffordMetalCost(percentToGatherForAssistanceObject) || assistanceObject.UnitData.Immutable.RepairsAndAssistsForFree) || 
                     this.Type == PlayerType.AI))
                {
                    if (assistanceObject == null)
                    {
                        // AI players pay nothing for their own builders, and neither do
                        // free-to-build units. Here PerSecondMetalGathered uses the requested
                        // share rather than a reported spend.
                        if (this.Type != PlayerType.AI)
                        {
                            if (!builder.UnitData.Immutable.IsActuallyFreeToBuild)
                            {
                                this.DeductMetalCosts(percentToGatherForAssistanceObject, out FInt _);
                                builder.PerSecondMetalGathered = percentToGatherForAssistanceObject / ratio;
                            }
                        }
                        builder.IsFailingToAssist = false;
                    }
                    else
                    {
                        // An assistant's share is deducted only when its player is not AI, the
                        // build is not free, and the assistant does not assist for free. Otherwise
                        // the builder gains the metal at no cost.
                        if (assistanceObject.UnitData.Player.Type != PlayerType.AI
                            && !builder.UnitData.Immutable.IsActuallyFreeToBuild && !assistanceObject.UnitData.Immutable.RepairsAndAssistsForFree)
                        {
                            assistanceObject.UnitData.Player.DeductMetalCosts(percentToGatherForAssistanceObject,
                                out FInt _);
                            assistanceObject.PerSecondMetalGathered = percentToGatherForAssistanceObject / ratio;
                        }

                        assistanceObject.IsFailingToAssist = false;
                    }

                    builder.SetStoredBuildResources(builder.StoredBuildMetal + percentToGatherForAssistanceObject,false);
                }
                else
                {
                    if (assistanceObject == null)
                        builder.IsFailingToAssist = true;
                    else
                        assistanceObject.IsFailingToAssist = true;
                    continue;
                }
            }
            // Completion happens either as soon as the unit is instant-build or once stored metal
            // covers MetalCost. Instant-build units can finish even after a frame in which nothing
            // was gathered.
            if (builder.UnitData.Immutable.IsActuallyInstantBuild || builder.StoredBuildMetal >= builder.UnitData.MetalCost)
            {
                builder.PerSecondMetalGathered = Mat.Zero;
                // Finishing sets the unit to full MaxHealth and clears self-building and stored
                // metal, so it drops out of every self-builder check.
                builder.SetHealth(builder.UnitData.MaxHealth, false, false, false, null);
                builder.IsSelfBuilding = false;
                builder.SetStoredBuildResources(Mat.Zero, false);
                builder.IsFailingToAssist = false;
                builder.IsAIRefreshNeededNonSim = true;
                // Removed here, and i is decremented after this, so the loop index lands on the
                // element that slid into this slot.
                this.SelfBuilders.RemoveAt(i);
                // The planet is saved in planetWithJumpNeighbor, then the unit is set to no planet
                // and back to the same one with the same flags.
                planetWithJumpNeighbor = builder.CurrentPlanet;
                builder.SetCurrentPlanet(null,false,true);
                builder.SetCurrentPlanet(planetWithJumpNeighbor,false,true);
                i--;
                if (builder.CurrentPlanet != null)
                {
                    // Only a completed Command_Station has side effects; every other ship type
                    // just finishes.
                    switch (builder.UnitData.Immutable.ShipType)
                    {
                        case ShipType.Command_Station:
                            // Control of the planet passes to the station's owner.
                            builder.CurrentPlanet.SetControllingPlayer(builder.UnitData.PlayerNumber);
                            // A planet with a known hop distance that is not yet revealed gets one
                            // reveal roll on capture; the checked flag prevents any second roll.
                            if (builder.CurrentPlanet.DistanceFromHiddenExodianBlade >= 0 &&
                                !builder.CurrentPlanet.DistanceFromHiddenExodianBladeIsKnownToHumans &&
                                !builder.CurrentPlanet.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture)
                            {
                                builder.CurrentPlanet.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture = true;
                                // Odds are percentages by distance: 0 gives 100, 1 gives 66, 2
                                // gives 50, 3 gives 33, and anything farther keeps 25. Next(0,
                                // 100) returns 0 to 99, so odds of 33 succeed on 33 of the 100
                                // values.
                                int odds = 25;
                                switch (builder.CurrentPlanet.DistanceFromHiddenExodianBlade)
                                {
                                    case 0:
                                        odds = 100;
                                        break;
                                    case 1:
                                        odds = 66;
                                        break;
                                    case 2:
                                        odds = 50;
                                        break;
                                    case 3:
                                        odds = 33;
                                        break;
                                }

                                if (Game.Instance.GameRandomSim.Next(0, 100) < odds)
                                {
                                    builder.CurrentPlanet.DistanceFromHiddenExodianBladeIsKnownToHumans = true;
                                    // The localized message is filled with the planet's name and
                                    // its hop distance.
                                    ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(
                                        Language.Current.GetValue("DiscoveredThatPlanetIsXHopsFromExile"),
                                        builder.CurrentPlanet.Name, builder.CurrentPlanet.DistanceFromHiddenExodianBlade));
                                }
                            }

                            // A station built at distance 0 by a player numbered below 8 clears
                            // every planet's distance to -1 and its known flag. The host then
                            // requests an AI_Exodian_Blade spawn at a random point 30000 to 40000
                            // units from the origin.
                            if (builder.CurrentPlanet.DistanceFromHiddenExodianBlade == 0 && builder.UnitData.Player.Number < 8)
                            {
                                for (int j = 0; j < Game.Instance.planets.Count; j++)
                                {
                                    Game.Instance.planets[j].DistanceFromHiddenExodianBlade = -1;
                                    Game.Instance.planets[j].DistanceFromHiddenExodianBladeIsKnownToHumans = false;
                                }

                                // The point is drawn from GameRandomSim before the host check, so
                                // every machine uses up the same random draw whether or not it
                                // sends the command.
                                ZenmevelPoint randomLoc = Mat.GetRandomPointFromCircleCenter(Game.Instance.GameRandomSim,
                                    ZenmevelPoint.ZeroZeroInstance, 30000, 40000, false);
                                if (Game.Instance.IsGameHostNonSim)
                                {
                                    command = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                    command.Fill(-1,
                                                 (Int32)ForegroundObjectType.AI_Exodian_Blade,
                                                 builder.UnitData.Player.Number,
                                                 builder.CurrentPlanet.PlanetNumber,
                                                 randomLoc.X,
                                                 randomLoc.Y,
                                                 -33);
                                    Game.Instance.RequestGameCommand(command);
                                }
                            }


                            // Units that change hands with planet ownership and are not on the
                            // builder's team have health above StartingHealth cut back to it on
                            // every machine. Only the host requests the GiveUnits transfer.
                            foreach (ForegroundObject fOrb in builder.CurrentPlanet.FgPlayerUnits)
                            {
                                if (!fOrb.UnitData.Immutable.IsCapturedOnPlanetOwnershipChange)
                                    continue;
                                if(AreSameTeam(fOrb.UnitData.PlayerNumber, builder.UnitData.PlayerNumber))
                                    continue; 
                                if (fOrb.Health > fOrb.UnitData.StartingHealth)
                                    fOrb.SetHealth(fOrb.UnitData.StartingHealth, false, false, false, null);
                                if (Game.Instance.IsGameHostNonSim)
                                {
                                    command = GameCommand.Create(GameCommandType.GiveUnits, false);
                                    command.Fill(-1,
                                                 fOrb.FGObjectNumber,
                                                 builder.UnitData.PlayerNumber,
                                                 1);
                                    Game.Instance.RequestGameCommand(command);
                                }
                            }

                            // A 50-in-100 roll on GameRandomSim; on success every AI unit on the
                            // planet that is guarding something stops guarding.
                            int odds2 = 50;
                            if (Game.Instance.GameRandomSim.Next(0, 100) < odds2)
                            {
                                foreach (ForegroundObject iter in builder.CurrentPlanet.FgPlayerUnits)
                                {
                                    if (iter.UnitData.Player.Type != PlayerType.AI)
                                        continue;
                                    if (iter.GuardingObject != null)
                                        iter.SetGuardingObject(null, true);
                                }
                            }
                            break;
                        default:
                            //do nothing right now
                            break;
                    }
                }
            }
        }


        ForegroundObject repairer;
        // Repair stage. A repairer that is self-building, disabled, or short on reserves without
        // free repairs does nothing this frame.
        foreach (ForegroundObject repObj in this.Repairers)
        {
            if (repObj.IsSelfBuilding || !repObj.IsBuyQueueEnabled)
                continue;

            if (repObj.GetEffectiveShouldSuspendSpendingDueToLowReserves() && !repObj.UnitData.Immutable.RepairsAndAssistsForFree)
            {
                repObj.IsFailingToAssist = true;
                continue;
            }
            // Multi-repair targets are walked by index because fully repaired ones are removed
            // mid-loop, with i-- after each removal.
            if (repObj.MultiRepairObjects != null)
            {
                if (repObj.MultiRepairObjects.Count > 0)
                {
                    for (int i = 0; i < repObj.MultiRepairObjects.Count; i++)
                    {
                        repairer = repObj.MultiRepairObjects[i];
                        if (repairer.IsSelfBuilding)
                            continue;
                        if (repairer.Health < repairer.UnitData.MaxHealth || repairer.EngineDamage > 0)
                        {
                            // Repair waits until the grace window has passed. The comparison is
                            // strict, so a human-owned ship damaged at second 100 is first
                            // repaired at second 107.
                            if (repairer.LastDamagedGameSecond + (repairer.UnitData.Player.Type != PlayerType.AI ? 6 : 30) <
                                Game.Instance.GameSecond)
                            {
                                // Metal per frame is the target's repair rate times the ratio
                                // times the repairer's RepairBoostRate. It is zero for AI players,
                                // for targets with no repair rate, and for free repairers.
                                FInt metalToDeduct = this.Type == PlayerType.AI || repairer.UnitData.RepairMetalPerSecond <= 0
                                    ? Mat.Zero
                                    : repairer.UnitData.RepairMetalPerSecond * ratio * repObj.UnitData.Immutable.RepairBoostRate;
                                if (repObj.UnitData.Immutable.RepairsAndAssistsForFree)
                                    metalToDeduct = Mat.Zero;
                                // A target short on reserves is skipped only when the repair would
                                // cost metal.
                                if (repairer.GetEffectiveShouldSuspendSpendingDueToLowReserves() && metalToDeduct > Mat.Zero)
                                    continue;
                                if (this.GetCanAffordMetalCost(metalToDeduct))
                                {
                                    // Healing is truncated to an integer and lifted to at least 1
                                    // per frame. For example, a computed 0.6 truncates to 0 and
                                    // becomes 1.
                                    int shipHullToHealThisCycle =
                                        (repairer.UnitData.RepairHealthPerSecond * Game.Instance.Options.Performance.PercentOfSecondPerFrame *
                                         repObj.UnitData.Immutable.RepairBoostRate).IntValue;
                                    if (shipHullToHealThisCycle < 1)
                                        shipHullToHealThisCycle = 1;
                                    repairer.SetHealth(repairer.Health + shipHullToHealThisCycle, false, false, false, null);

                                    if (repairer.EngineDamage > 0)
                                    {
                                        // Engine repair, like hull repair, is at least 1 point per
                                        // frame once the cost is affordable.
                                        int shipEngineRepairThisCycle =
                                            (repairer.UnitData.SelfEngineRepairPerSecond * repObj.UnitData.Immutable.RepairBoostRate *
                                             ratio).IntValue;
                                        if (shipEngineRepairThisCycle < 1)
                                            shipEngineRepairThisCycle = 1;
                                        repairer.EngineDamage -= shipEngineRepairThisCycle;
                                    }

                                    // Human players pay. Here the display rate comes from
                                    // multiplying by CyclesPerSecond, unlike the division by ratio
                                    // used in the building stages.
                                    if (this.Type != PlayerType.AI)
                                    {
                                        this.DeductMetalCosts(metalToDeduct, out FInt trueMetalSpent);
                                        if (trueMetalSpent > 0)
                                        {
                                            repObj.PerSecondMetalGathered = trueMetalSpent * Game.Instance.Options.Performance.CyclesPerSecond;
                                            this.CurrentActualMetalOutPerEvent += trueMetalSpent;
                                        }
                                    }
                                }
                            }
                        }

                        // A target with full hull, no engine damage and not self-building leaves
                        // the list. That includes one already healthy when first reached. If
                        // MRSRepairedShipsStayAtMRS is set, it is sent to the repairer's centre,
                        // except force fields.
                        if (repairer.Health >= repairer.UnitData.MaxHealth && !repairer.IsSelfBuilding && repairer.EngineDamage <= 0)
                        {
                            if (repObj.UnitData.Player.GalaxySettings.MRSRepairedShipsStayAtMRS)
                            {
                                if (repairer.UnitData.Immutable.ShipType != ShipType.Force_Field) //force fields can't move
                                    repairer.SetDestination(repObj.LocationCenter, false, true);
                            }
                            repObj.MultiRepairObjects.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            // Single-target repair of ObjectToAssist applies only when the repairer does not
            // repair everything nearby.
            if (repObj.ObjectToAssist != null && !repObj.UnitData.Immutable.RepairsAllNearby)
            {
                if (repObj.ObjectToAssist.IsSelfBuilding)
                    continue;
                // Needs a positive engineering range, a target that is not Remains, and the
                // repairer in assistance range.
                if (repObj.UnitData.Immutable.EngineeringRange > 0 && repObj.ObjectToAssist.UnitData.Immutable.ShipType!=ShipType.Remains && repObj.IsInAssistanceRange)
                {
                    if (repObj.ObjectToAssist.LastDamagedGameSecond +
                        (repObj.UnitData.Player.Type != PlayerType.AI ? 6 : 30) < Game.Instance.GameSecond)
                    {
                        if (repObj.ObjectToAssist.Health < repObj.ObjectToAssist.UnitData.MaxHealth ||
                            repObj.ObjectToAssist.EngineDamage > 0)
                        {
                            FInt metalToDeduct = this.Type == PlayerType.AI || repObj.ObjectToAssist.UnitData.RepairMetalPerSecond <= 0
                                ? Mat.Zero
                                : repObj.ObjectToAssist.UnitData.RepairMetalPerSecond * ratio *
                                  repObj.UnitData.Immutable.RepairBoostRate;
                            // For example, a computed cost of 8 becomes 4.
                            metalToDeduct /= 2; //costs half of regular repair per health
                            if (repObj.UnitData.Immutable.RepairsAndAssistsForFree)
                                metalToDeduct = Mat.Zero;
                            // This skip also bypasses the engine repair further down for this
                            // frame.
                            if (repObj.ObjectToAssist.GetEffectiveShouldSuspendSpendingDueToLowReserves() && metalToDeduct > Mat.Zero)
                                continue;
                            if (this.GetCanAffordMetalCost(metalToDeduct))
                            {
                                // The hull is healed only while below MaxHealth, so an engine-only
                                // repair reaches the engine block without a hull change.
                                if (repObj.ObjectToAssist.LastDamagedGameSecond + (repObj.UnitData.Player.Type != PlayerType.AI ? 6 : 30) < Game.Instance.GameSecond 
                                    && !repObj.ObjectToAssist.IsSelfBuilding
                                    && repObj.ObjectToAssist.Health < repObj.ObjectToAssist.UnitData.MaxHealth)
                                {
                                    int shipHullToHealThisCycle =
                                        (repObj.ObjectToAssist.UnitData.RepairHealthPerSecond *
                                         repObj.UnitData.Immutable.RepairBoostRate * ratio).IntValue;
                                    if (shipHullToHealThisCycle < 1)
                                        shipHullToHealThisCycle = 1;
                                    repObj.ObjectToAssist.SetHealth(repObj.ObjectToAssist.Health + shipHullToHealThisCycle, false, false, false, null);
                                    if (this.Type != PlayerType.AI)
                                    {
                                        this.DeductMetalCosts(metalToDeduct, out FInt trueMetalSpent);
                                        if (trueMetalSpent > 0)
                                        {
                                            repObj.PerSecondMetalGathered = trueMetalSpent * Game.Instance.Options.Performance.CyclesPerSecond;
                                            this.CurrentActualMetalOutPerEvent += trueMetalSpent;
                                        }
                                    }
                                }

                                // Only human repairers are cleared of the failing flag here;
                                // nothing in this branch sets it for AI ones.
                                if (this.Type != PlayerType.AI)
                                    repObj.IsFailingToAssist = false;
                            }
                            // Engine repair happens even when the metal cost is unaffordable.
                            if (repObj.ObjectToAssist.EngineDamage > 0)
                            {
                                // Engine repair is truncated and lifted to at least 1 point per
                                // frame, the same as hull healing.
                                int shipEngineRepairThisCycle =
                                    (repObj.ObjectToAssist.UnitData.SelfEngineRepairPerSecond *
                                     repObj.UnitData.Immutable.RepairBoostRate * ratio).IntValue;
                                if (shipEngineRepairThisCycle < 1)
                                    shipEngineRepairThisCycle = 1;
                                repObj.ObjectToAssist.EngineDamage -= shipEngineRepairThisCycle;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks three skip reasons in order and returns at the first match. Only the warhead-delay
    /// reason sets IsWarheadDelaySkip; ship-cap and module-slot skips leave it false.
    /// </summary>
    private bool Helper_GetNeedsToSkipBuildItem(BuyQueueItem queueItem, ForegroundObject constructor, ForegroundUnitType queueItemUnitData, out bool IsWarheadDelaySkip)
    {
        IsWarheadDelaySkip = false;

        // With ship caps on, an item whose type has no cap room left at the constructor's planet
        // is skipped.
        if (Game.Instance.Options.UseShipCap && queueItemUnitData.GetShipCapRemaining(constructor.CurrentPlanet)<=0)
        {
            return true;
        }

        // A module type is skipped when the constructor has no attachment point available for it.
        if (queueItemUnitData.Immutable.ShipType == ShipType.ShipModule && ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(constructor, queueItem.TypeToBuild, true) <= 0)
        {
            return true;
        }

        // Types that impose a build delay are skipped while this player's
        // CannotBuildWarheadFlaggedThingsUntil is still in the future.
        if (queueItemUnitData.Immutable.OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed > 0
            && this.CannotBuildWarheadFlaggedThingsUntil > Game.Instance.GameSecond)
        {
            IsWarheadDelaySkip = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Zero or negative costs always pass. A positive cost passes only if StoredMetal covers it;
    /// for example, stored 10 and cost 12 returns false.
    /// </summary>
    private bool GetCanAffordMetalCost(FInt MetalCost)
    {
        FInt RealMetalCost = MetalCost;
        if(RealMetalCost > Mat.Zero && RealMetalCost>this.StoredMetal)
            return false;
        return true;

    }
    /// <summary>
    /// All or nothing: a positive cost above StoredMetal deducts nothing and reports zero spent.
    /// Otherwise the full cost is subtracted and reported.
    /// </summary>
    private void DeductMetalCosts(FInt MetalCost, out FInt RealMetalCost)
    {
        RealMetalCost = MetalCost;
        if (RealMetalCost>Mat.Zero&& RealMetalCost > this.StoredMetal)
        {
            RealMetalCost = Mat.Zero;
            return;
        }

        this.StoredMetal -= RealMetalCost;
    }

    /// <summary>
    /// Direct lookup by planet number with no range check beyond the collection's own indexer.
    /// </summary>
    public Int32 GetKnowledgeFromPlanet(Int32 PlanetNumber)
    {
        return this.KnowledgeFromPlanets[PlanetNumber];
    }

    /// <summary>
    /// Only AI players queue plots. Player number 8 reads FirstAIPlayerPlots and 9 reads
    /// SecondAIPlayerPlots. Each entry of 1 or more is queued as the AIPlot at that index with the
    /// entry's value, and other player numbers queue nothing.
    /// </summary>
    public void SendPlotsToAI()
    {
        if (this.Type != PlayerType.AI)
        {
            return;
        }

        if (this.Number == 8)
        {
            for (int plotNumber = 0; plotNumber < Game.Instance.Options.FirstAIPlayerPlots.Length; plotNumber++)
            {
                if (Game.Instance.Options.FirstAIPlayerPlots[plotNumber] >= 1)
                {
                    AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.AddPlot, this.Number, (AIPlot)plotNumber, Game.Instance.Options.FirstAIPlayerPlots[plotNumber]));
                }
            }
        }
        else if (this.Number == 9)
        {
            for (int plotNumber = 0; plotNumber < Game.Instance.Options.SecondAIPlayerPlots.Length; plotNumber++)
            {
                if (Game.Instance.Options.SecondAIPlayerPlots[plotNumber] >= 1)
                {
                    AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.AddPlot, this.Number, (AIPlot)plotNumber, Game.Instance.Options.SecondAIPlayerPlots[plotNumber]));
                }
            }
        }
    }

    /// <summary>
    /// Counts AI players up to and including this one in Game.Instance.players order. For example,
    /// in [human, AI, AI] the second AI returns 2. A human after one AI returns 1, and a player not
    /// in the list returns 0.
    /// </summary>
    public int GetAINumber()
    {
        int numAI = 0;
        foreach (Player player in Game.Instance.players)
        {
            if (player.Type == PlayerType.AI)
            {
                ++numAI;
            }
            if (player == this)
            {
                return numAI;
            }
        }

        return 0;
    }

    /// <summary>
    /// Builds the display name from the AI's position and difficulty. When SetFromRandoms is true
    /// it also replaces random AI types with concrete ones.
    /// </summary>
    public void InitializeAIType(bool SetFromRandoms)
    {
        int numAI = this.GetAINumber();

        // Positions 1 and 2 get the AI1 or AI2 prefix, and any other position an empty one.
        // Difficulty is rounded to two places, so 3.456 shows as 3.46 and 2.5 as 2.5.
        this.Name = (numAI == 1 ? Language.AI1 : numAI == 2 ? Language.AI2 : string.Empty) + " - " + this.AITypeData.Name + " (" + Math.Round(this.AIDifficulty.ToDoubleNonSim(), 2).ToString("0.##") + " " + Language.Current.GetValue("DifficultyAbbr") + ")";
        
        if (SetFromRandoms)
        {
            bool setFromRandomsSeen = false;
            List<AIType> randomTypes = new List<AIType>();

            for (int i = 0; i < this.AITypeData.AITypes.Count; ++i)
            {
                AITypeData data = global::AITypeData.Dictionary[(int)this.AITypeData.AITypes[i]];
                AIType randomType;

                bool useLogic = true;

                // An entry counts as random when any include flag is set. FillWorkingList then
                // fills the shared WorkingList from those flags, and its last argument is whether
                // this is the first AI.
                if (data.IsRandom_IncludesEasier || data.IsRandom_IncludesModerate || data.IsRandom_IncludesHard || data.IsRandom_IncludesTechnologist)
                {
                    global::AITypeData.FillWorkingList(data.IsRandom_IncludesEasier, data.IsRandom_IncludesModerate, data.IsRandom_IncludesHard, data.IsRandom_IncludesTechnologist, false, false, true, numAI == 1);
                }
                else
                {
                    useLogic = false;
                }

                if (useLogic)
                {
                    setFromRandomsSeen = true;

                    // The deny list holds types already picked for this player. It also holds all
                    // types of the first other AI player found, since the loop stops after it.
                    List<AIType> denyList = new List<AIType>();
                    denyList.AddRange(randomTypes);

                    for (int j = 0; j < Game.Instance.players.Length; j++)
                    {
                        if (j != this.Number)
                        {
                            if (Game.Instance.players[j].Type == PlayerType.AI)
                            {
                                denyList.AddRange(Game.Instance.players[j].AITypeData.AITypes);
                                break;
                            }
                        }
                    }

                    // Picks a random working-list entry with NonSimRandom and takes its first AI
                    // type.
                    randomType = global::AITypeData.WorkingList[Configuration.NonSimRandom.Next(0, global::AITypeData.WorkingList.Count)].AITypes[0];

                    // Redraws until the pick is not denied. If every working-list entry is denied,
                    // the first pick stands.
                    while (global::AITypeData.WorkingList.Exists(d => !denyList.Contains(d.AITypes[0])) && denyList.Contains(randomType))
                    {
                        randomType = global::AITypeData.WorkingList[Configuration.NonSimRandom.Next(0, global::AITypeData.WorkingList.Count)].AITypes[0];
                    }
                }
                else
                {
                    // Non-random entries keep their own first type unchanged.
                    randomType = data.AITypes[0];
                }

                randomTypes.Add(randomType);
            }

            // AITypeData is replaced only when at least one random entry was resolved. Otherwise
            // the original data stays.
            if (setFromRandomsSeen)
            {
                this.AITypeData = new AITypeData(randomTypes);
            }

            // With the Schizophrenic modifier on, this re-runs with false, which only rebuilds
            // Name from the newly chosen types.
            if (Game.Instance.Options.AIMods[(int)AIModifier.Schizophrenic])
            {
                this.InitializeAIType(false);
            }
        }
    }

    /// <summary>
    /// Direct lookup of the per-type count, indexed by the type's integer value.
    /// </summary>
    public Int32 GetUnitTypeCount(ForegroundObjectType Type)
    {
        return this.UnitTypeCounts[(Int32)Type];
    }
}

/*
 * Derives a minor-faction unit's ship type, stance, splinter faction and combat tuning from the
 * text of its own enum name, and also answers shared per-type queries. These queries cover
 * immunity, targetability, hull attack bonuses, regeneration, ship caps and metal cost by mark,
 * secondary shots, relative strength and tech prerequisites. Every method reads or writes fields
 * of this one immutable type record. The lookups go through DatabaseContent tables and
 * Game.Instance.players. SetShipTypeAndRelatedFields must run on a record whose Type is already
 * set, since each step after the first depends on ShipType and stance values written by the steps
 * before it. DoPostAllImmutableCreationChecks writes into another type's record, so it relies on
 * every immutable type already existing in DatabaseContent.ImmutableUnitTypes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class ForegroundUnitTypeImmutable
{
    //sets the mutable ship type based upon the currently configured immutable type.
    //this is super-fragile, and must be done very carefully
    private void SetShipTypeAndRelatedFields()
    {
        // The enum name of Type is the only input; every later decision is a substring test on
        // this string, so the order of the tests below decides the result.
        string fileName = this.Type.ToString();

        // The first faction substring found wins, and within it "Starbase" anywhere in the name
        // picks the starbase variant, while any other name becomes the combat ship variant. If no
        // faction substring matches, ShipType keeps whatever value it already had, and the switch
        // further down reports an assertion failure.
        if (fileName.Contains("HumanMiner"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.HumanMinerStarbase;
            else
                ShipType = ShipType.HumanMinerCombatShip;
        }
        else if (fileName.Contains("HumanMarauder"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.HumanMarauderStarbase;
            else
                ShipType = ShipType.HumanMarauderCombatShip;
        }
        else if (fileName.Contains("ZenithRefugee"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.ZenithRefugeeStarbase;
            else
                ShipType = ShipType.ZenithRefugeeCombatShip;
        }
        else if (fileName.Contains("ZenithArchitect"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.ZenithArchitectStarbase;
            else
                ShipType = ShipType.ZenithArchitectCombatShip;
        }
        else if (fileName.Contains("NeinzulAstrid"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.NeinzulAstridStarbase;
            else
                ShipType = ShipType.NeinzulAstridCombatShip;
        }
        else if (fileName.Contains("NeinzulMourner"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.NeinzulMournerStarbase;
            else
                ShipType = ShipType.NeinzulMournerCombatShip;
        }
        else if (fileName.Contains("DarkSpire"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.DarkSpireStarbase;
            else
                ShipType = ShipType.DarkSpireCombatShip;
        }
        else if (fileName.Contains("GraySpire"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.GraySpireStarbase;
            else
                ShipType = ShipType.GraySpireCombatShip;
        }
        else if (fileName.Contains("HumanResistance"))
        {
            if (fileName.Contains("Starbase"))
                ShipType = ShipType.HumanResistanceStarbase;
            else
                ShipType = ShipType.HumanResistanceCombatShip;
        }

        // Gives each faction pair its default stance and splinter faction; the name tags checked
        // next can still replace the stance.
        switch (ShipType)
        {
            case ShipType.HumanMinerStarbase:
            case ShipType.HumanMinerCombatShip:
                MinorFactionStance = MinorFactionStance.PlayerAlly;
                SplinterFactionType = SplinterFactionType.HumanMiner;
                break;
            case ShipType.HumanResistanceStarbase:
            case ShipType.HumanResistanceCombatShip:
                MinorFactionStance = MinorFactionStance.PlayerAlly;
                SplinterFactionType = SplinterFactionType.HumanResistance;
                break;
            case ShipType.HumanMarauderStarbase:
            case ShipType.HumanMarauderCombatShip:
                MinorFactionStance = MinorFactionStance.EnemyToAll;
                SplinterFactionType = SplinterFactionType.HumanMarauder;
                break;
            case ShipType.ZenithRefugeeStarbase:
            case ShipType.ZenithRefugeeCombatShip:
                MinorFactionStance = MinorFactionStance.PlayerAlly;
                SplinterFactionType = SplinterFactionType.ZenithRefugee;
                break;
            case ShipType.ZenithArchitectStarbase:
            case ShipType.ZenithArchitectCombatShip:
                MinorFactionStance = MinorFactionStance.EnemyToAll;
                SplinterFactionType = SplinterFactionType.ZenithArchitect;
                break;
            case ShipType.NeinzulAstridStarbase:
            case ShipType.NeinzulAstridCombatShip:
                MinorFactionStance = MinorFactionStance.AIAlly;
                SplinterFactionType = SplinterFactionType.NeinzulAstrid;
                break;
            case ShipType.NeinzulMournerStarbase:
            case ShipType.NeinzulMournerCombatShip:
                MinorFactionStance = MinorFactionStance.PlayerAlly;
                SplinterFactionType = SplinterFactionType.NeinzulMourner;
                break;
            case ShipType.DarkSpireStarbase:
            case ShipType.DarkSpireCombatShip:
                MinorFactionStance = MinorFactionStance.EnemyToAll;
                SplinterFactionType = SplinterFactionType.DarkSpire;
                break;
            case ShipType.GraySpireStarbase:
            case ShipType.GraySpireCombatShip:
                MinorFactionStance = MinorFactionStance.PlayerAlly;
                SplinterFactionType = SplinterFactionType.GraySpire;
                break;
        }


        string fileNameModified = null; //will be the name that needs to be parsed as a ForegroundObjectType

        // Only one tag is acted on, tested in this order: PlayerControlled sets the stance to
        // None, EnemyToAll forces EnemyToAll, and Vengeance keeps the faction default. IndexOf
        // removes only the first occurrence, and fileName is reassigned too, so every later
        // Contains test sees the stripped name.
        if (fileName.Contains("PlayerControlled"))
        {
            MinorFactionStance = MinorFactionStance.None;
            // For example, a name such as HumanMinerStarbaseLargePlayerControlled becomes
            // HumanMinerStarbaseLarge, and that shorter string is also kept for the enum parse at
            // the end.
            fileNameModified = fileName = fileName.Remove(fileName.IndexOf("PlayerControlled"), "PlayerControlled".Length);
        }
        else if (fileName.Contains("EnemyToAll"))
        {
            MinorFactionStance = MinorFactionStance.EnemyToAll;
            fileNameModified = fileName = fileName.Remove(fileName.IndexOf("EnemyToAll"), "EnemyToAll".Length);
        }
        else if (fileName.Contains("Vengeance"))
        {
            fileNameModified = fileName = fileName.Remove(fileName.IndexOf("Vengeance"), "Vengeance".Length);
        }

        // All eighteen minor-faction ship types get the same shared settings: infinite engine
        // health, free repair, the listed immunities, unscaled ship caps and fixed scores.
        switch (ShipType)
        {
            case ShipType.HumanMinerStarbase:
            case ShipType.HumanMinerCombatShip:
            case ShipType.HumanMarauderStarbase:
            case ShipType.HumanMarauderCombatShip:
            case ShipType.ZenithRefugeeStarbase:
            case ShipType.ZenithRefugeeCombatShip:
            case ShipType.NeinzulAstridStarbase:
            case ShipType.NeinzulAstridCombatShip:
            case ShipType.DarkSpireStarbase:
            case ShipType.DarkSpireCombatShip:
            case ShipType.NeinzulMournerStarbase:
            case ShipType.NeinzulMournerCombatShip:
            case ShipType.GraySpireStarbase:
            case ShipType.GraySpireCombatShip:
            case ShipType.ZenithArchitectStarbase:
            case ShipType.ZenithArchitectCombatShip:
            case ShipType.HumanResistanceStarbase:
            case ShipType.HumanResistanceCombatShip:
                AssociatedExpansion = Expansion.AncientShadows;
                BaseEngineHealth = ForegroundObject.INFINITE_ENGINE_HEALTH;
                SpeedDoesNotScaleUpWithCombatStyle = true;
                RepairCostMultiplier = Mat.Zero;
                IsImmuneToReclamation = true;
                IsImmuneToTractorBeams = true;
                IsImmuneToTranslocation = true;
                ImmuneToBeingInstaKilled = true;
                ImmuneToCamouflaging = true;
                IsImmuneToParalysisAttacks = true;

                DoNotScaleShipCapByShipLevel = true;
                UsesScaledShipCaps = false;
                IsUnhittableByShipsThatCannotHitFleetShips = false;

                // Player-controlled variants have stance None after the tag step, so they skip the
                // forced focus fire and the preference against mobile targets.
                if (MinorFactionStance != MinorFactionStance.None)
                {
                    DoesNotPreferMobileTargetsInFRD = true;
                    AlwaysUsesFocusFire = true;
                }

                IsExtendedMobileMilitary = true;
                OmitMarkNumerals = true;

                BuildScore = 203;
                KillScore = 701;
                break;
            default:
                // Reached only when the substring chain left ShipType outside the eighteen types
                // above; after the report, the method carries on with the remaining steps.
                ZenmevelDebugging.ProcessAssertionFailure("SetShipTypeAndRelatedFields did not know what to do with ShipType." + ShipType + " from ForegroundObjectType." + Type);
                break;
        }

        // This switch touches only the nine combat ship variants; starbases keep their defaults
        // for targeting and ship cap.
        switch (ShipType)
        {
            case ShipType.HumanMinerCombatShip:
            case ShipType.HumanMarauderCombatShip:
            case ShipType.ZenithRefugeeCombatShip:
            case ShipType.NeinzulAstridCombatShip:
            case ShipType.DarkSpireCombatShip:
            case ShipType.NeinzulMournerCombatShip:
            case ShipType.GraySpireCombatShip:
            case ShipType.ZenithArchitectCombatShip:
            case ShipType.HumanResistanceCombatShip:
                // Needs both a non-None stance and "NormalCombat" in the stripped name; the list
                // holds the nine starbase types, so these ships attack starbases first when any
                // are present.
                if (MinorFactionStance != MinorFactionStance.None && fileName.Contains("NormalCombat"))
                {
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable = new List<ShipType>();
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.HumanMinerStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.HumanResistanceStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.HumanMarauderStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.ZenithRefugeeStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.ZenithArchitectStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.NeinzulAstridStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.NeinzulMournerStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.DarkSpireStarbase);
                    AbsolutelyPrefersTheseTargetShipTypesIfAvailable.Add(ShipType.GraySpireStarbase);
                }

                // Only player-controlled combat ships get this flag, since the tag step set their
                // stance to None.
                if (MinorFactionStance == MinorFactionStance.None)
                {
                    ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds = true;
                }
                break;
        }

        // Sizes are tested in order (StarbaseLarge, StarbaseSmall, NormalCombatShip,
        // AdvancedCombatShip, CommandShip) and the first match wins; a name with none of them
        // leaves OverrideRelativeStrengthInCaps unchanged.
        if (fileName.Contains("StarbaseLarge"))
        {
            OverrideRelativeStrengthInCaps = (FInt)2;

            // Only large starbases whose final stance is PlayerAlly get engineering; a
            // PlayerControlled one has stance None and an EnemyToAll-tagged one has EnemyToAll, so
            // neither qualifies.
            if (MinorFactionStance == MinorFactionStance.PlayerAlly)
            {
                //these are allies with the players...or rather, with the extra player
                //so do some operations that won't break things when there aren't enough players
                EngineeringRange = 4000;
                BuildAssistBoostRate = FInt.FromParts(1, 0000);
                RepairBoostRate = FInt.FromParts(1, 0000);
                IsChampionOrNebulaUnitThatShouldCheckTryAssistEvenWithOrders = true;
                RepairsAndAssistsForFree = true;
            }
        }
        else if (fileName.Contains("StarbaseSmall"))
        {
            OverrideRelativeStrengthInCaps = (FInt)1;
        }
        else if (fileName.Contains("NormalCombatShip"))
        {
            OverrideRelativeStrengthInCaps = FInt.FromParts(0, 083);
        }
        else if (fileName.Contains("AdvancedCombatShip"))
        {
            OverrideRelativeStrengthInCaps = FInt.FromParts(0, 083);
        }
        else if (fileName.Contains("CommandShip"))
        {
            OverrideRelativeStrengthInCaps = FInt.FromParts(0, 250);
        }

        // fileNameModified is non-null only when a tag was stripped; the stripped name is then
        // parsed to find the base type whose name and description this variant borrows.
        if (fileNameModified != null)
        {
            try
            {
                ForegroundObjectType parsedS = (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), fileNameModified);
                // Parsed values at or below None, or at or above 2291, leave the loaded name and
                // description untouched; a name with no matching enum member throws, and the catch
                // below swallows it.
                if (parsedS <= ForegroundObjectType.None)
                    return; //don't set anything
                else if ((int)parsedS >= 2291)
                    return; //don't set anything

                // Name and description both point at the untagged base type, so tagged variants
                // show the same text as their base unit.
                LoadedDescriptionType = parsedS;
                LoadedNameType = parsedS;
            }
            catch
            {
                //don't set anything --e.g. type not found
            }
        }
    }

    /// <summary>
    /// Returns true when any one of six defender immunities meets the matching attacker shot kind;
    /// each check stands alone, so their order does not change the result.
    /// </summary>
    public static bool GetIsImmune(ForegroundUnitTypeImmutable AttackingUnitImmutable, ForegroundUnitTypeImmutable DefendingUnitImmutable)
    {
        if (DefendingUnitImmutable.Bulletproof && AttackingUnitImmutable.ShotIsShell)
            return true;

        if (DefendingUnitImmutable.IsImmuneToMissiles && AttackingUnitImmutable.ShotIsMissile)
            return true;

        if (DefendingUnitImmutable.IsImmuneToSnipers && AttackingUnitImmutable.ShotIsSniperBlockable)
            return true;

        if (DefendingUnitImmutable.IsImmuneToBlades && AttackingUnitImmutable.ShotIsBlades)
            return true;

        if (DefendingUnitImmutable.ImmuneToElectricShots && AttackingUnitImmutable.ShotIsElectric)
            return true;

        if (DefendingUnitImmutable.IsImmuneToFusionCutter && AttackingUnitImmutable.ShotIsFusionCutter)
            return true;

        return false;
    }

    public string GetAttackHullBonusesString(UnityRenderer R)
    {
        // "N" marks the string as not yet built; once built it is cached and returned as is, even
        // when empty, so bonuses changed through SetHullTypeAttackBonus after the first call do
        // not show up.
        if (attackHullBonusesString == "N")
        {

            attackHullBonusesString = string.Empty;

            int count = 0;
            int currY = 0;
            for (int i = 0; i < HullTypeData.List.Count; i++)
            {
                HullTypeData hullData = HullTypeData.List[i];
                FInt bonus = AttackAgainstHullTypeBonuses[(int)hullData.Type];
                // A multiplier of exactly one is neutral and left out, so only hull types with a
                // real bonus or penalty are listed.
                if (bonus == Mat.One)
                    continue;
                // The first listed hull gets the localized AttackMultipliers heading, and later
                // ones get a four-space separator; currY is passed by reference so each fit check
                // knows how much space is used within the 650 width.
                if (attackHullBonusesString != string.Empty)
                    Configuration.AddStringIfFits(R, ref attackHullBonusesString, "    ", ref currY, FontType.MediumTooltip, 650, true);
                else
                    Configuration.AddStringIfFits(R, ref attackHullBonusesString, Language.Current.GetValue("AttackMultipliers"), ref currY, FontType.MediumTooltip, 650, false);
                // The multiplier is rounded to three decimals and "0.###" drops trailing zeros, so
                // a bonus of 2 shows as "2" and 1.25 shows as "1.25".
                Configuration.AddStringIfFits(R, ref attackHullBonusesString, hullData.Name + " " + Math.Round(bonus.ToDoubleNonSim(), 3).ToString("0.###"), ref currY, FontType.MediumTooltip, 650, false);
                count++;
            }
        }
        return attackHullBonusesString;
    }


    #region Hull Accessors

    /// <summary>
    /// Each public overload passes false, so a call replaces the stored bonus for that hull type
    /// rather than stacking on it.
    /// </summary>
    public void SetHullTypeAttackBonus(HullType Type, int PreDecimal, int PostDecimal)
    {
        SetHullTypeAttackBonus(Type, FInt.FromParts(PreDecimal, PostDecimal), false);
    }
    public void SetHullTypeAttackBonus(HullType Type, int PreDecimal)
    {
        SetHullTypeAttackBonus(Type, (FInt)PreDecimal, false);
    }
    public void SetHullTypeAttackBonus(HullType Type, FInt Value)
    {
        SetHullTypeAttackBonus(Type, Value, false);
    }
    private void SetHullTypeAttackBonus(HullType Type, FInt Value, bool MultiplyPreviousValue)
    {
        // Values above 50 only log a warning; the value is still stored.
        if (Value > 50)
            Debug.Log(this.Type + " " + Value.ToDoubleNonSim() + " x " + Type + " - inadvisable.");
        // With multiplying on, the new value scales the stored one: a stored 2 and a Value of 3
        // leave 6.
        if (MultiplyPreviousValue)
            Value = Value * AttackAgainstHullTypeBonuses[(int)Type];
        AttackAgainstHullTypeBonuses[(int)Type] = Value;
    }

    #endregion Hull Accessors

    #region Regen Rate Changer

    /// <summary>
    /// Regen per second is max health divided by the seconds given: 1200 health over 60 seconds
    /// gives 20 per second.
    /// </summary>
    public void SetRegenRate(int SecondsToTake)
    {
        InternalRegenSecondsToTake = SecondsToTake;
        BaseRegenPerSecond = (((FInt)BaseMaxHealth) / ((FInt)SecondsToTake)).IntValue;
        // Keeps regeneration at least 1 per second; for example, 20 health over 60 seconds divides
        // to about 0.33, which is raised to 1.
        if (BaseRegenPerSecond < 1)
            BaseRegenPerSecond = 1;
        // Keeps the tenfold copy in step with the per-second value, e.g. 20 becomes 200.
        BaseRegenPerSecond10X = (BaseRegenPerSecond * 10);
    }

    #endregion Regen Rate Changer

    #region ShipCap by Mark acessors
    /// <summary>
    /// Mark 2 to 5 map to caps 4, 3, 2 and 1, and every other level, mark 1 included, gets 5; a
    /// mark 3 unit with Multiplier 2 ends with cap 6.
    /// </summary>
    public void SetShipcap54321(int Multiplier)
    {
        switch (ShipLevel)
        {
            case 2: BaseShipCap = 4; break;
            case 3: BaseShipCap = 3; break;
            case 4: BaseShipCap = 2; break;
            case 5: BaseShipCap = 1; break;
            default: BaseShipCap = 5; break;
        }
        BaseShipCap *= Multiplier;
    }

    /// <summary>
    /// Same scheme with 8, 6, 4, 2, 1; a mark 2 unit with Multiplier 3 ends with cap 18.
    /// </summary>
    public void SetShipcap86421(int Multiplier)
    {
        switch (ShipLevel)
        {
            case 2: BaseShipCap = 6; break;
            case 3: BaseShipCap = 4; break;
            case 4: BaseShipCap = 2; break;
            case 5: BaseShipCap = 1; break;
            default: BaseShipCap = 8; break;
        }
        BaseShipCap *= Multiplier;
    }
    #endregion ShipCap by Mark acessors

    #region Cost Adjustment

    /// <summary>
    /// Scales by this type's own ShipLevel.
    /// </summary>
    private void SetMetalCost(int Metal, int OtherMetal)
    {
        SetMetalCost(Metal, OtherMetal, ShipLevel);
    }
    /// <summary>
    /// Marks 2 to 5 multiply both costs by 2, 4, 6 or 8, and any other mark keeps the base; Metal
    /// 100 and OtherMetal 50 at mark 3 give 400 and 200.
    /// </summary>
    public void SetMetalCost(int Metal, int OtherMetal, int ActAsIfMarkIsThis)
    {
        BaseMetalCost = Metal;
        BaseOtherMetalCost = OtherMetal;
        switch (ActAsIfMarkIsThis)
        {
            case 2: BaseMetalCost *= 2; BaseOtherMetalCost *= 2; break;
            case 3: BaseMetalCost *= 4; BaseOtherMetalCost *= 4; break;
            case 4: BaseMetalCost *= 6; BaseOtherMetalCost *= 6; break;
            case 5: BaseMetalCost *= 8; BaseOtherMetalCost *= 8; break;
        }
    }

    #endregion Cost Adjustment 

    /// <summary>
    /// Only Normal and the carrier-option level can ever be auto-targeted; any enum value not
    /// listed throws.
    /// </summary>
    public bool GetIsEverAutoTargetable()
    {
        switch (PlayerAutoTargetLevel)
        {
            case PlayerAutoTargetLevel.Normal:
            case PlayerAutoTargetLevel.AccordingToPlayerOptionForTargetingCarriers:
                return true;
            case PlayerAutoTargetLevel.None:
            case PlayerAutoTargetLevel.DirectOnly:
                return false;
            default:
                throw new Exception("GetIsEverAutoTargetable:unexpected PlayerAutoTargetLevel:" + PlayerAutoTargetLevel);
        }

    }

    /// <summary>
    /// Every known level except None can be targeted in some way.
    /// </summary>
    public bool GetIsEverTargetable()
    {
        switch (PlayerAutoTargetLevel)
        {
            case PlayerAutoTargetLevel.Normal:
            case PlayerAutoTargetLevel.DirectOnly:
            case PlayerAutoTargetLevel.AccordingToPlayerOptionForTargetingCarriers:
                return true;
            case PlayerAutoTargetLevel.None:
                return false;
            default:
                throw new Exception("GetIsEverTargetable:unexpected PlayerAutoTargetLevel:" + PlayerAutoTargetLevel);
        }

    }

    /// <summary>
    /// Gives the same answer as GetIsEverTargetable; PlayerDoingTheTargeting is not read.
    /// </summary>
    public bool GetIsManuallyTargetable(Player PlayerDoingTheTargeting)
    {
        switch (PlayerAutoTargetLevel)
        {
            case PlayerAutoTargetLevel.Normal:
            case PlayerAutoTargetLevel.DirectOnly:
            case PlayerAutoTargetLevel.AccordingToPlayerOptionForTargetingCarriers:
                return true;
            case PlayerAutoTargetLevel.None:
                return false;
            default:
                throw new Exception("GetIsManuallyTargetable:unexpected PlayerAutoTargetLevel:" + PlayerAutoTargetLevel);
        }
    }

    /// <summary>
    /// Decides per targeting ship and player; Normal always allows it and None never does.
    /// </summary>
    public bool GetIsAutoTargetable(ForegroundObject ShipDoingTheTargetingOrNull, Player PlayerDoingTheTargeting)
    {
        switch (PlayerAutoTargetLevel)
        {
            case PlayerAutoTargetLevel.Normal:
                return true;
            case PlayerAutoTargetLevel.AccordingToPlayerOptionForTargetingCarriers:
                // Checks run in order: with no player, or an AI player, the answer is true; with
                // no ship, or a ship whose ActionStatus is not Normal, it is false; otherwise the
                // player's AutoTargetCarriers galaxy setting decides.
                if (PlayerDoingTheTargeting == null)
                    return true;
                if (PlayerDoingTheTargeting.Type == PlayerType.AI)
                    return true;
                if (ShipDoingTheTargetingOrNull == null)
                    return false; //don't auto target if we don't know what's doing the targeting and we don't know their prefs, for safety
                if (ShipDoingTheTargetingOrNull.ActionStatus != ActionStatus.Normal)
                    return false;
                if (PlayerDoingTheTargeting.GalaxySettings.AutoTargetCarriers)
                    return true;
                else
                    return false;
            case PlayerAutoTargetLevel.DirectOnly:
                // AI players may always auto-target DirectOnly units. Anyone else needs a known
                // ship that is not an ordinary one (a minor faction or zombie ship), and then the
                // decision depends on that ship's minor faction stance.
                if (PlayerDoingTheTargeting != null && PlayerDoingTheTargeting.Type == PlayerType.AI)
                    return true;
                // A null ship or an ordinary ship falls through to false below.
                if (ShipDoingTheTargetingOrNull != null && ShipDoingTheTargetingOrNull.ActionStatus != ActionStatus.Normal)
                {
                    switch (ShipDoingTheTargetingOrNull.UnitData.Immutable.MinorFactionStance)
                    {
                        case MinorFactionStance.AIAlly:
                            return true;
                        case MinorFactionStance.AllyToAll:
                            return false;
                        case MinorFactionStance.EnemyToAll:
                            // EnemyToAll ships still skip command stations that have an empty
                            // FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured list, and skip
                            // gates.
                            if (ShipType == ShipType.Command_Station && FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured.Count <= 0)
                                return false; //kind of an exception
                            if (ShipType == ShipType.Gate)
                                return false; //another exception
                            return true;
                        case MinorFactionStance.PlayerAlly:
                            return false; //don't attack their allies!
                        default:
                            return false;
                    }
                }
                return false;
            case PlayerAutoTargetLevel.None:
                return false;
            default:
                throw new Exception("GetIsAutoTargetable:unexpected PlayerAutoTargetLevel:" + PlayerAutoTargetLevel);
        }
    }

    #region Moved from UnitData

    /// <summary>
    /// Shot types not listed keep the defaults: range 0, -1 secondary targets, no explosion and no
    /// down-shift.
    /// </summary>
    public static void GetShotTypeData(ForegroundObjectType ShotObjType, out int explosionRange, out int numberOfSecondaryTargetsToDamage, out ForegroundObjectType explosionType, out int secondaryDamageDownShift)
    {
        secondaryDamageDownShift = 0;
        explosionRange = 0;
        numberOfSecondaryTargetsToDamage = -1;
        explosionType = ForegroundObjectType.None;
        switch (ShotObjType)
        {
            case ForegroundObjectType.ShotGrenade:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 8;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotGrenadeII:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 10;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotGrenadeIII:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 12;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotGrenadeIV:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 14;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotGrenadeV:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 16;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotFlakGrenade:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 4;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotFlakGrenadeII:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 5;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotFlakGrenadeIII:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 6;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotFlakGrenadeIV:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 7;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            case ForegroundObjectType.ShotFlakGrenadeV:
                explosionRange = 500;
                numberOfSecondaryTargetsToDamage = 8;
                explosionType = ForegroundObjectType.ExplosionGrenade;
                break;
            // Siege plasma is the only listed shot with range 1000, the lightning-ball explosion
            // and a non-zero secondary damage down-shift.
            case ForegroundObjectType.ShotSiegePlasma:
                explosionRange = 1000;
                numberOfSecondaryTargetsToDamage = 14;
                explosionType = ForegroundObjectType.ExplosionLightningBall;
                secondaryDamageDownShift = 4;
                break;
        }
    }
    #endregion hoisted functions

    //This returns how many secondary shots this ship gets subject to its mods/transports/deserters
    public int GetEffectiveNumberOfSecondaryShots( FInt ContainedStrength, int TransportedUnitCount )
    {
        // The carrier-list rate takes precedence over the per-unit rate, and either one returns
        // before the swallowed-ship rule is checked. Base 2 shots with ContainedStrength 9 and a
        // rate of 3 gives 2 + 3 = 5.
        if ( ContainedStrength > Mat.Zero )
        {
            if ( GainsOneSecondaryShotPerThisManyCarrierListEntries > 0 )
            {
                return NumberSecondaryShots + (ContainedStrength / GainsOneSecondaryShotPerThisManyCarrierListEntries ).IntValue;
            }
            else if ( GainsOneSecondaryShotPerThisManyTransportedUnits > 0 )
            {
                return NumberSecondaryShots + (ContainedStrength / GainsOneSecondaryShotPerThisManyTransportedUnits ).IntValue;
            }
        }
        // Reached when there is no contained strength or no positive rate; each transported unit
        // then adds one shot to ships that draw power from swallowed ships.
        if ( TransportedUnitCount > 0 && DrawsPowerFromSwallowedEnemyShips )
            return NumberSecondaryShots + TransportedUnitCount;
        return NumberSecondaryShots;
    }

    public bool GetEffectiveHasCostLine()
    {
        // Special modules flagged to hide cost lines hide them only while both costs are 1000 or
        // less and the type is not free to build; hero ships and free-to-build types always hide
        // them.
        if ( SpecialModuleType.GetShouldNotShowCostLine() && !IsActuallyFreeToBuild && BaseMetalCost <= 1000 && BaseOtherMetalCost <= 1000 )
            return false;
        if ( IsHeroShip )
            return false;
        if ( IsActuallyFreeToBuild )
            return false;
        return true;
    }

    //may get confused if there are multiple next-marks for the same prereq though
    public Tech HeroModulesOnly_GetSupersedingTech()
    {
        // Returns the first tech prototype that shares this type's prerequisite, so the order of
        // DatabaseContent.TechPrototypes decides which one comes back when several match.
        if ( Prerequisite != TechType.None )
        {
            foreach ( Tech proto in DatabaseContent.TechPrototypes )
            {
                if ( proto == null )
                    continue;
                if ( proto.Prerequisite != Prerequisite )
                    continue;
                return proto;
            }
        }
        else //no prereqs for this, on normal units; try an increment forward to test
        {
            if ( ShipLevel == 1 )
            {
                string nextOneName = Type + "II";
                try
                {
                    // Out-of-range values return null, and a name with no enum member throws and
                    // is caught below, which also returns null.
                    ForegroundObjectType parsedS = (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), nextOneName);
                    if (parsedS <= ForegroundObjectType.None)
                        return null;
                    else if ((int)parsedS >= 2291)
                        return null; //don't set anything

                    // The mark II unit's prerequisite indexes the tech prototype table; a mark II
                    // with no prerequisite falls through to null.
                    ForegroundUnitType unitType = DatabaseContent.UnitTypes[(int)parsedS];
                    TechType superseder = unitType.Immutable.Prerequisite;
                    if (superseder != TechType.None)
                    {
                        Tech proto = DatabaseContent.TechPrototypes[(int)superseder];
                        return proto;
                    }
                }
                catch
                {
                    //don't set anything
                }
            }
        }
        return null;
    }

    public Buy GetAbilityBuyCategoryObject()
    {
        // No categories means no hero ability category.
        if ( BuyCategories == null )
            return null;

        for ( int i = 0; i < BuyCategories.Length; i++ )
        {
            BuyCategory cat = BuyCategories[i];
            // Returns the first hero ability category in this type's own order, or null when none
            // qualifies.
            Buy current = DatabaseContent.BuyCategories[(int)cat];
            if ( !current.IsHeroAbilityCategory )
                continue;
            return current;
        }
        return null;
    }

    public SpecialForcesShipRole GetSpecialForcesRole()
    {
        // The three switches run in priority order, so a ship type listed in an earlier switch
        // never reaches a later role.
        switch ( ShipType )
        {
            case ShipType.TackleDroneLauncher:
            case ShipType.LightningTorpedoFrigate:
                return SpecialForcesShipRole.CopperPlatedBastard;
        }

        switch ( ShipType )
        {
            case ShipType.Sniper:
            case ShipType.Spider:
            case ShipType.ZenithBombardment:
            case ShipType.SentinelFrigate:
            case ShipType.SpireBladeSpawner:
                return SpecialForcesShipRole.LongRange;
        }

        switch ( ShipType )
        {
            case ShipType.ZenithBeamFrigate:
            case ShipType.ZenithChameleon:
            case ShipType.Tank:
            case ShipType.Bomber:
            case ShipType.ZenithElectricBomber:
            case ShipType.SpireStealthBattleship:
            case ShipType.ZenithSiegeEngine:
            case ShipType.SpireCorvette:
                return SpecialForcesShipRole.DefenseCracker;
            default:
                // Unlisted types fall back in order to tractor beams, gravity beam range,
                // reclamation and then an attack bonus of at least 4 against the hull type at
                // index 16.
                if ( NumberTractorBeams > 0 )
                    return SpecialForcesShipRole.Tractor;
                else if ( GravitationalBeamRange > 0 )
                    return SpecialForcesShipRole.Gravity;
                else if ( IsReclamator )
                    return SpecialForcesShipRole.Reclamator;
                else if ( AttackAgainstHullTypeBonuses[16] >= (FInt)4 )
                    return SpecialForcesShipRole.AntiBomber;
                break;
        }

        return SpecialForcesShipRole.None;
    }

    public bool GetDoesPlayerHavePrerequisite(Player Player)
    {
        // No prerequisite means always available; otherwise the player's own unlocks are checked
        // first.
        if ( Prerequisite == TechType.None )
            return true;
        if ( Player.UnlockedTechTypes.Contains( Prerequisite ) ) //play it straight first
            return true;
        // When the flag is set, it is enough for any of the first eight slots in
        // Game.Instance.players to have the tech unlocked.
        if ( TechPrereqSatisfiedByAnyHumanPlayerHavingIt ) //some units are available to other players, so they add that functionality
        {
            //note this is actually someone in the world with this tech, which isn't at all the same as "everyone who is alive"
            for ( int i = 0; i < 8; i++ )
            {
                Player current = Game.Instance.players[i];
                if ( current.UnlockedTechTypes.Contains( Prerequisite ) )
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool ShipDesignOnly_GetDoesPlayerHaveUnlockedThatWhichObsoletesThis(Player Player)
    {
        // Mirrors GetDoesPlayerHavePrerequisite for the obsoleting tech, but a type with no
        // obsoleting tech is never obsolete.
        if ( ShipDesignOnly_ObsoletedBy == TechType.None )
            return false;
        if ( Player.UnlockedTechTypes.Contains( ShipDesignOnly_ObsoletedBy ) ) //play it straight first
            return true;
        if ( TechPrereqSatisfiedByAnyHumanPlayerHavingIt ) //some units are available to other players, so they add that functionality
        {
            //note this is actually someone in the world with this tech, which isn't at all the same as "everyone who is alive"
            for ( int i = 0; i < 8; i++ )
            {
                Player current = Game.Instance.players[i];
                if ( current.UnlockedTechTypes.Contains( ShipDesignOnly_ObsoletedBy ) )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Records which branch of ComputeStrength produced its result.
    /// </summary>
    public enum RelativeStrengthComputationType
    {
        Undefined, OverrideRelativeStrengthInCaps, UsesShipCap, IsAlwaysTreatedAsStrengthOneForReinforcementPurposes, BaseShipCapScaled, BaseShipCapUnscaled, Default
    }

    private FInt ComputeStrength(bool MultiplyByMarkLevel, out RelativeStrengthComputationType ComputationType)
    {
        FInt toReturn;
        // -1 means no override; for example, a large starbase with override 2 gets twice
        // RelativeStrengthPerStandardMarkICap and skips the turret tripling.
        if ( OverrideRelativeStrengthInCaps != (FInt)(-1) )
        { //if we're doing an override, use it
            toReturn = OverrideRelativeStrengthInCaps * Configuration.RelativeStrengthPerStandardMarkICap;
            ComputationType = RelativeStrengthComputationType.OverrideRelativeStrengthInCaps;
        }
        else
        {
            // Types that do not use a ship cap count as strength one, and this is reported under
            // the UsesShipCap type.
            if ( !UsesShipCap )
            {
                toReturn = Mat.One;
                ComputationType = RelativeStrengthComputationType.UsesShipCap;
            }
            else if ( IsAlwaysTreatedAsStrengthOneForReinforcementPurposes )
            {
                toReturn = Mat.One;
                ComputationType = RelativeStrengthComputationType.IsAlwaysTreatedAsStrengthOneForReinforcementPurposes;
            }
            else if ( BaseShipCap != 0 ) //never do divide by zero
            {
                if ( UsesScaledShipCaps )
                {
                    // Both cap branches divide the standard cap by this type's cap: a standard cap
                    // of 20 with BaseShipCap 5 gives 4.
                    toReturn = (FInt)NewStandardShipCap / (FInt)BaseShipCap;
                    ComputationType = RelativeStrengthComputationType.BaseShipCapScaled;
                }
                else
                {
                    toReturn = (FInt)NewStandardShipCap / (FInt)BaseShipCap;
                    ComputationType = RelativeStrengthComputationType.BaseShipCapUnscaled;
                }
            }
            else
            {
                toReturn = Mat.One;
                ComputationType = RelativeStrengthComputationType.Default;
            }

            // Turrets triple their strength only on the non-override path: the 4 from that example
            // becomes 12.
            if ( IsTurret )
                toReturn *= 3;
        }


        //apply specific multiplier
        if ( RelativeStrengthSpecialMultiplier != Mat.One )
            toReturn *= RelativeStrengthSpecialMultiplier;

        //Now apply marks to these
        if ( MultiplyByMarkLevel && ShipLevel > 0 )
            toReturn *= ShipLevel;
        // Continuing the example with no special multiplier and mark multiplication on, a mark 2
        // turret returns 24.
        return toReturn;
    }

    private FInt GetNumberThatFitInOneStrengthIgnoringMark()
    {
        // A zero strength returns zero rather than dividing.
        if ( BaseStrengthIgnoringMark == Mat.Zero )
            return Mat.Zero;
        // The reciprocal counts how many units make up one unit of strength: strength 0.25 gives
        // 4.
        return Mat.One / BaseStrengthIgnoringMark;
    }

    //final checks, right after creating the ImmutableTypes, bringing in all mods
    public void DoPostAllImmutableCreationChecks()
    {
        // Runs first, before the fabricator link below, and applies to every type.
        CalculateUnhittableTypes();

        // Only types limited to a fabricator type, that are not foldouts and need nothing to be
        // built on, link themselves to it.
        if ( BuildLimitedToType != ForegroundObjectType.None && !IsFoldout && MustBeBuiltOnAndConsumes == ForegroundObjectType.None )
        {
            ForegroundUnitTypeImmutable immutable = DatabaseContent.ImmutableUnitTypes[(int)BuildLimitedToType];
            // Writes into the fabricator's record, not this one, so this record's ship cap stays
            // zero unless that fabricator is held; the fabricator's immutable record must already
            // exist in the table.
            immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld = Type; //done at this point because we don't have an easy way to do it automatically in the xml content read
        }
    }
}

/*
 * Keeps one player's live copy of a unit type's statistics: it starts from the immutable template,
 * then adjusts the values for the unit cap scale, the combat style, minor faction options and the
 * owner's handicap. The constructor copies the base values and then runs
 * UpdateForCurrentUnitScale, SetGameOptionBasedValuesAfterUnitScale, ResetInternalValues,
 * ComputeEffectiveShipCap and SetFarZoomIcon. PerformAnyNecessaryReinitialization reruns these
 * steps when options change. Ship cap queries combine the cached effectiveShipCap with live counts
 * of players, planets and the galaxy. Damage against this type goes through hull bonuses,
 * insta-kills, impulse scaling and armor, and the unboosted result is cached per attacker type.
 * Tooltip strings and text lines are built lazily and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ForegroundUnitType
{
  private const int ImpulseReactiveShotMaximumMultiplier = 2500;
  /// <summary>
  /// A negative number means no owning player. In that case the constructor never looks up Player,
  /// and ResetInternalValues keeps the handicap multiplier at one.
  /// </summary>
  public int PlayerNumber = -1;
  public ForegroundUnitTypeImmutable Immutable;
  public Player Player;
  /// <summary>
  /// When true, Player stays null, the handicap comes from AILoop.Instance.players, and
  /// GetEffectiveShipCap returns the cached cap without any gating.
  /// </summary>
  public bool IsForAILoop;
  public int FinalMetalProduction;
  public int EffectiveKnowledgeProduction;
  public int EnergyProduction;
  /// <summary>
  /// UpdateForCurrentUnitScale rewrites this on every call. It is either EnergyUse or a tenth of
  /// it, and it never drops below 1 when EnergyUse is at least 1.
  /// </summary>
  public int LowPowerEnergyUse = 100;
  public int MetalCost;
  public int SalvageValue;
  public int EnergyUse;
  public int MoveSpeed;
  public int StartingHealth;
  public int MaxHealth;
  public int AttackPower;
  /// <summary>
  /// Twice AttackPower after the combat-style doubling. For vampire types it is the basis of
  /// EnemiesWillOverkillBy.
  /// </summary>
  public int AttackPower2x = 200;
  /// <summary>
  /// Pixel width of MetalCostString in the MediumInfo font. RenderCostLine uses it to place the
  /// per-second text just after the cost.
  /// </summary>
  public int MetalCostStringWidth;
  public int ArmorRating;
  public int ArmorDamageHealedPerSecond;
  /// <summary>
  /// For scaled types this is ArmorRating times FInt.FromParts(1, 500); otherwise it equals
  /// ArmorRating. GetAttackPowerAgainstThisInner uses it when the attacker does not use scaled ship
  /// caps.
  /// </summary>
  public int ArmorRatingAgainstNonScaledAttackers;
  /// <summary>
  /// Square root of ArmorRating times 100, kept at least 1 when there is any armor. For example,
  /// armor 400 gives sqrt(40000) = 200.
  /// </summary>
  public int SquareRootOf100TimesArmorRating;
  public int ArmorPiercing;
  public int RegenPerSecond;
  /// <summary>
  /// Kept equal to ten times RegenPerSecond by SetRegenRate and the scale update. It is negated
  /// together with RegenPerSecond when the template's regen seconds are negative.
  /// </summary>
  public int RegenPerSecond10X;
  /// <summary>
  /// Overwritten with MaxHealth / 240 whenever MaxHealth is positive, so 24,000 health gives 100
  /// per second.
  /// </summary>
  public int GetsEatenPerSecond;
  public int LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
  public int MunitionsBoostCircularArea;
  public int ShieldBoostCircularArea;
  public int AttackRechargeSeconds = 2;
  public int AutoCreateAtBuildPointCount;
  public int AbstractedAutoFactoryBuildPointsPerShip;
  public int AbstractedAutoFactoryMaxShipsQuasiStored;
  public int AbstractedAutoFactoryMinimumShipsForSpawn;
  /// <summary>
  /// Set only when both the per-ship points and the max stored ships are nonzero. For example, 50
  /// points per ship and 4 ships gives 200.
  /// </summary>
  public int AbstractedAutoFactoryMaxBuildPointsStored;
  public string MetalCostString = string.Empty;
  public string MetalCostPerSecondString = string.Empty;
  /// <summary>
  /// Starts at one. For scaled types the scale update overwrites its raw value, and
  /// ComputeEffectiveShipCap multiplies BaseShipCap by it.
  /// </summary>
  public FInt ShipCapScale = Mat.One;
  public FInt BuildSeconds = Mat.Zero;
  public FInt BuildMetalPerSecond = Mat.Zero;
  /// <summary>
  /// MetalCost divided by MaxHealth, raised to at least FInt.Smallest when the cost is positive.
  /// </summary>
  public FInt BuildMetalLostPerHitPoint = Mat.Zero;
  public FInt RepairMetalPerSecond = Mat.Zero;
  public FInt RepairHealthPerSecond = Mat.Zero;
  public bool CanBeRepaired = true;
  public bool CanBeRegenerated = true;
  public FarZoomIcon PlayerFarZoomIcon;
  public FarZoomIcon MinorFactionFarZoomIcon;
  public int EngineHealth = 100;
  /// <summary>
  /// Recomputed as half of EngineHealth, with a floor of 60, whenever the engine health is finite
  /// and positive.
  /// </summary>
  public FInt SelfEngineRepairPerSecond = (FInt) 20;
  public string AddedStoreDescription = string.Empty;
  public int EnemiesWillOverkillBy;
  public int PositiveAIProgressionOnMetamorphosis;
  /// <summary>
  /// Holds -1 only until the constructor copies the template value; scaled types then take the
  /// value for the current cap scale.
  /// </summary>
  public FInt Strength = (FInt) (-1);
  public FInt StrengthIgnoringMark = (FInt) (-1);
  public FInt NumberThatFitInOneStrengthIgnoringMark = (FInt) (-1);
  /// <summary>
  /// Cached by ComputeEffectiveShipCap. It is zero for types whose cap grows with supporting ships
  /// in the galaxy, since all of their cap comes from GetEffectiveShipCap.
  /// </summary>
  private int effectiveShipCap;
  /// <summary>
  /// Text lines for Normal, IgnorePlayer and Buy mode. A null list means GetTextLines must rebuild
  /// it.
  /// </summary>
  private List<TextLine> textLines;
  private List<TextLine> ignoredPlayerTextLines;
  private List<TextLine> buyTextLines;
  /// <summary>
  /// Damage this type takes, indexed by attacker type; -1 means not yet computed. The array is
  /// allocated lazily with one slot for each of the 2291 type values, and
  /// ClearAllRememberedAttackPowers sets every slot back to -1.
  /// </summary>
  private int[] AttackPowers;
  /// <summary>
  /// "N" marks a string that has not been built yet. ResetInternalValues sets resourceGeneration
  /// back to it so production changes show up.
  /// </summary>
  private string costLineAsString = "N";
  private string resourceGeneration = "N";
  /// <summary>
  /// Lets UpdateForCurrentUnitScale skip its scale-dependent part when the cap scale has not
  /// changed since the last full pass.
  /// </summary>
  private UnitCapScaleType unitCapScaleUsedForCurrentState = UnitCapScaleData.Default;

  /// <summary>
  /// The order of steps matters. MetalCost must be set before ComputeSalvageValue. Player must be
  /// resolved before ResetInternalValues reads the handicap, before ComputeEffectiveShipCap counts
  /// command stations, and before SetFarZoomIcon picks colors.
  /// </summary>
  public ForegroundUnitType(
    ForegroundUnitTypeImmutable Immutable,
    int PlayerNumber,
    bool IsForAILoop)
  {
    this.Immutable = Immutable;
    this.AttackPower = this.Immutable.BaseAttackPower;
    this.MoveSpeed = this.Immutable.BaseMoveSpeed;
    this.ArmorRating = this.Immutable.BaseArmorRating;
    this.MaxHealth = this.Immutable.BaseMaxHealth;
    this.StartingHealth = this.Immutable.BaseStartingHealth;
    this.ArmorPiercing = this.Immutable.BaseArmorPiercing;
    this.AttackRechargeSeconds = this.Immutable.BaseAttackRechargeSeconds;
    this.EnergyUse = this.Immutable.BaseEnergyUse;
    this.ShipCapScale = Mat.One;
    this.MetalCost = this.Immutable.BaseMetalCost + this.Immutable.BaseOtherMetalCost;
    // Reads the MetalCost just assigned. The scale update may replace both values later.
    this.SalvageValue = this.ComputeSalvageValue();
    this.EnergyProduction = this.Immutable.BaseEnergyProduction;
    this.CanBeRepaired = this.Immutable.BaseCanBeRepaired;
    this.CanBeRegenerated = this.Immutable.BaseCanBeRegenerated;
    this.EngineHealth = this.Immutable.BaseEngineHealth;
    this.RegenPerSecond = this.Immutable.BaseRegenPerSecond;
    this.RegenPerSecond10X = this.Immutable.BaseRegenPerSecond10X;
    this.GetsEatenPerSecond = this.Immutable.BaseGetsEatenPerSecond;
    this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = this.Immutable.BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
    this.MunitionsBoostCircularArea = this.Immutable.BaseMunitionsBoostCircularArea;
    this.ShieldBoostCircularArea = this.Immutable.BaseShieldBoostCircularArea;
    this.AutoCreateAtBuildPointCount = this.Immutable.BaseAutoCreateAtBuildPointCount;
    this.AbstractedAutoFactoryBuildPointsPerShip = this.Immutable.BaseAbstractedAutoFactoryBuildPointsPerShip;
    this.AbstractedAutoFactoryMaxShipsQuasiStored = this.Immutable.BaseAbstractedAutoFactoryMaxShipsQuasiStored;
    this.AbstractedAutoFactoryMinimumShipsForSpawn = this.Immutable.BaseAbstractedAutoFactoryMinimumShipsForSpawn;
    this.PositiveAIProgressionOnMetamorphosis = this.Immutable.BasePositiveAIProgressionOnMetamorphosis;
    this.Strength = this.Immutable.BaseStrength;
    this.StrengthIgnoringMark = this.Immutable.BaseStrengthIgnoringMark;
    this.NumberThatFitInOneStrengthIgnoringMark = this.Immutable.BaseNumberThatFitInOneStrengthIgnoringMark;
    this.PlayerNumber = PlayerNumber;
    // Player stays null for AI-loop copies and for unowned types. Every later Player access in
    // this class is guarded by these cases or assumes an owner.
    if (!IsForAILoop && this.PlayerNumber >= 0)
      this.Player = Game.Instance.players[this.PlayerNumber];
    this.IsForAILoop = IsForAILoop;
    // Passing true forces the scale-dependent section to run even though
    // unitCapScaleUsedForCurrentState already holds the default.
    this.UpdateForCurrentUnitScale(true);
    this.SetGameOptionBasedValuesAfterUnitScale();
    this.ResetInternalValues();
    this.ComputeEffectiveShipCap();
    this.SetFarZoomIcon();
    // The early return is skipped only for types that are captured on planet ownership change, are
    // never targetable, and belong to an AI player. Only those types get the capturable note added
    // to their store description.
    if (!this.Immutable.IsCapturedOnPlanetOwnershipChange || this.Immutable.GetIsEverTargetable() || !(this.Player != null) || this.Player.Type != PlayerType.AI)
      return;
    this.AddedStoreDescription = Language.CapturableShip;
  }

  /// <summary>
  /// Minor faction status selects the minor faction icon; every other status uses the owner's icon.
  /// </summary>
  public FarZoomIcon GetCurrentFarZoomIcon(ActionStatus Status)
  {
    if (Status == ActionStatus.MinorFaction)
      return this.MinorFactionFarZoomIcon;
    return this.PlayerFarZoomIcon;
  }

  public Color GetPlayerColor(bool IsForMinorFaction)
  {
    // With no owner, or when asked for the minor faction look, the color comes from the static
    // minor faction palette indexed by SplinterFactionType. The three translucency variants below
    // follow the same rule.
    if (IsForMinorFaction || this.Player == null)
      return Player.MinorFactionColors[(int) this.Immutable.SplinterFactionType];
    return this.Player.Color;
  }

  public Color GetPlayerColorFullTrans(bool IsForMinorFaction)
  {
    if (IsForMinorFaction || this.Player == null)
      return Player.MinorFactionColorsFullTrans[(int) this.Immutable.SplinterFactionType];
    return this.Player.ColorFullTrans;
  }

  public Color GetPlayerColorMidTrans(bool IsForMinorFaction)
  {
    if (IsForMinorFaction || this.Player == null)
      return Player.MinorFactionColorsMidTrans[(int) this.Immutable.SplinterFactionType];
    return this.Player.ColorMidTrans;
  }

  public Color GetPlayerColorPartTrans(bool IsForMinorFaction)
  {
    if (IsForMinorFaction || this.Player == null)
      return Player.MinorFactionColorsPartTrans[(int) this.Immutable.SplinterFactionType];
    return this.Player.ColorPartTrans;
  }

  /// <summary>
  /// Example: BaseShipCap 100 and ShipCapScale 0.5 give 50. A human player with two home command
  /// stations doubles that to 100, and AbsoluteShipCap can then cut it down. The floor of 1 is
  /// applied before the multiplier.
  /// </summary>
  private void ComputeEffectiveShipCap()
  {
    int capMultiplier = 1;
    // The multiplier counts home command stations only for a real, non-AI owner outside the AI
    // loop.
    if (this.Player != null && !this.IsForAILoop && (this.Player.Type != PlayerType.AI && this.Player.CommandStationsHome.Count > 0))
      capMultiplier = this.Player.CommandStationsHome.Count;
    if (this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy != null)
    {
      this.effectiveShipCap = 0;
    }
    else
    {
      this.effectiveShipCap = this.Immutable.BaseShipCap;
      if (this.ShipCapScale != Mat.One)
        this.effectiveShipCap = (this.effectiveShipCap * this.ShipCapScale).IntValue;
      if (this.effectiveShipCap < 1)
        this.effectiveShipCap = 1;
      // Types that multiply by champion count are skipped here because GetEffectiveShipCap applies
      // its own multiplier to them.
      if (capMultiplier > 1 && !this.Immutable.ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds)
        this.effectiveShipCap *= capMultiplier;
      if (this.effectiveShipCap <= this.Immutable.AbsoluteShipCap)
        return;
      this.effectiveShipCap = this.Immutable.AbsoluteShipCap;
    }
  }

  /// <summary>
  /// IsForComparisonRatherThanBuildingPurposes false turns on the production gates below. These
  /// gates return zero when a human player lacks an advanced factory or advanced starship
  /// constructor that the type needs, unless that constructor type has been hacked.
  /// </summary>
  public int GetEffectiveShipCap(Planet Planet, bool IsForComparisonRatherThanBuildingPurposes)
  {
    if (this.IsForAILoop)
      return this.effectiveShipCap;
    if (!IsForComparisonRatherThanBuildingPurposes)
    {
      if (this.Immutable.RequiresAdvancedFactoryForNormalProduction && this.Player != null && (this.Player.Type != PlayerType.AI && this.Player.AdvancedFactories.Count <= 0) && !HackingLogic.Instance.HackedConstructorTypes.Contains(ForegroundObjectType.AdvancedFactory))
        return 0;
      if (this.Immutable.RequiresAdvancedStarshipConstructorForNormalProduction && this.Player != null && (this.Player.Type != PlayerType.AI && this.Player.AdvancedStarshipConstructors.Count <= 0) && !HackingLogic.Instance.HackedConstructorTypes.Contains(ForegroundObjectType.AdvancedStarshipConstructor))
        return 0;
    }
    // Fabricator-gated types have no cap unless some team member holds the fabricator or it has
    // been hacked. This gate applies only for building purposes.
    if (!IsForComparisonRatherThanBuildingPurposes && this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld != ForegroundObjectType.None && (this.Player != null && !ForegroundUnitType.GetDoesPlayerTeamHaveAnyOfThisFabricator(this.PlayerNumber, this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld)))
      return 0;
    // Per-planet caps are halved for each step down from High. A template value of 8 gives 8, 4, 2
    // or 1 for High, Normal, Low and UltraLow. The raw per-planet value is returned;
    // GetShipCapRemaining subtracts the units already on the planet.
    if (this.Immutable.HumanPerPlanetShipCap >= 0)
    {
      int perPlanetCap = this.Immutable.HumanPerPlanetShipCap;
      if (this.Immutable.UsesScaledShipCaps)
      {
        switch (Game.Instance.Options.UnitCapScale.Type)
        {
          case UnitCapScaleType.High:
            break;
          case UnitCapScaleType.Normal:
            perPlanetCap >>= 1;
            break;
          case UnitCapScaleType.Low:
            perPlanetCap >>= 2;
            break;
          case UnitCapScaleType.UltraLow:
            perPlanetCap >>= 3;
            break;
        }
      }
      return perPlanetCap;
    }
    // A type with a combined-number restriction and no galaxy increment gets its cached cap back
    // directly, with no station or champion multiplier.
    if (this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy == null || this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement <= 0)
    {
      if (this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist != null)
        return this.effectiveShipCap;
    }
    int shipCap = this.effectiveShipCap;
    // Only galaxy-increment types and champion-multiplying types with an owner get cap adjusted by
    // live counts here.
    if ((this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy != null && this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement > 0 || this.Immutable.ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds) && this.Player != null)
    {
      if (this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy != null && this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement > 0)
      {
        // Each listed type adds its story-unit count and the foldouts the owner controls. When
        // minor faction option 25 is on, each offroad reward structure type also adds a third of
        // that option's value.
        FInt supportingShips = Mat.Zero;
        foreach (ForegroundObjectType capIncrementsByEachShip in this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy)
        {
          if (capIncrementsByEachShip != ForegroundObjectType.None)
          {
            supportingShips += SpecialLogic_FallenSpire.Instance.GetStoryRelatedUnitTypeCountExcludingSelfBuildingUnits(capIncrementsByEachShip);
            supportingShips += OffroadScenarioLogic.Instance.GetFoldoutCountControlledByPlayer(capIncrementsByEachShip, this.Player);
            if (Game.Instance.Options.AIMinorFactions[25] > 0)
            {
              switch (capIncrementsByEachShip)
              {
                case ForegroundObjectType.HumanMinerOffroadRewardStructure:
                case ForegroundObjectType.ZenithRefugeeOffroadRewardStructure:
                case ForegroundObjectType.NeinzulMournerOffroadRewardStructure:
                case ForegroundObjectType.GraySpireOffroadRewardStructure:
                case ForegroundObjectType.HumanResistanceOffroadRewardStructure:
                  supportingShips += (FInt) Game.Instance.Options.AIMinorFactions[25] / (FInt) 3;
                  break;
              }
            }
          }
        }
        // The increment is supporting ships divided by the number required, times the increment
        // size. For example, 4 supporting ships, 2 required and an increment of 3 add 6 to the
        // cap.
        if (supportingShips > 0)
          shipCap += (supportingShips / (FInt) this.Immutable.NumberOfSupportingShipTypesRequiredForShipCapIncrement * this.Immutable.SizeOfShipCapIncrement).IntValue;
      }
      // Human owners multiply the cap by their home command stations, or by the champion count
      // when that is larger for champion types. A count of zero leaves the cap unchanged.
      if (this.Player.Type != PlayerType.AI && !this.Immutable.ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxyShouldNotMultiplyByNumberOfHumanHomeCommandStations)
      {
        int capMultiplier = this.Player.CommandStationsHome.Count;
        if (this.Immutable.ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds)
        {
          int championsInGame = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
          if (capMultiplier < championsInGame)
            capMultiplier = championsInGame;
        }
        if (capMultiplier > 0)
          shipCap *= capMultiplier;
      }
    }
    return shipCap;
  }

  /// <summary>
  /// Rebuilds the production values from the template and applies the owner's handicap. When the
  /// multiplier is above one, positive production is scaled up. When it is below one, production
  /// that was already at least 1 is scaled down but kept at 1. For example, metal 3 with a handicap
  /// of 0.25 gives 0.75, which is raised back to 1.
  /// </summary>
  private void ResetInternalValues()
  {
    FInt handicapMultiplier = Mat.One;
    if (this.PlayerNumber >= 0)
    {
      if (this.IsForAILoop)
      {
        handicapMultiplier = AILoop.Instance.players[this.PlayerNumber].GetHandicapMultiplier(true);
      }
      else
      {
        // Player must be non-null here. The constructor sets it for every non-AI-loop copy with a
        // nonnegative player number.
        handicapMultiplier = this.Player.GetHandicapMultiplier(true);
      }
    }
    this.FinalMetalProduction = this.Immutable.BaseMetalProduction + this.Immutable.BaseOtherMetalProduction;
    this.EffectiveKnowledgeProduction = this.Immutable.BaseKnowledgeProduction;
    if (handicapMultiplier > Mat.One)
    {
      if (this.FinalMetalProduction > 0)
        this.FinalMetalProduction = ((FInt) this.FinalMetalProduction * handicapMultiplier).IntValue;
      if (this.EffectiveKnowledgeProduction > 0)
        this.EffectiveKnowledgeProduction = ((FInt) this.EffectiveKnowledgeProduction * handicapMultiplier).IntValue;
    }
    else if (handicapMultiplier < Mat.One)
    {
      if (this.FinalMetalProduction >= 1)
      {
        this.FinalMetalProduction = ((FInt) this.FinalMetalProduction * handicapMultiplier).IntValue;
        if (this.FinalMetalProduction < 1)
          this.FinalMetalProduction = 1;
      }
      if (this.EffectiveKnowledgeProduction >= 1)
      {
        this.EffectiveKnowledgeProduction = ((FInt) this.EffectiveKnowledgeProduction * handicapMultiplier).IntValue;
        if (this.EffectiveKnowledgeProduction < 1)
          this.EffectiveKnowledgeProduction = 1;
      }
    }
    // The cached resource string shows these production numbers, so it is invalidated here.
    this.resourceGeneration = "N";
  }

  public void RenderCostLine(
    UnityRenderer R,
    int BaseX,
    int BaseY,
    List<ForegroundObject> Selected)
  {
    // Offsets lay out, from left to right: the metal icon, the cost, the per-second rate after the
    // measured cost width, the energy icon a fixed 140 pixels on, the build time (left out for
    // instant builds), and the cap text.
    int metalIconX = BaseX - 9;
    R.DrawGUIImage(Game.metalImageSmall, (float) metalIconX, (float) (BaseY - 8));
    int metalTextX = metalIconX + 29;
    R.DrawGUIText(this.MetalCostString, metalTextX, BaseY, 10000f, 10000f, ColorMath.MetalOuter, FontType.MediumInfo);
    R.DrawGUIText(this.MetalCostPerSecondString, metalTextX + this.MetalCostStringWidth + 5, BaseY + 1, 10000f, 10000f, ColorMath.MetalOuter, FontType.MediumSmallerInfo);
    int energyIconX = metalTextX + 140;
    R.DrawGUIImage(Game.energyImage, (float) energyIconX, (float) (BaseY - 8));
    int energyTextX = energyIconX + 26;
    R.DrawGUIText(this.EnergyUse.ToString("#,##0"), energyTextX, BaseY, 10000f, 10000f, ColorMath.EnergyOuter, FontType.MediumInfo);
    int nextTextX = energyTextX + 80;
    if (!this.Immutable.IsActuallyInstantBuild)
    {
      // The first selected object acts as the builder, and its AssistingObjects as the assistants,
      // so the shown time reflects the current selection.
      R.DrawGUIText(Language.BuildTime + Configuration.ToMinutesString(this.GetBuildSecondsDisplayOnly(Selected != null && Selected.Count > 0 ? Selected[0] : (ForegroundObject) null, Selected != null && Selected.Count > 0 ? Selected[0].AssistingObjects : (List<ForegroundObject>) null, Mat.Zero)), nextTextX, BaseY, 10000f, 10000f, ColorMath.SlateGray, FontType.MediumInfo);
      nextTextX += 120;
    }
    R.DrawGUIText(Language.Current.GetValue("UnitStatsM6") + (this.Immutable.UsesShipCap ? this.GetEffectiveShipCap((Planet) null, true).ToString("#,##0") : Language.Current.GetValue("UnitStatsAInf")), nextTextX, BaseY, 10000f, 10000f, ColorMath.LightGreen, FontType.MediumInfo);
  }

  /// <summary>
  /// Cached after the first build. It has no builder, so the build time uses the bare
  /// BuildMetalPerSecond rate.
  /// </summary>
  public string GetCostLineAsString()
  {
    if (this.costLineAsString != "N")
      return this.costLineAsString;
    this.costLineAsString = string.Empty;
    this.costLineAsString = this.costLineAsString + Language.Metal + ": " + this.MetalCost.ToString("#,##0") + "    ";
    this.costLineAsString = this.costLineAsString + Language.Energy + ": " + this.EnergyUse.ToString("#,##0") + "    ";
    if (!this.Immutable.IsActuallyInstantBuild)
      this.costLineAsString = this.costLineAsString + Language.BuildTime + " " + Configuration.ToMinutesString(this.GetBuildSecondsDisplayOnly((ForegroundObject) null, (List<ForegroundObject>) null, Mat.Zero)) + "    ";
    this.costLineAsString = this.costLineAsString + Language.Current.GetValue("UnitStatsM6") + (this.Immutable.UsesShipCap ? this.GetEffectiveShipCap((Planet) null, true).ToString("#,##0") : Language.Current.GetValue("UnitStatsAInf"));
    return this.costLineAsString;
  }

  /// <summary>
  /// The rate starts at BuildMetalPerSecond, scaled by the builder's queue rate. Each assistant
  /// that is in range, has its buy queue enabled and is not self-building adds BuildMetalPerSecond
  /// times its boost rate. Example: cost 1200 at 120/s, builder rate 1 and one assistant at 0.5
  /// give 180/s; with 300 metal already spent, ceil(900 / 180) = 5 seconds.
  /// </summary>
  public int GetBuildSecondsDisplayOnly(
    ForegroundObject Builder,
    List<ForegroundObject> Assistants,
    FInt MetalSoFar)
  {
    int seconds;
    if (this.BuildMetalPerSecond <= Mat.Zero)
    {
      seconds = 0;
    }
    else
    {
      FInt buildRate = this.BuildMetalPerSecond;
      if (Builder != null)
        buildRate *= Builder.UnitData.Immutable.BuildRateForNormalQueueProduction;
      if (Assistants != null)
      {
        foreach (ForegroundObject assistant in Assistants)
        {
          if (assistant.IsInAssistanceRange && assistant.IsBuyQueueEnabled && !assistant.IsSelfBuilding)
            buildRate += this.BuildMetalPerSecond * assistant.UnitData.Immutable.BuildAssistBoostRate;
        }
      }
      // Metal already spent beyond the cost counts as zero remaining, not as a negative time.
      FInt metalLeft = this.MetalCost - MetalSoFar;
      if (metalLeft < Mat.Zero)
        metalLeft = Mat.Zero;
      seconds = buildRate <= Mat.Zero ? 0 : (int) Math.Ceiling((metalLeft / buildRate).ToDoubleNonSim());
    }
    return seconds;
  }

  /// <summary>
  /// A zero or negative cost counts as complete. The ratio is not clamped, so spending above the
  /// cost returns more than one.
  /// </summary>
  public FInt GetBuildPercent(FInt MetalSoFar)
  {
    if (this.MetalCost <= 0)
      return Mat.One;
    return MetalSoFar / this.MetalCost;
  }

  /// <summary>
  /// The refund never exceeds MetalCost. Nothing is refunded for a null player or for nonpositive
  /// progress.
  /// </summary>
  public void ReturnCostsToPlayer(Player P, FInt BuildMetalSoFar)
  {
    if (P == null || BuildMetalSoFar <= Mat.Zero)
      return;
    FInt refund = BuildMetalSoFar;
    if (refund > this.MetalCost)
      refund = (FInt) this.MetalCost;
    P.StoredMetal += refund;
  }

  /// <summary>
  /// AI progress entries come first, separated by four spaces, followed by a "Produces" section
  /// that lists each nonzero resource. An empty string is cached when there is nothing to show, so
  /// later calls skip the work.
  /// </summary>
  public string GetResourceGenerationString()
  {
    if (this.resourceGeneration != "N")
      return this.resourceGeneration;
    string aiProgressText = string.Empty;
    if (this.GetEffectiveKillNegativeAIP() > 0)
      aiProgressText = aiProgressText + (aiProgressText == string.Empty ? string.Empty : "    ") + "-" + this.GetEffectiveKillNegativeAIP() + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillBonus");
    if (this.Immutable.PositiveAIProgressionOnDeath > 0)
      aiProgressText = aiProgressText + (aiProgressText == string.Empty ? string.Empty : "    ") + "+" + this.Immutable.PositiveAIProgressionOnDeath + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillPenalty");
    if (this.Immutable.PositiveAIProgressionOnDeathAIOnly > 0)
      aiProgressText = aiProgressText + (aiProgressText == string.Empty ? string.Empty : "    ") + "+" + this.Immutable.PositiveAIProgressionOnDeathAIOnly + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillPenaltyAIOnly");
    if (this.Immutable.AIPFloorIncreaseOnDeathIfNonLazyAI > 0)
      aiProgressText = aiProgressText + (aiProgressText == string.Empty ? string.Empty : "    ") + "+" + this.Immutable.AIPFloorIncreaseOnDeathIfNonLazyAI + " " + Language.CurrentShips.GetValue("Ability_AIProgressFloorKillPenalty");
    if (this.PositiveAIProgressionOnMetamorphosis > 0)
      aiProgressText = aiProgressText + (aiProgressText == string.Empty ? string.Empty : "    ") + "+" + this.PositiveAIProgressionOnMetamorphosis + " " + Language.CurrentShips.GetValue("Ability_AIProgressOnMetamorphosis");
    string productionText = string.Empty;
    if (this.EnergyProduction != 0 || this.FinalMetalProduction != 0 || this.EffectiveKnowledgeProduction != 0)
    {
      productionText = productionText + Language.Current.GetValue("Produces");
      if (this.FinalMetalProduction != 0)
        productionText = productionText + "    " + this.FinalMetalProduction.ToString("#,##0") + Language.Current.GetValue("PMetal");
      if (this.EnergyProduction != 0)
        productionText = productionText + "    " + this.EnergyProduction.ToString("#,##0") + Language.Current.GetValue("PEnergy");
      if (this.EffectiveKnowledgeProduction != 0)
        productionText = productionText + "    " + this.EffectiveKnowledgeProduction.ToString("#,##0") + Language.Current.GetValue("PKnowledge");
    }
    if (productionText.Length <= 0 && aiProgressText.Length <= 0)
    {
      this.resourceGeneration = string.Empty;
      return this.resourceGeneration;
    }
    this.resourceGeneration = aiProgressText;
    if (this.resourceGeneration.Length > 0 && productionText.Length > 0)
      this.resourceGeneration += "    ";
    this.resourceGeneration += productionText;
    return this.resourceGeneration;
  }

  public List<TextLine> GetTextLines(
    UnityRenderer R,
    UnitTypeTextLinesType TextLinesType,
    Player P)
  {
    List<TextLine> textLineList = (List<TextLine>) null;
    // Buy mode only differs for types that auto-build a limited type; every other type uses the
    // Normal cache.
    if (!this.Immutable.AutoBuildsLimitedToTypeWhenComplete && TextLinesType == UnitTypeTextLinesType.Buy)
      TextLinesType = UnitTypeTextLinesType.Normal;
    bool effectiveIsHealthless = this.GetEffectiveIsHealthless();
    switch (TextLinesType)
    {
      case UnitTypeTextLinesType.Normal:
        // The cached list itself is returned, so every caller shares one list per mode until the
        // caches are reset.
        if (this.textLines != null)
          return this.textLines;
        this.textLines = new List<TextLine>();
        textLineList = this.textLines;
        break;
      case UnitTypeTextLinesType.IgnorePlayer:
        if (this.ignoredPlayerTextLines != null)
          return this.ignoredPlayerTextLines;
        this.ignoredPlayerTextLines = new List<TextLine>();
        textLineList = this.ignoredPlayerTextLines;
        break;
      case UnitTypeTextLinesType.Buy:
        if (this.buyTextLines != null)
          return this.buyTextLines;
        this.buyTextLines = new List<TextLine>();
        textLineList = this.buyTextLines;
        break;
    }
    // The name is gray when there is no owner or in IgnorePlayer mode. Otherwise it is the owner's
    // color, passed through ConditionallyAdjustBrightness with 130.
    if (this.Player == null || TextLinesType == UnitTypeTextLinesType.IgnorePlayer)
      textLineList.Add(new TextLine("Nm", this.Immutable.TypeName, FontType.MediumTooltip, ColorMath.SlateGray));
    else
      textLineList.Add(new TextLine("Nm", this.Immutable.TypeName, FontType.MediumTooltip, ColorMath.ConditionallyAdjustBrightness(this.Player.Color, 130)));
    if (this.GetEffectiveHasCostLine())
      textLineList.Add(new TextLine(this, 1, ColorMath.White));
    if (!this.Immutable.ShowMinimumHoverInfo)
    {
      // The attack line is hidden for types with a death explosion, except YounglingFirefly. The
      // salvo suffix is " xN" with N equal to secondary shots plus one; otherwise the beam width
      // when it is above 1; otherwise a variable-salvo note when shots come from carrier or
      // transport counts.
      if (this.AttackPower > 0 && (this.Immutable.ExplosionAfterDeathPower <= 0L || this.Immutable.ShipType == ShipType.YounglingFirefly))
        textLineList.Add(new TextLine("At", Language.Current.GetValue("UnitStatsM1") + DatabaseContent.OtherPrototypes[(int) this.Immutable.ShotType].TypeData.ShotType + Language.Current.GetValue("UnitStatsM2") + this.AttackPower.ToString("#,##0") + (this.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) <= 0 ? (this.Immutable.BeamWeaponWidthInBeams <= 1 ? (this.Immutable.GainsOneSecondaryShotPerThisManyCarrierListEntries <= 0 && this.Immutable.GainsOneSecondaryShotPerThisManyTransportedUnits <= 0 ? string.Empty : Language.Current.GetValue("VariableSalvo")) : " x" + this.Immutable.BeamWeaponWidthInBeams) : " x" + (this.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) + 1)) + Language.Current.GetValue("UnitStatsM3") + (this.Immutable.AttackRange >= 0 ? this.Immutable.AttackRange : this.Immutable.AttackRange + 1000).ToString("#,##0") + Language.Current.GetValue("UnitStatsM4") + this.AttackRechargeSeconds.ToString("#,##") + Language.Current.GetValue("UnitStatsM5"), FontType.MediumTooltip, ColorMath.White));
      if (this.Immutable.MineDamage > 0)
        textLineList.Add(new TextLine("At", Language.Current.GetValue("UnitStatsMine") + this.Immutable.MineDamage.ToString("#,##0"), FontType.MediumTooltip, ColorMath.White));
      if (!effectiveIsHealthless)
        textLineList.Add(new TextLine("Hl", Language.Current.GetValue("UnitStatsA1") + this.MoveSpeed + Language.Current.GetValue("UnitStatsA2") + this.MaxHealth.ToString("#,##0") + Language.Current.GetValue("UnitStatsA5") + (this.EngineHealth < ForegroundObject.INFINITE_ENGINE_HEALTH ? this.EngineHealth.ToString("#,##0") : Language.Current.GetValue("UnitStatsAInf")) + Language.Current.GetValue("UnitStatsA3") + this.ArmorRating.ToString("#,##0") + Language.Current.GetValue("UnitStatsA4") + HullTypeData.Dictionary[(int) this.Immutable.HullType].Name, FontType.MediumTooltip, ColorMath.White));
      if (this.Immutable.BaseAttackPower > 0)
      {
        // Hull bonuses come from the database prototype's data, not from this player's copy.
        string withAttackHullBonusesString = DatabaseContent.FgPrototypes[(int) this.Immutable.Type].UnitData.Immutable.GetAttackHullBonusesString(R);
        if (withAttackHullBonusesString != string.Empty)
          textLineList.Add(new TextLine("Hb", withAttackHullBonusesString, FontType.MediumTooltip, ColorMath.HullBonusesF));
      }
      string abilitiesString = this.Immutable.GetAbilitiesString();
      if (abilitiesString != string.Empty)
        textLineList.Add(new TextLine("Ab", abilitiesString, FontType.MediumTooltip, ColorMath.AbilitiesF));
      string immunitiesString = this.Immutable.GetImmunitiesString();
      if (immunitiesString != string.Empty)
        textLineList.Add(new TextLine("Ab", immunitiesString, FontType.MediumTooltip, ColorMath.ImmunitiesF));
      string resourceGenerationString = this.GetResourceGenerationString();
      if (resourceGenerationString != string.Empty)
        textLineList.Add(new TextLine("Rs", resourceGenerationString, FontType.MediumTooltip, ColorMath.ResourcesF));
    }
    textLineList.Add(new TextLine("Dsc", this.AddedStoreDescription.Length > 0 ? this.Immutable.StoreDescription + this.AddedStoreDescription : this.Immutable.StoreDescription, FontType.MediumTooltip, ColorMath.DescriptionF));
    // In Buy mode a blank spacer is added, followed by the limited type's own Buy lines. Those
    // lines come from the player's unit types, or from the database prototype when P is null, and
    // are appended after this type's description.
    if (this.Immutable.AutoBuildsLimitedToTypeWhenComplete && this.Immutable.BuildLimitedToType != ForegroundObjectType.None && TextLinesType == UnitTypeTextLinesType.Buy)
    {
      textLineList.Add(new TextLine(string.Empty, " ", FontType.MediumTooltip, ColorMath.DescriptionF));
      List<TextLine> textLines;
      if (P == null)
      {
        textLines = DatabaseContent.FgPrototypes[(int) this.Immutable.BuildLimitedToType].UnitData.GetTextLines(R, TextLinesType, P);
      }
      else
      {
        textLines = P.UnitTypes[(int) this.Immutable.BuildLimitedToType].GetTextLines(R, TextLinesType, P);
      }
      if (textLines != null)
      {
        for (int index = 0; index < textLines.Count; ++index)
          textLineList.Add(textLines[index]);
      }
    }
    return textLineList;
  }

  /// <summary>
  /// Only ship modules without a force field count as healthless, which hides the health line in
  /// the tooltip.
  /// </summary>
  public bool GetEffectiveIsHealthless()
  {
    if (this.Immutable.ShipType == ShipType.ShipModule)
      return !this.Immutable.CreatesForceField;
    return false;
  }

  public void ResetTextLines()
  {
    this.textLines = (List<TextLine>) null;
    this.ignoredPlayerTextLines = (List<TextLine>) null;
  }

  /// <summary>
  /// Sets every remembered damage entry back to -1, both in each player's unit type copies and in
  /// DatabaseContent.UnitTypes, so the next damage query recomputes the value.
  /// </summary>
  public static void ClearAllRememberedAttackPowers()
  {
    for (int playerIndex = 0; playerIndex < Game.Instance.players.Length; ++playerIndex)
    {
      Player player = Game.Instance.players[playerIndex];
      if (player != null && player.UnitTypes != null)
      {
        // Walks every type value from None up to the 2291 that sizes AttackPowers.
        for (ForegroundObjectType type = ForegroundObjectType.None; (int) type < 2291; ++type)
        {
          if (player.UnitTypes[(int) type] != null)
          {
            ForegroundUnitType unitType = player.UnitTypes[(int) type];
            if (unitType.AttackPowers != null)
            {
              for (int attackerSlot = 0; attackerSlot < unitType.AttackPowers.Length; ++attackerSlot)
                unitType.AttackPowers[attackerSlot] = -1;
            }
          }
        }
      }
    }
    if (DatabaseContent.UnitTypes == null)
      return;
    for (ForegroundObjectType type = ForegroundObjectType.None; (int) type < 2291; ++type)
    {
      if (DatabaseContent.UnitTypes[(int) type] != null)
      {
        ForegroundUnitType unitType = DatabaseContent.UnitTypes[(int) type];
        if (unitType.AttackPowers != null)
        {
          for (int attackerSlot = 0; attackerSlot < unitType.AttackPowers.Length; ++attackerSlot)
            unitType.AttackPowers[attackerSlot] = -1;
        }
      }
    }
  }

  /// <summary>
  /// A positive global bonus against this type overrides the attacker's bonus against this type's
  /// hull.
  /// </summary>
  public FInt GetAttackBonusAgainstThis(ForegroundUnitType AttackingUnitType)
  {
    if (this.Immutable.GlobalAttackBonusAgainstThis > 0)
      return this.Immutable.GlobalAttackBonusAgainstThis;
    return AttackingUnitType.Immutable.AttackAgainstHullTypeBonuses[(int) this.Immutable.HullType];
  }

  /// <summary>
  /// When a force field of another type protects this unit and the attacker cannot shoot through,
  /// the damage is computed against the force field itself. That uses the force field's own armor
  /// boost, armor damage and health, and passes null so it cannot redirect again.
  /// </summary>
  public int GetAttackPowerAgainstThis(
    ForegroundObject AttackingUnit,
    int ArmorBoost,
    int ArmorDamage,
    int Health,
    ForegroundObject ProtectingForcefield)
  {
    if (ProtectingForcefield != null && ProtectingForcefield.UnitData.Immutable.Type != this.Immutable.Type && !AttackingUnit.UnitData.Immutable.CanShootThroughForcefields)
      return ProtectingForcefield.UnitData.GetAttackPowerAgainstThis(AttackingUnit, ProtectingForcefield.EffectiveArmorBoostedCount, ProtectingForcefield.ArmorDamage, ProtectingForcefield.Health, (ForegroundObject) null);
    int damage = this.GetAttackPowerAgainstThisInner(AttackingUnit.UnitData, ArmorBoost, ArmorDamage, Health);
    // The target type's multiplier applies when the attacker stands on a planet controlled by a
    // player who is not on this type's owner's team.
    if (this.Immutable.DamageMultiplierOnEnemyPlanets > 0 && AttackingUnit.CurrentPlanet != null && AttackingUnit.CurrentPlanet.ControllingPlayer >= 0 && !Player.AreSameTeam(AttackingUnit.CurrentPlanet.ControllingPlayer, this.PlayerNumber))
      damage *= this.Immutable.DamageMultiplierOnEnemyPlanets;
    return damage;
  }

  /// <summary>
  /// AI-simulation twin of the overload above. A shielding force field is treated as having no
  /// armor damage, and its health comes from GetHealth(false).
  /// </summary>
  public int GetAttackPowerAgainstThis(
    AIUnit AttackingUnit,
    int ArmorBoost,
    int ArmorDamage,
    int Health,
    AIUnit ProtectingForcefield)
  {
    if (ProtectingForcefield != null && ProtectingForcefield.UnitData.Immutable.Type != this.Immutable.Type && !AttackingUnit.UnitData.Immutable.CanShootThroughForcefields)
      return ProtectingForcefield.UnitData.GetAttackPowerAgainstThis(AttackingUnit, ProtectingForcefield.EffectiveArmorBoostedCount, 0, ProtectingForcefield.GetHealth(false), (AIUnit) null);
    int damage = this.GetAttackPowerAgainstThisInner(AttackingUnit.UnitData, ArmorBoost, ArmorDamage, Health);
    if (this.Immutable.DamageMultiplierOnEnemyPlanets > 0 && AttackingUnit.CurrentPlanet != null && AttackingUnit.CurrentPlanet.ControllingPlayer >= 0 && !AIPlayer.AreSameTeam(AttackingUnit.CurrentPlanet.ControllingPlayer, this.PlayerNumber))
      damage *= this.Immutable.DamageMultiplierOnEnemyPlanets;
    return damage;
  }

  /// <summary>
  /// Implosion shots ignore armor and the cache. Other damage is the attack power times the hull
  /// bonus, or 1,000,000 for an insta-kill match. Impulse scaling comes next, then armor. Results
  /// are cached per attacker type when no armor boost or armor damage is involved.
  /// </summary>
  public int GetAttackPowerAgainstThisInner(
    ForegroundUnitType AttackingUnitType,
    int ArmorBoost,
    int ArmorDamage,
    int Health)
  {
    int damage = 0;
    if (AttackingUnitType.AttackPower == 0)
      return 0;
    if (AttackingUnitType.Immutable.UnhittableTypes[(int) this.Immutable.Type])
      return 0;
    if (AttackingUnitType.Immutable.ShotImplosionPercent > Mat.Zero)
    {
      // Health is divided by 100 before the percent is applied. Example: 50,000 health at 10
      // percent gives 5,000; an implosion resistance of 0.4 cuts that to 3,000; the result is
      // never below 1.
      int implosionDamage = (Health / 100 * AttackingUnitType.Immutable.ShotImplosionPercent).IntValue;
      if (this.Immutable.ImplosionResistance > Mat.Zero)
        implosionDamage = (implosionDamage * (Mat.One - this.Immutable.ImplosionResistance)).IntValue;
      if (implosionDamage <= 0)
        implosionDamage = 1;
      return implosionDamage;
    }
    if (this.AttackPowers == null)
    {
      this.AttackPowers = new int[2291];
      for (int index = 0; index < this.AttackPowers.Length; ++index)
        this.AttackPowers[index] = -1;
    }
    int armor;
    // Attackers that use scaled caps face ArmorRating; other attackers face
    // ArmorRatingAgainstNonScaledAttackers.
    if (AttackingUnitType.Immutable.UsesScaledShipCaps)
      armor = this.ArmorRating;
    else
      armor = this.ArmorRatingAgainstNonScaledAttackers;
    // The cache is read only in the cases in which it is written: no boost and no armor damage, or
    // zero armor.
    if (ArmorBoost == 0 && ArmorDamage <= 0 || armor == 0)
    {
      int attackPower = this.AttackPowers[(int) AttackingUnitType.Immutable.Type];
      if (attackPower >= 0)
        return attackPower;
    }
    if (AttackingUnitType.Immutable.InstaKillsCloakedShips && this.Immutable.HasCloaking)
      damage = 1000000;
    if (AttackingUnitType.Immutable.InstaKillsLowerShips && this.Immutable.ShipLevel <= AttackingUnitType.Immutable.ShipLevel && !this.Immutable.ImmuneToBeingInstaKilled)
      damage = 1000000;
    if (AttackingUnitType.Immutable.InstaKillsWarheads && this.Immutable.ShipType == ShipType.Launched_Missile)
      damage = 1000000;
    // AlwaysDoesAtLeastOneDamage only rescues zero hull-bonus damage; it does not apply to
    // insta-kill values.
    if (damage == 0)
    {
      FInt attackBonusAgainstThis = this.GetAttackBonusAgainstThis(AttackingUnitType);
      damage = (AttackingUnitType.AttackPower * attackBonusAgainstThis).IntValue;
      if (damage == 0 && AttackingUnitType.Immutable.AlwaysDoesAtLeastOneDamage)
        damage = 1;
    }
    if (AttackingUnitType.Immutable.ShotIsImpulseReactive)
    {
      // The multiplier grows with this type's EnergyUse, added on at the raw fixed-point level,
      // and is then clamped to the attacker's minimum and maximum attack multipliers.
      FInt impulseMultiplier = FInt.Create(Mat.One.RawValue + (this.EnergyUse << 4), false);
      if (impulseMultiplier > AttackingUnitType.Immutable.MaximumAttackMultiplier)
        impulseMultiplier = (FInt) AttackingUnitType.Immutable.MaximumAttackMultiplier;
      if (impulseMultiplier < AttackingUnitType.Immutable.MinimumAttackMultiplier)
        impulseMultiplier = (FInt) AttackingUnitType.Immutable.MinimumAttackMultiplier;
      damage = ((FInt) damage * impulseMultiplier).IntValue;
    }
    // Negative armor damage skips the subtraction. Armor worn down below zero counts as zero.
    if (armor > 0 && ArmorDamage >= 0)
    {
      armor -= ArmorDamage;
      if (armor <= 0)
        armor = 0;
    }
    // A positive boost first raises armor to at least 1,000, then multiplies what is left after
    // armor piercing. Damage loses the net armor but keeps at least a fifth of itself, and at
    // least 1. Example: 600 damage against armor 500 with piercing 100 and no boost gives 200.
    // With boost 2, the armor becomes 1,000 and the net armor 1,800, so the damage falls to the
    // floor of 120.
    if (armor > 0 && ArmorBoost >= 0)
    {
      int boostedArmor = armor;
      if (ArmorBoost > 0 && boostedArmor < 1000)
        boostedArmor = 1000;
      int netArmor = boostedArmor - AttackingUnitType.ArmorPiercing;
      if (ArmorBoost > 0 && netArmor > 0)
        netArmor *= ArmorBoost;
      if (netArmor > 0)
      {
        int minimumDamage = damage / 5;
        if (minimumDamage < 1)
          minimumDamage = 1;
        int damageAfterArmor = damage - netArmor;
        if (damageAfterArmor < minimumDamage)
          damageAfterArmor = minimumDamage;
        damage = damageAfterArmor;
      }
    }
    if (damage < 0)
      damage = 0;
    // This write test reads the field ArmorRating, while the read test above used the local armor
    // picked for the attacker.
    if (ArmorBoost == 0 && ArmorDamage <= 0 || this.ArmorRating == 0)
      this.AttackPowers[(int) AttackingUnitType.Immutable.Type] = damage;
    return damage;
  }

  /// <summary>
  /// MoveSpeed and AttackPower are reset on every call, so the combat-style doubling in
  /// SetGameOptionBasedValuesAfterUnitScale, which must run after this method, never compounds. The
  /// rest of the method runs only on first initialization or after the cap scale changes.
  /// </summary>
  private void UpdateForCurrentUnitScale(bool IsForFirstInitialization)
  {
    this.MoveSpeed = this.Immutable.BaseMoveSpeed;
    if (this.Immutable.UsesScaledShipCaps || this.Immutable.InstaKillsLowerShips)
      this.AttackPower = this.Immutable.scaleAlternatives[(int) Game.Instance.Options.UnitCapScale.Type].ScaledAttackPower;
    else
      this.AttackPower = this.Immutable.BaseAttackPower;
    // With an unchanged scale, none of the derived build, repair, health or display values below
    // are recomputed.
    if (!IsForFirstInitialization && this.unitCapScaleUsedForCurrentState == Game.Instance.Options.UnitCapScale.Type)
      return;
    this.unitCapScaleUsedForCurrentState = Game.Instance.Options.UnitCapScale.Type;
    if (this.Immutable.UsesScaledShipCaps)
    {
      UnitDataScaledStatisticsSet scaleAlternative = this.Immutable.scaleAlternatives[(int) Game.Instance.Options.UnitCapScale.Type];
      this.MetalCost = scaleAlternative.ScaledMetalCost;
      this.SalvageValue = this.ComputeSalvageValue();
      this.EnergyUse = scaleAlternative.ScaledEnergyUse;
      this.MaxHealth = scaleAlternative.ScaledMaxHealth;
      this.RegenPerSecond = scaleAlternative.ScaledRegenPerSecond;
      this.GetsEatenPerSecond = scaleAlternative.ScaledGetsEatenPerSecond;
      this.ArmorRating = scaleAlternative.ScaledArmorRating;
      this.ArmorPiercing = scaleAlternative.ScaledArmorPiercing;
      this.ShipCapScale.RawValue = scaleAlternative.ShipCapScaleRawValue;
      this.LoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = scaleAlternative.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
      this.MunitionsBoostCircularArea = scaleAlternative.ScaledMunitionsBoostCircularArea;
      this.ShieldBoostCircularArea = scaleAlternative.ScaledShieldBoostCircularArea;
      this.Strength = scaleAlternative.ScaledStrength;
      this.StrengthIgnoringMark = scaleAlternative.ScaledStrengthIgnoringMark;
      this.NumberThatFitInOneStrengthIgnoringMark = scaleAlternative.ScaledNumberThatFitIntoOneStrengthIgnoringMark;
      // Recomputed here because the scaled regen replaces the value copied from the template.
      this.RegenPerSecond10X = this.RegenPerSecond * 10;
    }
    // Scaled auto-creation counts are used when the type auto-creates for hybrid hives. They are
    // also used when any outside possibility is a scaled-cap type in the database.
    if (this.AutoCreateAtBuildPointCount > 0 || this.AbstractedAutoFactoryBuildPointsPerShip > 0)
    {
      bool usesScaledAutoCreation = false;
      if (this.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives > 0)
      {
        usesScaledAutoCreation = true;
      }
      else
      {
        if (this.Immutable.AutoCreatesOutsidePossibilities != null)
        {
          foreach (ForegroundObjectType outsidePossibility in this.Immutable.AutoCreatesOutsidePossibilities)
          {
            if (DatabaseContent.UnitTypes[(int) outsidePossibility] != null && DatabaseContent.UnitTypes[(int) outsidePossibility].Immutable.UsesScaledShipCaps)
            {
              usesScaledAutoCreation = true;
              break;
            }
          }
        }
      }
      if (usesScaledAutoCreation)
      {
        UnitDataScaledStatisticsSet scaleAlternative = this.Immutable.scaleAlternatives[(int) Game.Instance.Options.UnitCapScale.Type];
        this.AutoCreateAtBuildPointCount = scaleAlternative.ScaledAutoCreateAtBuildPointCount;
        this.AbstractedAutoFactoryBuildPointsPerShip = scaleAlternative.ScaledAbstractedAutoFactoryBuildPointsPerShip;
        this.AbstractedAutoFactoryMaxShipsQuasiStored = scaleAlternative.ScaledAbstractedAutoFactoryMaxShipsQuasiStored;
        this.AbstractedAutoFactoryMinimumShipsForSpawn = scaleAlternative.ScaledAbstractedAutoFactoryMinimumShipsForSpawn;
      }
    }
    if (this.AbstractedAutoFactoryBuildPointsPerShip != 0 && this.AbstractedAutoFactoryMaxShipsQuasiStored != 0)
      this.AbstractedAutoFactoryMaxBuildPointsStored = this.AbstractedAutoFactoryBuildPointsPerShip * this.AbstractedAutoFactoryMaxShipsQuasiStored;
    if (this.Immutable.InstaKillsLowerShips)
      this.AttackRechargeSeconds = this.Immutable.scaleAlternatives[(int) Game.Instance.Options.UnitCapScale.Type].ScaledAttackRechargeSeconds;
    // The sign only marks a drain. The magnitude sets the rate, then both regen fields are
    // negated. For example, 6,000 health with -300 gives a regen of -20 and a 10X value of -200.
    if (this.Immutable.InternalRegenSecondsToTake != 0)
    {
      int SecondsToTake = this.Immutable.InternalRegenSecondsToTake;
      if (SecondsToTake < 0)
        SecondsToTake = -SecondsToTake;
      this.SetRegenRate(SecondsToTake);
      if (this.Immutable.InternalRegenSecondsToTake < 0)
      {
        this.RegenPerSecond = -this.RegenPerSecond;
        this.RegenPerSecond10X = -this.RegenPerSecond10X;
      }
    }
    if (this.MaxHealth > 0)
    {
      int secondsToBeEaten = 240;
      this.GetsEatenPerSecond = this.MaxHealth / secondsToBeEaten;
    }
    // Directly placed types take SelfBuildTime. Others build at 120 metal per second, or 480 for
    // the listed mercenaries, with at least one second. For example, a cost of 3,000 takes 25
    // seconds at 120 per second. A zero cost is treated as 1 and raises MetalCost to 1.
    FInt buildSeconds = Mat.Zero;
    int buildCost = this.MetalCost;
    if (buildCost <= 0)
      buildCost = 1;
    if (this.Immutable.BuiltViaDirectPlacement)
    {
      buildSeconds = (FInt) this.Immutable.SelfBuildTime;
      if (this.Immutable.SelfBuildTime <= 0)
        UnityEngine.Debug.Log("Missing SelfBuildTime for " + this.Immutable.Type);
    }
    else
    {
      FInt metalPerSecond = (FInt) 120;
      switch (this.Immutable.Type)
      {
        case ForegroundObjectType.MercenaryNeinzulEnclaveStarship:
        case ForegroundObjectType.MercenaryZenithBeamFrigate:
        case ForegroundObjectType.MercenaryParasite:
        case ForegroundObjectType.MercenaryEtherJet:
        case ForegroundObjectType.MercenaryFighter:
        case ForegroundObjectType.MercenaryBomber:
        case ForegroundObjectType.MercenaryCruiser:
          metalPerSecond = (FInt) 480;
          break;
      }
      buildSeconds = buildCost / metalPerSecond;
      if (buildSeconds < Mat.One)
        buildSeconds = Mat.One;
    }
    this.BuildSeconds = buildSeconds;
    if (this.BuildSeconds == 0)
      UnityEngine.Debug.Log("Missing BuildSeconds for " + this.Immutable.Type);
    if (this.BuildSeconds > 0)
    {
      // buildCost over BuildSeconds differs from the base rate only when the one-second floor or
      // SelfBuildTime applies. For example, a cost of 60 built in one second runs at 60 per
      // second.
      this.BuildMetalPerSecond = (FInt) buildCost / this.BuildSeconds;
      if (buildCost > this.MetalCost)
      {
        this.MetalCost = buildCost;
        this.SalvageValue = this.ComputeSalvageValue();
      }
      if (this.MetalCost == 0)
      {
        UnityEngine.Debug.Log("Missing BuildPointsMax for " + this.Immutable.Type);
      }
      else
      {
        if (this.MetalCost > 0)
        {
          if (this.MaxHealth == 0)
            ZenmevelDebugging.ZenmevelDebugLog("ForegroundObjectType." + this.Immutable.Type + " has no max health defined!", Verbosity.Silent);
          this.BuildMetalLostPerHitPoint = (FInt) this.MetalCost / (FInt) this.MaxHealth;
          if (this.BuildMetalLostPerHitPoint < FInt.Smallest)
            this.BuildMetalLostPerHitPoint = FInt.Smallest;
        }
        else
          this.BuildMetalLostPerHitPoint = Mat.Zero;
        // Repair uses metal at the build rate times the template's multiplier. It restores health
        // over a quarter of the build time, once the build time is at least 4 seconds. For
        // example, 10,000 health with a 25 second build gives 10,000 / 6.25 = 1,600 per second.
        // The rate is capped at 100,000 below.
        if (this.CanBeRepaired && buildSeconds > 0)
        {
          this.RepairMetalPerSecond = this.BuildMetalPerSecond;
          if (this.Immutable.RepairCostMultiplier != Mat.One)
            this.RepairMetalPerSecond *= this.Immutable.RepairCostMultiplier;
          if (buildSeconds >= (FInt) 4)
            buildSeconds /= (FInt) 4;
          this.RepairHealthPerSecond = (FInt) this.MaxHealth / buildSeconds;
          if (this.RepairMetalPerSecond == Mat.Zero && this.Immutable.RepairCostMultiplier != Mat.Zero)
            UnityEngine.Debug.Log("Missing repair costs for " + this.Immutable.Type + ": " + this.RepairMetalPerSecond.ToDoubleNonSim());
        }
      }
    }
    if (this.RepairHealthPerSecond > 100000)
      this.RepairHealthPerSecond = (FInt) 100000;
    // Types that cannot be repaired get infinite engine health, which also skips the self engine
    // repair calculation.
    if (!this.CanBeRepaired)
      this.EngineHealth = ForegroundObject.INFINITE_ENGINE_HEALTH;
    if (this.EngineHealth > 0 && this.EngineHealth < ForegroundObject.INFINITE_ENGINE_HEALTH)
    {
      // Example: EngineHealth 1,000 gives 1,000 / 10 * 5 = 500 per second; anything lower than 60
      // is raised to 60.
      this.SelfEngineRepairPerSecond = this.EngineHealth / (FInt) 10 * (FInt) 5;
      if (this.SelfEngineRepairPerSecond < 60)
        this.SelfEngineRepairPerSecond = (FInt) 60;
    }
    this.LowPowerEnergyUse = !this.Immutable.UsesLessEnergyInLowPowerMode ? this.EnergyUse : ((FInt) this.EnergyUse / (FInt) 10).IntValue;
    if (this.LowPowerEnergyUse < 1 && this.EnergyUse >= 1)
      this.LowPowerEnergyUse = 1;
    // Scaled types always start at full health, because their MaxHealth has changed.
    if (this.StartingHealth <= 0 || this.Immutable.UsesScaledShipCaps)
      this.StartingHealth = this.MaxHealth;
    // A renderer is created on demand so the text width can be measured even before rendering has
    // started.
    if (Game.Instance.renderer == null)
      Game.Instance.renderer = new UnityRenderer();
    this.MetalCostString = this.MetalCost.ToString("#,##0");
    this.MetalCostStringWidth = Game.Instance.renderer.MeasureGUIText(this.MetalCostString, FontType.MediumInfo).Width;
    this.MetalCostPerSecondString = "(" + Mathf.RoundToInt(this.BuildMetalPerSecond.ToFloatNonSim()).ToString("#,##0") + Language.PerSecond + ")";
    if (this.ArmorRating > 0)
    {
      this.SquareRootOf100TimesArmorRating = Mat.Sqrt((FInt) this.ArmorRating * (FInt) 100).IntValue;
      if (this.ArmorRating >= 1 && this.SquareRootOf100TimesArmorRating < 1)
        this.SquareRootOf100TimesArmorRating = 1;
      // Armor damage heals at a six-hundredth of the rating per second, at least 1. For example,
      // armor 1,800 heals 3 per second.
      this.ArmorDamageHealedPerSecond = this.ArmorRating / 600;
      if (this.ArmorDamageHealedPerSecond < 1)
        this.ArmorDamageHealedPerSecond = 1;
    }
    if (this.Immutable.UsesScaledShipCaps)
      this.ArmorRatingAgainstNonScaledAttackers = (this.ArmorRating * FInt.FromParts(1, 500)).IntValue;
    else
      this.ArmorRatingAgainstNonScaledAttackers = this.ArmorRating;
  }

  /// <summary>
  /// Defaults to building purposes, which turns on the factory and constructor gates in
  /// GetEffectiveShipCap.
  /// </summary>
  public int GetShipCapRemaining(Planet Planet)
  {
    return this.GetShipCapRemaining(Planet, true);
  }

  /// <summary>
  /// Per-planet types ignore the galaxy cap. With a planet given, the cap is multiplied by home
  /// command stations, except for EnergyCollector, and each of this player's same-type units on the
  /// planet uses one. For example, a cap of 2 with two stations and three units present leaves 1.
  /// Without a planet, the unmultiplied cap is returned.
  /// </summary>
  public int GetShipCapRemaining(Planet Planet, bool IsForNormalBuildingPurposes)
  {
    if (this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld != ForegroundObjectType.None && this.Player != null && !ForegroundUnitType.GetDoesPlayerTeamHaveAnyOfThisFabricator(this.PlayerNumber, this.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld))
      return 0;
    if (this.Immutable.HumanPerPlanetShipCap >= 0)
    {
      int perPlanetCap = this.Immutable.HumanPerPlanetShipCap;
      if (this.Immutable.UsesScaledShipCaps)
      {
        switch (Game.Instance.Options.UnitCapScale.Type)
        {
          case UnitCapScaleType.High:
            break;
          case UnitCapScaleType.Normal:
            perPlanetCap >>= 1;
            break;
          case UnitCapScaleType.Low:
            perPlanetCap >>= 2;
            break;
          case UnitCapScaleType.UltraLow:
            perPlanetCap >>= 3;
            break;
        }
      }
      if (Planet != null)
      {
        if (this.Immutable.Type != ForegroundObjectType.EnergyCollector && this.Player.CommandStationsHome.Count > 0)
          perPlanetCap *= this.Player.CommandStationsHome.Count;
        for (int index = 0; index < Planet.FgPerPlanetShipCapUnits.Count; ++index)
        {
          ForegroundObject fgPerPlanetShipCapUnit = Planet.FgPerPlanetShipCapUnits[index];
          if (fgPerPlanetShipCapUnit.UnitData.Immutable.Type == this.Immutable.Type && fgPerPlanetShipCapUnit.UnitData.Player.Number == this.Player.Number)
            --perPlanetCap;
        }
        if (perPlanetCap < 0)
          perPlanetCap = 0;
      }
      return perPlanetCap;
    }
    if (this.Immutable.UsesShipCap && Game.Instance.Options.UseShipCap)
    {
      // IsForNormalBuildingPurposes is inverted into GetEffectiveShipCap's comparison flag. The
      // count of the limited type it auto-builds also uses this type's cap.
      int capRemaining = this.GetEffectiveShipCap(Planet, !IsForNormalBuildingPurposes) - this.Player.GetUnitTypeCount(this.Immutable.Type);
      if (this.Immutable.AutoBuildsLimitedToTypeWhenComplete)
        capRemaining -= this.Player.GetUnitTypeCount(this.Immutable.BuildLimitedToType);
      // The combined count of the restricted types on the planet is checked against the allowance
      // for the planet's development tier. A tier outside the array allows none. For example, an
      // allowance of 3 with 2 present limits the result to 1.
      if (this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist != null && Planet != null)
      {
        int restrictedTypeCount = 0;
        for (int index = 0; index < this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist.Length; ++index)
          restrictedTypeCount += Planet.GetCountOfType(this.Immutable.CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist[index]);
        int allowedRestrictedCount = 0;
        if (this.Immutable.AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier != null)
        {
          int developmentLevel = (int) Planet.DevelopmentLevel;
          if (0 <= developmentLevel && developmentLevel < this.Immutable.AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier.Length)
            allowedRestrictedCount = this.Immutable.AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier[developmentLevel];
        }
        int restrictedAllowanceLeft = allowedRestrictedCount - restrictedTypeCount;
        if (restrictedAllowanceLeft < 0)
          restrictedAllowanceLeft = 0;
        if (capRemaining > restrictedAllowanceLeft)
          capRemaining = restrictedAllowanceLeft;
      }
      return capRemaining;
    }
    // A large fixed number stands for no cap, either when the type has none or when caps are
    // turned off in the options.
    return 10000;
  }

  /// <summary>
  /// A hacked fabricator type counts for everyone. Otherwise the method scans the fabricators of
  /// every player on the same team. The break only ends one player's scan; the result stays true
  /// once set.
  /// </summary>
  public static bool GetDoesPlayerTeamHaveAnyOfThisFabricator(
    int PlayerNumber,
    ForegroundObjectType FabricatorType)
  {
    if (HackingLogic.Instance.HackedConstructorTypes.Contains(FabricatorType))
      return true;
    bool teamHasFabricator = false;
    for (int playerIndex = 0; playerIndex < Game.Instance.players.Length; ++playerIndex)
    {
      Player player = Game.Instance.players[playerIndex];
      if (Player.AreSameTeam(player.Number, PlayerNumber))
      {
        for (int fabricatorIndex = 0; fabricatorIndex < player.Fabricators.Count; ++fabricatorIndex)
        {
          if (player.Fabricators[fabricatorIndex].UnitData.Immutable.Type == FabricatorType)
          {
            teamHasFabricator = true;
            break;
          }
        }
      }
    }
    return teamHasFabricator;
  }

  /// <summary>
  /// Counts this owner's units plus those of the auto-built limited type. Player must be non-null.
  /// </summary>
  public int ShipCapUsed
  {
    get
    {
      int unitTypeCount = this.Player.GetUnitTypeCount(this.Immutable.Type);
      if (this.Immutable.AutoBuildsLimitedToTypeWhenComplete)
        unitTypeCount += this.Player.GetUnitTypeCount(this.Immutable.BuildLimitedToType);
      return unitTypeCount;
    }
  }

  /// <summary>
  /// Same count for the player this process shows the UI for, and zero when there is none. It is
  /// for display, not for the simulation.
  /// </summary>
  public int ShipCapUsedByLocalPlayer_NonSimOnly
  {
    get
    {
      Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
      if (localPlayer == null)
        return 0;
      int unitTypeCount = localPlayer.GetUnitTypeCount(this.Immutable.Type);
      if (this.Immutable.AutoBuildsLimitedToTypeWhenComplete)
        unitTypeCount += localPlayer.GetUnitTypeCount(this.Immutable.BuildLimitedToType);
      return unitTypeCount;
    }
  }

  /// <summary>
  /// FastAndDangerous doubles speed and Blitz quadruples it; both double attack. For example,
  /// attack 100 under Blitz gives 200, with AttackPower2x at 400. A vampire with 2 second recharge
  /// then has EnemiesWillOverkillBy = 400 / (10 / 2) = 80.
  /// </summary>
  public void SetGameOptionBasedValuesAfterUnitScale()
  {
    switch (Game.Instance.Options.CurrentCombatStyle)
    {
      case CombatStyle.Normal:
        break;
      case CombatStyle.FastAndDangerous:
        if (!this.Immutable.SpeedDoesNotScaleUpWithCombatStyle)
          this.MoveSpeed <<= 1;
        this.AttackPower += this.AttackPower;
        break;
      case CombatStyle.Blitz:
        if (!this.Immutable.SpeedDoesNotScaleUpWithCombatStyle)
          this.MoveSpeed <<= 2;
        this.AttackPower += this.AttackPower;
        break;
    }
    this.AttackPower2x = this.AttackPower + this.AttackPower;
    this.EnemiesWillOverkillBy = 0;
    if (this.Immutable.IsVampire)
      this.EnemiesWillOverkillBy += (this.AttackPower2x / ((FInt) 10 / (FInt) this.AttackRechargeSeconds)).IntValue;
    // Only positive regen, not the negated drain, adds to the overkill margin.
    if (this.Immutable.InternalRegenSecondsToTake > 0)
      this.EnemiesWillOverkillBy += this.RegenPerSecond10X;
    bool isBrokenGolemsModerateOn = Game.Instance.Options.AIMinorFactions[13] >= 1;
    bool isBotnetGolemModerateOn = Game.Instance.Options.AIMinorFactions[19] >= 1;
    bool isSpirecraftModerateOn = Game.Instance.Options.AIMinorFactions[16] >= 1;
    // Golems outside the Destroyer of Worlds expansion use ten times the base energy when their
    // moderate minor faction option is on. Botnet golems follow their own option.
    if (this.Immutable.ShipType == ShipType.Golem && this.Immutable.AssociatedExpansion != Expansion.DestroyerOfWorlds)
    {
      if (this.Immutable.Type == ForegroundObjectType.BotnetGolem)
        this.EnergyUse = !isBotnetGolemModerateOn ? this.Immutable.BaseEnergyUse : this.Immutable.BaseEnergyUse * 10;
      else
        this.EnergyUse = !isBrokenGolemsModerateOn ? this.Immutable.BaseEnergyUse : this.Immutable.BaseEnergyUse * 10;
    }
    // Broken golems raise AI progress on metamorphosis only when their option is on, and never for
    // the Destroyer of Worlds expansion.
    if (this.Immutable.ShipType == ShipType.BrokenGolem)
    {
      if (this.Immutable.AssociatedExpansion == Expansion.DestroyerOfWorlds)
        this.PositiveAIProgressionOnMetamorphosis = 0;
      else if (this.Immutable.Type == ForegroundObjectType.BotnetGolemBroken)
        this.PositiveAIProgressionOnMetamorphosis = !isBotnetGolemModerateOn ? 0 : this.Immutable.BasePositiveAIProgressionOnMetamorphosis;
      else
        this.PositiveAIProgressionOnMetamorphosis = !isBrokenGolemsModerateOn ? 0 : this.Immutable.BasePositiveAIProgressionOnMetamorphosis;
    }
    if (!this.Immutable.IsSpirecraft)
      return;
    this.EnergyUse = this.Immutable.BaseEnergyUse;
    // Moderate spirecraft lose repair and regeneration and use five times the base energy.
    // Otherwise they get back the template values.
    if (isSpirecraftModerateOn)
    {
      this.CanBeRepaired = false;
      this.CanBeRegenerated = false;
      this.EnergyUse *= 5;
    }
    else
    {
      this.CanBeRepaired = this.Immutable.BaseCanBeRepaired;
      this.CanBeRegenerated = this.Immutable.BaseCanBeRegenerated;
    }
  }

  /// <summary>
  /// Example: 5,000 health over 120 seconds gives 41 per second, and at least 1. The 10X value
  /// follows from it.
  /// </summary>
  public void SetRegenRate(int SecondsToTake)
  {
    this.RegenPerSecond = ((FInt) this.MaxHealth / (FInt) SecondsToTake).IntValue;
    if (this.RegenPerSecond < 1)
      this.RegenPerSecond = 1;
    this.RegenPerSecond10X = this.RegenPerSecond * 10;
  }

  /// <summary>
  /// ResetInternalValues runs first here. The scale update must come before the combat-style step,
  /// so the doubling applies to freshly reset values. The ship cap is computed after ShipCapScale
  /// is set. The text lines and icon are refreshed last, so they show the new values and colors.
  /// </summary>
  public void PerformAnyNecessaryReinitialization()
  {
    this.ResetInternalValues();
    this.UpdateForCurrentUnitScale(false);
    this.SetGameOptionBasedValuesAfterUnitScale();
    this.ComputeEffectiveShipCap();
    this.ResetTextLines();
    this.SetFarZoomIcon();
  }

  /// <summary>
  /// The owner icon is rebuilt only when missing or when the owner's color has changed. The minor
  /// faction icon is built once.
  /// </summary>
  public void SetFarZoomIcon()
  {
    Color iconColor = this.Immutable.SkipFarZoomColorization ? ColorMath.White : this.GetPlayerColor(false);
    if (this.PlayerFarZoomIcon == null || this.PlayerFarZoomIcon.IconColor != iconColor)
      this.PlayerFarZoomIcon = this.SetFarZoomIconInner(iconColor);
    if (this.MinorFactionFarZoomIcon != null)
      return;
    this.MinorFactionFarZoomIcon = this.SetFarZoomIconInner(this.GetPlayerColor(true));
  }

  private FarZoomIcon SetFarZoomIconInner(Color playerColor)
  {
    if (!ForegroundObject.ColorTypeFarZoomIcons.ContainsKey(playerColor))
      ForegroundObject.ColorTypeFarZoomIcons[playerColor] = new Dictionary<ForegroundObjectType, FarZoomIcon>();
    Dictionary<ForegroundObjectType, FarZoomIcon> fgTypeFarZoomIcons = ForegroundObject.ColorTypeFarZoomIcons[playerColor];
    if (!fgTypeFarZoomIcons.ContainsKey(this.Immutable.Type))
    {
      GameImage gameImage;
      int imageYoffsetOnFullsize = 0;
      if (this.Immutable.NicheImage != null)
      {
        gameImage = this.Immutable.NicheImage;
        imageYoffsetOnFullsize = this.Immutable.NicheImageYOffsetOnFullsize;
      }
      else if (this.Immutable.ShipLevel <= 0 || this.Immutable.OmitMarkNumerals || this.Immutable.ShipLevel <= 1 && Game.Instance.GameSettings.OmitMarkINumerals)
        gameImage = (GameImage) null;
      else
        gameImage = ForegroundObject.ShipLevelImages[this.Immutable.ShipLevel];
      FarZoomIcon fzIcon = FarZoomIcon.GetFarZoomIcon(playerColor, this.Immutable.Animator.FarZoomBorderImage, this.Immutable.Animator.FarZoomImage, gameImage, imageYoffsetOnFullsize);
      fgTypeFarZoomIcons[this.Immutable.Type] = fzIcon;
      ForegroundObject.AllFarZoomIcons.Add(fzIcon);
    }
    return fgTypeFarZoomIcons[this.Immutable.Type];
  }

  /// <summary>
  /// The reduction is halved when any AI difficulty is 9 or more, and cut to three quarters at 8 or
  /// more. Addition binds tighter than the shift, so a reduction of 8 becomes 24 &gt;&gt; 2 = 6.
  /// </summary>
  public int GetEffectiveKillNegativeAIP()
  {
    if (this.Immutable.KillNegativeAIProgression == 0)
      return 0;
    int reduction = this.Immutable.KillNegativeAIProgression;
    FInt difficultyOfAnyAiPlayer = Player.GetHighestAIPlayerDifficulty();
    if (difficultyOfAnyAiPlayer >= (FInt) 9)
      reduction >>= 1;
    else if (difficultyOfAnyAiPlayer >= (FInt) 8)
      reduction = reduction + reduction + reduction >> 2;
    return reduction;
  }

  public bool GetEffectiveHasCostLine()
  {
    if (!this.Immutable.GetEffectiveHasCostLine())
      return false;
    return true;
  }

  /// <summary>
  /// For hero ships, a module is replaced by the first mountable module that has the same special
  /// module type and needs the superseding tech the player has unlocked. The method then recurses,
  /// so a chain of upgrades resolves to its last step. At any break in the chain, the type reached
  /// so far is returned.
  /// </summary>
  public ForegroundObjectType GetAutoUpgradeModuleTypeForBaseModuleType(
    ForegroundObjectType ModuleType)
  {
    if (!this.Immutable.IsHeroShip)
      return ModuleType;
    if (!this.GetCanMountModuleAtAll(ModuleType))
      return ModuleType;
    ForegroundUnitTypeImmutable unitTypeImmutable = DatabaseContent.ImmutableUnitTypes[(int) ModuleType];
    Player player = this.Player;
    if (!unitTypeImmutable.GetDoesPlayerHavePrerequisite(player))
      return ModuleType;
    Tech supersedingTech = unitTypeImmutable.HeroModulesOnly_GetSupersedingTech();
    if (supersedingTech == null)
      return ModuleType;
    if (!player.UnlockedTechTypes.Contains(supersedingTech.Type))
      return ModuleType;
    ForegroundObjectType upgradeType = ForegroundObjectType.None;
    for (int index = 0; index < DatabaseContent.ImmutableUnitTypes.Length; ++index)
    {
      ForegroundUnitTypeImmutable candidate = DatabaseContent.ImmutableUnitTypes[index];
      if (candidate != null && candidate.Prerequisite == supersedingTech.Type && candidate.SpecialModuleType == unitTypeImmutable.SpecialModuleType && this.GetCanMountModuleAtAll(candidate.Type))
      {
        upgradeType = candidate.Type;
        break;
      }
    }
    return upgradeType == ForegroundObjectType.None ? ModuleType : this.GetAutoUpgradeModuleTypeForBaseModuleType(upgradeType);
  }

  public bool GetCanMountModuleAtAll(ForegroundObjectType ModuleType)
  {
    if (this.Immutable.ShipAttachmentPoints == null)
      return false;
    foreach (ShipAttachmentPoint shipAttachmentPoint in this.Immutable.ShipAttachmentPoints)
    {
      if (shipAttachmentPoint.CanMountModule(ModuleType))
        return true;
    }
    return false;
  }

  /// <summary>
  /// A positive special cost overrides the rest. Otherwise the cost is Strength divided by the
  /// usefulness multiplier, and nonpositive results become 1, so the cost is never zero.
  /// </summary>
  public FInt GetCostForAIWave()
  {
    if (this.Immutable.SpecialStrengthCostForWave > Mat.Zero)
      return this.Immutable.SpecialStrengthCostForWave;
    FInt cost = this.Strength;
    if (this.Immutable.UsefulnessInAIWaveMultiplier > Mat.Zero)
      cost /= this.Immutable.UsefulnessInAIWaveMultiplier;
    if (cost <= Mat.Zero)
      cost = Mat.One;
    return cost;
  }

  /// <summary>
  /// Must be rerun after every MetalCost change, which is why the constructor and the scale update
  /// call it again. Inefficient scrapping uses FInt.FromParts(0, 1) in place of the template's
  /// efficiency.
  /// </summary>
  private int ComputeSalvageValue()
  {
    FInt salvage = (FInt) this.MetalCost;
    if (this.Immutable.ScrapsInefficiently)
      salvage *= FInt.FromParts(0, 1);
    else
      salvage *= this.Immutable.SalvageEfficiency;
    return salvage.IntValue;
  }
}

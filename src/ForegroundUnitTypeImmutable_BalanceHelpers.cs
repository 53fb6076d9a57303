/*
 * Works out a unit's balance numbers and its hero and fortress module setup. The mark is parsed
 * from the trailing roman numeral of the Type name and stored in ShipLevel, which the cost,
 * health, attack and template helpers then read, so the mark must be set first. Totals given for a
 * whole cap are split by BaseShipCap and snapped to round values through
 * RoundNumberToRoundestNumberWithinXPercent. Splinter-faction helpers scale raw stats by a
 * per-faction factor and truncate to fixed steps. The buy-category helpers map a mark and race
 * flags to a category.
 */
using System;
using System.Collections.Generic;

public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// Turns the global cap into a per-planet human cap: mark 5 and above uses the FromParts(0,
    /// 750) factor and every lower mark uses FromParts(0, 500), with IntValue taking the integer
    /// part. BaseShipCap is read here before it is zeroed below, so this must run after any helper
    /// that divides by BaseShipCap.
    /// </summary>
    private void Helper_SetMainCombatTurretStuff()
    {
        if (ShipLevel >= 5)
        {
            // Mark 5 turrets get their own buy entry rather than stacking under the prior mark,
            // and are tied to the Vengeance expansion.
            IsStackedOnPriorBuyEntry = false;
            AssociatedExpansion = Expansion.Vengeance;

            this.HumanPerPlanetShipCap = ((FInt)BaseShipCap * FInt.FromParts(0, 750)).IntValue;

        }
        else
        {
            this.HumanPerPlanetShipCap = ((FInt)BaseShipCap * FInt.FromParts(0, 500)).IntValue;
        }
        // After this BaseShipCap is 0. The energy, metal and health setters below divide by it as
        // an int and would throw if called later.
        BaseShipCap = 0;
        DescriptionSuffix = Language.Current.GetValue("TurretDescriptionSuffix_PerPlanetCap");
    }
    /// <summary>
    /// Sets ShipLevel from the name's trailing numeral and points LoadedDescriptionType at the name
    /// with that numeral removed. For example, "FooIV" gives level 4 and parses "Foo", and "FooV"
    /// gives level 5 and strips one character. A name with no II–V suffix gives level 1 and is
    /// parsed whole.
    /// </summary>
    private void SetShipLevelAndLoadedDescriptionTypeFromTypeString()
    {
        string TypeString = Type.ToString();
        int LenghtOfTrailingLevelString;
        // The order of checks matters: "IV" also ends with "V" and "III" also ends with "II", so
        // the longer suffix is tested first.
        if (TypeString.EndsWith("IV"))
        {
            ShipLevel = 4;
            LenghtOfTrailingLevelString = 2;
        }
        else if (TypeString.EndsWith("V"))
        {
            ShipLevel = 5;
            LenghtOfTrailingLevelString = 1;
        }
        else if (TypeString.EndsWith("III"))
        {
            ShipLevel = 3;
            LenghtOfTrailingLevelString = 3;
        }
        else if (TypeString.EndsWith("II"))
        {
            ShipLevel = 2;
            LenghtOfTrailingLevelString = 2;
        }
        else
        {
            ShipLevel = 1;
            LenghtOfTrailingLevelString = 0;
        }

        // Enum.Parse throws ArgumentException if the stripped name is not a ForegroundObjectType
        // member, so every marked type needs a matching unmarked base entry.
        LoadedDescriptionType = (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), TypeString.Substring(0, TypeString.Length - LenghtOfTrailingLevelString));
    }

    /// <summary>
    /// Adds Amount identical entries through the single-entry overload. Zero or a negative Amount
    /// adds nothing.
    /// </summary>
    private void AddAutoCreatesInside(TechType techType, ForegroundObjectType foregroundObjectType, int Amount)
    {
        for (int i = 0; i < Amount; i++)
        {
            AddAutoCreatesInside(techType, foregroundObjectType);
        }
    }
    private void AddAutoCreatesInside(TechType techType, ForegroundObjectType foregroundObjectType)
    {
        AutoCreatesInside.Add(Pair<TechType, ForegroundObjectType>.Create(techType, foregroundObjectType));
    }
    /// <summary>
    /// This overload records a whole buy category in a separate list,
    /// AutoCreatesOneFromCategoryInside, rather than a specific object type.
    /// </summary>
    private void AddAutoCreatesInside(TechType techType, BuyCategory buyType)
    {
        AutoCreatesOneFromCategoryInside.Add(Pair<TechType, BuyCategory>.Create(techType, buyType));
    }
    private void AddFoldoutOnCapture(TechType techType, ForegroundObjectType foregroundObjectType)
    {
        FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured.Add(Pair<TechType, ForegroundObjectType>.Create(techType, foregroundObjectType));
    }
    private bool HeroAndFortressModuleHelper_SetMarkLevelAndOtherThingsFromType(ForegroundObjectType MkIHeroVersion, ForegroundObjectType MkIFortressVersion, TechType MkIUnlockTech, TechType MkIIUnlockTech, TechType MkIIIUnlockTech, TechType MkIVUnlockTech, TechType MkVUnlockTech, SpecialModuleType HeroSpecialModuleType, int MarkOfHighestImage)
    {
        string TypeString = Type.ToString();
        if (TypeString.EndsWith("IV"))
        {
            ShipLevel = 4;
        }
        else if (TypeString.EndsWith("V"))
        {
            ShipLevel = 5;
        }
        else if (TypeString.EndsWith("III"))
        {
            ShipLevel = 3;
        }
        else if (TypeString.EndsWith("II"))
        {
            ShipLevel = 2;
        }
        else
        {
            ShipLevel = 1;

        }
        // Holds the name of the art folder and the buy text, which is the Type name without its
        // "Hero" or "Fortress" prefix.
        string InternalModuleName = string.Empty;
        if (TypeString.StartsWith("Hero"))
        {
            LoadedDescriptionType = MkIHeroVersion;

            if (MarkOfHighestImage < ShipLevel)
            {
                string TypeStringToUse = LoadedDescriptionType.ToString();
                switch (MarkOfHighestImage)
                {
                    case 2: TypeStringToUse += "II"; break;
                    case 3: TypeStringToUse += "III"; break;
                    case 4: TypeStringToUse += "IV"; break;
                }
                InternalModuleName = TypeStringToUse.Substring("Hero".Length, TypeStringToUse.Length - "Hero".Length);
            }
            else
            {
                InternalModuleName = TypeString.Substring("Hero".Length, TypeString.Length - "Hero".Length);
            }

            this.SpecialModuleType = HeroSpecialModuleType;
            // Hero modules get a nominal cost of 1 in both metals and no energy use.
            this.BaseMetalCost = 1;
            this.BaseOtherMetalCost = 1;
            this.BaseEnergyUse = 0;
        }
        else if (TypeString.StartsWith("Fortress"))
        {
            // The fortress form's strength override depends on which hero module size it mirrors.
            // Any other module type leaves the override unchanged.
            switch (HeroSpecialModuleType)
            {
                case SpecialModuleType.HeroSmall:
                    OverrideRelativeStrengthInCaps = FInt.FromParts(0, 364);
                    break;
                case SpecialModuleType.HeroLarge:
                    OverrideRelativeStrengthInCaps = FInt.FromParts(1, 0);
                    break;
                default:
                    break;
            }
            LoadedDescriptionType = MkIFortressVersion;
           
            if (MarkOfHighestImage < ShipLevel)
            {
                string TypeStringToUse = LoadedDescriptionType.ToString(); 
                switch (MarkOfHighestImage)
                {
                    case 2: TypeStringToUse += "II"; break;
                    case 3: TypeStringToUse += "III"; break;
                    case 4: TypeStringToUse += "IV"; break;
                }
                InternalModuleName = TypeStringToUse.Substring("Fortress".Length, TypeStringToUse.Length - "Fortress".Length);
            }
            else
            {
                InternalModuleName = TypeString.Substring("Fortress".Length, TypeString.Length - "Fortress".Length);
            }
            // Fortress costs grow linearly with mark. A small mark 3 costs 15000 of each metal and
            // uses 800 energy, while any other module type costs 30000 of each and uses 1600
            // energy.
            if (HeroSpecialModuleType == global::SpecialModuleType.HeroSmall)
            {
                this.BaseMetalCost = 5000 * ShipLevel;
                this.BaseOtherMetalCost = 5000 * ShipLevel;
                this.BaseEnergyUse = 800;
            }
            else
            {
                this.BaseMetalCost = 10000 * ShipLevel;
                this.BaseOtherMetalCost = 10000 * ShipLevel;
                this.BaseEnergyUse = 1600;
            }
            this.TechPrereqSatisfiedByAnyHumanPlayerHavingIt = true;

        }
        // Every mark of the flak hero module, and of its fortress form, uses flak turret art and
        // buy text instead of its own name. Marks 3 to 5 all share the Mk III art.
        if (MkIHeroVersion == ForegroundObjectType.HeroFlakModule)
        {
            switch (this.ShipLevel)
            {
                case 1: InternalModuleName = "FlakTurret"; break;
                case 2: InternalModuleName = "FlakTurretII"; break;
                case 3:
                case 4:
                case 5:
                    InternalModuleName = "FlakTurretIII"; break;
            }
        }

        this.BuyText = InternalModuleName;
        this.LoadStaticImagesIfNotLoadedAndInitialize("Ships/" + InternalModuleName + "/", "GalaxyView/Module", 64, false, 32, false, Mat.Zero, true, false);
        switch (ShipLevel)
        {
            case 1: this.DoNotShowUnlessUnlocked = true; this.Prerequisite = MkIUnlockTech; break;
            case 2: this.DoNotShowUnlessUnlocked = LoadedDescriptionType == MkIFortressVersion; this.Prerequisite = MkIIUnlockTech; break;
            case 3: this.DoNotShowUnlessUnlocked = LoadedDescriptionType == MkIFortressVersion; this.Prerequisite = MkIIIUnlockTech; break;
            case 4: this.DoNotShowUnlessUnlocked = LoadedDescriptionType == MkIFortressVersion; this.Prerequisite = MkIVUnlockTech; break;
            case 5: this.DoNotShowUnlessUnlocked = LoadedDescriptionType == MkIFortressVersion; this.Prerequisite = MkVUnlockTech; break;
        }

        // Marks above 1 stack under the previous mark's buy entry.
        IsStackedOnPriorBuyEntry = (ShipLevel > 1);
        ShipType = ShipType.ShipModule;
        ModuleTechLevel = ShipLevel;
        LoneUnitRadius = 20;
        BaseMaxHealth = 1000;
        return LoadedDescriptionType == MkIHeroVersion;
    }
    /// <summary>
    /// Splits the cap's energy across units with integer division, then snaps the result to a round
    /// number. For example, 50000 over a cap of 40 gives 1250 before rounding, and 5% leeway allows
    /// up to 62 of change.
    /// </summary>
    private void SetEnergyCostFromCapCosts(int CapEnergy)
    {
        BaseEnergyUse = CapEnergy / BaseShipCap;
        BaseEnergyUse = RoundNumberToRoundestNumberWithinXPercent(BaseEnergyUse, 5, 1);
    }
    /// <summary>
    /// Uses the unit's own mark as the mark to price at.
    /// </summary>
    private void SetMetalCostFromMkICapCosts(int CapMetal, int CapOtherMetal)
    {
        SetMetalCostFromMkICapCosts(CapMetal, CapOtherMetal, this.ShipLevel);
    }
    /// <summary>
    /// Per-unit ideal costs are cap totals divided by BaseShipCap, with the remainder dropped.
    /// SetMetalCost turns them into base costs for the given mark, and both results are then
    /// snapped within 5%.
    /// </summary>
    private void SetMetalCostFromMkICapCosts(int CapMetal, int CapOtherMetal, int ActAsIfMarkIsThis)
    {
        int IdealBaseMetalCost = CapMetal / BaseShipCap;
        int IdealBaseOtherMetalCost = CapOtherMetal / BaseShipCap;
        SetMetalCost(IdealBaseMetalCost, IdealBaseOtherMetalCost, ActAsIfMarkIsThis);
        BaseMetalCost = RoundNumberToRoundestNumberWithinXPercent(BaseMetalCost, 5, 1);
        BaseOtherMetalCost = RoundNumberToRoundestNumberWithinXPercent(BaseOtherMetalCost, 5, 1);
    }
    /// <summary>
    /// Uses the real cap. The other overload lets a caller price damage as if the cap were
    /// different.
    /// </summary>
    private void SetBaseAttackPowerByMkICapDPS(int CapDPS)
    {
        SetBaseAttackPowerByMkICapDPS(CapDPS, BaseShipCap);
    }
    /// <summary>
    /// Converts the DPS of a full cap into damage per shot. DPS per unit is CapDPS / cap × mark,
    /// optionally divided by MinimumAttackMultiplier, then spread over the shots in a salvo and
    /// multiplied by the seconds per salvo. For example, CapDPS 100000, cap 20, mark 2, 2 shots and
    /// 3 s recharge give 10000 / 2 × 3 = 15000 per shot.
    /// </summary>
    private void SetBaseAttackPowerByMkICapDPS(int CapDPS, int ActAsIfCapIsThis)
    {
        FInt IdealNumber = (FInt)CapDPS / (FInt)ActAsIfCapIsThis * (FInt)ShipLevel;
        if (MinimumAttackMultiplier != 0)
        {
            IdealNumber = IdealNumber / MinimumAttackMultiplier;
        }
        FInt NumberOfShotsPerSalvo = BalancingOnly_GetNumberOfShotsPerSalvo();
        FInt TimeBetweenSalvos = (FInt)BaseAttackRechargeSeconds;
        // A zero recharge time is treated as one second so the result does not come out as zero.
        if (TimeBetweenSalvos == Mat.Zero) TimeBetweenSalvos = Mat.One;
        if (BeamWeaponUsesPerFrameLogic)
        {
            // For per-frame beams, the beam's duration counts as part of the salvo cycle, which
            // raises the damage per shot.
            TimeBetweenSalvos += BeamWeaponDurationInSeconds;
        }
        // Despite the variable's name, the value computed here is damage per shot.
        FInt NumberOfShotsPerSecond = IdealNumber / NumberOfShotsPerSalvo * TimeBetweenSalvos;
        BaseAttackPower = NumberOfShotsPerSecond.IntValue;
        int Denominator = 100;
        // Damage is normally rounded to a multiple of 100 within 1%. The flag drops that
        // requirement so only the percentage rounding applies.
        if (DoNotDoDivideBy100Rescale) Denominator = 1;
        BaseAttackPower = RoundNumberToRoundestNumberWithinXPercent(BaseAttackPower, 1, Denominator);
    }
    /// <summary>
    /// Counts effective hits per salvo for balancing. MaximumTargetsHit wins when it is set.
    /// Otherwise the shot type's extra shots are used, and failing that the secondary shots of
    /// units whose explosion kills them. The base is then multiplied by the secondary-shot count or
    /// by the beam width.
    /// </summary>
    private FInt BalancingOnly_GetNumberOfShotsPerSalvo()
    {
        int Depth;
        int NumberOfShots;
        ForegroundObjectType SecondaryShotType;
        int Mask;
        GetShotTypeData(ShotType, out Depth, out NumberOfShots, out SecondaryShotType, out Mask);
        FInt BaseShots = Mat.One;
        if (MaximumTargetsHit != 0)
        {
            BaseShots = (FInt)MaximumTargetsHit;
        }
        else if (NumberOfShots > 0)
        {
            // With a mask, extra shots count as NumberOfShots / 2^Mask splash targets. For
            // example, 8 shots with mask 2 give 1 + 8/4 = 3.
            if (Mask > 0)
            {
                int AdjustedMask = 1 << Mask;
                FInt flMask = (FInt)AdjustedMask;
                FInt SplashTargets = (FInt)NumberOfShots / flMask;
                BaseShots = Mat.One + SplashTargets;
            }
            else
            {
                BaseShots = Mat.One + (FInt)NumberOfShots;
            }

        }
        else if (ExplosionsEqualsDeath)
        {
            // For a unit whose explosion kills it, secondary shots go into the base count. That is
            // why the multiplier below skips them for these units.
            if (GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) > 0)
            {
                BaseShots = Mat.One + (FInt)GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0);
            }
            else
            {
                BaseShots = (FInt)200; //Doesn't fire normally. Balance self destruct move around 200 shots
            }
        }
        int SecondaryMultiplier = 1;
        // Secondary shots take precedence over beam width. A beam's width multiplies the count
        // only when the unit has no secondary shots or its explosion kills it.
        if (!ExplosionsEqualsDeath && GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0) != 0)
        {
            SecondaryMultiplier += GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0);
        }
        else if (BeamWeaponWidthInBeams != 1)
        {
            SecondaryMultiplier = BeamWeaponWidthInBeams;
        }
        return BaseShots * (FInt)SecondaryMultiplier;
    }
    /// <summary>
    /// Divides before multiplying, so the remainder is lost first. For example, 1000000 / 30 =
    /// 33333, times mark 2 gives 66666, then this is rounded within 1% to a multiple of 100 or
    /// higher.
    /// </summary>
    private void SetBaseHealthByMkICapHealth(int CapHealth)
    {
        BaseMaxHealth = CapHealth / BaseShipCap * ShipLevel;
        BaseMaxHealth = RoundNumberToRoundestNumberWithinXPercent(BaseMaxHealth, 1, 100);
        UsingCapHealthBalanceComputation = true;
    }
    /// <summary>
    /// Snaps a number toward a round value. Each entry in RoundingNumbersToTry, in array order, is
    /// tested as a divisor. The first one whose remainder fits within the allowed change wins, and
    /// the number is rounded down to a multiple of it. If none fits and RequireMultipleOf is above
    /// 1, the number goes to the nearest multiple of RequireMultipleOf instead. Otherwise it is
    /// returned unchanged.
    /// </summary>
    private static int RoundNumberToRoundestNumberWithinXPercent(int NumberToRound, int PercentChangeAllowed, int RequireMultipleOf)
    {
        int OldNumber = NumberToRound;
        // The allowed change is truncated to an int. For small numbers it is 0; for example, 1% of
        // 50 is 0, so only exact multiples pass the loop.
        int MaximmumChangeAllowed = ((FInt)OldNumber / (FInt)100 * (FInt)PercentChangeAllowed).IntValue;
        {
            int ModOld;
            for (int i = 0; i < RoundingNumbersToTry.Length; i++)
            {
                // Divisors below RequireMultipleOf are never tried.
                if (RoundingNumbersToTry[i] < RequireMultipleOf) continue;
                ModOld = (OldNumber % RoundingNumbersToTry[i]);
                if (MaximmumChangeAllowed >= ModOld)
                {
                    OldNumber -= ModOld;
                    return OldNumber;
                }
            }
        }
        // This is the fallback when no divisor fit. Ties go down, so 150 to the nearest 100 gives
        // 100, while 170 gives 200.
        if(RequireMultipleOf > 1)
        {
            int RoundedDown = OldNumber % RequireMultipleOf;
            int RoundedUp = ((OldNumber / RequireMultipleOf) + 1) * RequireMultipleOf - OldNumber;
            if(RoundedDown <= RoundedUp)
            {
                bool WasmorethanZero = OldNumber > 0;
                
                int ReturningIntNew = OldNumber - RoundedDown;
                // A positive number is never rounded down to 0 or below. For example, 40 with a
                // multiple of 100 would become 0, so 1 is returned instead.
                if(ReturningIntNew < 1 && WasmorethanZero)
                {
                    return 1;
                }
                return ReturningIntNew;
            }
            return OldNumber + RoundedUp;

        }
        return OldNumber;
    }
    /// <summary>
    /// Builds AI hardpoint layouts for every combination of same-mark module options. Level-1 rows
    /// alternate two options. Level-2 rows mix an optional shield with one or two options. Each
    /// level-1 row is crossed with each level-2 row to make a template.
    /// </summary>
    private void DefineAITemplatesForHeroOrModFortUnit(ForegroundObjectType[] Level1HardpointOptionsArray, ForegroundObjectType[] Level2HardpointOptionsArray, int DesiredModuleLevel)
    {
        List<ForegroundObjectType> Level1Options = new List<ForegroundObjectType>(Level1HardpointOptionsArray);
        List<ForegroundObjectType> Level2Options = new List<ForegroundObjectType>(Level2HardpointOptionsArray);
        // Keeps only options whose name carries the desired mark. Index i is stepped back after
        // each RemoveAt so the next element is not skipped.
        for (int i = 0; i < Level1Options.Count; i++)
        {
            if (GetMarkFromHeroOrModFortModuleTypeString(Level1Options[i].ToString()) != DesiredModuleLevel)
            {
                Level1Options.RemoveAt(i);
                i--;
            }
        }
        for (int i = 0; i < Level2Options.Count; i++)
        {
            // Shield modules are dropped from the level-2 options because shields are placed
            // separately through BaseShieldObjectType.
            if (Level2Options[i].ToString().Contains("ShieldModule") || GetMarkFromHeroOrModFortModuleTypeString(Level2Options[i].ToString()) != DesiredModuleLevel)
            {
                Level2Options.RemoveAt(i);
                i--;
            }

        }
        int TotalNumberOfLevel1Points = 0;
        int TotalNumberOfLevel2Points = 0;
        ShipAttachmentPoint CurrentPoint;
        ForegroundObjectType TypeOfFirstPoint = ForegroundObjectType.None;
        // Points are split by their first allowed type. Points matching the first point's type
        // count as level 1 and all others count as level 2. Every point must have at least one
        // allowed type, or the [0] index throws.
        for (int i = 0; i < this.ShipAttachmentPoints.Length; i++)
        {
            CurrentPoint = ShipAttachmentPoints[i];
            if (TypeOfFirstPoint == ForegroundObjectType.None)
            {
                TypeOfFirstPoint = CurrentPoint.AllowedObjectTypes[0];
            }
            if (CurrentPoint.AllowedObjectTypes[0] == TypeOfFirstPoint)
            {
                TotalNumberOfLevel1Points++;
            }
            else
            {
                TotalNumberOfLevel2Points++;
            }
        }

        List<List<ForegroundObjectType>> ModulesLevel1s = new List<List<ForegroundObjectType>>();

        List<ForegroundObjectType> InRow;
        // Builds every ordered pair of level-1 options, including an option paired with itself,
        // and alternates them across the level-1 points. So n options give n² rows.
        for (int i = 0; i < Level1Options.Count; i++)
        {
            ForegroundObjectType InI = Level1Options[i];
            for (int j = 0; j < Level1Options.Count; j++)
            {
                ForegroundObjectType InJ = Level1Options[j];
                InRow = new List<ForegroundObjectType>();
                for (int index = 0; index < TotalNumberOfLevel1Points; index++)
                {
                    
                    switch (index % 2)
                    {
                        case 0:
                            InRow.Add(InI);
                            break;
                        case 1:
                            InRow.Add(InJ);
                            break;
                    }
                }
                ModulesLevel1s.Add(InRow);
            }
        }
        ForegroundObjectType BaseShieldObjectType = ForegroundObjectType.None;
       
        // Neinzul types get no base shield. Fortresses always use the Mk III fortress shield.
        // Heroes of marks 1–4 use the next mark's hero shield, and mark 5 gets none.
        if (!Type.ToString().Contains("Neinzul"))
        {
            if (Type.ToString().Contains("Fortress"))
            {
                BaseShieldObjectType = ForegroundObjectType.FortressShieldModuleIII;
            }
            else
            {
                switch (this.ShipLevel)
                {
                    case 1: BaseShieldObjectType = ForegroundObjectType.HeroShieldModuleII; break;
                    case 2: BaseShieldObjectType = ForegroundObjectType.HeroShieldModuleIII; break;
                    case 3: BaseShieldObjectType = ForegroundObjectType.HeroShieldModuleIV; break;
                    case 4: BaseShieldObjectType = ForegroundObjectType.HeroShieldModuleV; break;
                }
            }
        }
        List<List<ForegroundObjectType>> ModulesLevel2s = new List<List<ForegroundObjectType>>();
        // The first level-2 row, when a shield exists, puts a shield on every level-2 point.
        if (BaseShieldObjectType != ForegroundObjectType.None)
        {
            InRow = new List<ForegroundObjectType>();
            for (int j = 0; j < TotalNumberOfLevel2Points; j++)
            {
                InRow.Add(BaseShieldObjectType);
            }
            ModulesLevel2s.Add(InRow);
        }


        // For each option i there is one row alternating shield and i, or all i when there is no
        // shield. There is also one row per option k cycling shield, i, k with period 3. With m
        // options, this gives m + m² rows, plus the all-shield row when one exists.
        for (int i = 0; i < Level2Options.Count; i++)
        {
            ForegroundObjectType InI = Level2Options[i];
            InRow = new List<ForegroundObjectType>();
            for (int j = 0; j < TotalNumberOfLevel2Points; j++)
            {
                switch (j % 2)
                {
                    case 0:
                        if (BaseShieldObjectType != ForegroundObjectType.None)
                        {
                            InRow.Add(BaseShieldObjectType);
                        }
                        else
                        {
                            InRow.Add(InI);
                        }
                        break;
                    case 1:
                        InRow.Add(InI);
                        break;
                }
            }
            ModulesLevel2s.Add(InRow);
            for (int k = 0; k < Level2Options.Count; k++)
            {
                ForegroundObjectType InK = Level2Options[k];
                InRow = new List<ForegroundObjectType>();
                for (int j = 0; j < TotalNumberOfLevel2Points; j++)
                {
                    switch (j % 3)
                    {
                        case 0:
                            if (BaseShieldObjectType != ForegroundObjectType.None)
                            {
                                InRow.Add(BaseShieldObjectType);
                            }
                            else
                            {
                                InRow.Add(InI);
                            }
                            break;
                        case 1:
                            InRow.Add(InI);
                            break;
                        case 2:
                            InRow.Add(InK);
                            break;
                    }
                }
                ModulesLevel2s.Add(InRow);
            }
        }
        // The template count is the product of the row counts. For example, 2 level-1 options (4
        // rows) and 1 level-2 option with a shield (3 rows) give 12 templates. No level-1 options
        // means no templates.
        int TotalTemplatenumber = (ModulesLevel1s.Count * ModulesLevel2s.Count);

        this.ModularShipTemplates = new ModularShipTemplate[TotalTemplatenumber];
        int TotalIndex = 0;
        List<ForegroundObjectType> InTemplateA;
        List<ForegroundObjectType> InTemplateB;
        ForegroundObjectType[] HardpointLayout;
        for (int i = 0; i < ModulesLevel1s.Count; i++)
        {
            InTemplateA = ModulesLevel1s[i];
            for (int j = 0; j < ModulesLevel2s.Count; j++)
            {
                InTemplateB = ModulesLevel2s[j];
                // Each layout lists level-1 entries first and then level-2 entries, in row order,
                // whatever the order of the two kinds in ShipAttachmentPoints.
                HardpointLayout = new ForegroundObjectType[TotalNumberOfLevel1Points + TotalNumberOfLevel2Points];
                for (int k = 0; k < TotalNumberOfLevel1Points; k++)
                {
                    HardpointLayout[k] = InTemplateA[k];
                }
                for (int k = 0; k < TotalNumberOfLevel2Points; k++)
                {
                    HardpointLayout[TotalNumberOfLevel1Points + k] = InTemplateB[k];
                }
                this.ModularShipTemplates[TotalIndex] = new ModularShipTemplate(this.Type, HardpointLayout);

                TotalIndex++;
            }
        }
        // Only the difficulty key Mat.One is filled in, and it lists every template index from 0
        // to count−1.
        this.DifficultyLevelToDefaultConfigurationListMappings = new Dictionary<FInt, int[]>();
        DifficultyLevelToDefaultConfigurationListMappings[Mat.One] = new int[this.ModularShipTemplates.Length];
        for (int i = 0; i < ModularShipTemplates.Length; i++)
        {
            DifficultyLevelToDefaultConfigurationListMappings[Mat.One][i] = i;
        }
        
    }
    /// <summary>
    /// Applies the same suffix rule as the mark parsers, with "IV" before "V" and "III" before
    /// "II". Any other ending is treated as mark 1.
    /// </summary>
    private static int GetMarkFromHeroOrModFortModuleTypeString(string TypeString)
    {
        if (TypeString.EndsWith("IV"))
        {
            return 4;
        }
        else if (TypeString.EndsWith("V"))
        {
            return 5;
        }
        else if (TypeString.EndsWith("III"))
        {
            return 3;
        }
        else if (TypeString.EndsWith("II"))
        {
            return 2;
        }
        return 1;
    }
    /// <summary>
    /// Scales health by the faction's FromParts factor, or leaves it unchanged for DarkSpire and
    /// unlisted factions. The result is then truncated to a multiple of 10000. For example, 123456
    /// unscaled becomes 120000, and any value under 10000 becomes 0.
    /// </summary>
    private int AdjustHealthForSplinterFaction(int BaseAmount)
    {
        int NewAmount;
        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 200)).IntValue;
                break;
            case SplinterFactionType.HumanResistance:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 950)).IntValue;
                break;
            case SplinterFactionType.HumanMarauder:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 900)).IntValue;
                break;
            case SplinterFactionType.ZenithRefugee:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 150)).IntValue;
                break;
            case SplinterFactionType.ZenithArchitect:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 100)).IntValue;
                break;
            case SplinterFactionType.NeinzulAstrid:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 800)).IntValue;
                break;
            case SplinterFactionType.NeinzulMourner:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 850)).IntValue;
                break;
            case SplinterFactionType.DarkSpire:
                NewAmount = BaseAmount;
                break;
            case SplinterFactionType.GraySpire:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 50)).IntValue;
                break;
            default:
                NewAmount = BaseAmount;
                break;
        }
        int AMod;
        AMod = NewAmount % 10000;
        NewAmount -= AMod;
        return NewAmount;
    }
    /// <summary>
    /// Scales damage by a faction factor, then truncates to a step chosen from the unscaled amount.
    /// The step is 10 below 10000, 100 from 10000, 1000 from 100000 and 10000 from 1000000. For
    /// example, 12345 unscaled becomes 12300.
    /// </summary>
    private int AdjustDamageForSplinterFaction(int BaseAmount)
    {
        int NewAmount;
        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 900)).IntValue;
                break;
            case SplinterFactionType.HumanResistance:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 150)).IntValue;
                break;
            case SplinterFactionType.HumanMarauder:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 200)).IntValue;
                break;
            case SplinterFactionType.ZenithRefugee:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 950)).IntValue;
                break;
            case SplinterFactionType.ZenithArchitect:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 975)).IntValue;
                break;
            case SplinterFactionType.NeinzulAstrid:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 400)).IntValue;
                break;
            case SplinterFactionType.NeinzulMourner:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(1, 300)).IntValue;
                break;
            case SplinterFactionType.DarkSpire:
                NewAmount = BaseAmount;
                break;
            case SplinterFactionType.GraySpire:
                NewAmount = ((FInt)BaseAmount * FInt.FromParts(0, 975)).IntValue;
                break;
            default:
                NewAmount = BaseAmount;
                break;
        }
        int AMod = 10;
        if (BaseAmount >= 10000)
        {
            AMod = 100;
        }
        if (BaseAmount >= 100000)
        {
            AMod = 1000;
        }
        if (BaseAmount >= 1000000)
        {
            AMod = 10000;
        }

        AMod = NewAmount % AMod;
        NewAmount -= AMod;
        return NewAmount;
    }
    private int AdjustRangeForSplinterFaction(int BaseAmount)
    {
        // The 3000 offset is added before scaling and truncating to a multiple of 500, then taken
        // off again. For example, an unscaled 5200 becomes 8200, then 8000, then 5000.
        BaseAmount += 3000;
        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                break;
            case SplinterFactionType.HumanResistance:

                BaseAmount = ((FInt)BaseAmount * FInt.FromParts(1, 50)).IntValue;
                break;
            case SplinterFactionType.HumanMarauder:
                break;
            case SplinterFactionType.ZenithRefugee:
                break;
            case SplinterFactionType.ZenithArchitect:
                break;
            case SplinterFactionType.NeinzulAstrid:
                BaseAmount = ((FInt)BaseAmount * FInt.FromParts(0, 900)).IntValue;
                break;
            case SplinterFactionType.NeinzulMourner:
                BaseAmount = ((FInt)BaseAmount * FInt.FromParts(0, 950)).IntValue;
                break;
            case SplinterFactionType.DarkSpire:
                BaseAmount = ((FInt)BaseAmount * FInt.FromParts(1, 100)).IntValue;
                break;
            case SplinterFactionType.GraySpire:
                BaseAmount = ((FInt)BaseAmount * FInt.FromParts(1, 150)).IntValue;
                break;
            default:
                break;
        }
        int AMod=500;
        AMod = BaseAmount % AMod;
        BaseAmount -= AMod;
        return BaseAmount-3000;
    }
    /// <summary>
    /// Scales speed by a faction factor with no step rounding. A zero speed is returned as 0 before
    /// the switch.
    /// </summary>
    private int AdjustSpeedForSplinterFaction(int BaseAmount)
    {
        if (BaseAmount == 0) return 0;
        switch (this.SplinterFactionType)
        {
            case SplinterFactionType.HumanMiner:
                return BaseAmount;
            case SplinterFactionType.HumanResistance:
                return ((FInt)BaseAmount * FInt.FromParts(1, 50)).IntValue;
            case SplinterFactionType.HumanMarauder:
                return BaseAmount;
            case SplinterFactionType.ZenithRefugee:
                return BaseAmount;
            case SplinterFactionType.ZenithArchitect:
                return BaseAmount;
            case SplinterFactionType.NeinzulAstrid:
                return ((FInt)BaseAmount * FInt.FromParts(1, 100)).IntValue;
            case SplinterFactionType.NeinzulMourner:
                return ((FInt)BaseAmount * FInt.FromParts(1, 50)).IntValue;
            case SplinterFactionType.DarkSpire:
                return ((FInt)BaseAmount * FInt.FromParts(0, 900)).IntValue;
            case SplinterFactionType.GraySpire:
                return ((FInt)BaseAmount * FInt.FromParts(0, 850)).IntValue;
            default:
                return BaseAmount;
        }
    }
    /// <summary>
    /// Race flags are checked in order: Zenith, then Neinzul, then Spire, with Human as the
    /// default. IncludeHumanStuff is not read. Mark 1 or lower maps to frigate modules, 2 to
    /// destroyer, 3 to cruiser and 4 or higher to battleship.
    /// </summary>
    private static BuyCategory GetModuleBuyCategoryForHeroShipType(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        if (IncludeZenithStuff)
        {
            if (ShipMark <= 1)
            {
                return BuyCategory.HeroZenithFrigateModules;
            }
            if (ShipMark <= 2)
            {
                return BuyCategory.HeroZenithDestroyerModules;
            }
            if (ShipMark <= 3)
            {
                return BuyCategory.HeroZenithCruiserModules;
            }
            return BuyCategory.HeroZenithBattleshipModules;
        }
        if (IncludeNeinzulStuff)
        {
            if (ShipMark <= 1)
            {
                return BuyCategory.HeroNeinzulFrigateModules;
            }
            if (ShipMark <= 2)
            {
                return BuyCategory.HeroNeinzulDestroyerModules;
            }
            if (ShipMark <= 3)
            {
                return BuyCategory.HeroNeinzulCruiserModules;
            }
            return BuyCategory.HeroNeinzulBattleshipModules;
        }
        if (IncludeSpireStuff)
        {
            if (ShipMark <= 1)
            {
                return BuyCategory.HeroSpireFrigateModules;
            }
            if (ShipMark <= 2)
            {
                return BuyCategory.HeroSpireDestroyerModules;
            }
            if (ShipMark <= 3)
            {
                return BuyCategory.HeroSpireCruiserModules;
            }
            return BuyCategory.HeroSpireBattleshipModules;
        }
        if (ShipMark <= 1)
        {
            return BuyCategory.HeroHumanFrigateModules;
        }
        if (ShipMark <= 2)
        {
            return BuyCategory.HeroHumanDestroyerModules;
        }
        if (ShipMark <= 3)
        {
            return BuyCategory.HeroHumanCruiserModules;
        }
        return BuyCategory.HeroHumanBattleshipModules;
    }

    /// <summary>
    /// Uses the same race priority as the module category but ignores the mark, so every mark of a
    /// race shares one abilities category.
    /// </summary>
    private static BuyCategory GetAbilityBuyCategoryForHeroShipType(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        if (IncludeZenithStuff)
        {
            return BuyCategory.HeroZenithAbilities;
        }
        if (IncludeNeinzulStuff)
        {
            return BuyCategory.HeroNeinzulAbilities;
        }
        if (IncludeSpireStuff)
        {
            return BuyCategory.HeroSpireAbilities;
        }
        return BuyCategory.HeroHumanAbilities;
    }
}

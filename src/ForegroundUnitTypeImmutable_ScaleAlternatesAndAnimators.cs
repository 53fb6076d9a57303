/*
 * Works out, for this unit type, which other unit types its shots cannot hit, and builds one
 * scaled copy of its stats for each unit-cap scale. It also attaches the animator for its close
 * zoom image and picks its far zoom circle. UnhittableTypes is filled from
 * DatabaseContent.ImmutableUnitTypes, indexed by each type's (int)Type, so that array must be
 * populated and big enough first. Animators are shared through ForegroundObject.TypeAnimators,
 * keyed by LoadedCloseZoomImageType: the first type to initialize a key creates and registers the
 * animator, and later types reuse it. SetFarZoomCircle reads Animator.FarZoomImage, so it gives
 * the full result only after an animator has been set.
 */
#pragma warning disable 0108 //suppress 'hides inherited member' warning (new instead of override)
using System;

public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// Rebuilds this shooter's UnhittableTypes flags against every non-null entry in
    /// DatabaseContent.ImmutableUnitTypes. Indices whose entry is null are skipped and keep
    /// whatever value they held before.
    /// </summary>
    public void CalculateUnhittableTypes()
    {
        int TypeIndex;
        for ( int i = 0; i < DatabaseContent.ImmutableUnitTypes.Length; i++ )
        {
            ForegroundUnitTypeImmutable Type2 = DatabaseContent.ImmutableUnitTypes[i];
            if ( Type2 == null )
                continue;
            TypeIndex = (int)Type2.Type;
            // Each index is reset to false before the rules are checked, so a recompute drops any
            // earlier true that no longer applies.
            UnhittableTypes[TypeIndex] = false;
            // Every rule marks the target unhittable, so their order only decides which one
            // matches first. Most pair a target immunity with this shot's kind. Some rules limit
            // the shooter to a narrow set instead: instant cloak killers can hit only cloaked
            // targets that are not immune to instant kills; warhead killers can hit only
            // Launched_Missile; OrbitalMassDriver can hit only starships, golems, guardians, AI
            // sentinels and carriers, and only those not immune to mass drivers. An
            // area-of-effect-immune target is shielded only when this shooter has neither
            // CanShootAOEImmuneTargetsDirectly nor IsImmuneToImmunityToAreaOfEffectDamage.
            if ( Type2.IsInvincible )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.ImmuneToElectricShots && this.ShotIsElectric )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.Bulletproof && this.ShotIsShell )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToMissiles && this.ShotIsMissile )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToDarkMatter && this.ShotIsDarkMatter )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToAntimatterBombs && this.ShotIsAntimatterBomb )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToMassDriver && this.ShotIsMassDriver )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToArtillery && this.ShotIsArtillery )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToSnipers && this.ShotIsSniperBlockable )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToBlades && this.ShotIsBlades )
                UnhittableTypes[TypeIndex] = true;
            else if ( Type2.IsImmuneToFusionCutter && this.ShotIsFusionCutter )
                UnhittableTypes[TypeIndex] = true;
            else if ( ( Type2.IsImmuneToAreaOfEffectDamage && ( this.ShotIsAreaOfEffect || this.ExplosionsEqualsDeath ) ) && ( !this.CanShootAOEImmuneTargetsDirectly && !this.IsImmuneToImmunityToAreaOfEffectDamage ) ) 
                UnhittableTypes[TypeIndex] = true;
            else if ( ( Type2.IsImmuneToLineAttackDamage && ( this.ShotIsBeamWeapon || this.BeamWeaponStrengthConsumedByDoingDamage ) ) )
                UnhittableTypes[TypeIndex] = true;
            else if ( this.InstaKillsLowerShips && Type2.ImmuneToBeingInstaKilled )
                UnhittableTypes[TypeIndex] = true;
            else if ( this.InstaKillsCloakedShips && ( ( !Type2.HasCloaking ) || Type2.ImmuneToBeingInstaKilled ) )
                UnhittableTypes[TypeIndex] = true;
            else if ( this.InstaKillsWarheads && ( Type2.ShipType != ShipType.Launched_Missile ) )
                UnhittableTypes[TypeIndex] = true;
            else if ( IsUnableToHitNonReclaimableShips && Type2.IsImmuneToReclamation )
                UnhittableTypes[TypeIndex] = true;
            else if ( IsZombieReclamator && ( Type2.BaseMoveSpeed <= 0 || Type2.BaseAttackPower <= 0 ) )//the zombie reclamator can't hit dead things 
                UnhittableTypes[TypeIndex] = true;
            else if ( IsUnableToHitNonMobileMilitary && !Type2.IsUnofficialMobileMilitary )
                UnhittableTypes[TypeIndex] = true;
            else if ( IsUnableToHitCoreShips && Type2.ShipLevel >= 5 )
                UnhittableTypes[TypeIndex] = true;
            else if ( IsUnableToHitHeroShips && Type2.IsHeroShip )
                UnhittableTypes[TypeIndex] = true;
            else if ( IsUnableToHitTractorImmuneShips && Type2.IsImmuneToTractorBeams )
                UnhittableTypes[TypeIndex] = true;
            else if ( IsUnableToHitFleetShips && Type2.BaseMoveSpeed > 0 && !Type2.IsStarship && !Type2.IsTurret && Type2.IsUnhittableByShipsThatCannotHitFleetShips )
                UnhittableTypes[TypeIndex] = true;
            else if ( this.IsUnableToHitNonStarships && !Type2.IsStarship )
                UnhittableTypes[TypeIndex] = true;
            else if ( this.Type == ForegroundObjectType.OrbitalMassDriver && ( Type2.IsImmuneToMassDriver || ( !Type2.IsStarship && Type2.ShipType != ShipType.Golem && Type2.ShipType != ShipType.Guardian && Type2.ShipType != ShipType.AISentinel && Type2.ShipType != ShipType.Carrier ) ) )
                UnhittableTypes[TypeIndex] = true;
            else if ( this.MustNeverBeAbleToFreeAIShips && Type2.IsUnhittableByShipsThatShouldNotFreeAIShips )
                UnhittableTypes[TypeIndex] = true;
        }
    }

    /// <summary>
    /// Fills scaleAlternatives with one stat set per UnitCapScaleType ordinal. Each set starts as a
    /// copy of the base stats, and each flagged group of stats is then scaled by powers of two.
    /// </summary>
    private void ComputeUnitScaleAlternates()
    {
        bool DoScaleShipCaps = this.UsesScaledShipCaps;
        bool DoAutoCreate = this.BaseAutoCreateAtBuildPointCount > 0 || this.BaseAbstractedAutoFactoryBuildPointsPerShip > 0;
        bool LowersShips = this.InstaKillsLowerShips;
        // If no scaling group applies, the method returns without touching scaleAlternatives.
        if ( !DoScaleShipCaps && !DoAutoCreate && !LowersShips )
            return;

        // The array has one slot for each ordinal from 0 to UnitCapScaleData.LargestOrdinal, and
        // each index is cast straight to UnitCapScaleType below.
        this.scaleAlternatives = new UnitDataScaledStatisticsSet[(int)UnitCapScaleData.LargestOrdinal + 1];
        for ( int i = 0; i < this.scaleAlternatives.Length; i++ )
        {
            UnitCapScaleType Type = (UnitCapScaleType)i;

            UnitDataScaledStatisticsSet NewScaled = new UnitDataScaledStatisticsSet();
            int Diff;
            switch ( Type )
            {
                // Diff is the power of two used for scaling: UltraLow shifts by 3 (×8), Low by 2
                // (×4), Normal by 1 (×2), and High and any other ordinal by 0 (unchanged).
                case UnitCapScaleType.UltraLow: Diff = 3; break;
                case UnitCapScaleType.Low: Diff = 2; break;
                case UnitCapScaleType.Normal: Diff = 1; break;
                case UnitCapScaleType.High: Diff = 0; break;
                default:Diff = 0; break;
            }
            bool Negative = Diff < 0;
            if ( Negative )
                Diff = -Diff;

            //start: copy top stats, which may get adjusted later
            NewScaled.ScaledMetalCost = BaseMetalCost + BaseOtherMetalCost;
            // Base values are copied first, so any group whose flag is off keeps its base stats in
            // every set.
            NewScaled.ScaledEnergyUse = BaseEnergyUse;
            NewScaled.ScaledMaxHealth = BaseMaxHealth;
            NewScaled.ScaledRegenPerSecond = BaseRegenPerSecond;
            NewScaled.ScaledGetsEatenPerSecond = BaseGetsEatenPerSecond;
            NewScaled.ScaledAttackPower = BaseAttackPower;
            NewScaled.ScaledArmorRating = BaseArmorRating;
            NewScaled.ScaledArmorPiercing = BaseArmorPiercing;
            NewScaled.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
            NewScaled.ScaledMunitionsBoostCircularArea = BaseMunitionsBoostCircularArea;
            NewScaled.ScaledShieldBoostCircularArea = BaseShieldBoostCircularArea;
            // The cap scale starts at the raw value of Mat.One, a factor of one, and is shifted
            // later in the opposite direction to the stats.
            NewScaled.ShipCapScaleRawValue = Mat.One.RawValue;
            NewScaled.ScaledAutoCreateAtBuildPointCount = BaseAutoCreateAtBuildPointCount;
            NewScaled.ScaledAbstractedAutoFactoryBuildPointsPerShip = BaseAbstractedAutoFactoryBuildPointsPerShip;
            NewScaled.ScaledAbstractedAutoFactoryMaxShipsQuasiStored = BaseAbstractedAutoFactoryMaxShipsQuasiStored;
            NewScaled.ScaledAbstractedAutoFactoryMinimumShipsForSpawn = BaseAbstractedAutoFactoryMinimumShipsForSpawn;
            NewScaled.ScaledAttackRechargeSeconds = BaseAttackRechargeSeconds;
            NewScaled.ScaledStrength = BaseStrength;
            NewScaled.ScaledStrengthIgnoringMark = BaseStrengthIgnoringMark;
            NewScaled.ScaledNumberThatFitIntoOneStrengthIgnoringMark = BaseNumberThatFitInOneStrengthIgnoringMark;
            //end: copy top stats, which may get adjusted later

            if ( Diff != 0 )
            {
                // The scaling and the clamps below run only when Diff is nonzero, so a High set
                // keeps exactly the base copy.
                if ( Negative )
                {
                    if ( DoScaleShipCaps)
                    {
                        NewScaled.ScaledMetalCost = ( BaseMetalCost >> Diff ) + ( BaseOtherMetalCost >> Diff );
                        NewScaled.ScaledEnergyUse = BaseEnergyUse >> Diff;
                        NewScaled.ScaledMaxHealth = BaseMaxHealth >> Diff;
                        NewScaled.ScaledRegenPerSecond = BaseRegenPerSecond >> Diff;
                        NewScaled.ScaledGetsEatenPerSecond = BaseGetsEatenPerSecond >> Diff;
                        NewScaled.ScaledAttackPower = BaseAttackPower >> Diff;
                        NewScaled.ScaledArmorRating = BaseArmorRating >> Diff;
                        NewScaled.ScaledArmorPiercing = BaseArmorPiercing >> Diff;
                        NewScaled.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation >> Diff;
                        NewScaled.ScaledMunitionsBoostCircularArea = BaseMunitionsBoostCircularArea >> Diff;
                        NewScaled.ScaledShieldBoostCircularArea = BaseShieldBoostCircularArea >> Diff;
                        NewScaled.ShipCapScaleRawValue = Mat.One.RawValue << Diff;
                        NewScaled.ScaledStrength = BaseStrength >> Diff;
                        NewScaled.ScaledStrengthIgnoringMark = BaseStrengthIgnoringMark >> Diff;
                        NewScaled.ScaledNumberThatFitIntoOneStrengthIgnoringMark = BaseNumberThatFitInOneStrengthIgnoringMark << Diff;
                    }
                    if ( DoAutoCreate )
                    {
                        NewScaled.ScaledAutoCreateAtBuildPointCount = BaseAutoCreateAtBuildPointCount >> Diff;

                        NewScaled.ScaledAbstractedAutoFactoryBuildPointsPerShip = BaseAbstractedAutoFactoryBuildPointsPerShip >> Diff;
                        NewScaled.ScaledAbstractedAutoFactoryMaxShipsQuasiStored = BaseAbstractedAutoFactoryMaxShipsQuasiStored << Diff;
                        NewScaled.ScaledAbstractedAutoFactoryMinimumShipsForSpawn = BaseAbstractedAutoFactoryMinimumShipsForSpawn << Diff;
                    }
                    if ( LowersShips )
                    {
                        NewScaled.ScaledAttackRechargeSeconds = this.BaseAttackRechargeSeconds >> Diff;
                        NewScaled.ScaledAttackPower = this.BaseAttackPower >> Diff;
                    }
                }
                else
                {
                    // Left shifts multiply by 2^Diff. For Normal (Diff 1), a base max health of
                    // 1000 becomes 2000 and base strength doubles. The cap scale does the reverse:
                    // Mat.One.RawValue >> 1 is one half, so fewer units are allowed at the larger
                    // size.
                    if ( DoScaleShipCaps )
                    {
                        // Both metal cost parts are shifted and then summed, matching the unscaled
                        // sum BaseMetalCost + BaseOtherMetalCost.
                        NewScaled.ScaledMetalCost = ( BaseMetalCost << Diff ) + ( BaseOtherMetalCost << Diff );
                        NewScaled.ScaledEnergyUse = BaseEnergyUse << Diff;
                        NewScaled.ScaledMaxHealth = BaseMaxHealth << Diff;
                        NewScaled.ScaledRegenPerSecond = BaseRegenPerSecond << Diff;
                        NewScaled.ScaledGetsEatenPerSecond = BaseGetsEatenPerSecond << Diff;
                        NewScaled.ScaledAttackPower = BaseAttackPower << Diff;
                        NewScaled.ScaledArmorRating = BaseArmorRating << Diff;
                        NewScaled.ScaledArmorPiercing = BaseArmorPiercing << Diff;
                        NewScaled.ScaledLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation << Diff;
                        NewScaled.ScaledMunitionsBoostCircularArea = BaseMunitionsBoostCircularArea << Diff;
                        NewScaled.ScaledShieldBoostCircularArea = BaseShieldBoostCircularArea << Diff;
                        NewScaled.ShipCapScaleRawValue = Mat.One.RawValue >> Diff;
                        NewScaled.ScaledStrength = BaseStrength << Diff;
                        NewScaled.ScaledStrengthIgnoringMark = BaseStrengthIgnoringMark << Diff;
                        // Because each unit now carries 2^Diff times the strength, the number of
                        // units that fit into one strength is divided by 2^Diff.
                        NewScaled.ScaledNumberThatFitIntoOneStrengthIgnoringMark = BaseNumberThatFitInOneStrengthIgnoringMark >> Diff;
                    }
                    // Auto-creation uses its own flag, so a unit can scale its build-point
                    // thresholds even when ship-cap scaling is off.
                    if ( DoAutoCreate )
                    {
                        NewScaled.ScaledAutoCreateAtBuildPointCount = BaseAutoCreateAtBuildPointCount << Diff;

                        NewScaled.ScaledAbstractedAutoFactoryBuildPointsPerShip = BaseAbstractedAutoFactoryBuildPointsPerShip << Diff;
                        // Larger build points per ship go with smaller stored maximum and smaller
                        // spawn minimum. For example, a maximum of 8 with Diff 2 becomes 2.
                        NewScaled.ScaledAbstractedAutoFactoryMaxShipsQuasiStored = BaseAbstractedAutoFactoryMaxShipsQuasiStored >> Diff;
                        NewScaled.ScaledAbstractedAutoFactoryMinimumShipsForSpawn = BaseAbstractedAutoFactoryMinimumShipsForSpawn >> Diff;
                    }
                    // Instant-kill shooters scale attack power even without ship-cap scaling,
                    // along with recharge time, which the cap group leaves alone. A recharge of 2
                    // seconds becomes 4 at Normal and 16 at UltraLow. When both flags are set,
                    // this attack power equals the value already written above.
                    if ( LowersShips )
                    {
                        NewScaled.ScaledAttackRechargeSeconds = this.BaseAttackRechargeSeconds << Diff;
                        NewScaled.ScaledAttackPower = this.BaseAttackPower << Diff;
                    }
                }

                //no unit should ever have zero HP or fractional values
                if ( NewScaled.ScaledMaxHealth < 1 )
                    NewScaled.ScaledMaxHealth = 1;
                // Max health and gets-eaten-per-second are floored at 1 whatever their base. The
                // rate, attack, armor, piercing and recharge floors apply only when the base was
                // at least 1, so a base of zero stays zero.
                if ( BaseRegenPerSecond >= 1 && NewScaled.ScaledRegenPerSecond < 1 )
                    NewScaled.ScaledRegenPerSecond = 1;
                if ( NewScaled.ScaledGetsEatenPerSecond < 1 )
                    NewScaled.ScaledGetsEatenPerSecond = 1;
                if ( BaseAttackPower >= 1 && NewScaled.ScaledAttackPower < 1 )
                    NewScaled.ScaledAttackPower = 1;
                if ( BaseArmorRating >= 1 && NewScaled.ScaledArmorRating < 1 )
                    NewScaled.ScaledArmorRating = 1;
                if (BaseArmorPiercing >= 1 && NewScaled.ScaledArmorPiercing < 1)
                    NewScaled.ScaledArmorPiercing = 1;
                // The raw cap scale never drops below 1. For Diff up to 3 it stays far above this
                // floor, since right-shifting Mat.One's raw value by 3 gives one eighth of it.
                if ( NewScaled.ShipCapScaleRawValue < 1 )
                    NewScaled.ShipCapScaleRawValue = 1;
                if ( BaseAttackRechargeSeconds >= 1 && NewScaled.ScaledAttackRechargeSeconds < 1 )
                    NewScaled.ScaledAttackRechargeSeconds = 1;
                // The strength values are floored at raw value 1, the smallest positive
                // fixed-point amount, but only when the base was positive.
                if ( BaseStrength > 0 && NewScaled.ScaledStrength.RawValue < 1 )
                    NewScaled.ScaledStrength.RawValue = 1;
                if ( BaseStrengthIgnoringMark > 0 && NewScaled.ScaledStrengthIgnoringMark.RawValue < 1 )
                    NewScaled.ScaledStrengthIgnoringMark.RawValue = 1;
                if ( BaseNumberThatFitInOneStrengthIgnoringMark > 0 && NewScaled.ScaledNumberThatFitIntoOneStrengthIgnoringMark.RawValue < 1 )
                    NewScaled.ScaledNumberThatFitIntoOneStrengthIgnoringMark.RawValue = 1;
            }

            // Each set is stored at its own ordinal, so lookups index scaleAlternatives by
            // (int)UnitCapScaleType.
            this.scaleAlternatives[i] = NewScaled;
        }
    }

    //This is for the player types only.
    //Types using the same close zoom image share the same animator.
    private void InitializePlayerTypeAnimator( string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount )
    {
        // Defaults: the far zoom image does not rotate, its rotation offset is zero, and the
        // animation does not loop.
        InitializePlayerTypeAnimator( FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false );
    }
    private void InitializePlayerTypeAnimator( string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset )
    {
        InitializePlayerTypeAnimator( FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, false );
    }
    private void InitializePlayerTypeAnimator( string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffset, bool IsAnimationLooping )
    {
        // An animator already registered for this close zoom image is reused outright. Otherwise
        // one is built from the folder "Ships/" followed by the close zoom type name and a slash.
        if ( ForegroundObject.TypeAnimators.ContainsKey( this.LoadedCloseZoomImageType ) )
            this.Animator = ForegroundObject.TypeAnimators[this.LoadedCloseZoomImageType];
        else
            this.InitializeAnimator( "Ships/" + this.LoadedCloseZoomImageType + "/", FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffset, IsAnimationLooping );
    }
    //This is for all types, player and AI
    private void InitializeAnimator( string BaseImageName )
    {
        // Defaults: no far zoom image name, one animation frame, no skip count, no rotation and no
        // looping. Overloads with fewer arguments all funnel into the seven-argument overload,
        // which applies the per-type color mask rules.
        InitializeAnimator( BaseImageName, string.Empty, 1, 0, false, Mat.Zero, false );
    }
    private void InitializeAnimator( string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount )
    {
        InitializeAnimator( BaseImageName, string.Empty, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false );
    }
    private void InitializeAnimator( string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount )
    {
        InitializeAnimator( BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false );
    }
    //This is for all types, player and AI
    private void LoadStaticImagesIfNotLoadedAndInitialize( string BaseImageFolder, string FarZoomImageName, int BaseImageSideLength, bool HasColorMask, int FarZoomImageSideLength, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadius, bool IncludeBuyImages, bool IncludeTechImages )
    {
        // An empty folder is logged with this type and returns before any image is loaded or any
        // animator is set.
        if ( BaseImageFolder == string.Empty )
        {
            ZenmevelDebugging.ZenmevelDebugLog( "Blank image!" + this.Type, Verbosity.Displayed );
            return;
        }
        // Images normally load under this type's AssociatedExpansion. The one listed base folder
        // and the one listed far zoom name are loaded under Expansion.None instead, each
        // independently.
        Expansion ExpansionToAssumeFor = this.AssociatedExpansion;
        switch ( BaseImageFolder )
        {
            case "Ships/HitmanMissileModuleV/": ExpansionToAssumeFor = Expansion.None; break;
        }
        Expansion ExpansionToAssumeFor_FZ = this.AssociatedExpansion;
        switch ( FarZoomImageName )
        {
            case "GalaxyView/Module": ExpansionToAssumeFor_FZ = Expansion.None; break;
        }

        // The close zoom image is the folder name followed by "1", and its color mask sits in the
        // same folder under "ColorMask". Both use clamp wrapping at BaseImageSideLength.
        string ImageName = BaseImageFolder + "1";
        Game.Instance.LoadImage( ImageName, BaseImageSideLength, (int)ExpansionToAssumeFor, UnityEngine.TextureWrapMode.Clamp );
        if ( HasColorMask )
        {
            string ColorMaskName = BaseImageFolder + "ColorMask";
            Game.Instance.LoadImage( ColorMaskName, BaseImageSideLength, (int)ExpansionToAssumeFor, UnityEngine.TextureWrapMode.Clamp );
        }
        Game.Instance.LoadShipIcon( FarZoomImageName, FarZoomImageSideLength, (int)ExpansionToAssumeFor_FZ );
        // This call goes straight to the eight-argument overload with one frame, skip count 1 and
        // no looping. HasColorMask is passed through unchanged, bypassing the per-type color mask
        // overrides in the seven-argument overload.
        InitializeAnimator( BaseImageFolder, FarZoomImageName, 1, 1, FarZoomImageRotates, FarZoomImageRotationOffsetRadius, false, HasColorMask );

        if ( IncludeBuyImages )
        {
            // BuyText is filled only when empty. It takes the close zoom type's name unless that
            // is None, then falls back to this type's own name, and the image "Buy/" followed by
            // that text is loaded at 64 pixels.
            if ( this.BuyText == string.Empty )
            {
                if ( this.LoadedCloseZoomImageType != ForegroundObjectType.None )
                    this.BuyText = this.LoadedCloseZoomImageType.ToString();
                else
                    this.BuyText = this.Type.ToString();
            }
            Game.Instance.LoadImage( "Buy/" + this.BuyText, 64, (int)this.AssociatedExpansion, UnityEngine.TextureWrapMode.Clamp );
        }

        // The tech image name is "Tech/Unlock" followed by the current BuyText, loaded at 64
        // pixels under the type's own expansion.
        if ( IncludeTechImages )
            Game.Instance.LoadImage( "Tech/Unlock" + this.BuyText, 64, (int)this.AssociatedExpansion, UnityEngine.TextureWrapMode.Clamp );
    }
    /// <summary>
    /// Starts from this type's LoadColorMask field and forces it false for the listed object types
    /// and ship types, then passes everything on. Either switch on its own is enough to disable the
    /// mask.
    /// </summary>
    private void InitializeAnimator( string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping )
    {
        bool LoadColorMask = this.LoadColorMask;
        switch ( this.Type )
        {
            case ForegroundObjectType.Reptite:
            case ForegroundObjectType.Pysite:
            case ForegroundObjectType.Xampite:
            case ForegroundObjectType.Ebonite:
            case ForegroundObjectType.Adamantite:
            case ForegroundObjectType.Titanite:
            case ForegroundObjectType.CoreShieldGeneratorGroupAPrime:
            case ForegroundObjectType.CoreShieldGeneratorGroupBSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupCSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupDSecondary:
            case ForegroundObjectType.CoreShieldGeneratorGroupESecondary:
            case ForegroundObjectType.ForcefieldModule:
            case ForegroundObjectType.ForcefieldModuleII:
            case ForegroundObjectType.ForcefieldModuleIII:
            case ForegroundObjectType.ForcefieldModuleIV:
            case ForegroundObjectType.WormholeAI:
                LoadColorMask = false; break;
        }
        switch ( this.ShipType )
        {
            case ShipType.WormholeGuardPost:
            case ShipType.AISentinel:
            case ShipType.Command_Post:
            case ShipType.Guardian:
            case ShipType.AIBeachhead:
                LoadColorMask = false; break;
        }
        //Then we just pass it on
        this.InitializeAnimator( BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffsetRadians, IsAnimationLooping, LoadColorMask );
    }
    /// <summary>
    /// Does all the real setup. If this type already has an animator it returns at once, so the
    /// first assignment wins and an animator is never replaced.
    /// </summary>
    private void InitializeAnimator( string BaseImageName, string FarZoomImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping, bool LoadColorMask )
    {
        if ( this.Animator != null )//we want to avoid setting it if it's already been set by something else, we don't want multiple references
            return;
        if ( ForegroundObject.TypeAnimators.ContainsKey( this.LoadedCloseZoomImageType ) )
            this.Animator = ForegroundObject.TypeAnimators[this.LoadedCloseZoomImageType]; //types sharing a close zoom image reference the same animator
        else
        {
            // A new animator is registered in TypeAnimators before it is configured, so every
            // later type with the same close zoom image gets this same instance and its settings.
            this.Animator = new ForegroundObjectAnimator( this.LoadedCloseZoomImageType );
            this.Animator.IsTypeBasedAnimator = true;
            ForegroundObject.TypeAnimators[this.LoadedCloseZoomImageType] = this.Animator;

            this.Animator.BaseImageName = BaseImageName;
            this.Animator.FarZoomImageName = FarZoomImageName;
            this.Animator.MaxAnimationIndex = MaxAnimationIndex;
            this.Animator.MaxAnimationSkipCount = MaxAnimationSkipCount;
            this.Animator.FarZoomImageRotates = FarZoomImageRotates;
            this.Animator.FarZoomImageRotationOffsetRadians = FarZoomImageRotationOffsetRadians;
            // The rotation offset is stored in both radians and degrees, and the degrees value is
            // derived here so the two always match.
            this.Animator.FarZoomImageRotationOffsetDegrees = Mat.RadiansToDegrees(FarZoomImageRotationOffsetRadians);
            this.Animator.IsAnimationLooping = IsAnimationLooping;
            // The resolved mask choice is written back to the field only when a new animator is
            // created. A reused animator keeps the choice made by the type that created it.
            this.LoadColorMask = LoadColorMask;

            this.Animator.InitializeImages( this.LoadColorMask, false, true );

            // Outside UI-less mode, a missing far zoom image after image initialization is an
            // error and stops loading with an exception naming the type.
            if ( !Game.IsUILess && this.Animator.FarZoomImage == null )
                throw new Exception( "No far zoom image set for " + this.Type + "!" );
        }
    }
    /// <summary>
    /// Chooses the far zoom circle in priority order. An explicit FarZoomCircleSize above zero is
    /// used as given; otherwise a far zoom image larger than 32 gives size 30; otherwise
    /// half-height types get 10 and all others get 20. For example, size 0 with a 64-pixel image
    /// gives Circle.Sizes[30]. Without an animator the image test is skipped.
    /// </summary>
    public void SetFarZoomCircle()
    {
        if ( this.FarZoomCircleSize > 0 )
            this.FarZoomCircle = Circle.Sizes[this.FarZoomCircleSize];
        else if ( this.Animator != null && this.Animator.FarZoomImage != null && this.Animator.FarZoomImage.DesiredImageSize > 32 )
            this.FarZoomCircle = Circle.Sizes[30];
        else if ( this.IsHalfHeightFarZoom )
            this.FarZoomCircle = Circle.Sizes[10];
        else
            this.FarZoomCircle = Circle.Sizes[20];
    }
}

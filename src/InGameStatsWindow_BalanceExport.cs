/*
 * Adds four pieces of behaviour to the stats window. The first is click-to-sort ordering for the
 * military, economy, technology and ships-by-player grids. The second is a CSV export of balance
 * figures for the rows in referencePossibleOpponentsData. The third is paging for those reference
 * rows, and the last is a request to open the journal tab. The export reads each row's prototype
 * from DatabaseContent.FgPrototypes and writes one comma-separated line per unit. Alongside the
 * line it builds a pick-cost score by feeding stats through GetPickCostForStatValue, using
 * GetBalanceCategoryForDPSVs to turn hull types into categories. UpdateReferencePagingInfo
 * recalculates the page count and then calls UpdatePagingAfterPageChange, which refreshes the
 * label and flags the reference display for a redraw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Toggles or promotes one sort column in the military sorter list; the list is ordered by
    /// priority, with index 0 as the primary sort. If the ascending comparer is already first, the
    /// descending one replaces it; in every other case, including an empty list, the ascending one
    /// goes to the front. For example, [A_asc, B_asc] becomes [A_desc, B_asc] on a click of A, and
    /// a second click gives [A_asc, B_desc... no, [A_asc, B_asc] again. [B_asc, A_desc] becomes
    /// [A_asc, B_asc].
    /// </summary>
    private void UpdateComparerList( StatsMilitaryLineItemComparer matchingAscendingComparer,
                                     StatsMilitaryLineItemComparer matchingDescendingComparer )
    {
        Boolean isAdding = true;
        //If we're not currently sorting by this, then we are clearly adding, not deleting it
        if ( this.statsMilitarySorters.Count > 0 )
        {
            // Only the ascending comparer at the front counts as "currently sorted by this". A
            // descending comparer at the front therefore flips back to ascending.
            isAdding = this.statsMilitarySorters[0] != matchingAscendingComparer;
            //either way, remove this one from the list, because we're only going to leave it once
            for ( Int32 i = 0; i < this.statsMilitarySorters.Count; i++ )
            {
                StatsMilitaryLineItemComparer comparer = this.statsMilitarySorters[i];
                if ( comparer == matchingAscendingComparer ||
                     comparer == matchingDescendingComparer )
                {
                    // Only the first match is removed. The list stays free of duplicates only if
                    // it held at most one comparer of this pair before the call.
                    this.statsMilitarySorters.RemoveAt( i );
                    break;
                }
            }
        }

        //if we're adding, then we want this guy on TOP
        if ( isAdding )
            this.statsMilitarySorters.Insert( 0, matchingAscendingComparer );
        else
            this.statsMilitarySorters.Insert( 0, matchingDescendingComparer );


        // Sets the last-update second to -1, which no game second equals, so the grid's timestamp
        // no longer looks current after a sort change. The forced-update flag is cleared at the
        // same step.
        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }
    /// <summary>
    /// Uses the same toggle-and-promote logic as the military overload, applied to the economy
    /// sorter list.
    /// </summary>
    private void UpdateComparerList( StatsEconomyLineItemComparer matchingAscendingComparer,
                                 StatsEconomyLineItemComparer matchingDescendingComparer )
    {
        Boolean isAdding = true;
        //If we're not currently sorting by this, then we are clearly adding, not deleting it
        if ( this.statsEconomySorters.Count > 0 )
        {
            isAdding = this.statsEconomySorters[0] != matchingAscendingComparer;
            //either way, remove this one from the list, because we're only going to leave it once
            for ( Int32 i = 0; i < this.statsEconomySorters.Count; i++ )
            {
                StatsEconomyLineItemComparer comparer = this.statsEconomySorters[i];
                if ( comparer == matchingAscendingComparer ||
                     comparer == matchingDescendingComparer )
                {
                    this.statsEconomySorters.RemoveAt( i );
                    break;
                }
            }
        }

        //if we're adding, then we want this guy on TOP
        if ( isAdding )
            this.statsEconomySorters.Insert( 0, matchingAscendingComparer );
        else
            this.statsEconomySorters.Insert( 0, matchingDescendingComparer );


        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }

    /// <summary>
    /// Uses the same toggle-and-promote logic, applied to the technology sorter list.
    /// </summary>
    private void UpdateComparerList( StatsTechnologyLineItemComparer matchingAscendingComparer,
                                     StatsTechnologyLineItemComparer matchingDescendingComparer )
    {
        Boolean isAdding = true;
        //If we're not currently sorting by this, then we are clearly adding, not deleting it
        if ( this.statsTechnologySorters.Count > 0 )
        {
            isAdding = this.statsTechnologySorters[0] != matchingAscendingComparer;
            //either way, remove this one from the list, because we're only going to leave it once
            for ( Int32 i = 0; i < this.statsTechnologySorters.Count; i++ )
            {
                StatsTechnologyLineItemComparer comparer = this.statsTechnologySorters[i];
                if ( comparer == matchingAscendingComparer ||
                     comparer == matchingDescendingComparer )
                {
                    this.statsTechnologySorters.RemoveAt( i );
                    break;
                }
            }
        }

        //if we're adding, then we want this guy on TOP
        if ( isAdding )
            this.statsTechnologySorters.Insert( 0, matchingAscendingComparer );
        else
            this.statsTechnologySorters.Insert( 0, matchingDescendingComparer );


        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }
    /// <summary>
    /// Uses the same toggle-and-promote logic, applied to the ships-by-player sorter list.
    /// </summary>
    private void UpdateComparerList( StatsShipsByPlayerLineItemComparer matchingAscendingComparer,
                                 StatsShipsByPlayerLineItemComparer matchingDescendingComparer )
    {
        Boolean isAdding = true;
        //If we're not currently sorting by this, then we are clearly adding, not deleting it
        if ( this.statsShipsByPlayerSorters.Count > 0 )
        {
            isAdding = this.statsShipsByPlayerSorters[0] != matchingAscendingComparer;
            //either way, remove this one from the list, because we're only going to leave it once
            for ( Int32 i = 0; i < this.statsShipsByPlayerSorters.Count; i++ )
            {
                StatsShipsByPlayerLineItemComparer comparer = this.statsShipsByPlayerSorters[i];
                if ( comparer == matchingAscendingComparer ||
                     comparer == matchingDescendingComparer )
                {
                    this.statsShipsByPlayerSorters.RemoveAt( i );
                    break;
                }
            }
        }

        //if we're adding, then we want this guy on TOP
        if ( isAdding )
            this.statsShipsByPlayerSorters.Insert( 0, matchingAscendingComparer );
        else
            this.statsShipsByPlayerSorters.Insert( 0, matchingDescendingComparer );


        this.gameSecondOfLastLiveDataGridUpdate = -1;
        this.forceUpdateOfDataGrid = false;
    }


    /// <summary>
    /// Builds one CSV text in memory from a header row plus one row per reference opponent whose
    /// prototype exists, then writes it out in a single call at the end. It returns without writing
    /// anything when the reference list is null or empty.
    /// </summary>
    public void ExportBalanceStatisticsForSelectedSet()
    {
        if ( this.referencePossibleOpponentsData == null ||
             this.referencePossibleOpponentsData.Count <= 0 )
            return; //abort

        StringBuilder sb = new StringBuilder();

        // The header has 35 column names, and each data row appends 35 values in the same order,
        // so adding or moving a column means changing both places together. The value written
        // under "OrderAdded" is the numeric enum value of the object type.
        sb.Append( "OrderAdded" );
        sb.Append( ',' ).Append( "ObjectType" );
        sb.Append( ',' ).Append( "ShortName" );
        sb.Append( ',' ).Append( "WaveName" );
        sb.Append( ',' ).Append( "MarkLevel" );
        sb.Append( ',' ).Append( "EventAttackSubTier" );
        sb.Append( ',' ).Append( "EventAttackTier" );
        sb.Append( ',' ).Append( "EventAttackCost" );
        sb.Append( ',' ).Append( "MetalCost" );
        sb.Append( ',' ).Append( "SalvageValue" );
        sb.Append( ',' ).Append( "RelativeStrength" );
        sb.Append( ',' ).Append( "RelativeStrengthComputationType" );
        sb.Append( ',' ).Append( "HullType" );
        sb.Append( ',' ).Append( "CapHealth" );
        sb.Append( ',' ).Append( "Armor" );
        sb.Append( ',' ).Append( "MovementSpeed" );
        sb.Append( ',' ).Append( "CapMetalCost" );
        sb.Append( ',' ).Append( "CapEnergyCost" );
        sb.Append( ',' ).Append( "AttackRange" );
        sb.Append( ',' ).Append( "ArmorPiercing" );
        sb.Append( ',' ).Append( "BaseShotPower" );
        sb.Append( ',' ).Append( "MinimumSpecialMultiplier" );
        sb.Append( ',' ).Append( "TargetsHitPerShot" );
        sb.Append( ',' ).Append( "ShotsPerSalvo" );
        sb.Append( ',' ).Append( "SecondsPerSalvo" );
        sb.Append( ',' ).Append( "ShipCap" );
        sb.Append( ',' ).Append( "BaseDPS" );
        sb.Append( ',' ).Append( "HighestBonus" );
        sb.Append( ',' ).Append( "BonusesSame?" );
        sb.Append( ',' ).Append( "BonusNames" );
        sb.Append( ',' ).Append( "MaximumSpecialMultiplier" );
        sb.Append( ',' ).Append( "MaxDPS" );
        sb.Append( ',' ).Append( "ShipRadius" );
        sb.Append( ',' ).Append( "CounterShooterRadius" );
        sb.Append( ',' ).Append( "MountableModuleTypes" );

        ForegroundUnitType u;
        ReferenceCombatMatchupLineItem line;
        Int32 effectiveShipCap, v, pickCost;
        FInt modifiedBaseDPS;
        FInt bonus;
        Int32 dpsvsScore;
        List< HullType > bonuses = new List< HullType >();
        Int32 unitIndex = 5;
        for ( Int32 k = 0; k < this.referencePossibleOpponentsData.Count; k++ )
        {
            line = this.referencePossibleOpponentsData[k];

            // Entries with no prototype are skipped before the line break is appended, so they
            // leave no blank row in the file.
            if ( DatabaseContent.FgPrototypes[ (Int32)line.OpponentType ] == null )
                continue;

            sb.AppendLine();

            //begin
            u = DatabaseContent.FgPrototypes[ (Int32)line.OpponentType ].UnitData;

            // The effective ship cap is the multiplier that turns per-ship stats into the "Cap"
            // columns and into the DPS figures below.
            effectiveShipCap = u.GetEffectiveShipCap( null, true );

            pickCost = 0;

            switch ( u.Immutable.Type )
            {
                case ForegroundObjectType.SpaceTank:
                case ForegroundObjectType.Parasite:
                case ForegroundObjectType.LazerGatling:
                case ForegroundObjectType.Fighter:
                case ForegroundObjectType.Raider:
                case ForegroundObjectType.LightStarship:
                case ForegroundObjectType.ArmorShip:
                case ForegroundObjectType.AntiArmorShip:
                case ForegroundObjectType.MLRS:
                case ForegroundObjectType.MLRSTurret:
                case ForegroundObjectType.Raptor:
                case ForegroundObjectType.BulletproofFighter:
                case ForegroundObjectType.Infiltrator:
                case ForegroundObjectType.Spider:
                case ForegroundObjectType.LazerTurret:
                case ForegroundObjectType.MicroFighter:
                case ForegroundObjectType.Turret:
                case ForegroundObjectType.MissileShip:
                case ForegroundObjectType.Bomber:
                case ForegroundObjectType.Sniper:
                case ForegroundObjectType.RaidStarship:
                case ForegroundObjectType.MissileTurret:
                case ForegroundObjectType.AutocannonMinipod:
                case ForegroundObjectType.SpacePlane:
                case ForegroundObjectType.ShieldBearer:
                case ForegroundObjectType.DeflectorDrone:
                case ForegroundObjectType.TeleportRaider:
                case ForegroundObjectType.TeleportBattleStation:
                case ForegroundObjectType.EtherJet:
                case ForegroundObjectType.EyeBot:
                case ForegroundObjectType.MunitionsBooster:
                case ForegroundObjectType.BomberStarship:
                case ForegroundObjectType.LeechStarship:
                case ForegroundObjectType.Dreadnought:
                case ForegroundObjectType.ZenithBombardment:
                case ForegroundObjectType.ZenithElectricBomber:
                case ForegroundObjectType.SentinelFrigate:
                case ForegroundObjectType.ZenithMirror:
                case ForegroundObjectType.ZenithParalyzer:
                case ForegroundObjectType.ShieldBooster:
                case ForegroundObjectType.ZenithChameleon:
                case ForegroundObjectType.ZenithPolarizer:
                case ForegroundObjectType.ImpulseReactionEmitter:
                case ForegroundObjectType.AcidSprayer:
                case ForegroundObjectType.AIRaidStarship:
                case ForegroundObjectType.FlakTurret:
                case ForegroundObjectType.YounglingCommando:
                case ForegroundObjectType.YounglingTiger:
                case ForegroundObjectType.YounglingVulture:
                case ForegroundObjectType.YounglingWeasel:
                case ForegroundObjectType.SpireStealthBattleship:
                case ForegroundObjectType.SpireArmorRotter:
                case ForegroundObjectType.SpireGravityDrain:
                case ForegroundObjectType.SpireGravityRipper:
                case ForegroundObjectType.SpireTeleportingLeech:
                case ForegroundObjectType.SpireTractorPlatform:
                    break;
            }

            // 1. ObjectType
            // 2. WaveName

            sb.Append( (Int32)u.Immutable.Type );
            sb.Append( ',' ).Append( u.Immutable.Type.ToString() );
            sb.Append( ',' ).Append( u.Immutable.ShortName );
            sb.Append( ',' ).Append( u.Immutable.WaveName );

            // The mark level is always written. Units flagged as not eligible instead get three
            // empty cells, which keeps the following columns aligned with the header.
            sb.Append( "," ).Append( u.Immutable.ShipLevel );
            if ( u.Immutable.IsNotEligibleForExosDespiteHavingAnEventAttackTier )
            {
                sb.Append( "," ).Append( string.Empty );
                sb.Append( "," ).Append( string.Empty );
                sb.Append( "," ).Append( string.Empty );
            }
            else
            {
                sb.Append( "," ).Append( u.Immutable.EventAttackSubTier );
                sb.Append( "," ).Append( u.Immutable.EventAttackTier );
                // The reference cost for the unit's tier and sub-tier pair is looked up through
                // EventAttackLogic rather than stored on the unit.
                sb.Append( "," ).Append( EventAttackLogic.GetReferenceCostForTier( u.Immutable.EventAttackTier,
                                                                               u.Immutable.EventAttackSubTier ) );
            }

            // 3. MetalCost
            sb.Append( "," ).Append( u.MetalCost );

            // 4. SalvageValue
            sb.Append( "," ).Append( u.SalvageValue );

            // 5. RelativeStrength
            sb.Append( "," ).Append( u.Strength.ToDoubleNonSim().ToString( "0.####" ) );

            // 6. RelativeStrengthComputationType
            sb.Append( ',' ).Append( u.Immutable.StrengthComputationType.ToString() );

            // 7. HullType
            sb.Append( "," ).Append( u.Immutable.HullType.ToString() );

            // The full-cap health feeds the pick cost. For example, 50,000 health with a cap of
            // 200 gives 10,000,000, which lands in the 8,750,000 tier and scores 0.
            v = u.MaxHealth * effectiveShipCap;
            sb.Append( ',' ).Append( v );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.CapHealth, v );

            v = u.ArmorRating;
            sb.Append( ',' ).Append( v );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.ArmorRating, v );

            v = u.MoveSpeed;
            sb.Append( ',' ).Append( v );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.MoveSpeed, v );

            v = u.MetalCost * effectiveShipCap;
            sb.Append( ',' ).Append( v );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.CapMetalCost, v );

            // The CSV shows the undoubled energy. The doubling below affects only the pick cost.
            v = u.EnergyUse * effectiveShipCap;
            sb.Append( ',' ).Append( v );
            // Level-1 fighters, bombers, cruisers and ship types marked in BonusShipTypeDictionary
            // have their energy doubled (shift left by one) before scoring. For example, 6,000
            // becomes 12,000, and the score falls from 6 to 0.
            if ( u.Immutable.ShipLevel == 1 )
            {
                if ( u.Immutable.ShipType == ShipType.Fighter || u.Immutable.ShipType == ShipType.Bomber ||
                     u.Immutable.ShipType == ShipType.Cruiser || DatabaseContent.BonusShipTypeDictionary[(Int32)u.Immutable.ShipType] )
                    v = v << 1; //double it
            }
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.CapEnergyCost, v );

            v = u.Immutable.AttackRange;
            sb.Append( ',' ).Append( v );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.AttackRange, v );

            v = u.ArmorPiercing;
            sb.Append( ',' ).Append( v );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.ArmorPiercing, v );

            // Base attack power and the minimum multiplier are written as raw values and do not
            // contribute to the pick cost.
            sb.Append( ',' ).Append( u.Immutable.BaseAttackPower );
            sb.Append( ',' ).Append( u.Immutable.MinimumAttackMultiplier );

            Int32 shotsInSalvo;
            Int32 numberOfEscalations;
            ForegroundObjectType secondaryType;
            Int32 numberOfSecondaryShots;
            // Unpacks the shot type into the salvo size, the number of escalations, and the
            // secondary shot data. Only the escalation count is used below.
            ForegroundUnitTypeImmutable.GetShotTypeData( u.Immutable.ShotType, out shotsInSalvo, out numberOfEscalations,
                                                         out secondaryType, out numberOfSecondaryShots );

            // Targets hit per shot follow a fixed order of precedence. An explicit
            // MaximumTargetsHit wins first; otherwise escalations plus one (3 escalations gives
            // 4). Otherwise, for explosion-equals-death units, secondary shots plus one, or 200
            // when there are none. If no rule applies, the value stays 1.
            Int32 targetsHitPerShot = 1;
            if ( u.Immutable.MaximumTargetsHit != 0 )
                targetsHitPerShot = u.Immutable.MaximumTargetsHit;
            else if ( numberOfEscalations > 0 )
                targetsHitPerShot = 1 + numberOfEscalations;
            else if ( u.Immutable.ExplosionsEqualsDeath )
            {
                if ( u.Immutable.GetEffectiveNumberOfSecondaryShots( Mat.Zero, 0 ) > 0 )
                    targetsHitPerShot = 1 + u.Immutable.GetEffectiveNumberOfSecondaryShots( Mat.Zero, 0 );
                else
                    targetsHitPerShot = 200;
            }

            // Shots per salvo are 1 plus the secondary shots, for units that are not
            // explosion-equals-death and have any. Otherwise a beam width other than 1 replaces
            // the value outright, so a width of 3 gives 3.
            Int32 shotsInBurst = 1;
            //if ExplosionsEqualsDeath, we can default to 1, because the numbers are going to be variable.
            if ( !u.Immutable.ExplosionsEqualsDeath &&
                 u.Immutable.GetEffectiveNumberOfSecondaryShots( Mat.Zero, 0 ) != 0 )
                shotsInBurst = shotsInBurst + u.Immutable.GetEffectiveNumberOfSecondaryShots( Mat.Zero, 0 );
            else if ( u.Immutable.BeamWeaponWidthInBeams != 1 )
                shotsInBurst = u.Immutable.BeamWeaponWidthInBeams;

            sb.Append( ',' ).Append( targetsHitPerShot );
            sb.Append( ',' ).Append( shotsInBurst );

            // The unit's stored recharge seconds go in the SecondsPerSalvo column, while the DPS
            // below divides by u.AttackRechargeSeconds instead.
            sb.Append( ',' ).Append( u.Immutable.BaseAttackRechargeSeconds );

            sb.Append( ',' ).Append( effectiveShipCap );

            // Full-cap DPS is attack power × cap × shots per salvo × targets per shot ÷ recharge
            // seconds, computed in FInt. For example, 100 × 50 × 1 × 1 ÷ 2 gives 2,500. A recharge
            // of zero skips the division and leaves the per-salvo total.
            modifiedBaseDPS = u.AttackPower * effectiveShipCap;
            modifiedBaseDPS *= shotsInBurst;
            modifiedBaseDPS *= targetsHitPerShot;
            if ( u.AttackRechargeSeconds != 0 )
                modifiedBaseDPS /= u.AttackRechargeSeconds;

            // The highest bonus starts at 1, so it never reports less than 1 even when every hull
            // bonus is lower. The value -1 in sameBonus means no non-1 bonus has been seen yet.
            bonus = Mat.One;
            bonuses.Clear();
            FInt sameBonus = Mat.NegativeOne;
            Boolean isSame = true;
            // Walks hull type values from Scout up to integer 16. Each value is read from
            // AttackAgainstHullTypeBonuses at its integer index, so that array needs at least 17
            // entries.
            for ( HullType ht = HullType.Scout; (Int32)ht < 17; ht++ )
            {
                FInt hullBonus = u.Immutable.AttackAgainstHullTypeBonuses[ (Int32)ht ];
                if ( bonus < hullBonus )
                    bonus = hullBonus;
                // Each hull's bonus is scored at ten times its value. A 2.5 bonus gives 25, which
                // scores the hull's fixed amount; any bonus of 1.0 or less (10 or below) scores 0.
                dpsvsScore = ( hullBonus * 10 ).IntValue;
                v = ( modifiedBaseDPS * hullBonus ).IntValue;
                pickCost = pickCost + GetPickCostForStatValue( GetBalanceCategoryForDPSVs( ht ), dpsvsScore );
                // Only bonuses above 1 are listed by name, but any bonus that differs from 1
                // counts for the "same" check. A unit with one 0.5 and one 2.0 bonus is therefore
                // FALSE, and a unit with all bonuses at 1 stays TRUE.
                if ( hullBonus > Mat.One )
                    bonuses.Add( ht );

                if ( hullBonus != Mat.One )
                {
                    if ( sameBonus == Mat.NegativeOne )
                        sameBonus = hullBonus;
                    else if ( sameBonus != hullBonus )
                        isSame = false;
                }
            }


            // The pick-cost base DPS is divided by 3 for turrets. The CSV column instead writes
            // the undivided DPS times the minimum attack multiplier.
            Int32 baseDPS = modifiedBaseDPS.IntValue;
            if ( u.Immutable.IsTurret ) //to be consistent with what we show the players
                baseDPS = baseDPS / 3;
            sb.Append( ',' ).Append( ( modifiedBaseDPS * u.Immutable.MinimumAttackMultiplier ).IntValue );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.BaseDamage, baseDPS );

            // The highest bonus is scored at ten times its value as well. For example, 3.0 gives
            // 30, which falls in the 28 tier and scores 20.
            sb.Append( ',' ).Append( bonus.ReadableString );
            pickCost = pickCost + GetPickCostForStatValue( BalanceCategory.HighestBonus, ( bonus * 10 ).IntValue );

            sb.Append( ',' );
            if ( isSame )
                sb.Append( "TRUE" );
            else
                sb.Append( "FALSE" );

            // Bonus hull names are sorted by enum value and joined with ';'. A comma inside the
            // cell would split it into extra CSV columns.
            bonuses.Sort();
            sb.Append( ',' );
            for ( Int32 i = 0; i < bonuses.Count; i++ )
            {
                if ( i > 0 )
                    sb.Append( ';' );
                sb.Append( bonuses[i].ToString() );
            }

            FInt allowedBonus = GetAllowedBonusForBaseDPS( baseDPS );
            sb.Append( ',' ).Append( u.Immutable.MaximumAttackMultiplier );

            // MaxDPS multiplies the full-cap DPS by both the highest hull bonus and the maximum
            // attack multiplier.
            sb.Append( ',' ).Append( ( modifiedBaseDPS * bonus * u.Immutable.MaximumAttackMultiplier ).IntValue );

            //define the budget we'll use to test this unit
            string balanceTypeName;
            Int32 targetBudget = GetBudgetAndNameForBalanceType( u, out balanceTypeName );

            sb.Append( ',' ).Append( u.Immutable.LoneUnitRadius );
            sb.Append( ',' ).Append( u.Immutable.CounterShooterRadius );
            sb.Append( ',' );
            // A unit with a null or empty attachment point array is written as "None".
            if ( u.Immutable.ShipAttachmentPoints == null ||
                 u.Immutable.ShipAttachmentPoints.Length == 0 )
                sb.Append( "None" );
            else
            {
                // Collects every allowed module type across all attachment points. Each type is
                // listed once, in first-seen order, and the types are joined with '|' so the cell
                // contains no commas.
                Boolean isFirst = true;
                List< ForegroundObjectType > alreadyDone = new List< ForegroundObjectType >();
                for ( Int32 i = 0; i < u.Immutable.ShipAttachmentPoints.Length; i++ )
                {
                    ShipAttachmentPoint sap = u.Immutable.ShipAttachmentPoints[i];
                    for ( Int32 j = 0; j < sap.AllowedObjectTypes.Length; j++ )
                    {
                        ForegroundObjectType fgot = sap.AllowedObjectTypes[j];
                        if ( alreadyDone.Contains( fgot ) ) continue;
                        alreadyDone.Add( fgot );
                        if ( isFirst )
                            isFirst = false;
                        else
                            sb.Append( '|' );
                        sb.Append( fgot.ToString() );
                    }
                }
            }

            unitIndex++;
        }

        // The whole file is written in one call, only after every row has been built. If every
        // prototype was null, the file holds just the header.
        Configuration.WriteToInfoFile( "ReferenceWindowBalanceStatisticsExport.csv", sb.ToString() );
    }

    /// <summary>
    /// Maps a raw stat to a score by testing thresholds from highest to lowest and returning the
    /// first one that matches. Higher health, armor, speed, range and piercing raise the score,
    /// while higher metal or energy cost lowers it. Categories without a case, including None, fall
    /// through to 0.
    /// </summary>
    private static Int32 GetPickCostForStatValue( BalanceCategory BalanceCategory, Int32 StatValue )
    {
        switch ( BalanceCategory )
        {
            case BalanceCategory.CapHealth:
                // The thresholds apply to full-cap health. For example, 13,000,000 matches the
                // 12,500,000 tier and scores 5, and anything under 6,250,000 scores -10.
                if ( StatValue >= 27500000 ) return 20;
                if ( StatValue >= 22500000 ) return 15;
                if ( StatValue >= 17500000 ) return 10;
                if ( StatValue >= 12500000 ) return 5;
                if ( StatValue >= 8750000 ) return 0;
                if ( StatValue >= 6250000 ) return -5;
                return -10;

            case BalanceCategory.ArmorRating:
                if ( StatValue >= 775 ) return 15;
                if ( StatValue >= 525 ) return 12;
                if ( StatValue >= 375 ) return 9;
                if ( StatValue >= 225 ) return 6;
                // Any armor from 1 to 224 scores 3; only zero or negative armor scores 0.
                if ( StatValue >= 1 ) return 3;
                return 0;

            case BalanceCategory.MoveSpeed:
                if ( StatValue >= 125 ) return 15;
                if ( StatValue >= 85 ) return 12;
                if ( StatValue >= 62 ) return 9;
                if ( StatValue >= 46 ) return 6;
                if ( StatValue >= 30 ) return 3;
                if ( StatValue >= 17 ) return 0;
                return -3;

            case BalanceCategory.CapMetalCost:
                // Full-cap metal cost works in reverse. For example, 60,000 falls in the 50,000
                // tier and scores 5, while anything under 6,000 earns the top score of 25.
                if ( StatValue >= 350000 ) return -18;
                if ( StatValue >= 250000 ) return -15;
                if ( StatValue >= 180000 ) return -12;
                if ( StatValue >= 140000 ) return -9;
                if ( StatValue >= 110000 ) return -6;
                if ( StatValue >= 90000 ) return -3;
                if ( StatValue >= 70000 ) return 0;
                if ( StatValue >= 50000 ) return 5;
                if ( StatValue >= 30000 ) return 10;
                if ( StatValue >= 9000 ) return 15;
                if ( StatValue >= 6000 ) return 20;
                return 25;

            case BalanceCategory.CapEnergyCost:
                // Full-cap energy also works in reverse. This receives the doubled value for the
                // level-1 ship types described above.
                if ( StatValue >= 45000 ) return -12;
                if ( StatValue >= 35000 ) return -10;
                if ( StatValue >= 27500 ) return -8;
                if ( StatValue >= 22500 ) return -6;
                if ( StatValue >= 17500 ) return -4;
                if ( StatValue >= 12500 ) return -2;
                if ( StatValue >= 9000 ) return 0;
                if ( StatValue >= 7000 ) return 3;
                if ( StatValue >= 5000 ) return 6;
                if ( StatValue >= 3000 ) return 9;
                return 12;

            case BalanceCategory.AttackRange:
                // Range scores are asymmetric: they jump to 30 at 45,000 and above, but fall no
                // lower than -5 for short ranges.
                if ( StatValue >= 45000 ) return 30;
                if ( StatValue >= 21500 ) return 15;
                if ( StatValue >= 11500 ) return 8;
                if ( StatValue >= 8500 ) return 6;
                if ( StatValue >= 6500 ) return 4;
                if ( StatValue >= 5500 ) return 2;
                if ( StatValue >= 4500 ) return 0;
                if ( StatValue >= 3750 ) return -2;
                if ( StatValue >= 3250 ) return -3;
                if ( StatValue >= 2500 ) return -4;
                return -5;

            case BalanceCategory.ArmorPiercing:
                if ( StatValue >= 55000 ) return 25;
                if ( StatValue >= 2000 ) return 15;
                if ( StatValue >= 675 ) return 10;
                if ( StatValue >= 525 ) return 8;
                if ( StatValue >= 375 ) return 6;
                if ( StatValue >= 225 ) return 4;
                if ( StatValue >= 1 ) return 2;
                return 0;

            case BalanceCategory.CapDPSVs_Scout:
            case BalanceCategory.CapDPSVs_Light:
            case BalanceCategory.CapDPSVs_Medium:
            case BalanceCategory.CapDPSVs_Heavy:
            case BalanceCategory.CapDPSVs_Artillery:
            case BalanceCategory.CapDPSVs_Neutron:
            case BalanceCategory.CapDPSVs_Swarmer:
            case BalanceCategory.CapDPSVs_UltraLight:
            case BalanceCategory.CapDPSVs_CloseCombat:
            case BalanceCategory.CapDPSVs_CommandGrade:
            case BalanceCategory.CapDPSVs_Refractive:
            case BalanceCategory.CapDPSVs_Composite:
            case BalanceCategory.CapDPSVs_Turret:
            case BalanceCategory.CapDPSVs_UltraHeavy:
            case BalanceCategory.CapDPSVs_Structural:
            case BalanceCategory.CapDPSVs_Polycrystal:
                // DPS-vs-hull scores are ten times the bonus. A bonus of 1.0 or less therefore
                // scores 0, and anything higher scores a flat amount set per hull, independent of
                // the size of the bonus.
                if ( StatValue <= 10 )
                    return 0;

                switch ( BalanceCategory )
                {
                    case BalanceCategory.CapDPSVs_Scout:
                        return 0;
                    case BalanceCategory.CapDPSVs_CommandGrade:
                        return 0;
                    case BalanceCategory.CapDPSVs_Light:
                        return 4;
                    case BalanceCategory.CapDPSVs_Medium:
                        return 4;
                    case BalanceCategory.CapDPSVs_Heavy:
                        return 4;
                    case BalanceCategory.CapDPSVs_Artillery:
                        return 4;
                    case BalanceCategory.CapDPSVs_Neutron:
                        return 4;
                    case BalanceCategory.CapDPSVs_Swarmer:
                        return 4;
                    case BalanceCategory.CapDPSVs_UltraLight:
                        return 4;
                    case BalanceCategory.CapDPSVs_CloseCombat:
                        return 4;
                    case BalanceCategory.CapDPSVs_Refractive:
                        return 4;
                    case BalanceCategory.CapDPSVs_Composite:
                        return 3;
                    case BalanceCategory.CapDPSVs_Turret:
                        return 0;
                    case BalanceCategory.CapDPSVs_UltraHeavy:
                        return 4;
                    case BalanceCategory.CapDPSVs_Structural:
                        return 8;
                    case BalanceCategory.CapDPSVs_Polycrystal:
                        return 4;
                }

                // This break is reached only for a category missing from the inner switch. Such a
                // category then gets 0 from the final return.
                break;

            case BalanceCategory.BaseDamage:
                // Integer division truncates. For example, 2,500 DPS scores 2, and anything under
                // 1,000 scores 0.
                return StatValue / 1000;

            case BalanceCategory.HighestBonus:
                // Receives ten times the highest bonus. For example, 1.2 becomes 12, which matches
                // the 11 tier and scores 5.
                if ( StatValue >= 80 ) return 35;
                if ( StatValue >= 50 ) return 30;
                if ( StatValue >= 36 ) return 25;
                if ( StatValue >= 28 ) return 20;
                if ( StatValue >= 22 ) return 15;
                if ( StatValue >= 19 ) return 12;
                if ( StatValue >= 16 ) return 10;
                if ( StatValue >= 11 ) return 5;
                return 0;
        }

        return 0; //it is feasible to end up with a BalanceCategory of None, because of how units factor into balance
    }

    /// <summary>
    /// Returns a smaller allowed multiplier as base DPS rises, built with FInt.FromParts from whole
    /// and fractional parts. For example, 50,000 falls in the 45,000 tier and returns FromParts(4,
    /// 0), while anything under 35,000 returns FromParts(10, 0).
    /// </summary>
    private FInt GetAllowedBonusForBaseDPS( Int32 BaseDPS )
    {
        if ( BaseDPS >= 95000 ) return FInt.FromParts( 1, 0 );
        if ( BaseDPS >= 85000 ) return FInt.FromParts( 1, 400 );
        if ( BaseDPS >= 77500 ) return FInt.FromParts( 1, 800 );
        if ( BaseDPS >= 72500 ) return FInt.FromParts( 2, 0 );
        if ( BaseDPS >= 65000 ) return FInt.FromParts( 2, 400 );
        if ( BaseDPS >= 55000 ) return FInt.FromParts( 3, 200 );
        if ( BaseDPS >= 45000 ) return FInt.FromParts( 4, 0 );
        if ( BaseDPS >= 35000 ) return FInt.FromParts( 6, 0 );
        return FInt.FromParts( 10, 0 );
    }

    /// <summary>
    /// Pairs each named hull type with its DPS-vs category. Any hull value without a case maps to
    /// None, which GetPickCostForStatValue scores as 0.
    /// </summary>
    private static BalanceCategory GetBalanceCategoryForDPSVs( HullType HullType )
    {
        switch ( HullType )
        {
            case global::HullType.Scout:
                return BalanceCategory.CapDPSVs_Scout;
            case global::HullType.Light:
                return BalanceCategory.CapDPSVs_Light;
            case global::HullType.Medium:
                return BalanceCategory.CapDPSVs_Medium;
            case global::HullType.Heavy:
                return BalanceCategory.CapDPSVs_Heavy;
            case global::HullType.Artillery:
                return BalanceCategory.CapDPSVs_Artillery;
            case global::HullType.Neutron:
                return BalanceCategory.CapDPSVs_Neutron;
            case global::HullType.Swarmer:
                return BalanceCategory.CapDPSVs_Swarmer;
            case global::HullType.UltraLight:
                return BalanceCategory.CapDPSVs_UltraLight;
            case global::HullType.CloseCombat:
                return BalanceCategory.CapDPSVs_CloseCombat;
            case global::HullType.CommandGrade:
                return BalanceCategory.CapDPSVs_CommandGrade;
            case global::HullType.Refractive:
                return BalanceCategory.CapDPSVs_Refractive;
            case global::HullType.Composite:
                return BalanceCategory.CapDPSVs_Composite;
            case global::HullType.Turret:
                return BalanceCategory.CapDPSVs_Turret;
            case global::HullType.UltraHeavy:
                return BalanceCategory.CapDPSVs_UltraHeavy;
            case global::HullType.Structural:
                return BalanceCategory.CapDPSVs_Structural;
            case global::HullType.Polycrystal:
                return BalanceCategory.CapDPSVs_Polycrystal;
        }
        return BalanceCategory.None;
    }

    /// <summary>
    /// Picks a test budget and label for the unit. Fighters, bombers and cruisers come first, so a
    /// cloaked fighter is still "Triangle" at 100. Any other cloaked unit is "BonusCloakedDPS" at
    /// 105. Remaining units are matched by object type, and anything unlisted defaults to
    /// "BonusDPS" at 120.
    /// </summary>
    private static Int32 GetBudgetAndNameForBalanceType( ForegroundUnitType UnitData, out String BalanceTypeName )
    {
        Int32 result;
        if ( UnitData.Immutable.ShipType == ShipType.Fighter || UnitData.Immutable.ShipType == ShipType.Bomber ||
             UnitData.Immutable.ShipType == ShipType.Cruiser )
        {
            BalanceTypeName = "Triangle";
            result = 100;
        }
        else
        {
            if ( UnitData.Immutable.HasCloaking )
            {
                BalanceTypeName = "BonusCloakedDPS";
                result = 105;
            }
            else
            {
                switch ( UnitData.Immutable.Type )
                {
                    case ForegroundObjectType.DeflectorDrone:
                    case ForegroundObjectType.MunitionsBooster:
                    case ForegroundObjectType.ShieldBooster:
                        BalanceTypeName = "BonusBuffer";
                        result = 90;
                        break;

                    case ForegroundObjectType.EtherJet:
                        BalanceTypeName = "BonusSpecialAttackerI";
                        result = 110;
                        break;

                    case ForegroundObjectType.Spider:
                    case ForegroundObjectType.ZenithMirror:
                    case ForegroundObjectType.SpireArmorRotter:
                    case ForegroundObjectType.SpireGravityRipper:
                    case ForegroundObjectType.SpireTractorPlatform:
                        BalanceTypeName = "BonusSpecialAttackerII";
                        result = 100;
                        break;

                    case ForegroundObjectType.Parasite:
                    case ForegroundObjectType.ZenithParalyzer:
                        BalanceTypeName = "BonusSpecialAttackerIII";
                        result = 90;
                        break;

                    case ForegroundObjectType.ZenithPolarizer:
                    case ForegroundObjectType.ImpulseReactionEmitter:
                        BalanceTypeName = "BonusAlternateDamager";
                        result = 30;
                        break;

                    case ForegroundObjectType.TeleportRaider:
                    case ForegroundObjectType.TeleportBattleStation:
                        BalanceTypeName = "BonusTeleportingDPS";
                        result = 70;
                        break;

                    case ForegroundObjectType.ShieldBearer:
                        BalanceTypeName = "Unique";
                        result = 70;
                        break;

                    case ForegroundObjectType.SpireGravityDrain:
                        BalanceTypeName = "Unique";
                        result = 70;
                        break;
                    case ForegroundObjectType.SpireTeleportingLeech:
                        BalanceTypeName = "Unique";
                        result = 50;
                        break;
                    default:
                        BalanceTypeName = "BonusDPS";
                        result = 120;
                        break;
                }
            }
        }
        return result;
    }

    private void UpdateReferencePagingInfo()
    {
        // Jumps back to the first page and sets the page count to the row count divided by the
        // page size, rounded up. For example, 45 rows at 20 per page give 2 full pages, and the
        // remainder of 5 adds a third.
        currentPageOfReferenceResults = 0;
        currentNumberOfReferencePages = this.referencePossibleOpponentsData.Count / InGameStatsWindow.MAX_ROWS_PER_PAGE;
        if ( this.referencePossibleOpponentsData.Count % InGameStatsWindow.MAX_ROWS_PER_PAGE > 0 )
            currentNumberOfReferencePages++;

        // Runs the shared label-and-refresh step so the new count appears immediately.
        UpdatePagingAfterPageChange();
    }
    private void UpdatePagingAfterPageChange()
    {
        // Pages are stored from zero but displayed from one, using the localized "Page" and "Of"
        // words, for example "Page 1 Of 3".
        this.pagingDescriptionLabel.SetText( Language.Current.GetValue( "Page" ) + " " +
                                             ( this.currentPageOfReferenceResults + 1 ) + " " +
                                             Language.Current.GetValue( "Of" ) + " " +
                                             this.currentNumberOfReferencePages );
        // The flag marks the reference result display for a rebuild so it shows the rows of the
        // current page.
        this.referencePossibleOpponentsDisplayNeedsRefresh = true;
    }

    /// <summary>
    /// Nothing is displayed immediately. The entry and the Journal tab are stored for the window to
    /// pick up, and the window is flagged to be drawn on the next GUI frame.
    /// </summary>
    public void ShowJournal( JournalEntry Journal )
    {
        journalToShowOnNextShow = Journal;
        externallyRequestedTab = StatsWindowTab.Journal;
        this.ShouldBeDrawnNextGUIFrame = true;
    }
}

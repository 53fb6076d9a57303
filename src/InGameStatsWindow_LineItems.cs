/*
 * Holds the row types that the stats window's data grids display, along with the functions that
 * sort and order those rows. Each row type has a static Create factory that copies or derives its
 * values from players, planets, techs or unit types at the moment it is called. The combat matchup
 * row does the real work: it derives damage, shots and kill times for one unit type against
 * another in both directions, then classifies the pairing. Sentinel values mark the cases where a
 * side cannot attack, and the paired comparers always sort those rows last. UpdateComparerList
 * keeps the per-column sorters for the ship-type table, with the most recently clicked column
 * first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// One row of a resource flow breakdown: where the flow happens, which object causes it, why,
    /// and its metal and energy rates. Create fills every field, and each pair of static comparers
    /// sorts by one column. Every Descending variant swaps its arguments instead of negating the
    /// result.
    /// </summary>
    private struct ResourceFlowBreakoutLineItem
    {
        public int PlanetNumber;
        public string PlanetName;
        public ForegroundObjectType FGObjectType;
        public int FGObjectNumber;
        public string FGObjectShortName;
        public ResourceFlowReason Reason;
        /// <summary>
        /// MetalRate is an FInt and EnergyRate is a plain int, so their comparers below work
        /// differently: one compares RawValue, the other compares the int directly.
        /// </summary>
        public FInt MetalRate;
        public int EnergyRate;

        /// <summary>
        /// Planet may be null. UnitData supplies the object type and short name, while
        /// FGObjectNumber, Reason and both rates are copied through unchanged.
        /// </summary>
        public static ResourceFlowBreakoutLineItem Create(Planet Planet, ForegroundUnitType UnitData, int FGObjectNumber, ResourceFlowReason Reason, FInt MetalRate, int EnergyRate)
        {
            // This is declared without new, so C# requires every field to be assigned before the
            // return. A field added to the struct must also be assigned here, or the code will not
            // compile.
            ResourceFlowBreakoutLineItem lineItem;

            // A missing planet becomes PlanetNumber -1 with the name "(None)". This keeps a null
            // planet name out of the name comparers, which call CompareTo on the left operand.
            if (Planet == null)
            {
                lineItem.PlanetNumber = -1;
                lineItem.PlanetName = "(None)";
            }
            else
            {
                lineItem.PlanetNumber = Planet.PlanetNumber;
                lineItem.PlanetName = Planet.Name;
            }

            // Only the immutable type and its short name are kept from UnitData, so the row does
            // not hold a reference to the unit type.
            lineItem.FGObjectType = UnitData.Immutable.Type;
            lineItem.FGObjectShortName = UnitData.Immutable.TypeName;
            lineItem.FGObjectNumber = FGObjectNumber;
            lineItem.Reason = Reason;
            lineItem.MetalRate = MetalRate;
            lineItem.EnergyRate = EnergyRate;
            
            return lineItem;
        }

        #region Comparison Functions

        /// <summary>
        /// The planet and short-name comparers use string.CompareTo, which is culture-sensitive, so
        /// "(None)" sorts among the real names by that rule.
        /// </summary>
        public static int CompareBy_PlanetName_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.PlanetName.CompareTo(Right.PlanetName);
        }
        public static int CompareBy_PlanetName_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.PlanetName.CompareTo(Left.PlanetName);
        }

        public static int CompareBy_ForegroundObjectShortName_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.FGObjectShortName.CompareTo(Right.FGObjectShortName);
        }
        public static int CompareBy_ForegroundObjectShortName_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.FGObjectShortName.CompareTo(Left.FGObjectShortName);
        }

        public static int CompareBy_Reason_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            // Reason is an enum, so CompareTo orders rows by the underlying numeric value, not by
            // any displayed text.
            return Left.Reason.CompareTo(Right.Reason);
        }
        public static int CompareBy_Reason_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.Reason.CompareTo(Left.Reason);
        }

        public static int CompareBy_MetalRate_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            // FInt rates are ordered by comparing their RawValue integers.
            return Left.MetalRate.RawValue.CompareTo(Right.MetalRate.RawValue);
        }
        public static int CompareBy_MetalRate_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.MetalRate.RawValue.CompareTo(Left.MetalRate.RawValue);
        }

        public static int CompareBy_EnergyRate_Ascending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Left.EnergyRate.CompareTo(Right.EnergyRate);
        }
        public static int CompareBy_EnergyRate_Descending(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right)
        {
            return Right.EnergyRate.CompareTo(Left.EnergyRate);
        }

        #endregion
    }

    /// <summary>
    /// A head-to-head comparison of my unit type against an opponent type, computed in both
    /// directions: who can hit whom, for how much, and how fast each side kills the other. A side
    /// that cannot attack gets -1 or Mat.NegativeOne in its shot and time fields, and the comparers
    /// below test for exactly those values.
    /// </summary>
    public struct ReferenceCombatMatchupLineItem
    {
        public ForegroundObjectType MyType;
        public string MyTypeShortName;
        /// <summary>
        /// The count is either 1 or the type's effective ship cap, depending on the comparison
        /// type. It scales both the shot rate and the enemy's kill time.
        /// </summary>
        public int MyShipCount;

        public ForegroundObjectType OpponentType;
        public string OpponentTypeShortName;
        public int OpponentShipCount;

        /// <summary>
        /// The My... fields describe my side attacking the opponent, and the Opponent... fields
        /// below mirror them for the opponent attacking me.
        /// </summary>
        public bool MyCanHitOpponent;
        public int MyShotsPerSalvo;
        public FInt MyShotsPerSecond;
        public FInt MyToOpponent_Multiplier;
        public int MyToOpponent_ActualDamage;
        public int MyToOpponent_ShotsToKill;
        public FInt MyToOpponent_SecondsToKill;

        public bool OpponentCanHitMy;
        public int OpponentShotsPerSalvo;
        public FInt OpponentShotsPerSecond;
        public FInt OpponentToMy_Multiplier;
        public int OpponentToMy_ActualDamage;
        public int OpponentToMy_ShotsToKill;
        public FInt OpponentToMy_SecondsToKill;

        /// <summary>
        /// ResultMagnitude is a percentage in the range 0 to 100 for a Win or Loss, and
        /// Mat.NegativeOne for a Draw.
        /// </summary>
        public ReferenceComparisonResultType ResultType;
        public FInt ResultMagnitude;

        public static ReferenceCombatMatchupLineItem Create(ForegroundUnitType MyUnitData, ForegroundUnitType OpponentUnitData, ReferenceComparisonType ComparisonType)
        {
            // Unlike the other row types, this one starts from new, so every field begins zeroed
            // before the branches below overwrite it.
            ReferenceCombatMatchupLineItem lineItem = new ReferenceCombatMatchupLineItem();

            lineItem.MyType = MyUnitData.Immutable.Type;
            // My side counts as a capped group only when the type uses a ship cap and the
            // comparison is neither OneVsOne nor OneVsCap. For example, under CapVsOne a type with
            // a cap of 50 is labelled "Name (50)" and gets MyShipCount 50.
            if (!MyUnitData.Immutable.UsesShipCap || ComparisonType == ReferenceComparisonType.OneVsOne || ComparisonType == ReferenceComparisonType.OneVsCap)
            {
                lineItem.MyTypeShortName = MyUnitData.Immutable.TypeName;
                lineItem.MyShipCount = 1;
            }
            else
            {
                lineItem.MyTypeShortName = MyUnitData.Immutable.TypeName + " (" + MyUnitData.GetEffectiveShipCap(null, true) + ")";
                lineItem.MyShipCount = MyUnitData.GetEffectiveShipCap(null, true);
            }

            lineItem.OpponentType = OpponentUnitData.Immutable.Type;
            // The opponent side mirrors this: it is capped unless the comparison is OneVsOne or
            // CapVsOne, so under OneVsCap a capped opponent counts as its full cap.
            if (!OpponentUnitData.Immutable.UsesShipCap || ComparisonType == ReferenceComparisonType.OneVsOne || ComparisonType == ReferenceComparisonType.CapVsOne)
            {
                lineItem.OpponentTypeShortName = OpponentUnitData.Immutable.TypeName;
                lineItem.OpponentShipCount = 1;
            }
            else
            {
                lineItem.OpponentTypeShortName = OpponentUnitData.Immutable.TypeName + " (" + OpponentUnitData.GetEffectiveShipCap(null, true) + ")";
                lineItem.OpponentShipCount = OpponentUnitData.GetEffectiveShipCap(null, true);
            }

            // Prototypes are looked up by casting each type to int and using it as an index into
            // DatabaseContent.FgPrototypes. Damage comes from the prototypes, while health, bonus
            // and recharge come from the unit data.
            ForegroundObject MyProto = DatabaseContent.FgPrototypes[(int)MyUnitData.Immutable.Type];
            ForegroundObject OpponentProto = DatabaseContent.FgPrototypes[(int)OpponentUnitData.Immutable.Type];


            // UnhittableTypes is indexed by the target's type. A true entry means my side cannot
            // hit the opponent, so every my-to-opponent figure gets a sentinel in the else branch.
            lineItem.MyCanHitOpponent = !MyUnitData.Immutable.UnhittableTypes[(int)OpponentUnitData.Immutable.Type];
            if (lineItem.MyCanHitOpponent)
            {
                // Both values are requested from the target, with the attacker passed in: the
                // bonus comes from the opponent's unit data and the damage from the opponent's
                // prototype, each given mine.
                lineItem.MyToOpponent_Multiplier = OpponentUnitData.GetAttackBonusAgainstThis(MyUnitData);
                lineItem.MyToOpponent_ActualDamage = OpponentProto.GetAttackPowerAgainstThis(MyProto);
                // Zero damage is raised to 1 so that the division on the next line cannot divide
                // by zero. A type that deals nothing then needs as many shots as the target's
                // MaxHealth, for example 1000 shots against 1000 health.
                if (lineItem.MyToOpponent_ActualDamage == 0)
                    lineItem.MyToOpponent_ActualDamage = 1;
                // Health is divided by damage in FInt, converted to double and rounded up. For
                // example, MaxHealth 1000 and damage 300 give 3.33, which becomes 4 shots. This is
                // the count per opponent ship, not for the whole group.
                lineItem.MyToOpponent_ShotsToKill = (int)Math.Ceiling(((FInt)OpponentUnitData.MaxHealth / (FInt)lineItem.MyToOpponent_ActualDamage).ToDoubleNonSim());

                // A salvo is the beam width times one plus the secondary shots. For example, 2
                // beams with 1 secondary shot give 4 shots per salvo.
                lineItem.MyShotsPerSalvo = MyUnitData.Immutable.BeamWeaponWidthInBeams * (1 + MyUnitData.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0));
                // A zero recharge time would divide by zero, so that case takes the sentinel
                // branch instead.
                if (MyUnitData.AttackRechargeSeconds != 0)
                {
                    // The rate covers my whole group. For example, 4 shots per salvo times 10
                    // ships over a 2-second recharge gives 20 shots per second.
                    lineItem.MyShotsPerSecond = (FInt)(lineItem.MyShotsPerSalvo * lineItem.MyShipCount) / (FInt)MyUnitData.AttackRechargeSeconds;
                    // A rate that comes out as zero would make the next division fail, so it is
                    // lifted to Mat.One.
                    if (lineItem.MyShotsPerSecond == Mat.Zero)
                        lineItem.MyShotsPerSecond = Mat.One;
                    // This is the time to destroy the whole opposing group: shots per ship times
                    // the opponent count, divided by the rate. Continuing the example, 4 shots
                    // times 5 opponents over 20 per second gives 1 second.
                    lineItem.MyToOpponent_SecondsToKill = (FInt)(lineItem.MyToOpponent_ShotsToKill * lineItem.OpponentShipCount) / lineItem.MyShotsPerSecond;
                }
                else
                {
                    // My side can hit but has no recharge time, so the rate and kill time are
                    // marked not applicable while the damage and shots-to-kill values computed
                    // above are kept.
                    lineItem.MyShotsPerSecond = Mat.NegativeOne;
                    lineItem.MyToOpponent_SecondsToKill = Mat.NegativeOne;
                }
            }
            else
            {
                // When my side cannot hit, ShotsToKill -1 and SecondsToKill Mat.NegativeOne are
                // the markers the comparers push to the end, and damage and multiplier read as
                // zero.
                lineItem.MyShotsPerSalvo = 0;
                lineItem.MyShotsPerSecond = Mat.NegativeOne;
                lineItem.MyToOpponent_Multiplier = Mat.Zero;
                lineItem.MyToOpponent_ActualDamage = 0;
                lineItem.MyToOpponent_ShotsToKill = -1;
                lineItem.MyToOpponent_SecondsToKill = Mat.NegativeOne;
            }

            // The same calculation runs with the two types' roles swapped. Any change to the block
            // above needs mirroring here, or the two directions stop being comparable.
            lineItem.OpponentCanHitMy = !OpponentUnitData.Immutable.UnhittableTypes[(int)MyUnitData.Immutable.Type];
            if (lineItem.OpponentCanHitMy)
            {
                lineItem.OpponentToMy_Multiplier = MyUnitData.GetAttackBonusAgainstThis(OpponentUnitData);
                lineItem.OpponentToMy_ActualDamage = MyProto.GetAttackPowerAgainstThis(OpponentProto);
                if (lineItem.OpponentToMy_ActualDamage == 0)
                    lineItem.OpponentToMy_ActualDamage = 1;
                lineItem.OpponentToMy_ShotsToKill = (int)Math.Ceiling(((FInt)MyUnitData.MaxHealth / (FInt)lineItem.OpponentToMy_ActualDamage).ToDoubleNonSim());

                lineItem.OpponentShotsPerSalvo = OpponentUnitData.Immutable.BeamWeaponWidthInBeams * (1 + OpponentUnitData.Immutable.GetEffectiveNumberOfSecondaryShots(Mat.Zero, 0));
                if (OpponentUnitData.AttackRechargeSeconds != 0)
                {
                    lineItem.OpponentShotsPerSecond = (FInt)(lineItem.OpponentShotsPerSalvo * lineItem.OpponentShipCount) / (FInt)OpponentUnitData.AttackRechargeSeconds;
                    if (lineItem.OpponentShotsPerSecond == Mat.Zero)
                        lineItem.OpponentShotsPerSecond = Mat.One;
                    lineItem.OpponentToMy_SecondsToKill = (FInt)(lineItem.OpponentToMy_ShotsToKill * lineItem.MyShipCount) / lineItem.OpponentShotsPerSecond;
                }
                else
                {
                    lineItem.OpponentShotsPerSecond = Mat.NegativeOne;
                    lineItem.OpponentToMy_SecondsToKill = Mat.NegativeOne;
                }
            }
            else
            {
                lineItem.OpponentShotsPerSalvo = 0;
                lineItem.OpponentShotsPerSecond = Mat.NegativeOne;
                lineItem.OpponentToMy_Multiplier = Mat.Zero;
                lineItem.OpponentToMy_ActualDamage = 0;
                lineItem.OpponentToMy_ShotsToKill = -1;
                lineItem.OpponentToMy_SecondsToKill = Mat.NegativeOne;
            }

            // The outcome is chosen from the two kill times, where a non-positive time means that
            // side cannot kill. If both are non-positive, the result is a Draw with magnitude
            // Mat.NegativeOne. If only my time is non-positive, the result is Win at 100. If only
            // the opponent's is, the result is Loss at 100.
            if (lineItem.MyToOpponent_SecondsToKill <= Mat.Zero)
            {
                if (lineItem.OpponentToMy_SecondsToKill <= Mat.Zero)
                {
                    lineItem.ResultType = ReferenceComparisonResultType.Draw;
                    lineItem.ResultMagnitude = Mat.NegativeOne;
                }
                else
                {
                    lineItem.ResultType = ReferenceComparisonResultType.Win;
                    lineItem.ResultMagnitude = (FInt)100; //100% better!
               }
            }
            else if (lineItem.OpponentToMy_SecondsToKill <= Mat.Zero)
            {
                
                lineItem.ResultType = ReferenceComparisonResultType.Loss;
                lineItem.ResultMagnitude = (FInt)100; //100% worse!
            }
            else if (lineItem.MyToOpponent_SecondsToKill == lineItem.OpponentToMy_SecondsToKill)
            {
                // Kill times that are exactly equal also count as a Draw with the same
                // Mat.NegativeOne magnitude, so all Draw rows share one magnitude.
                lineItem.ResultType = ReferenceComparisonResultType.Draw;
                lineItem.ResultMagnitude = Mat.NegativeOne;
            }
            else if (lineItem.MyToOpponent_SecondsToKill < lineItem.OpponentToMy_SecondsToKill)
            {
                // This branch is taken when my kill time is the shorter one, and it yields Loss.
                // The magnitude is one minus the ratio of the times: 2 seconds against 8 gives (1
                // - 0.25) * 100 = 75.
                lineItem.ResultType = ReferenceComparisonResultType.Loss;
                lineItem.ResultMagnitude = (Mat.One - (lineItem.MyToOpponent_SecondsToKill / lineItem.OpponentToMy_SecondsToKill)) * (FInt)100;
            }
            else
            {
                // In the remaining case my kill time is longer, and the result is Win. The ratio
                // is inverted so the magnitude stays between 0 and 100: 8 seconds against 2 also
                // gives 75.
                lineItem.ResultType = ReferenceComparisonResultType.Win;
                lineItem.ResultMagnitude = (Mat.One - (lineItem.OpponentToMy_SecondsToKill / lineItem.MyToOpponent_SecondsToKill)) * (FInt)100;
            }

            return lineItem;
        }

        #region Comparison Functions

        /// <summary>
        /// Each column has an ascending and a descending comparer, and the descending one swaps
        /// Left and Right.
        /// </summary>
        public static int CompareBy_Opponent_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentTypeShortName.CompareTo(Right.OpponentTypeShortName);
        }
        public static int CompareBy_Opponent_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentTypeShortName.CompareTo(Left.OpponentTypeShortName);
        }        
        
        public static int CompareBy_MyToOpponent_Multiplier_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.MyToOpponent_Multiplier.CompareTo(Right.MyToOpponent_Multiplier);
        }
        public static int CompareBy_MyToOpponent_Multiplier_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.MyToOpponent_Multiplier.CompareTo(Left.MyToOpponent_Multiplier);
        }

        public static int CompareBy_MyToOpponent_ActualDamage_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.MyToOpponent_ActualDamage.CompareTo(Right.MyToOpponent_ActualDamage);
        }
        public static int CompareBy_MyToOpponent_ActualDamage_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.MyToOpponent_ActualDamage.CompareTo(Left.MyToOpponent_ActualDamage);
        }

        public static int CompareBy_MyToOpponent_ShotsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            // Rows holding -1, meaning my side cannot hit, sort after all other rows. Two -1 rows
            // fall through to the final CompareTo and compare as equal.
            if (Left.MyToOpponent_ShotsToKill == -1 && Right.MyToOpponent_ShotsToKill != -1)
                return 1;
            if (Right.MyToOpponent_ShotsToKill == -1 && Left.MyToOpponent_ShotsToKill != -1)
                return -1;

            return Left.MyToOpponent_ShotsToKill.CompareTo(Right.MyToOpponent_ShotsToKill);
        }
        /// <summary>
        /// Descending reverses the real values but still keeps the -1 rows at the end, because the
        /// two sentinel checks are not swapped.
        /// </summary>
        public static int CompareBy_MyToOpponent_ShotsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.MyToOpponent_ShotsToKill == -1 && Right.MyToOpponent_ShotsToKill != -1)
                return 1;
            if (Right.MyToOpponent_ShotsToKill == -1 && Left.MyToOpponent_ShotsToKill != -1)
                return -1;

            return Right.MyToOpponent_ShotsToKill.CompareTo(Left.MyToOpponent_ShotsToKill);
        }

        public static int CompareBy_MyToOpponent_SecondsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            // Kill times of Mat.NegativeOne are also placed last in both directions. That value
            // marks both the cannot-hit rows and the zero-recharge rows.
            if (Left.MyToOpponent_SecondsToKill == Mat.NegativeOne && Right.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.MyToOpponent_SecondsToKill == Mat.NegativeOne && Left.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return -1;

            return Left.MyToOpponent_SecondsToKill.CompareTo(Right.MyToOpponent_SecondsToKill);
        }
        public static int CompareBy_MyToOpponent_SecondsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.MyToOpponent_SecondsToKill == Mat.NegativeOne && Right.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.MyToOpponent_SecondsToKill == Mat.NegativeOne && Left.MyToOpponent_SecondsToKill != Mat.NegativeOne)
                return -1;

            return Right.MyToOpponent_SecondsToKill.CompareTo(Left.MyToOpponent_SecondsToKill);
        }



        /// <summary>
        /// Rows are grouped by ResultType in enum order, then ordered within each group by
        /// magnitude. Loss is reversed so that the largest loss comes first, while other groups go
        /// smallest first. Draw rows all share Mat.NegativeOne and so tie.
        /// </summary>
        public static int CompareBy_ResultType_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.ResultType != Right.ResultType)
                return Left.ResultType.CompareTo(Right.ResultType);

            if (Left.ResultType == ReferenceComparisonResultType.Loss)
                return Right.ResultMagnitude.CompareTo(Left.ResultMagnitude);
            else
                return Left.ResultMagnitude.CompareTo(Right.ResultMagnitude);
        }
        /// <summary>
        /// Descending flips the group order and also each within-group order, so here Loss rows run
        /// from the smallest magnitude to the largest.
        /// </summary>
        public static int CompareBy_ResultType_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Right.ResultType != Left.ResultType)
                return Right.ResultType.CompareTo(Left.ResultType);

            if (Left.ResultType == ReferenceComparisonResultType.Loss)
                return Left.ResultMagnitude.CompareTo(Right.ResultMagnitude);
            else
                return Right.ResultMagnitude.CompareTo(Left.ResultMagnitude);
        }



        public static int CompareBy_OpponentToMy_Multiplier_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentToMy_Multiplier.CompareTo(Right.OpponentToMy_Multiplier);
        }
        public static int CompareBy_OpponentToMy_Multiplier_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentToMy_Multiplier.CompareTo(Left.OpponentToMy_Multiplier);
        }

        public static int CompareBy_OpponentToMy_ActualDamage_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Left.OpponentToMy_ActualDamage.CompareTo(Right.OpponentToMy_ActualDamage);
        }
        public static int CompareBy_OpponentToMy_ActualDamage_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            return Right.OpponentToMy_ActualDamage.CompareTo(Left.OpponentToMy_ActualDamage);
        }

        /// <summary>
        /// The opponent-side columns use the same -1 and Mat.NegativeOne end placement as my
        /// side's.
        /// </summary>
        public static int CompareBy_OpponentToMy_ShotsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_ShotsToKill == -1 && Right.OpponentToMy_ShotsToKill != -1)
                return 1;
            if (Right.OpponentToMy_ShotsToKill == -1 && Left.OpponentToMy_ShotsToKill != -1)
                return -1;

            return Left.OpponentToMy_ShotsToKill.CompareTo(Right.OpponentToMy_ShotsToKill);
        }
        public static int CompareBy_OpponentToMy_ShotsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_ShotsToKill == -1 && Right.OpponentToMy_ShotsToKill != -1)
                return 1;
            if (Right.OpponentToMy_ShotsToKill == -1 && Left.OpponentToMy_ShotsToKill != -1)
                return -1;

            return Right.OpponentToMy_ShotsToKill.CompareTo(Left.OpponentToMy_ShotsToKill);
        }

        public static int CompareBy_OpponentToMy_SecondsToKill_Ascending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_SecondsToKill == Mat.NegativeOne && Right.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.OpponentToMy_SecondsToKill == Mat.NegativeOne && Left.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return -1;

            return Left.OpponentToMy_SecondsToKill.CompareTo(Right.OpponentToMy_SecondsToKill);
        }
        public static int CompareBy_OpponentToMy_SecondsToKill_Descending(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right)
        {
            if (Left.OpponentToMy_SecondsToKill == Mat.NegativeOne && Right.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return 1;
            if (Right.OpponentToMy_SecondsToKill == Mat.NegativeOne && Left.OpponentToMy_SecondsToKill != Mat.NegativeOne)
                return -1;

            return Right.OpponentToMy_SecondsToKill.CompareTo(Left.OpponentToMy_SecondsToKill);
        }

        #endregion
    }

    /// <summary>
    /// One row per player, copied from Player.Stats. The values are ints copied at Create time, so
    /// a row does not change if the stats change; it must be rebuilt to show new numbers.
    /// </summary>
    private struct StatsMilitaryLineItem
    {
        public PlayerType PlayerType;
        public string PlayerName;
        public int KillToLossRatio;
        public int TotalShipsKilled;
        public int TotalShipsLost;
        public int TotalShipsBuilt;
        public int PercentSurvivingShips;
        public int TotalShipsSold;
        public int TotalShipsGiven;
        public int TotalShipsReceived;
        public int TotalShipsReclaimed;
        public int MilitaryShipsBuilt;
        public int MilitaryShipsKilled;
        public int MilitaryShipsLost;
        public int DefensiveShipsBuilt;
        public int DefensiveShipsKilled;
        public int DefensiveShipsLost;
        public int EconomicShipsBuilt;
        public int EconomicShipsKilled;
        public int EconomicShipsLost;
        public static StatsMilitaryLineItem Create(Player Player)
        {
            // This is declared without new, so each of the twenty fields must be assigned before
            // the return; a new field needs a line here.
            StatsMilitaryLineItem lineItem;
            lineItem.PlayerType = Player.Type;
            lineItem.PlayerName = Player.Name;
            lineItem.KillToLossRatio = Player.Stats.KillToLossRatio;
            lineItem.TotalShipsKilled = Player.Stats.TotalShipsKilled;
            lineItem.TotalShipsLost = Player.Stats.TotalShipsLost;
            lineItem.TotalShipsBuilt = Player.Stats.TotalShipsBuilt;
            lineItem.PercentSurvivingShips = Player.Stats.PercentSurvivingShips;
            lineItem.TotalShipsSold = Player.Stats.TotalShipsSold;
            lineItem.TotalShipsGiven = Player.Stats.TotalShipsGiven;
            lineItem.TotalShipsReceived = Player.Stats.TotalShipsReceived;
            lineItem.TotalShipsReclaimed = Player.Stats.TotalShipsReclaimed;
            lineItem.MilitaryShipsBuilt = Player.Stats.MilitaryShipsBuilt;
            lineItem.MilitaryShipsKilled = Player.Stats.MilitaryShipsKilled;
            lineItem.MilitaryShipsLost = Player.Stats.MilitaryShipsLost;
            lineItem.DefensiveShipsBuilt = Player.Stats.DefensiveShipsBuilt;
            lineItem.DefensiveShipsKilled = Player.Stats.DefensiveShipsKilled;
            lineItem.DefensiveShipsLost = Player.Stats.DefensiveShipsLost;
            lineItem.EconomicShipsBuilt = Player.Stats.EconomicShipsBuilt;
            lineItem.EconomicShipsKilled = Player.Stats.EconomicShipsKilled;
            lineItem.EconomicShipsLost = Player.Stats.EconomicShipsLost;
            return lineItem;
        }
    }
    /// <summary>
    /// One row per player of metal and knowledge totals. Both Net fields are derived as gathered
    /// minus spent.
    /// </summary>
    private struct StatsEconomyLineItem
    {
        public PlayerType PlayerType;
        public string PlayerName;
        public long MetalGatheredTotal; 
        public long MetalSpentTotal; 
        public long MetalNet;
        public int BestMetalRate;
        public int LastMetalHarvesterCount; 

        public long KnowledgeGathered; 
        public long KnowledgeSpent;
        public long KnowledgeNet;
        public int BestKnowledgeRate;
        public static StatsEconomyLineItem Create(Player Player)
        {
            StatsEconomyLineItem lineItem;
            lineItem.PlayerType = Player.Type;
            lineItem.PlayerName = Player.Name;
            lineItem.MetalGatheredTotal = Player.Stats.MetalGatheredTotal;
            lineItem.MetalSpentTotal = Player.Stats.MetalSpentTotal;
            // The subtraction is done on long values and can go negative. For example, 5000
            // gathered and 3200 spent give 1800, while spending more than was gathered gives a
            // negative net.
            lineItem.MetalNet = Player.Stats.MetalGatheredTotal - Player.Stats.MetalSpentTotal;
            lineItem.BestMetalRate = Player.Stats.BestMetalRate;
            // The harvester count is read from Player itself, not from Player.Stats like the other
            // fields.
            lineItem.LastMetalHarvesterCount = Player.LastMetalHarvesterCount;
            lineItem.KnowledgeGathered = Player.Stats.KnowledgeGathered;
            lineItem.KnowledgeSpent = Player.Stats.KnowledgeSpent;
            lineItem.KnowledgeNet = Player.Stats.KnowledgeGathered - Player.Stats.KnowledgeSpent;
            lineItem.BestKnowledgeRate = Player.Stats.BestKnowledgeRate;
            return lineItem;
        }
    }
    /// <summary>
    /// One row per tech, with an unlock time for each player in the array.
    /// </summary>
    private struct StatsTechnologyLineItem
    {
        public string TechName;
        public int[] TechUnlockTimes;
        public static StatsTechnologyLineItem Create(Tech Tech, Player[] PlayerArray)
        {
            StatsTechnologyLineItem lineItem;
            lineItem.TechName = Tech.NameFull;
            // The array length follows PlayerArray. A player with no entry in TechTimes gets -1
            // instead of a time.
            lineItem.TechUnlockTimes = new int[PlayerArray.Length];
            for (int i = 0; i < lineItem.TechUnlockTimes.Length; i++)
            {
                Player player = PlayerArray[i];
                // The slot is chosen by player.Number rather than by the loop index i, so every
                // player's Number must lie between 0 and PlayerArray.Length - 1.
                if (player.Stats.TechTimes.ContainsKey(Tech.Type))
                    lineItem.TechUnlockTimes[player.Number] = player.Stats.TechTimes[Tech.Type];
                else
                    lineItem.TechUnlockTimes[player.Number] = -1;
            }
            return lineItem;
        }
    }
    /// <summary>
    /// Counts for one unit type and one player, taken from that player's four per-type
    /// dictionaries.
    /// </summary>
    private struct StatsShipsByPlayerLineItem
    {
        public string ObjectTypeName;
        public int Built;
        public int Killed;
        public int Lost;
        public int KilledBy;
        public static StatsShipsByPlayerLineItem Create(
            ForegroundUnitType UnitType,
            Player Player)
        {
            StatsShipsByPlayerLineItem lineItem;
            lineItem.ObjectTypeName = UnitType.Immutable.TypeName;

            // Each dictionary is checked on its own and a missing key reads as 0, so a type can
            // show a built count while its kill and loss columns stay 0.
            if (Player.Stats.ShipsBuilt.ContainsKey(UnitType.Immutable.Type))
                lineItem.Built = Player.Stats.ShipsBuilt[UnitType.Immutable.Type];
            else
                lineItem.Built = 0;

            if (Player.Stats.ShipsKilled.ContainsKey(UnitType.Immutable.Type))
                lineItem.Killed = Player.Stats.ShipsKilled[UnitType.Immutable.Type];
            else
                lineItem.Killed = 0;


            if (Player.Stats.ShipsLost.ContainsKey(UnitType.Immutable.Type))
                lineItem.Lost = Player.Stats.ShipsLost[UnitType.Immutable.Type];
            else
                lineItem.Lost = 0;


            if (Player.Stats.ShipsKilledBy.ContainsKey(UnitType.Immutable.Type))
                lineItem.KilledBy = Player.Stats.ShipsKilledBy[UnitType.Immutable.Type];
            else
                lineItem.KilledBy = 0;

            return lineItem;
        }
    }
    /// <summary>
    /// This is a class rather than a struct, so AddDataFrom changes the row object itself. One row
    /// can accumulate counts from many unit types, or players, that share its ShipType.
    /// </summary>
    private class StatsTypesByPlayerLineItem
    {
        public string ShipTypeName;
        public ShipType ShipType;
        public int Built;
        public int Killed;
        public int Lost;
        public int KilledBy;
        public static StatsTypesByPlayerLineItem Create(
            ForegroundUnitType UnitType)
        {
            // Create only sets the label and zeroes the counts; every count comes from later
            // AddDataFrom calls.
            StatsTypesByPlayerLineItem lineItem = new StatsTypesByPlayerLineItem();
            // The display name is looked up in ShipTypeData.Dictionary by casting the ShipType to
            // int.
            lineItem.ShipTypeName = ShipTypeData.Dictionary[(int)UnitType.Immutable.ShipType].Name;
            lineItem.ShipType = UnitType.Immutable.ShipType;
            lineItem.Built = 0;
            lineItem.Killed = 0;
            lineItem.Lost = 0;
            lineItem.KilledBy = 0;
            return lineItem;
        }

        /// <summary>
        /// The counts are added rather than assigned, so calling this twice with the same unit type
        /// and player counts them twice. Keys that are absent add nothing.
        /// </summary>
        public void AddDataFrom(
            ForegroundUnitType UnitType,
            Player Player)
        {
            if (Player.Stats.ShipsBuilt.ContainsKey(UnitType.Immutable.Type))
                this.Built += Player.Stats.ShipsBuilt[UnitType.Immutable.Type];


            if (Player.Stats.ShipsKilled.ContainsKey(UnitType.Immutable.Type))
                this.Killed += Player.Stats.ShipsKilled[UnitType.Immutable.Type];


            if (Player.Stats.ShipsLost.ContainsKey(UnitType.Immutable.Type))
                this.Lost += Player.Stats.ShipsLost[UnitType.Immutable.Type];


            if (Player.Stats.ShipsKilledBy.ContainsKey(UnitType.Immutable.Type))
                this.KilledBy += Player.Stats.ShipsKilledBy[UnitType.Immutable.Type];
        }
    }


    /// <summary>
    /// statsTypesByPlayerSorters holds one comparer per sorted column, with index 0 as the primary
    /// sort. Clicking a column moves it to the front in ascending order, or flips it to descending
    /// if its ascending comparer is already first.
    /// </summary>
    private void UpdateComparerList(StatsTypesByPlayerLineItemComparer matchingAscendingComparer, StatsTypesByPlayerLineItemComparer matchingDescendingComparer)
    {
        //three cases
        //1. Nothing there
        //2. The exact same column got clicked
        //3. Different column

        bool isNew = true;
        if (statsTypesByPlayerSorters.Count > 0)
        {
            // isNew is false only when this column's ascending comparer is already in front. A
            // second click therefore gives descending, and a third click, with descending in
            // front, gives ascending again.
            isNew = statsTypesByPlayerSorters[0] != matchingAscendingComparer;

            // This removes at most one existing entry for the column, in either direction and at
            // any position. The break ends the loop right after RemoveAt has shifted the indices.
            for (int i = 0; i < statsTypesByPlayerSorters.Count; i++)
            {
                StatsTypesByPlayerLineItemComparer comparer = statsTypesByPlayerSorters[i];
                if (comparer == matchingAscendingComparer
                    || comparer == matchingDescendingComparer)
                {
                    statsTypesByPlayerSorters.RemoveAt(i);
                    break;
                }
            }
        }

        // The column is then put at the front. For example, with [NameAsc, BuiltDesc], clicking
        // Built gives [BuiltAsc, NameAsc], and clicking Name gives [NameDesc, BuiltDesc].
        if (isNew)
            statsTypesByPlayerSorters.Insert(0, matchingAscendingComparer);
        else
            statsTypesByPlayerSorters.Insert(0, matchingDescendingComparer);

        //force the update
        gameSecondOfLastLiveDataGridUpdate = -1;
        forceUpdateOfDataGrid = false;
    }

    /// <summary>
    /// The members are numbered from 0, so None is 0 and Length, the last member, equals 26, the
    /// count of members before it.
    /// </summary>
    private enum BalanceCategory
    {
        None,
        CapHealth,
        ArmorRating,
        MoveSpeed,
        CapMetalCost,
        CapEnergyCost,
        AttackRange,
        ArmorPiercing,
        CapDPSVs_Scout,
        CapDPSVs_Light,
        CapDPSVs_Medium,
        CapDPSVs_Heavy,
        CapDPSVs_Artillery,
        CapDPSVs_Neutron,
        CapDPSVs_Swarmer,
        CapDPSVs_UltraLight,
        CapDPSVs_CloseCombat,
        CapDPSVs_CommandGrade,
        CapDPSVs_Refractive,
        CapDPSVs_Composite,
        CapDPSVs_Turret,
        CapDPSVs_UltraHeavy,
        CapDPSVs_Structural,
        CapDPSVs_Polycrystal,
        BaseDamage,
        HighestBonus,
        Length
    }
}

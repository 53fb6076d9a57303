/*
 * Builds one record per scenario type that holds its required expansion and unlock rules, then
 * filters those records into a shared list of candidates. Initialize fills Lookup once and must
 * run before FillWorkingList, which walks Lookup. FillWorkingList rebuilds WorkingList on each
 * call, reading enabled expansions from Game.Instance.Options and progress counts from
 * OffroadScenarioLogic.Instance. In pregame mode only the ScenarioNotYetSelected record can pass;
 * otherwise locked types are dropped and only the types generated the fewest times are kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class OffroadScenarioTypeData
{
    /// <summary>
    /// Cleared and refilled by every FillWorkingList call, so callers should read it right after
    /// that call.
    /// </summary>
    public static List<OffroadScenarioTypeData> WorkingList= new List<OffroadScenarioTypeData>();
    /// <summary>
    /// Indexed by the integer value of each type and sized by the Length member; Initialize fills
    /// the slots.
    /// </summary>
    public static OffroadScenarioTypeData[] Lookup = new OffroadScenarioTypeData[(int) OffroadScenarioType.Length];

    /// <summary>
    /// Keeps repeated Initialize calls from replacing the records in Lookup.
    /// </summary>
    private static bool HasInitialized = false;

    /// <summary>
    /// Length serves as a placeholder until the constructor stores the real type.
    /// </summary>
    public OffroadScenarioType Type = OffroadScenarioType.Length;
    public Expansion AssociatedExpansion = Expansion.None;

    /// <summary>
    /// Zero means no threshold. Otherwise the type is skipped while the total generated is below
    /// this value, so with 4 it is hidden at 3 and allowed at 4.
    /// </summary>
    private int DoesNotShowUpUntilXScenariosGenerated = 0;

    /// <summary>
    /// Every type listed here must already be completed before this type can be offered.
    /// </summary>
    private readonly List<OffroadScenarioType> DoesNotShowUpUntilTheseScenariosCompleted = new List<OffroadScenarioType>();

    /// <summary>
    /// Set per type in the constructor, and for some types copied from the generation threshold.
    /// </summary>
    public int TestOnly_BalanceTestAssumeThisManyPreviousWins = 0;

    /// <summary>
    /// Any value other than ScenarioNotYetSelected limits non-pregame lists to that single type and
    /// ignores its unlock rules; the shown value leaves normal filtering in place.
    /// </summary>
    public static readonly OffroadScenarioType TESTING_THIS_SCENARIO_TYPE = OffroadScenarioType.ScenarioNotYetSelected;

    public static void Initialize()
    {
        if (HasInitialized)
        {
            return;
        }

        HasInitialized = true;

        for (OffroadScenarioType i = OffroadScenarioType.ScenarioNotYetSelected; (int) i < (int) OffroadScenarioType.Length; ++i)
        {
            OffroadScenarioTypeData D = new OffroadScenarioTypeData(i);
            Lookup[(int) i] = D;
        }
    }

    public static void FillWorkingList(bool IsForPreGame)
    {
        WorkingList.Clear();

        // A value of -1 means no candidate has been kept yet in this pass.
        int SmallestNumGenerated = -1;
        
        for (int i = 0; i < Lookup.Length; ++i)
        {
            OffroadScenarioTypeData D = Lookup[i];

            // The expansion check comes first, so it applies in pregame mode as well.
            if (D.AssociatedExpansion != Expansion.None && Game.Instance.Options.EnabledExpansions[(int) D.AssociatedExpansion] == false)
            {
                continue;
            }
            
            // Pregame lists keep only the placeholder type, and in-game lists always exclude it.
            if (IsForPreGame && D.Type != OffroadScenarioType.ScenarioNotYetSelected)
            {
                continue;
            }
            else if (IsForPreGame == false && D.Type == OffroadScenarioType.ScenarioNotYetSelected)
            {
                continue;
            }

            if(IsForPreGame == false)
            {
                if (TESTING_THIS_SCENARIO_TYPE == D.Type)
                {
                    // Include the scenario everytime when testing this scenario, regardless of what its
                    //  "doesn't show up until" variables say, because we're testing it.
                }
                else
                {
                    if (TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected)
                    {
                        continue;       // Testing, but it's not this scenario
                    }

                    if (D.DoesNotShowUpUntilXScenariosGenerated > 0 && D.DoesNotShowUpUntilXScenariosGenerated > OffroadScenarioLogic.Instance.GetNumberOfScenariosGenerated())
                    {
                        continue;
                    }
                    
                    bool NoShowUntilPreviousScenariosCompleted = false;
                    // One prerequisite that is not yet completed is enough to hide the type, so
                    // the loop stops at the first miss.
                    for (int ShowCheck = 0; ShowCheck < D.DoesNotShowUpUntilTheseScenariosCompleted.Count; ShowCheck++)
                    {
                        if (OffroadScenarioLogic.Instance.GetHasThisTypeOfScenarioBeenCompleted(D.DoesNotShowUpUntilTheseScenariosCompleted[ShowCheck]))
                        {
                            continue;
                        }

                        NoShowUntilPreviousScenariosCompleted = true;
                        break;
                    }
                    
                    if (NoShowUntilPreviousScenariosCompleted)
                    {
                        continue;
                    }

                    // Only the scenarios generated the fewest times so far are kept, for
                    // balance sake, and variety of them.
                    int NumGenerated = OffroadScenarioLogic.Instance.GetNumberOfScenariosGeneratedOfType(D.Type);
                    // When duplicates are off, any type generated even once is dropped, so every
                    // candidate that remains has a count of zero.
                    if (OffroadScenarioLogic.Instance.AllowDuplicateScenarios == false && NumGenerated > 0)
                    {
                        continue;
                    }
                    
                    // For counts 2, 1, 3, 1 in Lookup order: the first is kept with smallest 2;
                    // the second clears the list and sets smallest to 1; the third is skipped; the
                    // fourth ties and is kept, which leaves two candidates.
                    if (SmallestNumGenerated >= 0 && NumGenerated > SmallestNumGenerated)
                    {
                        continue;
                    }

                    if (SmallestNumGenerated < 0 || NumGenerated < SmallestNumGenerated)
                    {
                        // Entries kept earlier had a higher count, so they are discarded when a
                        // lower count appears.
                        WorkingList.Clear();    // must only include smallest
                        SmallestNumGenerated = NumGenerated;
                    }
                }
            }

            // Reached by the pregame placeholder, by the type under test, or by a type that passed
            // every filter.
            WorkingList.Add(D);
        }
    }

    /// <summary>
    /// Types with no case below keep Expansion.None and have no unlock rules, so only the
    /// fewest-generated rule limits them.
    /// </summary>
    public OffroadScenarioTypeData(OffroadScenarioType Type)
    {
        this.Type = Type;

        switch (this.Type)
        {
            case OffroadScenarioType.HumanMinersVsHumanMarauders:
            case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                AssociatedExpansion = Expansion.AncientShadows;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 0;
                break;

            // Hidden until at least one scenario of any type has been generated.
            case OffroadScenarioType.MournersArcade:
                AssociatedExpansion = Expansion.AncientShadows;
                DoesNotShowUpUntilXScenariosGenerated = 1;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = DoesNotShowUpUntilXScenariosGenerated;
                break;

            case OffroadScenarioType.GraySpireArcade:
                AssociatedExpansion = Expansion.AncientShadows;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 0;
                break;

            case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                AssociatedExpansion = Expansion.AncientShadows;
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.GraySpireArcade);
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 1;
                break;

            case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                AssociatedExpansion = Expansion.AncientShadows;
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.MournersArcade);
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 2;
                break;

            // Needs both prerequisite types completed and at least four scenarios generated in
            // total.
            case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                AssociatedExpansion = Expansion.AncientShadows;
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.HumanRebelsRoamingEnclaveRescue);
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips);
                DoesNotShowUpUntilXScenariosGenerated = 4;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 4;
                break;

            case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                AssociatedExpansion = Expansion.AncientShadows;
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.HumanMinersVsHumanMarauders);
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire);
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.GraySpireArcade);
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 4;
                break;

            // Comes at the end of the unlock chain, since both of its prerequisites have
            // prerequisites of their own.
            case OffroadScenarioType.BrawlRoyale:
                AssociatedExpansion = Expansion.AncientShadows;
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire);
                DoesNotShowUpUntilTheseScenariosCompleted.Add(OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids);
                DoesNotShowUpUntilXScenariosGenerated = 4;
                TestOnly_BalanceTestAssumeThisManyPreviousWins = 8;
                break;
        }
    }
}

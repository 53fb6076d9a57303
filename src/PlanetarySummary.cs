/*
 * Builds and orders the per-planet list of unit-type summaries that the planetary summary panel
 * shows, and loads that panel's icons. Recalculate first ages out stale entries through Reset,
 * then fills the persistent allegiance-by-group grid in one of two modes. Guide mode lists every
 * prototype of one mark level. Normal mode counts the visible units on the current planet and adds
 * the local player's control groups 0–9. The filled grid cells are then copied into
 * CurrentPlanetShipTypes and sorted for display, so the grid carries state from one call to the
 * next while the list is rebuilt each time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlanetarySummary
{
    /// <summary>
    /// Icon images shared by all instances; the plain, My, Allied and Enemy sets cover each
    /// fixed/mobile and military/non-military combination.
    /// </summary>
    public static GameImage Inner;
    public static GameImage InnerFixedMilitary;
    public static GameImage InnerFixedNonMilitary;
    public static GameImage InnerMobileMilitary;
    public static GameImage InnerMobileNonMilitary;
    public static GameImage InnerFixedMilitaryMy;
    public static GameImage InnerFixedNonMilitaryMy;
    public static GameImage InnerMobileMilitaryMy;
    public static GameImage InnerMobileNonMilitaryMy;
    public static GameImage InnerFixedMilitaryAllied;
    public static GameImage InnerFixedNonMilitaryAllied;
    public static GameImage InnerMobileMilitaryAllied;
    public static GameImage InnerMobileNonMilitaryAllied;
    public static GameImage InnerFixedMilitaryEnemy;
    public static GameImage InnerFixedNonMilitaryEnemy;
    public static GameImage InnerMobileMilitaryEnemy;
    public static GameImage InnerMobileNonMilitaryEnemy;

    /// <summary>
    /// Reloads every icon into the static fields with clamped wrapping, so each new instance
    /// overwrites the shared images and at least one instance must be built before they are read.
    /// </summary>
    public PlanetarySummary()
    {
        Inner = Game.Instance.GetGameImage("PlanetarySummary/Inner", TextureWrapMode.Clamp);
        InnerFixedMilitary = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedMilitary", TextureWrapMode.Clamp);
        InnerFixedNonMilitary = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedNonMilitary", TextureWrapMode.Clamp);
        InnerMobileMilitary = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileMilitary", TextureWrapMode.Clamp);
        InnerMobileNonMilitary = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileNonMilitary", TextureWrapMode.Clamp);

        InnerFixedMilitaryMy = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedMilitaryMy", TextureWrapMode.Clamp);
        InnerFixedNonMilitaryMy = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedNonMilitaryMy", TextureWrapMode.Clamp);
        InnerMobileMilitaryMy = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileMilitaryMy", TextureWrapMode.Clamp);
        InnerMobileNonMilitaryMy = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileNonMilitaryMy", TextureWrapMode.Clamp);

        InnerFixedMilitaryAllied = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedMilitaryAllied", TextureWrapMode.Clamp);
        InnerFixedNonMilitaryAllied = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedNonMilitaryAllied", TextureWrapMode.Clamp);
        InnerMobileMilitaryAllied = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileMilitaryAllied", TextureWrapMode.Clamp);
        InnerMobileNonMilitaryAllied = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileNonMilitaryAllied", TextureWrapMode.Clamp);

        InnerFixedMilitaryEnemy = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedMilitaryEnemy", TextureWrapMode.Clamp);
        InnerFixedNonMilitaryEnemy = Game.Instance.GetGameImage("PlanetarySummary/InnerFixedNonMilitaryEnemy", TextureWrapMode.Clamp);
        InnerMobileMilitaryEnemy = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileMilitaryEnemy", TextureWrapMode.Clamp);
        InnerMobileNonMilitaryEnemy = Game.Instance.GetGameImage("PlanetarySummary/InnerMobileNonMilitaryEnemy", TextureWrapMode.Clamp);
    }

    /// <summary>
    /// Row indices into CurrentPlanetShipGroups for each allegiance; SetGroupTypeIntegers can
    /// collapse them all to 0.
    /// </summary>
    public static int Me = 1;
    public static int Allies = 2;
    public static int Enemies = 3;

    /// <summary>
    /// Display list, rebuilt and sorted at the end of every Recalculate from the non-null cells of
    /// CurrentPlanetShipGroups.
    /// </summary>
    public List<ShipTypeSummary> CurrentPlanetShipTypes = new List<ShipTypeSummary>();
    /// <summary>
    /// Grid indexed by allegiance row and group identifier; cells persist between Recalculate calls
    /// so per-summary counts and timestamps carry over until Reset removes them.
    /// </summary>
    public ShipTypeSummary[,] CurrentPlanetShipGroups = new ShipTypeSummary[4, 3110];
    /// <summary>
    /// True when the local side may see enemy and minor-faction units here; set by Recalculate.
    /// </summary>
    public bool HasScouts;

    public static int Allegiance_All;

    /// <summary>
    /// With ClearAll, drops every summary at once; otherwise prunes entries that have not been seen
    /// lately and then resets the survivors.
    /// </summary>
    public void Reset(bool ClearAll)
    {
        if (ClearAll)
        {
            // Sets the game-wide last-rebuild second to -1 alongside clearing the list and the
            // grid.
            Game.Instance.LastCurrentPlanetShipTypesGameSecond = -1;
            CurrentPlanetShipTypes.Clear();
            // Only columns up to HighestExistingIdentifier are cleared, not the whole allocated
            // width of the grid.
            for (int i = 0; i < 4; i++)
                for (int j = 0; j <= GroupIdentifier.HighestExistingIdentifier; j++)
                    CurrentPlanetShipGroups[i, j] = null;
            return;
        }

        for (int i = 0; i < CurrentPlanetShipTypes.Count; i++)
        {
            ShipTypeSummary T = CurrentPlanetShipTypes[i];
            // An entry that has never been stamped, or that gained any units since its last reset,
            // gets its last-seen time set to now and is kept.
            if ((T.LastHadGameSecond == 0) || (T.HasAllySinceReset) || (T.HasEnemySinceReset) || (T.HasMySinceReset) || (T.HasElsewhereSinceReset))
            {
                T.LastHadGameSecond = Game.Instance.GameSecond;
                continue;
            }
            // Otherwise it is dropped once more than 60 game seconds have passed: last seen at 100
            // and now at 161 gives 61 and removes it, while at 160 it stays. An entry whose
            // ControlGroupNumber is 10 is also dropped as soon as it holds no enemies.
            if (((Game.Instance.GameSecond - T.LastHadGameSecond) > 60) || ((T.ControlGroupNumber == 10) && (T.TotalEnemy == 0)))
            {
                CurrentPlanetShipTypes.RemoveAt(i);
                // The cell is nulled in all four rows for that group identifier, so the next
                // Recalculate creates a fresh summary if the type returns.
                for (int j = 0; j < 4; j++)
                {
                    CurrentPlanetShipGroups[j, T.GroupIdentifierNumber] = null;
                }
                // RemoveAt shifts the next element into slot i, so stepping back keeps it from
                // being skipped.
                i--;
                continue;
            }
        }
        // The per-entry Reset runs only after the keep-or-remove checks above have read the
        // since-reset flags.
        foreach (ShipTypeSummary T in CurrentPlanetShipTypes)
            T.Reset();
    }

    /// <summary>
    /// Rewrites the static row indices. When colours are combined, all three become 0, so every
    /// allegiance shares row 0 and units of one group identifier merge into one summary.
    /// </summary>
    public static void SetGroupTypeIntegers(bool combinePlanetarySummaryIconColors)
    {
        if (!combinePlanetarySummaryIconColors)
        {
            Me = 1;
            Allies = 2;
            Enemies = 3;
        }
        else
        {
            Me = 0;
            Allies = 0;
            Enemies = 0;
        }
    }

    /// <summary>
    /// Refreshes the grid and the sorted list for the planet currently shown in the UI.
    /// </summary>
    public void Recalculate()
    {
        // Pruning happens first, so even when no planet is shown the list is still aged before
        // returning.
        Reset(false);

        if (Game.Instance.LocalCurrentPlanetNonSim == null)
            return;

        int LocalPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

        PlanetUnitRollup TeamUnits = Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[0];
        // Visibility is granted by allied scouts, by a planet controlled by the local player's
        // team, or by a game without fog of war, checked in that order.
        HasScouts = (TeamUnits.HumanAlliedScouts.Count > 0);

        // If no scouts, its still okay if controlled by the player
        if (!HasScouts)
            HasScouts = Player.AreSameTeam(Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer, LocalPlayerNumber);

        if (!HasScouts)
            HasScouts = (Game.Instance.Options.FowType == FogOfWarType.None);

        // Weaker visibility: any scouts, or any non-blind allied units, lets recently arrived
        // hidden-unless-seen units appear.
        bool HasBlindScoutRequired = ((HasScouts) || (TeamUnits.HumanAlliedNonBlind.Count > 0));

        // Guide mode: a non-negative mark level replaces the planet's contents with a catalogue of
        // all prototypes of that level.
        if (Game.Instance.ShowGuideForMark >= 0)
        {
            // Clears the whole grid so that no units from the planet mix into the guide.
            Reset(true);
            foreach (ForegroundObject O in DatabaseContent.FgPrototypes)
            {
                if (O == null)
                    continue;
                if (O.UnitData.Immutable.IsOmittedFromPlanetarySummaryGuide)
                    continue;
                if (O.UnitData.Immutable.ShipLevel != Game.Instance.ShowGuideForMark)
                    continue;
                // If the expansion is not enabled, skip this
                if (O.UnitData.Immutable.AssociatedExpansion == Expansion.Length)
                    continue;
				if (O.UnitData.Immutable.AssociatedExpansion != Expansion.None && !Game.Instance.Options.EnabledExpansions[(int)O.UnitData.Immutable.AssociatedExpansion])
                    continue;
                ShipTypeSummary TS;
                // All guide entries go into the Me row and only record type presence, with no unit
                // counts.
                if (CurrentPlanetShipGroups[Me, O.UnitData.Immutable.GroupIdentifierField] == null)
                {
                    TS = new ShipTypeSummary(O.UnitData.Immutable.Type, O.UnitData.Immutable.GroupIdentifierField, Me);
                    CurrentPlanetShipGroups[Me, O.UnitData.Immutable.GroupIdentifierField] = TS;
                }
                else
                    TS = CurrentPlanetShipGroups[Me, O.UnitData.Immutable.GroupIdentifierField];

                TS.SetTypePresent(O);
            }
        }
        else
        {
            // Normal mode walks every unit on the planet and files each under an allegiance row
            // and its group identifier.
            foreach (List<ForegroundObject> L in Game.Instance.LocalCurrentPlanetNonSim.AllUnitLists)
            {
                foreach (ForegroundObject O in L)
                {
                    bool IsEnemy;
                    bool IsOurs;

                    // Minor factions are never ours and count as enemies unless their stance is
                    // PlayerAlly or AllyToAll, which puts friendly ones in the Allies row.
                    if (O.ActionStatus == ActionStatus.MinorFaction)
                    {
                        // Make this just like PlayerAlly so it shows up in the right color
                        IsOurs = false;
                        IsEnemy = (O.UnitData.Immutable.MinorFactionStance != MinorFactionStance.PlayerAlly) && (O.UnitData.Immutable.MinorFactionStance != MinorFactionStance.AllyToAll);
                    }
                    else
                    {
                        IsOurs = ((O.UnitData.PlayerNumber == LocalPlayerNumber));
                        IsEnemy = !Player.AreSameTeam(O.UnitData.PlayerNumber, LocalPlayerNumber);
                    }

                    // Must be a scout to even see this planet's contents
                    if ((!HasScouts) && ((IsEnemy) || (O.ActionStatus == ActionStatus.MinorFaction)))
                        continue;

                    // Dead units, units awaiting removal and ship modules are never listed.
                    if ((O.Health <= 0) || (O.ToBeRemoved))
                        continue;

                    if (O.UnitData.Immutable.ShipType == ShipType.ShipModule)
                        continue;

                    // Some units (including fleets) are not known to be there if they haven't been seen recently
                    if ((!HasBlindScoutRequired) && (O.UnitData.Immutable.DoesNotShowOnPlanetarySummaryUnlessPlayerHasSomeVisibility) && (Game.Instance.LocalCurrentPlanetNonSim.LastScoutedGameSecond < O.ExistedSinceGameSecond))
                        continue;

                    // Chooses the row: ours first, then enemy, and anything else, including
                    // friendly minor factions, goes to Allies.
                    int PlayerColourId;
                    if (IsOurs) PlayerColourId = Me;
                    else if (IsEnemy) PlayerColourId = Enemies;
                    else PlayerColourId = Allies;

                    // Enemy - don't show the actual ship - show stealth or cloak instead
                    if ((IsEnemy) && (O.CloakingLevel != CloakingLevel.None))
                    {
                        // Force accumulation into cloaked planetary summary line
                        ShipTypeSummary PlanetarySummaryGroup;
                        if (CurrentPlanetShipGroups[Enemies, 10] == null)
                        {
                            PlanetarySummaryGroup = new ShipTypeSummary(10, 10, Enemies);
                            CurrentPlanetShipGroups[Enemies, 10] = PlanetarySummaryGroup;
                        }
                        else
                            PlanetarySummaryGroup = CurrentPlanetShipGroups[Enemies, 10];
                        // Only AddEnemy is called here, with no SetTypePresent, so the pooled line
                        // does not record the cloaked unit's real type.
                        PlanetarySummaryGroup.AddEnemy(O);
                    }
                    else
                    {
                        ShipTypeSummary PlanetarySummaryGroup;
                        // Finds or lazily creates the summary for this row and group identifier,
                        // then counts the unit under its allegiance.
                        if (CurrentPlanetShipGroups[PlayerColourId, O.UnitData.Immutable.GroupIdentifierField] == null)
                        {
                            PlanetarySummaryGroup = new ShipTypeSummary(O.UnitData.Immutable.Type, O.UnitData.Immutable.GroupIdentifierField, PlayerColourId);
                            CurrentPlanetShipGroups[PlayerColourId, O.UnitData.Immutable.GroupIdentifierField] = PlanetarySummaryGroup;
                        }
                        else
                            PlanetarySummaryGroup = CurrentPlanetShipGroups[PlayerColourId, O.UnitData.Immutable.GroupIdentifierField];

                        if (IsEnemy)
                            PlanetarySummaryGroup.AddEnemy(O);
                        else if (IsOurs)
                            PlanetarySummaryGroup.AddMy(O);
                        else
                            PlanetarySummaryGroup.AddAlly(O);
                        PlanetarySummaryGroup.SetTypePresent(O);
                    }
                }
            }

            // Control groups 0–9 of the local player are added to the Me row at columns equal to
            // the group number, whether or not their units are on this planet.
            Player LocalPlayer = Game.Instance.players[LocalPlayerNumber];
            for (int GroupId = 0; GroupId <= 9; GroupId++)
            {
                List<ForegroundObject> L = LocalPlayer.HumanControlGroups[GroupId];
                if ((L == null) || (L.Count == 0))
                    continue;

                ShipTypeSummary PlanetarySummaryGroup;
                if (CurrentPlanetShipGroups[Me, GroupId] == null)
                {
                    PlanetarySummaryGroup = new ShipTypeSummary(GroupId, GroupId, Me);
                    CurrentPlanetShipGroups[Me, GroupId] = PlanetarySummaryGroup;
                }
                else
                {
                    PlanetarySummaryGroup = CurrentPlanetShipGroups[Me, GroupId];
                    // A reused group summary has its type presence cleared first, so it reflects
                    // only the group's current members.
                    PlanetarySummaryGroup.ClearObjectTypePresence();
                }

                foreach (ForegroundObject O in L)
                {
                    // Members on the shown planet count as present; members elsewhere are tallied
                    // separately so the group still appears.
                    if (O.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim)
                        PlanetarySummaryGroup.AddMy(O);
                    else
                        PlanetarySummaryGroup.AddMyElsewhere(O);
                    PlanetarySummaryGroup.SetTypePresent(O);
                }
            }
        }

        // The list keeps only summaries last added on this planet, all summaries in guide mode,
        // and control groups; other cells stay in the grid for later calls.
        CurrentPlanetShipTypes.Clear();
        for (int i = 0; i < 4; i++)
            for (int j = 0; j <= GroupIdentifier.HighestExistingIdentifier; j++)
            {
                if (CurrentPlanetShipGroups[i, j] != null)
                {
                    if ((CurrentPlanetShipGroups[i, j].PlanetNumberOfLastAdd == Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber) || (Game.Instance.ShowGuideForMark >= 0) || (CurrentPlanetShipGroups[i, j].IsControlGroup))
                        CurrentPlanetShipTypes.Add(CurrentPlanetShipGroups[i, j]);
                }
            }
        // Display order: control groups first in ascending number, then entries with our units,
        // then with allies, then with enemies. Non-group entries follow by descending
        // ControlGroupNumber and descending SummaryIconType.
        Comparison<ShipTypeSummary> comparison = delegate(ShipTypeSummary f1, ShipTypeSummary f2)
        {
                int res = f2.IsControlGroup.CompareTo(f1.IsControlGroup);
                if ((res == 0) && (f2.IsControlGroup)) res = f1.ControlGroupNumber.CompareTo(f2.ControlGroupNumber);
                // Booleans are compared f2 against f1, so true sorts ahead of false: an entry that
                // has had our units comes before one that has not.
                if (res == 0) res = (f2.MaxTotalMy > 0).CompareTo((f1.MaxTotalMy > 0));
                if (res == 0) res = (f2.MaxTotalAllies > 0).CompareTo((f1.MaxTotalAllies > 0));
                if (res == 0) res = (f2.MaxTotalEnemy > 0).CompareTo((f1.MaxTotalEnemy > 0));
                if ((res == 0) && (f2.IsControlGroup == false)) res = f2.ControlGroupNumber.CompareTo(f1.ControlGroupNumber);
                if (res == 0) res = f2.LocalPlayerUnitData.Immutable.SummaryIconType.CompareTo(f1.LocalPlayerUnitData.Immutable.SummaryIconType);
                if (res == 0) res = f2.LocalPlayerUnitData.Immutable.IsOfficialMobileMilitary.CompareTo(f1.LocalPlayerUnitData.Immutable.IsOfficialMobileMilitary);
                if (res == 0) res = f2.LocalPlayerUnitData.Immutable.IsExtendedMobileMilitary.CompareTo(f1.LocalPlayerUnitData.Immutable.IsExtendedMobileMilitary);
                if (res == 0) res = f2.LocalPlayerUnitData.Immutable.IsUnofficialMobileMilitary.CompareTo(f1.LocalPlayerUnitData.Immutable.IsUnofficialMobileMilitary);
                // Unit class ordering: starships, turrets, launched missiles, heavy defenses with
                // force fields, then any type outside the five economic and command kinds, then
                // resource, constructor, command station, command post and wormhole guard post.
                if (res == 0)
                {
                    res = f2.LocalPlayerUnitData.Immutable.IsStarship.CompareTo(f1.LocalPlayerUnitData.Immutable.IsStarship);
                    if (res == 0) res = f2.LocalPlayerUnitData.Immutable.IsTurret.CompareTo(f1.LocalPlayerUnitData.Immutable.IsTurret);
                    if (res == 0) res = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Launched_Missile).CompareTo(f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Launched_Missile);
                    if (res == 0)
                    {
                        bool f2_isHD = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Heavy_Defense) || (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Force_Field);
                        bool f1_isHD = (f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Heavy_Defense) || (f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Force_Field);
                        res = f2_isHD.CompareTo(f1_isHD);
                    }
                    if (res == 0)
                    {
                        bool f2_isSpecial = (f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Resource) && (f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Constructor) && (f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Post) && (f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.WormholeGuardPost) && (f2.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Station);
                        bool f1_isSpecial = (f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Resource) && (f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Constructor) && (f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Post) && (f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.WormholeGuardPost) && (f1.LocalPlayerUnitData.Immutable.ShipType != ShipType.Command_Station);
                        res = f2_isSpecial.CompareTo(f1_isSpecial);
                    }
                    if (res == 0) res = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Resource).CompareTo(f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Resource);
                    if (res == 0) res = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Constructor).CompareTo(f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Constructor);
                    if (res == 0) res = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Station).CompareTo(f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Station);
                    if (res == 0) res = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Post).CompareTo(f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.Command_Post);
                    if (res == 0) res = (f2.LocalPlayerUnitData.Immutable.ShipType == ShipType.WormholeGuardPost).CompareTo(f1.LocalPlayerUnitData.Immutable.ShipType == ShipType.WormholeGuardPost);
                    // The final tie-break is ShortName ascending, the one key compared f1 against
                    // f2.
                    if (res == 0) res = f1.LocalPlayerUnitData.Immutable.ShortName.CompareTo(f2.LocalPlayerUnitData.Immutable.ShortName);
                }
                return res;
            };
        CurrentPlanetShipTypes.Sort(comparison);
    }
}

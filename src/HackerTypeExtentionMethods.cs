/*
 * Extension methods on HackerType decide whether a hack can run on a planet and then carry it out.
 * TryDoHack first calls GetIsHackerActive. That method uses
 * GetCanBePerformedMultipleTimesOnOnePlanet and the planet's PreviouslyPerformedHackingTypes to
 * block repeats of one-shot hacks. It then requires an orbital command station owned by player
 * number 8 or above, and finally a condition specific to the hack type. When the hack is active,
 * TryDoHack applies the type's effect, records it with HackingLogic, marks the type as performed
 * on the hacker's current planet and posts a localized success message. Design corruption and
 * design download both end in RemoveAIDesignFromGame, which strips the type from every planet's
 * tied list and kills a planet's backup servers once that list is empty.
 */
using System.Collections.Generic;
using System;

public static class HackerTypeExtentionMethods
{
    /// <summary>
    /// Only KnowledgeHacker, ShipDesignCorruptor, ShipDesignDownloader, UnitSabotageHacker and
    /// SensorHacker may repeat on the same planet. Every other listed type, and any type not
    /// listed, is one-shot. GetIsHackerActive reads this to decide whether
    /// PreviouslyPerformedHackingTypes blocks the hack.
    /// </summary>
    public static bool GetCanBePerformedMultipleTimesOnOnePlanet(this HackerType HackerType)
    {
        switch (HackerType)
        {
            case HackerType.KnowledgeHacker: return true;
            case HackerType.ShipDesignHacker: return false;
            case HackerType.FabricatorHacker: return false;
            case HackerType.AdvancedConstructorHacker: return false;
            case HackerType.ShipDesignCorruptor: return true;
            case HackerType.ShipDesignDownloader: return true;
            case HackerType.UnitSabotageHacker: return true;
            case HackerType.SensorHacker: return true;
            case HackerType.NomadBeaconHacker: return false;
            case HackerType.ExileSurveyHacker: return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true only when three gates pass in order: the repeat check, the station check, then
    /// the type's own condition. Types without a case, and cases whose condition fails, fall
    /// through to false.
    /// </summary>
    public static bool GetIsHackerActive(this HackerType HackerType, Planet p, ForegroundObject hacker)
    {
        if (HackerType.GetCanBePerformedMultipleTimesOnOnePlanet() == false)
        {
            // TryDoHack adds each performed type to this list, so a one-shot type becomes inactive
            // on that planet after its first success.
            if (p.PreviouslyPerformedHackingTypes.Contains(HackerType) == true)
                return false;
        }
        // A planet with no orbital command station, or with one owned by a player numbered below
        // 8, allows no hack of any type; for example, PlayerNumber 3 returns false here.
        if (p.OrbitalCommandStation == null || p.OrbitalCommandStation.UnitData.PlayerNumber < 8)
            return false;

        switch (HackerType)
        {
            case HackerType.KnowledgeHacker:
                // Active while the hacker's player has gathered less knowledge from this planet
                // than the hacker's effective cap. TryDoHack returns right after its activity
                // check for this type, so this method applies no effect for it.
                if (hacker.UnitData.Player.KnowledgeFromPlanets[p.PlanetNumber] < hacker.GetEffectiveMaxKnowledgeCanGather())
                    return true;
                break;
            case HackerType.ShipDesignHacker:
                if (p.AvailableBonusTypes.Count > 0)
                    return true;
                break;
            case HackerType.FabricatorHacker:
                if (p.GetHasAIControlledFabricator() == true)
                    return true;
                break;
            case HackerType.AdvancedConstructorHacker:
                if (p.GetHasAIControlledAdvancedConstructor() == true)
                    return true;
                break;
            case HackerType.ShipDesignCorruptor:
                // Corruptor and downloader share one condition: the planet must still have tied AI
                // bonus types and at least one design backup server.
                if (p.AIBonusTypesTiedToThisPlanet.Count > 0)
                    if(p.FgDesignBackupServers.Count > 0)
                        return true;
                break;
            case HackerType.ShipDesignDownloader:
                if (p.AIBonusTypesTiedToThisPlanet.Count > 0)
                    if (p.FgDesignBackupServers.Count > 0)
                        return true;
                break;
            case HackerType.UnitSabotageHacker:
                if(p.FgCanBeSabotagedUnits.Count > 0)
                    return true;
                break;
            case HackerType.SensorHacker:
                // Sensor hacking has no condition beyond the repeat and station gates.
                return true;
            case HackerType.NomadBeaconHacker:
                // Inactive while this type's debuff is already active on the planet, so TryDoHack
                // does not reapply it.
                if (p.FgNomadBeacons.Count > 0 && !p.GetIsHackingDebuffActive(HackerType))
                    return true;
                break;
            case HackerType.ExileSurveyHacker:
                // Once the exile signal has been found, surveys are inactive on every planet.
                if (MinorFactionLogic_ExodianBlade.Instance.ExileSignalHasBeenFound == true)
                    return false;
                // A survey needs a planet whose distance is not yet known to humans and that is
                // neither offroad nor nomad. TryDoHack sets the known flag, so each planet can be
                // surveyed only once.
                if (p.DistanceFromHiddenExodianBladeIsKnownToHumans == false && !p.IsOffroad && !p.IsNomad)
                    return true;
                break;
        }
        return false;
    }

    /// <summary>
    /// Re-checks GetIsHackerActive itself, so callers need not check first. nameString and
    /// extraString stay empty unless a case fills them, and they become the format arguments of the
    /// success message at the end.
    /// </summary>
    public static void TryDoHack(this HackerType HackerType, Planet p, ForegroundObject Hacker, Player player)
    {
        if (HackerType.GetIsHackerActive(p, Hacker) == false)
            return;
        string nameString = string.Empty;
        string extraString = string.Empty;
        switch (HackerType)
        {
            case HackerType.KnowledgeHacker:
                // This type gets no effect, record, performed mark or message from this method.
                return;
            case HackerType.ShipDesignHacker:
                HackingLogic.Instance.RecordShipDesignHack();
                break;
            case HackerType.FabricatorHacker:
                // Only players 8 and 9 are scanned, matching the station-owner rule in
                // GetIsHackerActive. Units are matched by the hacker's current planet, and a
                // constructor type already in HackedConstructorTypes is skipped.
                for (int i = 8; i <= 9; i++)
                {
                    Player minorPlayer = Game.Instance.players[i];
                    for (int j = 0; j < minorPlayer.Fabricators.Count; j++)
                    {
                        ForegroundObject item = minorPlayer.Fabricators[j];
                        if (item.CurrentPlanet != Hacker.CurrentPlanet) continue;
                        if (!HackingLogic.Instance.HackedConstructorTypes.Contains(item.UnitData.Immutable.Type))
                            HackingLogic.Instance.RecordFabricatorHack(item.UnitData.Immutable.Type);
                    }
                }
                break;
            case HackerType.AdvancedConstructorHacker:
                for (int i = 8; i <= 9; i++)
                {
                    Player minorPlayer = Game.Instance.players[i];
                    for (int j = 0; j < minorPlayer.AdvancedFactories.Count; j++)
                    {
                        ForegroundObject item = minorPlayer.AdvancedFactories[j];
                        if (item.CurrentPlanet != Hacker.CurrentPlanet) continue;
                        if (!HackingLogic.Instance.HackedConstructorTypes.Contains(item.UnitData.Immutable.Type))
                            HackingLogic.Instance.RecordAdvancedConstructorHack(item.UnitData.Immutable.Type);
                    }
                    // Starship constructors are checked against the same HackedConstructorTypes
                    // collection as factories and fabricators.
                    for (int j = 0; j < minorPlayer.AdvancedStarshipConstructors.Count; j++)
                    {
                        ForegroundObject item = minorPlayer.AdvancedStarshipConstructors[j];
                        if (item.CurrentPlanet != Hacker.CurrentPlanet) continue;
                        if (!HackingLogic.Instance.HackedConstructorTypes.Contains(item.UnitData.Immutable.Type))
                            HackingLogic.Instance.RecordAdvancedConstructorHack(item.UnitData.Immutable.Type);
                    }
                }
                break;
            case HackerType.ShipDesignCorruptor:
                // corruptedTypes gathers the types newly added to either player's corrupted list,
                // each one once. Example: with tied types [A, B], player 8 already holding A and
                // player 9 holding neither, player 8 adds B and player 9 adds A and B.
                // corruptedTypes is then [B, A], and the message names "B, A". A type already
                // corrupted for both players is neither recorded nor removed.
                List<ShipType> corruptedTypes = new List<ShipType>();
                for (int i = 8; i <= 9; i++)
                {
                    Player minorPlayer = Game.Instance.players[i];
                    for (int j = 0; j < Hacker.CurrentPlanet.AIBonusTypesTiedToThisPlanet.Count; j++)
                    {
                        ShipType type = Hacker.CurrentPlanet.AIBonusTypesTiedToThisPlanet[j];
                        if (!minorPlayer.CorruptedBonusShipTypes.Contains(type))
                        {
                            minorPlayer.CorruptedBonusShipTypes.Add(type);
                            if (!corruptedTypes.Contains(type))
                                corruptedTypes.Add(type);
                        }
                    }
                    // Called for each of the two players after its corrupted list is updated, even
                    // when nothing new was added.
                    minorPlayer.ResetUnitTypes();
                }

                // Removal runs only after both player loops finish, so the tied list read above is
                // not changed while it is being iterated.
                for (int i = 0; i < corruptedTypes.Count; i++)
                {
                    ShipType type = corruptedTypes[i];
                    HackingLogic.Instance.RecordDesignCorruption();
                    RemoveAIDesignFromGame(Hacker, type);
                    // Builds a comma-separated list by putting the separator before every name
                    // except the first.
                    if(i > 0)
                        nameString += ", ";
                    nameString += ShipTypeData.Dictionary[(int)type].Name;
                }
                break;
            case HackerType.ShipDesignDownloader:
                // Types come from a copy of the planet's list, because RemoveAIDesignFromGame
                // removes the current type from this planet's list.
                List<ShipType> downloadTypes = new List<ShipType>(Hacker.CurrentPlanet.AIBonusTypesTiedToThisPlanet);
                for (int i = 0; i < downloadTypes.Count; i++)
                {
                    ShipType type = downloadTypes[i];
                    // Each type is unlocked for the player's team, recorded, then removed from
                    // every planet's tied list, so no planet stays tied to it afterwards.
                    player.UnlockSpecificBonusUnitTypeForPlayerTeam(Hacker.CurrentPlanet, type, false, false);
                    HackingLogic.Instance.RecordDesignDownload(type);
                    RemoveAIDesignFromGame(Hacker, type);
                    if (i > 0)
                        nameString += ", ";
                    nameString += ShipTypeData.Dictionary[(int)type].Name;
                }
                break;
            case HackerType.UnitSabotageHacker:
                // The ability recharge below is set whether or not a sabotage target was found.
                ForegroundObject sabotageCandidate = Hacker.GetCurrentUnitSabotageTargetSimOrNonSim(p);
                if (sabotageCandidate != null)
                {
                    nameString = sabotageCandidate.UnitData.Immutable.ShortName;
                    sabotageCandidate.Die(DeathCause.SabotageHackered, Hacker);
                    HackingLogic.Instance.RecordUnitSabotage();
                }
                Hacker.AbilityRechargeSeconds = Hacker.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;
                break;
            case HackerType.SensorHacker:
                // Applies this type's debuff with the value 35; the nomad beacon case passes -1
                // instead.
                p.ApplyHackingDebuff(HackerType, 35);
                nameString = p.Name;
                Hacker.AbilityRechargeSeconds = Hacker.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;
                HackingLogic.Instance.RecordSensorHack();
                break;
            case HackerType.NomadBeaconHacker:
                // While this debuff is active, NomadBeaconHacker's activity check returns false.
                p.ApplyHackingDebuff(HackerType, -1);
                nameString = p.Name;
                HackingLogic.Instance.RecordBeaconHack();
                break;
            case HackerType.ExileSurveyHacker:
                p.DistanceFromHiddenExodianBladeIsKnownToHumans = true;
                nameString = p.Name;
                // A non-negative distance prints as is (3 gives "3"). A value below -1 prints as a
                // lower bound (-5 gives ">5"). Exactly -1 uses the localized very-distant text.
                if (p.DistanceFromHiddenExodianBlade >= 0)
                    extraString = p.DistanceFromHiddenExodianBlade.ToString();
                else if (p.DistanceFromHiddenExodianBlade < -1)
                    extraString = ">" + (-p.DistanceFromHiddenExodianBlade);
                else
                    extraString = Language.Current.GetValue("ExileSurvey_VeryDistant");
                HackingLogic.Instance.RecordExileSurvey();
                break;
        }

        // The mark goes on the hacker's current planet and feeds the repeat check in
        // GetIsHackerActive for one-shot types. The Contains check keeps the list free of
        // duplicates.
        if (!Hacker.CurrentPlanet.PreviouslyPerformedHackingTypes.Contains(HackerType))
            Hacker.CurrentPlanet.PreviouslyPerformedHackingTypes.Add(HackerType);

        // The localization key is built from the enum name, for example
        // HackingType_SensorHacker_SuccessText, with nameString and extraString passed as format
        // arguments {0} and {1}.
        ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("HackingType_" + HackerType + "_SuccessText"), nameString, extraString), ColorMath.LightBlue);
    }

    /// <summary>
    /// Scans every planet and removes the type from each tied list that holds it; List.Remove drops
    /// one occurrence. When a planet's list becomes empty, its backup servers are killed with the
    /// hacker credited, and servers already flagged ToBeRemoved are skipped.
    /// </summary>
    private static void RemoveAIDesignFromGame(ForegroundObject Hacker, ShipType corruptedType)
    {
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet aIPlanet = Game.Instance.planets[i];
            if (aIPlanet.AIBonusTypesTiedToThisPlanet.Contains(corruptedType) == true)
            {
                aIPlanet.AIBonusTypesTiedToThisPlanet.Remove(corruptedType);
                if (aIPlanet.AIBonusTypesTiedToThisPlanet.Count <= 0)
                {
                    //remove backup servers from the planet
                    for (int j = 0; j < aIPlanet.FgDesignBackupServers.Count; j++)
                    {
                        ForegroundObject fgbackupServer = aIPlanet.FgDesignBackupServers[j];
                        if (fgbackupServer.ToBeRemoved == true) continue;
                        fgbackupServer.Die(DeathCause.SabotageHackered, Hacker);
                    }
                }
            }
        }
    }
}

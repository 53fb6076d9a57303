/*
 * Chooses planets, targets and ship mixes for AI event attacks (exos) and sends them as spawn
 * commands. Breadth-first searches over LinkedPlanets build hop layers in a shared working list.
 * Those layers serve two purposes: picking a planet at a preferred distance from human territory,
 * and finding warp-in planets near a target. A reused armada splits a point budget into battle
 * groups. Each group spreads its budget over tier and subtier slots priced by a lookup table, then
 * fills those slots with random eligible unit types. Deploy serializes each group as
 * "type,amount$type,amount" inside a SpawnEventAttack command. Working lists, static tier tables
 * and the shared armada keep state between calls, and the fill steps clear them before refilling.
 */
using Zenmevel.Universal;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Deploy maps these to the leader type sent with each spawn command. None and NoCoordination send
/// no leader. CoordinateAgainstAllButFirstTarget sends none only for the group aimed at the first
/// target. CoordinateAgainstAllTargets sends each group's leader unless a control ship is added.
/// </summary>
public enum ArmadaCoordinationType : byte { None, NoCoordination, CoordinateAgainstAllButFirstTarget, CoordinateAgainstAllTargets, Length }
/// <summary>
/// FillPointsByTier reads this to split a group's budget between lead ship, escorts and pickets.
/// None, Normal, SmallPicketForce and TinyPicketForce all get the even three-way split there; the
/// picket variants only shrink the picket ship cap. SendEventAttack allows several battle groups
/// only for None.
/// </summary>
public enum EventAttackCompositionType : byte { None, Normal, LeadShipHeavy, BiggestLeadShipPhysicallyPossible, NoPicketForce, SmallPicketForce, TinyPicketForce, Length }
/// <summary>
/// Singleton that plans and launches event attacks; the nested armada, battle group and line item
/// classes hold a composition between population and deployment.
/// </summary>
public class EventAttackLogic {
  #region Singleton
  private EventAttackLogic() { }
  /// <summary>
  /// The single shared instance; results that live in its working lists, such as the list from
  /// GetListOfPlanetsSortedByDistanceFromPlanet, are overwritten by the next call that fills them.
  /// </summary>
  public static EventAttackLogic Instance = new EventAttackLogic();
  #endregion

  #region Instance Members
  #region Internal Members
  /// <summary>
  /// Planets an attack may spawn on. It is filled by FillWorkingEligibleChaseSpawnPlanetList or set
  /// to one forced origin, then read by EventAttackArmada.Deploy.
  /// </summary>
  private readonly List<Planet> workingEligibleChaseSpawnPlanetList = new List<Planet>();

  private readonly List<List<Planet>> workingPlanetFindingList = new List<List<Planet>>(); //first list is the same as the origin, with the first WorkingInt set, second list contains each of those's linked planets and so on... lets us get random planets within a set distance, or predictably as far away as required for something
  /// <summary>
  /// Holds the single origin for the one-planet overload of FillWorkingPlanetFindingList and is
  /// emptied right after that search.
  /// </summary>
  private readonly List<Planet> FillWorkingPlanetFindingList_tempList = new List<Planet>();

  /// <summary>
  /// Origin sets for the preferred-distance search: every non-AI-controlled regular planet, or only
  /// planets carrying a home command station. Both are refilled per search and emptied when it
  /// returns.
  /// </summary>
  private readonly List<Planet> workingHumanTerritoryPlanetList = new List<Planet>();
  private readonly List<Planet> workingHumanHomeworldsPlanetList = new List<Planet>();

  /// <summary>
  /// Backing list handed out by GetListOfPlanetsSortedByDistanceFromPlanet; callers receive this
  /// same instance, so its contents change on the next call.
  /// </summary>
  private readonly List<Planet> GetListOfPlanetsSortedByDistanceFromPlanet_tempList = new List<Planet>();

  /// <summary>
  /// One armada reused by SendEventAttack, SendEventDefense, TriggerPreComposedExo and
  /// GetQuasiExoArmadaContents; each of them repopulates it before use.
  /// </summary>
  private readonly EventAttackArmada workingArmada = new EventAttackArmada();
  #endregion

  /// <summary>
  /// Called on the way to the MainMenu
  /// </summary>
  public void PerformClearEntireGameLogic() {
    // Empties all working lists and resets the armada's line items so no planet, unit or unit-type
    // reference from the ended game stays held here.
    ClearWorkingPlanetFindingList();
    ClearWorkingHumanTerritoryPlanetList();
    ClearWorkingHumanHomeworldsPlanetList();
    for (int i = 0; i < this.workingEligibleChaseSpawnPlanetList.Count; i++) { this.workingEligibleChaseSpawnPlanetList[i] = null; }
    this.workingEligibleChaseSpawnPlanetList.Clear();
    this.workingArmada.Clear();
    for (int i = 0; i < this.GetListOfPlanetsSortedByDistanceFromPlanet_tempList.Count; i++) { this.GetListOfPlanetsSortedByDistanceFromPlanet_tempList[i] = null; }
    this.GetListOfPlanetsSortedByDistanceFromPlanet_tempList.Clear();
  }

  /// <summary>
  /// Runs the preferred-distance search from human homeworlds only, avoiding AI core and home
  /// worlds where possible, with no reachability, AI-ownership or logging requirement; returns a
  /// planet number or -1.
  /// </summary>
  public int GetPlanetForFallenSpireSignalSpawn(int HopCount, MersenneTwister RandomToUse, bool TryToAvoidMkIVPlanetsAndWorse) {
    return Instance.GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds(HopCount, RandomToUse, TryToAvoidMkIVPlanetsAndWorse, true, -1, true, false, false, null);
  }

  /// <summary>
  /// Static scratch list shared with GetNumberOfRandomAICorePlanet; each method clears it before
  /// and after use.
  /// </summary>
  private static readonly List<Planet> GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList = new List<Planet>();
  /// <summary>
  /// Returns the PlanetNumber of a random planet about PreferredDistance hops from the chosen human
  /// origins, or -1. It first stores unfiltered hop distances in WorkingInt, then builds filtered
  /// hop layers. A layer index can therefore exceed a planet's real distance when excluded worlds
  /// force a detour. Within the chosen layer only planets with the smallest WorkingInt stay
  /// eligible. PickThisPlanetIDIfInEligibleSet wins over the random draw when it is among them.
  /// </summary>
  public int GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds(int PreferredDistance, MersenneTwister Random, bool TryToAvoidHighlyDangerousAIWorlds, bool TryToAvoidAICoreWorlds, int PickThisPlanetIDIfInEligibleSet, bool IgnoreHumanNonHomeworlds, bool RequireAccessibleFromAIHomeworlds, bool RequireAIPlanet, ZenmevelCharacterBuffer loggingBuffer) {
    int toReturn = -1;

    List<Planet> originPlanets;
    if ( IgnoreHumanNonHomeworlds ) {
      FillWorkingHumanHomeworldsPlanetList();
      originPlanets = this.workingHumanHomeworldsPlanetList;
    } else {
      FillWorkingHumanTerritoryPlanetList();
      originPlanets = this.workingHumanTerritoryPlanetList;
    }
    // Must run before FillWorkingPlanetFindingList: the tie-break below reads the WorkingInt
    // values it writes, and the filtered search then replaces the layers it leaves behind.
    SetWorkingDistanceForAllPlanetsFromOriginList(originPlanets);
    FillWorkingPlanetFindingList(originPlanets, TryToAvoidHighlyDangerousAIWorlds, TryToAvoidAICoreWorlds, RequireAccessibleFromAIHomeworlds);

    // A search ends on an empty layer, so two layers or fewer means nothing past the origins was
    // reached. The exclusions are then relaxed in two steps: first the high-tech worlds, then the
    // core and home worlds as well.
    if (workingPlanetFindingList.Count <= 2 && TryToAvoidHighlyDangerousAIWorlds) {
      FillWorkingPlanetFindingList(originPlanets, false, TryToAvoidAICoreWorlds, RequireAccessibleFromAIHomeworlds);
    }
    if (workingPlanetFindingList.Count <= 2 && TryToAvoidAICoreWorlds) {
      FillWorkingPlanetFindingList(originPlanets, false, false, RequireAccessibleFromAIHomeworlds);
    }
    // Removes, from every layer including the origin layer, each planet without a command station
    // or whose station belongs to a player numbered below the first AI player. j steps back after
    // each RemoveAt so the item shifted into place is not skipped.
    if ( RequireAIPlanet ) {
      for ( int i = 0; i < this.workingPlanetFindingList.Count; i++ ) {
        List<Planet> planetList = this.workingPlanetFindingList[i];
        for ( int j = 0; j < planetList.Count; j++ ) {
          Planet p = planetList[j];
          if ( p.OrbitalCommandStation == null || p.OrbitalCommandStation.UnitData.PlayerNumber < Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai ) {
            planetList.RemoveAt(j);
            j--;
          }
        }
      }
    }

    // Dumps each layer's size and planet names, only when advanced logging is on and a buffer was
    // passed.
    if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) {
      loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: originPlanets.Count=").Add(originPlanets.Count).Add("; workingPlanetFindingList.Count=").Add(this.workingPlanetFindingList.Count).Add(System.Environment.NewLine);
      for ( int i = 0; i < this.workingPlanetFindingList.Count; i++ ) {
        List<Planet> planetList = this.workingPlanetFindingList[i];
        loggingBuffer.Add("____[").Add(i).Add("].Count=").Add(planetList.Count);
        for ( int j = 0; j < planetList.Count; j++ ) {
          loggingBuffer.Add(";").Add(planetList[j].Name);
        }
        loggingBuffer.Add(System.Environment.NewLine);
      }
    }

    // Searches outward first for the first non-empty layer at or beyond PreferredDistance. Example
    // with layers [origins, A, B, empty] and PreferredDistance 3: index 3 is empty, so sourceList
    // stays null and the inward search below starts at 2 and takes B.
    List<Planet> sourceList = null;
    for (int i = PreferredDistance; i < this.workingPlanetFindingList.Count; i++) {
      sourceList = this.workingPlanetFindingList[i];
      if (sourceList.Count > 0) {
        break;
      } else { sourceList = null; }
    }
    if ( sourceList == null ) {
      // The inward fallback starts one hop nearer, clamped to the last index, and can reach layer
      // 0, the origins themselves. When PreferredDistance is 0 and the outward search failed, the
      // start is -1, the loop does not run and the result stays -1.
      int tempDistance = PreferredDistance - 1;
      if ( tempDistance > this.workingPlanetFindingList.Count - 1 ) tempDistance = this.workingPlanetFindingList.Count - 1;
      for (int i = tempDistance; i >= 0 && i < this.workingPlanetFindingList.Count; i--) {
        sourceList = this.workingPlanetFindingList[i];
        if (sourceList.Count > 0) {
          break;
        } else { sourceList = null; }
      }
    }

    if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) {
      // IndexOf logs -1 when sourceList is null, since a null list matches no layer.
      loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: picked layer index ").Add(this.workingPlanetFindingList.IndexOf(sourceList)).Add(System.Environment.NewLine);
    }

    if ( sourceList != null && sourceList.Count > 0 ) {
      // The temp list is cleared before and after use so no planets stay referenced. Element 0
      // always holds the current minimum distance, because a strictly smaller WorkingInt restarts
      // the list.
      GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList.Clear();
      List<Planet> eligiblePlanetList = GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList;
      for (int i = 0; i < sourceList.Count; i++) {
        Planet toConsider = sourceList[i];
        // Example: WorkingInt values 4, 3, 3, 5 give [4], then [3], then [3,3]; the 5 is ignored,
        // so the draw is between the two planets at 3 hops.
        if (eligiblePlanetList.Count == 0) {
          eligiblePlanetList.Add(toConsider);
        } else if (toConsider.WorkingInt < GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList[0].WorkingInt) { //Shorter distance, pick that
          eligiblePlanetList.Clear();
          eligiblePlanetList.Add(toConsider);
        } else if (toConsider.WorkingInt == GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList[0].WorkingInt) { //Same distance, pick random
          eligiblePlanetList.Add(toConsider);
        }
      }
      if (eligiblePlanetList.Count > 0) {
        // -1 means no preference. The preferred ID is honoured only if it survived the filters and
        // sits at the minimum distance in the chosen layer; otherwise the random draw below runs.
        if (PickThisPlanetIDIfInEligibleSet != -1) {
          for (int i = 0; i < eligiblePlanetList.Count; i++) {
            Planet pickMe = eligiblePlanetList[i];
            if (pickMe.PlanetNumber == PickThisPlanetIDIfInEligibleSet) {
              toReturn = pickMe.PlanetNumber;

              if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) {
                loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: picked actual planet due to matching PickThisPlanetIDIfInEligibleSet: ").Add(pickMe.Name).Add(System.Environment.NewLine);
              }
              break;
            }
          }
        }
        if ( toReturn < 0 ) {
          Planet planetToReturn = eligiblePlanetList[Random.Next(0, eligiblePlanetList.Count)];
          if ( planetToReturn != null ) {
            toReturn = planetToReturn.PlanetNumber;

            if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) {
              loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: picked random planet from selected layer list: ").Add(planetToReturn.Name).Add(System.Environment.NewLine);
            }
          }
        }
      } else {
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && loggingBuffer != null ) {
          loggingBuffer.Add("__GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds: unable to find any eligible planets!").Add(System.Environment.NewLine);
        }
      }
      GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList.Clear();
    }

    // Only the origin lists are emptied; the layers and the WorkingInt values stay as they are
    // until the next search or PerformClearEntireGameLogic.
    ClearWorkingHumanTerritoryPlanetList();
    ClearWorkingHumanHomeworldsPlanetList();
    return toReturn;
  }

  /// <summary>
  /// Returns a random planet flagged IsCoreAIPlanet. With none, it falls back to the first AI-owned
  /// planet that was originally a home planet, then to the first regular planet. It returns -1 only
  /// if every planet is an obstacle or offroad.
  /// </summary>
  public int GetNumberOfRandomAICorePlanet(MersenneTwister Random) {
    int toReturn = -1;

    List<Planet> sourceList = GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds_tempList;
    sourceList.Clear();
    Planet platonic = null;
    Planet arbitraryBackup = null;
    for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
      Planet p = Game.Instance.planets[i];
      if ( p.IsObstacle || p.IsOffroad ) continue;
      if ( arbitraryBackup == null ) arbitraryBackup = p;
      // platonic keeps the first regular AI-owned original home planet, and arbitraryBackup keeps
      // the first regular planet of any kind. Both are recorded before the core check so they
      // exist even when no core planet does.
      if ( platonic == null && p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI && p.WasOriginallyHomePlanet ) platonic = p;
      if ( !p.IsCoreAIPlanet ) continue;
      sourceList.Add(p);
    }
    if ( sourceList.Count > 0 ) {
      Planet planetToReturn = sourceList[Random.Next(0, sourceList.Count)];
      if ( planetToReturn != null ) {
        toReturn = planetToReturn.PlanetNumber;
      }
    } else {
      if ( platonic != null )
        toReturn = platonic.PlanetNumber;
      else if ( arbitraryBackup != null )
        toReturn = arbitraryBackup.PlanetNumber;
    }
    sourceList.Clear();

    return toReturn;
  }

  /// <summary>
  /// Walks players in array order and returns the first home command station of the first non-AI
  /// player that has one, or null.
  /// </summary>
  public ForegroundObject GetHumanHomeCommandStation() {
    for (int i = 0; i < Game.Instance.players.Length; i++) {
      Player player = Game.Instance.players[i];
      if (player.Type == PlayerType.AI) continue;

      if (player.CommandStationsHome.Count > 0) {
        return player.CommandStationsHome[0];
      }
    }
    return null;
  }

  /// <summary>
  /// Appends non-home command stations owned by non-AI players, each passing its own percent roll,
  /// in planet order. A MaximumToAdd of 0 or less removes the limit; a positive value stops the
  /// scan once numberAdded exceeds it.
  /// </summary>
  public void GetSomeNormalHumanCommandStations(int PercentChanceToIncludeEachStation, int MaximumToAdd, List<ForegroundObject> ListToFill, MersenneTwister RandomToUse) {
    int numberAdded = 0;
    for (int i = 0; i < Game.Instance.planets.Count; i++) {
      Planet planet = Game.Instance.planets[i];
      if (planet.IsObstacle || planet.IsOffroad) continue;

      if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI) continue;
      if (planet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome) continue;

      if (RandomToUse.Next(0, 100) < PercentChanceToIncludeEachStation) {
        ListToFill.Add(planet.OrbitalCommandStation);
        numberAdded++;
        if (MaximumToAdd > 0 && numberAdded > MaximumToAdd)
          break;
      }
    }
  }

  /// <summary>
  /// Collects high-value units from the first team rollup of each regular planet, skipping units
  /// not in Normal action status and all foldouts. The type switch runs after the ship-type switch,
  /// so it overrides that result when both match. Golems always qualify. Factory, Zenith generator
  /// and starship constructor depend only on the AI opt-out. The other listed kinds also need
  /// RequireVeryImportantTarget to be false.
  /// </summary>
  public void GetSomeHumanIrreplaceables(int PercentChanceToIncludeEachObject, int MaximumToAdd, bool RequireVeryImportantTarget, List<ForegroundObject> ListToFill, MersenneTwister RandomToUse) {
    // True when either of the two AI players starting at
    // PlayerNumberOfFirstAIPlayerToCheckForZenkai does not target non-game-winning irreplaceables.
    bool doNotTargetNonGameWinningIrreplaceables = Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai].AITypeData.DoesNotTargetNonGameWinningIrreplaceables || Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai + 1].AITypeData.DoesNotTargetNonGameWinningIrreplaceables;

    int numberAdded = 0;
    for (int i = 0; i < Game.Instance.planets.Count; i++) {
      Planet planet = Game.Instance.planets[i];
      if (planet.IsObstacle || planet.IsOffroad) continue;

      // Only rollup slot 0 of each planet is read here.
      PlanetUnitRollup unitRollup = planet.TeamUnits[0];
      for (int j = 0; j < unitRollup.AlliedUnits.Count; j++)
      {
        ForegroundObject fg = unitRollup.AlliedUnits[j];
        if (fg.ActionStatus != ActionStatus.Normal) continue;

        bool isIrreplaceable = false;
        if ( fg.UnitData.Immutable.IsFoldout ) continue; //Foldouts are currently irreplaceable, but not worth executing; they are also removed from the stat screen
        switch (fg.UnitData.Immutable.ShipType) { //coretargececontroller is only in if they havent done enough to need a core to win, or even if they have, if their other faction is dead rendering the last core which existed as a win condition obsolete
          case ShipType.FabricatorCore:
          case ShipType.FabricatorExperimental:
          case ShipType.FabricatorExperimentalStarship:
          case ShipType.CoreTurretController:
            isIrreplaceable = !doNotTargetNonGameWinningIrreplaceables && !RequireVeryImportantTarget;
            break;
        }
        switch (fg.UnitData.Immutable.Type) {
          case ForegroundObjectType.RegeneratorGolem:
          case ForegroundObjectType.CursedGolem:
          case ForegroundObjectType.ArmoredGolem:
          case ForegroundObjectType.BlackWidowGolem:
          case ForegroundObjectType.HiveGolem:
          case ForegroundObjectType.BotnetGolem:
            isIrreplaceable = true;
            break;
          case ForegroundObjectType.AdvancedFactory:
          case ForegroundObjectType.ZenithPowerGenerator:
          case ForegroundObjectType.AdvancedStarshipConstructor:
            isIrreplaceable = !doNotTargetNonGameWinningIrreplaceables && true;
            break;
          case ForegroundObjectType.CaptiveHumanSettlement:
          case ForegroundObjectType.GravityDrillStation:
          case ForegroundObjectType.SpireCivilianLeaderOutpost:
            isIrreplaceable = !doNotTargetNonGameWinningIrreplaceables && !RequireVeryImportantTarget;
            break;
        }
        if (!isIrreplaceable) continue;

        // Same limit rule as GetSomeNormalHumanCommandStations, but return leaves both loops at
        // once.
        if (RandomToUse.Next(0, 100) < PercentChanceToIncludeEachObject) {// should hit if PercentChanceToIncludeEachObject is 100
          ListToFill.Add(fg);
          numberAdded++;
          if (MaximumToAdd > 0 && numberAdded > MaximumToAdd)
            return;
        }
      }
    }
  }

  /// <summary>
  /// Builds spawn candidates around a target planet with an unfiltered hop search. It keeps planets
  /// without a warp jammer that have a wave warp gate, or any such planet when either AI player
  /// uses warp-jumper logic. Layer 0, the target planet itself, is included. Once DesiredNumber is
  /// reached at hop i, the rest of hop i is still taken but later hops are not. Example:
  /// DesiredNumber 3, two legal planets at hop 1 and four at hop 2 give six candidates; hop 3 is
  /// skipped.
  /// </summary>
  private void FillWorkingEligibleChaseSpawnPlanetList(Planet Planet, int DesiredNumber) {
    workingEligibleChaseSpawnPlanetList.Clear();
    FillWorkingPlanetFindingList(Planet, false, false);
    int farthestDistance = -1;
    for( int i = 0; i < this.workingPlanetFindingList.Count; i++ ) {
      List<Planet> planetFindingList = this.workingPlanetFindingList[i];
      for( int j = 0; j < planetFindingList.Count; j++ ) {
        Planet planet = planetFindingList[j];
        bool isLegalToWarpIn;
        // A jammer rules the planet out even when an AI player has warp-jumper logic.
        if ( planet.FgWarpJammers.Count > 0 ) isLegalToWarpIn = false;
        else isLegalToWarpIn = ( planet.FgWarpGatesWave.Count > 0 
                                 || Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai].AITypeData.GetsWarpJumperLogic
                                 || Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai + 1].AITypeData.GetsWarpJumperLogic );
        if ( isLegalToWarpIn ) {
          if ( farthestDistance == -1 
                || i <= farthestDistance
             ) {
            this.workingEligibleChaseSpawnPlanetList.Add(planet);
            if ( farthestDistance == -1 
                  && this.workingEligibleChaseSpawnPlanetList.Count >= DesiredNumber
               ) {
              farthestDistance = i;
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Single-origin form. It wraps the planet in the temp list, never applies the AI-homeworld
  /// reachability filter, and empties the temp list afterward.
  /// </summary>
  private void FillWorkingPlanetFindingList(Planet OriginPlanet, bool ExcludeHighlyDangerousAIWorlds, bool ExcludeAICoreWorlds) {
    FillWorkingPlanetFindingList_tempList.Clear();
    FillWorkingPlanetFindingList_tempList.Add(OriginPlanet);
    FillWorkingPlanetFindingList(FillWorkingPlanetFindingList_tempList, ExcludeHighlyDangerousAIWorlds, ExcludeAICoreWorlds, false);
    FillWorkingPlanetFindingList_tempList[0] = null;
    FillWorkingPlanetFindingList_tempList.Clear();
  }

  /// <summary>
  /// Breadth-first search that rebuilds workingPlanetFindingList as hop layers from OriginPlanets.
  /// A skipped planet is never expanded, so its neighbours are reached only by other routes or not
  /// at all. Each planet is checked against every layer, origins included, so it appears once at
  /// its first hop. Offroad neighbours are never added; obstacles are not filtered here.
  /// </summary>
  private void FillWorkingPlanetFindingList(List<Planet> OriginPlanets, bool ExcludeHighlyDangerousAIWorlds, bool ExcludeAICoreWorlds, bool ExcludeNonAccessibleFromAIWorlds) {
    ClearWorkingPlanetFindingList();

    int currentDepth = 0;
    // After the clear the outer list is empty, so a fresh layer 0 is always added here.
    if (workingPlanetFindingList.Count < 1) workingPlanetFindingList.Add(new List<Planet>());
    workingPlanetFindingList[0].AddRange(OriginPlanets);
    // Stops at the first empty layer. The next layer is appended before each expansion, so the
    // final layer is always empty.
    while (workingPlanetFindingList[currentDepth].Count > 0) {
      List<Planet> fromList = workingPlanetFindingList[currentDepth];

      if (workingPlanetFindingList.Count <= currentDepth + 1) workingPlanetFindingList.Add(new List<Planet>());
      List<Planet> toList = workingPlanetFindingList[currentDepth + 1];
      for (int i = 0; i < fromList.Count; i++) {
        Planet fromPlanet = fromList[i];
        for (int j = 0; j < fromPlanet.LinkedPlanets.Count; j++) {
          Planet planet = fromPlanet.LinkedPlanets[j];

          if (planet.IsOffroad) continue;

          bool alreadyAdded = false;
          for (int k = 0; k < this.workingPlanetFindingList.Count; k++) {
            if (this.workingPlanetFindingList[k].Contains(planet)) {
              alreadyAdded = true;
              break;
            }
          }
          if (!alreadyAdded) {
            if ( ExcludeAICoreWorlds || ExcludeHighlyDangerousAIWorlds ) {
              // Core and AI-home worlds are skipped when either exclusion flag is set, and only
              // when the controller is an AI with a command station present. The tech-level check
              // at 4 and above applies only with ExcludeHighlyDangerousAIWorlds and does not look
              // at ownership.
              if ( planet.ControllingPlayer >= 0
                   && Game.Instance.players[planet.ControllingPlayer].Type == PlayerType.AI
                   && planet.OrbitalCommandStation != null 
                   && (planet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation 
                        || planet.IsCoreAIPlanet
                        ) ) {
                continue;
              }
              if (ExcludeHighlyDangerousAIWorlds && planet.AIOriginalTechLevel >= 4) { //if planet is an extremely dangerous AI world, prefer to skip it
                continue;
              }
            }
            if ( ExcludeNonAccessibleFromAIWorlds ) {
              // Keeps only planets whose number is in ThreatFleetLogic's set of IDs reachable from
              // an AI homeworld, read as that set currently stands.
              if ( !ThreatFleetLogic.Instance.PlanetIDsThatCanBeReachedFromAnAIHW.Contains(planet.PlanetNumber) ) continue;
            }
            toList.Add(planet);
          }
        }
      }
      currentDepth++;
    }
  }

  /// <summary>
  /// Writes each planet's breadth-first hop number from the origin set into WorkingInt. Planets
  /// never reached, such as those linked only through offroad planets, keep 999. It leaves its own
  /// layers in workingPlanetFindingList, which the filtered search then replaces.
  /// </summary>
  public void SetWorkingDistanceForAllPlanetsFromOriginList( List<Planet> OriginPlanets ) {
    ClearWorkingPlanetFindingList();
    int currentDepth = 0;
    if ( workingPlanetFindingList.Count < 1 ) workingPlanetFindingList.Add(new List<Planet>());
    workingPlanetFindingList[0].AddRange(OriginPlanets);
    for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
      // 999 doubles as the unvisited marker tested below, so every planet must be reset before the
      // search begins.
      Game.Instance.planets[i].WorkingInt = 999;
    }
    while ( workingPlanetFindingList[currentDepth].Count > 0 ) {
      List<Planet> fromList = workingPlanetFindingList[currentDepth];

      if ( workingPlanetFindingList.Count <= currentDepth + 1 ) workingPlanetFindingList.Add(new List<Planet>());
      List<Planet> toList = workingPlanetFindingList[currentDepth+1];
      for ( int i = 0; i < fromList.Count; i++ ) {
        Planet fromPlanet = fromList[i];
        fromPlanet.WorkingInt = currentDepth;
        for ( int j = 0; j < fromPlanet.LinkedPlanets.Count; j++ ) {
          Planet planet = fromPlanet.LinkedPlanets[j];

          if ( planet.IsOffroad ) continue;

          // Marking the planet when it is queued, not when it is expanded, keeps it from being
          // queued twice within the same layer.
          if ( planet.WorkingInt == 999 ) { //still unset
            toList.Add(planet);
            planet.WorkingInt = currentDepth + 1;
          }
        }
      }
      currentDepth++;
    }
  }

  /// <summary>
  /// Nulls and clears each layer, then empties the outer list. The next fill therefore starts with
  /// zero layers and allocates new inner lists as it grows.
  /// </summary>
  private void ClearWorkingPlanetFindingList() {
    for (int i = 0; i < this.workingPlanetFindingList.Count; i++) {
      if (this.workingPlanetFindingList[i] != null) {
        for (int j = 0; j < this.workingPlanetFindingList[i].Count; j++) {
          this.workingPlanetFindingList[i][j] = null;
        }
        this.workingPlanetFindingList[i].Clear();
      }
    }
    this.workingPlanetFindingList.Clear();
  }

  /// <summary>
  /// Counts every regular planet not controlled by an AI player, including planets whose
  /// ControllingPlayer is negative.
  /// </summary>
  private void FillWorkingHumanTerritoryPlanetList() {
    ClearWorkingHumanTerritoryPlanetList();
    for (int i = 0; i < Game.Instance.planets.Count; i++) {
      Planet p = Game.Instance.planets[i];
      if (p.IsObstacle || p.IsOffroad) continue;
      if (p.ControllingPlayer >= 0 && Game.Instance.players[p.ControllingPlayer].Type == PlayerType.AI) continue;
      this.workingHumanTerritoryPlanetList.Add(p);
    }
  }

  private void ClearWorkingHumanTerritoryPlanetList() {
    for (int i = 0; i < this.workingHumanTerritoryPlanetList.Count; i++) {
      this.workingHumanTerritoryPlanetList[i] = null;
    }
    this.workingHumanTerritoryPlanetList.Clear();
  }

  /// <summary>
  /// Any regular planet whose orbital station has the home type counts; the station owner is not
  /// checked.
  /// </summary>
  private void FillWorkingHumanHomeworldsPlanetList() {
    ClearWorkingHumanHomeworldsPlanetList();
    for (int i = 0; i < Game.Instance.planets.Count; i++) {
      Planet p = Game.Instance.planets[i];
      if (p.IsObstacle || p.IsOffroad) continue;
      if ( p.OrbitalCommandStation == null || p.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome ) continue;
      this.workingHumanHomeworldsPlanetList.Add(p);
    }
  }

  private void ClearWorkingHumanHomeworldsPlanetList() {
    for (int i = 0; i < this.workingHumanHomeworldsPlanetList.Count; i++) {
      this.workingHumanHomeworldsPlanetList[i] = null;
    }
    this.workingHumanHomeworldsPlanetList.Clear();
  }

  /// <summary>
  /// Breadth-first order using one growing list: the loop runs until i reaches the end, so planets
  /// appended during the scan are expanded too. Obstacle and offroad planets are listed when
  /// reached but their links are not followed. The origin is always first.
  /// </summary>
  public List<Planet> GetListOfPlanetsSortedByDistanceFromPlanet(Planet OriginPlanet) {//Return a list of the reachable planets from closest to furthest
    List<Planet> result = GetListOfPlanetsSortedByDistanceFromPlanet_tempList;
    result.Clear();
    result.Add(OriginPlanet);

    for (int i = 0; i < result.Count; i++) {
      Planet fromPlanet = result[i];
      if (fromPlanet.IsObstacle || fromPlanet.IsOffroad) continue;
      for (int j = 0; j < fromPlanet.LinkedPlanets.Count; j++) {
        Planet planet = fromPlanet.LinkedPlanets[j];
        if (!result.Contains(planet)) {
          result.Add(planet);
        }
      }
    }
    return result;
  }
  #region Sending Waves

  /// <summary>
  /// Sends one attack at Targets. Unless difficulty was already applied, ArmadaPoints is scaled by
  /// TotalSpecialDifficultyModifier and truncated to an int. Spawn planets are, in order of
  /// precedence: the control-ship planet, then ForceOrigin, then a warp-in search around the first
  /// target's planet sized to the group maximum.
  /// </summary>
  public void SendEventAttack(List<ForegroundObject> Targets, int ArmadaPoints, bool HaveAlreadyFactoredInDifficulty, Planet ForceOrigin, ArmadaCoordinationType CoordinationType, EventAttackCompositionType CompositionType, MersenneTwister RandomToUse, Planet AddGalacticControlShipAtThisPlanet) {
    // An empty target list sends nothing and applies no difficulty scaling.
    if (Targets.Count <= 0) return;
    if (!HaveAlreadyFactoredInDifficulty)
      ArmadaPoints = (ArmadaPoints * Game.Instance.Options.TotalSpecialDifficultyModifier).IntValue;
    Player aiPlayer = Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai];
    int maximumBattleGroupCount = 1;
    // Example: two targets with composition None and no control ship give at most 3 and at least 2
    // groups. Any other composition, or a control ship, keeps a single group.
    if (CompositionType == EventAttackCompositionType.None && AddGalacticControlShipAtThisPlanet == null)
      maximumBattleGroupCount += Targets.Count;
    int minimumBattleGroupCount = 1;
    if (maximumBattleGroupCount > 1) minimumBattleGroupCount = 2;
    if (AddGalacticControlShipAtThisPlanet != null) {
      this.workingEligibleChaseSpawnPlanetList.Clear();
      this.workingEligibleChaseSpawnPlanetList.Add(AddGalacticControlShipAtThisPlanet);
    } else if (ForceOrigin != null) {
      this.workingEligibleChaseSpawnPlanetList.Clear();
      this.workingEligibleChaseSpawnPlanetList.Add(ForceOrigin);
    } else {
      FillWorkingEligibleChaseSpawnPlanetList(Targets[0].CurrentPlanet, maximumBattleGroupCount);
    }
    // Populate picks how many groups to build between the minimum and maximum, then Deploy spreads
    // them over the targets. The defender mobilization call follows the deployment.
    this.workingArmada.Populate(aiPlayer.Number, ArmadaPoints, minimumBattleGroupCount, maximumBattleGroupCount, 1000, CompositionType);
    this.workingArmada.Deploy(this.workingEligibleChaseSpawnPlanetList, Targets, aiPlayer.Number, CoordinationType, AddGalacticControlShipAtThisPlanet != null);
    AIPlotLogic_AdvancedHybrids.Instance.CallForGlobalMobilizationOfDefendersIfEnabled();
  }

  /// <summary>
  /// Sends one patrol group to defend Planet. Difficulty is always applied, exactly one battle
  /// group is built with the BiggestLeadShipPhysicallyPossible composition, and it spawns on Planet
  /// itself.
  /// </summary>
  public void SendEventDefense(Planet Planet, int ArmadaPoints, MersenneTwister RandomToUse) {
    ArmadaPoints = (ArmadaPoints * Game.Instance.Options.TotalSpecialDifficultyModifier).IntValue;
    Player aiPlayer = Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai];
    int maximumBattleGroupCount = 1;
    int minimumBattleGroupCount = 1;
    this.workingArmada.Populate(aiPlayer.Number, ArmadaPoints, minimumBattleGroupCount, maximumBattleGroupCount, 1000, EventAttackCompositionType.BiggestLeadShipPhysicallyPossible);
    this.workingArmada.DeployAsDefenseForce(Planet, aiPlayer.Number);
    AIPlotLogic_AdvancedHybrids.Instance.CallForGlobalMobilizationOfDefendersIfEnabled();
  }

  /// <summary>
  /// Reusable set of battle groups. Populate splits a budget among them, and Deploy or
  /// DeployAsDefenseForce turns each non-empty group into a spawn command. Groups persist between
  /// uses; only their line items are reset.
  /// </summary>
  class EventAttackArmada {
    #region Internal Members
    /// <summary>
    /// Per-group budget above which Populate adds another group, within the caller's maximum.
    /// DeployAsDefenseForce also uses it as the lower bound of its random coordinates.
    /// </summary>
    private const int PreferBattleGroupsBelowThisPointTotal = 10000;
    /// <summary>
    /// Ship total written by the last Deploy or DeployAsDefenseForce; Debug_ShipCount instead sums
    /// the line items currently held.
    /// </summary>
    public int Debug_LastDeployedShipCount;
    public readonly List<EventAttackBattleGroup> BattleGroups = new List<EventAttackBattleGroup>();
    #endregion
    public EventAttackArmada() {
    }

    public int Debug_ShipCount {
      get {
        int returnThis = 0;
        for (int i = 0; i < BattleGroups.Count; i++) {
          for (int j = 0; j < BattleGroups[i].LineItems.Count; j++) {
            returnThis += BattleGroups[i].LineItems[j].Amount;
          }
        }
        return returnThis;
      }
    }

    #region All
    /// <summary>
    /// Starts at MinimumBattleGroupCount and adds groups while the per-group share exceeds 10000
    /// and the maximum is not reached, then gives each group an equal integer share. Example: 25000
    /// points, min 2, max 3: 25000/2 = 12500 &gt; 10000, so 3 groups of 8333 each.
    /// </summary>
    public void Populate(int ForPlayerNumber, int TotalPoints, int MinimumBattleGroupCount, int MaximumBattleGroupCount, int MaximumTotalShipsPerBattleGroup, EventAttackCompositionType CompositionType) {
      Clear();
      int NumberOfBattleGroups = MinimumBattleGroupCount;
      for (; NumberOfBattleGroups < MaximumBattleGroupCount && (TotalPoints / NumberOfBattleGroups) > PreferBattleGroupsBelowThisPointTotal; NumberOfBattleGroups++) ;
      int budgetPerBattleGroup = TotalPoints / NumberOfBattleGroups;
      // A per-group budget of 0 leaves every group cleared and skips the table fill. The
      // eligible-type table is filled for this player before any group populates and emptied right
      // after, so all groups draw from the same types.
      if (NumberOfBattleGroups > 0 && budgetPerBattleGroup > 0) {
        EventAttackBattleGroup.FillPossibleTypesByTierList(ForPlayerNumber);
        if (Game.Instance.GameSettings.EnableAdvancedLogging) Configuration.WriteToInfoFile("LogicLog_EventAttackPopulation.txt", "Populating EventAttackArmada, " + TotalPoints + " total points; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond));
        for (int i = 0; i < NumberOfBattleGroups; i++) {
          // Groups are created only when first needed. Groups beyond NumberOfBattleGroups stay
          // cleared from Clear, so Deploy skips them because HasShips is false.
          if (BattleGroups.Count <= i) BattleGroups.Add(new EventAttackBattleGroup());
          BattleGroups[i].Populate(budgetPerBattleGroup, CompositionType);
        }
        EventAttackBattleGroup.ClearPossibleTypesByTierList();
      }
    }

    /// <summary>
    /// Builds one group straight from a type-to-count lookup, bypassing the budget split and the
    /// eligible-type table.
    /// </summary>
    public void Populate(int ForPlayerNumber, ZenmevelSparseLookup<ForegroundObjectType, int> Contents) {
      Clear();
      if (BattleGroups.Count <= 0) BattleGroups.Add(new EventAttackBattleGroup());
      BattleGroups[0].Populate(Contents);
    }

    /// <summary>
    /// Turns each group with ships into one SpawnEventAttack command. Targets are assigned
    /// round-robin over the groups with ships; a null target skips its group but still advances the
    /// rotation. Each group draws its own spawn planet using GameRandomSim. A command is requested
    /// only when IsGameHostNonSim is true, with the ship total passed negated.
    /// </summary>
    public void Deploy(List<Planet> EligibleSpawnPlanets, List<ForegroundObject> Targets, int PlayerNumber, ArmadaCoordinationType ArmadaCoordinationType, bool AddGalacticControlShip) {
      if (EligibleSpawnPlanets.Count <= 0 || Targets.Count <= 0) return;
      int totalToSendHere = 0;
      for (int i = 0, j = 0; i < BattleGroups.Count; i++) {
        EventAttackBattleGroup group = BattleGroups[i];
        if (!group.HasShips) continue;
        ForegroundObject targetThatThisGroupIsChasing = Targets[j];
        bool isFirstTarget = j == 0;
        j++;
        if (j >= Targets.Count) j = 0; /* Start targetting first again if needed */
        if (targetThatThisGroupIsChasing == null) continue;
        // Spawn point: with a control ship, the planet's command station centre; else a random
        // wave warp gate; else a random point with both coordinates between 40000 and 60000.
        Planet pickPlanet = EligibleSpawnPlanets[Game.Instance.GameRandomSim.Next(0, EligibleSpawnPlanets.Count)];
        ZenmevelPoint coordLocation;
        if (AddGalacticControlShip && pickPlanet.OrbitalCommandStation != null) {
          coordLocation = pickPlanet.OrbitalCommandStation.LocationCenter;
        } else if (pickPlanet.FgWarpGatesWave.Count > 0) {
          coordLocation = pickPlanet.FgWarpGatesWave[Game.Instance.GameRandomSim.Next(0, pickPlanet.FgWarpGatesWave.Count)].LocationCenter;
        } else {
          coordLocation = ZenmevelPoint.Create(Game.Instance.GameRandomSim.Next(40000, 60000), Game.Instance.GameRandomSim.Next(40000, 60000));
        }

        // The composition string joins "type,amount" pairs with "$", for example "A,1$B,8" for one
        // control ship A followed by eight B. Zero-amount and None items are left out, and the
        // control ship entry, when present, comes first with amount 1.
        StringBuilder stringList = new StringBuilder();
        bool isFirstList = true;
        if (AddGalacticControlShip) {
          stringList.Append((int)ForegroundObjectType.AIGalacticControlShip);
          stringList.Append(",");
          stringList.Append(1);
          totalToSendHere++;
          isFirstList = false;
        }
        for (int k = 0; k < group.LineItems.Count; k++) {
          EventAttackBattleGroupLineItem lineItem = group.LineItems[k];
          if (lineItem.Amount <= 0 || lineItem.FGType == ForegroundObjectType.None) continue;
          if (isFirstList) {
            isFirstList = false;
          } else {
            stringList.Append("$");
          }

          stringList.Append(((int)lineItem.FGType));
          stringList.Append(",");
          stringList.Append(lineItem.Amount);
          totalToSendHere += lineItem.Amount;
        }
        Debug_LastDeployedShipCount = totalToSendHere;
        if (totalToSendHere > 0) {
          // The control ship leads when one is added. Otherwise the coordination type decides;
          // None is sent for NoCoordination and for the group aimed at the first target under
          // CoordinateAgainstAllButFirstTarget.
          ForegroundObjectType actualArmadaCoordinationType = ForegroundObjectType.None;
          if (AddGalacticControlShip)
            actualArmadaCoordinationType = ForegroundObjectType.AIGalacticControlShip;
          else {
            switch (ArmadaCoordinationType) {
              case ArmadaCoordinationType.None:
              case ArmadaCoordinationType.NoCoordination: actualArmadaCoordinationType = ForegroundObjectType.None; break;
              case ArmadaCoordinationType.CoordinateAgainstAllButFirstTarget: actualArmadaCoordinationType = isFirstTarget ? ForegroundObjectType.None : group.LeaderFGType; break;
              case ArmadaCoordinationType.CoordinateAgainstAllTargets: actualArmadaCoordinationType = group.LeaderFGType; break;
            }
          }

          if (Game.Instance.IsGameHostNonSim) {
            GameCommand command = GameCommand.Create(GameCommandType.SpawnEventAttack, false);
            command.Fill(-totalToSendHere, PlayerNumber, pickPlanet.PlanetNumber, coordLocation.X, coordLocation.Y, targetThatThisGroupIsChasing.FGObjectNumber, stringList.ToString(), (int)actualArmadaCoordinationType);
            Game.Instance.RequestGameCommand(command);
          }
        }
      }
    }

    /// <summary>
    /// Same serialization as Deploy, but every group spawns on Planet. The spawn point is a wave
    /// warp gate, or a random point with coordinates between 10000 and 20000. The leader is always
    /// the group's LeaderFGType.
    /// </summary>
    public void DeployAsDefenseForce(Planet Planet, int PlayerNumber) {
      int totalToSendHere = 0;
      for (int i = 0; i < BattleGroups.Count; i++) {
        EventAttackBattleGroup group = BattleGroups[i];
        if (!group.HasShips) continue;
        Planet pickPlanet = Planet;
        ZenmevelPoint coordLocation;
        if (pickPlanet.FgWarpGatesWave.Count > 0) {
          coordLocation = pickPlanet.FgWarpGatesWave[Game.Instance.GameRandomSim.Next(0, pickPlanet.FgWarpGatesWave.Count)].LocationCenter;
        } else {
          coordLocation = ZenmevelPoint.Create(Game.Instance.GameRandomSim.Next(PreferBattleGroupsBelowThisPointTotal, 20000), Game.Instance.GameRandomSim.Next(PreferBattleGroupsBelowThisPointTotal, 20000));
        }

        StringBuilder stringList = new StringBuilder();
        bool isFirstList = true;
        for (int k = 0; k < group.LineItems.Count; k++) {
          EventAttackBattleGroupLineItem lineItem = group.LineItems[k];
          if (lineItem.Amount <= 0 || lineItem.FGType == ForegroundObjectType.None) continue;
          if (isFirstList) {
            isFirstList = false;
          } else {
            stringList.Append("$");
          }

          stringList.Append(((int)lineItem.FGType));
          stringList.Append(",");
          stringList.Append(lineItem.Amount);
          totalToSendHere += lineItem.Amount;
        }
        Debug_LastDeployedShipCount = totalToSendHere;

        if (totalToSendHere > 0) {
          ForegroundObjectType actualArmadaCoordinationType = group.LeaderFGType;
          if (Game.Instance.IsGameHostNonSim) {
            GameCommand command = GameCommand.Create(GameCommandType.SpawnEventAttack, false);
            command.Fill(-totalToSendHere, PlayerNumber, pickPlanet.PlanetNumber, coordLocation.X, coordLocation.Y, -1, stringList.ToString(), (int)actualArmadaCoordinationType); //FGObjectUID -1 means Patrol
            Game.Instance.RequestGameCommand(command);
          }
        }
      }
    }

    /// <summary>
    /// Resets the line items in every group but keeps the groups and their line-item objects for
    /// reuse.
    /// </summary>
    public void Clear() {
      for (int i = 0; i < BattleGroups.Count; i++) {
        BattleGroups[i].Clear();
      }
    }
    #endregion
  }
  /// <summary>
  /// One attack group: line items per unit type plus the type that leads it. Budget population
  /// reads static per-tier tables shared by every group, which hold valid data only between
  /// FillPossibleTypesByTierList and ClearPossibleTypesByTierList inside
  /// EventAttackArmada.Populate.
  /// </summary>
  class EventAttackBattleGroup {
    /// <summary>
    /// Set by AddShips when a positive amount goes in and reset only by Clear; Deploy skips groups
    /// where it is false.
    /// </summary>
    public bool HasShips;
    public ForegroundObjectType LeaderFGType;
    public readonly List<EventAttackBattleGroupLineItem> LineItems = new List<EventAttackBattleGroupLineItem>();
    public EventAttackBattleGroup() {
    }

    #region Populate
    /// <summary>
    /// Indexed by tier*4 + subtier. The entries are created by ClearPossibleTypesByTierList, so
    /// they stay null until the first fill.
    /// </summary>
    private static readonly List<ForegroundUnitType>[] donotdirectly_possibleTypesByTier = new List<ForegroundUnitType>[((int)EventAttackTier.Length * 4)];
    /// <summary>
    /// Points allotted to each tier slot for the group being populated; FillPointsByTier zeroes and
    /// refills it for every group.
    /// </summary>
    private static readonly int[] doNotDirectly_PointsByTier = new int[((int)EventAttackTier.Length * 4)];
    /// <summary>
    /// Spends the per-slot points from FillPointsByTier, walking tiers from Drone upward and
    /// subtiers from Light to Heavy. Each pass picks a random eligible type and adds about one
    /// eighth of the slot's starting points worth of it, at least one ship, until the slot is
    /// spent. A slot may end slightly overspent. Example: 2048 points at a 256 slot buys 1 ship per
    /// pass for eight passes; 384 at a 128 slot buys 1 per pass for three.
    /// </summary>
    public void Populate(int TotalPoints, EventAttackCompositionType CompositionType) {
      LeaderFGType = ForegroundObjectType.None;
      FillPointsByTier(TotalPoints, CompositionType);
      const int PickRandomPowerUpperIfOnlyHaveRemainingFor1InThis = 3;
      for (EventAttackTier tier = EventAttackTier.Drone; tier < EventAttackTier.Length; tier++) {
        for (EventAttackSubTier subTier = EventAttackSubTier.Light; subTier < EventAttackSubTier.Length; subTier++) {
          // Reset for every subtier, so LeaderFGType ends as the first type picked in the last
          // slot that got ships, which in this walk is the highest funded tier.
          bool addedFirstThing = true;
          int pointsRemainingInCurrentTier = GetPointsForTier(tier, subTier);
          int referenceCost = EventAttackLogic.GetReferenceCostForTier(tier, subTier);
          if (pointsRemainingInCurrentTier <= 0) continue;
          // One eighth of the slot's starting points; it stays fixed while that slot is being
          // spent.
          int pointsPowerOfTwoOneAboveCurrentTier = pointsRemainingInCurrentTier >> PickRandomPowerUpperIfOnlyHaveRemainingFor1InThis;
          while (pointsRemainingInCurrentTier > 0) {
            //In this tier, because of remaining points in the tier, keep adding until finish
            ForegroundUnitType unitType = GetRandomTypeForTier(tier, subTier, pointsRemainingInCurrentTier, Game.Instance.GameRandomSim);
            // An unusable draw ends this slot only; its remaining points are dropped, not carried
            // over to other slots.
            if (unitType == null
                || unitType.Immutable.EventAttackTier == EventAttackTier.None
                || unitType.Immutable.EventAttackSubTier == EventAttackSubTier.None
                || unitType.Immutable.IsNotEligibleForExosDespiteHavingAnEventAttackTier ) break;

            int actualAmountToAdd = pointsPowerOfTwoOneAboveCurrentTier / referenceCost;
            if (actualAmountToAdd < 1) actualAmountToAdd = 1;
            AddShips(tier, subTier, unitType.Immutable.Type, actualAmountToAdd);
            if (addedFirstThing) {
              LeaderFGType = unitType.Immutable.Type;
              addedFirstThing = false;
            }
            pointsRemainingInCurrentTier -= referenceCost * actualAmountToAdd;
          }
        }
      }
      // Under advanced logging, writes a tab-separated table of the group to the population log,
      // with costs recomputed from the reference table.
      if (Game.Instance.GameSettings.EnableAdvancedLogging) {
        StringBuilder txt = new StringBuilder();
        StringBuilder br = txt.Append("BattleGroup of ").Append(TotalPoints).AppendLine(" Points");
        br.Append("FGType").Append("\t").Append("SubTier").Append("\t").Append("Tier").Append("\t")
          .Append("CostEach").Append("\t").Append("Count").Append("\t").Append("TotalCost").Append("\t")
          .Append("ReferenceOnly_StrengthEach").Append("\t")
          .Append("ReferenceOnly_TotalStrength");
        br.AppendLine();
        int iBudgetSpentOnReference = 0;
        int iBudgetSpentAmount = 0;
        FInt referenceStrength = Mat.Zero;
        for (int i = 0; i < LineItems.Count; i++) {
          EventAttackBattleGroupLineItem item = LineItems[i];
          int referenceCost = EventAttackLogic.GetReferenceCostForTier(item.Tier, item.SubTier);
          int actualCost = item.Amount * referenceCost;
          iBudgetSpentOnReference += actualCost;
          iBudgetSpentAmount += item.Amount;

          ForegroundUnitType unitType = DatabaseContent.UnitTypes[(int)item.FGType];
          br.Append(item.FGType.ToString()).Append("\t")
            .Append(item.SubTier.ToString()).Append("\t")
            .Append(item.Tier.ToString()).Append("\t")
            .Append(referenceCost).Append("\t")
            .Append(item.Amount).Append("\t")
            .Append(actualCost);
          if (unitType != null) {
            br.Append("\t").Append(unitType.Strength.ReadableString).Append("\t").Append((unitType.Strength * item.Amount).ReadableString);
            referenceStrength += unitType.Strength;
          } else
            br.Append("\tnull\tnull");
          br.AppendLine();
        }
        br.Append("Battlegroup actual budget spent: ").AppendLine(iBudgetSpentOnReference + " on " + iBudgetSpentAmount + " ships (for reference that is " + referenceStrength.ReadableString + " strength).");

        Configuration.WriteToInfoFile("LogicLog_EventAttackPopulation.txt", txt.ToString());
      }
    }

    /// <summary>
    /// Every entry is filed as Cruiser Heavy, a tier only the logging reads. The first key in
    /// lookup order becomes the leader.
    /// </summary>
    public void Populate(ZenmevelSparseLookup<ForegroundObjectType, int> Contents) {
      LeaderFGType = ForegroundObjectType.None;
      for (int i = 0; i < Contents.GetPairCount(); i++) {
        ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = Contents.GetPairByIndex(i);
        AddShips(EventAttackTier.Cruiser, EventAttackSubTier.Heavy, pair.Key, pair.Value);
        if (LeaderFGType == ForegroundObjectType.None) LeaderFGType = pair.Key;
      }
    }

    /// <summary>
    /// Files a type under its own tier and subtier; the target list must already exist, as created
    /// by ClearPossibleTypesByTierList.
    /// </summary>
    private static void AddPossibleType(ForegroundUnitType UnitType) {
      donotdirectly_possibleTypesByTier[ConvertTierAndSubTierToIndex(UnitType.Immutable.EventAttackTier, UnitType.Immutable.EventAttackSubTier)].Add(UnitType);
    }
    private static List<ForegroundUnitType> GetPossibleTypes(EventAttackTier Tier, EventAttackSubTier SubTier) {
      return donotdirectly_possibleTypesByTier[ConvertTierAndSubTierToIndex(Tier, SubTier)];
    }

    /// <summary>
    /// Rebuilds the static type lists from the player's unit types. A type is kept when all of
    /// these hold: its expansion is enabled or it has none; it is not a bonus type the player
    /// cannot use; it has an event attack tier and subtier and is not flagged ineligible; and it is
    /// not disabled for other reasons. Below Battleship, UsesOnlyGuardians or UsesOnlyStarships
    /// alone drops every type, and with both set only starships of ShipType Guardian stay. A null
    /// player leaves the lists empty.
    /// </summary>
    public static void FillPossibleTypesByTierList(int PlayerNumber) {
      ClearPossibleTypesByTierList();
      Player player = Game.Instance.players[PlayerNumber];
      if (player == null) return;
      ForegroundUnitType[] unitTypes = player.UnitTypes;//To access AITechLevel, DisabledObjects, HiddenObjects, etc...
      for (ForegroundObjectType typeType = ForegroundObjectType.None; typeType < ForegroundObjectType.Length; typeType++) {
        if (unitTypes[(int)typeType] == null) continue;
        ForegroundUnitType unitType = unitTypes[(int)typeType];
        if (unitType.Immutable.AssociatedExpansion == Expansion.Length ||
            (unitType.Immutable.AssociatedExpansion != Expansion.None && !Game.Instance.Options.EnabledExpansions[(int)unitType.Immutable.AssociatedExpansion])) continue;//No expansions disabled

        if (Configuration.ArrayContains(DatabaseContent.AllBonusShipTypes, unitType.Immutable.ShipType) && !player.GetCanUseBonusType(unitType.Immutable.ShipType)) continue; //if it isnt a bonus ship type, or it is and you can use those, else not
        if (unitType.Immutable.EventAttackTier == EventAttackTier.None
            || unitType.Immutable.EventAttackSubTier == EventAttackSubTier.None
            || unitType.Immutable.IsNotEligibleForExosDespiteHavingAnEventAttackTier) continue;

        if ( DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason(false,unitType.Immutable.Type) ) continue; //ship enablement permissions condition
        if ( unitType.Immutable.EventAttackTier < EventAttackTier.Battleship ) {
          if (player.AITypeData.UsesOnlyGuardians && (!unitType.Immutable.IsStarship || !player.AITypeData.UsesOnlyStarships)) continue; //Doesnt use starships, and not using a non guardian starship
          if (player.AITypeData.UsesOnlyStarships && (unitType.Immutable.ShipType != ShipType.Guardian || !player.AITypeData.UsesOnlyGuardians)) continue; //Doesnt use guardians, and not using a non starship guardian
        }

        AddPossibleType(unitType);
      }
    }
    /// <summary>
    /// Empties every list and creates any that are missing. FillPossibleTypesByTierList calls it
    /// first, which is how the lists come to exist.
    /// </summary>
    public static void ClearPossibleTypesByTierList() {
      for (int i = 0; i < donotdirectly_possibleTypesByTier.Length; i++) {
        List<ForegroundUnitType> list = donotdirectly_possibleTypesByTier[i];
        if (list != null) {
          for (int j = 0; j < list.Count; j++) {
            list[j] = null;
          }
          list.Clear();
        } else {
          donotdirectly_possibleTypesByTier[i] = new List<ForegroundUnitType>();
        }
      }
    }
    /// <summary>
    /// Uniform pick among the slot's eligible types. Every slot the point fillers fund has passed a
    /// non-empty check, so the lists read here hold at least one type.
    /// </summary>
    private ForegroundUnitType GetRandomTypeForTier(EventAttackTier Tier, EventAttackSubTier SubTier, int MaxPointsToSpend, MersenneTwister Random) {
      List<ForegroundUnitType> possible = GetPossibleTypes(Tier, SubTier);
      ForegroundUnitType toReturn = possible[Random.Next(0, possible.Count)];
      return toReturn;
    }

    private static void AddPointsForTier(EventAttackTier Tier, EventAttackSubTier SubTier, int PointsToAdd) {
      doNotDirectly_PointsByTier[ConvertTierAndSubTierToIndex(Tier, SubTier)] += PointsToAdd;
    }
    private static int GetPointsForTier(EventAttackTier Tier, EventAttackSubTier SubTier) {
      return doNotDirectly_PointsByTier[ConvertTierAndSubTierToIndex(Tier, SubTier)];
    }

    /// <summary>
    /// Zeroes the slot table and splits the budget by CompositionType into lead-ship, escort and
    /// picket shares. The lead ship takes one slot, and its unspent share flows to escorts; with
    /// planetoids on, half of that leftover goes to pickets instead. Pickets receive their share
    /// plus leftovers, unless NoPicketForce skips them. Finally, the remainder is fed back to the
    /// escort filler until a pass spends nothing.
    /// </summary>
    private static void FillPointsByTier(int BudgetForBattleGroup, EventAttackCompositionType CompositionType) {
      for (int i = 0; i < doNotDirectly_PointsByTier.Length; i++)
        doNotDirectly_PointsByTier[i] = 0;

      // Example with 3000 points: Normal gives 1000 to each share; LeadShipHeavy gives 2000 to the
      // lead and 500 each to escorts and pickets; NoPicketForce gives 1500 each to lead and
      // escorts.
      int powerOfTwoLowerThanSplitThird = BudgetForBattleGroup / 3;
      int powerOfTwoAboveSplitThird = powerOfTwoLowerThanSplitThird << 1;
      int powerOfTwoBelowSplitThird = powerOfTwoLowerThanSplitThird >> 1;
      int powerOfTwoLowerThanSplit = BudgetForBattleGroup >> 1;

      int commandShipPowerOfTwoToSplitBetweenEscortsAndPickets;
      int escortShipPowerOfTwoToSplitBetweenEscortsAndPickets;
      int picketShipPowerOfTwoToSplitBetweenEscortsAndPickets;
      bool doPlanetoids;
      switch (CompositionType) {
        case EventAttackCompositionType.LeadShipHeavy:
          commandShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoAboveSplitThird;
          escortShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoBelowSplitThird;
          picketShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoBelowSplitThird;
          doPlanetoids = false;
          break;
        case EventAttackCompositionType.BiggestLeadShipPhysicallyPossible:
          commandShipPowerOfTwoToSplitBetweenEscortsAndPickets = BudgetForBattleGroup;
          escortShipPowerOfTwoToSplitBetweenEscortsAndPickets = 0;
          picketShipPowerOfTwoToSplitBetweenEscortsAndPickets = 0;
          doPlanetoids = true;
          break;
        case EventAttackCompositionType.NoPicketForce:
          commandShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoLowerThanSplit;
          escortShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoLowerThanSplit;
          picketShipPowerOfTwoToSplitBetweenEscortsAndPickets = 0;
          doPlanetoids = false;
          break;
        case EventAttackCompositionType.Normal:
        default:
          commandShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoLowerThanSplitThird;
          escortShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoLowerThanSplitThird;
          picketShipPowerOfTwoToSplitBetweenEscortsAndPickets = powerOfTwoLowerThanSplitThird;
          doPlanetoids = false;
          break;
      }

      // == Lead Ship == //
      int allTheRestPowerOfTwo = FillPointsByTierForCommandShip(commandShipPowerOfTwoToSplitBetweenEscortsAndPickets);

      // == Counter for Ship == //
      int counterForHalf = 0; //If you want planetoids, that will take up half of the remaining budget on its own
      // Example: a 1000 lead share that buys a 512 slot leaves 488; with planetoids on, 244 is
      // held for pickets and 244 goes to escorts.
      if (doPlanetoids) {
        counterForHalf = allTheRestPowerOfTwo >> 1;
        allTheRestPowerOfTwo -= counterForHalf;
      }

      // == Escorts == //
      allTheRestPowerOfTwo = FillPointsByTierForEscorts(escortShipPowerOfTwoToSplitBetweenEscortsAndPickets + allTheRestPowerOfTwo);

      // == Pickets == //
      if (CompositionType != EventAttackCompositionType.NoPicketForce)
        allTheRestPowerOfTwo = FillPointsByTierForPickets(picketShipPowerOfTwoToSplitBetweenEscortsAndPickets + allTheRestPowerOfTwo + counterForHalf, CompositionType);

      // == Final == //
      for (int i = 0; allTheRestPowerOfTwo > 0 && allTheRestPowerOfTwo != i; i = allTheRestPowerOfTwo, allTheRestPowerOfTwo = FillPointsByTierForEscorts(allTheRestPowerOfTwo)) {
      }
    }

    /// <summary>
    /// Takes the single most expensive slot, from Planetoid Heavy downward, that has eligible types
    /// and costs strictly less than the budget, and returns what is left. If no slot fits, the
    /// whole budget is returned. Example: 1000 points takes a 512 slot and returns 488.
    /// </summary>
    private static int FillPointsByTierForCommandShip(int BudgetForCommandShip) {
      int allTheRestPowerOfTwo = BudgetForCommandShip;
      for (EventAttackTier tier = EventAttackTier.Planetoid; tier > EventAttackTier.None; tier--) {
        for (EventAttackSubTier subTier = EventAttackSubTier.Heavy; subTier > EventAttackSubTier.None; subTier--) {
          if (GetPossibleTypes(tier, subTier).Count <= 0) continue;
          int referenceCost = EventAttackLogic.GetReferenceCostForTier(tier, subTier);
          if (referenceCost < allTheRestPowerOfTwo) {
            AddPointsForTier(tier, subTier, referenceCost);
            return BudgetForCommandShip - referenceCost;
          }
        }
      }
      return BudgetForCommandShip;
    }

    /// <summary>
    /// Buys escort groups of 3, 4, 6 and 12 ships, Frigate tier or larger. Each group size goes
    /// once to the most expensive eligible slot costing below the budget divided by 8, 16, 32 or
    /// 64, so one slot can take several sizes. Returns the unspent budget. Example: 1488 points
    /// gives thresholds 186, 93, 46 and 23. A 128 slot takes 3 ships (384) and a 64 slot takes 4
    /// (256); nothing fits the smaller thresholds, and 848 is returned.
    /// </summary>
    private static int FillPointsByTierForEscorts(int BudgetForEscorts) {
      int powerOfTwoForTwoSmaller = BudgetForEscorts >> 3;
      int countForTwoSmaller = 3;
      bool hasAddedTwoSmaller = false;

      int powerOfTwoForFourSmaller = BudgetForEscorts >> 4;
      int countForFourSmaller = 4;
      bool hasAddedFourSmaller = false;

      int powerOfTwoForSixSmaller = BudgetForEscorts >> 5;
      int countForSixSmaller = 6;
      bool hasAddedSixSmaller = false;

      int powerOfTwoForTwelveSmaller = BudgetForEscorts >> 6;
      int countForTwelveSmaller = 12;
      bool hasAddedTwelveSmaller = false;

      int addedAmount = 0;
      for (EventAttackTier tier = EventAttackTier.Planetoid; tier >= EventAttackTier.Frigate; tier--) { //frigates and larger as escorts, no corvettes or cutters
        for (EventAttackSubTier subTier = EventAttackSubTier.Heavy; subTier > EventAttackSubTier.None; subTier--) { //heavy to light variant
          if (GetPossibleTypes(tier, subTier).Count <= 0) continue;
          int referenceCost = EventAttackLogic.GetReferenceCostForTier(tier, subTier);
          int amount = 0;
          if (!hasAddedTwoSmaller && referenceCost < powerOfTwoForTwoSmaller) {
            amount += referenceCost * countForTwoSmaller;
            hasAddedTwoSmaller = true;
          }
          if (!hasAddedFourSmaller && referenceCost < powerOfTwoForFourSmaller) {
            amount += referenceCost * countForFourSmaller;
            hasAddedFourSmaller = true;
          }
          if (!hasAddedSixSmaller && referenceCost < powerOfTwoForSixSmaller) {
            amount += referenceCost * countForSixSmaller;
            hasAddedSixSmaller = true;
          }
          if (!hasAddedTwelveSmaller && referenceCost < powerOfTwoForTwelveSmaller) {
            amount += referenceCost * countForTwelveSmaller;
            hasAddedTwelveSmaller = true;
          }
          if (amount > 0) {
            AddPointsForTier(tier, subTier, amount);
            addedAmount += amount;
          }
        }
      }
      return BudgetForEscorts - addedAmount;
    }

    /// <summary>
    /// Spreads the picket budget over Drone to Corvette slots, light to heavy. Each slot's
    /// allowance is the previous slot's spend plus a fixed slice, clipped to what remains, then cut
    /// to a whole ship count no higher than the cap. The cap starts at 32 and halves for each step
    /// below High unit cap scale and again for Small or Tiny picket forces, with a floor of 1.
    /// </summary>
    private static int FillPointsByTierForPickets(int BudgetForPickets, EventAttackCompositionType CompositionType) {
      int allTheRestPowerOfTwo = BudgetForPickets;
      int preferenceToSplitAmongstMaxNumberOfPicketShips = 32;
      switch (Game.Instance.Options.UnitCapScale.Type) {
        case UnitCapScaleType.High: break;
        case UnitCapScaleType.Normal: preferenceToSplitAmongstMaxNumberOfPicketShips >>= 1; break;
        case UnitCapScaleType.Low: preferenceToSplitAmongstMaxNumberOfPicketShips >>= 2; break;
        case UnitCapScaleType.UltraLow: preferenceToSplitAmongstMaxNumberOfPicketShips >>= 3; break;
      }
      switch (CompositionType) {
        case EventAttackCompositionType.SmallPicketForce: preferenceToSplitAmongstMaxNumberOfPicketShips >>= 1; break;
        case EventAttackCompositionType.TinyPicketForce: preferenceToSplitAmongstMaxNumberOfPicketShips >>= 2; break;
      }
      if (preferenceToSplitAmongstMaxNumberOfPicketShips < 1) preferenceToSplitAmongstMaxNumberOfPicketShips = 1;
      const int preferenceToIncludeNonMinimumSizedTypes = 9;

      int popToSubtractFromBudgetToSplitByPreferenceTypes = preferenceToIncludeNonMinimumSizedTypes;
      if (popToSubtractFromBudgetToSplitByPreferenceTypes
          > preferenceToSplitAmongstMaxNumberOfPicketShips * 3) popToSubtractFromBudgetToSplitByPreferenceTypes
            = preferenceToSplitAmongstMaxNumberOfPicketShips * 3;
      // The slice is the budget over 9, or over three times the cap when that is smaller. Example,
      // High scale, Normal: 1848 points gives 205. A Drone Light slot at cost 1 could buy 205 but
      // is capped at 32, spending 32; the next slot starts from 32 + 205 = 237.
      int referenceCostByPreferenceTypeSubtraction = BudgetForPickets / popToSubtractFromBudgetToSplitByPreferenceTypes;

      // Running allowance carried between slots; a slot with no eligible types passes its slice on
      // to the next slot.
      int referenceCostForCurrentType = 0;
      for (EventAttackTier tier = EventAttackTier.Drone; tier <= EventAttackTier.Corvette; tier++) { //Drone to corvette for the picket force
        for (EventAttackSubTier subTier = EventAttackSubTier.Light; subTier < EventAttackSubTier.Length; subTier++) { //light to heavy variant
          referenceCostForCurrentType += referenceCostByPreferenceTypeSubtraction;
          if (GetPossibleTypes(tier, subTier).Count <= 0) continue;
          // Clipping to the remaining budget means later slots get only what earlier ones left.
          if (referenceCostForCurrentType > allTheRestPowerOfTwo) referenceCostForCurrentType = allTheRestPowerOfTwo;
          int roughExo = EventAttackLogic.GetReferenceCostForTier(tier, subTier);
          int amountToExo = referenceCostForCurrentType / roughExo;
          if(amountToExo > preferenceToSplitAmongstMaxNumberOfPicketShips) amountToExo = preferenceToSplitAmongstMaxNumberOfPicketShips;
          referenceCostForCurrentType = amountToExo * roughExo;
          AddPointsForTier(tier, subTier, referenceCostForCurrentType);
          allTheRestPowerOfTwo -= referenceCostForCurrentType;
        }
      }
      return allTheRestPowerOfTwo;
    }
    #endregion

    #region AddContents

    /// <summary>
    /// Adds to the line item of the same type, else reuses the first cleared slot, else appends a
    /// new item. Clear resets every item and filling goes front to back, so a matching type is met
    /// before any cleared slot. A merged item keeps the tier it was first added with.
    /// </summary>
    private void AddShips(EventAttackTier PowerTier, EventAttackSubTier SubTier, ForegroundObjectType Type, int Amount) {
      if (Amount <= 0) return;
      HasShips = true;
      for (int i = 0; i < LineItems.Count; i++) {
        if (LineItems[i].FGType == Type) {
          LineItems[i].Amount += Amount;
          return;
        }
        if (LineItems[i].FGType == ForegroundObjectType.None) {
          LineItems[i].FGType = Type;
          LineItems[i].Tier = PowerTier;
          LineItems[i].SubTier = SubTier;
          LineItems[i].Amount = Amount;
          return;
        }
      }
      LineItems.Add(new EventAttackBattleGroupLineItem(PowerTier, SubTier, Type, Amount));
    }

    /// <summary>
    /// Keeps the line-item objects for AddShips to reuse; LeaderFGType stays as it is until the
    /// next Populate sets it.
    /// </summary>
    public void Clear() {
      for (int i = 0; i < LineItems.Count; i++) {
        LineItems[i].Tier = EventAttackTier.None;
        LineItems[i].SubTier = EventAttackSubTier.None;
        LineItems[i].FGType = ForegroundObjectType.None;
        LineItems[i].Amount = 0;
      }
      HasShips = false;
    }
    #endregion
  }
  /// <summary>
  /// Ship count of one unit type in a group; FGType None with Amount 0 marks a cleared slot that
  /// AddShips can reuse.
  /// </summary>
  class EventAttackBattleGroupLineItem {
    public EventAttackTier Tier;
    public EventAttackSubTier SubTier;
    public ForegroundObjectType FGType;
    public int Amount;

    public EventAttackBattleGroupLineItem(EventAttackTier PowerTier, EventAttackSubTier SubTier, ForegroundObjectType FGType, int Amount) {
      this.Tier = PowerTier;
      this.SubTier = SubTier;
      this.FGType = FGType;
      this.Amount = Amount;
    }
  }

  /// <summary>
  /// Overload without a specific target; the four-argument form then picks targets on its own.
  /// </summary>
  public void TriggerQuickExo(int Budget, bool HaveAlreadyAppliedDifficulty, Planet FromPlanet) { TriggerQuickExo(Budget, HaveAlreadyAppliedDifficulty, FromPlanet, null); }
  /// <summary>
  /// Launches a quick exo against Target with Normal composition when one is given. Otherwise it
  /// aims at the human home command station and rolls the composition. LeadShipHeavy adds one very
  /// important irreplaceable at 50 percent only when no home station exists. Normal adds
  /// irreplaceables at 40 percent, up to MaximumToAdd 2, when there is no home station or on a coin
  /// flip. Non-home human command stations at 10 percent each fill in when nothing was found. A
  /// null FromPlanet leaves the spawn planets to the search.
  /// </summary>
  public void TriggerQuickExo(int Budget, bool HaveAlreadyAppliedDifficulty, Planet FromPlanet, ForegroundObject Target) {
    List<ForegroundObject> objects = new List<ForegroundObject>();
    EventAttackCompositionType compositionType;
    if (Target != null) {
      objects.Add(Target); compositionType = EventAttackCompositionType.Normal;
    } else {
      ForegroundObject commandStation = Instance.GetHumanHomeCommandStation();
      if (commandStation != null)
        objects.Add(commandStation);
      // Rolls 0 and 1 choose LeadShipHeavy; every other roll chooses Normal.
      switch (Game.Instance.GameRandomSim.Next(0, 10)) {
        case 0:
        case 1: {//Forces the Exo to be led by a bigger ship
            compositionType = EventAttackCompositionType.LeadShipHeavy;
            if (objects.Count <= 0) Instance.GetSomeHumanIrreplaceables(50, 1, true, objects, Game.Instance.GameRandomSim);
            break;
          }
        default:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 8: {
            compositionType = EventAttackCompositionType.Normal;
            if (objects.Count <= 0 || Game.Instance.GameRandomSim.NextBool()/* 50% chance to also look for irreplaceables */)
              Instance.GetSomeHumanIrreplaceables(40, 2, true, objects, Game.Instance.GameRandomSim);
            break;
          }
      }
      if (objects.Count <= 0 || compositionType == EventAttackCompositionType.None)/* If there is no home station and there are no irreplaceables, fall back to normal command stations */
        Instance.GetSomeNormalHumanCommandStations(10, 2, objects, Game.Instance.GameRandomSim);
    }
    if (objects.Count > 0)
      Instance.SendEventAttack(objects, Budget, HaveAlreadyAppliedDifficulty, FromPlanet, ArmadaCoordinationType.CoordinateAgainstAllTargets, compositionType, Game.Instance.GameRandomSim, null);
  }

  /// <summary>
  /// Static text buffer for the wave log; it is cleared at the start and end and written out only
  /// under advanced logging.
  /// </summary>
  private static readonly ZenmevelCharacterBuffer tempBuffer_TriggerWaveSubstitueExo = new ZenmevelCharacterBuffer();
  /// <summary>
  /// Converts an AI wave into an exo budget. The budget is the number of Interceptors WaveStrength
  /// represents, times the Interceptor tier's reference cost, times the AI tech level, times 1 plus
  /// StarshipBudgetMultiplier, times 4, with a floor of 200. Example: strength 300 at 10 per
  /// Interceptor is 30 ships; with a reference cost of 2, tech level 3 and multiplier 0 that gives
  /// 180, then 720. The exo goes out as already difficulty-adjusted, with no origin or target.
  /// </summary>
  public void TriggerWaveSubstitueExo(Player player, FInt WaveStrength) {
    tempBuffer_TriggerWaveSubstitueExo.Clear();
    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
      tempBuffer_TriggerWaveSubstitueExo.Add("Starting TriggerWaveSubstitueExo at Game Time: ").Add(Configuration.ToTimespanString(Game.Instance.GameSecond)); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
    }
    ForegroundUnitType rocketType = player.UnitTypes[(int)ForegroundObjectType.Interceptor];
    FInt strengthPerReferenceUnit = rocketType.Strength; //The Wave was made from this base unit
    FInt theoreticalNumberOfShips = WaveStrength / strengthPerReferenceUnit;
    FInt exoValuePerReferenceUnit = (FInt)EventAttackLogic.GetReferenceCostForTier(rocketType.Immutable.EventAttackTier, rocketType.Immutable.EventAttackSubTier);
    FInt budgetForExo = theoreticalNumberOfShips * exoValuePerReferenceUnit * player.AITechLevel;
    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
      tempBuffer_TriggerWaveSubstitueExo.Add("WaveStrength = ").Add(WaveStrength.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("strengthPerReferenceUnit = ").Add(strengthPerReferenceUnit.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("theoreticalNumberOfShips = WaveStrength / strengthPerReferenceUnit = ").Add(theoreticalNumberOfShips.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("exoValuePerReferenceUnit = ").Add(exoValuePerReferenceUnit.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo = theoreticalNumberOfShips * exoValuePerReferenceUnit * player.AITechLevel = ").Add(budgetForExo.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
    }
    ForegroundUnitType ocsType = player.UnitTypes[(int)ForegroundObjectType.OrbitalCommandStation];
    FInt exoValueOfOCS = (FInt)EventAttackLogic.GetReferenceCostForTier(ocsType.Immutable.EventAttackTier, ocsType.Immutable.EventAttackSubTier);
    budgetForExo *= Mat.One + player.AITypeData.StarshipBudgetMultiplier;
    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
      tempBuffer_TriggerWaveSubstitueExo.Add("player.AITypeData.StarshipBudgetMultiplier = ").Add(player.AITypeData.StarshipBudgetMultiplier.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo *= 1 + player.AITypeData.StarshipBudgetMultiplier; = ").Add(budgetForExo.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
    }
    const int roughRatioOfWaveStrengthToExoStrength = 4;//4: the exo is probably gonna have shots and actually attack something, so that would be nice
    budgetForExo *= roughRatioOfWaveStrengthToExoStrength; //Quadruple it (because waves attack somewhere then this basically yields 1 star wave -> 1 small star exo)
    if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
      tempBuffer_TriggerWaveSubstitueExo.Add("roughRatioOfWaveStrengthToExoStrength = ").Add(roughRatioOfWaveStrengthToExoStrength); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo = budgetForExo * roughRatioOfWaveStrengthToExoStrength = ").Add(budgetForExo.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
    }
    const int preferForceExoToBeThisPowerAbsoluteMinimum = 200; /* Otherwise wont have anything good (wave rocket count pip per star is typically 15+ or so and it was 125 before and led to exos being too small) */
    // Example: a budget of 30 after all factors is raised to 200. This note enters the buffer even
    // with logging off, but the buffer is written out only with logging on.
    if (budgetForExo < preferForceExoToBeThisPowerAbsoluteMinimum) {
      budgetForExo = (FInt)preferForceExoToBeThisPowerAbsoluteMinimum;
      tempBuffer_TriggerWaveSubstitueExo.Add("budgetForExo = always at least 200 (otherwise exos tend to not launch properly) = ").Add(budgetForExo.ReadableString); tempBuffer_TriggerWaveSubstitueExo.Add(System.Environment.NewLine);
    }
    TriggerQuickExo(budgetForExo.IntValue, true, null);
    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
      Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", tempBuffer_TriggerWaveSubstitueExo.ToString());
    }
    tempBuffer_TriggerWaveSubstitueExo.Clear();
  }

  /// <summary>
  /// Sends a fixed ship list from Origin at Target as one coordinated group, owned by the AI
  /// holding Origin's command station, or by the first AI player otherwise. A null origin or target
  /// does nothing. Counts are spawned as given, with no difficulty scaling.
  /// </summary>
  public void TriggerPreComposedExo(Planet Origin, ForegroundObject Target, ZenmevelSparseLookup<ForegroundObjectType,int> Contents ) {
    if ( Origin == null ) return;
    if ( Target == null ) return;
    Player player;
    if ( Origin.OrbitalCommandStation != null && Origin.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
      player = Origin.OrbitalCommandStation.UnitData.Player;
    else
      player = Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai];

    this.workingEligibleChaseSpawnPlanetList.Clear();
    this.workingEligibleChaseSpawnPlanetList.Add(Origin);
    this.workingArmada.Clear();
    this.workingArmada.Populate(player.Number, Contents);
    List<ForegroundObject> targets = new List<ForegroundObject>();
    targets.Add(Target);
    this.workingArmada.Deploy(this.workingEligibleChaseSpawnPlanetList, targets, player.Number, ArmadaCoordinationType.CoordinateAgainstAllTargets, false);
  }

  /// <summary>
  /// Shared result instance for GetQuasiExoArmadaContents. Each call clears and refills it, so
  /// callers must copy anything they need to keep.
  /// </summary>
  private static ZenmevelSparseLookup<ForegroundObjectType,int> working_QuasiArmadaContents = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
  /// <summary>
  /// Builds one budget-based battle group for the first AI player without deploying it, and returns
  /// its ship counts merged by type. It uses the shared armada, so any composition left there is
  /// overwritten.
  /// </summary>
  public ZenmevelSparseLookup<ForegroundObjectType, int> GetQuasiExoArmadaContents( int MaximumShipCount, int ArmadaPoints, EventAttackCompositionType CompositionType, MersenneTwister RandomToUse ) {
    working_QuasiArmadaContents.Clear();
    Player player = Game.Instance.players[Game.PlayerNumberOfFirstAIPlayerToCheckForZenkai];
    this.workingArmada.Populate(player.Number, ArmadaPoints, 1, 1, MaximumShipCount, CompositionType);
    for ( int i = 0; i < this.workingArmada.BattleGroups.Count; i++ ) {
      EventAttackBattleGroup battleGroup = this.workingArmada.BattleGroups[i];
      for ( int j = 0; j < battleGroup.LineItems.Count; j++ ) {
        EventAttackBattleGroupLineItem lineItem = battleGroup.LineItems[j];
        // Every line item is merged here, including cleared ones with type None and amount 0.
        if (!working_QuasiArmadaContents.GetHasKey(lineItem.FGType)) {
          working_QuasiArmadaContents.AddPair(lineItem.FGType, lineItem.Amount);
        } else {
          working_QuasiArmadaContents.SetItemForKey(lineItem.FGType, working_QuasiArmadaContents.GetItemForKey(lineItem.FGType) + lineItem.Amount);
        }
      }
    }
    return working_QuasiArmadaContents;
  }
  #endregion
  #endregion
  /// <summary>
  /// Filled on the first GetReferenceCostForTier call; uses the same tier*4 + subtier indexing as
  /// the per-group tables.
  /// </summary>
  private static int[] internalReferenceCostByTier = null;
  /// <summary>
  /// Returns the point cost of one ship in a tier slot. Each tier's Light cost is four times the
  /// previous tier's, and within a tier the subtiers rise, for example Frigate costs 64, 96 and
  /// 128. Tiers up to Corvette are multiplied by 2, 4 or 8 under the Normal, Low and UltraLow unit
  /// cap scales. Example: Corvette Heavy 32 becomes 256 under UltraLow, above Frigate Heavy's 128.
  /// </summary>
  public static int GetReferenceCostForTier (EventAttackTier Tier, EventAttackSubTier SubTier ) {
    if (internalReferenceCostByTier == null) {
      internalReferenceCostByTier = new int[((int)EventAttackTier.Length * 4)];
      SetReferenceCost(EventAttackTier.Drone, EventAttackSubTier.Light, 1);
      SetReferenceCost(EventAttackTier.Drone, EventAttackSubTier.Medium, 2);
      SetReferenceCost(EventAttackTier.Drone, EventAttackSubTier.Heavy, 3);
      SetReferenceCost(EventAttackTier.Cutter, EventAttackSubTier.Light, 4);
      SetReferenceCost(EventAttackTier.Cutter, EventAttackSubTier.Medium, 6);
      SetReferenceCost(EventAttackTier.Cutter, EventAttackSubTier.Heavy, 8);
      SetReferenceCost(EventAttackTier.Corvette, EventAttackSubTier.Light, 16);
      SetReferenceCost(EventAttackTier.Corvette, EventAttackSubTier.Medium, 24);
      SetReferenceCost(EventAttackTier.Corvette, EventAttackSubTier.Heavy, 32);
      SetReferenceCost(EventAttackTier.Frigate, EventAttackSubTier.Light, 64);
      SetReferenceCost(EventAttackTier.Frigate, EventAttackSubTier.Medium, 96);
      SetReferenceCost(EventAttackTier.Frigate, EventAttackSubTier.Heavy, 128);
      SetReferenceCost(EventAttackTier.Destroyer, EventAttackSubTier.Light, 256);
      SetReferenceCost(EventAttackTier.Destroyer, EventAttackSubTier.Medium, 384);
      SetReferenceCost(EventAttackTier.Destroyer, EventAttackSubTier.Heavy, 512);
      SetReferenceCost(EventAttackTier.Cruiser, EventAttackSubTier.Light, 1024);
      SetReferenceCost(EventAttackTier.Cruiser, EventAttackSubTier.Medium, 1536);
      SetReferenceCost(EventAttackTier.Cruiser, EventAttackSubTier.Heavy, 2048);
      SetReferenceCost(EventAttackTier.Battleship, EventAttackSubTier.Light, 4096);
      SetReferenceCost(EventAttackTier.Battleship, EventAttackSubTier.Medium, 6144);
      SetReferenceCost(EventAttackTier.Battleship, EventAttackSubTier.Heavy, 8192);
      SetReferenceCost(EventAttackTier.Dreadnought, EventAttackSubTier.Light, 16384);
      SetReferenceCost(EventAttackTier.Dreadnought, EventAttackSubTier.Medium, 24576);
      SetReferenceCost(EventAttackTier.Dreadnought, EventAttackSubTier.Heavy, 32768);
      SetReferenceCost(EventAttackTier.Mauler, EventAttackSubTier.Light, 65536);
      SetReferenceCost(EventAttackTier.Mauler, EventAttackSubTier.Medium, 98304);
      SetReferenceCost(EventAttackTier.Mauler, EventAttackSubTier.Heavy, 131702);
      SetReferenceCost(EventAttackTier.Planetoid, EventAttackSubTier.Light, 262144);
      SetReferenceCost(EventAttackTier.Planetoid, EventAttackSubTier.Medium, 393216);
      SetReferenceCost(EventAttackTier.Planetoid, EventAttackSubTier.Heavy, 524288);
    }
    // Scaling is applied after the lookup, so the table itself keeps the High-scale values.
    int toReturn = internalReferenceCostByTier[ConvertTierAndSubTierToIndex(Tier, SubTier)];
    if(Tier <= EventAttackTier.Corvette) {//Drone, Cutter, Corvette: scale the costs up with the unit cap so that they are far less spammy
      switch( Game.Instance.Options.UnitCapScale.Type ) {
        case UnitCapScaleType.High: break;
        case UnitCapScaleType.Normal: toReturn <<= 1; break;
        case UnitCapScaleType.Low: toReturn <<= 2; break;
        case UnitCapScaleType.UltraLow: toReturn <<= 3; break;
      }
    }

    return toReturn;
  }
  /// <summary>
  /// Used only while GetReferenceCostForTier builds the table, after the array has been allocated.
  /// </summary>
  private static void SetReferenceCost( EventAttackTier Tier, EventAttackSubTier SubTier, int ReferenceCost ) {
    internalReferenceCostByTier[ConvertTierAndSubTierToIndex(Tier, SubTier)] = ReferenceCost;
  }

  /// <summary>
  /// Returns the index in the per-tier arrays for the given tier and subtier (light, medium or heavy)
  /// </summary>
  private static int ConvertTierAndSubTierToIndex(EventAttackTier Tier, EventAttackSubTier SubTier) {
    // Four slots per tier; for example tier value 2 with subtier value 1 maps to index 9. Each
    // array is sized Length*4 to cover every tier.
    return ((int)Tier * 4) + (int)SubTier;
  }
  /// <summary>
  /// Appends one "type,amount" entry in the format Deploy builds, adding "$" only when text is
  /// already present, and adds Amount to TotalShips. Example: "A,3" plus type B with 2 becomes
  /// "A,3$B,2", and TotalShips grows by 2.
  /// </summary>
  public static void AddEntryToCompositionStringBuilder(StringBuilder SerializedComposition, ForegroundObjectType Type, int Amount, ref int TotalShips) {
    if (SerializedComposition.Length > 0) SerializedComposition.Append('$');
    SerializedComposition.Append((int)Type).Append(',').Append(Amount);
    TotalShips += Amount;
  }
}

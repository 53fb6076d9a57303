/*
 * Handles a planet's mass effects, debuffs, naming and galaxy-map drawing. EMP and tachyon pulses
 * both start with DoNuclearExplosion, then walk the planet's live and cold-storage unit lists and
 * post a clickable chat line. Hacking debuffs are stored as absolute expiry game seconds, with -1
 * meaning no expiry. DestroyPlanet kills resources, the command station and ships under a set of
 * override flags, then sets the planet's removal flags and plays the explosion last. Name
 * generation either builds a name from random syllables or draws one, without replacement, from a
 * pool that PrepareAltNamesList must fill first.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public partial class Planet
{
    /// <summary>
    /// Returns at the first unit the delegate accepts, checking live units before cold storage; the
    /// cold list may be null and is then skipped.
    /// </summary>
    public bool GetHasAnyShipsMatching(ForegroundObjectEvaluatorDelegate Delegate)
    {
        ForegroundObject unitHere;
        for (int i=0;i<FgPlayerUnits.Count;i++)
        {
            unitHere = FgPlayerUnits[i];
            if (Delegate(unitHere))
                return true;
        }
        if (FgColdStorageUnits != null)
        {
            for (int i=0;i<FgColdStorageUnits.Count;i++)
            {
                unitHere = FgColdStorageUnits[i];
                if (Delegate(unitHere))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts every side with intel types off; -1 turns off the enemy visibility filter.
    /// </summary>
    public int GetCountOfShipTypes(params ShipType[] ShipTypes)
    {
        return this.GetCountOfShipTypes(true, true, true, false, -1, ShipTypes);
    }
    /// <summary>
    /// Counts units whose type is in ShipTypes, seen from the player this process shows the UI for;
    /// each unit counts at most once because the inner loop breaks on its first match.
    /// </summary>
    public int GetCountOfShipTypes(bool IncludeAIShips, bool IncludeMyShips, bool IncludeAllyShips, bool CheckIntelTypesToo, int doNotShowEnemiesIfMobileOrCreatedAfterSecond, params ShipType[] ShipTypes)
    {
        int state = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        int totalCount = 0;
        ForegroundObject unit;
        ShipType type;
        bool isEnemy;
        for (int i = 0; i < FgPlayerUnits.Count; i++)
        {
            unit = FgPlayerUnits[i];
            type = unit.UnitData.Immutable.ShipType;

            // An ally here means another player on the same team; the local player's own units are
            // handled by the next test.
            if (!IncludeAllyShips && unit.UnitData.PlayerNumber != state && unit.GetIsOnPlayersTeam(state))
                continue;
            else if (!IncludeMyShips && unit.UnitData.PlayerNumber == state)
                continue;
            isEnemy = !unit.GetIsOnPlayersTeam(state);
            if (!IncludeAIShips && isEnemy)
                continue;

            // With a threshold of 100, a stationary enemy that existed since second 80 is counted,
            // while one from second 120, or any mobile enemy, is skipped.
            if (doNotShowEnemiesIfMobileOrCreatedAfterSecond >= 0 &&
                isEnemy &&
                (unit.UnitData.Immutable.BaseMoveSpeed > 0 || unit.ExistedSinceGameSecond > doNotShowEnemiesIfMobileOrCreatedAfterSecond))
                    continue;

            for (int j = 0; j < ShipTypes.Length; j++)
            {
                // The intel types are checked only for live units; the cold-storage loop below
                // matches on ShipType alone.
                if (type == ShipTypes[j] || (CheckIntelTypesToo &&
                    (
                     unit.UnitData.Immutable.IntelShipTypeMyTeam == ShipTypes[j] ||
                     unit.UnitData.Immutable.IntelShipTypeEnemyTeam == ShipTypes[j]
                    )) )
                {
                    totalCount++;
                    break;
                }
            }

        }
        if (FgColdStorageUnits != null)
        {
            for (int i = 0; i < FgColdStorageUnits.Count; i++)
            {
                unit = FgColdStorageUnits[i];
                type = unit.UnitData.Immutable.ShipType;

                if (!IncludeAllyShips && unit.UnitData.PlayerNumber != state && unit.GetIsOnPlayersTeam(state))
                    continue;
                else if (!IncludeMyShips && unit.UnitData.PlayerNumber == state)
                    continue;
                isEnemy = !unit.GetIsOnPlayersTeam(state);
                if (!IncludeAIShips && isEnemy)
                    continue;

                if (doNotShowEnemiesIfMobileOrCreatedAfterSecond >= 0 &&
                    isEnemy &&
                    (unit.UnitData.Immutable.BaseMoveSpeed > 0 || unit.ExistedSinceGameSecond > doNotShowEnemiesIfMobileOrCreatedAfterSecond))
                        continue;

                for (int j = 0; j < ShipTypes.Length; j++)
                {
                    if (type == ShipTypes[j])
                    {
                        totalCount++;
                        break;
                    }
                }

            }
        }
        return totalCount;
    }
    /// <summary>
    /// With HitEnemiesOnly, only the enemy list from the source's team rollup is hit; with no
    /// source object, team index 1 is used.
    /// </summary>
    public void HitPlanetWithEMP(ForegroundObject Object, int EMPSeconds, bool HitEnemiesOnly, bool IsFromCheat)
    {
        this.DoNuclearExplosion();
        if (HitEnemiesOnly)
        {
            int team = Object == null ? 1 : Player.PlayerToTeam(Object.UnitData.PlayerNumber, false);
            PlanetUnitRollup rollup = this.TeamUnits[team];
            HitShipListWithEMP(rollup.EnemyUnits, EMPSeconds);
            // The enemies of team 0 also include everything in cold storage.
            if (team == 0) //special case for the player
                HitShipListWithEMP(this.FgColdStorageUnits, EMPSeconds);
        }
        else
        {
            HitShipListWithEMP(this.FgPlayerUnits, EMPSeconds);
            HitShipListWithEMP(this.FgColdStorageUnits, EMPSeconds);
        }

        // The chat line is posted only when the local UI player has basic vision here, so a pulse
        // on an unseen planet is silent.
        if (GetPlayerHasBasicVisionOnThisPlanet(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
        {
            if (Object != null)
            {
                string planetName = Object.UnitData.Player.Name + " " +  Object.UnitData.Immutable.TypeName + " " + Language.Current.GetValue("DetonatedOn") + " " + this.Name;
                TextLine line = new TextLine(string.Empty, planetName, FontType.ChatText, ColorMath.LightRed);
                // The delegate captures Object, so a click reads its location at click time; it is
                // offered only if the unit is on this planet when the message is made.
                if (Object.CurrentPlanet == this)
                    line.ClickDelegate = delegate { Game.Instance.GoToPlanet(this.PlanetNumber, Object.LocationCenter.X, Object.LocationCenter.Y); return; };
                ZenmevelGUIManager.Instance.AddLocalMessage(line);
            }
            else if (!IsFromCheat)
            {
                string planetName = string.Format(Language.Current.GetValue("HackingResponse_AIEMPPulsed"), this.Name);
                ZenmevelPoint centerPointForDelegate = ZenmevelPoint.ZeroZeroInstance;
                if (OrbitalCommandStation != null)
                    centerPointForDelegate = OrbitalCommandStation.LocationCenter;
                TextLine line = new TextLine(string.Empty, planetName, FontType.ChatText, ColorMath.LightRed);
                line.ClickDelegate = delegate { Game.Instance.GoToPlanet(this.PlanetNumber, centerPointForDelegate.X, centerPointForDelegate.Y); return; };
                ZenmevelGUIManager.Instance.AddLocalMessage(line);
            }
        }

    }
    /// <summary>
    /// Player numbers of 8 and above, or games with no fog of war, always have vision; otherwise
    /// team 0 needs at least one non-blind allied human unit here.
    /// </summary>
    private bool GetPlayerHasBasicVisionOnThisPlanet(int PlayerNumber)
    {
        if (PlayerNumber >= 8)
            return true;
        if (Game.Instance.Options.FowType == FogOfWarType.None)
            return true;
        PlanetUnitRollup rollup = this.TeamUnits[0];
        if (rollup == null)
            return false;
        return rollup.HumanAlliedNonBlind.Count > 0;
    }
    /// <summary>
    /// Paralysis adds to any time left, so 10 EMP seconds on a unit with 5 remaining leave 15.
    /// </summary>
    private static void HitShipListWithEMP(List<ForegroundObject> enemyUnits, int EMPSeconds)
    {
        ForegroundObject unit;
        for (int i = 0; i < enemyUnits.Count; i++)
        {
            unit = enemyUnits[i];
            // An absorber is set to full health and its engine damage is cleared instead of being
            // stunned.
            if (unit.UnitData.Immutable.AbsorbsEMPs)
            {
                unit.SetHealth(unit.UnitData.MaxHealth,false,false,false,null);
                unit.EngineDamage = 0;
                continue; //they not only don't get stunned, they get more health!
            }
            
            // Immune units, self-building units, and units whose parent ship absorbs or is immune
            // are left untouched.
            if (unit.UnitData.Immutable.ImmuneToEMPs ||
                unit.IsSelfBuilding ||
                (unit.ParentShip != null &&
                 (unit.ParentShip.UnitData.Immutable.AbsorbsEMPs ||
                  unit.ParentShip.UnitData.Immutable.ImmuneToEMPs)))
                    continue;

            unit.ParalysisSeconds += EMPSeconds;
            unit.Anger();
        }
    }
    /// <summary>
    /// Unlike the EMP, every unit is hit and the chat line is posted without any vision check.
    /// </summary>
    public void HitPlanetWithTachyon(ForegroundObject Object, int TachyonSeconds, bool FromCheat)
    {
        this.DoNuclearExplosion();
        HitShipListWithTachyon(this.FgPlayerUnits, TachyonSeconds);
        HitShipListWithTachyon(this.FgColdStorageUnits,TachyonSeconds);

        if (Object != null)
        {
            string planetName = Object.UnitData.Player.Name + " " + Object.UnitData.Immutable.TypeName + " " + Language.Current.GetValue("DetonatedOn") + " " + this.Name;
            TextLine line = new TextLine(string.Empty, planetName, FontType.ChatText, ColorMath.LightRed);
            line.ClickDelegate = delegate { Game.Instance.GoToPlanet(this.PlanetNumber,Object.LocationCenter.X,Object.LocationCenter.Y); return; };
            ZenmevelGUIManager.Instance.AddLocalMessage(line);
        }
        else if (!FromCheat)
        {
            string planetName = string.Format(Language.Current.GetValue("HackingResponse_AITachyonPulsed"), this.Name);
            ZenmevelPoint centerPointForDelegate = ZenmevelPoint.ZeroZeroInstance;
            if (OrbitalCommandStation != null)
                centerPointForDelegate = OrbitalCommandStation.LocationCenter;
            
            TextLine line = new TextLine(string.Empty, planetName, FontType.ChatText, ColorMath.LightRed);
            line.ClickDelegate = delegate { Game.Instance.GoToPlanet(this.PlanetNumber, centerPointForDelegate.X, centerPointForDelegate.Y); return; };
            ZenmevelGUIManager.Instance.AddLocalMessage(line);
        }
    }
    private static void HitShipListWithTachyon(List<ForegroundObject> enemyUnits, int TachyonSeconds)
    {
        ForegroundObject unit;
        for (int i = 0; i < enemyUnits.Count; i++)
        {
            unit = enemyUnits[i];
            // Units that can cloak, or whose cloaking is boosted, gain no-cloak time that adds to
            // what remains; units flagged as always cloaked are exempt.
            if (unit.UnitData.Immutable.HasCloaking || unit.IsCloakingBoosted)
            {
                if (!unit.UnitData.Immutable.IsAbsolutelyPositivelyAlwaysCloaked)
                    unit.CloakingNoneSeconds += TachyonSeconds;
            }
        }
    }

    /// <summary>
    /// Stores an absolute expiry: 30 seconds applied at game second 500 expire at 530, and -1 is
    /// stored as is, meaning no expiry.
    /// </summary>
    public void ApplyHackingDebuff(HackerType HackerType, int SecondsDuration)
    {
        int expiration;
        if (SecondsDuration == -1)
            expiration = SecondsDuration;
        else
            expiration = Game.Instance.GameSecond + SecondsDuration;
        this.HackingExpirationGameSecondsByType[HackerType] = expiration;
    }
    /// <summary>
    /// A -1 expiry is active forever; otherwise the debuff is active while its seconds left stay
    /// positive.
    /// </summary>
    public bool GetIsHackingDebuffActive(HackerType HackerType)
    {
        if (this.HackingExpirationGameSecondsByType[HackerType] == -1)
            return true;

        return GetSecondsLeftOnHackingDebuff(HackerType) > 0;
    }
    /// <summary>
    /// Returns -1 both for a type never applied and for one with no expiry, so callers must check
    /// GetIsHackingDebuffActive to tell them apart. An expiry of 530 at second 510 gives 20; after
    /// expiry the value turns negative.
    /// </summary>
    public int GetSecondsLeftOnHackingDebuff(HackerType HackerType)
    {
        if (!this.HackingExpirationGameSecondsByType.GetHasKey(HackerType))
            return -1;
        int expiration = this.HackingExpirationGameSecondsByType[HackerType];
        if (expiration == -1)
            return -1;

        return expiration - Game.Instance.GameSecond;
    }

    /// <summary>
    /// Runs InitializeType first, so the obstacle flag and rotation are set before the image lookup
    /// and rollups.
    /// </summary>
    private void InitializeDependentVariables()
	{
		this.InitializeType();
		// If no image exists under the plain type path, a second path with ImageTypeAddendum
		// appended is tried.
		this.Image = Game.Instance.GetGameImage("GalaxyView/" + this.Type, TextureWrapMode.Clamp);
        if (this.Image == null)
            this.Image = Game.Instance.GetGameImage("GalaxyView/" + this.Type + "/" + this.ImageTypeAddendum, TextureWrapMode.Clamp);

        for (int i=0;i<DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS;i++)
        {
            // Any alternate layout slot left at the zero point falls back to the original galaxy
            // position, so switching layouts never puts the planet at the origin.
            if (DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] == Mat.ZeroPoint) //if the alternate one wasn't set, do that
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] = this.GalaxyLocationOriginalCenter;
        }
        
        // One human rollup per player slot and one team rollup per team are created fresh,
        // replacing any earlier ones.
        for (int i = 0; i < this.PlayerUnits.Length; i++)
        {
            this.PlayerUnits[i] = new PlanetUnitHumanRollup(i, this);
        }

        for (int i = 0; i < this.TeamUnits.Length; i++)
        {
            this.TeamUnits[i] = new PlanetUnitRollup(i, this);
        }
	}

    /// <summary>
    /// Shortcut that keeps all foreground-object protections and leaves the wormhole links in
    /// place.
    /// </summary>
    public void DestroyPlanet(bool DestroyPlanetItself, bool DoNuclearExplosion, bool DestroyShips, bool OverrideShipTypeDestructionAvoidance, bool DestroyCommandStation)
    {
        DestroyPlanet(DestroyPlanetItself, DoNuclearExplosion, DestroyShips, OverrideShipTypeDestructionAvoidance, DestroyCommandStation, false, false);
    }
    public void DestroyPlanet(bool DestroyPlanetItself, bool DoNuclearExplosion, bool DestroyShips, bool OverrideShipTypeDestructionAvoidance, bool DestroyCommandStation, bool DestroyAllForegroundObjects, bool UnlinkFromWormholeNetwork)
    {
          
        if (DestroyPlanetItself)
        {
            // Each removal takes the first element out of its list, so these loops run until the
            // list is empty; a dying unit stays in its lists until the simulation's removal batch.
            while (this.FgOther.Count > 0)
                Game.Instance.RemoveOtherObject(this.FgOther[0]);
            while (this.FgEnergyCapsules.Count > 0)
                Game.Instance.RemoveOtherObject(this.FgEnergyCapsules[0]);
            // Index loops are enough here because a dying harvester or resource stays in its list,
            // per the note above.
            for (int i = 0; i < this.FgMetalHarvesters.Count; i++)
                this.FgMetalHarvesters[i].Die(DeathCause.Nuked);
            for (int i = 0; i < this.FgOtherResources.Count; i++)
                this.FgOtherResources[i].Die(DeathCause.Nuked);
            // The command station dies only when requested and when its type is not immune to
            // nuclear explosions.
            if (OrbitalCommandStation != null &&
                !OrbitalCommandStation.UnitData.Immutable.IsImmuneToNuclearExplosions &&
                DestroyCommandStation )
                    OrbitalCommandStation.Die(DeathCause.Nuked);
        }

        if (DestroyShips)
        {
            List<ForegroundObject> list;
            for (int i = 0; i < this.AllUnitLists.Length; i++)
            {
                list = this.AllUnitLists[i];
                int x = 0;
                // A dying unit stays in its list until the removal batch (a parked one in the cold
                // list too), so x advances past survivors and the dying.
                while (list.Count > x)
                {
                    ForegroundObject fg = list[x];
                    // Units already marked for removal are stepped over.
                    if (fg.ToBeRemoved) { x++; continue; }
                        
                    if (!DestroyAllForegroundObjects)
                    {
                        // Invincible and nuke-immune units survive unless
                        // DestroyAllForegroundObjects is set.
                        if (fg.UnitData.Immutable.IsInvincible || fg.UnitData.Immutable.IsImmuneToNuclearExplosions)
                        {
                            x++;
                            continue;
                        }
                    }
                        
                    // The override kills every unit that reaches here, after pruning non-immune
                    // types from its barracks.
                    if (OverrideShipTypeDestructionAvoidance)
                    {
                        //if a storm or planetary steamroller can kill it as unmanned, then it can fucking go
                        if (fg.BarracksContainedUnits != null)
                            fg.PruneNonNukeImmuneTypesFromBarracksContainedUnits();
                        fg.Die(DeathCause.Nuked);
                    }
                    else
                    {
                        // Without the override, the advanced factory and research types listed
                        // here are spared and the scan moves past them.
                        switch (fg.UnitData.Immutable.Type)
                        {
                            case ForegroundObjectType.AdvancedStarshipConstructor: //the advanced starship factory
                            case ForegroundObjectType.AdvancedStarshipConstructorFoldout: //the advanced starship factory foldout
                            case ForegroundObjectType.AdvancedResearchStation: //advanced research station
                            case ForegroundObjectType.AdvancedFactory: //advanced factory
                            case ForegroundObjectType.AdvancedFactoryCore:
                                x++;
                                break;
                            default:
                                // x is left unchanged after Die, so the same slot is checked again
                                // on the next pass and the ToBeRemoved test decides whether to
                                // move on.
                                if (fg.BarracksContainedUnits != null)
                                    fg.PruneNonNukeImmuneTypesFromBarracksContainedUnits();
	                            fg.Die(DeathCause.Nuked);
                                break;
                        }
                    }
                }
            }
        }

        // The flags are set only after the kills above, and the explosion effect runs last.
        if (UnlinkFromWormholeNetwork)
        {
            this.IsRemovedFromGame = true;
            this.UnlinkFromWormholeGrid();
        }
        if (DestroyPlanetItself)
        {
            this.IsDestroyed = true;
        }
        if (DoNuclearExplosion)
            this.DoNuclearExplosion();
    }


    /// <summary>
    /// Purely presentational: two explosion sounds and a full whiteout value on the planet.
    /// </summary>
    public void DoNuclearExplosion()
    {
        Game.Instance.PlaySound("NuclearExplosion", SoundType.Explosion);
        Game.Instance.PlaySound("NuclearExplosion2", SoundType.Explosion);
        this.WhiteoutAmount = 255;
    }

    /// <summary>
    /// Only the two playable speed types get a rotation speed set here; other types keep whatever
    /// RotationSpeed already holds.
    /// </summary>
    private void InitializeType()
    {
        switch (Type)
        {
            case PlanetType.PlayablePlanetFast:
                RotationSpeed = 1.52f;
                break;
            case PlanetType.PlayablePlanetSlow:
                RotationSpeed = 0.52f;
                break;
        }

        this.IsObstacle = IsTypeObstacle(Type);
        // The starting spin angle comes from the non-sim random source, not from the
        // MersenneTwister used for naming.
        PlanetRotationDegreesNonSim = Configuration.NonSimRandom.Next(0, 360);
    }

    public static bool IsTypeObstacle(PlanetType Type)
    {
        switch ( Type )
        {
            case PlanetType.BlackHole:
            case PlanetType.AsteroidBelt:
            case PlanetType.InterstellarGas:
                return true;
            default:
                return false;
        }
    }

    #region Name
    /// <summary>
    /// Joins a random number of syllables drawn from bounds 2 and 4, collapses some letter runs,
    /// then capitalises the first letter.
    /// </summary>
    public void SetRandomName( MersenneTwister Random, bool UseOldRandom )
    {
        int syllables = Random.NextNewOrOld(2, 4, UseOldRandom);
        this.Name = string.Empty;
        for ( int x = 0; x < syllables; x++ )
        {
            this.Name += PlanetNameSyllables[Random.NextNewOrOld(0, PlanetNameSyllables.Length, UseOldRandom)];
        }
        // Each Replace runs once in order over non-overlapping matches, so "sss" becomes "ss" and
        // "oooo" becomes "oo".
        this.Name = this.Name.Replace("ss", "s").Replace("ff", "f").Replace("aa", "a").Replace("ii", "i").Replace("ee", "e").Replace("ooo", "oo").Replace("eao", "eo").Replace("aea", "ea").Replace("aoo", "ao");
        this.Name = this.Name.Substring(0, 1).ToUpper() + this.Name.Substring(1);


        //now once we have the name, check against no-no names
        for ( int w = 0; w < BadNameList.Length; w++ )
        {
            // A name on the bad list is regenerated by a recursive call using the same random
            // source, which also advances its sequence.
            if ( BadNameList[w] == this.Name )
            {
                //retry, don't bother making it concise
                this.SetRandomName(Random, UseOldRandom);
            }
        }
    }

    /// <summary>
    /// The file is read once into the static AllAltPlanetNames; if it is missing or fails to read,
    /// that stays null and the pool is left empty.
    /// </summary>
    public static void PrepareAltNamesList()
    {
        if ( AllAltPlanetNames == null )
        {
            string path = Configuration.CurrentDirectory + "altplanetnames.txt";
            if ( File.Exists(path))
            {
                try
                {
                    AllAltPlanetNames = File.ReadAllLines(path);
                }
                catch
                {
                    //ignore any errors, falling back on simple random names
                }
            }
        }

        // Each call rebuilds the working pool from the full list, so names removed by
        // SetAltNameFromList become available again.
        if ( CurrentAltPlanetNames != null )
        {
            CurrentAltPlanetNames.Clear();
        }
        else
        {
            CurrentAltPlanetNames = new List<string>();
        }
        if ( AllAltPlanetNames != null )
        {
            foreach ( var name in AllAltPlanetNames )
            {
                // Blank lines are skipped and names longer than 30 characters are cut to their
                // first 30.
                if ( name == string.Empty || name == null )
                {
                    continue;
                }
                else if ( name.Length > 30 )
                {
                    CurrentAltPlanetNames.Add(name.Substring(0,30));
                }
                else
                {
                    CurrentAltPlanetNames.Add(name);
                }
            }
        }
    }

    /// <summary>
    /// Draws a name and removes it from the pool so no two planets share one; obstacles, or an
    /// empty or unprepared pool, keep their current name.
    /// </summary>
    public void SetAltNameFromList( MersenneTwister Rand, bool UseOldRandomo )
    {
        if ( this.IsObstacle || CurrentAltPlanetNames == null || CurrentAltPlanetNames.Count < 1 )
        {
            return;
        }

        int index = Rand.NextNewOrOld(0, CurrentAltPlanetNames.Count, UseOldRandomo);
        this.Name = CurrentAltPlanetNames[index];
        CurrentAltPlanetNames.RemoveAt(index);
    }
    #endregion

    /// <summary>
    /// Fires every alarm unit on this planet, passing no triggering object.
    /// </summary>
    public void TriggerAlarms()
    {
        foreach ( ForegroundObject alarm in this.FgAlarms )
        {
            alarm.TriggerAlarm(null);
        }
    }


    #region Rendering
    /// <summary>
    /// Draws this planet's link lines and highlight circle on the galaxy map; obstacles, removed
    /// planets, and off-road planets in a game with no champion players draw nothing.
    /// </summary>
    public void RenderGalaxyViewCircle(UnityRenderer R, bool IsForLobby)
    {
        if (this.IsObstacle)
            return;
        if (IsOffroad)
        {
            if (!OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
                return;
        }
        if (this.IsRemovedFromGame)
            return;
        ZenmevelPoint effectiveAnchor = this.DisplayOnly_EffectiveGalaxyLocationCenter;
        // In the lobby the real controller is used; in game it is the controller last known to the
        // local UI player.
        int cp = IsForLobby ? ControllingPlayer : LastKnownControllingPlayers[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
        bool iOwn = Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));

        bool iOwnACs = IsForLobby ? false : this.TeamUnits[0].PlanetHasSupply;
        bool iOwnBothACs = iOwnACs && iOwn;
        bool forceBold = false;
        Color c;
        foreach (Planet otherPlanet in LinkedPlanets)
        {
            // Each link is drawn only from the higher-numbered planet, so a shared link is not
            // drawn twice.
            if (otherPlanet.PlanetNumber > this.PlanetNumber)
                continue; //avoid doing double lines
            int otherPlayer;
                if (IsForLobby)
                    otherPlayer = otherPlanet.ControllingPlayer;
                else
                    otherPlayer = otherPlanet.LastKnownControllingPlayers[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];

            if (this.HumansCanSeeLinkTo(otherPlanet))
            {
                forceBold = false;
                if (iOwnACs && otherPlanet.TeamUnits[0].PlanetHasSupply)
                {
                    if (iOwnBothACs || Player.AreSameTeam(otherPlayer,Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                        forceBold = true;
                }

                // Colour starts as empty and is picked by who holds each end: from an owned
                // planet, unowned, allied and enemy neighbours map to the three ally colours; from
                // an unowned planet, an allied neighbour shows neutral or enemy by this planet's
                // known controller.
                c = ColorMath.GalaxyLineEmpty;
                if (iOwn)
                {
                    if (otherPlayer<0)
                        c = ColorMath.GalaxyLineAllyNeutral;
                    else if (Player.AreSameTeam(otherPlayer,Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                        c = ColorMath.GalaxyLineAllyAlly;
                    else if (otherPlayer >= 0)
                        c = ColorMath.GalaxyLineAllyEnemy;
                }
                else
                {
                    if (Player.AreSameTeam(otherPlayer,Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                    {
                        if (cp < 0)
                            c = ColorMath.GalaxyLineAllyNeutral;
                        else
                            c = ColorMath.GalaxyLineAllyEnemy;
                    }
                    else if (otherPlayer >= 0 || cp >= 0)
                        c = ColorMath.GalaxyLineEnemyEnemy;
                }
                R.DrawLineAngled(effectiveAnchor.X, effectiveAnchor.Y,
                                 otherPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X,
                                 otherPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                                 forceBold ? 2f : 2f, c, ShaderType.AdditiveDouble, null, DrawIn.ScreenUnits, DrawLayer.GalaxyViewPlanetCircles);
            }
        }

        //we always want to highlight the planet that we are on
        if (Game.Instance.LocalCurrentPlanetNonSim == this)
            Circle.Sizes[20].Render(R, effectiveAnchor, ColorMath.White, true, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetCircles);
        else if (IsForLobby && this.IsValidStartingPosition)
            Circle.Sizes[20].RenderScaled(R, effectiveAnchor, ColorMath.FromAlphaAndColor(this.ControllingPlayerColor, 0.4f), true, 0.8f, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetCircles);
    }

    /// <summary>
    /// Advances display-only rotations by frame time; each angle wraps by resetting to 0 at 360
    /// rather than keeping the remainder.
    /// </summary>
    public void UpdateNonSim()
    {
        if (!this.IsDestroyed)
        {
            this.PlanetRotationDegreesNonSim += this.RotationSpeed * Game.Instance.GameDeltaTime;
            if (this.PlanetRotationDegreesNonSim >= 360f)
                this.PlanetRotationDegreesNonSim = 0f;
        }
        if (this.IsObstacle)
        {
            // Asteroid belts stay fixed, black holes turn at 0.72 per second, other obstacles keep
            // their angle, and normal planets turn at 4 per second.
            if ( this.Type == PlanetType.AsteroidBelt )
                this.GalaxyRotationDegreesNonSim = 0;
            else if ( this.Type == PlanetType.BlackHole ) //but it rotates quite slowly!
                this.GalaxyRotationDegreesNonSim += 0.72f * Game.Instance.GameDeltaTime;
        }
        else
            this.GalaxyRotationDegreesNonSim += 4f * Game.Instance.GameDeltaTime;
        if (this.GalaxyRotationDegreesNonSim >= 360f)
            this.GalaxyRotationDegreesNonSim = 0f;

        this.UpdatePositionNonSim();
        if (!Game.Instance.GameSettings.ReduceVisualStimulation)
        {
            // Within 30 game seconds of the local player last firing on this planet,
            // firedOnCounter sets the skip flag; a negative last-fired value means never.
            if (Game.Instance.GameSecond - LocalPlayerLastFiredOnNonSim < 30 && LocalPlayerLastFiredOnNonSim >= 0)
            {
                if (this.firedOnCounter.Update() >= 1)
                    this.IsFiredOnDrawSkip = true;
                else
                    this.IsFiredOnDrawSkip = false;
            }
            else
                this.IsFiredOnDrawSkip = false;
        }
    }
    /// <summary>
    /// Picks the original or the alternate layout centre, then converts it to screen position.
    /// </summary>
    public void UpdatePositionNonSim()
    {
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == -1 )
        {
            this.DisplayOnly_EffectiveGalaxyLocationCenter = this.GalaxyLocationOriginalCenter;
        }
        else
        {
            this.DisplayOnly_EffectiveGalaxyLocationCenter = this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer];
        }

        // In the lobby, 30 is taken off each axis before dividing by the lobby scale, and the
        // layout count is added to Y.
        if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
        {
            this.DisplayOnly_EffectiveGalaxyLocationCenter =
                ZenmevelPoint.Create(((this.DisplayOnly_EffectiveGalaxyLocationCenter.X - 30) / Game.Instance.WidthScaleFGalaxyLobby).IntValue
                                 ,DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS + (((this.DisplayOnly_EffectiveGalaxyLocationCenter.Y - 30) / Game.Instance.HeightScaleFGalaxyLobby).IntValue));
        }
        else
        {
            // In game the position is divided by the galaxy scale and offset by 15: X 300 with
            // scale 2 becomes 165.
            this.DisplayOnly_EffectiveGalaxyLocationCenter =
                ZenmevelPoint.Create(15 + (this.DisplayOnly_EffectiveGalaxyLocationCenter.X / Game.Instance.WidthScaleFGalaxy).IntValue
                                 ,15 + (this.DisplayOnly_EffectiveGalaxyLocationCenter.Y / Game.Instance.HeightScaleFGalaxy).IntValue);
        }
    }
    #endregion
}

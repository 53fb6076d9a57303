/*
 * Decides what happens to a ForegroundObject when it is killed, damaged or releases the units it
 * stores, and answers selection and invincibility queries. Carriers and barracks keep a list of
 * unit types in BarracksContainedUnits. SetHealth lets that list absorb damage one unit at a time,
 * and CarrierOrBarracksDeploy turns the list into AIBuyShip commands, either one command per
 * stored unit or after a consolidation pass when the planet is already crowded. Before applying
 * damage, SetHealth asks GetTemporaryExternalInvincibilityCount whether the unit is shielded. It
 * may recurse into nearby force fields for plasma-siege bounces, then finishes through
 * HealthCalculations and RecalculateHealthAfter. Shared static scratch collections are cleared
 * around each use.
 */
using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region RemoveUnit
    /// <summary>
    /// Runs the death-time resource checks. Only the reclamation check's result is returned, so the
    /// result is false whenever there is no killer or this unit has no reclamation table.
    /// </summary>
    public bool DoJustGotKilledCheckingForReclamationReprocessingEtc( ForegroundObject Killer ) {
        bool returnValue = false;
        if ( Killer != null && PlayerReclamationAmounts != null ) {
            returnValue = OtherObject.CheckForReclamationOnDeath( Killer, this );
        }
        // Reprocessing does not depend on the killer, so it runs even for deaths with no
        // responsible ship.
        if ( PlayerReprocessingAmounts != null ) {
            OtherObject.CheckForReprocessingOnDeath( this );
        }

        // The killer's unit type can tag this death through WasScrapped, so code that reads
        // WasScrapped later can tell this kind of kill apart.
        if ( Killer != null && Killer.UnitData.Immutable.ShouldNotContributeKillsToDarkSpire ) {
            WasScrapped = ScrappedType.KilledByDevourerOrEnemyToAllEnclave;
        }

        return returnValue;
    }

    /// <param name="MaxToDeploy">if above 0, caps it so at most this many ships will spawn.  Use this for "eek! there is a LOT already here!"</param>
    private bool CarrierOrBarracksDeploy( Planet Planet, PlanetUnitRollup Rollup, Player Player, int MaxToDeploy, bool ForceNormalDeployment ) {
        // Releases the stored units onto Planet and returns true once BarracksContainedUnits is
        // empty. Only the simple path below honours MaxToDeploy. The consolidation path consumes
        // every stored unit regardless of it.
        if ( Planet == null )
            return false;

        /*some context on the -33 and -570 purchase levels:
         * when the AI uses -33, that is one of the AI's Natural Cap's it buys at. That basically is "use normal cap economics for deciding things."  
         * -570 is a *free* purchase not even using the Natural Cap
         * on all the carrier spawn versions, we use -570 for the special colossal/epic forces, and -33 for the normal AI
        */
        int purchaseLevel = -33;
        // ThreatFleet and SpecialForces carriers buy at their own purchase levels. Every other
        // behaviour keeps -33.
        if ( this.AIBehaviorType == AIBehaviorType.ThreatFleet ) {
            purchaseLevel = -570;
        } else if ( this.AIBehaviorType == AIBehaviorType.SpecialForces ) {
            purchaseLevel = -45;
        }

        // Counts the units actually released. It feeds the alert text at the end and, on the host,
        // matches the number of AIBuyShip commands issued.
        int count = 0;
        // The simple dump is used when the type lacks the special-deploy flag, when the caller
        // forces it, when no rollup is known, or when the planet has fewer than 1400 allied units
        // and no such carrier has deployed there in the last 2 game seconds.
        if ( this.UnitData.Immutable.DoesReallyWeirdStuffWhenDeployingBarracksUnitsInsteadOfGettingInvincibility == false
            || ForceNormalDeployment
            || Rollup == null
            || ( Rollup.AlliedUnits.Count < 1400 && Game.Instance.GameSecond - Planet.LastCarrierDeployedSecondSim >= 2 ) ) {
            //this just does a simple dump of the internals into the world without messing with it at all

            for ( int i = BarracksContainedUnits.Count - 1; i >= 0; i-- ) {
                // The loop walks from the end, so RemoveAt(i) never shifts an entry that has not
                // been visited yet. A cap of 3 on a list of 10 releases the last three entries and
                // leaves seven stored.
                ForegroundObjectType type = BarracksContainedUnits[i];
                // Only the game host issues the buy command. Every process still removes the entry
                // and counts it, so the stored list stays identical across processes.
                if ( Game.Instance.IsGameHostNonSim == true ) {
                    GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                    // The payload is position-sensitive. It carries the owning player, the planet
                    // number, this carrier's centre as the spawn point, and the purchase level
                    // picked above.
                    command.Fill( new object[] { -1, (int)type, Player.Number, Planet.PlanetNumber, LocationCenter.X, LocationCenter.Y, purchaseLevel } );
                    Game.Instance.RequestGameCommand( command );
                }
                BarracksContainedUnits.RemoveAt( i );
                count++;
                if ( MaxToDeploy > 0 && count >= MaxToDeploy ) {
                    break;
                }
            }

            if ( this.UnitData.Immutable.DoesReallyWeirdStuffWhenDeployingBarracksUnitsInsteadOfGettingInvincibility ) {
                Planet.LastCarrierDeployedSecondSim = Game.Instance.GameSecond; //only the early pops pay heed to this at all, and only to assert colossal forces have not spawned here in the last 2s...
            }
        }
        else {
            // Both scratch objects are static and shared by every carrier, so they are cleared
            // before use as well as at the end of this branch.
            logStatic_CarrierOrBarracksDeploy.Clear();
            static_CarrierOrBarracksDeploy_InputCounts.Clear();
            if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                logStatic_CarrierOrBarracksDeploy.Add( "Doing special carrier deployment logic for carrier " ).Add( this.FGObjectNumber ).Add( " (" ).Add( this.UnitData.Immutable.Type.ToString() ).Add( ")" )
                 .Add( "; Game Time: " ).Add( Configuration.ToTimespanString( Game.Instance.GameSecond ) ).Add( System.Environment.NewLine )
                 .Add( "On planet " ).Add( Planet == null ? "null" : Planet.Name ).Add( System.Environment.NewLine );
            }
            // Holds the combined strength of the original contents. The quasi-exo fallback later
            // uses it, tripled, as its strength budget.
            FInt totalStrength = Mat.Zero;
            //first pour these into a counting dict so that we consolidate duplicate types
            for ( int i = 0; i < BarracksContainedUnits.Count; i++ ) {
                ForegroundObjectType type = BarracksContainedUnits[i];
                ForegroundUnitType fgUnitData = DatabaseContent.FgPrototypes[(int)type].UnitData;
                // Collapses the flat list into one count per unit type. Ten entries of the same
                // type become a single pair with value 10.
                static_CarrierOrBarracksDeploy_InputCounts.SetItemForKey( type, static_CarrierOrBarracksDeploy_InputCounts.GetItemForKey( type ) + 1 );
            }
            if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                logStatic_CarrierOrBarracksDeploy.Add( "pouring these internal contents into chipper shredder: " ).Add( System.Environment.NewLine );
            }

            // After this loop oldTotalCount equals BarracksContainedUnits.Count, and totalStrength
            // is the sum of count times per-type Strength.
            int oldTotalCount = 0;
            for ( int idx = 0; idx < static_CarrierOrBarracksDeploy_InputCounts.GetPairCount(); idx++ ) {
                ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = static_CarrierOrBarracksDeploy_InputCounts.GetPairByIndex( idx );
                oldTotalCount += pair.Value;
                FInt typeStrength = DatabaseContent.UnitTypes[(int)pair.Key].Strength;
                FInt lineStrength = pair.Value * typeStrength;
                totalStrength += lineStrength;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                    logStatic_CarrierOrBarracksDeploy.Add( pair.Value ).Add( " " ).Add( pair.Key.ToString() ).Add( " @ " ).Add( typeStrength.ReadableString ).Add( " each, so total for line = " ).Add( lineStrength.ReadableString ).Add( System.Environment.NewLine );
                }
            }
            if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                logStatic_CarrierOrBarracksDeploy.Add( "Grand total: " ).Add( oldTotalCount ).Add( " ships, " ).Add( totalStrength.ReadableString ).Add( " strength " ).Add( System.Environment.NewLine );
            }

            // The spawn ceiling tightens as the planet fills: under 2000 allies allows 150 ships
            // with a small picket, under 3000 allows 50, under 4000 allows 25, and beyond that a
            // constant is used. The picket type is only read by the quasi-exo fallback.
            int targetTotalCount;
            EventAttackCompositionType picketType;
            if ( Rollup == null || Rollup.AlliedUnits.Count < 2000 ) {
                targetTotalCount = 150;
                picketType = EventAttackCompositionType.SmallPicketForce;
            }
            else if ( Rollup == null || Rollup.AlliedUnits.Count < 3000 ) {
                targetTotalCount = 50;
                picketType = EventAttackCompositionType.TinyPicketForce;
            }
            else if ( Rollup == null || Rollup.AlliedUnits.Count < 4000 ) {
                targetTotalCount = 25;
                picketType = EventAttackCompositionType.NoPicketForce;
            }
            else {
                targetTotalCount = OLD_TARGET_LIST_THRESHOLD_IN_SECONDS;
                picketType = EventAttackCompositionType.NoPicketForce;
            }
            if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                logStatic_CarrierOrBarracksDeploy.Add( "Due to current AI-ally count on planet being " )
                    .Add( Rollup == null ? "null" : Rollup.AlliedUnits.Count.ToString() )
                    .Add( " max ships for this spawn = " ).Add( targetTotalCount ).Add( System.Environment.NewLine );
            }

            // At or under the ceiling nothing is merged, and the counts go straight to the
            // spawning loop below.
            if ( oldTotalCount <= targetTotalCount ) {
                //just do a simple dump of the internals into the world!  Since there is nothing to combine

                if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                    logStatic_CarrierOrBarracksDeploy.Add( "Since carrier only contains " ).Add( oldTotalCount ).Add( " units, just deploy as-is" ).Add( System.Environment.NewLine );
                }
            }
            else {
                if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                    logStatic_CarrierOrBarracksDeploy.Add( "Since carrier contains " ).Add( oldTotalCount ).Add( " units, need to combine them" ).Add( System.Environment.NewLine );
                }
                //calc a new combination of counts
                int workingTotalCount = 0;

                //do a silly simple version of "anything of a ShipType has a mark upgraded if it can" first
                FInt strengthFromMarkUpgrading = Mat.Zero;
                // First reduction pass. Each type that has a higher mark available for its
                // ShipType is replaced by that mark, with its count scaled by the ratio of ship
                // levels.
                for ( int idx = 0; idx < static_CarrierOrBarracksDeploy_InputCounts.GetPairCount(); idx++ ) {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = static_CarrierOrBarracksDeploy_InputCounts.GetPairByIndex( idx );

                    ForegroundUnitType startingUnit = DatabaseContent.UnitTypes[(int)pair.Key];
                    FInt typeStrength = startingUnit.Strength;
                    FInt lineStrength = pair.Value * typeStrength;

                    ForegroundUnitType highestRelevantUnit = DatabaseContent.GetHighestMarkDatabaseUnitDataForTriangleOrBonusShipTypeAndShipLevel( startingUnit.Immutable.ShipType );
                    // Types already at their highest mark, or with no match, keep their count and
                    // key unchanged.
                    if ( highestRelevantUnit != null && highestRelevantUnit.Immutable.ShipLevel > startingUnit.Immutable.ShipLevel ) {
                        // Example: 7 units at ShipLevel 2 with a best mark at level 5 give a ratio
                        // of 0.4 and a raw value of 2.8. That becomes 2 upgraded units, and 0.8
                        // times the old type's strength goes into strengthFromMarkUpgrading.
                        FInt markRatio = (FInt)startingUnit.Immutable.ShipLevel / (FInt)highestRelevantUnit.Immutable.ShipLevel;
                        FInt rawValue = (FInt)pair.Value * markRatio;
                        int actualValue = rawValue.IntValue;
                        FInt leftover = rawValue - actualValue;
                        if ( leftover > Mat.Zero ) {
                            strengthFromMarkUpgrading += leftover * typeStrength;
                        }
                        // The pair is rewritten in place, so later passes over the lookup see the
                        // upgraded type and the reduced count.
                        pair.Value = actualValue;
                        pair.Key = highestRelevantUnit.Immutable.Type;
                    }

                    workingTotalCount += pair.Value;
                }

                // If the mark upgrade alone brought the total under the ceiling, the only further
                // work is turning the fractional leftovers into replacement units below.
                if ( workingTotalCount <= targetTotalCount ) {
                    if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                        logStatic_CarrierOrBarracksDeploy.Add( "Simple mark-upgrading combination resulted in " ).Add( workingTotalCount ).Add( " units with " ).Add( strengthFromMarkUpgrading.ReadableString ).Add( " leftover strength, so just deploy with that" ).Add( System.Environment.NewLine );
                    }
                } else {
                    //if we deleted too few/too much, now we want to multiply it evenly by enough to equal what it would be if it were at the nearest power of 2
                    FInt scaleToGetRightCount = Mat.Zero;
                    // Picks a scale that halves with each doubling of the overshoot. Example: a
                    // total of 400 against a ceiling of 150 is above 300 but within 600, so the
                    // second step, FromParts(0,250), is chosen.
                    if ( workingTotalCount <= targetTotalCount*2 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 500 );
                    } else if ( workingTotalCount <= targetTotalCount*4 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 250 );
                    } else if ( workingTotalCount <= targetTotalCount * 8 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 125 );
                    } else if ( workingTotalCount <= targetTotalCount * 16 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 63 );
                    } else if ( workingTotalCount <= targetTotalCount * 32 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 32 );
                    } else if ( workingTotalCount <= targetTotalCount * 64 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 16 );
                    } else if ( workingTotalCount <= targetTotalCount * 128 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 8 );
                    } else if ( workingTotalCount <= targetTotalCount * 256 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 4 );
                    } else if ( workingTotalCount <= targetTotalCount * 512 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 2 );
                    } else if ( workingTotalCount <= targetTotalCount * 1024 ) {
                        scaleToGetRightCount = FInt.FromParts( 0, 1 );
                    }

                    // The scale stays zero only when the total exceeds 1024 times the ceiling. In
                    // that case the else branch replaces the contents wholesale.
                    if ( scaleToGetRightCount > Mat.Zero ) {
                        if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                            logStatic_CarrierOrBarracksDeploy.Add( "Simple mark-upgrading combination resulted in " ).Add( workingTotalCount ).Add( " units with " ).Add( strengthFromMarkUpgrading.ReadableString ).Add( " leftover strength, so need to trim more; multiplying mark-upgraded counts by " ).Add( scaleToGetRightCount.ToDoubleNonSim().ToString("0.####")).Add(" and converting the strength into mkV combat guardians " ).Add( System.Environment.NewLine );
                        }
                        // The total is rebuilt from the scaled counts.
                        workingTotalCount = 0;
                        for ( int idx = 0; idx < static_CarrierOrBarracksDeploy_InputCounts.GetPairCount(); idx++ ) {
                            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = static_CarrierOrBarracksDeploy_InputCounts.GetPairByIndex( idx );

                            // Strength is read from the pair's current key, which after the first
                            // pass may be the upgraded mark.
                            ForegroundUnitType startingUnit = DatabaseContent.UnitTypes[(int)pair.Key];
                            FInt typeStrength = startingUnit.Strength;
                            FInt lineStrength = pair.Value * typeStrength;

                            FInt rawValue = (FInt)pair.Value * scaleToGetRightCount;
                            int actualValue = rawValue.IntValue;
                            // The leftover counts both the whole units removed and the fraction
                            // lost to truncation. Example: 10 units at 0.25 give a raw value of
                            // 2.5, keep 2, and move 8 + 0.5 = 8.5 units' worth of strength into
                            // the replacement pool.
                            FInt leftover = (FInt)(pair.Value - actualValue) + (rawValue - actualValue);
                            if ( leftover > Mat.Zero ) {
                                strengthFromMarkUpgrading += leftover * typeStrength;
                            }

                            pair.Value = actualValue;

                            workingTotalCount += pair.Value;
                        }
                    } else {
                        if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                            logStatic_CarrierOrBarracksDeploy.Add( "Simple mark-upgrading combination resulted in " ).Add( workingTotalCount ).Add( " units with " ).Add( strengthFromMarkUpgrading.ReadableString ).Add( " leftover strength, so need to trim more; falling back on exo-like population " ).Add( System.Environment.NewLine );
                        }
                        //just go all exo-style at this point, the math on this won't work
                        static_CarrierOrBarracksDeploy_InputCounts = EventAttackLogic.Instance.GetQuasiExoArmadaContents( targetTotalCount, ( totalStrength * 3 ).IntValue, picketType, Game.Instance.GameRandomSim );
                        // The fallback is sized from totalStrength directly, so no leftover
                        // strength carries into the replacement step.
                        strengthFromMarkUpgrading = Mat.Zero;
                    }
                }

                //add replacements for power!
                if ( strengthFromMarkUpgrading > Mat.Zero ) {
                    // Converts the strength removed by merging into units of the type at index
                    // 910. Dividing by that type's Strength gives how many of them match the lost
                    // strength.
                    ForegroundUnitType mkVCombatGuardian = DatabaseContent.UnitTypes[910];
                    FInt mkVCombatGuardianPower = mkVCombatGuardian.Strength;
                    FInt guardiansAmount = strengthFromMarkUpgrading / mkVCombatGuardianPower;

                    // Three types are drawn at random, with replacement, from sub-types of buy
                    // category 172. Two or all three draws can be the same type, and their counts
                    // then add together through the Get/Set pairs below.
                    List<ForegroundObjectType> spawnCategories = this.UnitData.Player.AIBuyCategoriesBase[172].SubTypes;
                    ForegroundObjectType spawnCategory1 = spawnCategories[Game.Instance.GameRandomSim.Next( 0, spawnCategories.Count )];
                    ForegroundObjectType spawnCategory2 = spawnCategories[Game.Instance.GameRandomSim.Next( 0, spawnCategories.Count )];
                    ForegroundObjectType spawnCategory3 = spawnCategories[Game.Instance.GameRandomSim.Next( 0, spawnCategories.Count )];

                    // Each draw gets about a third, truncated. Example: an amount of 10 gives 3
                    // per draw, a checked total of 9 and a leftover of 1. The first draw then gets
                    // 3 + 1 + 1 = 5, so 11 units are added in all.
                    int addedCount1 = ( guardiansAmount * FInt.FromParts( 0, 333 ) ).IntValue;
                    int addedCount2 = ( guardiansAmount * FInt.FromParts( 0, 333 ) ).IntValue;
                    int addedCount3 = ( guardiansAmount * FInt.FromParts( 0, 333 ) ).IntValue;

                    FInt checkAmount = (FInt)( addedCount1 + addedCount2 + addedCount3 );
                    FInt leftover = guardiansAmount - checkAmount;
                    addedCount1 += leftover.IntValue   + 1;

                    // Adding to any existing count merges the replacements with units of the same
                    // type already in the lookup.
                    static_CarrierOrBarracksDeploy_InputCounts.SetItemForKey( spawnCategory1, static_CarrierOrBarracksDeploy_InputCounts.GetItemForKey( spawnCategory1 ) + addedCount1 );
                    static_CarrierOrBarracksDeploy_InputCounts.SetItemForKey( spawnCategory2, static_CarrierOrBarracksDeploy_InputCounts.GetItemForKey( spawnCategory2 ) + addedCount2 );
                    static_CarrierOrBarracksDeploy_InputCounts.SetItemForKey( spawnCategory3, static_CarrierOrBarracksDeploy_InputCounts.GetItemForKey( spawnCategory3 ) + addedCount3 );
                }
            }
            if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                logStatic_CarrierOrBarracksDeploy.Add( "carrier spawn settled, actually spawning: " ).Add( System.Environment.NewLine );
            }

            //now let's actually do the spawning
            totalStrength = Mat.Zero;
            int lineCount;
            int workingAmount = 0;
            // Final pass. Counts of zero or less, left behind by truncation, are skipped so they
            // neither spawn nor count.
            for ( int idx = 0; idx < static_CarrierOrBarracksDeploy_InputCounts.GetPairCount(); idx++ ) {
                ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = static_CarrierOrBarracksDeploy_InputCounts.GetPairByIndex( idx );
                lineCount = pair.Value;
                if ( lineCount <= 0 ) {
                    continue;
                }
                // Summed on every process, so the alert shows the same number on the host and on
                // the clients.
                workingAmount += lineCount;

                ForegroundUnitType fgUnitData = DatabaseContent.UnitTypes[(int)pair.Key];
                FInt typeStrength = fgUnitData.Strength;
                FInt lineStrength = pair.Value * typeStrength;
                totalStrength += lineStrength;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                    logStatic_CarrierOrBarracksDeploy.Add( pair.Value ).Add( " " ).Add( pair.Key.ToString() ).Add( " @ " ).Add( typeStrength.ReadableString ).Add( " each, so total for line = " ).Add( lineStrength.ReadableString ).Add( System.Environment.NewLine );
                }
                // One AIBuyShip command per unit, host only, using the same payload layout as the
                // simple path.
                for ( int j = 0; j < lineCount; j++ ) {
                    if ( Game.Instance.IsGameHostNonSim == true ) {
                        GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
                        command.Fill( new object[] { -1, (int)pair.Key, Player.Number, Planet.PlanetNumber, LocationCenter.X, LocationCenter.Y, purchaseLevel } );
                        Game.Instance.RequestGameCommand( command );
                    }
                }
            }
            if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                logStatic_CarrierOrBarracksDeploy.Add( "Grand total: " ).Add( workingAmount ).Add( " ships, " ).Add( totalStrength.ReadableString ).Add( " strength " ).Add( System.Environment.NewLine );
            }

            if ( Game.Instance.GameSettings.EnableAdvancedLogging == true ) {
                // The log is written once per deployment. The next deployment overwrites the file,
                // because the builder is cleared at the start and end of this branch.
                Configuration.WriteToInfoFile( "LogicLog_AIMechanic_CarrierEarlyPopCombination.txt", logStatic_CarrierOrBarracksDeploy.ToString() );
            }

            count = workingAmount;//yeah the count on this is kind of irrelevant

            // The scratch objects are cleared again so the next carrier starts empty even if it
            // skips the clear at the top.
            logStatic_CarrierOrBarracksDeploy.Clear();
            static_CarrierOrBarracksDeploy_InputCounts.Clear();

            //ok, no matter the decision, we do need to empty out our internal contents
            this.BarracksContainedUnits.Clear();
        }

        // Only the AIBarracks type uses the barracks alert text. Every other carrier type uses the
        // carrier text. The count is formatted with thousands separators.
        if ( this.UnitData.Immutable.Type == ForegroundObjectType.AIBarracks ) {
            Player.AddGeneralTextAlert( Language.Current.GetValue( "AIBarracksDeployed" ) + count.ToString( "#,##0" ) + " - " + Planet.Name );
        } else {
            Player.AddGeneralTextAlert( Language.Current.GetValue( "AICarrierDeployed" ) + count.ToString( "#,##0" ) + " - " + Planet.Name );
        }

        //let's erase the contents, enemies destroyed these guys, or the carriers completed their job
        return this.BarracksContainedUnits.Count <= 0;
    }
    #endregion

    #region IsSelectedNonSim & CanBeSelectedNonSim

    /// <summary>
    /// Writing true to this property is quietly turned into false when CanBeSelectedNonSim refuses.
    /// The global SelectedChangedNonSim flag is raised on every write, including writes of false
    /// and writes that change nothing.
    /// </summary>
    public bool IsSelectedNonSim {
        get {
            return isSelectedNonSim;
        }
        set {
            if ( value == true && !this.CanBeSelectedNonSim ) {
                value = false;
            }
            this.isSelectedNonSim = value;
            Game.Instance.SelectedChangedNonSim = true;
        }
    }
    /// <summary>
    /// Two gates. Units that cannot take player commands, or whose ActionStatus is not Normal, are
    /// rejected unless they are minor-faction-selectable with an allied stance. Any remaining unit
    /// owned by someone other than the local UI player is allowed only when its owner permits local
    /// control.
    /// </summary>
    public bool CanBeSelectedNonSim {
        get {

            //as a super fallback check, if this isn't allowed to be issued player commands, we return false immediately
            if ( !UnitData.Immutable.CanBeIssuedPlayerCommands ||
                this.ActionStatus != ActionStatus.Normal ) {
                // Allied minor-faction units stay selectable in the fallback case, but only when
                // the local player's resource window is set to show metal and energy knowledge.
                if ( UnitData.Immutable.IsMinorFactionSelectable ) {
                    Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                    if ( localPlayer.GetShouldShowMetalEnergyKnowledgeOnResourceWindow() ) {
                        switch ( UnitData.Immutable.MinorFactionStance ) {
                            case MinorFactionStance.PlayerAlly:
                            case MinorFactionStance.AllyToAll:
                                return true;
                        }
                    }
                }
                return false;
            }

            //don't let the player select enemy ships, unless they're a DS player
            if ( UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) &&
                 !UnitData.Player.GetEffectiveAllowsLocalControl() ) {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Any positive count from the sum below counts as invincible. SetHealth relies on this to
    /// ignore incoming damage entirely.
    /// </summary>
    public bool GetHasTemporaryInvincibility() {
        return GetTemporaryExternalInvincibilityCount() > 0;
    }

    /// <summary>
    /// Adds up independent shielding sources rather than returning a flag. Example: an AI command
    /// station guarded by 3 shielding posts gets 3, and a carrier with contents on a planet holding
    /// 2300 allied units gets 300 more.
    /// </summary>
    public int GetTemporaryExternalInvincibilityCount() {
        int returnValue = 0;
        ShipType shipType = this.UnitData.Immutable.ShipType;
        // Only command stations draw on the planet's shielding guard posts, and only when they
        // belong to an AI player.
        switch ( shipType ) {
            case ShipType.Command_Station:
            if ( UnitData.Player.Type == PlayerType.AI && CurrentPlanet != null && CurrentPlanet.FgAICommandShieldingGuardPosts.Count > 0 ) {
                returnValue += CurrentPlanet.FgAICommandShieldingGuardPosts.Count;
            }
            break;
        }
        // Units with this flag are shielded while the game lists any protecting core guard posts,
        // provided they stand on a planet whose command station is an AI home station.
        if ( UnitData.Immutable.AIGetsExternalInvincibilityWhenCoreAIGuardPostProtectorsExist 
             && UnitData.Player.Type == PlayerType.AI 
             && CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null 
             && CurrentPlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation
             && Game.Instance.LastAIProtectingCoreAIGuardPostsSim.Count > 0 ) {
            returnValue += Game.Instance.LastAIProtectingCoreAIGuardPostsSim.Count;
        }

        // These units are protected anywhere except on a planet whose command station belongs to
        // another team. With no planet or no station they are protected too.
        if ( this.UnitData.Immutable.IsInvulnerableExceptInPresenceOfEnemyCommandStation ) {
            if ( CurrentPlanet == null || CurrentPlanet.OrbitalCommandStation == null || Player.AreSameTeam( CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, UnitData.PlayerNumber ) ) {
                returnValue += 1; //force there to be invincibility, basically
            }
        }

        // Carriers that use the special deployment are excluded here. Other carriers holding units
        // become shielded once the local allied count passes 2000, and the shield grows by one per
        // unit over that mark.
        if ( BarracksContainedUnits != null && BarracksContainedUnits.Count > 0 
             && !UnitData.Immutable.DoesReallyWeirdStuffWhenDeployingBarracksUnitsInsteadOfGettingInvincibility 
             && CurrentRollup != null && CurrentRollup.AlliedUnits.Count > 2000 ) {
            returnValue += CurrentRollup.AlliedUnits.Count - 2000;
        }

        return returnValue;
    }
    #endregion

    #region Damage Calculations

    #region Health
    /// <summary>
    /// Read-only view of health. Writes go through SetHealth so that protections, chain effects and
    /// recalculations all run.
    /// </summary>
    public int Health { get { return health; } }
    /// <summary>
    /// Convenience overload for callers that do not need the carrier damage output. It returns the
    /// same value as the full version.
    /// </summary>
    public int SetHealth( int NewHealth, bool CanAngerSelf, bool CanAngerGuardedObject, bool DisallowChainEffects, ForegroundObject ShipResponsibleForChange ) {
        int throwaway;
        return SetHealth( NewHealth, CanAngerSelf, CanAngerGuardedObject, DisallowChainEffects, ShipResponsibleForChange, out throwaway );
    }
    /// <summary>
    /// Returns the extra damage dealt to other objects by plasma-siege bounces, not the damage
    /// taken by this unit. SpecialCarrierDamageDone reports how much a carrier's contents absorbed.
    /// Any change to the same value returns 0 at once.
    /// </summary>
    public int SetHealth( int NewHealth, bool CanAngerSelf, bool CanAngerGuardedObject, bool DisallowChainEffects, ForegroundObject ShipResponsibleForChange, out int SpecialCarrierDamageDone ) {
        SpecialCarrierDamageDone = 0;
        if ( this.health == NewHealth ) { return 0; }
        int damageDoneAdditionally = 0;
        // All protections below apply only to drops that also end under MaxHealth. Heals and drops
        // that stay above the maximum skip straight to clamping.
        if ( NewHealth < this.health && NewHealth < UnitData.MaxHealth ) {
            if ( UnitData.Immutable.IsInvincible ) {
                return 0;
            }
            if ( GetHasTemporaryInvincibility() ) {
                return 0;
            }

            // Very-low-priority targets ignore self-angering damage while owned by a non-AI
            // player, and ignore all damage dealt by an AI-owned ship.
            if ( this.UnitData.Immutable.VeryLowPriorityTarget ) {
                if ( ( CanAngerSelf && UnitData.Player.Type != PlayerType.AI )
                     || ( ShipResponsibleForChange != null && ShipResponsibleForChange.UnitData.Player.Type == PlayerType.AI ) ) {
                    return 0;
                }
            } 
            // Units flagged for chivalric AIs ignore damage from non-minor-faction ships whose AI
            // type does not target such units.
            if ( this.UnitData.Immutable.VeryLowPriorityTargetToChivalricAI &&
                 ShipResponsibleForChange != null && 
                 ShipResponsibleForChange.ActionStatus != ActionStatus.MinorFaction &&
                 ShipResponsibleForChange.UnitData.Player.AITypeData.DoesNotTargetNonGameWinningIrreplaceables ) { 
                return 0;
            }

            // While this unit's exo shield is on and has health, the shield takes the full damage
            // amount, possibly driving itself below zero, and this unit's health is left
            // unchanged.
            if ( CurrentExoShield != null && CurrentExoShield.IsForceFieldOn && CurrentExoShield.Health > 0 ) {
                //the force field takes the damage
                CurrentExoShield.SetHealth( CurrentExoShield.Health - ( this.health - NewHealth ), CanAngerSelf, CanAngerGuardedObject, DisallowChainEffects, ShipResponsibleForChange );
                return 0;
            }

            //barracks internal unit protecting
            if ( UnitData.Immutable.ShipType == ShipType.Carrier ) {
                // A carrier's contents act as its health pool. Damage builds up in
                // CarrierOnly_PartialDamageDone across hits, and contained units are destroyed
                // from the end of the list once enough has built up to cover one.
                if ( BarracksContainedUnits != null ) {
                    //note that we CANNOT set NewHealth to zero here, since we may still have stuff inside, AND the on-zero-health checks below are only for immediate on-death, which won't do
                    int damageThatWasDone = health - NewHealth;
                    if ( damageThatWasDone > 0 ) {
                        CarrierOnly_PartialDamageDone += damageThatWasDone;
                        SpecialCarrierDamageDone += damageThatWasDone;
                        while ( BarracksContainedUnits.Count > 0 && CarrierOnly_PartialDamageDone > 0 ) {
                            ForegroundObjectType type = BarracksContainedUnits[BarracksContainedUnits.Count - 1];
                            ForegroundUnitType unit = UnitData.Player.UnitTypes[(int)type];
                            if ( unit == null ) {
                                break;//must have just died or something
                            }
                            // A unit's cost is its MaxHealth reduced by any global attack bonus
                            // above 1. Example: 1000 health with a bonus of 2 costs 500, so 1200
                            // stored damage removes two such units and keeps 200 for later hits.
                            int damageOfNext = unit.MaxHealth;
                            if ( unit.Immutable.GlobalAttackBonusAgainstThis > Mat.One ) {
                                damageOfNext = ( damageOfNext / unit.Immutable.GlobalAttackBonusAgainstThis ).IntValue;
                            }
                            // Damage that cannot pay for the next whole unit stays stored, so
                            // partial hits still count toward future kills.
                            if ( damageOfNext > CarrierOnly_PartialDamageDone ) {
                                break;
                            }
                            CarrierOnly_PartialDamageDone -= damageOfNext;
                            if ( GetEligibleForSalvage( ShipResponsibleForChange ) ) {
                                //On destroying contained ship
                                CurrentPlanet.CheckForAddingSalvageOnDeath( unit, ShipResponsibleForChange );//could be null, for a player planet
                            }
                            BarracksContainedUnits.RemoveAt( BarracksContainedUnits.Count - 1 );
                        }
                    }
                }
                // The carrier itself only drops, straight to zero, once nothing is left inside.
                // This includes a carrier hit while its list is already empty. Until then the hit
                // stops here with no change to health.
                if ( BarracksContainedUnits == null || BarracksContainedUnits.Count <= 0 ) {
                    NewHealth = 0;
                } else {
                    return 0;
                }
            }

            //Build points
            if ( UnitData.Immutable.GainsBuildPointsWhenTakesDamage ) {
                // Build points grow by the damage taken. For a carrier that was just emptied this
                // is its whole remaining health, because NewHealth was set to 0 above.
                this.InternalBuildPoints += this.health - NewHealth;
            }

            #region Force Field Plasma Siege
            // Plasma siege applies only to force-field units hit by an enemy ship while chain
            // effects are allowed. Every recursive SetHealth call below passes
            // DisallowChainEffects as true, so bounces never trigger further bounces or reuse the
            // static lists while they are in use.
            if ( UnitData.Immutable.MaxForceFieldRadius > 0 && !DisallowChainEffects && ShipResponsibleForChange != null && this.IsEnemyOf( ShipResponsibleForChange ) && CurrentRollup != null ) {
                int splashDamage = 0;
                int remainingTargetsForSplash = 0;
                if ( ShipResponsibleForChange.UnitData.Immutable.DoesSplashDamageToAllEnemyUnitsUnderHitForcefieldNet ) {
                    // Splash is one sixteenth of the damage taken. Example: a 1600-point hit gives
                    // 100 splash per extra target.
                    splashDamage = (this.health - NewHealth)>>4;//this way at most it can overkill by 64x its original damage * this number of units
                    remainingTargetsForSplash = 25; //up to 26 units *total* will be hit
                    tempStatic_SplashDamageForcefieldList.Clear();
                    tempStatic_SplashDamageTargetList.Clear();
                }
                
                ZenmevelPoint locationCenter = LocationCenter;
                int lastComputedForceFieldRadius = CurrentForceFieldRadius;
                for ( int i = 0; i < CurrentRollup.AlliedForceFields.Count; i++ ) {
                    ForegroundObject potentiallyTrappedObject = CurrentRollup.AlliedForceFields[i];
                    // Two force fields count as linked when their centres lie within the sum of
                    // their current radii. Because those radii shrink with health, damaged fields
                    // link less widely.
                    int accumulatedRadius = lastComputedForceFieldRadius + potentiallyTrappedObject.CurrentForceFieldRadius;
                    if ( Mat.ApproxDistanceBetweenPointsFast( locationCenter, potentiallyTrappedObject.LocationCenter, accumulatedRadius ) <= accumulatedRadius
                         && potentiallyTrappedObject.Health > 0
                        ) {
                        // Each linked field takes 1 point. The first linked fields, up to the
                        // splash budget, also take the splash amount and are recorded as sources
                        // for the splash pass below.
                        int amount = 1;
                        if ( remainingTargetsForSplash > 0 ) {
                            amount += splashDamage;
                            remainingTargetsForSplash--;
                            tempStatic_SplashDamageForcefieldList.Add( potentiallyTrappedObject );
                        }
                        
                        int beforeHealth = potentiallyTrappedObject.Health;
                        potentiallyTrappedObject.SetHealth( potentiallyTrappedObject.Health - amount, CanAngerSelf, CanAngerGuardedObject, true, ShipResponsibleForChange );
                        // Only damage that actually lands is added. A shielded or invincible field
                        // reports nothing.
                        int damageDoneThisTime = beforeHealth - potentiallyTrappedObject.Health;
                        if ( damageDoneThisTime > 0 ) {
                            damageDoneAdditionally += damageDoneThisTime;
                        }
                        if ( potentiallyTrappedObject.Health <= 0 ) {
                            potentiallyTrappedObject.Die( DeathCause.SetHealth_PlasmaSiegeBounce, ShipResponsibleForChange );
                        }
                    }
                }
                // Self-building force fields link using this unit's radius alone and always take
                // exactly 1 point, with no splash.
                for ( int i = 0; i < CurrentRollup.AlliedSelfBuildingUnits.Count; i++ ) { //for self-building units like the little forcefield self-builders
                    ForegroundObject potentiallyTrappedObject = CurrentRollup.AlliedSelfBuildingUnits[i];
                    if ( potentiallyTrappedObject.UnitData.Immutable.MaxForceFieldRadius <= 0 ) {
                        continue;//skip anything that isn't a forcefield, or an AI mobile shield
                    }
                    int accumulatedRadius = lastComputedForceFieldRadius;
                    if ( Mat.ApproxDistanceBetweenPointsFast( locationCenter, potentiallyTrappedObject.LocationCenter, accumulatedRadius ) <= accumulatedRadius
                         && potentiallyTrappedObject.Health > 0
                        ) {
                        int beforeHealth = potentiallyTrappedObject.Health;
                        potentiallyTrappedObject.SetHealth( potentiallyTrappedObject.Health - 1, CanAngerSelf, CanAngerGuardedObject, true, ShipResponsibleForChange );
                        int damageDoneThisTime = beforeHealth - potentiallyTrappedObject.Health;
                        if ( damageDoneThisTime > 0 ) {
                            damageDoneAdditionally += damageDoneThisTime;
                        }
                        if ( potentiallyTrappedObject.Health <= 0 ) {
                            potentiallyTrappedObject.Die( DeathCause.SetHealth_PlasmaSiegeBounce, ShipResponsibleForChange );
                        }
                    }
                }
                // The splash pass runs only if some linked field was hit with splash and budget
                // remains. It then targets units sheltered by those fields.
                if ( ShipResponsibleForChange.UnitData.Immutable.DoesSplashDamageToAllEnemyUnitsUnderHitForcefieldNet 
                     && tempStatic_SplashDamageForcefieldList.Count > 0
                     && remainingTargetsForSplash > 0 ) {
                    for ( int i = 0; i < CurrentRollup.AlliedUnits.Count; i++ ) { //for anything tied in
                        ForegroundObject potentiallyTrappedObject = CurrentRollup.AlliedUnits[i];
                        // Candidates must sit under one of the splash-hit fields, must not be one
                        // of those fields, and must not be this unit. They must also be alive, not
                        // pending removal and fully faded in.
                        if ( potentiallyTrappedObject.ProtectingForceField == null || !tempStatic_SplashDamageForcefieldList.Contains( potentiallyTrappedObject.ProtectingForceField ) ) {
                            continue;
                        }
                        if ( tempStatic_SplashDamageForcefieldList.Contains( potentiallyTrappedObject ) ) {
                            continue;
                        }
                        if ( potentiallyTrappedObject.FGObjectNumber == this.FGObjectNumber ) {
                            continue;
                        }
                        if ( potentiallyTrappedObject.Health < 0 || potentiallyTrappedObject.ToBeRemoved || potentiallyTrappedObject.FadeInAmount < 255 ) {
                            continue;
                        }
                        // The remaining filters repeat the attacker-side protections applied at
                        // the top of this method, so units SetHealth would ignore never use up
                        // splash budget.
                        if ( ShipResponsibleForChange.UnitData.Player != null && !potentiallyTrappedObject.UnitData.Immutable.GetIsAutoTargetable( ShipResponsibleForChange, ShipResponsibleForChange.UnitData.Player ) ) {
                            continue;
                        }
                        if ( potentiallyTrappedObject.UnitData.Immutable.IsInvincible ) {
                            continue;
                        }
                        if ( potentiallyTrappedObject.GetHasTemporaryInvincibility() ) {
                            continue;
                        }
                        if ( potentiallyTrappedObject.UnitData.Immutable.ImmuneToPlasmaSiegeSplashDamage ) {
                            continue;
                        }
                        if ( potentiallyTrappedObject.UnitData.Immutable.VeryLowPriorityTarget ) {
                            if ( ( ShipResponsibleForChange.UnitData.Player != null && ShipResponsibleForChange.UnitData.Player.Type == PlayerType.AI ) ) {
                                continue;
                            }
                        }
                        if ( potentiallyTrappedObject.UnitData.Immutable.VeryLowPriorityTargetToChivalricAI &&
                             ShipResponsibleForChange.ActionStatus != ActionStatus.MinorFaction &&
                             ShipResponsibleForChange.UnitData.Player.AITypeData.DoesNotTargetNonGameWinningIrreplaceables ) {
                            continue;
                        }

                        tempStatic_SplashDamageTargetList.Add( potentiallyTrappedObject );
                    }
                    if ( tempStatic_SplashDamageTargetList.Count > 0 ) {
                        // The shuffle uses the simulation random generator, so which candidates
                        // get hit is random yet stays the same on every process.
                        Configuration.Randomize( tempStatic_SplashDamageTargetList, Game.Instance.GameRandomSim );
                        for ( int i = 0; i < tempStatic_SplashDamageTargetList.Count; i++ ) {
                            ForegroundObject potentiallyTrappedObject = tempStatic_SplashDamageTargetList[i];
                            // Units already killed earlier in this pass are skipped without using
                            // up budget.
                            if ( potentiallyTrappedObject.Health > 0 ) {
                                int beforeHealth = potentiallyTrappedObject.Health;
                                potentiallyTrappedObject.SetHealth( potentiallyTrappedObject.Health - splashDamage, CanAngerSelf, CanAngerGuardedObject, true, ShipResponsibleForChange );
                                int damageDoneThisTime = beforeHealth - potentiallyTrappedObject.Health;
                                if ( damageDoneThisTime > 0 ) {
                                    damageDoneAdditionally += damageDoneThisTime;
                                }
                                if ( potentiallyTrappedObject.Health <= 0 ) {
                                    potentiallyTrappedObject.Die( DeathCause.SetHealth_PlasmaSiegeBounce, ShipResponsibleForChange );
                                }
                                remainingTargetsForSplash--;
                                if ( remainingTargetsForSplash <= 0 ) {
                                    break;
                                }
                            }
                        }
                    }
                    // Both static lists are emptied so the next call starts clean.
                    tempStatic_SplashDamageForcefieldList.Clear();
                    tempStatic_SplashDamageTargetList.Clear();
                }

            }
            #endregion

            // //aggro stuff
            if ( this.ExistedSinceGameSecond < Game.Instance.GameSecond ) {
                // Objects created during the current game second do not record damage or anger.
                // Otherwise the hit is timestamped and, for non-AI owners or attackers with Normal
                // status, anger is raised on this unit and on the object it guards, as the flags
                // permit.
                this.LastDamagedGameSecond = Game.Instance.GameSecond;
                if ( this.UnitData.Player.Type != PlayerType.AI || ( ShipResponsibleForChange != null && ShipResponsibleForChange.ActionStatus == ActionStatus.Normal ) ) {
                    if ( CanAngerSelf ) {
                        this.LastAngeredGameSecond = Game.Instance.GameSecond;
                    }
                    if ( CanAngerGuardedObject && this.GuardingObject != null ) {
                        this.GuardingObject.LastAngeredGameSecond = Game.Instance.GameSecond;
                    }
                }
            }

            if ( this.IsSelfBuilding ) {
                // Damage to a self-building unit drains stored metal in proportion to the hit. The
                // method then returns before the clamp and assignment below, so health itself is
                // not changed.
                SetStoredBuildResources( StoredBuildMetal - ( this.health - NewHealth ) * this.UnitData.BuildMetalLostPerHitPoint, true );
                return damageDoneAdditionally; //exit out here, so we don't do anything weird for this line for buildings.
            } else {
                // Marks the planet when the local UI player's own command station is hit. Any
                // other command station is ignored here.
                if ( this.CurrentPlanet != null && this == this.CurrentPlanet.OrbitalCommandStation
                    && NewHealth < this.UnitData.MaxHealth
                    && this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) {
                    this.CurrentPlanet.LastLocalPlayerCommandHitNonSim = Game.Instance.GameSecond;
                }
            }
        }

        // Clamps to the range from 0 to MaxHealth before storing, so overheals and overkills never
        // leave health out of range.
        if ( NewHealth < 0 ) { NewHealth = 0; }
        if ( NewHealth > UnitData.MaxHealth ) {
            NewHealth = UnitData.MaxHealth;
        }
        this.health = NewHealth; //only set it after doing the check above.

        // Runs on every stored change, heals included, so the force-field radius and projected
        // health always follow the new value.
        this.HealthCalculations();
        return damageDoneAdditionally;
    }

    /// <summary>
    /// Refreshes projected health, flags the AI to refresh, and scales a force field's radius with
    /// health unless the field is non-shrinking. Example: 500 of 1000 health with a maximum radius
    /// of 2000 gives a radius of 1000.
    /// </summary>
    private void HealthCalculations() {
        this.RecalculateHealthAfter();
        this.IsAIRefreshNeededNonSim = true;
        if ( UnitData.Immutable.MaxForceFieldRadius > 0 ) {
            if ( this.Health == this.UnitData.MaxHealth || UnitData.Immutable.IsNonShrinkingForceField ) {
                this.CurrentForceFieldRadius = this.UnitData.Immutable.MaxForceFieldRadius;
            }
            else {
                this.CurrentForceFieldRadius = ( (FInt)this.Health / (FInt)this.UnitData.MaxHealth * (FInt)this.UnitData.Immutable.MaxForceFieldRadius ).IntValue;
            }
        }
    }

    /// <summary>
    /// Truncates, and reports 100 at or above the maximum. Multiplying in long keeps health times
    /// 100 from overflowing int for very large health values. Example: 333 of 1000 gives 33.
    /// </summary>
    public int HealthPercentAsInteger {
        get {
            if ( health >= this.UnitData.MaxHealth ) { return 100; }
            return (int)( health * 100L / this.UnitData.MaxHealth );
        }
    }
    #endregion

    #region Recalculate Health After Shots
    /// <summary>
    /// Projects health once shots already in flight land. The sniper figure subtracts both kinds of
    /// incoming damage, and the other figure subtracts only non-sniper damage. Carriers keep their
    /// earlier projections, because their contents absorb hits.
    /// </summary>
    public void RecalculateHealthAfter() {
        if ( UnitData.Immutable.ShipType != ShipType.Carrier ) {
            this.HealthAfterSniperShots = this.health + UnitData.EnemiesWillOverkillBy - this.SniperIncomingShotDamage - this.NonSniperIncomingShotDamage;
            this.HealthAfterNonSniperShots = this.health + UnitData.EnemiesWillOverkillBy - this.NonSniperIncomingShotDamage;
        }

        // Engine projections are updated only for units whose engine health is finite and
        // positive. The percentage is a fraction of full engine health, so 250 left of 1000 gives
        // 0.25.
        if ( this.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && this.UnitData.EngineHealth > 0 ) {
            this.EngineHealthAfterShots = this.UnitData.EngineHealth - this.engineDamage - IncomingEngineDamage;
            this.EngineHealthPercentageAfterShots = (FInt)this.EngineHealthAfterShots / (FInt)this.UnitData.EngineHealth;
        }
    }
    #endregion
    #endregion
}

using System.Collections.Generic;

public partial class ForegroundObject {

	/// <summary>
	/// Minor factions with a set stance take their hostility from that stance. Every other unit
	/// goes by its player number.
	/// </summary>
	public bool GetEffectiveIsHostileToHumanTeam() {
		if ( this.ActionStatus == global::ActionStatus.MinorFaction ) {
			switch ( UnitData.Immutable.MinorFactionStance ) {
				case MinorFactionStance.PlayerAlly:
				case MinorFactionStance.AllyToAll:
					return false;
				case MinorFactionStance.EnemyToAll:
				case MinorFactionStance.AIAlly:
					return true;
				default:
				case MinorFactionStance.None:
					//continue on to other logic
					break;
			}
		}
		// Falls through to here when the stance is Unset or has any value not listed above. Player
		// numbers of 8 and above count as hostile.
		return UnitData.PlayerNumber >= 8;
	}

	/// <summary>
	/// Creates count units for each entry the owner qualifies for, plus count units drawn from one
	/// random qualifying buy category.
	/// </summary>
	private void DoOneExecutionOfAutoCreatesInsideLogic( bool ThisShipIsInProcessOfDying, Planet Planet ) {
		int count = UnitData.Immutable.AutoCreatesInsideBatchSize;
		if ( UnitData.Immutable.GainsBuildPointsWhenTakesDamage
			&& InternalBuildPoints > UnitData.AutoCreateAtBuildPointCount
			&& UnitData.AutoCreateAtBuildPointCount > 0 ) {
			// Integer division: with 250 build points and a threshold of 100, this gives 2, so
			// each entry creates two batches. The condition above guarantees a result of at least
			// 1.
			int totalMultiplesToAdd = InternalBuildPoints / UnitData.AutoCreateAtBuildPointCount;
			if ( totalMultiplesToAdd >= 1 )
				count *= totalMultiplesToAdd;
		}
		if ( UnitData.Immutable.AutoCreatesInside.Count > 0 ) {
			foreach ( Pair<TechType, ForegroundObjectType> pair in UnitData.Immutable.AutoCreatesInside ) {
				// AI players skip the tech check and always get the entry. Human players need the
				// tech unlocked.
				if ( pair.LeftItem != TechType.None
					&& UnitData.Player.Type != PlayerType.AI
					&& !UnitData.Player.UnlockedTechTypes.Contains( pair.LeftItem ) ) {
					//must have the tech
					continue;
				}
				for ( int i = 0; i < count; i++ ) {
					// Only the host issues commands, so each unit is created once. On other
					// machines the loop still runs but does nothing.
					if ( Game.Instance.IsGameHostNonSim ) {
						// A living carrier spawns the unit inside itself. A dying one spawns it at
						// its own position on this planet, because the carrier is about to go
						// away.
						if ( !ThisShipIsInProcessOfDying ) {
							GameCommand command = GameCommand.Create( GameCommandType.AutoCreateUnitInside, false );
							command.Fill( -1, this.FGObjectNumber, (int)pair.RightItem );
							Game.Instance.RequestGameCommand( command );
						} else {
							GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
							command.Fill( -1, (int)pair.RightItem, UnitData.PlayerNumber, Planet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -33 );
							Game.Instance.RequestGameCommand( command );
						}
					}
				}
			} //end foreach on auto creates
		}
		if ( UnitData.Immutable.AutoCreatesOneFromCategoryInside.Count > 0 ) {
			List<BuyCategory> CategoriesToCreateFromThisCombat = new List<BuyCategory>();
			foreach ( Pair<TechType, BuyCategory> pair in UnitData.Immutable.AutoCreatesOneFromCategoryInside ) {
				if ( pair.LeftItem != TechType.None
					&& UnitData.Player.Type != PlayerType.AI
					&& !UnitData.Player.UnlockedTechTypes.Contains( pair.LeftItem ) ) {
					//must have the tech
					continue;
				}
				CategoriesToCreateFromThisCombat.Add( pair.RightItem );
			} //end foreach on auto creates
			if ( CategoriesToCreateFromThisCombat.Count > 0 ) {
				// The draws use the simulation random source, so every machine picks the same
				// category and subtype. Just one category is picked per call, however many
				// qualify.
				BuyCategory category = CategoriesToCreateFromThisCombat[Game.Instance.GameRandomSim.Next( 0, CategoriesToCreateFromThisCombat.Count )];
				Buy buy = UnitData.Player.AIBuyCategoriesBase[(int)category];
				// An entry with no buy data, or with an empty subtype list, produces nothing for
				// this call.
				if ( buy != null && buy.SubTypes != null && buy.SubTypes.Count > 0 ) {
					ForegroundObjectType type = buy.SubTypes[Game.Instance.GameRandomSim.Next( 0, buy.SubTypes.Count )];
					// The same unit type is repeated for all of count. The subtype is not drawn
					// again for each unit.
					if ( type != ForegroundObjectType.None ) {
						//then we have a valid thing to combat-drop
						for ( int i = 0; i < count; i++ ) {
							if ( Game.Instance.IsGameHostNonSim ) {
								if ( !ThisShipIsInProcessOfDying ) {
									GameCommand command = GameCommand.Create( GameCommandType.AutoCreateUnitInside, false );
									command.Fill( -1, this.FGObjectNumber, (int)type );
									Game.Instance.RequestGameCommand( command );
								} else {
									GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
									command.Fill( -1, (int)type, UnitData.PlayerNumber, Planet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -33 );
									Game.Instance.RequestGameCommand( command );
								}
							}
						}
					}
				}
			}
		}
	}

	private void EnsureOneFoldoutPerHumanPlayerForCapturable() {
		if ( CurrentPlanet == null || UnitData.Player.Type == PlayerType.AI )
			return; //only for planets, and not for AI players
		foreach ( Pair<TechType, ForegroundObjectType> foldoutPair in UnitData.Immutable.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured ) {
			if ( foldoutPair.RightItem == ForegroundObjectType.None )
				continue;
			bool PlayersRequireTechToHaveThis = false;
			bool OnlyIfPlayerIsNotAI = true;
			if ( foldoutPair.LeftItem != TechType.None ) {
				//then this planet can only unlock this foldout in a game for a player who has this tech; clearly therefore it's
				//probably OK to let it be built later
				if ( !UnitData.Player.UnlockedTechTypes.Contains( foldoutPair.LeftItem ) )
					continue; //this player doesn't have the tech; so skip this one
				PlayersRequireTechToHaveThis = true;
				OnlyIfPlayerIsNotAI = false;
			}
			ForegroundObjectType forgroundObjectType = foldoutPair.RightItem;
			for ( int i = 0; i < workingPlayerHasThisFoldoutOnThisPlanet.Length; i++ )
				workingPlayerHasThisFoldoutOnThisPlanet[i] = null;
			//first collect the players who already have the foldout here
			int dm = 0;
			for ( ; dm < CurrentPlanet.FgFoldouts.Count; dm++ ) {
				ForegroundObject fgFoldout = CurrentPlanet.FgFoldouts[dm];
				if ( fgFoldout.UnitData.Immutable.Type == forgroundObjectType ) {
					if ( workingPlayerHasThisFoldoutOnThisPlanet[fgFoldout.UnitData.PlayerNumber] == null ) {
						workingPlayerHasThisFoldoutOnThisPlanet[fgFoldout.UnitData.PlayerNumber] = fgFoldout;
					}
					else {
						fgFoldout.Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved, null );
					}
				}
			}
			//iterate again through the players, using their denormalized metadata about if they can foldout that we're using
			//saves the expense of a bunch of getter calls
			//by doing it after the above, we can ensure we're using the fully cached stuffs,
			//and thus avoid a bunch of needless calls
			int dy = 0;
			for ( ; dy < Game.Instance.players.Length; dy++ ) {
				Player player = Game.Instance.players[dy];
				bool shouldExist;
				// Without a tech, the owner is excluded and every other eligible player gets one.
				// With a tech, only the owner qualifies, and only if the owner has unlocked it.
				if ( !PlayersRequireTechToHaveThis && player.Number == UnitData.PlayerNumber ) {
					//not eligible for itself if there's no tech attached
					shouldExist = false;
				}
				else if ( !OnlyIfPlayerIsNotAI && player.Number != UnitData.PlayerNumber ) {
					//if we've already checked tech and thus want only this
					//specifically attached player to be able to foldout the thing, then we skip any other players
					shouldExist = false;
				}
				else if ( !player.GetIsEligibleForFoldouts() ) {
					//no foldout point for this player
					shouldExist = false;
				}
				else {
					shouldExist = true;
				}
				if ( shouldExist ) {
					//only buy one if this player doesn't already have it here
					if ( workingPlayerHasThisFoldoutOnThisPlanet[player.Number] == null ) {
						Cheats.BuyShip( forgroundObjectType, player.Number, CurrentPlanet.PlanetNumber, LocationCenter, (int)DeathCause.ConquestCreateFoldout );
					}
				}
				else {
					//if there's one there for some reason, then we're going to go ahead and kill it off, so that nobody but the desired owner is committing
					//bad things that should only be available the desired player
					if ( workingPlayerHasThisFoldoutOnThisPlanet[player.Number] != null ) {
						workingPlayerHasThisFoldoutOnThisPlanet[player.Number].Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved, null );
					}
				}
			}
			// The scratch array is shared with the offroad section below and with later calls, so
			// it is cleared to avoid holding on to foldouts that have since died.
			for ( int i = 0; i < workingPlayerHasThisFoldoutOnThisPlanet.Length; i++ )
				workingPlayerHasThisFoldoutOnThisPlanet[i] = null;
		}
		if ( UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace != ForegroundObjectType.None ) {
			bool OnlyIfPlayerIsNotAI = true;
			ForegroundObjectType forgroundObjectType = UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace;
			for ( int i = 0; i < workingPlayerHasThisFoldoutOnThisPlanet.Length; i++ )
				workingPlayerHasThisFoldoutOnThisPlanet[i] = null;
			//first collect the players who already have the foldout here
			int dm = 0;
			for ( ; dm < CurrentPlanet.FgFoldouts.Count; dm++ ) {
				ForegroundObject fgFoldout = CurrentPlanet.FgFoldouts[dm];
				if ( fgFoldout.UnitData.Immutable.Type == forgroundObjectType ) {
					if ( workingPlayerHasThisFoldoutOnThisPlanet[fgFoldout.UnitData.PlayerNumber] == null ) {
						workingPlayerHasThisFoldoutOnThisPlanet[fgFoldout.UnitData.PlayerNumber] = fgFoldout;
					}
					else {
						fgFoldout.Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved, null );
					}
				}
			}
			//iterate again through the players, using their denormalized metadata about if they can foldout that we're using
			//saves the expense of a bunch of getter calls
			//by doing it after the above, we can ensure we're using the fully cached stuffs,
			//and thus avoid a bunch of needless calls
			int dy = 0;
			for ( ; dy < Game.Instance.players.Length; dy++ ) {
				Player player = Game.Instance.players[dy];
				// OnlyIfPlayerIsNotAI is always true here, so the owner is not excluded and every
				// eligible player, the owner included, gets one.
				if ( ( OnlyIfPlayerIsNotAI || player.Number != UnitData.PlayerNumber )
					&& player.GetIsEligibleForFoldouts() ) {
					//only buy one if this player doesn't already have it here
					if ( workingPlayerHasThisFoldoutOnThisPlanet[player.Number] == null ) {
						Cheats.BuyShip( forgroundObjectType, player.Number, CurrentPlanet.PlanetNumber, LocationCenter, (int)DeathCause.ConquestCreateFoldout );
					}
				}
				else if ( ( !OnlyIfPlayerIsNotAI && player.Number == UnitData.PlayerNumber )
					|| !player.GetIsEligibleForFoldouts() ) {
					//if there's one there for some reason, then we're going to go ahead and kill it off, so that nobody but the desired owner is committing
					//bad things that should only be available the desired player
					if ( workingPlayerHasThisFoldoutOnThisPlanet[player.Number] != null ) {
						workingPlayerHasThisFoldoutOnThisPlanet[player.Number].Die( DeathCause.ExcessOrOrphanFoldoutBeingRemoved, null );
					}
				}
			}
			for ( int i = 0; i < workingPlayerHasThisFoldoutOnThisPlanet.Length; i++ )
				workingPlayerHasThisFoldoutOnThisPlanet[i] = null;
		}
	}

}

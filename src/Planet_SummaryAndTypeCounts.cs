/*
 * Builds the tooltip text for a planet as seen by the player this process shows the UI for, and
 * answers type and count queries about the planet's units. GetPlanetSummary walks every unit list
 * several times: own ships, then allied ships, then enemy ships and their levels, then units shown
 * as icons. Each pass turns its results into TextLine entries, followed by lines for scouting age
 * or income, reinforcement, supply, priority, knowledge and resources. The passes share the
 * Working* dictionaries and lists, so each pass clears them first and must finish before the next
 * one starts. The query helpers scan FgPlayerUnits and, where non-null, FgColdStorageUnits.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;

public partial class Planet {
    /// <summary>
    /// Always returns the same planetSummary instance. When the summary is rebuilt, that list is
    /// cleared and refilled in place, so a caller holding an earlier reference sees the new
    /// contents.
    /// </summary>
    public List<TextLine> GetPlanetSummary(UnityRenderer R) {
        if ( this.planetSummary == null ) this.planetSummary = new List<TextLine>();
		// This is the cache check. If LastSummaryGenerationSecond is at or past the current
		// GameSecond, the list from the last build is returned unchanged. For example, with a last
		// value of 120 and a current second of 120, no work is done.
		if ( this.LastSummaryGenerationSecond >= Game.Instance.GameSecond ) return this.planetSummary;

		// The icon pass near the end only increments or adds entries, so these collections must
		// start empty. Otherwise counts from an earlier build would keep growing.
		this.IntelSummaryTopIndex.Clear();
		this.IntelSummaryTopList.Clear();
		this.IntelSummaryBottomIndex.Clear();
		this.IntelSummaryBottomList.Clear();

        this.planetSummary.Clear();

		bool imPlayerOwned = Player.AreSameTeam(this.ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
		// Intel is available if the planet has been scouted after second zero or if it is on the
		// local team. A planet last scouted at second 0 counts as never scouted.
		bool shouldShowIntel = this.LastScoutedGameSecond > 0 || imPlayerOwned;
		// For example, at GameSecond 400 with a last scout at 100, this gives 300. That later
		// formats as 00:05:00 and picks LightRed, because it is not below 300.
		int secondsUnscouted = Game.Instance.GameSecond - this.LastScoutedGameSecond;
		// The header is always entry 0. The icon lines built at the end are inserted at index 1,
		// directly below it.
		this.planetSummary.Add( new TextLine("Nm", Language.Current.GetValue( "PlanetIntel1" ) + this.Name + Language.Current.GetValue( "PlanetIntel2" ), FontType.MediumTooltip, ColorMath.A150Gray, 450 ) );	
		if ( this.Notes != string.Empty ) {
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("PlanetNotes"), FontType.MediumTooltip, ColorMath.White, 450) );
			this.planetSummary.Add( new TextLine(string.Empty, this.Notes, FontType.SmallInfo, ColorMath.White, 450) );
		}
		
		// First pass: units owned by the local player alone. The dictionary merges units of the
		// same IntelShipTypeMyTeam into one ShipCountData, and the list keeps those entries for
		// sorting.
		this.WorkingShipCountData.Clear();
		this.WorkingShipCountList.Clear();
		List<ForegroundObject> listToUse = null;
		for ( int i = 0; i < this.AllUnitLists.Length; i++ ) {
			listToUse = this.AllUnitLists[i];
			foreach ( ForegroundObject FG in listToUse ) {
				// Allies, minor factions, dead units and units waiting for removal are left out.
				// Units flagged ShowIconOnIntelSummary are also left out here, because the icon
				// pass lists them instead.
				if ( FG.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) || FG.ActionStatus == ActionStatus.MinorFaction
					|| FG.Health <= 0 || FG.ToBeRemoved || FG.UnitData.Immutable.ShowIconOnIntelSummary ) continue;

				// Only repeat sightings increment ShipCount. The first unit of a type is counted
				// by whatever the ShipCountData constructor sets.
				if ( this.WorkingShipCountData.ContainsKey(FG.UnitData.Immutable.IntelShipTypeMyTeam) ) {
					this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam].ShipCount++;
				} else {
					ShipCountData Data = new ShipCountData(FG.UnitData.Immutable.IntelShipTypeMyTeam);
					this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam] = Data;
					this.WorkingShipCountList.Add(Data);
				}
			}
		}

		//sort it by name
		this.WorkingShipCountList.Sort(( s1, s2 ) => {
			// string.CompareTo compares using the current culture, so the order of the labels can
			// depend on the language settings.
			return s1.ShipTypeString.CompareTo(s2.ShipTypeString);
		});
		// The sorted counts are split into two text blocks: mobile military types, and everything
		// else.
		string MobileShipCount = string.Empty;
		string NonMobileShipCount = string.Empty;
		int RowCounterMobile = 0;
		int RowCounterNonMobile = 0;
		for ( int i = 0; i < this.WorkingShipCountList.Count; i++ ) {
			ShipCountData Count = this.WorkingShipCountList[i];

			// MobileMilitaryShipTypes is indexed by the ShipType value cast to int, so every
			// ShipType must fall within that array.
			if ( DatabaseContent.MobileMilitaryShipTypes[(int)Count.ShipType] ) {
				//if its mobile military
				if ( MobileShipCount != string.Empty ) {
					// Every entry after the first is preceded by four spaces, or by a newline once
					// five entries sit on the row. With seven mobile types, five go on the first
					// row, and the sixth and seventh start a second row after the counter resets.
					if ( RowCounterMobile == 5 ) { //5 per row
						RowCounterMobile = 0;
						MobileShipCount += "\n";
					} else {
						MobileShipCount += "    ";
					}
				}
				MobileShipCount += Count.ShipTypeString + ": " + Count.ShipCount;
				RowCounterMobile++;
			} else {
				//if its non-mobile military or a civilian ship
				if ( NonMobileShipCount != string.Empty ) {
					// Non-mobile and civilian entries wrap after four per row instead of five.
					if ( RowCounterNonMobile == 4 ) { //4 per row
						RowCounterNonMobile = 0;
						NonMobileShipCount += "\n";
					} else {
						NonMobileShipCount += "    ";
					}
				}
				NonMobileShipCount += Count.ShipTypeString + ": " + Count.ShipCount;
				RowCounterNonMobile++;
			}
		}
		
		// An empty TinyBold black line serves as a spacer above each section header.
		if ( MobileShipCount != string.Empty ) {
			this.planetSummary.Add( new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black) );
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("YourShips"), FontType.MediumTooltip, ColorMath.YouBlue, 450));
			this.planetSummary.Add( new TextLine(string.Empty, MobileShipCount, FontType.MediumSmallerInfo, ColorMath.YouBlue, 450));
		}
		if ( NonMobileShipCount != string.Empty ) {			
			// Only one "YourShips" header is written. If there is no mobile block, the non-mobile
			// block adds the spacer and header itself.
			if ( MobileShipCount == string.Empty ) {
				this.planetSummary.Add( new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black) );
				this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("YourShips"), FontType.MediumTooltip, ColorMath.YouBlue, 450));
			}
			this.planetSummary.Add( new TextLine(string.Empty, NonMobileShipCount, FontType.MediumSmallerInfo, ColorMath.YouBlue, 450));
		}
		
		// Second pass: allied units, counted by the same IntelShipTypeMyTeam labels as the
		// player's own.
		this.WorkingShipCountData.Clear();
		this.WorkingShipCountList.Clear();
		listToUse = null;
		for ( int i = 0; i < this.AllUnitLists.Length; i++ ) {
			listToUse = this.AllUnitLists[i];
			foreach ( ForegroundObject FG in listToUse ) {
				if ( FG.Health <= 0 || FG.ToBeRemoved || FG.UnitData.Immutable.ShowIconOnIntelSummary ) continue;
				// Minor-faction units are counted only when intel exists, the unit existed at the
				// last scout, and its stance is PlayerAlly. Other units count only if they are on
				// the local team but not owned by the local player, since those were in the first
				// pass. For example, with a scout at 200, a minor unit existing since 250 is
				// skipped.
				if ( FG.ActionStatus == ActionStatus.MinorFaction ) {
					if ( !shouldShowIntel ) continue; //skip if unscouted
					if ( FG.ExistedSinceGameSecond > this.LastScoutedGameSecond ) continue; //skip if exists now that didnt exist before

					MinorFactionStance Stance = FG.UnitData.Immutable.MinorFactionStance;
					if ( Stance != MinorFactionStance.PlayerAlly ) continue; //count only the good NPC fleets
				} else if ( FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ||
					!Player.AreSameTeam(FG.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) continue;

				if ( this.WorkingShipCountData.ContainsKey(FG.UnitData.Immutable.IntelShipTypeMyTeam) ) {
					this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam].ShipCount++;
				} else {
					ShipCountData Data = new ShipCountData(FG.UnitData.Immutable.IntelShipTypeMyTeam);
					this.WorkingShipCountData[FG.UnitData.Immutable.IntelShipTypeMyTeam] = Data;
					this.WorkingShipCountList.Add(Data);
				}
			}
		}
		
		//sort it by name
		this.WorkingShipCountList.Sort(( s1, s2 ) => {
			return s1.ShipTypeString.CompareTo(s2.ShipTypeString);
		});
		// The allied blocks use the same layout as the player's own: five mobile entries or four
		// other entries per row.
		string MobileShipCountAI = string.Empty;
		string NonMobileShipCountAI = string.Empty;
		int RowCounterMobileAI = 0;
		int RowCounterNonMobileAI = 0;
		for ( int i = 0; i < this.WorkingShipCountList.Count; i++ ) {
			ShipCountData Count = this.WorkingShipCountList[i];

			if ( DatabaseContent.MobileMilitaryShipTypes[(int)Count.ShipType] ) {
				//if its mobile military
				if ( MobileShipCountAI != string.Empty ) {
					if ( RowCounterMobileAI == 5 ) { //5 per row
						RowCounterMobileAI = 0;
						MobileShipCountAI += "\n";
					} else {
						MobileShipCountAI += "    ";
					}
				}
				MobileShipCountAI += Count.ShipTypeString + ": " + Count.ShipCount;
				RowCounterMobileAI++;
			} else {
				//if its non-mobile military or a civilian ship
				if ( NonMobileShipCountAI != string.Empty ) {
					if ( RowCounterNonMobileAI == 4 ) { //4 per row
						RowCounterNonMobileAI = 0;
						NonMobileShipCountAI += "\n";
					} else {
						NonMobileShipCountAI += "    ";
					}
				}
				NonMobileShipCountAI += Count.ShipTypeString + ": " + Count.ShipCount;
				RowCounterNonMobileAI++;
			}
		}

		// Allied sections use the AlliesYellow colour and their own header, and follow the same
		// single-header rule.
		if ( MobileShipCountAI != string.Empty ) {
			this.planetSummary.Add( new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black) );
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("AlliedShips"), FontType.MediumTooltip, ColorMath.AlliesYellow, 450));
			this.planetSummary.Add( new TextLine(string.Empty, MobileShipCountAI, FontType.MediumSmallerInfo, ColorMath.AlliesYellow, 450));
		}
		if ( NonMobileShipCountAI != string.Empty ) {			
			if ( MobileShipCountAI == string.Empty ) {
				this.planetSummary.Add( new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black) );
				this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("AlliedShips"), FontType.MediumTooltip, ColorMath.AlliesYellow, 450));
			}
			this.planetSummary.Add( new TextLine(string.Empty, NonMobileShipCountAI, FontType.MediumSmallerInfo, ColorMath.AlliesYellow, 450));
		}
	
		
		//now show the enemy ships
		string MobileShipCountEnemy = string.Empty;
		// These stay empty when no intel is available. That lets the display step below tell
		// "unscouted" apart from "no enemies".
		string NonMobileShipCountEnemy = string.Empty;
		string EnemyShipLevels = string.Empty;
		bool foundEnemyInfo = false;

		// Third pass: enemy units, only when the planet has intel or is owned.
		if ( shouldShowIntel || imPlayerOwned ) {
			foundEnemyInfo = true;
			
			// If TeamUnits[0] lists any enemy planetary cloakers, every enemy not immune to
			// tachyon beams is counted as ShipType.Cloaked, which hides its real type.
			bool enemyAirdropsPresent = this.TeamUnits[0].EnemyPlanetaryCloakers.Count > 0;
			this.WorkingShipCountData.Clear();
			this.WorkingShipCountList.Clear();
			listToUse = null;
			for ( int i = 0; i < this.AllUnitLists.Length; i++ ) {
				listToUse = this.AllUnitLists[i];
				foreach ( ForegroundObject FG in listToUse ) {
					// Unless the planet is owned, units created after the last scout are hidden,
					// so the counts reflect what the scout saw.
					if ( ( !imPlayerOwned && FG.ExistedSinceGameSecond > this.LastScoutedGameSecond ) || FG.Health <= 0 || FG.ToBeRemoved || FG.UnitData.Immutable.ShowIconOnIntelSummary ) continue;

					// Friendly minor factions were counted as allies and are skipped here, while
					// other minor factions count as enemies. Non-minor units on the local team are
					// also skipped.
					if ( FG.ActionStatus == ActionStatus.MinorFaction ) {
						MinorFactionStance Stance = FG.UnitData.Immutable.MinorFactionStance;
						if ( Stance == MinorFactionStance.PlayerAlly ) continue; //skip the friendly NPCs
					} else if ( Player.AreSameTeam(FG.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ) continue;

					ShipType ShipTypeToUse; 
					// Tachyon-immune units are always grouped as PermaCloaked, whether or not
					// cloakers are present.
					if ( FG.UnitData.Immutable.IsImmuneToTachyonBeams ) {
						ShipTypeToUse = ShipType.PermaCloaked;
					} else {
						ShipTypeToUse = enemyAirdropsPresent ? ShipType.Cloaked : FG.UnitData.Immutable.IntelShipTypeEnemyTeam;

					}
					if ( this.WorkingShipCountData.ContainsKey(ShipTypeToUse) ) {
						this.WorkingShipCountData[ShipTypeToUse].ShipCount++;
					} else {
						ShipCountData Data = new ShipCountData(ShipTypeToUse);
						this.WorkingShipCountData[ShipTypeToUse] = Data;
						this.WorkingShipCountList.Add(Data);
					}
				}
			}
			
			//sort it by name
			this.WorkingShipCountList.Sort(( s1, s2 ) => {
				return s1.ShipTypeString.CompareTo(s2.ShipTypeString);
			});
			int RowCounterMobileEnemy = 0;
			int RowCounterNonMobileEnemy = 0;
			for ( int i = 0; i < this.WorkingShipCountList.Count; i++ ) {
				ShipCountData Count = this.WorkingShipCountList[i];

				if ( DatabaseContent.MobileMilitaryShipTypes[(int)Count.ShipType] ) {
					//if its mobile military
					if ( MobileShipCountEnemy != string.Empty ) {
						if ( RowCounterMobileEnemy == 5 ) { //5 per row
							RowCounterMobileEnemy = 0;
							MobileShipCountEnemy += "\n";
						} else {
							MobileShipCountEnemy += "    ";
						}
					}
					MobileShipCountEnemy += Count.ShipTypeString + ": " + Count.ShipCount;
					RowCounterMobileEnemy++;
				} else {
					//if its non-mobile military or a civilian ship
					if ( NonMobileShipCountEnemy != string.Empty ) {
						// Enemy non-mobile entries wrap after five per row, not four as in the own
						// and allied blocks.
						if ( RowCounterNonMobileEnemy == 5 ) { //5 per row
							RowCounterNonMobileEnemy = 0;
							NonMobileShipCountEnemy += "\n";
						} else {
							NonMobileShipCountEnemy += "    ";
						}
					}
					NonMobileShipCountEnemy += Count.ShipTypeString + ": " + Count.ShipCount;
					RowCounterNonMobileEnemy++;
				}
			}

			
			// The level pass uses its own filter. It keeps units not on the local team, applies
			// the same scout-time rule, and does not check ShowIconOnIntelSummary or minor-faction
			// stance, so its totals can differ from the type counts.
			this.WorkingShipLevelCountData.Clear();
			this.WorkingShipLevelCountList.Clear();
			listToUse = null;
			for ( int i = 0; i < this.AllUnitLists.Length; i++ ) {
				listToUse = this.AllUnitLists[i];
				foreach ( ForegroundObject FG in listToUse ) {
					if (
						Player.AreSameTeam(FG.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
						|| ( !imPlayerOwned && FG.ExistedSinceGameSecond > this.LastScoutedGameSecond ) || FG.Health <= 0 || FG.ToBeRemoved ) continue;
					
					if ( this.WorkingShipLevelCountData.ContainsKey(FG.UnitData.Immutable.ShipLevel) ) {
						this.WorkingShipLevelCountData[FG.UnitData.Immutable.ShipLevel].ShipCount++;
					} else {
						ShipLevelCountData Data = new ShipLevelCountData(FG.UnitData.Immutable.ShipLevel);
						this.WorkingShipLevelCountData[FG.UnitData.Immutable.ShipLevel] = Data;
						this.WorkingShipLevelCountList.Add(Data);
					}
				}
			}
			
			//sort it by level, BACKWARDS
			this.WorkingShipLevelCountList.Sort(( s1, s2 ) => {
				// The comparison is reversed (s2 against s1), so higher levels come first. For
				// example, levels 1, 3, 2 are listed as 3, 2, 1.
				return s2.ShipLevel.CompareTo(s1.ShipLevel);
			});
			int RowCounterLevel = 0;
			for ( int i = 0; i < this.WorkingShipLevelCountList.Count; i++ ) {
				ShipLevelCountData Count = this.WorkingShipLevelCountList[i];
				if ( EnemyShipLevels != string.Empty ) {
					if ( RowCounterLevel == 4 ) {
						RowCounterLevel = 0;
						EnemyShipLevels += "\n";
					} else {
						EnemyShipLevels += "    ";
					}
				}
				// ShipLevelString is joined directly to the count with no separator, and rows wrap
				// after four entries.
				EnemyShipLevels += Count.ShipLevelString + Count.ShipCount;
				RowCounterLevel++;
			}
		}

		listToUse = null;
		for ( int i = 0; i < this.AllUnitLists.Length; i++ ) {
			listToUse = this.AllUnitLists[i];
			foreach ( ForegroundObject FG in listToUse ) {
				// Icon pass: only units flagged ShowIconOnIntelSummary that are fully uncloaked.
				if ( !FG.UnitData.Immutable.ShowIconOnIntelSummary || FG.CloakingLevel != CloakingLevel.None ) continue;
				//if it is mine, or it was already there when last scouted
				if ( ( Player.AreSameTeam(FG.UnitData.Player.Number, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) && FG.ActionStatus != ActionStatus.MinorFaction) ||
					( FG.ExistedSinceGameSecond <= this.LastScoutedGameSecond && (shouldShowIntel || imPlayerOwned) ) ) {
					// Command posts, sentinels, guard posts and guardians go to the bottom
					// collection, and every other type goes to the top. Entries are keyed by
					// Animator, so units sharing an animator merge into one entry, and the first
					// unit seen supplies the image, colour and name.
					switch ( FG.UnitData.Immutable.ShipType ) {
						case ShipType.WormholeGuardPost:
						case ShipType.AISentinel:
						case ShipType.Command_Station:
						case ShipType.Command_Post:
						case ShipType.Command_Station_Core:
						case ShipType.Guardian:
							if ( IntelSummaryBottomIndex.ContainsKey(FG.UnitData.Immutable.Animator) ) IntelSummaryBottomIndex[FG.UnitData.Immutable.Animator].Count++;
							else {
								// The count starts at 1 here. A repeat of the same animator
								// increments it, so a single unit displays as " x1".
								IntelSummaryBottomIndex[FG.UnitData.Immutable.Animator] = new ForegroundObjectAnimatorDisplay(FG.UnitData.Immutable.Animator,
									FG.UnitData.Immutable.NicheImage, 1, FG.UnitData.GetPlayerColor(FG.ActionStatus == ActionStatus.MinorFaction),
									FG.UnitData.Immutable.ShortName);
								IntelSummaryBottomList.Add(IntelSummaryBottomIndex[FG.UnitData.Immutable.Animator]);
							 }
							break;
						default:
							if ( IntelSummaryTopIndex.ContainsKey(FG.UnitData.Immutable.Animator) ) IntelSummaryTopIndex[FG.UnitData.Immutable.Animator].Count++;
							else {
								IntelSummaryTopIndex[FG.UnitData.Immutable.Animator] = new ForegroundObjectAnimatorDisplay(FG.UnitData.Immutable.Animator,
									FG.UnitData.Immutable.NicheImage, 1, FG.UnitData.GetPlayerColor(FG.ActionStatus == ActionStatus.MinorFaction),
									FG.UnitData.Immutable.ShortName);
								IntelSummaryTopList.Add(IntelSummaryTopIndex[FG.UnitData.Immutable.Animator]);
							}
							break;
					}
				}
			}
		}

		// The enemy section appears when there is any enemy text or the planet is not owned. An
		// owned planet with no enemies shows no enemy section at all.
		if ( MobileShipCountEnemy != string.Empty || NonMobileShipCountEnemy != string.Empty || !imPlayerOwned ) {
			this.planetSummary.Add( new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black) );
			this.planetSummary.Add( new TextLine(string.Empty, Language.EnemyShips, FontType.MediumTooltip, ColorMath.EnemyRed, 450));
			// With intel but no enemies, "EnemyNone" fills the mobile slot. Without intel,
			// "Unscouted" replaces both slots.
			if ( foundEnemyInfo ) {
				if ( MobileShipCountEnemy == string.Empty && NonMobileShipCountEnemy == string.Empty ) {
					MobileShipCountEnemy = Language.Current.GetValue("EnemyNone");
				}
			} else { //if unscouted
				MobileShipCountEnemy = Language.Current.GetValue("Unscouted");
				NonMobileShipCountEnemy = string.Empty;
			}
			if ( MobileShipCountEnemy != string.Empty )
				this.planetSummary.Add( new TextLine(string.Empty, MobileShipCountEnemy, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
			if ( NonMobileShipCountEnemy != string.Empty )
				this.planetSummary.Add( new TextLine(string.Empty, NonMobileShipCountEnemy, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
			// The level list gets its own spacer and header beneath the enemy counts, and is added
			// only when non-empty.
			if ( EnemyShipLevels != string.Empty ) {
				this.planetSummary.Add( new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black) );
				this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("EnemyShipLevels"), FontType.MediumTooltip, ColorMath.EnemyRed, 450));
				this.planetSummary.Add( new TextLine(string.Empty, EnemyShipLevels, FontType.MediumSmallerInfo, ColorMath.EnemyRed, 450));
			}
		}

        this.planetSummary.Add( new TextLine(string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black) );
		// On a planet that is not owned, this shows time since the last scout, or LastScouted2A if
		// it was never scouted. For example, 45 seconds formats as 00:00:45 in LightOrange,
		// because it is 30 or more but under 300.
		if ( !imPlayerOwned ) {
			//if not scouted or owned, say how long
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("LastScouted1") + (!shouldShowIntel ? Language.Current.GetValue("LastScouted2A") :
					new TimeSpan(0, 0, secondsUnscouted).ToString() + Language.Current.GetValue("LastScouted2B") ),
					FontType.MediumSmallerInfo, secondsUnscouted < 30 ? ColorMath.LightGreen : secondsUnscouted < 300 ? ColorMath.LightOrange : ColorMath.LightRed, 450));
		} else {
			// On an owned planet, income sums the last output of producers owned by the local
			// player that are not minor faction and have the buy queue enabled. Zero shows as
			// "+0", and a negative value carries its own minus. "#,##0" adds group separators for
			// the current culture.
			int IncomeM = 0; 
			int IncomeE = 0;
			foreach ( ForegroundObject FG in this.FgMetalProducers ) {
				if ( FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && FG.ActionStatus != ActionStatus.MinorFaction && FG.IsBuyQueueEnabled)
					IncomeM += FG.LastMetalProduced;
			}
			foreach ( ForegroundObject FG in this.FgEnergyProducers ) {
				if ( FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && FG.ActionStatus != ActionStatus.MinorFaction && FG.IsBuyQueueEnabled)
					IncomeE += FG.LastEnergyProduced;
			}
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("YourIncome1") + (IncomeM >= 0 ? "+" : string.Empty) + IncomeM.ToString("#,##0") + Language.Current.GetValue("YourIncome2") + (IncomeE >= 0 ? "+" : String.Empty) + IncomeE.ToString("#,##0") + Language.Current.GetValue("YourIncome4"),
					FontType.MediumSmallerInfo, ColorMath.White, 450) );
		}
		
		// The reinforcement line appears when reinforcement is likely, or when another team
		// controls the planet. In both cases KnownToHumans() must also hold. The line is orange
		// when reinforcement is likely and green otherwise.
		bool reinforce = this.IsLikelyToReinforce;
		if ( reinforce || (this.ControllingPlayer >= 0 && !imPlayerOwned) ) {
			if ( KnownToHumans() )
				this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("AIReinforcement1") + (reinforce ? Language.Current.GetValue("AIReinforcement2A") : Language.Current.GetValue("AIReinforcement2B")),
						FontType.MediumSmallerInfo, reinforce ? ColorMath.LightOrange : ColorMath.LightGreen, 450) );
		}
		// Supply status comes from TeamUnits[0]. It is shown in green when the planet has supply
		// and orange when it does not.
		bool hasSupply = this.TeamUnits[0].PlanetHasSupply;
		if ( KnownToHumans() )
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("PlayerSupply1") + (hasSupply ? Language.Current.GetValue("PlayerSupply2A") : Language.Current.GetValue("PlayerSupply2B")),
					FontType.MediumSmallerInfo, !hasSupply ? ColorMath.LightOrange : ColorMath.LightGreen, 450) );
		
		// Both values are indexed by the local player's number. The line appears only when both
		// are non-negative. The priority indexes PlanetPriorityColorsInner, and the setter's
		// number indexes Game.Instance.players.
		int ExportDestPriority = this.PlanetPriorities[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
		int ExportDestSetPlayerNum = this.PlanetPriorityLastSetBy[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
		if ( ExportDestPriority >= 0 && ExportDestSetPlayerNum >= 0 ) {
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("PlanetPriority1") + ExportDestPriority + Language.Current.GetValue("PlanetPriority2")
					+ Game.Instance.players[ExportDestSetPlayerNum].Name + Language.Current.GetValue("PlanetPriority3"), FontType.MediumSmallerInfo,
					Planet.PlanetPriorityColorsInner[ExportDestPriority], 450) );
		}

		// Knowledge from this planet is printed against a fixed total of 3000, both formatted with
		// group separators.
		int KnowledgeGain = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GetKnowledgeFromPlanet(this.PlanetNumber);
		this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("KnowledgeFound1") + KnowledgeGain.ToString("#,##0") + Language.Current.GetValue("KnowledgeFound2")
				+ 3000.ToString("#,##0") + Language.Current.GetValue("KnowledgeFound3"), FontType.MediumSmallerInfo, ColorMath.White, 450) );

		string TotalResources = string.Empty;
		int GreenDisplay = 0;
		int YellowDisplay = 0;
		// Only units owned exactly by the local player are counted here, so allied collectors and
		// converters are not included.
		foreach ( ForegroundObject FG in this.FgEnergyCollectors ) {
			if ( FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
				GreenDisplay++;
		}
		foreach ( ForegroundObject FG in this.FgMatterConverters ) {
			if ( FG.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
				YellowDisplay++;
		}
		TotalResources = Language.Current.GetValue("TotalResources4");
		TotalResources += GreenDisplay + Language.Current.GetValue("TotalResources4E1");
		TotalResources += ",    ";
		TotalResources += YellowDisplay + Language.Current.GetValue("TotalResources4E2");
		this.planetSummary.Add( new TextLine(string.Empty, TotalResources, FontType.MediumSmallerInfo, ColorMath.White, 450) );
		// Owned planets show harvester and capsule counts. Planets with intel but not owned show
		// only the capsule count. Planets with neither get no resource-count line.
		if ( imPlayerOwned )
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("TotalResources1") + Language.Current.GetValue("TotalResources2") +
					this.FgMetalHarvesters.Count + "/" + this.FgEnergyCapsules.Count,
					FontType.MediumSmallerInfo, ColorMath.White, 450) );
		else if ( shouldShowIntel )
			this.planetSummary.Add( new TextLine(string.Empty, Language.Current.GetValue("TotalResources1") + (!shouldShowIntel ? Language.Current.GetValue("UnknownResources") :
					Language.Current.GetValue("TotalResources2") + this.FgEnergyCapsules.Count),
					FontType.MediumSmallerInfo, ColorMath.White, 450) );
		
		// The bottom icon line is inserted at index 1 first. The top line inserted later pushes it
		// down to index 2.
		if ( this.IntelSummaryBottomList.Count > 0 ) {
			//sort it by name
			this.IntelSummaryBottomList.Sort(( s1, s2 ) => {
				return s1.ShortName.CompareTo( s2.ShortName );
			});
			// Entries are separated by six spaces and wrap after four. For example, five entries
			// give four on the first row, then a newline and the fifth.
			string Line = string.Empty;
			int LineRowCounter = 0;
			for ( int i = 0; i < this.IntelSummaryBottomList.Count; i++ ) {
				ForegroundObjectAnimatorDisplay Display = this.IntelSummaryBottomList[i];
				if ( Line != string.Empty ) {
					if ( LineRowCounter == 4 ) { //4 per row
						LineRowCounter = 0;
						Line += "\n";
					} else {
						Line += "      ";
					}
				}
				Line += Display.ShortName + " x" + Display.Count;
				LineRowCounter++;
			}
			if ( Line != string.Empty ) this.planetSummary.Insert( 1, new TextLine("ISB", Line, FontType.SmallInfo, ColorMath.LightViolet, 450) );
		}
		
		// Inserted last, so the top icon line ends up directly below the header, ahead of the
		// bottom icon line and any notes.
		if ( this.IntelSummaryTopList.Count > 0 ) {
			//sort it by name
			this.IntelSummaryTopList.Sort(( s1, s2 ) => {
				return s1.ShortName.CompareTo( s2.ShortName );
			});
			string Line = string.Empty;
			int LineRowCounter = 0;
			for ( int i = 0; i < this.IntelSummaryTopList.Count; i++ ) {
				ForegroundObjectAnimatorDisplay Display = this.IntelSummaryTopList[i];
				if ( Line != string.Empty ) {
					if ( LineRowCounter == 4 ) { //4 per row
						LineRowCounter = 0;
						Line += "\n";
					} else {
						Line += "      ";
					}
				}
				Line += Display.ShortName + " x" + Display.Count;
				LineRowCounter++;
			}
			if ( Line != string.Empty ) this.planetSummary.Insert( 1, new TextLine("IST", Line, FontType.SmallInfo, ColorMath.LightViolet, 450) );
		}

        return this.planetSummary;
    }
	/// <summary>Returns whether this planet has at least one of the asked for type.</summary>
	public bool HasAnyOfType( ForegroundObjectType FGType ) {
		// Only FgPlayerUnits is scanned, not cold storage, and the first match returns true.
		for ( int i = 0; i < this.FgPlayerUnits.Count; i++ ) {
			if ( this.FgPlayerUnits[i].UnitData.Immutable.Type != FGType ) continue;
			return true; //if it worked with none skipped, then return true.
		}
		return false; //if none hit
	}
	/// <summary>Returns whether this planet has at least one of the asked for type within the specified distance of the point.</summary>
	public bool HasAnyOfTypeWithinDistanceOfPoint( ForegroundObjectType FGType, int Distance, ZenmevelPoint Point ) {
		for ( int i = 0; i < this.FgPlayerUnits.Count; i++ ) {
			ForegroundObject FG = this.FgPlayerUnits[i];
			if ( FG.UnitData.Immutable.Type != FGType ) continue;
			// The approximate distance is compared against Distance, so a unit exactly at Distance
			// still counts.
			if ( Mat.ApproxDistanceBetweenPointsFast(Point, FG.LocationCenter, Distance) > Distance ) continue;
			return true; //if it worked with none skipped, then return true.
		}
		return false; //if none hit
	}
	/// <summary>Returns whether this planet has at least one of ANY collidable type within the specified distance of the point.</summary>
	public bool HasAnyOfCollidableWithinDistanceOfPoint( int Distance, ZenmevelPoint Point ) {
		// Every unit in FgPlayerUnits is tested by distance alone, with no filter on type.
		for ( int i = 0; i < this.FgPlayerUnits.Count; i++ ) {
			ForegroundObject FG = this.FgPlayerUnits[i];
			if ( Mat.ApproxDistanceBetweenPointsFast(Point, FG.LocationCenter, Distance) > Distance ) continue;
			return true; //if it worked with none skipped, then return true.
		}
		return false; //if none hit
	}
	/// <summary>
	/// Forwards to the params overload, which counts across both lists with every side included and
	/// the age and mobility filter turned off.
	/// </summary>
	public int GetCountOfType( ForegroundObjectType FGType ) {
		return this.GetCountOfTypes(FGType);
	}
	public int GetCountOfType( bool IncludeAIShips, bool IncludeMyShips, bool IncludeAllyShips, int doNotShowEnemiesIfMobileOrCreatedAfterSecond, ForegroundObjectType FGType ) {
		return this.GetCountOfTypes(IncludeAIShips, IncludeMyShips, IncludeAllyShips, doNotShowEnemiesIfMobileOrCreatedAfterSecond, FGType);
	}
	/// <summary>
	/// The defaults include all sides, and -1 disables the enemy age and mobility filter.
	/// </summary>
	public int GetCountOfTypes( params ForegroundObjectType[] FGTypes ) {
		return this.GetCountOfTypes(true, true, true, -1, FGTypes );
	}
	/// <summary>
	/// Allies are units on the local team but not owned by the local player, and enemies are units
	/// not on that team. When the second threshold is zero or more, enemies that can move, or that
	/// were created after it, are skipped. For example, with a threshold of 100, a stationary enemy
	/// created at 150 is skipped, while one created at 90 counts.
	/// </summary>
	public int GetCountOfTypes( bool IncludeAIShips, bool IncludeMyShips, bool IncludeAllyShips, int doNotShowEnemiesIfMobileOrCreatedAfterSecond, params ForegroundObjectType[] FGTypes ) {
		int ret = 0;
		int localNum = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );

		for ( int i = 0; i < this.FgPlayerUnits.Count; i++ ) {
			ForegroundObject FG = this.FgPlayerUnits[i];
			ForegroundObjectType FGType = FG.UnitData.Immutable.Type;

			if ( !IncludeAllyShips && FG.UnitData.PlayerNumber != localNum && FG.GetIsOnPlayersTeam(localNum) ) continue;
			if ( !IncludeMyShips && FG.UnitData.PlayerNumber == localNum ) continue;
			bool isEnemy = !FG.GetIsOnPlayersTeam(localNum);
			if ( !IncludeAIShips && isEnemy ) continue;
			if ( doNotShowEnemiesIfMobileOrCreatedAfterSecond >= 0 && isEnemy && (FG.UnitData.Immutable.BaseMoveSpeed > 0 || FG.ExistedSinceGameSecond > doNotShowEnemiesIfMobileOrCreatedAfterSecond) ) continue;

			// The break makes sure a unit counts at most once, even if FGTypes lists its type
			// twice.
			for ( int j = 0; j < FGTypes.Length; j++ ) {
				if ( FGType != FGTypes[j] ) continue;
				ret++;
				break;
			}
		}

		// Cold-storage units pass through the same filters and are added to the same total.
		if ( this.FgColdStorageUnits != null ) {
			for ( int i = 0; i < this.FgColdStorageUnits.Count; i++ ) {
				ForegroundObject FG = this.FgColdStorageUnits[i];
				ForegroundObjectType FGType = FG.UnitData.Immutable.Type;

				if ( !IncludeAllyShips && FG.UnitData.PlayerNumber != localNum && FG.GetIsOnPlayersTeam(localNum) ) continue;
				if ( !IncludeMyShips && FG.UnitData.PlayerNumber == localNum ) continue;
				bool isEnemy = !FG.GetIsOnPlayersTeam(localNum);
				if ( !IncludeAIShips && isEnemy ) continue;
				if ( doNotShowEnemiesIfMobileOrCreatedAfterSecond >= 0 && isEnemy && (FG.UnitData.Immutable.BaseMoveSpeed > 0 || FG.ExistedSinceGameSecond > doNotShowEnemiesIfMobileOrCreatedAfterSecond) ) continue;

				for ( int j = 0; j < FGTypes.Length; j++ ) {
					if ( FGType != FGTypes[j] ) continue;
					ret++;
					break;
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// This overload has no side or age filters. It counts matches in both lists, each unit at most
	/// once.
	/// </summary>
	public int GetCountOfTypes( List<ForegroundObjectType> FGTypes ) {
		int ret = 0;

		for ( int i = 0; i < this.FgPlayerUnits.Count; i++ ) {
			ForegroundObjectType FGType = this.FgPlayerUnits[i].UnitData.Immutable.Type;
			for ( int j = 0; j < FGTypes.Count; j++ ) {
				if ( FGType != FGTypes[j] ) continue;
				ret++;
				break;
			}
		}

		if ( this.FgColdStorageUnits != null ) {
			for ( int i = 0; i < this.FgColdStorageUnits.Count; i++ ) {
				ForegroundObjectType FGType = this.FgColdStorageUnits[i].UnitData.Immutable.Type;
				for ( int j = 0; j < FGTypes.Count; j++ ) {
					if ( FGType != FGTypes[j] ) continue;
					ret++;
					break;
				}
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Searches FgPlayerUnits before cold storage, and returns null when neither list holds the
	/// type.
	/// </summary>
	public ForegroundObject GetFirstShipOfType( ForegroundObjectType Type ) {
		for ( int i = 0; i < this.FgPlayerUnits.Count; i++ ) {
			if ( this.FgPlayerUnits[i].UnitData.Immutable.Type != Type ) continue;
			return this.FgPlayerUnits[i];
		}
		if ( this.FgColdStorageUnits != null ) {
			for ( int i = 0; i < this.FgColdStorageUnits.Count; i++ ) {
				if ( this.FgColdStorageUnits[i].UnitData.Immutable.Type != Type ) continue;
				return this.FgColdStorageUnits[i];
			}
		}
		return null;
	}
    	
	//Utility adder for loading the provided list with entries matching
	public void AddMatchingShipsToList( List<ForegroundObject> ListToPopulate, ForegroundObjectEvaluatorDelegate Delegate ) {
		ForegroundObject toCheck;
		for ( int i = 0; i < this.FgPlayerUnits.Count; i++ ) {
			toCheck = this.FgPlayerUnits[i];
			if ( !Delegate(toCheck) ) continue;
			if ( ListToPopulate.Contains(toCheck) ) continue;
			ListToPopulate.Add(toCheck);
		}
		if ( this.FgColdStorageUnits != null ) {
			for ( int i = 0; i < this.FgColdStorageUnits.Count; i++ ) {
				toCheck = this.FgColdStorageUnits[i];
				if ( !Delegate(toCheck) ) continue;
				if ( ListToPopulate.Contains(toCheck) ) continue;
				ListToPopulate.Add(toCheck);
			}
		}
	}
}

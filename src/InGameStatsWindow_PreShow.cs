/*
 * Prepares the in-game stats window's tabs just before it is shown. It fills the player selector
 * with human players and picks the local one, resets the score-grid update markers, sets refresh
 * flags for objectives and opponent data, fills a name-sorted unit-type dropdown and loads the
 * journal list. One-shot requests set elsewhere (a unit type, a journal entry, a tab) are consumed
 * here and cleared, so each affects only the next opening. The tab switch runs last, after every
 * control has its items.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public partial class InGameStatsWindow : AbstractZenmevelWindow {
	protected override void SubclassPreShow() {
		#region Scores
		{
			Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
			List<Player> perPlayerOptions = new List<Player>();
			foreach ( Player player in Game.Instance.players ) {
				if ( !player.GetIsHumanPlayerInTheGame() )
					continue; //skip
				perPlayerOptions.Add( player );
			}
			liveDataGridPlayerSelect.SetItems( perPlayerOptions );
			liveDataGridPlayerSelect.SetSelectedItem( localPlayer );
		}
		
		gameSecondOfLastLiveDataGridUpdate = -1;
		forceUpdateOfDataGrid = false;
		PrepareForShowingScoresTab();
		#endregion
		
		#region Goals/Objectives
		{
			objectivesNeedsRefresh = true;
		}
		#endregion
		
		#region Feared Units
		{
			List<ForegroundUnitType> forDropdown = new List<ForegroundUnitType>();
			foreach ( ForegroundObject obj in DatabaseContent.FgPrototypes ) {
				if ( obj == null )
					continue; //skip
				ForegroundUnitType type = obj.UnitData;
				if ( type.Immutable.IsOmittedFromReferenceComparison )
					continue; //skip; not a real object
				if ( type.Immutable.TypeName == string.Empty )
					continue; //skip, this is an error, but we don't need to fuss about it any harder than preventing it from crashing
				forDropdown.Add( type );
			}
			forDropdown.Sort( (Left, Right) => {
				if ( Left == null || Right == null )
					return 0;
				return Left.Immutable.TypeName.CompareTo( Right.Immutable.TypeName );
			} );
			
			referenceUnitTypeSelect.SetItems( forDropdown );

			// The requested type's enum value is used directly as an index into FgPrototypes, then
			// cleared.
			if ( ReferenceTabShouldUseThisTypeOnNextOpen != ForegroundObjectType.None ) {
				ForegroundObject obj = DatabaseContent.FgPrototypes[(int)ReferenceTabShouldUseThisTypeOnNextOpen];
				referenceUnitTypeSelect.SetSelectedItem( obj.UnitData );
				ReferenceTabShouldUseThisTypeOnNextOpen = ForegroundObjectType.None;
			}
			// Falls back to the command center when nothing was requested or the earlier selection
			// didn't take; the next call is a last fallback.
			if ( referenceUnitTypeSelect.GetSelectedItem() == null ) {
				referenceUnitTypeSelect.SetSelectedItem( DatabaseContent.FgPrototypes[(int)ForegroundObjectType.CityCommandCenter].UnitData );
			}
			referenceUnitTypeSelect.SetSelectionToFirstItemIfCurrentlyNull();

			referencePossibleOpponentsDataNeedsRefresh = true;
		}
		#endregion
		
		#region Journal
		journalButtonSet.SetItems( Game.Instance.JournalEntries );
		journalDisplay.SetText( string.Empty );
		// The requested entry is shown and marked viewed only if it is in the current list, but
		// the request is cleared either way.
		if ( journalToShowOnNextShow != null ) {
			if ( journalButtonSet.GetItems().Contains( journalToShowOnNextShow ) ) {
				journalDisplay.SetText( journalToShowOnNextShow.GetJournalText() );
				if ( JournalEntriesNotViewedYet.Contains( journalToShowOnNextShow ) )
					JournalEntriesNotViewedYet.Remove( journalToShowOnNextShow );
			}
			journalToShowOnNextShow = null;
		}
		#endregion
		
		#region Finalize
		// The requested tab is reset to Scores after use, so later openings start on Scores.
		if ( externallyRequestedTab != StatsWindowTab.Scores ) {
			SwitchToTab( externallyRequestedTab, true );
			externallyRequestedTab = StatsWindowTab.Scores; //always default back
		} else {
			SwitchToTab( StatsWindowTab.Scores, true );
		}
		#endregion
	}
}

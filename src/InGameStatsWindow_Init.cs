/*
 * Builds the whole in-game stats window in one pass: a strip of tab buttons, then one block of
 * controls per tab inside a unioned area, then a bottom row of shared controls, and last a sizing
 * pass. Each tab block starts with StartAddingControlsToTab, and every AddControlToCurrentTab call
 * after it files the new control under that tab until the next block starts. Most controls are
 * kept in fields, and other methods of the class fill them with text and rows. Many callbacks only
 * raise forceUpdateOfDataGrid or referencePossibleOpponentsDataNeedsRefresh, so the actual refresh
 * is left to whichever code reads those flags. The sizing pass at the end must run after
 * SetFromControls, because it reads the window Bounds and the close button's position that the
 * layout produced.
 */
using System.Collections.Generic;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
	/// <summary>
	/// Adds controls in layout order. Rows are opened with BeginRow and closed with EndRow, and a
	/// control added outside a row takes its own line. Any reordering here changes where controls
	/// appear on screen.
	/// </summary>
	protected override void SubclassInit()
	{
		#region TabButtons

		// Opens the first row of tab buttons. The loop below may close it and open a second row.
		this.BeginRow();

		// Walks every tab value up to Length, so a new enum member gets a button
		// automatically. Its label comes from "StatsWindowTab_Name_" plus the enum name, so
		// renaming a member also needs a new language key.
		for ( StatsWindowTab tab = StatsWindowTab.Scores; tab < StatsWindowTab.Length; tab++ )
		{
			// Tabs whose enum value comes before StatsMilitary go on the first row. StatsMilitary
			// and every tab after it go on a second row.
			if ( tab == StatsWindowTab.StatsMilitary )
			{
				this.EndRow();
				this.BeginRow();
			}

			//cache this off before we go into our delegate, otherwise every delegate would share the loop variable
			StatsWindowTab tabForDelegate = tab;

			// The tab's integer value is the slot index in tabButtons, so that array must hold at
			// least Length entries.
			this.tabButtons[(int)tab] = this.AddButton( 120, 26, Language.Current.GetValue( "StatsWindowTab_Name_" + tab.ToString() ), delegate
			{
				// Clicking a button switches to the tab captured for that button, not to whatever
				// value the loop variable holds at click time.
				this.SwitchToTab( tabForDelegate, false );
				
				return;
			} );
		}

		// Closes the row the loop left open, so the tab strip ends before the tab contents begin.
		this.EndRow();

		#endregion

		// Ends the tab-strip section and starts a new layout section for the tab contents.
		this.EndLayoutHorizontalSectionAndStartAnother();
		// Every tab block from here to EndUnionedArea is added inside this one area.
		this.BeginUnionedArea();

		#region ResourceFlowBreakout

		// Everything added from here up to the next StartAddingControlsToTab belongs to the
		// resource-flow tab.
		this.StartAddingControlsToTab( StatsWindowTab.ResourceFlowBreakout );
		
		// Declared at method scope, not inside a brace block, so the same variable is reused later
		// for the reference grid and each stats grid.
		ZenmevelGrid zenmevelGridForCreation;
		{
			// The 600 width is only a starting size. The sizing pass at the end resets the width
			// to the window width minus 10.
			this.resourceFlowBreakoutGrid = zenmevelGridForCreation = this.AddZenmevelGrid( 600, 350 );
			this.AddControlToCurrentTab( zenmevelGridForCreation );
			// Clicks and mouseovers on data rows go through these two grid-wide handlers. Only the
			// header cells below set their own per-cell click delegate.
			this.resourceFlowBreakoutGrid.OverallClickDelegate = this.ResourceFlowsGridOverallClickHandler;
			this.resourceFlowBreakoutGrid.OverallMouseoverDelegate = this.ResourceFlowsGridOverallMouseoverHandler;
			
			// Each column has equal minimum and maximum widths, so its width is fixed. The five
			// columns total 300+135+135+70+100 = 740 px, one for each header cell below.
			ZenmevelGridColumnDefinition columnForCreation;
			#region columns
			{
				columnForCreation = this.resourceFlowBreakoutGrid.AddColumn();
				columnForCreation.MinimumWidth = 300;
				columnForCreation.MaximumWidth = 300;

				columnForCreation = this.resourceFlowBreakoutGrid.AddColumn();
				columnForCreation.MinimumWidth = 135;
				columnForCreation.MaximumWidth = 135;

				columnForCreation = this.resourceFlowBreakoutGrid.AddColumn();
				columnForCreation.MinimumWidth = 135;
				columnForCreation.MaximumWidth = 135;

				columnForCreation = this.resourceFlowBreakoutGrid.AddColumn();
				columnForCreation.MinimumWidth = 70;
				columnForCreation.MaximumWidth = 70;

				columnForCreation = this.resourceFlowBreakoutGrid.AddColumn();
				columnForCreation.MinimumWidth = 100;
				columnForCreation.MaximumWidth = 100;
			}
			#endregion

			#region header
			ZenmevelGridRow rowForCreation;
			ZenmevelGridCell cellForCreation;
			{
				// The header row may grow from 20 to 60 px tall.
				rowForCreation = this.resourceFlowBreakoutGrid.AddRow();
				rowForCreation.MinimumHeight = 20;
				rowForCreation.MaximumHeight = 60;

				// Each header click hands UpdateComparerList the ascending and descending comparer
				// for its own column, so both sort directions are available for that column.
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ResourceFlowBreakoutGrid_Header_ForegroundObject" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_ForegroundObjectShortName_Ascending ),
						new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_ForegroundObjectShortName_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ResourceFlowBreakoutGrid_Header_Planet" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_PlanetName_Ascending ),
						new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_PlanetName_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ResourceFlowBreakoutGrid_Header_Reason" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_Reason_Ascending ),
						new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_Reason_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ResourceFlowBreakoutGrid_Header_MetalRate" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_MetalRate_Ascending ),
						new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_MetalRate_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ResourceFlowBreakoutGrid_Header_EnergyRate" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_EnergyRate_Ascending ),
						new ResourceFlowBreakoutLineItemComparer( ResourceFlowBreakoutLineItem.CompareBy_EnergyRate_Descending ) );
					
					return;
				};
			}
			#endregion
			
			ZenmevelToggle toggleForCreation;
			{
				// The toggle callback does not rebuild the grid. It only raises
				// forceUpdateOfDataGrid so the next grid update picks up the new mode.
				this.resourceFlowBreakoutSummaryModeToggle = toggleForCreation = this.AddToggle( 300, 26, Language.Current.GetValue( "resourceFlowBreakoutSummaryModeToggle" ), delegate( bool newValue )
				{
					this.forceUpdateOfDataGrid = true;
					
					return true;
				} );
				this.AddControlToCurrentTab( toggleForCreation );
				// Adds a normal-priority tooltip line while the pointer is over the toggle.
				this.resourceFlowBreakoutSummaryModeToggle.SetMouseoverDelegate( delegate
				{
					ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("resourceFlowBreakoutSummaryModeToggle_Tooltip"), TooltipLinePriorityType.Normal );
				} );
			}
		}
		#endregion

		#region Galaxy
		{
			// The galaxy tab holds a single 900x400 label that starts empty. Its text is set
			// elsewhere through galaxyStatsLabel.
			this.StartAddingControlsToTab( StatsWindowTab.GalaxyStats );
			
			ZenmevelLabel labelForCreation;
			{
				this.galaxyStatsLabel = labelForCreation = this.AddLabel( 900, 400, string.Empty );
				this.AddControlToCurrentTab( labelForCreation );
			}
		}
		#endregion

		#region Scores
		{
			// The eight header widths (250, 100, 100, 60, 50, 100, 100, 370) match the per-player
			// controls in each row below. The empty seventh header sits above the switch-UI
			// buttons.
			this.StartAddingControlsToTab( StatsWindowTab.Scores );
			
			this.BeginRow();
			this.AddControlToCurrentTab( this.AddLabel(250, 20, Language.Current.GetValue("Scores_Header_PlayerName")));
			this.AddControlToCurrentTab( this.AddLabel(100, 20, Language.Current.GetValue("Scores_Header_Score")));
			this.AddControlToCurrentTab( this.AddLabel(100, 20, Language.Current.GetValue("Scores_Header_Score_Raw")));
			this.AddControlToCurrentTab( this.AddLabel(60, 20, Language.Current.GetValue("Scores_Header_Color")));
			this.AddControlToCurrentTab( this.AddLabel(50, 20, Language.Current.GetValue("Scores_Header_FPS")));
			this.AddControlToCurrentTab( this.AddLabel(100, 20, Language.Current.GetValue("Scores_Header_CurrentlyViewing")));
			this.AddControlToCurrentTab( this.AddLabel(100, 20, string.Empty));
			this.AddControlToCurrentTab( this.AddLabel(370, 20, Language.Current.GetValue("Scores_Header_Status")));
			this.EndRow();

			ZenmevelLabel labelForCreation;
			// Builds ten fixed rows, one for each player slot. Each row appends to eight parallel
			// lists at the same position. So list index, row index and the index the buttons use
			// into Game.Instance.players are all the same number.
			for ( int index = 0; index < 10; index++ )
			{
				this.BeginRow();

				//player name
				labelForCreation = this.AddLabel(250, index < 8 ? 20 : 30, string.Empty );
				this.AddControlToCurrentTab( labelForCreation );
				this.scoresPlayerNameLabels.Add( labelForCreation );

				//score
				labelForCreation = this.AddLabel( 100, 20, string.Empty );
				this.AddControlToCurrentTab( labelForCreation );
				this.scoresPlayerScoreLabels.Add( labelForCreation );
				
				//score_raw
				labelForCreation = this.AddLabel( 100, 20, string.Empty );
				this.AddControlToCurrentTab( labelForCreation );
				this.scoresPlayerScoreRawLabels.Add( labelForCreation );

				//color
				labelForCreation = this.AddLabel( 60, 20, string.Empty );
				this.AddControlToCurrentTab( labelForCreation );
				this.scoresPlayerColorLabels.Add( labelForCreation );

				//fps
				labelForCreation = this.AddLabel( 50, 20, string.Empty );
				this.AddControlToCurrentTab( labelForCreation );
				this.scoresPlayerFPSLabels.Add( labelForCreation );

				ZenmevelButton buttonForCreation;
				// Copied for the same reason as tabForDelegate, so each row's buttons keep their
				// own index.
				int indexForDelegate = index;
				//currently viewing
				buttonForCreation = this.AddButton( 100, 20, string.Empty, delegate
				{
					// The player is looked up at click time, so Game.Instance.players must have an
					// entry at this row's index when the button is pressed.
					Player player = Game.Instance.players[indexForDelegate];
						
					//just switch to galaxy
					if ( player.SyncedLocalDataSim.PlanetNumber == -10 )
					{
						// In the galaxy-view branch the view is toggled only when it is not
						// already on, so this click never flips the user back out of galaxy view.
						if ( !Game.Instance.ShowGalaxyView )
							Game.Instance.SwitchBetweenPlanetAndGalaxyView();
					}
					else
					{
						// Any other planet number must fall in 0 to planets.Count - 1. For
						// example, with 80 planets the values -1 and 80 are both rejected, and the
						// click does nothing.
						int planetNumber = player.SyncedLocalDataSim.PlanetNumber;
						if ( planetNumber >= 0 && planetNumber < Game.Instance.planets.Count )
						{
							// Even a valid index does nothing unless the planet is not an obstacle
							// and KnownToHumans returns true.
							Planet planet = Game.Instance.planets[ planetNumber ];
							//for all of these, need to check that we can currently see it
							if ( !planet.IsObstacle && planet.KnownToHumans() )
							{
								//we're done, we can switch to this planet - need to set all of these, or it screws up our x/y pan etc
								Game.Instance.SetCurrentPlanet( planet, true );
								// After the planet is set, the viewer's synced viewport centre and
								// zoom are copied so the camera matches what that player is
								// looking at.
								Game.Instance.SetViewportCenter( player.SyncedLocalDataSim.ViewportCenterX, player.SyncedLocalDataSim.ViewportCenterY );
								Game.Instance.SetZoomWithSpeed( player.SyncedLocalDataSim.ZoomLevel, true, false, Mat.Zero );

								// Galaxy view is switched off last, after the planet and camera
								// are already in place.
								if ( Game.Instance.ShowGalaxyView )
									Game.Instance.SwitchBetweenPlanetAndGalaxyView();
							}
						}
					}
					
					return;
				} );
				this.AddControlToCurrentTab( buttonForCreation );
				this.scoresPlayerCurrentlyViewingButtons.Add( buttonForCreation );
				
				ZenmevelButton buttonForCreation2;
				//ui to player
				buttonForCreation2 = this.AddButton( 100, 20, Language.Current.GetValue( "SwitchUITo" ), delegate
				{
					// The UI switch uses the player's own Number, which is not necessarily the row
					// index used to find the player.
					Player player = Game.Instance.players[ indexForDelegate ];
					
					// The second argument passed here is false.
					Game.Instance.SetUserInterfaceLocalPlayerNumber( player.Number, false );
					
					return;
				} );
				this.AddControlToCurrentTab( buttonForCreation2 );
				this.scoresPlayerSwitchUIToButtons.Add( buttonForCreation2 );
				
				//status
				labelForCreation = this.AddLabel(370, 20, string.Empty );
				this.AddControlToCurrentTab( labelForCreation );
				this.scoresPlayerStatusLabels.Add( labelForCreation );

				this.EndRow();
			}

			// An empty 20x30 label on its own line, separating the score rows from the game-speed
			// row.
			ZenmevelLabel tempLabel = this.AddLabel( 20, 30, string.Empty );
			this.AddControlToCurrentTab( tempLabel );

			this.BeginRow();
			// Both speed labels start empty and are filled elsewhere through gameSpeedLabel and
			// gameSpeedAnalysisLabel.
			this.gameSpeedLabel = labelForCreation = this.AddLabel(150, 20, string.Empty );
			this.AddControlToCurrentTab( labelForCreation );
			this.gameSpeedAnalysisLabel = labelForCreation = this.AddLabel(550, 20, string.Empty );
			this.AddControlToCurrentTab( labelForCreation );
			this.EndRow();

			this.performanceModeLabel = labelForCreation = this.AddLabel(700, 20, string.Empty );
			this.AddControlToCurrentTab( labelForCreation );

			this.BeginRow();
			
			// The dropdown is given no change callback, so picking a mode has no effect until
			// Apply is pressed. Each entry shows its Text.
			this.AddControlToCurrentTab(this.performanceModeSelect = this.AddSingleSelect<PerformanceModeData>(300, 26,
				PerformanceModeData.List, null, delegate(PerformanceModeData Item, bool IsForExpandedList)
			{
				return Item.Text;
			}));
			this.performanceModeSelect.SetItemMouseoverDelegate(delegate(PerformanceModeData Item)
			{
				// Hovering an entry shows its Description as a tooltip line with dropdown-item
				// priority.
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.Description, TooltipLinePriorityType.DropdownItem);
			});

			this.AddControlToCurrentTab(this.AddButton(150, 26, Language.Current.GetValue("Apply"),delegate ()
			{
				// Apply needs a selection that is non-null and still present in
				// PerformanceModeData.List. A command is sent only when no performance options
				// exist yet or the chosen Mode differs from the current one, so reapplying the
				// current mode sends nothing.
				var selectedItem = this.performanceModeSelect.GetSelectedItem();
				if (selectedItem != null && PerformanceModeData.List.Contains(selectedItem))
				{
					if (Game.Instance.Options.Performance == null || Game.Instance.Options.Performance.Mode != selectedItem.Mode)
					{
						// The mode change goes through the game command queue, with the mode
						// passed as an int, rather than by writing to Options directly.
						var gameCommand = GameCommand.Create(GameCommandType.ChangePerformanceProfile, false);
						gameCommand.Fill(((int)selectedItem.Mode));
						Game.Instance.RequestGameCommand(gameCommand);
					}
				}
			}));
			this.EndRow();
		}
		#endregion

		#region Objectives
		{
			this.StartAddingControlsToTab( StatsWindowTab.Objectives );

			// Clicking a line runs that line's own ClickDelegate, if it has one. IsDoubleClick is
			// ignored, so a double click runs the same action.
			this.AddControlToCurrentTab( this.objectivesTextlineSet = this.AddButtonTextlineSet( 400, 300, null, delegate( TextLine Item, bool IsDoubleClick )
				{
					if ( Item.ClickDelegate != null )
						Item.ClickDelegate();
					
					return;
				}, delegate( TextLine Item )
				{
					//this is the actual item that gets drawn - draw the text + added text on the right side, and then use the same color we do for unfilled text
					ZenmevelGUIContent outContent = ZenmevelGUIContent.GetNextFree();
					// Draws the line's DrawnText with AddedText appended, in the line's InnerColor
					// and font.
					outContent.Text = Item.DrawnText + Item.AddedText;
					outContent.TextMainColor = Item.InnerColor;
					outContent.TextFont = Item.DrawnFontType;
					return outContent;
				} ) );
			this.objectivesTextlineSet.SetItemMouseoverDelegate( delegate( TextLine Item )
			{
				// Hovering a line forwards to that line's own MouseoverDelegate, if set.
				if ( Item.MouseoverDelegate != null )
					Item.MouseoverDelegate();
			} );
			this.objectivesTextlineSet.AlwaysShowScrollbar = false;
			
			this.objectivesTextlineSet.CenterTextHorizontally = false;
			this.objectivesTextlineSet.SetGetGUIStyleForItemDelegate( delegate (TextLine Item)
			{
				// Every line uses the second custom style of the current skin, so that skin must
				// have at least two custom styles.
				return MainCameraLogic.Instance.CurrentSkin.customStyles[1];
			} );
		}
		#endregion
		
		#region Chat
		{
			this.StartAddingControlsToTab( StatsWindowTab.Chat );

			// The click handler is null, so chat lines do nothing when clicked. They are drawn the
			// same way as the objective lines.
			this.AddControlToCurrentTab( this.chatTextlineSet = this.AddButtonTextlineSet( 400, 300, null, null, delegate( TextLine Item )
				{
					//this is the actual item that gets drawn - draw the text + added text on the right side, and then use the same color we do for unfilled text
					ZenmevelGUIContent outContent = ZenmevelGUIContent.GetNextFree();
					outContent.Text = Item.DrawnText + Item.AddedText;
					outContent.TextMainColor = Item.InnerColor;
					outContent.TextFont = Item.DrawnFontType;
					return outContent;
				} ) );
			this.chatTextlineSet.AlwaysShowScrollbar = false;
			
			this.chatTextlineSet.CenterTextHorizontally = false;
			this.chatTextlineSet.SetGetGUIStyleForItemDelegate( delegate (TextLine Item)
			{
				return MainCameraLogic.Instance.CurrentSkin.customStyles[1];
			} );
			
			this.BeginRow();
			// The textbox and the Send button start in a row under the chat list. The sizing pass
			// moves them down to the close button's row.
			this.AddControlToCurrentTab( this.chatTextbox = this.AddTextbox( 500, 26, string.Empty ) );
			this.AddControlToCurrentTab( this.chatSendButton = this.AddButton( 100, 26, Language.Current.GetValue( "Send" ), delegate
				{
					this.SendChat();
					
					return;
				} ) );
			this.EndRow();
		}
		#endregion

		#region Reference

		{
			this.StartAddingControlsToTab( StatsWindowTab.Reference );

			ZenmevelGridColumnDefinition columnForCreation;
			#region control choosers
			this.BeginRow();
			this.AddControlToCurrentTab( this.AddLabel( 150, 40, Language.Current.GetValue( "Reference_referenceUnitTypeSelect" ) ) );
			// The unit-type list starts as null. Like the three filter selects below, a change
			// here only raises referencePossibleOpponentsDataNeedsRefresh.
			this.AddControlToCurrentTab( this.referenceUnitTypeSelect = this.AddSingleSelect<ForegroundUnitType>(350, 26,
				//we populate this in UpdateReferenceGrid
				null, delegate(ForegroundUnitType PreviousSelectedItem, ForegroundUnitType NewSelectedItem)
				{
					//the results will come asynchronously on another thread
					this.referencePossibleOpponentsDataNeedsRefresh = true;
				}, delegate(ForegroundUnitType Item, bool IsForExpandedList)
				{
					// Units that use ship cap get the effective cap in brackets, for example
					// "TypeName (12)", but only under the CapVsOne or CapVsCap comparison. This
					// delegate reads referenceComparisonTypeSelect, which is assigned further
					// down, so labels can only be built once that select exists.
					if ( Item.Immutable.UsesShipCap )
					{
						switch ( this.referenceComparisonTypeSelect.GetSelectedItem() )
						{
							case ReferenceComparisonType.CapVsOne:
							case ReferenceComparisonType.CapVsCap:
								return Item.Immutable.TypeName + " (" + Item.GetEffectiveShipCap( null, true ) + ")";
							default:
								break;
						}
					}

					return Item.Immutable.TypeName;
				} ) );
			this.referenceUnitTypeSelect.AllowTextFiltering = true;
			this.referenceUnitTypeSelect.SetItemMouseoverDelegate(delegate(ForegroundUnitType Item)
			{
				//this is where we could fake up a shadow version based on the current LPPlayer
				Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
				// The detail window shows the local UI player's own copy of the unit type when it
				// exists, looked up by the type's integer value. Otherwise it falls back to the
				// shared item from the list.
				if ( player.UnitTypes[ (int)Item.Immutable.Type ] != null )
					BuyTypeDetailWindow.Instance.Show( player.UnitTypes[ (int)Item.Immutable.Type ], true );
				else
					BuyTypeDetailWindow.Instance.Show( Item, true );
			});
			// Limits the expanded dropdown to the upper half of the screen. The limit is computed
			// once, from the height at init time.
			this.referenceUnitTypeSelect.RestrictExpandedDropdownToBeAboveThisY = Game.Instance.ActualHeight / 2;

			this.AddControlToCurrentTab( this.AddLabel( 20, 20, string.Empty ) );

			// Each filter list is built from the enum values 0 up to Length, so a new member
			// shows up automatically. Its label key is the prefix plus the member name.
			List<ReferenceComparisonType> comparisonTypeOptions = new List<ReferenceComparisonType>();
			// Builds the option list from every comparison value 0 to Length - 1.
			for ( int tIx = 0; tIx < (int)ReferenceComparisonType.Length; tIx++ )
				comparisonTypeOptions.Add( (ReferenceComparisonType)tIx );
			this.AddControlToCurrentTab( this.AddLabel( 80, 40, Language.Current.GetValue( "Reference_referenceComparisonTypeSelect" ) ) );
			this.AddControlToCurrentTab( this.referenceComparisonTypeSelect = this.AddSingleSelect<ReferenceComparisonType>(200, 26,
				comparisonTypeOptions, delegate(ReferenceComparisonType PreviousSelectedItem, ReferenceComparisonType NewSelectedItem)
				{
					//the results will come asynchronously on another thread
					this.referencePossibleOpponentsDataNeedsRefresh = true;
				}, delegate(ReferenceComparisonType Item, bool IsForExpandedList)
				{
					return Language.Current.GetValue( "ReferenceComparisonType_" + Item.ToString() );
				} ) );
			// Sets the starting choices for this and the next three selects: OneVsOne, NoFilter,
			// NonWarheadCombatants and ShipsICanBuild.
			this.referenceComparisonTypeSelect.SetSelectedItem( ReferenceComparisonType.OneVsOne );
			this.EndRow();

			this.BeginRow();
			List<ReferenceMarkFilter> markReferenceOptions = new List<ReferenceMarkFilter>();
			for ( int tIx = 0; tIx < (int)ReferenceMarkFilter.Length; tIx++ )
				markReferenceOptions.Add( (ReferenceMarkFilter)tIx );
			this.AddControlToCurrentTab( this.AddLabel( 50, 40, Language.Current.GetValue( "Reference_referenceMarkFilterSelect" ) ) );
			this.AddControlToCurrentTab( this.referenceMarkFilterSelect = this.AddSingleSelect<ReferenceMarkFilter>(200, 26,
				markReferenceOptions, delegate(ReferenceMarkFilter PreviousSelectedItem, ReferenceMarkFilter NewSelectedItem)
				{
					//the results will come asynchronously on another thread
					this.referencePossibleOpponentsDataNeedsRefresh = true;
				}, delegate(ReferenceMarkFilter Item, bool IsForExpandedList)
				{
					return Language.Current.GetValue( "ReferenceMarkFilter_" + Item.ToString() );
				} ) );
			this.referenceMarkFilterSelect.SetSelectedItem( ReferenceMarkFilter.NoFilter );

			this.AddControlToCurrentTab( this.AddLabel( 20, 20, string.Empty ) );

			List<ReferenceCategoryFilter> categoryReferenceOptions = new List<ReferenceCategoryFilter>();
			for ( int tIx = 0; tIx < (int)ReferenceCategoryFilter.Length; tIx++ )
				categoryReferenceOptions.Add( (ReferenceCategoryFilter)tIx );
			this.AddControlToCurrentTab( this.AddLabel(55, 40, Language.Current.GetValue( "Reference_referenceCategoryFilterSelect" ) ) );
			this.AddControlToCurrentTab( this.referenceCategoryFilterSelect = this.AddSingleSelect<ReferenceCategoryFilter>(200, 26,
				categoryReferenceOptions, delegate(ReferenceCategoryFilter PreviousSelectedItem, ReferenceCategoryFilter NewSelectedItem )
				{
					//the results will come asynchronously on another thread
					this.referencePossibleOpponentsDataNeedsRefresh = true;
				}, delegate(ReferenceCategoryFilter Item, bool IsForExpandedList)
				{
					return Language.Current.GetValue( "ReferenceCategory_" + Item.ToString() );
				} ) );
			this.referenceCategoryFilterSelect.SetSelectedItem( ReferenceCategoryFilter.NonWarheadCombatants );

			this.AddControlToCurrentTab( this.AddLabel( 20, 20, string.Empty ) );

			List<ReferenceScopeFilter> scopeReferenceOptions = new List<ReferenceScopeFilter>();
			for ( int tIx = 0; tIx < (int)ReferenceScopeFilter.Length; tIx++ )
				scopeReferenceOptions.Add( (ReferenceScopeFilter)tIx );
			this.AddControlToCurrentTab( this.AddLabel(50, 40, Language.Current.GetValue( "Reference_referenceScopeSelect" ) ) );
			this.AddControlToCurrentTab( this.referenceScopeFilterSelect = this.AddSingleSelect<ReferenceScopeFilter>(200, 26,
				scopeReferenceOptions, delegate(ReferenceScopeFilter PreviousSelectedItem, ReferenceScopeFilter NewSelectedItem)
				{
					//the results will come asynchronously on another thread
					this.referencePossibleOpponentsDataNeedsRefresh = true;
				}, delegate(ReferenceScopeFilter Item, bool IsForExpandedList)
				{
					return Language.Current.GetValue( "ReferenceScope_" + Item.ToString() );
				} ) );
			this.referenceScopeFilterSelect.SetSelectedItem( ReferenceScopeFilter.ShipsICanBuild );
			this.EndRow();
			#endregion

			#region opponent
			// Reuses the method-scope grid variable. Like the resource grid, data-row clicks and
			// mouseovers go through two grid-wide handlers.
			this.referencePossibleOpponentsGrid = zenmevelGridForCreation = this.AddZenmevelGrid( 600, 300 );
			this.AddControlToCurrentTab( zenmevelGridForCreation );
			this.referencePossibleOpponentsGrid.OverallClickDelegate = this.ReferenceGridOverallClickHandler;
			this.referencePossibleOpponentsGrid.OverallMouseoverDelegate = this.ReferenceGridOverallMouseoverHandler;

			#region columns
			{
				// The first column flexes from 160 to 300 px. Every later column flexes from 40 to
				// 135 px.
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 160;
				columnForCreation.MaximumWidth = 300;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
				columnForCreation = this.referencePossibleOpponentsGrid.AddColumn();
				columnForCreation.MinimumWidth = 40;
				columnForCreation.MaximumWidth = 135;
			}
			#endregion

			#region header
			ZenmevelGridRow rowForCreation;
			ZenmevelGridCell cellForCreation;
			{
				rowForCreation = this.referencePossibleOpponentsGrid.AddRow();
				rowForCreation.MinimumHeight = 20;
				rowForCreation.MaximumHeight = 60;

				// Every header cell passes its own ascending and descending comparer pair, the
				// same pattern as the resource-flow grid.
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleOpponentsGrid_Header_Opponent" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_Opponent_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_Opponent_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleMyGrid_Header_OpponentToMy_Multiplier" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_Multiplier_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_Multiplier_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleMyGrid_Header_OpponentToMy_ActualDamage" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ActualDamage_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ActualDamage_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleMyGrid_Header_OpponentToMy_ShotsToKill" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ShotsToKill_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_ShotsToKill_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleMyGrid_Header_OpponentToMy_SecondsToKill" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_SecondsToKill_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_OpponentToMy_SecondsToKill_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleOpponentsGrid_Header_ResultType" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_ResultType_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_ResultType_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleOpponentsGrid_Header_MyToOpponent_Multiplier" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_Multiplier_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_Multiplier_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleOpponentsGrid_Header_MyToOpponent_ActualDamage" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ActualDamage_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ActualDamage_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleOpponentsGrid_Header_MyToOpponent_ShotsToKill" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ShotsToKill_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_ShotsToKill_Descending ) );
					
					return;
				};
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "ReferencePossibleOpponentsGrid_Header_MyToOpponent_SecondsToKill" ), true );
				cellForCreation.ClickDelegate = delegate
				{
					this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_SecondsToKill_Ascending ),
						new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_MyToOpponent_SecondsToKill_Descending ) );
					
					return;
				};
				// Called once at build time with the Opponent pair, before any header click, so
				// the comparer list already holds a value when the first results arrive.
				this.UpdateComparerList( new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_Opponent_Ascending ),
					new ReferenceCombatMatchupLineItemComparer( ReferenceCombatMatchupLineItem.CompareBy_Opponent_Descending ) );
			}
			#endregion
			#endregion

			#region bottom buttons

			// An empty 20x40 label on its own line, used as vertical spacing above the export
			// button.
			this.AddControlToCurrentTab( this.AddLabel( 20, 40, string.Empty ) );
			ZenmevelButton buttonForCreation;
			this.AddControlToCurrentTab( buttonForCreation = this.AddButton(150, 26, Language.Current.GetValue("ExportBalanceStats"), delegate
			{
				// Exports balance statistics for whatever set the reference controls currently
				// select.
				this.ExportBalanceStatisticsForSelectedSet();
					
				return;
			} ) );
			buttonForCreation.SetMouseoverDelegate( delegate
			{
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ExportBalanceStats_Tooltip"), TooltipLinePriorityType.Normal );
			} );
			#endregion
		}
		#endregion

		#region Journal
		{
			this.StartAddingControlsToTab( StatsWindowTab.Journal );
			
			ZenmevelLabel labelForCreation;
			this.BeginRow();
			// Clicking an entry shows its text in journalDisplay and removes the entry from
			// JournalEntriesNotViewedYet. Clicking an entry already removed leaves that set
			// unchanged.
			this.AddControlToCurrentTab( this.journalButtonSet = this.AddButtonSet<JournalEntry>(250, 200, 26, null, delegate( JournalEntry Item, bool IsDoubleClick )
				{
					this.journalDisplay.SetText( Item.GetJournalText() );

					if ( JournalEntriesNotViewedYet.Contains( Item ) )
						JournalEntriesNotViewedYet.Remove( Item );
					
					return;
				}, delegate( JournalEntry Item )
				{
					//hackily handle the question titles
					string text = Item.GetJournalShortTitle();
					// Any short title starting with that prefix is replaced with one localized
					// string, so all such entries show the same label in the list.
					if ( text.StartsWith( "(Beta Duplicate" ) )
						text = Language.Current.GetValue( "BetaDuplicateJournalEntryPrefixForShortTitle" );

					return ZenmevelGUIContent.GetNextFree( text );
				} ) );
			this.journalButtonSet.SetItemMouseoverDelegate( delegate( JournalEntry Item )
			{
				// Hovering an entry shows its long title as a tooltip.
				ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.GetJournalLongTitle(), TooltipLinePriorityType.Normal );
			} );
			this.AddControlToCurrentTab( this.AddLabel( 20, 20, string.Empty ) );
			this.AddControlToCurrentTab( this.journalDisplay = labelForCreation = this.AddLabel( 200, 200, string.Empty ) );
			// Scrolling is turned on because the display is only 200x200 here. Its final size is
			// set in the sizing pass.
			this.journalDisplay.UseScrolling = true;
			this.EndRow();
		}
		#endregion

		#region StatsMilitary
		{
			this.StartAddingControlsToTab( StatsWindowTab.StatsMilitary );
			
			ZenmevelGridColumnDefinition columnForCreation;
			this.statsMilitaryGrid = zenmevelGridForCreation = this.AddZenmevelGrid( 600, 350 );
			this.AddControlToCurrentTab( zenmevelGridForCreation );

			#region columns
			// Makes 22 columns, each 20 to 120 px wide, one for each of the 22 header cells below.
			for ( int index = 0; index < 22; index++ )
			{
				columnForCreation = this.statsMilitaryGrid.AddColumn();
				columnForCreation.MinimumWidth = 20;
				columnForCreation.MaximumWidth = 120;
			}
			#endregion

			#region header
			ZenmevelGridRow rowForCreation;
			ZenmevelGridCell cellForCreation;
			{
				rowForCreation = this.statsMilitaryGrid.AddRow();
				rowForCreation.MinimumHeight = 20;
				rowForCreation.MaximumHeight = 60;
				
				// The header has ten single-stat cells, then three groups of four cells. Each
				// group is an empty spacer, a group title, then Killed and Lost. Those two start
				// with a newline so they sit one line lower, under the group title, which the 60
				// px maximum row height allows.
				cellForCreation = rowForCreation.AddCell( Language.StatPlayer, true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatKillToLoss" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNKilled" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNLost" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNBuilt" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatPSurviving" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNScrap" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNGiven" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNReceived" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNReclaimed" ), true );
				
				cellForCreation = rowForCreation.AddCell( string.Empty, true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatMilitaryB" ), true );
				cellForCreation = rowForCreation.AddCell( '\n' + Language.Current.GetValue( "StatKilled" ), true );
				cellForCreation = rowForCreation.AddCell( '\n' + Language.Current.GetValue( "StatLost" ), true );
				
				cellForCreation = rowForCreation.AddCell( string.Empty, true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatDefensiveB" ), true );
				cellForCreation = rowForCreation.AddCell( '\n' + Language.Current.GetValue( "StatKilled" ), true );
				cellForCreation = rowForCreation.AddCell( '\n' + Language.Current.GetValue( "StatLost" ), true );
				
				cellForCreation = rowForCreation.AddCell( string.Empty, true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatEconomicB" ), true );
				cellForCreation = rowForCreation.AddCell( '\n' + Language.Current.GetValue( "StatKilled" ), true );
				cellForCreation = rowForCreation.AddCell( '\n' + Language.Current.GetValue( "StatLost" ), true );
			}
			#endregion
		}
		#endregion

		#region StatsEconomy
		{
			this.StartAddingControlsToTab( StatsWindowTab.StatsEconomy );
			
			ZenmevelGridColumnDefinition columnForCreation;
			this.statsEconomyGrid = zenmevelGridForCreation = this.AddZenmevelGrid( 600, 350 );
			this.AddControlToCurrentTab( zenmevelGridForCreation );

			#region columns
			// Makes 17 columns, each 20 to 120 px wide.
			for ( int index = 0; index < 17; index++ )
			{
				columnForCreation = this.statsEconomyGrid.AddColumn();
				columnForCreation.MinimumWidth = 20;
				columnForCreation.MaximumWidth = 120;
			}
			#endregion

			#region header
			ZenmevelGridRow rowForCreation;
			ZenmevelGridCell cellForCreation;
			{
				rowForCreation = this.statsEconomyGrid.AddRow();
				rowForCreation.MinimumHeight = 20;
				rowForCreation.MaximumHeight = 60;
				
				// The header has a player cell, a five-cell metal group, an empty spacer, then a
				// five-cell knowledge group.
				cellForCreation = rowForCreation.AddCell( Language.StatPlayer, true );

				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatMetalI" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatOut" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNet" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatBest" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatProducers" ), true );
				
				cellForCreation = rowForCreation.AddCell( string.Empty, true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatKnowledgeI" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatOut" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatNet" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatBest" ), true );
			}
			#endregion
		}
		#endregion

		#region StatsTechnology
		{
			this.StartAddingControlsToTab( StatsWindowTab.StatsTechnology );
			
			ZenmevelGridColumnDefinition columnForCreation;
			this.statsTechnologyGrid = zenmevelGridForCreation = this.AddZenmevelGrid( 600, 350 );
			this.AddControlToCurrentTab( zenmevelGridForCreation );

			#region columns
			// Makes 9 columns: one tech-name column plus eight more.
			for ( int index = 0; index < 9; index++ )
			{
				columnForCreation = this.statsTechnologyGrid.AddColumn();
				columnForCreation.MinimumWidth = 20;
				columnForCreation.MaximumWidth = 120;
			}
			#endregion

			#region header
			ZenmevelGridRow rowForCreation;
			ZenmevelGridCell cellForCreation;
			{
				rowForCreation = this.statsTechnologyGrid.AddRow();
				rowForCreation.MinimumHeight = 20;
				rowForCreation.MaximumHeight = 60;
				
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatTech" ), true );
				// Adds eight header cells, for indices 0 to 7, left blank here.
				for ( int playerIndex = 0; playerIndex < 8; playerIndex++ )
				{
					cellForCreation = rowForCreation.AddCell( string.Empty, true );
				}
			}
			#endregion
		}
		#endregion

		#region StatsShipsByPlayer
		{
			this.StartAddingControlsToTab( StatsWindowTab.StatsShipsByPlayer );
			
			ZenmevelGridColumnDefinition columnForCreation;
			this.statsShipsByPlayerGrid = zenmevelGridForCreation = this.AddZenmevelGrid( 600, 350 );
			this.AddControlToCurrentTab( zenmevelGridForCreation );

			#region columns
			// Five columns, matching the five header cells below.
			for ( int index = 0; index < 5; index++ )
			{
				columnForCreation = this.statsShipsByPlayerGrid.AddColumn();
				columnForCreation.MinimumWidth = 20;
				columnForCreation.MaximumWidth = 120;
			}
			#endregion

			#region header
			ZenmevelGridRow rowForCreation;
			ZenmevelGridCell cellForCreation;
			{
				rowForCreation = this.statsShipsByPlayerGrid.AddRow();
				rowForCreation.MinimumHeight = 20;
				rowForCreation.MaximumHeight = 60;
				
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatShip" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatBuilt" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatKilled" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatLost" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatKillsMadeBy" ), true );
			}
			#endregion
		}
		#endregion

		#region StatsTypesByPlayer
		{
			this.StartAddingControlsToTab( StatsWindowTab.StatsTypesByPlayer );
			
			ZenmevelGridColumnDefinition columnForCreation;
			this.statsTypesByPlayerGrid = zenmevelGridForCreation = this.AddZenmevelGrid( 600, 350 );
			this.AddControlToCurrentTab( zenmevelGridForCreation );

			#region columns
			// Five columns, matching the five header cells below, the same layout as the
			// ships-by-player grid.
			for ( int index = 0; index < 5; index++ )
			{
				columnForCreation = this.statsTypesByPlayerGrid.AddColumn();
				columnForCreation.MinimumWidth = 20;
				columnForCreation.MaximumWidth = 120;
			}
			#endregion

			#region header
			ZenmevelGridRow rowForCreation;
			ZenmevelGridCell cellForCreation;
			{
				rowForCreation = this.statsTypesByPlayerGrid.AddRow();
				rowForCreation.MinimumHeight = 20;
				rowForCreation.MaximumHeight = 60;
				
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatType" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatBuilt" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatKilled" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatLost" ), true );
				cellForCreation = rowForCreation.AddCell( Language.Current.GetValue( "StatKillsMadeBy" ), true );
			}
			#endregion
		}
		#endregion

		// Closes the area opened before the tab blocks. Controls added after this are not passed
		// to AddControlToCurrentTab.
		this.EndUnionedArea();
		
		ZenmevelButton closeButton;
		#region Live data stuff
		{
			this.BeginRow();
			
			//base controls - player chooser and reference paging
			this.liveDataGridPlayerLabel = this.AddLabel( 200, 20, Language.Current.GetValue( "StatsWindow_liveDataGridPlayerLabel" ) );
			// The player chooser starts with no items. A change only raises forceUpdateOfDataGrid,
			// and the grid refresh happens elsewhere.
			this.liveDataGridPlayerSelect = this.AddSingleSelect( 250, 26, null, delegate(Player PreviousSelectedItem, Player NewSelectedItem)
			{
				//the results will come asynchronously on another thread
				this.forceUpdateOfDataGrid = true;
			}, delegate(Player Item, bool IsForExpandedList)
			{
				return Item.Name;
			});
			
			this.AddLabel( 20, 20, string.Empty );
			// The page only goes down while it is above 0, so on page 0 it stays at 0.
			// UpdatePagingAfterPageChange still runs either way.
			this.previousReferencePageButton = this.AddButton( 30, 26, "<", delegate
			{
				Game.Instance.PlaySound( "TabChange", SoundType.Interface );
				
				if ( this.currentPageOfReferenceResults > 0 )
					this.currentPageOfReferenceResults--;

				this.UpdatePagingAfterPageChange();
				
				return;
			} );
			this.pagingDescriptionLabel = this.AddLabel( 100, 20, string.Empty );
			this.nextReferencePageButton = this.AddButton( 30, 26, ">", delegate
			{
				Game.Instance.PlaySound( "TabChange", SoundType.Interface );
				
				// The page only goes up while page + 1 is below the page count. With 3 pages, page
				// 2 stays at 2, and with 0 pages, page 0 stays at 0.
				if ( this.currentPageOfReferenceResults + 1 < this.currentNumberOfReferencePages )
					this.currentPageOfReferenceResults++;
				
				this.UpdatePagingAfterPageChange();
				
				return;
			} );
			
			closeButton = this.AddButton( 150, 26, Language.Current.GetValue( "Close" ), delegate
			{
				Game.Instance.PlaySound( "TabChange", SoundType.Interface );
				
				// Closing just stops the window being drawn from the next GUI frame on.
				this.ShouldBeDrawnNextGUIFrame = false;
				
				return;
			} );
			
			this.EndRow();
		}
		#endregion
		
		// Works out the window Bounds from the controls added above. Every sizing step below reads
		// Bounds or a control's childBounds, so it has to run after this call.
		this.SetFromControls();
		// Caps the width at 950. The close button is then pinned 2 px from the right edge, for
		// example x = 950 - 150 - 2 = 798.
		if ( this.Bounds.width > 950 )
			this.SetWidth( 950 );
		
		//set the dimensions of the quit button both horizontally for whenever the window does resize
		closeButton.childBounds.x = this.Bounds.width - closeButton.childBounds.width - 2;
		
		//set the dimensions of the grid to be the entire width of the window, which is decided above
		this.resourceFlowBreakoutGrid.SetWidth( ( int )this.Bounds.width - 10 );
		
		//objectives textlineset
		this.objectivesTextlineSet.SetWidth( ( int )this.Bounds.width - 10 );
		// Each list's height runs from its own top down to the close button's top, minus 10. For
		// example, a top of 80 and a close-button top of 500 give 410.
		this.objectivesTextlineSet.SetHeight( ( int )( closeButton.childBounds.yMin - this.objectivesTextlineSet.childBounds.yMin ) - 10 );
		
		//chat section has a textlineset and a textbox and a button
		this.chatTextlineSet.SetWidth( ( int )this.Bounds.width - 10 );
		// Uses the same formula as the objectives list, including the objectives list's top, so
		// both lists end up the same height.
		this.chatTextlineSet.SetHeight( ( int )( closeButton.childBounds.yMin - this.objectivesTextlineSet.childBounds.yMin ) - 10 );
		//sync vertical positions from their top defaults to the bottom
		this.chatTextbox.childBounds.y = closeButton.childBounds.y;
		// Only y is copied, so the textbox and Send button keep their x and line up with the close
		// button's row.
		this.chatSendButton.childBounds.y = closeButton.childBounds.y;
		
		//grid, just set the width
		this.referencePossibleOpponentsGrid.SetWidth( ( int )this.Bounds.width - 10 );
		
		// The journal display stretches from its own left edge to 10 px short of the window's
		// right edge. For example, a 950 wide window and a left edge of 290 give 650.
		this.journalDisplay.SetWidth( ( int )this.Bounds.width - this.journalDisplay.childBounds.xMin - 10 );
		this.journalDisplay.SetHeight( ( int )( closeButton.childBounds.yMin - this.journalDisplay.childBounds.yMin ) - 10 );
		// The journal list keeps its 250 width, and only its height is stretched down to the close
		// button.
		this.journalButtonSet.SetHeight( ( int )( closeButton.childBounds.yMin - this.journalButtonSet.childBounds.yMin ) - 10 );
		
		// Each stats grid is set to the window width minus 10, for example 940 when the width is
		// capped at 950.
		this.statsMilitaryGrid.SetWidth( ( int )this.Bounds.width - 10 );
		this.statsEconomyGrid.SetWidth( ( int )this.Bounds.width - 10 );
		this.statsTechnologyGrid.SetWidth( ( int )this.Bounds.width - 10 );
		this.statsShipsByPlayerGrid.SetWidth( ( int )this.Bounds.width - 10 );
		this.statsTypesByPlayerGrid.SetWidth( ( int )this.Bounds.width - 10 );
	}
}

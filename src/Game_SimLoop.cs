/*
 * Advances the game simulation by at most one process cycle per call, and returns true only when a
 * command or the turn start leaves the planet list empty, which the code treats as game over.
 * Processes that are not the host first offer a reconnect and re-ping the server while waiting on
 * a turn. With planets loaded, a queued NextTurnData is taken once the previous turn's cycles are
 * done: the shared random generator is reseeded, that turn's commands are executed, and then one
 * cycle runs. A cycle covers per-second and per-minute logic, resources, victory checks,
 * construction, and a per-planet pass over cold storage, units, other objects and feedback damage,
 * followed by deferred removals. The host, or export mode, then decides whether the next turn can
 * be built and broadcasts its '|'-separated data; every call ends by flushing queued AI traffic
 * and the main-thread task queues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Zenmevel.Universal;

using Steamworks;

	public partial class Game
	{
		/// <summary>
		/// Each call runs at most one process cycle, so the caller gets control back between
		/// cycles. The result is true only on the two empty-planet checks right after commands run;
		/// every other path falls through to the queue flushing at the end and returns false.
		/// </summary>
		private bool RunOneCycleOfSimulation()
		{
			#region Won't Run
			// Only processes that are not the game host run this block. The host builds turns
			// itself further down, so it never needs a reconnect prompt or a ping.
			if ( !this.IsGameHostNonSim )
			{
				// askedToReconnect keeps the reconnect popup and the turn ping from both firing in
				// the same call; while the popup is being offered, no ping is sent.
				bool askedToReconnect = false;
				if (DisconnectedFromServer)
				{
					// LastTriedReconnect throttles the prompt by wall-clock time. It is shown at
					// most once per 60 seconds, and only when neither the in-game menu nor the
					// settings menu is about to be drawn, so it never opens on top of them.
					TimeSpan timeSince = DateTime.Now - LastTriedReconnect;
					if (timeSince.TotalSeconds > 60 && !InGameMenu.Instance.ShouldBeDrawnNextGUIFrame && !SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame )
					{//a minute since last try
						// The time is stamped before the popup is shown, so even if the player
						// declines, the next prompt still waits a full minute.
						LastTriedReconnect = DateTime.Now;
						// Accepting calls TryReconnect on the network client; the decline callback
						// is null, so declining only closes the popup.
						ConfirmPopup.Instance.Show( Language.Current.GetValue( "Reconnect" ), NetworkClientWrapper.Instance.TryReconnect, null );
						askedToReconnect = true;
					}
				}
				//Only during WaitingOnNextTurn
				if (!askedToReconnect && this.WaitingOnNextTurn)
				{
					// The wait is measured in wall-clock time from LastTurnEnd, so it does not
					// depend on game speed or on how many cycles have run.
					DateTime rightNow = DateTime.Now;
					TimeSpan difference = rightNow.Subtract( LastTurnEnd );
					if (difference.TotalSeconds >= 3) //Ask the server where we are every 3 seconds.  
					{//This is necessary in case a message back from the server gets lost, but the client still thinks it's waiting
						// LastTurnEnd is set only when the waiting state begins, not after each
						// ping. Once 3 seconds have passed, every further call pings again until a
						// turn arrives and the waiting flag is cleared.
						PingServer();
					}
				}
			}
			#endregion
			// Paused still enters here so that turns keep flowing. A turn built while paused with
			// TBS-friendly pause carries DoFullRun as false, and that skips construction and all
			// unit movement and AI below.
			if ( this.RunStatus == RunStatus.Running || this.RunStatus == RunStatus.Paused )
			{
				// An empty planet list skips the turn dequeue, the whole cycle and the
				// end-of-cycle timing. The waiting and turn-building section further down still
				// runs.
				if ( this.planets.Count > 0 ) //still say we're false when the client is basically loading
				{
					// The export check runs on every call before any turn is dequeued.
					if (this.IsExportingUnitRelativeChart)
						CheckExportUnitRelative();

					#region Run Many Commands
					//We need to keep running all simulation frames until we run out of processing time.
					if ( ProcessingTurn >= this.Turn
						 && this.NextTurns.Count > 0 )
					{
						// A new turn is taken only once ProcessingTurn has caught up with Turn,
						// meaning every cycle of the previous turn has run. NextTurns is used
						// first-in first-out, so turns are applied strictly in the order they were
						// queued.
						NextTurnData turnData = this.NextTurns[0];
						// The turn is removed before any of its commands run, so a command that
						// throws still leaves the turn dequeued.
						this.NextTurns.RemoveAt( 0 );

						// The generator is reseeded from the turn's NextRandom at the start of
						// every turn. Every machine applying the same turn therefore draws the
						// same sequence for that turn, no matter what was drawn before. On the
						// host the seed is the value written into the turn string below.
						if ( GameRandomSim == null )
							GameRandomSim = new MersenneTwister( turnData.NextRandom );
						else
							GameRandomSim.ReinitializeWithSeed( turnData.NextRandom );

						//We are starting the first cycle of this new turn
						Turn = turnData.Turn;
						// GameSecond only ever changes here, from turn data; the local cycle
						// counter further down only proposes the next value through
						// NextServerGameSecond.
						GameSecond = turnData.GameSecond;
						// ProcessCycle restarts at 0, so the cycle counting below runs exactly
						// CurrentCyclesPerTurn cycles for this turn.
						ProcessCycle = 0;
						CurrentCyclesPerTurn = turnData.CyclesPerTurn;
						// DoFullRunOnCurrentTurn gates construction and all unit movement,
						// targeting and attacks for every cycle of this turn.
						DoFullRunOnCurrentTurn = turnData.DoFullRun;
						GameSpeed = turnData.GameSpeed;
						// AddedNetworkCycles is fed back into the cycles-per-turn field when the
						// host builds the next turn string.
						AddedNetworkCycles = turnData.AddedNetwork;

						// Commands run in list order, all before the first cycle of the turn. Any
						// exception is wrapped with the command's display text and rethrown, which
						// aborts this call.
						foreach ( GameCommand command in turnData.TurnCommands )
						{
							// Each enabled log appends one line per command, with the command text
							// and Turn, ProcessingTurn, GameSecond and ProcessCycle separated by
							// colons, so runs on different machines can be lined up entry by
							// entry.
							if (DESYNC_LOG)
								Configuration.WriteToErrorFile("desync.txt", "Desync", "C:" + command.GetStringForDisplay() + ":" + this.Turn + ":" + this.ProcessingTurn + ":" + this.GameSecond + ":" + this.ProcessCycle);

							if (COMMAND_LOG)
								Configuration.WriteToErrorFile("CommandLog.txt", "Command Log", "C:" + command.GetStringForDisplay() + ":" + this.Turn + ":" + command.GetStringForDisplay() + ":" + this.Turn + ":" + this.ProcessingTurn + ":" + this.GameSecond + ":" + this.ProcessCycle);

							#region Commands Error Check
							try
							{
								command.Execute();
								// A command can end the game by emptying the planet list.
								// Returning at once stops the remaining commands and the cycle
								// from running against an empty map.
								if ( planets.Count == 0 ) //game over
									return true;
							}
							catch ( Exception e )
							{
								// The new exception carries the original only as text in its
								// message, not as InnerException, so the original type and stack
								// survive only inside that string.
								throw new Exception( "Game Command Text:" + command.GetStringForDisplay() + "\n" + e.ToString() ); //I want the command text, so rethrowing the exception here
							}
							#endregion
						}
						if ( planets.Count == 0 ) //game over
							return true;

						// The host's completion check further down waits until every human
						// player's LastStartedTurn matches Turn before it builds the next turn.
						SendTurnStarting(this.Turn, false);
						
						// missingTurnCount counts calls that were caught up but found no queued
						// turn. Its peak is kept in maxMissingTurnCount before the streak is
						// reset, now that a turn has arrived.
						if (missingTurnCount > maxMissingTurnCount)
							maxMissingTurnCount = missingTurnCount;
						missingTurnCount = 0;
						// ConsecutiveTurnCount is still zero on the first turn handled here,
						// because it is incremented just after. Autosave timing then starts from
						// the current second. Setting LastAchievementsGameSecond to -57 makes the
						// 60-second achievement check below first fire at GameSecond 3, since 3 -
						// (-57) = 60.
						if (ConsecutiveTurnCount == 0)
						{
							LastAutoSaveGameSecond = GameSecond;
							LastAchievementsGameSecond = -57;
							this.PlaySound("StartGame", SoundType.Interface);
						}
						ConsecutiveTurnCount++;
						// Autosaves are made only by the host, outside export mode, and only with
						// a positive interval in minutes. Example: an AutosaveInterval of 10 saves
						// once GameSecond is at least 600 past the last save. The save goes out as
						// a DoAutosave game command, so it runs through the normal command stream
						// rather than directly here.
						if (GameSettings.AutosaveInterval > 0 && 
							IsExportingUnitRelativeChart == false && 
							IsGameHostNonSim == true && 
							GameSecond - LastAutoSaveGameSecond >= GameSettings.AutosaveInterval * 60)
						{
							// The stamp is updated when the request is made, not when the save
							// completes, so a slow save does not trigger another request on the
							// next turn.
							LastAutoSaveGameSecond = GameSecond;
							GameCommand doSave = GameCommand.Create(GameCommandType.DoAutosave, false);
							doSave.Fill(0);
							Instance.RequestGameCommand(doSave);

							// The chat text is the local player number, a '|', then the localized
							// message wrapped around the game time. The time is a TimeSpan of
							// GameSecond seconds, so 3725 seconds prints as 01:02:05.
							SendIngameChat(Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) + "|" 
								+ Language.Current.GetValue("Autosaving1") + new TimeSpan(0, 0, GameSecond) + Language.Current.GetValue("Autosaving2"), true);
						}

						// Achievements are checked at most once every 60 game seconds, measured
						// from the last check.
						if (GameSecond - LastAchievementsGameSecond >= 60)
						{
							LastAchievementsGameSecond = GameSecond;
							Achievement.CheckAllIngameCompletion();
						}
					}
					else if (ProcessingTurn >= this.Turn)
					{
						// Caught up with nothing queued: the next turn has not arrived yet, so
						// this call counts as one miss in the current streak.
						this.missingTurnCount++;
					}
					#endregion
					// ProcessingTurn trails Turn by one while a turn still has cycles to run.
					// Because the dequeue above raises Turn, a turn that has just arrived starts
					// its first cycle in the same call.
					if ( ProcessingTurn < this.Turn ) //Make sure we check right after the last command if we have a new turn to run
					{
						#region Start of a New Simulation Turn

						if ( !IsExportingUnitRelativeChart )
						{
							// swProcessing times this single cycle and is stopped near the end of
							// the cycle to give LastProcessCycleMS. Export mode skips all of this
							// timing.
							this.swProcessing.Reset();
							this.swProcessing.Start();
						}

						// Any call that runs a cycle hides the connection status window.
						if ( ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
							ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;

						#region SP FPS
						// On the host, during full-run turns, each cycle adds to
						// GameSecondCycleCountNonSim. When it reaches CyclesPerSecond, the count
						// is reduced by that amount and the next turn is asked to carry GameSecond
						// + 1. Example: at 10 cycles per second the tenth cycle subtracts 10 and
						// sets NextServerGameSecond; any leftover carries over to the next second.
						if (this.IsGameHostNonSim && this.DoFullRunOnCurrentTurn)
						{
							//Simulated FPS
							GameSecondCycleCountNonSim++;
							int cyclesPerSecond = this.Options.Performance.CyclesPerSecond;
							if (this.GameSecondCycleCountNonSim >= cyclesPerSecond)
							{ //every cycles per game second, we increment the seconds
								this.GameSecondCycleCountNonSim -= cyclesPerSecond;
								NextServerGameSecond = this.GameSecond + 1;
							}

							// The tutorial advances only on the host and only during full-run
							// turns.
							if (this.CurrentTutorial != null)
								CurrentTutorial.Process();
						}
						#endregion

						#region Current Turn Updates
						// ProcessCycle is incremented on every cycle, but ProcessingTurn moves
						// only on the last one. Example with CurrentCyclesPerTurn 4: ProcessCycle
						// before the increment runs 0, 1, 2, 3, and after it 1 to 4. The fourth
						// cycle takes the else branch and advances ProcessingTurn, so the turn has
						// exactly four cycles.
						if ( ProcessCycle < this.CurrentCyclesPerTurn - 1 )
						{
							#region Not last Process cycle on current chart
							// Once per turn, on its first cycle, both turn stopwatches are read,
							// their peaks kept and both restarted. The per-cycle totals added at
							// the end of each cycle are then averaged over the turn.
							// CurrentCyclesPerTurn must be positive here, since both averages
							// divide by it.
							if ( ProcessCycle == 0 && !IsExportingUnitRelativeChart )
							{	
								this.turnSWPart.Stop();
								this.turnSWFull.Stop();
								this.LastTurnPartMS = (int)turnSWPart.ElapsedMilliseconds;
								this.LastTurnFullMS = (int)turnSWFull.ElapsedMilliseconds;
								if ( LastTurnPartMS > MaxTurnPartMS )
									MaxTurnPartMS = LastTurnPartMS;
								if ( LastTurnFullMS > MaxTurnFullMS )
									MaxTurnFullMS = LastTurnFullMS;
								this.turnSWPart.Reset();
								this.turnSWFull.Reset();

								// Integer division drops the remainder. Example: 50 ms spread over
								// 4 cycles gives an average of 12.
								this.AvgTurnProcessCycleMS = this.TotalTurnProcessCycleMS / this.CurrentCyclesPerTurn;
								// The debug totals on AggregateTargetting gain one average per
								// turn, so their quotient is an average of per-turn averages.
								AggregateTargetting.Debug_TotalOfAvgProcessTimes += this.AvgTurnProcessCycleMS;
								AggregateTargetting.Debug_CountOfAvgProcessTimes++;
								this.TotalTurnProcessCycleMS = 0;
								this.AvgTurnRenderMS = this.TotalTurnRenderMS / this.CurrentCyclesPerTurn;
								this.TotalTurnRenderMS = 0;

								this.turnSWPart.Start();
								this.turnSWFull.Start();
							}
							
							this.ProcessCycle++;
							#endregion
						}
						else
						{
							#region Last cycle of current chart
							//move on to the next turn
							this.ProcessCycle++;
							// On the last cycle of the turn ProcessingTurn catches up with Turn.
							// The clamp keeps it from ever passing Turn, and that equality is what
							// lets the dequeue check at the top accept the next turn.
							this.ProcessingTurn++;
							if ( ProcessingTurn > this.Turn )
								ProcessingTurn = this.Turn;

							// Statistics and cold storage work happens on every other turn, the
							// ones that end with an even ProcessingTurn. The flag stays set for
							// all cycles until the next turn's last cycle recomputes it.
							this.IsFullStatisticsAndColdStorageTurn = this.ProcessingTurn % 2 == 0;
							#endregion
						}
						#endregion
						#region IsSimulatingFirst Turn and Game Second Stuff
						//reset this per run, and set it to true if this is the first cycle
						Options.Performance.UpdateTimesPerFrame();

						// Several cycles share one GameSecond, so only the first cycle that sees a
						// GameSecond above the last one handled gets the per-second flag. The
						// minute flag also needs GameSecond divisible by 60: 120 qualifies, 121
						// does not. If GameSecond jumps by more than one between turns, the
						// skipped seconds are not replayed.
						if ( LastGameSecondCheckedPerGameSecondEvents < GameSecond )
						{
							LastGameSecondCheckedPerGameSecondEvents = GameSecond;
							this.IsSimulatingFirstCycleOfThisGameSecond = true;
							this.IsSimulatingFirstCycleOfGameMinute = (GameSecond % 60) == 0;
						}
						else
						{
							this.IsSimulatingFirstCycleOfThisGameSecond = false;
							this.IsSimulatingFirstCycleOfGameMinute = false;
						}
						if (IsSimulatingFirstCycleOfThisGameSecond)
						{
							// This applies once, at GameSecond 1, in defender campaigns with a
							// positive divisor. The AI progression added is (10 * (d8 + d9))^2 /
							// AIPStartingDivisor, where d8 and d9 are the integer AI difficulties
							// of players[8] and players[9]. Example: difficulties 7 and 7 give
							// 140, squared 19600, divided by 4 gives 4900.
							if (GameSecond == 1 && Instance.Options.Campaign.IsDefender &&
								Instance.Options.Campaign.AIPStartingDivisor > 0)
							{
								int volume = players[8].AIDifficulty.IntValue + players[9].AIDifficulty.IntValue;
								volume *= 10;
								volume *= volume;
								volume /= Instance.Options.Campaign.AIPStartingDivisor;
								Player.IncrementAIProgression(volume, Language.Current.GetValue("AIPChangeDescription_DefenderCampaignStart"));
							}
							#region Set Player Per Second Local Data
							// Once per game second this process packs its frame rate, viewed
							// planet, viewport centre and zoom, and requests a SyncPlayerLocalData
							// command, so the data reaches every machine through the same command
							// stream. The planet number is -10 in galaxy view and -1 when there is
							// no current planet, and galaxy view sends a zero centre and a zoom of
							// Mat.One.
							PlayerSyncedLocalData localData = new PlayerSyncedLocalData();
							localData.AverageFramesPerSecond = AverageFramesPerSecond.ToString( "00.0" );
							localData.PlanetNumber = ShowGalaxyView ? -10 : LocalCurrentPlanetNonSim == null ? -1 : LocalCurrentPlanetNonSim.PlanetNumber;
							localData.ViewportCenterX = ShowGalaxyView ? 0 : ViewportCenterX;
							localData.ViewportCenterY = ShowGalaxyView ? 0 : ViewportCenterY;
							localData.ZoomLevel = ShowGalaxyView ? Mat.One : Zoom;
							GameCommand localDataCommand = GameCommand.Create( GameCommandType.SyncPlayerLocalData, false );
							localDataCommand.Fill( Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs )
								, localData.SerializeToString() );
							Instance.RequestGameCommand( localDataCommand );
							#endregion

							#region Per-Player Update Stuff
							// Every player slot is visited. TrimHeapUsageDuringPlay runs once a
							// minute for all of them, AI included, before AI players and humans
							// not in the game are skipped.
							for ( int p = 0; p < Instance.players.Length; p++ )
							{
								Player player = Instance.players[p];

								if ( IsSimulatingFirstCycleOfGameMinute ) //every minute
									player.TrimHeapUsageDuringPlay( false );
								if ( player.Type == PlayerType.AI )
									continue;

								if ( !player.GetIsHumanPlayerInTheGame() )
									continue;
								if ( player.PerPlanetSettings == null )
									continue;

								// Per-planet settings are keyed by planet index. Null entries,
								// keys outside the planet list and keys pointing at a null planet
								// are skipped, so stale settings never reach
								// PerformPerGameSecondLogic.
								foreach ( KeyValuePair<int, PlayerPlanetSettings> kv in player.PerPlanetSettings )
								{
									if ( kv.Value == null )
										continue;

									int planetID = kv.Key;

									if ( planetID < 0 || planetID >= Instance.planets.Count || Instance.planets[planetID] == null )
										continue;
									kv.Value.PerformPerGameSecondLogic( player, Instance.planets[planetID] );
								}
							}
							#endregion
							#region AIMinorFactionData
							// A minor faction's per-second logic runs only when its option slot,
							// indexed by its Type, is positive.
							for ( int i = 0; i < AIMinorFactionData.List.Count; i++ )
							{
								AIMinorFactionData AIMinorFaction = AIMinorFactionData.List[i];

								if ( Options.AIMinorFactions[(int)AIMinorFaction.Type] <= 0 )
									continue;

								AIMinorFaction.PerformPerGameSecondLogic();
							}
							#endregion
							#region AIPlotData
							// A plot runs when either the first or the second AI player has it
							// enabled; it is skipped only when both slots are zero or less.
							for ( int i = 0; i < AIPlotData.List.Count; i++ )
							{
								AIPlotData plot = AIPlotData.List[i];

								if ( Options.FirstAIPlayerPlots[(int)plot.Type] <= 0
										&& Options.SecondAIPlayerPlots[(int)plot.Type] <= 0 )
									continue;

								plot.PerformPerGameSecondLogic();
							}
							#endregion

							// These global handlers run in this fixed order, once on the first
							// cycle of each new game second, after the per-player, minor faction
							// and plot logic.
							HackingLogic.Instance.PerformPerGameSecondMainThreadLogic();
							SpecialForcesLogic.Instance.PerformPerGameSecondMainThreadLogic();
							ThreatFleetLogic.Instance.PerformPerGameSecondMainThreadLogic();
							StrategicReservesLogic.Instance.PerformPerGameSecondMainThreadLogic();
							OffroadScenarioLogic.Instance.PerformPerGameSecondLogic();
							CounterChampionDirtyTricksLogic.Instance.PerformPerGameSecondMainThreadLogic();
							SpecialLogic_CoreGameShenanigans.Instance.PerformPerGameSecondMainThreadLogic();
						}
						// Both flags stay false on turns that are not statistics turns. On
						// statistics turns the choice follows Turn % 3, while the statistics flag
						// follows ProcessingTurn % 2, so the two patterns cycle independently.
						// Example: with the flag set and Turn 9, unit sheets refresh; with Turn
						// 10, cold storage is recalculated instead.
						bool isUnitsheetRefreshing = false;
						bool isColdStorageRecalculating = false;
						if ( this.IsFullStatisticsAndColdStorageTurn )
						{
							isUnitsheetRefreshing = Turn % 3 == 0;

							isColdStorageRecalculating = !isUnitsheetRefreshing;
						}
						#endregion


						// Because ProcessCycle was already incremented above, a value of 1 marks
						// the first cycle of a turn. Waves, supply, resources, energy, throttle
						// setup and victory checks therefore run once per turn.
						if (this.ProcessCycle == 1)
						{
							#region Inbound Waves
							// The index advances only when CheckWave returns false. A true result
							// means the wave removed itself from InboundWaves, so the same index
							// now holds the next wave and must be checked again.
							for (int i = 0; i < InboundWaves.Count; )
							{
								if ( !InboundWaves[i].CheckWave() ) //auto-removes itself after three tries
									i++;
							}
							#endregion

							#region Planet Supply
							this.CalculatePlanetsSupply();
							#endregion
							#region Resources - Energy and Construction
							// Resources are handled at most once per game second:
							// LastResourceGameSecondSim trails GameSecond until this block sets
							// it. Export mode skips resources entirely.
							if ( this.LastResourceGameSecondSim < this.GameSecond && !this.IsExportingUnitRelativeChart )
							{
								// While players[0] reports no resource event yet, every player's
								// net energy and every player unit on every planet are fully
								// recalculated before the first DoResourceEvent runs.
								if ( !this.players[0].HasHadResourceEvent )
								{
									foreach ( Player player in players )
									{
										player.NetEnergy = player.CalculateNetEnergy( true );
									}
									foreach ( Planet data in this.planets )
									{
										for ( int i = 0; i < data.FgPlayerUnits.Count; i++ )
										{
											ForegroundObject fgObj = data.FgPlayerUnits[i];
											fgObj.DoRecalculations( true, true );
										}
									}
								}

								this.LastResourceGameSecondSim = this.GameSecond;
								// The extractor count from the previous second is saved and the
								// live count zeroed before any resource event runs this second.
								this.LastNumberOfHumanControlledExtractors = NumberOfHumanControlledExtractors;
								this.NumberOfHumanControlledExtractors = 0;
								foreach ( Player player in this.players )
								{
									player.DoResourceEvent();
								}
								// The last ship placement point is reset to (-1, -1) once per game
								// second.
								LastShipPlacementModePoint = ZenmevelPoint.Create( -1, -1 );

								if ( Options.AutoAIProgressAmount > 0 && 
									Options.AutoAIProgressMinutes > 0 &&
									Instance.GameSecond % 60 == 0 )
								{ //only bother checking if an option is on, and this is the start of a real GameMinute
									// A single player whose last increment is at least
									// AutoAIProgressMinutes * 60 seconds old is enough to trigger
									// one shared increment for everyone. Example: 15 minutes means
									// 900 seconds.
									bool shouldIncrement = false;
									foreach ( Player player in Instance.players )
									{
										// A stamp in the future is pulled back to the current
										// second, so that player simply restarts the interval
										// instead of never qualifying.
										if ( player.LastAutoAIProgressIncrementGameSecond
												> Instance.GameSecond )
										{
											//they somehow got a very large value for this.  save and load has to fix
											player.LastAutoAIProgressIncrementGameSecond = Instance.GameSecond;
										}
										if ( Instance.GameSecond - player.LastAutoAIProgressIncrementGameSecond
											>= 60 * Options.AutoAIProgressMinutes )
											shouldIncrement = true;
									}
									if ( shouldIncrement )
									{
										Player.ProcessAutoAIProgressionIncrement( Options.AutoAIProgressAmount );
									}
								}
							}
							#endregion
							#region Misc - AICommandCenter, NetEnergy, LoadStatus
							// This runs only on the turn's first cycle, so CalculateNetEnergy
							// always receives true here. Net energy is computed again after the
							// resource events have run.
							foreach ( Player player in Instance.players )
							{
								player.NetEnergy = player.CalculateNetEnergy( ProcessCycle == 1 );
								player.LoadStatus = string.Empty; //Load Status now has its own command that is only given from the host
							}
							#endregion
							#region Check Function Throttling Status and Check Victory Keys - and a few other misc things
							// Throttle budgets are set up here once per turn, and updated on every
							// cycle by UpdateThrottlesForNewCycle below.
							PerformanceThrottling.InitializeThrottlesForThisTurn();

							if ( !this.IsGameOver )
							{
								// Slot 0 counts surviving AI players and slot 1 surviving non-AI
								// players. The game ends when at most one of the two slots is
								// non-zero.
								int[] remainingHumans = new int[2]; //0=AI, 1=Human



								// In simple multiplanet campaigns any command station keeps a
								// player alive and the AI slot starts at one. Otherwise only home
								// command stations count, so losing every home station eliminates
								// that player.
								if ( Options.Campaign.IsSimpleMultiplanet )
								{
									remainingHumans[0]++;//pretend like the AI is still there, so the game never tries to end until the planet has a human support

									foreach ( Player player in Instance.players )
									{
										if ( player.CommandStations.Count <= 0 )
											continue;
										remainingHumans[player.Type == PlayerType.AI ? 0 : 1]++;
									}
								}
								else
								{
									foreach ( Player player in Instance.players )
									{
										if ( player.CommandStationsHome.Count <= 0 )
											continue;
										remainingHumans[player.Type == PlayerType.AI ? 0 : 1]++;
									}
								}

								// numFound is the number of sides with anything left. Example: [3,
								// 0] gives 1, so every AI player in the game wins; [0, 0] gives 0,
								// so nobody wins but the game still ends.
								int numFound = 0;
								for ( int i = 0; i < remainingHumans.Length; i++ )
								{
									if ( remainingHumans[i] > 0 )
										numFound++;
								}

								if ( numFound <= 1 )
								{
									#region Someone has won the game due to eradicating their enemies
									//now loop through and assign human victory to anyone who had a gameover condition of >0
									foreach ( Player player in Instance.players )
									{
										// Players not in the game are skipped and keep whatever
										// HasWon they had.
										if ( !player.GetIsHumanOrAIPlayerInTheGame() )
											continue;

										if ( remainingHumans[player.Type == PlayerType.AI ? 0 : 1] > 0 )
											player.HasWon = true;
										else
											player.HasWon = false;
									}
									Instance.SetIsGameOver( true );
									#endregion
								}
								else if ( Options.Campaign.MaxGameSecond <= this.GameSecond && Options.Campaign.MaxGameSecond > 0 )
								{
									if ( Options.Campaign.IsDefender )
									{
										#region Defenders won the game due to surviving the entire turn limit
										foreach ( Player player in Instance.players )
										{
											if ( !player.GetIsHumanOrAIPlayerInTheGame() )
												continue;
											player.HasWon = player.Type != PlayerType.AI;
										}
										Instance.SetIsGameOver( true );
										#endregion
									}
									else
									{
										#region Attackers won the game due to surviving the entire turn limit
										foreach ( Player player in Instance.players )
										{
											if ( !player.GetIsHumanOrAIPlayerInTheGame() )
												continue;
											player.HasWon = player.Type == PlayerType.AI;
										}
										Instance.SetIsGameOver( true );
										#endregion
									}
								}

								// This sits inside the not-yet-over block, so it can fire only on
								// the cycle that ends the game. The voice line is sent only by the
								// host, and only when the player this process shows the UI for did
								// not win.
								if ( IsGameOver && !GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).HasWon && Instance.IsGameHostNonSim )
									Instance.SendAIVoiceCommand( AIVoiceCommand.AIVictory );
							}
							#endregion
						}

						// This throttle update runs on every cycle, unlike the once-per-turn setup
						// above.
						PerformanceThrottling.UpdateThrottlesForNewCycle();

						// Holding Shift with the left mouse button down on empty space repeats
						// single-ship placement every 300 ms of wall-clock time. It applies only
						// to the default single-placement template, only when multi-place is
						// enabled, and only when the last placement was not marked red. Ctrl
						// places 5 per repeat and Alt 10, otherwise 1; Ctrl wins if both are held.
						if ( this.InputMode == InputMode.ShipPlacement )
						{
							#region Repeating Ship Placement
							if (	Instance.ShipPlacementConstructionTemplate == Instance.DefaultSinglePlacementConstructionTemplate
									&& !this.GameSettings.DisableHoldShiftToMultiPlace
									&& this.IsMouseDownLeftOnEmpty 
									&& this.ActiveKeyBinds[(int)KeyBind.Shift] 
									&& !this.LastShipPlacementModeRed )
							{
								TimeSpan timeSince = DateTime.Now - LastShipPlacementModeTime;
								if ( timeSince.TotalMilliseconds > 300 )
								{
									int mod = 1;
									if ( ActiveKeyBinds[(int)KeyBind.Ctrl] )
										mod = 5;
									else if ( ActiveKeyBinds[(int)KeyBind.Alt] )
										mod = 10;

									// The unit type comes from the first slot of the default
									// template. A null database entry or a type with
									// DisallowMultiPlace stops the repeat without placing
									// anything.
									ForegroundObjectType fgType = Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem;
									ForegroundUnitType actualType = null;
									if ( DatabaseContent.UnitTypes[(int)fgType] != null )
										actualType = DatabaseContent.UnitTypes[(int)fgType];
									if ( actualType != null && !actualType.Immutable.DisallowMultiPlace )
									{
										for ( int i = 0; i < mod; i++ )
										{
											// Each ship is requested as a PlaceNewShip command at
											// the current mouse world point. The last field is 1
											// when more than one ship is placed in the batch, and
											// the building object number is -1 when none is set.
											GameCommand command = GameCommand.Create( GameCommandType.PlaceNewShip, false );
											command.Fill( -1, this.buildingObject == null ? -1 : this.buildingObject.FGObjectNumber, (int)fgType, this.relatedPlayer, this.LocalCurrentPlanetNonSim.PlanetNumber,
												ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, 0, mod > 1 ? 1 : 0 );
											Instance.RequestGameCommand( command );
										}
										this.LastShipPlacementModeTime = DateTime.Now;
										// Shift is read again after placing. Once it is released,
										// input returns to normal and the template's first slot is
										// cleared to None.
										if ( !ActiveKeyBinds[(int)KeyBind.Shift] )
										{
											this.InputMode = InputMode.Normal;
											Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
											Instance.ShipPlacementConstructionTemplate = Instance.DefaultSinglePlacementConstructionTemplate;
										}
									}
								}
							}
							#endregion
						}
						#region Build Menu Processing

						// Construction runs only on full-run turns, in three separate passes over
						// all players: every player pre-compiles before any player builds, and
						// every player builds before any post-compiles.
						if ( DoFullRunOnCurrentTurn )
						{
							for ( int i = 0; i < players.Length; i++ )
							{
								players[i].PreCompileConstructionEventData();
							}
							for ( int i = 0; i < players.Length; i++ )
							{
								players[i].DoConstructionEvent();
							}
							for ( int i = 0; i < players.Length; i++ )
							{
								players[i].PostCompileConstructionEventData();
							}
						}
						#endregion
						#region Global AI Network Sync Setup

						// The AI sync budget is one unit per 300 ships, with a floor of 50.
						// Example: 30000 ships give 100 and 6000 give 50. A backlog of more than
						// 15000 queued unit updates sets it to 0. The budget is shared by
						// AISyncChecking in the planet pass and by the cold storage sync after it.
						int maxUnitsThisCycle = GlobalShipCount / 300;
						if ( maxUnitsThisCycle < 50 )
							maxUnitsThisCycle = 50;
						if ( AILoop.Instance.QueuedUnitUpdates.Count > 15000 ) //SO MUCH BIG LAG
							maxUnitsThisCycle = 0;

						#endregion
						#region Update Planets and check Collision Logic

						// The deferred removal lists are emptied at the start of the pass, filled
						// while planets are walked, and processed after the pass, so the planet
						// loops never remove from the lists they are iterating.
						removingFG.Clear();
						removingOther.Clear();

						if ( this.IsFullStatisticsAndColdStorageTurn )
						{
							#region Reset Per-Unitsheet Update Events
							// On statistics turns every galaxy-wide counter is zeroed so the
							// planet pass below can rebuild it from scratch.
							NumberOtherMovingObjects = 0;
							NumberAIGuardingShips = 0;
							NumberAISpecialForcesShips = 0;
							NumberAIColdStorageShips = 0;
							NumberOutstandingCollisions = 0;
							NumberAIFreeShips = 0;
							NumberAIAstroTrains = 0;
							NumberAIAstroTrainsMoving = 0;

							PlayerTotalPlanetCountSim = 0;
							EnemyAttackingPlanetCountSim = 0;
							EnemyAttackingPlanetIDsNonSim.Clear();
							EnemyAttackingCountSim = 0;
							EnemyAttackingStrengthSim = Mat.Zero;
							EnemyThreateningCountSim = 0;
							EnemyThreateningStrengthSim = Mat.Zero;
							EnemyMassiveThreateningCountSim = 0;
							EnemyMassiveThreateningStrengthSim = Mat.Zero;
							EnemySwallowedCountSim = 0;
							EnemySwallowedHealthSim = 0;
							EnemySwallowedMaxHealthSim = 0;

							// Guard-post protectors found in the previous statistics pass become
							// the Last list, and each one's current planet is marked as having had
							// a core shield generator this session. The Next list is then emptied
							// for the coming pass to refill.
							LastAIProtectingCoreAIGuardPostsSim.Clear();
							for (int i = 0; i < NextAIProtectingCoreAIGuardPostsSim.Count; i++)
							{
								ForegroundObject protector = NextAIProtectingCoreAIGuardPostsSim[i];
								LastAIProtectingCoreAIGuardPostsSim.Add(protector);
								if (protector.CurrentPlanet != null &&
									!protector.CurrentPlanet.HasEverHadCoreShieldGeneratorDuringThisSession)
									protector.CurrentPlanet.HasEverHadCoreShieldGeneratorDuringThisSession = true;
							}
							NextAIProtectingCoreAIGuardPostsSim.Clear();
							
							PlayerMilitaryStrengthSim = Mat.Zero;
							EnemyWaveCountSim = 0;
							// Final cross-planet attacks are skipped. Other cross-planet attacks
							// add their override ship count, truncated to int, and regular waves
							// add their total ships.
							foreach ( InboundWave wave in InboundWaves )
							{
								if (wave.IsFinalCPA)
									continue;
								if ( wave.IsCrossPlanetAttack )
									EnemyWaveCountSim += (int)wave.OverrideNumberOfShipsForCPA;
								else
									EnemyWaveCountSim += wave.TotalShipsInWave;
							}
							// For each non-obstacle planet, every Next strength collected in the
							// last statistics pass moves to its Last field and is reset to zero.
							// Readers therefore see complete totals from the previous pass while
							// the new pass accumulates.
							foreach ( Planet planet in Instance.planets )
							{
								if ( planet.IsObstacle )
									continue;
								planet.ClickablePresenceAlertLocaValues.Clear();
								planet.NonClickablePresenceAlertLocaValues.Clear();
								planet.AttackingShipsCountSim = 0;
								planet.AttackingShipsStrengthSim = Mat.Zero;
								planet.ThreatShipsCountSim = 0;
								planet.LastThreatShipsStrengthSim = planet.NextThreatShipsStrengthSim;
								planet.LastAIMilitaryStrengthSim = planet.NextAIMilitaryStrengthSim;
								planet.LastAINonTransportedMilitaryStrengthSim = planet.NextAINonTransportedMilitaryStrengthSim;
								planet.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = planet.NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim;
								planet.LastHumanMilitaryStrengthSim = planet.NextHumanMilitaryStrengthSim;
								planet.LastWaitingAIThreatSim = planet.NextWaitingAIThreatSim;
								planet.NextThreatShipsStrengthSim = Mat.Zero;
								planet.NextAIMilitaryStrengthSim = Mat.Zero;
								planet.NextAINonTransportedMilitaryStrengthSim = Mat.Zero;
								planet.NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = Mat.Zero;
								planet.NextHumanMilitaryStrengthSim = Mat.Zero;
								planet.NextWaitingAIThreatSim = Mat.Zero;
							}
							#endregion
						}

						#region Colt Storage Setup
						// freeMovingTime is GameSecond - 30. Units that have existed since before
						// it may be put into cold storage, and angered or alerted stamps at or
						// after it release or activate guards below. Example: at GameSecond 500
						// the mark is 470.
						int freeMovingTime = GameSecond - 30;

						bool isHumanControlled = false;
						bool isAIControlled = false;
						bool isAICorePlanet = false;
						bool isNonCoreAIControlledNonNeutral = false;

						// maxFG caps how many units per cycle, across all planets, get a cold
						// storage check. If all 200 are used, PutIntoColdStorageCycle is not
						// advanced, so the next cycle continues with the units not yet stamped.
						int maxFG = 200;

						// The highest AI difficulty and the highest effective AI progression
						// across all players set the cold storage caps. The difficulty starts at
						// FInt.OneF and the progression at 0.
						FInt aiDifficulty = FInt.OneF;
						int aiProgressionLevel = 0;

						foreach ( Player player in players )
						{
							if ( player.AIDifficulty > aiDifficulty )
								aiDifficulty = player.AIDifficulty;
							if ( player.AIProgressionLevelEffective > aiProgressionLevel )
								aiProgressionLevel = player.AIProgressionLevelEffective;
						}
						// A non-default AIShipCapAbnormalScale scales the progression first; the
						// product is truncated to int.
						if ( Options.UnitCapScale.AIShipCapAbnormalScale != Mat.One )
						{
							FInt aiShipsByNormalBehavior = Options.UnitCapScale.AIShipCapAbnormalScale * aiProgressionLevel;
							aiProgressionLevel = aiShipsByNormalBehavior.IntValue;
						}
						// Caps are the option base minus half the progression, but difficulty 8
						// and above subtract the full progression. Example with progression 120:
						// difficulty 9 gives MaxColdStorageCountNormal9 - 120, difficulty 6 gives
						// MaxColdStorageCountNormal6 - 60. Below difficulty 5 the Base options
						// apply.
						int progressionDiv2 = aiProgressionLevel / 2;

						int maxFGAIControlled = Options.UnitCapScale.MaxColdStorageCountNormalBase - progressionDiv2;
						int maxHomeCoreFGAIControlled = Options.UnitCapScale.MaxColdStorageCountHomeCoreBase - progressionDiv2;
						if ( aiDifficulty >= 10 )
						{
							maxFGAIControlled = Options.UnitCapScale.MaxColdStorageCountNormal10 - aiProgressionLevel;
							maxHomeCoreFGAIControlled = Options.UnitCapScale.MaxColdStorageCountHomeCore10 - aiProgressionLevel;
						}
						else if ( aiDifficulty >= 9 )
						{
							maxFGAIControlled = Options.UnitCapScale.MaxColdStorageCountNormal9 - aiProgressionLevel;
							maxHomeCoreFGAIControlled = Options.UnitCapScale.MaxColdStorageCountHomeCore9 - aiProgressionLevel;
						}
						else if ( aiDifficulty >= 8 )
						{
							maxFGAIControlled = Options.UnitCapScale.MaxColdStorageCountNormal8 - aiProgressionLevel;
							maxHomeCoreFGAIControlled = Options.UnitCapScale.MaxColdStorageCountHomeCore8 - aiProgressionLevel;
						}
						else if ( aiDifficulty >= 7 )
						{
							maxFGAIControlled = Options.UnitCapScale.MaxColdStorageCountNormal7 - progressionDiv2;
							maxHomeCoreFGAIControlled = Options.UnitCapScale.MaxColdStorageCountHomeCore7 - progressionDiv2;
						}
						else if ( aiDifficulty >= 6 )
						{
							maxFGAIControlled = Options.UnitCapScale.MaxColdStorageCountNormal6 - progressionDiv2;
							maxHomeCoreFGAIControlled = Options.UnitCapScale.MaxColdStorageCountHomeCore6 - progressionDiv2;
						}
						else if ( aiDifficulty >= 5 )
						{
							maxFGAIControlled = Options.UnitCapScale.MaxColdStorageCountNormal5 - progressionDiv2;
							maxHomeCoreFGAIControlled = Options.UnitCapScale.MaxColdStorageCountHomeCore5 - progressionDiv2;
						}

						#region Barracks Stuff
						// The barracks cursor is cleared once more than five game seconds pass
						// without a barracks. Since a barracks needs a planet numbered above the
						// cursor, this lets the scan start again from the lowest planet.
						if ( LastBarracksGameSecondSim < GameSecond - 5
							&& LastBarracksPlanetIndexSim >= 0 
							)
						{
							LastBarracksPlanetIndexSim = -1;
						}
						#endregion
						#endregion


						// At most two cold stored units per cycle, across all planets, may be
						// flagged through their collision check.
						int maxToBeDeactivated = 2;

						// The offset of the current AI sync cycle from LAYER_NORMAL, passed to
						// each unit's AISyncChecking.
						int layerOffset = this.CurrentAISyncCycleNonSim - LAYER_NORMAL;

						// ProcessCycle has already been incremented, so this is true on the last
						// two cycles of the turn. Example with 4 cycles per turn: the cycles where
						// ProcessCycle is 3 and 4.
						bool ShouldRecalculateFGObj = ProcessCycle >= this.CurrentCyclesPerTurn - 1;
						// This is set back to true for every planet that takes the
						// all-cold-storage branch, and cleared only when a barracks absorbs units
						// there.
						bool ShouldRunCollision = true;

						// Every planet is visited, obstacles included; obstacle planets skip only
						// the setup block.
						for ( int p = 0; p < planets.Count; p++ )
						{
							Planet planet = planets[p];

							if ( planet.IsObstacle == false )
							{
								#region Per-Planet Setup
								// Per-second and per-minute upkeep runs only on non-obstacle
								// planets; a missing primary reinforcement type is refilled once a
								// minute.
								if ( IsSimulatingFirstCycleOfThisGameSecond )
									planet.EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS();
								if ( IsSimulatingFirstCycleOfGameMinute ) //every minute
								{
									if ( planet.PrimaryReinforcementType == ShipType.None ) 
										planet.PickNewReinforcementTypes();
									planet.TrimHeapUsageDuringPlay( false );
								}
								#endregion
							}

							// The throttling code is told which planet and unit index are current,
							// and compares them with its resume points below. Both are reset to -1
							// once the pass is done.
							PerformanceThrottling.CurrentPlanetIndex = p;

							if ( debugMeasureTimePerPlanet )
							{
								if ( !debugTimer.IsRunning )
									debugTimer.Start();
								// The start time is stored here and replaced by the elapsed
								// difference at the end of the planet.
								lastProcessingTimeByPlanet[planet.PlanetNumber] = debugTimer.ElapsedMilliseconds;
							}

							// A planet without an orbital command station loses its controller.
							if ( planet.OrbitalCommandStation == null )
								planet.SetControllingPlayer( -1 );

							// Human-controlled means a controller whose player type is not AI, and
							// AI-controlled means any other controller. Core AI planets are
							// AI-controlled planets that were home planets or are core planets.
							isHumanControlled = ( planet.ControllingPlayer >= 0 && 
												players[planet.ControllingPlayer].Type != PlayerType.AI );

							isAIControlled = ( !isHumanControlled && planet.ControllingPlayer >= 0);
							
							isAICorePlanet = ( isAIControlled && 
												( planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet ) );
							bool currentPlanetWasEnemyAttackingForLocaPurposes = false;
							
							if ( isHumanControlled && this.IsFullStatisticsAndColdStorageTurn ) 
								this.PlayerTotalPlanetCountSim++;

							for ( int u = 0; u < planet.TeamUnits.Length; u++ )
							{
								planet.TeamUnits[u].Recalculate();
							}

							List<ForegroundObject> fgo = planet.FgPlayerUnits;

							// Whiteout drops by one per cycle and plays an explosion sound on
							// every cycle it is still above zero.
							if ( planet.WhiteoutAmount > 0 )
							{
								planet.WhiteoutAmount--;
								this.PlaySound( "NuclearExplosion3", SoundType.Explosion );
							}

							planet.FindCount = 0;
							planet.TransportFindCount = 0;

							PlanetUnitRollup WarfareTeam = planet.TeamUnits[1];

							// A planet counts as local when any human player's synced local data
							// says that player is viewing it.
							bool IsLocalPlanet = false;
							for ( int i = 0; i < Instance.players.Length; i++ )
							{
								Player player = Instance.players[i];
								if ( player.Type != PlayerType.Player )
									continue;
								if ( player.SyncedLocalDataSim.PlanetNumber == planet.PlanetNumber )
								{
									IsLocalPlanet = true;
									break;
								}
							}

							// A planet is fully in cold storage when it holds stored units, the
							// rollup at index 1 sees no enemies, its controller is below 0 or
							// above 8, and nobody is viewing it. On turns that are not statistics
							// turns such planets run only RunOther and skip everything else in
							// this loop.
							planet.IsFullColdStorage = (planet.FgColdStorageUnits.Count > 0 
														&& WarfareTeam.EnemyUnits.Count == 0 
														&& ( planet.ControllingPlayer < 0 || planet.ControllingPlayer > 8 )
														&& !IsLocalPlanet );

							if ( !this.IsFullStatisticsAndColdStorageTurn && planet.IsFullColdStorage )
							{
								this.RunOther( planet, false ); //do cold storage only, which has a smaller/simpler set of tests
								continue;
							}

							// The flag decides whether stored units may stay stored. It is always
							// false in export mode and on a viewed planet. Otherwise it is true
							// with no enemies, or with fewer than 30 enemies that are all fully
							// cloaked. Example: 12 enemies with one not fully cloaked give false,
							// and 40 fully cloaked enemies also give false because the scan is
							// skipped.
							if ( IsExportingUnitRelativeChart )
								isNonCoreAIControlledNonNeutral = false;
							else if ( IsLocalPlanet )
								isNonCoreAIControlledNonNeutral = false;
							else
							{
								isNonCoreAIControlledNonNeutral = WarfareTeam.EnemyUnits.Count == 0;
								if ( !isNonCoreAIControlledNonNeutral && WarfareTeam.EnemyUnits.Count < 30 )
								{ //only do the heavier check for a reasonably sized amount
									isNonCoreAIControlledNonNeutral = true; //everything starts as true
									for ( int eu = 0; eu < WarfareTeam.EnemyUnits.Count; eu++ )
									{
										ForegroundObject enemy = WarfareTeam.EnemyUnits[eu];
										if ( enemy.CloakingLevel != CloakingLevel.Full )
										{
											isNonCoreAIControlledNonNeutral = false; //however, if we find a single false, that means we can't go into cold storage
											break;
										}
									}
								}
							}
							// When the flag holds, storage is kept and may be trimmed by a
							// barracks or a release; otherwise every stored unit is taken out.
							if ( planet.FgColdStorageUnits.Count > 0 )
							{
								#region Cold Storage


								if ( isNonCoreAIControlledNonNeutral ) //all cold storage
								{
									#region Cold Storage ReCheck

									//Cold storage needs to *still* always run at least *some* of its collisions, to ensure they get ejected, if the enemy is only cloaked.
									for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
									{
										// Unsettled stored units run a collision check. A hit
										// flags the unit for an AI refresh and uses one of the two
										// per-cycle slots.
										ForegroundObject storedGuy = planet.FgColdStorageUnits[i];
										if ( !storedGuy.IsSettledAtLocation && maxToBeDeactivated > 0 && storedGuy.RunCollisionDetection( false, false, true, null ) )
										{
											storedGuy.IsAIRefreshNeededNonSim = true;
											maxToBeDeactivated--; //we just do up to two of these in one cycle

											if ( DebugOutputOn )
											{
												CollisionsSoFar++;
												// The debug counter wraps to 0 past two billion,
												// which keeps it under int.MaxValue.
												if ( CollisionsSoFar > 2000000000 )
													CollisionsSoFar = 0;
											}
										}
										if ( DebugOutputOn && !storedGuy.IsSettledAtLocation && this.IsFullStatisticsAndColdStorageTurn ) 
											this.NumberOutstandingCollisions++;
									}
									// With a planetary cloaker present, every stored unit except
									// the cloakers themselves is set to full cloaking.
									if ( planet.FgPlanetaryCloakers.Count > 0 )
									{
										for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
										{
											ForegroundObject storedGuy = planet.FgColdStorageUnits[i];
											if ( storedGuy.UnitData.Immutable.Type != ForegroundObjectType.PlanetaryCloaker )
												storedGuy.CloakingLevel = CloakingLevel.Full;
										}
									}
									#endregion

									ShouldRunCollision = true;

									#region Cold Storage Performance Mitigation - Break GameSecond Check into multiple frames

									// A barracks is considered when storage holds at least 100
									// more units than either the doubled ship cap option or the
									// computed cap for this kind of planet. Example: a computed
									// cap of 150 needs 250 stored units.
									if ( planet.FgColdStorageUnits.Count >= 100
													   + ( isAICorePlanet ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome2x
																		  : Instance.Options.UnitCapScale.AIShipCapMaxNormal2x )
												    || planet.FgColdStorageUnits.Count >= 100
													+ ( isAICorePlanet ? maxHomeCoreFGAIControlled
																	   : maxFGAIControlled ) )
									{
										#region Barracks Logic

										// Only one barracks per game second, and only on a planet
										// numbered above the last planet used since the cursor was
										// cleared.
										if ( LastBarracksGameSecondSim < GameSecond
											&& LastBarracksPlanetIndexSim < planet.PlanetNumber 
											)
										{
											LastBarracksGameSecondSim = GameSecond;
											LastBarracksPlanetIndexSim = planet.PlanetNumber;
											
											workingForegoundObjects.Clear();
											
											// max is how many units stay in storage. Above
											// BarracksColdStorageFloor plus the doubled cap, the
											// plain ship cap option is used; otherwise the
											// computed cap. countNeeded is the excess, clamped
											// between BarracksMin and BarracksMax. Example: 400
											// stored with max 150 gives 250 before clamping.
											int max = 0;
											if ( planet.FgColdStorageUnits.Count >= Instance.Options.UnitCapScale.BarracksColdStorageFloor
												 + ( isAICorePlanet ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome2x
																	: Instance.Options.UnitCapScale.AIShipCapMaxNormal2x ) )
												max = isAICorePlanet ? Instance.Options.UnitCapScale.AIShipCapMaxCoreOrHome
																	 : Instance.Options.UnitCapScale.AIShipCapMaxNormal;
											else
												max = isAICorePlanet ? maxHomeCoreFGAIControlled
																 : maxFGAIControlled;
											
											
											int countNeeded = planet.FgColdStorageUnits.Count - max;

											if ( countNeeded < Options.UnitCapScale.BarracksMin )
												countNeeded = Options.UnitCapScale.BarracksMin;
											if ( countNeeded > Options.UnitCapScale.BarracksMax ) //to avoid overflow or too big of ones
												countNeeded = Options.UnitCapScale.BarracksMax;

											// Candidates are taken in storage order: mobile, armed
											// and not being removed, until countNeeded are found.
											for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
											{
												ForegroundObject fgObjCS = planet.FgColdStorageUnits[i];
												if ( fgObjCS.UnitData.MoveSpeed > 0 &&
													 fgObjCS.UnitData.AttackPower > 0 &&
													 !fgObjCS.ToBeRemoved )
												{ //no space stations, or unarmed units!  This is how we deal with planetary cloakers, scouts, etc...
													workingForegoundObjects.Add( fgObjCS );
													if ( workingForegoundObjects.Count >= countNeeded )
														break;
												}
											}
											// Fewer candidates than BarracksCheckFloor leave
											// storage untouched, though the cursor and stamp were
											// already set.
											if ( workingForegoundObjects.Count >= Instance.Options.UnitCapScale.BarracksCheckFloor )
											{
												// Each chosen unit leaves storage and dies with the
												// absorb cause. The first one's position and player
												// become the new unit's location and owner; the
												// defaults are (0, 0) and player 8.
												ZenmevelPoint point = ZenmevelPoint.Create( 0, 0 );
												int playerNumber = 8;

												bool isFirst = true;
												foreach ( ForegroundObject fgObj in workingForegoundObjects )
												{
													fgObj.RemoveFromColdStorage();
													fgObj.Die( DeathCause.AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA, null );
													if ( isFirst )
													{
														isFirst = false;
														point = fgObj.LocationCenter;
														playerNumber = fgObj.UnitData.PlayerNumber;
													}
												}

												// Absorbing units this cycle skips the single-unit
												// release check below for this planet.
												ShouldRunCollision = false;


												// IDs becomes a comma-separated list of the absorbed
												// units' type numbers, sized for about seven
												// characters each.
												System.Text.StringBuilder IDs = new System.Text.StringBuilder( workingForegoundObjects.Count * 7 );
												bool isFirstID = true;
												bool anyAreThreatFleetsLocal = false;
												int numAreTF = 0;
												foreach ( ForegroundObject fgObj in workingForegoundObjects )
												{
													if ( isFirstID )
														isFirstID = false;
													else
														IDs.Append( "," );
													IDs.Append( (int)fgObj.UnitData.Immutable.Type );
													if ( fgObj.AIBehaviorType == AIBehaviorType.ThreatFleet )
														numAreTF++;
												}
												// More than a quarter of threat fleet units marks
												// the group as a threat fleet; Count >> 2 is Count /
												// 4. Example: 20 units need at least 6 threat fleet
												// members.
												if ( numAreTF > workingForegoundObjects.Count >> 2 )
													anyAreThreatFleetsLocal = true;
												

												// A plain barracks is made unless the planet already
												// has one or the group is a threat fleet. In that
												// case the controller's AITechLevel picks the
												// carrier: 2 to 5 map to the numbered carriers, and
												// anything else, including no controller, gives the
												// base carrier.
												ForegroundObjectType carrierType = ForegroundObjectType.AIBarracks;
												if ( planet.FgAIBarracks.Count >= 1 || anyAreThreatFleetsLocal )
												{
													int largestCarrier = 1;
													if ( planet.ControllingPlayer >= 0 )
													{
														Player player = players[planet.ControllingPlayer];
														if ( player.AITechLevel > largestCarrier )
															largestCarrier = player.AITechLevel;
													}

													switch (largestCarrier)
													{
														case 2:
															carrierType = ForegroundObjectType.AICarrierII;
															break;
														case 3:
															carrierType = ForegroundObjectType.AICarrierIII;
															break;
														case 4:
															carrierType = ForegroundObjectType.AICarrierIV;
															break;
														case 5:
															carrierType = ForegroundObjectType.AICarrierV;
															break;
														default:
															carrierType = ForegroundObjectType.AICarrier;
															break;
													}
												}


												// The text alert is raised on every process. The
												// creation command is requested only by the host and
												// only with a non-empty ID list, so the new unit
												// arrives once, through the command stream.
												if ( carrierType == ForegroundObjectType.AIBarracks )
													Player.AddGeneralTextAlert( Language.Current.GetValue( "AIBarracksCreated" ) + workingForegoundObjects.Count.ToString( "#,##0" ) + " - " + planet.Name );
												else
													Player.AddGeneralTextAlert( DatabaseContent.FgPrototypes[(int)carrierType].UnitData.Immutable.TypeName + " " + Language.Current.GetValue( "AICarrierCreated" ) + workingForegoundObjects.Count.ToString("#,##0") + " - " + planet.Name );

												if ( IsGameHostNonSim && IDs.Length > 0 )
												{
													GameCommand command = GameCommand.Create( GameCommandType.AICreateBarracks, false );
													command.Fill(	-1, (int)carrierType, playerNumber, planet.PlanetNumber, point.X, point.Y, IDs.ToString(), (int)( anyAreThreatFleetsLocal ? AIBehaviorType.ThreatFleet : AIBehaviorType.Normal ) );
													Instance.RequestGameCommand( command );
												}
											}
											workingForegoundObjects.Clear();
										}

										#endregion
									}

									#endregion

									if ( ShouldRunCollision )
									{
										// The threshold is the Strength of unit type entry 71
										// times LAYER_NORMAL, truncated, times the whole game
										// hours elapsed. Below GameSecond 3600 it is therefore 0,
										// and nothing is released.
										FInt baseStrength = DatabaseContent.UnitTypes[71].Strength;
										int strengthThreshold = ( baseStrength * LAYER_NORMAL ).IntValue * ( Instance.GameSecond / 3600 );
										// When galaxy-wide attacking plus threatening strength
										// stays under the threshold and storage exceeds the
										// planet's cap, one unit is released per planet per cycle.
										// It must be mobile, armed, and not a starship, guardian
										// or sentinel, and it becomes a normal unit with no guard
										// post.
										if ( EnemyAttackingStrengthSim + EnemyThreateningStrengthSim < strengthThreshold )
										{
											if ( planet.FgColdStorageUnits.Count > ( isAICorePlanet ? maxHomeCoreFGAIControlled : maxFGAIControlled ) )
											{
												for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
												{
													ForegroundObject releasedGuy = planet.FgColdStorageUnits[i];
													if ( releasedGuy.UnitData.MoveSpeed > 0 &&
														 releasedGuy.UnitData.AttackPower > 0 &&
														 !releasedGuy.UnitData.Immutable.IsStarship &&
														 releasedGuy.UnitData.Immutable.ShipType != ShipType.Guardian &&
														 releasedGuy.UnitData.Immutable.ShipType != ShipType.AISentinel )
													{ //release one free ship out of cold storage
														releasedGuy.RemoveFromColdStorage();
														releasedGuy.AIBehaviorType = AIBehaviorType.Normal;
														releasedGuy.SetGuardingObject( null, false );
														break;
													}
												}
											}
										}
									}
								}
								else
								{
									// Storage may not stay here, so each stored unit is released
									// in turn.
									for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
									{
										ForegroundObject fg = planet.FgColdStorageUnits[i];
										fg.RemoveFromColdStorage();
									}
								}
								#endregion
							}


							// This counts what is still stored after this planet's barracks and
							// release handling.
							if ( IsFullStatisticsAndColdStorageTurn )
								this.NumberAIColdStorageShips += planet.FgColdStorageUnits.Count;

							#region Foreground Object Loop

							// Count is read on every iteration, so the index corrections below
							// keep the loop on the unit that shifted into a freed slot.
							for ( int i = 0; i < fgo.Count; i++ ) //invalid before units are placed
							{
								ForegroundObject fgObj = fgo[i];
								PerformanceThrottling.CurrentFGObjectIndex = i;

								// Units already flagged for removal or for regeneration elsewhere
								// only go to the deferred list. Units at zero health die here
								// first and then go to the same list.
								if ( fgObj.ToBeRemoved || fgObj.ToBeRegeneratedOnAnotherPlanet )
								{
									this.removingFG.Add( fgObj );//forced to remove it for some reason
									continue;
								}
								if ( fgObj.Health <= 0 )
								{
									fgObj.Die( DeathCause.HadZeroHealthInFGLoop, null );
									this.removingFG.Add( fgObj );//forced to remove it for some reason
									continue;
								}

								if ( !IsExportingUnitRelativeChart )
								{
									// AISyncChecking spends from maxUnitsThisCycle by reference,
									// and the same budget is shared by every planet in the pass.
									fgObj.AISyncChecking( layerOffset, ref maxUnitsThisCycle );

									// Each unit gets at most one cold storage check per
									// PutIntoColdStorageCycle value, up to 200 per cycle. On the
									// turn's first cycle, AI units older than freeMovingTime on
									// planets where storage may stay are stored. A successful
									// PutInColdStorage takes the unit out of fgo, so i steps back
									// to revisit the same slot.
									if ( maxFG > 0 && fgObj.PutIntoColdStorageCycle < PutIntoColdStorageCycle )
									{
										maxFG--;
										fgObj.PutIntoColdStorageCycle = PutIntoColdStorageCycle;
										if ( isNonCoreAIControlledNonNeutral && ProcessCycle == 1 
												&& fgObj.UnitData.Player.Type == PlayerType.AI
												&& fgObj.ExistedSinceGameSecond < freeMovingTime 
												&& fgObj.PutInColdStorage() )
										{
											i--;
											continue;
										}
									}

									//Now, here's the thing, and this is kind of sneaky:
									//If it's all processing skipped, and we don't have supply, it will be treated as a no-supply ship and get put into cold storage
									// To make sure that doesn't happen, we need to add wrenches in the works
									if ( fgObj.UnitData.Immutable.IsAllProcessingSkipped
										 && fgObj.ParalysisSeconds <= 0
										 && fgObj.EngineDamage <= 0
										 && (	fgObj.Health >= fgObj.UnitData.MaxHealth
												|| fgObj.UnitData.RegenPerSecond <= 0 )
										 && ( fgObj.CurrentRollup == null
												|| fgObj.CurrentRollup.EnemyUnits.Count == 0 )
										 && ( !fgObj.UnitData.Immutable.HasCloaking 
												|| fgObj.CloakingLevel == CloakingLevel.Full ) )
										continue;

									// Guard-post protectors are collected to become the Last list
									// at the next statistics turn.
									if ( this.IsFullStatisticsAndColdStorageTurn
											&& fgObj.UnitData.Immutable.ProtectsCoreAIGuardPosts )
									{
										NextAIProtectingCoreAIGuardPostsSim.Add( fgObj );
									}
									// AI units, and minor factions allied to the AI or hostile to
									// all, count toward AI strength; their statistics are gathered
									// only on statistics turns.
									if ( fgObj.UnitData.Player.Type == PlayerType.AI ||
											( fgObj.ActionStatus == ActionStatus.MinorFaction &&
												( fgObj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly ||
												  fgObj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll ) ) )
									{
										if ( this.IsFullStatisticsAndColdStorageTurn )
										{
											#region AI Strength Update
											if ( fgObj.UnitData.Immutable.IsDangerousShip )
											{
												// Dangerous ships add their strength to the planet's
												// AI totals. The call with a second false argument
												// feeds the non-transported total, and uncloaked
												// units flagged for it also feed the minor faction
												// total.
												FInt totalstrength = fgObj.GetCurrentStrength( false );
												planet.NextAIMilitaryStrengthSim += totalstrength;
												planet.NextAINonTransportedMilitaryStrengthSim += fgObj.GetCurrentStrength( false, false );
												if ( fgObj.UnitData.Immutable.CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength && fgObj.CloakingLevel == CloakingLevel.None )
												{
													planet.NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim += totalstrength;
												}

												if ( isHumanControlled )
												{ //if the ship is dangerous, and this is a human-controlled planet, then it must be an attack, right?!
													if ( !fgObj.UnitData.Immutable.ShouldNeverBeConsideredAttackOrThreat )
													{
														// The refresh flag is raised only on the change to
														// marked, so a unit that stays marked does not ask
														// for an AI refresh on every pass.
														if ( !fgObj.WasAIShipLastMarkedAsAttackOrThreatSim )
														{
															fgObj.WasAIShipLastMarkedAsAttackOrThreatSim = true;
															fgObj.IsAIRefreshNeededNonSim = true;
														}

														// The count covers the ship plus its transported
														// units and barracks contents, but the strength is
														// only the ship's own. Swallowers add their
														// swallowed Normal units to the swallowed totals
														// instead of the count. Example: a transport
														// carrying 8 adds 9.
														long localAmount = 1; //the ship itself counts
														if ( fgObj.TransportObjects != null &&
															 fgObj.TransportObjects.Count > 0 )
														{
															if ( fgObj.UnitData.Immutable.SwallowsEnemyShips )
															{
																for ( int t = 0; t < fgObj.TransportObjects.Count; t++ )
																{
																	ForegroundObject fg = fgObj.TransportObjects[t];
																	if ( fg.ActionStatus != ActionStatus.Normal )
																		continue;
																	EnemySwallowedCountSim++;
																	EnemySwallowedHealthSim += fg.Health;
																	EnemySwallowedMaxHealthSim += fg.UnitData.MaxHealth;
																}
															}
															else
																localAmount += fgObj.TransportObjects.Count; //transports count for numbers, but not strength
														}
														if ( fgObj.BarracksContainedUnits != null &&
															 fgObj.BarracksContainedUnits.Count > 0 )
														{
															localAmount += fgObj.BarracksContainedUnits.Count;
														}

														EnemyAttackingCountSim += (int)localAmount;
														planet.AttackingShipsCountSim += (int)localAmount;

														FInt currentStrength = fgObj.GetCurrentStrength( false );
														EnemyAttackingStrengthSim += currentStrength;
														planet.AttackingShipsStrengthSim += currentStrength;

														// Only the first attacker on a planet bumps the
														// attacked-planet count and records the planet's
														// number.
														if ( !currentPlanetWasEnemyAttackingForLocaPurposes )
														{
															currentPlanetWasEnemyAttackingForLocaPurposes = true;
															EnemyAttackingPlanetCountSim++;
															EnemyAttackingPlanetIDsNonSim.Add( planet.PlanetNumber );
														}
													}
												}
												else if ( fgObj.UnitData.MoveSpeed > 0 
															&& ( fgObj.GuardingObject == null || 
																 ( fgObj.CoordinatingShip != null && 
																   !fgObj.CoordinatingShip.UnitData.Immutable.UseTightCoordinationRules ) )
															&& fgObj.AIBehaviorType != AIBehaviorType.SpecialForces 
															&& ( !isAIControlled || fgObj.AIBehaviorType != AIBehaviorType.PlantaryRoamer ) 
															&& fgObj.GetEffectiveCanGoThroughWormholes() ) ///must be able to move, and not be on a guard post.
												{ //if the ship is dangerous and moving, and this planet ISN'T human-controlled, then this must be a threat
													// Mobile, free or loosely coordinated AI ships that
													// are not special forces, not roamers on AI planets,
													// and able to use wormholes count as threats. Their
													// count follows the same rules as the attack branch.
													if ( !fgObj.WasAIShipLastMarkedAsAttackOrThreatSim )
													{
														fgObj.WasAIShipLastMarkedAsAttackOrThreatSim = true;
														fgObj.IsAIRefreshNeededNonSim = true;
													}

													long localAmount = 1; //the ship itself counts
													if ( fgObj.TransportObjects != null &&
															 fgObj.TransportObjects.Count > 0 )
													{
														if ( fgObj.UnitData.Immutable.SwallowsEnemyShips )
														{
															for ( int t = 0; t < fgObj.TransportObjects.Count; t++ )
															{
																ForegroundObject fg = fgObj.TransportObjects[t];
																if ( fg.ActionStatus != ActionStatus.Normal )
																	continue;
																EnemySwallowedCountSim++;
																EnemySwallowedHealthSim += fg.Health;
																EnemySwallowedMaxHealthSim += fg.UnitData.MaxHealth;
															}
														}
														else
															localAmount += fgObj.TransportObjects.Count; //transports count for numbers, but not strength
													}
													if ( fgObj.BarracksContainedUnits != null &&
															fgObj.BarracksContainedUnits.Count > 0 )
													{
														localAmount += fgObj.BarracksContainedUnits.Count;
													}

													EnemyThreateningCountSim += (int)localAmount;
													// The massive ship totals leave out minor faction
													// units.
													if ( fgObj.UnitData.Immutable.IsMassiveShip && fgObj.ActionStatus != ActionStatus.MinorFaction )
														EnemyMassiveThreateningCountSim += (int)localAmount;

													planet.ThreatShipsCountSim += (int)localAmount;

													// A free Normal AI threat at difficulty 6 or more
													// that is not coordinating, coordinated or chasing
													// starts a timer. After 1800 seconds, or 450 for
													// cowardly AI types, it is enlisted into a threat
													// fleet. A value of 0 or less means the timer has
													// not started yet.
													if ( fgObj.AIBehaviorType != AIBehaviorType.ThreatFleet
														 && fgObj.ActionStatus == ActionStatus.Normal
														 && fgObj.UnitData.Player.AIDifficulty >= 6
													     && fgObj.CoordinatingShip == null 
														 && ( fgObj.CoordinatedShips == null || fgObj.CoordinatedShips.Count <= 0 ) 
														 && fgObj.TargetOfGalaxyWideChase == null )
													{
														if ( fgObj.BeenFreeThreatSinceGameSecond <= 0 )
															fgObj.BeenFreeThreatSinceGameSecond = Instance.GameSecond;

														int secondsBeforeEnlisting = 1800;
														if ( fgObj.UnitData.Player.AITypeData.IsCowardly )
															secondsBeforeEnlisting /= 4;
														if ( Instance.GameSecond - fgObj.BeenFreeThreatSinceGameSecond >= secondsBeforeEnlisting )
															ThreatFleetLogic.Instance.EnlistUnit( fgObj );
													}

													FInt currentStrength = fgObj.GetCurrentStrength( false );
													EnemyThreateningStrengthSim += currentStrength;
													if ( fgObj.UnitData.Immutable.IsMassiveShip && fgObj.ActionStatus != ActionStatus.MinorFaction )
														EnemyMassiveThreateningStrengthSim += currentStrength;
													planet.NextThreatShipsStrengthSim += currentStrength;

													// Visible threats waiting at a focal point, neither
													// cloaked nor camouflaged, also add to the planet's
													// waiting threat.
													if ( fgObj.IsWaitingAtFocalPoint && fgObj.CloakingLevel == CloakingLevel.None && !fgObj.IsCamouflaged )
														planet.NextWaitingAIThreatSim += currentStrength;


													// During the first 60 game seconds, free idle
													// threats with no subroutine become special forces.
													if ( GameSecond < 60 
															&& fgObj.ActionStatus == ActionStatus.Normal
															&& fgObj.GuardingObject == null 
															&& fgObj.TargetOfGalaxyWideChase == null
															&& fgObj.SubroutineType == AISubroutineType.None )
													{
														fgObj.AIBehaviorType = AIBehaviorType.SpecialForces;
													}
												}
												else if ( fgObj.UnitData.Immutable.SwallowsEnemyShips &&
															fgObj.TransportObjects != null && 
														    fgObj.TransportObjects.Count > 0 )
												{
													// Swallowers that are neither attackers nor threats
													// still report their swallowed Normal units.
													for ( int t = 0; t < fgObj.TransportObjects.Count; t++ )
													{
														ForegroundObject fg = fgObj.TransportObjects[t];
														if ( fg.ActionStatus != ActionStatus.Normal )
															continue;
														EnemySwallowedCountSim++;
														EnemySwallowedHealthSim += fg.Health;
														EnemySwallowedMaxHealthSim += fg.UnitData.MaxHealth;
													}
												}
											}
											#endregion
											#region Advance Warning "!" Code

											// Alerts start once internal build points pass the
											// type's display floor. timeUntilCreation is the build
											// points still missing, shown through ToMinutesString.
											if ( fgObj.InternalBuildPoints > fgObj.UnitData.Immutable.OnlyDisplayAlertsIfInternalBuildPointsGreaterThan )
											{
												if ( fgObj.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet != null
													|| fgObj.UnitData.Immutable.AlertLocaKeyForExistingAtAll != null )
												{
													int timeUntilCreation = fgObj.UnitData.AutoCreateAtBuildPointCount - fgObj.InternalBuildPoints;

													// Clickable alerts show on human planets, or for
													// flagged types on planets scouted within the last 2
													// seconds, or, for immobile units, scouted at any
													// time since the unit appeared. Example: scouted at
													// GameSecond 98 still counts at 100. Otherwise only
													// the existing-at-all text goes to the non-clickable
													// list, and Contains keeps each text once per
													// planet.
													if ( isHumanControlled || ( fgObj.UnitData.Immutable.DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetWithScouting
																				&& ( ( fgObj.UnitData.Immutable.BaseMoveSpeed <= 0 
																						&& planet.LastScoutedGameSecond >= fgObj.ExistedSinceGameSecond ) 
																					|| planet.LastScoutedGameSecond >= GameSecond - 2 ) ) ) //you see things you can't move during the turn you move there, but you also need to see them during the next turn

													{
														if ( fgObj.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet != null )
														{ //update Planet Window on Owned and Scouted Planets
															if ( !planet.ClickablePresenceAlertLocaValues.Contains( fgObj.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet ) )
																planet.ClickablePresenceAlertLocaValues.Add( fgObj.UnitData.Immutable.AlertLocaValueForWhenOnHumanPlanet );
														}
														else if ( fgObj.UnitData.Immutable.AlertLocaKeyForExistingAtAll != null )
														{ //update Planet Window on Owned and Scouted Planets
															string text = string.Format( fgObj.UnitData.Immutable.AlertLocaValueForExistingAtAll, Configuration.ToMinutesString( timeUntilCreation ) );

															if ( !planet.ClickablePresenceAlertLocaValues.Contains( text ) )
																planet.ClickablePresenceAlertLocaValues.Add( text );
														}
													}
													else if ( fgObj.UnitData.Immutable.AlertLocaKeyForExistingAtAll != null )
													{ //display text on non-scouted planets too
														string text = string.Format( fgObj.UnitData.Immutable.AlertLocaValueForExistingAtAll, Configuration.ToMinutesString( timeUntilCreation ) );

														if ( !planet.NonClickablePresenceAlertLocaValues.Contains( text ) )
															planet.NonClickablePresenceAlertLocaValues.Add( text );
													}
												}

											}

											#endregion
										}
									}
									else if ( fgObj.UnitData.Player.Type == PlayerType.Player
												&& fgObj.ActionStatus == ActionStatus.Normal
												&& this.IsFullStatisticsAndColdStorageTurn )
									{
										#region Human Strength Update
										// Human units in Normal status add to the galaxy-wide
										// player strength; only units flagged as military for
										// selection also add to the planet's human total.
										FInt humanStrength = fgObj.GetCurrentStrength( false );
										PlayerMilitaryStrengthSim += humanStrength;
										if ( fgObj.UnitData.Immutable.IsMilitaryUnitForSelection )
											planet.NextHumanMilitaryStrengthSim += humanStrength;
										#endregion
									}

									#region Debug AI Counts
									// Debug counts split AI units into special forces, guarding
									// and free, plus astro trains and moving astro trains.
									if ( DebugOutputOn && fgObj.UnitData.Player.Type == PlayerType.AI && this.IsFullStatisticsAndColdStorageTurn )
									{
										if ( fgObj.AIBehaviorType == AIBehaviorType.SpecialForces )
											NumberAISpecialForcesShips++;
										else if ( fgObj.GuardingObject != null )
											NumberAIGuardingShips++;
										else
											NumberAIFreeShips++;

										if ( fgObj.UnitData.Immutable.ShipType == ShipType.Astro_Train )
										{
											NumberAIAstroTrains++;
											// An astro train counts as moving when
											// Mat.IsPointEmpty reports its destination as set.
											if ( !Mat.IsPointEmpty( fgObj.DestinationPoint ) )
												NumberAIAstroTrainsMoving++;
										}
									}
									#endregion
								}

								// Throttle categories come in blocks of 25 per player, indexed as
								// player number * 25 plus an offset. Example: player 3 with
								// LAYER_NORMAL uses 75 + LAYER_NORMAL.
								int playerNumber = fgObj.UnitData.PlayerNumber;
								int playerThrottleBase = playerNumber * 25;

								#region Collision Checks
								// Only unsettled units whose destination is (0, 0) run collision.
								// A check is allowed while the player's budget is positive and the
								// unit lies past the resume point: a later planet, or the same
								// planet at a higher unit index. Each check costs one point.
								if ( !fgObj.IsSettledAtLocation && fgObj.DestinationPoint.X == 0 && fgObj.DestinationPoint.Y == 0 )
								{
									int collisionCategory = playerThrottleBase + LAYER_NORMAL;
									int collisionPlanetOffset = p - PerformanceThrottling.PlanetIDAtWhichToResumeByPlayerAndCategory[collisionCategory];
									if ( PerformanceThrottling.RemainingThrottlingPointsByPlayerAndCategory[collisionCategory] > 0 )
									{
										if ( collisionPlanetOffset > 0 || ( collisionPlanetOffset == 0 && i > PerformanceThrottling.FGObjectNumberAtWhichToResumeByPlayerAndCategory[collisionCategory] ) )
										{
											if ( fgObj.RunCollisionDetection( true, false, true, null ) )
											{
												fgObj.IsAIRefreshNeededNonSim = true;
												if ( DebugOutputOn )
												{
													CollisionsSoFar++;
													if ( CollisionsSoFar > 2000000000 )
														CollisionsSoFar = 0;
												}
											}
											PerformanceThrottling.DeductFromThrottle( playerNumber, ActionThrottlingCategory.CollisionChecks, 1 );
										}
									}
								}
								if ( DebugOutputOn && !fgObj.IsSettledAtLocation && this.IsFullStatisticsAndColdStorageTurn )
									this.NumberOutstandingCollisions++;
								#endregion

								// Recalculation happens only on the last two cycles of each turn;
								// the unit sheet flag is forwarded from the statistics choice
								// above.
								if ( ShouldRecalculateFGObj )
									fgObj.DoRecalculations( isUnitsheetRefreshing, true );

								// Chase checks, movement, AI and attacks all run only on full-run
								// turns, so turns made while paused with TBS-friendly pause leave
								// units in place.
								if ( DoFullRunOnCurrentTurn )
								{
									#region Check to See if I should stop Chasing the Target, because they got away somehow
									// Units still able to act, and armed, re-check whether their
									// target got away; units in stand-down are left to their own
									// stand-down handling.
									if ( fgObj.ObjectToKill != null || fgObj.IWasChasingSomethingLastTimeIChecked )
									{
										if ( fgObj.IsBuyQueueEnabled //standdown ships already stop chasing whenever they stand down during RunFGObjAI
											&& fgObj.HasSupply
											&& !fgObj.IsSelfBuilding
											&& fgObj.ParalysisSeconds <= 0
											&& fgObj.FadeInAmount >= 255
											&& fgObj.UnitData.AttackPower > 0 )
										{
											fgObj.CheckIfIShouldStopChasing();
										}
									}

									#endregion

									#region Basic Move

									if ( fgObj.CurrentPlanet != null )
									{
										// Both flags need the turn's first cycle; the first also
										// needs a unit sheet refresh turn.
										fgObj.MovePlayerUnit( ProcessCycle == 1 && isUnitsheetRefreshing, ProcessCycle == 1 );
										if ( fgObj.CurrentRollup != null )
										{
											#region Inner Loop

											#region Process AI Logic
											// All rare per-unit behaviours sit behind the single
											// HasExoticRunNextCycleCase flag, so ordinary units
											// skip every check in this block.
											if ( fgObj.UnitData.Immutable.HasExoticRunNextCycleCase )
											{
												if ( fgObj.IsAutoExploring )
												{
													AutoExploration.CheckForNewAutoExplorationCommandsSimOnly( fgObj );
												}
												if ( fgObj.UnitData.Immutable.ShipAttachmentPoints != null )
												{
													fgObj.MovePlayerUnitModules();
													fgObj.CheckForModuleRebuild();
												}
												if ( fgObj.UnitData.Immutable.ShipType == ShipType.ShipModule )
												{
													// A module with no parent ship, or one flagged for
													// removal, dies as stranded.
													if ( fgObj.ParentShip == null || fgObj.ToBeRemoved )
														fgObj.Die( DeathCause.StrandedModule, null );
												}
												if ( fgObj.Unloading )
												{
													// Unloading happens once per game second, or on
													// every cycle when TransportUnloadsPerGameSecond is
													// 0. On an allied planet everything unloads at once,
													// otherwise only that many per second. An
													// uncontrolled planet counts as allied when the
													// rollup has supply; a controlled one when its
													// controller is on the unit's team.
													if ( fgObj.LastTransportUnloadGameSecond < GameSecond
														|| fgObj.UnitData.Immutable.TransportUnloadsPerGameSecond == 0 )
													{
														bool isAlliedPlanetEffective = false;
														if ( fgObj.CurrentPlanet == null ||
															 fgObj.CurrentRollup == null ||
															 fgObj.UnitData.Immutable.TransportUnloadsPerGameSecond == 0 )
															isAlliedPlanetEffective = true;
														else if ( fgObj.CurrentPlanet.ControllingPlayer < 0 )
														{
															isAlliedPlanetEffective = fgObj.CurrentRollup.PlanetHasSupply;
														}
														else
															isAlliedPlanetEffective = Player.AreSameTeam( playerNumber, fgObj.CurrentPlanet.ControllingPlayer );

														if ( isAlliedPlanetEffective )
															fgObj.ProgressGradualTransportUnloading( fgObj.TransportObjects.Count );
														else
															fgObj.ProgressGradualTransportUnloading( fgObj.UnitData.Immutable.TransportUnloadsPerGameSecond );
														fgObj.LastTransportUnloadGameSecond = GameSecond;

														if ( fgObj.TransportObjects.Count == 0 ) //somehow I end up with a few leftover sometimes?
															fgObj.Unloading = false;
													}
												}
												// Spawners, subroutine avatars, abstracted
												// factories, transport launchers, enclaves and
												// command-station chasers are processed once per
												// game second.
												if ( IsSimulatingFirstCycleOfThisGameSecond )
												{
													if ( fgObj.UnitData.Immutable.AutoCreatesOutsidePossibilities != null
														 || fgObj.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives != 0 )
													{
														SpecialAISubroutineLogic.ProcessSpawnerMainThreadLogic( fgObj );
													}
													if ( fgObj.SubroutineType != AISubroutineType.None )
													{
														SpecialAISubroutineLogic.ProcessSubroutineAvatarMainThreadLogic( fgObj );
													}
													if ( fgObj.UnitData.AbstractedAutoFactoryBuildPointsPerShip > 0 )
													{
														fgObj.ProcessAbstractedAutoFactoryLogic();
													}
													if ( fgObj.UnitData.Immutable.LaunchesTransportContentsWhenHasObjectToKill 
														 && fgObj.TransportObjects != null 
														 && fgObj.TransportObjects.Count > 0
														 && fgObj.ObjectToKill != null )
													{
														fgObj.ProgressGradualTransportUnloading( fgObj.TransportObjects.Count );
													}

													if ( fgObj.UnitData.Immutable.IsPreservationWarden 
														 || fgObj.UnitData.Immutable.IsRoamingEnclave )
													{
														fgObj.ProcessMinorFactionNeinzulEnclaveMainThreadLogic();
													}

													if ( fgObj.UnitData.Immutable.ChasesAllHumanCommandStations 
														&& fgObj.TargetOfGalaxyWideChase == null )
													{
														fgObj.TryToFindHumanCommandStationToChase();
													}
												}
											}
											#endregion
											#region Can Be Protected

											// Protection attempts are throttled in category offset
											// 22 per player, with the same resume rule as
											// collisions. A unit flagged to retry bypasses the
											// throttle, clears its flag and is not charged for the
											// attempt.
											if ( fgObj.UnitData.Immutable.CanBeProtected )
											{
												int thisPerfCategory = playerThrottleBase + 22;
												int thisPlanetID = p - PerformanceThrottling.PlanetIDAtWhichToResumeByPlayerAndCategory[thisPerfCategory];
												if ( PerformanceThrottling.RemainingThrottlingPointsByPlayerAndCategory[thisPerfCategory] > 0 &&
													 ( thisPlanetID > 0 || ( thisPlanetID == 0 && i > PerformanceThrottling.FGObjectNumberAtWhichToResumeByPlayerAndCategory[thisPerfCategory] ) ) ||
													 fgObj.NeedsToRetryProtectionsRegardlessOfPerformanceImpact )
												{
													if ( fgObj.NeedsToRetryProtectionsRegardlessOfPerformanceImpact )
													{
														fgObj.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = false;
														fgObj.TryProtections( false );
													}
													else
														PerformanceThrottling.DeductFromThrottle( playerNumber, ActionThrottlingCategory.PER_FGOBJ_FALLBACK_COLLISION_CHECKS,
																fgObj.TryProtections( false ) );
												}
											}

											#endregion

											if (fgObj.HasSupply
											&& !fgObj.IsSelfBuilding
											&& fgObj.ParalysisSeconds <= 0
											&& fgObj.FadeInAmount >= 255)
											{ //if it doesn't have supply, then don't risk performance impact chase or move to a planet yet; it can't do anything anyway
												#region Targeting Logic
												
												// Targeting upkeep runs once per game second, on its
												// first cycle, for units with supply that are fully
												// faded in, not paralysed and not building
												// themselves.
												if ( IsSimulatingFirstCycleOfThisGameSecond )
												{
													if ( IsSimulatingFirstCycleOfGameMinute ) //every minute
														fgObj.TrimHeapUsageDuringPlay( false );

													if ( fgObj.TargetOfGalaxyWideChase != null )
													{
														// A galaxy-wide chase target that is being removed
														// is dropped, and the unit is flagged for an AI
														// refresh.
														if ( fgObj.TargetOfGalaxyWideChase.ToBeRemoved )
														{
															fgObj.TargetOfGalaxyWideChase = null;
															fgObj.IsAIRefreshNeededNonSim = true; //something changed
														}
														else
															fgObj.ProcessGalaxyWideChaseLogicForNonAIUnits();
													}

													if ( fgObj.CoordinatedShips != null && fgObj.CoordinatedShips.Count > 0 )
														fgObj.CheckForCoordinatedShipsThatNeedMoveOrders();

													// this.ActionStatus == ActionStatus.Normal will be true for AI always; we check for this to keep friendly units from getting merged into TFs
													if ( fgObj.UnitData.Player.Type == PlayerType.AI 
															&& fgObj.ActionStatus == ActionStatus.Normal )
													{
														// AI eyes that stand down when not triggered
														// recharge abilities only while their buy queue is
														// off.
														if ( fgObj.UnitData.Immutable.AIEyeBehaviorType != AIEyeBehaviorType.None &&
															 fgObj.UnitData.Immutable.AIEyeBehaviorType.Contains( AIEyeBehaviorType.StandsDownWhenNotTriggered ) )
														{ //indicates we're an AI eye
															if ( !fgObj.IsBuyQueueEnabled )
																fgObj.SetAbilityRecharge( false );
														}
														else if ( fgObj.ProtectingForceField == null ||
																  fgObj.ProtectingForceField.UnitData.MoveSpeed > 0 ||
															 	  fgObj.ProtectingForceField.UnitData.Immutable.ShipType == ShipType.ShipModule )
														{
															// A guard with no queued commands is released when
															// its post is dead, removed or on another planet,
															// when it was angered at or after freeMovingTime, or
															// when a non-scout target is inside shot range.
															if ( fgObj.GuardingObject != null &&
																 fgObj.CoordinatingShip == null &&
																 fgObj.UnitData.Immutable.ShipType != ShipType.ShipModule )
															{
																//Released from its post per guarding command details
																if ( fgObj.CurrentCommands == null || fgObj.CurrentCommands.Count == 0 )
																{
																	if ( fgObj.GuardingObject.Health <= 0 ||
																		 fgObj.GuardingObject.ToBeRemoved ||
																		 fgObj.GuardingObject.CurrentPlanet != fgObj.CurrentPlanet )
																	{
																		fgObj.SetGuardingObject( null, true );
																		fgObj.IsBuyQueueEnabled = true; //this happens elsewhere too, but this needs to happen no matter where.  Otherwise we just drop the target and stand down - whoops!
																	}
																	else if ( fgObj.LastAngeredGameSecond >= freeMovingTime )
																	{
																		fgObj.SetGuardingObject( null, true );
																		fgObj.IsBuyQueueEnabled = true; //this happens elsewhere too, but this needs to happen no matter where.  Otherwise we just drop the target and stand down - whoops!
																	}
																	else if ( fgObj.ObjectToKill != null && fgObj.ObjectToKill.ActionStatus == ActionStatus.Normal )
																	{
																		switch ( fgObj.ObjectToKill.UnitData.Immutable.ShipType )
																		{
																			case ShipType.Scout:
																			case ShipType.Scout_Starship:
																			case ShipType.SpirecraftScout:
																				break; //do nothing, scouts are not particularly threatening
																			default:
																				// Shot range is the attack range capped at 11000,
																				// and further capped by the target's radar dampening
																				// unless this unit is immune. Example: attack range
																				// 8000 with target dampening 5000 gives 5000.
																				int shotRange = 11000;
																				if ( fgObj.UnitData.Immutable.AttackRange < shotRange )
																					shotRange = fgObj.UnitData.Immutable.AttackRange;

																				if ( fgObj.ObjectToKill.UnitData.Immutable.RadarDampeningRange > 0 &&
																					!fgObj.UnitData.Immutable.ImmuneToRadarDampening &&
																					 fgObj.ObjectToKill.UnitData.Immutable.RadarDampeningRange < shotRange )
																					shotRange = fgObj.ObjectToKill.UnitData.Immutable.RadarDampeningRange;

																				// The approximate distance uses shotRange as a
																				// cut-off; anything under it releases the guard.
																				int distance = Mat.ApproxDistanceBetweenPointsFast( fgObj.LocationCenter, fgObj.ObjectToKill.LocationCenter, shotRange );
																				if ( distance < shotRange )
																				{
																					fgObj.SetGuardingObject( null, true );
																					fgObj.IsBuyQueueEnabled = true; //this happens elsewhere too, but this needs to happen no matter where.  Otherwise we just drop the target and stand down - whoops!
																				}

																				break;
																		}

																	}
																	// A guard still posted goes down this ladder:
																	// released if its field or it or its post was
																	// angered recently, or at difficulty 7 and above
																	// when enemy human strength beats double the allied
																	// strength. It stays posted but active when alerted,
																	// targeted or shot at, and force field makers stay
																	// active. Everything else stands down unless it has
																	// a target or a recent alert.
																	if ( fgObj.GuardingObject != null )
																	{
																		if ( fgObj.ProtectingForceField != null &&
														 					 fgObj.ProtectingForceField.LastAngeredGameSecond >= freeMovingTime )
																		{
																			fgObj.SetGuardingObject( null, true );
																			fgObj.IsBuyQueueEnabled = true; //this happens elsewhere too, but this needs to happen no matter where.  Otherwise we just drop the target and stand down - whoops!
																		}
																		else if ( fgObj.UnitData.Immutable.AIIsActiveGuard )
																		{
																			if ( fgObj.GuardingObject.LastAngeredGameSecond >= freeMovingTime ||
																				fgObj.LastAngeredGameSecond >= freeMovingTime )
																			{
																				fgObj.SetGuardingObject( null, true );
																			}
																			// Active guards keep their buy queue enabled even
																			// when they keep their post.
																			fgObj.IsBuyQueueEnabled = true;
																		}
																		else if ( fgObj.UnitData.Player.AIDifficulty >= 7 && fgObj.CurrentRollup != null && fgObj.CurrentRollup.AIEnemyHumanStrength > 0 && 
																					fgObj.CurrentRollup.AIEnemyHumanStrength > fgObj.CurrentRollup.AIAlliedStrength2X )
																		{
																			fgObj.SetGuardingObject( null, true );
																			fgObj.IsBuyQueueEnabled = true;
																		}

																		else if ( fgObj.GuardingObject.LastAngeredGameSecond >= freeMovingTime ||
																				  fgObj.LastAngeredGameSecond >= freeMovingTime )
																		{ //Released from its post
																			fgObj.SetGuardingObject( null, true );
																			fgObj.IsBuyQueueEnabled = true;
																		}
																		else if ( fgObj.GuardingObject.LastAlertedGameSecond >= freeMovingTime ||
																				  fgObj.GuardingObject.ObjectToKill != null ||
																				  fgObj.LastAlertedGameSecond >= freeMovingTime ||
																				  fgObj.ObjectToKill != null )
																		{ //we won't come unstuck, but we will chase
																			fgObj.IsBuyQueueEnabled = true;
																		}
																		else if ( (fgObj.GuardingObject.TargetedByShots != null && fgObj.GuardingObject.TargetedByShots.Count > 0) ||
																				  (fgObj.TargetedByShots != null && fgObj.TargetedByShots.Count > 0 ) )
																		{ //we won't come unstuck, but we will chase for one cycle
																			fgObj.IsBuyQueueEnabled = true;
																			// Being shot stamps LastAlertedGameSecond, which
																			// keeps the unit active for the next 30 seconds
																			// through the freeMovingTime checks.
																			fgObj.LastAlertedGameSecond = Instance.GameSecond;
																		}
																		else if (fgObj.UnitData.Immutable.CreatesForceField)
																		{
																			//stay on station, but still be active every cycle
																			fgObj.IsBuyQueueEnabled = true;
																		}
																		else
																		{ //stay on station - AI Guard Post, for example
																			fgObj.IsBuyQueueEnabled = false;
																		}
																		if (!fgObj.IsBuyQueueEnabled)
																		{
																			if (fgObj.ObjectToKill != null || fgObj.LastAlertedGameSecond >= freeMovingTime)
																			{
																				fgObj.IsBuyQueueEnabled = true;
																			}
																		}
																	}

																}
																else
																{
																	//Has commanded move orders, proceed!
																	fgObj.IsBuyQueueEnabled = true;
																}
															}
															else
															{
																//Has no guard post, so must be protecting a field, for example
																fgObj.IsBuyQueueEnabled = true;
															}
														}
														else if (fgObj.GuardingObject != null &&
																	fgObj.GuardingObject.LastAngeredGameSecond >= freeMovingTime)
														{
															fgObj.IsBuyQueueEnabled = true;
														}
													}
													

													// With no enemies in the rollup, cached targeting
													// data is released once per game second.
													if ( fgObj.CurrentRollup.EnemyUnits.Count <= 0 )
														fgObj.ClearTargetingDataAndReleaseHeapSpace();
												}

												// The search for other targets runs while the unit
												// is active, or at all times for types flagged to do
												// it even in stand-down.
												if ( fgObj.UnitData.Immutable.DoesTryOtherFind )
												{
													if ( fgObj.IsBuyQueueEnabled
														|| fgObj.UnitData.Immutable.DoesTryOtherFindEvenWhenInStandDown)
														fgObj.TryFindOtherTargets(); 
												}
												#endregion
												if ( fgObj.IsBuyQueueEnabled )
												{
													#region TryTractorBeams, TryProcessAttack
													#region Try Tractor Beams
													// Tractor beams need enemy mobile units and
													// FG_AttackTarget throttle; the cost returned by
													// TryTractorBeams is deducted from it.
													if ( fgObj.UnitData.Immutable.DoesTryTractorBeams
													&& fgObj.CurrentRollup.EnemyMobile.Count > 0
													&& PerformanceThrottling.GetThrottlePermits( playerNumber, ActionThrottlingCategory.FG_AttackTarget ) )
													{
														PerformanceThrottling.DeductFromThrottle( playerNumber, ActionThrottlingCategory.FG_AttackTarget, fgObj.TryTractorBeams() );
													}
													#endregion
													#region Try Process Attack
													// Armed units with enemies, a target, or a
													// non-Normal status update their targets, fire,
													// check stand-down, then chase. Photon lance beam
													// users rebuild the target list on every cycle,
													// while others go through CheckForTargetListUpdate.
													// With nothing to fight, the unit is marked as
													// having failed to find a target and checks a
													// retreat to its post.
													if ( fgObj.UnitData.AttackPower > 0 )
													{
														if ( fgObj.CurrentRollup.EnemyUnits.Count > 0 ||
															fgObj.ObjectToKill != null ||
															fgObj.ActionStatus != ActionStatus.Normal )
														{
															if ( fgObj.HasSupply )
															{
																if ( fgObj.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic )
																	fgObj.UpdateTargetList();
																else
																	fgObj.CheckForTargetListUpdate();
																fgObj.TryAttack();
																fgObj.CheckRetreatToGuardPost(); // Standdown check
																fgObj.ChaseObjectToKill( -1 );
															}
														}
														else
														{ //has no enemies within its firing range, so retreat to its guard post or just hang out there
															fgObj.FailedToFindAttackTarget = true;
															fgObj.CheckRetreatToGuardPost();
														}
													}
													#endregion
													#endregion
												}

											}


											// Every unit that reaches this point in the movement
											// path feeds the aggregate hash on each full-run
											// cycle.
											fgObj.CalculateForAggregateHash();
											#endregion
										}
										else
										{ //if it's null, it was removed as a part of this already
											// When the unit is gone from fgo, i steps back so the
											// unit that shifted into this slot is not skipped.
											if ( !fgo.Contains( fgObj ) )
												i--; //this probably happened because a transport unloaded its units
										}
									}
									#endregion
								}

								// Flags raised during this cycle's processing also send the unit
								// to the deferred removal list.
								if ( fgObj.ToBeRemoved || fgObj.ToBeRegeneratedOnAnotherPlanet )
								{
									this.removingFG.Add( fgObj );//forced to remove it for some reason
								}

								// In find-ships mode, each planet counts the local UI player's
								// units that match either the chosen ship type or the exact unit
								// type, and separately counts matching units carried in
								// transports.
								if ( this.inputMode == InputMode.FindShips )
								{
									if ( IsFindByShipShipType )
									{
										if ( FindShipShipType != ShipType.None && 
											 fgObj.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && 
											 fgObj.UnitData.Immutable.ShipType == FindShipShipType )
											planet.FindCount++;
									}
									else
									{
										if ( FindShipType != null && 
											 fgObj.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) &&  
											 fgObj.UnitData.Immutable.Type == FindShipType.Immutable.Type )
											planet.FindCount++;
									}

									if ( fgObj.TransportObjects != null && fgObj.TransportObjects.Count > 0 )
									{
										foreach ( ForegroundObject fg in fgObj.TransportObjects )
										{
											if ( IsFindByShipShipType )
											{
												if ( FindShipShipType != ShipType.None && 
													 fg.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) && 
													 fg.UnitData.Immutable.ShipType == FindShipShipType )
													planet.TransportFindCount++;
											}
											else
											{
												if ( FindShipType != null && 
													 fg.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) &&  
													 fg.UnitData.Immutable.Type == FindShipType.Immutable.Type )
													planet.TransportFindCount++;
											}
										}
									}
								}
							}
							// Budget left after this planet clears the unit resume index for AI
							// sync.
							if ( maxUnitsThisCycle > 0 )
								Instance.HighestFGObjectIndexAISyncReachedLastTime = -1;
							PerformanceThrottling.CurrentFGObjectIndex = -1; //reset this now that we're done


							#endregion
							#region Flare Logic
							// Flares lose one turn on each turn's first cycle and are removed once
							// below zero. f steps back after RemoveAt so the next flare is not
							// skipped. Example: a flare at 2 is removed on its third decrement.
							if ( ProcessCycle == 1 )
							{
								for ( int f = 0; f < planet.Flares.Count; f++ )
								{
									Flare flare = planet.Flares[f];
									flare.TurnsRemaining--;
									if ( flare.TurnsRemaining < 0 )
									{
										planet.Flares.RemoveAt( f );
										f--;
									}
								}
							}
							#endregion

							#region Other Loop

							// Other objects are processed after all units on this planet; fully
							// cold planets took the earlier RunOther call with false instead.
							this.RunOther( planet, isColdStorageRecalculating ); 

							#endregion

							#region Feedback (the battle sim power)
							// Feedback queued on each rollup is split evenly across its allied
							// units that are on this planet, not immune to attrition, not AI units
							// giving progression on death, and not minor factions allied to all.
							// Example: 1000 over 3 units deals 333 each, and the remainder is
							// dropped. Counting and damage use the same filter and must stay in
							// step; the pending amount is cleared either way.
							for ( int t = 0; t < planet.TeamUnits.Length; t++ )
							{
								PlanetUnitRollup rollup = planet.TeamUnits[t];
								if ( rollup.TotalAmountOfFeedbackAmplificationToReceive > 0 )
								{
									int denominator = 0;
									for ( int i = 0; i < rollup.AlliedUnits.Count; i++ )
									{
										ForegroundObject fg = rollup.AlliedUnits[i];
										if ( fg.UnitData.Immutable.ImmuneToAttrition )
											continue;
										if ( ( fg.UnitData.Immutable.PositiveAIProgressionOnDeath > 0 || fg.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly > 0 )
											&& fg.UnitData.Player.Type == PlayerType.AI )
											continue;
										if ( fg.ActionStatus == ActionStatus.MinorFaction 
                                            && fg.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AllyToAll )
											continue;
										if ( fg.CurrentPlanet != rollup.Planet )
											continue;
										denominator++;
									}
									if ( denominator > 0 )
									{
										int damage = (int)(rollup.TotalAmountOfFeedbackAmplificationToReceive / denominator);
										if ( damage > 0 )
										{
											for ( int i = 0; i < rollup.AlliedUnits.Count; i++ )
											{
												ForegroundObject fg = rollup.AlliedUnits[i];
												if ( fg.UnitData.Immutable.ImmuneToAttrition )
													continue;
												if ( ( fg.UnitData.Immutable.PositiveAIProgressionOnDeath > 0 || fg.UnitData.Immutable.PositiveAIProgressionOnDeathAIOnly > 0 )
													&& fg.UnitData.Player.Type == PlayerType.AI )
													continue;
												if ( fg.ActionStatus == ActionStatus.MinorFaction 
                                                    && fg.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AllyToAll )
													continue;
												if ( fg.CurrentPlanet != rollup.Planet )
													continue;
												fg.SetHealth( fg.Health - damage, false, false, true, null );
												if ( fg.Health <= 0 )
												{
													fg.Die( DeathCause.FeedbackDamage, null );
												}
											}
										}
									}
								}
								rollup.TotalAmountOfFeedbackAmplificationToReceive = 0;
							}
							#endregion
							#region Misc Planetary Stuff
							// Once the decolonization time has passed, a command station owned by
							// a player numbered below 8 dies; the timer is cleared either way, so
							// this fires only once.
							if ( planet.DecolonizingAtGameSecond > 0 && planet.DecolonizingAtGameSecond <= this.GameSecond )
							{
								if ( planet.OrbitalCommandStation != null &&
									 planet.OrbitalCommandStation.UnitData.PlayerNumber < 8 && //decolonization is currently undone for minor factions, and they shouldn't ever hit this path, so don't bother handling stuff for them, as is
									 !planet.OrbitalCommandStation.ToBeRemoved )
								{
									planet.OrbitalCommandStation.Die( DeathCause.PlanetDecolonization, null );
								}
								planet.DecolonizingAtGameSecond = 0;
							}
							#endregion
							if ( debugMeasureTimePerPlanet )
							{
								lastProcessingTimeByPlanet[planet.PlanetNumber] = debugTimer.ElapsedMilliseconds - lastProcessingTimeByPlanet[planet.PlanetNumber];
							}
						}
						// The throttling planet index is reset so later code is not attributed to
						// the last planet.
						PerformanceThrottling.CurrentPlanetIndex = -1; //reset this now that we're done
						
						// Budget left after the whole pass clears the planet resume index for AI
						// sync.
						if ( maxUnitsThisCycle > 0 )
							Instance.HighestPlanetIndexAISyncReachedLastTime = -1;


					//send out the cold storage sim
					for (int p = 0; p < planets.Count; p++)
					{
						// Only the host does this. Stored units needing an AI refresh are sent to
						// the AI, each using one unit of the shared budget and being stamped with
						// the current sync cycle; a planet's loop stops as soon as the budget runs
						// out.
						Planet planet = planets[p];
						if ( planet.FgColdStorageUnits.Count > 0 && 
							 IsGameHostNonSim && maxUnitsThisCycle > 0 )
						{
							for ( int i = 0; i < planet.FgColdStorageUnits.Count; i++ )
							{
								ForegroundObject coldStorageUnit = planet.FgColdStorageUnits[i];
								if ( coldStorageUnit.IsAIRefreshNeededNonSim )
								{
									AIUnit.SendStateToAI( coldStorageUnit );

									maxUnitsThisCycle--;
									coldStorageUnit.LastAISyncCycleNonSim = CurrentAISyncCycleNonSim;
								}
								if ( maxUnitsThisCycle <= 0 )
									break;
							}
						}
					}
					


					// When nomad planets have changed the wormhole graph, the whole graph is
					// written as the planet count, then for each planet its number, its link count
					// and the linked numbers, with delimiters between. It is queued to the AI
					// thread as one WormholeGridUpdate. The temporary buffer is released in
					// finally even if writing throws.
					if (MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid)
					{
						string planetLinksString = string.Empty;
						ZenmevelSerializationBuffer wBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
						try
						{
							wBuffer.Add(planets.Count);
							for (int p = 0; p < planets.Count; p++)
							{
								Planet planet = planets[p];
								wBuffer.AddDelimiterAnd(planet.PlanetNumber);
								wBuffer.AddDelimiterAnd(planet.LinkedPlanets.Count);
								for (int l = 0; l < planet.LinkedPlanets.Count; l++)
								{
									Planet linked = planet.LinkedPlanets[l];
									wBuffer.AddDelimiterAnd(linked.PlanetNumber);
								}
							}
							planetLinksString = wBuffer.ToString();
						}
						finally
						{
							ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
						}
						if (planetLinksString.Length > 0)
						{
							AILoop.Instance.QueueAICommand(
								AICommand.Create(AICommandType.WormholeGridUpdate,
									planetLinksString));
						}
						MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid = false;
					}

					if ( maxFG > 0 )
						PutIntoColdStorageCycle++; //increment this after we've finished all planets, such that we don't re-use the arrangement from the last time we passed through
					
					// The host advances the AI sync cycle only when the budget was not used up, so
					// a cut-short sync cycle is resumed on the next call.
					if ( maxUnitsThisCycle > 0 && IsGameHostNonSim )
					{
						CurrentAISyncCycleNonSim++;
					}

					// Units set to regenerate whose player still has command stations move to the
					// planet of one station, chosen with GameRandomSim so every machine picks the
					// same one, and are placed at that planet's orbital command station if there
					// is one. A null planet turns the unit into a plain removal for a later pass.
					// Everything else is removed now.
					ForegroundObject removingObj = null;
					for ( int i = 0; i < removingFG.Count; i++ )
					{
						removingObj = removingFG[i];
						if ( removingObj.ToBeRegeneratedOnAnotherPlanet &&
							 removingObj.UnitData.Player.CommandStations.Count > 0 )
						{
							removingObj.ToBeRegeneratedOnAnotherPlanet = false;
							Planet planet = removingObj.UnitData.Player.CommandStations[Instance.GameRandomSim.Next( 0, removingObj.UnitData.Player.CommandStations.Count )].CurrentPlanet;
							if ( planet != null )
							{
								removingObj.SetCurrentPlanet( planet, true, true );
								if ( planet.OrbitalCommandStation != null )
									removingObj.LocationCenter = planet.OrbitalCommandStation.LocationCenter;
							}
							else
								removingObj.ToBeRemoved = true;
						}
						else
							this.RemoveFgObject( removingObj, true );
					}
					removingFG.Clear();

					OtherObject removingOth;
					for ( int i = 0; i < removingOther.Count; i++ )
					{
						removingOth = removingOther[i];
						// Shots are detonated before they are removed.
						if ( removingOth.TypeData.IsShot )
							removingOth.DoShotHit( false ); //explode the shot, if possible
						this.RemoveOtherObject( removingOth );
					}
					removingOther.Clear();
					#endregion

					if ( !IsExportingUnitRelativeChart )
					{
						// The cycle time is added to the per-turn total that is averaged at the
						// next turn start. The peak is kept for ten wall-clock seconds after it
						// was set, then both peak values are zeroed.
						this.swProcessing.Stop();
						this.LastProcessCycleMS = (int)swProcessing.ElapsedMilliseconds;
						this.TotalTurnProcessCycleMS += this.LastProcessCycleMS;
						if ( this.LastProcessCycleMS > this.MaxProcessCycleMS )
						{
							this.MaxProcessCycleMS = this.LastProcessCycleMS;
							this.MaxProcessCycleCycle = this.ProcessCycle;
							this.MaxProcessCycleTime = DateTime.Now;
						}
						else if ( ( DateTime.Now - this.MaxProcessCycleTime ).TotalSeconds > 10 ) //show the max process cycle time for ten seconds, then reset
						{
							this.MaxProcessCycleMS = 0;
							this.MaxCommandMS = 0;
						}

						// Finishing a cycle clears the waiting state, which stops the ping above.
						this.WaitingOnNextTurn = false;
					}

					#endregion
					}
				}
				else //we were waiting for the next turn
				{
					// The flag is set and LastTurnEnd stamped only on the first call into this
					// state, so repeated calls do not restart the 3-second ping timer.
					if ( !this.WaitingOnNextTurn )
					{
						this.WaitingOnNextTurn = true;
						this.LastTurnEnd = DateTime.Now;
					}
				}

				#region Sim Waiting
				// In export mode this process makes its own turns. With none queued, it builds the
				// next turn string locally in the same '|'-separated order the host broadcasts,
				// with the export timer in the seed slot and an empty command field.
				if ( this.IsExportingUnitRelativeChart )
				{
					if ( this.NextTurns.Count == 0 )
					{
						//We have finished the current turn, and now need to request another one
						int timer = unitTypesForExportTimer;
						int nextTurn = this.Turn + 1;
						// The game second sent is never below the current GameSecond.
						if ( NextServerGameSecond < GameSecond )
							NextServerGameSecond = GameSecond;
						this.NextTurns.Add( new NextTurnData( nextTurn + "|" + NextServerGameSecond + "|" + timer
													+ "||" + ( this.RunStatus == RunStatus.Running || !GameSettings.UseTBSFriendlyPause ) + "|" + ( Instance.Options.Performance.BaseCyclesPerTurn + AddedNetworkCycles ) + "|" + GameSpeed + "|" + AddedNetworkCycles ) );
						this.WaitingOnNextTurn = false;
					}
				}
				else
				{
					#region Non-Export Turn
					// Only the host builds real turns, and only after the local player has started
					// the turn just processed, with no turn queued and no pause in progress.
					Player player = Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
					if ( IsGameHostNonSim && player.LastStartedTurn == this.ProcessingTurn
						&& this.NextTurns.Count == 0 && !IsPausing ) //See if the current turn is complete; and the next turn if not - The host generates the next turn, and all others validate it
					{
						// With TBS-friendly pause on, turns keep flowing while paused, carrying
						// DoFullRun as false; with it off, no turns are made unless running. Trial
						// mode stops turn building at MaxTrialTime unless a tutorial is active.
						if ( GameSettings.UseTBSFriendlyPause || RunStatus == RunStatus.Running )
						{
						if ( !IsTrialModeEffective || GameSecond < Options.Campaign.MaxTrialTime || CurrentTutorial != null )
						{
						bool isTurnComplete = true;
						// The host always marks its own player as connected.
						player.IsConnected = true;

						if ( IsExportingUnitRelativeChart )
						{
							//We're a faux-server in the Unit Chart.  We just want to check if it's time to start the next round with no penalty for anyone being disconnected
							if ( player.LastStartedTurn != this.ProcessingTurn || !player.IsLastStartedTurnSet )
								isTurnComplete = false;
						}
						else
						{
							// Any human player whose LastStartedTurn is unset, differs from the
							// host's, or is not Turn blocks the turn and is marked as waited on.
							// AI and minor faction players never block, and their waited-on flag
							// is always cleared.
							foreach ( Player p in players )
							{
								if ( player.LastStartedTurn != p.LastStartedTurn || !p.IsLastStartedTurnSet || p.LastStartedTurn != this.Turn )
								{
									if ( p.Type == PlayerType.Player )
									{
										isTurnComplete = false;
										p.IsBeingWaitedOn = true;
										continue;
									}
								}
								p.IsBeingWaitedOn = false;
							}
						}

						if ( isTurnComplete )
						{
							if ( !IsExportingUnitRelativeChart )
							{	//Desync Check
								// Each player's latest score string is frozen first. Then every
								// human's string is compared with the host's; a mismatch at the
								// same started turn marks that player as desynced, logs both
								// strings and announces it in chat. A player already marked is not
								// checked again.
								foreach ( Player play in players )
								{
									play.LastFullScoreString = play.LastScoreString;
								}
								string last = Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs ).LastFullScoreString;
								bool hadDesync = this.HasHadDesync;
								foreach ( Player play in players )
								{
									if ( play.Type != PlayerType.Player )
										play.IsConnected = true; //just manually retrigger this to true for AI and minor faction
									else
									{
										if ( play.HasDesync == false )
										{
											play.HasDesync = play.LastFullScoreString != last && play.LastStartedTurn == player.LastStartedTurn;

											if ( play.HasDesync == true )
											{
												Configuration.WriteToErrorFile( "DesyncErrors.txt", play.Name + " Desync Error",
													play.Name + " Sent: " + play.LastFullScoreString + "\r\n" + play.Name + " Should Have Been: " + last );

												SendIngameChat( play.Name + " " + Language.Current.GetValue( "DesyncDetected" ), true );
												this.HasHadDesync = true;
											}
										}
									}
								}
								// The global warning goes out only on the call where HasHadDesync
								// first becomes true.
								if ( !hadDesync && this.HasHadDesync )
								{
									NetworkServerWrapper.Instance.SendGlobalMessage( false, (NetworkMessageType)(byte)NetworkMessageType.ServerHasHadDesync, string.Empty ); //Give everyone this warning
								}
							}
							int seed = Configuration.NonSimRandom.Next(); //yes, synchronized with multiple threads all using this.  Doesn't need to be completely deterministic, just needs to be synchronized
								int nextTurn = this.Turn + 1;
								bool isDesync = false;
								// One desynced player stops turn building entirely: no commands
								// are sent and no turn is broadcast while any flag is set.
								foreach ( Player play in players )
								{
									if ( play.HasDesync )
									{
										isDesync = true;
										continue;
									}
								}
								// When a new game second is due and nobody is desynced, the AI
								// thread is kept running; in export mode it is stopped instead.
								if ( NextServerGameSecond > GameSecond && !isDesync ) //this is where we check the skip
								{
									if ( IsExportingUnitRelativeChart )
									{
										if ( AILoop.Instance.IsAIRunning )
											AILoop.Instance.IsAIRunning = false; //stop the scrolling
									}
									else
										AILoop.Instance.EnsureAIRunning();
								}

							if (!isDesync)
							{
							// Queued server commands are drained in order, one state string per
							// line, and GZip-compressed into a single field; with none queued the
							// field is empty.
							this.tempGameCommandBuffer.Clear(); //reuse this by clearing it out instead of allocating a new object
							string compressedCommands;
							if ( this.ServerCommands.Count > 0 )
							{
								while ( this.ServerCommands.Count > 0 )
								{
									GameCommand command = this.ServerCommands[0];
									command.WriteStateString( this.tempGameCommandBuffer );
									tempGameCommandBuffer.Add( '\n' );
									this.ServerCommands.RemoveAt( 0 );
								}
								compressedCommands = Compressor.CompressStringGZip( this.tempGameCommandBuffer.ToString(), true );
							}
							else
							{//immediately respond with an empty command list in the response
								compressedCommands = string.Empty;
							}

								if ( NextServerGameSecond < GameSecond )
									NextServerGameSecond = GameSecond;

								// A pending speed offset is applied once and the result clamped to
								// -10..10. Example: speed 8 with an offset of +5 becomes 10.
								int gameSpeed = ( this.GameSpeed );
								if ( this.ServerNextGameSpeedOffset != 0 )
								{ //handle speed changes
									gameSpeed += this.ServerNextGameSpeedOffset; 

									if ( gameSpeed < -10 )
										gameSpeed = -10;
									if ( gameSpeed > 10 )
										gameSpeed = 10;

									this.ServerNextGameSpeedOffset = 0;
								}

								// Field order, separated by '|': turn, game second, seed,
								// compressed commands, full-run flag, cycles per turn, game speed,
								// added cycles. It matches the export-mode string above that
								// NextTurnData parses.
								this.tempNextTurnDataBuffer.Clear(); //reuse this by clearing it out instead of allocating a new object
								this.tempNextTurnDataBuffer.Add( nextTurn );
								this.tempNextTurnDataBuffer.Add('|');
								this.tempNextTurnDataBuffer.Add( NextServerGameSecond );
								this.tempNextTurnDataBuffer.Add('|');
								this.tempNextTurnDataBuffer.Add( seed ); 
								this.tempNextTurnDataBuffer.Add('|');
								this.tempNextTurnDataBuffer.Add( compressedCommands );
								this.tempNextTurnDataBuffer.Add('|');
								// The full-run flag is true when running, or always when
								// TBS-friendly pause is off.
								this.tempNextTurnDataBuffer.Add( ( this.RunStatus == RunStatus.Running || !GameSettings.UseTBSFriendlyPause ).ToString() );
								this.tempNextTurnDataBuffer.Add('|');
								this.tempNextTurnDataBuffer.Add( Instance.Options.Performance.BaseCyclesPerTurn + AddedNetworkCycles );
								this.tempNextTurnDataBuffer.Add('|');
								this.tempNextTurnDataBuffer.Add( gameSpeed );
								this.tempNextTurnDataBuffer.Add('|');
								this.tempNextTurnDataBuffer.Add( AddedNetworkCycles );
								string sending = this.tempNextTurnDataBuffer.ToString();
								NetworkServerWrapper.Instance.SendGlobalMessage( true, (NetworkMessageType)NetworkMessageType.ServerSentNextTurnData, sending ); //This is our main send out signal of the data!
							

							#region Determine Player Count to Save/sync achievements

							// Host-only tallies for the AI: humans getting experience, humans
							// starting with a home command station, and which of the latter have
							// the highest and lowest score. The extremes start at 0 and
							// 1000000000, and ties keep the first player found.
							int numLatestWithHumanPlayers = 0;
							int numWithExperienceHumanPlayers = 0;
							int scoreHighest = 0, scoreLowest = 1000000000;
							foreach ( Player play in players )
							{
								if ( play.Type == PlayerType.AI )
									continue;
								if ( play.GetShouldReceiveExperiencePoints() )
									numWithExperienceHumanPlayers++;
								if ( play.GetStartsWithHumanHomeCommandStation() )
								{
									numLatestWithHumanPlayers++;
									if ( play.Score > scoreHighest )
									{
										scoreHighest = play.Score;
										Instance.HostOnly_PlayerNumberWithHighestScore = play.Number;
									}
									if ( play.Score < scoreLowest )
									{
										scoreLowest = play.Score;
										Instance.HostOnly_PlayerNumberWithLowestScore = play.Number;
									}
								}
							}

							#endregion
							// The AI turn is queued only when not paused. It carries the game
							// second, last AI command, tallies, next turn number, sync cycle, and
							// the current special forces and threat fleet target planets.
							if ( Instance.RunStatus != RunStatus.Paused )
							{
								AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.AITurn, GameSecond, LastAICommandNonSim,
								numLatestWithHumanPlayers,
								numWithExperienceHumanPlayers,
								Instance.HostOnly_PlayerNumberWithLowestScore,
								Instance.HostOnly_PlayerNumberWithHighestScore,
								nextTurn,
								CurrentAISyncCycleNonSim, SpecialForcesLogic.Instance.CurrentTargetPlanetID, ThreatFleetLogic.Instance.CurrentTargetPlanetID ) ); //send this to the AI as soon as possible (putting it in a queue so it gets done before the first cycle of the next turn)
							}
							}//desync check
						}//isTurnComplete check
						}//Trial mode check
						}//Pause to server pause check
					}
					#endregion
				}
				#endregion
			}


			// A non-empty per-unit AI debug buffer is written out and cleared at the end of every
			// call.
			if (Instance.debugBuffer_LogAILogicConcerningUnitID.GetLength() > 0)
			{
				Configuration.WriteToInfoFile("LogicLog_AILogicForIndividualShip_MainThread.txt", Instance.debugBuffer_LogAILogicConcerningUnitID.ToString());
				Instance.debugBuffer_LogAILogicConcerningUnitID.Clear();
			}


			if (AILoop.Instance.LastSentCommandsInsteadOfUnits)
				AILoop.Instance.SendAllQueuedAIUnitUpdates(false); //Doing this check here ensures that these units, just set during the AI config/update cycle, will stay at the end of the queue when we send it off.
			else
				AILoop.Instance.SendAllQueuedAICommands(false); //And same deal for here.


			// Because the flag flips after each send, successive calls alternate between the two
			// paths: units, then commands, then units.
			AILoop.Instance.LastSentCommandsInsteadOfUnits = !AILoop.Instance.LastSentCommandsInsteadOfUnits; //Interleave with each step

			// Both main-thread queues are drained on every call, including calls that ran no
			// cycle, and always after the simulation and network work above.
			QueueToMainThread.DoCommandTasks(); //Load the game based on Network Client (result from server's command)
			QueueToMainThread.DoGeneralTasks(); //Attrition and some others

			// Reaching the end means the game goes on; only the empty-planet checks after commands
			// return true.
			return false;
		}
	}

/*
 * Turns mouse presses and releases into view changes, unit selection and game commands for the
 * local player, with commands sent through RequestGameCommand rather than applied directly.
 * MouseDown handles galaxy-map clicks (planet selection, priority, notes, flares, find-ships
 * routing, layout dragging) and planet-view clicks (wormhole jumps, right-click orders,
 * double-click selection, starting a drag). MouseUp completes the press: it finishes rectangle
 * selection and ship placement, or in the lobby claims homeworlds. SkipNextMouseUp lets a press
 * that used the click silence its release, IsMouseDownGalaxyView drops a release after the view
 * switched, and SelectionOrigin carries the drag from press to release. FilterNewSelection narrows
 * freshly selected units by the held filter binds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;

public partial class Game
{
	/// <summary>
	/// Handles a press according to the current view and InputMode. Any branch that fully handles
	/// the click sets SkipNextMouseUp, so MouseUp does not act on the same click a second time.
	/// </summary>
	private void MouseDown(ClickType ClickType, bool IsDoubleClick)
	{
		// Returns before any shared state is touched, so a UI-less run records nothing for
		// MouseUp.
		if (IsUILess)
			return;
		// Records which view the press happened in. MouseUp ignores the release if the view
		// changed before it.
		IsMouseDownGalaxyView = ShowGalaxyView;
		// Set for every left press, then cleared again by the galaxy branch, by a minimap hit and
		// by the left release in MouseUp.
		if (ClickType == global::ClickType.Left)
			IsMouseDownLeftOnEmpty = true;

		// A stopped game still records the view and left-press flags above, but acts on nothing
		// else.
		if (RunStatus == global::RunStatus.Stopped)
			return;
		// Cleared on each press so that a suppression left over from an earlier click cannot carry
		// over.
		SkipNextMouseUp = false;

		// With this bind on, a right press only opens the default context menu at the cursor and
		// goes no further.
		if (ActiveKeyBinds[(int)KeyBind.ContextMenuOnRightClick] && ClickType == global::ClickType.Right)
		{
			ContextMenuWindow.Instance.ShowDefaultIfAny(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y, false);
			return;
		}

		// Applies only while a context menu is open and the press lands outside its bounds. The
		// menu's verdict decides whether the click goes on to normal handling.
		if (ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame && !ContextMenuWindow.Instance.Bounds.Contains(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToVector2()))
		{
			ContextMenuCheckOutsideMouseDownEventResultType mouseDownEvent = ContextMenuWindow.Instance.CheckOutsideMouseDownEvent(ClickType);
			switch (mouseDownEvent)
			{
				case ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult:
					// The menu ignored the press, so it may auto-close and the click still falls
					// through to the map or planet view.
					CheckForContextMenuAutoClose();
					break;
				// The menu used the press, so the click stops here and its release is swallowed;
				// this result also lets the menu auto-close.
				case ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldTryToCloseContextMenu:
					CheckForContextMenuAutoClose();
					SkipNextMouseUp = true;
					return;
				// Same as above, except that the menu stays open.
				case ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu:
					SkipNextMouseUp = true;
					return;
			}
		}

		if (ShowGalaxyView)
		{
			// A galaxy-view press never counts as a left press on empty space.
			IsMouseDownLeftOnEmpty = false;
			if (PopupListbox.IsVisible)
				PopupListbox.ClearItems();
			bool inGalaxyMap = false;
			// Walks backwards and stops at the first planet hit, so when circles overlap the
			// highest-index planet takes the click. Planets unknown to humans, obstacles and
			// planets farther than GalaxyRadius from the cursor are skipped.
			for (int citr = planets.Count - 1; citr >= 0; citr--)
			{
				Planet planet = planets[citr];
				if (!planet.KnownToHumans() || !(Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, planet.DisplayOnly_EffectiveGalaxyLocationCenter, Planet.GalaxyRadius) <= Planet.GalaxyRadius) || planet.IsObstacle)
					continue;

				// Marks that some planet was hit. A left press that misses every planet leaves the
				// mode at the end.
				inGalaxyMap = true;

				// Editing the alternate galaxy layout: a left press with Ctrl or Shift takes the
				// click away from the InputMode handling below. Shift picks the planet up for
				// dragging, which the left release in MouseUp clears; Ctrl alone does nothing
				// further.
				if (Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && (ActiveKeyBinds[(int)KeyBind.Ctrl] || ActiveKeyBinds[(int)KeyBind.Shift]) && ClickType == global::ClickType.Left)
				{
					if (ActiveKeyBinds[(int)KeyBind.Shift])
					{
						Instance.PlanetCurrentlyBeingDragged = planet;
					}
					break;
				}

				// Runs for the hit planet only. The break after the switch ends the planet loop.
				switch (InputMode)
				{
					case InputMode.Normal:
						if (ClickType == global::ClickType.Left)
						{
							// A left click makes this planet the current one, and a right click
							// sends a wormhole command toward it.
							SetPlanet(planet, false, true);
							break;
						}
						if (ClickType == global::ClickType.Right)
						{
							SendWormholeCommand(planet, true);
							break;
						}
						break;
					case InputMode.PlanetPriority:
						// A left click sends the chosen PlanetPriorityLevel. Any other button
						// sends -1 instead.
						int newPriority = -1;
						if (ClickType == global::ClickType.Left)
							newPriority = PlanetPriorityLevel;
						GameCommand priorityCommand = GameCommand.Create(GameCommandType.SetPlanetPriority, false);
						priorityCommand.Fill(Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), newPriority, planet.PlanetNumber);
						RequestGameCommand(priorityCommand);
						// While the Shift bind is held, the mode stays active so several planets can
						// be set in a row. The same rule applies in the flare and placement modes.
						if (!ActiveKeyBinds[(int)KeyBind.Shift])
							InputMode = InputMode.Normal;
						break;
					// A left click opens the notes window for the planet. Any other button leaves
					// notes mode without opening it.
					case InputMode.PlanetNotes:
						if (ClickType == global::ClickType.Left)
							PlanetNotesWindow.Instance.Show(planet);
						else
							InputMode = InputMode.Normal;
						break;
					case InputMode.Flare:
						if (ClickType == global::ClickType.Left)
						{
							GameCommand command = GameCommand.Create(GameCommandType.CreateFlare, false);
							// Both coordinates are the same fixed value, because no point on a
							// planet is picked from the galaxy map.
							int flareCoordinate = 600000;
							command.Fill(Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), flareCoordinate, flareCoordinate, planet.PlanetNumber);
							RequestGameCommand(command);
							if (!ActiveKeyBinds[(int)KeyBind.Shift])
								InputMode = InputMode.Normal;
						}
						else
							InputMode = InputMode.Normal;
						break;
					case InputMode.FindShips:
						// Find-ships mode matches units either by ship class (this branch) or by
						// exact unit type (the FindShipType branch). In both, a left click toggles
						// the planet as a source and a right click sends the found units to the
						// clicked planet.
						if (IsFindByShipShipType)
						{
							if (ClickType == global::ClickType.Left)
							{
								planet.IsFindSelected = !planet.IsFindSelected;
							}
							else if (ClickType == global::ClickType.Right)
							{
								List<ForegroundObject> foundObjectsOnPlanet;
								string pathString = string.Empty;
								GameCommand command;
								// Override (2) wins over queue (1) when both modifiers are held,
								// and 0 means neither.
								int priorityFlags = ActiveKeyBinds[(int)KeyBind.FindShipsOverrideModifier] ? 2 : ActiveKeyBinds[(int)KeyBind.FindShipsQueueModifier] ? 1 : 0;
								foreach (Planet otherPlanet in planets)
								{
									// Source planets are those toggled on with a left click that
									// have a positive FindCount. The clicked planet itself may be
									// one of them.
									if (otherPlanet.FindCount <= 0 || !otherPlanet.IsFindSelected)
										continue;
									pathString = string.Empty;
									foundObjectsOnPlanet = otherPlanet.PlayerUnits[Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)].Units;
									foreach (ForegroundObject foundObject in foundObjectsOnPlanet)
									{
										if (foundObject.UnitData.Immutable.ShipType != FindShipShipType)
											continue;
										// The path is built once per source planet, from the first
										// matching unit, and reused for its later units.
										if (pathString == string.Empty)
										{
											if (otherPlanet == planet)
											{
												// Units already on the destination get a path of
												// just its number.
												pathString = planet.PlanetNumber.ToString();
											}
											else
											{
												List<Planet> planetsInPath;
												planetsInPath = FindShortestPathBetweenPlanetsSimOrNonSim(otherPlanet, planet, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), true, false, true, false, false);
												// Path planet numbers are joined with ':', so a
												// route through planets 4, 7 and 9 becomes "4:7:9".
												foreach (Planet planetInPath in planetsInPath)
												{
													if (pathString != string.Empty)
														pathString += ":";
													pathString += planetInPath.PlanetNumber;
												}
											}
										}
										command = GameCommand.Create(GameCommandType.SetWormholePath, false);
										command.Fill(foundObject.FGObjectNumber, pathString, priorityFlags, 0, 0, 0);
										RequestGameCommand(command);
									}
								}
								// Right-clicking ends the search: the mode and every find setting
								// go back to their idle values.
								InputMode = InputMode.Normal;
								FindShipType = null;
								IsFindByShipShipType = false;
								FindShipShipType = ShipType.None;
							}
						}
						else if (FindShipType != null)
						{
							if (ClickType == global::ClickType.Left)
							{
								planet.IsFindSelected = !planet.IsFindSelected;
							}
							else if (ClickType == global::ClickType.Right)
							{
								List<ForegroundObject> foundObjectsOnPlanet;
								string pathString = string.Empty;
								GameCommand command;
								int priorityFlags = ActiveKeyBinds[(int)KeyBind.FindShipsOverrideModifier] ? 2 : ActiveKeyBinds[(int)KeyBind.FindShipsQueueModifier] ? 1 : 0;
								foreach (Planet otherPlanet in planets)
								{
									if (otherPlanet.FindCount <= 0 || !otherPlanet.IsFindSelected)
										continue;
									pathString = string.Empty;
									foundObjectsOnPlanet = otherPlanet.PlayerUnits[Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)].Units;
									foreach (ForegroundObject foundObject in foundObjectsOnPlanet)
									{
										// Reset for each unit, so a unit after a rejected path
										// builds the path again and is judged the same way.
										bool addIt = true;
										if (foundObject.UnitData.Immutable.Type != FindShipType.Immutable.Type)
											continue;
										if (pathString == string.Empty)
										{
											if (otherPlanet == planet)
											{
												pathString = planet.PlanetNumber.ToString();
											}
											else
											{
												List<Planet> planetsInPath;
												planetsInPath = FindShortestPathBetweenPlanetsSimOrNonSim(otherPlanet, planet, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), true, false, true, false, false);
												Planet lastPlanet = null;
												foreach (Planet planetInPath in planetsInPath)
												{
													// A path that crosses a link humans cannot see is
													// dropped. The unit gets no command, and the cleared
													// string makes the next unit rebuild the path.
													if (lastPlanet != null && !lastPlanet.HumansCanSeeLinkTo(planetInPath))
													{
														addIt = false;
														pathString = string.Empty;
														break;
													}
													if (pathString != string.Empty)
														pathString += ":";
													pathString += planetInPath.PlanetNumber;
													lastPlanet = planetInPath;
												}
											}
										}
										// Only units with a path made entirely of visible links
										// are sent.
										if (addIt)
										{
											command = GameCommand.Create(GameCommandType.SetWormholePath, false);
											command.Fill(foundObject.FGObjectNumber, pathString, priorityFlags, 0, 0, 0);
											RequestGameCommand(command);
										}
									}
								}
								InputMode = InputMode.Normal;
								FindShipType = null;
								IsFindByShipShipType = false;
								FindShipShipType = ShipType.None;
							}
						}
						break;
				}
				break;
			}
			// A left click on empty galaxy space cancels whatever mode was active.
			if (ClickType == global::ClickType.Left && !inGalaxyMap)
				InputMode = InputMode.Normal;
		}
		else
		{
			// Planet view needs a current planet. Without one, nothing is handled and
			// SetSelectedCenter is not called.
			if (LocalCurrentPlanetNonSim == null)
				return;
			bool zoom = GetIsFarZoom();

			// A click the minimap takes is consumed entirely: its release is skipped and it is not
			// treated as a left press on empty space.
			if (miniMap != null && miniMap.CheckForMouseEvent())
			{
				SkipNextMouseUp = true;
				IsMouseDownLeftOnEmpty = false;
				return;
			}

			if (PopupListbox.IsVisible)
				PopupListbox.ClearItems();

			switch (InputMode)
			{
				case InputMode.Normal:
					Planet wormholeToJumpTo = null;
					// With the wormhole-targeting bind held, the first wormhole under the cursor
					// that has an endpoint decides the click.
					if (ActiveKeyBinds[(int)KeyBind.WormholeTargetingModifier])
					{
						foreach (OtherObject wormhole in LocalCurrentPlanetNonSim.FgWormholes)
						{
							if (wormhole.MobileData.WormholeData.WormholeEndpoint == null)
								continue;
							wormhole.MobileData.SetCursorIsOver(wormhole, zoom, true);
							if (wormhole.MobileData.CursorIsOver)
							{
								// A left click switches the view to the far end only if humans can
								// see that link. It returns either way, so a left click on a
								// wormhole never selects units.
								if (ClickType == global::ClickType.Left)
								{
									if (LocalCurrentPlanetNonSim.HumansCanSeeLinkTo(wormhole.MobileData.WormholeData.WormholeEndpoint))
										SetPlanet(wormhole.MobileData.WormholeData.WormholeEndpoint, true, false);
									return;
								}
								if (ClickType == global::ClickType.Right)
								{
									// A right click only stores the endpoint. The unit scan below
									// then decides whether a selected unit exists to send through
									// it.
									wormholeToJumpTo = wormhole.MobileData.WormholeData.WormholeEndpoint;
								}
								break;
							}
						}
					}
					List<ForegroundObject> fgPlayerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;

					if (ClickType == global::ClickType.Right)
					{
						ForegroundObject unit;
						bool foundEnemyUnit = false;
						bool foundSelectedFriendlyUnit = false;
						ForegroundObject friendlyFocusUnit = null;
						// Scans units backwards, ignoring dead, removed and invincible ones. It
						// notes whether any unit is selected and what is under the cursor: an
						// allied or player-ally unit becomes the move focus, and a visible enemy
						// or hostile minor-faction unit marks an attack.
						for (int itr = fgPlayerUnits.Count - 1; itr >= 0; itr--)
						{
							unit = fgPlayerUnits[itr];
							if (unit.Health <= 0 || unit.ToBeRemoved || unit.UnitData.Immutable.IsInvincible)
								continue;
							if (unit.IsSelectedNonSim)
								foundSelectedFriendlyUnit = true;
							unit.SetCursorIsOver(zoom, true);
							if (unit.CursorIsOver)
							{
								if (unit.ActionStatus == ActionStatus.MinorFaction)
								{
									switch (unit.UnitData.Immutable.MinorFactionStance)
									{
										case MinorFactionStance.PlayerAlly:
										case MinorFactionStance.AllyToAll:
											friendlyFocusUnit = unit;
											break;
										case MinorFactionStance.EnemyToAll:
										case MinorFactionStance.AIAlly:
											if (unit.CloakingLevel != CloakingLevel.Full)
												foundEnemyUnit = true;
											break;
									}
								}
								else if (Player.AreSameTeam(unit.UnitData.PlayerNumber, Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
								{
									friendlyFocusUnit = unit;
								}
								else if (unit.CloakingLevel != CloakingLevel.Full && unit.UnitData.Immutable.GetIsManuallyTargetable(Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
								{
									foundEnemyUnit = true;
								}
							}
							// Stops early once a selected unit exists and a wormhole or enemy
							// target is known, since nothing later can change the order chosen.
							if (foundSelectedFriendlyUnit && (wormholeToJumpTo != null || foundEnemyUnit))
								break;
						}
						// Orders go out only when some unit is selected. A wormhole target beats
						// an attack, an attack beats a move, and the move can be turned off with
						// NoMoveOnRightClick.
						if (foundSelectedFriendlyUnit)
						{
							if (wormholeToJumpTo != null)
							{
								SendWormholeCommand(wormholeToJumpTo, false);
							}
							else if (foundEnemyUnit)
							{
								SendAttackCommand(ZenmevelMouseInput.NonGUIInstance.WorldPoint);
							}
							else if(!ActiveKeyBinds[(int)KeyBind.NoMoveOnRightClick])
							{
								SendMoveCommand(ZenmevelMouseInput.NonGUIInstance.WorldPoint, friendlyFocusUnit);
							}
						}
					}
					if (ClickType == global::ClickType.Left)
					{
						// A second click within 0.3 of the last double-click selection counts as a
						// rapid click. Rapid clicks also match units of the same ship class, not
						// just the same exact type.
						bool isSecondRapidClick = DeltaTimeSinceLastDoubleClickSelect < 0.3f;
						if (IsDoubleClick || isSecondRapidClick)
						{
							// Right and bottom edges of the viewport, used to skip units that are
							// entirely off screen.
							int viewportRight = ViewportX + ViewportWidth;
							int viewportBottom = ViewportY + ViewportHeight;
							ForegroundObject unit;
							for (int itr = fgPlayerUnits.Count - 1; itr >= 0; itr--)
							{
								unit = fgPlayerUnits[itr];
								// Without Ctrl or Shift, the double click replaces the current
								// selection instead of adding to it.
								if (unit.IsSelectedNonSim && !ActiveKeyBinds[(int)KeyBind.Ctrl] && !ActiveKeyBinds[(int)KeyBind.Shift])
									unit.IsSelectedNonSim = false;
							}
							if (objectWithCursorOver != null)
							{
								bool wasSelected = false;
								ZenmevelRectangle rect;
								foreach (ForegroundObject candidateUnit in fgPlayerUnits)
								{
									bool shouldSelect = false;
									if (candidateUnit.UnitData.Immutable.Type == objectWithCursorOver.UnitData.Immutable.Type)
									{
										shouldSelect = true;
									}
									else if (isSecondRapidClick)
									{
										// For these faction combat classes, the class alone is too
										// broad. Units match only when both type names end in the
										// same NormalCombatShip, AdvancedCombatShip or CommandShip
										// suffix. Every other class matches on ShipType.
										switch (candidateUnit.UnitData.Immutable.ShipType)
										{
											case ShipType.HumanMinerCombatShip:
											case ShipType.ZenithRefugeeCombatShip:
											case ShipType.NeinzulMournerCombatShip:
											case ShipType.GraySpireCombatShip:
											case ShipType.HumanResistanceCombatShip:
												if (candidateUnit.UnitData.Immutable.Type.ToString().EndsWith("NormalCombatShip") && objectWithCursorOver.UnitData.Immutable.Type.ToString().EndsWith("NormalCombatShip"))
													shouldSelect = true;
												else if (candidateUnit.UnitData.Immutable.Type.ToString().EndsWith("AdvancedCombatShip") && objectWithCursorOver.UnitData.Immutable.Type.ToString().EndsWith("AdvancedCombatShip"))
													shouldSelect = true;
												else if (candidateUnit.UnitData.Immutable.Type.ToString().EndsWith("CommandShip") && objectWithCursorOver.UnitData.Immutable.Type.ToString().EndsWith("CommandShip"))
													shouldSelect = true;
												break;
											default:
												if (candidateUnit.UnitData.Immutable.ShipType == objectWithCursorOver.UnitData.Immutable.ShipType)
													shouldSelect = true;
												break;
										}
									}
									if (!shouldSelect)
										continue;
									rect = candidateUnit.CalculateDisplayBounds();
									// Skips units whose display bounds lie wholly outside the
									// viewport, so only on-screen units join the selection.
									if (rect.Right < ViewportX || rect.Bottom < ViewportY || rect.X > viewportRight || rect.Y > viewportBottom)
										continue;
									wasSelected = candidateUnit.IsSelectedNonSim;
									// Holding the Ctrl bind deselects the matched units instead of
									// selecting them.
									candidateUnit.IsSelectedNonSim = !ActiveKeyBinds[(int)KeyBind.Ctrl];
									// The sound plays only when a unit's selection state actually
									// changes.
									if (wasSelected != candidateUnit.IsSelectedNonSim)
										PlaySoundIfNotPlaying("SelectUnits", SoundType.Interface);
								}
								// The double click has already made the selection, so its release
								// must not start a rectangle selection as well.
								SkipNextMouseUp = true;
							}
							// Only a true double click restarts the value compared with 0.3 above.
							// A rapid follow-up leaves it as it is.
							if (!isSecondRapidClick)
								DeltaTimeSinceLastDoubleClickSelect = 0.0f;
						}
						else
						{
							// A plain left press starts a 1x1 drag rectangle at the world point.
							// MouseUp reads SelectionOrigin to finish the drag.
							SelectionRectangle = ZenmevelRectangle.Create(ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, 1, 1);
							SelectionOrigin = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
						}
					}
					break;
				case InputMode.Flare:
					if (ClickType == global::ClickType.Left)
					{
						if (LocalCurrentPlanetNonSim != null)
						{
							GameCommand command = GameCommand.Create(GameCommandType.CreateFlare, false);
							// In planet view, the flare goes at the clicked world point. Shift
							// keeps flare mode active for more placements, and a non-left click
							// cancels it.
							command.Fill(Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, LocalCurrentPlanetNonSim.PlanetNumber);
							RequestGameCommand(command);
							if (!ActiveKeyBinds[(int)KeyBind.Shift])
								InputMode = InputMode.Normal;
						}
					}
					else
					{
						InputMode = InputMode.Normal;
					}
					break;
			}
			// Recomputes the selection center after every planet-view press that gets this far.
			SetSelectedCenter();
		}
	}

	/// <summary>
	/// Handles a release. In the lobby it claims homeworlds. In game it finishes what the matching
	/// MouseDown began, unless that press asked for the release to be skipped.
	/// </summary>
	private void MouseUp(ClickType ClickType, bool IsDoubleClick, bool IsInsideGUIWindow)
	{
		if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
		{
			Planet clickedPlanet = null;
			int localPlayerNumber = Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
			List<Planet> allPlanets = Instance.planets;
			// No break here: each later hit overwrites the earlier one, so the lowest-index planet
			// under the cursor wins.
			for (int itr = allPlanets.Count - 1; itr >= 0; itr--)
			{
				Planet planet = allPlanets[itr];
				if (Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, planet.DisplayOnly_EffectiveGalaxyLocationCenter, Planet.GalaxyRadius) <= Planet.GalaxyRadius)
					clickedPlanet = planet;
			}
			// Only valid starting positions can be claimed, and a click on empty space does
			// nothing.
			if (clickedPlanet == null || !clickedPlanet.IsValidStartingPosition)
				return;
			if (Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GetMaySelectHomeworlds())
			{
				if (ActiveKeyBinds[(int)KeyBind.ClaimOrReleaseAllHomeworlds])
				{
					// -999 means "not set". A button other than left or right leaves it there, so
					// no request is sent.
					int assignAll = -999;
					if (ClickType == global::ClickType.Left)
					{
						assignAll = localPlayerNumber;
					}
					else if (ClickType == global::ClickType.Right)
					{
						// Right click with the claim-all bind sends -1 for every uncontrolled
						// starting position. Left click claims them all for the local player.
						assignAll = -1;
					}
					if (assignAll > -999)
					{
						foreach (Planet planet in allPlanets)
						{
							if (planet.ControllingPlayer < 0 && planet.IsValidStartingPosition)
								Instance.RequestPlanetControl(planet.PlanetNumber, assignAll);
						}
					}
				}
				else if (ClickType == global::ClickType.Left)
				{
					// A left click toggles the claim: a planet the local player already controls
					// is released (-1), and any other planet is claimed.
					Instance.RequestPlanetControl(clickedPlanet.PlanetNumber, clickedPlanet.ControllingPlayer == localPlayerNumber ? -1 : localPlayerNumber);
				}
				else if (ClickType == global::ClickType.Right)
				{
					BonusShipSelectionWindow.Instance.Show(clickedPlanet.PlanetNumber);
				}
			}
		}
		else
		{
			// Left-release cleanup runs even when the game is stopped or UI-less, so the
			// empty-press flag and the layout drag never stay stuck.
			if (ClickType == global::ClickType.Left)
			{
				IsMouseDownLeftOnEmpty = false;
				PlanetCurrentlyBeingDragged = null;
			}
			if (RunStatus == global::RunStatus.Stopped || IsUILess)
				return;
			// A press that already handled the click is matched by exactly one swallowed release.
			if (SkipNextMouseUp)
			{
				SkipNextMouseUp = false;
			}
			else
			{
				// The view switched between press and release, so the release belongs to neither
				// view.
				if (IsMouseDownGalaxyView != ShowGalaxyView)
					return;
				if (!ShowGalaxyView)
				{
					// Double clicks were fully handled on the press.
					if (LocalCurrentPlanetNonSim == null || IsDoubleClick)
						return;
					List<ForegroundObject> fgPlayerUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
					switch (InputMode)
					{
						case InputMode.Normal:
							if (ClickType == global::ClickType.Left)
							{
								// An origin of exactly (0,0) is read as "no drag started", so a
								// release without a matching press selects nothing.
								if (SelectionOrigin.X != 0 || SelectionOrigin.Y != 0)
								{
									SetSelectionRectangleFromPoint(ZenmevelMouseInput.NonGUIInstance.ScreenPoint);
									// A zero-size rectangle means a plain click. It is widened to
									// 1x1 so the later tests still have an area.
									bool isSingleClick = SelectionRectangle.Width == 0 && SelectionRectangle.Height == 0;
									if (SelectionRectangle.Width == 0)
										++SelectionRectangle.Width;
									if (SelectionRectangle.Height == 0)
										++SelectionRectangle.Height;
									ForegroundObject foregroundObject;
									List<ForegroundObject> newlySelected = new List<ForegroundObject>();
									List<ForegroundObject> totallySelected = new List<ForegroundObject>();
									bool zoomed = GetIsFarZoom();
									bool wasInRectangle;
									bool prioritizedASingleValue = false;
									// Ctrl removes hit units from the selection. On a single
									// click, only the first hit unit is removed.
									bool removeFromSelectionInsteadMode = ActiveKeyBinds[(int)KeyBind.Ctrl];
									for (int itr = fgPlayerUnits.Count - 1; itr >= 0; --itr)
									{
										foregroundObject = fgPlayerUnits[itr];
										if (isSingleClick)
										{
											foregroundObject.SetCursorIsOver(zoomed, true);
											wasInRectangle = foregroundObject.CursorIsOver;
										}
										else
										{
											wasInRectangle = Mat.RectIntersectsCircle(SelectionRectangle, foregroundObject.LocationCenter, foregroundObject.UnitData.Immutable.LoneUnitRadius);
										}
										if (removeFromSelectionInsteadMode)
										{
											if (foregroundObject.IsSelectedNonSim && !(isSingleClick && prioritizedASingleValue) && wasInRectangle)
											{
												foregroundObject.IsSelectedNonSim = false;
												prioritizedASingleValue = true;
											}
										}
										else if (ActiveKeyBinds[(int)KeyBind.Shift])
										{
											// Shift adds hit units to the selection. On a single
											// click, only the first unit under the cursor is
											// added.
											if (wasInRectangle && !foregroundObject.IsSelectedNonSim && (!isSingleClick || newlySelected.Count == 0))
												foregroundObject.IsSelectedNonSim = true;
										}
										else
											foregroundObject.IsSelectedNonSim = wasInRectangle;
										// newlySelected holds selected units that were hit and is
										// what the filters act on. totallySelected also includes
										// earlier selections outside the rectangle.
										if (foregroundObject.IsSelectedNonSim)
										{
											if (wasInRectangle)
												newlySelected.Add(foregroundObject);
											totallySelected.Add(foregroundObject);
										}
									}
									// Filters apply only when adding to the selection. Removing
									// with Ctrl is never filtered.
									if (!removeFromSelectionInsteadMode)
										FilterNewSelection(newlySelected, true);
									if (isSingleClick)
									{
										// A plain single click on overlapping units keeps only the
										// one nearest the cursor's world point. Every other unit
										// in totallySelected is deselected, including ones
										// selected before this click.
										if (totallySelected.Count > 0 && !ActiveKeyBinds[(int)KeyBind.Shift] && !removeFromSelectionInsteadMode)
										{
											ForegroundObject closestUnit = null;
											int closestDistance = -1;
											for (int index = 0; index < totallySelected.Count; ++index)
											{
												foregroundObject = totallySelected[index];
												foregroundObject.IsSelectedNonSim = false;
												int distance = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.WorldPoint, foregroundObject.LocationCenter, closestDistance);
												// The first unit sets closestDistance from -1. Each
												// nearer unit then takes over and deselects the
												// previous winner.
												if (distance < closestDistance || closestDistance == -1)
												{
													if (closestUnit != null)
														closestUnit.IsSelectedNonSim = false;
													closestDistance = distance;
													foregroundObject.IsSelectedNonSim = true;
													closestUnit = foregroundObject;
												}
												else
													foregroundObject.IsSelectedNonSim = false;
											}
											PlaySound("SelectUnits", SoundType.Interface);
										}
									}
									else if (newlySelected.Count > 0)
										PlaySound("SelectUnits", SoundType.Interface);
								}
								ClearSelectionRectangle();
							}
							// Every release in Normal mode resets the rectangle to -1 values,
							// whether or not a drag was finished.
							SelectionRectangle = ZenmevelRectangle.Create(-1, -1, -1, -1);
							break;
						case InputMode.ShipPlacement:
							if (ClickType == global::ClickType.Left && !IsInsideGUIWindow)
							{
								// Releases within 300 ms of LastShipPlacementModeTime are ignored.
								if ((DateTime.Now - LastShipPlacementModeTime).TotalMilliseconds > 300.0)
								{
									// A placement marked red is refused with a buzz. The early
									// return also skips SetSelectedCenter.
									if (LastShipPlacementModeRed)
									{
										PlaySound("Buzz", SoundType.Interface);
										return;
									}
									else
									{
										LastShipPlacementModeTime = DateTime.Now;
										if (Instance.ShipPlacementConstructionTemplate != Instance.DefaultSinglePlacementConstructionTemplate)
										{
											if (Instance.ShipPlacementConstructionTemplate != null && Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 0)
											{
												int placementCount = 0;
												ZenmevelCharacterBuffer zenmevelCharacterBuffer = new ZenmevelCharacterBuffer();
												foreach (RefPair<ZenmevelPoint, ForegroundObjectType> unitPlacement in Instance.ShipPlacementConstructionTemplate.UnitPlacements)
												{
													++placementCount;
													if (!zenmevelCharacterBuffer.GetIsEmpty())
														zenmevelCharacterBuffer.Add('@');
													// Each placement becomes "x,y" (offset plus snapped
													// cursor) and they are joined with '@'. For offsets
													// (0,0) and (10,5) with the cursor at (100,200), the
													// result is "100,200@110,205".
													zenmevelCharacterBuffer.Add(SnappedCursorPosition.X + unitPlacement.LeftItem.X).Add(',').Add(SnappedCursorPosition.Y + unitPlacement.LeftItem.Y);
												}
												GameCommand command = GameCommand.Create(GameCommandType.PlaceConstructionTemplate, false);
												// The count goes in negated, for example -2 for two
												// placements. The unit type comes from the first
												// placement, and the flag is 1 when there is more
												// than one placement.
												command.Fill(-placementCount, buildingObject == null ? -1 : buildingObject.FGObjectNumber, (int)Instance.ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem, relatedPlayer, LocalCurrentPlanetNonSim.PlanetNumber, zenmevelCharacterBuffer.ToString(), 0, 0, Instance.ShipPlacementConstructionTemplate.UnitPlacements.Count > 1 ? 1 : 0, 0, 1);
												Instance.RequestGameCommand(command);
											}
										}
										else
										{
											// The hundreds modifier places 5 ships and the
											// thousands modifier 10. It is 1 otherwise, and also
											// whenever the unit type disallows multi-placement.
											int max = ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsHundreds] ? 5 : ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsThousands] ? 10 : 1;
											ForegroundObjectType type = Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem;
											ForegroundUnitType unitType = null;
											if (DatabaseContent.UnitTypes[(int)type] != null)
												unitType = DatabaseContent.UnitTypes[(int)type];
											if (unitType != null && unitType.Immutable.DisallowMultiPlace)
												max = 1;
											for (int index = 0; index < max; ++index)
											{
												GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
												command.Fill(-1, buildingObject == null ? -1 : buildingObject.FGObjectNumber, (int)type, relatedPlayer, LocalCurrentPlanetNonSim.PlanetNumber, ZenmevelMouseInput.NonGUIInstance.WorldPoint.X, ZenmevelMouseInput.NonGUIInstance.WorldPoint.Y, 0, max > 1 ? 1 : 0);
												Instance.RequestGameCommand(command);
											}
										}
										// Moves the timestamp five minutes into the past, so the
										// 300 ms gate does not block the next placement.
										LastShipPlacementModeTime = DateTime.Now.AddMinutes(-5.0);
										// Without Shift, placement mode ends and the default
										// template goes back to no unit type.
										if (!ActiveKeyBinds[(int)KeyBind.Shift])
										{
											InputMode = InputMode.Normal;
											Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
											Instance.ShipPlacementConstructionTemplate = Instance.DefaultSinglePlacementConstructionTemplate;
										}
									}
								}
							}

							// A right release cancels placement, unless it lands inside an open
							// context menu.
							if (ClickType == global::ClickType.Right && (!ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame || !ContextMenuWindow.Instance.Bounds.Contains(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToVector2())))
							{
								InputMode = InputMode.Normal;
								Instance.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
								Instance.ShipPlacementConstructionTemplate = Instance.DefaultSinglePlacementConstructionTemplate;
							}
						break;
					}
					SetSelectedCenter();
				}
			}
		}
	}

	/// <summary>
	/// Narrows a fresh selection by clearing IsSelectedNonSim on units in NewlySelected. Units
	/// selected earlier are never touched. Level, engine and health filters run only while
	/// SelectionFilterModifier is held. Then, if any unit is military, the non-military ones are
	/// dropped.
	/// </summary>
	public void FilterNewSelection(List<ForegroundObject> NewlySelected, bool TryFilterToMilitary)
	{
		// One slot per ship level, so ShipLevel must be 0 to 5 or the lookup below throws.
		bool[] excludedShipLevels = new bool[6];
		bool wasAlreadySet = false;
		if (ActiveKeyBinds[(int)KeyBind.SelectionFilterModifier])
		{
			// If any level key is held, every level is excluded except the held ones. Holding
			// levels 1 and 3 deselects units at levels 0, 2, 4 and 5.
			if (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel0] || ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel1] || (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel2] || ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel3]) || (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel4] || ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel5]))
			{
				wasAlreadySet = true;
				for (int index = 0; index < excludedShipLevels.Length; ++index)
					excludedShipLevels[index] = true;
				if (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel0])
					excludedShipLevels[0] = false;
				if (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel1])
					excludedShipLevels[1] = false;
				if (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel2])
					excludedShipLevels[2] = false;
				if (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel3])
					excludedShipLevels[3] = false;
				if (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel4])
					excludedShipLevels[4] = false;
				if (ActiveKeyBinds[(int)KeyBind.SelectionFilterShipLevel5])
					excludedShipLevels[5] = false;
			}
		}
		if (wasAlreadySet)
		{
			foreach (ForegroundObject newlySelected in NewlySelected)
			{
				if (excludedShipLevels[newlySelected.UnitData.Immutable.ShipLevel])
					newlySelected.IsSelectedNonSim = false;
			}
		}

		if (ActiveKeyBinds[(int)KeyBind.SelectionFilterModifier] && ActiveKeyBinds[(int)KeyBind.SelectionFilterEngineDamage])
		{
			foreach (ForegroundObject newlySelected in NewlySelected)
			{
				// With SelectionFilterUndamagedEngines held, only undamaged engines are kept.
				// Otherwise only units with engine damage are kept.
				if (ActiveKeyBinds[(int)KeyBind.SelectionFilterUndamagedEngines])
				{
					if (newlySelected.EngineDamage > 0)
						newlySelected.IsSelectedNonSim = false;
				}
				else if (newlySelected.EngineDamage <= 0)
					newlySelected.IsSelectedNonSim = false;
			}
		}

		// Below one third takes priority over below two thirds. Zero means no health filter.
		FInt healthThreshold = Mat.Zero;
		if (ActiveKeyBinds[(int)KeyBind.SelectionFilterModifier])
		{
			if (ActiveKeyBinds[(int)KeyBind.SelectionFilterHealthBelowOneThird])
				healthThreshold = FInt.FromParts(0, 333);
			else if (ActiveKeyBinds[(int)KeyBind.SelectionFilterHealthBelowTwoThirds])
				healthThreshold = FInt.FromParts(0, 666);
		}
		if (healthThreshold > 0)
		{
			foreach (ForegroundObject newlySelected in NewlySelected)
			{
				// Deselects units whose health ratio is above the threshold. With the one-third
				// filter, 400 of 1000 health (0.4 > 0.333) is dropped.
				if ((FInt)newlySelected.Health / (FInt)newlySelected.UnitData.MaxHealth > healthThreshold)
					newlySelected.IsSelectedNonSim = false;
			}
		}

		// Keeping non-military units, or any active health filter, turns off the military filter.
		if (ActiveKeyBinds[(int)KeyBind.SelectionKeepsNonMilitary])
			TryFilterToMilitary = false;
		if (healthThreshold > 0)
			TryFilterToMilitary = false;

		bool hasMilitaryUnit = false;
		if (TryFilterToMilitary)
		{
			foreach (ForegroundObject newlySelected in NewlySelected)
			{
				if (newlySelected.GetEffectiveIsMilitaryUnitForSelection(true))
				{
					hasMilitaryUnit = true;
					break;
				}
			}
		}
		// A selection with no military unit is left as it is. Only a mixed selection has its
		// non-military units cleared.
		if (!hasMilitaryUnit)
			return;
		foreach (ForegroundObject newlySelected in NewlySelected)
		{
			if (!newlySelected.GetEffectiveIsMilitaryUnitForSelection(false))
				newlySelected.IsSelectedNonSim = false;
		}
	}
}

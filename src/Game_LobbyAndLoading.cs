/*
 * Handles the lobby and save-loading side of the game: it places joining connections into player
 * slots, packs player, readiness, map and option state into pipe-delimited network messages,
 * relays chat, and routes planet control and bonus-ship changes as client requests or host
 * notices. Which path runs depends on IsGameHostNonSim. Loading a save and starting from the lobby
 * are multi-stage processes. StartMultiStageProcess sets the process at step 0, the GUI calls
 * SetLastGUIMultiStageProcess after drawing, and ContinueMultiStageProcess then runs one step.
 * Progress between calls is kept in fields such as LoadingGameMessages and MessageParsingIndex.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Steamworks;

public partial class Game 
{
    #region method definitions
    #region networking methods
    /// <summary>
    /// Gives a connecting client a player slot and replies to that connection index only. Once
    /// RunStatus is past GameStart, it first tries to reconnect the client to a slot by name, then
    /// takes an unnamed human slot, and otherwise reports the game as full. In the lobby it rejects
    /// a duplicate name and then claims the first Open slot.
    /// </summary>
    public void AssignNumberToPlayer(int ConnectionIndex, string PlayerName, bool IsTrialPlayer, string AvailableExpansions) {
	        if (RunStatus != RunStatus.GameStart) {
		            //look for a disconnected player with this name
		            foreach (Player loopPlayer in this.players) {
			                // A match needs the same name, a human slot, and a slot other than
			                // this process's own player, so a client can never take over the local
			                // player's slot.
			                if (loopPlayer.Name == PlayerName && loopPlayer.Type == PlayerType.Player && loopPlayer.Number != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs)) {
				                    loopPlayer.IsTrialPlayer = IsTrialPlayer;
				                    //found a player that was disconnected for this name!
				                    NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_ReconnectPlayer, 
						                                                                                loopPlayer.Number + "|" + PlayerName, ConnectionIndex);
				                    return;//we are done
				                }
			            }
		            //didn't find one with that name, so pick an empty slot
		            foreach (Player loopPlayer in this.players) {
			                // An empty name or the literal "???" counts as a free slot, but only
			                // human-type slots that are not the local player's can be filled.
			                if (loopPlayer.Name == string.Empty || loopPlayer.Name == "???") {
				                    if (loopPlayer.Type == PlayerType.Player && loopPlayer.Number != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs)) {
					                        //found one!
					                        loopPlayer.Name = PlayerName;
					                        loopPlayer.IsTrialPlayer = IsTrialPlayer;
					                        // Clears every expansion flag before applying the new
					                        // list, so flags left by an earlier occupant of the
					                        // slot do not carry over.
					                        for (int i = 0; i < loopPlayer.AvailableExpansions.Length; i++) {
						                            loopPlayer.AvailableExpansions[i] = false;
						                        }
					                        if (AvailableExpansions.Length > 0) {
						                            // The list holds dash-separated indices. For
						                            // example, "0-3-5" sets flags 0, 3 and 5. Entries
						                            // that are not numeric or fall outside the flag
						                            // array are skipped.
						                            string[] split = AvailableExpansions.Split('-');
						                            foreach (string s in split) {
							                                int expansionIndex;
							                                if (!int.TryParse(s, out expansionIndex)) continue;
							                                if (expansionIndex < 0 || expansionIndex >= loopPlayer.AvailableExpansions.Length) continue;
							                                loopPlayer.AvailableExpansions[expansionIndex] = true;
							                            }
						                        }
					                        // Uses the same C_ReconnectPlayer reply and
					                        // "number|name" payload as the reconnect path, so the
					                        // client handles both cases alike.
					                        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_ReconnectPlayer, 
							                                                                                loopPlayer.Number + "|" + PlayerName, ConnectionIndex);
					                        //send the update immediately!
					                        SendPlayerUpdate(loopPlayer.Number, -1, true);

					                        return;//we are done
					                    }
				                }
			            }
		            //no slots exist, total failure
		            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyGameIsFull, 
				                                                                        Language.Current.GetValue("InProgress"), ConnectionIndex);
		        } else {
			            //part of the lobby still, find a somewhat legit slot
			            foreach (Player loopPlayer in this.players) {
				                // Checks every slot, the host's own included, so a lobby joiner
				                // cannot share a name with anyone already present.
				                if (loopPlayer.Name == PlayerName) {
					                    NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyGameIsFull, 
						                                                                                Language.Current.GetValue("DuplicateNameA"),
						                                                                                ConnectionIndex);
					                    AddLobbyMessage(Language.Current.GetValue("DuplicateNameB1") + ConnectionIndex + Language.Current.GetValue("DuplicateNameB2"), true);
					                    return;
					                }
				            }
			            foreach (Player loopPlayer in this.players) {
				                // Slots are searched in list order. The slot type becomes Player
				                // before the reply, but the name is not stored here.
				                if (loopPlayer.Type == PlayerType.Open) {
					                    loopPlayer.Type = PlayerType.Player;
					                    StringBuilder stateString = new StringBuilder();
					                    Options.CreateStateString(stateString);
					                    // The payload is "number|name|optionsState", which gives
					                    // the new client the current game options in the same
					                    // message as its slot number.
					                    NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyPlayerNumberAssigned,
						                                                                                loopPlayer.Number + "|" + PlayerName + "|" + stateString.ToString(), ConnectionIndex);
					                    return;//we are done
					                }
				            }//found no slots
		            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.C_LobbyGameIsFull, 
				                                                                        Language.Current.GetValue("NoSlotsA"), ConnectionIndex);
		            //the game is full, can't join
		            AddLobbyMessage(Language.Current.GetValue("NoSlotsB1") + ConnectionIndex + Language.Current.GetValue("NoSlotsB2"), true);
		        }
	    }

    /// <summary>
    /// Broadcasts one slot's settings. The host sends for non-human slots, any process sends for
    /// its own slot, and DefinitelySend overrides both rules. The host sends to one player when
    /// ToPlayer &gt;= 0 and to everyone otherwise, while a client always sends to the server.
    /// PlayerNumber is used directly as the index into players.
    /// </summary>
    public void SendPlayerUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend) {
	        Player pl = this.players[PlayerNumber];
	        if ((this.IsGameHostNonSim && pl.Type != PlayerType.Player)
		            || (Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) == pl.Number || DefinitelySend))
		            {
			            // The receiver must parse fields in this order: number, type, color as
			            // int, name, AI difficulty, AI types, handicap, trial flag, three hide
			            // flags, role, and reserved flag. Booleans are written as their ToString
			            // text.
			            string content = PlayerNumber + "|" + (int)pl.Type + "|" + ColorMath.SerializeToInt(pl.Color) + "|" + pl.Name
				                + "|" + pl.AIDifficulty.RawValue + "|";
			            // AI types form one comma-separated field. For example, types 2 and 5 give
			            // "2,5", and an empty list leaves the field empty between its pipes.
			            bool first = true;
			            foreach (AIType aiType in pl.AITypeData.AITypes) {
				                if (first) first = false;
				                else content += ",";
				                content += ((int)aiType).ToString();
				            }
			            content += "|" + pl.HandicapInteger + "|" + pl.IsTrialPlayer + "|" + pl.HideAITypeOnGalaxyStats + "|" + pl.HideAIDifficultyOnGalaxyStats + "|" +
				                pl.HideHandicapOnGalaxyStats + "|" + (int)pl.HumanPlayerRole + "|" + pl.SlotIsReservedInLobby;
			            if (this.IsGameHostNonSim) {
				                if (ToPlayer >= 0) NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyPlayerUpdate, content, ToPlayer);
				                else NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyPlayerUpdate, content);
				            } else {
				                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyPlayerUpdate, content);
				            }
		        }
	    }

    /// <summary>
    /// Uses the same send rules as SendPlayerUpdate, with the short payload "number|True" or
    /// "number|False".
    /// </summary>
    public void SendReadinessUpdate(int PlayerNumber, int ToPlayer, bool DefinitelySend) {
	        Player pl = this.players[PlayerNumber];
	        if ((this.IsGameHostNonSim && pl.Type != PlayerType.Player)
		            || (Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) == pl.Number || DefinitelySend))
		            {
			            string content = PlayerNumber + "|" + pl.IsReadyToStart;
			            if (this.IsGameHostNonSim) {
				                if (ToPlayer >= 0) NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyReadinessUpdate, content, ToPlayer);
				                else NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_LobbyReadinessUpdate, content);
				            } else {
				                NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyReadinessUpdate, content);
				            }
		        }
	    }

    /// <summary>
    /// Always goes through the server wrapper, so only the host should call it. The payload order
    /// is planets, seed, IsFirst, style as int, and campaign type as int.
    /// </summary>
    public void SendLobbyMapUpdate(int NumberPlanets, int MapSeed, MapStyle MapStyle, CampaignType CampaignType, int ToPlayer, bool IsFirst) {
	        if (ToPlayer >= 0) NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyMapUpdate,
										               NumberPlanets + "|" + MapSeed + "|" + IsFirst + "|" + (int)MapStyle + "|" + (int)CampaignType, ToPlayer);
	        else NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_LobbyMapUpdate,
									         NumberPlanets + "|" + MapSeed + "|" + IsFirst + "|" + (int)MapStyle + "|" + (int)CampaignType);
	    }

    /// <summary>
    /// Sends the full options state string created by Options, either to one player or to all
    /// players.
    /// </summary>
    public void SendLobbyGameOptionsUpdate(int ToPlayer) {
	        StringBuilder stateString = new StringBuilder();
	        Options.CreateStateString(stateString);
	        if (ToPlayer >= 0) NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyGameOptionUpdate, stateString.ToString(), ToPlayer);
	        else NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_LobbyGameOptionUpdate, stateString.ToString());
	    }

    /// <summary>
    /// Does nothing for an empty message, or when the lobby will not be drawn next frame. When
    /// SendToAllPlayers is true, the text goes out as lobby chat with SendToSelf true. Otherwise it
    /// is only appended to the local chat list.
    /// </summary>
    public void AddLobbyMessage(string Message, bool SendToAllPlayers) {
	        if (Message.Length == 0) return;
	        if (LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame) {
		            if (SendToAllPlayers) Game.Instance.SendLobbyChat(Message, true);
		            else LobbyPlayer.Instance.ChatMessages.Add(Message);
		        }
	    }

    //message is in the format "1|Message"
    public void AddIngameChatMessageRaw(string Message, bool SendToAllPlayers) {
	        // Drops the message if it is empty or has no separator, and drops all chat while a
	        // tutorial is running.
	        if ((Message == string.Empty) || (Message.IndexOf("|") < 0)
		            || this.CurrentTutorial != null) return;
	        // The text before the first pipe is the sender's player number. Convert.ToInt32 throws
	        // if that prefix is not numeric.
	        int playerNumber = Convert.ToInt32(Message.Substring(0, Message.IndexOf("|")));
	        // Only the first pipe is split on, so pipes inside the chat text survive. For example,
	        // "2|hi|there" becomes the current short time, then " - hi|there".
	        string RealMessage = System.DateTime.Now.ToShortTimeString() + " - " + Message.Substring(Message.IndexOf("|") + 1);
	        // Only shows messages from the local player's own team, and only when a renderer
	        // exists.
	        if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs), playerNumber)
		            || this.renderer == null) return;
	        TextLine line = new TextLine(string.Empty, RealMessage, FontType.ChatText, ColorMath.White);
	        ZenmevelGUIManager.Instance.AddLocalMessage(line);
	    }

    /// <summary>
    /// Host only. It notifies the kicked player first, then resets the slot and broadcasts the
    /// emptied slot to everyone.
    /// </summary>
    public void KickPlayer(int PlayerNumber) {
	        if (this.IsGameHostNonSim) {
		            NetworkServerWrapper.Instance.SendPerPlayerMessage(false, NetworkMessageType.C_LobbyPlayerKicked, string.Empty, PlayerNumber);
		            Player pl = this.players[PlayerNumber];
		            pl.Reset(true);
		            SendPlayerUpdate(pl.Number, -1, true);
		        }
	    }

    /// <summary>
    /// The host broadcasts directly, while a client sends to the server. Lobby chat and in-game
    /// chat use separate message types.
    /// </summary>
    public void SendLobbyChat(string Message, bool SendToSelf) {
	        if (this.IsGameHostNonSim) {
		            NetworkServerWrapper.Instance.SendGlobalMessage(SendToSelf, NetworkMessageType.C_GameChat, Message);
		        } else {
			            NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyChatMessage, Message);
			        }
	    }

    public void SendIngameChat(string Message, bool SendToSelf) {
	        if (this.IsGameHostNonSim) {
		            NetworkServerWrapper.Instance.SendGlobalMessage(SendToSelf, NetworkMessageType.C_PlayerChat,
										                                          Message);
		        } else {
			            NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ChatMessage,
										                                                  Message);
			        }
	    }

    /// <summary>
    /// Sends the local player's chat line as "number|name:    text", the format
    /// AddIngameChatMessageRaw parses. A "load_script:" line is never sent as chat.
    /// </summary>
    public void ComposeAndSendIngameChat(String InputText) {
	        if ((InputText == null) || InputText == string.Empty) return;

	        string ScriptSearch = "load_script:";
	        // "load_script:NAME" reads ChatScripts/NAME.txt under the local application data
	        // folder and sends each line through this method again. Any read error is swallowed,
	        // and a script line that is itself a load_script command nests further.
	        if (InputText.StartsWith(ScriptSearch)) {
		            // A bare "load_script:" with no name does nothing, but it still returns early.
		            if (InputText.Length > ScriptSearch.Length) {
			                string actualScript = InputText.Substring(ScriptSearch.Length, InputText.Length - ScriptSearch.Length);
			                string path = Configuration.GetLocalApplicationDataFolder() + "ChatScripts/" + actualScript + ".txt";
			                if (System.IO.File.Exists(path)) {
				                    try {
					                        string[] lines = System.IO.File.ReadAllLines(path);
					                        for (int i = 0; i < lines.Length; i++) {
						                            ComposeAndSendIngameChat(lines[i]);
					                        }
					                    } catch {
					                    }
				                }
			            }

		            return;
		        }

	        // The check result only chooses which localized suffix, cheat, command or none, is
	        // appended to the outgoing text.
	        CheatType cheat = Cheats.CheckCheat(InputText);

	        SendIngameChat(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) + "|"
			                           + Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs).Name + ":    " + InputText + 
			               ((cheat == global::CheatType.Cheat) ? Language.Current.GetValue("Cheat") : (cheat == global::CheatType.Command) ? Language.Current.GetValue("Command") : string.Empty), true);
	    }

    /// <summary>
    /// Client only. It asks the host to change a planet's controller, and the host answers by
    /// broadcasting the change notice.
    /// </summary>
    public void SendPlanetControlRequest(int PlanetNumber, int ControllingPlayer) {
	        if (this.IsGameHostNonSim) return;
	        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PlanetControlChangeRequest,
								                          PlanetNumber + "|" + ControllingPlayer);
	    }

    /// <summary>
    /// Host only. It broadcasts the change to all players without changing the planet locally here.
    /// </summary>
    public void SendPlanetControlChangeNotice(int PlanetNumber, int ControllingPlayer) {
	        if (!this.IsGameHostNonSim) return;
	        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_PlanetControlChangeSuccess,
									        PlanetNumber + "|" + ControllingPlayer);
	    }

    /// <summary>
    /// Client only. This counterpart of the bonus-ship notice passes the ship type as its int
    /// value.
    /// </summary>
    public void SendPlanetBonusShipChangeRequest(int PlanetNumber, ShipType NewShipType) {
	        if (this.IsGameHostNonSim) return;
	        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PlanetBonusShipChangeRequest,
								                          PlanetNumber + "|" + (int)NewShipType);
	    }

    /// <summary>
    /// Host only. It checks the planet index and that the entry is not null before broadcasting, so
    /// a bad planet number is dropped silently.
    /// </summary>
    public void SendPlanetBonusShipChangeNotice(int PlanetNumber, ShipType NewShipType) {
	        if (!this.IsGameHostNonSim) return;
	        if (PlanetNumber < 0 || PlanetNumber >= Game.Instance.planets.Count) return;
	        Planet p = Game.Instance.planets[PlanetNumber];
	        if (p == null) return;
	        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_PlanetBonusShipChangeNotice,
									        PlanetNumber + "|" + (int)NewShipType);
	    }

    /// <summary>
    /// Client only. After asking for all planet control, it resets every local planet to controller
    /// -1, so the server's reply rebuilds ownership from a clean state.
    /// </summary>
    public void QueryAllPlanetControl() {
	        if (this.IsGameHostNonSim) return;
	        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyQueryAllPlanetControl, string.Empty);
	        //clear out the data in the local client too
	        foreach (Planet p in Game.Instance.planets) {
		            p.SetControllingPlayer(-1);
		        }
	    }

    /// <summary>
    /// Client only. It asks the host to resend all lobby data.
    /// </summary>
    public void QueryAllLobbyData() {
	        if (this.IsGameHostNonSim) return;
	        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_LobbyQueryAllData, string.Empty);
	    }
    #endregion networking methods

    #region game methods
    /// <summary>
    /// The host broadcasts its notice directly, while a client has to send a request to the host
    /// first.
    /// </summary>
    public void RequestPlanetControl(int PlanetNumber, int Player) {
	        if (!Game.Instance.IsGameHostNonSim) {
		            Game.Instance.SendPlanetControlRequest(PlanetNumber, Player);
		        } else {
			            Game.Instance.SendPlanetControlChangeNotice(PlanetNumber, Player);
			        }
	    }

    /// <summary>
    /// Uses the same host and client split as RequestPlanetControl, applied to bonus ship types.
    /// </summary>
    public void RequestBonusShipChange(int PlanetNumber, ShipType NewBonusType) {
	        if (!Game.Instance.IsGameHostNonSim) {
		            Game.Instance.SendPlanetBonusShipChangeRequest(PlanetNumber, NewBonusType);
		        } else {
			            Game.Instance.SendPlanetBonusShipChangeNotice(PlanetNumber, NewBonusType);
			        }
	    }

    #region multi-stage process
    /// <summary>
    /// Refuses with a buzz sound while another process is running. Setting the GUI markers to None
    /// and -1 makes ContinueMultiStageProcess wait until the GUI has drawn step 0 at least once.
    /// </summary>
    public void StartMultiStageProcess(MultiStageProcessType Process) {
	        if (this.CurrentMultiStageProcess != MultiStageProcessType.None) {
		            Game.Instance.PlaySound("Buzz", SoundType.Interface);
		            return;
		        }
	        this.CurrentMultiStageProcess = Process;
	        this.CurrentMultiStageProcessStep = 0;
	        this.LastGUIMultiStageProcess = MultiStageProcessType.None;
	        this.LastGUIMultiStageProcessStep = -1;
	    }

    /// <summary>
    /// Step -1 together with None marks the process as idle.
    /// </summary>
    public void StopMultiStageProcess() {
	        this.CurrentMultiStageProcess = MultiStageProcessType.None;
	        this.CurrentMultiStageProcessStep = -1;
	    }

    /// <summary>
    /// Runs at most one step per drawn GUI frame, so the loading message can show before each heavy
    /// step. Each Continue method returns false to end the process, on success or on failure.
    /// </summary>
    public void ContinueMultiStageProcess() {
	        if (this.LastGUIMultiStageProcess != this.CurrentMultiStageProcess || this.LastGUIMultiStageProcessStep != this.CurrentMultiStageProcessStep)
		            return;//wait until the GUI draws a frame once at this stage

	        switch (this.CurrentMultiStageProcess) {
		            case MultiStageProcessType.GameInit: {
			                    if (!this.ContinueInitializeGame()) this.StopMultiStageProcess();
			                } break;
		            case MultiStageProcessType.LoadSavegame: {
			                    if (!this.ContinueLoadingGame()) this.StopMultiStageProcess();
			                } break;
		            case MultiStageProcessType.StartGameFromLobby: {
			                    if (!this.ContinueStartingGameFromLobby()) this.StopMultiStageProcess();
			                } break;
		            default:
		                    // Any process type without a Continue method here throws.
		                    throw new Exception(this.CurrentMultiStageProcess + " not defined!");
		        }

	        // The step advances only while a process is still active. A step can lower the counter
	        // itself so that this increment repeats it, as step 14 of loading does.
	        if (this.CurrentMultiStageProcess != MultiStageProcessType.None) this.CurrentMultiStageProcessStep += 1;
	        GC.Collect(0);
	    }

    /// <summary>
    /// Called from the GUI after drawing. Recording the current process and step here is what lets
    /// ContinueMultiStageProcess run the next step.
    /// </summary>
    public void SetLastGUIMultiStageProcess() {
	        this.LastGUIMultiStageProcess = this.CurrentMultiStageProcess;
	        this.LastGUIMultiStageProcessStep = this.CurrentMultiStageProcessStep;
	    }

    #endregion multi-stage process

    #region load game
    /// <summary>
    /// Hides the windows and starts the LoadSavegame process, then resets the fields that
    /// ContinueLoadingGame keeps across calls: the file name, the line buffer, the parsed version
    /// and the parse index.
    /// </summary>
    public void DoLoadGame(String Filename) {
	        this.HideAllWindows();
	        GC.Collect();

	        this.StartMultiStageProcess(MultiStageProcessType.LoadSavegame);
	        this.LoadingGameFilename = Filename;
	        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame1");

	        this.MustFullSyncAfterLoad = false;

	        this.LoadingGameMessages = null;
	        this.LoadingVersionInternal = 0;
	        this.MessageParsingIndex = 0;
	    }

    /// <summary>
    /// Runs one loading step per call and returns true to continue or false to stop. Any exception
    /// unfreezes the game loop, clears the host flag, logs the error, shows a failure popup and
    /// stops the process.
    /// </summary>
    private bool ContinueLoadingGame() {
	        if (this.CurrentMultiStageProcess != MultiStageProcessType.LoadSavegame) return false;
	        try {
		            switch (this.CurrentMultiStageProcessStep) {
			                case (0): {
				                        // Step 0 freezes the game loop while loading and runs as a
				                        // non-host, with the local player set to 0.
				                        this.FreezeGameLoop = true;
				                        Game.Instance.IsGameHostNonSim = false;
				                        Game.Instance.SetLoggedInLocalPlayerNumberAs(0);
				                        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame2a");
				                    } break;
			                case (1):
			                case (2):
			                case (3):
			                case (4):
			                case (5):
			                case (6):
			                case (7):
			                case (8):
			                case (9):
			                case (10): {
				                        // Steps 1 to 10 each reset one slot: step 1 resets
				                        // players[0] and step 10 resets players[9]. This requires
				                        // at least ten player slots.
				                        this.players[this.CurrentMultiStageProcessStep - 1].Reset(true);
				                    } break;
			                case (11): {
				                        GC.Collect();
				                        // Step 11 reads the whole save into memory as lines.
				                        LoadingGameMessages = System.IO.File.ReadAllLines(this.LoadingGameFilename);
				                        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame2b");
				                    } break;
			                case (12): {
				                        // A first line starting with "COMP" marks a compressed
				                        // save whose second line holds gzip text. After
				                        // decompression, the split lines replace the whole array,
				                        // header line included. If decompression fails, the raw
				                        // lines are kept.
				                        if (LoadingGameMessages.Length > 1 && LoadingGameMessages[0].StartsWith("COMP")) {
					                            string firstLineAfterHeader = LoadingGameMessages[1];
					                            try {
						                                string decompressedString = Compressor.DecompressStringGZip(firstLineAfterHeader, false);
						                                // References to the compressed data are dropped
						                                // before collecting, so the compressed and split
						                                // copies are not held in memory together.
						                                firstLineAfterHeader = null;
						                                LoadingGameMessages = null;
						                                GC.Collect();
						                                LoadingGameMessages = decompressedString.Split(new char[] { '\n' });
						                            } catch {
						                                Debug.Log("Decompression of savegame failed.  Will now try to read as decompressed.");
						                                GC.Collect();
						                            }
					                        }
				                        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame3");
				                    } break;
			                case (13): {
				                        string[] versionLine = LoadingGameMessages[0].Split(new char[] { '|' });
				                        int legacyVersion = 0;
				                        try {
					                            legacyVersion = Convert.ToInt32(versionLine[0]);
					                        } catch { }
				                        // Only a positive first-field version is compared with
				                        // GameVersion. A newer save stops the load with a popup
				                        // before anything is parsed.
				                        if (legacyVersion > GameVersion) {
					                            this.FreezeGameLoop = false;
					                            ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), 
							                                              Language.Current.GetValue("LoadFailed1") + "\n" +
							                                              Language.Current.GetValue("LoadFailed2") + legacyVersion + Language.Current.GetValue("LoadFailed3") + GameVersion + Language.Current.GetValue("LoadFailed4") + legacyVersion + Language.Current.GetValue("LoadFailed5"));
					                            return false;
					                        }
				                        if (legacyVersion > 0) LoadingVersionInternal = legacyVersion;
				                        else if (versionLine.Length > 1) LoadingVersionInternal = Convert.ToInt32(versionLine[1]);
				                    } break;
			                case (14): {
					                    int localIteration = 0;
					                    // Step 14 feeds lines to ClientReceivingEncodedData
					                    // starting at index 0, which includes the version line. It
					                    // stops after 4500 lines per call. For example, 10000
					                    // lines are parsed as 4500, 4500 and 1000 over three
					                    // calls.
					                    while (MessageParsingIndex < LoadingGameMessages.Length) {
						                        ClientReceivingEncodedData(LoadingGameMessages[MessageParsingIndex]);
						                        MessageParsingIndex++;
						                        localIteration++;
						                        if (localIteration >= 4500) {
							                            // Lowering the step cancels the increment in
							                            // ContinueMultiStageProcess, so the next frame
							                            // resumes at MessageParsingIndex.
							                            this.CurrentMultiStageProcessStep -= 1;//keep us here, essentially
							                            this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame3a") + " " + this.MessageParsingIndex
								                                + " / " + this.LoadingGameMessages.Length;
							                            localIteration = 0;
							                            break;
							                        }
					                    }
					                } break;
			                case (15): {
				                        this.LoadingGameMessages = null;
				                        string MissingExpansions = string.Empty;
				                        if (this.Options.EnabledExpansions != null) {
					                        // Checks the expansion flags from index 0 up to 6,
					                        // starting at Expansion.None. Any enabled expansion
					                        // that is not Available or TrialOnly adds a line to
					                        // the missing list.
					                        for (Expansion e = Expansion.None; (int)e < 7; e++) {
						                            if (Options.EnabledExpansions[(int)e]) {
							                                switch (GetExpansionStatus(e)) {							                                   
								                                        case (ExpansionsStatus.TrialOnly):
								                                        case (ExpansionsStatus.Available): break;
								                                        default: {
									                                            if (MissingExpansions != string.Empty) {
										                                                MissingExpansions += "\n";
										                                            }
									                                            MissingExpansions += Language.Current.GetValue("Expansion" + (int)e + "NameFull") + Language.Current.GetValue("ExpansionStartNotInstalled");
									                                        } break;
								                                    }
							                            }
						                        }
					                    }
				                        // A missing expansion or an empty planet list aborts the
				                        // load. Networking, the AI and the game state are all torn
				                        // down, and the game returns to GameStart. The popup
				                        // appears only for missing expansions.
				                        if (MissingExpansions != string.Empty || this.planets.Count == 0) {
					                            NetworkServerWrapper.Instance.ShutDown(false);
					                            NetworkClientWrapper.Instance.ShutDown(false);
					                            AILoop.Instance.IsAIRunning = false;
					                            this.ClearEntireGame(true, true);
					                            this.SetRunStatus(RunStatus.GameStart, false);
					                            this.HideAllWindows();
					                            if (MissingExpansions != string.Empty) Game.Instance.ShowModelessPopup(Language.Current.GetValue("ExpansionStartTitle"), MissingExpansions);
					                            return false;//don't do anything further with this savegame
					                        }
				                        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame4");
				                        GC.Collect();
				                    } break;
			                case (16): {
				                        // From here this process acts as host. The map RNG is
				                        // seeded from the saved map seed, so population checks on
				                        // the same save make the same random draws.
				                        Game.Instance.IsGameHostNonSim = true;
				                        MersenneTwister mapRandom = new MersenneTwister(this.MapRandomSeed);
				                        for (int i = 0; i < 100; i++) mapRandom.Next();//get some variance in the output, which tends to fall sequential
				                        int humanCount = 0;
				                        // The global object count is recorded before the
				                        // population checks, so any objects they add can be
				                        // detected afterwards.
				                        int backup = Game.Instance.globalFgObjectsInternal.Count;
				                        AIStartup.CleanupErroneousShipPopulationsFromPreviousVersions();
				                        foreach (Player p in Game.Instance.players) {
					                            if (p.Type == PlayerType.Player) humanCount++;
					                            // The first pass counts human slots and checks
					                            // non-AI populations. It also runs the AI capturable
					                            // check with stage 1. AI stage 2 runs in the next
					                            // loop, only after every player has had its first
					                            // pass.
					                            if (p.Type != PlayerType.AI) { //non-AI is handled before AI because we need to know humancount
						                                AIStartup.CheckPlayerPopulation(p, this.LoadingVersionInternal);
						                            } else {
						                                AIStartup.CheckCapturablePopulation(p, mapRandom, 1, this.LoadingVersionInternal);
						                            }
					                        }
				                        foreach (Player p in Game.Instance.players) {
					                            if (p.Type != PlayerType.AI) continue;//AI players only in the second pass
					                            AIStartup.CheckCapturablePopulation(p, mapRandom, 2, this.LoadingVersionInternal);
					                        }
				                        // A full sync is scheduled only when there is more than
				                        // one human and the checks changed the global object
				                        // count.
				                        if (humanCount > 1 && backup != Game.Instance.globalFgObjectsInternal.Count) this.MustFullSyncAfterLoad = true;
				                        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("LoadingGame10");
				                    } break;
			                case (17): {
					                    // The server starts unless a tutorial is active.
					                    if (this.CurrentTutorial == null) NetworkServerWrapper.Instance.StartServer();
					                    //resend knowledge of my players
					                    foreach (Player p in players) {
						                        // Registers every other human slot's number and name
						                        // with the server wrapper, which lets returning
						                        // clients match the by-name reconnect in
						                        // AssignNumberToPlayer.
						                        if (p.Type != PlayerType.Player || p.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs)) continue;
						                        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false, NetworkMessageType.S_RememberPlayerConnection,
									                                                                            p.Number + "|" + p.Name, -1);
						                    }

                            
						                    // Starts the game, runs the full sync if one was
						                    // flagged and clears the flag. Returning false ends
						                    // the process because loading is complete.
						                    LobbyPlayer.Instance.BeginGameAfterFullSync();
						                    if (MustFullSyncAfterLoad) Game.Instance.DoFullSync(false, false, -1, true);
						                    this.MustFullSyncAfterLoad = false;
						                    return false;
						                }
			            }
		        } catch (Exception e) {
		            this.FreezeGameLoop = false;
		            Game.Instance.IsGameHostNonSim = false;
		            Debug.Log(e.Message + "\n-----------------\n" + e.StackTrace);
		            ShowModelessPopup(Language.Current.GetValue("LoadFailedT"), Language.Current.GetValue("LoadFailed1") + "\n" + e);
		            return false;
		        }
	        return true;
	    }
    #endregion load game

    #region start this lobby game

    /// <summary>
    /// Checks lobby rules before starting, posting a lobby message and returning on the first
    /// failure. It needs a map, at least two free planets, unique colors, a role for every human,
    /// at least one human who may select homeworlds, and readiness from all humans when there is
    /// more than one.
    /// </summary>
    public void StartGameFromLobby() {
	        if (Game.Instance.planets.Count == 0) {
		            AddLobbyMessage(Language.Current.GetValue("NoMap1"), true);
		            return;
		        }
	        int freePlanets = 0;
	        foreach (Planet p in Game.Instance.planets) {
		            // A planet counts as free only if it is not an obstacle, not offroad and has
		            // no controller.
		            if (p.IsObstacle || p.IsOffroad || p.ControllingPlayer >= 0) continue;
		            freePlanets++;
		        }
	        if (freePlanets < 2) {
		            AddLobbyMessage(Language.Current.GetValue("NoPlanetsForAI"), true);
		            return;
		        }
	        // Colors are compared by exact value across human, AI and reserved slots. For example,
	        // two AIs with the same color block the start.
	        Dictionary<Color, bool> colorTracking = new Dictionary<Color, bool>();
	        int AIsNeedingHomeworlds_humansCount = 0;
	        bool anyPlayerIsUnready = false;
	        bool anyHumanCanBeAssignedTrueHomeworld = false;
	        foreach (Player p in Game.Instance.players) {
		            if (p.Type == PlayerType.Player || p.Type == PlayerType.AI || p.SlotIsReservedInLobby) {
			                if (colorTracking.ContainsKey(p.Color)) {
				                    AddLobbyMessage(Language.Current.GetValue("ColorConflictM"), true);
				                    return;
				                }
			                colorTracking[p.Color] = true;
			            }
		            if (p.Type == PlayerType.Player) {
			                AIsNeedingHomeworlds_humansCount++;
			                if (!p.IsReadyToStart) {
				                    anyPlayerIsUnready = true;
				                }
			                if (p.GetMaySelectHomeworlds()) anyHumanCanBeAssignedTrueHomeworld = true;
			                if (p.HumanPlayerRole == HumanPlayerRole.None) {
				                    AddLobbyMessage(Language.Current.GetValue("AllHumanPlayersMustHaveARole"), true);
				                    return;
				                }
			            } else if (!p.SlotIsReservedInLobby) {
				                p.HumanPlayerRole = HumanPlayerRole.None;
				            }
		        }
	        if (!anyHumanCanBeAssignedTrueHomeworld) {
		            AddLobbyMessage(Language.Current.GetValue("OneHumanPlayersMustHaveNormalRole"), true);
		            return;
		        }
	        // A single human can start without marking ready. With two or more humans, every one
	        // of them must be ready.
	        if (AIsNeedingHomeworlds_humansCount > 1 && anyPlayerIsUnready) {
		            AddLobbyMessage(Language.Current.GetValue("NotReadyM"), true);
		            return;
		        }
	        Game.Instance.HideAllWindows();
	        MapUntangling.StopUntanglingMap();
	        // The RNG is seeded from the map seed before the process starts, and the later start
	        // steps use that seed.
	        this.StartGameFromLobby_mapRandom = new MersenneTwister(Game.Instance.MapRandomSeed);
	        this.StartMultiStageProcess(MultiStageProcessType.StartGameFromLobby);
	        this.CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_1");
	    }
    #endregion start lobby game
    #endregion
    #endregion
}

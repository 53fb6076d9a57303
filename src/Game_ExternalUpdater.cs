/*
 * Sets up and runs an in-game update flow. It picks a platform-specific external updater and a
 * cache folder, then queues official versions (or, if there are none, beta versions) in ascending
 * version order. The versions are downloaded one at a time as zip files by a coroutine, and their
 * version numbers are written to a list file before the updater is launched and the game is
 * closed. UpdatesToDownload, DownloadedUpdates, UpdateWWW, HasCanceledUpdate, UpdaterFile and
 * UpdateCacheFolder carry the state between calls, so StartUpdateProcess has to run before
 * StartDownloadingNextUpdate. The file also holds helpers for launching an importer, passing work
 * to the main thread and checking window focus.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

public partial class Game: object { //We don't inherit MonoBehavior

	//---------- UPDATER STUFF -----------------------------------------//

	public void SetUpdaterVariables() {
		string DetectedPlatform = "";
		// Windows players and the editor run the exe directly. Linux picks the 64-bit or 32-bit
		// binary by whether the command line contains ".x86_64". Every other platform launches the
		// app bundle through "open -a ... -n" with UseShellExecute off.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			DetectedPlatform = Configuration.CurrentBaseDirectory;
			UpdaterFile = DetectedPlatform + "UDA/ZenmevelUpdater.exe";
			UpdaterArguments = "";
			UpdaterNoShell = false;

		} else if (Application.platform == RuntimePlatform.LinuxPlayer) {
			DetectedPlatform = Configuration.CurrentBaseDirectory;
			if (System.Environment.CommandLine.Contains(".x86_64")) {
				UpdaterFile = DetectedPlatform + "UDA/ZenmevelUpdater_Linux.x86_64";
			} else {
				UpdaterFile = DetectedPlatform + "UDA/ZenmevelUpdater_Linux.x86";
			}
			UpdaterArguments = "";
			UpdaterNoShell = false;

		} else {
			DetectedPlatform = Configuration.CurrentBaseDirectory;
			UpdaterFile = "open";
			UpdaterArguments = "-a '" + DetectedPlatform + "UDA/ZenmevelUpdater.app' -n";
			UpdaterNoShell = true;

		}

		if (UpdaterFile == "") {
			Game.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "Err_NoUpdater" ) );
			return;
		}

		// StartUpdateProcess empties this folder, so it only ever holds the zips and the list for
		// the current run.
		UpdateCacheFolder = Configuration.GetLocalApplicationDataFolder() + "updates/";
		if (!Directory.Exists(UpdateCacheFolder)) {
			Directory.CreateDirectory( UpdateCacheFolder );
		}
	}

	///This method sets up the update module
	public void StartUpdateProcess() {
		SetUpdaterVariables();

		HasCanceledUpdate = false;
		UpdatesToDownload.Clear();

		// Official updates take precedence. Each list is sorted in place, so versions 3, 1, 2 are
		// queued and downloaded as 1, 2, 3.
		if ( Game.Instance.OfficialUpdates.Count > 0 ) {
			Game.Instance.OfficialUpdates.Sort( ( VersionData v1, VersionData v2 ) => {
				return v1.VersionNumber.CompareTo( v2.VersionNumber );
			} );
			foreach (VersionData Version in Game.Instance.OfficialUpdates) {
				UpdatesToDownload.Add( Version );
			}
		} else if ( Game.Instance.BetaUpdates.Count > 0 ) {
			Game.Instance.BetaUpdates.Sort( ( VersionData v1, VersionData v2 ) => {
				return v1.VersionNumber.CompareTo( v2.VersionNumber );
			} );
			foreach (VersionData Version in Game.Instance.BetaUpdates) {
				UpdatesToDownload.Add( Version );
			}
		}

		// Deletes only top-level files, such as leftover zips and an old updatelist.txt, so stale
		// packages never get into the new list.
		string[] Files = Directory.GetFiles(UpdateCacheFolder);
		foreach (string File in Files) {
			System.IO.File.Delete( File );
		}
	}

	///This method starts the next download for the update module.
	///When the download completes the next time Update() is called 
	///it will trigger the next download or it will start the update process if complete.
	public void StartDownloadingNextUpdate() {
		// Returns silently if setup hasn't run, if the update was canceled, or if network calls
		// other than images are disabled.
		if (UpdaterFile == "" || UpdateCacheFolder == "" || HasCanceledUpdate)
			return;
		if ( DisableAllWWWCallsExceptImages )
			return;

		if ( UpdatesToDownload.Count > 0 ) { 
			// A non-null UpdateWWW means a download is already in flight, so at most one coroutine
			// runs at a time.
			if ( UpdateWWW == null ) {
				if ( HasHadPThreadError ) {
					ZenmevelGUIManager.Instance.AddLocalMessage( "Could not download update because of pthread_getschedparam error!  Advice: save your game and restart the program asap." );
					return;
				}
				MainCameraLogic.Instance.StartCoroutine( StartDownloadingNextUpdateInner() );
			}
		} else if ( DownloadedUpdates.Count > 0 ) {
			if (UpdateWWW == null) { 
				// Once the queue is drained, the list file is overwritten with the version numbers
				// separated by spaces, e.g. "1 2 3". DownloadedUpdates is cleared before the
				// launch so that later calls don't write the list again.
				DownloadedUpdates.Sort( ( VersionData v1, VersionData v2 ) => {
					return v1.VersionNumber.CompareTo( v2.VersionNumber );
				} );
				bool First = true;
				using (StreamWriter writer = new StreamWriter(UpdateCacheFolder + "updatelist.txt", false)) {
					foreach (VersionData Version in DownloadedUpdates) {
						if ( First ) {
							First = false;
						} else {
							writer.Write( " " );
						}
						writer.Write( Version.VersionNumber.ToString() );
					}
					writer.Close();
				}

				DownloadedUpdates.Clear();

				//------ HANDLES THE UPDATE PROCESS ------//
				RunExternalUpdater(false);
			}
		}
	}

	/// <summary>
	/// One-shot unless ForceRun is set. The flag is set before the launch attempt, so a failed
	/// launch isn't retried automatically. ForceClose is reached only if Start didn't throw.
	/// </summary>
	public void RunExternalUpdater(bool ForceRun) {
		if ( !ForceRun && hasExternalBeenRun )
			return;
		hasExternalBeenRun = true;
		if (UpdaterNoShell) {
			try {
				Process.Start(new ProcessStartInfo(UpdaterFile, UpdaterArguments) {
					UseShellExecute = false
				});
				Game.Instance.ForceClose();
			} catch { 
				// On the no-shell path a failure shows the attempted command in a popup. On the
				// shell path below it is only logged.
				Game.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue("UpdatePackageFailed1") + UpdaterFile + UpdaterArguments + "\n\n" + Language.Current.GetValue("UpdatePackageFailed2") );
			}

		} else {

			try {
				Process tmpApp = new Process();
				tmpApp.StartInfo.UseShellExecute = true;
				// The working directory is the updater's own folder.
				tmpApp.StartInfo.WorkingDirectory = Path.GetDirectoryName(UpdaterFile);
				tmpApp.StartInfo.FileName = UpdaterFile;
				tmpApp.Start();
				Game.Instance.ForceClose();
			} catch ( Exception z ) {
				ZenmevelDebugging.ZenmevelDebugLogSingleLine( z.ToString(), Verbosity.Displayed );
			}
		}
	}

	/// <summary>
	/// Uses the same one-shot pattern as the updater, but looks for the importer under
	/// CurrentDirectory rather than CurrentBaseDirectory.
	/// </summary>
	public void RunExternalImporter(bool ForceRun) {
		if ( !ForceRun && hasExternalImporterBeenRun )
			return;
		hasExternalImporterBeenRun = true;

		try {
			Process.Start(Configuration.CurrentDirectory + "AIWarImportSettings.exe");
			Game.Instance.ForceClose();
		} catch { 
			Popup.Instance.Show( Language.Current.GetValue( "ErrorStartingImporter" ) );
		}
	}

	//This method starts the download for the next update
	IEnumerator StartDownloadingNextUpdateInner() {
		// Takes the head of the queue and yields until the request finishes. Any error or
		// exception clears the whole remaining queue, so the list ends up holding only the
		// versions that downloaded before the failure.
		if ( UpdatesToDownload.Count > 0 && UpdateWWW == null ) {
			VersionData UpdateData = UpdatesToDownload[0];
			UpdatesToDownload.RemoveAt( 0 );
			using (UpdateWWW = new WWW(UpdateData.DownloadLocation)) {
				Instance.inProgressWWWCount++;
				yield return UpdateWWW;
				bool DidFinish = false;
				if ( UpdateWWW == null ) {
					UpdatesToDownload.Clear();
				} else {
					try {
						if ( UpdateWWW.error == null ) {
							DidFinish = true;
						} else {
							UpdatesToDownload.Clear();
						}
					} catch {
						UpdatesToDownload.Clear();
					}
				}
				// If the update was canceled mid-download, the bytes are neither saved nor
				// recorded.
				if ( DidFinish && !HasCanceledUpdate ) {
					if ( UpdateWWW.error == null) {
						// Saved as "<VersionNumber>.zip", e.g. "2.zip", in the cache folder.
						using (FileStream fs = new FileStream(UpdateCacheFolder + UpdateData.VersionNumber + ".zip", FileMode.Create)) {
							fs.Write (UpdateWWW.bytes, 0, UpdateWWW.bytes.Length);
							fs.Close();
						}
						DownloadedUpdates.Add(UpdateData);
					} else { 
						UpdatesToDownload.Clear();
					}
				}
			}
			// The counter is decremented and UpdateWWW is reset outside the using block, which
			// lets the next call start the next download.
			Instance.inProgressWWWCount--;
			UpdateWWW = null;
		}
	}

	/// <summary>
	/// On a thread that needs marshaling, the item is queued for the main thread; otherwise it runs
	/// at once.
	/// </summary>
	public void InvokeCommand( RequestAICommandsQueueItem Item ) {
		if ( this.InvokeRequired ) {
			this.QueueToMainThread.EnqueueCommandsTask( Item );
		} else {
			Item.Execute();
		}
	}
	public void InvokeGeneral( GeneralParameterlessQueueItem Item ) {
		if ( this.InvokeRequired ) {
			this.QueueToMainThread.EnqueueGeneralTask( Item );
		} else {
			Item.Execute();
		}
	}


	/// <summary>
	/// Windowed mode (when ReturnFalseIfWindowed is set) or disabled autopause (when
	/// ConsiderAutoPauseDisablingToggle is set) count as focused. Otherwise a process-level focus
	/// loss counts as unfocused. If Game.Instance or its settings are null, only
	/// ApplicationHasFocus decides.
	/// </summary>
	public static bool GetApplicationShouldActAsIfItDoesNotHaveFocus(bool ConsiderAutoPauseDisablingToggle, bool ReturnFalseIfWindowed) {
		if ( Game.Instance != null &&
			 Game.Instance.GameSettings != null ) {

			if ( ReturnFalseIfWindowed && Game.Instance.GameSettings.IsFullscreen == false ) {
				return false;
			}
				

			if ( ConsiderAutoPauseDisablingToggle && Game.Instance.GameSettings.DisablePauseOnLostFocus ) {
				return false; //user has explicitly disabled autopausing; thus, we act as if the game always has focus
			} else { 
				if ( !GetProcessHasFocus() )
					return true; //The process itself, not just the application instance, lost focus.  
			}
		}
		return !ApplicationHasFocus;
	}

	/// <summary>
	/// Assumes focus during GameStart, on every platform other than Windows, and after any failure.
	/// A native or process error sets a static flag that skips the native call from then on.
	/// </summary>
	public static bool GetProcessHasFocus() {
		if ( Game.Instance.RunStatus == RunStatus.GameStart )
			return true;

		try {
			if ( Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor ) {
				//Only on Windows can we ask which process has focus; everywhere else we act as if
				//the game itself has focus if the app still has focus
				return true;
			} else {
				if ( HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal )
					return true;

				uint PID;
				try {
					PID = GetProcessIDThatHasFocusInternal ();
				} catch ( DllNotFoundException ) {
					Game.HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal = true;
					return true;
				}

				try {
					// Focused only when the foreground window's process ID matches this process.
					return (PID == System.Diagnostics.Process.GetCurrentProcess().Id);
				} catch ( System.Exception e ) {
					ZenmevelDebugging.ZenmevelDebugLog( "Well that is very odd to get an error on Process.GetCurrentProcess.  Error was caught, but just FYI:" + e );
					Game.HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal = true;
					return true;
				}
			}
		} catch ( Exception e ) {
			ZenmevelDebugging.ZenmevelDebugLog( "Error was caught, but just FYI:" + e );
			return true; //it was some other DLL problem, so we call this a real problem
		}
	}
}

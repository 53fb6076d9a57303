using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Game
{
    //---------- UPDATER STATE -----------------------------------------//
    private string UpdaterFile = string.Empty;
    private string UpdaterArguments = string.Empty;
    private bool UpdaterNoShell = false;
    private string UpdateCacheFolder = string.Empty;
    private bool HasCanceledUpdate = false;
    private bool hasExternalBeenRun = false;
    private bool hasExternalImporterBeenRun = false;
    public readonly List<VersionData> OfficialUpdates = new List<VersionData>();
    public readonly List<VersionData> BetaUpdates = new List<VersionData>();
    public readonly List<VersionData> UpdatesToDownload = new List<VersionData>();
    public readonly List<VersionData> DownloadedUpdates = new List<VersionData>();
    public WWW UpdateWWW = null;
    public static bool HasHadPThreadError = false;              //set when Unity's threads fail to start; downloads are then refused

    /// <summary>
    /// Fills the lists of official and beta updates from the update service's version list, read
    /// through WWW as the downloads are, and offers the newer versions; accepting starts the
    /// update process, which UpdateStreaming then downloads.
    /// </summary>
    public void CheckForUpdates( MainCameraLogic Logic )
    {
        this.OfficialUpdates.Clear();
        this.BetaUpdates.Clear();
        if ( DisableAllWWWCallsExceptImages )
            return;
        Logic.StartCoroutine( this.CheckForUpdatesInner( "http://" + this.GameSettings.UpdateServerIP + ":" + this.GameSettings.UpdateServerPort + "/" ) );
    }

    /// <summary>
    /// The list holds one line per version: "official" or "beta", the version number and the
    /// address of its download.
    /// </summary>
    private IEnumerator CheckForUpdatesInner( string ServiceAddress )
    {
        using ( WWW list = new WWW( ServiceAddress + "versions.txt" ) )
        {
            Instance.inProgressWWWCount++;
            yield return list;
            Instance.inProgressWWWCount--;
            ZenmevelWebServices.LoadedWebServiceWWWs++;
            if ( list.error != null )
            {
                ZenmevelWebServices.LoadedWebServiceWWWErrors++;
                yield break;
            }
            foreach ( string line in list.text.Split( '\n' ) )
            {
                string[] parts = line.Trim().Split( ' ' );
                if ( parts.Length < 3 || Convert.ToInt32( parts[1] ) <= GameVersion )
                    continue;
                List<VersionData> updates = parts[0] == "beta" ? this.BetaUpdates : this.OfficialUpdates;
                updates.Add( VersionData.Create( Convert.ToInt32( parts[1] ), parts[2] ) );
            }
        }
        List<VersionData> offered = this.OfficialUpdates.Count > 0 ? this.OfficialUpdates : this.BetaUpdates;
        if ( offered.Count == 0 )
            yield break;
        string versions = string.Empty;
        foreach ( VersionData version in offered )
            versions += " " + version.VersionNumber;
        ConfirmPopup.Instance.Show( Language.Current.GetValue( "UpdateAvailable" ) + versions, new ZenmevelButtonClickDelegate( this.StartUpdateProcess ), null );
    }

    /// <summary>
    /// Ends the application at once, without returning to the title screen.
    /// </summary>
    public void ForceClose()
    {
        Application.Quit();
    }
}

using System;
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
    /// Fills the lists of official and beta updates from the maker's update service. This build
    /// calls no service (see ZenmevelWebServices), so the lists are left empty and no update is
    /// offered.
    /// </summary>
    public void CheckForUpdates( MainCameraLogic Logic )
    {
        this.OfficialUpdates.Clear();
        this.BetaUpdates.Clear();
    }

    /// <summary>
    /// Ends the application at once, without returning to the title screen.
    /// </summary>
    public void ForceClose()
    {
        Application.Quit();
    }
}

/*
 * Lists the .sav files in the Save folder under Configuration.CurrentDirectory and lets the player
 * load or delete one, or dump one while debug output is on. SubclassPreShow rescans the folder,
 * fills the list, and optionally sorts it newest first. The delete and sort handlers call
 * SubclassPreShow again to refresh the list. Every handler reuses the static scratch list
 * tempFileDataList, clearing and refilling it before each use. Loading and dumping go ahead only
 * with exactly one save selected while RunStatus is GameStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;

public class LoadGameMenu : AbstractZenmevelWindow
{
    public static LoadGameMenu Instance = new LoadGameMenu();
    /// <summary>
    /// A shared scratch buffer; its contents are only meaningful right after a handler refills it.
    /// </summary>
    private static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();

    private ZenmevelButtonFileDataSet saveGameToggleSet;
    private ZenmevelButton dumpButton;

    private LoadGameMenu() : base( WindowOrderTier.Bottom )
    {
        AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue( "WindowHeader_LoadGame" );

        saveGameToggleSet = AddButtonFileDataSet( 800, 400, ZenmevelSize.Create( 400, 20 ), null, delegate ( ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick ) {
            // A left double-click with at most one item selected selects that item and loads it at
            // once. Clicking while several items are selected, without Ctrl or Shift held, narrows
            // the selection to the clicked item.
            if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left && IsDoubleClick && saveGameToggleSet.SelectedItemCount <= 1 )
            {
                saveGameToggleSet.AddSelectedItem( Item );
                HandleRequestToActuallyLoadGame();
            }
            else if ( saveGameToggleSet.SelectedItemCount > 1 && !Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] && !Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift] )
            {
                saveGameToggleSet.ClearSelection();
                saveGameToggleSet.AddSelectedItem( Item );
            }
        } );

        BeginRow();
        // The spacer width is the list width minus the button widths and gaps, which pushes the
        // buttons to the right; a list width of 800 leaves a spacer of 800 - 700 = 100.
        AddLabel( (int)saveGameToggleSet.childBounds.width - 120 - 20 - 100 - 20 - 100 - 20 - 140 - 20 - 20 - 140, 20, string.Empty );
        dumpButton = AddButton( 120, 26, Language.Current.GetValue( "Dump" ), delegate
        {
            tempFileDataList.Clear();
            tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );
            // Dumping needs exactly one selection at GameStart; otherwise the click does nothing.
            if ( tempFileDataList.Count == 1 && Game.Instance.RunStatus == RunStatus.GameStart )
            {
                string path = ( Configuration.CurrentDirectory + "Save/" ) + tempFileDataList[0].Filename + ".sav";
                string[] readLines = File.ReadAllLines( path );
                // Only files whose first line starts with COMP and that have a second line can be
                // dumped; that second line holds the gzip-compressed payload.
                if ( readLines.Length > 1 && readLines[0].StartsWith( "COMP" ) )
                {
                    string compressed = readLines[1];
                    // Clearing the reference to the compressed string before GC.Collect lets that
                    // large string be reclaimed as well.
                    string decompressed = Compressor.DecompressStringGZip( compressed, false ); compressed = null;
                    path += ".dmp";
                    // Any old .dmp is deleted first because the writes below append; otherwise the
                    // new text would follow the old.
                    if ( File.Exists( path ) )
                        File.Delete( path );
                    Configuration.AppendTextToFile( path, readLines[0] + "\n", 0 );
                    Configuration.AppendTextToFile( path, decompressed, 0 );
                    System.GC.Collect();
                }
                else
                    Game.Instance.ShowModelessPopup( "Could not dump", "Dump file is from too old of a version of the game to dump." );
            }
        } );
        AddLabel( 20, 20, string.Empty );

        AddButton( 100, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            // Cancel only hides the window and leaves the selection as it is.
            ShouldBeDrawnNextGUIFrame = false;
        } );
        AddLabel( 20, 20, string.Empty );

        AddButton( 100, 26, Language.Current.GetValue( "Delete" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            tempFileDataList.Clear();
            tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );
            // Deleting requires exactly one selected save.
            if ( tempFileDataList.Count != 1 )
            {
                Game.Instance.ShowModelessPopup( Language.Current.GetValue( "NoSave" ), Language.Current.GetValue( "DeleteNoSaveSelected" ) );
                return;
            }

            string fileToDelete = tempFileDataList[0].Filename;
            // The filename is copied to a local first because tempFileDataList can be refilled
            // before the confirm callback runs.
            ConfirmPopup.Instance.Show( "DeleteSave '" + fileToDelete + "'?", delegate
            {
                File.Delete( Configuration.CurrentDirectory + "Save/" + fileToDelete + ".sav" );
                // Rescans the folder so the deleted save leaves the list.
                SubclassPreShow();
            }, null );
        } );
        AddLabel( 20, 20, string.Empty );

        AddButton( 140, 26, Language.Current.GetValue( "SortByDate" ), delegate
        {
            // Flips the stored sort preference, then rebuilds the list in the new order.
            Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
            SubclassPreShow();
        } );
        AddLabel( 20, 20, string.Empty );

        AddButton( 140, 26, Language.Current.GetValue( "Load" ), delegate
        {
            HandleRequestToActuallyLoadGame();
        } );

        EndRow();
        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // Any exception during the scan ends the refresh early, so the list keeps whatever items
        // it had before.
        try
        {
            string directory = Configuration.CurrentDirectory + "Save/";
            // Creates the folder so Directory.GetFiles has a directory to read the first time.
            if ( !Directory.Exists( directory ) )
                Directory.CreateDirectory( directory );
            string[] filenames = Directory.GetFiles( directory, "*.sav", SearchOption.TopDirectoryOnly );

            tempFileDataList.Clear();
            foreach ( string filename in filenames )
            {
                tempFileDataList.Add( new ZenmevelButtonFileDataSet.FileData(
                    Path.GetFileNameWithoutExtension( filename ),
                    File.GetLastWriteTime( filename )
                    ) );
            }

            // If true, sort by date
            if ( Game.Instance.GameSettings.LastShowSaveLoadByDate )
            {
                // Newest first, with ties broken by filename. Without this setting the list keeps
                // the order Directory.GetFiles returns.
                tempFileDataList.Sort( delegate ( ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2 )
                {
                    int result = s2.LastUpdated.CompareTo( s1.LastUpdated );
                    if ( result != 0 )
                        return result;
                    return s1.Filename.CompareTo( s2.Filename );
                } );
            }
            saveGameToggleSet.SetItems( tempFileDataList );
        }
        catch ( Exception )
        {
            return;
        }
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();

        // The Dump button is shown only while debug output is on.
        dumpButton.IsVisible = Game.Instance.DebugOutputOn;
        return true;
    }

    private void HandleRequestToActuallyLoadGame()
    {
        tempFileDataList.Clear();
        tempFileDataList.AddRange( saveGameToggleSet.GetSelectedItems() );
        if ( tempFileDataList.Count == 1 && Game.Instance.RunStatus == RunStatus.GameStart )
        {
            // The window is hidden before DoLoadGame is called with the full path to the save.
            ShouldBeDrawnNextGUIFrame = false;
            Game.Instance.DoLoadGame( ( Configuration.CurrentDirectory + "Save/" ) + tempFileDataList[0].Filename + ".sav" );
        }
    }
}

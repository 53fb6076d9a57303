/*
 * Lists the .sav files in the Save folder under Configuration.CurrentDirectory and saves the
 * running game under a name that is typed or picked from that list. SubclassPreShow rebuilds the
 * list, and the Delete handler and the sort toggle call it again to refresh. The static
 * tempFileDataList is a scratch list that both the Delete handler and the listing reuse, so each
 * use clears it first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SaveGameMenu : AbstractZenmevelWindow
{
    public static SaveGameMenu Instance = new SaveGameMenu();

    static readonly List<ZenmevelButtonFileDataSet.FileData> tempFileDataList = new List<ZenmevelButtonFileDataSet.FileData>();

    private ZenmevelButtonFileDataSet saveGameToggleSet;

    private ZenmevelTextbox saveNameTextbox;

    private SaveGameMenu() : base(WindowOrderTier.Bottom)
        {
            AllowsDragging = false;
            SuppressesGameHUD = true;
        }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("WindowHeader_SaveGame");

        this.saveGameToggleSet = this.AddButtonFileDataSet(800, 400, ZenmevelSize.Create(400, 20), null,
            delegate(ZenmevelButtonFileDataSet.FileData Item, bool IsDoubleClick)
            {
                // A click without Ctrl or Shift held reduces a multiple selection to the clicked
                // file; the clicked name is always copied into the textbox, and a double click
                // saves under that name at once.
                if (this.saveGameToggleSet.SelectedItemCount > 1 &&
                    !Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] &&
                    !Game.Instance.ActiveKeyBinds[(int)KeyBind.Shift])
                {
                    this.saveGameToggleSet.ClearSelection();
                    this.saveGameToggleSet.AddSelectedItem(Item);
                }
                this.saveNameTextbox.SetText(Item.Filename);

                if (IsDoubleClick)
                    this.DoSave();
            });

        this.saveNameTextbox = this.AddTextbox(700, 26, String.Empty);

        this.BeginRow();
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(100, 26, Language.Current.GetValue("Cancel"), delegate
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        });
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(100, 26, Language.Current.GetValue("Delete"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            tempFileDataList.Clear();
            tempFileDataList.AddRange(this.saveGameToggleSet.GetSelectedItems());
            // Deleting needs exactly one selected file; with none or several selected, a popup is
            // shown instead.
            if (tempFileDataList.Count != 1)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoSave"), Language.Current.GetValue("DeleteNoSaveSelected"));
            }
            else
            {
                string fileToDelete = tempFileDataList[0].Filename;
                ConfirmPopup.Instance.Show("DeleteSave '" + fileToDelete + "'?", delegate
                {
                    // The path is rebuilt from the stored name, which has no extension, and the
                    // list is refreshed once the file is removed.
                    System.IO.File.Delete(Configuration.CurrentDirectory + "Save/" + fileToDelete + ".sav");
                    this.SubclassPreShow();
                }, null);
            }
        });
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(140, 26, Language.Current.GetValue("SortByDate"), delegate
        {
            // The button flips the sort order stored in the settings, then reloads the list so the
            // new order applies.
            Game.Instance.GameSettings.LastShowSaveLoadByDate = !Game.Instance.GameSettings.LastShowSaveLoadByDate;
            this.SubclassPreShow();
        });
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(140, 26, Language.Current.GetValue("Save"), delegate
        {
            this.DoSave();
        });
        this.EndRow();
        this.SetFromControls();
    }

    void DoSave()
    {
        String fileName = this.saveNameTextbox.GetText();

        // An invalid name ends the save without a message, and while RunStatus is GameStart
        // nothing is saved and the window stays open.
        if (!Configuration.ValidateFilename(fileName))
            return;

        String savePath = Configuration.CurrentDirectory + "Save/" + fileName + ".sav";

        if (Game.Instance.RunStatus != RunStatus.GameStart)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            Game.Instance.DoSaveGame(savePath, true);
        }
    }

    protected override void SubclassPreShow()
    {
        try
        {
            string folder = Configuration.CurrentDirectory + "Save/";

            // The folder is created when it is missing, so GetFiles always has a folder to read.
            if (!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }

            String[] files = System.IO.Directory.GetFiles(folder, "*.sav", System.IO.SearchOption.TopDirectoryOnly);

            tempFileDataList.Clear();

            foreach (string file in files)
            {
                tempFileDataList.Add(new ZenmevelButtonFileDataSet.FileData(System.IO.Path.GetFileNameWithoutExtension(file), System.IO.File.GetLastWriteTime(file)));
            }


            if (Game.Instance.GameSettings.LastShowSaveLoadByDate)
            {
                // Newest files come first by last write time, with ties broken by name; for
                // example, a at 10:00 and b and c at 12:00 sort as b, c, a. Without this setting
                // the order is whatever GetFiles returns.
                tempFileDataList.Sort(delegate(ZenmevelButtonFileDataSet.FileData s1, ZenmevelButtonFileDataSet.FileData s2)
                {
                    int ToReturn = s2.LastUpdated.CompareTo(s1.LastUpdated);
                    if (ToReturn != 0) return ToReturn;
                    return s1.Filename.CompareTo(s2.Filename);
                });
            }

            // If anything above throws, the exception is caught and ignored, SetItems is skipped
            // and the toggle set keeps its previous items.
            this.saveGameToggleSet.SetItems(tempFileDataList);
        }
        catch (Exception)
        {
        }
    }

	protected override bool SubclassPreRender()
	{
        this.CenterWindow();
        return true;
	}
}

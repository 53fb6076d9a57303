/*
 * Lists the saved player profiles and lets the user choose the current one, or add, edit or delete
 * a profile. Profiles come from Game.Instance.GameSettings, and each change to the current profile
 * or to the list is followed by SaveToDisk. On show, the list is reloaded and the current profile
 * is preselected. Add and Edit hand over to EditProfileWindow, while Close or a completed
 * selection returns to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileMenu : AbstractZenmevelWindow
{
    public static ProfileMenu Instance = new ProfileMenu();

    private ProfileMenu() : base(WindowOrderTier.Bottom)
    {
        AllowsDragging = false;
    }

    private ZenmevelButtonToggleSet<PlayerProfile> profileButtonSet;

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("Profiles");

        this.profileButtonSet = this.AddButtonToggleSet<PlayerProfile>(350, 208, ZenmevelSize.Create(350, 26), null,
            delegate(PlayerProfile Item, bool IsDoubleClick)
            {
                // A click while more than one item is selected reduces the selection to the
                // clicked profile; a double click makes that profile current straight away.
                if (this.profileButtonSet.SelectedItemCount > 1)
                {
                    this.profileButtonSet.ClearSelection();
                    this.profileButtonSet.AddSelectedItem(Item);
                }
                if (IsDoubleClick) ChangeSelection(Item);
            },
            delegate(PlayerProfile Item) {
                // The current profile's label gets a space and the localised "Current" word
                // appended to its name.
                return ZenmevelGUIContent.GetNextFree(Item.PlayerName + (Game.Instance.GameSettings.CurrentProfile == Item ? " " + Language.Current.GetValue("Current") : string.Empty));
            });

        this.BeginRow();
        this.AddButton(100, 26, Language.Current.GetValue("Close"), delegate
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.AddLabel(20, 20, string.Empty);
        this.AddButton(200, 26, Language.Current.GetValue("SetSelected"), delegate
        {
            ChangeSelection(null);
        });
        this.EndRow();

        this.EndLayoutColumnAndStartAnother();

        this.AddButton(110, 26, Language.Current.GetValue("AddNew"), delegate
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            // A new profile starts with an empty name and the first available colour; this handler
            // only passes it to the edit window and does not add it to PlayerProfiles.
            EditProfileWindow.Instance.Show(new PlayerProfile(string.Empty, Player.AvailableColors[0]));
        });

        this.AddButton(110, 26, Language.Current.GetValue("EditSelected"), delegate
        {
            List<PlayerProfile> selectedItems = new List<PlayerProfile>(profileButtonSet.GetSelectedItems());
            // Edit and Delete act only when exactly one profile is selected and do nothing
            // otherwise.
            if (selectedItems.Count != 1)
            {
                return;
            }

            this.ShouldBeDrawnNextGUIFrame = false;
            EditProfileWindow.Instance.Show(selectedItems[0]);
        });

        this.AddButton(110, 26, Language.Current.GetValue("DeleteSelected"), delegate
        {
            List<PlayerProfile> selectedItems = new List<PlayerProfile>(profileButtonSet.GetSelectedItems());
            if (selectedItems.Count != 1)
            {
                return;
            }

            PlayerProfile selectedItem = selectedItems[0];

            ConfirmPopup.Instance.Show(Language.Current.GetValue("AreYouSure") + Language.Current.GetValue("DeleteThisProfile") + selectedItem.PlayerName + "'?", delegate
            {
                // Runs only after confirmation: the profile is removed, the settings are saved,
                // and the list is reloaded with the selection cleared.
                Game.Instance.GameSettings.PlayerProfiles.Remove(selectedItem);
                Game.Instance.GameSettings.SaveToDisk();
                this.profileButtonSet.SetItems(Game.Instance.GameSettings.PlayerProfiles);
                this.profileButtonSet.ClearSelection();
            },
            delegate
            {
                return;
            });
        });

        this.SetFromControls();
    }

    /// <summary>
    /// With a null Item the single selected profile is used, and nothing happens unless exactly one
    /// is selected; the chosen profile then becomes current, the settings are saved and the window
    /// returns to the main menu.
    /// </summary>
    private void ChangeSelection(PlayerProfile Item)
    {

        if( Item == null )
        {
            List<PlayerProfile> selectedItems = new List<PlayerProfile>(profileButtonSet.GetSelectedItems());
            if (selectedItems.Count != 1)
            {
                return;
            }
        
            Item = selectedItems[0];
        }
    
        Game.Instance.GameSettings.CurrentProfile = Item;
        Game.Instance.GameSettings.SaveToDisk();
        this.ShouldBeDrawnNextGUIFrame = false;
        MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override void SubclassPreShow()
    {
        this.profileButtonSet.SetItems(Game.Instance.GameSettings.PlayerProfiles);
        this.profileButtonSet.ClearSelection();
        this.profileButtonSet.AddSelectedItem(Game.Instance.GameSettings.CurrentProfile);
    }

    protected override bool SubclassPreRender()
	{
        this.CenterWindow();
        return base.SubclassPreRender();
	}
}

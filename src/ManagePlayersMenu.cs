/*
 * Shows a fixed grid of rows for editing the game's players, loading each row from
 * Game.Instance.players on show and writing the edits back on Save. Row i always maps to
 * players[i], so the players list must hold at least as many entries as there are rows. Save makes
 * three passes over the rows: validation, a role-switch check per row, then applying the values.
 * Any failed check shows a popup and returns before the autosave or any change to a player. The
 * window also hides itself on each GUI frame unless the game is the non-sim host and no tutorial
 * is running.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManagePlayersMenu : AbstractZenmevelWindow
{
    public static ManagePlayersMenu Instance = new ManagePlayersMenu();

    private readonly List<ManagePlayersLineItem> lineItems = new List<ManagePlayersLineItem>();

    private ManagePlayersMenu() : base(WindowOrderTier.Bottom)
        {
            AllowsDragging = false;
            SuppressesGameHUD = true;
        }

    protected override void SubclassReinitializeForNewGame()
    {
    }

	protected override void SubclassInit()
	{
            AddLabel(300, 20, Language.Current.GetValue("ManagePlayers"));

            // Eight rows are created here, and every later loop walks lineItems, so this count
            // sets how many players are read and written.
            for (int i=0;i<8;i++)
            {
                BeginRow();
                this.lineItems.Add(new ManagePlayersLineItem(this));
                EndRow();
            }

            BeginRow();
            this.AddLabel(76, 20, string.Empty);

            // Cancel only closes the window and restores normal input; the edits stay in the
            // controls and are overwritten from the players the next time the window is shown.
            this.AddButton(100, 40, Language.Current.GetValue("Cancel"), delegate
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                Game.Instance.InputMode = InputMode.Normal;
                this.ShouldBeDrawnNextGUIFrame = false;
            });

            this.AddButton(100, 40, Language.Current.GetValue("Save"), delegate
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);

                int NumActivePlayers = 0;
                bool hasDupeNames = false;
                bool hasDupeColors = false;
                bool hasMissingColors = false;
                bool hasRoleMissing = false;

                // Only active rows are added to these dictionaries, so disabled rows that share a
                // name or colour never count as duplicates; for example, two active rows both
                // named "Ann" set hasDupeNames when the second one is checked.
                Dictionary<string, bool> CheckDupeNames = new Dictionary<string,bool>();
                Dictionary<Color, bool> CheckDupeColors = new Dictionary<Color, bool>();

                for (int i=0;i<this.lineItems.Count;i++)
                {
                    Player Player = Game.Instance.players[i];
                    ManagePlayersLineItem LineItem = this.lineItems[i];

                    if (LineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active)
                    {
                        NumActivePlayers++;

                        if (CheckDupeNames.ContainsKey(LineItem.NameTextbox.GetText())) { hasDupeNames = true; }
                        CheckDupeNames[LineItem.NameTextbox.GetText()] = true;

                        if (CheckDupeColors.ContainsKey(LineItem.ColorSelect.GetSelectedItem())) { hasDupeColors = true; }
                        CheckDupeColors[LineItem.ColorSelect.GetSelectedItem()] = true;

                        if (LineItem.RoleSelect.GetSelectedItem() == null || LineItem.RoleSelect.GetSelectedItem().Role == HumanPlayerRole.None) { hasRoleMissing = true; }

                    }
                }

                // Checks run in a fixed order and only the first failure is reported: no active
                // player, then a missing role, then duplicate names, then duplicate colours.
                if (NumActivePlayers < 1)
                {
                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_OnePlayerHeader"), Language.Current.GetValue("ManagePlayers_OnePlayerText"));
                    return;
                }

                if (hasRoleMissing)
                {
                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_HasActivePlayerWithNoRoleHeader"), Language.Current.GetValue("ManagePlayers_HasActivePlayerWithNoRoleText"));
                    return;
                }

                if (hasDupeNames)
                {
                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_DupeNamesHeader"), Language.Current.GetValue("ManagePlayers_DupeNamesText"));
                    return;
                }

                if (hasDupeColors)
                {
                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_DupeColorsHeader"), Language.Current.GetValue("ManagePlayers_DupeColorsText"));
                    return;
                }

                if (hasMissingColors)
                {
                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_MissColorsHeader"), Language.Current.GetValue("ManagePlayers_MissColorsText"));
                    return;
                }

                // Check that each role switch is allowed
                for (int i = 0; i < this.lineItems.Count; i++)
                {
                    Player Player = Game.Instance.players[i];
                    ManagePlayersLineItem LineItem = this.lineItems[i];
                    PlayerType PlayerType;

                    // The row state maps to Player when Active and to Closed otherwise, the same
                    // mapping the apply loop uses, so the permission check sees the type the
                    // player is about to get.
                    if (LineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active)
                        PlayerType = PlayerType.Player;
                    else
                        PlayerType = PlayerType.Closed;

                    HumanPlayerRoleData RoleData = LineItem.RoleSelect.GetSelectedItem();

                    // A role switch is only checked when the role actually changes; the popup text
                    // names the player and both the old and the new role.
                    if (Player.HumanPlayerRole != RoleData.Role && !Player.GetMayChangeToRole(RoleData, PlayerType))
                    {
                        Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_InvalidRoleSwitchHeader"), string.Format(Language.Current.GetValue("ManagePlayers_InvalidRoleSwitchText"), Player.Name, Language.Current.GetValue("ManagePlayers_HumanPlayerRole_" + Player.HumanPlayerRole), Language.Current.GetValue("ManagePlayers_HumanPlayerRole_" + RoleData.Role)));
                        return;
                    }
                }

                string DirectoryPath = Configuration.GetLocalApplicationDataFolder() + "/Save/";

                // The game is autosaved before any player is modified, under a name built from two
                // localised strings, so the pre-edit state is kept on disk.
                Game.Instance.DoSaveGame(DirectoryPath + Language.Current.GetValue("Autosave") + "_" + Language.Current.GetValue("Autosave_PrePlayerEdit") + ".sav", true);

                for (int i=0;i<this.lineItems.Count;i++)
                {
                    Player Player = Game.Instance.players[i];
                    ManagePlayersLineItem LineItem = this.lineItems[i];

                    Player.Name = LineItem.NameTextbox.GetText();
                    Player.Color = LineItem.ColorSelect.GetSelectedItem();

                    if (LineItem.StateSelect.GetSelectedItem() == ManagePlayersLineItem.LineItemState.Active)
                        Player.Type = PlayerType.Player;
                    else
                        Player.Type = PlayerType.Closed;

                    HumanPlayerRoleData RoleData = LineItem.RoleSelect.GetSelectedItem();

                    // The permission check is repeated here against the newly assigned Type, so a
                    // role is only written when the same test the validation pass used still
                    // allows it.
                    if (Player.HumanPlayerRole != RoleData.Role && Player.GetMayChangeToRole(RoleData, Player.Type))
                    {
                        Player.HumanPlayerRole = RoleData.Role;
                    }
                }

                // Once all rows are applied, the window closes and a full sync is requested.
                this.ShouldBeDrawnNextGUIFrame = false;
                Game.Instance.DoFullSync(false, false, -1, true);
            });
            EndRow();
            this.SetFromControls();
	}

    public override void PerformPreGUILogic()
    {
        // Runs on every GUI frame, so the window closes as soon as the game stops being the
        // non-sim host or a tutorial starts.
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.CurrentTutorial != null)
            this.ShouldBeDrawnNextGUIFrame = false;
    }

    protected override void SubclassPreShow()
    {
        {
            for (int i = 0; i < this.lineItems.Count; i++)
            {
                Player Player = Game.Instance.players[i];
                ManagePlayersLineItem LineItem = this.lineItems[i];

                LineItem.NameTextbox.SetText(Player.Name);
                LineItem.ColorSelect.SetSelectedItem(Player.Color);
                LineItem.ColorSelect.SetSelectionToFirstItemIfCurrentlyNull();

                if (Player.Type == PlayerType.Player)
                    LineItem.StateSelect.SetSelectedItem(ManagePlayersLineItem.LineItemState.Active); // Player yes
                else
                    LineItem.StateSelect.SetSelectedItem(ManagePlayersLineItem.LineItemState.Disabled); // Player AI or closed

                // The role items are set on every show, before the selection, because each row's
                // role dropdown is created without items; the current role is then picked by using
                // the role enum's integer value as the Lookup index.
                LineItem.RoleSelect.SetItems(HumanPlayerRoleData.ListForEnabledExpansions);
                LineItem.RoleSelect.SetSelectedItem(HumanPlayerRoleData.Lookup[(int)Player.HumanPlayerRole]);
            }
        }
    }

	protected override bool SubclassPreRender()
	{
        this.CenterWindow();
        return base.SubclassPreRender();
	}
}

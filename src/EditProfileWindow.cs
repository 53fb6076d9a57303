using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Edits one player profile: its name and preferred color. Saving adds a new profile to the list
/// and writes the settings; the first profile also becomes the current one. Opened at startup when
/// there is no profile yet, and from the profile menu, to which it then returns.
/// </summary>
public class EditProfileWindow : AbstractZenmevelWindow
{
    public static EditProfileWindow Instance = new EditProfileWindow();

    private PlayerProfile profile;
    /// <summary>
    /// True when profiles already existed at Show, which means the profile menu opened this
    /// window; with none, there is nothing to go back to and the window cannot be cancelled.
    /// </summary>
    private bool returnsToProfileMenu;

    private ZenmevelTextbox nameTextbox;
    private ZenmevelSingleSelectDropdown<Color> colorSelect;
    private ZenmevelLabel errorLabel;
    private ZenmevelButton btnCancel;

    private EditProfileWindow() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
        this.ContainsTextbox = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "EditProfile" );

        this.BeginRow();
        this.AddLabel( 100, 26, Language.Current.GetValue( "PlayerName" ) );
        this.nameTextbox = this.AddTextbox( 250, 26, string.Empty );
        this.nameTextbox.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
        this.EndRow();

        // Colors are drawn as solid swatches, as in the lobby.
        this.BeginRow();
        this.AddLabel( 100, 26, Language.Current.GetValue( "PreferredColor" ) );
        this.colorSelect = this.AddSingleSelect<Color>( 25, 26, Player.AvailableColors, null, delegate ( Color Item, bool IsForExpandedList )
        {
            return ColorMath.GetSolidColorTexture_SideLength16_Alpha1( Item );
        } );
        this.colorSelect.InternalContentDrawingOffsetX = 3;
        this.colorSelect.InternalContentDrawingOffsetY = 3;
        this.EndRow();

        this.errorLabel = this.AddLabel( 370, 20, string.Empty );

        this.BeginRow();
        this.btnCancel = this.AddButton( 175, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            this.Close();
        } );
        this.AddButton( 175, 26, Language.Current.GetValue( "Save" ), new ZenmevelButtonClickDelegate( this.HandleSaveClick ) );
        this.EndRow();

        this.SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Opens the window on Profile, which may be a new one not yet in the profile list.
    /// </summary>
    public void Show( PlayerProfile Profile )
    {
        if ( !this.HasInitialized )
            this.PreShow();
        this.profile = Profile;
        this.returnsToProfileMenu = Game.Instance.GameSettings.PlayerProfiles.Count > 0;
        this.nameTextbox.SetText( Profile.PlayerName );
        this.colorSelect.SetSelectedItem( Profile.PreferredColor );
        this.colorSelect.SetSelectionToFirstItemIfCurrentlyNull();
        this.errorLabel.SetText( string.Empty );
        this.btnCancel.IsVisible = this.btnCancel.IsEnabled = this.returnsToProfileMenu;
        this.ShouldBeDrawnNextGUIFrame = true;
        this.nameTextbox.SetFocus();
    }

    private void HandleSaveClick()
    {
        if ( this.profile == null )
            return;
        // A profile needs a name: it is the player's name in the lobby.
        string name = this.nameTextbox.GetText();
        name = name == null ? string.Empty : name.Trim();
        if ( name == string.Empty )
        {
            this.errorLabel.SetText( Language.Current.GetValue( "EditProfile_NameRequired" ) );
            return;
        }
        List<PlayerProfile> profiles = Game.Instance.GameSettings.PlayerProfiles;

        this.profile.PlayerName = name;
        this.profile.PreferredColor = this.colorSelect.GetSelectedItem();
        if ( !profiles.Contains( this.profile ) )
            profiles.Add( this.profile );
        if ( Game.Instance.GameSettings.CurrentProfile == null || !profiles.Contains( Game.Instance.GameSettings.CurrentProfile ) )
            Game.Instance.GameSettings.CurrentProfile = this.profile;
        Game.Instance.GameSettings.SaveToDisk();
        this.Close();
    }

    private void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
        this.profile = null;
        if ( this.returnsToProfileMenu )
            ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
}

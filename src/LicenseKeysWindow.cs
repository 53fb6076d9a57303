using System.Text;
using UnityEngine;

/// <summary>
/// Lets the player enter the license key of the base game and the keys of the expansions that
/// take one (1 to 4). Saving stores the keys in the settings and tells, by the game's own key
/// checks, which of them are valid; the checks at the next start decide the trial state.
/// Shown at startup while the game runs as a trial.
/// </summary>
public class LicenseKeysWindow : AbstractZenmevelWindow
{
    public static LicenseKeysWindow Instance = new LicenseKeysWindow();

    /// <summary>
    /// Expansions after this one count as owned only through their own files, never a key.
    /// </summary>
    private const int LAST_EXPANSION_WITH_KEY = 4;

    private ZenmevelTextbox baseKeyTextbox;
    private readonly ZenmevelTextbox[] expansionKeyTextboxes = new ZenmevelTextbox[LAST_EXPANSION_WITH_KEY + 1];
    private ZenmevelLabel resultLabel;

    private LicenseKeysWindow() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
        this.ContainsTextbox = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "LicenseKeys" );

        this.AddAutosizedMultiLineLabel( Language.Current.GetValue( "LicenseKeysWindow_Explanation" ), FontType.LightNormal, 560 );

        this.BeginRow();
        this.AddLabel( 250, 26, Language.Current.GetValue( "LicenseKeysWindow_BaseGame" ) );
        this.baseKeyTextbox = this.AddTextbox( 290, 26, string.Empty );
        this.EndRow();

        for ( int i = (int)Expansion.ZenithRemnant; i <= LAST_EXPANSION_WITH_KEY; i++ )
        {
            this.BeginRow();
            this.AddLabel( 250, 26, Language.Current.GetValue( "Expansion" + i + "NameFull" ) );
            this.expansionKeyTextboxes[i] = this.AddTextbox( 290, 26, string.Empty );
            this.EndRow();
        }

        this.resultLabel = this.AddLabel( 560, 100, string.Empty );

        this.BeginRow();
        this.AddButton( 200, 26, Language.Current.GetValue( "Close" ), delegate
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.AddButton( 200, 26, Language.Current.GetValue( "Save" ), new ZenmevelButtonClickDelegate( this.HandleSaveClick ) );
        this.EndRow();

        this.SetFromControls();
    }

    /// <summary>
    /// Fills the boxes with the keys stored in the settings.
    /// </summary>
    protected override void SubclassPreShow()
    {
        GameSettings settings = Game.Instance.GameSettings;
        this.baseKeyTextbox.SetText( settings.LicenseKey == null ? string.Empty : settings.LicenseKey );
        for ( int i = (int)Expansion.ZenithRemnant; i <= LAST_EXPANSION_WITH_KEY; i++ )
        {
            string key = settings.ExpansionLicenseKeys == null ? null : settings.ExpansionLicenseKeys[i];
            this.expansionKeyTextboxes[i].SetText( key == null ? string.Empty : key );
        }
        this.resultLabel.SetText( string.Empty );
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    private void HandleSaveClick()
    {
        GameSettings settings = Game.Instance.GameSettings;
        if ( settings.ExpansionLicenseKeys == null )
            settings.ExpansionLicenseKeys = new string[(int)Expansion.Length];

        StringBuilder result = new StringBuilder();
        settings.LicenseKey = this.baseKeyTextbox.GetText().Trim();
        if ( settings.LicenseKey != string.Empty )
        {
            result.Append( Language.Current.GetValue( "LicenseKeysWindow_BaseGame" ) ).Append( ": " );
            result.AppendLine( Language.Current.GetValue( Game.Instance.IsValidLicenseKey( settings.LicenseKey ) ? "LicenseKeysWindow_KeyValid" : "LicenseKeysWindow_KeyInvalid" ) );
        }
        for ( int i = (int)Expansion.ZenithRemnant; i <= LAST_EXPANSION_WITH_KEY; i++ )
        {
            string key = this.expansionKeyTextboxes[i].GetText().Trim();
            settings.ExpansionLicenseKeys[i] = key;
            if ( key == string.Empty )
                continue;
            result.Append( Language.Current.GetValue( "Expansion" + i + "NameFull" ) ).Append( ": " );
            result.AppendLine( Language.Current.GetValue( Game.Instance.IsValidExpansionKey( key, (Expansion)i, true ) ? "LicenseKeysWindow_KeyValid" : "LicenseKeysWindow_KeyInvalid" ) );
        }
        settings.SaveToDisk();

        // The keys are checked when the game starts, so a change takes effect after a restart.
        result.Append( Language.Current.GetValue( "LicenseKeysWindow_RestartToApply" ) );
        this.resultLabel.SetText( result.ToString() );
    }
}

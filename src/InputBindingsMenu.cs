using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Lists every key binding with the keys it is bound to ("View Controls"). Opened from the
/// settings menu or the in-game menu; closing it goes back to whichever opened it.
/// </summary>
public class InputBindingsMenu : AbstractZenmevelWindow
{
    public static InputBindingsMenu Instance = new InputBindingsMenu();

    /// <summary>
    /// Set by the in-game menu before it opens this window; closing then returns there rather than
    /// to the settings menu. Cleared on close.
    /// </summary>
    public bool WasNotOpenedFromSettingsThisTime;

    private ZenmevelLabel bindingsDisplay;

    private InputBindingsMenu() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "ViewControls" );

        this.bindingsDisplay = this.AddLabel( 600, 450, string.Empty );
        this.bindingsDisplay.UseScrolling = true;

        this.AddButton( 200, 26, Language.Current.GetValue( "Close" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            this.ShouldBeDrawnNextGUIFrame = false;
            if ( this.WasNotOpenedFromSettingsThisTime )
                InGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            else
                SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
            this.WasNotOpenedFromSettingsThisTime = false;
        } );

        this.SetFromControls();
    }

    /// <summary>
    /// Rebuilt on every show, so bindings changed elsewhere appear. One line a binding, in KeyBind
    /// order: its name, then its keys; bindings with no name are left out.
    /// </summary>
    protected override void SubclassPreShow()
    {
        List<KeyBind> binds = new List<KeyBind>( Game.Instance.GameSettings.Bindings.Bindings.Keys );
        binds.Sort();
        StringBuilder builder = new StringBuilder();
        for ( int i = 0; i < binds.Count; i++ )
        {
            KeyBindData data = KeyBindData.GetDataForBind( binds[i] );
            if ( data == null || data.Name == null || data.Name == string.Empty )
                continue;
            InputBindings.InputKeyBinding binding = Game.Instance.GameSettings.Bindings.Bindings[binds[i]];
            builder.Append( data.Name ).Append( ": " ).AppendLine( binding.GetHumanReadableDescription() );
        }
        this.bindingsDisplay.SetText( builder.ToString() );
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }
}

using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The keys bound to every KeyBind, kept in the game settings and saved to inputbindings.dat.
/// Each frame CheckKeys marks the binds whose keys are held in Game.ActiveKeyBinds, for the binds
/// whose input context is active, and runs the action of a bind when it is first pressed.
/// </summary>
public class InputBindings
{
    /// <summary>
    /// One binding: a keyboard key with up to two modifier keys, plus a mouse key and a joystick
    /// key, any of which may be None. The bind is held while the keyboard key and its modifiers are
    /// all down, or while the mouse key or joystick key is down.
    /// </summary>
    public class InputKeyBinding
    {
        public readonly KeyBind Bind;
        /// <summary>
        /// The bind is only checked while this context is active.
        /// </summary>
        public readonly InputContext Context;
        /// <summary>
        /// Whether a press made through the context menu closes the menu afterwards.
        /// </summary>
        public readonly bool TriesToAutoCloseContextMenu;

        public KeyCode KeyboardKey = KeyCode.None;
        public KeyCode KeyboardModifierKey1 = KeyCode.None;
        public KeyCode KeyboardModifierKey2 = KeyCode.None;
        public KeyCode MouseKey = KeyCode.None;
        public KeyCode JoystickKey = KeyCode.None;

        public InputKeyBinding( KeyBind Bind, InputContext Context, bool TriesToAutoCloseContextMenu )
        {
            this.Bind = Bind;
            this.Context = Context;
            this.TriesToAutoCloseContextMenu = TriesToAutoCloseContextMenu;
        }

        /// <summary>
        /// For example "LeftControl+K", or "LeftShift+K / Mouse3" with a mouse key; empty when
        /// nothing is bound.
        /// </summary>
        public string GetHumanReadableDescription()
        {
            StringBuilder builder = new StringBuilder();
            if ( this.KeyboardKey != KeyCode.None )
            {
                if ( this.KeyboardModifierKey1 != KeyCode.None )
                    builder.Append( this.KeyboardModifierKey1.ToString() ).Append( "+" );
                if ( this.KeyboardModifierKey2 != KeyCode.None )
                    builder.Append( this.KeyboardModifierKey2.ToString() ).Append( "+" );
                builder.Append( this.KeyboardKey.ToString() );
            }
            if ( this.MouseKey != KeyCode.None )
            {
                if ( builder.Length > 0 )
                    builder.Append( " / " );
                builder.Append( this.MouseKey.ToString() );
            }
            if ( this.JoystickKey != KeyCode.None )
            {
                if ( builder.Length > 0 )
                    builder.Append( " / " );
                builder.Append( this.JoystickKey.ToString() );
            }
            return builder.ToString();
        }

        /// <summary>
        /// Whether the keys of this binding are down now.
        /// </summary>
        public bool GetIsHeld( bool TreatLeftAndRightModifiersAsSeparateKeys )
        {
            if ( this.KeyboardKey != KeyCode.None &&
                 GetIsKeyHeld( this.KeyboardKey, TreatLeftAndRightModifiersAsSeparateKeys ) &&
                 ( this.KeyboardModifierKey1 == KeyCode.None || GetIsKeyHeld( this.KeyboardModifierKey1, TreatLeftAndRightModifiersAsSeparateKeys ) ) &&
                 ( this.KeyboardModifierKey2 == KeyCode.None || GetIsKeyHeld( this.KeyboardModifierKey2, TreatLeftAndRightModifiersAsSeparateKeys ) ) )
                return true;
            if ( this.MouseKey != KeyCode.None && Input.GetKey( this.MouseKey ) )
                return true;
            if ( this.JoystickKey != KeyCode.None && Input.GetKey( this.JoystickKey ) )
                return true;
            return false;
        }

        /// <summary>
        /// Whether the binding uses Key, as its keyboard key or as one of its modifiers.
        /// </summary>
        public bool GetUsesKey( KeyCode Key, bool TreatLeftAndRightModifiersAsSeparateKeys )
        {
            return GetAreSameKey( this.KeyboardKey, Key, TreatLeftAndRightModifiersAsSeparateKeys ) ||
                GetAreSameKey( this.KeyboardModifierKey1, Key, TreatLeftAndRightModifiersAsSeparateKeys ) ||
                GetAreSameKey( this.KeyboardModifierKey2, Key, TreatLeftAndRightModifiersAsSeparateKeys );
        }
    }

    /// <summary>
    /// Indexed by InputContext; Game.CheckInput sets these every frame before CheckKeys.
    /// </summary>
    public static readonly bool[] ActiveInputContexts = new bool[14];

    public readonly Dictionary<KeyBind, InputKeyBinding> Bindings = new Dictionary<KeyBind, InputKeyBinding>();

    private InputBindings()
    {
    }

    #region defaults
    /// <summary>
    /// A binding for every KeyBind, in its input context. The modifiers, scrolling, zoom, the menus,
    /// the chat box, the game speed, the pause and the selection menu's orders get a key; the others
    /// start unbound.
    /// </summary>
    public static InputBindings CreateDefaultInputBindings()
    {
        InputBindings bindings = new InputBindings();
        for ( KeyBind bind = KeyBind.None + 1; bind < KeyBind.MAX_KEYBIND; bind++ )
        {
            InputKeyBinding binding = new InputKeyBinding( bind, GetDefaultContext( bind ), GetDefaultTriesToAutoCloseContextMenu( bind ) );
            binding.KeyboardKey = GetDefaultKeyboardKey( bind );
            bindings.Bindings[bind] = binding;
        }
        return bindings;
    }

    private static KeyCode GetDefaultKeyboardKey( KeyBind Bind )
    {
        switch ( Bind )
        {
            case KeyBind.Ctrl:
            case KeyBind.GiveResourcesToPlayer_Ctrl_Costs10k:
                return KeyCode.LeftControl;
            case KeyBind.Shift:
            case KeyBind.ShiftQueue:
            case KeyBind.GiveResourcesToPlayer_Shift_Costs100k:
                return KeyCode.LeftShift;
            case KeyBind.Alt:
            case KeyBind.AltQueue:
                return KeyCode.LeftAlt;
            case KeyBind.ScrollUp:
                return KeyCode.UpArrow;
            case KeyBind.ScrollDown:
                return KeyCode.DownArrow;
            case KeyBind.ScrollLeft:
                return KeyCode.LeftArrow;
            case KeyBind.ScrollRight:
                return KeyCode.RightArrow;
            case KeyBind.ShowGameMenu:
                return KeyCode.Escape;
            case KeyBind.ZoomIn:
                return KeyCode.PageUp;
            case KeyBind.ZoomOut:
                return KeyCode.PageDown;
            case KeyBind.ContextMenuOnRightClick:
                return KeyCode.Tab;
            case KeyBind.OpenChat:
                return KeyCode.Return;
            case KeyBind.GameSpeedUp:
                return KeyCode.Equals;
            case KeyBind.GameSpeedDown:
                return KeyCode.Minus;
            case KeyBind.TogglePause:
                return KeyCode.Pause;
            // The selection menu and its move and arc placement menus: these keys act while the
            // menu shows.
            case KeyBind.SelectionContextMenuTop_Stop:
                return KeyCode.S;
            case KeyBind.SelectionContextMenuTop_OpenMoveContextMenu:
                return KeyCode.M;
            case KeyBind.SelectionContextMenuTop_OpenArcPlaceContextMenu:
                return KeyCode.A;
            case KeyBind.SelectionContextMenuTop_AutoLoad:
                return KeyCode.L;
            case KeyBind.AutoPicket:
                return KeyCode.P;
            case KeyBind.SelectionContextMenuTop_SetAutoExplore:
                return KeyCode.E;
            case KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge:
                return KeyCode.K;
            case KeyBind.ContextMenu_Move_SetDestination:
                return KeyCode.D;
            case KeyBind.ContextMenu_Move_Execute:
                return KeyCode.X;
            case KeyBind.ContextMenu_Move_IncreaseDegreesOfArc:
            case KeyBind.ContextMenu_ArcPlace_IncreaseShipsToPlace:
                return KeyCode.Period;
            case KeyBind.ContextMenu_Move_DecreaseDegreesOfArc:
            case KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace:
                return KeyCode.Comma;
            case KeyBind.ContextMenu_Move_ToggleFormationMove:
                return KeyCode.F;
            case KeyBind.ContextMenu_Move_ToggleGroupMove:
                return KeyCode.G;
            case KeyBind.ContextMenu_Move_ToggleIsFilledArc:
                return KeyCode.I;
            case KeyBind.ContextMenu_Move_ToggleIsSettingPointOnCircle:
                return KeyCode.O;
            case KeyBind.ContextMenu_Move_ToggleMoveStance:
                return KeyCode.T;
            case KeyBind.ContextMenu_Move_ToggleQueuedMove:
                return KeyCode.Q;
            case KeyBind.ContextMenu_Move_ToggleRememberModes:
                return KeyCode.R;
            case KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute:
                return KeyCode.C;
            case KeyBind.ContextMenu_ArcPlace_IncreaseLinesToPlace:
                return KeyCode.RightBracket;
            case KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace:
                return KeyCode.LeftBracket;
            case KeyBind.ContextMenu_ArcPlace_TogglePackItIn:
                return KeyCode.P;
            default:
                return KeyCode.None;
        }
    }

    /// <summary>
    /// Context menu binds belong to the context of their menu; every other bind is in Base, which
    /// is always active.
    /// </summary>
    private static InputContext GetDefaultContext( KeyBind Bind )
    {
        if ( Bind == KeyBind.AutoPicket )
            return InputContext.ContextMenu_Selection_TopLevel;
        string name = Bind.ToString();
        if ( name.StartsWith( "SelectionContextMenuTop_" ) )
            return InputContext.ContextMenu_Selection_TopLevel;
        if ( name.StartsWith( "ContextMenu_TopLevel_" ) )
            return InputContext.ContextMenu_TopLevel;
        if ( name.StartsWith( "ContextMenu_Move_" ) )
            return InputContext.ContextMenu_SpecialMove;
        if ( name.StartsWith( "ContextMenu_ArcPlace_" ) )
            return InputContext.ContextMenu_ArcPlace;
        if ( name.StartsWith( "ContextMenu_GiveResources_" ) )
            return InputContext.ContextMenu_GiveResources;
        if ( name.StartsWith( "ContextMenu_SwitchGalaxyLayout_" ) )
            return InputContext.ContextMenu_SwitchGalaxyLayout;
        return InputContext.Base;
    }

    /// <summary>
    /// Binds that adjust a menu (toggles, increase and decrease steps) or open another menu keep
    /// the context menu open; the others act and close it.
    /// </summary>
    private static bool GetDefaultTriesToAutoCloseContextMenu( KeyBind Bind )
    {
        string name = Bind.ToString();
        return !name.Contains( "Toggle" ) && !name.Contains( "Increase" ) && !name.Contains( "Decrease" ) && !name.Contains( "Open" );
    }
    #endregion

    /// <summary>
    /// Replaces the keys of a bind, as read from the bindings file.
    /// </summary>
    public void ReassignBinding( KeyBind Bind, KeyCode KeyboardKey, KeyCode KeyboardModifierKey1, KeyCode KeyboardModifierKey2, KeyCode MouseKey, KeyCode JoystickKey )
    {
        InputKeyBinding binding;
        if ( !this.Bindings.TryGetValue( Bind, out binding ) || binding == null )
        {
            binding = new InputKeyBinding( Bind, GetDefaultContext( Bind ), GetDefaultTriesToAutoCloseContextMenu( Bind ) );
            this.Bindings[Bind] = binding;
        }
        binding.KeyboardKey = KeyboardKey;
        binding.KeyboardModifierKey1 = KeyboardModifierKey1;
        binding.KeyboardModifierKey2 = KeyboardModifierKey2;
        binding.MouseKey = MouseKey;
        binding.JoystickKey = JoystickKey;
    }

    #region key checks
    /// <summary>
    /// Unless left and right modifiers are told apart, the right-hand Shift, Control and Alt count
    /// as their left-hand keys.
    /// </summary>
    private static KeyCode GetEffectiveKey( KeyCode Key, bool TreatLeftAndRightModifiersAsSeparateKeys )
    {
        if ( TreatLeftAndRightModifiersAsSeparateKeys )
            return Key;
        switch ( Key )
        {
            case KeyCode.RightShift:
                return KeyCode.LeftShift;
            case KeyCode.RightControl:
                return KeyCode.LeftControl;
            case KeyCode.RightAlt:
                return KeyCode.LeftAlt;
            default:
                return Key;
        }
    }

    private static bool GetAreSameKey( KeyCode BoundKey, KeyCode Key, bool TreatLeftAndRightModifiersAsSeparateKeys )
    {
        if ( BoundKey == KeyCode.None )
            return false;
        return GetEffectiveKey( BoundKey, TreatLeftAndRightModifiersAsSeparateKeys ) == GetEffectiveKey( Key, TreatLeftAndRightModifiersAsSeparateKeys );
    }

    private static bool GetIsKeyHeld( KeyCode Key, bool TreatLeftAndRightModifiersAsSeparateKeys )
    {
        if ( Input.GetKey( Key ) )
            return true;
        if ( TreatLeftAndRightModifiersAsSeparateKeys )
            return false;
        switch ( Key )
        {
            case KeyCode.LeftShift:
                return Input.GetKey( KeyCode.RightShift );
            case KeyCode.LeftControl:
                return Input.GetKey( KeyCode.RightControl );
            case KeyCode.LeftAlt:
                return Input.GetKey( KeyCode.RightAlt );
            default:
                return false;
        }
    }

    /// <summary>
    /// Typing into a textbox is not read as key binds.
    /// </summary>
    private static bool GetIsTypingIntoTextbox()
    {
        return ZenmevelGUIManager.Instance.ActiveTextbox != null;
    }

    /// <summary>
    /// Marks every bind of an active context whose keys are held, or that a context menu item
    /// pressed last frame, in Game.ActiveKeyBinds, and clears the others. A bind that goes from
    /// released to held runs its action.
    /// </summary>
    public void CheckKeys()
    {
        Game game = Game.Instance;
        bool treatSeparately = game.GameSettings.TreatLeftAndRightModifiersAsSeparateKeys;
        bool isTyping = GetIsTypingIntoTextbox();
        foreach ( KeyValuePair<KeyBind, InputKeyBinding> kvp in this.Bindings )
        {
            KeyBind bind = kvp.Key;
            InputKeyBinding binding = kvp.Value;
            bool isHeld = game.KeyBindsActivatedByGUIAliasLastFrame.Contains( bind );
            if ( !isHeld && binding != null && !isTyping && ActiveInputContexts[(int)binding.Context] )
                isHeld = binding.GetIsHeld( treatSeparately );

            if ( isHeld )
            {
                bool wasHeld = game.ActiveKeyBinds[(int)bind];
                // LogKeyDown may refuse the bind while a menu is showing.
                game.LogKeyDown( bind );
                if ( !wasHeld && game.ActiveKeyBinds[(int)bind] )
                    this.HandleBindPressed( bind, binding );
            }
            else
                game.ActiveKeyBinds[(int)bind] = false;
        }
        // A context menu press counts for one frame only.
        game.KeyBindsActivatedByGUIAliasLastFrame.Clear();
    }

    /// <summary>
    /// Runs the action of a bind that has just been pressed: the selection orders and the menus they
    /// open, the game menu, the chat box, the game speed, the pause, and the key handling of the move
    /// and arc placement menus, and of the give-resources menu.
    /// </summary>
    private void HandleBindPressed( KeyBind Bind, InputKeyBinding Binding )
    {
        switch ( Bind )
        {
            case KeyBind.SelectionContextMenuTop_Stop:
                Game.Instance.IssueOrderToSelection_Stop();
                break;
            case KeyBind.SelectionContextMenuTop_AutoLoad:
                Game.Instance.IssueOrderToSelection_AutoLoad();
                break;
            case KeyBind.AutoPicket:
                Game.Instance.IssueOrderToSelection_AutoPicket();
                break;
            case KeyBind.SelectionContextMenuTop_SetAutoExplore:
                Game.Instance.IssueOrderToSelection_SetAutoExplore();
                break;
            case KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge:
                Game.Instance.IssueOrderToSelection_SetAutoGatherKnowledge();
                break;
            case KeyBind.SelectionContextMenuTop_OpenMoveContextMenu:
                ContextMenuWindow.Instance.SwitchTo( SpecialMoveContextMenuItemSet.Instance );
                break;
            case KeyBind.SelectionContextMenuTop_OpenArcPlaceContextMenu:
                ContextMenuWindow.Instance.SwitchTo( ArcPlaceContextMenuItemSet.Instance );
                break;
            case KeyBind.ContextMenu_TopLevel_OpenGiveResourcesContextMenu:
                ContextMenuWindow.Instance.SwitchTo( GiveResourcesContextMenuItemSet.Instance );
                break;
        }
        // The game menu, the chat box, the game speed and the pause act only while a game is running.
        if ( Game.Instance.RunStatus != RunStatus.GameStart && !Game.Instance.InLobby )
        {
            switch ( Bind )
            {
                case KeyBind.ShowGameMenu:
                    InGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
                    break;
                case KeyBind.OpenChat:
                    ChatPopup.Instance.Show();
                    break;
                case KeyBind.GameSpeedUp:
                case KeyBind.GameSpeedDown:
                    // A request to the host, which adds it to the speed of the next turn it sends.
                    NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_RequestGameSpeedChange, Bind == KeyBind.GameSpeedUp ? "1" : "-1" );
                    break;
                case KeyBind.TogglePause:
                    // "1" asks the host to pause, "0" to resume.
                    NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReportPause, Game.Instance.RunStatus == RunStatus.Paused ? "0" : "1" );
                    break;
            }
        }

        if ( Binding == null )
            return;
        switch ( Binding.Context )
        {
            case InputContext.ContextMenu_SpecialMove:
                SpecialMoveContextMenuItemSet.Instance.HandleKeyBind( Bind );
                break;
            case InputContext.ContextMenu_ArcPlace:
                ArcPlaceContextMenuItemSet.Instance.HandleKeyBind( Bind );
                break;
            case InputContext.ContextMenu_GiveResources:
                Game.Instance.HandleGiveResourcesKeyBind( Bind );
                break;
        }
    }

    /// <summary>
    /// Runs for key down and key up events in OnGUI. Records the key in
    /// Game.ActiveKeyboardKeyCodes, and claims the event (returns true, so the GUI does not get
    /// it) when the key belongs to a bind of an active context and no textbox is being typed into.
    /// </summary>
    public static bool CheckOnGUIEventOverrides()
    {
        Event current = Event.current;
        KeyCode key = current.keyCode;
        if ( key == KeyCode.None )
            return false;

        Game game = Game.Instance;
        if ( (int)key < game.ActiveKeyboardKeyCodes.Length )
            game.ActiveKeyboardKeyCodes[(int)key] = current.type == EventType.KeyDown;

        if ( GetIsTypingIntoTextbox() || game.GameSettings.Bindings == null )
            return false;

        bool treatSeparately = game.GameSettings.TreatLeftAndRightModifiersAsSeparateKeys;
        foreach ( KeyValuePair<KeyBind, InputKeyBinding> kvp in game.GameSettings.Bindings.Bindings )
        {
            InputKeyBinding binding = kvp.Value;
            if ( binding == null || !ActiveInputContexts[(int)binding.Context] )
                continue;
            if ( binding.GetUsesKey( key, treatSeparately ) )
                return true;
        }
        return false;
    }
    #endregion
}

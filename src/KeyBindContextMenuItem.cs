/*
 * A menu item that, when clicked, fires a key bind by adding it to the game's set of binds
 * activated through the GUI this frame, instead of running an action itself. An optional second
 * bind is fired by right click. The constructors work out once, from the current settings, a
 * suffix naming the assigned keys, which GetStringForDisplay appends to the display text. While
 * the detailed-tooltip bind is held, HandleMouseover adds a tooltip built from the bind
 * descriptions. Both methods build their strings in one shared buffer and drain it with
 * GetStringAndResetForNextUpdate.
 */
using Zenmevel.Universal;

public class KeyBindContextMenuItem : ContextMenuItem
{
    private readonly KeyBind keyBind;
    private readonly KeyBindData bindData;
    private readonly KeyBind rightClickKeyBind;
    private readonly KeyBindData rightClickKeyBindData;
    private readonly string bindingDescription;
    /// <summary>
    /// Shared by HandleMouseover and GetStringForDisplay; each of them empties it when it finishes,
    /// so neither may leave text behind for the other.
    /// </summary>
    private readonly ZenmevelCharacterDoubleBuffer HandleMouseover_tooltipBuffer = new ZenmevelCharacterDoubleBuffer();
    public string DisplayText;


    public KeyBindContextMenuItem(KeyBind KeyBind, string DisplayText)
    {
        keyBind = KeyBind;
        bindData = KeyBindData.GetDataForBind(KeyBind);
        bindingDescription = string.Empty;
        // Only a bind that has an entry in the settings gets a suffix; otherwise the suffix stays
        // empty and the display text is shown alone.
        if (Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(keyBind))
        {
            InputBindings.InputKeyBinding Binding = Game.Instance.GameSettings.Bindings.Bindings[keyBind];
            bindingDescription = Binding.GetHumanReadableDescription();
            if (bindingDescription.Length > 0)
            {
                // For example, a description of "Ctrl+M" becomes " (Ctrl+M)", with a leading space
                // so it can follow the display text directly.
                bindingDescription = " (" + bindingDescription + ")";
            }
        }
        this.DisplayText = DisplayText;
    }


    /// <summary>
    /// The two-bind form: the first bind fires on left click and the second on right click, and the
    /// suffix lists both keys.
    /// </summary>
    public KeyBindContextMenuItem(KeyBind KeyBind, KeyBind RightClickKeyBind, string DisplayText)
    {
        keyBind = KeyBind;
        bindData = KeyBindData.GetDataForBind(KeyBind);
        rightClickKeyBind = RightClickKeyBind;
        rightClickKeyBindData = KeyBindData.GetDataForBind(RightClickKeyBind);
        bindingDescription = string.Empty;
        if (Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(keyBind))
        {
            InputBindings.InputKeyBinding Binding = Game.Instance.GameSettings.Bindings.Bindings[keyBind];
            string tempString = Binding.GetHumanReadableDescription();
            if (tempString.Length > 0)
            {
                // The parenthesis is left open here and is closed only once both parts are known.
                bindingDescription = " (" + tempString;
            }
        }
        if (RightClickKeyBind != KeyBind.None && Game.Instance.GameSettings.Bindings.Bindings.ContainsKey(rightClickKeyBind))
        {
            InputBindings.InputKeyBinding Binding = Game.Instance.GameSettings.Bindings.Bindings[rightClickKeyBind];
            string tempString = Binding.GetHumanReadableDescription();
            if (tempString.Length > 0)
            {
                if (bindingDescription.Length > 0)
                {
                    // With both binds assigned, "A" and "B" give " (A / B)"; with only the
                    // right-click bind assigned, the suffix is " (B)".
                    bindingDescription = bindingDescription + " / " + tempString;
                }
                else
                {
                    bindingDescription = " (" + tempString;
                }
            }
        }
        // The parenthesis is closed only if one was opened, so an item with no assigned keys gets
        // no empty "()".
        if (bindingDescription.Length > 0)
        {
            bindingDescription = bindingDescription + ")";
        }
        this.DisplayText = DisplayText;
    }


    public override void HandleClick(ContextMenuClickData ClickData)
    {
        if (ClickData.IsLeftClick)
        {
            // The set is checked first so that a bind already fired this frame is not added twice
            // and does not play its sound again.
            if (!Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Contains(keyBind))
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Add(keyBind);
                // Binds whose settings ask for it have the game check whether the context menu
                // should now close.
                if (Game.Instance.GameSettings.Bindings.Bindings[keyBind].TriesToAutoCloseContextMenu)
                {
                    Game.Instance.CheckForContextMenuAutoClose();
                }
            }
        }
        else if (rightClickKeyBind != KeyBind.None && ClickData.IsRightClick)
        {
            // The right-click bind goes through the same path, with the same once-per-frame check
            // and the same auto-close check.
            if (!Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Contains(rightClickKeyBind))
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Add(rightClickKeyBind);
                if (Game.Instance.GameSettings.Bindings.Bindings[rightClickKeyBind].TriesToAutoCloseContextMenu)
                {
                    Game.Instance.CheckForContextMenuAutoClose();
                }
            }
        }
    }
    public override void HandleMouseover()
    {
        // A tooltip is added only while the detailed-tooltip bind is active.
        if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowDetailedTooltip])
        {
            // A single-bind item shows just its description; a two-bind item shows labelled
            // left-click and right-click sections, separated by a blank line.
            if (rightClickKeyBind == KeyBind.None)
            {
                HandleMouseover_tooltipBuffer.Add(bindData.Description);
            }
            else
            {
                HandleMouseover_tooltipBuffer.Add(Language.Current.GetValue("KeyBindContextMenuItem_LeftClick"));
                HandleMouseover_tooltipBuffer.Add('\n');
                HandleMouseover_tooltipBuffer.Add(bindData.Description);
                HandleMouseover_tooltipBuffer.Add("\n\n");
                HandleMouseover_tooltipBuffer.Add(Language.Current.GetValue("KeyBindContextMenuItem_RightClick"));
                HandleMouseover_tooltipBuffer.Add('\n');
                HandleMouseover_tooltipBuffer.Add(rightClickKeyBindData.Description);
                HandleMouseover_tooltipBuffer.Add('\n');
            }
            // Hands the finished text to the next tooltip and empties the buffer in the same call.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(HandleMouseover_tooltipBuffer.GetStringAndResetForNextUpdate(), TooltipLinePriorityType.Normal);
        }
    }

    public override string GetStringForDisplay()
    {
        // The string is rebuilt on every call by joining the display text and the key suffix.
        HandleMouseover_tooltipBuffer.Add(DisplayText);
        HandleMouseover_tooltipBuffer.Add(bindingDescription);
        return HandleMouseover_tooltipBuffer.GetStringAndResetForNextUpdate();
    }
}

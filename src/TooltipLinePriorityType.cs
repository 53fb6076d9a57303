/// <summary>
/// Normal lines are dropped once another line is already waiting or a dropdown was drawn last
/// frame; dropdown item lines are always added.
/// </summary>
public enum TooltipLinePriorityType
{
    Normal,
    DropdownItem
}

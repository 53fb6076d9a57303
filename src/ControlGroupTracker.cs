/// <summary>
/// Which of the ten control groups (0 to 9) a unit belongs to.
/// </summary>
public class ControlGroupTracker
{
    public const int NUMBER_OF_CONTROL_GROUPS = 10;

    private readonly ForegroundObject owner;
    private readonly bool[] memberships = new bool[NUMBER_OF_CONTROL_GROUPS];

    public ControlGroupTracker( ForegroundObject Owner )
    {
        this.owner = Owner;
    }

    public bool this[int Group]
    {
        get { return this.memberships[Group]; }
    }

    /// <summary>
    /// Puts the unit into the group or takes it out. The owner's list of that group is rebuilt
    /// unless the caller skips it, as loading does before the owner's lists exist.
    /// </summary>
    public void Set( int Group, bool IsMember, bool SkipRecalculatingPlayerGroup )
    {
        if ( Group < 0 || Group >= NUMBER_OF_CONTROL_GROUPS )
            return;
        this.memberships[Group] = IsMember;
        if ( !SkipRecalculatingPlayerGroup && this.owner.UnitData.Player != null )
            this.owner.UnitData.Player.RecalculateControlGroup( Group );
    }
}

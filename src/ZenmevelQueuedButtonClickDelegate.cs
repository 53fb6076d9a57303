/// <summary>
/// A queued plain button click.
/// </summary>
public class ZenmevelQueuedButtonClickDelegate : ZenmevelQueuedClickDelegate
{
    private readonly ZenmevelButtonClickDelegate clickDelegate;

    /// <summary>
    /// Holds the click callback so that it runs later, when Execute is called.
    /// </summary>
    public ZenmevelQueuedButtonClickDelegate( ZenmevelButtonClickDelegate ClickDelegate )
    {
        this.clickDelegate = ClickDelegate;
    }

    public override void Execute()
    {
        // With a null callback, Execute does nothing.
        if ( this.clickDelegate != null )
            this.clickDelegate();
    }
}

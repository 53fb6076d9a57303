/// <summary>
/// A click callback held by ZenmevelGUIManager until every window has been drawn, then run once
/// through Execute.
/// </summary>
public abstract class ZenmevelQueuedClickDelegate
{
    public abstract void Execute();
}

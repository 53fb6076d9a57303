/// <summary>
/// A method another thread asks the main thread to run.
/// </summary>
public class GeneralParameterlessQueueItem
{
    private readonly GeneralParameterlessQueueItemMethod method;

    private GeneralParameterlessQueueItem( GeneralParameterlessQueueItemMethod Method )
    {
        this.method = Method;
    }

    public static GeneralParameterlessQueueItem Create( GeneralParameterlessQueueItemMethod Method )
    {
        return new GeneralParameterlessQueueItem( Method );
    }

    public void Execute()
    {
        this.method();
    }
}

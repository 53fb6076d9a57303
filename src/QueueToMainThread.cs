using System.Collections.Generic;

/// <summary>
/// Work handed over from other threads (the AI thread, the network) to be run by the main thread
/// at its next simulation step, in the order it came in. Command batches and general tasks are kept
/// apart and run one after the other.
/// </summary>
public class QueueToMainThread
{
    private readonly Queue<RequestAICommandsQueueItem> commandTasks = new Queue<RequestAICommandsQueueItem>();
    private readonly Queue<GeneralParameterlessQueueItem> generalTasks = new Queue<GeneralParameterlessQueueItem>();

    public void EnqueueCommandsTask( RequestAICommandsQueueItem Item )
    {
        lock ( this.commandTasks )
            this.commandTasks.Enqueue( Item );
    }

    public void EnqueueGeneralTask( GeneralParameterlessQueueItem Item )
    {
        lock ( this.generalTasks )
            this.generalTasks.Enqueue( Item );
    }

    /// <summary>
    /// Runs the command batches queued so far; ones queued while running wait for the next call.
    /// </summary>
    public void DoCommandTasks()
    {
        RequestAICommandsQueueItem[] items;
        lock ( this.commandTasks )
        {
            items = this.commandTasks.ToArray();
            this.commandTasks.Clear();
        }
        for ( int i = 0; i < items.Length; i++ )
            items[i].Execute();
    }

    public void DoGeneralTasks()
    {
        GeneralParameterlessQueueItem[] items;
        lock ( this.generalTasks )
        {
            items = this.generalTasks.ToArray();
            this.generalTasks.Clear();
        }
        for ( int i = 0; i < items.Length; i++ )
            items[i].Execute();
    }
}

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
        RequestAICommandsQueueItem[] items = TakeAllQueued( this.commandTasks );
        for ( int i = 0; i < items.Length; i++ )
            items[i].Execute();
    }

    public void DoGeneralTasks()
    {
        GeneralParameterlessQueueItem[] items = TakeAllQueued( this.generalTasks );
        for ( int i = 0; i < items.Length; i++ )
            items[i].Execute();
    }

    /// <summary>
    /// Empties the queue under its lock and gives what it held, oldest first.
    /// </summary>
    private static T[] TakeAllQueued<T>( Queue<T> Tasks )
    {
        lock ( Tasks )
        {
            T[] items = Tasks.ToArray();
            Tasks.Clear();
            return items;
        }
    }
}

/// <summary>
/// A batch of commands from the AI thread; run on the main thread, it requests each in order, so
/// they go out with the next turn like any other command.
/// </summary>
public class RequestAICommandsQueueItem
{
    private readonly GameCommand[] commands;

    private RequestAICommandsQueueItem( GameCommand[] Commands )
    {
        this.commands = Commands;
    }

    public static RequestAICommandsQueueItem Create( GameCommand[] Commands )
    {
        return new RequestAICommandsQueueItem( Commands );
    }

    public void Execute()
    {
        for ( int i = 0; i < this.commands.Length; i++ )
            Game.Instance.RequestGameCommand( this.commands[i] );
    }
}

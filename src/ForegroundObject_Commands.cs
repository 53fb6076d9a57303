using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Command queue
    /// <summary>
    /// Queues an order behind the current ones, or in front of them with AddToFront. With
    /// ParseNow the order is checked at once against the one before it, so an order that may not
    /// follow it is dropped right away.
    /// </summary>
    public void AddCommand( UnitCommand Command, bool AddToFront, bool ParseNow ) {
        if ( Command == null )
            return;
        if ( this.CurrentCommands == null )
            this.CurrentCommands = new List<UnitCommand>();
        if ( AddToFront )
            this.CurrentCommands.Insert( 0, Command );
        else
            this.CurrentCommands.Add( Command );
        if ( ParseNow ) {
            int index = this.CurrentCommands.IndexOf( Command );
            Command.Parse( index > 0 ? this.CurrentCommands[index - 1] : null, this );
            if ( Command.ToBeRemoved ) {
                this.CurrentCommands.RemoveAt( index );
                UnitCommand.DiscardAndReuse( Command );
            }
        }
        this.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Drops what the unit was told to do. ClearQueue also empties the order queue;
    /// ClearDestinationToo also stops it where it is. Player-set kill and assist targets are
    /// dropped unless the matching Keep flag is set.
    /// </summary>
    public void ClearCommands( bool ClearQueue, bool KeepObjectToKill, bool KeepObjectToAssist, bool ClearDestinationToo ) {
        if ( ClearQueue && this.CurrentCommands != null ) {
            for ( int i = 0; i < this.CurrentCommands.Count; i++ )
                UnitCommand.DiscardAndReuse( this.CurrentCommands[i] );
            this.CurrentCommands.Clear();
        }
        if ( !KeepObjectToKill && this.ObjectToKill != null && this.ObjectToKillSetByPlayer )
            this.SetObjectToKill( null, false, "cc", false );
        if ( !KeepObjectToAssist && this.objectToAssist != null && this.ObjectToAssistSetByPlayer )
            this.SetObjectToAssist( null, "cc", false );
        this.ObjectToTransport = null;
        if ( ClearDestinationToo )
            this.ClearDestination( false );
        this.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Removes every queued order except the one given.
    /// </summary>
    public void ClearCommandsExcept( UnitCommand CommandToKeep ) {
        this.ClearCommandsExceptWhere( delegate( UnitCommand command ) { return command == CommandToKeep; } );
    }

    /// <summary>
    /// Removes every queued order not of the given type.
    /// </summary>
    public void ClearCommandsExceptType( UnitCommandType TypeToKeep ) {
        this.ClearCommandsExceptWhere( delegate( UnitCommand command ) { return command.Type == TypeToKeep; } );
    }

    /// <summary>
    /// Removes every queued order of the given type.
    /// </summary>
    public void ClearCommandsOfType( UnitCommandType TypeToRemove ) {
        this.ClearCommandsExceptWhere( delegate( UnitCommand command ) { return command.Type != TypeToRemove; } );
    }

    /// <summary>
    /// Removes every queued order that Keep does not keep, from the back, and hands it back for
    /// reuse.
    /// </summary>
    private void ClearCommandsExceptWhere( Predicate<UnitCommand> Keep ) {
        if ( this.CurrentCommands == null )
            return;
        for ( int i = this.CurrentCommands.Count - 1; i >= 0; i-- ) {
            UnitCommand command = this.CurrentCommands[i];
            if ( Keep( command ) )
                continue;
            this.CurrentCommands.RemoveAt( i );
            UnitCommand.DiscardAndReuse( command );
        }
    }

    public bool GetHasCommandOfType( UnitCommandType Type ) {
        if ( this.CurrentCommands == null )
            return false;
        for ( int i = 0; i < this.CurrentCommands.Count; i++ ) {
            if ( this.CurrentCommands[i].Type == Type && !this.CurrentCommands[i].ToBeRemoved )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs the order queue: every order is parsed against the one before it, the first in line is
    /// executed once, finished or rejected orders are dropped, and the next one then takes over
    /// in the same pass.
    /// </summary>
    private void ProcessCommands() {
        if ( this.CurrentCommands == null || this.CurrentCommands.Count == 0 )
            return;
        int guard = this.CurrentCommands.Count + 1;
        while ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 && guard-- > 0 ) {
            for ( int i = 0; i < this.CurrentCommands.Count; i++ )
                this.CurrentCommands[i].Parse( i > 0 ? this.CurrentCommands[i - 1] : null, this );
            UnitCommand first = this.CurrentCommands[0];
            first.Execute( this );
            if ( this.CurrentCommands == null )
                return;
            for ( int i = 0; i < this.CurrentCommands.Count; i++ )
                this.CurrentCommands[i].CheckCompletion( this, i == 0 );
            bool firstRemoved = first.ToBeRemoved;
            for ( int i = this.CurrentCommands.Count - 1; i >= 0; i-- ) {
                UnitCommand command = this.CurrentCommands[i];
                if ( !command.ToBeRemoved )
                    continue;
                this.CurrentCommands.RemoveAt( i );
                UnitCommand.DiscardAndReuse( command );
            }
            if ( !firstRemoved )
                break;
        }
    }
    #endregion
}

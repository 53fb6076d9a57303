using System;

public partial class Game
{
    /// <summary>
    /// Set at start when no valid licence key for the base game is found.
    /// </summary>
    public bool IsTrialModeBaseGame = false;

    /// <summary>
    /// Set when vendor.dat names Steamworks as the vendor.
    /// </summary>
    public bool IsSteamVersion = false;

    /// <summary>
    /// This copy of the game runs as a trial: the base game has no valid key, or an enabled
    /// expansion is not owned.
    /// </summary>
    public bool IsTrialModeLocal
    {
        get { return Game.IsTrialMode || this.IsTrialModeBaseGame; }
    }

    /// <summary>
    /// The game being played follows the trial rules: this copy is a trial, or any player in the
    /// game joined with a trial copy.
    /// </summary>
    public bool IsTrialModeEffective
    {
        get
        {
            if ( this.IsTrialModeLocal )
                return true;
            if ( this.players != null )
            {
                for ( int i = 0; i < this.players.Length; i++ )
                {
                    if ( this.players[i] != null && this.players[i].IsTrialPlayer )
                        return true;
                }
            }
            return false;
        }
    }
}

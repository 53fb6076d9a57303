/*
 * Parses one '|'-separated turn record into the turn number, game second, next random value, run
 * flag, cycles per turn, game speed, added-network value and a list of commands. Field 3 holds the
 * commands GZip-compressed, one per line.
 */
using System;
using System.Collections.Generic;

public class NextTurnData
{
    public int Turn, GameSecond, NextRandom, CyclesPerTurn, GameSpeed, AddedNetwork;
    public bool DoFullRun = true;
    public List<GameCommand> TurnCommands = new List<GameCommand>();

    public NextTurnData(String TurnTimerData)
    {
        String[] NextTurnTimerPieces = TurnTimerData.Split('|');
        this.Turn = Convert.ToInt32(NextTurnTimerPieces[0]);
        this.GameSecond = Convert.ToInt32(NextTurnTimerPieces[1]);
        this.NextRandom = Convert.ToInt32(NextTurnTimerPieces[2]);
        // The run flag is read from index 4 because index 3 holds the compressed commands.
        this.DoFullRun = Convert.ToBoolean(NextTurnTimerPieces[4]);
        this.CyclesPerTurn = Convert.ToInt32(NextTurnTimerPieces[5]);
        this.GameSpeed = Convert.ToInt32(NextTurnTimerPieces[6]);
        this.AddedNetwork = Convert.ToInt32(NextTurnTimerPieces[7]);
        // An empty command field leaves TurnCommands empty.
        if (NextTurnTimerPieces[3] != String.Empty)
        {
            String DecompressedString = Compressor.DecompressStringGZip(NextTurnTimerPieces[3], true);
            String[] SplitPieces = DecompressedString.Split('\n');
            foreach (String NextPiece in SplitPieces)
            {
                GameCommand NewCommand = GameCommand.CreateFromStateString(NextPiece);

                // Lines whose parsed command has null Data, such as blank lines, are dropped.
                if (NewCommand.Data != null)
                {
                    TurnCommands.Add(NewCommand);
                }
            }
        }
    }
}

/*
 * Loads AI taunt voice lines from the current language's keys into per-event lists, then picks one
 * to play on the game host when an event fires. Intialize fills the full lists once.
 * ExecuteAIVoiceCommand throttles plays by game second and by per-event cooldown. When an event's
 * partial list runs dry, it refills that list from the full list, removes a random line from it
 * and requests a client-side play command. ResetAIVoiceHistory clears the cooldowns and partial
 * lists.
 */
using System;
using System.Collections.Generic;

public class VoiceCommands
{
   
	public static Dictionary<AIVoiceCommand, List<VoiceLineItem>> AICommandListsFull = new Dictionary<AIVoiceCommand, List<VoiceLineItem>>();
    public static Dictionary<AIVoiceCommand, List<VoiceLineItem>> AICommandListsPartial = new Dictionary<AIVoiceCommand, List<VoiceLineItem>>();
    public static Dictionary<AIVoiceCommand, int> AICommandsLastPlayed = new Dictionary<AIVoiceCommand, int>();
    public static Dictionary<string, VoiceLineItem> VoiceItemsByFilename = new Dictionary<string, VoiceLineItem>();

    public static int LastVoiceGameSecond = 0;

	public static void Intialize()
    {
        // Once any full list exists, later calls return at once, so the loading runs only once.
        if ( AICommandListsFull.Count > 0 )
            return;

        // The loop covers every command from HumanPlanetLost up to, but not including, HumanMined.
        // Partial lists start empty and are filled on first use.
        for ( AIVoiceCommand command = AIVoiceCommand.HumanPlanetLost; command < AIVoiceCommand.HumanMined; command++ )
        {
            AICommandListsFull[ command ] = new List<VoiceLineItem>();
            AICommandListsPartial[ command ] = new List<VoiceLineItem>();

            int index = 0;
            while (true)
            {
                // Keys are checked as Taunt_<command>_1, _2 and so on, stopping at the first one
                // missing. If _1 and _2 exist but _3 does not, two lines load and _4 is never
                // checked. Sound names get an "AI/" prefix.
                index++;
                string fileName = "Taunt_" + command.ToString() + "_" + index;
                string workingFilename = "AI/" + fileName;
                if (!Language.Current.Contains(fileName))
                    break;
                // Only the full list is passed. AddFileToLists returns true on every path, so this
                // break never fires.
                if (!VoiceCommands.AddFileToLists(workingFilename,
                    Language.Current.GetValue(fileName),
                    AICommandListsFull[command]
                    ))
                    break;
            }
        }
    }

    /// <summary>
    /// One shared item is added to each given list and also indexed by its sound name. A later item
    /// with the same name replaces the index entry.
    /// </summary>
    public static bool AddFileToLists( String Filename, String RelatedText, params List<VoiceLineItem>[] Lists )
    {
        VoiceLineItem vli = new VoiceLineItem( Filename, RelatedText );
        for ( int i = 0; i < Lists.Length; i++ )
            Lists[ i ].Add( vli );
        VoiceItemsByFilename[vli.SoundName] = vli;
        return true;
    }

    public static void ResetAIVoiceHistory()
    {
        if (Game.IsUILess)
            return;

        // Clearing last-played times removes every cooldown, and emptying the partial lists forces
        // a fresh refill on the next play.
        AICommandsLastPlayed.Clear();

        LastVoiceGameSecond = 0;

        for ( AIVoiceCommand command = AIVoiceCommand.HumanPlanetLost; command < AIVoiceCommand.HumanMined; command++ )
        {
            if ( AICommandListsPartial.ContainsKey( command ) )
                AICommandListsPartial[ command ].Clear();
        }
    }

    public static void ExecuteAIVoiceCommand( AIVoiceCommand Command )
    {
        if ( !Game.Instance.IsGameHostNonSim )
            return;

        // Only one voice line may start per game second, across all commands.
        if(LastVoiceGameSecond == Game.Instance.GameSecond)
            return;//no duplicated messages in the same second

        if ( AICommandsLastPlayed.ContainsKey( Command ) )
        {
            // The cooldown is 300 game seconds, or 60 for HumanPlanetLost and HumanFailedAttack.
            // For example, a line last played at second 1000 with a 60-second cooldown can play
            // again at 1060 or later.
            int requiredOffset = 300;
            switch ( Command )
            {
                case AIVoiceCommand.HumanPlanetLost:
                    requiredOffset = 60;
                    break;
                case AIVoiceCommand.HumanFailedAttack:
                    requiredOffset = 60;
                    break;
            }

            if ( AICommandsLastPlayed[ Command ] + requiredOffset > Game.Instance.GameSecond )
                return;
        }

        if ( !AICommandListsPartial.ContainsKey( Command ) || !AICommandListsFull.ContainsKey( Command ) )
            return;

        // Timestamps are recorded before any lines are known to exist, so an event with an empty
        // full list still starts its cooldown and blocks the rest of that second.
        LastVoiceGameSecond = Game.Instance.GameSecond;
        AICommandsLastPlayed[ Command ] = Game.Instance.GameSecond;

        List<VoiceLineItem> PartialList = VoiceCommands.AICommandListsPartial[ Command ];
        if ( PartialList.Count == 0 )
        {
            List<VoiceLineItem> FullList = VoiceCommands.AICommandListsFull[ Command ];
            if ( FullList.Count <= 0 )
                return;
            // Each line is added twice, once at the end and once at the front, and the list is
            // then shuffled three times with NonSimRandom. A line can therefore play up to twice
            // before the next refill.
            for ( int i = 0; i < FullList.Count; i++ )
            {
                PartialList.Add( FullList[ i ] );
                PartialList.Insert(0, FullList[i]);
            }
            Configuration.Randomize<VoiceLineItem>( PartialList, Configuration.NonSimRandom );
            //shuffle some more
            Configuration.Randomize<VoiceLineItem>(PartialList, Configuration.NonSimRandom);
            Configuration.Randomize<VoiceLineItem>(PartialList, Configuration.NonSimRandom);
        }

        if ( PartialList.Count <= 0 )
            return;

        // The upper bound of Next is exclusive, so every index is valid. Removing the pick keeps
        // it from repeating until the list is refilled.
        int index = Configuration.NonSimRandom.Next( 0, PartialList.Count );
        VoiceLineItem vli = PartialList[ index ];
        PartialList.RemoveAt( index );

        // Rather than playing locally, the host sends the sound name out as a
        // PlayAIVoiceCommandClient game command.
        GameCommand Command2 = GameCommand.Create( GameCommandType.PlayAIVoiceCommandClient, false );
        Command2.Fill( vli.SoundName );
        Game.Instance.RequestGameCommand( Command2 );
    }
}

/// <summary>
/// Pairs a sound name with its localized text. VoiceCommands uses SoundName as its lookup key.
/// </summary>
public class VoiceLineItem
{
    public String LocaText = String.Empty;
    public String SoundName = String.Empty;

    public VoiceLineItem( String SoundName, String LocaText )
    {
        this.LocaText = LocaText;
        this.SoundName = SoundName;
    }
}

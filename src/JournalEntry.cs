using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A story note the game writes into the journal when something happens (a scenario stage, a
/// faction event). The titles and the text come from the language file under keys made from the
/// type; RelatedNumber is the planet or value the event concerns, -1 for none, and fills {0} (the
/// planet's name when it is a planet number) and {1} (the number itself) in the text.
/// </summary>
public class JournalEntry
{
    public readonly JournalEntryType Type;
    public readonly int RelatedNumber;
    public readonly int GameSecondCreated;

    private JournalEntry( JournalEntryType Type, int RelatedNumber, int GameSecondCreated )
    {
        this.Type = Type;
        this.RelatedNumber = RelatedNumber;
        this.GameSecondCreated = GameSecondCreated;
    }

    public static JournalEntry GenerateNewJournalEntry( JournalEntryType Type )
    {
        return GenerateNewJournalEntry( Type, -1 );
    }

    /// <summary>
    /// Adds the entry to the game's journal and to the unread list the alerts show.
    /// </summary>
    public static JournalEntry GenerateNewJournalEntry( JournalEntryType Type, int RelatedNumber )
    {
        JournalEntry entry = new JournalEntry( Type, RelatedNumber, Game.Instance.GameSecond );
        Game.Instance.JournalEntries.Add( entry );
        InGameStatsWindow.Instance.JournalEntriesNotViewedYet.Add( entry );
        return entry;
    }

    public static bool CheckForExistenceOfJournalEntry( JournalEntryType Type )
    {
        List<JournalEntry> entries = Game.Instance.JournalEntries;
        for ( int i = 0; i < entries.Count; i++ )
        {
            if ( entries[i].Type == Type )
                return true;
        }
        return false;
    }

    public static void RemoveJournalEntriesOfType( JournalEntryType Type )
    {
        Game.Instance.JournalEntries.RemoveAll( delegate( JournalEntry entry ) { return entry.Type == Type; } );
        InGameStatsWindow.Instance.JournalEntriesNotViewedYet.RemoveAll( delegate( JournalEntry entry ) { return entry.Type == Type; } );
    }

    public string GetJournalShortTitle()
    {
        return Language.Current.GetValue( "Journal_" + this.Type + "_ShortTitle" );
    }

    public string GetJournalLongTitle()
    {
        return Language.Current.GetValue( "Journal_" + this.Type + "_LongTitle" );
    }

    public string GetJournalText()
    {
        string relatedName = this.RelatedNumber.ToString();
        if ( this.RelatedNumber >= 0 && this.RelatedNumber < Game.Instance.planets.Count )
            relatedName = Game.Instance.planets[this.RelatedNumber].Name;
        return Configuration.ToMinutesString( this.GameSecondCreated ) + Environment.NewLine +
            string.Format( Language.Current.GetValue( "Journal_" + this.Type + "_Text" ), relatedName, this.RelatedNumber );
    }

    /// <summary>
    /// Written as "type,related number,game second".
    /// </summary>
    public void SerializeToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( (int)this.Type ).Append( ',' ).Append( this.RelatedNumber ).Append( ',' ).Append( this.GameSecondCreated );
    }

    /// <summary>
    /// Reads what SerializeToStringBuilder wrote.
    /// </summary>
    public static JournalEntry DeserializeFromString( string Text )
    {
        string[] parts = Text.Split( ',' );
        return new JournalEntry( (JournalEntryType)Convert.ToInt32( parts[0] ), Convert.ToInt32( parts[1] ), Convert.ToInt32( parts[2] ) );
    }
}

using System.Text;

/// <summary>
/// A journal entry in the old form kept by older saves: just its title and text, passed on
/// unchanged when the game state is sent to other machines.
/// </summary>
public class LegacyJournalEntry
{
    public readonly string Title;
    public readonly string Text;

    public LegacyJournalEntry( string Title, string Text )
    {
        this.Title = Title;
        this.Text = Text;
    }

    /// <summary>
    /// Written as the title and the text, each gzip-compressed, with a '|' between them.
    /// </summary>
    public void CreateStateString( StringBuilder Builder )
    {
        Builder.Append( Compressor.CompressStringGZip( this.Title, false ) ).Append( '|' ).Append( Compressor.CompressStringGZip( this.Text, false ) );
    }
}

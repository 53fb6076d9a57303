using System.Collections.Generic;

/// <summary>
/// One row of an exported sheet: its cells in order, each a text and a style id of the sheet's
/// style table (such as "s22").
/// </summary>
public class ExcelDataRow {
    public readonly List<KeyValuePair<string, string>> Cells = new List<KeyValuePair<string, string>>();

    /// <summary>
    /// Text goes into the XML as given, so callers write "&amp;gt;" for "&gt;".
    /// </summary>
    public void AddCell( string Text, string StyleID ) {
        this.Cells.Add( new KeyValuePair<string, string>( Text, StyleID ) );
    }
}

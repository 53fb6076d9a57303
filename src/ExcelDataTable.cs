using System.Collections.Generic;

/// <summary>
/// One exported sheet: its name and its rows in order.
/// </summary>
public class ExcelDataTable {
    public string TableName = string.Empty;
    public readonly List<ExcelDataRow> Rows = new List<ExcelDataRow>();

    public ExcelDataRow AddRow() {
        ExcelDataRow row = new ExcelDataRow();
        this.Rows.Add( row );
        return row;
    }
}

using System.Collections.Generic;

/// <summary>
/// One row of a grid: its cells, one per column from the left, and its height limits. The row takes
/// the height of its tallest cell, kept within the limits; a maximum of 0 means no upper limit.
/// </summary>
public class ZenmevelGridRow
{
    public readonly ZenmevelGrid Table;
    public readonly List<ZenmevelGridCell> Cells = new List<ZenmevelGridCell>();
    public int MinimumHeight;
    public int MaximumHeight;

    public ZenmevelGridRow( ZenmevelGrid Table )
    {
        this.Table = Table;
    }

    public ZenmevelGridCell AddCell( string Text )
    {
        return this.AddCell( Text, false );
    }

    public ZenmevelGridCell AddCell( string Text, bool ShouldDrawAsButton )
    {
        ZenmevelGridCell cell = new ZenmevelGridCell();
        cell.Text = Text == null ? string.Empty : Text;
        cell.ShouldDrawAsButton = ShouldDrawAsButton;
        this.Cells.Add( cell );
        return cell;
    }

    public ZenmevelGridCell AddCell( GameImage Image )
    {
        return this.AddCell( Image, false );
    }

    public ZenmevelGridCell AddCell( GameImage Image, bool ShouldDrawAsButton )
    {
        ZenmevelGridCell cell = new ZenmevelGridCell();
        cell.Image = Image;
        cell.ShouldDrawAsButton = ShouldDrawAsButton;
        this.Cells.Add( cell );
        return cell;
    }
}

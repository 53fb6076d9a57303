using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table of text and image cells in a scroll view. Columns and rows size themselves to their
/// content within their limits, the columns within the grid's width. With FreezeFirstRow the first
/// row (the header) stays at the top while the other rows scroll under it.
/// </summary>
public class ZenmevelGrid : AbstractZenmevelControl
{
    /// <summary>
    /// Space between a cell's edge and its text.
    /// </summary>
    private const int CELL_PADDING = 4;
    private const int SCROLLBAR_ALLOWANCE = 20;

    public readonly List<ZenmevelGridRow> Rows = new List<ZenmevelGridRow>();
    private readonly List<ZenmevelGridColumnDefinition> columns = new List<ZenmevelGridColumnDefinition>();

    /// <summary>
    /// Called with the row and column index of a clicked button cell, after the cell's own click
    /// delegate.
    /// </summary>
    public Action<int, int> OverallClickDelegate;
    /// <summary>
    /// Called with the row and column index of the cell under the mouse.
    /// </summary>
    public Action<int, int> OverallMouseoverDelegate;
    /// <summary>
    /// Factor applied to measured text sizes when sizing rows and columns.
    /// </summary>
    public float OverallSizeShrinkageHack = 1f;
    public bool DisableDrawingOfBackground;
    public bool DisableDrawingOfDividers;
    public bool FreezeFirstRow = true;

    private Vector2 scrollPosition;
    private readonly List<float> columnWidths = new List<float>();
    private readonly List<float> rowHeights = new List<float>();

    public ZenmevelGrid()
    {
    }

    public ZenmevelGridColumnDefinition AddColumn()
    {
        ZenmevelGridColumnDefinition column = new ZenmevelGridColumnDefinition();
        this.columns.Add( column );
        return column;
    }

    public ZenmevelGridRow AddRow()
    {
        ZenmevelGridRow row = new ZenmevelGridRow( this );
        this.Rows.Add( row );
        return row;
    }

    /// <summary>
    /// Empties the text and image of every cell from FirstRowIndex on; the rows and cells stay, and
    /// a row takes no room until something fills it again.
    /// </summary>
    public void ClearRowCellContents( int FirstRowIndex )
    {
        for ( int i = FirstRowIndex; i < this.Rows.Count; i++ )
        {
            List<ZenmevelGridCell> cells = this.Rows[i].Cells;
            for ( int j = 0; j < cells.Count; j++ )
            {
                cells[j].Text = string.Empty;
                cells[j].Image = null;
            }
        }
    }

    /// <summary>
    /// As ClearRowCellContents, and also sets whether those cells are drawn as buttons.
    /// </summary>
    public void ClearRowCellContents( int FirstRowIndex, bool ShouldDrawAsButton )
    {
        this.ClearRowCellContents( FirstRowIndex );
        for ( int i = FirstRowIndex; i < this.Rows.Count; i++ )
        {
            List<ZenmevelGridCell> cells = this.Rows[i].Cells;
            for ( int j = 0; j < cells.Count; j++ )
                cells[j].ShouldDrawAsButton = ShouldDrawAsButton;
        }
    }

    private static float Clamp( float Value, int Minimum, int Maximum )
    {
        if ( Maximum > 0 && Value > Maximum )
            Value = Maximum;
        if ( Value < Minimum )
            Value = Minimum;
        return Value;
    }

    /// <summary>
    /// Works out every column width from its widest cell and then every row height from its
    /// tallest cell, with text wrapped at the column width. A row with nothing in it takes no
    /// height, so the rows added after cleared ones show where those were.
    /// </summary>
    private void MeasureCells()
    {
        this.columnWidths.Clear();
        for ( int c = 0; c < this.columns.Count; c++ )
        {
            float widest = 0;
            for ( int r = 0; r < this.Rows.Count; r++ )
            {
                List<ZenmevelGridCell> cells = this.Rows[r].Cells;
                if ( c >= cells.Count )
                    continue;
                float width = this.GetNaturalWidth( cells[c] );
                if ( width > widest )
                    widest = width;
            }
            this.columnWidths.Add( Clamp( widest, this.columns[c].MinimumWidth, this.columns[c].MaximumWidth ) );
        }
        this.FitColumnsToWidth( this.childBounds.width - SCROLLBAR_ALLOWANCE );

        this.rowHeights.Clear();
        for ( int r = 0; r < this.Rows.Count; r++ )
        {
            ZenmevelGridRow row = this.Rows[r];
            float tallest = 0;
            for ( int c = 0; c < row.Cells.Count && c < this.columnWidths.Count; c++ )
            {
                float height = this.GetNaturalHeight( row.Cells[c], this.columnWidths[c] );
                if ( height > tallest )
                    tallest = height;
            }
            this.rowHeights.Add( tallest > 0 ? Clamp( tallest, row.MinimumHeight, row.MaximumHeight ) : 0 );
        }
    }

    /// <summary>
    /// Columns wider together than Width give up the part above their minimum, each in proportion
    /// to it, so that they stay within the grid; text then wraps in the narrower columns.
    /// </summary>
    private void FitColumnsToWidth( float Width )
    {
        float total = 0;
        float shrinkable = 0;
        for ( int c = 0; c < this.columnWidths.Count; c++ )
        {
            total += this.columnWidths[c];
            shrinkable += this.columnWidths[c] - this.columns[c].MinimumWidth;
        }
        if ( total <= Width || shrinkable <= 0 )
            return;
        float keptPart = Mathf.Max( 0, 1 - ( total - Width ) / shrinkable );
        for ( int c = 0; c < this.columnWidths.Count; c++ )
        {
            float minimum = this.columns[c].MinimumWidth;
            this.columnWidths[c] = Mathf.Floor( minimum + ( this.columnWidths[c] - minimum ) * keptPart );
        }
    }

    private float GetNaturalWidth( ZenmevelGridCell Cell )
    {
        if ( Cell.Image != null && Cell.Image.Texture != null )
            return Cell.Image.Texture.width + CELL_PADDING + CELL_PADDING;
        if ( Cell.Text.Length == 0 )
            return 0;
        ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( Cell.Text, FontType.LightNormal );
        return size.Width * this.OverallSizeShrinkageHack + CELL_PADDING + CELL_PADDING;
    }

    private float GetNaturalHeight( ZenmevelGridCell Cell, float ColumnWidth )
    {
        if ( Cell.Image != null && Cell.Image.Texture != null )
            return Cell.Image.Texture.height + CELL_PADDING + CELL_PADDING;
        if ( Cell.Text.Length == 0 )
            return 0;
        int wrapWidth = (int)ColumnWidth - CELL_PADDING - CELL_PADDING;
        if ( wrapWidth < 1 )
            wrapWidth = 1;
        ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( Cell.Text, FontType.LightNormal, wrapWidth );
        return size.Height * this.OverallSizeShrinkageHack + CELL_PADDING + CELL_PADDING;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect selfBounds = this.GetBounds( ParentBounds );
        this.MeasureCells();

        float totalWidth = 0;
        for ( int c = 0; c < this.columnWidths.Count; c++ )
            totalWidth += this.columnWidths[c];

        int firstScrolledRow = 0;
        float frozenHeight = 0;
        if ( this.FreezeFirstRow && this.Rows.Count > 0 )
        {
            firstScrolledRow = 1;
            frozenHeight = this.rowHeights[0];
            this.RenderRow( 0, selfBounds.x, selfBounds.y, true, selfBounds, Vector2.zero, MousePositionFromTopLeft );
        }

        Rect scrollBounds = new Rect( selfBounds.x, selfBounds.y + frozenHeight, selfBounds.width, selfBounds.height - frozenHeight );
        float scrolledHeight = 0;
        for ( int r = firstScrolledRow; r < this.Rows.Count; r++ )
            scrolledHeight += this.rowHeights[r];
        Rect viewRect = new Rect( 0, 0, Mathf.Max( totalWidth, scrollBounds.width - SCROLLBAR_ALLOWANCE ), Mathf.Max( scrolledHeight, scrollBounds.height ) );

        this.scrollPosition = GUI.BeginScrollView( scrollBounds, this.scrollPosition, viewRect, false, false );
        float y = 0;
        for ( int r = firstScrolledRow; r < this.Rows.Count; r++ )
        {
            this.RenderRow( r, 0, y, false, scrollBounds, this.scrollPosition, MousePositionFromTopLeft );
            y += this.rowHeights[r];
        }
        GUI.EndScrollView();

        this.TryMouseoverEvent( selfBounds, MousePositionFromTopLeft );
    }

    /// <summary>
    /// Draws one row with its top-left corner at X, Y in the current GUI area: the screen itself
    /// (IsInScreenSpace) or the scroll view. AreaBounds is that area on screen and ScrollOffset its
    /// scroll position, used to compare cells with the mouse.
    /// </summary>
    private void RenderRow( int RowIndex, float X, float Y, bool IsInScreenSpace, Rect AreaBounds, Vector2 ScrollOffset, Vector3 MousePositionFromTopLeft )
    {
        ZenmevelGridRow row = this.Rows[RowIndex];
        float height = this.rowHeights[RowIndex];
        float x = X;
        for ( int c = 0; c < row.Cells.Count && c < this.columnWidths.Count; c++ )
        {
            ZenmevelGridCell cell = row.Cells[c];
            float width = this.columnWidths[c];
            Rect cellRect = new Rect( x, Y, width, height );

            if ( Game.IsLastOnGUICallBeforeActualRepaint )
            {
                if ( !this.DisableDrawingOfBackground && cell.BackgroundColor.a > 0 )
                    Game.Instance.renderer.DrawGUITexture( ColorMath.GetSolidColorTexture_SideLength16_Alpha1( cell.BackgroundColor ), cellRect );
                if ( !this.DisableDrawingOfDividers && c > 0 )
                    Game.Instance.renderer.DrawGUITexture( ColorMath.GetSolidColorTexture_SideLength16_Alpha1( ColorMath.Gray ), new Rect( x, Y, 1, height ) );
            }

            if ( cell.ShouldDrawAsButton && GUI.Button( cellRect, string.Empty ) && this.IsEnabled )
                this.QueueCellClick( cell, RowIndex, c );

            Rect contentRect = new Rect( x + CELL_PADDING, Y + CELL_PADDING, width - CELL_PADDING - CELL_PADDING, height - CELL_PADDING - CELL_PADDING );
            if ( cell.Image != null )
                Game.Instance.renderer.DrawGUIImage( cell.Image, contentRect );
            else if ( cell.Text.Length > 0 )
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( contentRect, cell.Text, FontType.LightNormal, false, true, cell.ForegoundColor );

            if ( this.OverallMouseoverDelegate != null )
            {
                Rect screenRect = this.ToScreen( cellRect, AreaBounds, ScrollOffset, IsInScreenSpace );
                if ( screenRect.Contains( MousePositionFromTopLeft ) && AreaBounds.Contains( MousePositionFromTopLeft ) )
                    this.OverallMouseoverDelegate( RowIndex, c );
            }
            x += width;
        }

        if ( Game.IsLastOnGUICallBeforeActualRepaint && !this.DisableDrawingOfDividers && RowIndex > 0 )
            Game.Instance.renderer.DrawGUITexture( ColorMath.GetSolidColorTexture_SideLength16_Alpha1( ColorMath.Gray ), new Rect( X, Y, x - X, 1 ) );
    }

    /// <summary>
    /// A cell rect in screen space: rows drawn straight on screen (the frozen header) already are;
    /// rows in the scroll view are moved by the view's screen corner less the scroll position.
    /// </summary>
    private Rect ToScreen( Rect CellRect, Rect AreaBounds, Vector2 ScrollOffset, bool IsAlreadyInScreenSpace )
    {
        if ( IsAlreadyInScreenSpace )
            return CellRect;
        return new Rect( AreaBounds.x + CellRect.x - ScrollOffset.x, AreaBounds.y + CellRect.y - ScrollOffset.y, CellRect.width, CellRect.height );
    }

    private void QueueCellClick( ZenmevelGridCell Cell, int RowIndex, int ColumnIndex )
    {
        ZenmevelButtonClickDelegate cellClickDelegate = Cell.ClickDelegate;
        Action<int, int> overallClickDelegate = this.OverallClickDelegate;
        ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( delegate
        {
            if ( cellClickDelegate != null )
                cellClickDelegate();
            if ( overallClickDelegate != null )
                overallClickDelegate( RowIndex, ColumnIndex );
        } );
    }
}

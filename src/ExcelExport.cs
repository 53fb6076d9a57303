using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Writes a table as an Excel 2003 XML spreadsheet (SpreadsheetML), which Excel and LibreOffice
/// open as a workbook of one sheet. The style ids the callers use are defined here: s22 a bold
/// header, s23 a plain cell, and s27 and s26 the same two on a shaded row.
/// </summary>
public static class ExcelExport {
    public static void ExportExcel( string Filename, ExcelDataTable Table ) {
        StringBuilder xml = new StringBuilder();
        xml.Append( "<?xml version=\"1.0\"?>\n" );
        xml.Append( "<?mso-application progid=\"Excel.Sheet\"?>\n" );
        xml.Append( "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:o=\"urn:schemas-microsoft-com:office:office\"" );
        xml.Append( " xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n" );
        xml.Append( " <Styles>\n" );
        xml.Append( "  <Style ss:ID=\"Default\" ss:Name=\"Normal\"><Alignment ss:Vertical=\"Bottom\"/></Style>\n" );
        xml.Append( "  <Style ss:ID=\"s22\"><Font ss:Bold=\"1\"/></Style>\n" );
        xml.Append( "  <Style ss:ID=\"s23\"><Alignment ss:Horizontal=\"Center\"/></Style>\n" );
        xml.Append( "  <Style ss:ID=\"s26\"><Alignment ss:Horizontal=\"Center\"/><Interior ss:Color=\"#DDDDDD\" ss:Pattern=\"Solid\"/></Style>\n" );
        xml.Append( "  <Style ss:ID=\"s27\"><Font ss:Bold=\"1\"/><Interior ss:Color=\"#DDDDDD\" ss:Pattern=\"Solid\"/></Style>\n" );
        xml.Append( " </Styles>\n" );
        // A sheet name may not be longer than 31 characters.
        string sheetName = Table.TableName.Length > 31 ? Table.TableName.Substring( 0, 31 ) : Table.TableName;
        xml.Append( " <Worksheet ss:Name=\"" ).Append( sheetName.Replace( "&", "&amp;" ).Replace( "\"", "&quot;" ).Replace( "<", "&lt;" ) ).Append( "\">\n" );
        xml.Append( "  <Table>\n" );
        foreach ( ExcelDataRow row in Table.Rows ) {
            xml.Append( "   <Row>\n" );
            foreach ( KeyValuePair<string, string> cell in row.Cells ) {
                xml.Append( "    <Cell" );
                if ( cell.Value != null && cell.Value != string.Empty )
                    xml.Append( " ss:StyleID=\"" ).Append( cell.Value ).Append( "\"" );
                xml.Append( "><Data ss:Type=\"String\">" ).Append( cell.Key ).Append( "</Data></Cell>\n" );
            }
            xml.Append( "   </Row>\n" );
        }
        xml.Append( "  </Table>\n" );
        xml.Append( " </Worksheet>\n" );
        xml.Append( "</Workbook>\n" );

        string folder = Path.GetDirectoryName( Filename );
        if ( folder != null && folder != string.Empty && !Directory.Exists( folder ) )
            Directory.CreateDirectory( folder );
        File.WriteAllText( Filename, xml.ToString(), Encoding.UTF8 );
    }
}

/*
 * Turns a DataTable into an in-memory Excel workbook with right-to-left layout and Tahoma font.
 * Only the columns named as keys in excelColumns are kept. They are renamed to the mapped headers
 * and ordered as the collection lists them. The caller's table is changed in place.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

public class DataTableToExcel
{
    public static MemoryStream Convert(DataTable dt, NameValueCollection excelColumns)
    {
        MemoryStream ms = new MemoryStream();
        List<string> excludecol = new List<string>();
        foreach (DataColumn item in dt.Columns)
        {
            if (excelColumns.AllKeys.Contains(item.ColumnName))
            {
                item.ColumnName = excelColumns[item.ColumnName];
            }
            else
            {
                excludecol.Add(item.ColumnName);
            }
        }

        foreach (var item in excludecol)
        {
            dt.Columns.Remove(item);
        }

        // Position i gets the header excelColumns[i]. A key with no matching column leaves nothing
        // to find here and throws.
        for (int i = 0; i < excelColumns.Count; i++)
        {
            dt.Columns[excelColumns[i]].SetOrdinal(i);
        }

        XLWorkbook wb = new XLWorkbook();
        wb.RightToLeft = true;
        wb.Style.Font.FontName = "Tahoma";
        wb.Worksheets.Add(dt);
        wb.SaveAs(ms);
        // Rewinds the stream so the caller reads the workbook from its start.
        ms.Position = 0;
        return ms;
    }
}

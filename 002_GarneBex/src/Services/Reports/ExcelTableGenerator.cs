/*
 * Writes a DataTable into a ClosedXML worksheet: first a header row through ExcelHelpers, then
 * each data row cell by cell, with cell formatting handed back to ExcelHelpers. Internal columns
 * are skipped, tickmark keys are replaced by descriptions looked up in the supplied collection,
 * and one row in each table not named "Accounts" is flagged as a total row. The caller learns the
 * index of the "System Type" column through an out parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.Services.Office;
using ClosedXML.Excel;

namespace GarneBex.Services.Reports
{
    public class ExcelTableGenerator
    {
        private const string Total = "Total";
        private const string NetIncome = "Net Income (Loss)";
        /// <summary>
        /// A table with this name never has a row flagged as a total row.
        /// </summary>
        private const string CoATableName = "Accounts";
        public const string WorkpaperIDColumn = "Workpaper ID";

        public static void GenerateTableData(DataTable dataTable, IXLWorksheet ws,
            int rowHeaderIndex, Collection<Tickmark> tickmarks, out int systemTypeColumnIndex)
        {
            // Stays -1 when no column is named "System Type"; otherwise it holds the first such
            // index, counted over all columns, skipped ones included.
            systemTypeColumnIndex = -1;
            ExcelHelpers.InsertHeaderRow(ws, rowHeaderIndex, dataTable);
            // r counts from rowHeaderIndex, so the data row is r - rowHeaderIndex, and the row
            // given to GetCellReference is r + 1.
            for (int r = rowHeaderIndex; r < dataTable.Rows.Count + rowHeaderIndex; r++)
            {
                DataRow dataRow = dataTable.Rows[r - rowHeaderIndex];
                bool isTotalRow = false;
                for (int i = 0; i < dataRow.Table.Columns.Count; i++)
                {
                    if (dataRow.Table.Columns[i].ColumnName == "RwTp" || dataRow.Table.Columns[i].ColumnName == "FmtMask"
                         || dataRow.Table.Columns[i].ColumnName == WorkpaperIDColumn)
                    {
                        // i still advances past a skipped column, and the cell reference is built
                        // from i, so this column's position is left unwritten.
                        continue;
                    }

                    // The third-from-last data row is the total row: with 10 rows, that is index
                    // 7. Once set, the flag stays true for the rest of that row's columns.
                    if (dataTable.TableName != CoATableName && (dataTable.Rows.Count - 3) == (r - rowHeaderIndex))
                    {
                        isTotalRow = true;
                    }

                    if (dataRow.Table.Columns[i].ColumnName == ("System Type") && systemTypeColumnIndex == -1)
                    {
                        systemTypeColumnIndex = i;
                    }

                    string cellReference = ExcelHelpers.GetCellReference(i, r + 1);
                    string colValue = dataRow[i].ToString();
                    if (dataRow.Table.Columns[i].ColumnName == "Tickmark")
                    {
                        colValue = dataRow[i] == DBNull.Value ? string.Empty : GetTickmarkDescription(dataRow[i], tickmarks);
                    }
                    Type colType = dataRow.Table.Columns[i].DataType;
                    // Only columns typed double, decimal or object, plus "$ Change" and "%
                    // Change", keep their text without a leading apostrophe; every other column
                    // gets one.
                    if (colType != typeof(double) && colType != typeof(object)
                        && colType != typeof(decimal) && dataRow.Table.Columns[i].ColumnName != "$ Change" && dataRow.Table.Columns[i].ColumnName != "% Change")
                    {
                        colValue = "'" + colValue;
                    }
                    // The value assigned is always a string; the column type and the total-row
                    // flag go to UpdateCellWithFormatting.
                    ws.Cell(cellReference).Value = colValue;
                    ExcelHelpers.UpdateCellWithFormatting(ws.Cell(cellReference), i, dataRow, colType, isTotalRow);
                }
            }
        }

        private static string GetTickmarkDescription(object colvalue, Collection<Tickmark> tickmarks)
        {
            int tickmarkKey;
            string colValueString = Convert.ToString(colvalue);
            // The labels "Total" and "Net Income (Loss)" pass through unchanged, so summary rows
            // keep their text in the tickmark column.
            if (colValueString == Total || colValueString == NetIncome)
            {
                return colValueString;
            }

            if( !int.TryParse(colValueString, out tickmarkKey) )
            {
                // Non-numeric text becomes key 0, which the check below treats as no tickmark.
                tickmarkKey = 0;
            }

            if (tickmarks == null || tickmarks.Count == 0)
            {
                return string.Empty;
            }
            Tickmark tickmark = tickmarks.FirstOrDefault(t => t.TickmarkKey == tickmarkKey);
            // Key 0 never yields a description, so "abc" returns empty even if a tickmark with key
            // 0 exists. A key with no match, such as 9 when only 5 exists, also returns empty.
            if (tickmark == null || tickmark.TickmarkKey == 0)
            {
                return string.Empty;
            }
            return tickmark.Description;
        }
    }
}

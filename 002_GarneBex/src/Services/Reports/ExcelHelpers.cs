using ClosedXML.Excel;
using System;
using System.Data;
using GarneBex.Services.Environment;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.Services.Reports
{
    /// <summary>
    /// This class has been created as an collection of excel helper functions for use with the ClosedXML library
    /// </summary>
    public class ExcelHelpers
    {
        private const string Total = "Total";
        private const string NetIncome = "Net Income (Loss)";

        /// <summary>
        /// Gets excel cell reference from settings of cell
        /// </summary>
        /// <param name="colIndex">Column index of cell</param>
        /// <param name="rowIndex">Row index of cell</param>
        /// <returns>A string containing the excel cell reference (i.e. A1, B1, etc...)</returns>
        public static string GetCellReference(int colIndex, int rowIndex)
        {
            return string.Format("{0}{1}", Utility.FindExcelColumnName(colIndex), rowIndex);
        }

        /// <summary>
        /// Uses cell type to apply correct cell formatting (if not default formatting)
        /// </summary>
        /// <param name="cell">Cell to apply formatting to</param>
        /// <param name="colIndex">Column index of the cell</param>
        /// <param name="curRow">Current row being worked with</param>
        /// <param name="colType">The current cell's column type</param>
        /// <param name="columnIsLastDetail">Whether or not this column is the last detail column</param>
        public static void UpdateCellWithFormatting(IXLCell cell, int colIndex, DataRow curRow, Type colType, bool columnIsLastDetail)
        {
            // Numeric columns and the change columns get the accounting number format. Listed
            // identifier columns and any non-string column are forced to text, so codes such as
            // account numbers are not read as numbers.
            if (colType == typeof(double) || colType == typeof(object) || colType == typeof(decimal) || curRow.Table.Columns[colIndex].ColumnName == "$ Change"
                || curRow.Table.Columns[colIndex].ColumnName == "% Change")
            {
                cell.Style.NumberFormat.Format = "_(* #,##0.00_);_(* (#,##0.00);_(* 0.00_);_(@_)";
            }
            else if (curRow.Table.Columns[colIndex].ColumnName != "System Type" && curRow.Table.Columns[colIndex].ColumnName != "Account" && curRow.Table.Columns[colIndex].ColumnName != "Description" &&
                     curRow.Table.Columns[colIndex].ColumnName != "Code" && colType == typeof(string))
            {
                cell.Style.NumberFormat.NumberFormatId = 0;
            }
            else
            {
                // Re-setting the value as Text keeps the contents a literal string before the "@"
                // text format is applied.
                cell.SetValue(cell.Value).SetDataType(XLDataType.Text);
                cell.Style.NumberFormat.Format = "@";
                cell.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);
            }

            if (curRow.Table.Columns[colIndex].ColumnName != "System Type")
            {
                cell.Style.Alignment.SetWrapText(true);
            }

            if (curRow.Table.Columns[colIndex].ColumnName == "Tickmark")
            {
                cell.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);
            }

            var rowType = GetRowType(curRow);
            // The last detail column of a plain detail row is styled as a last-detail row, which gives
            // it the single underline.
            if (rowType == ReportRowType.Detail && columnIsLastDetail)
                rowType = ReportRowType.LastDetail;

            switch (rowType)
            {
                case ReportRowType.Footer:
                case ReportRowType.Total:
                    cell.Style.Font.Bold = true;
                    if ((colType == typeof(double) || colType == typeof(decimal)))
                    {
                        // An empty cell has nothing to underline, so a space is added as rich text
                        // to make the underline show.
                        if (cell.Value.ToString() == string.Empty)
                        {
                            cell.RichText.AddText(" ");
                            cell.RichText.Underline = XLFontUnderlineValues.DoubleAccounting;
                        }
                        cell.Style.Font.Underline = XLFontUnderlineValues.DoubleAccounting;
                    }
                    break;
                case ReportRowType.LastDetail:
                case ReportRowType.SingleUnderline:
                    // "Net Income Effect" is left without an underline on check and classification
                    // rows.
                    if ((colType == typeof(double) || colType == typeof(decimal)) && curRow.Table.Columns[colIndex].ColumnName != "Net Income Effect")
                    {
                        if (cell.Value.ToString() == string.Empty)
                        {
                            cell.RichText.AddText(" ");
                            cell.RichText.Underline = XLFontUnderlineValues.SingleAccounting;
                        }
                        cell.Style.Font.Underline = XLFontUnderlineValues.SingleAccounting;
                    }
                    break;
                case ReportRowType.Header:
                case ReportRowType.Merge:
                    cell.Style.Font.Bold = true;
                    break;
            }
        }

        /// <summary>
        /// Gets row type for given row (and if row has type of type "long"/int64, Convert)
        /// </summary>
        /// <param name="curRow">Current row</param>
        /// <returns>Row type of given row</returns>
        public static ReportRowType GetRowType(DataRow curRow)
        {
            // A missing RwTp column or a DBNull value counts as a detail row; other values are
            // converted through Int32 so that Int64 column data casts to the enum.
            return !curRow.Table.Columns.Contains("RwTp") || curRow["RwTp"] == DBNull.Value
                                          ? ReportRowType.Detail
                                          : (ReportRowType)Convert.ToInt32(curRow["RwTp"]);
        }

        /// <summary>
        /// Inserts a prettified header row into an excel worksheet
        /// </summary>
        /// <param name="ws">Worksheet to insert header row into</param>
        /// <param name="headerRowIndex">Index of the header row</param>
        /// <param name="dataTable">Datatable containing the headars that are to be put in the header row</param>
        public static void InsertHeaderRow(IXLWorksheet ws, int headerRowIndex, DataTable dataTable)
        {
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                // RwTp, FmtMask and Workpaper ID are internal columns and get no header. Their
                // column positions are still kept, so the header cells stay aligned with the data
                // columns.
                if (dataTable.Columns[i].ColumnName != "RwTp" && dataTable.Columns[i].ColumnName != "FmtMask" && dataTable.Columns[i].ColumnName != "Workpaper ID")
                {
                    var cell = ws.Cell(headerRowIndex, i + 1);
                    // The leading apostrophe, together with the text type below, keeps header
                    // names from being parsed as numbers or dates.
                    cell.Value = "'" + dataTable.Columns[i].ColumnName;
                    // sets it to a string indicated with a ' so the application doesn't try to parse the string into a number
                    cell.SetValue(cell.Value).SetDataType(XLDataType.Text);
                    cell.Style.NumberFormat.Format = "@";
                    cell.Style.Font.Bold = true;
                    cell.Style.Border.SetBottomBorder(XLBorderStyleValues.Thin);
                    cell.Style.Alignment.SetWrapText(true);
                }
            }
        }
    }
}

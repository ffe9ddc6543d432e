/*
 * Restores user-defined cell content, shapes and hyperlinks onto the data rows of a worksheet
 * range, matching each row by a GUID read from the column at UserDefinedGuidColumnIndex. For each
 * row whose GUID is a key in UserDefinedGuidItemMap, the item's text column map writes number
 * formats, values, formats, formulas and comments into cells located through
 * FindColumnIndexFromLabel. Shapes and hyperlinks recorded under the same GUID are then placed on
 * that row. Rows with an empty or unknown GUID are left untouched, so the map must be filled
 * before this runs.
 */
using GarneBex.Office;
using GarneBex.OfficeCommon.BusinessObjects;
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;
using Microsoft.Office.Interop.Excel;
using System;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using System.Security.Policy;
#nullable disable
namespace GarneBex.ExcelAddIn
{
    public partial class CustomExcelHelper
    {
        public void AddRowForUserDefinedData(Worksheet sheet, Range range)
        {
            if (range == null)
            {
                return;
            }
#pragma warning disable 8602 // Dereference of a possibly null reference.
            // Value2 of the range gives a 1-based two-dimensional array, so array row 1 is the
            // range's top row.
            object[,] values = range.Value2;
#pragma warning restore 8602 // Dereference of a possibly null reference.
            if (values == null)
            {
                return;
            }
            // Converts an array row index to a sheet row: for a range starting at sheet row 5, x =
            // 2 maps to sheet row 6.
            int rowOffset = range.Row - 1;
            // Starts at 2, so the range's top row is never processed.
            for (int x = 2; x <= values.GetLength(0); x++)
            {
                string userDefinedGuid = (string)values[x, UserDefinedGuidColumnIndex];
                if (string.IsNullOrEmpty(userDefinedGuid) || !UserDefinedGuidItemMap.ContainsKey(userDefinedGuid))
                {
                    continue;
                }

                var currentUserDefinedColumnItem = UserDefinedGuidItemMap[userDefinedGuid];
                foreach (var colItem in currentUserDefinedColumnItem.UserDefinedTextColumnMap)
                {
                    var data = colItem.Value;
                    // A result of 0 means the label matched no column, and the entry is skipped.
                    int columnIndex = FindColumnIndexFromLabel(data.Item5);
                    if (columnIndex == 0)
                    {
                        continue;
                    }
                    Range cell = default;
                    // With neither a value nor a formula, the cell is skipped only when its fill
                    // color index is negative and it has no comment.
                    if (data.Item2 is null && data.Item3 is null)
                    {
                        if ((dynamic)data.Item4.FillColorIndex != null && (dynamic)data.Item4.FillColorIndex < 0 && !data.Item4.HasComment)
                        {
                            continue;
                        }
                    }
                    // Whitespace-only value and formula are treated like the null case above.
                    if (data.Item2 is not null && data.Item3 is not null && data.Item2.ToString().Trim() == "" && data.Item3.Trim() == "")
                    {
                        if ((dynamic)data.Item4.FillColorIndex != null && (dynamic)data.Item4.FillColorIndex < 0 && !data.Item4.HasComment)
                        {
                            continue;
                        }
                    }

                    // Number format is applied before the value, then the stored formatting is
                    // applied.
                    cell = sheet.Cells[x + rowOffset, columnIndex];
                    cell.NumberFormat = data.Item1;
                    cell.Value2 = data.Item2;
                    SetUserDefinedColumnFormat(cell, data.Item4);

                    // A value equal to character 252 switches the cell to the font named by
                    // WingdingsFontName.
                    if (cell.Value2 != null && cell.Value2.ToString() == Convert.ToString((char)252))
                    {
                        cell.Font.Name = WingdingsFontName;
                    }

                    if (!string.IsNullOrEmpty(data.Item3))
                    {
                        // Written after the value, so a non-empty formula replaces it.
                        cell.Formula = data.Item3;
                    }
                    if (data.Item4.HasComment)
                    {
                        AddInHelpers.AddClearCommentDuringRollForward(CommentType.Add, cell, data.Item4);
                    }
                }
                if (currentUserDefinedColumnItem.UserDefinedShapeColumnMap.Count > 0)
                {
                    // Every shape on the sheet is checked; only those keyed in the map and
                    // carrying this row's GUID are moved.
                    foreach (Shape shape in sheet.Shapes)
                    {
                        if (!currentUserDefinedColumnItem.UserDefinedShapeColumnMap.ContainsKey(shape))
                        {
                            continue;
                        }

                        BusinessObjects.UserDefinedColumnShapeItem userDefinedColumnShapeItem = currentUserDefinedColumnItem.UserDefinedShapeColumnMap[shape];
                        if (userDefinedColumnShapeItem.UserDefinedGuid != userDefinedGuid)
                            continue;
                        // The GUID column and row 1 are shown while the target cell's Top and Left
                        // are read, and hidden again afterwards.
                        HideColumn(sheet, UserDefinedGuidColumnIndex, false);
                        HideRow(sheet, 1, false);
                        int columnIndex = FindColumnIndexFromLabel(userDefinedColumnShapeItem.ColumnLabel);
                        if (columnIndex != 0)
                        {
                            Range shapeCell = sheet.Cells[x + rowOffset, columnIndex];
                            // The shape is placed at the cell's corner plus stored offsets: a cell
                            // Top of 30 with TopOffset 4 gives shape.Top 34.
                            shape.Top = (float)shapeCell.Top + userDefinedColumnShapeItem.TopOffset;
                            shape.Left = (float)shapeCell.Left + userDefinedColumnShapeItem.LeftOffset;
                        }
                        HideColumn(sheet, UserDefinedGuidColumnIndex, hide: true);
                        HideRow(sheet, 1, hide: true);
                    }
                }
                if (currentUserDefinedColumnItem.UserDefinedHyperlinkColumnMap.Count > 0)
                {
                    // Only hyperlinks recorded under this row's GUID are applied.
                    foreach (BusinessObjects.UserDefinedColumnHyperlinkItem hyperlinkItem in currentUserDefinedColumnItem.UserDefinedHyperlinkColumnMap.Values)
                    {
                        if (hyperlinkItem.UserDefinedGuid == userDefinedGuid)
                        {
                            int hyperlinkColumnIndex = FindColumnIndexFromLabel(hyperlinkItem.ColumnLabel);
                            if (hyperlinkColumnIndex != 0)
                            {
                                Range hyperlinkCell = sheet.Cells[x + rowOffset, hyperlinkColumnIndex];
                                if (!string.IsNullOrEmpty(hyperlinkItem.WpHyperlinkRangeName))
                                {
                                    // The range name is set on the cell before the hyperlink is
                                    // added to it.
                                    SetRangeName(hyperlinkCell, hyperlinkItem.WpHyperlinkRangeName);
                                }
                                string hyperlinkAddress = hyperlinkItem.HyperlinkAddress;
                                sheet.Hyperlinks.Add(hyperlinkCell, hyperlinkAddress);
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Tracks user-defined columns in a worksheet, keyed by a GUID held in the column whose header
 * reads "System Type". SetUserDefinedColumnInformation finds that column in the header row and
 * maps column indexes to the user-defined labels of the report config.
 * InspectRowForUserDefinedTextData and InspectRowForUserDefinedShapeData then collect each row's
 * cell values, formats and shapes into UserDefinedGuidItemMap under that row's GUID.
 * RemoveUnaccountedUserDefinedShapes later deletes recorded shapes whose GUID is no longer found
 * in OriginalNamedRange. All of this shares state through static properties, so the set-up method
 * must run before the inspect methods, and the inspect methods need UserDefinedGuidItemMap to
 * exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using GarneBex.ExcelAddIn.BusinessObjects;
using GarneBex.ExcelCommon;

namespace GarneBex.ExcelAddIn
{
    public partial class CustomExcelHelper
    {
        /// <summary>
        /// Returns early when the map or OriginalNamedRange is null; otherwise each GUID whose Find
        /// result is null has its recorded shapes deleted, each one matched against every shape
        /// currently on the sheet.
        /// </summary>
        public void RemoveUnaccountedUserDefinedShapes(Worksheet sheet)
        {
            //recount userdefined shapedata
            if (UserDefinedGuidItemMap == null) return;

            Range ss = OriginalNamedRange;
            if (ss == null) return;
            
            foreach (var userdefinedColItem in UserDefinedGuidItemMap)
            {
                string guid = userdefinedColItem.Key;

                // Options not passed to Find fall back to Excel's current search settings, so
                // whether a partial cell match counts depends on them.
                Range foundGuidCell = ss.Find(guid, Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSearchDirection.xlNext, Missing.Value, Missing.Value, Missing.Value);

                if (foundGuidCell == null)
                {
                    //not found, remove userdefined shapedata       
                    foreach (var userdefinedShapeColItem in userdefinedColItem.Value.UserDefinedShapeColumnMap)
                    {
                        Shape shape = userdefinedShapeColItem.Key;
                        foreach (Shape shp in sheet.Shapes)
                        {
                            if (shp == shape)
                            {
                                shp.Delete();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns are 1-based, so zero or a negative index hides nothing;
        /// UserDefinedGuidColumnIndex stays 0 until a "System Type" header is found.
        /// </summary>
        public void HideColumn(Worksheet sheet, int column, bool hide)
        {
            if (column > 0)
            {
                sheet.Columns[column].EntireColumn.Hidden = hide;
            }
        }

        /// <summary>
        /// Hides the GUID column found by SetUserDefinedColumnInformation, or does nothing if none
        /// was found yet.
        /// </summary>
        public void HideUserDefinedColumn(Worksheet sheet)
        {
            HideColumn(sheet, UserDefinedGuidColumnIndex, true);
        }
        
        /// <summary>
        /// The header match is exact and case-sensitive on row 1 of the range's 1-based Value2
        /// array; any other spelling or case gives false.
        /// </summary>
        public bool HasHiddenSystemTypeColumnForUserDefined(Range range)
        {
            //whether it is user-defined excel
            bool isUdExcel = false;
            object[,] valueArrayReport = (object[,])range.Value2;
            for (int col = 1; col <= valueArrayReport.GetLength(1); col++)
            {
                if (Convert.ToString(valueArrayReport[1, col]) == "System Type")  //row[1] is the locked row
                {
                    isUdExcel = true;
                    break;
                }
            }

            return isUdExcel;
        }

        public void UpdateLastHeaderWidthIfNeeded(Range range)
        {
            try
            {
                //in case of auto-width changes
                object[,] valueArrayReport = (object[,])range.Value2;
                var totalCols = valueArrayReport.GetLength(1);

                Range autoWidthHeader = range.Columns[totalCols];
                // Only a column narrower than 1 point, in effect collapsed, is auto-fitted; any
                // error is swallowed and leaves the width as it was.
                if (autoWidthHeader.Width < 1)
                {
                    autoWidthHeader.AutoFit();
                }
            }
            catch
            {
                //do nothing;
            }
        }

        /// <summary>
        /// Static, so the GUID column and both maps are shared by every CustomExcelHelper instance
        /// until the next set-up call.
        /// </summary>
        static private int UserDefinedGuidColumnIndex { get; set; }
        static public Dictionary<string, UserDefinedColumnItem> UserDefinedGuidItemMap { get; set; } //guid to shape mapping
        static public Dictionary<int, string> UserDefinedColumnNameMap { get; set; }
        private bool IsCustomWorkpaper { get; set; }

        /// <summary>
        /// Recreates the label map on each call, but keeps the previous GUID column index when this
        /// header row has no "System Type", and returns that index. Example: headers [Account,
        /// System Type, Notes] and a UserDefined config label " notes " give index 2 and map {3: "
        /// notes "}.
        /// </summary>
        private int SetUserDefinedColumnInformation(Range range)
        {
            UserDefinedColumnNameMap = new Dictionary<int, string>();
            var config = GetReportConfigDetails();
            object[,] valueArrayReport = (object[,])range.Value2;
            for (int col = 1; col <= valueArrayReport.GetLength(1); col++)
            {
                if (Convert.ToString(valueArrayReport[1, col]) == "System Type")  //row[1] is the locked row
                {
                    if (UserDefinedColumnNameMap.Count != 0) break;
                    IsCustomWorkpaper = true;
                    // The first detected position goes to _oldUserdefGuidIndex and later ones to
                    // _newUserdefGuidIndex, so the earlier and current GUID columns can both be
                    // known.
                    if (UserDefinedGuidColumnIndex == 0)
                    {
                        _oldUserdefGuidIndex = col;
                    }
                    else
                    {
                        _newUserdefGuidIndex = col;
                    }
                    UserDefinedGuidColumnIndex = col;
                    break;
                }
            }


            if (config != null)
            {
                foreach (TrialBalanceGridConfigDetail detail in config.Details)
                {
                    if (detail.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined)
                    {
                        //found
                        for (int col = 1; col <= valueArrayReport.GetLength(1); col++)
                        {
                            // Labels match after trimming and lower-casing, and each config detail
                            // takes only the first matching header column; the original untrimmed
                            // label is stored.
                            if (valueArrayReport[1, col] != null && !string.IsNullOrEmpty(detail.UserDefinedColumnLabel) &&
                                Convert.ToString(valueArrayReport[1, col]).Trim().ToLower() == detail.UserDefinedColumnLabel.Trim().ToLower())
                            {
                                // A column already claimed by an earlier detail is not remapped,
                                // and that detail gets no column.
                                if (UserDefinedColumnNameMap.ContainsKey(col))
                                {
                                    break;
                                }

                                UserDefinedColumnNameMap.Add(col, detail.UserDefinedColumnLabel);
                                break;
                            }
                        }
                    }
                }
            }
            
            return UserDefinedGuidColumnIndex;
        }

        /// <summary>
        /// Row 1 of the array is the header, so data rows start at 2; each row with a string GUID
        /// becomes a UserDefinedColumnItem holding one entry per mapped column that has content.
        /// </summary>
        private static void InspectRowForUserDefinedTextData(Worksheet sheet, Range range)
        {
            //must ensure array starts at 1
            object[,] valueArrayReport = (object[,])range.Value2;
            if (valueArrayReport == null) return;
            if (UserDefinedColumnNameMap.Count == 0) return;

            //range starts from 1, but worksheet not necessary
            int rangeWorksheetDiff = (range.Row - 1);

            for (int row = 2; row <= valueArrayReport.GetLength(0); row++)
            {
                // Example: a range starting at worksheet row 5 gives a difference of 4, so array
                // row 2 is read from sheet row 6.
                int worksheetRowIndex = row + rangeWorksheetDiff;

                string guid = string.Empty;
                // Only string GUIDs count; numeric or empty GUID cells skip the whole row.
                if (valueArrayReport[row, UserDefinedGuidColumnIndex] != null && valueArrayReport[row, UserDefinedGuidColumnIndex] is string)
                {
                    guid = (string) valueArrayReport[row, UserDefinedGuidColumnIndex];
                }

                if (!string.IsNullOrEmpty(guid))
                {
                    UserDefinedColumnItem userdefColItem = new UserDefinedColumnItem(guid);

                    foreach (var kp in UserDefinedColumnNameMap)
                    {
                        Range textValueRange = sheet.Cells[worksheetRowIndex, kp.Key];

                        // A cell is captured when it holds a value or carries a comment, so an
                        // empty cell with only a comment is still kept.
                        if (valueArrayReport[row, kp.Key] != null || (textValueRange != null && textValueRange.Comment != null))  //if find data in text column or has comment
                        {
                            //check to skip
                            string formula = textValueRange.Formula.ToString();
                            // The formula text is kept only when it refers to aftext or afamount
                            // or starts with "="; otherwise, as for a plain constant whose Formula
                            // is just its value, an empty string is stored.
                            if (!formula.ToLower().Contains("aftext") &&
                                !formula.ToLower().Contains("afamount") &&
                                !formula.ToLower().StartsWith("="))
                            {
                                formula = "";
                            }

                            UserDefinedColumnFormating columnFormat = new UserDefinedColumnFormating();
                            UserDefinedColumnFormating columnBorderFormat = new UserDefinedColumnFormating();
                            // Both format objects are filled, but only columnBorderFormat goes
                            // into the stored tuple.
                            GetUserDefinedColumnFormat(columnBorderFormat, textValueRange, columnFormat);

                            // The tuple holds number format, raw value, kept formula or "", border
                            // format, and the column label.
                            var textColItem = new Tuple<string, object, string, UserDefinedColumnFormating, string>(textValueRange.NumberFormat, textValueRange.Value2, formula, columnBorderFormat, kp.Value);
                            userdefColItem.UserDefinedTextColumnMap.Add(kp.Key, textColItem);
                        }
                    }

                    //temporarily add to user defined text column
                    if (userdefColItem.UserDefinedTextColumnMap != null && !UserDefinedGuidItemMap.ContainsKey(guid) && userdefColItem.UserDefinedTextColumnMap.Count > 0)
                    {
                        // The row is added only if at least one column was captured and its GUID
                        // is not yet present, so a later row with the same GUID leaves the first
                        // row's data in place.
                        UserDefinedGuidItemMap.Add(guid, userdefColItem);
                    }
                }
            }

        }


        /// <summary>
        /// Shapes whose top-left cell lies in a mapped user-defined column are filed under the GUID
        /// read from the same row's GUID column, with a new map entry created when the GUID is new.
        /// </summary>
        private static void InspectRowForUserDefinedShapeData(Worksheet sheet)
        {
            if (sheet.Shapes == null) return;

            foreach (Shape shape in sheet.Shapes)
            {
                int shapeRow = shape.TopLeftCell.Row;
                int shapeCol = shape.TopLeftCell.Column;

                if (UserDefinedColumnNameMap.ContainsKey(shapeCol))
                {
                    Range guidVal = sheet.Cells[shapeRow, UserDefinedGuidColumnIndex];
                    if (guidVal.Value2 != null)
                    {
                        string guidValText = guidVal.Value2.ToString();

                        // Returning here ends the whole scan, so no later shape is inspected
                        // either.
                        if (UserDefinedGuidItemMap == null) return;

                        //get the name to map to first
                        //check if defined before
                        if (UserDefinedGuidItemMap.ContainsKey(guidValText))
                        {
                            UserDefinedColumnItem mapItem = UserDefinedGuidItemMap[guidValText];
                            string mapCellFirstColumnName = FindColumnLabelFromIndex(shape.TopLeftCell.Column);
                            UserDefinedColumnShapeItem item = new UserDefinedColumnShapeItem(shape, shape.TopLeftCell, guidValText,
                                mapCellFirstColumnName);

                            if (mapItem.UserDefinedShapeColumnMap != null)
                                mapItem.UserDefinedShapeColumnMap.Add(shape, item);
                        }
                        else
                        {
                            UserDefinedColumnItem addItem = new UserDefinedColumnItem(guidValText);
                            string mapCellFirstColumnName = FindColumnLabelFromIndex(shape.TopLeftCell.Column);
                            UserDefinedColumnShapeItem item = new UserDefinedColumnShapeItem(shape, shape.TopLeftCell, guidValText,
                                mapCellFirstColumnName);

                            if (addItem.UserDefinedShapeColumnMap != null)
                            {
                                addItem.UserDefinedShapeColumnMap.Add(shape, item);
                                // The entry is added only together with its first shape, so every
                                // GUID created here starts with one shape.
                                UserDefinedGuidItemMap.Add(guidValText, addItem);
                            }
                        }
                    }
                }
            }
        }

    }
}

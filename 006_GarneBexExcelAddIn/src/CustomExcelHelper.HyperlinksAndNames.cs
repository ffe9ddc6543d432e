/*
 * Records the hyperlinks found in user-defined columns, keyed by the GUID read from each
 * hyperlink's row, then deletes each hyperlink's defined name and clears its cells. The remaining
 * helpers hide rows, read and set range names, pick the grid config for the current report type,
 * and convert between column indexes and labels. The hyperlink scan and both column lookups read
 * UserDefinedColumnNameMap; the scan also needs UserDefinedGuidColumnIndex and
 * UserDefinedGuidItemMap to be set before it runs.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.ExcelAddIn.BusinessObjects;
using Microsoft.Office.Interop.Excel;
using System;
using System.Linq;
using Range = Microsoft.Office.Interop.Excel.Range;
using Name = Microsoft.Office.Interop.Excel.Name;

namespace GarneBex.ExcelAddIn
{
    public partial class CustomExcelHelper
    {
        private void InspectRowForUserDefinedHyperlinkData(Worksheet sheet)
        {
            if (sheet.Hyperlinks == null)
            {
                return;
            }

            // ToList takes a snapshot, so clearing cells inside the loop does not change the
            // sequence being enumerated.
            foreach (Hyperlink item in sheet.Hyperlinks.Cast<Hyperlink>().ToList())
            {
                var hyperlinkRow = item.Range.Row;
                var hyperlinkColumn = item.Range.Column;
                // Hyperlinks outside the columns registered in UserDefinedColumnNameMap are
                // skipped.
                if (UserDefinedColumnNameMap.ContainsKey(hyperlinkColumn))
                {
                    // The GUID is read from the same row in the GUID column, which ties the
                    // hyperlink to one user-defined column item.
                    Range rangeColumnGuid = sheet.Cells[hyperlinkRow, UserDefinedGuidColumnIndex];
                    if (rangeColumnGuid.Value2 != null)
                    {
                        string columnGuid = rangeColumnGuid.Value2.ToString();
                        if (columnGuid != null)
                        {
                            if (UserDefinedGuidItemMap == null)
                            {
                                // This returns rather than continuing, so a null GUID map ends the
                                // whole scan.
                                return;
                            }
                            else
                            {
                                if (UserDefinedGuidItemMap.ContainsKey(columnGuid))
                                {

                                    var found = UserDefinedGuidItemMap[columnGuid];

                                    var columnLabelValue = FindColumnLabelFromIndex(item.Range.Column);

                                    // The range name is read here before ClearRangeName deletes
                                    // it, so the recorded item keeps the original name.
                                    var newHyperlinkItem = new UserDefinedColumnHyperlinkItem(item, item.Range, columnGuid,
                                        GetRangeName(item.Range), columnLabelValue);

                                    ClearRangeName(item.Range);

                                    // Hyperlink items are keyed by the Hyperlink object. When the
                                    // existing item's map is null, the link is not recorded.
                                    found.UserDefinedHyperlinkColumnMap?.Add(item, newHyperlinkItem);
                                }
                                else
                                {
                                    // The first hyperlink seen for a GUID creates the item. Later
                                    // hyperlinks with the same GUID take the branch above and are
                                    // added to this item.
                                    UserDefinedColumnItem newItem = new UserDefinedColumnItem(columnGuid);

                                    var columnLabelValue = FindColumnLabelFromIndex(item.Range.Column);

                                    var newHyperlinkItem = new UserDefinedColumnHyperlinkItem(item, item.Range, columnGuid,
                                        GetRangeName(item.Range), columnLabelValue);

                                    ClearRangeName(item.Range);

                                    // The new item goes into the GUID map only when its hyperlink
                                    // map exists.
                                    if (newItem.UserDefinedHyperlinkColumnMap != null)
                                    {
                                        newItem.UserDefinedHyperlinkColumnMap.Add(item, newHyperlinkItem);
                                        UserDefinedGuidItemMap.Add(columnGuid, newItem);
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }


        private static void HideRow(Worksheet sheet, int row, bool hide)
        {
            // Excel rows are 1-based, so a row of zero or less is treated as no row and ignored.
            if (row > 0)
            {
                sheet.Rows[row].EntireRow.Hidden = hide;
            }
        }

        private void ClearRangeName(Range range)
        {
            // Any exception from reading or deleting the name is swallowed, so the cells below are
            // still cleared.
            try
            {
                if (range.Name != null)
                {
                    if (range.Name is Name name)
                    {
                        if (!string.IsNullOrEmpty(name.Name))
                        {
                            // The name is deleted by its text from the active workbook's Names
                            // collection.
                            ThisApplication.ActiveWorkbook.Names.Item(name.Name).Delete();
                        }
                    }
                }
            }
            catch (Exception)
            {
                //do nothing
            }
            // Clear removes both the values and the formatting of the range.
            range.Clear();
        }

        private static string GetRangeName(Range range)
        {
            try
            {
                if (range.Name != null)
                {
                    if (range.Name is Name name)
                    {
                        // Callers get an empty string, never null, when the range has no name or
                        // reading it fails.
                        return string.IsNullOrEmpty(name.Name) == false
                            ? name.Name : string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return string.Empty;
        }

        private static void SetRangeName(Range range, string name)
        {
            try
            {
                // An existing non-empty name is renamed in place. A non-null Name that is not a
                // Name object is left unchanged.
                if (range.Name != null)
                {
                    if (range.Name is Name otherName)
                    {
                        if (!string.IsNullOrEmpty(otherName.Name))
                        {
                            otherName.Name = name;
                        }
                    }
                }
                else
                {
                    range.Name = name;
                }
            }
            catch (Exception)
            {
                // When reading the existing name throws, the name is assigned directly. An
                // exception from this assignment is not caught.
                range.Name = name;
            }
        }

        private TrialBalanceGridConfig GetReportConfigDetails()
        {
            // Binder info is loaded first because the report options below come from the same
            // provider.
            if (_officeDataProvider.TargetBinderInfo == null)
                AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider);

            var reportOptic = _officeDataProvider.GetBaseReportOptions();
            TrialBalanceGridConfig reportConfig = null;
            // AccountGrouping reads the group-schedule options, while TaxCode and
            // TaxCodeByEngagement read the tax-code options. Any other report type returns null.
            if (reportOptic.RptType == ReportType.AccountGrouping)
            {
                reportConfig = _officeDataProvider.GetGrpSchedReportOptions().ReportConfigDetails;
            }

            if (reportOptic.RptType == ReportType.TaxCode || reportOptic.RptType == ReportType.TaxCodeByEngagement)
            {
                reportConfig = _officeDataProvider.GetTaxCodeReportOptions().ReportConfigDetails;
            }

            return reportConfig;
        }


        private static string FindColumnLabelFromIndex(int columnIndex)
        {
            string returnValue = string.Empty;

            var foundList = UserDefinedColumnNameMap.ToList();

            foreach (var val2 in foundList)
            {
                // An index of 0 never matches, so it always yields an empty string. Otherwise the
                // first non-empty label whose key equals the index is returned.
                if (!string.IsNullOrEmpty(val2.Value)
                    && columnIndex != 0 && val2.Key == columnIndex)
                {
                    returnValue = val2.Value;
                    break;
                }
            }
            return returnValue;
        }

        private static int FindColumnIndexFromLabel(string columnLabel)
        {
            int returnColumnIndex = 0;
            var foundList = UserDefinedColumnNameMap.ToList();
            foreach (var val2 in foundList)
            {
                // The comparison is trimmed and case-insensitive, so " Notes " matches "notes". A
                // return value of 0 means no label matched.
                if (!string.IsNullOrEmpty(val2.Value) && !string.IsNullOrEmpty(columnLabel)
                    && val2.Value.Trim().ToLower() == columnLabel.Trim().ToLower())
                {
                    returnColumnIndex = val2.Key;
                    break;
                }
            }
            return returnColumnIndex;
        }
    }
}

/*
 * Helper routines for an Excel add-in: signing in and fetching target binder information for the
 * active workbook, reading its custom document properties, recognizing add-in workbooks,
 * collecting marked formula text from formula cells, turning prefixed tables into bold-headed
 * named ranges, and managing roll-forward cell comments. Sign-in and the binder request both key
 * off the workbook's custom properties: UserId names the user passed to the SecurityService
 * singleton, and DocToken is posted to the server. GetTargetBinderInfo runs a non-forced login
 * check before its request and stores the result on the supplied data provider. A workbook counts
 * as an add-in document when its path holds one of two folder fragments or it carries a non-empty
 * DocToken property; IsAfDoc and UnlistDataTables share that test.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.ExcelAddIn.BusinessObjects;
using GarneBex.ExcelCommon.Services;
using GarneBex.Office.Services;
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;
using GarneBex.OfficeCommon.Services;
using GarneBex.Presenters.Web;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;
using Range = Microsoft.Office.Interop.Excel.Range;
using WkSheet = Microsoft.Office.Interop.Excel.Worksheet;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GarneBex.ExcelAddIn
{
    public class AddInHelpers
    {
        /// <summary>
        /// Name of the custom document property whose value is posted to the server; a non-empty
        /// value also marks the workbook as an add-in document.
        /// </summary>
        public static readonly string DocTokenString = "DocToken";
        /// <summary>
        /// AddClear toggles a comment with this text; both comment paths unbold it from character
        /// 12 onward, because Characters(12, Length - 11) runs from position 12 through the last
        /// position, Length.
        /// </summary>
        public static readonly string TextClearDuringRollForward = "GarneBex: Clear cell contents during roll forward";
        /// <summary>
        /// "@" is Excel's Text number format.
        /// </summary>
        private const string TextFormatString = "@";

        /// <summary>
        /// The Text format is applied before the value is written so Excel keeps the character as
        /// text, and the font switch decides which glyph is drawn for it.
        /// </summary>
        public static void InsertCheckmark(Range range)
        {
            var checkmark = Convert.ToChar(252).ToString();
            range.NumberFormat = TextFormatString;
            range.Font.Name = "Wingdings";
            range.Value2 = checkmark;
        }

        /// <summary>
        /// Forces the login prompt, ignores its result, and then fetches binder info, which runs
        /// its own non-forced login check first.
        /// </summary>
        public static void Login(Application app, OfficeDataProvider dataProvider)
        {
            SecurityService.Instance.ConfirmLogin(true, GetDocUserName(app.ActiveWorkbook));
            GetTargetBinderInfo(app, dataProvider);
        }

        /// <summary>
        /// The forced path returns the prompt's result directly; otherwise existing credentials are
        /// checked under a wait cursor, and only when none exist is a non-forced prompt shown.
        /// </summary>
        public static bool ConfirmLogin(bool forceLogin, Application app)
        {
            if (forceLogin)
            {
                return SecurityService.Instance.ConfirmLogin(true, GetDocUserName(app.ActiveWorkbook));
            }

            app.Cursor = XlMousePointer.xlWait;
            bool validatedSession = SecurityService.Instance.AlreadyHasLoginCredentials(GetDocUserName(app.ActiveWorkbook));
            app.Cursor = XlMousePointer.xlDefault;

            if (!validatedSession)
            {
                validatedSession = SecurityService.Instance.ConfirmLogin(false, GetDocUserName(app.ActiveWorkbook));
            }

            return validatedSession;
        }

        /// <summary>
        /// Returns true only when login succeeds and the post completes without throwing; the
        /// result is then stored in dataProvider.TargetBinderInfo. A missing DocToken property is
        /// posted as an empty string.
        /// </summary>
        public static bool GetTargetBinderInfo(Application app, OfficeDataProvider dataProvider)
        {
            if (ConfirmLogin(false, app))
            {
                string csvToken = GetCustomProperty(DocTokenString, app.ActiveWorkbook);

                try
                {
                    var serviceOperation = new RestServiceInvokeOperation<string, GarneBex.BusinessObjects.Office.OfficeTargetBinderInfo>(
                        SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GoFileRoom);
                    GarneBex.BusinessObjects.Office.OfficeTargetBinderInfo targetBinderInfo = serviceOperation.PostSync("DocumentManagement/GetDocInfoFromToken", csvToken);
                    dataProvider.TargetBinderInfo = targetBinderInfo;
                    return true;
                }
                catch (GarneBex.BusinessObjects.Environment.GarneBexException ex)
                {
                    dataProvider.ProcessGarneBexExceptionAuto("GetTargetBinderInfo()", ex);
                }
                catch (Exception ex)
                {
                    dataProvider.ProcessGeneralError("GetTargetBinderInfo()", ex);
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the property through late-bound reflection calls. A missing property makes the
        /// Item lookup throw, which the catch turns into false. An existing property whose value is
        /// null or converts to an empty string also yields false.
        /// </summary>
        public static bool DoesCustomPropertyExist(Workbook wb, string propertyName)
        {
            var rtnval = false;
            try
            {
                object properties = wb.GetType().InvokeMember("CustomDocumentProperties", System.Reflection.BindingFlags.GetProperty, null, wb, null);
                object item = properties.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, properties, new object[] { propertyName });
                object value = item.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, item, null);

                rtnval = value != null && !String.IsNullOrEmpty(Convert.ToString(value));
            }
            catch
            {
                // Property not found.
            }
            return rtnval;
        }

        /// <summary>
        /// Returns an empty collection, never null, when the sheet has no matching formula cells.
        /// </summary>
        public static Collection<string> GetSpecialCellContent(WkSheet worksheet)
        {
            var formulas = new Collection<string>();
            Range specialCell = GetSpecialCells(worksheet);
            if (specialCell != null)
            {
                GetSpecialCellsFormulas(specialCell, formulas);
            }

            return formulas;
        }

        /// <summary>
        /// Keeps only cells whose Formula string is non-empty, then returns null either when none
        /// remain or when ParseMultipleFormulas rejects the mix, which first shows an error box.
        /// GatherCommon runs only after a successful parse.
        /// </summary>
        public static ExcelMultiSelectionService GetMultipleSelections(
            Range selection,
            EngagementStructureType engagementStructureType = EngagementStructureType.None,
            List<Division> divisions = null)
        {
            var range = new Collection<Range>();

            foreach (Range cell in selection.Cells)
            {
                if (!String.IsNullOrEmpty(cell.Formula))
                {
                    range.Add(cell);
                }
            }

            if (range.Count == 0)
            {
                return null;
            }

            var selectionsWithFormulas = new ExcelMultiSelectionService { Cells = range };
            if (!selectionsWithFormulas.ParseMultipleFormulas(engagementStructureType, divisions))
            {
                MessageBox.Show(
                    "Cells with Formula variables cannot be edited simultaneously with other cells.",
                    "Unable to Edit",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return null;
            }

            selectionsWithFormulas.GatherCommon();
            return selectionsWithFormulas;
        }


        /// <summary>
        /// Width is the sum of every monitor's width and Height is the smallest monitor height. X
        /// and Y start at 0, so only negative coordinates replace them, leaving the most negative.
        /// Example: monitors at (0,0) 1920x1080 and (-1280,0) 1280x1024 give X -1280, Y 0, Width
        /// 3200, Height 1024.
        /// </summary>
        public static System.Drawing.Rectangle GetMonitorDimensions()
        {
            var originalDimensions = new System.Drawing.Rectangle(0, 0, 0, 0);

            foreach (var monitor in Screen.AllScreens)
            {
                if (monitor.Bounds.X < originalDimensions.X)
                {
                    if (monitor.Bounds.X != 0)
                    {
                        originalDimensions.X = monitor.Bounds.X;
                    }
                }
                originalDimensions.Width = originalDimensions.Width + monitor.Bounds.Width;

                if (monitor.Bounds.Y < originalDimensions.Y)
                {
                    if (monitor.Bounds.Y != 0)
                    {
                        originalDimensions.Y = monitor.Bounds.Y;
                    }
                }
                if (originalDimensions.Height == 0)
                {
                    originalDimensions.Height = monitor.Bounds.Height;
                }
                else
                {
                    originalDimensions.Height = Math.Min(originalDimensions.Height, monitor.Bounds.Height);
                }
            }
            return originalDimensions;
        }

        /// <summary>
        /// Returns at once for workbooks that fail the add-in document test.
        /// </summary>
        public static void UnlistDataTables(Workbook wb)
        {
            if (!(HasMelbetixPath(wb) || HasDocTokenProperty(wb)))
            {
                return;
            }

            foreach (Microsoft.Office.Interop.Excel.Worksheet officeSheet in wb.Sheets)
            {
                // The tables are listed first, since unlisting one shifts the sheet's collection.
                foreach (Microsoft.Office.Interop.Excel.ListObject list in officeSheet.ListObjects.Cast<Microsoft.Office.Interop.Excel.ListObject>().ToList())
                {
                    // Only tables whose name starts with "AfTable_" are converted. Their position
                    // and column count are read before Unlist removes the table.
                    if (list.Name.StartsWith("AfTable_"))
                    {
                        Range listRange = list.Range;
                        var listRow = listRange.Row;
                        var listCol = listRange.Column;
                        var listCount = list.ListColumns.Count;

                        var sheet = Globals.Factory.GetVstoObject(officeSheet);

                        // The named range takes the table's name and area, so the cells stay
                        // addressable by that name once the table is gone.
                        sheet.Controls.AddNamedRange(list.Range, list.Name);

                        Microsoft.Office.Interop.Excel.ListObject table = list;
                        table.Unlist();

                        // After unlisting the table, we need to format
                        Range formatRange = sheet.Range[sheet.Cells[listRow, listCol],
                            sheet.Cells[listRow, listCol + listCount - 1]];
                        formatRange.ClearFormats();

                        // Bold titles
                        formatRange.Font.Bold = true;
                    }
                }
            }
        }

        public static bool IsAfDoc(Workbook wb)
        {
            return (HasMelbetixPath(wb) || HasDocTokenProperty(wb));
        }

        /// <summary>
        /// Searches only the used range, and only for formula cells whose results are numbers, text
        /// or errors; formulas with logical results are excluded. When nothing matches,
        /// SpecialCells throws and null is returned.
        /// </summary>
        public static Range GetSpecialCells(WkSheet worksheet)
        {
            Range specialRange = null;
            try
            {
                specialRange = worksheet.UsedRange.SpecialCells(XlCellType.xlCellTypeFormulas,
                                                                XlSpecialCellsValue.xlNumbers | XlSpecialCellsValue.xlTextValues | XlSpecialCellsValue.xlErrors);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // No special cells found, which is fine.
            }
            return specialRange;
        }

        /// <summary>
        /// AddClear acts as a toggle: it adds the roll-forward comment to a cell without a comment
        /// and deletes any existing comment, whatever its text. Add replaces the comment with
        /// userDefinedColumnFormating.TextComment, so that argument must be supplied for Add. Every
        /// exception is swallowed by the final catch.
        /// </summary>
        public static void AddClearCommentDuringRollForward(CommentType commentType,
            Range range, UserDefinedColumnFormating userDefinedColumnFormating = null)
        {
            try
            {
                if (range != null)
                {
                    range.Select();
                    if (commentType == CommentType.AddClear)
                    {
                        if (range.Comment == null)
                        {
                            if (range.Value2 == null) {
                                range.Value2 = string.Empty;
                            }
                            // AddComment raises an error on a cell that already has a comment, so
                            // any existing one is cleared first.
                            range.ClearComments();
                            range.AddComment(TextClearDuringRollForward);
                            range.Comment.Shape.Width = 130;
                            range.Comment.Shape.Height = 24;
                            range.Comment.Shape.TextFrame.Characters(12, TextClearDuringRollForward.Length - 11).Font.Bold = false;
                        }
                        else
                        {
                            range.Comment.Delete();
                        }
                    }
                    else if(commentType == CommentType.Add)
                    {
                        if (range.Comment != null)
                        {
                            range.Comment.Delete();
                        }

                        if (range.Value2 == null)
                        {
                            range.Value2 = string.Empty;
                        }
                        range.ClearComments();

                        // The roll-forward text gets the fixed 130 by 24 size and the partial
                        // unbolding; any other text takes its size from the column formatting.
                        if (userDefinedColumnFormating.TextComment == TextClearDuringRollForward)
                        {
                            range.AddComment(TextClearDuringRollForward);
                            range.Comment.Shape.Width = 130;
                            range.Comment.Shape.Height = 24;
                            range.Comment.Shape.TextFrame.Characters(12, TextClearDuringRollForward.Length - 11).Font.Bold = false;
                        }
                        else
                        {
                            range.AddComment(userDefinedColumnFormating.TextComment);

                            range.Comment.Shape.Width = userDefinedColumnFormating.CommentWidth;
                            range.Comment.Shape.Height = userDefinedColumnFormating.CommentHeight;
                        }
                    }
                }
            }
            catch
            {
                // no op
            }
        }

        #region Private methods

        /// <summary>
        /// True only when DocToken exists with a non-empty value.
        /// </summary>
        private static bool HasDocTokenProperty(Workbook wb)
        {
            return DoesCustomPropertyExist(wb, DocTokenString);
        }

        /// <summary>
        /// Lower-cases the path and looks for two fixed folder fragments, so the match ignores
        /// case.
        /// </summary>
        private static bool HasMelbetixPath(Workbook wb)
        {
            return (wb.Path.ToLower().Contains("gofileroom\\gfroffice") ||
                    wb.Path.ToLower().Contains("cyvavio\\workflow manager\\docs"));
        }

        /// <summary>
        /// Walks the collection through dynamic binding and returns the first property with the
        /// exact name. It returns an empty string when no property matches, or when the collection
        /// is null, which is also logged.
        /// </summary>
        private static string GetCustomProperty(string propertyName, Workbook wb)
        {
            dynamic customProperties = wb.CustomDocumentProperties;
            string rtnval = string.Empty;

            if (customProperties != null)
            {
                foreach (var property in customProperties)
                {
                    if (property.Name == propertyName)
                    {
                        rtnval = property.Value;
                        break;
                    }
                }
            }
            else
            {
                OfficeLogger.Log("No custom properties exist");
            }
            return rtnval;
        }

        /// <summary>
        /// Empty when the workbook has no UserId property.
        /// </summary>
        private static string GetDocUserName(Workbook workbook)
        {
            return GetCustomProperty("UserId", workbook);
        }

        /// <summary>
        /// Accepts only formulas that start with '=' and contain aftext or afamount, matched
        /// without regard to case. When a '~' is present, the "~default~" segment reported by
        /// ParseFormulaForDefaultValue is removed before extraction.
        /// </summary>
        private static void GetSpecialCellsFormulas(Range range, Collection<string> formulas)
        {
            foreach (Range cell in range.Cells)
            {
                string str = cell.Formula.ToString();
                if (str != "" && str[0] == '=')
                {
                    if (str.ToLower().Contains("aftext") || str.ToLower().Contains("afamount"))
                    {
                        if (str.Contains("~"))
                        {
                            string defValue = ExcelFormulaBuilder.ParseFormulaForDefaultValue(str);
                            if (!String.IsNullOrEmpty(defValue))
                            {
                                str = str.Replace(string.Format("~{0}~", defValue), "");
                            }
                        }
                        foreach (string str3 in ExtraExcelFormulas(str))
                        {
                            formulas.Add(str3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans for a '&gt;' followed by '"' and ')'. Each match slices from the previous cut
        /// point through the '&gt;' and keeps the text after the first '("' in that slice, then
        /// moves the cut point five past the '&gt;'. Example:
        /// =AfText("&lt;a&gt;")&amp;AfText("&lt;b&gt;") matches at index 11, slicing
        /// =AfText("&lt;a&gt; to get &lt;a&gt;, then resumes at 16 and yields &lt;b&gt;.
        /// </summary>
        private static List<string> ExtraExcelFormulas(string formula)
        {
            var outList = new List<string>();
            try
            {
                string searchString = "(\"";
                var strNbr = -1;
                var currentStringInList = 0;
                foreach (var cha in formula)
                {
                    strNbr++;
                    // A '>' among the last two characters pushes this lookahead past the end, and
                    // the catch below then ends the scan.
                    if (cha == '>' && formula[strNbr + 1] == '"' && formula[strNbr + 2] == ')')
                    {
                        var extraFormula = formula.Substring(currentStringInList, (strNbr + 1 - currentStringInList));
                        var firstIndex = extraFormula.IndexOf(searchString) + searchString.Length;

                        var grabTextInBetween = extraFormula.Substring(firstIndex, extraFormula.Length - firstIndex);
                        outList.Add(grabTextInBetween);
                        currentStringInList = strNbr + 5;
                    }
                }
            }
            catch (Exception)
            {
                // Keep the formulas found so far.
            }
            return outList;
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.Roles;
using GarneBex.OfficeCommon.Rules;
using GarneBex.OfficeCommon.Services;
using GarneBex.Presenters.Web;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;

namespace GarneBex.WordAddIn
{
    /// <summary>
    /// The Word add-in's work on the active document, as AddInHelpers does it for Excel's
    /// workbook. Engagement links are DOCVARIABLE fields: the variable name is the formula's
    /// clauses with spaces as &amp;nbsp;, and the variable holds the result the service gives.
    /// </summary>
    public class WordAddInHelpers
    {
        public static readonly string DocTokenString = "DocToken";
        public const string WorkpaperBookmarkPrefix = "AF_WP_";

        /// <summary>
        /// Inserts a checkmark at the selection: character 252 of the Wingdings font.
        /// </summary>
        public static void InsertCheckmark(Selection selection)
        {
            selection.InsertSymbol(252, "Wingdings");
        }

        /// <summary>
        /// Types the user's initials, or the display name when there are none, and today's short
        /// date at the selection. With neither, nothing is written.
        /// </summary>
        public static void InsertSignoff(Selection selection, User currentUser)
        {
            string name = currentUser == null ? null : !string.IsNullOrEmpty(currentUser.Initials) ? currentUser.Initials : currentUser.DisplayName;
            if (!string.IsNullOrEmpty(name))
            {
                selection.TypeText(string.Format("{0} {1}", name, DateTime.Now.Date.ToShortDateString()));
            }
        }

        /// <summary>
        /// Without forceLogin, a session that belongs to the document's user is kept; a sign-in
        /// prompt appears only when there is none.
        /// </summary>
        public static bool ConfirmLogin(bool forceLogin, Application app)
        {
            string userId = GetCustomProperty("UserId", app.ActiveDocument);
            if (forceLogin)
            {
                return SecurityService.Instance.ConfirmLogin(true, userId);
            }

            return SecurityService.Instance.AlreadyHasLoginCredentials(userId) || SecurityService.Instance.ConfirmLogin(false, userId);
        }

        /// <summary>
        /// Signs in if needed, then asks the service for the binder of the document's DocToken
        /// property. False if sign-in fails or the call throws; errors go to the data provider.
        /// </summary>
        public static bool GetTargetBinderInfo(Application app, OfficeDataProvider dataProvider)
        {
            if (ConfirmLogin(false, app))
            {
                try
                {
                    dataProvider.TargetBinderInfo = new RestServiceInvokeOperation<string, OfficeTargetBinderInfo>(SecurityService.Instance.GetCurrAuthToken())
                        .PostSync("DocumentManagement/GetDocInfoFromToken", GetCustomProperty(DocTokenString, app.ActiveDocument));
                    return true;
                }
                catch (GarneBexException ex)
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
        /// A document of the service: it lies in one of its document folders or has a DocToken.
        /// </summary>
        public static bool IsAfDoc(Document doc)
        {
            string path = doc.Path.ToLower();
            return path.Contains("gofileroom\\gfroffice") || path.Contains("cyvavio\\workflow manager\\docs")
                   || !string.IsNullOrEmpty(GetCustomProperty(DocTokenString, doc));
        }

        /// <summary>
        /// The value of the document's custom property as text, or an empty string without one.
        /// </summary>
        public static string GetCustomProperty(string propertyName, Document doc)
        {
            foreach (dynamic property in doc.CustomDocumentProperties)
            {
                if (property.Name == propertyName)
                {
                    return Convert.ToString(property.Value);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// The document's engagement links.
        /// </summary>
        public static List<Field> GetVariableFields(Document doc)
        {
            return doc.Fields.Cast<Field>().Where(f => f.Code.Text.Contains(OfficeFormulaConstants.WordDocVariableBeginning)).ToList();
        }

        /// <summary>
        /// The formula of the link at the selection, as the Engagement Link pane edits it, or an
        /// empty string when the selection is in none.
        /// </summary>
        public static string GetSelectionFormula(Document doc, Selection selection)
        {
            Field field = GetSelectionField(doc, selection);
            return field == null ? string.Empty : VariableRules.GetFormula(field.Code.Text);
        }

        private static Field GetSelectionField(Document doc, Selection selection)
        {
            return GetVariableFields(doc).FirstOrDefault(f => f.Result.Start <= selection.Start && selection.End <= f.Result.End);
        }

        /// <summary>
        /// The field code of a link to the pane's formula. An amount gets a number switch, the
        /// default format when the pane gives none; e.g. =AfAmount("AN&lt;1010'Balance&gt;...")
        /// gives DOCVARIABLE AN&lt;1010'Balance&gt;... \#"$#,0.00;($#,0.00);$0.00;".
        /// </summary>
        public static string GetFieldCode(string formula, string numberFormat)
        {
            string code = OfficeFormulaConstants.WordDocVariableBeginning + " " + VariableRules.SpaceToNbsp(formula.Trim().TrimStart('=')
                .Replace(OfficeFormulaConstants.AmountFormulaFunctionBeginning, string.Empty)
                .Replace(OfficeFormulaConstants.TextFormulaFunctionBeginning, string.Empty)
                .Replace(OfficeFormulaConstants.FormulaFunctionEnd, string.Empty));

            if (!formula.Contains(OfficeFormulaConstants.AmountFormulaFunctionBeginning))
            {
                return code;
            }

            return code + OfficeFormulaConstants.VariableFormatBeginning + OfficeFormulaConstants.DoubleQuotes
                   + (string.IsNullOrEmpty(numberFormat) ? OfficeFormulaConstants.VariableValueDefaultFormat : numberFormat)
                   + OfficeFormulaConstants.DoubleQuotes;
        }

        /// <summary>
        /// Links the selection to the formula and shows its result: the link the selection is in
        /// takes the new formula, as a cell does in Excel, otherwise a link is added. The field
        /// gets no MERGEFORMAT switch, which would be read back as part of the formula.
        /// </summary>
        public static Field InsertVariable(Document doc, Selection selection, string formula, string numberFormat, OfficeDataProvider dataProvider)
        {
            Field field = GetSelectionField(doc, selection);
            if (field != null)
                field.Code.Text = GetFieldCode(formula, numberFormat);
            else
                field = doc.Fields.Add(selection.Range, Text: GetFieldCode(formula, numberFormat), PreserveFormatting: false);
            ResolveVariables(doc, new List<Field> { field }, dataProvider);
            return field;
        }

        /// <summary>
        /// Resolves the formulas of the links in one batch, writes each link's result into the
        /// document variable it names and updates the fields.
        /// </summary>
        public static void ResolveVariables(Document doc, List<Field> fields, OfficeDataProvider dataProvider)
        {
            dataProvider.ResolveFormulas(GetFormulas(fields), false, true);

            foreach (Field field in fields)
            {
                string name = VariableRules.GetDocVaribleFromAFCode(field.Code.Text);
                string result = GetResult(GetFormulaParts(field), dataProvider);
                try
                {
                    doc.Variables[name].Value = result;
                }
                catch (COMException)
                {
                    doc.Variables.Add(name, result);
                }
            }

            doc.Fields.Update();
        }

        /// <summary>
        /// The distinct formulas of the links, as the service resolves them.
        /// </summary>
        public static Collection<string> GetFormulas(IEnumerable<Field> fields)
        {
            return new Collection<string>(fields.SelectMany(GetFormulaParts).Select(p => p.Name).Distinct().ToList());
        }

        /// <summary>
        /// A name for a workpaper reference's bookmark that holds the workpaper id, within Word's
        /// 40 characters: AF_WP_, 20 hex digits, _ and the id (at most 37).
        /// </summary>
        public static string GetWorkpaperBookmarkName(int workpaperId)
        {
            return WorkpaperBookmarkPrefix + Guid.NewGuid().ToString("N").Substring(0, 20) + "_" + workpaperId;
        }

        /// <summary>
        /// Splitting AF_WP_{key}_{id} on '_' gives AF, WP, key, id.
        /// </summary>
        public static int GetWorkpaperId(string bookmarkName)
        {
            return Convert.ToInt32(bookmarkName.Split('_')[3]);
        }

        /// <summary>
        /// The workpaper reference that holds the selection, or null.
        /// </summary>
        public static Bookmark GetWorkpaperBookmark(Document doc, Selection selection)
        {
            return doc.Bookmarks.Cast<Bookmark>().FirstOrDefault(b => b.Name.StartsWith(WorkpaperBookmarkPrefix)
                                                                     && b.Range.Start <= selection.Start && selection.End <= b.Range.End);
        }

        /// <summary>
        /// Writes the workpaper's reference at the selection, or over the reference it is in, as a
        /// bookmark named after the workpaper and a link to it. Without a workpaper, the reference
        /// the selection is in is removed.
        /// </summary>
        public static void InsertWorkpaperReference(Document doc, Selection selection, Workpaper workpaper)
        {
            Bookmark current = GetWorkpaperBookmark(doc, selection);
            Range range = current != null ? current.Range : selection.Range;
            current?.Delete();

            if (workpaper == null)
            {
                if (current != null)
                {
                    range.Text = string.Empty;
                }

                return;
            }

            range.Text = workpaper.Reference;
            string name = GetWorkpaperBookmarkName(workpaper.Id);
            doc.Bookmarks.Add(name, range);
            doc.Hyperlinks.Add(range, string.Empty, name);
        }

        /// <summary>
        /// Each workpaper reference shows the workpaper's current reference. One whose text was
        /// emptied, or whose workpaper is gone, is removed.
        /// </summary>
        public static void RefreshWorkpaperReferences(Document doc, OfficeDataProvider dataProvider)
        {
            foreach (Bookmark bookmark in doc.Bookmarks.Cast<Bookmark>().Where(b => b.Name.StartsWith(WorkpaperBookmarkPrefix)).ToList())
            {
                string name = bookmark.Name;
                Range range = bookmark.Range;
                Workpaper workpaper = string.IsNullOrEmpty(range.Text) ? null : dataProvider.LoadWorkpaper(GetWorkpaperId(name));
                bookmark.Delete();
                range.Text = workpaper == null ? string.Empty : workpaper.Reference;

                if (workpaper != null)
                {
                    // Word drops a bookmark, and the link on it, whose text is replaced, so they are
                    // added again.
                    doc.Bookmarks.Add(name, range);
                    if (!doc.Hyperlinks.Cast<Hyperlink>().Any(link => link.SubAddress == name))
                        doc.Hyperlinks.Add(range, string.Empty, name);
                }
            }
        }

        /// <summary>
        /// The formulas of a link, each with the operator that follows it.
        /// </summary>
        private static List<FormulaList> GetFormulaParts(Field field)
        {
            return VariableRules.ExtractMultipleFormulas(VariableRules.NbspToSpace(VariableRules.GetDocVaribleFromAFCode(field.Code.Text)));
        }

        /// <summary>
        /// A text link's text, or an amount link's operands joined by their operators, * and /
        /// first as in a worksheet. A link with an operand the service could not resolve, or a
        /// text among amounts, gives the provider's invalid-data text.
        /// </summary>
        private static string GetResult(List<FormulaList> parts, OfficeDataProvider dataProvider)
        {
            try
            {
                object[] results = parts.Select(p => dataProvider.GetFormulaResultFromCache(p.Name)).ToArray();
                if (parts.Count == 0 || results.Any(r => r == null || r.ToString() == dataProvider.GetInvalidTextFormulaErrorValue()))
                {
                    return dataProvider.GetInvalidTextData();
                }

                if (parts.Count == 1 && VariableRules.VariableTypeText(parts[0].Name))
                {
                    return Convert.ToString(results[0]);
                }

                double total = 0, term = Convert.ToDouble(results[0], CultureInfo.InvariantCulture);
                for (int i = 1; i < parts.Count; i++)
                {
                    double value = Convert.ToDouble(results[i], CultureInfo.InvariantCulture);
                    switch (parts[i - 1].Operator)
                    {
                        case "*":
                            term *= value;
                            break;
                        case "/":
                            term /= value;
                            break;
                        default:
                            total += term;
                            term = parts[i - 1].Operator == "-" ? -value : value;
                            break;
                    }
                }

                return Convert.ToString(total + term);
            }
            catch (Exception)
            {
                return dataProvider.GetInvalidTextData();
            }
        }
    }
}

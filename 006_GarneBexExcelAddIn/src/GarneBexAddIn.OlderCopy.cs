/*
 * Hosts the Excel add-in object. Excel events for workbook open, activate, deactivate and
 * before-close, sheet activate, selection change and hyperlink follow are routed into methods that
 * set up the ribbon, show or hide the notification and Engagement Link task panes, and release
 * workbook COM wrappers. A refresh resolves every add-in formula in the active workbook through
 * the shared OfficeDataProvider, recalculates, and then rewrites workpaper link cells and every
 * report named range. A report range is rebuilt in three steps: the table is rendered into a
 * ClosedXML staging sheet, values and styles are copied cell by cell into the live sheet, and the
 * workbook name is redefined over the new extent. State is shared through fields: the provider,
 * the two panes, the merged-cell flag read after a command, and the list of workbooks whose
 * notification pane was dismissed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects;
using GarneBex.BusinessObjects.Dtos;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Exceptions;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.Roles;
using GarneBex.OfficeCommon;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;
using GarneBex.Services;
using GarneBex.Services.Reports;
using GarneBex.Presenters.Web;
using GarneBex.BusinessObjects.TrialBalance.Templates;
using GarneBex.BusinessObjects.EngagementManagement;
using System.Text;
using System.Data;
using System.Linq;
using System.Windows;
using ExcelApp = Microsoft.Office.Interop.Excel;
using System.Web;
using GarneBex.Office.Services;
using ClosedXML.Excel;
using GarneBex.ExcelAddIn.Security;
namespace GarneBex.ExcelAddIn
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class GarneBexAddIn : Microsoft.Office.Tools.AddInBase
    {
        private const string UserDefinedMsg = @"A User Defined column was detected for this Custom Excel workpaper. Changes to the options may cause all data in the User Defined column to be deleted. Are you sure you want to continue with these changes?";
        /// <summary>
        /// FillNamedRange gives the $ Change and % Change columns a number format from the staged
        /// cell even when their data type is not numeric.
        /// </summary>
        private const string DollarVarianceColumn = "$ Change";
        private const string PercentageVarianceColumn = "% Change";
        private const string ReportViewerLabel = "Report Viewer";
        /// <summary>
        /// FillNamedRange removes this column from the report table before writing it, so it never
        /// shows on the sheet. The ClosedXML staging sheet is generated before the removal and
        /// still sees the column.
        /// </summary>
        private const string WorkpaperIDColumn = "Workpaper ID";
        /// <summary>
        /// Report tables whose name contains this text keep their default underline. For every
        /// other table the staged cell's underline style is copied.
        /// </summary>
        private const string CoATableName = "ChartOfAccounts";
        /// <summary>
        /// FillNamedRange renders the column with this name as tickmark images instead of values.
        /// </summary>
        private const string Tickmark = "Tickmark";
        /// <summary>
        /// Passed to AddImageToRange with each tickmark image. RemoveTickmarksColumnData deletes
        /// every shape whose alternative text equals this value, so both places depend on the same
        /// string.
        /// </summary>
        private const string FileName = "TickmarkColumn.gif";
        /// <summary>
        /// Gets or sets the Excel application.
        /// </summary>
        public static ExcelApp.Application ThisApplication { get; set; }

        /// <summary>
        /// Gets or sets the current add in.
        /// </summary>
        /// <value>The current add in.</value>
        public static GarneBexAddIn CurrentAddIn { get; set; }

        /// <summary>
        /// Gets or sets the toolbar ribbon.
        /// </summary>
        /// <value>The toolbar ribbon.</value>
        private AfExcelRibbon ToolbarRibbon { get; set; }

        /// <summary>
        /// Gets or sets the original named range.
        /// </summary>
        /// <value>The original named range.</value>
        private Microsoft.Office.Interop.Excel.Range OriginalNamedRange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the options are enabled.
        /// </summary>
        /// <value><c>true</c> if the options are enabled; otherwise, <c>false</c>.</value>
        public bool EnableOptions { get; set; }

        /// <summary>
        /// Set after the first successful login, so the add-in version checks run only once for the
        /// life of this add-in instance.
        /// </summary>
        private bool _isAddinSetUpChecked;
        /// <summary>
        /// MoveComments raises this flag when a cut leaves previously merged cells unmerged.
        /// Refresh resets it first and shows the merged-cell warning afterwards if it was set.
        /// </summary>
        private bool _hasMergedCellsUmerged;
        /// <summary>
        /// The same provider instance serves every command, dialog and the COM automation object.
        /// </summary>
        private readonly OfficeDataProvider _officeDataProvider;
        private Microsoft.Office.Tools.CustomTaskPane _notificationTaskPane;
        /// <summary>
        /// Full names of workbooks whose notification pane was hidden. ShowHideNotificationTaskPane
        /// does not show the pane again for a workbook in this list.
        /// </summary>
        private readonly Collection<string> _notificationPaneClosed;
        /// <summary>
        /// Built on first use by ShowVariablePane and reused afterwards. Selection changes update
        /// the pane only while it is visible.
        /// </summary>
        private Microsoft.Office.Tools.CustomTaskPane _variablePane;
        private FormulaPaneContainerControl _formulaPaneContainerControl;
        /// <summary>
        /// Full name of the workbook last seen by the selection handler. The ribbon is recomputed
        /// only when the selection moves into a different workbook.
        /// </summary>
        private string _currentExcelFullName;
        /// <summary>
        /// Written back to Application.DisplayAlerts each time a workbook opens.
        /// </summary>
        private bool _displayAlerts;
        #region Public Methods

        /// <summary>
        /// Gets the name of the range.
        /// </summary>
        /// <param name="range">The range.</param>
        /// <returns></returns>
        public string GetName(ExcelApp.Range range)
        {
            // Range.Name is a COM object that is not always an Excel Name, and reading it can
            // throw. Every failure therefore yields an empty string. Callers run StartsWith on the
            // result, so they need a non-null value.
            try
            {
                return
                    range.Name as ExcelApp.Name != null
                        ? (range.Name as ExcelApp.Name).Name ?? string.Empty
                        : string.Empty;
            }
#pragma warning disable 168
            catch(Exception e)
            {
                return string.Empty;
            }
#pragma warning restore 168
        }

        /// <summary>
        /// This application workbook before close.
        /// </summary>
        /// <param name="wb">The wb.</param>
        /// <param name="cancel">if set to <c>true</c> [cancel].</param>
        private static void ThisApplicationWorkbookBeforeClose(Microsoft.Office.Interop.Excel.Workbook wb, ref bool cancel)
        {
            if (wb == null)
            {
                return;
            }
            // Two full collections with finalizer waits run before the release. The first pass
            // finalizes wrappers that are already unreachable, and the second picks up objects
            // freed by those finalizers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // FinalReleaseComObject drops the wrapper's reference count to zero. After this, wb
            // cannot be used by this handler or by any other code holding the same wrapper.
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(wb);
        }

        /// <summary>
        /// This application window activate.
        /// </summary>
        /// <param name="wb">The wb.</param>
        /// <param name="wn">The wn.</param>
        private void ThisApplicationWindowActivate(Microsoft.Office.Interop.Excel.Workbook wb, Microsoft.Office.Interop.Excel.Window wn)
        {
            // Any mscoree.dll workbook is closed before the ribbon update, so the update sees the
            // workbook that stays active.
            CloseMscoreeDll(wb);
            EnableAndDisplayUiControls(wb);
        }

        /// <summary>
        /// Handles the SuccessfulLoginCompleted event of the SecurityService control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SuccessfulLoginCompleted(object sender, EventArgs e)
        {
            // The server version check runs once. IsAddInServerSideUpdated is asked only when the
            // client is not already reported as outdated.
            if(!_isAddinSetUpChecked)
            {
                var addInOutdated = _officeDataProvider.IsAddInOutdated();
                if(!addInOutdated)
                {
                    _officeDataProvider.IsAddInServerSideUpdated();
                }
                _isAddinSetUpChecked = true;
            }
            // Binder info is loaded here only if no earlier call has cached it on the provider.
            if (_officeDataProvider.TargetBinderInfo == null)
            {
                AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider);
            }
            // RemoveDefaultValuesFromFormulas rewrites cell formulas, so it runs, together with
            // the tickmark load, only for a workbook that is not read-only.
            if (!ThisApplication.ActiveWorkbook.ReadOnly)
            {
                ToolbarRibbon.LoadTickmarks();
                RemoveDefaultValuesFromFormulas();
            }
        }

        /// <summary>
        /// Handles the LogoutCompleted event of the SecurityService control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void LogoutCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This application sheet activate.
        /// </summary>
        /// <param name="sheet">The sheet.</param>
        private void ThisApplicationSheetActivate(object sheet)
        {
            // The sheet argument is not used. The ribbon and panes are recomputed for whichever
            // workbook is active.
            EnableAndDisplayUiControls(ThisApplication.ActiveWorkbook);
        }

        /// <summary>
        /// This application sheet selection change.
        /// </summary>
        /// <param name="sheet">The sheet.</param>
        /// <param name="range">The range.</param>
        private void ThisApplicationSheetSelectionChange(object sheet, ExcelApp.Range range)
        {
            // Only a worksheet gives a parent workbook here. Other sheet types skip the
            // workbook-change check but still reach the pane update below.
            var sheetObj = sheet as ExcelApp.Worksheet;
            if (sheetObj != null)
            {
                var parent = sheetObj.Parent as ExcelApp.Workbook;
                // Comparing full names means repeated selections in the same workbook skip the
                // ribbon refresh. Moving into another workbook refreshes once and records that
                // workbook's name.
                if (parent != null && parent.FullName != _currentExcelFullName)
                {
                    _currentExcelFullName = parent.FullName;
                    EnableAndDisplayUiControls(parent);
                }
            }
            if(_variablePane == null || !_variablePane.Visible)
            {
                return;
            }
            // A single cell passes its own formula, number format and font colour to the pane and
            // turns off multi-selection mode. If the cell's formula is empty, the pane keeps its
            // current text.
            if (range.Count == 1)
            {
                _formulaPaneContainerControl.EditingMultipleFormulas = false;
                _formulaPaneContainerControl.MultiSelService = null;
                if (!string.IsNullOrEmpty(range.Formula.ToString()))
                {
                    _formulaPaneContainerControl.SetFormula(range.Formula, range.NumberFormat.ToString(), range.Font.Color.ToString());
                }
            }
            else
            {
                // For several cells the application's current Selection is read rather than the
                // event's range argument.
                ExcelApp.Range selection = ThisApplication.Selection;
                // Selections of more than 100 cells return without touching the pane. For example,
                // a 10 by 11 block of 110 cells stops here, while a 10 by 10 block continues.
                if (selection.Cells.Count > 100)
                {
                    return;
                }
                if (selection.Count > 1)
                {
                    // Financial is the structure used when no binder info is loaded. Active
                    // divisions are passed only for a divisional engagement; otherwise they stay
                    // null.
                    var structType = EngagementStructureType.Financial;
                    List<Division> activeDivisions = null;
                    if (_officeDataProvider.TargetBinderInfo != null)
                    {
                        structType = _officeDataProvider.TargetBinderInfo.EngagementStructure;
                    }
                    if (_officeDataProvider.TargetBinderInfo != null && _officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional)
                    {
                        activeDivisions = _officeDataProvider.TargetBinderInfo.ActiveDivisions;
                    }
                    var multiSelService = AddInHelpers.GetMultipleSelections(selection, structType, activeDivisions);
                    // When the helper returns no service, the pane keeps its previous state.
                    if (multiSelService == null)
                    {
                        return;
                    }
                    _formulaPaneContainerControl.EditingMultipleFormulas = false;
                    _formulaPaneContainerControl.MultiSelService = multiSelService;
                    // When the common summary is of formula type, the first composite formula
                    // found in the selection is shown. Otherwise a formula is built from the
                    // common summary itself.
                    if (multiSelService.CommonSummary.IsFormulaType)
                    {
                        _formulaPaneContainerControl.SetFormula(GetFormulaFromSelection(selection));
                    }
                    else
                    {
                        _formulaPaneContainerControl.SetFormula(new ExcelFormulaBuilder().BuildExcelFormula(multiSelService.CommonSummary));
                    }
                }
            }
        }

        /// <summary>
        /// This application workbook activate.
        /// </summary>
        /// <param name="wb">The wb.</param>
        private void ThisApplicationWorkbookActivate(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            try
            {
                // Any failure is logged and rethrown as an InvalidOperationException with the
                // original as its inner exception.
                CloseMscoreeDll(wb);
                EnableAndDisplayUiControls(wb);
            }
            catch(Exception ex)
            {
                OfficeLogger.Log("ThisApplicationWorkbookActivate" + ex.ToString());
                throw new InvalidOperationException("ThisApplicationWorkbookActivate error has occurred", ex);
            }
        }

        /// <summary>
        /// This application workbook open.
        /// </summary>
        /// <param name="wb">The wb.</param>
        private void ThisApplicationWorkbookOpen(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            try
            {
                // The ribbon update runs before the formula scan, so a failed scan still leaves
                // the ribbon set up for this workbook.
                EnableAndDisplayUiControls(wb);
                try
                {
                    // For add-in documents, every distinct add-in formula text is cached on the
                    // provider when the workbook opens. A scan failure is only logged, and the
                    // open continues.
                    if (AddInHelpers.IsAfDoc(wb))
                    {
                        _officeDataProvider.FormulNamesCache = GetAllSheetFormulas();
                    }
                }
#pragma warning disable 168
                catch(Exception ex)
                {
                    OfficeLogger.Log("GetAllSheetFormulas" + ex.ToString());
                }
#pragma warning restore 168
                try
                {
                    // Setting DisplayAlerts can fail on the COM side. That failure is ignored so
                    // the remaining open steps still run.
                    ThisApplication.DisplayAlerts = _displayAlerts;
                }
                catch
                {
                }
                // UnlistDataTables runs for every opened workbook, not only for add-in documents.
                AddInHelpers.UnlistDataTables(wb);

            }
            catch(Exception ex)
            {
                OfficeLogger.Log("ThisApplicationWorkbookOpen" + ex.ToString());
                throw new InvalidOperationException("ThisApplicationWorkbookOpen error has occurred", ex);
            }
            finally
            {
                // The finally block releases the workbook wrapper whether the open succeeded or
                // threw, after the same two collect-and-wait passes used on close.
                if(wb != null)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(wb);
                }
            }
        }

        /// <summary>
        /// Thises the add in shutdown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private static void ThisAddInShutdown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Deactivates out the GarneBex.
        /// </summary>
        /// <param name="wb">The wb.</param>
        private void ThisApplicationWorkbookDeactivate(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            DisableAddIn(wb);
        }

        private void DisableAddIn(ExcelApp.Workbook wb)
        {
            // Workbooks that are not add-in documents leave the panes as they are. For an add-in
            // workbook that loses focus, the ribbon is recomputed and both panes are hidden.
            if (!AddInHelpers.IsAfDoc(wb))
            {
                return;
            }
            EnableAndDisplayUiControls(wb);
            _notificationTaskPane.Visible = false;
            if(_variablePane != null)
            {
                _variablePane.Visible = false;
            }
        }

        /// <summary>
        /// Creates the ribbon objects.
        /// </summary>
        /// <returns>Microsoft.Office.Tools.Ribbon.IRibbonExtension[].</returns>
        protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
        {
            // The ribbon instance is kept in ToolbarRibbon because the login handler and the UI
            // update methods call into it later.
            ToolbarRibbon = new AfExcelRibbon();
            return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { ToolbarRibbon };
        }

        /// <summary>
        /// Handles the OnRefresh event of the NotificationTaskPane control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnNotificationPaneRefresh(object sender, EventArgs e)
        {
            // The notification pane's refresh button runs the same full Refresh as the ribbon
            // command.
            Refresh();
        }

        private void NotificationTaskPane_VisibleChanged(object sender, EventArgs e)
        {
            // Records the active workbook when the pane is hidden. The Contains check keeps each
            // full name in the list only once.
            if (!_notificationPaneClosed.Contains(ThisApplication.ActiveWorkbook.FullName) && !_notificationTaskPane.Visible)
            {
                _notificationPaneClosed.Add(ThisApplication.ActiveWorkbook.FullName);
            }
        }

        private void ThisApplicationSheetFollowHyperlink(System.Object sheet, ExcelApp.Hyperlink target)
        {
            // The followed hyperlink's target is not read. The workpaper ID comes from the name on
            // the current selection, written as AF_WP_ plus a 32-digit GUID, an underscore and the
            // ID.
            ExcelApp.Range curRange = ThisApplication.Selection;
            var curName = GetName(curRange);
            if (!curName.StartsWith("AF_WP_"))
            {
                return;
            }
            if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
            {
                return;
            }
            // Splitting on underscores gives AF, WP, the GUID and the ID, so index 3 is the ID;
            // for AF_WP_<guid>_42 it is 42. A non-numeric fourth part makes Convert.ToInt32 throw.
            var splitName = curName.Split('_');
            var intId = Convert.ToInt32(splitName[3]);
            var wp = _officeDataProvider.LoadWorkpaper(intId);
            // If the linked workpaper no longer exists on the server, the link name is removed
            // and the cell is cleared.
            if(wp == null)
            {
                ClearWorkpaperRangeName(curRange);
                return;
            }
            // Excel workpapers and Excel reports are opened as web pages through the shell, with
            // the current auth token URL-encoded into the sess parameter. Placeholders show a
            // local dialog instead.
            if (wp.Type == WorkpaperType.Excel)
            {
                var url = new Uri(String.Format("{0}/ViewWorkpaper/{1}?sess={2}", UrlBuilder.Instance.BaseWebsiteUrl, wp.Id,
                    HttpUtility.UrlEncode(SecurityService.Instance.GetCurrAuthToken())));
                var urlString = url.AbsoluteUri;
                StartProcess(urlString);
            }
            else if (wp.Type == WorkpaperType.Placeholder)
            {
                // The placeholder is loaded with the same ID that was parsed from the link name.
                var cellRef = _officeDataProvider.LoadPlaceholder(intId);
                var dlg = new PlaceholderDialog(cellRef);
                dlg.ShowDialog();
            }
            else if (wp.Type == WorkpaperType.ExcelReport)
            {
                var url = new Uri(String.Format("{0}/ViewReport/{1}?sess={2}", UrlBuilder.Instance.BaseWebsiteUrl, wp.Id,
                    HttpUtility.UrlEncode(SecurityService.Instance.GetCurrAuthToken())));

                var urlString = url.AbsoluteUri;
                StartProcess(urlString);
            }
            
        }
        

        #endregion

        #region Private Methods

        /// <summary>
        /// Internals the startup.
        /// </summary>
        private void InternalStartup()
        {
            // FinishInitialization calls this before OnStartup raises Startup, so both handlers
            // are attached in time.
            Startup += ThisAddInStartup;
            Shutdown += ThisAddInShutdown;
        }

        /// <summary>
        /// Requests the access to com add in automation service.
        /// </summary>
        /// <returns>System.Object.</returns>
        protected override object RequestComAddInAutomationService()
        {
            // VSTO hands this object to COM callers that ask for the add-in's automation object.
            // External code therefore works with the same provider instance the add-in uses.
            return _officeDataProvider;
        }

        /// <summary>
        /// Logins this instance.
        /// </summary>
        public void Login()
        {
            AddInHelpers.Login(ThisApplication, _officeDataProvider);
        }

        /// <summary>
        /// Logs the out.
        /// </summary>
        public void LogOut()
        {
            SecurityService.Instance.LogOut();
        }

        /// <summary>
        /// This method refreshes the entire trial balance from the server.
        /// </summary>
        public void Refresh()
        {
            OfficeLogger.Log("Refresh Start: " + DateTime.Now);
            // The merged-cell flag is reset before any range moves, so the warning at the end
            // reflects only this refresh.
            _hasMergedCellsUmerged = false;
            if (ThisApplication.ActiveSheet != null)
            {
                try
                {
                    // Returning inside the try leaves the method, so the end log line and the
                    // merged-cell check are skipped as well.
                    if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
                    {
                        return;
                    }
                    var progressBarLoaded = false;
                    if (_officeDataProvider.TargetBinderInfo != null)
                    {
                        // Formula results are resolved first. The returned flag tells
                        // RefreshInternal whether a progress bar is already running, so it is not
                        // started twice.
                        progressBarLoaded = LoadFormulaResults();
                    }
                    RefreshInternal(progressBarLoaded);
                }
                catch(Exception e)
                {
                    // Errors, including those RefreshInternal rethrows, are logged and not passed
                    // on to the caller.
                    OfficeLogger.Log("Refresh " + e.ToString());
                }
                
            }
            // The warning appears once per refresh, even when several ranges lost merges.
            if(_hasMergedCellsUmerged)
            {
                _officeDataProvider.ShowMergedCellWarning();
            }
            OfficeLogger.Log("Refresh End: " + DateTime.Now);
        }

        

        /// <summary>
        /// Assigns the formula.
        /// </summary>
        public void FormulaEx()
        {
            // The command toggles the pane. A visible pane is hidden and nothing else happens;
            // otherwise binder info must load before the pane is shown.
            if(_variablePane != null && _variablePane.Visible)
            {
                _variablePane.Visible = false;
                return;
            }
            if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
            {
                return;
            }
            ShowVariablePane();
        }

        

        /// <summary>
        /// Inserts the signoff.
        /// </summary>
        public void InsertSignoff()
        {
            if (ThisApplication.ActiveSheet != null)
            {
                if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
                {
                    return;
                }

                var curRange = ThisApplication.ActiveCell;

                if (curRange == null)
                {
                    return;
                }

                var user = _officeDataProvider.LoadCurrentUser();
                // Initials are preferred over the display name, and either is followed by a space
                // and today's short date; initials AB give "AB" and then the date. A user with
                // neither, or no user, leaves the cell unchanged.
                if (user != null && !string.IsNullOrEmpty(user.Initials))
                {
                    curRange.Value = string.Format("{0} {1}", user.Initials, DateTime.Now.Date.ToShortDateString());
                    return;
                }
                if (user != null && !string.IsNullOrEmpty(user.DisplayName))
                {
                    curRange.Value = string.Format("{0} {1}", user.DisplayName, DateTime.Now.Date.ToShortDateString());
                }
            }
        }

        /// <summary>
        /// Inserts the checkmark.
        /// </summary>
        public void InsertCheckmark()
        {
            AddInHelpers.InsertCheckmark(ThisApplication.ActiveCell);
        }

     

        /// <summary>
        /// Loads the target binder info.
        /// </summary>
        public bool LoadTargetBinderInfo()
        {
            return AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider);
        }

        /// <summary>
        /// Refreshed the ui controls on the main ribbon
        /// </summary>
        public void EnableAndDisplayUiControls(ExcelApp.Workbook wb)
        {
            try
            {
                // When the active workbook's name contains mscoree, the ribbon and panes are left
                // untouched.
                if (ThisApplication.ActiveWorkbook != null && ThisApplication.ActiveWorkbook.Name.ToLower().Contains("mscoree"))
                {
                    return;
                }
                // CheckForOptions must run first because it sets EnableOptions, which EnableAll
                // reads on the next line.
                CheckForOptions();
                // EnableAll receives whether wb is an add-in document and the options flag. Its
                // second argument is always false here.
                ToolbarRibbon.EnableAll(AddInHelpers.IsAfDoc(wb), false, EnableOptions);
                ShowHideNotificationTaskPane(wb);
            }
#pragma warning disable 168
            catch (Exception exception)
#pragma warning restore 168
            {

            }
        }
        
        /// <summary>
        /// Confirms the login.
        /// </summary>
        /// <param name="forceLogin">if set to <c>true</c> [force login].</param>
        public bool ConfirmLogin(bool forceLogin)
        {
            return AddInHelpers.ConfirmLogin(forceLogin, ThisApplication);
        }

        

        /// <summary>
        /// Selects the and inserts work paper.
        /// </summary>
        public void SelectAndInsertWorkpaper()
        {
            // Binder info must load and be cached before the browser dialog can be scoped to the
            // engagement binder.
            if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
            {
                return;
            }
            if (_officeDataProvider.TargetBinderInfo == null)
            {
                return;
            }
            var engagementBinder = new EngagementBinder
            {
                Id = _officeDataProvider.TargetBinderInfo.EngagementBinderId
            };

            ExcelApp.Range curRange = ThisApplication.Selection;
            var curName = GetName(curRange);
            Workpaper curWp = null;
            // A selection already linked to a workpaper preselects that workpaper in the dialog.
            // Substring(39) skips "AF_WP_" (6 characters), the 32-digit GUID and one underscore;
            // for AF_WP_<32 hex>_57 it yields 57.
            if (curName.StartsWith("AF_WP_"))
            {
                var id = Convert.ToInt32(curName.Substring(39));
                curWp = _officeDataProvider.LoadWorkpaper(id);
            }
            var dialog = new SelectWorkPapersDialog(engagementBinder, curWp, _officeDataProvider);
            dialog.ShowDialog();
            // OK with a workpaper links the selection. OK with none unlinks and clears it. Any
            // other result changes nothing.
            if (dialog.DialogResult == DialogResult.OK && dialog.SelectedWorkpaper != null)
            {
                var selectedWp = dialog.SelectedWorkpaper;
                // A fresh GUID keeps each link name unique in the workbook, even when several
                // cells point at the same workpaper ID.
                var guidID = Guid.NewGuid().ToString("N");
                curName = string.Format("AF_WP_{0}_{1}", guidID, selectedWp.Id);
                try
                {
                    // An existing name on the range is renamed in place, and a range with no name
                    // gets a new one. If reading or renaming throws, the new name is assigned
                    // directly.
                    if (curRange.Name != null)
                    {
                        var fadName = curRange.Name as ExcelApp.Name;
                        if (fadName != null && !string.IsNullOrEmpty(fadName.Name))
                        {
                            fadName.Name = curName;
                        }
                    }
                    else
                    {
                        curRange.Name = curName;
                    }
                }
#pragma warning disable 168
                catch (Exception e)
                {
                    curRange.Name = curName;
                }
#pragma warning restore 168
                // The cell shows the workpaper reference. The hyperlink uses an empty address and
                // the link name as its sub-address, so clicking the cell raises the
                // follow-hyperlink handler.
                curRange.Value2 = selectedWp.Reference;
                ((dynamic)ThisApplication.ActiveSheet).Hyperlinks.Add(curRange, "", curName);

            }
            else if (dialog.DialogResult == DialogResult.OK && dialog.SelectedWorkpaper == null)
            {
                try
                {
                    // Unlinking deletes the workbook name; failing to find or delete it is
                    // ignored. The range is cleared in any case, values and formats included.
                    if (curRange.Name as ExcelApp.Name != null)
                    {
                        var fadName = curRange.Name as ExcelApp.Name;
                        if (!string.IsNullOrEmpty(fadName.Name))
                        {
                            ThisApplication.ActiveWorkbook.Names.Item(fadName.Name).Delete();
                        }
                    }
                }
#pragma warning disable 168
                catch (Exception e)
                {
                }
#pragma warning restore 168
                curRange.Clear();
            }
        }

        /// <summary>
        /// Determines whether [is userdefined type] [the specified config].
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns><c>true</c> if [is userdefined type] [the specified config]; otherwise, <c>false</c>.</returns>
        public bool IsUserdefinedType(TrialBalanceGridConfig config)
        {
            // Returns true when at least one detail column has the UserDefined type. An empty
            // Details list gives false.
            var isUserDefined = false;
            foreach (var configDetail in config.Details)
            {
                var description = new StringBuilder();
                var colType = configDetail.ColumnType;

                if (colType == TbFieldType.UserDefined)
                {
                    isUserDefined = true;
                }
            }
            return isUserDefined;
        }

        /// <summary>
        /// Handles the notes option on the excel ribbon
        /// </summary>
        /// <param name="binder">The binder.</param>
        private void HandleNotesExcel(EngagementBinder binder, ExcelApp.Name customExcelNamedRange)
        {
            try
            {
                // The dialog opens with the saved notes options; nothing is saved unless the user
                // confirms with OK.
                var reportOptions = _officeDataProvider.GetNotesReportOptions();
                var dialog =
                    new NotesReportOptionsDialog(
                        binder,
                        reportOptions,
                        _officeDataProvider);
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    // Validation errors are shown, and the method returns before anything is saved
                    // or redrawn.
                    if (dialog.Options.HasErrors)
                    {
                        System.Windows.MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                        return;
                    }
                    // The progress bar is parented to Excel's main window by wrapping
                    // Application.Hwnd in a NativeWindow.
                    var win = new NativeWindow();
                    win.AssignHandle(new IntPtr(Application.Hwnd));
                    ProgressBarService.NativeWindow = win;
                    ProgressBarService.Start();
                    // Options are saved before RefreshNamedRange pulls report data from the
                    // provider, and only the range passed in is refreshed.
                    _officeDataProvider.SaveNotesReportOptions(dialog.Options as NotesReportOptions);
                    RefreshNamedRange(customExcelNamedRange, true);
                    ProgressBarService.Stop();
                }
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {
                // Any failure stops the progress bar and is logged. The user sees no error dialog.
                ProgressBarService.Stop();
                OfficeLogger.Log("HandleNotesExcel " + e.ToString());
            }
        }

        /// <summary>
        /// Handles the divisional trial balance report option on the excel ribbon
        /// </summary>
        /// <param name="binder">The binder.</param>
        private void HandleTbDivisionalExcel(EngagementBinder binder, ExcelApp.Name customExcelNamedRange)
        {
            try
            {
                // Same flow as the notes handler: edit the options, save them, then refresh the
                // single named range passed in, with the progress bar around the save and the
                // refresh.
                var reportOptions = _officeDataProvider.GetTbDivisionalReportOptions();
                var dialog =
                    new TrialBalanceDivisionalReportOptionsDialog(binder, reportOptions, _officeDataProvider);
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    if (dialog.Options.HasErrors)
                    {
                        System.Windows.MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                        return;
                    }
                    var win = new NativeWindow();
                    win.AssignHandle(new IntPtr(Application.Hwnd));
                    ProgressBarService.NativeWindow = win;
                    ProgressBarService.Start();
                    _officeDataProvider.SaveTrialBalanceDivisionalReportOptions(
                        dialog.Options as TrialBalanceDivisionalReportOptions);
                    RefreshNamedRange(customExcelNamedRange, true);
                    ProgressBarService.Stop();
                }
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {
                ProgressBarService.Stop();
                OfficeLogger.Log("HandleTbDivisionalExcel " + e.ToString());
            }
        }

        /// <summary>
        /// Handles the journal entry report option on the excel ribbon
        /// </summary>
        /// <param name="binder">The binder.</param>
        private void HandleJeExcel(EngagementBinder binder, ExcelApp.Name customExcelNamedRange)
        {
            try
            {
                // Journal entry options follow the same flow: OK saves them and refreshes only the
                // range passed in; an error list stops before saving.
                var reportOptions = _officeDataProvider.GetJeReportOptions();
                var dialog =
                    new JournalEntryReportOptionsDialog(binder, reportOptions, _officeDataProvider);
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    if (dialog.Options.HasErrors)
                    {
                        System.Windows.MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK,
                                        MessageBoxImage.Error);
                        return;
                    }
                    var win = new NativeWindow();
                    win.AssignHandle(new IntPtr(Application.Hwnd));
                    ProgressBarService.NativeWindow = win;
                    ProgressBarService.Start();
                    _officeDataProvider.SaveJeReportOptions(dialog.Options as JournalEntryReportOptions);
                    RefreshNamedRange(customExcelNamedRange, true);
                    ProgressBarService.Stop();
                }
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {
                ProgressBarService.Stop();
                OfficeLogger.Log("HandleJeExcel " + e.ToString());
            }
        }

        /// <summary>
        /// Returns the first composite formula in cell order. Cells with empty formulas are
        /// skipped, and a selection with no composite formula gives an empty string.
        /// </summary>
        private static string GetFormulaFromSelection(ExcelApp.Range selection)
        {
            foreach (
                ExcelApp.Range cell in selection.Cells)
            {
                if (!string.IsNullOrEmpty(cell.Formula.ToString()))
                {
                    if (ExcelFormulaBuilder.IsCompositeFormula(cell.Formula))
                    {
                        return cell.Formula;
                    }
                }
            }
            return string.Empty;
        }       
        private void ShowHideNotificationTaskPane(ExcelApp.Workbook wb)
        {
            // A pane that is already visible stays shown. Otherwise it appears only for an add-in
            // document whose full name is not in the dismissed list.
            if(_notificationTaskPane.Visible)
            {
                return;
            }
            _notificationTaskPane.Visible = !AlreadyNotifiedOutOfDateForWorkbook(wb) && AddInHelpers.IsAfDoc(wb);
        }
        private bool AlreadyNotifiedOutOfDateForWorkbook(ExcelApp.Workbook wb)
        {
            return _notificationPaneClosed.Contains(wb.FullName);
        }

        private void CreateNotificationPane()
        {
            // The control starts hidden, and its refresh event runs a full Refresh. The pane docks
            // at the top, 50 high, or 67 when Excel reports version 16.0.
            var control = new NotificationTaskPane
            {
                Visible = false
            };
            control.OnRefresh += OnNotificationPaneRefresh;
            _notificationTaskPane = CustomTaskPanes.Add(control, "GarneBex");
            _notificationTaskPane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionTop;
            _notificationTaskPane.Height = 50;
            if(ThisApplication.Version == "16.0")
            {
                _notificationTaskPane.Height = 67;
            }
        }
        private void ShowVariablePane()
        {
            // A pane that exists but is hidden is shown again with the active cell's formula
            // loaded. In every other case a new container control and task pane are built.
            if (_variablePane != null && !_variablePane.Visible)
            {
                _variablePane.Visible = true;
                _formulaPaneContainerControl.EditingMultipleFormulas = false;
                _formulaPaneContainerControl.FormulaText = ThisApplication.ActiveCell.Formula;
                return;
            }
            {
                _formulaPaneContainerControl = new FormulaPaneContainerControl { EditingMultipleFormulas = false };
                _formulaPaneContainerControl.FormulaText = ThisApplication.ActiveCell.Formula;
                _formulaPaneContainerControl.DataProvider = _officeDataProvider;
                _formulaPaneContainerControl.Dock = DockStyle.Fill;
                // Insert variable writes the pane's formula into the active cell through
                // FormulaPaneOnInsertVariable.
                _formulaPaneContainerControl.OnInsertVariable += FormulaPaneOnInsertVariable;
                _formulaPaneContainerControl.CurrentFormula = new OfficeFormulaSummary();
                _formulaPaneContainerControl.CurrentFormula.IsExcelAddIn = true;
            }
            // The pane gets its size while floating and is then docked to the right and widened to
            // 500, so it has both a floating size and a docked width.
            _variablePane = CustomTaskPanes.Add(_formulaPaneContainerControl, "Engagement Link");
            _variablePane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionFloating;
            _variablePane.Width = 418;
            _variablePane.Height = 418;
            _variablePane.DockPosition = Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight;
            _variablePane.Width = 500;
            _variablePane.Visible = true;
            _variablePane.Control.BackColor = Color.White;			
        }
        private bool LoadFormulaResults()
        {
            var progressBarLoaded = false;
            // The results cache is cleared first, so every formula in the workbook is resolved
            // again.
            _officeDataProvider.ClearFormulaResultsCache();
            var uniqueFormulas = GetAllSheetFormulas();
            if (uniqueFormulas.Count() > 0)
            {
                // A progress bar starts only above 100 distinct formulas: 150 formulas return
                // true, 40 return false. The flag is set before Start, so it stays true even if
                // Start throws.
                var loadProgress = uniqueFormulas.Count() > 100;
                if (loadProgress)
                {
                    try
                    {
                        progressBarLoaded = true;
                        var win = new NativeWindow();
                        win.AssignHandle(new IntPtr(Application.Hwnd));
                        ProgressBarService.NativeWindow = win;
                        ProgressBarService.Start();
                    }
#pragma warning disable 168
                    catch (Exception e)
#pragma warning restore 168
                    {
                    }
                }
                // All distinct formula texts are sent in one ResolveFormulas call.
                _officeDataProvider.ResolveFormulas(uniqueFormulas, false, true);
            }
            return progressBarLoaded;
        }

        private Collection<string> GetAllSheetFormulas()
        {
            // Collects every distinct formula text from all sheets of the active workbook in
            // first-seen order. Collection.Contains makes the duplicate check a linear scan for
            // each item.
            var uniqueFormulas = new Collection<string>();
            foreach (ExcelApp.Worksheet sheet in ThisApplication.ActiveWorkbook.Sheets)
            {
                var containsFormulas = AddInHelpers.GetSpecialCellContent(sheet);
                foreach (var form in containsFormulas)
                {
                    if (!uniqueFormulas.Contains(form))
                    {
                        uniqueFormulas.Add(form);
                    }
                }
            }
            return uniqueFormulas;
        }

        /// <summary>
        /// Makes sure the udf is loaded.
        /// </summary>
        private static void VerifyUdfLoaded()
        {
            if(ThisApplication == null || ThisApplication.AddIns == null)
            {
                return;
            }
            // Switching Installed off and then on reloads the matching add-in. Only the first
            // add-in with that title is touched.
            foreach (ExcelApp.AddIn addin in ThisApplication.AddIns)
            {
                if (addin.Title == "GarneBex.ExcelAutomation.ExcelFns")
                {
                    addin.Installed = false;
                    addin.Installed = true;
                    break;
                }
            }
        }

        private void ResolveAllSheetFormulas(ExcelApp.Worksheet worksheet)
        {
        }
        /// <summary>
        /// Used to ctl workbooks from being opened.
        /// </summary>
        /// <param name="wb">The wb.</param>
        private static void CloseMscoreeDll(ExcelApp.Workbook wb)
        {
            try
            {
                // The name test is case-insensitive. Any error while reading the name or closing
                // the workbook is ignored.
                if (wb.Name.ToLower().Contains("mscoree.dll"))
                {
                    wb.Close();
                }
            }
            catch { }
        }


       
        private void MoveComments(ExcelApp.Name namedRange, ExcelApp.Worksheet currentSheet, DataTable reportTable)
        {
            try
            {
                // Worked example: a named range A5:D14 (10 rows) gives start 15, and a used range
                // of rows 1 to 30 gives dataUseStart 31. A 12-row report needs rows 5 to 17, so
                // rows 15 to 31 are cut to row 5 + 12 + 1 = 18.
                var curRow = namedRange.RefersToRange.Row;
                var oldNamedRange = currentSheet.Range[namedRange];
                var start = oldNamedRange.Row + oldNamedRange.Rows.Count;
                var startRowRange = currentSheet.Range[string.Format("A{0}", start), Missing.Value].EntireRow;
                var dataUseRange = currentSheet.UsedRange;
                var dataUseStart = dataUseRange.Row + dataUseRange.Rows.Count;
                // Nothing below the named range lies within the used range, so there is nothing to
                // move.
                if (dataUseStart < start)
                {
                    return;
                }
                // The old range holds data rows plus a header. A 9-row report against a 10-row
                // range keeps the same extent, so the content below stays where it is.
                if (reportTable.Rows.Count + 1 == oldNamedRange.Rows.Count)
                {
                    return;
                }
                var newRowStart = currentSheet.Range[string.Format("A{0}", dataUseStart), Missing.Value].EntireRow;
                var sourceRange = currentSheet.Range[startRowRange, newRowStart];
                // The target row is the first row after the header and the new data rows. A
                // smaller report moves the content up; for example, 7 rows send it to row 13.
                var newRowIndex = curRow + reportTable.Rows.Count + 1;
                var destRange = currentSheet.Range[string.Format("A{0}", newRowIndex), Missing.Value];
                // Alerts are turned off so the cut does not stop on Excel confirmation prompts,
                // and the old setting is restored afterwards, even if an exception is thrown.
                var tempDisplayAlerts = ThisApplication.DisplayAlerts;
                ThisApplication.DisplayAlerts = false;
                try
                {
                    // MergeCells reads as DBNull when the range is partly merged, and that counts
                    // as merged here. After the cut the same range is read again, and the flag is
                    // raised if it no longer reports merged cells.
                    var wasMergedCell = sourceRange.MergeCells == DBNull.Value || ((bool)sourceRange.MergeCells);
                    sourceRange.Cut(destRange);
                    if (wasMergedCell)
                    {
                        var stillMerged = sourceRange.MergeCells == DBNull.Value || ((bool)sourceRange.MergeCells);
                        if (!stillMerged)
                        {
                            this._hasMergedCellsUmerged = true;
                        }
                    }
                }
                finally
                {
                    ThisApplication.DisplayAlerts = tempDisplayAlerts;
                }
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {
                // Any failure is logged, and the refresh continues without moving the content.
                OfficeLogger.Log("Copy comments " + e.ToString());
            }
        }
        
        private void RefreshNamedRange(ExcelApp.Name namedRange, bool addUserDefinedData = false, System.Data.DataTable reportTable = null)
        {
            var currentSheet = namedRange.RefersToRange.Worksheet;
            // Tickmark images from the previous fill are deleted across the whole sheet before the
            // range is rebuilt, because FillNamedRange adds new ones.
            RemoveTickmarksColumnData(currentSheet);
            var tableName = namedRange.Name;
            if (reportTable == null)
            {
                // Without a supplied table, the provider's single report payload is used, and the
                // table takes the workbook name.
                reportTable = GetReportDataTable(tableName);
            }
            // A table with no rows stops here before anything is cleared, so the existing range
            // stays as it was.
            if(reportTable != null && reportTable.Rows.Count == 0)
            {
                return;
            }
            var customHelper = new CustomExcelHelper(_officeDataProvider);
            customHelper.ThisApplication = ThisApplication;
            customHelper.OriginalNamedRange = OriginalNamedRange;
            // User-defined column information is read before the clear. Item1 of the result
            // decides later whether that data is restored.
            var result = customHelper.GetUserDefinedColumnInformation(namedRange.RefersToRange, namedRange.RefersToRange.Worksheet);
            try
            {
                // If clearing throws, the sheet is unprotected without a password argument and its
                // columns are unlocked so the fill can write. The clear is not retried.
                namedRange.RefersToRange.Clear();
            }
#pragma warning disable 168
            catch (Exception rangeException)
#pragma warning restore 168
            {
                //check to see if sheet is protected
                try
                {
                    currentSheet.Unprotect(Missing.Value);
                    currentSheet.Columns.Locked = false;
                }
#pragma warning disable 168
                catch (Exception sheetException)
#pragma warning restore 168
                {

                }
            }
            FillNamedRange(namedRange, tableName, currentSheet, reportTable);
            // When HasHiddenSystemTypeColumnForUserDefined returns false for the new range, only
            // the last header width is adjusted and the user-defined restore is skipped.
            if (!customHelper.HasHiddenSystemTypeColumnForUserDefined(namedRange.RefersToRange))
            {
                customHelper.UpdateLastHeaderWidthIfNeeded(namedRange.RefersToRange);
                CollectGarbage();
                return;
            }
            // User-defined columns found before the clear are restored using the caller's
            // addUserDefinedData flag. Otherwise they are read again from the new fill and
            // restored without the extra data.
            if (result.Item1)
            {
                customHelper.AddUserDefinedColumnInformation(namedRange.RefersToRange, currentSheet, addUserDefinedData);
                customHelper.RemoveUnaccountedUserDefinedShapes(currentSheet);
                customHelper.HideUserDefinedColumn(currentSheet);
                customHelper.ClearUserdefinedGuidIndex();
            }
            else
            {
                result = customHelper.GetUserDefinedColumnInformation(namedRange.RefersToRange,
                                                                      namedRange.RefersToRange.Worksheet);
                if (result.Item1)
                {
                    customHelper.AddUserDefinedColumnInformation(namedRange.RefersToRange, currentSheet, false);
                    customHelper.RemoveUnaccountedUserDefinedShapes(currentSheet);
                    customHelper.HideUserDefinedColumn(currentSheet);
                    customHelper.ClearUserdefinedGuidIndex();
                }
            }
            // A collection runs after each range so the table and interop objects created during
            // the refresh can be freed.
            CollectGarbage();
        }

        private void FillNamedRange(ExcelApp.Name namedRange, string tableName, ExcelApp.Worksheet currentSheet, DataTable reportTable)
        {
            var curRow = namedRange.RefersToRange.Row;
            var curCol = namedRange.RefersToRange.Column;
            // A VSTO host control registered under the table's name is removed before the range is
            // redefined under that name.
            ClearControlsWithName(namedRange.Name, namedRange.RefersToRange.Worksheet);
            var excelSheet = ((dynamic)Globals.Factory).GetVstoObject(currentSheet);

            // Screen updating stays off during both the move and the cell-by-cell copy.
            Application.ScreenUpdating = false;
            try
            {
                if (reportTable != null)
                {
                    // Content below the range is shifted to fit the new row count before any cell
                    // is written.
                    MoveComments(namedRange, currentSheet, reportTable);
                }
            
                foreach(DataColumn column in reportTable.Columns)
                {
                    // Underscores in column names become spaces, and the headers are written with
                    // those names.
                    column.ColumnName = column.ColumnName.Replace("_", " ");
                }
                // The report is rendered into an in-memory ClosedXML sheet starting at row 1. That
                // sheet supplies the values, bold, underline and number formats. Data row r of the
                // table sits at staging row r + 1, under the header.
                using (var workbook = new XLWorkbook())
                        {
                            var worksheet = workbook.Worksheets.Add("Report");
                            int reportTableDataRow;
                            ExcelTableGenerator.GenerateTableData(reportTable, worksheet, 1, null, out reportTableDataRow);
                            // RwTp, FmtMask and the workpaper ID column are removed only after
                            // generation, so the generator can still read them while the sheet
                            // never shows them.
                            if (reportTable.Columns.Contains("RwTp"))
                            {
                                reportTable.Columns.Remove("RwTp");
                            }
                            if (reportTable.Columns.Contains("FmtMask"))
                            {
                                reportTable.Columns.Remove("FmtMask");
                            }
                            if(reportTable.Columns.Contains(WorkpaperIDColumn))
                            {
                                reportTable.Columns.Remove(WorkpaperIDColumn);
                            }
                            for(var i = 0; i < reportTable.Columns.Count; i++)
                            {
                                    Microsoft.Office.Interop.Excel.Range curRange = currentSheet.Cells[curRow, curCol + i];
                                    // Headers are written as text with the @ format, so a
                                    // numeric-looking column name is not converted.
                                    curRange.NumberFormat = "@";
                                    curRange.Value = reportTable.Columns[i].ColumnName;
                                    curRange.Font.Bold = true;
                                    curRange.Borders[(ExcelApp.XlBordersIndex)ExcelApp.Constants.xlBottom].LineStyle = ExcelApp.XlLineStyle.xlContinuous;
                                    curRange.WrapText = true;
                            }
                            for (var rowIncr = 1; rowIncr <= reportTable.Rows.Count; rowIncr++)
                            {
                                for (var colIncr = 0; colIncr < reportTable.Columns.Count; colIncr++)
                                {
                                    var worksheetCell = worksheet.Cell(rowIncr + 1, colIncr + 1);
                                    ExcelApp.Range curRange = currentSheet.Cells[curRow + rowIncr, curCol + colIncr];
                                    // The Tickmark column shows an image instead of a value. The
                                    // tickmark collection is fetched from the provider for every
                                    // such cell.
                                    if (reportTable.Columns[colIncr].ColumnName == Tickmark)
                                    {
                                        var tickmarks = this._officeDataProvider.GetTickmarksCollection();
                                        AddTickmarks(currentSheet, reportTable, rowIncr, colIncr, curRange, tickmarks);
                                    }
                                    else
                                    {
                                        curRange.Font.Bold = worksheetCell.Style.Font.Bold;
                                        var columnType = reportTable.Columns[colIncr].DataType;
                                        // Numeric and object columns, plus $ Change and % Change,
                                        // take a format derived from the staged cell. Other string
                                        // columns get General, except System Type, Account,
                                        // Description and Code, which stay as text so values such
                                        // as 0101 keep their leading zero.
                                        if(columnType == typeof(double) || columnType == typeof(object) || columnType == typeof(decimal) || reportTable.Columns[colIncr].ColumnName == DollarVarianceColumn
                                            || reportTable.Columns[colIncr].ColumnName == PercentageVarianceColumn)
                                        {
                                            curRange.NumberFormat = GetNumberFormatFromClosedXmlFormat(worksheetCell.Style.NumberFormat.ToString());
                                        }                                    
                                        else if(reportTable.Columns[colIncr].ColumnName != "System Type"
                                            && reportTable.Columns[colIncr].ColumnName != "Account"
                                                && reportTable.Columns[colIncr].ColumnName != "Description"
                                                && reportTable.Columns[colIncr].ColumnName != "Code"
                                            && columnType == typeof(string))
                                        {
                                            curRange.NumberFormat = "General";
                                        }
                                        else
                                        {
                                            curRange.NumberFormat = "@";
                                        }
                                        curRange.Value = worksheetCell.Value;
                                        // The underline style is copied for every table except
                                        // those whose name marks them as chart-of-accounts tables.
                                        if(!reportTable.TableName.Contains(CoATableName))
                                        {
                                            switch(worksheetCell.Style.Font.Underline)
                                            {
                                                case XLFontUnderlineValues.Double:
                                                    curRange.Font.Underline = ExcelApp.XlUnderlineStyle.xlUnderlineStyleDouble;
                                                    break;
                                                case XLFontUnderlineValues.Single:
                                                    curRange.Font.Underline = ExcelApp.XlUnderlineStyle.xlUnderlineStyleSingle;
                                                    break;
                                                case XLFontUnderlineValues.DoubleAccounting:
                                                    curRange.Font.Underline = ExcelApp.XlUnderlineStyle.xlUnderlineStyleDoubleAccounting;
                                                    break;
                                                case XLFontUnderlineValues.SingleAccounting:
                                                    curRange.Font.Underline = ExcelApp.XlUnderlineStyle.xlUnderlineStyleSingleAccounting;
                                                    break;
                                                case XLFontUnderlineValues.None:
                                                    curRange.Font.Underline = ExcelApp.XlUnderlineStyle.xlUnderlineStyleNone;
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                            // The workbook name is redefined over the header plus the data rows.
                            // Starting at B5 with 3 columns and 10 rows, it covers B5:D15.
                            ExcelApp.Range appRange = excelSheet.Range[excelSheet.Cells[curRow, curCol], excelSheet.Cells[curRow + reportTable.Rows.Count, (curCol + reportTable.Columns.Count) - 1]];
                            ThisApplication.ActiveWorkbook.Names.Add(tableName, appRange, Missing.Value, Missing.Value, Missing.Value,
                                                                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                }
            }
            finally
            {
                // Screen updating is turned back on even if the fill throws.
                Application.ScreenUpdating = true;
            }
        }

        private static void AddTickmarks(ExcelApp.Worksheet currentSheet, DataTable reportTable, int row, int col, ExcelApp.Range curRange, Collection<Tickmark> tickmarks)
        {
            // The row index is 1-based here, so row 1 reads table row 0. A non-empty value is
            // blanked and replaced by the image for its key; an unknown key leaves the cell blank.
            if (reportTable.Rows[row - 1].ItemArray[col].ToString() != "")
            {
                curRange.Value = "";
                var detailedCode = GetTickmarkDescription(reportTable.Rows[row - 1].ItemArray[col].ToString(), tickmarks);
                if (detailedCode != null)
                {
                    AfExcelRibbon.AddImageToRange(currentSheet, curRange, detailedCode, FileName);
                }
            }
        }

        private static void RemoveTickmarksColumnData(ExcelApp.Worksheet currentSheet)
        {
            var shapeCount = currentSheet.Shapes.Count;
            // After a deletion both the count and the index step back, so the shape that moved
            // into slot i is checked next. With shapes A, T, T and T matching, slot 2 is deleted
            // twice and the loop ends.
            for (var i = 1; i <= shapeCount; i++)
            {
                var altText = currentSheet.Shapes.Item(i).AlternativeText;
                if (altText == FileName)
                {
                    currentSheet.Shapes.Item(i).Delete();
                    shapeCount--;
                    i--;                    
                }
            }
        }

        private static string GetNumberFormatFromClosedXmlFormat(string numberFormat)
        {
            // Worked example: "#,##0.00" has no hyphen, so LastIndexOf gives -1, which is not
            // equal to 7, and the accounting format is returned. "#,##0.00-" ends in its hyphen
            // and returns empty, as does "0.00", which lacks "#,##".
            var index = numberFormat.LastIndexOf('-');
            if(index != numberFormat.Length - 1 && numberFormat.Contains("#,##"))
            {
                return "_(* #,##0.00_);_(* (#,##0.00);_(* 0.00_);_(@_)";
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the tickmark description.
        /// </summary>
        /// <param name="colvalue">The colvalue.</param>
        /// <param name="tickmarks">The tickmarks.</param>
        /// <returns>System.Byte[].</returns>
        private static byte[] GetTickmarkDescription(object colvalue, Collection<Tickmark> tickmarks)
        {
            int tickmarkKey;
            var tickmarkKeyString = Convert.ToString(colvalue);
            // A value that is not an integer becomes key 0. Key 0 never matches, so "7" returns
            // the image of the first tickmark keyed 7, while "abc" or "0" return null.
            var result = int.TryParse(tickmarkKeyString, out tickmarkKey);
            if (!result)
            {
                tickmarkKey = 0;
            }
            if(tickmarks == null || tickmarks.Count == 0)
            {
                // A null or empty collection returns null before any lookup.
                return null;
            }
            var detailedCode = tickmarks.FirstOrDefault(t => t.TickmarkKey == tickmarkKey);
            if(detailedCode == null || detailedCode.TickmarkKey == 0)
            {
                return null;
            }
            byte[] detailedImage = null;
            if(detailedCode != null)
            {
                detailedImage = detailedCode.TickmarkImage;
            }
            return detailedImage;
        }
        /// <summary>
        /// Gets the report data table.
        /// </summary>
        /// <returns>System.Data.DataTable.</returns>
        private DataTable GetReportDataTable(string tableName)
        {
            var reportData = _officeDataProvider.GetReportData();
            if(string.IsNullOrEmpty(reportData))
            {
                // An empty payload gives a new table with no columns and no rows.
                // RefreshNamedRange then stops without clearing the range.
                return new DataTable();
            }
            var tableResult = new DataTable();
            // The report XML is read as UTF-8 bytes, so non-ASCII characters in the payload are
            // kept. DTD processing and external resolution are turned off for the
            // reader.
            var dataBytes = Encoding.UTF8.GetBytes(reportData);
            var memStream = new MemoryStream(dataBytes);
            var streamReader = new StreamReader(memStream);
            tableResult.ReadXml(XmlReader.Create(streamReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
            // The table takes the workbook name. FillNamedRange later tests this name for the
            // chart-of-accounts marker.
            tableResult.TableName = tableName;
            return tableResult;
        }

        private List<DataTable> GetReportDataTables()
        {
            var resultTables = new List<DataTable>();
            var reportData = _officeDataProvider.GetReportDatas();
            // Each payload becomes its own table, named by its XML. The report handlers match
            // those table names against worksheet names. A null list gives an empty list.
            if(reportData != null)
            {
                foreach(var data in reportData)
                {
                    var tableResult = new DataTable();
                    var dataBytes = Encoding.UTF8.GetBytes(data);
                    var memStream = new MemoryStream(dataBytes);
                    var streamReader = new StreamReader(memStream);
                    tableResult.ReadXml(XmlReader.Create(streamReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                    resultTables.Add(tableResult);
                }
            }
            return resultTables;
        }

        /// <summary>
        /// Clears the controls with name.
        /// </summary>
        /// <param name="controlName">Name of the control.</param>
        /// <param name="ws">The ws.</param>
        private static void ClearControlsWithName(string controlName, ExcelApp.Worksheet ws)
        {
            var excelSheet = ((dynamic)Globals.Factory).GetVstoObject(ws);
            // A failure while removing the control is ignored.
            if (excelSheet.Controls.Contains(controlName))
            {
                try
                {
                    excelSheet.Controls.Remove(controlName);
                }
#pragma warning disable 168
                catch (Exception e)
#pragma warning restore 168
                {
                }
            }
        }
        /// <summary>
        /// Removes the default values from formulas.
        /// </summary>
        private static void RemoveDefaultValuesFromFormulas()
        {
            foreach (ExcelApp.Worksheet sheet in ThisApplication.ActiveWorkbook.Sheets)
            {
                var rangeResult = AddInHelpers.GetSpecialCells(sheet);
                if (rangeResult != null)
                {
                    foreach (ExcelApp.Range range in rangeResult.Cells)
                    {
                        var rangeRawFormula = range.Formula.ToString();
                        // Only formulas that start with = and mention aftext or afamount (in any
                        // case), or contain a tilde, are examined.
                        if (rangeRawFormula.Length != 0 && rangeRawFormula[0] == '=')
                        {
                            if (rangeRawFormula.ToLower().Contains("aftext")
                                || rangeRawFormula.ToLower().Contains("afamount")
                                || rangeRawFormula.Contains("~"))
                            {
                                var defaultValue = ExcelFormulaBuilder.ParseFormulaForDefaultValue(rangeRawFormula);
                                if (!string.IsNullOrEmpty(defaultValue))
                                {
                                    // The parsed default value is removed together with its
                                    // surrounding tildes. Replace removes every occurrence, so if
                                    // the parser returns 0, every ~0~ in the formula is dropped.
                                    range.Formula = rangeRawFormula.Replace(string.Format("~{0}~", defaultValue), "");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Used internally to perform an update.
        /// </summary>
        private void RefreshInternal(bool progressBarLoaded)
        {
            if (_officeDataProvider.TargetBinderInfo == null)
            {
                return;
            }

            try
            {
                // A full recalculation runs after LoadFormulaResults has filled the results cache.
                // The other steps follow in order: progress bar unless already started, formula
                // pane, workpaper link cells, report ranges, then the notification pane is hidden
                // and the ribbon recomputed.
                ThisApplication.CalculateFull();
                SelectActiveCell();
                try
                {
                    if (!progressBarLoaded)
                    {
                        var win = new NativeWindow();
                        win.AssignHandle(new IntPtr(Application.Hwnd));
                        ProgressBarService.NativeWindow = win;
                        ProgressBarService.Start();
                    }
                }
#pragma warning disable 168
                catch (Exception e)
#pragma warning restore 168
                {
                }
                if (_formulaPaneContainerControl != null)
                {
                    _formulaPaneContainerControl.RefreshControls();
                }
                RefreshAllWpRanges();
                RefreshAllReportRanges();
                _notificationTaskPane.Visible = false;
                EnableAndDisplayUiControls(ThisApplication.ActiveWorkbook);
                try
                {
                    ProgressBarService.Stop();
                }
#pragma warning disable 168
                catch (Exception ex)
#pragma warning restore 168
                {
                }
            }
            catch (Exception ex)
            {
                // On failure the progress bar is stopped and the exception is rethrown for Refresh
                // to log.
                try
                {
                    ProgressBarService.Stop();
                }
#pragma warning disable 168
                catch (Exception e)
#pragma warning restore 168
                {
                }
                throw ex;
            }
        }

        private void CollectGarbage()
        {
            try
            {
                // A failure during collection is ignored.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
#pragma warning disable 168
            catch (Exception ex)
#pragma warning restore 168
            {
            }
        }

        private void ShowExcelOptions(ExcelApp.Name customExcelNamedRange, EngagementBinder binder)
        {
            var reportOptions = _officeDataProvider.GetBaseReportOptions();
            // The saved base options decide which dialog opens. Each branch recalculates and
            // reselects the active cell first and abandons the command if that throws. Any other
            // report type does nothing.
            switch (reportOptions.RptType)
            {
                case ReportType.TbSummary:
                    try
                    {
                        SelectActiveCell();
                        ThisApplication.CalculateFull();
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                        return;
                    }
                    // TbSummary opens the account grouping handler, which takes only the binder
                    // and not the named range.
                    HandleAcctGrpExcel(binder);
                    break;
                case ReportType.GstCodes:
                    try
                    {
                        ThisApplication.CalculateFull();
                        SelectActiveCell();
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                        return;
                    }
                    // GstCodes reports go to the tax code handler.
                    HandleTaxCodeExcel(binder, customExcelNamedRange);
                    break;
                case ReportType.ChartOfAccounts:
                    try
                    {
                        ThisApplication.CalculateFull();
                        SelectActiveCell();
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                        return;
                    }
                    HandleCoaExcel(binder, customExcelNamedRange);
                    break;
                case ReportType.JournalEntries:
                    try
                    {
                        ThisApplication.CalculateFull();
                        SelectActiveCell();
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                        return;
                    }
                    HandleJeExcel(binder, customExcelNamedRange);
                    break;
                case ReportType.TrialBalance:
                    try
                    {
                        ThisApplication.CalculateFull();
                        SelectActiveCell();
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                        return;
                    }
                    HandleTbExcel(binder, customExcelNamedRange);
                    break;
                case ReportType.Notes:
                    try
                    {
                        ThisApplication.CalculateFull();
                        SelectActiveCell();
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                        return;
                    }
                    HandleNotesExcel(binder, customExcelNamedRange);
                    break;
                case ReportType.TrialBalanceDivisional:
                    try
                    {
                        ThisApplication.CalculateFull();
                        SelectActiveCell();
                    }
#pragma warning disable 168
                    catch (Exception ex)
#pragma warning restore 168
                    {
                        return;
                    }
                    HandleTbDivisionalExcel(binder, customExcelNamedRange);
                    break;
            }
        }

        private void GenerateUserdefinedText(TrialBalanceGridConfig config)
        {
            foreach (var configDetail in config.Details)
            {
                var description = new StringBuilder();
                var colType = configDetail.ColumnType;

                if (colType == TbFieldType.UserDefined)
                {
                    // A label of Notes gives "User Defined (Notes)", and an empty label gives
                    // "User Defined". Only user-defined details are changed.
                    description.Append(string.IsNullOrEmpty(configDetail.UserDefinedColumnLabel)
                                           ? "User Defined"
                                           : string.Format("User Defined ({0})",
                                                           configDetail.UserDefinedColumnLabel));
                    configDetail.SetupViewColumnDescription = description.ToString();
                }
            }
        }
        private static void SelectActiveCell()
        {

            try
            {
                // Any failure to reselect the active cell is ignored.
                var curRange = ThisApplication.ActiveCell;
                curRange.Select();
            }
#pragma warning disable 168
            catch (Exception e)
#pragma warning restore 168
            {
            }

        }

        internal static void StartProcess(String input)
        {
            // Process.Start receives the URL string directly, which opens it through the shell's
            // default handler.
            Process.Start(input);
        }

        private void ClearWorkpaperRangeName(ExcelApp.Range range)
        {
            // The workbook name on the range is deleted first, then the range's values and formats
            // are cleared. A range without a Name object is still cleared.
            if (range.Name as ExcelApp.Name != null)
            {
                var rangeName = range.Name as ExcelApp.Name;
                if (!string.IsNullOrEmpty(rangeName.Name))
                {
                    ThisApplication.ActiveWorkbook.Names.Item(rangeName.Name).Delete();
                }
            }
            range.Clear();
        }
        #endregion

        #region VSTO generated code

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        private object missing;

        /// <summary>
        /// Called internally by the VSTO framework.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void Initialize()
        {
            base.Initialize();
            // The host Application is fetched and Globals set before cached data, controls and
            // components are initialised, so the later steps can reach both.
            this.Application = this.GetHostItem<Microsoft.Office.Interop.Excel.Application>(typeof(Microsoft.Office.Interop.Excel.Application), "Application");
            Globals.GarneBexAddIn = this;
            System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }

        /// <summary>
        /// Called internally by the VSTO framework.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override void FinishInitialization()
        {
            // InternalStartup attaches the Startup and Shutdown handlers before OnStartup raises
            // Startup.
            this.InternalStartup();
            this.OnStartup();
        }
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void InitializeDataBindings()
        {
            // BindToData runs between BeginInitialization and EndInitialization, so the task pane
            // and smart tag collections are in init mode while data is bound.
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }

        /// <summary>
        /// Called internally by the VSTO framework.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeCachedData()
        {
            // Cached data is filled only when a data host exists and reports its cache as
            // initialised.
            if (this.DataHost == null)
            {
                return;
            }

            if (((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).IsCacheInitialized)
            {
                ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).FillCachedData(this);
            }
        }

        /// <summary>
        /// Called internally by the Visual Studio design environment at design time.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeData()
        {
        }

        /// <summary>
        /// Called internally by the control data binging method after updating the control with
        /// the cached data.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void BindToData()
        {
        }

        /// <summary>
        /// Indicates that caching needs to start after the Fill operation of the data adapter.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void StartCaching(string MemberName)
        {
            ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).StartCaching(this, MemberName);
        }

        /// <summary>
        /// Stop caching the data.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).StopCaching(this, MemberName);
        }

        /// <summary>
        /// Check whether the control is cached in the data store.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).IsCached(this, MemberName);
        }

        /// <summary>
        /// Called internally by the Visual Studio design environment at design time.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void BeginInitialization()
        {
            this.BeginInit();
            // The add-in and both collections enter init mode together. EndInitialization leaves
            // it in reverse order.
            this.CustomTaskPanes.BeginInit();
            this.VstoSmartTags.BeginInit();
        }

        /// <summary>
        /// Called internally by the Visual Studio design environment at design time.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void EndInitialization()
        {
            this.VstoSmartTags.EndInit();
            this.CustomTaskPanes.EndInit();
            this.EndInit();
        }

        /// <summary>
        /// Called internally by the Visual Studio design environment at design time.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCode]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeControls()
        {
            // Creates the task pane and smart tag collections that CreateNotificationPane and
            // ShowVariablePane later add panes to.
            this.CustomTaskPanes = Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
            this.VstoSmartTags = Globals.Factory.CreateSmartTagCollection(null, null, "VstoSmartTags", "VstoSmartTags", this);
        }

        /// <summary>
        /// Called internally by the Visual Studio design environment at design time.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponents()
        {
        }

        /// <summary>
        /// Called internally by the control data bindging method indicates if the 
        /// control has to loaded from the data store.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return ((global::Microsoft.Office.Tools.ICachedDataProvider)(this.DataHost)).NeedsFill(this, MemberName);
        }
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        [System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void OnShutdown()
        {
            // Smart tags and task panes are disposed before the base shutdown runs.
            VstoSmartTags.Dispose();
            CustomTaskPanes.Dispose();
            base.OnShutdown();
        }
        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;

        internal Microsoft.Office.Tools.SmartTagCollection VstoSmartTags;
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
        internal Microsoft.Office.Interop.Excel.Application Application;
        #endregion
    }
}

/*
 * Implements the add-in's Excel behaviour. Handlers for workbook and sheet events keep the ribbon,
 * the notification pane and the Engagement Link formula pane in step with the active workbook, and
 * release workbook COM wrappers on open and close. A refresh resolves all add-in formulas through
 * the OfficeDataProvider, recalculates, rewrites AF_WP_ workpaper link cells from the server and
 * rebuilds every report named range. Each report-options dialog saves its options and then
 * refreshes the named ranges, from one table or, for divisional or fund-group binders with
 * multi-sheet options, from several tables matched to worksheets by name. Links open through the
 * shell only after StartProcess checks the URL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.ExcelAddIn;
using GarneBex.ExcelCommon.Services;
using GarneBex.ExcelCommon.Utility;
using GarneBex.Office.Services;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;
using GarneBex.Presenters.Web;
using GarneBex.Services.Reports;
using ClosedXML.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Tools.Ribbon;
using Application = Microsoft.Office.Interop.Excel.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using CustomTaskPane = Microsoft.Office.Tools.CustomTaskPane;
using DataTable = System.Data.DataTable;
using MessageBox = System.Windows.MessageBox;
using Name = Microsoft.Office.Interop.Excel.Name;
using NativeWindow = System.Windows.Forms.NativeWindow;
using UserControl = System.Windows.Controls.UserControl;
using Window = Microsoft.Office.Interop.Excel.Window;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;
using Worksheet = Microsoft.Office.Tools.Excel.Worksheet;

namespace GarneBex.ExcelAddIn
{
	public sealed partial class GarneBexAddIn
	{
		/// <summary>
		/// One provider instance is shared by every command and dialog and by the COM automation
		/// object.
		/// </summary>
		private OfficeDataProvider _officeDataProvider = new OfficeDataProvider();

		private CustomTaskPane _variablePane;

		private CustomTaskPane _notificationTaskPane;

		private FormulaPaneContainerControl _formulaPaneContainerControl;

		/// <summary>
		/// Workbook full names whose notification pane was hidden. A name in this list keeps the
		/// pane from reappearing for that workbook.
		/// </summary>
		private Collection<string> _notificationPaneClosed = new Collection<string>();

		private bool _isAddinSetUpChecked;

		/// <summary>
		/// Last workbook seen by the selection handler. Only a change of workbook triggers a ribbon
		/// refresh.
		/// </summary>
		private string _currentExcelFullName;

		/// <summary>
		/// Set when moving content below a report breaks merged cells. Refresh and
		/// EditCustomWorkpaper reset it and show the warning when it is set.
		/// </summary>
		private bool _hasMergedCellsUmerged;

		public string GetName(Microsoft.Office.Interop.Excel.Range range)
		{
			try
			{
				// If Name is not an Excel Name, the cast yields null and reading .Name throws. The
				// catch turns that, and any COM failure, into an empty string.
				if (range.Name != null)
				{
					Microsoft.Office.Interop.Excel.Name namedRange = range.Name as Microsoft.Office.Interop.Excel.Name;

					return namedRange.Name ?? string.Empty;
				}

				return string.Empty;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		private static void ThisApplicationWorkbookBeforeClose(Workbook wb, ref bool cancel)
		{
			if (wb == null)
			{
				return;
			}

			// Two collect-and-finalize passes run first, so wrappers that are already unreachable
			// are cleaned up before this workbook's wrapper is released.
			GC.Collect();
			GC.WaitForPendingFinalizers();

			GC.Collect();
			GC.WaitForPendingFinalizers();

			// FinalReleaseComObject drops every reference the add-in holds to this workbook
			// wrapper, so wb must not be used after this. Only a COM wrapper has any.
			if (Marshal.IsComObject(wb))
			{
				Marshal.FinalReleaseComObject(wb);
			}
		}

		private void ThisApplicationWindowActivate(Workbook wb, Window wn)
		{
			// Any mscoree.dll workbook is closed before the ribbon is recomputed.
			CloseMscoreeDll(wb);
			EnableAndDisplayUiControls(wb);
		}

		private void SuccessfulLoginCompleted(object sender, EventArgs e)
		{
			// The version check runs once per add-in instance. The server-side check follows only
			// when the client is not outdated.
			if (!_isAddinSetUpChecked)
			{
				bool addInIsOutDated = _officeDataProvider.IsAddInOutdated();

				if (!addInIsOutDated)
				{
					_officeDataProvider.IsAddInServerSideUpdated();
				}

				_isAddinSetUpChecked = true;
			}

			if (_officeDataProvider.TargetBinderInfo == null)
			{
				AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider);
			}

			// Only tickmarks load here. Default values are stripped later, inside
			// LoadFormulaResults.
			if (!ThisApplication.ActiveWorkbook.ReadOnly)
			{
				ToolbarRibbon.LoadTickmarks();
			}
		}

		private static void LogoutCompleted(object sender, EventArgs e)
		{
		}

		private void ThisApplicationSheetActivate(object sheet)
		{
			EnableAndDisplayUiControls(ThisApplication.ActiveWorkbook);
		}

		private void ThisApplicationSheetSelectionChange(object sheet, Microsoft.Office.Interop.Excel.Range range)
		{
			Microsoft.Office.Interop.Excel.Worksheet worksheet = sheet as Microsoft.Office.Interop.Excel.Worksheet;

			if (worksheet != null)
			{
				var workBook = worksheet.Parent as Workbook;

				// A ribbon refresh runs only when the selection moves into a different workbook.
				if (workBook != null && workBook.FullName != _currentExcelFullName)
				{
					_currentExcelFullName = workBook.FullName;

					EnableAndDisplayUiControls(workBook);
				}
			}

			if (_variablePane == null || !_variablePane.Visible)
			{
				return;
			}

			// One cell sends its formula, number format and font colour to the pane and turns off
			// multi-selection mode. An empty formula leaves the pane as it is.
			if (range.Count == 1)
			{
				_formulaPaneContainerControl.EditingMultipleFormulas = false;

				_formulaPaneContainerControl.MultiSelService = null;

				if (!string.IsNullOrEmpty(Convert.ToString(range.Formula)))
				{
					_formulaPaneContainerControl.SetFormula(range.Formula, range.NumberFormat, range.Font.Color.ToString());
				}
			}
			else
			{
				// The multi-cell path reads the application's Selection rather than the event
				// range, and a selection of 101 cells stops at the check below.
				Microsoft.Office.Interop.Excel.Range selection = ThisApplication.Selection as Microsoft.Office.Interop.Excel.Range;

				if (selection.Cells.Count > 100)
				{
					// Too many cells selected - skipping.
					return;
				}

				if (selection.Count > 1)
				{
					// None is the structure used when no binder info is loaded. Divisions are
					// passed only for divisional engagements.
					var engagementStructure = EngagementStructureType.None;

					List<Division> activeDivisions = null;

					if (_officeDataProvider.TargetBinderInfo != null)
					{
						engagementStructure = _officeDataProvider.TargetBinderInfo.EngagementStructure;
					}

					if (_officeDataProvider.TargetBinderInfo != null && _officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional)
					{
						activeDivisions = _officeDataProvider.TargetBinderInfo.ActiveDivisions;
					}

					ExcelMultiSelectionService excelMultiSelectionService = AddInHelpers.GetMultipleSelections(selection, engagementStructure, activeDivisions);

					if (excelMultiSelectionService == null)
					{
						return;
					}

					_formulaPaneContainerControl.EditingMultipleFormulas = false;

					_formulaPaneContainerControl.MultiSelService = excelMultiSelectionService;

					// A formula-type summary shows the first composite formula in the selection.
					// Otherwise a formula is built from the common summary.
					if (excelMultiSelectionService.CommonSummary.IsFormulaType)
					{
						_formulaPaneContainerControl.SetFormula(GetFormulaFromSelection(selection), null, null);
					}
					else
					{
						ExcelFormulaBuilder builder = new ExcelFormulaBuilder();

						_formulaPaneContainerControl.SetFormula(builder.BuildExcelFormula(excelMultiSelectionService.CommonSummary), null, null);
					}
				}
			}
		}

		private void ThisApplicationWorkbookActivate(Workbook wb)
		{
			try
			{
				CloseMscoreeDll(wb);

				EnableAndDisplayUiControls(wb);
			}
			catch (Exception ex)
			{
				// The failure is logged, then rethrown wrapped with the original as its inner
				// exception.
				OfficeLogger.Log("ThisApplicationWorkbookActivate" + ex);

				throw new InvalidOperationException("ThisApplicationWorkbookActivate error has occurred", ex);
			}
		}

		private void ThisApplicationWorkbookOpen(Workbook wb)
		{
			try
			{
				// The ribbon is set up before the formula scan, so a failed scan does not leave it
				// stale.
				EnableAndDisplayUiControls(wb);

				try
				{
					// Only add-in documents have their distinct formula texts cached on the
					// provider at open. A failure here is logged, and the open continues.
					if (AddInHelpers.IsAfDoc(wb))
					{
						_officeDataProvider.FormulNamesCache = GetAllSheetFormulas();
					}
				}
				catch (Exception ex)
				{
					OfficeLogger.Log("GetAllSheetFormulas" + ex);
				}

				// UnlistDataTables runs for every workbook that opens.
				AddInHelpers.UnlistDataTables(wb);
			}
			catch (Exception ex)
			{
				OfficeLogger.Log("ThisApplicationWorkbookOpen" + ex);

				throw new InvalidOperationException("ThisApplicationWorkbookOpen error has occurred", ex);
			}
			finally
			{
				// The workbook wrapper is released in the finally block whether the open succeeded
				// or not.
				if (wb != null)
				{
					GC.Collect();
					GC.WaitForPendingFinalizers();

					GC.Collect();
					GC.WaitForPendingFinalizers();

					if (Marshal.IsComObject(wb))
					{
						Marshal.FinalReleaseComObject(wb);
					}
				}
			}
		}

		private static void ThisAddInShutdown(object sender, EventArgs e)
		{
		}

		private void FormulaPaneOnInsertVariable(object sender, EventArgs e)
		{
			Microsoft.Office.Interop.Excel.Range excelRange = ThisApplication.ActiveCell;

			// The pane's formula text goes into the active cell first. The sign type chosen in the
			// pane's details control is then applied to that cell.
			excelRange.Formula = _formulaPaneContainerControl.FormulaText;

			ExcelUtility.UpdateSelectionFormula(excelRange, _formulaPaneContainerControl._detailsControl.CurrentFormula.SelectedSignType);
		}

		private void ThisApplicationWorkbookDeactivate(Workbook wb)
		{
			DisableAddIn(wb);
		}

		private void DisableAddIn(Workbook wb)
		{
			// Not an AF Excel Doc.
			if (!AddInHelpers.IsAfDoc(wb))
			{
				return;
			}

			EnableAndDisplayUiControls(wb);

			_notificationTaskPane.Visible = false;

			if (_variablePane != null)
			{
				_variablePane.Visible = false;
			}
		}

		protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
		{
			// Stored in ToolbarRibbon so login and UI updates can reach the ribbon later.
			ToolbarRibbon = new AfExcelRibbon();

			return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { ToolbarRibbon };
		}

		private void OnNotificationPaneRefresh(object sender, EventArgs e)
		{
			// The pane's refresh button runs the same Refresh as the ribbon command.
			Refresh();
		}

		private void NotificationTaskPane_VisibleChanged(object sender, EventArgs e)
		{
			// Hiding the pane records the active workbook once, and ShowHideNotificationTaskPane
			// checks this list.
			if (!_notificationPaneClosed.Contains(ThisApplication.ActiveWorkbook.FullName) && !_notificationTaskPane.Visible)
			{
				_notificationPaneClosed.Add(ThisApplication.ActiveWorkbook.FullName);
			}
		}

		private void ThisApplicationSheetFollowHyperlink(object sheet, Microsoft.Office.Interop.Excel.Hyperlink target)
		{
			// The hyperlink target is ignored. The workpaper ID comes from the name on the current
			// selection.
			Microsoft.Office.Interop.Excel.Range selectedRange = ThisApplication.Selection as Microsoft.Office.Interop.Excel.Range;

			string name = GetName(selectedRange);

			if (!name.StartsWith("AF_WP_"))
			{
				return;
			}

			if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
			{
				return;
			}

			// The name AF_WP_<guid>_42 splits into AF, WP, the GUID and 42, so index 3 holds the
			// ID. A non-numeric part there makes Convert.ToInt32 throw.
			int key = Convert.ToInt32(name.Split('_')[3]);

			Workpaper workpaper = _officeDataProvider.LoadWorkpaper(key);

			if (workpaper == null)
			{
				// A workpaper the server no longer returns has its link cleared from the cell.
				ClearWorkpaperRangeName(selectedRange);

				return;
			}

			if (workpaper.Type == WorkpaperType.Document)
			{
				// Documents open the workpaper page with the URL-encoded auth token in sess.
				StartProcess(new Uri($"{UrlBuilder.Instance.BaseWebsiteUrl}/ViewWorkpaper/{workpaper.Id}?sess={HttpUtility.UrlEncode(SecurityService.Instance.GetCurrAuthToken())}"));
			}
			else if (workpaper.Type == WorkpaperType.Placeholder)
			{
				PlaceholderDialog d = new PlaceholderDialog(_officeDataProvider.LoadPlaceholder(key));

				d.ShowDialog();
			}
			else if (workpaper.Type == WorkpaperType.Report)
			{
				// Reports open the report page. The URL carries the report ID, the binder ID and
				// the encoded token, and StartProcess decides whether it is launched.
				StartProcess(new Uri($"{UrlBuilder.Instance.BaseWebsiteUrl}/#/View/Report/{workpaper.ReportId}?reportType=0&binderId={workpaper.BinderId}&isReportExist=true&sess={HttpUtility.UrlEncode(SecurityService.Instance.GetCurrAuthToken())}"));
			}
		}

		#region VSTO generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InternalStartup()
		{
			// Runs from FinishInitialization, before Startup is raised, so both handlers are
			// attached in time.
			Startup += ThisAddInStartup;
			Shutdown += ThisAddInShutdown;
		}

		#endregion VSTO generated code

		protected override object RequestComAddInAutomationService()
		{
			// VSTO returns this object to COM clients asking for the add-in's automation object,
			// so they share the provider the add-in uses.
			return _officeDataProvider;
		}

		public void Login()
		{
			AddInHelpers.Login(ThisApplication, _officeDataProvider);
		}

		public void LogOut()
		{
			SecurityService.Instance.LogOut();
		}

		public void Refresh()
		{
			OfficeLogger.Log("Refresh Start: " + DateTime.Now);
			// The flag is cleared before any range moves, so the warning refers only to this
			// refresh.
			_hasMergedCellsUmerged = false;

			if (ThisApplication.ActiveSheet != null)
			{
				try
				{
					if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
					{
						// This return leaves Refresh entirely, skipping the end log and the
						// merged-cell warning.
						return;
					}

					var progressBarLoaded = false;

					if (_officeDataProvider.TargetBinderInfo != null)
					{
						// The returned flag tells RefreshInternal that a progress bar is already
						// showing.
						progressBarLoaded = LoadFormulaResults();
					}

					RefreshInternal(progressBarLoaded);
				}
				catch (Exception e)
				{
					// Exceptions rethrown by RefreshInternal end up here and are only logged.
					OfficeLogger.Log("Refresh " + e.ToString());
				}
			}

			if (_hasMergedCellsUmerged)
			{
				_officeDataProvider.ShowMergedCellWarning();
			}

			OfficeLogger.Log("Refresh End: " + DateTime.Now);
		}

		public void FormulaEx()
		{
			// The command toggles the pane: a visible pane is hidden, otherwise binder info must
			// load before the pane opens.
			if (_variablePane != null && _variablePane.Visible)
			{
				_variablePane.Visible = false;
			}
			else
			{
				// Load the EngagementLink structure for the engagement.
				if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
				{
					return;
				}

				// Show the Formula pane.
				ShowVariablePane();
			}
		}

		public void InsertSignoff()
		{
			if (ThisApplication.ActiveSheet != null)
			{
				// Load the EngagementLink structure for the engagement.
				if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
				{
					return;
				}

				Microsoft.Office.Interop.Excel.Range activeCell = ThisApplication.ActiveCell;

				if (activeCell == null)
				{
					return;
				}

				User currentUser = _officeDataProvider.LoadCurrentUser();

				// Initials are preferred over the display name, each followed by today's short
				// date. A user with neither leaves the cell alone.
				if (currentUser != null && !string.IsNullOrEmpty(currentUser.Initials))
				{
					activeCell.Value = string.Format("{0} {1}", currentUser.Initials, DateTime.Now.Date.ToShortDateString());
				}
				else if (currentUser != null && !string.IsNullOrEmpty(currentUser.DisplayName))
				{
					activeCell.Value = string.Format("{0} {1}", currentUser.DisplayName, DateTime.Now.Date.ToShortDateString());
				}
			}
		}

		public void InsertCheckmark()
		{
			AddInHelpers.InsertCheckmark(ThisApplication.ActiveCell);
		}

		// Load the Engagement Structure
		public bool LoadTargetBinderInfo()
		{
			return AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider);
		}

		public void EnableAndDisplayUiControls(Workbook wb)
		{
			try
			{
				// A workbook named like mscoree leaves the ribbon and panes unchanged.
				if (ThisApplication.ActiveWorkbook != null && ThisApplication.ActiveWorkbook.Name.ToLower().Contains("mscoree"))
				{
					return;
				}

				// CheckForOptions sets EnableOptions, which EnableAll reads, so it must run first.
				// EnableAll's second argument is always false here.
				CheckForOptions();

				ToolbarRibbon.EnableAll(AddInHelpers.IsAfDoc(wb), false, EnableOptions);

				ShowHideNotificationTaskPane(wb);
			}
			catch
			{
				// To keep running
			}
		}

		public bool ConfirmLogin(bool forceLogin)
		{
			return AddInHelpers.ConfirmLogin(forceLogin, ThisApplication);
		}

		// Show the Engagement Binder Browser
		public void SelectAndInsertWorkpaper()
		{
			if (!AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
			{
				return;
			}

			if (_officeDataProvider.TargetBinderInfo == null)
			{
				return;
			}

			EngagementBinder engagementBinder = new EngagementBinder { Id = _officeDataProvider.TargetBinderInfo.EngagementBinderId };

			Microsoft.Office.Interop.Excel.Range selectedRange = ThisApplication.Selection as Microsoft.Office.Interop.Excel.Range;

			string name = GetName(selectedRange);

			Workpaper currentExcelWorkpaper = null;

            if (name.StartsWith("AF_WP_"))
			{
				// Substring(39) skips "AF_WP_", the 32-digit GUID and an underscore, so
				// AF_WP_<guid>_57 gives 57. That workpaper is preselected in the dialog.
				int key = Convert.ToInt32(name.Substring(39));

				currentExcelWorkpaper = _officeDataProvider.LoadWorkpaper(key);
			}

			SelectWorkPapersDialog dlgBrowserWindow = new SelectWorkPapersDialog(engagementBinder, currentExcelWorkpaper, _officeDataProvider);

			dlgBrowserWindow.ShowDialog();

			if (dlgBrowserWindow.DialogResult == DialogResult.OK && dlgBrowserWindow.SelectedWorkpaper != null)
			{
				Workpaper selectedWorkpaper = dlgBrowserWindow.SelectedWorkpaper;

				// A new GUID keeps the workbook name unique even when the same workpaper is linked
				// more than once.
				string key = Guid.NewGuid().ToString("N");

				name = $"AF_WP_{key}_{selectedWorkpaper.Id}";

				// Each selected cell gets its own name, the reference value and a hyperlink. Three
				// cells produce three AF_WP_ names with different GUIDs and the same trailing ID.
				if (selectedRange != null && selectedRange.Count > 1)
				{
					foreach (Microsoft.Office.Interop.Excel.Range range in selectedRange)
					{
						key = Guid.NewGuid().ToString("N");

						name = $"AF_WP_{key}_{selectedWorkpaper.Id}";

						range.Name = name;
						range.Value2 = selectedWorkpaper.Reference;

						ThisApplication.ActiveSheet.Hyperlinks.Add(range, string.Empty, name);
					}
				}
				else
				{
					try
					{
						// A single cell's existing name is renamed in place, and an unnamed cell
						// gets a new name. If reading or renaming throws, the new name is assigned
						// directly.
						if (selectedRange.Name != null)
						{
							Name existingName = selectedRange.Name as Name;

							if (existingName != null && !string.IsNullOrEmpty(existingName.Name))
							{
								existingName.Name = name;
							}
						}
						else
						{
							selectedRange.Name = name;
						}
					}
					catch (Exception)
					{
						selectedRange.Name = name;
					}

					selectedRange.Value2 = selectedWorkpaper.Reference;
					// An empty address with the link name as sub-address makes the cell raise the
					// follow-hyperlink handler when clicked.
					ThisApplication.ActiveSheet.Hyperlinks.Add(selectedRange, string.Empty, name);
				}
			}
			else if (dlgBrowserWindow.DialogResult == DialogResult.OK && dlgBrowserWindow.SelectedWorkpaper == null)
			{
				// OK with no workpaper unlinks: the workbook name is deleted if present, and the
				// range is cleared of values and formats either way.
				try
				{
					if (selectedRange.Name != null)
					{
						Name existingName = selectedRange.Name as Name;

						if (existingName != null && !string.IsNullOrEmpty(existingName.Name))
						{
							ThisApplication.ActiveWorkbook.Names.Item(existingName.Name).Delete();
						}
					}
				}
				catch (Exception)
				{
					// ignored
				}

				selectedRange.Clear();
			}
		}

		public void EditCustomWorkpaper()
		{
			// The merged-cell flag is cleared so the warning below reflects only this command.
			_hasMergedCellsUmerged = false;

			Name customExcelNamedRange = null;

			// Login is confirmed without forcing, and binder info must load; either failure ends
			// the command quietly.
			if (!AddInHelpers.ConfirmLogin(false, ThisApplication) || !AddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
			{
				return;
			}
			
			if (_officeDataProvider.TargetBinderInfo != null)
			{
				EngagementBinder binder = _officeDataProvider.LoadBinder(_officeDataProvider.TargetBinderInfo.EngagementBinderId);

				if (ThisApplication.ActiveSheet == null)
				{
					return;
				}

				// When several names qualify, the last one in the Names collection is kept.
				foreach (Name name in ThisApplication.ActiveWorkbook.Names)
				{
					if (name.Name.StartsWith(AfTable) && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
					{
						customExcelNamedRange = name;
					}
				}

				// The options dialog opens only when a qualifying report name was found.
				if (customExcelNamedRange?.Name != null)
				{
					ShowExcelOptions(customExcelNamedRange, binder);
				}
			}

			if (_hasMergedCellsUmerged)
			{
				_officeDataProvider.ShowMergedCellWarning();
			}
		}

		public bool IsUserdefinedType(TrialBalanceGridConfig config)
		{
			// True when any detail column is UserDefined. An empty Details list gives false.
			bool isUserdefinedColumns = false;

			foreach (TrialBalanceGridConfigDetail detail in config.Details)
			{
				StringBuilder sb = new StringBuilder();

				var fieldType = (TbFieldType)detail.ColumnType;

				if (fieldType == TbFieldType.UserDefined)
				{
					isUserdefinedColumns = true;
				}
			}

			return isUserdefinedColumns;
		}

		private void HandleNotesExcel(EngagementBinder binder, Name customExcelNamedRange)
		{
			try
			{
				NotesReportOptions options = _officeDataProvider.GetNotesReportOptions();

				NotesReportOptionsDialog dialog = new NotesReportOptionsDialog(binder, options, _officeDataProvider);

				dialog.ShowDialog();

				// Cancel leaves the options and the sheet untouched.
				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.Options.HasErrors)
					{
						MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}

					// The progress bar is parented to Excel's main window through its Hwnd.
					NativeWindow nativeWindow = new NativeWindow();
					nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

					ProgressBarService.NativeWindow = nativeWindow;
					ProgressBarService.Start();

					// Options are saved before the named range asks the provider for report data.
					_officeDataProvider.SaveNotesReportOptions(dialog.Options as NotesReportOptions);

					RefreshNamedRange(customExcelNamedRange, true);

					ProgressBarService.Stop();
				}
			}
			catch (Exception ex)
			{
				// Any failure stops the progress bar and is logged without a dialog.
				ProgressBarService.Stop();

				OfficeLogger.Log("HandleNotesExcel " + ex.ToString());
			}
		}

		private void HandleTbExcel(EngagementBinder binder, Name customExcelNamedRange)
		{
			try
			{
				TrialBalanceReportOptions options = _officeDataProvider.GetTbReportOptions();

				TrialBalanceReportOptionsDialog dialog = new TrialBalanceReportOptionsDialog(binder, options, _officeDataProvider);

				dialog.ShowDialog();

				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.Options.HasErrors)
					{
						MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Error);

						return;
					}

					NativeWindow nativeWindow = new NativeWindow();
					nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

					ProgressBarService.NativeWindow = nativeWindow;
					ProgressBarService.Start();

					_officeDataProvider.SaveTrialBalanceReportOptions(dialog.Options as TrialBalanceReportOptions);

					List<DataTable> reportDataTables = null;

					// Several tables are fetched only for a divisional binder with at least one
					// active division whose options ask for multiple sheets. The check reads the
					// options loaded before the dialog opened.
					if (_officeDataProvider != null && _officeDataProvider.TargetBinderInfo != null && _officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional && _officeDataProvider.TargetBinderInfo.ActiveDivisions.Count > 0 && options != null && options.IncludeMultiSheets)
					{
						reportDataTables = GetReportDataTables();
					}

					// Every qualifying report name in the workbook is refreshed, not only the one
					// passed in.
					foreach (Name name in ThisApplication.ActiveWorkbook.Names)
					{
						if (name.Name.StartsWith(AfTable) && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
						{
							// OriginalNamedRange is set before each refresh because
							// RefreshNamedRange hands it to CustomExcelHelper.
							OriginalNamedRange = name.RefersToRange;

							if (reportDataTables != null && reportDataTables.Count > 0)
							{
								if (name.RefersToRange != null)
								{
									if (name.RefersToRange.Worksheet != null)
									{
										if (name.RefersToRange.Worksheet.Name != null)
										{
											string workSheetName = name.RefersToRange.Worksheet.Name;

											// A name is refreshed with the table whose TableName
											// equals its worksheet's name. A name on a sheet with
											// no matching table is skipped.
											DataTable dataForCurrentTable = reportDataTables.FirstOrDefault(x => x.TableName == workSheetName);

											if (dataForCurrentTable != null)
											{
												RefreshNamedRange(name, true, dataForCurrentTable);
											}
										}
									}
								}
							}
							else
							{
								// Without several tables, each name is refreshed from the single
								// report payload.
								RefreshNamedRange(name, true);
							}
						}
					}

					ProgressBarService.Stop();
				}
			}
			catch (Exception ex)
			{
				ProgressBarService.Stop();

				OfficeLogger.Log("HandleTbExcel " + ex);
			}
		}

		private void HandleTbDivisionalExcel(EngagementBinder binder, Name customExcelNamedRange)
		{
			try
			{
				TrialBalanceDivisionalReportOptions options = _officeDataProvider.GetTbDivisionalReportOptions();

				// Divisional trial balance options refresh only the range passed in, not every
				// report name.
				TrialBalanceDivisionalReportOptionsDialog dialog = new TrialBalanceDivisionalReportOptionsDialog(binder, options, _officeDataProvider);

				dialog.ShowDialog();

				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.Options.HasErrors)
					{
						MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Error);

						return;
					}

					NativeWindow nativeWindow = new NativeWindow();
					nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

					ProgressBarService.NativeWindow = nativeWindow;
					ProgressBarService.Start();

					_officeDataProvider.SaveTrialBalanceDivisionalReportOptions(dialog.Options as TrialBalanceDivisionalReportOptions);

					RefreshNamedRange(customExcelNamedRange, true);

					ProgressBarService.Stop();
				}
			}
			catch (Exception ex)
			{
				ProgressBarService.Stop();

				OfficeLogger.Log("HandleTbDivisionalExcel " + ex);
			}
		}

		private void HandleJeExcel(EngagementBinder binder, Name customExcelNamedRange)
		{
			try
			{
				JournalEntryReportOptions options = _officeDataProvider.GetJeReportOptions();

				// Journal entry options also refresh only the range passed in, after saving.
				JournalEntryReportOptionsDialog dialog = new JournalEntryReportOptionsDialog(binder, options, _officeDataProvider);

				dialog.ShowDialog();

				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.Options.HasErrors)
					{
						MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Error);

						return;
					}

					NativeWindow nativeWindow = new NativeWindow();
					nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

					ProgressBarService.NativeWindow = nativeWindow;
					ProgressBarService.Start();

					_officeDataProvider.SaveJeReportOptions(dialog.Options as JournalEntryReportOptions);

					RefreshNamedRange(customExcelNamedRange, true);

					ProgressBarService.Stop();
				}
			}
			catch (Exception ex)
			{
				ProgressBarService.Stop();

				OfficeLogger.Log("HandleJeExcel " + ex);
			}
		}

		private void HandleCoaExcel(EngagementBinder binder, Name customExcelNamedRange)
		{
			try
			{
				CoaReportOptions options = _officeDataProvider.GetCoaReportOptions();

				CoaReportOptionsDialog dialog = new CoaReportOptionsDialog(binder, options, _officeDataProvider);

				dialog.ShowDialog();

				if (dialog.DialogResult == DialogResult.OK)
				{
					if (dialog.Options.HasErrors)
					{
						MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Error);

						return;
					}

					NativeWindow nativeWindow = new NativeWindow();
					nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

					ProgressBarService.NativeWindow = nativeWindow;
					ProgressBarService.Start();

					_officeDataProvider.SaveCoaReportOptions(dialog.Options as CoaReportOptions);

					List<DataTable> reportDataTables = null;

					// Chart-of-accounts refresh uses several tables only for divisional binders
					// with active divisions and multi-sheet options.
					if (_officeDataProvider != null && _officeDataProvider.TargetBinderInfo != null && _officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional && _officeDataProvider.TargetBinderInfo.ActiveDivisions.Count > 0 && options != null && options.IncludeMultiSheets)
					{
						reportDataTables = GetReportDataTables();
					}

					// Every qualifying report name is refreshed, with the per-worksheet table or
					// the single payload.
					foreach (Name name in ThisApplication.ActiveWorkbook.Names)
					{
						if (name.Name.StartsWith(AfTable) && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
						{
							OriginalNamedRange = name.RefersToRange;

							if (reportDataTables != null && reportDataTables.Count > 0)
							{
								if (name.RefersToRange != null)
								{
									if (name.RefersToRange.Worksheet != null)
									{
										if (name.RefersToRange.Worksheet.Name != null)
										{
											string workSheetName = name.RefersToRange.Worksheet.Name;

											DataTable dataForCurrentTable = reportDataTables.FirstOrDefault(x => x.TableName == workSheetName);

											if (dataForCurrentTable != null)
											{
												RefreshNamedRange(name, true, dataForCurrentTable);
											}
										}
									}
								}
							}
							else
							{
								RefreshNamedRange(name, true);
							}
						}
					}

					ProgressBarService.Stop();
				}
			}
			catch (Exception ex)
			{
				ProgressBarService.Stop();

				OfficeLogger.Log("HandleCoaExcel " + ex);
			}
		}

		private void HandleAcctGrpExcel(EngagementBinder binder)
		{
			try
			{
				var options = _officeDataProvider.GetGrpSchedReportOptions();

				AccountGrpReportOptionsDialog dialog = new AccountGrpReportOptionsDialog(binder, options, _officeDataProvider);

				// For workpaper reports the dialog title is changed before it opens.
				if (options != null && options.WorkpaperReport)
				{
					dialog.Text = "Account Grouping Report Options";
				}

				dialog.ShowDialog();

				if (dialog.DialogResult == DialogResult.OK)
				{
					// Descriptions for user-defined columns are filled in before validation runs
					// on the returned options.
					GenerateUserdefinedText((dialog.Options as GrpSchedReportOptions).ReportConfigDetails);

					// Validation is switched on and run here, so HasErrors reflects the options
					// the user just confirmed.
					dialog.Options.ValidationIsEnabled = true;
					dialog.Options.Validate();

					if (dialog.Options.HasErrors)
					{
						MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Error);

						return;
					}

					NativeWindow nativeWindow = new NativeWindow();
					nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

					ProgressBarService.NativeWindow = nativeWindow;
					ProgressBarService.Start();

					_officeDataProvider.SaveGrpSchedReportOptions(dialog.Options as GrpSchedReportOptions);

					List<DataTable> reportDataTables = null;

					// Divisional binders with active divisions use several tables when
					// IncludeMultiSheets is set.
					if (_officeDataProvider != null && _officeDataProvider.TargetBinderInfo != null && _officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional && _officeDataProvider.TargetBinderInfo.ActiveDivisions.Count > 0)
					{
						if (options != null && options.IncludeMultiSheets)
						{
							reportDataTables = GetReportDataTables();
						}
					}
					else if (_officeDataProvider != null && _officeDataProvider.TargetBinderInfo != null)
					{
						// Fund-group binders with a grouping use several tables only when grouping
						// by fund with sheets included.
						if (_officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.FundGroup && _officeDataProvider.TargetBinderInfo.FundGroupGrouping != null)
						{
							if (options != null && options.IncludeGroupByFund)
							{
								if (options.GroupByFundIncludeSheets)
								{
									reportDataTables = GetReportDataTables();
								}
							}
						}
					}

					// Names are refreshed exactly as in the trial balance handler, matched to
					// tables by worksheet name.
					foreach (Name name in ThisApplication.ActiveWorkbook.Names)
					{
						if (name.Name.StartsWith(AfTable) && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
						{
							OriginalNamedRange = name.RefersToRange;

							if (reportDataTables != null && reportDataTables.Count > 0)
							{
								if (name.RefersToRange != null)
								{
									if (name.RefersToRange.Worksheet != null)
									{
										if (name.RefersToRange.Worksheet.Name != null)
										{
											string workSheetName = name.RefersToRange.Worksheet.Name;

											DataTable dataForCurrentTable = reportDataTables.FirstOrDefault(x => x.TableName == workSheetName);

											if (dataForCurrentTable != null)
											{
												RefreshNamedRange(name, true, dataForCurrentTable);
											}
										}
									}
								}
							}
							else
							{
								RefreshNamedRange(name, true);
							}
						}
					}

					ProgressBarService.Stop();
				}
			}
			catch (Exception e)
			{
				ProgressBarService.Stop();

				OfficeLogger.Log("HandleAcctGrpExcel " + e);
			}
		}

		private void HandleTaxCodeExcel(EngagementBinder binder, Name customExcelNamedRange)
		{
			try
			{
				TaxCodeReportOptions options = _officeDataProvider.GetTaxCodeReportOptions();

				TaxCodeReportOptionsDialog dialog = new TaxCodeReportOptionsDialog(binder, options, _officeDataProvider);

				if (options != null && options.WorkpaperReport)
				{
					dialog.Text = "Tax Code Report Options";
				}

				dialog.ShowDialog();

				if (dialog.DialogResult == DialogResult.OK)
				{
					// Tax code options get the same user-defined labelling and explicit validation
					// as account grouping.
					GenerateUserdefinedText((dialog.Options as TaxCodeReportOptions).ReportConfigDetails);

					dialog.Options.ValidationIsEnabled = true;
					dialog.Options.Validate();

					if (dialog.Options.HasErrors)
					{
						MessageBox.Show(dialog.Options.ErrorMessage, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Error);

						return;
					}

					NativeWindow nativeWindow = new NativeWindow();
					nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

					ProgressBarService.NativeWindow = nativeWindow;
					ProgressBarService.Start();

					_officeDataProvider.SaveTaxCodeReportOptions(dialog.Options as TaxCodeReportOptions);

					List<DataTable> reportDataTables = null;

					// Several tables are used only for divisional binders with active divisions
					// and multi-sheet options.
					if (_officeDataProvider != null && _officeDataProvider.TargetBinderInfo != null && _officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional && _officeDataProvider.TargetBinderInfo.ActiveDivisions.Count > 0 && options != null && options.IncludeMultiSheets)
					{
						reportDataTables = GetReportDataTables();
					}

					foreach (Name name in ThisApplication.ActiveWorkbook.Names)
					{
						if (name.Name.StartsWith(AfTable) && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
						{
							OriginalNamedRange = name.RefersToRange;

							if (reportDataTables != null && reportDataTables.Count > 0)
							{
								if (name.RefersToRange != null)
								{
									if (name.RefersToRange.Worksheet != null)
									{
										if (name.RefersToRange.Worksheet.Name != null)
										{
											string workSheetName = name.RefersToRange.Worksheet.Name;

											DataTable dataForCurrentTable = reportDataTables.FirstOrDefault(x => x.TableName == workSheetName);

											if (dataForCurrentTable != null)
											{
												RefreshNamedRange(name, true, dataForCurrentTable);
											}
										}
									}
								}
							}
							else
							{
								RefreshNamedRange(name, true);
							}
						}
					}

					ProgressBarService.Stop();
				}
			}
			catch (Exception e)
			{
				ProgressBarService.Stop();

				OfficeLogger.Log("HandleTaxCodeExcel " + e);
			}
		}

		private static string GetFormulaFromSelection(Microsoft.Office.Interop.Excel.Range selection)
		{
			foreach (Microsoft.Office.Interop.Excel.Range cell in selection.Cells)
			{
				// The first cell with a composite formula wins. A selection without one gives an
				// empty string.
				if (!string.IsNullOrEmpty(cell.Formula) && ExcelFormulaBuilder.IsCompositeFormula(cell.Formula))
				{
					return cell.Formula;
				}
			}

			return string.Empty;
		}

		private void ShowHideNotificationTaskPane(Workbook wb)
		{
			// An already visible pane stays. Otherwise it shows only for an add-in document not in
			// the dismissed list.
			if (_notificationTaskPane.Visible)
			{
				return;
			}

			_notificationTaskPane.Visible = !AlreadyNotifiedOutOfDateForWorkbook(wb) && AddInHelpers.IsAfDoc(wb);
		}

		private bool AlreadyNotifiedOutOfDateForWorkbook(Workbook wb)
		{
			// Matching uses the workbook's full name, so copies saved at different paths count as
			// different workbooks.
			return _notificationPaneClosed.Contains(wb.FullName);
		}

		private void CreateNotificationPane()
		{
			// The control starts hidden, and its refresh event runs Refresh.
			NotificationTaskPane notificationTaskPane = new NotificationTaskPane();

			notificationTaskPane.Visible = false;
			notificationTaskPane.OnRefresh += OnNotificationPaneRefresh;

			// Create the new taskpane
			_notificationTaskPane = CustomTaskPanes.Add(notificationTaskPane, "GarneBex");

			_notificationTaskPane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionTop;
			_notificationTaskPane.Height = 50;

			// The pane is 50 high, or 67 when Excel reports version 16.0.
			if (ThisApplication.Version == "16.0")
			{
				_notificationTaskPane.Height = 67;
			}
		}

		private void ShowVariablePane()
		{
			// A pane that exists but is hidden is reshown with the active cell's formula.
			// Otherwise a new control and pane are built.
			if (_variablePane != null && !_variablePane.Visible)
			{
				_variablePane.Visible = true;

				_formulaPaneContainerControl.EditingMultipleFormulas = false;
				_formulaPaneContainerControl.FormulaText = ThisApplication.ActiveCell.Formula;
			}
			else
			{
				// Create the new taskpane
				_formulaPaneContainerControl = new FormulaPaneContainerControl
				{
					EditingMultipleFormulas = false,
					FormulaText = ThisApplication.ActiveCell.Formula,
					DataProvider = _officeDataProvider,
					Dock = DockStyle.Fill,
				};

				_formulaPaneContainerControl.OnInsertVariable += FormulaPaneOnInsertVariable;

				_formulaPaneContainerControl.CurrentFormula = new OfficeFormulaSummary();
				_formulaPaneContainerControl.CurrentFormula.IsExcelAddIn = true;

				_variablePane = CustomTaskPanes.Add(_formulaPaneContainerControl, "Engagement Link");

				// Setting the size while floating and then docking right gives the pane both a
				// floating size and a docked width of 500.
				_variablePane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionFloating;
				_variablePane.Width = 418;
				_variablePane.Height = 418;

				_variablePane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
				_variablePane.Width = 500;

				_variablePane.Visible = true;

				_variablePane.Control.BackColor = System.Drawing.Color.White;
			}
		}

		private bool LoadFormulaResults()
		{
			bool progressBarLoaded = false;

			// The cache is cleared so every formula is resolved again.
			_officeDataProvider.ClearFormulaResultsCache();

			Collection<string> contents = GetAllSheetFormulas();

			if (contents.Count() > 0)
			{
				// The progress bar starts above 100 distinct formulas, so 150 give true and 40
				// false. The flag is set before Start and stays true even if Start throws.
				if (contents.Count() > 100)
				{
					try
					{
						progressBarLoaded = true;

						NativeWindow nativeWindow = new NativeWindow();

						nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

						ProgressBarService.NativeWindow = nativeWindow;
						ProgressBarService.Start();
					}
					catch
					{
					}
				}

				_officeDataProvider.ResolveFormulas(contents, false, true);

				// Default values are stripped only after resolving, and only when the workbook has
				// any formulas.
				RemoveDefaultValuesFromFormulas();
			}

			return progressBarLoaded;
		}

		private Collection<string> GetAllSheetFormulas()
		{
			Collection<string> collection = new Collection<string>();
			
			foreach (object sheet in ThisApplication.ActiveWorkbook.Sheets)
			{
				Microsoft.Office.Interop.Excel.Worksheet currentSheet;

				// Sheets that are not worksheets, such as chart sheets, fail the cast and are
				// skipped.
				try
				{
					currentSheet = (Microsoft.Office.Interop.Excel.Worksheet)sheet;
				}
				catch
				{
					continue;
				}
				
				foreach (string content in AddInHelpers.GetSpecialCellContent(currentSheet))
				{
					// Contains keeps each formula text once, in the order first seen.
					if (!collection.Contains(content))
					{
						collection.Add(content);
					}
				}
			}
			
			return collection;
		}
		
		private static void VerifyUdfLoaded()
		{
			if (ThisApplication == null || ThisApplication.AddIns == null)
			{
				return;
			}

			foreach (Microsoft.Office.Interop.Excel.AddIn addIn in ThisApplication.AddIns)
			{
				if (addIn.Title == "GarneBex.ExcelAutomation.ExcelFns")
				{
					// Turning Installed off and on reloads the matching add-in. The method returns
					// after the first match.
					addIn.Installed = false;
					addIn.Installed = true;

					return;
				}
			}
		}

		private void ResolveAllSheetFormulas(Microsoft.Office.Interop.Excel.Worksheet worksheet)
		{
		}

		// these close the refresh link mscoree popup
		private static void CloseMscoreeDll(Microsoft.Office.Interop.Excel.Workbook wb)
		{
			try
			{
				// Workbooks whose name contains mscoree.dll, in any case, are closed. All errors
				// are ignored.
				if (wb.Name.ToLower().Contains("mscoree.dll"))
				{
					wb.Close();
				}
			}
			catch
			{

			}
		}

		private void RefreshAllWpRanges()
		{
			if (ThisApplication.ActiveSheet == null)
			{
				return;
			}

			if (ThisApplication.ActiveWorkbook == null || ThisApplication.ActiveWorkbook.Names == null || ThisApplication.ActiveWorkbook.Names.Count == 0)
			{
				return;
			}

			foreach (Microsoft.Office.Interop.Excel.Name name in ThisApplication.ActiveWorkbook.Names)
			{
				// Only AF_WP_ names with a value and a resolvable range are processed.
				if (name.Name.StartsWith("AF_WP_") && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
				{
					if (name.Name.StartsWith("AF_WP_"))
					{
						// An empty link cell has its name removed.
						if (name.RefersToRange.Value2 == null)
						{
							ClearWorkpaperRangeName(name.RefersToRange);
						}
						else
						{
							// The fourth underscore-separated part of the name is the workpaper
							// ID.
							int key = Convert.ToInt32(name.Name.Split('_')[3]);

							Workpaper workpaper = _officeDataProvider.LoadWorkpaper(key);

							if (workpaper == null)
							{
								ClearWorkpaperRangeName(name.RefersToRange);
							}
							else
							{
								// A found workpaper rewrites the cell with its current reference.
								// A missing one clears the link.
								name.RefersToRange.Value2 = workpaper.Reference;
							}
						}
					}
				}
			}
		}

		private void RefreshAllReportRanges()
		{
			if (ThisApplication.ActiveSheet == null)
			{
				return;
			}

			// Excel's numbers-stored-as-text check is turned off, because report cells are often
			// written with the @ format.
			if (ThisApplication.ErrorCheckingOptions.NumberAsText)
			{
				ThisApplication.ErrorCheckingOptions.NumberAsText = false;
			}

			if (ThisApplication.ActiveWorkbook == null || ThisApplication.ActiveWorkbook.Names == null || ThisApplication.ActiveWorkbook.Names.Count == 0)
			{
				return;
			}

			List<DataTable> reportDataTables = null;

			if (_officeDataProvider != null && _officeDataProvider.TargetBinderInfo != null && _officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional && _officeDataProvider.TargetBinderInfo.ActiveDivisions.Count > 0)
			{
				// A report option key above zero means options are stored, so the report type
				// decides whether several tables are needed.
				if (_officeDataProvider.TargetBinderInfo.ReportOptionKey > 0)
				{
					var baseReportOptions = _officeDataProvider.GetBaseReportOptions();

					if (baseReportOptions != null)
					{
						if (baseReportOptions.RptType == ReportType.AccountGrouping)
						{
							var accountGroupingOptions = _officeDataProvider.GetGrpSchedReportOptions();

							if (accountGroupingOptions.IncludeMultiSheets)
							{
								reportDataTables = GetReportDataTables();
							}
						}
						else if (baseReportOptions.RptType == ReportType.TaxCode || baseReportOptions.RptType == ReportType.TaxCodeByEngagement)
						{
							var taxCodeReportOptions = _officeDataProvider.GetTaxCodeReportOptions();

							if (taxCodeReportOptions.IncludeMultiSheets)
							{
								reportDataTables = GetReportDataTables();
							}
						}
						else if (baseReportOptions.RptType == ReportType.TrialBalance)
						{
							var tbOptions = _officeDataProvider.GetTbReportOptions();

							if (tbOptions.IncludeMultiSheets)
							{
								reportDataTables = GetReportDataTables();
							}
						}
						else if (baseReportOptions.RptType == ReportType.ChartOfAccounts)
						{
							var coaOptions = _officeDataProvider.GetCoaReportOptions();

							if (coaOptions.IncludeMultiSheets)
							{
								reportDataTables = GetReportDataTables();
							}
						}
					}
				}
			}
			else if (_officeDataProvider != null && _officeDataProvider.TargetBinderInfo != null)
			{
				// For fund groups, only account grouping reports with by-fund sheets use several
				// tables.
				if (_officeDataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.FundGroup && _officeDataProvider.TargetBinderInfo.FundGroupGrouping != null)
				{
					if (_officeDataProvider.TargetBinderInfo.ReportOptionKey > 0)
					{
						var baseReportOptions = _officeDataProvider.GetBaseReportOptions();

						if (baseReportOptions != null)
						{
							if (baseReportOptions.RptType == ReportType.AccountGrouping)
							{
								var accountGroupingOptions = _officeDataProvider.GetGrpSchedReportOptions();

								if (accountGroupingOptions != null && accountGroupingOptions.IncludeGroupByFund && accountGroupingOptions.GroupByFundIncludeSheets)
								{
									reportDataTables = GetReportDataTables();
								}
							}
						}
					}
				}
			}

			// Every qualifying report name is refreshed, matched to a table by worksheet name when
			// several tables exist.
			foreach (Microsoft.Office.Interop.Excel.Name name in ThisApplication.ActiveWorkbook.Names)
			{
				if (name.Name.StartsWith(AfTable) && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
				{
					OriginalNamedRange = name.RefersToRange;

					if (reportDataTables != null && reportDataTables.Count > 0)
					{
						if (name.RefersToRange != null)
						{
							if (name.RefersToRange.Worksheet != null)
							{
								if (name.RefersToRange.Worksheet.Name != null)
								{
									string workSheetName = name.RefersToRange.Worksheet.Name;

									DataTable dataForCurrentTable = reportDataTables.FirstOrDefault(x => x.TableName == workSheetName);

									if (dataForCurrentTable != null)
									{
										RefreshNamedRange(name, true, dataForCurrentTable);
									}
								}
							}
						}
					}
					else
					{
						RefreshNamedRange(name, true);
					}
				}
			}
		}

		/// <summary>
		/// This method takes all content below the report, and moves it down to let the report take as many rows as it needs
		/// </summary>
		/// <param name="namedRange"></param>
		private void MoveComments(Name namedRange, Microsoft.Office.Interop.Excel.Worksheet currentSheet, DataTable reportTable)
		{
			// Worked example: a range at A5:D14 puts the first row below it at 15, and a used
			// range of rows 1 to 30 gives 31. A 12-row report moves rows 15 to 31 down to row 5 +
			// 12 + 1 = 18; a 7-row report moves them up to 13.
			try
			{
				// Starting row of the named range
				int traningRow = namedRange.RefersToRange.Row;

				// Row just below the named range
				var rangeRowCount = ((Microsoft.Office.Interop.Excel.Range)currentSheet.Range[namedRange]).Row + ((Microsoft.Office.Interop.Excel.Range)currentSheet.Range[namedRange]).Rows.Count;
				
				// Get the range of the portion below the named range
				var offsetRange = ((Microsoft.Office.Interop.Excel.Range)currentSheet.Range[("A" + rangeRowCount)]).EntireRow;

				// Row just below the used range of the worksheet
				var sheetRowHeight = currentSheet.UsedRange.Row + currentSheet.UsedRange.Rows.Count;

				// Check whether our offset range is beyond the used range of the sheet
				if (sheetRowHeight < rangeRowCount)
				{
					return;
				}

				// Nothing to move when the report still has the size of the named range
				if (reportTable.Rows.Count + 1 == ((Microsoft.Office.Interop.Excel.Range)currentSheet.Range[namedRange]).Rows.Count)
				{
					return;
				}

				// Row just below the used range
				var tableBelowComments = ((Microsoft.Office.Interop.Excel.Worksheet)currentSheet).Range[("A" + sheetRowHeight)].EntireRow;

				// Content from below the named range to the end of the used range
				Microsoft.Office.Interop.Excel.Range targetRange = ((Microsoft.Office.Interop.Excel.Worksheet)currentSheet).Range[offsetRange, tableBelowComments];

				// First row below the refreshed report
				int leadingDistance = traningRow + reportTable.Rows.Count + 1;

				Microsoft.Office.Interop.Excel.Range destinationRange = ((Microsoft.Office.Interop.Excel.Worksheet)currentSheet).Range[("A" + leadingDistance)];

				bool oldDisplayAlerts = ThisApplication.DisplayAlerts;
				// Alerts are off so Excel does not stop the cut with a prompt. The saved setting
				// is put back after the cut, even if the cut throws.
				ThisApplication.DisplayAlerts = false;
				try
				{
					// MergeCells reads as DBNull for a partly merged range, which counts as
					// merged. The same range is read after the cut, and the flag is raised if it
					// no longer reports merges.
					object mergedCellStatus = targetRange.MergeCells;
					bool targetRangeContainsMergedCells = mergedCellStatus == System.DBNull.Value || (bool)mergedCellStatus;

					targetRange.Cut(destinationRange);

					if (targetRangeContainsMergedCells)
					{
						object mergedCellStatus1 = targetRange.MergeCells;
						if (!(mergedCellStatus1 == System.DBNull.Value || (bool)mergedCellStatus1))
						{
							_hasMergedCellsUmerged = true;
						}
					}
				}
				finally
				{
					ThisApplication.DisplayAlerts = oldDisplayAlerts;
				}
			}
			catch (Exception ex)
			{
				// Failures are logged, and the fill goes on without moving anything.
				OfficeLogger.Log("Copy comments " + ex);
			}
		}

		private void RefreshNamedRange(Name namedRange, bool addUserDefinedData = false, DataTable reportTable = null)
		{
			var excelSheet = namedRange.RefersToRange.Worksheet;

			// Old tickmark images are removed from the whole sheet before new ones are added.
			RemoveTickmarksColumnData(excelSheet);

			string tableName = namedRange.Name;

			if (reportTable == null)
			{
				reportTable = GetReportDataTable(tableName);
			}

			// A null table, or one with no column or row collection, stops the refresh.
			if (reportTable == null || reportTable.Columns == null || reportTable.Rows == null)
			{
				return;
			}

			// Only a table with neither columns nor rows stops here. A table with columns but no
			// rows still clears the range and writes headers.
			if (reportTable.Columns.Count == 0 && reportTable.Rows.Count == 0)
			{
				return;
			}

			int originalRow = namedRange.RefersToRange.Row;
			int originalColumn = namedRange.RefersToRange.Column;

			// Column names pass through DateFormatter and are written as headers. The loop stops
			// at the first RwTp column, so later columns keep their names and are not written
			// here.
			for (int index = 0; index < reportTable.Columns.Count; index++)
			{
				if (reportTable.Columns[index].ColumnName == "RwTp")
				{
					break;
				}

				reportTable.Columns[index].ColumnName = DateFormatter.ReplaceDateSubStr(reportTable.Columns[index].ColumnName);

				var cell = excelSheet.Cells[originalRow, originalColumn + index];

				cell.NumberFormat = "@";

				cell.Value = (reportTable.Columns[index].ColumnName);

				cell.Font.Bold = true;
				cell.Borders[(XlBordersIndex)Constants.xlBottom].LineStyle = XlLineStyle.xlContinuous;
				cell.WrapText = true;
			}

			CustomExcelHelper customExcelHelper = new CustomExcelHelper(_officeDataProvider);
			customExcelHelper.ThisApplication = ThisApplication;
			customExcelHelper.OriginalNamedRange = OriginalNamedRange;
			// User-defined column information is read before the range is cleared.
			Tuple<bool, int> result = customExcelHelper.GetUserDefinedColumnInformation(namedRange.RefersToRange, namedRange.RefersToRange.Worksheet);

			try
			{
				// If clearing throws, the sheet is unprotected and its columns unlocked so the
				// fill can write. The clear is not retried.
				namedRange.RefersToRange.Clear();
			}
			catch
			{
				// If we cant clear it might be becuase it's protected.

				try
				{
					excelSheet.Unprotect(missing);

					excelSheet.Columns.Locked = false;
				}
				catch
				{
					
				}
			}


			FillNamedRange(namedRange, tableName, excelSheet, reportTable);

			// When the helper reports a hidden System Type column, user-defined data found earlier
			// is restored with addUserDefinedData; otherwise it is re-read from the new fill and
			// restored without it.
			if (customExcelHelper.HasHiddenSystemTypeColumnForUserDefined(namedRange.RefersToRange))
			{
				if (result.Item1)
				{
					customExcelHelper.AddUserDefinedColumnInformation(namedRange.RefersToRange, excelSheet, addUserDefinedData);

					customExcelHelper.RemoveUnaccountedUserDefinedShapes(excelSheet);

					customExcelHelper.HideUserDefinedColumn(excelSheet);

					customExcelHelper.ClearUserdefinedGuidIndex();
				}
				else
				{
					result = customExcelHelper.GetUserDefinedColumnInformation(namedRange.RefersToRange, namedRange.RefersToRange.Worksheet);

					if (result.Item1)
					{
						customExcelHelper.AddUserDefinedColumnInformation(namedRange.RefersToRange, excelSheet, false);

						customExcelHelper.RemoveUnaccountedUserDefinedShapes(excelSheet);

						customExcelHelper.HideUserDefinedColumn(excelSheet);

						customExcelHelper.ClearUserdefinedGuidIndex();
					}
				}
			}
            else
            {
				// Without that hidden column, only the last header's width is adjusted.
				customExcelHelper.UpdateLastHeaderWidthIfNeeded(namedRange.RefersToRange);
			}

			CollectGarbage();
		}

		private void FillNamedRange(Name namedRange, string tableName, Microsoft.Office.Interop.Excel.Worksheet currentSheet, DataTable reportTable)
		{
			var rowIndex = namedRange.RefersToRange.Row;

			var colIndex = namedRange.RefersToRange.Column;

			// A host control registered under the table's name is removed before the name is
			// redefined.
			ClearControlsWithName(namedRange.Name, namedRange.RefersToRange.Worksheet);

			Worksheet worksheet = Globals.Factory.GetVstoObject(currentSheet);

			Application.ScreenUpdating = false;
			try
			{
				// See if there is content below the named range that is not part of the report, in such case, we need to push
				// the not report related data further to avoid pushing it back
				if (reportTable != null)
				{
					MoveComments(namedRange, currentSheet, reportTable);
				}

				// This will ensure to revert back to the orginial text pre stamping
				foreach (DataColumn dataColumn in reportTable.Columns)
				{
					dataColumn.ColumnName = dataColumn.ColumnName.Replace("_", " ");
				}

				// The table is staged in an in-memory ClosedXML sheet from row 1, and data row r
				// is read at staging row r + 1.
				IXLWorksheet reportTableWorkSheet = new XLWorkbook().Worksheets.Add("Report");
				int reportHeaders;
				ExcelTableGenerator.GenerateTableData(reportTable, reportTableWorkSheet, 1, null, out reportHeaders);

				// The Row type and FmtMask will not need to be returned to the view worksheet since we don't want to show those
				if (reportTable.Columns.Contains("RwTp"))
				{
					reportTable.Columns.Remove("RwTp");
				}

				if (reportTable.Columns.Contains("FmtMask"))
				{
					reportTable.Columns.Remove("FmtMask");
				}

				if (reportTable.Columns.Contains(WorkpaperIDColumn))
				{
					reportTable.Columns.Remove(WorkpaperIDColumn);
				}

				for (int colIndexOffset = 0; colIndexOffset < reportTable.Columns.Count; colIndexOffset++)
				{
					// Headers are written as text so numeric-looking names stay unchanged.
					var cell = currentSheet.Cells[rowIndex, (colIndex + colIndexOffset)];

					cell.NumberFormat = "@";

					cell.Value = (reportTable.Columns[colIndexOffset].ColumnName);

					cell.Font.Bold = true;
					cell.Borders[(XlBordersIndex)Constants.xlBottom].LineStyle = XlLineStyle.xlContinuous;
					cell.WrapText = true;
				}

				for (int rowIndexOffset = 1; rowIndexOffset <= reportTable.Rows.Count; rowIndexOffset++)
				{
					for (int colIndexOffset = 0; colIndexOffset < reportTable.Columns.Count; colIndexOffset++)
					{
						IXLCell xLCell = reportTableWorkSheet.Cell(rowIndexOffset + 1, colIndexOffset + 1);

						Microsoft.Office.Interop.Excel.Range curRange = currentSheet.Cells[(rowIndex + rowIndexOffset), (colIndex + colIndexOffset)];

						if (reportTable.Columns[colIndexOffset].ColumnName == Tickmark)
						{
							// The Tickmark column shows images, and the collection is fetched for
							// every such cell.
							Collection<Tickmark> tickmarks = _officeDataProvider.GetTickmarksCollection();

							AddTickmarks(currentSheet, reportTable, rowIndexOffset, colIndexOffset, curRange, tickmarks);
						}
						else
						{
							curRange.Font.Bold = xLCell.Style.Font.Bold;

							Type colType = reportTable.Columns[colIndexOffset].DataType;

							// Numeric, object and variance columns take the format derived from
							// the staged cell. Other string columns get General, except the named
							// identifier columns, which stay as text so leading zeros survive.
							if (colType == typeof(double) || colType == typeof(object) || colType == typeof(decimal) || reportTable.Columns[colIndexOffset].ColumnName == CurrencyVarianceColumn || reportTable.Columns[colIndexOffset].ColumnName == PercentageVarianceColumn)
							{
								curRange.NumberFormat = GetNumberFormatFromClosedXmlFormat(xLCell.Style.NumberFormat.ToString());
							}
							else if (reportTable.Columns[colIndexOffset].ColumnName != "System Type" && reportTable.Columns[colIndexOffset].ColumnName != "Account" && reportTable.Columns[colIndexOffset].ColumnName != "Description" && reportTable.Columns[colIndexOffset].ColumnName != "Code" && reportTable.Columns[colIndexOffset].ColumnName != "Workpaper Reference" && colType == typeof(string))
							{
								curRange.NumberFormat = "General";
							}
							else
							{
								curRange.NumberFormat = "@";
							}

							// Every column except System Type wraps its text.
							if (reportTable.Columns[colIndexOffset].ColumnName != "System Type")
							{
								curRange.WrapText = true;
							}

							curRange.Value = (xLCell.Value);


							// Chart-of-accounts tables, identified by table name, keep their
							// default underline.
							if (!reportTable.TableName.Contains(CoATableName))
							{
								switch (xLCell.Style.Font.Underline)
								{
									case XLFontUnderlineValues.Double:
										curRange.Font.Underline = XlUnderlineStyle.xlUnderlineStyleDouble;
										break;
									case XLFontUnderlineValues.Single:
										curRange.Font.Underline = XlUnderlineStyle.xlUnderlineStyleSingle;
										break;
									case XLFontUnderlineValues.DoubleAccounting:
										curRange.Font.Underline = XlUnderlineStyle.xlUnderlineStyleDoubleAccounting;
										break;
									case XLFontUnderlineValues.SingleAccounting:
										curRange.Font.Underline = XlUnderlineStyle.xlUnderlineStyleSingleAccounting;
										break;
									case XLFontUnderlineValues.None:
										curRange.Font.Underline = XlUnderlineStyle.xlUnderlineStyleNone;
										break;
								}
							}

						}

					}
				}

				// The name is redefined over the header and data rows: from B5 with 3 columns and
				// 10 rows, it covers B5:D15.
				var lc = ((Microsoft.Office.Tools.Excel.Worksheet)worksheet).Range[currentSheet.Cells[rowIndex, colIndex], currentSheet.Cells[rowIndex + reportTable.Rows.Count, colIndex + reportTable.Columns.Count - 1]];
				ThisApplication.ActiveWorkbook.Names.Add(tableName, lc,
					missing, missing, missing, missing, missing, missing, missing, missing, missing);
			}
			finally
			{
				// Screen updating was turned off before the move and the fill; it is turned back on
				// here, even if the fill throws.
				Application.ScreenUpdating = true;
			}
		}

		private static void AddTickmarks(Microsoft.Office.Interop.Excel.Worksheet currentSheet, DataTable reportTable, int rowIndexOffset, int colIndexOffset, Microsoft.Office.Interop.Excel.Range curRange, Collection<Tickmark> tickmarks)
		{
			// The row index is 1-based, so row 1 reads table row 0. A non-empty value is blanked
			// and shown as its tickmark image, if one exists.
			if (reportTable.Rows[rowIndexOffset - 1].ItemArray[colIndexOffset].ToString() != string.Empty)
			{
				curRange.Value = string.Empty;

				byte[] tickmarkDescription = GetTickmarkDescription(reportTable.Rows[rowIndexOffset - 1].ItemArray[colIndexOffset].ToString(), tickmarks);

				if (tickmarkDescription != null)
				{
					byte[] image = tickmarkDescription;
					AfExcelRibbon.AddImageToRange(currentSheet, curRange, image, FileName);
				}
			}
		}

		private static void RemoveTickmarksColumnData(Microsoft.Office.Interop.Excel.Worksheet currentSheet)
		{
			// Shape index starts from 1
			for (int index = 1; index <= currentSheet.Shapes.Count; index++)
			{
				// Shapes.Count is re-read on each pass and the index steps back after a deletion.
				// With A, T, T and T matching, slot 2 is deleted twice and the loop ends.
				if (currentSheet.Shapes.Item(index).AlternativeText == FileName)
				{
					currentSheet.Shapes.Item(index).Delete();
					index--;
				}
			}
		}

		// Accounting formats with a hyphen at the end are left unformatted
		private static string GetNumberFormatFromClosedXmlFormat(string numberFormat)
		{
			// "#,##0.00" has no hyphen (index -1, not 7), so the accounting format is returned.
			// "#,##0.00-" and "0.00" return empty.
			if (numberFormat.LastIndexOf('-') != (numberFormat.Length - 1) && numberFormat.Contains("#,##"))
			{
				return "_(* #,##0.00_);_(* (#,##0.00);_(* 0.00_);_(@_)";
			}

			return string.Empty;
		}

		private static byte[] GetTickmarkDescription(object colvalue, Collection<Tickmark> tickmarks)
		{
			int tickmarkKey;

			// Text that does not parse becomes 0, and key 0 never matches. "7" gives the first
			// tickmark keyed 7, while "abc" gives null.
			if (!int.TryParse(Convert.ToString(colvalue), out tickmarkKey))
			{
				tickmarkKey = 0;
			}

			if (tickmarks == null || tickmarks.Count == 0)
			{
				return null;
			}

			Tickmark tickmark = tickmarks.FirstOrDefault(t => t.TickmarkKey == tickmarkKey);
										
			if (tickmark == null || tickmark.TickmarkKey == 0)
			{
				return null;
			}

			byte[] image = null;

			if (tickmark != null)
			{
				image = tickmark.TickmarkImage;
			}

			return image;
		}

		private DataTable GetReportDataTable(string tableName)
		{
			// Binding standard DataTable to data
			string data = _officeDataProvider.GetReportData();
			// An empty payload returns a table with no columns or rows, which RefreshNamedRange
			// treats as nothing to refresh.
			if (string.IsNullOrEmpty(data))
			{
				return new DataTable();
			}

			DataTable reportTable = new DataTable();

			StreamReader streamReader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(data)));
			reportTable.ReadXml(streamReader);

			// The workbook name becomes the table name, which FillNamedRange tests for the
			// chart-of-accounts marker.
			reportTable.TableName = tableName;
			return reportTable;
		}

		private List<DataTable> GetReportDataTables()
		{
			List<DataTable> multipleDataTables = new List<DataTable>();

			var reportDataList = _officeDataProvider.GetReportDatas();

			if (reportDataList != null)
			{
				// Each payload becomes a table named by its XML, and the handlers match that name
				// to worksheet names. A null list gives an empty list.
				foreach (string reportData in reportDataList)
				{
					DataTable reportTable = new DataTable();

					StreamReader streamReader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(reportData)));
					reportTable.ReadXml(streamReader);

					multipleDataTables.Add(reportTable);
				}
			}

			return multipleDataTables;
		}

		private static void ClearControlsWithName(string controlName, Microsoft.Office.Interop.Excel.Worksheet ws)
		{
			Worksheet worksheet = Globals.Factory.GetVstoObject(ws);

			if (worksheet.Controls.Contains(controlName))
			{
				try
				{
					// Failures removing the control are ignored.
					worksheet.Controls.Remove(controlName);
				}
				catch (Exception)
				{
					// ignored
				}
			}
		}

		private static void RemoveDefaultValuesFromFormulas()
		{
			foreach (object sheet in ThisApplication.ActiveWorkbook.Sheets)
			{
				Microsoft.Office.Interop.Excel.Worksheet currentSheet;

				try
				{
					// Non-worksheet sheets fail the cast and are skipped.
					currentSheet = (Microsoft.Office.Interop.Excel.Worksheet)sheet;
				}
				catch
				{
					continue;
				}

				Microsoft.Office.Interop.Excel.Range specialCells = AddInHelpers.GetSpecialCells(currentSheet);

				if (specialCells != null)
				{
					foreach (Microsoft.Office.Interop.Excel.Range currentRange in specialCells.Cells)
					{
						string cellFormula = currentRange.Formula.ToString();

						if (cellFormula.Length == 0)
						{
							continue;
						}

						if (cellFormula[0] != '=')
						{
							continue;
						}

						// Only formulas that start with = and mention aftext or afamount (in any
						// case), or contain a tilde, go further.
						if (!cellFormula.ToLower().Contains("aftext") && !cellFormula.ToLower().Contains("afamount") && !cellFormula.Contains("~"))
						{
							continue;
						}

						string defaultValue = ExcelFormulaBuilder.ParseFormulaForDefaultValue(cellFormula);

						if (!string.IsNullOrEmpty(defaultValue))
						{
							// Every ~value~ occurrence is removed; if the parser returns 0, each
							// ~0~ disappears.
							currentRange.Formula = cellFormula.Replace($"~{defaultValue}~", "");
						}
					}
				}
			}
		}

		private void CheckForOptions()
		{
			// Without an active sheet, EnableOptions keeps its previous value.
			if (ThisApplication.ActiveSheet == null)
			{
				return;
			}

			// The flag is reset before the scan, so a workbook without qualifying report names
			// disables the options button.
			EnableOptions = false;

			foreach (Microsoft.Office.Interop.Excel.Name name in ThisApplication.ActiveWorkbook.Names)
			{
				if (name.Name.StartsWith(AfTable) && !string.IsNullOrEmpty(name.Value) && ExcelUtility.RefersToRangeEx(name) != null)
				{
					EnableOptions = true;
				}
			}
		}

		private void RefreshInternal(bool progressBarLoaded)
		{
			if (_officeDataProvider.TargetBinderInfo == null)
			{
				return;
			}

			try
			{
				// A full recalculation runs after LoadFormulaResults has filled the results cache.
				ThisApplication.CalculateFull();

				SelectActiveCell();

				try
				{
					// A progress bar starts here only if LoadFormulaResults did not already start
					// one.
					if (!progressBarLoaded)
					{
						NativeWindow nativeWindow = new NativeWindow();
						nativeWindow.AssignHandle(new IntPtr(Application.Hwnd));

						ProgressBarService.NativeWindow = nativeWindow;
						ProgressBarService.Start();
					}
				}
				catch
				{
				}

				if (_formulaPaneContainerControl != null)
				{
					_formulaPaneContainerControl.RefreshControls();
				}

				// Workpaper link cells are rewritten before the report ranges are rebuilt.
				RefreshAllWpRanges();

				RefreshAllReportRanges();

				// The notification pane is hidden after a refresh and the ribbon is recomputed for
				// the active workbook.
				_notificationTaskPane.Visible = false;
				EnableAndDisplayUiControls(ThisApplication.ActiveWorkbook);

				try
				{
					ProgressBarService.Stop();
				}
				catch
				{
				}
			}
			catch (Exception e)
			{
				try
				{
					// On failure the progress bar is stopped and the exception is rethrown for
					// Refresh to log.
					ProgressBarService.Stop();
				}
				catch
				{
				}

				throw e;
			}
		}

		/// <summary>
		/// This method unload low value objects that links to huge dependencies (Such as DataTable) from the GC references
		/// </summary>
		private void CollectGarbage()
		{
			try
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
			catch
			{

			}
		}

		private void ShowExcelOptions(Name customExcelNamedRange, EngagementBinder binder)
		{
			// The stored report type picks the dialog. Each branch recalculates and reselects the
			// active cell first and gives up if that throws; unlisted types do nothing.
			ReportType reportType = _officeDataProvider.GetBaseReportOptions().RptType;

			switch (reportType)
			{
				case ReportType.AccountGrouping:
					try
					{
						SelectActiveCell();
						ThisApplication.CalculateFull();
					}
					catch
					{
						return;
					}

					// Account grouping takes only the binder. Its handler refreshes every report
					// name itself.
					HandleAcctGrpExcel(binder);
					break;
				case ReportType.TaxCode:
				// Both tax code types share one handler.
				case ReportType.TaxCodeByEngagement:
					try
					{
						ThisApplication.CalculateFull();
						SelectActiveCell();
					}
					catch
					{
						return;
					}

					HandleTaxCodeExcel(binder, customExcelNamedRange);
					break;
				case ReportType.ChartOfAccounts:
					try
					{
						ThisApplication.CalculateFull();
						SelectActiveCell();
					}
					catch
					{
						return;
					}

					HandleCoaExcel(binder, customExcelNamedRange);
					break;
				case ReportType.JournalEntry:
					try
					{
						ThisApplication.CalculateFull();
						SelectActiveCell();
					}
					catch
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
					catch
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
					catch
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
					catch
					{
						return;
					}

					HandleTbDivisionalExcel(binder, customExcelNamedRange);
					break;
			}
		}

		private void GenerateUserdefinedText(TrialBalanceGridConfig config)
		{
			// A label of Notes gives "User Defined (Notes)", and an empty label gives "User
			// Defined". Other detail types are untouched.
			foreach (TrialBalanceGridConfigDetail detail in config.Details)
			{
				StringBuilder sb = new StringBuilder();

				var fieldType = (TbFieldType)detail.ColumnType;

				if (fieldType == TbFieldType.UserDefined)
				{
					sb.Append(string.IsNullOrEmpty(detail.UserDefinedColumnLabel) ? "User Defined" : $"User Defined ({detail.UserDefinedColumnLabel})");

					detail.SetupViewColumnDescription = sb.ToString();
				}
			}
		}

		private static void SelectActiveCell()
		{
			try
			{
				// Any failure to reselect the active cell is ignored.
				ThisApplication.ActiveCell.Select();
			}
			catch
			{
			}
		}

		private void ClearWorkpaperRangeName(Microsoft.Office.Interop.Excel.Range range)
		{
			try
			{
				if (range.Name != null)
				{
					Microsoft.Office.Interop.Excel.Name namedRange = range.Name as Microsoft.Office.Interop.Excel.Name;

					if (namedRange != null && !string.IsNullOrEmpty(namedRange.Name))
					{
						// The cell value is cleared through the name before the name is deleted.
						// Formatting stays, and any error is ignored.
						namedRange.RefersToRange.Value2 = null;
						ThisApplication.ActiveWorkbook.Names.Item(namedRange.Name).Delete();
					}
				}
			}
			catch
			{
			}
		}

		private static void StartProcess(Uri uri)
		{
			// The URL is lowercased so the prefix and path checks ignore case, but the original
			// AbsoluteUri is what gets launched.
			string internalUri = uri.AbsoluteUri.ToLower();

			if (internalUri.StartsWith("https://ci.binderapp.example") || internalUri.StartsWith("https://demo.binderapp.example") 
			                                                       || internalUri.StartsWith("https://qed.binderapp.example") || internalUri.StartsWith("https://www.binderapp.example")
			                                                       || internalUri.StartsWith("https://ukqed.binderapp.example") || internalUri.StartsWith("https://uk.binderapp.example")
			                                                       || internalUri.StartsWith("https://localhost/garnebex.dualsite") || internalUri.StartsWith("https://127.0.0.1/garnebex.dualsite"))
			{
				// Only URLs that start with one of the fixed prefixes and contain a workpaper or
				// report view path are opened. Anything else is dropped without notice.
				if (internalUri.Contains("/viewworkpaper") || internalUri.Contains("/view/report"))
				{
					var startTwo = System.Diagnostics.Process.Start(uri.AbsoluteUri);
				}
			}
		}
	}
}

using System;
using System.Windows.Forms;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Office;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Application = Microsoft.Office.Interop.Word.Application;
using CustomTaskPane = Microsoft.Office.Tools.CustomTaskPane;

namespace GarneBex.WordAddIn
{
	public sealed partial class GarneBexWordAddIn
	{
		private readonly OfficeDataProvider _officeDataProvider = new OfficeDataProvider();

		private CustomTaskPane _variablePane;

		private FormulaPaneContainerControl _formulaPaneContainerControl;

		private bool _isAddinSetUpChecked;

		/// <summary>
		/// Gets or sets the Word application.
		/// </summary>
		public static Application ThisApplication { get; set; }

		/// <summary>
		/// Gets or sets the current add in.
		/// </summary>
		public static GarneBexWordAddIn CurrentAddIn { get; set; }

		private AfWordRibbon ToolbarRibbon { get; set; }

		private void ThisAddInStartup(object sender, EventArgs e)
		{
			ThisApplication = Application;
			CurrentAddIn = this;

			ThisApplication.DocumentChange += ThisApplicationDocumentChange;

			SecurityService.Instance.SuccessfulLoginCompleted += SuccessfulLoginCompleted;
			SecurityService.Instance.LogoutCompleted += LogoutCompleted;
		}

		private void ThisAddInShutdown(object sender, EventArgs e)
		{
			// An add-in that is unloaded no longer answers sign-ins.
			SecurityService.Instance.SuccessfulLoginCompleted -= SuccessfulLoginCompleted;
			SecurityService.Instance.LogoutCompleted -= LogoutCompleted;
		}

		private void ThisApplicationDocumentChange()
		{
			// Word raises this when a document is opened, switched to or closed; with none left
			// there is nothing to show.
			if (ThisApplication.Documents.Count > 0)
			{
				EnableAndDisplayUiControls(ThisApplication.ActiveDocument);
			}
		}

		private void SuccessfulLoginCompleted(object sender, EventArgs e)
		{
			if (!_isAddinSetUpChecked)
			{
				// The version checks run once per session. The server-side check is skipped when
				// the add-in is already outdated.
				if (!_officeDataProvider.IsAddInOutdated())
				{
					_officeDataProvider.IsAddInServerSideUpdated();
				}

				_isAddinSetUpChecked = true;
			}

			if (_officeDataProvider.TargetBinderInfo == null)
			{
				WordAddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider);
			}

			// Tickmarks are loaded only into editable documents.
			if (!ThisApplication.ActiveDocument.ReadOnly)
			{
				ToolbarRibbon.LoadTickmarks();
			}
		}

		private static void LogoutCompleted(object sender, EventArgs e)
		{
		}

		private void FormulaPaneOnInsertVariable(object sender, GenericEventArgs<string> e)
		{
			OfficeFormulaSummary formula = _formulaPaneContainerControl._detailsControl.CurrentFormula;

			WordAddInHelpers.InsertVariable(ThisApplication.ActiveDocument, ThisApplication.Selection, _formulaPaneContainerControl.FormulaText,
				formula.FormatType + formula.NegativeSign + formula.ZeroAmount, _officeDataProvider);
		}

		protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
		{
			ToolbarRibbon = new AfWordRibbon();

			return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { ToolbarRibbon };
		}

		#region VSTO generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InternalStartup()
		{
			Startup += ThisAddInStartup;
			Shutdown += ThisAddInShutdown;
		}

		#endregion VSTO generated code

		protected override object RequestComAddInAutomationService()
		{
			return _officeDataProvider;
		}

		public void Refresh()
		{
			OfficeLogger.Log("Refresh Start: " + DateTime.Now);

			try
			{
				if (!WordAddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
				{
					return;
				}

				Document doc = ThisApplication.ActiveDocument;

				ProgressBarService.Start();

				try
				{
					_officeDataProvider.ClearFormulaResultsCache();
					WordAddInHelpers.ResolveVariables(doc, WordAddInHelpers.GetVariableFields(doc), _officeDataProvider);
					WordAddInHelpers.RefreshWorkpaperReferences(doc, _officeDataProvider);
				}
				finally
				{
					ProgressBarService.Stop();
				}

				if (_officeDataProvider.HasInvalidFormulas())
				{
					_officeDataProvider.DisplayInvalidFormulasMessage();
				}
			}
			catch (Exception e)
			{
				OfficeLogger.Log("Refresh " + e.ToString());
			}

			OfficeLogger.Log("Refresh End: " + DateTime.Now);
		}

		public void FormulaEx()
		{
			if (_variablePane != null && _variablePane.Visible)
			{
				_variablePane.Visible = false;
			}
			else
			{
				// Load the EngagementLink structure for the engagement.
				if (!WordAddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
				{
					return;
				}

				// Show the Formula pane.
				ShowVariablePane();
			}
		}

		public void InsertSignoff()
		{
			// Load the EngagementLink structure for the engagement.
			if (!WordAddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider))
			{
				return;
			}

			WordAddInHelpers.InsertSignoff(ThisApplication.Selection, _officeDataProvider.LoadCurrentUser());
		}

		public void InsertCheckmark()
		{
			WordAddInHelpers.InsertCheckmark(ThisApplication.Selection);
		}

		public void EnableAndDisplayUiControls(Document doc)
		{
			try
			{
				ToolbarRibbon.EnableAll(WordAddInHelpers.IsAfDoc(doc), false);
			}
			catch
			{
				// To keep running
			}
		}

		public bool ConfirmLogin(bool forceLogin)
		{
			return WordAddInHelpers.ConfirmLogin(forceLogin, ThisApplication);
		}

		// Show the Engagement Binder Browser
		public void SelectAndInsertWorkpaper()
		{
			if (!WordAddInHelpers.GetTargetBinderInfo(ThisApplication, _officeDataProvider) || _officeDataProvider.TargetBinderInfo == null)
			{
				return;
			}

			EngagementBinder engagementBinder = new EngagementBinder { Id = _officeDataProvider.TargetBinderInfo.EngagementBinderId };

			Document doc = ThisApplication.ActiveDocument;

			Bookmark bookmark = WordAddInHelpers.GetWorkpaperBookmark(doc, ThisApplication.Selection);

			Workpaper currentWorkpaper = bookmark == null ? null : _officeDataProvider.LoadWorkpaper(WordAddInHelpers.GetWorkpaperId(bookmark.Name));

			SelectWorkPapersDialog dlgBrowserWindow = new SelectWorkPapersDialog(engagementBinder, currentWorkpaper, _officeDataProvider);

			dlgBrowserWindow.ShowDialog();

			if (dlgBrowserWindow.DialogResult == DialogResult.OK)
			{
				WordAddInHelpers.InsertWorkpaperReference(doc, ThisApplication.Selection, dlgBrowserWindow.SelectedWorkpaper);
			}
		}

		private void ShowVariablePane()
		{
			// The pane is created once and reused after that; later calls show it again with the
			// formula of the link at the selection.
			string formula = WordAddInHelpers.GetSelectionFormula(ThisApplication.ActiveDocument, ThisApplication.Selection);

			if (_variablePane != null)
			{
				_formulaPaneContainerControl.FormulaText = formula;
				_variablePane.Visible = true;
				return;
			}

			_formulaPaneContainerControl = new FormulaPaneContainerControl
			{
				EditingMultipleFormulas = false,
				FormulaText = formula,
				DataProvider = _officeDataProvider,
				Dock = DockStyle.Fill,
			};

			_formulaPaneContainerControl.OnInsertVariable += FormulaPaneOnInsertVariable;

			// Word keeps the format rows of the pane: a link's number format is its field switch.
			_formulaPaneContainerControl.CurrentFormula = new OfficeFormulaSummary();
			_formulaPaneContainerControl.CurrentFormula.IsExcelAddIn = false;

			// Word's task panes belong to a document window.
			_variablePane = CustomTaskPanes.Add(_formulaPaneContainerControl, "Engagement Link", ThisApplication.ActiveWindow);
			_variablePane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
			_variablePane.Width = 500;
			_variablePane.Visible = true;
		}
	}
}

/*
 * Builds the add-in's Excel ribbon tab and passes its button clicks to the add-in's current
 * instance. The constructor first lays out the designer controls, then inserts thirty hidden
 * placeholder buttons at the front of the tickmark group, ahead of the load button. LoadTickmarks
 * checks the login, fetches tickmarks from a REST service, fills one placeholder per tickmark with
 * its image and key, hides the unused placeholders and hides the load button. Clicking a filled
 * placeholder looks up its tickmark by key, and AddImageToRange places that image at the active
 * cell, shrunk to 16 by 16.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Services;
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;
using GarneBex.Presenters.Web;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using GarneBex.ExcelAddIn;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.ExcelAddIn
{
	public partial class AfExcelRibbon : RibbonBase
	{
		/// <summary>
		/// Sets how many placeholder buttons the constructor creates, and where the hiding loop in
		/// LoadTickmarks starts.
		/// </summary>
		private const int NumTickmarks = 30;
		/// <summary>
		/// Holds the last loaded tickmarks and stays null until LoadTickmarks fetches them;
		/// OnClickTickmarkButton searches it by key.
		/// </summary>
		private Collection<Tickmark> _tickmarks;

		/// <summary>
		///     Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		internal RibbonTab GarneBexTab;
		internal RibbonGroup _groupGeneral;
		internal RibbonButton _btnRefresh;
		internal RibbonButton _btnClearDuringRollForward;
		internal RibbonGroup _groupTickmarks;
		internal RibbonButton _btnCheckmark;
		internal RibbonGroup group1;
		internal RibbonButton _btnTickmarks;
		internal RibbonButton _btnSignoff;
		internal RibbonButton _btnVariable;
		internal RibbonButton _btnWorkpaperReference;
		internal RibbonGroup _groupCustom;
		internal RibbonButton _btnOptions;

		public AfExcelRibbon() : base(Globals.Factory.GetRibbonFactory())
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates _groupTickmarks; the placeholders are
			// inserted at indexes 0 upward, which pushes the load button to the end of the group.
			CreateTickmarkPlaceholderButtons();
		}

		public void EnableAll(bool enable, bool includeLogoutButton, bool isCustomWorkpaper = false)
		{
			_btnRefresh.Enabled = enable;
			_btnClearDuringRollForward.Enabled = enable;

			_btnSignoff.Enabled = enable;
			_btnCheckmark.Enabled = enable;
			_btnVariable.Enabled = enable;
			_btnWorkpaperReference.Enabled = enable;
			// Options is enabled only when both flags are true; for example, enable true with
			// isCustomWorkpaper false leaves it disabled.
			_btnOptions.Enabled = enable ? isCustomWorkpaper : false;

			// Reaches every item in the tickmark group, hidden placeholders and the load button
			// alike.
			foreach (RibbonControl rbc in _groupTickmarks.Items)
				rbc.Enabled = enable;
		}

		public void LoadTickmarks()
		{
			// Returns silently, loading nothing, when ConfirmLogin(false) reports no login.
			if (!GarneBexAddIn.CurrentAddIn.ConfirmLogin(false))
				return;

			var getTickmarksOp = new RestServiceGetOperation<Collection<Tickmark>>(
				SecurityService.Instance.GetCurrAuthToken(),
				GarneBex.BusinessObjects.Enumerations.BaseUrlType.GoFileRoom);

			// A synchronous call, so the ribbon waits until the service replies.
			_tickmarks = getTickmarksOp.GetSync("TrialBalance/Tickmarks/GetTickmarks");

			if (_tickmarks.Count == 0)
				return;

			int i = 0;
			foreach (Tickmark t in _tickmarks)
			{
				// The placeholders sit at indexes 0 to NumTickmarks - 1, before the load button,
				// so the first tickmark lands at index 0 and the last at index Count - 1.
				RibbonButton tickmarkButton = _groupTickmarks.Items[i++] as RibbonButton;

				byte[] imageData = t.TickmarkImage;
				// The stream is left open because Image.FromStream needs it for as long as the
				// image lives.
				MemoryStream ms = new MemoryStream(imageData);
				tickmarkButton.Image = Image.FromStream(ms);

				tickmarkButton.Description = t.Description;
				tickmarkButton.ScreenTip = t.Description;
				// The key is stored as a string so that OnClickTickmarkButton can match it against
				// this Tag.
				tickmarkButton.Tag = t.TickmarkKey.ToString();
				tickmarkButton.ShowImage = true;
				tickmarkButton.Visible = true;
			}
			// Hides unused placeholders from the top index down; with 12 tickmarks it hides
			// indexes 29 to 12 and leaves 0 to 11 showing.
			for (int buttonId = (NumTickmarks - 1); buttonId >= _tickmarks.Count; buttonId--)
			{
				RibbonControl rbc = _groupTickmarks.Items[buttonId];
				rbc.Visible = false;
			}

			// Reached only when at least one tickmark loaded, so an empty result leaves the load
			// button visible for another try.
			_btnTickmarks.Visible = false;
		}

		private void ApplicationWorkbookActivate(Workbook wb)
		{
		}

		private void AfExcelRibbonLoad(object sender, RibbonUIEventArgs e)
		{
		}

		private void BtnSignoffClick(object sender, RibbonControlEventArgs e)
		{
			try
			{
				GarneBexAddIn.CurrentAddIn.InsertSignoff();
			}
			catch (Exception ex)
			{
				OfficeLogger.Log("BtnSignoffClick(): " + ex.Message);
			}
		}

		private void OnClickTickmarkButton(object sender, RibbonControlEventArgs e)
		{
			// Compares the tickmark keys as strings with the clicked button's Tag, and returns
			// when no tickmark matches.
			Tickmark tickmarkToAdd = _tickmarks.FirstOrDefault(t => t.TickmarkKey.ToString() == ((RibbonButton) sender).Tag.ToString());
			if (tickmarkToAdd is null)
				return;

			byte[] imageData = tickmarkToAdd.TickmarkImage;
			Microsoft.Office.Interop.Excel.Application xlApp = GarneBexAddIn.ThisApplication;
			Worksheet xlWorksheet = xlApp.ActiveSheet;
			Range cell = xlApp.ActiveCell;

			// Places the image at the active cell of the active sheet.
			AddImageToRange(xlWorksheet, cell, imageData, "TickmarkImage.gif");

		}
		private void BtnCheckmarkClick(object sender, RibbonControlEventArgs e)
		{
			GarneBexAddIn.CurrentAddIn.InsertCheckmark();
		}

		private void BtnTickmarksClick(object sender, RibbonControlEventArgs e)
		{
			LoadTickmarks();
		}

		private void BtnOptionsClick(object sender, RibbonControlEventArgs e)
		{
			try
			{
				GarneBexAddIn.CurrentAddIn.EditCustomWorkpaper();
			}
			catch (Exception ex)
			{
				OfficeLogger.Log("BtnOptionsClick(): " + ex.Message);
			}
		}

		private void BtnVariableClick(object sender, RibbonControlEventArgs e)
		{
			try
			{
				GarneBexAddIn.CurrentAddIn.FormulaEx();
			}
			catch (Exception ex)
			{
				OfficeLogger.Log("BtnEngagementLink(): " + ex.Message);
			}
		}

		private void BtnRefreshClick(object sender, RibbonControlEventArgs e)
		{
			try
			{
				GarneBexAddIn.CurrentAddIn.Refresh();
			}
			catch (Exception ex)
			{
				OfficeLogger.Log("BtnRecalculate(): " + ex.Message);
			}
		}

		private void BtnWorkpaperReference(object sender, RibbonControlEventArgs e)
		{
			try
			{
				GarneBexAddIn.CurrentAddIn.SelectAndInsertWorkpaper();
			}
			catch (Exception ex)
			{
				OfficeLogger.Log("BtnWorkpaperReference(): " + ex.Message);
			}
		}

		private void BtnClearDuringRollFowardClick(object sender, RibbonControlEventArgs e)
		{
			Microsoft.Office.Interop.Excel.Application xlApp = GarneBexAddIn.ThisApplication;
			Range cell = xlApp.ActiveCell;
			// Applies the AddClear comment type to the active cell.
			AddInHelpers.AddClearCommentDuringRollForward(CommentType.AddClear, cell);

		}

		/// <summary>
		/// Returns when imageData is null. Otherwise it scales the image to 16 by 16 and saves it
		/// to the temp folder. The picture is then added unlinked and saved with the workbook, one
		/// point right of the range's left edge, and width and height of -1 keep the saved image's
		/// size.
		/// </summary>
		public static void AddImageToRange(Worksheet sheet, Range range, byte[] imageData, string fileName)
		{
			if (imageData == null)
				return;

			MemoryStream ms = new MemoryStream(imageData);
			Image img = Image.FromStream(ms);
			Image newImage = new Bitmap(img, 16, 16);
			// AddPicture takes a file path, so the image is first written to a file in the temp
			// folder, and each call overwrites it.
			fileName = Path.Combine(Path.GetTempPath(), fileName);
			newImage.Save(fileName);

			sheet.Shapes.AddPicture(fileName, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoTrue, Left: (float)(range.Left + 1), Top: (float)range.Top, Width: -1, Height: -1);
		}

		private void CreateTickmarkPlaceholderButtons()
		{
			for (int i = 0; i < NumTickmarks; i++)
			{
				var newButton = Factory.CreateRibbonButton();
				// Each placeholder's index stands in as its Description and Tag until
				// LoadTickmarks overwrites them with tickmark data.
				newButton.Description = i.ToString();
				newButton.Tag = newButton.Description;
				newButton.ShowImage = true;
				newButton.Click += OnClickTickmarkButton;
				newButton.Visible = false;
				// Inserting at i keeps the placeholders in order and ahead of the load button.
				_groupTickmarks.Items.Insert(i, newButton);
			}
		}

		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Microsoft.Office.Tools.Ribbon.RibbonDialogLauncher ribbonDialogLauncherImpl1 = this.Factory.CreateRibbonDialogLauncher();
			this.GarneBexTab = this.Factory.CreateRibbonTab();
			this._groupGeneral = this.Factory.CreateRibbonGroup();
			this._btnVariable = this.Factory.CreateRibbonButton();
			this._btnWorkpaperReference = this.Factory.CreateRibbonButton();
			this._btnSignoff = this.Factory.CreateRibbonButton();
			this._btnCheckmark = this.Factory.CreateRibbonButton();
			this.group1 = this.Factory.CreateRibbonGroup();
			this._btnRefresh = this.Factory.CreateRibbonButton();
			this._btnClearDuringRollForward = this.Factory.CreateRibbonButton();
			this._groupTickmarks = this.Factory.CreateRibbonGroup();
			this._btnTickmarks = this.Factory.CreateRibbonButton();
			this._groupCustom = this.Factory.CreateRibbonGroup();
			this._btnOptions = this.Factory.CreateRibbonButton();
			this.GarneBexTab.SuspendLayout();
			this._groupGeneral.SuspendLayout();
			this.group1.SuspendLayout();
			this._groupTickmarks.SuspendLayout();
			this._groupCustom.SuspendLayout();
			// 
			// GarneBexTab
			// 
			this.GarneBexTab.Groups.Add(this._groupGeneral);
			this.GarneBexTab.Groups.Add(this.group1);
			this.GarneBexTab.Groups.Add(this._groupTickmarks);
			this.GarneBexTab.Groups.Add(this._groupCustom);
			this.GarneBexTab.Label = "GarneBex";
			this.GarneBexTab.Name = "GarneBexTab";
			// 
			// _groupGeneral
			// 
			this._groupGeneral.Items.Add(this._btnVariable);
			this._groupGeneral.Items.Add(this._btnWorkpaperReference);
			this._groupGeneral.Items.Add(this._btnSignoff);
			this._groupGeneral.Items.Add(this._btnCheckmark);
			this._groupGeneral.Label = "Insert";
			this._groupGeneral.Name = "_groupGeneral";
			// 
			// _btnVariable
			// 
			this._btnVariable.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnVariable.Image = global::GarneBex.ExcelAddIn.Properties.Resources.Variable;
			this._btnVariable.Label = "Engagement Link";
			this._btnVariable.Name = "_btnVariable";
			this._btnVariable.ShowImage = true;
			this._btnVariable.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnVariableClick);
			// 
			// _btnWorkpaperReference
			// 
			this._btnWorkpaperReference.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnWorkpaperReference.Image = global::GarneBex.ExcelAddIn.Properties.Resources.workpaper_link;
			this._btnWorkpaperReference.Label = "Workpaper Reference";
			this._btnWorkpaperReference.Name = "_btnWorkpaperReference";
			this._btnWorkpaperReference.ShowImage = true;
			this._btnWorkpaperReference.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnWorkpaperReference);
			// 
			// _btnSignoff
			// 
			this._btnSignoff.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnSignoff.Image = global::GarneBex.ExcelAddIn.Properties.Resources.sign_off_1;
			this._btnSignoff.Label = "Procedure Completed";
			this._btnSignoff.Name = "_btnSignoff";
			this._btnSignoff.ShowImage = true;
			this._btnSignoff.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnSignoffClick);
			// 
			// _btnCheckmark
			// 
			this._btnCheckmark.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnCheckmark.Image = global::GarneBex.ExcelAddIn.Properties.Resources.check2;
			this._btnCheckmark.Label = "Checkmark";
			this._btnCheckmark.Name = "_btnCheckmark";
			this._btnCheckmark.ShowImage = true;
			this._btnCheckmark.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnCheckmarkClick);
			// 
			// group1
			// 
			this.group1.Items.Add(this._btnRefresh);
			this.group1.Items.Add(this._btnClearDuringRollForward);
			this.group1.Label = "Data";
			this.group1.Name = "group1";
			// 
			// _btnRefresh
			// 
			this._btnRefresh.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnRefresh.Image = global::GarneBex.ExcelAddIn.Properties.Resources.Recalculate;
			this._btnRefresh.Label = "Recalculate";
			this._btnRefresh.Name = "_btnRefresh";
			this._btnRefresh.ShowImage = true;
			this._btnRefresh.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnRefreshClick);
			// 
			// _btnClearDuringRollForward
			// 
			this._btnClearDuringRollForward.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnClearDuringRollForward.Image = global::GarneBex.ExcelAddIn.Properties.Resources.ClearDuringRollForward;
			this._btnClearDuringRollForward.Label = "Clear During Roll Forward";
			this._btnClearDuringRollForward.Name = "_btnClearDuringRollForward";
			this._btnClearDuringRollForward.ShowImage = true;
			this._btnClearDuringRollForward.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnClearDuringRollFowardClick);
			// 
			// _groupTickmarks
			// 
			this._groupTickmarks.DialogLauncher = ribbonDialogLauncherImpl1;
			this._groupTickmarks.Items.Add(this._btnTickmarks);
			this._groupTickmarks.Label = "Tickmarks";
			this._groupTickmarks.Name = "_groupTickmarks";
			// 
			// _btnTickmarks
			// 
			this._btnTickmarks.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnTickmarks.Image = global::GarneBex.ExcelAddIn.Properties.Resources.Tickmark_24;
			this._btnTickmarks.Label = "Load Tickmarks";
			this._btnTickmarks.Name = "_btnTickmarks";
			this._btnTickmarks.ShowImage = true;
			this._btnTickmarks.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnTickmarksClick);
			// 
			// _groupCustom
			// 
			this._groupCustom.Items.Add(this._btnOptions);
			this._groupCustom.Label = "Custom";
			this._groupCustom.Name = "_groupCustom";
			// 
			// _btnOptions
			// 
			this._btnOptions.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
			this._btnOptions.Image = global::GarneBex.ExcelAddIn.Properties.Resources.options;
			this._btnOptions.Label = "Options";
			this._btnOptions.Name = "_btnOptions";
			this._btnOptions.ShowImage = true;
			this._btnOptions.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnOptionsClick);
			// 
			// AfExcelRibbon
			// 
			this.Name = "AfExcelRibbon";
			this.RibbonType = "Microsoft.Excel.Workbook";
			this.Tabs.Add(this.GarneBexTab);
			this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.AfExcelRibbonLoad);
			this.GarneBexTab.ResumeLayout(false);
			this.GarneBexTab.PerformLayout();
			this._groupGeneral.ResumeLayout(false);
			this._groupGeneral.PerformLayout();
			this.group1.ResumeLayout(false);
			this.group1.PerformLayout();
			this._groupTickmarks.ResumeLayout(false);
			this._groupTickmarks.PerformLayout();
			this._groupCustom.ResumeLayout(false);
			this._groupCustom.PerformLayout();

		}

		#endregion
	}

	partial class ThisRibbonCollection
	{
		internal AfExcelRibbon AfExcelRibbon
		{
			// Returns this ribbon from the add-in's ribbon collection.
			get { return this.GetRibbon<AfExcelRibbon>(); }
		}
	}
}

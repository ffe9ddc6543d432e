/*
 * Builds the add-in's Excel ribbon tab and forwards button clicks to the add-in instance; most
 * handlers catch exceptions and log them. The constructor first builds the designer layout and
 * then inserts NumTickmarks hidden placeholder buttons into the tickmarks group. LoadTickmarks
 * fetches tickmarks from the gateway service and fills those placeholders in order. Clicking a
 * filled placeholder finds its tickmark by the button's Tag and draws the image at the active
 * cell.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using Microsoft.CSharp.RuntimeBinder;
using System.Linq;
using System.Linq.Expressions;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon;
using GarneBex.OfficeCommon.Services;
using GarneBex.OfficeCommon.UserControls;
using GarneBex.Presenters.Web;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;

namespace GarneBex.ExcelAddIn
{
	public partial class AfExcelRibbon : RibbonBase
	{
		public AfExcelRibbon() : base(Globals.Factory.GetRibbonFactory())
		{
			InitializeComponent();
			// This must run after InitializeComponent, which creates _groupTickmarks. Inserting at
			// indexes 0 to NumTickmarks-1 puts the placeholders ahead of _btnTickmarks.
			CreateTickmarkPlaceholderButtons();

		}

		public void EnableAll(bool enable, bool includeLogoutButton,bool isCustomWorkpaper=false)
		{
			_btnRefresh.Enabled = enable;
			_btnClearDuringRollForward.Enabled = enable;
			_btnSignoff.Enabled = enable;
			_btnCheckmark.Enabled = enable;
			_btnVariable.Enabled = enable;
			_btnWorkpaperReference.Enabled = enable;
			// Options is enabled only when both flags are true. The non-short-circuit & gives the
			// same result as && for bools.
			_btnOptions.Enabled = enable&isCustomWorkpaper;

			// This covers every placeholder and the load button alike.
			foreach (var button in _groupTickmarks.Items ) 
			{
				button.Enabled = enable;
			}
		}

		public void LoadTickmarks()
		{
            // Without a confirmed login it returns with the buttons unchanged.
            if (!GarneBexAddIn.CurrentAddIn.ConfirmLogin(false)) 
                return;

            _tickmarks =
				new RestServiceGetOperation<Collection<Tickmark>>(SecurityService.Instance.GetCurrAuthToken(),
					BusinessObjects.Enumerations.BaseUrlType.GarneBexGatewayApi).GetSync(
					"TrialBalance/Tickmarks/GetTickmarks");

			// An empty result leaves every placeholder hidden and the load button visible.
			if (_tickmarks.Count == 0)
				return;

			// Tickmark i fills group item i, following the order the service returns.
			int i = 0;
			foreach (var tickmark in _tickmarks)
			{
				RibbonButton button = _groupTickmarks.Items[i++] as RibbonButton;

				var ms = new MemoryStream(tickmark.TickmarkImage);
				button.Image = Image.FromStream(ms);
				button.Description = tickmark.Description;
				button.ScreenTip = tickmark.Description;
				// OnClickTickmarkButton matches clicks against this key text.
				button.Tag = tickmark.TickmarkKey.ToString();
				button.ShowImage = true;
				button.Visible = true;
			}

			// Hides the unfilled placeholders from the end backwards. For example, with 3
			// tickmarks and NumTickmarks of 5, items 4 and 3 are hidden and items 0 to 2 stay
			// shown.
			for (int j = NumTickmarks - 1; j >= _tickmarks.Count; --j)
				_groupTickmarks.Items[j].Visible = false;
			_btnTickmarks.Visible = false;
		}
		
		private void ApplicationWorkbookActivate(Workbook wb)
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
			// If no loaded tickmark has this button's Tag as its key, nothing is inserted.
			var tickmark = _tickmarks.FirstOrDefault(t => t.TickmarkKey.ToString() == ((RibbonButton)sender).Tag.ToString());
			if (tickmark == null)
				return;

			var imageData = tickmark.TickmarkImage;
			Worksheet activeSheet = GarneBexAddIn.ThisApplication.ActiveSheet;
			Range targetRange = GarneBexAddIn.ThisApplication.ActiveCell;
			AddImageToRange(activeSheet, targetRange, imageData, "TickmarkImage.gif");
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
			Range range = GarneBexAddIn.ThisApplication.ActiveCell;
			AddInHelpers.AddClearCommentDuringRollForward(OfficeCommon.BusinessObjects.Enumerations.CommentType.Text, range);
		}

		public static void AddImageToRange(Worksheet sheet, Range range, byte[] imageData, string fileName)
		{
			if (imageData == null)
				return;

			var ms = new MemoryStream(imageData);
			Image image = Image.FromStream(ms);
			// The image is rescaled to 16x16 pixels before it is saved.
			Bitmap tmpBitmap = new Bitmap(image, 16, 16);
			// The file is saved in the temp folder and overwritten on each call.
			fileName = Path.Combine(Path.GetTempPath(), fileName);
			tmpBitmap.Save(fileName);

			// The picture is not linked to the file and is saved with the workbook. It sits 1
			// point right of the cell's left edge, at its top, and width and height of -1 keep the
			// saved image's size.
			sheet.Shapes.AddPicture(fileName, MsoTriState.msoFalse, MsoTriState.msoCTrue, range.Left + 1, range.Top, -1, -1);
		}

		private void CreateTickmarkPlaceholderButtons()
		{
			for (int i = 0; i < NumTickmarks; ++i)
			{
				RibbonButton button = Factory.CreateRibbonButton();
				// Description and Tag start as the index text until LoadTickmarks overwrites them.
				button.Description = i.ToString();
				button.Tag = button.Description;
				button.ShowImage = true;
				// Every placeholder shares one handler, which tells buttons apart by their Tag.
				button.Click += OnClickTickmarkButton;
				button.Visible = false;

				_groupTickmarks.Items.Insert(i, button);
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the Insert, Data, Tickmarks and Custom groups and subscribes the click handlers
		/// and the Load event by method name.
		/// </summary>
		private void InitializeComponent()
		{
			RibbonDialogLauncher _dlgLaunchTickmarks = this.Factory.CreateRibbonDialogLauncher();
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
			this._btnVariable.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnVariable.Image = global::GarneBex.ExcelAddIn.Properties.Resources.Variable;
			this._btnVariable.Label = "Engagement Link";
			this._btnVariable.Name = "_btnVariable";
			this._btnVariable.ShowImage = true;
			this._btnVariable.Click += new RibbonControlEventHandler(this.BtnVariableClick);
			// 
			// _btnWorkpaperReference
			// 
			this._btnWorkpaperReference.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnWorkpaperReference.Image = (global::GarneBex.ExcelAddIn.Properties.Resources.workpaper_link);
			this._btnWorkpaperReference.Label = "Workpaper Reference";
			this._btnWorkpaperReference.Name = "_btnWorkpaperReference";
			this._btnWorkpaperReference.ShowImage = true;
			this._btnWorkpaperReference.Click += new RibbonControlEventHandler(this.BtnWorkpaperReference);
			// 
			// _btnSignoff
			// 
			this._btnSignoff.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnSignoff.Image = global::GarneBex.ExcelAddIn.Properties.Resources.sign_off_1;
			this._btnSignoff.Label = "Procedure Completed";
			this._btnSignoff.Name = "_btnSignoff";
			this._btnSignoff.ShowImage = true;
			this._btnSignoff.Click += new RibbonControlEventHandler(this.BtnSignoffClick);
			// 
			// _btnCheckmark
			// 
			this._btnCheckmark.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnCheckmark.Image = global::GarneBex.ExcelAddIn.Properties.Resources.check2;
			this._btnCheckmark.Label = "Checkmark";
			this._btnCheckmark.Name = "_btnCheckmark";
			this._btnCheckmark.ShowImage = true;
			this._btnCheckmark.Click += new RibbonControlEventHandler(this.BtnCheckmarkClick);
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
			this._btnRefresh.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnRefresh.Image = global::GarneBex.ExcelAddIn.Properties.Resources.Recalculate;
			this._btnRefresh.Label = "Recalculate";
			this._btnRefresh.Name = "_btnRefresh";
			this._btnRefresh.ShowImage = true;
			this._btnRefresh.Click += new RibbonControlEventHandler(this.BtnRefreshClick);
			// 
			// _btnClearDuringRollForward
			// 
			this._btnClearDuringRollForward.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnClearDuringRollForward.Image = global::GarneBex.ExcelAddIn.Properties.Resources.ClearDuringRollForward;
			this._btnClearDuringRollForward.Label = "Clear During Roll Forward";
			this._btnClearDuringRollForward.Name = "_btnClearDuringRollForward";
			this._btnClearDuringRollForward.ShowImage = true;
			this._btnClearDuringRollForward.Click += new RibbonControlEventHandler(this.BtnClearDuringRollFowardClick);
			// 
			// _groupTickmarks
			// 
			this._groupTickmarks.DialogLauncher = _dlgLaunchTickmarks;
			this._groupTickmarks.Items.Add(this._btnTickmarks);
			this._groupTickmarks.Label = "Tickmarks";
			this._groupTickmarks.Name = "_groupTickmarks";
			// 
			// _btnTickmarks
			// 
			this._btnTickmarks.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnTickmarks.Image = global::GarneBex.ExcelAddIn.Properties.Resources.Tickmark_24;
			this._btnTickmarks.Label = "Load Tickmarks";
			this._btnTickmarks.Name = "_btnTickmarks";
			this._btnTickmarks.ShowImage = true;
			this._btnTickmarks.Click += new RibbonControlEventHandler(this.BtnTickmarksClick);
			// 
			// _groupCustom
			// 
			this._groupCustom.Items.Add(this._btnOptions);
			this._groupCustom.Label = "Custom";
			this._groupCustom.Name = "_groupCustom";
			// 
			// _btnOptions
			// 
			this._btnOptions.ControlSize = RibbonControlSize.RibbonControlSizeLarge;
			this._btnOptions.Image =(global::GarneBex.ExcelAddIn.Properties.Resources.options);
			this._btnOptions.Label = "Options";
			this._btnOptions.Name = "_btnOptions";
			this._btnOptions.ShowImage = true;
			this._btnOptions.Click += new RibbonControlEventHandler(this.BtnOptionsClick);
			// 
			// AfExcelRibbon
			// 
			this.Name = "AfExcelRibbon";
			this.RibbonType = "Microsoft.Excel.Workbook";
			this.Tabs.Add(this.GarneBexTab);
			this.Load += new RibbonUIEventHandler(this.AfExcelRibbonLoad);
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
}

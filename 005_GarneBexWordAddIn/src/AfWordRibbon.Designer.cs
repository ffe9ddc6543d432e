namespace GarneBex.WordAddIn
{
    partial class AfWordRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeComponent()
        {
            Microsoft.Office.Tools.Ribbon.RibbonDialogLauncher ribbonDialogLauncherImpl1 = this.Factory.CreateRibbonDialogLauncher();
            this.GarneBexTab = this.Factory.CreateRibbonTab();
            this._groupGeneral = this.Factory.CreateRibbonGroup();
            this._btnVariable = this.Factory.CreateRibbonButton();
            this._btnWorkpaperReference = this.Factory.CreateRibbonButton();
            this._btnSignoff = this.Factory.CreateRibbonButton();
            this._btnCheckmark = this.Factory.CreateRibbonButton();
            this._groupVariable = this.Factory.CreateRibbonGroup();
            this._btnRefresh = this.Factory.CreateRibbonButton();
            this._groupTickmarks = this.Factory.CreateRibbonGroup();
            this._btnTickmarks = this.Factory.CreateRibbonButton();
            this.GarneBexTab.SuspendLayout();
            this._groupGeneral.SuspendLayout();
            this._groupVariable.SuspendLayout();
            this._groupTickmarks.SuspendLayout();
            // 
            // GarneBexTab
            // 
            this.GarneBexTab.Groups.Add(this._groupGeneral);
            this.GarneBexTab.Groups.Add(this._groupVariable);
            this.GarneBexTab.Groups.Add(this._groupTickmarks);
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
            this._btnVariable.Image = global::GarneBex.WordAddIn.Properties.Resources.Variable;
            this._btnVariable.Label = "Engagement Link";
            this._btnVariable.Name = "_btnVariable";
            this._btnVariable.ShowImage = true;
            this._btnVariable.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnVariableClick);
            // 
            // _btnWorkpaperReference
            // 
            this._btnWorkpaperReference.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this._btnWorkpaperReference.Image = global::GarneBex.WordAddIn.Properties.Resources.workpaper_link;
            this._btnWorkpaperReference.Label = "Workpaper Reference";
            this._btnWorkpaperReference.Name = "_btnWorkpaperReference";
            this._btnWorkpaperReference.ShowImage = true;
            this._btnWorkpaperReference.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnWorkpaperReference);
            // 
            // _btnSignoff
            // 
            this._btnSignoff.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this._btnSignoff.Image = global::GarneBex.WordAddIn.Properties.Resources.sign_off_1;
            this._btnSignoff.Label = "Procedure Completed";
            this._btnSignoff.Name = "_btnSignoff";
            this._btnSignoff.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnSignoffClick);
            // 
            // _btnCheckmark
            // 
            this._btnCheckmark.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this._btnCheckmark.Image = global::GarneBex.WordAddIn.Properties.Resources.check2;
            this._btnCheckmark.Label = "Checkmark";
            this._btnCheckmark.Name = "_btnCheckmark";
            this._btnCheckmark.ShowImage = true;
            this._btnCheckmark.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnCheckmarkClick);
            // 
            // _groupVariable
            // 
            this._groupVariable.Items.Add(this._btnRefresh);
            this._groupVariable.Label = "Link";
            this._groupVariable.Name = "_groupVariable";
            // 
            // _btnRefresh
            // 
            this._btnRefresh.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this._btnRefresh.Image = global::GarneBex.WordAddIn.Properties.Resources.Recalculate;
            this._btnRefresh.Label = "Recalculate";
            this._btnRefresh.Name = "_btnRefresh";
            this._btnRefresh.ShowImage = true;
            this._btnRefresh.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this._btnRefresh_Click);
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
            this._btnTickmarks.Image = global::GarneBex.WordAddIn.Properties.Resources.Tickmark_24;
            this._btnTickmarks.Label = "Load Tickmarks";
            this._btnTickmarks.Name = "_btnTickmarks";
            this._btnTickmarks.ShowImage = true;
            this._btnTickmarks.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BtnTickmarksClick);
            // 
            // AfWordRibbon
            // 
            this.Name = "AfWordRibbon";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.GarneBexTab);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.AfWordRibbon_Load);
            this.GarneBexTab.ResumeLayout(false);
            this.GarneBexTab.PerformLayout();
            this._groupGeneral.ResumeLayout(false);
            this._groupGeneral.PerformLayout();
            this._groupVariable.ResumeLayout(false);
            this._groupVariable.PerformLayout();
            this._groupTickmarks.ResumeLayout(false);
            this._groupTickmarks.PerformLayout();

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab GarneBexTab;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup _groupGeneral;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton _btnVariable;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton _btnSignoff;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton _btnCheckmark;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup _groupVariable;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton _btnRefresh;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup _groupTickmarks;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton _btnTickmarks;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton _btnWorkpaperReference;
    }

    partial class ThisRibbonCollection
    {
        internal AfWordRibbon AfWordRibbon
        {
            get { return this.GetRibbon<AfWordRibbon>(); }
        }
    }
}

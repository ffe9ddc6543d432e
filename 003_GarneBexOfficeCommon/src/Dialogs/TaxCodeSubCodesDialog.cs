/*
 * Hosts a WPF code-and-subcode selection control inside a fixed-size WinForms dialog and hands the
 * user's choices back through public properties. The constructor builds the layout, passes the
 * binder, options, data provider and format into the hosted control and tells it to load. The
 * form's Load event then wires the control's OK and Cancel events. On OK the edited options,
 * chosen combinations and format are copied onto the dialog before it closes with OK, so callers
 * should read those properties only after that result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Collections.Generic;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    public class TaxCodeSubCodesDialog : Form
    {
        private IContainer components;
        private ElementHost elementHost1;
        private TaxCodeSubCodesControl taxCodeSubCodesControl1;

        /// <summary>
        /// InitializeComponent must run first because it creates the host and assigns the control
        /// as its Child. If the child is some other type, the cast yields null and the control is
        /// neither set up nor loaded.
        /// </summary>
        public TaxCodeSubCodesDialog(EngagementBinder engagementBinder,
                                     TaxCodeReportOptions options,
                                     OfficeDataProvider dataProvider,
                                     TaxCodeRptFormat reportFormat)
        {
            this.InitializeComponent();

            var control = this.elementHost1.Child as TaxCodeSubCodesControl;
            if (control != null)
            {
                control.CurrentBinder = engagementBinder;
                control.Options = options;
                control.DataProvider = dataProvider;
                control.ReportFormat = reportFormat;
                control.Load();
            }
        }

        public OfficeDataProvider DataProvider { get; set; }

        public TaxCodeReportOptions Options { get; set; }

        /// <summary>
        /// Stays unset until OK is clicked. Cancel leaves it as it was.
        /// </summary>
        public List<CodeSubcodeCombination> SelectedCodeSubcodes { get; set; }

        public TaxCodeRptFormat ReportFormat { get; set; }

        private void TaxCodeSubCodesDialog_Load(object sender, EventArgs e)
        {
            var control = this.elementHost1.Child as TaxCodeSubCodesControl;
            if (control == null)
                return;

            control.OkClicked += this.control_OkClicked;
            control.CancelClicked += this.control_CancelClicked;
        }

        private void control_CancelClicked(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void control_OkClicked(object sender, EventArgs e)
        {
            var control = sender as TaxCodeSubCodesControl;
            if (control != null)
            {
                // When the control reports a reset, the stored selections on its options object
                // are cleared before that same object is handed to the caller as Options.
                if (control.Reset)
                {
                    control.Options.SelectedCodeSubcodes.Clear();
                }

                this.Options = control.Options;
                this.SelectedCodeSubcodes = control.SelectedCodeSubcodes;
                this.ReportFormat = control.ReportFormat;
            }

            this.DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TaxCodeSubCodesDialog));
            this.elementHost1 = new ElementHost();
            this.taxCodeSubCodesControl1 = new TaxCodeSubCodesControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(669, 297);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.taxCodeSubCodesControl1;
            // 
            // TaxCodeSubCodesDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(669, 297);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TaxCodeSubCodesDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Codes";
            this.Load += this.TaxCodeSubCodesDialog_Load;
            this.ResumeLayout(false);
        }
    }
}

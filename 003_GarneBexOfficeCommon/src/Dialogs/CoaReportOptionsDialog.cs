/*
 * Shows the chart of accounts report options control inside a Windows Forms dialog. The
 * constructor hands the control the binder, the options and the data provider, then tells it to
 * load. The OK and Cancel handlers are attached only when the form loads, and the OK handler
 * copies the control's ReportOptions into Options before setting the result.
 */
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;
using System;
using System.Windows.Forms;

namespace GarneBex.OfficeCommon.Dialogs
{
    public class CoaReportOptionsDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private CoaReportOptionsControl coaReportOptionsControl1;

        public ReportOptions Options { get; set; }

        /// <summary>
        /// The control edits the caller's options object, which Options hands back on OK.
        /// </summary>
        public CoaReportOptionsDialog(EngagementBinder binder, ReportOptions options, OfficeDataProvider officeDataProvider)
        {
            InitializeComponent();
            // The hosted control is looked up through the host's child; if that child is not the
            // expected control, nothing is set up and no handlers are attached.
            var control = elementHost1.Child as CoaReportOptionsControl;

            if (control != null)
            {
                control.CurrentBinder = binder;
                control.Options = options;
                control.DataProvider = officeDataProvider;
                control.Load();
            }
        }

        private void CoaReportOptionsDialog_Load(object sender, EventArgs e)
        {
            var control = elementHost1.Child as CoaReportOptionsControl;

            if (control == null)
            {
                return;
            }

            // Attached at form load rather than in the constructor, so clicks are handled only
            // once the form is shown.
            control.OkClicked += control_OkClicked;
            control.CancelClicked += control_CancelClicked;
        }

        void control_CancelClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// No Close call is made here; on a form shown with ShowDialog, setting DialogResult is
        /// enough to end the dialog.
        /// </summary>
        void control_OkClicked(object sender, EventArgs e)
        {
            var control = sender as CoaReportOptionsControl;

            if (control != null)
            {
                // If the sender is not the control, Options keeps whatever value it held and the
                // result is still OK.
                Options = control.ReportOptions;
            }

            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoaReportOptionsDialog));
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.coaReportOptionsControl1 = new CoaReportOptionsControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(-2, 1);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(524, 560);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.coaReportOptionsControl1;
            // 
            // CoaReportOptionsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 560);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CoaReportOptionsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Chart of Accounts Report Options";
            this.Load += new System.EventHandler(this.CoaReportOptionsDialog_Load);
            this.ResumeLayout(false);
        }
    }
}

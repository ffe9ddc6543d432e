/*
 * Shows a small topmost progress window whose bar callers drive through Progressbar. CreateParams
 * adds a class style that removes the close button and the topmost extended style.
 * ShowWithoutActivation keeps the window from taking focus when it appears.
 */
using System.Windows.Forms;
using GarneBex.OfficeCommon.Properties;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// Afac-227 - We cannot unload the progress bar until the report generation is completed with any type of outcome
    /// (success, failure, exception).
    /// </summary>
    public class ProgressBarDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Exposes the bar so callers can set its Value, Minimum and Maximum while work runs.
        /// </summary>
        public ProgressBar Progressbar
        {
            get { return progressBar; }
            set { progressBar = value; }
        }

        public ProgressBarDialog()
        {
            InitializeComponent();
            TopMost = true;

        }

        #region Implementation

        /// <summary>
        /// Afac-269 - TRST0 in the Process Manager.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 512;
        private const int TVS_NOTOOLTIPS = 128;
        private const int WS_EX_TOPMOST = 0x00000008;

        protected override CreateParams CreateParams
        {
            get
            {
                // Each flag is OR'd into the base values so the standard form styles are kept; the
                // values are read when the window handle is created, so they apply from the first
                // show.
                CreateParams myCp = base.CreateParams;
                myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
                myCp.Style = myCp.Style | TVS_NOTOOLTIPS;
                // Make sure we're always on top of other apps, just to be safe.
                myCp.ExStyle = myCp.ExStyle | WS_EX_TOPMOST;

                return myCp;
            }
        }

        /// <summary>
        /// Returning true shows the window without activating it, so the window that had focus
        /// keeps it.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressBarDialog));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ProgressBarDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressBarDialog";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

namespace GarneBex.OfficeCommon.Dialogs
{
    partial class TaxCodeReportOptionsDialog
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaxCodeReportOptionsDialog));
            this.taxCodeReportOptionsControlHost = new System.Windows.Forms.Integration.ElementHost();
            this.taxCodeReportOptionsControl = new GarneBex.OfficeCommon.Controls.TaxCodeReportOptionsControl();
            this.SuspendLayout();
            // 
            // taxCodeReportOptionsControlHost
            // 
            this.taxCodeReportOptionsControlHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taxCodeReportOptionsControlHost.Location = new System.Drawing.Point(0, 0);
            this.taxCodeReportOptionsControlHost.Name = "taxCodeReportOptionsControlHost";
            this.taxCodeReportOptionsControlHost.Size = new System.Drawing.Size(669, 472);
            this.taxCodeReportOptionsControlHost.TabIndex = 0;
            this.taxCodeReportOptionsControlHost.Text = "taxCodeReportOptionsControl";
            this.taxCodeReportOptionsControlHost.Child = this.taxCodeReportOptionsControl;
            // 
            // TaxCodeReportOptionsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(669, 472);
            this.Controls.Add(this.taxCodeReportOptionsControlHost);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TaxCodeReportOptionsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Custom Excel";
            this.Load += new System.EventHandler(this.TaxCodeReportOptionsDialog_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Integration.ElementHost taxCodeReportOptionsControlHost;
        private Controls.TaxCodeReportOptionsControl taxCodeReportOptionsControl;
    }
}

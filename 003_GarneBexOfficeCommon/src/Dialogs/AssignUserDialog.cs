/*
 * Shows the user assignment control inside a Windows Forms dialog. The constructor hands the
 * control the user being edited, then loads it with the data provider, then subscribes to its
 * OK/Cancel event. That event sets the dialog's result from the button pressed and closes the
 * form, so the caller reads DialogResult after ShowDialog returns.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using GarneBex.BusinessObjects.Roles;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// Hosts the WPF AssignUserControl. The user handed in is the one that is edited: a pick or a
    /// clear is copied into it, and Cancel copies its first values back.
    /// </summary>
    public class AssignUserDialog : Form
    {
        private IContainer components;
        private ElementHost elementHost1;
        private AssignUserControl assignUserControl1;

        public AssignUserDialog(User user, OfficeDataProvider dataProvider)
        {
            this.InitializeComponent();

            // The user is set before Load, so the control has it when it loads its data.
            assignUserControl1.AssignedUser = user;
            assignUserControl1.Load(dataProvider);
            assignUserControl1.OkCancelClicked += (sender, e) =>
            {
                // Any value other than Ok, not just Cancel, is reported as Cancel.
                DialogResult = e.Data == AssignUserControl.Okcancel.Ok ? DialogResult.OK : DialogResult.Cancel;
                Close();
            };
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
            var resources = new ComponentResourceManager(typeof(AssignUserDialog));
            this.elementHost1 = new ElementHost();
            this.assignUserControl1 = new AssignUserControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(450, 420);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Child = this.assignUserControl1;
            // 
            // AssignUserDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(450, 420);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AssignUserDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Users";
            this.ResumeLayout(false);
        }
    }
}

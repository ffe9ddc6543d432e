/*
 * Shows the formula part control inside a Windows Forms dialog. The caller sets IsEditFormulaMode
 * and, when editing, CurrentFormula before showing it; the form's Load handler passes the part to
 * the control and fills its source lists. The control's Save event stores the control's current
 * formula in CurrentFormula and sets OK, and its Cancel event sets Cancel; either result ends the
 * dialog when it is shown with ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using GarneBex.BusinessObjects.Office;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// Hosts the WPF VariableSourceControlV2 with its Save and Cancel buttons, to define one part
    /// of a composite formula. In edit mode CurrentFormula is the part to change; otherwise a new
    /// amount part is defined and CurrentFormula holds it after OK.
    /// </summary>
    public class FormulaPartDetailsDialog : Form
    {
        private IContainer components;
        private ElementHost elementHost1;
        private VariableSourceControlV2 variableSourceControl1;

        public OfficeFormulaSummary CurrentFormula { get; set; }

        public bool IsEditFormulaMode { get; set; }

        public FormulaPartDetailsDialog(OfficeDataProvider dataProvider)
        {
            this.InitializeComponent();

            variableSourceControl1.DataProvider = dataProvider;
            variableSourceControl1.ShowFullDialogControls = true;
            // CurrentFormula is replaced only on Save, so after Cancel it still holds what the
            // caller passed in.
            variableSourceControl1.OnSave += (sender, e) =>
            {
                CurrentFormula = variableSourceControl1.GetCurrentFormula();
                DialogResult = DialogResult.OK;
            };
            variableSourceControl1.OnCancel += (sender, e) => DialogResult = DialogResult.Cancel;
        }

        private void FormulaPartDetailsDialog_Load(object sender, EventArgs e)
        {
            // The caller's composite formula only supplies the period specifiers, which are copied
            // into the new part when it is added.
            var part = IsEditFormulaMode ? CurrentFormula : new OfficeFormulaSummary { IsAmountType = true };

            // Groupings are loaded, then the part is set, then the sources are listed, so the
            // lists are filled with the part already in place.
            variableSourceControl1.RetrieveGroupings();
            variableSourceControl1.SetCurrentFormula(part);
            variableSourceControl1.PopulateSources(false);
            // A new part, or an edited part with no data source, skips this step and starts with
            // no source and name picked.
            if (IsEditFormulaMode && part.DataSourceInfo != null)
            {
                variableSourceControl1.Update(true);
                variableSourceControl1.SetSourceAndName(part.Name);
            }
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
            var resources = new ComponentResourceManager(typeof(FormulaPartDetailsDialog));
            this.elementHost1 = new ElementHost();
            this.variableSourceControl1 = new VariableSourceControlV2();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(420, 455);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Child = this.variableSourceControl1;
            // 
            // FormulaPartDetailsDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(420, 455);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormulaPartDetailsDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Formula Part";
            this.Load += this.FormulaPartDetailsDialog_Load;
            this.ResumeLayout(false);
        }
    }
}

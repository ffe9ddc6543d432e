/*
 * Shows the WPF fund picker above its own OK and Cancel buttons and keeps the picked items in
 * SelectedCodeSubcodes. The constructor copies the caller's selection and clears the IsSelected
 * flag on every combination. It then gives the control its filter type, subitem setting and
 * selection list, and finally calls Load with the combinations. The buttons carry DialogResult
 * values and are the accept and cancel buttons, so Enter and Esc close the dialog the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Controls;

namespace GarneBex.OfficeCommon.InputBoxes
{
    /// <summary>
    /// Hosts the WPF FundGroupingSelectedSubControl, where the funds, types or categories of a
    /// fund filter are ticked. On OK, SelectedCodeSubcodes holds the ticked items; the caller
    /// reads it and DialogResult in its Closed handler.
    /// </summary>
    public class FundGroupingSelectedDialog : Form
    {
        private IContainer components;
        private ElementHost elementHost1;
        private FundGroupingSelectedSubControl fundGroupingSelectedSubControl1;
        private Button buttonOk;
        private Button buttonCancel;

        public List<FundSelected> SelectedCodeSubcodes { get; set; }

        /// <summary>
        /// combinations must not be null, because ForEach runs on it directly. A null
        /// selectedCodeSubcodes starts an empty list instead.
        /// </summary>
        public FundGroupingSelectedDialog(List<FundCodeSubcodeCombination> combinations, List<FundSelected> selectedCodeSubcodes,
                                          FundFilterType fundFilterType, bool showSub)
        {
            this.InitializeComponent();

            // The dialog works on its own list: the caller empties its list before it reads this
            // one. Ticks left on the shared combinations by an earlier, cancelled pick are cleared.
            SelectedCodeSubcodes = selectedCodeSubcodes == null ? new List<FundSelected>() : new List<FundSelected>(selectedCodeSubcodes);
            combinations.ForEach(c => c.IsSelected = false);

            fundGroupingSelectedSubControl1.FundFilterType = fundFilterType;
            fundGroupingSelectedSubControl1.ShowSub = showSub;
            // The control gets the very list object this dialog exposes, so any change the control
            // makes to it is what the caller reads.
            fundGroupingSelectedSubControl1.SelectedCodeSubcodes = SelectedCodeSubcodes;
            fundGroupingSelectedSubControl1.Load(combinations);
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
            var resources = new ComponentResourceManager(typeof(FundGroupingSelectedDialog));
            this.elementHost1 = new ElementHost();
            this.fundGroupingSelectedSubControl1 = new FundGroupingSelectedSubControl();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(669, 400);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Child = this.fundGroupingSelectedSubControl1;
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(501, 408);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(582, 408);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // FundGroupingSelectedDialog
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(669, 440);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FundGroupingSelectedDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Funds";
            this.ResumeLayout(false);
        }
    }
}

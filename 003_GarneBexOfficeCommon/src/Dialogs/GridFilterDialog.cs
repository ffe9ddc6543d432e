/*
 * Wraps a WPF filter editor in a fixed-size Windows Forms dialog and turns its three buttons into
 * a result. The caller sets FilterChoice, which also loads that filter into the control. OK and
 * Cancel both go through CloseWith, which stamps the action on that same object and sets
 * DialogResult. Clear only resets the control's selection and filter, and the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.OfficeCommon.Controls;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// Hosts the WPF CustomFilterControl, where the account filter of a report is edited. The
    /// filter to edit goes in through FilterChoice before Show; when the dialog closes,
    /// FilterChoice holds the edited filter and its Action: ApplyFilter for OK, None for Cancel.
    /// Clear resets the filter to no condition and leaves the dialog open.
    /// </summary>
    public class GridFilterDialog : Form
    {
        private IContainer components;
        private ElementHost elementHost1;
        private CustomFilterControl customFilterControl1;
        private FilterDetail _filterChoice;

        /// <summary>
        /// The setter writes to the control, which the constructor has already built. Set it before
        /// OK or Cancel can be clicked, because CloseWith writes FilterChoice.Action.
        /// </summary>
        public FilterDetail FilterChoice
        {
            get => _filterChoice;
            set
            {
                _filterChoice = value;
                customFilterControl1.SetCurrentFilter(value);
            }
        }

        public GridFilterDialog()
        {
            this.InitializeComponent();
            customFilterControl1.OkClicked += (sender, e) => CloseWith(FilterDetailAction.ApplyFilter);
            customFilterControl1.CancelClicked += (sender, e) => CloseWith(FilterDetailAction.None);
            customFilterControl1.ClearClicked += (sender, e) =>
            {
                customFilterControl1.SetSelectedIndexAtFirstRow();
                customFilterControl1.GetCurrentFilter(FilterDetailAction.ClearFilter);
            };
        }

        /// <summary>
        /// Only OK reads the edited filter back from the control, while Cancel marks the action
        /// None without reading it. ApplyFilter gives DialogResult.OK and every other action gives
        /// Cancel.
        /// </summary>
        private void CloseWith(FilterDetailAction action)
        {
            if (action == FilterDetailAction.ApplyFilter)
            {
                customFilterControl1.GetCurrentFilter(action);
            }
            FilterChoice.Action = action;
            DialogResult = action == FilterDetailAction.ApplyFilter ? DialogResult.OK : DialogResult.Cancel;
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
            var resources = new ComponentResourceManager(typeof(GridFilterDialog));
            this.elementHost1 = new ElementHost();
            this.customFilterControl1 = new CustomFilterControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(360, 380);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Child = this.customFilterControl1;
            // 
            // GridFilterDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 380);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GridFilterDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Filter";
            this.ResumeLayout(false);
        }
    }
}

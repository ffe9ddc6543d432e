/*
 * Edits the options for the divisional trial balance report. The constructor binds the sort-order
 * combo and sizes the embedded division detail control to a 640-wide layout with a 140-wide first
 * column. SetReportOptions stores the options, fills in a missing sort order from the combo's
 * default and binds the options as the DataContext. CurrentBinder and DataProvider are only held
 * here; the owning options control assigns them.
 */
using System.Windows;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class TrialBalanceDivisionalControl
    {

        public TrialBalanceDivisionalReportOptions CurrentOptions { get; set; }

        public EngagementBinder CurrentBinder { get; set; }


        /// <summary>
        /// Gets the Data Provider.
        /// </summary>
        /// <value>The Data Provider.</value>
        public OfficeDataProvider DataProvider { get; set; }

        public TrialBalanceDivisionalControl()
        {
            InitializeComponent();

            BindReportFormat();

            // The division detail control comes from the markup, and the width changes are applied
            // only when it exists.
            if (this._divisionDetailControl != null)
            {
                this._divisionDetailControl.DivisionLayoutRoot.Width = 640;
                this._divisionDetailControl.DivisionGroupGrid.ColumnDefinitions[0].Width = new GridLength(140);
            }
        }

        public void SetReportOptions(TrialBalanceDivisionalReportOptions reportOptions)
        {
            CurrentOptions = reportOptions;
            // Options saved without a sort order take the list's default, which the bound combo
            // would otherwise clear.
            if (reportOptions.ReportFormat == TrialBalanceRptFormat.None)
                reportOptions.ReportFormat = (TrialBalanceRptFormat)ComboBoxSortOrder.SelectedValue;
            // The DataContext is assigned after the format is filled in, so the combo binds to a
            // real value rather than None.
            DataContext = CurrentOptions;
        }

        private void BindReportFormat()
        {
            ComboBoxSortOrder.ItemsSource = new TrialBalanceRptFormatList().Pairs;
            ComboBoxSortOrder.DisplayMemberPath = "Description";
            ComboBoxSortOrder.SelectedValuePath = "Format";

            // Index 1 is the second TrialBalanceRptFormatList pair; SetReportOptions falls back to
            // it for unsorted options.
            ComboBoxSortOrder.SelectedIndex = 1;
        }
    }
}

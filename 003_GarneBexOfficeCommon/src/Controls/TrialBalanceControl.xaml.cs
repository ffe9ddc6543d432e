/*
 * Edits the options for a trial balance report. The constructor fills the sort-order combo first.
 * SetReportOptions then binds a given options object as the DataContext and shows or hides the
 * division controls according to the binder's engagement structure. CurrentBinder has to be
 * assigned before SetReportOptions; if it is null, the division checkbox row is collapsed.
 */
namespace GarneBex.OfficeCommon.Controls
{
    #region Using Directives
    using System.Windows;
    using System.Windows.Controls;
    using GarneBex.BusinessObjects.EngagementManagement;
    using GarneBex.BusinessObjects.Enumerations;
    using GarneBex.BusinessObjects.Reports;
    using GarneBex.OfficeCommon.Services;
    #endregion

    public partial class TrialBalanceControl : UserControl
    {

        /// <summary>
        /// Set only by SetReportOptions, and the same object becomes the DataContext, so edits made
        /// through the bindings land directly on it.
        /// </summary>
        public TrialBalanceReportOptions CurrentOptions { get; set; }

        public EngagementBinder CurrentBinder { get; set; }

        /// <summary>
        /// Gets the Data Provider.
        /// </summary>
        /// <value>The Data Provider.</value>
        public OfficeDataProvider DataProvider { get; set; }

        public TrialBalanceControl()
        {
            InitializeComponent();

            // Binding here means the combo already has a selected value when SetReportOptions
            // reads it for options whose format is None.
            BindReportFormat();
        }

        public void SetReportOptions(TrialBalanceReportOptions reportOptions)
        {
            CurrentOptions = reportOptions;
            // Options saved without a sort order take the list's default, which the bound combo
            // would otherwise clear.
            if (reportOptions.ReportFormat == TrialBalanceRptFormat.None)
                reportOptions.ReportFormat = (TrialBalanceRptFormat)ComboBoxSortOrder.SelectedValue;
            DataContext = CurrentOptions;

            // Consolidated engagements show the group-by-division and multi-sheet checkboxes in a
            // 30-high row. Any other structure, or a null binder, sets that row's height to 0,
            // which hides whatever it holds.
            if (this.CurrentBinder != null && this.CurrentBinder.EngagementStructure == EngagementStructureType.Consolidated)
            {
                CheckGroupByDivision.Visibility = Visibility.Visible;
                ChkBoxDivisionIncludeMultiSheets.Visibility = Visibility.Visible;
                ChkBoxDivisionIncludeMultiSheetsGridRow.Height = new GridLength(30);
            }
            else
            {
                if (this.CurrentBinder != null && this.CurrentBinder.EngagementStructure == EngagementStructureType.None)
                {
                    ChkBoxDivisionIncludeMultiSheetsGridRow.Height = new GridLength(0);
                }
                else
                {
                    //Single
                    ChkBoxDivisionIncludeMultiSheetsGridRow.Height = new GridLength(0);
                }
            }
        }

        private void BindReportFormat()
        {
            ComboBoxSortOrder.ItemsSource = new TrialBalanceRptFormatList().Pairs;
            ComboBoxSortOrder.DisplayMemberPath = "Description";
            ComboBoxSortOrder.SelectedValuePath = "Format";

            // Index 1 picks the second pair in TrialBalanceRptFormatList as the default, and that
            // value is what SetReportOptions copies into options saved with format None.
            ComboBoxSortOrder.SelectedIndex = 1;
        }
    }
}

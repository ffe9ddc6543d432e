/*
 * Shows the tax-code report options in a hosted WPF control and, when the user presses OK, decides
 * whether the options are valid and whether they differ from what the dialog opened with. The
 * constructor snapshots the incoming options into OrginalOptions before handing them to the
 * control, so later edits can be compared against that copy. On OK the column setup is validated
 * first; an invalid setup shows an error and keeps the dialog open. Otherwise OptionChanged
 * compares the snapshot field by field, with helpers covering columns, code/subcode pairs and the
 * code range, and the answer becomes DialogResult OK or No.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// This class provide ability to hold the TaxCodeReportOptions.
    /// </summary>
    public partial class TaxCodeReportOptionsDialog : Form
    {
        #region Public Property(s)
        /// <summary>
        ///  This property hold the Office Data Provider for Current Account. 
        /// </summary>
        public OfficeDataProvider DataProvider { get; set; }

        /// <summary>
        /// This property hold the Report Options.
        /// </summary>
        public ReportOptions Options { get; set; }

        /// <summary>
        /// This property Message Box Result .
        /// </summary>
        public System.Windows.MessageBoxResult MessageBoxResult { get; set; }

        /// <summary>
        /// This property hold the Orginal options.
        /// </summary>
        public TaxCodeReportOptions OrginalOptions { get; set; }

       
        #endregion

        #region Constructor

        public TaxCodeReportOptionsDialog(EngagementBinder engagementBinder, ReportOptions options, OfficeDataProvider dataProvider)
        {
            InitializeComponent();
            // A new object is always created, so OrginalOptions is non-null even when options is
            // null.
            OrginalOptions = new TaxCodeReportOptions();
            if (options != null)
            {
                var temp = options as TaxCodeReportOptions;
                // The control receives the options object itself; OrginalOptions is a separate
                // object filled by Copy, which the OK handler later compares against.
                OrginalOptions.Copy(temp);
            }

            TaxCodeReportOptionsControl taxCodeOption = taxCodeReportOptionsControlHost.Child as TaxCodeReportOptionsControl;

            if (taxCodeOption != null)
            {
                taxCodeOption.CurrentBinder = engagementBinder;
                taxCodeOption.Options = options;
                taxCodeOption.DataProvider = dataProvider;
                taxCodeOption.Load();
            }
        }
        #endregion

        #region Private Method(s)

        private void TaxCodeReportOptionsDialog_Load(object sender, EventArgs e)
        {
            TaxCodeReportOptionsControl control = taxCodeReportOptionsControlHost.Child as TaxCodeReportOptionsControl;

            if (control == null)
                return;
            // Handlers are attached on Load, after the constructor has already loaded the control.
            control.OkClicked += control_OkClicked;
            control.CancelClicked += control_CancelClicked;
            

        }

        void control_CancelClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void control_OkClicked(object sender, EventArgs e)
        {
            TaxCodeReportOptionsControl control = sender as TaxCodeReportOptionsControl;

            if (control != null)
            {
                // Options is replaced only when the sender is the control; otherwise the value
                // already in the property is used.
                Options = control.ReportOptions;
            }

            var options = Options as TaxCodeReportOptions;

            if (options != null)
            {
                // If Options is not TaxCodeReportOptions or has no ReportConfigDetails, no
                // DialogResult is set and the dialog stays open.
                var gridDetails = options.ReportConfigDetails;
                if (gridDetails != null)
                {
                    var error = gridDetails.GetInvalidRecordError();
                    // Any error type other than None blocks the result; the return leaves
                    // DialogResult unset so the user can correct the grid.
                    if (error.ErrorType != GarneBex.BusinessObjects.Enumerations.TbGridCfgSetupViewErrorType.None)
                    {
                       System.Windows.MessageBox.Show(error.ErrorText, "GarneBex", System.Windows.MessageBoxButton.OK,
                                        System.Windows.MessageBoxImage.Error);   
                        return;
                    }
                    else
                    {
                        // Setting DialogResult on a modally shown form closes it, so no Close call
                        // is needed. No tells the caller the user confirmed without changing
                        // anything, and OK tells it that something changed.
                        if (OptionChanged(OrginalOptions, options))
                        {

                            DialogResult = DialogResult.OK;
                        }
                        else
                            DialogResult = DialogResult.No;
                    }
                }

            }

          
        }
        #endregion
        /// <summary>
        /// Returns true when any compared setting differs. The &amp;&amp; chain stops at the first
        /// mismatch, so, for example, differing ReportFormat values skip the list comparisons
        /// entirely. Any exception from the comparisons counts as a change, which leads the caller
        /// to DialogResult.OK.
        /// </summary>
        private bool OptionChanged(TaxCodeReportOptions orginalOption, TaxCodeReportOptions newOption)
        {
            try
            {
                ReportOptionHelper tbOptionHelper = new ReportOptionHelper();
                return (!(orginalOption.ReportFormat == newOption.ReportFormat &&
                         orginalOption.IncludeZeroBalance == newOption.IncludeZeroBalance &&
                         orginalOption.IncludeCodesWithActivity == newOption.IncludeCodesWithActivity &&
                         orginalOption.IncludeAllCodes == newOption.IncludeAllCodes &&
                         orginalOption.ShowSelectedCodes == newOption.ShowSelectedCodes &&
                         orginalOption.IncludeEmptyCodes == newOption.IncludeEmptyCodes &&
                         orginalOption.IncludeJeDetail == newOption.IncludeJeDetail &&
                         orginalOption.IncludeTickmarks == newOption.IncludeTickmarks &&
                         orginalOption.ShowAllCodes == newOption.ShowAllCodes &&
                         orginalOption.IncludeM3Codes == newOption.IncludeM3Codes &&
                         orginalOption.GroupByDivision == newOption.GroupByDivision &&
                         orginalOption.IncludeMultiSheets == newOption.IncludeMultiSheets &&
                         orginalOption.ShowRange == newOption.ShowRange &&
                         !tbOptionHelper.FilterChanged(orginalOption.FilterDetail, newOption.FilterDetail) &&
                         !(ColumnsChanged(orginalOption, newOption)) &&
                         !(SelctedCodeSubCodesChanged(orginalOption, newOption)) &&
                         !SelectedRangeChanged(orginalOption, newOption)
                         ));
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Compares column definitions position by position and returns true at the first
        /// difference. If either side lacks ReportConfigDetails or Details, the columns count as
        /// unchanged, and any exception counts as changed.
        /// </summary>
        private bool ColumnsChanged(TaxCodeReportOptions orginalOption, TaxCodeReportOptions newOption)
        {
            try
            {
                if (orginalOption.ReportConfigDetails != null && orginalOption.ReportConfigDetails.Details != null &&
                        newOption.ReportConfigDetails != null && newOption.ReportConfigDetails.Details != null)
                {

                    // A different count decides at once: for example, 3 columns before and 4 after
                    // returns true before any item is read. Equal counts keep the indexed read
                    // below in range.
                    if (orginalOption.ReportConfigDetails.Details.Count != newOption.ReportConfigDetails.Details.Count)
                        return true;
                    int index = 0;
                    foreach (var item in orginalOption.ReportConfigDetails.Details)
                    {

                        var newOptionItem = newOption.ReportConfigDetails.Details[index];
                        if (item.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.AccountNumber
                            && newOptionItem.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.AccountNumber)
                        {
                            // Division settings are compared only when both columns at this
                            // position are AccountNumber columns.
                            if (item.ShowAllDivisions != newOptionItem.ShowAllDivisions)
                                return true;
                            if (item.ShowSelectedDivisions != newOptionItem.ShowSelectedDivisions)
                                return true;
                            if (item.SelectedDivisions.Count != newOptionItem.SelectedDivisions.Count)
                                return true;
                            // Division lists of equal, nonzero length are compared by Id in order,
                            // so the same divisions in a different order count as a change.
                            if (item.SelectedDivisions != null && newOptionItem.SelectedDivisions != null &&
                                item.SelectedDivisions.Count > 0 && newOptionItem.SelectedDivisions.Count > 0
                                    && (!item.SelectedDivisions.Select(d => d.Id).SequenceEqual(newOptionItem.SelectedDivisions.Select(d => d.Id))))
                            {
                                return true;
                            }
                            if (item.FundFilterType != newOptionItem.FundFilterType)
                                return true;
                            if (item.SavedSelectedFundItems != newOptionItem.SavedSelectedFundItems)
                                return true;
                        }
                        // Two UserDefined columns compare only their labels, and two other columns
                        // compare description and variance label. A UserDefined column opposite a
                        // non-UserDefined one reaches the final else and counts as changed.
                        if (item.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined
                                && newOptionItem.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined)
                        {
                            if (item.UserDefinedColumnLabel != newOptionItem.UserDefinedColumnLabel)
                                return true;
                        }
                        else if (item.ColumnType != GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined
                                && newOptionItem.ColumnType != GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined)
                        {
                            if (item.SetupViewColumnDescription != newOptionItem.SetupViewColumnDescription)
                                return true;
                            if (item.VarianceLabel != newOptionItem.VarianceLabel)
                                return true;
                        }
                        else
                            return true;

                        index++;
                    }
                }
                // Reached when every column pair matched, or when the details were missing on
                // either side.
                return false;
            }
            catch
            {
                return true;
            }
        }
      

        /// <summary>
        /// Compares the selected code/subcode pairs in order by CodeKey and SubcodeKey. Null
        /// options or lists on either side count as unchanged, and a different count counts as
        /// changed. For example, pairs (10,1),(12,0) against (10,1),(12,2) return true at the
        /// second item.
        /// </summary>
        private bool SelctedCodeSubCodesChanged(TaxCodeReportOptions orginalOption, TaxCodeReportOptions newOption)
        {
            try
            {
                if (orginalOption != null && orginalOption.SelectedCodeSubcodes != null && newOption != null &&
                        newOption.SelectedCodeSubcodes != null)
                {
                    if (orginalOption.SelectedCodeSubcodes.Count != newOption.SelectedCodeSubcodes.Count)
                        return true;
                    int index = 0;
                    foreach (var item in orginalOption.SelectedCodeSubcodes)
                    {
                        var newOptionItem = newOption.SelectedCodeSubcodes[index];

                        if (item.CodeKey != newOptionItem.CodeKey || item.SubcodeKey != newOptionItem.SubcodeKey)
                            return true;

                        index++;
                    }
                }
                return false;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Treats the code range as changed when either endpoint's CodeKey differs; for example, R1
        /// 5 and R2 9 before against R1 5 and R2 7 after returns true. A null endpoint makes
        /// reading CodeKey throw, and the catch turns that into true.
        /// </summary>
        private bool SelectedRangeChanged(TaxCodeReportOptions orginalOption, TaxCodeReportOptions newOption)
        {
            try
            {
                if (orginalOption != null && newOption != null)
                {
                    if (orginalOption.SelectedCodeR1.CodeKey != newOption.SelectedCodeR1.CodeKey
                        || orginalOption.SelectedCodeR2.CodeKey != newOption.SelectedCodeR2.CodeKey)
                    {
                        return true;
                    }
                    // When both original endpoints have a nonzero CodeKey, a missing endpoint in
                    // the new options counts as a change.
                    if ((orginalOption.SelectedCodeR1.CodeKey != 0 && orginalOption.SelectedCodeR2.CodeKey != 0))
                    {
                        if (newOption.SelectedCodeR1 == null || newOption.SelectedCodeR2 == null)
                        {
                            return true;
                        }
                    }

                }

                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}

/*
 * Shows a hosted WPF options control for a grouping schedule report and decides whether the user's
 * OK is a real change. The constructor saves the incoming options into OrginalOptions, gives the
 * options to the control and loads it; the form's Load event then attaches the OK and Cancel
 * events. On OK the edited options are checked for column errors. An error shows a message and
 * keeps the dialog open. Otherwise OptionChanged compares the saved options with the edited ones,
 * field by field, then the columns, the chosen codes and the code range, and the result is OK when
 * anything differs and No when nothing does.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

// ReSharper disable once CheckNamespace

namespace GarneBex.OfficeCommon.Dialogs
{
    public partial class AccountGrpReportOptionsDialog : Form
    {
        public OfficeDataProvider DataProvider { get; set; }
        public ReportOptions Options { get; set; }
        public MessageBoxResult MessageBoxResult { get; set; }
        /// <summary>
        /// Baseline taken at construction and compared with the edited options when OK is pressed.
        /// </summary>
        public GrpSchedReportOptions OrginalOptions { get; set; }

        public AccountGrpReportOptionsDialog(EngagementBinder engagementBinder, ReportOptions options, OfficeDataProvider dataProvider)
        {
            InitializeComponent();
            // Created even when options is null, so a baseline object exists for the comparison.
            OrginalOptions = new GrpSchedReportOptions();

            if (options != null)
            {
                GrpSchedReportOptions grpSchedOptions = options as GrpSchedReportOptions;
                // The copy is taken before the control receives options and can edit them.
                OrginalOptions.Copy(grpSchedOptions);
            }

            // elementHost1.Child is assigned in InitializeComponent, so this lookup depends on the
            // call above.
            var control = elementHost1.Child as AccountGrpReportOptionsControl;
            if (control != null)
            {
                control.CurrentBinder = engagementBinder;
                control.Options = options;
                control.DataProvider = dataProvider;
                // Load runs after all inputs are set, so the control sees them when it loads.
                control.Load();
            }
        }

        private void AccountGrpReportOptionsDialog_Load(object sender, EventArgs e)
        {
            var control = elementHost1.Child as AccountGrpReportOptionsControl;
            if (control == null)
            {
                return;
            }

            // Handlers are attached only when the form loads; OK or Cancel raised before that
            // reach no handler here.
            control.OkClicked += ControlOkClicked;
            control.CancelClicked += ControlCancelClicked;
        }

        private void ControlCancelClicked(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void ControlOkClicked(object sender, EventArgs e)
        {
            AccountGrpReportOptionsControl control = sender as AccountGrpReportOptionsControl;
            if (control != null)
            {
                // The control's ReportOptions becomes this dialog's Options whether or not the
                // checks below pass.
                Options = control.ReportOptions;
            }

            // Only grouping schedule options are validated and compared; for any other type, and
            // when ReportConfigDetails is null, no DialogResult is set and the form stays open.
            if (Options is GrpSchedReportOptions)
            {
                var tgridCfgDeail = (Options as GrpSchedReportOptions).ReportConfigDetails;
                if (tgridCfgDeail != null)
                {
                    var validationError = tgridCfgDeail.GetInvalidRecordError();
                    // Any error type other than None stops the OK. The message is shown with a
                    // Hand icon, and returning without a DialogResult leaves the dialog open so
                    // the user can correct it.
                    if (validationError.ErrorType != GarneBex.BusinessObjects.Enumerations.TbGridCfgSetupViewErrorType.None)
                    {
                        System.Windows.MessageBox.Show(validationError.ErrorText, "GarneBex",
                           MessageBoxButton.OK,
                           MessageBoxImage.Hand);

                        return;
                    }

                    // OK means something changed. No means the user confirmed but nothing differs
                    // from the baseline. Setting either value on a modally shown form closes it.
                    if (OptionChanged(OrginalOptions, (GrpSchedReportOptions)Options) == true)
                    {
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        DialogResult = DialogResult.No;
                    }
                }
            }
        }

        /// <summary>
        /// A single short-circuit OR chain. Scalar settings are compared first, then the filter
        /// through ReportOptionHelper.FilterChanged, then the column, code-subcode and range
        /// helpers, so each later check runs only when every earlier one found no difference. The
        /// string fields use C# value equality.
        /// </summary>
        private bool OptionChanged(GrpSchedReportOptions orginalOption, GrpSchedReportOptions newOption)
        {
            try
            {
                ReportOptionHelper helper = new ReportOptionHelper();

                return orginalOption.ReportFormat != newOption.ReportFormat
                   || orginalOption.GrpSchedDbKey != newOption.GrpSchedDbKey
                   || orginalOption.IncludeZeroBalance != newOption.IncludeZeroBalance
                   || orginalOption.IncludeAccGrpsWithActivity != newOption.IncludeAccGrpsWithActivity
                   || orginalOption.IncludeAllAcctGrps != newOption.IncludeAllAcctGrps
                   || orginalOption.ShowSelectedCodes != newOption.ShowSelectedCodes
                   || orginalOption.IncludeEmptyCodes != newOption.IncludeEmptyCodes
                   || orginalOption.IncludeJeDetail != newOption.IncludeJeDetail
                   || orginalOption.IncludeTickmarks != newOption.IncludeTickmarks
                   || orginalOption.ShowAllCodes != newOption.ShowAllCodes
                   || orginalOption.GroupByDivision != newOption.GroupByDivision
                   || orginalOption.GroupByFund != newOption.GroupByFund
                   || orginalOption.IncludeGroupByFund != newOption.IncludeGroupByFund
                   || orginalOption.GroupByFundIncludeSheets != newOption.GroupByFundIncludeSheets
                   || orginalOption.GroupByFundSheetsSelectedString != newOption.GroupByFundSheetsSelectedString
                   || orginalOption.IncludeMultiSheets != newOption.IncludeMultiSheets
                   || orginalOption.ShowRange != newOption.ShowRange
                   || orginalOption.IncludeWpReferences != newOption.IncludeWpReferences
                   || helper.FilterChanged(orginalOption.FilterDetail, newOption.FilterDetail) == true
                   || ColumnsChanged(orginalOption, newOption)
                   || SelctedCodeSubCodesChanged(orginalOption, newOption)
                   || SelectedRangeChanged(orginalOption, newOption);
            }
            catch
            {
                // Any exception during the comparison counts as a change, so a failed comparison
                // still yields OK.
                return true;
            }
        }

        /// <summary>
        /// Compares the report columns position by position and stops at the first difference.
        /// Missing ReportConfigDetails or Details on either side returns false; differing column
        /// counts return true.
        /// </summary>
        private bool ColumnsChanged(GrpSchedReportOptions orginalOption, GrpSchedReportOptions newOption
            )
        {
            bool setupViewChanged = false;

            try
            {
                if (orginalOption.ReportConfigDetails != null
                    && orginalOption.ReportConfigDetails.Details != null
                    && newOption.ReportConfigDetails != null
                    && newOption.ReportConfigDetails.Details != null)
                {
                    if (orginalOption.ReportConfigDetails.Details.Count != newOption.ReportConfigDetails.Details.Count)
                    {
                        setupViewChanged = true;
                    }
                    else
                    {
                        // i indexes the new list in step with the foreach over the original list.
                        // Equal counts keep it within range.
                        int i = 0;

                        foreach (var orginalDetail in orginalOption.ReportConfigDetails.Details)
                        {
                            var newDetail = newOption.ReportConfigDetails.Details[i];

                            // The division settings are compared only when both columns at this
                            // position are account number columns, which carry them.
                            if (orginalDetail.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.AccountNumber
                                && newDetail.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.AccountNumber)
                            {
                                // Division checks run in order: both flags, then count, then the
                                // ordered division Ids. Lists [A, B] and [B, A] have equal counts
                                // but fail SequenceEqual, so reordering divisions counts as a
                                // change. The fund filter type and saved fund items are compared
                                // last.
                                if (orginalDetail.ShowAllDivisions != newDetail.ShowAllDivisions)
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                                else if (orginalDetail.ShowSelectedDivisions != newDetail.ShowSelectedDivisions)
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                                else if (orginalDetail.SelectedDivisions.Count != newDetail.SelectedDivisions.Count)
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                                else if (orginalDetail.SelectedDivisions != null && newDetail.SelectedDivisions != null
                                   && orginalDetail.SelectedDivisions.Count > 0 && newDetail.SelectedDivisions.Count > 0
                                   && !orginalDetail.SelectedDivisions.Select(d => d.Id).SequenceEqual(newDetail.SelectedDivisions.Select(d => d.Id)))
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                                else if (orginalDetail.FundFilterType != newDetail.FundFilterType)
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                                else if (orginalDetail.SavedSelectedFundItems != newDetail.SavedSelectedFundItems)
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                            }

                            // After the account number checks, each pair of columns falls into one
                            // of three cases. If both are user-defined, their labels are compared.
                            // If neither is, their description and variance label are compared. If
                            // only one is, that is a change. Example: original [AccountNumber,
                            // UserDefined] against new [AccountNumber, a non-user-defined column]
                            // reaches the final else at index 1 and returns true.
                            if (orginalDetail.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined
                                && newDetail.ColumnType == GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined)
                            {
                                if (orginalDetail.UserDefinedColumnLabel != newDetail.UserDefinedColumnLabel)
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                            }
                            else if (orginalDetail.ColumnType != GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined
                                && newDetail.ColumnType != GarneBex.BusinessObjects.Enumerations.TbFieldType.UserDefined)
                            {
                                if (orginalDetail.SetupViewColumnDescription != newDetail.SetupViewColumnDescription
                                    || orginalDetail.VarianceLabel != newDetail.VarianceLabel)
                                {
                                    setupViewChanged = true;
                                    break;
                                }
                            }
                            else
                            {
                                setupViewChanged = true;
                                break;
                            }

                            // Reached only when the pair at this position matched; every mismatch
                            // breaks out above.
                            i++;
                        }
                    }
                }
                else
                {
                    // Missing column details on either side count as unchanged, not as a change.
                    setupViewChanged = false;
                }
            }
            catch
            {
                // An exception while comparing columns counts as a change.
                setupViewChanged = true;
            }

            return setupViewChanged;
        }

        /// <summary>
        /// Ordered comparison of the selected code-subcode pairs by CodeKey and SubcodeKey.
        /// Example: [(1,2),(3,4)] against [(3,4),(1,2)] has equal counts but differs at index 0, so
        /// it returns true. A null options object or list on either side returns false.
        /// </summary>
        private bool SelctedCodeSubCodesChanged(GrpSchedReportOptions orginalOption, GrpSchedReportOptions newOption)
        {
            bool selectedCodeSubCodesChanged = false;

            try
            {
                if (orginalOption != null && orginalOption.SelectedCodeSubcodes != null
                    && newOption != null && newOption.SelectedCodeSubcodes != null)
                {
                    if (orginalOption.SelectedCodeSubcodes.Count != newOption.SelectedCodeSubcodes.Count)
                    {
                        selectedCodeSubCodesChanged = true;
                    }
                    else
                    {
                        int i = 0;

                        foreach (var orginal in orginalOption.SelectedCodeSubcodes)
                        {
                            // Equal counts, checked above, keep this index within the new list.
                            var newCode = newOption.SelectedCodeSubcodes[i];

                            if (orginal.CodeKey != newCode.CodeKey
                                || orginal.SubcodeKey != newCode.SubcodeKey)
                            {
                                selectedCodeSubCodesChanged = true;
                                break;
                            }

                            i++;
                        }
                    }
                }
                else
                {
                    // Missing selections on either side count as unchanged.
                    selectedCodeSubCodesChanged = false;
                }
            }
            catch
            {
                // An exception while comparing selections counts as a change.
                selectedCodeSubCodesChanged = true;
            }

            return selectedCodeSubCodesChanged;
        }

        /// <summary>
        /// Compares only the CodeKey of the two range ends, R1 and R2. An exception, such as one
        /// from reading a null range object, goes to the catch block and reports a change. Null
        /// options on either side return false.
        /// </summary>
        private bool SelectedRangeChanged(GrpSchedReportOptions orginalOption, GrpSchedReportOptions newOption)
        {
            try
            {
                if (orginalOption != null && newOption != null)
                {
                    //checking code1
                    if (orginalOption.SelectedCodeR1.CodeKey != newOption.SelectedCodeR1.CodeKey
                        || orginalOption.SelectedCodeR2.CodeKey != newOption.SelectedCodeR2.CodeKey)
                    {
                        return true;
                    }

                    if (orginalOption.SelectedCodeR1.CodeKey != 0
                        && orginalOption.SelectedCodeR2.CodeKey != 0)
                    {
                        if (newOption.SelectedCodeR1 == null
                            || newOption.SelectedCodeR2 == null)
                        {
                            return true;
                        }
                    }

                }

                // Both range ends have the same code keys, so the range is treated as unchanged.
                return false;
            }
            catch
            {
                return true;
            }
        }
    }
}

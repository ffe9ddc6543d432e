/*
 * Hosts a WPF trial-balance report options control inside a WinForms dialog and reports whether
 * the user changed anything. The constructor snapshots the incoming options into OrginalOptions,
 * then passes the options, binder and data provider to the hosted control and loads it. The form's
 * Load event wires the control's OK and Cancel events. On OK the control's options become the
 * dialog's, the grid configuration is checked for a record error, and the options are compared
 * with the snapshot. A change closes with OK and no change with No, while an error message keeps
 * the dialog open.
 */
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace GarneBex.OfficeCommon.Dialogs
{
    public class TrialBalanceReportOptionsDialog : Form
    {
        private IContainer components;
        private ElementHost elementHost1;
        private TrialBalanceReportOptionsControl trialBalanceReportOptionsControl;

        /// <summary>
        /// The options as they were before editing, kept for the comparison on OK. When no options
        /// are passed in, it stays a freshly constructed instance.
        /// </summary>
        public TrialBalanceReportOptions OrginalOptions { get; set;}

        public TrialBalanceReportOptions ReportOptions { get; set; }

        /// <summary>
        /// Base-typed view of ReportOptions. The as-cast in the setter stores null for options of
        /// any other type.
        /// </summary>
        public ReportOptions Options
        {
            get { return this.ReportOptions; }
            set { this.ReportOptions = value as TrialBalanceReportOptions; }
        }

        public TrialBalanceReportOptionsDialog(EngagementBinder engagementBinder, ReportOptions options, OfficeDataProvider dataProvider)
        {
            this.InitializeComponent();
            this.OrginalOptions = new TrialBalanceReportOptions();
            if (options != null)
            {
                TrialBalanceReportOptions result = options as TrialBalanceReportOptions;
                this.OrginalOptions.Copy(result);
            }
            var control = this.elementHost1.Child as TrialBalanceReportOptionsControl;
            if (control != null)
            {
                control.CurrentBinder = engagementBinder;
                control.Options = options;
                control.DataProvider = dataProvider;
                control.Load();
            }
        }


        /// <summary>
        /// Attaches the OK and Cancel handlers only if the host's child really is the expected
        /// control. Otherwise its buttons cannot close the dialog.
        /// </summary>
        private void TrialBalanceReportOptionsDialog_Load(object sender, EventArgs e)
        {
            var control = this.elementHost1.Child as TrialBalanceReportOptionsControl;
            if (control == null)
                return;

            control.OkClicked += this.control_OkClicked;
            control.CancelClicked += this.control_CancelClicked;
        }

        private void control_CancelClicked(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Returning early after the error message leaves DialogResult unset, so the modal dialog
        /// stays open. Setting DialogResult below is what closes a dialog shown with ShowDialog. If
        /// the options or their configuration are null, no result is set and the dialog also stays
        /// open.
        /// </summary>
        private void control_OkClicked(object sender, EventArgs e)
        {
           
            var control = sender as TrialBalanceReportOptionsControl;
            if (control != null)
            {
                this.Options = control.ReportOptions;
            }

            var ops = this.Options as TrialBalanceReportOptions;
            if (ops != null)
            {
                var config = ops.ReportConfigDetails;
                if (config != null)
                {
                    var recordError = config.GetInvalidRecordError();
                    //Test for errors
                    if (recordError.ErrorType != TbGridCfgSetupViewErrorType.None)
                    {
                        System.Windows.MessageBox.Show(recordError.ErrorText, "GarneBex", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        return;
                    }

                    // OK means something differs from the snapshot. No means the user confirmed
                    // without changing anything, which keeps that case apart from Cancel.
                    if (this.OptionChanged(this.OrginalOptions, ops))
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        this.DialogResult = DialogResult.No;
                    }
                    
                }
            }
        }


        /// <summary>
        /// The scalar settings are compared first, including IncludeMultiSheets and
        /// GroupByDivision. Selected divisions are compared per account-number column inside
        /// ColumnsChanged. The || chain stops at the first difference, and an exception anywhere
        /// counts as a change.
        /// </summary>
        private bool OptionChanged(TrialBalanceReportOptions orginalOption, TrialBalanceReportOptions newOption)
        {
            try
            {
                var helper = new ReportOptionHelper();
                bool changed = orginalOption.ReportFormat != newOption.ReportFormat
                               || orginalOption.TbGridConfigDbKey != newOption.TbGridConfigDbKey
                               || orginalOption.IncludeZeroBalance != newOption.IncludeZeroBalance
                               || orginalOption.IncludeAllTypes != newOption.IncludeAllTypes
                               || orginalOption.IncludeJeDetail != newOption.IncludeJeDetail
                               || orginalOption.IncludeTypesWithActivity != newOption.IncludeTypesWithActivity
                               || orginalOption.ExcludeAccountsNotAssignedAType != newOption.ExcludeAccountsNotAssignedAType
                               || orginalOption.IncludeMultiSheets != newOption.IncludeMultiSheets

                               || orginalOption.GroupByDivision != newOption.GroupByDivision
                               || helper.FilterChanged(orginalOption.FilterDetail, newOption.FilterDetail)
                               || this.ColumnsChanged(orginalOption, newOption);
                return changed;

            }
            catch
            {
                return true;// default value
            }
        }

        /// <summary>
        /// Compares the columns position by position, so the same columns in a new order count as a
        /// change. If either side lacks a configuration or its Details list, nothing is compared
        /// and the result is false.
        /// </summary>
        private bool ColumnsChanged(TrialBalanceReportOptions orginalOption,
            TrialBalanceReportOptions newOption)
        {
            try
            {
                if (orginalOption.ReportConfigDetails != null && orginalOption.ReportConfigDetails.Details != null &&
                    newOption.ReportConfigDetails != null && newOption.ReportConfigDetails.Details != null)
                {
                    // A count mismatch is an immediate change. It also guarantees the index into
                    // the new list stays within range in the loop.
                    if (orginalOption.ReportConfigDetails.Details.Count != newOption.ReportConfigDetails.Details.Count)
                    {
                        return true;
                    }

                    int arrayPos = 0;
                    foreach (var orginalDetail in orginalOption.ReportConfigDetails.Details)
                    {
                        var newDetail = newOption.ReportConfigDetails.Details[arrayPos];
                        // Account-number columns carry the division and fund selections. The code
                        // compares the two flags, then the division count, then the division ids
                        // in order, then the fund filter type and the saved fund items. Order
                        // matters: ids [1, 2] against [2, 1] have equal counts but fail
                        // SequenceEqual, so they report a change.
                        if (orginalDetail.ColumnType == TbFieldType.AccountNumber &&
                            newDetail.ColumnType == TbFieldType.AccountNumber)
                        {

                            if (orginalDetail.ShowAllDivisions != newDetail.ShowAllDivisions)
                            {
                                return true;
                            }

                            if (orginalDetail.ShowSelectedDivisions != newDetail.ShowSelectedDivisions)
                            {
                                return true;
                            }

                            if (orginalDetail.SelectedDivisions.Count != newDetail.SelectedDivisions.Count)
                            {
                                return true;
                            }

                            if (orginalDetail.SelectedDivisions != null &&
                                newDetail.SelectedDivisions != null)
                            {

                                // If both lists are empty, the counts already matched at zero and
                                // there are no ids to compare.
                                if (orginalDetail.SelectedDivisions.Count > 0 &&
                                    newDetail.SelectedDivisions.Count > 0)
                                {

                                    if (orginalDetail.SelectedDivisions.Select(d => d.Id).SequenceEqual(newDetail.SelectedDivisions.Select(d => d.Id)) ==
                                        false)
                                    {
                                        return true;
                                    }
                                }
                            }

                            if (orginalDetail.FundFilterType != newDetail.FundFilterType)
                            {
                                return true;
                            }

                            if (orginalDetail.SavedSelectedFundItems != newDetail.SavedSelectedFundItems)
                            {
                                return true;
                            }
                        }
                        // This check runs after the account-number block, so an account-number
                        // column that passed it still has its description and variance label
                        // compared in the else branch below.
                        if (orginalDetail.ColumnType == TbFieldType.UserDefined &&
                            newDetail.ColumnType == TbFieldType.UserDefined)
                        {
                            if (orginalDetail.UserDefinedColumnLabel != newDetail.UserDefinedColumnLabel)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            // A user-defined column paired with a non-user-defined one means the
                            // column type changed, which always counts as a change.
                            if (orginalDetail.ColumnType != TbFieldType.UserDefined &&
                                newDetail.ColumnType != TbFieldType.UserDefined)
                            {
                                if (orginalDetail.SetupViewColumnDescription !=
                                    newDetail.SetupViewColumnDescription ||
                                    orginalDetail.VarianceLabel != newDetail.VarianceLabel)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                        arrayPos++;
                    }

                }

                //Everything matches
                return false;

            }
            catch
            {
                return true;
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
            var resources = new ComponentResourceManager(typeof(TrialBalanceReportOptionsDialog));
            this.elementHost1 = new ElementHost();
            this.trialBalanceReportOptionsControl = new TrialBalanceReportOptionsControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Margin = new Padding(4, 5, 4, 5);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(1004, 680);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.trialBalanceReportOptionsControl;
            // 
            // TrialBalanceReportOptionsDialog
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1004, 680);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrialBalanceReportOptionsDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Trial Balance Report Options";
            this.Load += this.TrialBalanceReportOptionsDialog_Load;
            this.ResumeLayout(false);
        }
    }
}

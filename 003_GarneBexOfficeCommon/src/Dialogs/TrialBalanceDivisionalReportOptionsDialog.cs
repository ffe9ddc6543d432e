/*
 * Shows a WPF trial-balance divisional options control inside a WinForms dialog and tells the
 * caller whether the user changed anything. The constructor snapshots the incoming options into
 * OrginalOptions, then hands the options, binder and data provider to the hosted control and loads
 * it. The Load event wires the control's OK and Cancel events. On OK the dialog checks that
 * divisions were picked, takes the control's options and checks the grid configuration for errors.
 * It then compares the result with the snapshot field by field and column by column. A changed set
 * closes with OK and an unchanged one with No, while a validation message keeps the dialog open.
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
    public class TrialBalanceDivisionalReportOptionsDialog : Form
    {
        private IContainer components;
        private ElementHost elementHost1;
        private TrialBalanceDivisionalReportOptionsControl trialBalanceDivisionalReportOptionsControl;

        /// <summary>
        /// The options as they were before editing, compared against the edited options on OK. When
        /// no options are passed in, it stays a freshly constructed instance.
        /// </summary>
        public TrialBalanceDivisionalReportOptions OrginalOptions { get; set;}

        public TrialBalanceDivisionalReportOptions ReportOptions { get; set; }

        /// <summary>
        /// Base-typed view of ReportOptions. The setter uses an as-cast, so an options object of
        /// any other type stores null.
        /// </summary>
        public ReportOptions Options
        {
            get { return this.ReportOptions; }
            set { this.ReportOptions = value as TrialBalanceDivisionalReportOptions; }
        }

        public TrialBalanceDivisionalReportOptionsDialog(EngagementBinder engagementBinder, ReportOptions options, OfficeDataProvider dataProvider)
        {
            this.InitializeComponent();
            this.OrginalOptions = new TrialBalanceDivisionalReportOptions();
            if (options != null)
            {
                TrialBalanceDivisionalReportOptions result = options as TrialBalanceDivisionalReportOptions;
                this.OrginalOptions.Copy(result);
            }
            var control = this.elementHost1.Child as TrialBalanceDivisionalReportOptionsControl;
            if (control != null)
            {
                control.CurrentBinder = engagementBinder;
                control.Options = options;
                control.DataProvider = dataProvider;
                control.Load();
            }
        }

        /// <summary>
        /// Wires the hosted control's buttons to this dialog. If the host's child is not the
        /// expected control, no handler is attached and its buttons cannot close the dialog.
        /// </summary>
        private void TrialBalanceDivisionalReportOptionsDialog_Load(object sender, EventArgs e)
        {
            var control = this.elementHost1.Child as TrialBalanceDivisionalReportOptionsControl;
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
        /// Each failing check returns early without setting DialogResult, so the modal dialog stays
        /// open for the user to correct it. Setting DialogResult at the end is what closes a dialog
        /// shown with ShowDialog. If the options or their configuration are null, nothing is set
        /// and the dialog also stays open.
        /// </summary>
        private void control_OkClicked(object sender, EventArgs e)
        {
            // ValidateDivisions returns true when the check failed, and by then it has already
            // shown its message.
            if (this.ValidateDivisions())
            {
                return;
            }

            var control = sender as TrialBalanceDivisionalReportOptionsControl;
            if (control != null)
            {
                this.Options = control.ReportOptions;
            }

            var ops = this.Options as TrialBalanceDivisionalReportOptions;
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

                    // Returning No instead of Cancel lets the caller tell a
                    // confirmed-but-unchanged result apart from both a cancel and a real change.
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
        /// The scalar settings are compared first. The filter helper and the column comparison run
        /// only when all of those match, because || stops at the first difference. Any exception
        /// during the comparison counts as a change, so the caller then gets OK.
        /// </summary>
        private bool OptionChanged(TrialBalanceDivisionalReportOptions orginalOption, TrialBalanceDivisionalReportOptions newOption)
        {
            try
            {
                var helper = new ReportOptionHelper();
                bool changed = orginalOption.ReportFormat != newOption.ReportFormat
                               || orginalOption.TbGridConfigDbKey != newOption.TbGridConfigDbKey
                               || orginalOption.IncludeZeroBalance != newOption.IncludeZeroBalance
                               || orginalOption.IncludeAllTypes != newOption.IncludeAllTypes
                               || orginalOption.IncludeTypesWithActivity != newOption.IncludeTypesWithActivity
                               || orginalOption.ExcludeAccountsNotAssignedAType != newOption.ExcludeAccountsNotAssignedAType
                               || orginalOption.IncludeJeDetail != newOption.IncludeJeDetail
                               || orginalOption.SelectedDivisionsString != newOption.SelectedDivisionsString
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
        /// Walks both column lists in step, by position, so reordering columns counts as a change
        /// even when the same columns are present. If either side lacks a configuration or its
        /// Details list, no columns are compared and the result is false.
        /// </summary>
        private bool ColumnsChanged(TrialBalanceDivisionalReportOptions orginalOption,
            TrialBalanceDivisionalReportOptions newOption)
        {
            try
            {
                if (orginalOption.ReportConfigDetails != null && orginalOption.ReportConfigDetails.Details != null &&
                    newOption.ReportConfigDetails != null && newOption.ReportConfigDetails.Details != null)
                {
                    // Different column counts end the comparison at once. This also keeps the
                    // index into the new list within range in the loop below.
                    if (orginalOption.ReportConfigDetails.Details.Count != newOption.ReportConfigDetails.Details.Count)
                    {
                        return true;
                    }

                    int arrayPos = 0;
                    foreach (var orginalDetail in orginalOption.ReportConfigDetails.Details)
                    {
                        var newDetail = newOption.ReportConfigDetails.Details[arrayPos];

                        // Balance columns additionally compare IncludeTotals. This check is
                        // separate from the branch below, so a balance column also has its
                        // description and variance label compared.
                        if (orginalDetail.ColumnType == TbFieldType.Balance &&
                            newDetail.ColumnType == TbFieldType.Balance)
                        {
                            if (orginalDetail.IncludeTotals != newDetail.IncludeTotals)
                            {
                                return true;
                            }
                        }

                        // Two user-defined columns compare only their labels, and two other
                        // columns compare description and variance label. A user-defined column
                        // paired with any other type is always a change. For example,
                        // [AccountNumber, Balance] against [AccountNumber, UserDefined] stops at
                        // position 1 and returns true.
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

       

        /// <summary>
        /// Returns true, after showing a message, only when all of these hold: the binder is a
        /// division, the division detail has a configuration, no divisions are selected and the
        /// show-selected-divisions flag is on. Every other case returns false, including a missing
        /// control.
        /// </summary>
        private bool ValidateDivisions()
        {
            var control = this.elementHost1.Child as TrialBalanceDivisionalReportOptionsControl;
            if (control != null)
            {
                if (control.TrialBalanceDivisionalControl != null)
                {
                    if (control.CurrentBinder.IsDivision)
                    {
                        if (control.TrialBalanceDivisionalControl._divisionDetailControl.ConfigDetail != null)
                        {
                            if (!control.TrialBalanceDivisionalControl._divisionDetailControl.ConfigDetail.SelectedDivisions.Any())
                            {
                                if (control.TrialBalanceDivisionalControl._divisionDetailControl.ConfigDetail.ShowSelectedDivisions ==
                                    true)
                                {
                                    System.Windows.MessageBox.Show("Please select one or more divisions.", "GarneBex",
                                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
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
            var resources = new ComponentResourceManager(typeof(TrialBalanceDivisionalReportOptionsDialog));
            this.elementHost1 = new ElementHost();
            this.trialBalanceDivisionalReportOptionsControl = new TrialBalanceDivisionalReportOptionsControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = DockStyle.Fill;
            this.elementHost1.Location = new Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new Size(669, 472);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.trialBalanceDivisionalReportOptionsControl;
            // 
            // TrialBalanceDivisionalReportOptionsDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(669, 472);
            this.Controls.Add(this.elementHost1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrialBalanceDivisionalReportOptionsDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Trial Balance Divisional Report Options";
            this.Load += this.TrialBalanceDivisionalReportOptionsDialog_Load;
            this.ResumeLayout(false);
        }
    }
}

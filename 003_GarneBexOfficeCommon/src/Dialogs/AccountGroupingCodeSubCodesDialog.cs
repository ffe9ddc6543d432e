/*
 * Shows a hosted WPF control for picking code and subcode combinations for a grouping schedule
 * report and returns what was picked. The constructor passes the report options, data provider,
 * schedule key and name, and report format to the control, then loads it. The form's Load event
 * attaches the control's OK and Cancel events. OK copies the control's options, selections and
 * format into this form's properties before closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

// ReSharper disable once CheckNamespace

namespace GarneBex.OfficeCommon.Dialogs
{
    public partial class AccountGroupingCodeSubCodesDialog : Form
    {
        public int GroupingScheduleKey { get; set; }
        public string GrpScheduleName { get; set; }
        public OfficeDataProvider DataProvider { get; set; }
        public GrpSchedReportOptions Options { get; set; }
        public List<GarneBex.BusinessObjects.TrialBalance.CodeSubcodeCombination> SelectedCodeSubcodes { get; set; }
        public GarneBex.BusinessObjects.Enumerations.GrpSchedRptFormat ReportFormat { get; set; }

        public AccountGroupingCodeSubCodesDialog(GrpSchedReportOptions options, OfficeDataProvider dataProvider, int groupingScheduleKey, string grpScheduleName, GarneBex.BusinessObjects.Enumerations.GrpSchedRptFormat reportFormat)
        {
            // InitializeComponent assigns elementHost1.Child, so the lookup below depends on it
            // running first.
            InitializeComponent();

            var control = elementHost1.Child as AccountGroupingCodeSubCodesControl;
            if (control != null)
            {
                control.Options = options;
                control.DataProvider = dataProvider;
                control.GroupingScheduleKey = groupingScheduleKey;
                control.GrpScheduleName = grpScheduleName;
                control.ReportFormat = reportFormat;
                // Load is called only after every input is set, so the control can read them while
                // it loads.
                control.Load();
            }
        }

        private void AccountGroupingCodeSubCodesDialog_Load(object sender, System.EventArgs e)
        {
            var control = elementHost1.Child as AccountGroupingCodeSubCodesControl;
            if (control == null)
            {
                return;
            }

            control.OkClicked += control_OkClicked;
            control.CancelClicked += control_CancelClicked;
        }

        private void control_CancelClicked(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void control_OkClicked(object sender, System.EventArgs e)
        {
            var control = sender as AccountGroupingCodeSubCodesControl;
            if (control != null)
            {
                // When the control reports Reset, the selected list is cleared in place on the
                // options object before it becomes Options. SelectedCodeSubcodes is still read
                // separately from the control.
                if (control.Reset)
                {
                    control.Options.SelectedCodeSubcodes.Clear();
                }
                Options = control.Options;

                SelectedCodeSubcodes = control.SelectedCodeSubcodes;
                ReportFormat = control.ReportFormat;
            }

            // A cast that fails still ends with OK, but the result properties keep their earlier
            // values.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

/*
 * Holds the divisional trial balance report's choices and supplies the Copy and ValidateOptions
 * hooks of ReportOptions. The constructor fixes the report as number 13 of type
 * TrialBalanceDivisional. Copy fills this object from another divisional options object after
 * base.Copy, taking its own copy of the column setup; ValidateOptions leaves all checking to
 * ValidateReportConfig.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Reports
{
    /// <summary>
    /// Options for the divisional trial balance report. SelectedDivisionsString holds the chosen
    /// division keys in the form TrialBalanceGridConfigDetail.DivisionsSelected uses.
    /// </summary>
    public class TrialBalanceDivisionalReportOptions : ReportOptions
    {
        public int TrialBalanceDivisionalReportOptionsDbKey { get; set; }
        public TrialBalanceRptFormat ReportFormat { get; set; }
        public TrialBalanceGridConfig ReportConfigDetails { get; set; }
        public int TbGridConfigDbKey { get; set; }
        /// <summary>
        /// Copied as the same string, so both objects read the same division list until one is
        /// reassigned.
        /// </summary>
        public string SelectedDivisionsString { get; set; }
        public bool IncludeZeroBalance { get; set; }
        public bool IncludeJeDetail { get; set; }
        public bool IncludeAllTypes { get; set; }
        public bool IncludeTypesWithActivity { get; set; }
        public bool ExcludeAccountsNotAssignedAType { get; set; }

        public TrialBalanceDivisionalReportOptions()
        {
            ReportId = 13;
            RptType = ReportType.TrialBalanceDivisional;
            HideDatapager = true;
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A source of any other type leaves this object unchanged, because the return comes
            // before base.Copy.
            TrialBalanceDivisionalReportOptions source = sourceObject as TrialBalanceDivisionalReportOptions;
            if (source == null)
            {
                return;
            }
            base.Copy(source);

            TrialBalanceDivisionalReportOptionsDbKey = source.TrialBalanceDivisionalReportOptionsDbKey;
            ReportFormat = source.ReportFormat;
            // The column setup is copied rather than shared, so edits to this report's columns do
            // not reach the source.
            ReportConfigDetails = TrialBalanceGridConfig.Copy(source.ReportConfigDetails, 0);
            // The copy is marked as a report setup whatever flag the source carried.
            ReportConfigDetails.IsReportConfig = true;
            TbGridConfigDbKey = source.TbGridConfigDbKey;
            SelectedDivisionsString = source.SelectedDivisionsString;
            IncludeZeroBalance = source.IncludeZeroBalance;
            IncludeJeDetail = source.IncludeJeDetail;
            IncludeAllTypes = source.IncludeAllTypes;
            IncludeTypesWithActivity = source.IncludeTypesWithActivity;
            ExcludeAccountsNotAssignedAType = source.ExcludeAccountsNotAssignedAType;
        }

        /// <summary>
        /// The column setup must have no invalid record.
        /// </summary>
        protected override bool ValidateOptions()
        {
            // Unlike the tax code report, no division choice is required here; an empty
            // SelectedDivisionsString passes if the columns do.
            return ValidateReportConfig(ReportConfigDetails);
        }
    }
}

/*
 * Holds the trial balance report's choices and supplies the Copy and ValidateOptions hooks of
 * ReportOptions. The constructor fixes the report as number 4 of type TrialBalance. Copy fills
 * this object from another trial balance options object after base.Copy, with its own copy of the
 * column setup marked as a report setup; ValidateOptions leaves all checking to
 * ValidateReportConfig.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Reports
{
    /// <summary>
    /// Options for the trial balance report; Copy takes a fresh copy of the column setup.
    /// </summary>
    public class TrialBalanceReportOptions : ReportOptions
    {
        public int TrialBalanceReportOptionsDbKey { get; set; }
        public TrialBalanceRptFormat ReportFormat { get; set; }
        public TrialBalanceGridConfig ReportConfigDetails { get; set; }
        public int TbGridConfigDbKey { get; set; }
        public bool IncludeZeroBalance { get; set; }
        public bool IncludeJeDetail { get; set; }
        public bool IncludeAllTypes { get; set; }
        public bool IncludeTypesWithActivity { get; set; }
        public bool ExcludeAccountsNotAssignedAType { get; set; }
        public bool IncludeMultiSheets { get; set; }
        public bool GroupByDivision { get; set; }

        public TrialBalanceReportOptions()
        {
            ReportId = 4;
            RptType = ReportType.TrialBalance;
            HideDatapager = true;
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A divisional options object does not match here, since it is a separate class; any
            // other type leaves this object unchanged.
            TrialBalanceReportOptions source = sourceObject as TrialBalanceReportOptions;
            if (source == null)
            {
                return;
            }
            base.Copy(source);

            TrialBalanceReportOptionsDbKey = source.TrialBalanceReportOptionsDbKey;
            ReportFormat = source.ReportFormat;
            // Copied rather than shared, so changing this report's columns leaves the source's
            // setup as it was.
            ReportConfigDetails = TrialBalanceGridConfig.Copy(source.ReportConfigDetails, 0);
            // The flag is set on the copy whatever the source carried.
            ReportConfigDetails.IsReportConfig = true;
            TbGridConfigDbKey = source.TbGridConfigDbKey;
            IncludeZeroBalance = source.IncludeZeroBalance;
            IncludeJeDetail = source.IncludeJeDetail;
            IncludeAllTypes = source.IncludeAllTypes;
            IncludeTypesWithActivity = source.IncludeTypesWithActivity;
            ExcludeAccountsNotAssignedAType = source.ExcludeAccountsNotAssignedAType;
            IncludeMultiSheets = source.IncludeMultiSheets;
            GroupByDivision = source.GroupByDivision;
        }

        /// <summary>
        /// The column setup must have no invalid record.
        /// </summary>
        protected override bool ValidateOptions()
        {
            // No option flag is checked here; a report passes when its column setup passes.
            return ValidateReportConfig(ReportConfigDetails);
        }
    }
}

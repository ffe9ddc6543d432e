/*
 * Identifies grid and report column layouts with explicit values 0 to 20 in one unbroken run, None
 * being 0.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum GridColumnSetupType
    {
        None = 0,
        TrialBalanceGrid = 1,
        /// <summary>
        /// Values 2 to 5 list the same four layouts, in the same order, as GrpSchedRptFormat 1 to
        /// 4, each one higher.
        /// </summary>
        AcctGrpReportCodeSummary = 2,
        AcctGrpReportCodeDetail = 3,
        AcctGrpReportSubcodeSummary = 4,
        AcctGrpReportSubcodeDetail = 5,
        TrialBalanceReport = 6,
        /// <summary>
        /// Values 7 to 10 follow FundBalanceRptFormat 1 to 4 in order, each six higher:
        /// FundBalanceRptCategory is 1 there and FundBalanceReportCategory is 7 here.
        /// </summary>
        FundBalanceReportCategory = 7,
        FundBalanceReportType = 8,
        FundBalanceReportFund = 9,
        FundBalanceReportSubfund = 10,
        TrialBalanceDivisionalReport = 11,
        AccountGroupFundSetReport = 12,
        FundListingReport = 13,
        TaxCodeSetup = 14,
        CustomExcel = 15,
        CustomWord = 16,
        GainsAndLosses = 17,
        DeferredTaxSupport = 18,
        DeferredTaxSupportNoTax = 19,
        DeferredTaxSupportNoTaxNoBal = 20
    }
}

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum FundBalanceRptFormat
    {
        /// <summary>
        /// Zero means no format. The trailing comma is allowed by the language.
        /// </summary>
        None = 0,
        FundBalanceRptCategory = 1,
        FundBalanceRptType = 2,
        FundBalanceRptFund = 3,
        FundBalanceRptSubfund = 4,
    }
}

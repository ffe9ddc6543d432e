namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum GrpSchedRptFormat
    {
        /// <summary>
        /// Zero means no format. The other formats alternate between summary and account-detail
        /// views.
        /// </summary>
        None = 0,
        CodeSummary = 1,
        CodeAcctDetail = 2,
        SubcodeSummary = 3,
        SubcodeAcctDetail = 4
    }
}

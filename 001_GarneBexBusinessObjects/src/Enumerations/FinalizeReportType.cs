namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum FinalizeReportType
    {
        /// <summary>
        /// There is no zero member, so a default of 0 matches neither report type.
        /// </summary>
        PreFinalizeReport = 1,
        PostFinalizeReport = 2
    }
}

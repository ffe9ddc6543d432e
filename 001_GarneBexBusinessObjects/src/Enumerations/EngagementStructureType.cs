namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum EngagementStructureType
    {
        /// <summary>
        /// Zero means no structure has been chosen.
        /// </summary>
        None = 0,
        Consolidated = 1,
        Divisional = 2,
        FundGroup = 3
    }
}

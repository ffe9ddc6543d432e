namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum EngagementStatusType
    {
        /// <summary>
        /// Specifies to return both in process and finalized engagements.
        /// </summary>
        All = 0,

        /// <summary>
        /// Specifies to return only in process engagements.
        /// </summary>
        InProcess = 1,

        /// <summary>
        /// Specifies to return only finalized engagements.
        /// </summary>
        Finalized = 2
    }
}

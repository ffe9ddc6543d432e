namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum EngagementTypeIndexes
    {
        /// <summary>
        /// Zero is EndOfYear, not an "unset" value, so a default-initialized field reads as
        /// EndOfYear.
        /// </summary>
        EndOfYear = 0,
        BeginningOfYear = 1,
		Override = 2
    }
}

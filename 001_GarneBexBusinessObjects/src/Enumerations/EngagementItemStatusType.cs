namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum EngagementItemStatusType
    {
        /// <summary>
        /// The values are implicit, starting at 0 for None. Reordering would change any stored
        /// numbers.
        /// </summary>
        None,
        CheckedOut,
        Locked,
        Deleted,
        Published,
        Unpublished
    }
}

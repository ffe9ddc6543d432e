namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum NonMelbetixEngagementItemStatusType
    {
        /// <summary>
        /// The implicit values are None = 0, Unlocked = 1 and Locked = 2.
        /// </summary>
        None,

        Unlocked,

        Locked
    }
}

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum EngagementTypeStatus
    {
        /// <summary>
        /// The values start at 1, so a default of 0 is not any defined member.
        /// </summary>
        Enabled = 1,
        Disabled = 2,
        ReadOnly = 3
    }
}

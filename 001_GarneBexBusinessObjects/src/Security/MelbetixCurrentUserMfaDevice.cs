namespace GarneBex.BusinessObjects.Security
{
    /// <summary>
    /// One paired multi-factor device of the current user, as listed in the sign-in reply.
    /// </summary>
    public class MelbetixCurrentUserMfaDevice
    {
        /// <summary>
        /// UUID of MFA device
        /// </summary>
        public string Id { get; set; }
        
        /// <summary>
        /// User recognisable name given to MFA device
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Date format in ISO 8601 of when device paired
        /// </summary>
        public string PairedDate { get; set; }
    }
}

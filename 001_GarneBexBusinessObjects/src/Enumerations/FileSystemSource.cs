namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum FileSystemSource
    {
        /// <summary>
        /// The implicit values are None = 0, GoFileRoom = 1 and SmartOnline = 2.
        /// </summary>
        None,
        GoFileRoom,
        SmartOnline
    }
}

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum ClientColumnType
    {
        /// <summary>
        /// Explicit numbers, with 0 meaning no column.
        /// </summary>
        None = 0,
        ClientName = 1,
        ClientNumber = 2
    }
}

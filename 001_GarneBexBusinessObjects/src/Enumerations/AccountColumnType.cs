namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum AccountColumnType
    {
        /// <summary>
        /// None is 0, which is the default when no column is chosen.
        /// </summary>
        None = 0,
        Account = 1,
        Description = 2,
        AssetType = 3,
        Division = 4
    }
}

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum MelbetixIndexFieldDataType
    {
        /// <summary>
        /// The implicit values run from None = 0 to LookupList = 8.
        /// </summary>
        None,
        Text,
        Integer,
        Date,
        Currency,
        Decimal,
        DateTime,
        DropDown,
        LookupList
    }
}

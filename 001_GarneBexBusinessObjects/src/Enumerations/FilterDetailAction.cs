namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum FilterDetailAction
    {
        /// <summary>
        /// Zero means take no action on the filter.
        /// </summary>
        None = 0,

        ApplyFilter = 1,

        ClearFilter = 2,

        RefreshFilter = 3
    }
}

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum NetIncomeViewType
    {
        /// <summary>
        /// Zero means no view.
        /// </summary>
        None = 0,
        Dialog = 1,
        Grid = 2
    }
}

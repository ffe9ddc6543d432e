namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum NotePriorityType
    {
        /// <summary>
        /// All = 4 is a filter choice rather than a real priority.
        /// </summary>
        None = 0,
        High = 1,
        Normal = 2,
        Low = 3,
        All = 4,
        Notice = 5,
        Caution = 6
    }
}

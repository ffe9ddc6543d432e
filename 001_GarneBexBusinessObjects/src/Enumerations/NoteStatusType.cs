namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum NoteStatusType
    {
        /// <summary>
        /// All = 4 is a filter choice rather than a real status.
        /// </summary>
        None = 0,
        Open = 1,
        Cleared = 2,
        Reviewed = 3,
		All = 4,
		Closed = 5
    }
}

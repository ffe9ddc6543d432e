namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum NoteType
    {
        /// <summary>
        /// All = 4 is a filter choice rather than a real note type.
        /// </summary>
        None = 0,
        Engagement = 1,
        Folder = 2,
        Workpaper = 3,
		All = 4
    }
}

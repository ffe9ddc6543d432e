namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum HistoryModule
    {
		/// <summary>
		/// Zero means no module.
		/// </summary>
		None = 0,
		Administration = 1,
		Clients = 2,
		Binders = 3,
		Workpapers = 4,
		TrialBalance = 5,
		JournalEntries = 6,
		Reports = 7
    }
}

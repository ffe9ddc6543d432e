namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum FundSourceType
    {
		/// <summary>
		/// Zero is Firm, so an uninitialized value reads as Firm.
		/// </summary>
		Firm = 0,
		Engagement = 1
    }
}

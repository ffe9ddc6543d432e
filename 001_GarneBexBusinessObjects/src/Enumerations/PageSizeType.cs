namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The PageSizeType enumeration specifies to limit the number of
    /// returned database records.
    /// </summary>
    public enum PageSizeType
    {
		/// <summary>
		/// Each value is the actual record limit. For example, Medium asks for 50 rows. None is 0,
		/// which is not a usable limit.
		/// </summary>
		None = 0,
        XExtraSmall = 12,
        ExtraSmall = 15,
        Small = 20,
        Medium = 50,
        Large = 150,
        ExtraLarge = 500,
        XXExtraLarge = 10000,
        AF_ExtraLarge = 999999
    }
}

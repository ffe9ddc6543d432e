namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum PeriodFrequencyType
    {
        /// <summary>
        /// Zero means none. The other values name how many periods make up a year, up to
        /// ThirteenPeriods.
        /// </summary>
        None = 0,
        Annual = 1,
        SemiAnnual = 2,
        Quarterly = 3,
        Monthly = 4,
        ThirteenPeriods = 5
    }
}

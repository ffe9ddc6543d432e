namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    /// <summary>
    /// Details for the Query Parameters of a grid configuration
    /// </summary>
    public class TrialBalanceGridConfigQueryParameters
    {
        /// <summary>
        /// Key of the Trial Balance
        /// </summary>
        public int TrialBalanceKey { get; set; }

        /// <summary>
        /// Grid Configuration Key
        /// </summary>
        public int TbGridConfigKey { get; set; }
    }
}

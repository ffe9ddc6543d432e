namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    /// <summary>
    /// Contains list information for the trial balance grid configs.
    /// </summary>
    public class TrialBalanceGridConfigListItem
    {
        /// <summary>
        /// Trial Balance Grid Key
        /// </summary>
        public int TbGridConfigKey { get;  set; }

        /// <summary>
        /// Trial Balance Key.
        /// </summary>
        public int TrialBalanceKey { get; set; }

        /// <summary>
        /// Text description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Display order in collection.
        /// </summary>
        public int DisplayIndex { get; set; }
    }
}

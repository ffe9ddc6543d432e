using GarneBex.BusinessObjects.UserInterface;


namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    /// <summary>
    /// Consists of configuration settings used in native trial balances
    /// to configure sorting and filtering icons in the data editor header
    /// control and Empty Record Header template
    /// </summary>
    public class TrialBalanceGridHeaderConfig : NotifiableObject
    {
        #region Fields
        private bool _sortedAscending;
        private bool _sortedDescending;
        private bool _filtered;
        private string _columnName;
        private bool _sortingOrFiltering;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a flag indicating if the column is
        /// marked for ascending sort.
        /// </summary>
        public bool SortedAscending
        {
            get { return _sortedAscending; }
            set
            {
                // The setter always raises, even for an unchanged value. SortingOrFiltering is
                // recomputed first, so it is already current when listeners receive this change.
                _sortedAscending = value;
                UpdateSortingOrFilteringStatus();
                RaisePropertyChangedEvent("SortedAscending");
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if the column is
        /// marked for descending sort.
        /// </summary>
        public bool SortedDescending
        {
            get { return _sortedDescending; }
            set
            {
                _sortedDescending = value;
                UpdateSortingOrFilteringStatus();
                RaisePropertyChangedEvent("SortedDescending");
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if the column is
        /// marked for filtering
        /// </summary>
        public bool Filtered
        {
            get { return _filtered; }
            set
            {
                _filtered = value;
                UpdateSortingOrFilteringStatus();
                RaisePropertyChangedEvent("Filtered");
            }
        }

        /// <summary>
        /// Gets or sets a the column name
        /// </summary>
        public string ColumnName
        {
            get { return _columnName; }
            set
            {
                _columnName = value;
                RaisePropertyChangedEvent("ColumnName");
            }
        }

        /// <summary>
        /// Gets or sets a flag indication if the column
        /// is sorted or filtered
        /// </summary>
        public bool SortingOrFiltering
        {
            // When set directly, this can disagree with the three flags until one of them is next
            // assigned and recomputes it.
            get { return _sortingOrFiltering; }
            set
            {
                _sortingOrFiltering = value;
                RaisePropertyChangedEvent("SortingOrFiltering");
            }
        }

        /// <summary>
        /// Gets or sets the height of the column
        /// </summary>
        public int Height { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Determines whether or not the column is either
        /// sorted or filtered.
        /// </summary>
        private void UpdateSortingOrFilteringStatus()
        {
            // Non-short-circuit OR on bools. The result is true if any of sorted ascending, sorted
            // descending or filtered is set.
            SortingOrFiltering = _filtered | _sortedDescending| _sortedAscending;
        }
        #endregion

    }
}

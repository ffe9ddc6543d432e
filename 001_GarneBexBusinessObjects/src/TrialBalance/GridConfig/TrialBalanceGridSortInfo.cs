using System;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;


namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    /// <summary>
    /// Object used to represent sort information to
    /// be used in a native trial balance.
    /// </summary>
    public class TrialBalanceGridSortInfo
    {
        /// <summary>
        /// The sort order:  ascending or descending.
        /// </summary>
        public SortOrderType SortOrder { get; set; }

        /// <summary>
        /// The column type.
        /// </summary>
        public TbFieldType ColumnType { get; set; }

        /// <summary>
        /// The column db index.
        /// </summary>
        public int ColDbIndex { get; set; }

        /// <summary>
        /// The trial balance period key.
        /// </summary>
        public int TrialBalancePeriodKey { get; set; }

        /// <summary>
        /// The column name as displayed in the grid.
        /// </summary>
        public string GridColumnName { get; set; }


        /// <summary>
        /// Constructs a default TrialBalanceGridSortInfo from default values.
        /// </summary>
        public TrialBalanceGridSortInfo()
        {
            // A new instance sorts ascending on the account number column, with no period key
            // (-1).
            Default();
        }

        /// <summary>
        /// Constructs a TrialBalanceGridSortInfo object from a source TrialBalanceGridSortInfo object.
        /// </summary>
        /// <param name="sortInfo">Source sort information to copy.</param>
        public TrialBalanceGridSortInfo(TrialBalanceGridSortInfo sortInfo)
        {
            // Copying goes through SetSort, so the same column-type mapping applies. A null source
            // throws.
            SetSort(sortInfo);
        }

       
        /// <summary>
        /// Clears or sets the SortInfo to default values.
        /// </summary>
        public void Default()
        {
            SortOrder = SortOrderType.Ascending;
            ColumnType = TbFieldType.AccountNumber;
            ColDbIndex = 0;
            TrialBalancePeriodKey = -1;
            GridColumnName = "Account";
        }

        /// <summary>
        /// Sets the sort criteria.
        /// </summary>
        public void SetSort(TbFieldType colType, SortOrderType order, int trialBalancePeriodKey, string gridColumnName, int colDbIndex)
        {
            ColumnType = colType;
            // RowType and AccountKey are never kept as sort columns; they are stored as
            // AccountNumber, so GetDbColumnName sorts by account number for them.
            if (ColumnType == TbFieldType.RowType || ColumnType == TbFieldType.AccountKey)
            {
                ColumnType = TbFieldType.AccountNumber;
            }
            ColDbIndex = colDbIndex;
            SortOrder = order;
            TrialBalancePeriodKey = trialBalancePeriodKey;
            GridColumnName = gridColumnName;
        }

        /// <summary>
        /// Gets the sql column name to use (for the sort clause).
        /// </summary>
        public string GetDbColumnName()
        {
            // The SQL name depends on both ColumnType and ColDbIndex, so the two must be set
            // together, as SetSort does.
            return TbDbColumnName.GetDbColumnName(ColumnType, ColDbIndex, false);
        }

        /// <summary>
        /// Copies a sortInfo object
        /// </summary>
        /// <param name="sortInfo">Source sort information to copy.</param>
        public void SetSort(TrialBalanceGridSortInfo sortInfo)
        {
            SetSort(sortInfo.ColumnType, sortInfo.SortOrder, sortInfo.TrialBalancePeriodKey, sortInfo.GridColumnName, sortInfo.ColDbIndex);
        }

    }
}

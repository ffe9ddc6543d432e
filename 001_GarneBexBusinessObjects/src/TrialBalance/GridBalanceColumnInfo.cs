/*
 * Links a grid column, by index and name, to a database column index and a field type. It also
 * carries a balance definition, a trial balance period key, a period ending date and an amount
 * that starts at zero.
 */
using System;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class GridBalanceColumnInfo
    {
        public int GridColIndex { get; set; }
        public String GridColName { get; set; }
        public int DbColIndex { get; set; }
        public TbFieldType ColumnType { get; set; }
        public BalanceDefinition BalDefinition { get; set; }
        public int TrialBalancePeriodKey { get; set; }
        public DateTime PeriodEndingDate { get; set; }
        public decimal Amount { get; set; }

        public GridBalanceColumnInfo()
        {
            Amount = decimal.Zero;
        }
    }
}

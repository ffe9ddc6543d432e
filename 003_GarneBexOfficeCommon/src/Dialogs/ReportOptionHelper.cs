using GarneBex.BusinessObjects.TrialBalance.Filter;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// Comparisons the report options dialogs share to tell OK (rebuild the report) from No.
    /// </summary>
    public class ReportOptionHelper
    {
        /// <summary>
        /// True when one filter is set and the other not, or when they differ in field, column,
        /// comparison or values.
        /// </summary>
        public bool FilterChanged(FilterDetail original, FilterDetail current)
        {
            if (original == null || current == null)
                return original != current;

            return original.Field?.ColType != current.Field?.ColType
                   || original.FieldGridColumn != current.FieldGridColumn
                   || original.Comparison?.Index != current.Comparison?.Index
                   || original.BaseComparisonValue != current.BaseComparisonValue
                   || original.LimitComparisonValue != current.LimitComparisonValue;
        }
    }
}

/*
 * Pairs a comparison's display text with its FilterFieldComparisonIndex. FilterDetail builds SQL
 * from Index alone and treats comparisons with equal Index as unchanged.
 */
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.TrialBalance.Filter
{
    public class FilterFieldComparison
    {
        public string ComparisonText { get; set; }
        public FilterFieldComparisonIndex Index { get; set; }

        public FilterFieldComparison(string comparisonText, FilterFieldComparisonIndex comparisonIndex)
        {
            ComparisonText = comparisonText;
            Index = comparisonIndex;
        }

        public FilterFieldComparison()
        {
        }
    }
}

/*
 * Builds the fixed comparison choices offered for each kind of filter column, one public list per
 * kind, each beginning with a blank-labelled None entry. Every instance constructs its own lists,
 * so changing one instance's lists leaves the others alone. FilterDetail turns the chosen entry's
 * Index into SQL, and the labels are display text only, so BalanceFields can say Equals for the
 * same Is index that the text lists label Is.
 */
using GarneBex.BusinessObjects.Enumerations;
using System;
using System.Collections.Generic;

namespace GarneBex.BusinessObjects.TrialBalance.Filter
{
    public class FilterFieldComparisonCollection
    {
        public List<FilterFieldComparison> AccountFilterFields;
        public List<FilterFieldComparison> AccountDescriptionFields;
        public List<FilterFieldComparison> GroupingCodeFilterFields;
        public List<FilterFieldComparison> GroupingSubcodeFilterFields;
        public List<FilterFieldComparison> AccountTypeFilterFields;
        public List<FilterFieldComparison> TaxCodeFilterFields;
        public List<FilterFieldComparison> TaxSubcodeFilterFields;
        public List<FilterFieldComparison> M3FilterFields;
        public List<FilterFieldComparison> BalanceFields;


        /// <summary>
        /// None of the lists includes InTheList, NotInTheList, IsNull, EqualsNumericValue or
        /// NullAndNotNull, though FilterDetail's text path handles them, and only BalanceFields
        /// offers the ordering comparisons.
        /// </summary>
        public FilterFieldComparisonCollection()
        {
            // Account columns offer the pattern comparisons. With these, * matches any run of
            // characters and ? one character, and # matches one digit for Starts with and Matches
            // the pattern; Is in the range compares the two quoted ends.
            AccountFilterFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Starts with", FilterFieldComparisonIndex.StartsWith),
                new FilterFieldComparison("Contains", FilterFieldComparisonIndex.Contains),
                new FilterFieldComparison("Matches the pattern", FilterFieldComparisonIndex.MatchesPattern),
                new FilterFieldComparison("Is in the range",FilterFieldComparisonIndex.IsBetween)
            };

            // Descriptions have the same text comparisons as accounts, but no range.
            AccountDescriptionFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Starts with", FilterFieldComparisonIndex.StartsWith),
                new FilterFieldComparison("Contains", FilterFieldComparisonIndex.Contains),
                new FilterFieldComparison("Matches the pattern", FilterFieldComparisonIndex.MatchesPattern),
            };

            // For grouping code and subcode columns, FilterDetail turns Is blank into is null
            // rather than like ''.
            GroupingCodeFilterFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Is blank", FilterFieldComparisonIndex.IsBlank),
                new FilterFieldComparison("Is not blank", FilterFieldComparisonIndex.IsNotBlank),
                new FilterFieldComparison("Is in the range",FilterFieldComparisonIndex.IsBetween)
            };

            GroupingSubcodeFilterFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Is blank", FilterFieldComparisonIndex.IsBlank),
                new FilterFieldComparison("Is not blank", FilterFieldComparisonIndex.IsNotBlank),
                new FilterFieldComparison("Is in the range",FilterFieldComparisonIndex.IsBetween)
            };

            // Account types have no range comparison.
            AccountTypeFilterFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Is blank", FilterFieldComparisonIndex.IsBlank),
                new FilterFieldComparison("Is not blank", FilterFieldComparisonIndex.IsNotBlank),
            };

            // Tax code columns get like '' for Is blank, as every text column other than the
            // grouping ones does.
            TaxCodeFilterFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Is blank", FilterFieldComparisonIndex.IsBlank),
                new FilterFieldComparison("Is not blank", FilterFieldComparisonIndex.IsNotBlank),
                new FilterFieldComparison("Is in the range",FilterFieldComparisonIndex.IsBetween)
            };

            TaxSubcodeFilterFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Is blank", FilterFieldComparisonIndex.IsBlank),
                new FilterFieldComparison("Is not blank", FilterFieldComparisonIndex.IsNotBlank),
                new FilterFieldComparison("Is in the range",FilterFieldComparisonIndex.IsBetween)
            };

            // Same choices as the tax code lists.
            M3FilterFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Is",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Is blank", FilterFieldComparisonIndex.IsBlank),
                new FilterFieldComparison("Is not blank", FilterFieldComparisonIndex.IsNotBlank),
                new FilterFieldComparison("Is in the range",FilterFieldComparisonIndex.IsBetween)
            };

            // Balance columns use the ordering comparisons. FilterDetail parses the value as a
            // number and puts the two ends of Between in order. For credit balances it negates the
            // value and reverses the operator, so Greater than 100 becomes < -100.
            BalanceFields = new List<FilterFieldComparison>
            {
                new FilterFieldComparison(" ", FilterFieldComparisonIndex.None),
                new FilterFieldComparison("Equals",FilterFieldComparisonIndex.Is),
                new FilterFieldComparison("Does not equal", FilterFieldComparisonIndex.IsNot),
                new FilterFieldComparison("Greater than", FilterFieldComparisonIndex.IsGreaterThan),
                new FilterFieldComparison("Greater than or equal to", FilterFieldComparisonIndex.IsGreaterThanOrEqual),
                new FilterFieldComparison("Less than", FilterFieldComparisonIndex.IsLessThan),
                new FilterFieldComparison("Less than or equal to", FilterFieldComparisonIndex.IsLessThanOrEqual),
                new FilterFieldComparison("Between", FilterFieldComparisonIndex.IsBetween)
            };
        }
    }
}

/*
 * Splits a formula string on '>' into up to four clauses, splits each clause on apostrophes and
 * HTML-decodes the pieces into the clause-part arrays. ParseClauses must run first, because the
 * subclass DeepParse and ConvertToFormulaSummary methods read those arrays. SetAccountFilter,
 * SetFundFilter and SetFundSetFilter then copy the filter and fund parts onto an
 * OfficeFormulaSummary. The state the methods share is the set of clause properties on the
 * instance, and each later parse overwrites them.
 */
namespace GarneBex.BusinessObjects.Office
{
    using GarneBex.BusinessObjects.Enumerations;
    using GarneBex.BusinessObjects.TrialBalance;
    using GarneBex.BusinessObjects.TrialBalance.Filter;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;

    public abstract class OfficeFormula
    {
        /// <summary>
        /// Date format patterns that a detail clause piece is checked against after any trailing
        /// Lower or Upper is removed; the lookup is exact and case-sensitive, so lower- and
        /// upper-case spellings of each pattern are listed separately.
        /// </summary>
        public static ObservableCollection<string> CollectionDateFormats = new ObservableCollection<string> { "mmmm dd, yyyy", "MMMM dd, yyyy", "dd mmmm, yyyy", "dd MMMM, yyyy", "mmmm dd", "MMMM dd", "dd mmmm", "dd MMMM", "mmmm", "MMMM", "mmm dd, yyyy", "MMM dd, yyyy", "dd mmm, yyyy", "dd MMM, yyyy", "mmm dd", "MMM dd", "dd mmm", "dd MMM", "mmm", "MMM", "mm/dd/yyyy", "mm/dd/yy", "mm/dd", "dd/mm/yyyy", "dd/mm/yy", "dd/mm", "yyyy" };

        public static ObservableCollection<string> CollectionFormulaAbbrevations = new ObservableCollection<string> { "AG", "AN", "WP", "BP", "CP", "FP", "SP", "TC", "M3", "AT", "NI", "DP", "FN", "FS" };

        public const string LowerCase = "Lower";

        public const string UpperCase = "Upper";

        /// <summary>
        /// Full formula text; when it is null or empty, ParseClauses returns at once and every
        /// clause array stays null.
        /// </summary>
        public string UnparsedFormula { get; set; }

        public string FormulaTypePrefix { get; set; }

        public string RawPrimaryClause { get; set; }

        public string RawDetailClause { get; set; }

        public string RawAccountFilterClause { get; set; }

        public string[] PrimaryClauseParts { get; set; }

        public string[] DetailClauseParts { get; set; }

        public string[] AccountFilterClauseParts { get; set; }

        public OfficeFormulaType FormulaType { get; set; }

        public string SubsidiaryName { get; set; }

        public string ParsedDatePart { get; set; }

        public string DivisionDisplayName { get; set; }

        public EngagementStructureType EngagementStructure { get; set; }

        public List<Division> Divisions { get; set; }

        public string[] FundClauseParts { get; set; }

        public string[] FundSetClauseParts { get; set; }

        public void ParseClauses()
        {
            if (string.IsNullOrEmpty(UnparsedFormula))
            {
                return;
            }

            string[] formulaParts = UnparsedFormula.Split('\u003e');

            for (int i = 0; i < formulaParts.Length; i++)
            {
                // The primary piece is parsed even when it is empty, and GetPrimaryClauseParts
                // needs at least three characters or Substring throws ArgumentOutOfRangeException.
                if (i == 0)
                {
                    GetPrimaryClauseParts(formulaParts[i]);
                }
                else if (i == 1 && !string.IsNullOrEmpty(formulaParts[i]))
                {
                    GetDetailClauseParts(formulaParts[i]);
                }
                else if (i == 2 && !string.IsNullOrEmpty(formulaParts[i]))
                {
                    if (formulaParts[i].StartsWith("\u003cFilter"))
                    {
                        GetAccountFilterClauseParts(formulaParts[i]);
                    }
                    else
                    {
                        // Both parsers read the same text. Only the one whose first token is Fund
                        // or FundSet is later applied, by SetFundFilter or SetFundSetFilter.
                        GetFundClauseParts(formulaParts[i]);
                        GetFundSetClauseParts(formulaParts[i]);
                    }
                }
                else if (i == 3 && !string.IsNullOrEmpty(formulaParts[i]))
                {
                    GetFundClauseParts(formulaParts[i]);
                    GetFundSetClauseParts(formulaParts[i]);
                }
            }
        }

        /// <summary>
        /// The base result is 0. An override maps a balance type to an index and can also return 0
        /// when nothing matches.
        /// </summary>
        public virtual int GetBalanceIndex(Collection<BalanceDefinition> balanceDefinitions, bool consolidatedType)
        {
            return 0;
        }

        /// <summary>
        /// Exact, case-sensitive match against the three amount result names.
        /// </summary>
        public static bool IsAmountResultType(string resultType)
        {
            return resultType == "Balance" || resultType == "Debit" || resultType == "Credit";
        }

        public static bool IsTextType(string resultType)
        {
            return resultType == "Code" || resultType == "Description" || resultType == "Account Number" || resultType == "Type";
        }

        public void SetAccountFilter(OfficeFormulaSummary officeFormulaSummary)
        {
            // After the 'to' tokens are removed, the parts are [0] Filter, [1] comparison keyword,
            // [2] value and [3] upper bound of a range, and [1] must exist. Example:
            // Filter'range'1000'to'2000 gives FilterCondition 1000 and FilterToCondition 2000.
            if (AccountFilterClauseParts != null && AccountFilterClauseParts[0] == "Filter")
            {
                string comparisionText = GetComparisionText(AccountFilterClauseParts[1]);
                FilterFieldComparison filterFieldComparison = new FilterFieldComparison()
                {
                    ComparisonText = comparisionText
                };

                // Copies the Index of the entry with the same text from a new
                // FilterFieldComparisonCollection. An unknown keyword gives empty text, so Index
                // keeps its default unless some entry also has empty text.
                FilterFieldComparison tempFilterFieldComparison = new FilterFieldComparisonCollection().AccountFilterFields.
                    FirstOrDefault(p => p.ComparisonText == comparisionText);
                if (tempFilterFieldComparison != null)
                {
                    filterFieldComparison.Index = tempFilterFieldComparison.Index;
                }

                officeFormulaSummary.FilterType = filterFieldComparison;
                officeFormulaSummary.FilterCondition = AccountFilterClauseParts.Count() > 2 ? AccountFilterClauseParts[2] : null;
                officeFormulaSummary.FilterToCondition = AccountFilterClauseParts.Count() > 3 ? AccountFilterClauseParts[3] : null;
            }
        }

        /// <summary>
        /// Maps the formula keyword to its display text; the match is case-sensitive and any
        /// unknown keyword returns an empty string.
        /// </summary>
        public string GetComparisionText(string p)
        {
            switch (p)
            {
                case "is": return "Is";
                case "starts": return "Starts with";
                case "contains": return "Contains";
                case "pattern": return "Matches the pattern";
                case "range": return "Is in the range";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Runs the same lookup as SetAccountFilter but without the null or Filter check, so
        /// AccountFilterClauseParts must hold at least two parts before this is called.
        /// </summary>
        public FilterFieldComparison GetFilterType()
        {
            string comparisionText = GetComparisionText(AccountFilterClauseParts[1]);
            FilterFieldComparison filterFieldComparison = new FilterFieldComparison()
            {
                ComparisonText = comparisionText
            };

            FilterFieldComparison tempFilterFieldComparison = new FilterFieldComparisonCollection().AccountFilterFields.
                FirstOrDefault(p => p.ComparisonText == comparisionText);
            if (tempFilterFieldComparison != null)
            {
                filterFieldComparison.Index = tempFilterFieldComparison.Index;
            }

            return filterFieldComparison;
        }

        /// <summary>
        /// Exact name match against Divisions; returns false when Divisions is null.
        /// </summary>
        public bool HasDivisionInFormula(string name)
        {
            bool result = false;
            if (Divisions != null)
            {
                var division = Divisions.FirstOrDefault(x => x.Name == name);
                if (division != null)
                {
                    result = true;
                }
            }

            return result;
        }

        public void SetFundFilter(OfficeFormulaSummary officeFormulaSummary)
        {
            if (FundClauseParts != null && FundClauseParts[0] == "Fund")
            {
                // Enum.Parse here is case-sensitive and throws ArgumentException for a name that
                // is not in FundFilterType. At least three parts are needed, and an optional
                // fourth part supplies the display name.
                officeFormulaSummary.FundFilterType = (FundFilterType)Enum.Parse(typeof(FundFilterType), FundClauseParts[1]);
                officeFormulaSummary.FundName = FundClauseParts[2];

                if (FundClauseParts.Length > 3)
                {
                    officeFormulaSummary.FundDispName = FundClauseParts[3];
                }
            }
        }

        public void SetFundSetFilter(OfficeFormulaSummary officeFormulaSummary)
        {
            // Only the second part, the set name, is copied.
            if (FundSetClauseParts != null && FundSetClauseParts[0] == "FundSet")
            {
                officeFormulaSummary.FundSetName = FundSetClauseParts[1];
            }
        }

        public abstract void DeepParse();

        public abstract OfficeFormulaSummary ConvertToFormulaSummary();

        private void GetPrimaryClauseParts(string formulaPart)
        {
            // Drops the first three characters of the piece. The rest is split on apostrophes with
            // empty entries kept, so each index in PrimaryClauseParts follows the quote positions.
            RawPrimaryClause = formulaPart.Substring(3, formulaPart.Length - 3);
            string[] clauseParts = RawPrimaryClause.Split('\'');

            PrimaryClauseParts = DecodeClauseParts(clauseParts);
        }

        private void GetDetailClauseParts(string formulaPart)
        {
            // Drops the leading character, then splits on apostrophes and discards empty entries.
            RawDetailClause = formulaPart.Substring(1, formulaPart.Length - 1);
            string[] clauseParts = RawDetailClause.Split(new char[] { '\'' }, StringSplitOptions.RemoveEmptyEntries);

            DetailClauseParts = DecodeClauseParts(clauseParts);

            foreach (string part in DetailClauseParts)
            {
                string parsedPart;
                // Strips Lower or Upper so that a cased variant still matches a date format;
                // Replace removes every occurrence, not only the suffix. If several parts match,
                // the last one wins. Example: MMMM ddUpper becomes MMMM dd and is stored in
                // ParsedDatePart.
                if (part.EndsWith("Lower"))
                {
                    parsedPart = part.Replace(LowerCase, string.Empty);
                }
                else if (part.EndsWith("Upper"))
                {
                    parsedPart = part.Replace(UpperCase, string.Empty);
                }
                else
                {
                    parsedPart = part;
                }

                if (CollectionDateFormats.Where(format => format == parsedPart).Any())
                {
                    ParsedDatePart = parsedPart;
                }
            }
        }

        private void GetAccountFilterClauseParts(string formulaPart)
        {
            RawAccountFilterClause = formulaPart.Substring(1, formulaPart.Length - 1);
            string[] clauseParts = RawAccountFilterClause.Split(new char[] { '\'' }, StringSplitOptions.RemoveEmptyEntries);

            // The literal 'to' separator is removed before decoding, so a range keeps its two
            // bounds at [2] and [3].
            AccountFilterClauseParts = DecodeClauseParts(clauseParts.Where(p => p != "to").ToArray());
        }

        /// <summary>
        /// Decoding runs after splitting, so an encoded apostrophe or '&gt;' inside a value stays
        /// part of that value instead of acting as a delimiter.
        /// </summary>
        private string[] DecodeClauseParts(string[] parts)
        {
            string[] decodedParts = new string[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                decodedParts[i] = WebUtility.HtmlDecode(parts[i]);
            }

            return decodedParts;
        }

        private void GetFundClauseParts(string formulaPart)
        {
            RawDetailClause = formulaPart.Substring(1, formulaPart.Length - 1);
            string[] clauseParts = RawDetailClause.Split(new char[] { '\'' }, StringSplitOptions.RemoveEmptyEntries);

            FundClauseParts = DecodeClauseParts(clauseParts);
        }

        private void GetFundSetClauseParts(string formulaPart)
        {
            RawDetailClause = formulaPart.Substring(1, formulaPart.Length - 1);
            string[] clauseParts = RawDetailClause.Split(new char[] { '\'' }, StringSplitOptions.RemoveEmptyEntries);

            FundSetClauseParts = DecodeClauseParts(clauseParts);
        }
    }
}

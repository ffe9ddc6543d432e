/*
 * Turns a formula summary into an AfAmount or AfText cell formula string, and parses existing cell
 * formula text back into formula summaries. When building, BuildExcelFormula picks the amount or
 * text path. Each path writes "=AfAmount(\"" or "=AfText(\"", then a selection clause shaped like
 * abbreviation<fields'...>, then a balance/period clause, then for amounts optional filter
 * clauses, and closes with "\")". When parsing, GetMultipleFormulas splits composite text at each
 * "afamount(" and reads the operator that follows each ") ". It turns every quoted argument into a
 * summary through OfficeFormulaFactory, ParseClauses, DeepParse and ConvertToFormulaSummary, in
 * that order. All helpers are static and share no state beyond one constant.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.Office.Converters;
using GarneBex.Services.Office;

namespace GarneBex.Office.Services
{
    /// <summary>
    /// Builds Excel formula strings from formula definitions.
    /// </summary>
    public class ExcelFormulaBuilder
    {
        /// <summary>
        /// Matched against formula.Name by the grouping and tax code helpers; when present, the
        /// subcode written is the literal "No subcode" regardless of other commas in the name.
        /// </summary>
        private const string NoSubcode = ", No subcode";

        /// <summary>
        /// Builds the excel formula.
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <returns></returns>
        public string BuildExcelFormula(OfficeFormulaSummary formula)
        {
            // Only the amount path adds filter clauses, and the two paths accept different sets of
            // data source types in their selection clauses.
            var result = formula.IsAmountType ? BuildExcelAmountFormula(formula) : BuildExcelTextFormula(formula);
            // NormalizeFormulaResult returns its argument unchanged, so this is the built string
            // as is.
            return NormalizeFormulaResult(result);
        }

        /// <summary>
        /// Gets the operators to be used for either the ExcelWorkbooks or WebWorkbooks.
        /// </summary>
        /// <param name="cellFormulaText">The cell formula text.</param>
        /// <param name="opChars">Operators.</param>
        /// <param name="numberOfFormulas">Number of Formulas.</param>
        public static char[] GetOperatorsFromFormula(string cellFormulaText, char[] opChars, int numberOfFormulas)
        {
            // One slot per formula. A slot whose operator is never found keeps the default '\0'.
            var fo = new char[numberOfFormulas];
            // what we know:
            // AfAmount/AfText formulas are always contained in a formula;
            // the formulas seem to always start with a "+"
            // they always end with ")" followed by an operator, except the last one (which ends with ")")
            // the start index can be 0 because we assume the first formula is preceeded by a "+"
            int formulaStartIndex = 0;
            // Declared outside the loop, but it is only copied into the array in the same
            // iteration that finds a match, so a stale value is never stored.
            var currOperator = '\0';
            for (int i = 0; i < numberOfFormulas; i++)
            {
                // index into the smallest operator index (to allow us to determine which operator it is
                int index = 9999;
                // Every candidate operator is searched as ") op" from the current start, and the
                // earliest match wins. For "AfAmount(\"a\") - AfAmount(\"b\") * AfAmount(\"c\")",
                // the first pass finds ") -" and stores '-'. The start then moves past it, and the
                // second pass finds ") *".
                foreach (char oc in opChars)
                {
                    // find next operator
                    string s = string.Format(") {0}", oc);
                    int temp = cellFormulaText.IndexOf(s, formulaStartIndex);
                    if (temp != -1 && temp < index)
                    {
                        // new smallest index            
                        index = temp;
                        currOperator = oc;
                    }
                }
                // When nothing matched, the start index does not move, so the next iteration
                // searches the same region again.
                if (index != 9999)
                {
                    // add this operator to the array to be returned
                    fo[i] = currOperator;
                    // Restarting one past the ")" makes the next search begin after this operator.
                    formulaStartIndex = index + 1;
                }
            }
            // The last formula has no following operator, so its slot is always set to '+'. With
            // zero formulas the array is empty, and this index of -1 throws
            // IndexOutOfRangeException.
            fo[numberOfFormulas - 1] = '+';
            return fo;
        }


        /// <summary>
        /// This function is used to parse and split composite formula into an array of individual Formulas.
        /// </summary>
        /// <param name="cellFormulaText">cell text containing formula</param>
        /// <param name="engagementStructureType">engagement structure type</param>
        /// <param name="divisions"> list of divisions</param>
        /// <returns>Array of individual Formulas</returns>
        public static ObservableCollection<OfficeFormulaSummary> GetMultipleFormulas(string cellFormulaText, EngagementStructureType engagementStructureType = EngagementStructureType.None, List<Division> divisions = null)
        {
            var formulaListReturn = new ObservableCollection<OfficeFormulaSummary>();
            var converter = new OperatorSymbolConverter();

            // Pieces come back last-first: the final "afamount(" occurrence is element 0.
            var singleFormulas = SplitUpFormulas(cellFormulaText);
            // Operators are in left-to-right text order, one per piece.
            var operators = GetOperatorsFromFormula(cellFormulaText, OfficeFormulaConstants.FormulaOperators, singleFormulas.Count);
            for (int i = 0; i < singleFormulas.Count; i++)
            {
                // Reading from the end restores left-to-right order, so piece i pairs with the
                // operator written after it. Splitting on the double quote puts the text between
                // the first two quotes at index 1. For example, "AfAmount(\"x\") + " gives
                // ["AfAmount(", "x", ") + "].
                var singleFormulaParts = singleFormulas[singleFormulas.Count - i - 1].Split('\"');
                // A piece with no quote is skipped, so the result can hold fewer summaries than
                // there are pieces, while operator indices still follow i.
                if (singleFormulaParts.Length >= 2)
                {
                    // The factory chooses the formula object from the quoted argument text.
                    // Engagement structure and divisions are set before parsing, and divisions are
                    // only set for divisional engagements.
                    var formula = OfficeFormulaFactory.GetOfficeFormula(singleFormulaParts[1]);
                    formula.EngagementStructure = engagementStructureType;
                    if (engagementStructureType == EngagementStructureType.Divisional)
                        formula.Divisions = divisions;
                    // Clauses are parsed before the deep parse, and both run before conversion to
                    // a summary.
                    formula.ParseClauses();
                    formula.DeepParse();
                    var summary = formula.ConvertToFormulaSummary();
                    // The operator character is passed to the converter as a one-character string.
                    // A '\0' slot matches no symbol and comes back as OfficeFormulaOperator.None.
                    summary.FormulaOperator = (OfficeFormulaOperator)converter.ConvertBack("" + operators[i], typeof(string), null, null);
                    formulaListReturn.Add(summary);
                }
            }

            return formulaListReturn;
        }

        /// <summary>
        /// Works backwards. It finds the last "afamount(" ignoring case, takes everything from
        /// there to the end as one piece, cuts that off and repeats. For "=AfAmount(\"x\") +
        /// AfAmount(\"y\")" this yields "AfAmount(\"y\")" and then "AfAmount(\"x\") + ". The
        /// leading "=" is dropped. Lowercasing is used only for searching, so pieces keep their
        /// original casing.
        /// </summary>
        private static Collection<string> SplitUpFormulas(string cellFormulaText)
        {
            var returnValue = new Collection<string>();
            var targetString = cellFormulaText;
            int lastIndex = targetString.ToLower().LastIndexOf("afamount(");
            while (lastIndex != -1)
            {
                returnValue.Add(targetString.Substring(lastIndex, targetString.Length - lastIndex));
                targetString = targetString.Substring(0, lastIndex);
                lastIndex = targetString.ToLower().LastIndexOf("afamount(");
            }

            return returnValue;
        }

        /// <summary>
        /// This  function is used to parse existing Text formula to decipher the values entered by users.
        /// </summary>
        /// <param name="formula">formula to parse</param>
        /// <param name="engagementStructureType">engagement structure type</param>
        /// <param name="divisions">list of divisions</param>
        /// <returns>formula object that can be used to populate the UI</returns>
        public static OfficeFormulaSummary ConvertTextFormulaToSummary(string formula, EngagementStructureType engagementStructureType = EngagementStructureType.None, List<Division> divisions = null)
        {
            // Takes the same steps as one iteration of GetMultipleFormulas, without an operator.
            // Text with no double quote returns null.
            var singleFormulaParts = formula.Split('\"');
            if (singleFormulaParts.Length >= 2)
            {
                var officeFormula = OfficeFormulaFactory.GetOfficeFormula(singleFormulaParts[1]);
                officeFormula.EngagementStructure = engagementStructureType;
                if (engagementStructureType == EngagementStructureType.Divisional)
                    officeFormula.Divisions = divisions;
                officeFormula.ParseClauses();
                officeFormula.DeepParse();
                return officeFormula.ConvertToFormulaSummary();
            }
            return null;
        }

        /// <summary>
        /// Determines whether [is composite formula] [the specified cell formula text].
        /// </summary>
        /// <param name="cellFormulaText">The cell formula text.</param>
        /// <returns>
        ///   <c>true</c> if [is composite formula] [the specified cell formula text]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsCompositeFormula(string cellFormulaText)
        {
            // True only when "afamount" appears at two different positions, meaning at least
            // twice. With no occurrence, both indexes are -1 and the result is false. AfText calls
            // are not counted.
            var firstIndex = cellFormulaText.ToLower().IndexOf("afamount");
            var lastIndex = cellFormulaText.ToLower().LastIndexOf("afamount");
            return firstIndex != lastIndex;
        }

        /// <summary>
        /// Parses a composite formula to extract the DefaultValue field (this is stored as part of the AfDefault formula)
        /// </summary>
        /// <param name="formula">The formula.</param>
        /// <returns></returns>
        public static string ParseFormulaForDefaultValue(string formula)
        {
            // Empty text or text without a tilde yields an empty string.
            if (formula.Length == 0 || !formula.ToLower().Contains("~")) return string.Empty;

            var indexOfFirstTilda = formula.IndexOf("~");
            var indexOfLastTilda = formula.LastIndexOf("~");
            // Returns what lies between the first and last tilde. For "a~100~b", first = 1 and
            // last = 5, so Substring(2, 3) = "100". A single tilde yields empty, and so do
            // adjacent tildes, because the length is 0.
            return indexOfFirstTilda == indexOfLastTilda ? string.Empty : formula.Substring(indexOfFirstTilda + 1, indexOfLastTilda - indexOfFirstTilda - 1);
        }

        private static string NormalizeFormulaResult(string formulaResult)
        {
            return formulaResult;
        }

        /// <summary>
        /// Produces "=AfText(\"" + selection clause + balance/period clause + "\")", with no filter
        /// clauses.
        /// </summary>
        private static string BuildExcelTextFormula(OfficeFormulaSummary formula)
        {
            var finalResult = new StringBuilder();
            finalResult.Append("=");
            finalResult.Append("AfText(\"");

            finalResult.Append(CreateTextFormulaSelectionClause(formula));
            finalResult.Append(CreateFormulaBalPeriodClause(formula));

            finalResult.Append("\")");
            return finalResult.ToString();
        }

        /// <summary>
        /// Writes the abbreviation, "&lt;", the source's fields each ending in an apostrophe, then
        /// ResultType without encoding, optional subsidiary or division names, and "&gt;". An
        /// Account named "1000" with ResultType "Balance" gives "AN&lt;1000'Balance&gt;".
        /// AccountType, NetIncome, Fund and FundSet get an abbreviation here but no fields.
        /// </summary>
        private static string CreateTextFormulaSelectionClause(OfficeFormulaSummary formula)
        {
            var selectedSource = new StringBuilder();
            selectedSource.Append(GetDataSourceAbbreviation(formula));
            selectedSource.Append("<");
            // Sources not matched by a case add nothing between "<" and ResultType.
            switch (formula.DataSourceInfo.DataSourceType)
            {
                case FormulaDataSourceTypes.AccountGrouping:
                    // An account grouping writes its encoded description, an apostrophe, then the
                    // code/subcode pair.
                    selectedSource.Append(WebUtility.HtmlEncode(formula.DataSourceInfo.Description));
                    selectedSource.Append("'");
                    selectedSource.Append(GetAccountGroupingCodeSubcode(formula));
                    break;
                case FormulaDataSourceTypes.Account:
                    selectedSource.Append(GetAccountNumber(formula));
                    break;
                case FormulaDataSourceTypes.Workpaper:
                case FormulaDataSourceTypes.Binder:
                case FormulaDataSourceTypes.Client:
                case FormulaDataSourceTypes.Firm:
                    // Property-style sources write only the encoded Name followed by an
                    // apostrophe.
                    selectedSource.Append(WebUtility.HtmlEncode(formula.Name) + "'");
                    break;
                case FormulaDataSourceTypes.ConsolidatedBinder:
                    selectedSource.Append(WebUtility.HtmlEncode(formula.Name) + "'");
                    break;
                case FormulaDataSourceTypes.DivisionBinder:
                    selectedSource.Append(WebUtility.HtmlEncode(formula.Name) + "'");
                    break;
                case FormulaDataSourceTypes.TaxCode:
                    selectedSource.Append(GetTaxCodeSubcode(formula));
                    break;
                case FormulaDataSourceTypes.M3TaxCode:
                    selectedSource.Append(GetTaxCodeSubcode(formula));
                    break;
            }
            // ResultType follows the apostrophe the field helpers leave at the end.
            selectedSource.Append(formula.ResultType);

            // Only consolidated binders carry a subsidiary name, separated by an apostrophe.
            if (formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.ConsolidatedBinder)
            {
                selectedSource.Append("'");
                selectedSource.Append(WebUtility.HtmlEncode(formula.SubsidiaryName));
            }

            // The division name is added only for division binders, and only when it is non-empty.
            if (!string.IsNullOrEmpty(formula.DivisionDisplayName) && formula.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.DivisionBinder)
            {
                selectedSource.Append("'");
                selectedSource.Append(WebUtility.HtmlEncode(formula.DivisionDisplayName));
            }

            selectedSource.Append(">");

            return selectedSource.ToString();
        }

        /// <summary>
        /// Has the same shape as the text clause with a different set of source cases. Here the
        /// division name is appended for any source type whenever it is non-empty, and it is
        /// written without HTML encoding.
        /// </summary>
        private static string CreateAmountFormulaSelectionClause(OfficeFormulaSummary formula)
        {
            var selectedSource = new StringBuilder();

            selectedSource.Append(GetDataSourceAbbreviation(formula));
            selectedSource.Append("<");
            switch (formula.DataSourceInfo.DataSourceType)
            {
                case FormulaDataSourceTypes.AccountGrouping:
                    selectedSource.Append(WebUtility.HtmlEncode(formula.DataSourceInfo.Description));
                    selectedSource.Append("'");
                    selectedSource.Append(GetAccountGroupingCodeSubcode(formula));
                    break;
                case FormulaDataSourceTypes.Account:
                    selectedSource.Append(GetAccountNumber(formula));
                    break;
                case FormulaDataSourceTypes.TaxCode:
                    selectedSource.Append(GetTaxCodeSubcode(formula));
                    break;
                case FormulaDataSourceTypes.M3TaxCode:
                    selectedSource.Append(GetTaxCodeSubcode(formula));
                    break;
                case FormulaDataSourceTypes.AccountType:
                    selectedSource.Append(GetAccountType(formula));
                    break;
                case FormulaDataSourceTypes.NetIncome:
                    selectedSource.Append(GetNetIncome(formula));
                    break;
                case FormulaDataSourceTypes.Fund:
                    selectedSource.Append(GetFund(formula));
                    break;
                case FormulaDataSourceTypes.FundSet:
                    selectedSource.Append(GetFundSet(formula));
                    break;
            }
            selectedSource.Append(formula.ResultType);
            if (!string.IsNullOrEmpty(formula.DivisionDisplayName))
            {
                selectedSource.Append("'");
                selectedSource.Append(formula.DivisionDisplayName);
            }

            selectedSource.Append(">");

            return selectedSource.ToString();
        }

        /// <summary>
        /// Account numbers, account types, net income, funds and fund sets all write the encoded
        /// Name plus an apostrophe.
        /// </summary>
        private static string GetAccountNumber(OfficeFormulaSummary formula)
        {
            var accountNumber = WebUtility.HtmlEncode(formula.Name) + "'";
            return accountNumber;
        }

        /// <summary>
        /// Expects Name as "code, subcode". "4000, 10" gives "4000'10'". "4000, No subcode" gives
        /// "4000'No subcode'". "4000" gives "4000'". A name with three comma parts gives only the
        /// first part. An empty name gives "''".
        /// </summary>
        private static string GetAccountGroupingCodeSubcode(OfficeFormulaSummary formula)
        {
            //at least one group is selected if we are here
            if (string.IsNullOrEmpty(formula.Name))
                return "''";

            var parts = formula.Name.Split(',');

            // Remove subcode for group when no subcode exists
            if (formula.Name.Contains(NoSubcode))
                return WebUtility.HtmlEncode(parts[0].Trim()) + "'" + WebUtility.HtmlEncode("No subcode") + "'";

            if (parts.Length != 2)
                return WebUtility.HtmlEncode(parts[0].Trim()) + "'";

            return WebUtility.HtmlEncode(parts[0].Trim()) + "'" + WebUtility.HtmlEncode(parts[1].Trim()) + "'";
        }


        /// <summary>
        /// Follows the same splitting rules and outputs as the grouping helper, applied to tax code
        /// names.
        /// </summary>
        private static string GetTaxCodeSubcode(OfficeFormulaSummary formula)
        {
            //at least one tax code is selected if we are here
            if (string.IsNullOrEmpty(formula.Name))
                return "''";

            var parts = formula.Name.Split(',');

            //remove subcode for group when no subcode exists
            if (formula.Name.Contains(NoSubcode))
                return WebUtility.HtmlEncode(parts[0].Trim()) + "'" + WebUtility.HtmlEncode("No subcode") + "'";

            if (parts.Length != 2)
                return WebUtility.HtmlEncode(parts[0].Trim()) + "'";

            return WebUtility.HtmlEncode(parts[0].Trim()) + "'" + WebUtility.HtmlEncode(parts[1].Trim()) + "'";
        }

        private static string GetAccountType(OfficeFormulaSummary formula)
        {
            var accountType = WebUtility.HtmlEncode(formula.Name) + "'";
            return accountType;
        }

        private static string GetNetIncome(OfficeFormulaSummary formula)
        {
            var netIncome = WebUtility.HtmlEncode(formula.Name) + "'";
            return netIncome;
        }

        private static string GetFund(OfficeFormulaSummary formula)
        {
            var fund = WebUtility.HtmlEncode(formula.Name) + "'";
            return fund;
        }

        private static string GetFundSet(OfficeFormulaSummary formula)
        {
            var fund = WebUtility.HtmlEncode(formula.Name) + "'";
            return fund;
        }


        /// <summary>
        /// For amounts it writes "&lt;Amount'balance'period'year'&gt;". For example, BalanceType
        /// "Final", Period "Month [M1]" and Year "Year [Y1]" give "&lt;Amount'Final'M1'Y1'&gt;".
        /// Text formulas without a Date write "&lt;Text&gt;".
        /// </summary>
        private static string CreateFormulaBalPeriodClause(OfficeFormulaSummary formula)
        {
            var floatingEnd = new StringBuilder();
            floatingEnd.Append("<");

            floatingEnd.Append(formula.IsAmountType ? "Amount" : "Text");

            if (formula.IsAmountType)
            {

                floatingEnd.Append("'");
                floatingEnd.Append(WebUtility.HtmlEncode(formula.BalanceType));
                floatingEnd.Append("'");
                floatingEnd.Append(WebUtility.HtmlEncode(GetPeriodAbbreviation(formula)));
                floatingEnd.Append("'");
                floatingEnd.Append(WebUtility.HtmlEncode(GetYearAbbreviation(formula)));
                floatingEnd.Append("'");
            }
            else if (formula.Date != null)
            {
                // When the description is "Workpaper Properties", balance, period and year are
                // left out, so a dated text formula becomes "<Text'date'>".
                if (formula.DataSourceInfo.Description != "Workpaper Properties")
                {
                    floatingEnd.Append(WebUtility.HtmlEncode(formula.BalanceType));
                    floatingEnd.Append("'");
                    floatingEnd.Append(WebUtility.HtmlEncode(GetPeriodAbbreviation(formula)));
                    floatingEnd.Append("'");
                    floatingEnd.Append(WebUtility.HtmlEncode(GetYearAbbreviation(formula)));
                }
                floatingEnd.Append("'");
                floatingEnd.Append(WebUtility.HtmlEncode(formula.Date));
                floatingEnd.Append("'");
            }
            floatingEnd.Append(">");

            return floatingEnd.ToString();
        }

        private static string GetPeriodAbbreviation(OfficeFormulaSummary formula)
        {
            return ExtractFromSquareBrackets(formula.Period);
        }

        private static string GetYearAbbreviation(OfficeFormulaSummary formula)
        {
            return ExtractFromSquareBrackets(formula.Year);
        }

        /// <summary>
        /// Returns the text between the first '[' and the first ']'. "Period [P3]" has start 7 and
        /// end 10, giving Substring(8, 2) = "P3". The source comes back unchanged when either
        /// bracket is missing, when the brackets are empty, or when ']' comes first.
        /// </summary>
        private static string ExtractFromSquareBrackets(string source)
        {
            var startIndex = source.IndexOf('[');
            var endIndex = source.IndexOf(']');
            return startIndex == -1 || endIndex == -1 || endIndex - startIndex < 2 ? source : source.Substring(startIndex + 1, endIndex - startIndex - 1);
        }

        /// <summary>
        /// Both selection clauses call this first, so an unlisted source type aborts the whole
        /// build with NotSupportedException.
        /// </summary>
        private static string GetDataSourceAbbreviation(OfficeFormulaSummary formula)
        {
            switch (formula.DataSourceInfo.DataSourceType)
            {
                case FormulaDataSourceTypes.AccountGrouping:
                    return "AG";
                case FormulaDataSourceTypes.Account:
                    return "AN";
                case FormulaDataSourceTypes.Workpaper:
                    return "WP";
                case FormulaDataSourceTypes.Binder:
                    return "BP";
                case FormulaDataSourceTypes.Client:
                    return "CP";
                case FormulaDataSourceTypes.Firm:
                    return "FP";
                case FormulaDataSourceTypes.ConsolidatedBinder:
                    return "SP";
                case FormulaDataSourceTypes.TaxCode:
                    return "TC";
                case FormulaDataSourceTypes.M3TaxCode:
                    return "M3";
                case FormulaDataSourceTypes.AccountType:
                    return "AT";
                case FormulaDataSourceTypes.NetIncome:
                    return "NI";
                case FormulaDataSourceTypes.DivisionBinder:
                    return "DP";
                case FormulaDataSourceTypes.Fund:
                    return "FN";
                case FormulaDataSourceTypes.FundSet:
                    return "FS";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// After the selection and balance/period clauses, up to three filters follow in a fixed
        /// order: account filter, fund filter, fund set filter.
        /// </summary>
        private static string BuildExcelAmountFormula(OfficeFormulaSummary formula)
        {
            var result = new StringBuilder();
            result.Append("=");
            result.Append("AfAmount(\"");

            result.Append(CreateAmountFormulaSelectionClause(formula));
            result.Append(CreateFormulaBalPeriodClause(formula));

            // The account filter needs all three conditions: a filter type object, a comparison
            // other than None, and a non-empty condition.
            if (formula.FilterType != null && formula.FilterType.Index != FilterFieldComparisonIndex.None && !string.IsNullOrEmpty(formula.FilterCondition))
            {
                result.Append(CreateAccountFilterFormula(formula));
            }
            // The fund filter is written whenever a fund filter type is chosen, even if the fund
            // names are empty.
            if (formula.FundFilterType != FundFilterType.None)
            {
                result.Append(CreateFundFilterFormula(formula));
            }
            // A fund set name that is only whitespace counts as absent.
            if (!string.IsNullOrWhiteSpace(formula.FundSetName))
            {
                result.Append(CreateFundSetFilterFormula(formula));
            }
            result.Append("\")");
            return result.ToString();
        }

        /// <summary>
        /// Writes "&lt;Filter'keyword'condition&gt;". A range adds the upper bound, so IsBetween
        /// with "1000" and "1999" gives "&lt;Filter'range'1000'to'1999&gt;".
        /// </summary>
        private static string CreateAccountFilterFormula(OfficeFormulaSummary formula)
        {
            var filter = new StringBuilder();
            filter.Append("<");
            filter.Append("Filter");
            filter.Append("'");
            filter.Append(WebUtility.HtmlEncode(SetComparisionText(formula.FilterType.Index)));
            filter.Append("'");
            filter.Append(WebUtility.HtmlEncode(formula.FilterCondition));
            if (formula.FilterType.Index == FilterFieldComparisonIndex.IsBetween)
            {
                filter.Append("'");
                filter.Append("to");
                filter.Append("'");
                filter.Append(WebUtility.HtmlEncode(formula.FilterToCondition));
            }
            filter.Append(">");
            return filter.ToString();
        }

        /// <summary>
        /// Writes "&lt;Fund'type'name'display&gt;", where type is the enum member's name.
        /// </summary>
        private static string CreateFundFilterFormula(OfficeFormulaSummary formula)
        {
            var filterApplied = new StringBuilder();
            filterApplied.Append("<");
            filterApplied.Append("Fund");
            filterApplied.Append("'");
            filterApplied.Append(WebUtility.HtmlEncode(formula.FundFilterType.ToString()));
            filterApplied.Append("'");
            filterApplied.Append(WebUtility.HtmlEncode(formula.FundName));
            filterApplied.Append("'");
            filterApplied.Append(WebUtility.HtmlEncode(formula.FundDispName));

            filterApplied.Append(">");
            return filterApplied.ToString();
        }

        /// <summary>
        /// Writes "&lt;FundSet'name&gt;" with the encoded name.
        /// </summary>
        private static string CreateFundSetFilterFormula(OfficeFormulaSummary formula)
        {
            var filterApplied = new StringBuilder();
            filterApplied.Append("<");
            filterApplied.Append("FundSet");
            filterApplied.Append("'");
            filterApplied.Append(WebUtility.HtmlEncode(formula.FundSetName));
            filterApplied.Append(">");
            return filterApplied.ToString();
        }

        /// <summary>
        /// Maps each comparison to the keyword used inside the filter clause. Any other value gives
        /// an empty keyword, leaving "&lt;Filter''condition&gt;".
        /// </summary>
        private static string SetComparisionText(FilterFieldComparisonIndex filterFieldComparisonIndex)
        {
            switch (filterFieldComparisonIndex)
            {
                case FilterFieldComparisonIndex.Is:
                    return "is";
                case FilterFieldComparisonIndex.StartsWith:
                    return "starts";
                case FilterFieldComparisonIndex.Contains:
                    return "contains";
                case FilterFieldComparisonIndex.MatchesPattern:
                    return "pattern";
                case FilterFieldComparisonIndex.IsBetween:
                    return "range";
                default:
                    return string.Empty;
            }
        }
    }
}

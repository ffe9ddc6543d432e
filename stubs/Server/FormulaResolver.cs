// Stand-in for the product's back-end web service: the AfAmount and AfText formulas, resolved from the seed trial balance.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.Services.Office;

namespace GarneBex.Stubs.Server
{
    /// <summary>
    /// Reads a formula with the parser of 001/002 and answers the amount or text it asks for:
    /// an amount sums the balances of the accounts it names, a text is a property of the binder,
    /// client, firm, workpaper, division, subsidiary, account or code. A formula that names
    /// nothing in the seed gives "#AFVALUE".
    /// </summary>
    public class FormulaResolver
    {
        private readonly Seed _seed;
        private readonly OfficeTargetBinderInfo _info;
        private readonly SeedBinder _binder;

        public FormulaResolver(Seed seed, OfficeTargetBinderInfo info)
        {
            _seed = seed;
            _info = info;
            _binder = info == null ? null : seed.Binder(info.EngagementBinderId);
        }

        public object Resolve(string text)
        {
            try
            {
                OfficeFormula formula = OfficeFormulaFactory.GetOfficeFormula(text);
                if (formula == null || _binder == null)
                    return OfficeFormulaConstants.InvalidTextFormulaErrorValue;
                formula.EngagementStructure = _binder.Binder.EngagementStructure;
                formula.Divisions = _binder.Divisions;
                formula.ParseClauses();
                formula.DeepParse();
                OfficeFormulaSummary summary = formula.ConvertToFormulaSummary();
                formula.SetFundSetFilter(summary);
                // The account formula keeps its division on the formula, not in the summary.
                summary.DivisionDisplayName = summary.DivisionDisplayName ?? formula.DivisionDisplayName;
                return (summary.IsAmountType ? Amount(summary) : Text(summary)) ?? OfficeFormulaConstants.InvalidTextFormulaErrorValue;
            }
            catch (Exception)
            {
                return OfficeFormulaConstants.InvalidTextFormulaErrorValue;
            }
        }

        #region Amounts

        /// <summary>The sum over the accounts the formula selects of the balance it asks for, or null.</summary>
        private object Amount(OfficeFormulaSummary summary)
        {
            IEnumerable<SeedAccount> accounts = Select(summary);
            int? periodsBack = PeriodsBack(summary.Period, summary.Year);
            if (accounts == null || periodsBack == null)
                return null;
            decimal total = 0;
            foreach (SeedAccount account in accounts.ToList())
            {
                decimal? balance = account.Balance(summary.BalanceType, periodsBack.Value);
                if (balance == null)
                    return null;
                total += summary.ResultType == "Debit" ? Math.Max(balance.Value, 0) : summary.ResultType == "Credit" ? Math.Min(balance.Value, 0) : balance.Value;
            }
            // Net income is the credit balance of the income accounts, so it shows as a positive profit.
            return (double)(summary.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.NetIncome ? -total : total);
        }

        /// <summary>The accounts of the binder that the formula's source, division, filter and fund name; null when its source names nothing.</summary>
        private IEnumerable<SeedAccount> Select(OfficeFormulaSummary summary)
        {
            IEnumerable<SeedAccount> accounts = _binder.Accounts;
            switch (summary.DataSourceInfo.DataSourceType)
            {
                case FormulaDataSourceTypes.Account:
                    accounts = accounts.Where(a => a.Number == summary.Name);
                    if (!accounts.Any())
                        return null;
                    break;
                case FormulaDataSourceTypes.AccountGrouping:
                    GroupingSchedule grouping = Grouping(summary.DataSourceInfo.Description);
                    if (grouping == null || CodeDescription(grouping.Codes.Select(c => Tuple.Create(c.Code, c.Description, c.Subcodes.Select(s => Tuple.Create(s.Code, s.Description)))), summary.Name) == null)
                        return null;
                    accounts = accounts.Where(a => a.Groups.ContainsKey(grouping.GroupingScheduleKey) && InCode(a.Groups[grouping.GroupingScheduleKey], summary.Name));
                    break;
                case FormulaDataSourceTypes.TaxCode:
                case FormulaDataSourceTypes.M3TaxCode:
                    bool m3 = summary.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.M3TaxCode;
                    if (TaxCodeDescription(summary.Name, m3) == null)
                        return null;
                    accounts = accounts.Where(a => InCode(m3 ? a.M3 : a.Tax, summary.Name));
                    break;
                case FormulaDataSourceTypes.AccountType:
                    AccountType type = _seed.AccountTypes.FirstOrDefault(t => t.Code == summary.Name || t.CodeDescription == summary.Name);
                    if (type == null)
                        return null;
                    accounts = accounts.Where(a => a.Type == type.Code);
                    break;
                case FormulaDataSourceTypes.NetIncome:
                    accounts = accounts.Where(a => _seed.IncomeAccountTypes.Contains(a.Type));
                    break;
                case FormulaDataSourceTypes.Fund:
                case FormulaDataSourceTypes.FundSet:
                    break;
                default:
                    return null;
            }
            if (!string.IsNullOrEmpty(summary.DivisionDisplayName))
            {
                var division = _binder.Division(summary.DivisionDisplayName);
                if (division == null)
                    return null;
                accounts = accounts.Where(a => a.Division == division.Id);
            }
            if (summary.FilterType != null && !string.IsNullOrEmpty(summary.FilterCondition))
                accounts = accounts.Where(a => PassesFilter(a.Number, summary));
            return FundFilter(accounts, summary);
        }

        /// <summary>True when "code'subcode" lies in the formula's code name: "code" (any subcode), "code, subcode" or "code, No subcode".</summary>
        private static bool InCode(string accountCode, string name)
        {
            string[] parts = (name ?? string.Empty).Split(new[] { ", " }, StringSplitOptions.None);
            if (SeedAccount.Code(accountCode) != parts[0] || accountCode == null)
                return false;
            return parts.Length == 1 || SeedAccount.Subcode(accountCode) == (parts[1] == OfficeFormulaConstants.NoSubcode ? string.Empty : parts[1]);
        }

        private static bool PassesFilter(string number, OfficeFormulaSummary summary)
        {
            string value = summary.FilterCondition;
            switch (summary.FilterType.ComparisonText)
            {
                case "Is": return number == value;
                case "Starts with": return number.StartsWith(value, StringComparison.OrdinalIgnoreCase);
                case "Contains": return number.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
                case "Matches the pattern":
                    return Regex.IsMatch(number, "^" + Regex.Escape(value).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
                case "Is in the range":
                    return string.CompareOrdinal(number, value) >= 0 && string.CompareOrdinal(number, summary.FilterToCondition ?? value) <= 0;
                default: return true;
            }
        }

        /// <summary>Keeps the accounts whose fund lies in the fund, fund type, fund category or fund set the formula names.</summary>
        private IEnumerable<SeedAccount> FundFilter(IEnumerable<SeedAccount> accounts, OfficeFormulaSummary summary)
        {
            if (accounts == null)
                return null;
            FundGroupGrouping funds = _seed.FundGroupings.FirstOrDefault(f => f.Id == _binder.Binder.FundGroupGroupingKey);
            IEnumerable<string> codes = null;
            if (!string.IsNullOrEmpty(summary.FundSetName))
                codes = funds?.Sets.FirstOrDefault(s => s.Name == summary.FundSetName)?.FundSelected.Split(',').Select(c => c.Trim());
            else if (!string.IsNullOrEmpty(summary.FundName) && summary.FundFilterType != FundFilterType.None)
            {
                var types = funds?.Categories.Where(c => summary.FundFilterType != FundFilterType.FundCategory || c.Description == summary.FundName)
                    .SelectMany(c => c.Types).Where(t => summary.FundFilterType != FundFilterType.FundType || t.Description == summary.FundName);
                codes = types?.SelectMany(t => t.Codes).Select(c => c.Code)
                    .Where(c => summary.FundFilterType == FundFilterType.FundCategory || summary.FundFilterType == FundFilterType.FundType || c == summary.FundName.Split('\'', ',')[0].Trim());
            }
            else
                return accounts;
            if (codes == null || !codes.Any())
                return null;
            return accounts.Where(a => codes.Contains(a.Fund));
        }

        /// <summary>
        /// How many periods before the binder's current period the period and year name: period CP
        /// (current), CP-n (n before), Cn (period n of the year), CY/CT (year end), CZ (current,
        /// year to date), CB (beginning balance); year C (current) or Pn (n years before).
        /// </summary>
        private int? PeriodsBack(string period, string year)
        {
            int perYear = _binder.PeriodsPerYear, current = _binder.CurrentPeriodInYear, back, years = 0;
            if (year == OfficeFormulaConstants.YearTypeCurrentYear)
                years = 0;
            else if (year != null && year.StartsWith(OfficeFormulaConstants.YearTypePreviousYearEndSubstring) && (year.Length == 1 || int.TryParse(year.Substring(1), out years)))
                years = Math.Max(years, 1);
            else
                return null;
            switch (period)
            {
                case OfficeFormulaConstants.PeriodTypeCurrentPeriod:
                case OfficeFormulaConstants.PeriodTypeCurrentYearCumulative:
                    back = 0;
                    break;
                case OfficeFormulaConstants.PeriodTypeCurrentYear:
                case OfficeFormulaConstants.PeriodTypeCurrentYearTotal:
                    // The year end; the current year's is the current period until the year is over.
                    back = years == 0 ? 0 : current - perYear;
                    break;
                case OfficeFormulaConstants.PeriodTypeBeginningBalance:
                    back = current;
                    break;
                default:
                    int n;
                    if (period != null && period.StartsWith(OfficeFormulaConstants.PeriodTypePreviousPeriodBeginningSubstring) && int.TryParse(period.Substring(3), out n))
                        back = n;
                    else if (period != null && period.StartsWith(OfficeFormulaConstants.PeriodTypeSpecificPeriodBeginningSubstring) && int.TryParse(period.Substring(1), out n) && n >= 1 && n <= perYear)
                        back = current - n;
                    else
                        return null;
                    break;
            }
            back += years * perYear;
            return back < 0 ? (int?)null : back;
        }

        #endregion

        #region Texts

        private string Text(OfficeFormulaSummary summary)
        {
            string name = summary.Name;
            switch (summary.DataSourceInfo.DataSourceType)
            {
                case FormulaDataSourceTypes.Account:
                    SeedAccount account = _binder.Accounts.FirstOrDefault(a => a.Number == name);
                    if (account == null)
                        return null;
                    switch (summary.ResultType)
                    {
                        case "Description": return account.Description;
                        case "Account Number": return account.Number;
                        case "Type": return _seed.AccountTypes.FirstOrDefault(t => t.Code == account.Type)?.CodeDescription;
                        default: return null;
                    }
                case FormulaDataSourceTypes.AccountGrouping:
                    GroupingSchedule grouping = Grouping(summary.DataSourceInfo.Description);
                    if (grouping == null)
                        return null;
                    return CodeText(CodeDescription(grouping.Codes.Select(c => Tuple.Create(c.Code, c.Description, c.Subcodes.Select(s => Tuple.Create(s.Code, s.Description)))), name), name, summary.ResultType);
                case FormulaDataSourceTypes.TaxCode:
                case FormulaDataSourceTypes.M3TaxCode:
                    return CodeText(TaxCodeDescription(name, summary.DataSourceInfo.DataSourceType == FormulaDataSourceTypes.M3TaxCode), name, summary.ResultType);
                case FormulaDataSourceTypes.Binder:
                    return BinderProperty(name, summary.Date);
                case FormulaDataSourceTypes.Client:
                    return Lookup(_binder.Client, name);
                case FormulaDataSourceTypes.Firm:
                    return Lookup(_seed.Firm, name);
                case FormulaDataSourceTypes.Workpaper:
                    var workpaper = _seed.Workpapers.FirstOrDefault(w => w.Id == _info.WorkpaperKey);
                    return workpaper == null ? null : name == OfficeFormulaConstants.WorkpaperReference ? workpaper.Reference
                        : name == OfficeFormulaConstants.WorkpaperName ? workpaper.Description : null;
                case FormulaDataSourceTypes.DivisionBinder:
                    var division = _binder.Division(summary.DivisionDisplayName);
                    return division == null ? null : name == OfficeFormulaConstants.DivisionNameText ? division.Name
                        : name == OfficeFormulaConstants.DivisionDescriptionText ? division.Description : null;
                case FormulaDataSourceTypes.ConsolidatedBinder:
                    var subsidiary = _binder.Subsidiaries.FirstOrDefault(s => s.Label == summary.SubsidiaryName || s.DisplayName == summary.SubsidiaryName || s.ClientName == summary.SubsidiaryName);
                    switch (subsidiary == null ? null : name)
                    {
                        case OfficeFormulaConstants.ConsolidationClientName: return subsidiary.ClientName;
                        case OfficeFormulaConstants.ConsolidationClientNumber: return subsidiary.ClientNumber;
                        case OfficeFormulaConstants.ConsolidationEngagementName: return subsidiary.BinderName;
                        case OfficeFormulaConstants.ConsolidationLabel: return subsidiary.Label;
                        default: return null;
                    }
                default:
                    return null;
            }
        }

        private static string Lookup(Dictionary<string, string> values, string name)
        {
            string value;
            return name != null && values != null && values.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The description of a "code" or "code, subcode" name among codes given as (code, description, subcodes), or null.</summary>
        private static Tuple<string, string> CodeDescription(IEnumerable<Tuple<string, string, IEnumerable<Tuple<string, string>>>> codes, string name)
        {
            string[] parts = (name ?? string.Empty).Split(new[] { ", " }, StringSplitOptions.None);
            var code = codes.FirstOrDefault(c => c.Item1 == parts[0]);
            if (code == null)
                return null;
            if (parts.Length == 1 || parts[1] == OfficeFormulaConstants.NoSubcode)
                return Tuple.Create(code.Item1, code.Item2);
            var subcode = code.Item3.FirstOrDefault(s => s.Item1 == parts[1]);
            return subcode == null ? null : Tuple.Create(subcode.Item1, subcode.Item2);
        }

        private Tuple<string, string> TaxCodeDescription(string name, bool m3) =>
            CodeDescription(_seed.TaxCodes.Where(t => t.M3Type == m3).Select(t => Tuple.Create(t.Code, t.Description, t.Subcodes.Select(s => Tuple.Create(s.Code, s.Description)))), name);

        private static string CodeText(Tuple<string, string> code, string name, string resultType) =>
            code == null ? null : resultType == OfficeFormulaConstants.AccountGroupingCodeCode ? name
                : resultType == OfficeFormulaConstants.AccountGroupingCodeDescription ? code.Item2 : null;

        private GroupingSchedule Grouping(string description) =>
            _seed.GroupingsOf(_binder.Binder.Id).FirstOrDefault(g => g.Description == description);

        /// <summary>A property of the engagement binder; dates in the formula's Excel date format.</summary>
        private string BinderProperty(string name, string dateFormat)
        {
            var binder = _binder.Binder;
            DateTime? date;
            switch (name)
            {
                case OfficeFormulaConstants.BinderName: return binder.Name;
                case OfficeFormulaConstants.BinderType: return binder.EngagementType;
                case OfficeFormulaConstants.BinderBeginningDate: date = binder.EngagementBeginDate; break;
                case OfficeFormulaConstants.BinderEndingDate: date = binder.EngagementEndDate; break;
                case OfficeFormulaConstants.BinderPeriodEndDate:
                case OfficeFormulaConstants.BinderPeriodEndDateOld: date = binder.Period.EndDate; break;
                case OfficeFormulaConstants.BinderYearEndDate: date = binder.Period.YearEndDate; break;
                case OfficeFormulaConstants.BinderReportReleaseDate: date = binder.ReportReleaseDate; break;
                case OfficeFormulaConstants.BinderCompletionDate: date = binder.DocumentCompletionDate; break;
                case OfficeFormulaConstants.BinderDeletionDate: date = binder.DeletionDate; break;
                default: return null;
            }
            if (date == null)
                return null;
            // Excel writes months as m; .NET reads a lower-case m as minutes.
            string format = string.IsNullOrEmpty(dateFormat) ? "MM/dd/yyyy" : dateFormat.Replace('m', 'M');
            return date.Value.ToString(format, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}

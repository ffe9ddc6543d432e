// Stand-in for the product's back-end web service: the dynamic Excel reports, built from the seed trial balance and the saved report options.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;

namespace GarneBex.Stubs.Server
{
    /// <summary>
    /// Builds a report as the DataTable the Excel add-in reads: the visible columns (Account,
    /// Description, one per balance, Tickmark, Workpaper Reference), then RwTp (a ReportRowType),
    /// FmtMask and Workpaper ID; header and subtotal rows per code where the report groups, a
    /// detail row per account, and a Total and a Net Income (Loss) row at the end.
    /// </summary>
    public class ReportBuilder
    {
        private const string RowTypeColumn = "RwTp";
        private const string WorkpaperIdColumn = "Workpaper ID";
        private readonly Seed _seed;
        private readonly SeedBinder _binder;
        private readonly ReportOptions _options;
        private readonly List<TrialBalanceGridConfig> _gridConfigs;

        public ReportBuilder(Seed seed, SeedBinder binder, ReportOptions options, List<TrialBalanceGridConfig> gridConfigs)
        {
            _seed = seed;
            _binder = binder;
            _options = options;
            _gridConfigs = gridConfigs;
        }

        /// <summary>DataTable XML with its schema: one table, or one per selected division named after it.</summary>
        public List<string> Build(bool perSheet)
        {
            List<Division> divisions = SelectedDivisions();
            IEnumerable<SeedAccount> accounts = _binder.Accounts.Where(a => divisions.Count == 0 || divisions.Any(d => d.Id == a.Division));
            if (!perSheet || divisions.Count == 0)
                return new List<string> { Xml(Table(_options.RptType == ReportType.ChartOfAccounts ? "Accounts" : "Report", accounts)) };
            return divisions.Select(d => Xml(Table(d.Name, accounts.Where(a => a.Division == d.Id)))).ToList();
        }

        private List<Division> SelectedDivisions()
        {
            string selected = (_options as TrialBalanceDivisionalReportOptions)?.SelectedDivisionsString ?? (_options as CoaReportOptions)?.DivisionsSelected;
            var names = (selected ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            return _binder.Divisions.Where(d => !d.IsDisabled && (names.Count == 0 || names.Contains(d.Id.ToString()) || names.Contains(d.Name))).ToList();
        }

        private DataTable Table(string name, IEnumerable<SeedAccount> accounts)
        {
            var table = new DataTable(name);
            var coa = _options as CoaReportOptions;
            var grouping = _options as GrpSchedReportOptions;
            var taxCode = _options as TaxCodeReportOptions;
            bool tickmarks = coa?.ShowTickmark ?? grouping?.IncludeTickmarks ?? taxCode?.IncludeTickmarks ?? true;
            bool workpapers = coa?.ShowWpReference ?? grouping?.IncludeWpReferences ?? taxCode == null;
            List<Tuple<string, string, int>> balances = BalanceColumns();

            table.Columns.Add("Account", typeof(string));
            table.Columns.Add("Description", typeof(string));
            if (coa != null && coa.ShowAccountType)
                table.Columns.Add("Type", typeof(string));
            if (coa != null && coa.ShowTaxCode)
                table.Columns.Add("Tax Code", typeof(string));
            foreach (var balance in balances)
                table.Columns.Add(balance.Item1, typeof(decimal));
            if (tickmarks)
                table.Columns.Add("Tickmark", typeof(string));
            if (workpapers)
                table.Columns.Add("Workpaper Reference", typeof(string));
            table.Columns.Add(RowTypeColumn, typeof(int));
            table.Columns.Add("FmtMask", typeof(string));
            if (workpapers)
                table.Columns.Add(WorkpaperIdColumn, typeof(int));

            bool zeroBalances = coa != null || balances.Count == 0 || (bool)(_options.GetType().GetProperty("IncludeZeroBalance")?.GetValue(_options) ?? true);
            var tb = _options as TrialBalanceReportOptions;
            var shown = accounts.Where(a => (zeroBalances || balances.Any(b => a.Balance(b.Item2, b.Item3) != 0))
                && !((tb?.ExcludeAccountsNotAssignedAType ?? false) && string.IsNullOrEmpty(a.Type))).ToList();

            Func<SeedAccount, string> groupOf = GroupOf();
            bool summary = _options.GetType().GetProperty("ReportFormat")?.GetValue(_options)?.ToString().Contains("Summary") ?? false;
            var details = new List<SeedAccount>();
            foreach (var group in shown.Where(a => groupOf(a) != null).GroupBy(groupOf).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                var members = group.OrderBy(a => a.Number, StringComparer.Ordinal).ToList();
                details.AddRange(members);
                if (group.Key.Length == 0)
                {
                    members.ForEach(a => AddAccount(table, a, balances));
                    continue;
                }
                string title = CodeTitle(group.Key);
                if (summary)
                {
                    AddRow(table, ReportRowType.Detail, group.Key.Replace("'", ", "), title, balances, members);
                    continue;
                }
                AddRow(table, ReportRowType.Header, group.Key.Replace("'", ", "), title, null, members);
                members.ForEach(a => AddAccount(table, a, balances));
                AddRow(table, ReportRowType.Subtotal, null, "Total " + title, balances, members);
            }
            if (balances.Count == 0)
                return table;
            AddRow(table, ReportRowType.Total, null, "Total", balances, details);
            var income = _binder.Accounts.Where(a => _seed.IncomeAccountTypes.Contains(a.Type) && details.Contains(a)).ToList();
            DataRow netIncome = AddRow(table, ReportRowType.Total, null, "Net Income (Loss)", balances, income);
            foreach (var balance in balances)
                netIncome[balance.Item1] = -(decimal)netIncome[balance.Item1];
            return table;
        }

        /// <summary>
        /// (column name, balance type, periods back) of each balance column: those of the report's
        /// grid config, or the final balance of the current period and of a year before.
        /// </summary>
        private List<Tuple<string, string, int>> BalanceColumns()
        {
            if (_options is CoaReportOptions coa)
            {
                var definition = _seed.BalanceDefinitions.FirstOrDefault(d => d.AccountBalanceMapIndex == coa.BalanceColumnIndex);
                return coa.ShowBalance && definition != null ? new List<Tuple<string, string, int>> { Column(definition.Description, 0) } : new List<Tuple<string, string, int>>();
            }
            var config = _options.GetType().GetProperty("ReportConfigDetails")?.GetValue(_options) as TrialBalanceGridConfig;
            int configKey = (int)(_options.GetType().GetProperty("TbGridConfigDbKey")?.GetValue(_options) ?? 0);
            config = config ?? _gridConfigs.FirstOrDefault(g => g.TbGridConfigKey == configKey && configKey > 0);
            var columns = (config?.Details ?? (config == null ? new List<TrialBalanceGridConfigDetail>() : BackEndServer.GridConfigDetails(config)))
                .Where(d => d.ColumnType == TbFieldType.Balance)
                .Select(d => Tuple.Create(_seed.BalanceDefinitions.FirstOrDefault(b => b.BalanceDefinitionKey == d.BalanceDefinitionKey)?.Description ?? d.BalanceDescription,
                    Math.Abs(d.TbPeriodOffset) + Math.Abs(d.FiscalYearOffset) * _binder.PeriodsPerYear))
                .Where(c => c.Item1 != null).Select(c => Column(c.Item1, c.Item2)).ToList();
            return columns.Count > 0 ? columns : new List<Tuple<string, string, int>> { Column("Final", 0), Column("Final", _binder.PeriodsPerYear) };
        }

        private Tuple<string, string, int> Column(string balanceType, int periodsBack) =>
            Tuple.Create(balanceType + " " + _binder.PeriodEnd(periodsBack).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), balanceType, periodsBack);

        /// <summary>The group key of an account: "" for an ungrouped report, the grouping or tax "code" or "code'subcode", or null to leave it out.</summary>
        private Func<SeedAccount, string> GroupOf()
        {
            bool subcodes = _options.GetType().GetProperty("ReportFormat")?.GetValue(_options)?.ToString().Contains("Subcode") ?? false;
            Func<string, string> key = code => string.IsNullOrEmpty(code) ? null : subcodes && SeedAccount.Subcode(code) != string.Empty ? code : SeedAccount.Code(code);
            if (_options is GrpSchedReportOptions grouping)
            {
                int schedule = grouping.GrpSchedDbKey > 0 ? grouping.GrpSchedDbKey : _seed.GroupingsOf(_binder.Binder.Id).First().GroupingScheduleKey;
                return a => a.Groups.TryGetValue(schedule, out string code) ? key(code) : null;
            }
            if (_options is TaxCodeReportOptions)
                return a => key(a.Tax);
            return a => string.Empty;
        }

        private string CodeTitle(string key)
        {
            string code = SeedAccount.Code(key), subcode = SeedAccount.Subcode(key);
            if (_options is TaxCodeReportOptions)
            {
                var tax = _seed.TaxCodes.FirstOrDefault(t => t.Code == code);
                return subcode.Length > 0 ? tax?.Subcodes.FirstOrDefault(s => s.Code == subcode)?.Description : tax?.Description;
            }
            var grouping = _seed.GroupingsOf(_binder.Binder.Id).SelectMany(g => g.Codes).FirstOrDefault(c => c.Code == code);
            return subcode.Length > 0 ? grouping?.Subcodes.FirstOrDefault(s => s.Code == subcode)?.Description : grouping?.Description;
        }

        private void AddAccount(DataTable table, SeedAccount account, List<Tuple<string, string, int>> balances)
        {
            DataRow row = AddRow(table, ReportRowType.Detail, account.Number, account.Description, balances, new[] { account });
            if (table.Columns.Contains("Type"))
                row["Type"] = _seed.AccountTypes.FirstOrDefault(t => t.Code == account.Type)?.CodeDescription;
            if (table.Columns.Contains("Tax Code"))
                row["Tax Code"] = account.Tax?.TrimEnd('\'').Replace("'", ", ");
            if (table.Columns.Contains("Tickmark") && account.Tickmark > 0)
                row["Tickmark"] = account.Tickmark.ToString(CultureInfo.InvariantCulture);
            var workpaper = _seed.Workpapers.FirstOrDefault(w => w.Id == account.Workpaper);
            if (table.Columns.Contains(WorkpaperIdColumn) && workpaper != null)
            {
                row["Workpaper Reference"] = workpaper.Reference;
                row[WorkpaperIdColumn] = workpaper.Id;
            }
        }

        /// <summary>Adds a row; with balances given, each balance column holds the sum over the accounts.</summary>
        private static DataRow AddRow(DataTable table, ReportRowType type, string account, string description, List<Tuple<string, string, int>> balances, IEnumerable<SeedAccount> accounts)
        {
            DataRow row = table.NewRow();
            row["Account"] = account;
            row["Description"] = description;
            row[RowTypeColumn] = (int)type;
            foreach (var balance in balances ?? new List<Tuple<string, string, int>>())
                row[balance.Item1] = accounts.Sum(a => a.Balance(balance.Item2, balance.Item3) ?? 0);
            table.Rows.Add(row);
            return row;
        }

        private static string Xml(DataTable table)
        {
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                table.WriteXml(writer, XmlWriteMode.WriteSchema);
                return writer.ToString();
            }
        }
    }
}

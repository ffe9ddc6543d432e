// Stand-in for the product's back-end web service: the data it serves, read from seed.json beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.History;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using Newtonsoft.Json;

namespace GarneBex.Stubs.Server
{
    /// <summary>
    /// Users, engagement binders with their trial balances, lookups, workpapers and tickmarks.
    /// Most entries are the business objects the add-ins read, so a reply hands them on as they are.
    /// </summary>
    public class Seed
    {
        public double MinimumAddinVersion { get; set; }
        public double MaximumAddinVersion { get; set; }
        public List<User> Users { get; set; }
        public Dictionary<string, string> Passwords { get; set; }
        public Dictionary<string, string> Firm { get; set; }
        public List<Tickmark> Tickmarks { get; set; }
        public List<EngagementSignOffType> SignOffTypes { get; set; }
        public List<AccountType> AccountTypes { get; set; }
        public List<string> IncomeAccountTypes { get; set; }
        public List<BalanceDefinition> BalanceDefinitions { get; set; }
        public List<GroupingSchedule> Groupings { get; set; }
        public List<TaxCodeGrouping> TaxGroupings { get; set; }
        public List<TaxCode> TaxCodes { get; set; }
        public List<FundGroupGrouping> FundGroupings { get; set; }
        public List<SeedBinder> Binders { get; set; }
        public List<DocToken> DocTokens { get; set; }
        public Dictionary<int, ReportType> ReportOptions { get; set; }
        /// <summary>The options a seeded report was set up with, by report option key, where they differ from the defaults of its type.</summary>
        public Dictionary<int, Newtonsoft.Json.Linq.JObject> ReportOptionValues { get; set; }
        public List<Workpaper> Workpapers { get; set; }
        public List<HistoryEvent> History { get; set; }

        /// <summary>Reads seed.json and the tickmark images (tickmarks/KEY.png) from the folder given.</summary>
        public static Seed Load(string folder)
        {
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(folder, "seed.json")));
            foreach (var tickmark in seed.Tickmarks)
                tickmark.TickmarkImage = File.ReadAllBytes(Path.Combine(folder, "tickmarks", tickmark.TickmarkKey + ".png"));
            return seed;
        }

        public SeedBinder Binder(int binderId) => Binders.FirstOrDefault(b => b.Binder.Id == binderId);

        public SeedBinder BinderByTrialBalance(int trialBalanceKey) => Binders.FirstOrDefault(b => b.TrialBalanceKey == trialBalanceKey);

        /// <summary>Firm-level groupings and those of the binder given.</summary>
        public IEnumerable<GroupingSchedule> GroupingsOf(int binderId) => Groupings.Where(g => g.FirmLevel || g.BinderId == binderId);
    }

    /// <summary>An engagement binder with its client, divisions, subsidiaries and trial balance.</summary>
    public class SeedBinder
    {
        public int TrialBalanceKey { get; set; }
        public EngagementBinder Binder { get; set; }
        public Dictionary<string, string> Client { get; set; }
        public List<Division> Divisions { get; set; }
        public List<SubsidiaryBinder> Subsidiaries { get; set; }
        public List<SeedAccount> Accounts { get; set; }

        public int PeriodsPerYear
        {
            get
            {
                switch (Binder.PeriodFrequency)
                {
                    case PeriodFrequencyType.SemiAnnual: return 2;
                    case PeriodFrequencyType.Quarterly: return 4;
                    case PeriodFrequencyType.Monthly: return 12;
                    case PeriodFrequencyType.ThirteenPeriods: return 13;
                    default: return 1;
                }
            }
        }

        /// <summary>Number of the current period within its fiscal year, 1 to PeriodsPerYear.</summary>
        public int CurrentPeriodInYear
        {
            get
            {
                int months = ((Binder.Period.YearEndDate.Year - Binder.Period.EndDate.Year) * 12 + Binder.Period.YearEndDate.Month - Binder.Period.EndDate.Month + 12) % 12;
                return PeriodsPerYear - months * PeriodsPerYear / 12;
            }
        }

        /// <summary>End date of the period that lies the given number of periods before the current one.</summary>
        public DateTime PeriodEnd(int periodsBack)
        {
            DateTime end = Binder.Period.EndDate.AddMonths(-periodsBack * 12 / PeriodsPerYear);
            return new DateTime(end.Year, end.Month, DateTime.DaysInMonth(end.Year, end.Month));
        }

        public Division Division(string name) =>
            Divisions.FirstOrDefault(d => d.Name == name || d.Description == name || d.DisplayName == name);
    }

    /// <summary>
    /// One trial balance account. Tax and M3 are "code'subcode", Groups maps a grouping schedule key
    /// to "code'subcode", and Balances maps a balance definition to the period-end balances, the
    /// current period first and then each earlier period.
    /// </summary>
    public class SeedAccount
    {
        public string Number { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Tax { get; set; }
        public string M3 { get; set; }
        public string Fund { get; set; }
        public Dictionary<int, string> Groups { get; set; } = new Dictionary<int, string>();
        public int Division { get; set; }
        public int Tickmark { get; set; }
        public int Workpaper { get; set; }
        public Dictionary<string, decimal[]> Balances { get; set; }

        /// <summary>The balance, or null when the balance type or the period is not in the seed.</summary>
        public decimal? Balance(string balanceType, int periodsBack)
        {
            decimal[] values;
            if (balanceType == null || !Balances.TryGetValue(balanceType, out values) || periodsBack < 0 || periodsBack >= values.Length)
                return null;
            return values[periodsBack];
        }

        public static string Code(string codeSubcode) => codeSubcode?.Split('\'')[0] ?? string.Empty;

        public static string Subcode(string codeSubcode) => codeSubcode != null && codeSubcode.Contains("'") ? codeSubcode.Split('\'')[1] : string.Empty;
    }

    /// <summary>The DocToken property of a workbook, and the binder, workpaper and report options it names.</summary>
    public class DocToken
    {
        public string Token { get; set; }
        public int BinderId { get; set; }
        public int WorkpaperKey { get; set; }
        public int ReportOptionKey { get; set; }
    }
}

/*
 * One page of query results: the items of type T with paging figures, account balance and net
 * income totals, filtered journal entry detail results, and the trial balance key.
 */
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.JournalEntries;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class PageQueryResultsCollection<T> where T: new()
    {
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int TotalRecords { get; set; }
        public Collection<T> Items { get; set; }
        public bool UnfilteredRecordsExist { get; set; }
        public Collection<AccountBalance> BalanceTotals { get; set; }

        public Collection<AccountBalance> NetIncomeTotals { get; set; }

        public ObservableCollection<FilteredJeDetailResult> Jes { get; set; }

        public int TrialBalanceKey { get; set; }
        /// <summary>
        /// Every collection starts empty rather than null, so callers can add to them directly.
        /// PageIndex starts at 0.
        /// </summary>
        public PageQueryResultsCollection()
        {
            Items = new Collection<T>();
            BalanceTotals = new Collection<AccountBalance>();
            NetIncomeTotals = new Collection<AccountBalance>();
            Jes = new ObservableCollection<FilteredJeDetailResult>();
            PageIndex = 0;
        }
    }
}

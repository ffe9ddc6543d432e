/*
 * Pairs a trial balance period key with a list of balance column indexes. The parameterless
 * constructor starts with an empty list; the other stores the passed list itself, not a copy, and
 * may store null.
 */
using System.Collections.ObjectModel;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class AccountTbPeriodBalColPair
    {
        public int TbPeriodKey { get; set; }
        public Collection<int> BalColumns { get; set; }

        public AccountTbPeriodBalColPair()
        {
            BalColumns = new Collection<int>();
        }

        public AccountTbPeriodBalColPair(int tbPeriodKey, Collection<int> balCols)
        {
            TbPeriodKey = tbPeriodKey;
            BalColumns = balCols;
        }
    }
}

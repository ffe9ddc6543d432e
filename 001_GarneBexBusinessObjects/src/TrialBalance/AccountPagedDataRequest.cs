/*
 * A paged request for accounts, ordered by AccountColumnType, that also carries the key of one
 * trial balance.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class AccountPagedDataRequest : PagedDataRequest<AccountColumnType>
    {
        public int TrialBalanceKey { get; set; }
    }
}

/*
 * One amount for an account, identified by trial balance period and balance column index.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class AccountBalance
    {
        public int TbPerKey { get; set; }
        public decimal Amount { get; set; }
        public int DbColIndex { get; set; }
    }
}

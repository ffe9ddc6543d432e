/*
 * Links a trial balance period key to that period's rootless balance XML fragment. The
 * parameterless constructor leaves these at 0 and null.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class AccountPeriodBalanceXmlPair
    {
        public int TbPeriodKey { get; set; }
        public string BalancesXml { get; set; }

        public AccountPeriodBalanceXmlPair(int tbPeriodKey, string balancesXml)
        {
            this.TbPeriodKey = tbPeriodKey;
            this.BalancesXml = balancesXml;
        }

        public AccountPeriodBalanceXmlPair() { }
    }
}

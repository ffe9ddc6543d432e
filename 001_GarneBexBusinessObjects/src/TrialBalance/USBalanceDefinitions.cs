/*
 * Has no 0 member, so default(USBalanceDefinitions) matches no named value.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
	public enum USBalanceDefinitions
	{
		FederalTax = 7,
		StateTax = 8,
		FederalTaxJE = 20,
		StateTaxJE = 21
	}
}

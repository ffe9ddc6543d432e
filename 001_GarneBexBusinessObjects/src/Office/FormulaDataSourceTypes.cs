/*
 * Formula data source kinds, numbered contiguously 1 to 16, with None at 0 as default.
 */
namespace GarneBex.BusinessObjects.Office
{
	public enum FormulaDataSourceTypes
	{
		None = 0,
		AccountGrouping = 1,
		Account = 2,
		Text = 3,
		TaxCode = 4,
		Date = 5,
		Firm = 6,
		Client = 7,
		Binder = 8,
		Workpaper = 9,
		ConsolidatedBinder = 10,
		M3TaxCode = 11,
		AccountType = 12,
		NetIncome = 13,
		DivisionBinder = 14,
		Fund = 15,
		FundSet = 16
	}
}

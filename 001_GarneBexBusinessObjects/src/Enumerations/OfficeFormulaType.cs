/*
 * Lists the kinds of formula source with explicit values 0 to 14 in one run. M3TaxCode is 12,
 * apart from TaxCode at 3, and DivisionProperties is last at 14.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum OfficeFormulaType
    {
        None = 0,
        AccountGrouping = 1,
        AccountNumber = 2,
        TaxCode = 3,       
        Date = 4,
        BinderProperties = 5,
        WorkpaperProperties = 6,
        ClientProperties = 7,
        NetIncome = 8,
        CustomField = 9,
        FirmProperties = 10,
        ConsolidationProperties = 11,
        M3TaxCode = 12,
        AccountType = 13,
		DivisionProperties = 14
    }
}

/*
 * Values 1 to 7 are the base groupings, and 8 to 14 repeat them in the same order with Detail
 * appended. Each Detail value is its base plus 7, so TaxCode is 3 and TaxCodeDetail is 10.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum FilterQueryGroupingType
    {
        None = 0,
        GroupingCode = 1,
        GroupingCodeSubcode = 2,
        TaxCode = 3,
        TaxCodeSubcode = 4,
        M3TaxCode = 5,
        M3TaxCodeSubcode = 6,
        AccountType = 7,
        GroupingCodeDetail = 8,
        GroupingCodeSubcodeDetail = 9,
        TaxCodeDetail = 10,
        TaxCodeSubcodeDetail = 11,
        M3TaxCodeDetail = 12,
        M3TaxCodeSubcodeDetail = 13,
        AccountTypeDetail = 14
    }
}

/*
 * Plain boolean flags, all false by default, recording which formula attributes differ and which
 * of the formula, text and amount kinds are present.
 */
namespace GarneBex.OfficeCommon.BusinessObjects;

public class MultiFormulaProperties
{
    public bool NameDifferent { get; set; }
    public bool SourceDifferent { get; set; }
    public bool ResultTypeDifferent { get; set; }
    public bool BalanceTypeDifferent { get; set; }
    public bool PeriodDifferent { get; set; }
    public bool YearDifferent { get; set; }
    public bool HasFormulaType { get; set; }
    public bool HasTextType { get; set; }
    public bool HasAmountType { get; set; }
}

/*
 * Picks an OfficeFormula subtype from the first two characters of a raw formula string and stores
 * the full, unchanged string in its UnparsedFormula.
 */
using GarneBex.BusinessObjects.Office;

namespace GarneBex.Services.Office
{
    public static class OfficeFormulaFactory
    {
        /// <summary>
        /// Returns null when the prefix matches none of the cases, so callers must check the
        /// result. Matching is case-sensitive, so a string starting with "ag" also yields null.
        /// </summary>
        public static OfficeFormula GetOfficeFormula(string rawFormula)
        {
            OfficeFormula officeFormula = null;
            // Substring(0, 2) throws for a null string or one shorter than two characters, so
            // input such as "A" fails here instead of returning null. Example: a string starting
            // with "NI" yields an OfficeFormulaNetIncome.
            switch (rawFormula.Substring(0, 2))
            {
                case "AG":
                    officeFormula = new OfficeFormulaAcctGroup();
                    break;
                case "AN":
                    officeFormula = new OfficeFormulaAccount();
                    break;
                case "WP":
                    officeFormula = new OfficeFormulaWpProperties();
                    break;
                case "CP":
                    officeFormula = new OfficeFormulaClientProperties();
                    break;
                case "FP":
                    officeFormula = new OfficeFormulaFirmProperties();
                    break;
                case "BP":
                    officeFormula = new OfficeFormulaBinderProperties();
                    break;
                case "AT":
                    officeFormula = new OfficeFormulaAccountType();
                    break;
                case "TC":
                    officeFormula = new OfficeFormulaTaxCode();
                    break;
                case "M3":
                    officeFormula = new OfficeFormulaM3TaxCode();
                    break;
                case "NI":
                    officeFormula = new OfficeFormulaNetIncome();
                    break;
                case "SP":
                    officeFormula = new OfficeFormulaConsolidationProperties();
                    break;
                case "DP":
                    officeFormula = new OfficeFormulaDivisionProperties();
                    break;
                case "FN":
                    officeFormula = new OfficeFormulaFund();
                    break;
                case "FS":
                    officeFormula = new OfficeFormulaFundSet();
                    break;
            }
            if (officeFormula != null)
            {
                // The prefix is kept: UnparsedFormula receives the whole raw string, such as "TC"
                // plus what follows, not only the part after the two-letter code.
                officeFormula.UnparsedFormula = rawFormula;
            }

            return officeFormula;
        }
    }
}

/*
 * Translates trial balance field types into SQL column expressions and back again. GetDbColumnName
 * maps a TbFieldType to a column on one of the query aliases, using colMappingIndex to pick
 * numbered grouping and balance columns. GetColMappingIndex reads that number back from the end of
 * a column name. Both methods are static and keep no state.
 */
using System;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TbDbColumnName
    {
        /// <summary>
        /// Fixed fields map to a single column, and unmatched types return an empty string.
        /// getNotNullValues affects only the three subcode key cases; it wraps them in
        /// ISNULL(...,-1) so a missing key reads as -1.
        /// </summary>
        public static string GetDbColumnName(TbFieldType colType, int colMappingIndex, bool getNotNullValues = false)
        {
            switch (colType)
            {
                case TbFieldType.AccountKey:
                    return "a.account_key";
                case TbFieldType.AccountDescription:
                    return "a.description";
                case TbFieldType.AccountType:
                    return "a.account_type";
                case TbFieldType.DivisionKey:
                    return "a.division_key";
                case TbFieldType.FundCategoryKey:
                    return "a.fund_category_key";
                case TbFieldType.FundTypeKey:
                    return "a.fund_type_key";
                case TbFieldType.FundCodeKey:
                    return "a.fund_code_key";
                case TbFieldType.FundSubCodeKey:
                    return "a.fund_subcode_key";
                case TbFieldType.FundCategoryDescription:
                    return "fcat.description";
                case TbFieldType.FundTypeDescription:
                    return "ft.description";
                case TbFieldType.FundCodeDescription:
                    return "fc.description";
                case TbFieldType.FundCodeValue:
                    return "fc.code";
                case TbFieldType.FundSubCodeDescription:
                    return "fsc.description";
                case TbFieldType.FundSubCodeValue:
                    return "fsc.subcode";
                case TbFieldType.GroupingCode:
                    // Grouping columns are numbered by the mapping index: index 3 gives "agc.cv_3"
                    // here and "agc.sv_3" for subcodes.
                    return string.Format("agc.cv_{0}", colMappingIndex);
                case TbFieldType.GroupingSubcode:
                    return string.Format("agc.sv_{0}", colMappingIndex);
                case TbFieldType.M3TaxCode:
                    return "a.m3_tax_code";
                case TbFieldType.M3TaxSubcode:
                    return "a.m3_tax_subcode";
                case TbFieldType.PropertyCode:
                    return "a.property_code";
                case TbFieldType.TaxCode:
                    return "a.tax_code";
                case TbFieldType.TaxSubcode:
                    return "a.tax_subcode";
                case TbFieldType.TaxCodeKey:
                    return "a.tax_code_key";
                case TbFieldType.TaxSubcodeKey:
                    if(getNotNullValues)
                    {
                        return string.Format("ISNULL(a.tax_subcode_key,-1)");
                    }
                    return "a.tax_subcode_key";

                case TbFieldType.TbTaxSubcodeKey:
                    if (getNotNullValues)
                    {
                        return string.Format("ISNULL(a.tb_tax_subcode_key,-1)");
                    }
                    return "a.tb_tax_subcode_key";

                case TbFieldType.AccountNumber:
                    return "a.account";
                case TbFieldType.GroupingCodeKey:
                    return string.Format("agc.ck_{0}", colMappingIndex);
                case TbFieldType.GroupingSubcodeKey:
                    if (getNotNullValues)
                    {
                        return string.Format("ISNULL(agc.sk_{0},-1)", colMappingIndex);
                    }
                    return string.Format("agc.sk_{0}", colMappingIndex);
                case TbFieldType.Balance:
                case TbFieldType.BalanceDebit:
                case TbFieldType.BalanceCredit:
                    // Indexes 1 to 9 are padded to two digits, and other values are used as
                    // written. So 5 gives "a_05", 12 gives "a_12", 0 gives "a_0" and -2 gives
                    // "a_-2".
                    var prefix = (colMappingIndex > 0 && colMappingIndex <= 9)
                                    ? string.Format("0{0}", colMappingIndex)
                                    : colMappingIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    return string.Format("a_{0}", prefix);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reads the integer after the last underscore: "a_05" gives 5 and "agc.ck_7" gives 7. A
        /// name with no underscore returns 0. A suffix that does not convert also returns 0 through
        /// the catch; examples are "key" in "a.account_key", an empty suffix, an out-of-range
        /// number, or "7,-1)" from an ISNULL wrapper.
        /// </summary>
        public static int GetColMappingIndex(string dbColName)
        {
            var _ind = dbColName.LastIndexOf("_");
            if (_ind == -1)
            {
                return 0;
            }

            var _val = dbColName.Substring(_ind + 1, dbColName.Length - _ind - 1);
            try
            {
                return Convert.ToInt32(_val);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}

/*
 * Reuses the tax code formula's parsing and changes only how the result is summarised, tagging it
 * with the M-3 tax code source type, description and prefix. Value type, balance type, period,
 * year and the code/subcode name come from inherited OfficeFormulaTaxCode members, and the account
 * and fund filters are applied after the summary is built.
 */
using System;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This class represents a structured M-3 Tax Code Formula component.
    /// </summary>
    [Serializable]
    public class OfficeFormulaM3TaxCode : OfficeFormulaTaxCode
    {
        /// <summary>
        /// Converts this office formula to an office formula summary.
        /// </summary>
        /// <returns></returns>
        public override OfficeFormulaSummary ConvertToFormulaSummary()
        {
            // IsTextType gets the opposite, so each summary is marked either amount or text.
            bool isAmount = IsAmountResultType(this.FormulaValueType);

            // DivisionDisplayName is not assigned here, so it keeps the summary's default.
            var ofs = new OfficeFormulaSummary
                          {
                              DataSourceInfo = new FormulaDataSourceInfo
                                                   {
                                                       DataSourceType = FormulaDataSourceTypes.M3TaxCode,
                                                       Description = OfficeFormulaConstants.M3TaxCodeSource,
                                                       FormulaPrefix = OfficeFormulaConstants.M3TaxCodeAbbreviation
                                                   },
                              BalanceType = this.ResultBalanceType,
                              IsAmountType = isAmount,
                              IsTextType = !isAmount,
                              Name = this.GetCodeSubcodeName(),
                              Period = this.Period,
                              ResultType = this.FormulaValueType,
                              Year = this.Year
                          };

            this.SetAccountFilter(ofs);
            this.SetFundFilter(ofs);

            return ofs;
        }
    }
}

using System;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This class represents a structured NetIncome Formula component.
    /// </summary>
    [Serializable]
    public class OfficeFormulaNetIncome : OfficeFormula
    {
        /// <summary>
        /// Net income formulas have no name or value-type parts; the summary always uses
        /// "Calculation" and "Balance".
        /// </summary>
        public string ResultBalanceType { get; set; }
        public string Period { get; set; }
        public string Year { get; set; }

        /// <summary>
        /// Gets or sets the division display name for divisional engagement types.
        /// These should always be the Division Description because it will be an editable
        /// function.
        /// </summary>
        public string DivisionDisplayName { get; set; }

        /// <summary>
        /// Implementation of the deep parsing for the Net Income formulas.
        /// </summary>
        public override void DeepParse()
        {
            // The primary clause comes first; the detail clause fills only balance type, period
            // and year.
            ParsePrimaryClause();
            ParseDetailClause();
        }

        /// <summary>
        /// Parses out the detail clause items.
        /// </summary>
        private void ParseDetailClause()
        {
            if (this.DetailClauseParts.Length < 1)
            {
                return;
            }

            // A single detail part sets nothing, so balance, period and year stay null.
            if (this.DetailClauseParts.Length == 1)
            {
                return;
            }

            // Balance, period and year are read only when there are exactly four detail parts.
            if (this.DetailClauseParts.Length == 4)
            {
                this.ResultBalanceType = this.DetailClauseParts[1];
                this.Period = this.DetailClauseParts[2];
                this.Year = this.DetailClauseParts[3];
            }
        }

        /// <summary>
        /// Only exactly three primary parts yield a division, taken from the last part. This does
        /// not depend on the engagement structure.
        /// </summary>
        private void ParsePrimaryClause()
        {
            if (this.PrimaryClauseParts.Length == 3)
            {
                this.DivisionDisplayName = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];
            }
        }

        public override OfficeFormulaSummary ConvertToFormulaSummary()
        {
            var ofs = new OfficeFormulaSummary
                          {
                              DataSourceInfo =
                                  new FormulaDataSourceInfo
                                      {
                                          DataSourceType = FormulaDataSourceTypes.NetIncome,
                                          Description = OfficeFormulaConstants.NetIncomeCalculationSource,
                                          FormulaPrefix = OfficeFormulaConstants.NetIncomeCalculationAbbreviation
                                      },
                              BalanceType = this.ResultBalanceType,
                              IsAmountType = true,
                              IsTextType = false,
                              Name = "Calculation",
                              Period = this.Period,
                              ResultType = "Balance",
                              Year = this.Year,
                              DivisionDisplayName = this.DivisionDisplayName
                          };

            this.SetAccountFilter(ofs);
            this.SetFundFilter(ofs);
            
            return ofs;
        }

        /// <summary>
        /// Calculates the balance index based on the currently set balance type.
        /// </summary>
        /// <param name="balanceDefinitions"></param>
        /// <param name="consolidatedType"></param>
        /// <returns></returns>
        public override int GetBalanceIndex(System.Collections.ObjectModel.Collection<BusinessObjects.TrialBalance.BalanceDefinition> balanceDefinitions, bool consolidatedType)
        {
            // Matches on both the description and the consolidated flag.
            var definition = balanceDefinitions.FirstOrDefault(b =>
                                                               b.Description == this.ResultBalanceType &&
                                                               b.ConsolidatedType == consolidatedType);

            if (definition == null)
            {
                // Returns 0 when nothing matches, which is the same value as a real first index.
                return 0;
            }

            return definition.AccountBalanceMapIndex;
        }
    }
}

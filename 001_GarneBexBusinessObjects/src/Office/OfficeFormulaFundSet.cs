using System.Linq;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// Office Formula Fund Set object to represent a group of fund
    /// set values imbedded into an office formula string.
    /// </summary>
    public class OfficeFormulaFundSet : OfficeFormula
    {
        /// <summary>
        /// Same layout as fund formulas: part 0 and the value type, then an optional division in
        /// divisional engagements.
        /// </summary>
        public string AccountType;
        public string FormulaValueType;
        public string ResultBalanceType;
        public string Period;
        public string Year;

        /// <summary>
        /// Gets or sets the division display name for divisional engagement types.
        /// These should always be the Division Description because it will be an editable
        /// function.
        /// </summary>
        public string DivisionDisplayName { get; set; }

        /// <summary>
        /// Implementation of the deep parsing for the Fund Set formula.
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
        /// Parses out the primary clause items.
        /// </summary>
        private void ParsePrimaryClause()
        {
            if (this.PrimaryClauseParts.Length < 2)
            {
                return;
            }

            // Outside divisional engagements, any third part is ignored.
            if (this.EngagementStructure != EngagementStructureType.Divisional)
            {
                this.AccountType = this.PrimaryClauseParts[0];
                this.FormulaValueType = this.PrimaryClauseParts[1];
                return;
            }

            // In a divisional engagement the third part holds the division display name.
            if (this.PrimaryClauseParts.Length == 3)
            {
                this.AccountType = this.PrimaryClauseParts[0];
                this.FormulaValueType = this.PrimaryClauseParts[1];
                this.DivisionDisplayName = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];

                return;
            }

            // A divisional formula with two parts has no division. Four or more parts set nothing.
            if (this.PrimaryClauseParts.Length == 2)
            {
                this.AccountType = this.PrimaryClauseParts[0];
                this.FormulaValueType = this.PrimaryClauseParts[1];
                return;
            }
        }

        /// <summary>
        /// Converts the parsed in formula to a summary object.
        /// </summary>
        /// <returns></returns>
        public override OfficeFormulaSummary ConvertToFormulaSummary()
        {
            var ofs = new OfficeFormulaSummary
                          {
                              DataSourceInfo =
                                  new FormulaDataSourceInfo
                                      {
                                          DataSourceType = FormulaDataSourceTypes.FundSet,
                                          Description = OfficeFormulaConstants.FundSetSource,
                                          FormulaPrefix = OfficeFormulaConstants.FundSetAbbreviation
                                      },
                              BalanceType = this.ResultBalanceType,
                              IsAmountType = true,
                              IsTextType = false,
                              Name = OfficeFormulaConstants.FundSetNotUsedName,
                              Period = this.Period,
                              ResultType = this.FormulaValueType,
                              Year = this.Year,
                              DivisionDisplayName = this.DivisionDisplayName
                          };

            this.SetAccountFilter(ofs);
            // Fund set formulas use SetFundSetFilter, not SetFundFilter.
            this.SetFundSetFilter(ofs);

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

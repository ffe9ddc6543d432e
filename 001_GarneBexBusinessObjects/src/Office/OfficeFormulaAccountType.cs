using System;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// Formula for the Account Type source, prefix "AT". Both clauses are split into parts before
    /// DeepParse runs; the fields stay null when the clause is too short.
    /// </summary>
    public class OfficeFormulaAccountType : OfficeFormula
    {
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
        /// Implementation of the deep parsing for the Account Type formula.
        /// </summary>
        public override void DeepParse()
        {
            // The primary clause comes first so the detail clause fills only the balance fields
            // and leaves the primary values as they are.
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

            // A single detail part carries no balance, period or year, so those fields stay null.
            if (this.DetailClauseParts.Length == 1)
            {
                return;
            }

            // Only four detail parts are read: the first is skipped and the next three are balance
            // type, period and year. Any other count leaves all three null.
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

            // Outside divisional engagements, any third part is ignored and only the account type
            // and value type are read.
            if (this.EngagementStructure != EngagementStructureType.Divisional)
            {
                this.AccountType = this.PrimaryClauseParts[0];
                this.FormulaValueType = this.PrimaryClauseParts[1];
                return;
            }

            // In a divisional engagement a third part holds the division display name, for example
            // <Assets'Balance'East>.
            if (this.PrimaryClauseParts.Length == 3)
            {
                this.AccountType = this.PrimaryClauseParts[0];
                this.FormulaValueType = this.PrimaryClauseParts[1];
                this.DivisionDisplayName = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];

                return;
            }

            // A divisional formula with two parts has no division, so DivisionDisplayName stays
            // null. Four or more parts set nothing.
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
                            DataSourceType = FormulaDataSourceTypes.AccountType,
                            Description = OfficeFormulaConstants.AccountTypeSource,
                            FormulaPrefix = OfficeFormulaConstants.AccountTypeAbbreviation
                        },
                BalanceType = this.ResultBalanceType,
                IsAmountType = true,
                IsTextType = false,
                Name = this.AccountType,
                Period = this.Period,
                ResultType = this.FormulaValueType,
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
            // Matches on both the description and the consolidated flag. A definition with the
            // same description but the other flag is skipped.
            var definition = balanceDefinitions.FirstOrDefault(b =>
                                                               b.Description == this.ResultBalanceType &&
                                                               b.ConsolidatedType == consolidatedType);

            if (definition == null)
            {
                // With no match, or with a null ResultBalanceType that matches no description,
                // index 0 is returned. Callers cannot tell this from a real match at index 0.
                return 0;
            }

            return definition.AccountBalanceMapIndex;
        }
    }
}

/*
 * Parses an account grouping formula's clause parts into named fields and turns them into an
 * OfficeFormulaSummary. DeepParse fills the grouping name, code, optional subcode, value type and
 * division name from PrimaryClauseParts, then the amount type, balance type, period and year from
 * DetailClauseParts. ConvertToFormulaSummary and GetBalanceIndex only read those fields, so
 * DeepParse has to run first or they see nulls. For divisional engagements a trailing division
 * name can be added, which makes a four-part primary clause ambiguous; HasDivisionInFormula and
 * IsAmountResultType settle which layout it is.
 */
using System;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This class represents a structured Account Group Formula component.
    /// </summary>
    [Serializable]
    public class OfficeFormulaAcctGroup : OfficeFormula
    {
        public string AccountGroupingName { get; set; }
        public string GroupingCode { get; set; }
        public string GroupingSubcode { get; set; }
        /// <summary>
        /// Only ever set to true, by ParsePrimaryClause when the clause has no subcode slot;
        /// GetCodeSubcodeName then shows the code alone.
        /// </summary>
        public bool NoSubcode { get; set; }
        public string FormulaValueType { get; set; }
        public string ResultAmountType { get; set; }
        public string ResultBalanceType { get; set; }
        public string Period { get; set; }
        public int PeriodIndex { get; set; }
        public string Year { get; set; }
        public string YearIndex { get; set; }

        /// <summary>
        /// Gets or sets the division display name for divisional engagement types.
        /// These should always be the Division Description because it will be an editable
        /// function.
        /// </summary>
        public string DivisionDisplayName { get; set; }

        /// <summary>
        /// Implementation of the deep parse method for translating primary and
        /// detail clause into usable properties.
        /// </summary>
        public override void DeepParse()
        {
            // Both parsers read the Length of PrimaryClauseParts and DetailClauseParts without a
            // null check, so those arrays must exist before this runs; the two steps write
            // separate fields, so their order does not change the outcome.
            this.ParsePrimaryClause();
            this.ParseDetailClause();
        }

        /// <summary>
        /// Converts this office formula to an office formula summary.
        /// </summary>
        /// <returns></returns>
        public override OfficeFormulaSummary ConvertToFormulaSummary()
        {
            // IsTextType always gets the opposite of this flag, so each summary is marked either
            // amount or text.
            bool isAmount = IsAmountResultType(this.FormulaValueType);

            // Description carries the parsed grouping name rather than a fixed source label.
            var ofs = new OfficeFormulaSummary
                                      {
                                          DataSourceInfo =
                                              new FormulaDataSourceInfo
                                                  {
                                                      DataSourceType = FormulaDataSourceTypes.AccountGrouping,
                                                      Description = this.AccountGroupingName,
                                                      FormulaPrefix = OfficeFormulaConstants.AccountGroupingAbbreviation
                                                  },
                                          BalanceType = this.ResultBalanceType,
                                          IsAmountType = isAmount,
                                          IsTextType = !isAmount,
                                          Name = this.GetCodeSubcodeName(),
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
            // Takes the first definition whose Description equals ResultBalanceType and whose
            // ConsolidatedType matches the flag; with no match it returns 0.
            var definition = System.Linq.Enumerable.FirstOrDefault(balanceDefinitions, (b) =>
                                                              b.Description == this.ResultBalanceType &&
                                                              b.ConsolidatedType == consolidatedType);

            if (definition == null)
            {
                return 0;
            }

            return definition.AccountBalanceMapIndex;
        }

        /// <summary>
        /// Gets a display appropriate code and subcode name.
        /// </summary>
        /// <returns></returns>
        private string GetCodeSubcodeName()
        {
            if (this.NoSubcode)
            {
                return this.GroupingCode;
            }

            // A null code or subcode formats as empty text, so with nothing parsed the name is ",
            // "; code 100 with subcode 20 gives "100, 20".
            return string.Format("{0}, {1}", this.GroupingCode, this.GroupingSubcode);
        }

        /// <summary>
        /// Parses the code and subcode.
        /// </summary>
        private void ParsePrimaryClause()
        {
            // With fewer than three parts every primary field stays null and NoSubcode stays
            // false.
            if (this.PrimaryClauseParts.Length < 3)
            {
                return;
            }

            this.AccountGroupingName = this.PrimaryClauseParts[0];
            this.GroupingCode = this.PrimaryClauseParts[1];

            if (this.EngagementStructure != EngagementStructureType.Divisional)
            {
                // Non-divisional layouts: four parts are name, code, subcode, value type; any
                // other count of three or more has no subcode and takes the last part as value
                // type, so with five parts, parts 2 and 3 are ignored.
                if (this.PrimaryClauseParts.Length == 4)
                {
                    this.GroupingSubcode = this.PrimaryClauseParts[2];
                }
                else
                {
                    this.NoSubcode = true;
                }

                this.FormulaValueType = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];

                return;
            }

            // Divisional, five parts: name, code, subcode, value type, division display name.
            if (this.PrimaryClauseParts.Length == 5)
            {
                this.GroupingSubcode = this.PrimaryClauseParts[2];
                this.FormulaValueType = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 2];
                this.DivisionDisplayName = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];

                return;
            }

            // Four divisional parts fit two layouts, name-code-subcode-type or
            // name-code-type-division; the checks below pick one.
            if (this.PrimaryClauseParts.Length == 4)
            {
                if (!this.HasDivisionInFormula(this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1]))
                {
                    this.GroupingSubcode = this.PrimaryClauseParts[2];
                    this.FormulaValueType = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];
                    return;
                }
                // Length - 2 is index 2 here; if IsAmountResultType accepts it, part 2 is the
                // value type and part 3 the division name.
                if (IsAmountResultType(this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 2]))
                {
                    this.NoSubcode = true;
                    this.FormulaValueType = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 2];
                    this.DivisionDisplayName = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];
                    return;
                }

                // Otherwise part 2 is the subcode and part 3 the value type, and
                // DivisionDisplayName stays unset.
                this.GroupingSubcode = this.PrimaryClauseParts[2];
                this.FormulaValueType = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];
                return;
            }

            // Divisional with three parts, or six or more: no subcode, the last part is the value
            // type and no division name is kept.
            this.NoSubcode = true;
            this.FormulaValueType = this.PrimaryClauseParts[this.PrimaryClauseParts.Length - 1];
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

            // Part 0 is taken as the amount type whenever any detail part exists.
            this.ResultAmountType = this.DetailClauseParts[0];

            if (this.DetailClauseParts.Length == 1)
            {
                return;
            }

            // The other three are read only with exactly four parts, e.g. [Amount, Ending, CP, C]
            // sets balance type Ending, period CP and year C; two, three or five parts leave them
            // null.
            if (this.DetailClauseParts.Length == 4)
            {
                this.ResultBalanceType = this.DetailClauseParts[1];
                this.Period = this.DetailClauseParts[2];
                this.Year = this.DetailClauseParts[3];
            }
        }
    }
}

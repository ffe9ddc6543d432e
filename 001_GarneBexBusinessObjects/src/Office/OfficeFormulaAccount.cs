/*
 * Reads an account formula. DeepParse turns the clause arrays filled by ParseClauses into the
 * account number, value type, amount type, balance type, period, year and an optional division
 * name. ConvertToFormulaSummary packs these, with the account and fund filters, into an
 * OfficeFormulaSummary tagged with the AN prefix. GetBalanceIndex resolves the balance type to an
 * index in the balance map.
 */
namespace GarneBex.BusinessObjects.Office
{
    using GarneBex.BusinessObjects.Enumerations;
    using GarneBex.BusinessObjects.TrialBalance;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class OfficeFormulaAccount : OfficeFormula
    {
        public string AccountNumber { get; set; }

        public string FormulaValueType { get; set; }

        public string ResultAmountType { get; set; }

        public string ResultBalanceType { get; set; }

        public string Period { get; set; }

        public int PeriodIndex { get; set; }

        public string Year { get; set; }

        public string YearIndex { get; set; }

        /// <summary>
        /// Expects ParseClauses to have run first, because both steps index PrimaryClauseParts and
        /// DetailClauseParts without null checks.
        /// </summary>
        public override void DeepParse()
        {
            ParsePrimaryClause();
            ParseDetailClause();
        }

        public override OfficeFormulaSummary ConvertToFormulaSummary()
        {
            // The text flag is set as the inverse of the amount check, so any value type other
            // than Balance, Debit or Credit counts as text.
            bool isAmountType = IsAmountResultType(FormulaValueType);
            var ofs = new OfficeFormulaSummary()
            {
                DataSourceInfo = new FormulaDataSourceInfo()
                {
                    DataSourceType = FormulaDataSourceTypes.Account,
                    Description = "Account",
                    FormulaPrefix = "AN"
                },
                BalanceType = ResultBalanceType,
                IsAmountType = isAmountType,
                IsTextType = !isAmountType,
                Name = AccountNumber,
                Period = Period,
                ResultType = FormulaValueType,
                Year = Year,
                DivisionDisplayName = DivisionDisplayName
            };

            this.SetAccountFilter(ofs);
            this.SetFundFilter(ofs);

            return ofs;
        }

        public override int GetBalanceIndex(Collection<BalanceDefinition> balanceDefinitions, bool consolidatedType)
        {
            // Matches on both description and consolidated flag; returns 0 when nothing matches,
            // the same value the base class returns.
            BalanceDefinition balanceDefinition = balanceDefinitions.FirstOrDefault(b => b.Description == ResultBalanceType
                                                                && b.ConsolidatedType == consolidatedType);

            if (balanceDefinition == null)
            {
                return 0;
            }

            return balanceDefinition.AccountBalanceMapIndex;
        }

        private void ParsePrimaryClause()
        {
            // With fewer than two parts, every primary field stays unset.
            if (PrimaryClauseParts.Length < 2)
            {
                return;
            }

            // Outside divisional engagements, the first two parts are taken whatever the length.
            // In a divisional engagement, a three-part clause also sets the division name from the
            // last part, and a clause of more than three parts sets nothing.
            if (EngagementStructure != EngagementStructureType.Divisional)
            {
                AccountNumber = PrimaryClauseParts[0];
                FormulaValueType = PrimaryClauseParts[1];
            }
            else if (PrimaryClauseParts.Length == 3)
            {
                AccountNumber = PrimaryClauseParts[0];
                FormulaValueType = PrimaryClauseParts[1];
                DivisionDisplayName = PrimaryClauseParts[PrimaryClauseParts.Length - 1];
            }
            else if (PrimaryClauseParts.Length == 2)
            {
                AccountNumber = PrimaryClauseParts[0];
                FormulaValueType = PrimaryClauseParts[1];
            }
        }

        private void ParseDetailClause()
        {
            if (DetailClauseParts.Length < 1)
            {
                return;
            }

            ResultAmountType = DetailClauseParts[0];

            if (DetailClauseParts.Length == 1)
            {
                return;
            }

            // Only a four-part detail clause fills the balance type, period and year; parts [A, B,
            // C, D] give ResultAmountType A, ResultBalanceType B, Period C and Year D. Two or
            // three parts set only ResultAmountType.
            if (DetailClauseParts.Length == 4)
            {
                ResultBalanceType = DetailClauseParts[1];
                Period = DetailClauseParts[2];
                Year = DetailClauseParts[3];
            }
        }
    }
}

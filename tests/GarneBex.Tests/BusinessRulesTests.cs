using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.Services.TrialBalance;
using Xunit;

namespace GarneBex.Tests
{
    /// <summary>
    /// These tests check the validation services and the filter and grid-config objects directly,
    /// with no data source behind them.
    /// </summary>
    public class BusinessRulesTests
    {
        /// <summary>
        /// Only upper-case masks pass, so "cffss" fails where "CCFFSS" passes; a mask without the
        /// SS run ("*FF") or with its letters out of order ("CFSF") also fails.
        /// </summary>
        [Theory]
        [InlineData("*FFSS", true)]
        [InlineData("CCFFSS", true)]
        [InlineData("*FF", false)]
        [InlineData("CFSF", false)]
        [InlineData("cffss", false)]
        public void FundMaskValidation(string mask, bool valid)
        {
            Assert.Equal(valid, FundValidationService.MaskValid(mask));
        }

        /// <summary>
        /// A two-letter name fits a two-letter run of C's in either case, but three letters against
        /// the same run fail. A mask with "*" in front accepts the name, and one ending in "*" does
        /// not.
        /// </summary>
        [Theory]
        [InlineData("ab", "ccdd", true)]
        [InlineData("abc", "CCDD", false)]
        [InlineData("ab", "*DD", true)]
        [InlineData("ab", "cd*", false)]
        public void DivisionNameMustFillTheMasksDivisionRun(string name, string mask, bool valid)
        {
            Assert.Equal(valid, DivisionValidationService.DivisionValid(name, mask));
        }

        /// <summary>
        /// Wraps a single detail in a query so the SQL of one comparison can be read on its own.
        /// The comparison's label is left empty because these tests read only the generated SQL.
        /// </summary>
        private static FilterQuery QueryOn(TbFieldType column, FilterFieldComparisonIndex comparison, string value, string limit = null)
        {
            var detail = new FilterDetail
            {
                Field = new FilterField { ColType = column },
                Comparison = new FilterFieldComparison("", comparison),
                BaseComparisonValue = value,
                LimitComparisonValue = limit
            };
            return new FilterQuery { FilterDetails = new List<FilterDetail> { detail } };
        }

        [Fact]
        public void FilterQueryBuildsTheAccountCondition()
        {
            // The user's "*" becomes SQL's "%", and the account column is written with the alias
            // a.
            Assert.Equal(" and a.account like '10%' ",
                QueryOn(TbFieldType.AccountNumber, FilterFieldComparisonIndex.StartsWith, "10*").GetFilterConditionAccount());
        }

        [Fact]
        public void ContainsEscapesLikeCharactersOnce()
        {
            // Each of _, % and [ is bracketed exactly once, and then the value is framed by % for
            // a contains match: "a_b%[" becomes '%a[_]b[%][[]%'.
            var detail = QueryOn(TbFieldType.AccountDescription, FilterFieldComparisonIndex.Contains, "a_b%[").FilterDetails[0];
            Assert.Equal(" like '%a[_]b[%][[]%' ", detail.GetComparisonSqlText());
        }

        [Fact]
        public void CreditBalanceFilterNegatesAndMirrors()
        {
            // A credit filter negates the value and mirrors the operator, so "greater than 100"
            // becomes "< -100".
            var detail = QueryOn(TbFieldType.BalanceCredit, FilterFieldComparisonIndex.IsGreaterThan, "100").FilterDetails[0];
            Assert.Equal(" < -100 ", detail.GetComparisonSqlText());
            // A between whose limit is not a number yields no condition at all, rather than half
            // of one.
            Assert.Equal(string.Empty, QueryOn(TbFieldType.BalanceCredit, FilterFieldComparisonIndex.IsBetween, "1", "x").FilterDetails[0].GetComparisonSqlText());
        }

        [Fact]
        public void GridConfigDetailsXmlCarriesEachColumnInOrder()
        {
            var config = new TrialBalanceGridConfig
            {
                Details = new List<TrialBalanceGridConfigDetail>
                {
                    new TrialBalanceGridConfigDetail { ColumnType = TbFieldType.AccountNumber, DetailDisplayIndex = 7 },
                    new TrialBalanceGridConfigDetail { ColumnType = TbFieldType.Balance, BalanceDefinitionKey = 3, TbPeriodOffset = 1, DivisionsSelected = "2,5" }
                }
            };
            config.PopulateDetailsXml();

            var columns = XElement.Parse(config.DetailsXml).Elements("cfg").ToList();
            // idx is numbered from 1 in list order. The DetailDisplayIndex of 7 on the first
            // column does not carry into it.
            Assert.Equal(new[] { "1", "2" }, columns.Select(c => c.Element("idx").Value));
            Assert.Equal(((int)TbFieldType.Balance).ToString(), columns[1].Element("coltyp").Value);
            Assert.Equal("3", columns[1].Element("bdk").Value);
            // An unset division list is written as -1 and an unset fund as 0, not as empty
            // elements.
            Assert.Equal("-1", columns[0].Element("divisions_selected").Value);
            Assert.Equal("2,5", columns[1].Element("divisions_selected").Value);
            Assert.Equal("0", columns[0].Element("fund_selected").Value);
        }
    }
}

/*
 * Checks business rules of the trial-balance layer with xUnit facts and theories. The rules
 * covered are fund-mask and division-name validation, the SQL fragments that filter details
 * produce for text, balance and credit-balance columns, copying of mappings and groupings, and the
 * XML a grid configuration writes for its columns. Each filter test builds a one-detail query
 * through QueryOn and reads the SQL from that detail, so each case depends only on column type,
 * comparison and the typed values. One test switches the current culture and restores it in a
 * finally block, because the filter's number parsing follows that culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.Services.TrialBalance;
using Xunit;

namespace GarneBex.Tests
{
    public class BusinessRulesTests
    {
        /// <summary>
        /// The rows pin which masks pass: *FFSS and CCFFSS are accepted, while *FF, CFSF and the
        /// lower-case cffss are rejected.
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
        /// A two-letter name passes against ccdd and *DD. Three letters against CCDD fail, and so
        /// do two letters against cd*, so both the name's length and the mask's shape decide the
        /// result.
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
        /// Wraps a single FilterDetail on the given column in a FilterQuery, so a test can read
        /// either the query's account condition or the detail's own SQL. The comparison gets an
        /// empty label; the expected SQL in these tests comes from the index alone. The limit stays
        /// null unless a test passes an upper bound, as the IsBetween cases do.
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
            // Under StartsWith the trailing * becomes the SQL % wildcard. The condition is
            // qualified with the a. alias and starts with and, so it can be appended to an
            // existing where clause.
            Assert.Equal(" and a.account like '10%' ",
                QueryOn(TbFieldType.AccountNumber, FilterFieldComparisonIndex.StartsWith, "10*").GetFilterConditionAccount());
        }

        [Fact]
        public void ContainsEscapesLikeCharactersOnce()
        {
            var detail = QueryOn(TbFieldType.AccountDescription, FilterFieldComparisonIndex.Contains, "a_b%[").FilterDetails[0];
            // Contains puts % on both sides and escapes _, % and [ by enclosing each in brackets,
            // so a_b%[ matches those characters literally. Each is escaped exactly once: the
            // brackets added for _ are not escaped again.
            Assert.Equal(" like '%a[_]b[%][[]%' ", detail.GetComparisonSqlText());

            // Built before any value is typed.
            Assert.Equal(" like '%%' ", QueryOn(TbFieldType.AccountDescription, FilterFieldComparisonIndex.Contains, null).FilterDetails[0].GetComparisonSqlText());
        }

        [Fact]
        public void IsAndRangeOnTextTakeTheTypedValuesLiterallyOnEveryCall()
        {
            // Under Is the * is kept exactly as typed and not turned into %, even though like is
            // emitted.
            var detail = QueryOn(TbFieldType.AccountNumber, FilterFieldComparisonIndex.Is, "10*").FilterDetails[0];
            Assert.Equal(" like '10*' ", detail.GetComparisonSqlText());

            detail = QueryOn(TbFieldType.AccountDescription, FilterFieldComparisonIndex.IsBetween, "O'Neil", "Z").FilterDetails[0];
            // The same call is made twice to show that building the SQL does not alter the detail.
            // The apostrophe is doubled only in the output, and BaseComparisonValue still holds
            // the typed O'Neil.
            Assert.Equal(" between 'O''Neil' and 'Z' ", detail.GetComparisonSqlText());
            Assert.Equal(" between 'O''Neil' and 'Z' ", detail.GetComparisonSqlText());
            Assert.Equal("O'Neil", detail.BaseComparisonValue);

            // A detail without a comparison copied over one that has it.
            detail.Copy(new FilterDetail());
            // Copy also takes over the null comparison, so the earlier comparison is not kept.
            Assert.Null(detail.Comparison);
        }

        [Fact]
        public void BalanceFilterWritesTheNumberAndNeedsAComparison()
        {
            // For a Balance column the thousands separator is dropped and the number is written
            // bare, without quotes, under the culture the tests run in.
            Assert.Equal(" > 1000 ", QueryOn(TbFieldType.Balance, FilterFieldComparisonIndex.IsGreaterThan, "1,000").FilterDetails[0].GetComparisonSqlText());

            var detail = QueryOn(TbFieldType.Balance, FilterFieldComparisonIndex.IsGreaterThan, "100").FilterDetails[0];
            detail.Comparison = null;
            // With no comparison the detail yields an empty string rather than a partial
            // condition.
            Assert.Equal(string.Empty, detail.GetComparisonSqlText());
        }

        [Fact]
        public void CopiedMappingAndLacerteGroupingCarryTheirCodesAndBaseFields()
        {
            var mapping = new AccountTypeMapping();
            // Copy carries the code, the subcode, both descriptions and CodeKey onto a fresh
            // mapping. Comparing them as one object array lets a single assert cover all five.
            mapping.Copy(new AccountTypeMapping { Code = "100", CodeDescription = "Cash", Subcode = "01", SubcodeDescription = "Petty", CodeKey = 4 });
            Assert.Equal(new object[] { "100", "Cash", "01", "Petty", 4 },
                new object[] { mapping.Code, mapping.CodeDescription, mapping.Subcode, mapping.SubcodeDescription, mapping.CodeKey });

            var grouping = new LacerteTaxCodeGrouping();
            // The grouping keeps both its key and its description through Copy.
            grouping.Copy(new LacerteTaxCodeGrouping { TaxCodeGroupingKey = 9, Description = "1065" });
            Assert.Equal(9, grouping.TaxCodeGroupingKey);
            Assert.Equal("1065", grouping.Description);
        }

        [Fact]
        public void CreditBalanceFilterNegatesAndMirrors()
        {
            var detail = QueryOn(TbFieldType.BalanceCredit, FilterFieldComparisonIndex.IsGreaterThan, "100").FilterDetails[0];
            // The credit filter negates the value and mirrors the operator, so greater than 100
            // becomes < -100.
            Assert.Equal(" < -100 ", detail.GetComparisonSqlText());
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE the comma is the decimal separator, so 1,5 is read as one and a half,
            // yet the SQL is written with a dot. The previous culture is restored in finally so
            // later tests are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(" < -1.5 ", QueryOn(TbFieldType.BalanceCredit, FilterFieldComparisonIndex.IsGreaterThan, "1,5").FilterDetails[0].GetComparisonSqlText());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // A range whose upper value x is not a number produces no SQL at all, rather than a
            // half-built between.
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
            // Fills DetailsXml from Details; the XML is read only after this call.
            config.PopulateDetailsXml();

            var columns = XElement.Parse(config.DetailsXml).Elements("cfg").ToList();
            // idx follows list order starting at 1 and ignores DetailDisplayIndex: the first
            // detail has 7 but is written as 1.
            Assert.Equal(new[] { "1", "2" }, columns.Select(c => c.Element("idx").Value));
            // coltyp holds the enum's integer value, not its name.
            Assert.Equal(((int)TbFieldType.Balance).ToString(), columns[1].Element("coltyp").Value);
            Assert.Equal("3", columns[1].Element("bdk").Value);
            // Unset divisions are written as -1 and an unset fund as 0, while a set division list
            // such as 2,5 is passed through as text.
            Assert.Equal("-1", columns[0].Element("divisions_selected").Value);
            Assert.Equal("2,5", columns[1].Element("divisions_selected").Value);
            Assert.Equal("0", columns[0].Element("fund_selected").Value);
        }
    }
}

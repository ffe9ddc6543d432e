/*
 * Checks the round trip in ExcelFormulaBuilder between OfficeFormulaSummary objects and Excel
 * formula text: building AfAmount or AfText formulas, parsing them back, and rebuilding the
 * identical text. The Summary helper fills the fields every case shares, and each test then sets
 * what its source type needs. Further cases cover splitting a composite formula into parts with
 * their operators, and reading a default value placed between tildes.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.Office.Services;
using Xunit;

namespace GarneBex.Tests
{
    public class FormulaBuilderTests
    {
        /// <summary>
        /// IsAmountType chooses between an amount result (Balance) and a text result (Description).
        /// Period and year are given in their labelled forms, which the built formula shortens to
        /// the bracketed codes CP and C.
        /// </summary>
        private static OfficeFormulaSummary Summary(FormulaDataSourceTypes type, string description, string name, bool amount) =>
            new OfficeFormulaSummary
            {
                DataSourceInfo = new FormulaDataSourceInfo { DataSourceType = type, Description = description },
                Name = name, ResultType = amount ? "Balance" : "Description", IsAmountType = amount,
                BalanceType = "Unadjusted", Period = "Current Period [CP]", Year = "Current Year [C]"
            };

        [Fact]
        public void AmountFormulaIsBuiltFromSummaryAndParsedBack()
        {
            var summary = Summary(FormulaDataSourceTypes.AccountGrouping, "Balance Sheet", "1000, 01", true);
            summary.FilterType = new FilterFieldComparison("Is in the range", FilterFieldComparisonIndex.IsBetween);
            summary.FilterCondition = "1000";
            summary.FilterToCondition = "1999";

            var text = new ExcelFormulaBuilder().BuildExcelFormula(summary);

            // AccountGrouping is written as AG, and the comma-separated parts of the name become
            // apostrophe-separated fields. The IsBetween filter is written as range ... to ...,
            // and source, amount and filter each sit in their own angle-bracket group.
            Assert.Equal("=AfAmount(\"AG<Balance Sheet'1000'01'Balance><Amount'Unadjusted'CP'C'><Filter'range'1000'to'1999>\")", text);
            // Parsing recovers the source type and the filter index. Rebuilding from the parsed
            // summary yields the same text, so nothing the builder needs is lost.
            var parsed = ExcelFormulaBuilder.ConvertTextFormulaToSummary(text);
            Assert.Equal(FormulaDataSourceTypes.AccountGrouping, parsed.DataSourceInfo.DataSourceType);
            Assert.Equal(FilterFieldComparisonIndex.IsBetween, parsed.FilterType.Index);
            Assert.Equal(text, new ExcelFormulaBuilder().BuildExcelFormula(parsed));
        }

        [Fact]
        public void TextFormulaIsBuiltFromSummaryAndParsedBack()
        {
            var summary = Summary(FormulaDataSourceTypes.ConsolidatedBinder, "Consolidation Properties", "Client Name", false);
            summary.SubsidiaryName = "Sub A";

            var text = new ExcelFormulaBuilder().BuildExcelFormula(summary);

            // A ConsolidatedBinder text formula uses the SP prefix and carries the subsidiary name
            // after the result type. Its Text group has no period or year.
            Assert.Equal("=AfText(\"SP<Client Name'Description'Sub A><Text>\")", text);
            var parsed = ExcelFormulaBuilder.ConvertTextFormulaToSummary(text);
            Assert.Equal(FormulaDataSourceTypes.ConsolidatedBinder, parsed.DataSourceInfo.DataSourceType);
            Assert.Equal("Sub A", parsed.SubsidiaryName);
            Assert.Equal(text, new ExcelFormulaBuilder().BuildExcelFormula(parsed));
        }

        /// <summary>
        /// Each row covers a different source prefix or option, including a date format in the Text
        /// group and a filter on an account formula. Parsing and then rebuilding must reproduce
        /// each text exactly.
        /// </summary>
        [Theory]
        [InlineData("=AfText(\"BP<Engagement Name'Description><Text>\")")]
        [InlineData("=AfText(\"BP<Engagement End Date'Description><Text'CP'C'MM/dd/yyyy'>\")")]
        [InlineData("=AfText(\"DP<Division Name'Description><Text>\")")]
        [InlineData("=AfAmount(\"NI<Calculation'Balance><Amount'Final'CY'P1'>\")")]
        [InlineData("=AfAmount(\"M3<100'01'Balance><Amount'Unadjusted'CP'C'>\")")]
        [InlineData("=AfAmount(\"AN<1010'Balance><Amount'Unadjusted'CP'C'><Filter'range'1000'to'1999>\")")]
        public void ParsedFormulaOfEachSourceRebuildsTheSameText(string text)
        {
            var parsed = ExcelFormulaBuilder.ConvertTextFormulaToSummary(text);

            Assert.Equal(text, new ExcelFormulaBuilder().BuildExcelFormula(parsed));
        }

        [Fact]
        public void CompositeFormulaSplitsIntoPartsWithTheOperatorAfterEach()
        {
            // Two AfAmount calls joined by a minus sign.
            const string text = "=AfAmount(\"AN<1010'Balance><Amount'Unadjusted'CP'C'>\") - AfAmount(\"TC<100'01'Balance><Amount'Unadjusted'CP'C'>\")";

            var parts = ExcelFormulaBuilder.GetMultipleFormulas(text);

            Assert.True(ExcelFormulaBuilder.IsCompositeFormula(text));
            Assert.Equal(2, parts.Count);
            Assert.Equal(FormulaDataSourceTypes.Account, parts[0].DataSourceInfo.DataSourceType);
            // The operator is stored on the part before it: the first part holds Subtract, and the
            // last part, with nothing after it, holds Add.
            Assert.Equal(OfficeFormulaOperator.Subtract, parts[0].FormulaOperator);
            Assert.Equal(FormulaDataSourceTypes.TaxCode, parts[1].DataSourceInfo.DataSourceType);
            Assert.Equal(OfficeFormulaOperator.Add, parts[1].FormulaOperator);
        }

        /// <summary>
        /// The default is the text after the formula, between the tildes; with only one tilde the
        /// result is empty.
        /// </summary>
        [Theory]
        [InlineData("BP<Engagement Name'Description><Text>~Acme LLP~", "Acme LLP")]
        [InlineData("BP<Engagement Name'Description><Text>~", "")]
        public void DefaultValueIsTheTextBetweenTildes(string formula, string expected)
        {
            Assert.Equal(expected, ExcelFormulaBuilder.ParseFormulaForDefaultValue(formula));
        }
    }
}

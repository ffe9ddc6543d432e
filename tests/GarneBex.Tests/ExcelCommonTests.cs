using System.Collections.Generic;
using System.Linq;
using GarneBex.BusinessObjects.Office;
using GarneBex.ExcelCommon.Services;
using GarneBex.ExcelCommon.Utility;
using GarneBex.OfficeCommon.BusinessObjects;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace GarneBex.Tests
{
    public class ExcelCommonTests
    {
        private const string Amount = "=AfAmount(\"AN<1010'Balance><Amount'Unadjusted'CP'C'>\")";
        private const string OtherAmount = "=AfAmount(\"AN<2000'Balance><Amount'Final'CP'C'>\")";

        private static Worksheet NewSheet()
        {
            return new Application().Workbooks.Open("Book1.xlsx").ActiveSheet;
        }

        [Fact]
        public void ReverseSignWrapsTheAmountFormulaOnce()
        {
            Range cell = NewSheet().Cells[2, 2];
            cell.Formula = Amount;

            ExcelUtility.UpdateSelectionFormula(cell, "Reverse");
            ExcelUtility.UpdateSelectionFormula(cell, "Reverse");

            Assert.Equal("=-(AfAmount(\"AN<1010'Balance><Amount'Unadjusted'CP'C'>\"))", cell.Formula);
            Assert.Equal("#,##0.00", cell.NumberFormat);
        }

        [Fact]
        public void NameWhoseRangeIsGoneGivesNoRange()
        {
            Worksheet sheet = NewSheet();
            Workbook book = sheet.Parent;
            Name name = book.Names.Add("AfTable_Tb", sheet.Range["A1", "B2"]);
            Assert.NotNull(name.RefersToRangeEx());

            name.Delete();

            Assert.Null(name.RefersToRangeEx());
        }

        private static ExcelMultiSelectionService SelectionOf(params string[] formulas)
        {
            Worksheet sheet = NewSheet();
            var cells = new List<Range>();
            for (int i = 0; i < formulas.Length; i++)
            {
                Range cell = sheet.Cells[i + 1, 1];
                cell.Formula = formulas[i];
                cells.Add(cell);
            }
            return new ExcelMultiSelectionService { Cells = cells, CombinedProperties = new MultiFormulaProperties() };
        }

        [Fact]
        public void SeveralCellsAreParsedAndUpdatedTogether()
        {
            ExcelMultiSelectionService selection = SelectionOf(Amount, OtherAmount);
            Assert.True(selection.ParseMultipleFormulas());
            selection.GatherCommon();
            Assert.True(selection.CombinedProperties.NameDifferent);
            Assert.True(selection.CombinedProperties.BalanceTypeDifferent);

            selection.UpdateFormulas(new OfficeFormulaSummary { BalanceType = "Adjusted", SelectedSignType = "Absolute" });

            Assert.Equal("=ABS(AfAmount(\"AN<1010'Balance><Amount'Adjusted'CP'C'>\"))", selection.Cells.First().Formula);
            Assert.Equal("=ABS(AfAmount(\"AN<2000'Balance><Amount'Adjusted'CP'C'>\"))", selection.Cells.Last().Formula);
        }

        [Fact]
        public void SelectionHoldingACompositeFormulaIsRefused()
        {
            Assert.False(SelectionOf(Amount, Amount + " + " + OtherAmount.Substring(1)).ParseMultipleFormulas());
        }
    }
}

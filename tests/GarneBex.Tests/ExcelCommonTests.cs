/*
 * Exercises the Excel helpers on worksheets opened from Book1.xlsx. The tests cover wrapping a
 * cell's AfAmount formula for a sign type, resolving a workbook name to its range, and editing
 * several selected link cells at once through ExcelMultiSelectionService. Each test writes
 * formulas into fresh cells, calls a helper and reads the cell's Formula or NumberFormat back. For
 * multi-cell edits, GetMultipleSelections builds the service and its combined properties from a
 * range. UpdateFormulas then rewrites every cell from an OfficeFormulaSummary, changing only the
 * parts the summary sets.
 */
using System.Collections.Generic;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.ExcelAddIn;
using GarneBex.ExcelCommon.Services;
using GarneBex.ExcelCommon.Utility;
using GarneBex.OfficeCommon.BusinessObjects;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace GarneBex.Tests
{
    public class ExcelCommonTests
    {
        /// <summary>
        /// Two AfAmount links that differ in the number after AN and in the word after Amount'.
        /// OtherAmount loses its leading '=' through Substring(1) when it is joined into a
        /// composite formula.
        /// </summary>
        private const string Amount = "=AfAmount(\"AN<1010'Balance><Amount'Unadjusted'CP'C'>\")";
        private const string OtherAmount = "=AfAmount(\"AN<2000'Balance><Amount'Final'CP'C'>\")";

        /// <summary>
        /// Each call creates a new Application, opens Book1.xlsx in it and returns that workbook's
        /// active sheet.
        /// </summary>
        private static Worksheet NewSheet()
        {
            return new Application().Workbooks.Open("Book1.xlsx").ActiveSheet;
        }

        [Fact]
        public void ReverseSignWrapsTheAmountFormulaOnce()
        {
            Range cell = NewSheet().Cells[2, 2];
            cell.Formula = Amount;

            // Reverse is applied twice, yet the expected formula has a single =-( ) wrapper, so a
            // second call must not wrap an already reversed formula again. The call also sets the
            // cell's number format, which the second assertion checks.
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
            // The name covers A1:B2, so RefersToRangeEx returns a range while the name exists.
            Name name = book.Names.Add("AfTable_Tb", sheet.Range["A1", "B2"]);
            Assert.NotNull(name.RefersToRangeEx());

            // After Delete, the same Name object no longer resolves, and RefersToRangeEx returns
            // null instead of throwing.
            name.Delete();

            Assert.Null(name.RefersToRangeEx());
        }

        /// <summary>
        /// Puts each formula in column A, starting at row 1, and builds a service with empty
        /// MultiFormulaProperties, so ParseMultipleFormulas can run without GetMultipleSelections.
        /// </summary>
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
        public void EditingSeveralDivisionalLinksKeepsTheDivisionUnlessItIsChanged()
        {
            Worksheet sheet = NewSheet();
            // Both links carry EAST as a third part of their first segment, but they differ after
            // Amount (Unadjusted and Final), which is why BalanceTypeDifferent is true.
            sheet.Cells[1, 1].Formula = "=AfAmount(\"AN<1010'Balance'EAST><Amount'Unadjusted'CP'C'>\")";
            sheet.Cells[2, 1].Formula = "=AfAmount(\"AN<2010'Balance'EAST><Amount'Final'CP'C'>\")";
            var divisions = new List<Division> { new Division { Id = 1, Name = "EAST" }, new Division { Id = 2, Name = "WEST" } };
            ExcelMultiSelectionService selection = AddInHelpers.GetMultipleSelections(sheet.Range["A1", "A2"], EngagementStructureType.Divisional, divisions);
            Assert.True(selection.CombinedProperties.BalanceTypeDifferent);

            // The summary sets BalanceType and SelectedSignType but no DivisionDisplayName, so
            // both cells take Adjusted and an ABS wrapper while keeping EAST.
            selection.UpdateFormulas(new OfficeFormulaSummary { BalanceType = "Adjusted", SelectedSignType = "Absolute" }, EngagementStructureType.Divisional, divisions);
            Assert.Equal("=ABS(AfAmount(\"AN<1010'Balance'EAST><Amount'Adjusted'CP'C'>\"))", sheet.Cells[1, 1].Formula);
            Assert.Equal("=ABS(AfAmount(\"AN<2010'Balance'EAST><Amount'Adjusted'CP'C'>\"))", sheet.Cells[2, 1].Formula);

            // Only the division is given now, and every cell's first segment must end in WEST
            // afterwards.
            selection.UpdateFormulas(new OfficeFormulaSummary { DivisionDisplayName = "WEST" }, EngagementStructureType.Divisional, divisions);
            Assert.All(selection.Cells, cell => Assert.Contains("'Balance'WEST>", (string)cell.Formula));
        }

        [Fact]
        public void SelectionHoldingACompositeFormulaIsRefused()
        {
            // The second cell joins two AfAmount calls with +. One composite cell in the selection
            // makes ParseMultipleFormulas return false.
            Assert.False(SelectionOf(Amount, Amount + " + " + OtherAmount.Substring(1)).ParseMultipleFormulas());
        }
    }
}

using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.ExcelAddIn;
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;
using GarneBex.OfficeCommon.Services;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using ApplicationFactory = Microsoft.Office.Tools.Excel.ApplicationFactory;

namespace GarneBex.Tests
{
    /// <summary>
    /// The Excel add-in's helpers as its ribbon and report refresh call them, on stand-in workbooks.
    /// </summary>
    [Collection("Service")]
    public class ExcelAddInTests
    {
        /// <summary>
        /// Link keys placed inside AfAmount formulas; the recalculate test expects them back
        /// exactly as written.
        /// </summary>
        private const string Cash = "AN<1010'Balance><Amount'Final'CP'C'>";
        private const string Payables = "AN<2010'Balance><Amount'Final'CP'C'>";
        private readonly ServiceFixture _service;

        public ExcelAddInTests(ServiceFixture service) => _service = service;

        /// <summary>
        /// Each call builds a new Application, so a test's sheet shares no state with another
        /// test's sheet.
        /// </summary>
        private static Worksheet NewSheet()
        {
            return new Application().Workbooks.Open("Book1.xlsx").ActiveSheet;
        }

        [Fact]
        public void CheckmarkIsAWingdingsCharacterKeptAsText()
        {
            Range cell = NewSheet().Cells[2, 3];

            AddInHelpers.InsertCheckmark(cell);

            Assert.Equal("\u00fc", cell.Value2);
            Assert.Equal("Wingdings", cell.Font.Name);
            Assert.Equal("@", cell.NumberFormat);
        }

        [Fact]
        public void ClearDuringRollForwardTogglesItsComment()
        {
            Range cell = NewSheet().Cells[4, 2];

            AddInHelpers.AddClearCommentDuringRollForward(CommentType.AddClear, cell);
            Assert.Equal(AddInHelpers.TextClearDuringRollForward, cell.Comment.Text());
            Assert.Equal(130f, cell.Comment.Shape.Width);
            Assert.Equal(24f, cell.Comment.Shape.Height);

            // A second call on a cell that already has the comment removes it instead of adding
            // another one.
            AddInHelpers.AddClearCommentDuringRollForward(CommentType.AddClear, cell);
            Assert.Null(cell.Comment);
        }

        [Fact]
        public void RecalculateCollectsTheKeyOfEachLinkFormula()
        {
            Worksheet sheet = NewSheet();
            sheet.Cells[1, 1].Formula = "=AfAmount(\"" + Cash + "\")";
            sheet.Cells[2, 1].Formula = "=AfText(\"BP<Engagement Name'Description><Text>~Acme~\")";
            sheet.Cells[3, 1].Formula = "=AfAmount(\"" + Cash + "\")+AfAmount(\"" + Payables + "\")";
            sheet.Cells[4, 1].Formula = "=SUM(A1:A3)";
            sheet.Cells[5, 1].Value2 = "AfAmount(\"" + Cash + "\")";

            // Keys come back once per occurrence and in cell order, so Cash appears twice (A1,
            // then A3 beside Payables). The AfText key loses its "~Acme~" suffix. The SUM formula
            // adds nothing, and neither does A5, because its AfAmount text is a value rather than
            // a formula.
            Assert.Equal(new[] { Cash, "BP<Engagement Name'Description><Text>", Cash, Payables }, AddInHelpers.GetSpecialCellContent(sheet));
        }

        [Fact]
        public void UserDefinedColumnsFollowTheirRowsThroughARefresh()
        {
            OfficeDataProvider provider = _service.Provider("acme-grouping");
            var options = provider.GetGrpSchedReportOptions();
            // A single UserDefined detail labelled "Notes" marks the Notes column as the user's.
            options.ReportConfigDetails = new TrialBalanceGridConfig
            {
                Details = new List<TrialBalanceGridConfigDetail> { new TrialBalanceGridConfigDetail { ColumnType = TbFieldType.UserDefined, UserDefinedColumnLabel = "Notes" } }
            };
            provider.SaveGrpSchedReportOptions(options);

            var app = new Application();
            Worksheet sheet = app.Workbooks.Open("Book1.xlsx").ActiveSheet;
            Range report = sheet.Range["A1", "C3"];
            // Row 2 is account 1010 with key g1, and row 3 is account 1200 with key g2; the note
            // and its comment go on the g2 row.
            report.Value2 = Rows("g1", "g2");
            sheet.Cells[3, 2].Value2 = "confirmed";
            AddInHelpers.AddClearCommentDuringRollForward(CommentType.AddClear, sheet.Cells[3, 2]);
            var helper = new CustomExcelHelper(provider) { ThisApplication = app, OriginalNamedRange = report };
            // Item1 is true when the helper finds and records the user-defined column of the
            // range.
            Assert.True(helper.GetUserDefinedColumnInformation(report, sheet).Item1);

            // The refresh writes the rows again, in another order and without what the user added.
            report.Clear();
            // The keys swap rows, so g2 now sits on row 2 beside account 1010.
            report.Value2 = Rows("g2", "g1");
            helper.AddUserDefinedColumnInformation(report, sheet, true);
            helper.HideUserDefinedColumn(sheet);
            helper.ClearUserdefinedGuidIndex();

            // The note followed key g2 from row 3 to row 2 even though the account number there
            // changed, which shows that rows are matched by the third column. The old row is left
            // empty, and the key column ends up hidden.
            Assert.Equal("confirmed", sheet.Cells[2, 2].Value2);
            Assert.Equal(AddInHelpers.TextClearDuringRollForward, sheet.Cells[2, 2].Comment.Text());
            Assert.Null(sheet.Cells[3, 2].Value2);
            Assert.True(sheet.Columns[3].EntireColumn.Hidden);
        }

        [Fact]
        public void LoadedTickmarksFillTheRibbonFromItsFirstSlotAndGoOnTheActiveCell()
        {
            RibbonGroup tickmarks = StartAddIn("acme-leadsheet", out Workbook book).Groups.Single(g => g.Label == "Tickmarks");

            ((RibbonButton)tickmarks.Items.Single(b => b.Label == "Load Tickmarks")).PerformClick();

            // Only visible buttons are counted, and they appear in the order of the binder's four
            // seeded tickmarks.
            Assert.Equal(new[] { "Agreed to bank statement", "Footed", "Traced to general ledger", "Recalculated" },
                tickmarks.Items.Where(b => b.Visible).Cast<RibbonButton>().Select(b => b.Description));
            Worksheet sheet = book.ActiveSheet;
            sheet.Cells[3, 2].Select();
            ((RibbonButton)tickmarks.Items[1]).PerformClick();
            Assert.Equal(3, sheet.Shapes.Item(1).TopLeftCell.Row);
            Assert.Equal(2, sheet.Shapes.Item(1).TopLeftCell.Column);
        }

        [Fact]
        public void RecalculateFillsTheReportTableUnderAHeaderWithABottomBorder()
        {
            RibbonTab tab = StartAddIn("acme-tb", out Workbook book);
            Worksheet sheet = book.ActiveSheet;
            // A 2-by-2 name starting at A3 marks where Recalculate writes the report table: the
            // header goes in row 3 and the first detail row in row 4.
            book.Names.Add("AfTable_Report", sheet.Range["A3", "B4"]);

            ((RibbonButton)tab.Groups.SelectMany(g => g.Items).Single(b => b.Label == "Recalculate")).PerformClick();

            Assert.Equal("Account", sheet.Cells[3, 1].Value2);
            Assert.Equal("Cash", sheet.Cells[4, 2].Value2);
            Assert.Equal((int)XlLineStyle.xlContinuous, sheet.Cells[3, 1].Borders[(XlBordersIndex)Constants.xlBottom].LineStyle);
        }

        [Fact]
        public void AReportTableBecomesANamedRangeWithOnlyItsHeaderBold()
        {
            Worksheet sheet = NewSheet();
            Workbook book = sheet.Parent;
            book.CustomDocumentProperties.Add("DocToken", false, Value: "acme-tb");
            // B2:D4 becomes a list object under the report table's name, and UnlistDataTables is
            // expected to turn it back into a plain named range.
            sheet.ListObjects.Add(sheet.Range["B2", "D4"], "AfTable_Report");
            // The runtime's constructor hands its factory to Globals, where the helpers find it.
            new GarneBexAddIn(new ApplicationFactory(), null);

            AddInHelpers.UnlistDataTables(book);

            Assert.Empty(sheet.ListObjects);
            Assert.Equal("=Sheet1!$B$2:$D$4", book.Names.Item("AfTable_Report").Value);
            // D2 is in the table's header row and is bold; E2 lies just outside the table and
            // stays plain.
            Assert.True(sheet.Cells[2, 4].Font.Bold);
            Assert.False(sheet.Cells[2, 5].Font.Bold);
        }

        // A workbook linked to a binder, and the add-in started on it as the VSTO runtime starts it, signed in.
        private RibbonTab StartAddIn(string docToken, out Workbook book)
        {
            var app = new Application();
            book = app.Workbooks.Open("Book1.xlsx");
            // The DocToken and UserId properties are set, and the fixture signed in, before
            // RunStartup runs.
            book.CustomDocumentProperties.Add("DocToken", false, Value: docToken);
            book.CustomDocumentProperties.Add("UserId", false, Value: ServiceFixture.User);
            _service.SignIn();
            var factory = new ApplicationFactory();
            var host = new ServiceContainer();
            host.AddService(typeof(Application), app);
            new GarneBexAddIn(factory, host).RunStartup();
            // Single throws unless the factory built exactly one ribbon with exactly one tab.
            return factory.GetRibbonFactory().Ribbons.Single().Tabs.Single();
        }

        private static object[,] Rows(string first, string second)
        {
            // Three rows by three columns to fill A1:C3: a header row, then two accounts with an
            // empty Notes cell and the given key in the third column.
            return new object[,] { { "Account", "Notes", "System Type" }, { "1010", null, first }, { "1200", null, second } };
        }
    }
}

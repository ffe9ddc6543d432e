/*
 * Calls AfAmount and AfText on ExcelFns the way Excel would. Connect registers a signed-in
 * provider under the Excel add-in's COM name, installs ExcelFns as an add-in and sets the calling
 * cell with its current value. The tests show that answers come from the server and are then
 * cached. When signed out, the functions fall back to a link's default or the calling cell's
 * value, and a formula the server cannot evaluate throws.
 */
using System;
using GarneBex.ExcelAutomation;
using GarneBex.OfficeCommon.Services;
using Microsoft.Office.Interop.Excel;
using Xunit;

namespace GarneBex.Tests
{
    /// <summary>
    /// AfAmount and AfText as Excel calls them: ExcelFns is connected to the application and finds
    /// the Excel add-in's OfficeDataProvider among the application's COM add-ins.
    /// </summary>
    [Collection("Service")]
    public class WorksheetFunctionTests
    {
        private const string Cash = "AN<1010'Balance><Amount'Unadjusted'CP'C'>";
        private readonly ServiceFixture _service;

        public WorksheetFunctionTests(ServiceFixture service) => _service = service;

        private ExcelFns Connect(Application app, string cellText = "")
        {
            // The provider is registered under the Excel add-in's name so ExcelFns can find it
            // among the COM add-ins.
            app.COMAddIns.Add("GarneBex.ExcelAddIn", _service.Provider("acme-leadsheet"));
            var fns = new ExcelFns();
            app.AddIns.Add("GarneBex.ExcelAutomation.ExcelFns", fns).Installed = true;
            Worksheet sheet = app.Workbooks.Open("Book1.xlsx").ActiveSheet;
            Range caller = sheet.Cells[1, 1];
            // The calling cell's current value is what the functions fall back to when signed out,
            // as SignedOutTheFormulasDefaultValueComesBack shows.
            caller.Value2 = cellText;
            app.Caller = caller;
            return fns;
        }

        [Fact]
        public void AmountAndTextComeFromTheServer()
        {
            var fns = Connect(new Application());

            Assert.Equal(52000d, fns.AfAmount(Cash));
            Assert.Equal("Acme Manufacturing 2024 Audit", fns.AfText("BP<Engagement Name'Description><Text>"));
        }

        [Fact]
        public void ACachedResultIsUsedWithoutAnotherRequest()
        {
            const string firm = "FP<Business City'Description><Text>";
            var fns = Connect(new Application());
            Assert.Equal("Springfield", fns.AfText(firm));

            // The server's value changes after the first call, yet the second call still returns
            // the old text, so it came from the cache. The finally block restores the seed for
            // later tests.
            _service.Server.Seed.Firm["Business City"] = "Shelbyville";
            try
            {
                Assert.Equal("Springfield", fns.AfText(firm));
            }
            finally
            {
                _service.Server.Seed.Firm["Business City"] = "Springfield";
            }
        }

        [Fact]
        public void SignedOutTheFormulasDefaultValueComesBack()
        {
            var fns = Connect(new Application(), "old text");
            // A second connection whose calling cell is null, to check the amount fallback.
            var emptyCell = Connect(new Application(), null);
            SecurityService.Instance.LogOut();

            // Text between tildes after the link is its default and is returned when signed out.
            // Without one, the calling cell's text comes back, and an amount whose calling cell is
            // null gives 0.
            Assert.Equal("Acme", fns.AfText("BP<Engagement Name'Description><Text>~Acme~"));
            Assert.Equal("old text", fns.AfText("BP<Engagement Name'Description><Text>"));
            Assert.Equal(0d, emptyCell.AfAmount(Cash));
        }

        [Fact]
        public void AFormulaTheServerCannotEvaluateIsAnError()
        {
            var fns = Connect(new Application());

            // OfficeDataProvider.GetNumericData gives 0 for this formula, but the worksheet
            // function throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => fns.AfAmount("AN<9999'Balance><Amount'Unadjusted'CP'C'>"));
        }
    }
}

/*
 * Checks that GenerateTableData writes a DataTable into a ClosedXML worksheet. Column names go in
 * the given start row and data rows beneath them, with the RwTp column left blank and each row
 * styled by its row type.
 */
using System.Data;
using ClosedXML.Excel;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.Services.Reports;
using Xunit;

namespace GarneBex.Tests
{
    public class ExcelTableGeneratorTests
    {
        [Fact]
        public void ReportTableIsWrittenUnderItsHeaderWithRowStyles()
        {
            var table = new DataTable("Trial Balance");
            table.Columns.Add("Account", typeof(string));
            // RwTp holds a ReportRowType cast to int. The assertions on B1 and B2 show that this
            // column stays empty in the sheet, header included.
            table.Columns.Add("RwTp", typeof(int));
            table.Columns.Add("Amount", typeof(double));
            table.Rows.Add("1000", (int)ReportRowType.Detail, 10.5);
            table.Rows.Add("2000", (int)ReportRowType.Detail, 20);
            // Only this Total row is expected in bold with a double accounting underline (C4);
            // Detail rows such as C3 stay plain.
            table.Rows.Add("Total", (int)ReportRowType.Total, 30.5);

            using (var workbook = new XLWorkbook())
            {
                var ws = workbook.AddWorksheet("Report");
                // Start row 1 puts the headers in row 1 and the three data rows in rows 2 to 4.
                // For this table systemTypeColumn comes back as -1.
                ExcelTableGenerator.GenerateTableData(table, ws, 1, null, out var systemTypeColumn);

                Assert.Equal(-1, systemTypeColumn);
                Assert.Equal("Account", ws.Cell("A1").GetString());
                Assert.True(ws.Cell("B1").IsEmpty());
                Assert.Equal("Amount", ws.Cell("C1").GetString());
                Assert.Equal("1000", ws.Cell("A2").GetString());
                // The account text "1000" must stay text and not be turned into a number.
                Assert.Equal(XLDataType.Text, ws.Cell("A2").DataType);
                Assert.True(ws.Cell("B2").IsEmpty());
                Assert.Equal(20d, ws.Cell("C3").GetDouble());
                Assert.False(ws.Cell("C3").Style.Font.Bold);
                Assert.True(ws.Cell("C4").Style.Font.Bold);
                Assert.Equal(XLFontUnderlineValues.DoubleAccounting, ws.Cell("C4").Style.Font.Underline);
            }
        }
    }
}

// Example host: does Excel's part for the Excel add-in (006) with the Office stand-in. It opens a
// workbook whose DocToken and UserId name a binder of the back end, holding one engagement link and
// a report table's range, takes GarneBexAddIn through the VSTO lifecycle, signs in with the REST
// sign-in (the web sign-in dialog needs a browser engine), then clicks the ribbon buttons named on
// the command line. The worksheet functions (007) are loaded too and answer Recalculate.
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Text.RegularExpressions;
using GarneBex.ExcelAddIn;
using GarneBex.ExcelAutomation;
using GarneBex.OfficeCommon.Services;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using ApplicationFactory = Microsoft.Office.Tools.Excel.ApplicationFactory;

namespace GarneBex.Examples.ExcelHost
{
    public static class Program
    {
        /// <summary>Usage: ExcelHost.exe DOCTOKEN USERID PASSWORD [BUTTON ...], a button by its label or name, a tickmark by its description.</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage: ExcelHost.exe DOCTOKEN USERID PASSWORD [BUTTON ...]");
                return 2;
            }

            var excel = new Application();
            Workbook workbook = excel.Workbooks.Open("Lead sheet.xlsx");
            workbook.CustomDocumentProperties.Add("DocToken", false, Value: args[0]);
            workbook.CustomDocumentProperties.Add("UserId", false, Value: args[1]);
            Worksheet sheet = workbook.ActiveSheet;
            sheet.Range["B1"].Formula = "=AfAmount(\"AN<1010'Balance><Amount'Unadjusted'CP'C'>\")";
            workbook.Names.Add("AfTable_Report", sheet.Range["A3", "B4"]);

            // The worksheet functions' add-in, listed in Excel; the Excel add-in installs it when it
            // starts. Connected to Excel, it finds the data provider the Excel add-in hands out; a
            // recalculation calls it for each cell that calls AfAmount or AfText alone.
            var functions = new ExcelFns();
            excel.AddIns.Add("GarneBex.ExcelAutomation.ExcelFns", functions);
            excel.Calculating += () => Calculate(excel, sheet, functions);

            // The runtime's part: the add-in gets the host's Application as its host item.
            var factory = new ApplicationFactory();
            var services = new ServiceContainer();
            services.AddService(typeof(Application), excel);
            var addIn = new GarneBexAddIn(factory, services);
            addIn.RunStartup();
            addIn.RegisterComAddIn(excel.COMAddIns, "GarneBex.ExcelAddIn");

            // Signing in loads the tickmarks.
            if (!SecurityService.Instance.Login(args[1], args[2], "oberon", out bool _))
            {
                Console.Error.WriteLine("Sign-in refused");
                return 1;
            }

            // The user selects the first cell, then clicks each button.
            sheet.Range["A1"].Select();
            var buttons = factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().ToList();
            foreach (string name in args.Skip(3))
            {
                RibbonButton button = buttons.FirstOrDefault(b => b.Label == name || b.Name == name || b.Description == name);
                if (button == null)
                {
                    Console.Error.WriteLine("No button " + name);
                    return 2;
                }

                button.PerformClick();
                Console.WriteLine("{0}:", name);
                Print(sheet);
            }

            addIn.RunShutdown();
            return 0;
        }

        private static void Calculate(Application excel, Worksheet sheet, ExcelFns functions)
        {
            foreach (Range cell in sheet.UsedRange.Cells)
            {
                Match call = Regex.Match(Convert.ToString(cell.Formula), "^=(AfAmount|AfText)\\(\"(.*)\"\\)$");
                if (!call.Success) continue;
                excel.Caller = cell;
                try
                {
                    cell.SetResult(call.Groups[1].Value == "AfText" ? (object)functions.AfText(call.Groups[2].Value) : functions.AfAmount(call.Groups[2].Value));
                }
                catch (InvalidOperationException)
                {
                    cell.SetResult("#VALUE!");
                }
            }
        }

        // The used cells row by row (a formula as it is written, since the stand-in computes none; a
        // comment in brackets), then the pictures on the sheet.
        private static void Print(Worksheet sheet)
        {
            Range used = sheet.UsedRange;
            for (int row = used.Row; row < used.Row + used.Rows.Count; row++)
            {
                Console.WriteLine(string.Join("\t", Enumerable.Range(used.Column, used.Columns.Count).Select(column => Text(sheet.Cells[row, column]))));
            }

            foreach (Shape picture in sheet.Shapes)
            {
                Console.WriteLine("picture {0} on row {1}, column {2}", picture.AlternativeText, picture.TopLeftCell.Row, picture.TopLeftCell.Column);
            }
        }

        private static string Text(Range cell)
        {
            string result = Convert.ToString(cell.Formula).StartsWith("=") ? " -> " + cell.Text : string.Empty;
            return cell.Formula + result + (cell.Comment == null ? string.Empty : " [" + cell.Comment.Text() + "]");
        }
    }
}

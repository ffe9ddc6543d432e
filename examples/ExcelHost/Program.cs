// Example host: does Excel's part for the Excel add-in (006) with the Office stand-in. It opens a
// workbook whose DocToken and UserId name a binder of the back end, takes GarneBexAddIn through the
// VSTO lifecycle, then clicks the ribbon buttons named on the command line.
using System;
using System.ComponentModel.Design;
using System.Linq;
using GarneBex.ExcelAddIn;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using ApplicationFactory = Microsoft.Office.Tools.Excel.ApplicationFactory;

namespace GarneBex.Examples.ExcelHost
{
    public static class Program
    {
        /// <summary>Usage: ExcelHost.exe DOCTOKEN USERID [BUTTON ...], a button by its label or name.</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: ExcelHost.exe DOCTOKEN USERID [BUTTON ...]");
                return 2;
            }

            var excel = new Application();
            Workbook workbook = excel.Workbooks.Open("Book1.xlsx");
            workbook.CustomDocumentProperties.Add("DocToken", false, Value: args[0]);
            workbook.CustomDocumentProperties.Add("UserId", false, Value: args[1]);

            // The runtime's part: the add-in gets the host's Application as its host item.
            var factory = new ApplicationFactory();
            var services = new ServiceContainer();
            services.AddService(typeof(Application), excel);
            var addIn = new GarneBexAddIn(factory, services);
            addIn.RunStartup();
            addIn.RegisterComAddIn(excel.COMAddIns, "GarneBex.ExcelAddIn");

            // The user clicks the first cell, then each button.
            excel.ActiveCell.Select();
            var buttons = factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().ToList();
            foreach (string name in args.Skip(2))
            {
                RibbonButton button = buttons.FirstOrDefault(b => b.Label == name || b.Name == name);
                if (button == null)
                {
                    Console.Error.WriteLine("No button " + name);
                    return 2;
                }

                button.PerformClick();
                Console.WriteLine("{0}: A1 = {1}", button.Label, excel.ActiveCell.Formula);
            }

            addIn.RunShutdown();
            return 0;
        }
    }
}

// Word's part with the Office stand-in: a document of stubs/Server's binder 7 with one engagement
// link, the Word add-in taken through its life, and the ribbon buttons named on the command line
// clicked (by label, or a tickmark by its description). The service is GARNEBEX_SERVICE_URL.
using System;
using System.ComponentModel.Design;
using System.Linq;
using GarneBex.OfficeCommon.Services;
using GarneBex.WordAddIn;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;

namespace WordHost
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var app = new Application();
            Document doc = app.Documents.Open("Lead sheet.docx");
            doc.CustomDocumentProperties.Add("DocToken", false, Value: "acme-leadsheet");
            doc.CustomDocumentProperties.Add("UserId", false, Value: "alice@firm.test");
            doc.Fields.Add(doc.Content, Text: "DOCVARIABLE AN<1010'Balance><Amount'Unadjusted'CP'C'> \\#\"$#,0.00;($#,0.00);$0.00;\"");

            var services = new ServiceContainer();
            services.AddService(typeof(Application), app);
            var factory = new Microsoft.Office.Tools.Word.ApplicationFactory();
            var addIn = new GarneBexWordAddIn(factory, services);
            addIn.RunStartup();
            addIn.RegisterComAddIn(app.COMAddIns, "GarneBex.WordAddIn");

            // The REST sign-in, as the web sign-in dialog needs a browser engine; it loads the tickmarks.
            SecurityService.Instance.Login("alice@firm.test", "alice-pass1", "oberon", out bool _);

            var buttons = factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups)
                .SelectMany(g => g.Items).OfType<RibbonButton>().ToList();
            foreach (string label in args)
            {
                buttons.First(b => b.Label == label || b.Description == label).PerformClick();
                Console.WriteLine(label + ": " + doc.Content.Text.Replace("\r", " | "));
            }

            addIn.RunShutdown();
        }
    }
}

// Example host: does Word's part for the Word add-in (005) with the Office stand-in. It opens a
// document whose DocToken and UserId name a binder of the back end and that holds one engagement
// link, takes GarneBexWordAddIn through the VSTO lifecycle, signs in with the REST sign-in (the web
// sign-in dialog needs a browser engine), then clicks the ribbon buttons named on the command line.
using System;
using System.ComponentModel.Design;
using System.Linq;
using GarneBex.OfficeCommon.Services;
using GarneBex.WordAddIn;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using ApplicationFactory = Microsoft.Office.Tools.Word.ApplicationFactory;

namespace GarneBex.Examples.WordHost
{
    public static class Program
    {
        /// <summary>Usage: WordHost.exe DOCTOKEN USERID PASSWORD [BUTTON ...], a button by its label or name, a tickmark by its description.</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage: WordHost.exe DOCTOKEN USERID PASSWORD [BUTTON ...]");
                return 2;
            }

            var word = new Application();
            Document document = word.Documents.Open("Lead sheet.docx");
            document.CustomDocumentProperties.Add("DocToken", false, Value: args[0]);
            document.CustomDocumentProperties.Add("UserId", false, Value: args[1]);
            document.Fields.Add(document.Content, Text: "DOCVARIABLE AN<1010'Balance><Amount'Unadjusted'CP'C'> \\#\"$#,0.00;($#,0.00);$0.00;\"");

            // The runtime's part: the add-in gets the host's Application as its host item.
            var factory = new ApplicationFactory();
            var services = new ServiceContainer();
            services.AddService(typeof(Application), word);
            var addIn = new GarneBexWordAddIn(factory, services);
            addIn.RunStartup();
            addIn.RegisterComAddIn(word.COMAddIns, "GarneBex.WordAddIn");

            // Signing in loads the tickmarks.
            if (!SecurityService.Instance.Login(args[1], args[2], "oberon", out bool _))
            {
                Console.Error.WriteLine("Sign-in refused");
                return 1;
            }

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
                Console.WriteLine("{0}: {1}", name, document.Content.Text);
            }

            addIn.RunShutdown();
            return 0;
        }
    }
}

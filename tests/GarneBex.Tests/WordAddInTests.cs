/*
 * Drives the Word add-in on a document opened in Application. The constructor signs in afresh,
 * tags Lead sheet.docx with DocToken and UserId custom properties, registers the Application in a
 * ServiceContainer and starts the add-in; Dispose shuts it down. Button finds a ribbon button by
 * label or description across every ribbon, tab and group, and PerformClick stands in for the
 * user's click. Links are DOCVARIABLE fields whose code holds the link text with spaces made
 * non-breaking. Recalculate and ResolveVariables fill each field's variable and result, and
 * workpaper references are bookmarks whose name carries the workpaper id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.OfficeCommon.Rules;
using GarneBex.OfficeCommon.Services;
using GarneBex.WordAddIn;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using Xunit;

namespace GarneBex.Tests
{
    /// <summary>
    /// The Word add-in in the Office stand-in, on a document of binder 7 of stubs/Server, its
    /// ribbon clicked as a user would. The Engagement Link pane and the workpaper picker are WPF,
    /// so those two jobs are taken from where the pane or dialog hands back its choice.
    /// </summary>
    [Collection("Service")]
    public sealed class WordAddInTests : IDisposable
    {
        /// <summary>
        /// The three amounts these links resolve to are 52000, 31800 and -18400, as the composite
        /// test's expected result uses them.
        /// </summary>
        private const string Cash = "AN<1010'Balance><Amount'Unadjusted'CP'C'>";
        private const string Receivables = "AN<1200'Balance><Amount'Unadjusted'CP'C'>";
        private const string Payables = "AN<2010'Balance><Amount'Unadjusted'CP'C'>";
        private readonly ServiceFixture _service;
        private readonly Microsoft.Office.Tools.Word.ApplicationFactory _factory = new Microsoft.Office.Tools.Word.ApplicationFactory();
        private readonly Application _app = new Application();
        private readonly Document _doc;
        private readonly GarneBexWordAddIn _addIn;

        public WordAddInTests(ServiceFixture service)
        {
            _service = service;
            // Each test starts from a new session, whatever the previous test did to the shared
            // SecurityService.
            SecurityService.Instance.LogOut();
            _service.SignIn();
            _doc = _app.Documents.Open("Lead sheet.docx");
            // The DocToken property marks the document as belonging to the service; the ribbon
            // test relies on a second document that lacks it.
            _doc.CustomDocumentProperties.Add("DocToken", false, Value: "acme-leadsheet");
            _doc.CustomDocumentProperties.Add("UserId", false, Value: ServiceFixture.User);
            var services = new ServiceContainer();
            services.AddService(typeof(Application), _app);
            _addIn = new GarneBexWordAddIn(_factory, services);
            _addIn.RunStartup();
        }

        public void Dispose() => _addIn.RunShutdown();

        /// <summary>
        /// First throws when no button matches, which fails the test with no further assertion.
        /// </summary>
        private RibbonButton Button(string label) =>
            _factory.GetRibbonFactory().Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items)
                .OfType<RibbonButton>().First(b => b.Label == label || b.Description == label);

        private Field AddField(string code) => _doc.Fields.Add(_app.Selection.Range, Text: code);

        [Fact]
        public void RibbonIsEnabledOnlyForDocumentsOfTheService()
        {
            // Opening an untagged document makes it active and the ribbon is disabled; activating
            // the tagged one enables it again.
            _app.Documents.Open("Notes.docx");
            Assert.False(Button("Checkmark").Enabled);

            _doc.Activate();
            Assert.True(Button("Checkmark").Enabled);
        }

        [Fact]
        public void SigningInLoadsTheTickmarks()
        {
            // Signing in again must load the tickmarks on its own: Load Tickmarks is hidden and a
            // tickmark button such as Footed is shown.
            SecurityService.Instance.LogOut();
            _service.SignIn();

            Assert.False(Button("Load Tickmarks").Visible);
            Assert.True(Button("Footed").Visible);
        }

        [Fact]
        public void ATickmarkGoesAfterTheSelectedTextAndKeepsIt()
        {
            Button("Load Tickmarks").PerformClick();
            // After loading, the last group has four visible items, matching the four tickmarks
            // the provider returns for this binder.
            Assert.Equal(4, _factory.GetRibbonFactory().Ribbons.Single().Tabs.Single().Groups.Last().Items.Count(i => i.Visible));

            _doc.Content.Text = "Cash";
            // With the selection at the start of "Cash", clicking Footed must add one inline shape
            // and leave the text starting with Cash.
            _app.Selection.Start = 0;
            Button("Footed").PerformClick();

            Assert.Single(_doc.InlineShapes);
            Assert.StartsWith("Cash", _doc.Content.Text);
        }

        [Fact]
        public void CheckmarkIsWingdingsCharacter252()
        {
            Button("Checkmark").PerformClick();

            Assert.Equal("\u00fc", _doc.Content.Text);
        }

        [Fact]
        public void ProcedureCompletedSignsWithTheInitialsAndDate()
        {
            Button("Procedure Completed").PerformClick();

            // The inserted text is the initials, a space and today's date in the current culture's
            // short date format.
            Assert.Equal("AA " + DateTime.Now.Date.ToShortDateString(), _doc.Content.Text);
        }

        [Fact]
        public void RecalculateWritesEachLinksResultIntoItsVariable()
        {
            // Spaces in this link are written as &nbsp;, and the document variable is named by
            // that same text.
            const string engagementName = "BP<Engagement&nbsp;Name'Description><Text>";
            // The code carries a number picture after \#, yet both the variable and the field
            // result are expected to read the plain 52000.
            Field amount = AddField("DOCVARIABLE " + Cash + " \\#\"$#,0.00;($#,0.00);$0.00;\"");
            Field text = AddField("DOCVARIABLE " + engagementName);

            Button("Recalculate").PerformClick();

            // Each link's value is stored in a document variable named by the link text, and the
            // DOCVARIABLE field displays that variable.
            Assert.Equal("52000", _doc.Variables[Cash].Value);
            Assert.Equal("Acme Manufacturing 2024 Audit", _doc.Variables[engagementName].Value);
            Assert.Equal("52000", amount.Result.Text);
            Assert.Equal("Acme Manufacturing 2024 Audit", text.Result.Text);
        }

        [Fact]
        public void EngagementLinkAddsADocVariableFieldShowingItsResult()
        {
            // Calls InsertVariable directly with the formula the Engagement Link pane would hand
            // back. The AfAmount wrapper becomes a DOCVARIABLE code with a currency picture, and
            // its value is resolved at once.
            Field field = WordAddInHelpers.InsertVariable(_doc, _app.Selection, "=AfAmount(\"" + Cash + "\")", null, _service.Provider("acme-leadsheet"));

            Assert.Equal("DOCVARIABLE " + Cash + " \\#\"$#,0.00;($#,0.00);$0.00;\"", field.Code.Text);
            Assert.Equal("52000", field.Result.Text);
        }

        [Fact]
        public void WorkpaperReferenceIsABookmarkNamedAfterTheWorkpaperThatRecalculateKeepsCurrent()
        {
            // Workpaper 101 is loaded through the provider, as the picker dialog would return it.
            Workpaper workpaper = _service.Provider("acme-leadsheet").LoadWorkpaper(101);
            WordAddInHelpers.InsertWorkpaperReference(_doc, _app.Selection, workpaper);
            Bookmark bookmark = _doc.Bookmarks.Single();
            // The bookmark name gives back id 101, and the document's only hyperlink points at
            // that bookmark.
            Assert.Equal(101, WordAddInHelpers.GetWorkpaperId(bookmark.Name));
            Assert.Equal(bookmark.Name, _doc.Hyperlinks.Single().SubAddress);

            // Overwriting the bookmark text shows that Recalculate writes the workpaper's
            // Reference back into it.
            bookmark.Range.Text = "old";
            Button("Recalculate").PerformClick();

            Assert.Equal(workpaper.Reference, _doc.Bookmarks.Single().Range.Text);
        }

        /// <summary>
        /// A plain amount, a text link and a difference of two amounts must each come back
        /// unchanged after conversion to field code, with no plain spaces left in the variable
        /// name.
        /// </summary>
        [Theory]
        [InlineData("=AfAmount(\"" + Cash + "\")")]
        [InlineData("=AfText(\"BP<Engagement Name'Description><Text>\")")]
        [InlineData("=AfAmount(\"" + Cash + "\") - AfAmount(\"TC<100'01'Balance><Amount'Unadjusted'CP'C'>\")")]
        public void FieldCodeTurnsBackIntoItsFormula(string formula)
        {
            string code = WordAddInHelpers.GetFieldCode(formula, null);

            Assert.DoesNotContain(" ", VariableRules.GetDocVaribleFromAFCode(code));
            Assert.Equal(formula, VariableRules.GetFormula(code));
        }

        [Fact]
        public void CompositeLinkJoinsItsAmountsMultiplyingFirst()
        {
            // Multiplication binds first, so the expected text is 52000 + 31800 * -18400 = 52000 -
            // 585120000 = -585068000.
            Field field = AddField("DOCVARIABLE " + VariableRules.SpaceToNbsp(Cash + " + " + Receivables + " * " + Payables));

            WordAddInHelpers.ResolveVariables(_doc, new List<Field> { field }, _service.Provider("acme-leadsheet"));

            Assert.Equal((52000 + 31800 * -18400d).ToString(), field.Result.Text);
        }

        [Fact]
        public void LinkWithAnAmountTheServiceCannotResolveShowsTheValueError()
        {
            // One unresolvable part makes the whole composite show #VALUE! instead of a partial
            // result.
            Field field = AddField("DOCVARIABLE " + VariableRules.SpaceToNbsp(Cash + " + AN<9999'Balance><Amount'Unadjusted'CP'C'>"));

            WordAddInHelpers.ResolveVariables(_doc, new List<Field> { field }, _service.Provider("acme-leadsheet"));

            Assert.Equal("#VALUE!", field.Result.Text);
        }

        [Fact]
        public void BookmarkNameOfTheLargestWorkpaperIdFitsWordsLimit()
        {
            // int.MaxValue has the most digits an int id can have, so its bookmark name is the
            // longest; Word allows bookmark names of at most 40 characters.
            string name = WordAddInHelpers.GetWorkpaperBookmarkName(int.MaxValue);

            Assert.True(name.Length <= 40);
            Assert.Equal(int.MaxValue, WordAddInHelpers.GetWorkpaperId(name));
        }
    }
}

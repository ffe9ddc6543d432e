/*
 * Connects the Word ribbon's buttons to the add-in's document actions. Tickmarks are fetched from
 * the server into a fixed pool of placeholder buttons in the tickmark group. Each tickmark's key
 * is kept in its button's Tag, so a click can find that tickmark again and insert its image at the
 * cursor. The other buttons pass the call on to the current add-in and log any exception instead
 * of letting it reach the ribbon.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.Presenters.Web;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.WordAddIn
{
    public partial class AfWordRibbon
    {
        /// <summary>
        /// Size of the placeholder pool; LoadTickmarks hides the slots from this count down to the
        /// number of tickmarks loaded.
        /// </summary>
        private const int NumTickmarks = 30;
        /// <summary>
        /// Stays null until LoadTickmarks succeeds; OnClickTickmarkButton searches this list by
        /// key.
        /// </summary>
        private System.Collections.ObjectModel.Collection<Tickmark> _tickmarks;
        public void EnableAll(bool enable, bool includeLogoutButton)
        {
            _btnSignoff.Enabled = enable;
            _btnCheckmark.Enabled = enable;
            _btnVariable.Enabled = enable;
            _btnRefresh.Enabled = enable;
            _btnWorkpaperReference.Enabled = enable;

            // Every tickmark slot is toggled, including hidden placeholders.
            foreach (var item in _groupTickmarks.Items)
                item.Enabled = enable;
        }

        public void LoadTickmarks()
        {
            // Without a confirmed login nothing is fetched and the buttons stay as they were.
            if (!GarneBexWordAddIn.CurrentAddIn.ConfirmLogin(false))
                return;

            // Get from the server...
            var op = new RestServiceGetOperation<System.Collections.ObjectModel.Collection<Tickmark>>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GarneBexRoot);
            _tickmarks = op.GetSync("TrialBalance/Tickmarks/GetTickmarks");

            // With no tickmarks the load button stays visible, so the load can be tried again.
            if (_tickmarks.Count == 0)
                return;

            int i = 0;
            foreach (var t in _tickmarks)
            {
                // Tickmarks fill slots in server order, so the group needs at least one existing
                // item per tickmark.
                Microsoft.Office.Tools.Ribbon.RibbonButton rb = this._groupTickmarks.Items[i++] as Microsoft.Office.Tools.Ribbon.RibbonButton;

                var data = t.TickmarkImage;
                var stream = new MemoryStream(data);
                rb.Image = Image.FromStream(stream);

                rb.Description = t.Description;
                rb.ScreenTip = t.Description;
                // The key as a string is what OnClickTickmarkButton compares against to find this
                // tickmark.
                rb.Tag = t.TickmarkKey.ToString();
                rb.ShowImage = true;
                rb.Visible = true;
            }
            // Unused slots are hidden from the top down; with 12 tickmarks, slots 29 through 12
            // are hidden and slots 0 to 11 stay shown.
            for (int j = NumTickmarks - 1; j >= _tickmarks.Count; j--)
            {
                var item = _groupTickmarks.Items[j];
                item.Visible = false;
            }

            // After a load that returned tickmarks, the load button is hidden.
            _btnTickmarks.Visible = false;
        }

        private void BtnTickmarksClick(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            this.LoadTickmarks();
        }

        private void OnClickTickmarkButton(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // Matches the clicked button's Tag to a tickmark key; with no match, nothing is
            // inserted.
            var tb = _tickmarks.FirstOrDefault(t => t.TickmarkKey.ToString() == ((Microsoft.Office.Tools.Ribbon.RibbonButton)sender).Tag.ToString());
            if (tb == null)
                return;

            var data = tb.TickmarkImage;

            Application xlApp = GarneBexWordAddIn.ThisApplication;
            Document xlDoc = xlApp.ActiveDocument;
            Selection cell = xlApp.Selection;

            AddImageToRange(xlDoc, cell, data);
        }

        private void BtnCheckmarkClick(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            GarneBexWordAddIn.CurrentAddIn.InsertCheckmark();
        }

        private void BtnSignoffClick(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // Errors are logged and swallowed so the ribbon callback itself never throws.
            try
            {
                GarneBexWordAddIn.CurrentAddIn.InsertSignoff();
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("BtnSignoffClick(): " + ex.Message);
            }
        }

        private void BtnVariableClick(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            try
            {
                GarneBexWordAddIn.CurrentAddIn.FormulaEx();
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("BtnEngagementLink(): " + ex.Message);
            }
        }

        private void _btnRefresh_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            try
            {
                GarneBexWordAddIn.CurrentAddIn.Refresh();
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("BtnRecalculate(): " + ex.Message);
            }
        }

        private void AfWordRibbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
        }

        private void BtnWorkpaperReference(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            try
            {
                GarneBexWordAddIn.CurrentAddIn.SelectAndInsertWorkpaper();
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("BtnWorkpaperReference(): " + ex.Message);
            }
        }

        private void CreateTickmarkPlaceholderButtons()
        {
            for (int i = 0; i < NumTickmarks; i++)
            {
                // Each placeholder starts hidden, with its index as Description and Tag, and is
                // wired to the shared tickmark click handler.
                Microsoft.Office.Tools.Ribbon.RibbonButton rb = this.Factory.CreateRibbonButton();
                rb.Description = i.ToString();
                rb.Tag = rb.Description;
                rb.ShowImage = true;
                rb.Click += this.OnClickTickmarkButton;
                rb.Visible = false;
                this._groupTickmarks.Items.Insert(i, rb);
            }
        }
        private static void AddImageToRange(Document document, Selection selection, byte[] imageData)
        {
            // A tickmark with no image data inserts nothing.
            if (imageData == null)
                return;

            MemoryStream stream = new MemoryStream(imageData);
            Image image = Image.FromStream(stream);
            // Tickmarks are scaled to 16 by 16 pixels, whatever their stored size.
            Image imgResized = new Bitmap(image, new Size(16, 16));
            // AddPicture takes a file path, so the image goes through a file. The file sits in
            // the temp folder and is overwritten on each insert.
            string imagePath = Path.Combine(Path.GetTempPath(), "TickmarkImage.gif");
            imgResized.Save(imagePath);

            if (selection != null)
            {
                Range range = selection.Range;

                if (range != null)
                {
                    // The range is moved to the end of the selection, and the selection is
                    // collapsed there too, so selected text is not replaced.
                    range.Start = range.End;
                    selection.Collapse(WdCollapseDirection.wdCollapseEnd);
                    range.InsertParagraph();
                    selection.Text = " ";
                    selection.MoveLeft(); //move the cusor back one letter 
                    // Passing false then true embeds the picture in the document rather than
                    // linking to the temp file, so a later overwrite of that file leaves this
                    // picture unchanged.
                    selection.InlineShapes.AddPicture(imagePath, false, true, range);
                    // A space is typed after the picture and the cursor steps back one character,
                    // as was done before the picture was added.
                    selection.Text = " ";
                    selection.MoveLeft();
                }
            }
        }
    }
}

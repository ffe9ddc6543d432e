/*
 * Builds the behavior of the Word ribbon tab. The constructor lays out the designer controls, then
 * adds 30 hidden placeholder buttons to the tickmark group. LoadTickmarks later fills those
 * placeholders with images and keys fetched from a REST service once login is confirmed. Clicking
 * a filled placeholder finds its tickmark by the key in Tag and inserts the image at the selection
 * through AddImageToRange. The other buttons hand off to the add-in instance. _tickmarks is shared
 * by loading and clicking, and the placeholders stay hidden until a load, so the tickmark click
 * handler only runs after _tickmarks is set.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.Presenters.Web;
using GarneBex.WordAddIn.Properties;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using System;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.WordAddIn
{
    public partial class AfWordRibbon
    {
        /// <summary>
        /// Number of placeholder buttons created; the hiding loop in LoadTickmarks counts down from
        /// 29, the last placeholder index.
        /// </summary>
        private const int NumTickmarks = 30;
        private Collection<Tickmark> _tickmarks;

        public AfWordRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            // Must run first, because the placeholders are inserted into _groupTickmarks, which
            // this creates; inserting them at indices 0 to 29 leaves _btnTickmarks after them at
            // index 30.
            InitializeComponent();
            CreateTickmarkPlaceholderButtons();
        }

        public void EnableAll(bool enable, bool includeLogoutButton)
        {
            _btnSignoff.Enabled = enable;
            _btnCheckmark.Enabled = enable;
            _btnVariable.Enabled = enable;
            _btnRefresh.Enabled = enable;
            _btnWorkpaperReference.Enabled = enable;
            
            
            // Covers the load button and every placeholder, so hidden placeholders are enabled or
            // disabled too.
            foreach (var item in _groupTickmarks.Items)
            {
                item.Enabled = enable;
            }
            

        }


        public void LoadTickmarks()
        {
            if (!GarneBexWordAddIn.CurrentAddIn.ConfirmLogin(false))
            {
                return;
            }


            var getOp = new RestServiceGetOperation<Collection<Tickmark>>(SecurityService.Instance.GetCurrAuthToken(), BaseUrlType.GoFileRoom);
            _tickmarks = getOp.GetSync("TrialBalance/Tickmarks/GetTickmarks");

            // On an empty result the placeholders stay hidden and the load button stays visible,
            // so the user can try again.
            if (_tickmarks.Count == 0) return;

            int index = 0;
            // The nth tickmark goes to item n, which is placeholder n because the placeholders sit
            // at the front of the group.
            foreach (var tickmark in _tickmarks)
            {
                var b = _groupTickmarks.Items[index++] as RibbonButton;

                var ms = new MemoryStream(tickmark.TickmarkImage);

               
                b.Image = Image.FromStream(ms);;

                b.Description = tickmark.Description;
                b.ScreenTip = tickmark.Description;
                // Replaces the index tag set at creation with the tickmark key as a string, which
                // OnClickTickmarkButton matches against.
                b.Tag = tickmark.TickmarkKey.ToString();
                b.ShowImage = true;
                b.Visible = true;
            }

            // Hides every placeholder past the last filled one; with 12 tickmarks, indices 29 down
            // to 12 are hidden.
            for (int j = 29; j >= _tickmarks.Count; j--)
            {
                this._groupTickmarks.Items[j].Visible = false;
            }

            _btnTickmarks.Visible = false;
        }

        private void BtnTickmarksClick(object sender, RibbonControlEventArgs e)
        {
            LoadTickmarks();
        }


        private void OnClickTickmarkButton(object sender, RibbonControlEventArgs e)
        {
            // Keys are compared as strings; with no match FirstOrDefault gives null and nothing is
            // inserted.
            var t1 = _tickmarks.FirstOrDefault(t => t.TickmarkKey.ToString() == ((RibbonButton)sender).Tag.ToString());
            if (t1 == null) return;

            byte[] imageData = t1.TickmarkImage;

            Application app = GarneBexWordAddIn.ThisApplication;
            Document doc = app.ActiveDocument;
            Selection selection = app.Selection;

            
            AddImageToRange(doc, selection, imageData);

        }

        

       

        private void BtnCheckmarkClick(object sender, RibbonControlEventArgs e)
        {
            GarneBexWordAddIn.CurrentAddIn.InsertCheckmark();
        }


        /// <summary>
        /// This handler and the three below catch any exception and log only its message, so a
        /// failure shows nothing in Word.
        /// </summary>
        private void BtnSignoffClick(object sender, RibbonControlEventArgs e)
        {
            try
            {
                GarneBexWordAddIn.CurrentAddIn.InsertSignoff();

            }
            catch (Exception ex)
            {
                OfficeLogger.Log("BtnSignoffClick(): " + ex.Message);
            }
        }

        private void BtnVariableClick(object sender, RibbonControlEventArgs e)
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


        private void _btnRefresh_Click(object sender, RibbonControlEventArgs e)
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

        private void AfWordRibbon_Load(object sender, RibbonUIEventArgs e)
        {

        }

        private void BtnWorkpaperReference(object sender, RibbonControlEventArgs e)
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
        
        /// <summary>
        /// Each placeholder starts with its index as Description and Tag, for example "7", and they
        /// all share one click handler.
        /// </summary>
        private void CreateTickmarkPlaceholderButtons()
        {
            for (int j = 0; j < NumTickmarks; j++)
            {
                var button = Factory.CreateRibbonButton();
                button.Description = j.ToString();
                button.Tag = button.Description;
                button.ShowImage = true;
                button.Click += OnClickTickmarkButton;
                button.Visible = false;
                this._groupTickmarks.Items.Insert(j, button);
            }
        }


        /// <summary>
        /// The image goes through a temp file because AddPicture takes a file path, not bytes.
        /// </summary>
        private static void AddImageToRange(Document document, Selection selection, byte[] imageData)
        {
            if (imageData == null) return;

          
            // The image is scaled to 16 by 16 and saved in the temp folder, where the file is
            // overwritten on every insert.
            var bitmap = new Bitmap(Image.FromStream(new System.IO.MemoryStream(imageData)), 16, 16);
            var imagePath = Path.Combine(Path.GetTempPath(), "TickmarkImage.gif");
            bitmap.Save(imagePath);

            

            // The temp file is written even when there is no selection to insert into.
            if (selection == null)  return;

            var range = selection.Range;

            if (range == null) return;

            // The range and the selection collapse to their end, so the picture goes after the
            // selection and the selected text is not replaced.
            range.Start = range.End;
            selection.Start = selection.End;
            // A paragraph is added after the collapsed range, and spaces are typed around the
            // picture, with MoveLeft stepping the selection back after each one.
            range.InsertParagraph();
            
            selection.Text = " ";
            selection.MoveLeft();
            

            // LinkToFile false and SaveWithDocument true embed the picture, so later overwrites of
            // the temp file leave pictures already placed unchanged.
            selection.InlineShapes.AddPicture(imagePath, false, true, range);

                
                
            selection.Text = " ";
            selection.MoveLeft();
            
           
        }
    }
}

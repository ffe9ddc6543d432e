using System.Windows.Forms;

namespace GarneBex.ExcelAddIn
{
    /// <summary>
    /// Shown when a workpaper link leads to a placeholder: a workpaper that has no document yet,
    /// with the text the service keeps for it.
    /// </summary>
    public class PlaceholderDialog : Form
    {
        public PlaceholderDialog(string placeholder)
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(new Label { Text = "This workpaper is a placeholder.\n\n" + placeholder, Dock = DockStyle.Fill, Padding = new Padding(8) });
            Controls.Add(ok);
            AcceptButton = ok;
            Text = "GarneBex";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}

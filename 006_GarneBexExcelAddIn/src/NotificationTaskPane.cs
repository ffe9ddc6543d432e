using System;
using System.Windows.Forms;

namespace GarneBex.ExcelAddIn
{
    /// <summary>
    /// The bar shown above a GarneBex workbook until it is recalculated or the bar is closed: the
    /// linked values may be out of date, and Recalculate raises OnRefresh.
    /// </summary>
    public class NotificationTaskPane : UserControl
    {
        public NotificationTaskPane()
        {
            var recalculate = new LinkLabel { Text = "Recalculate", AutoSize = true, Dock = DockStyle.Left };
            recalculate.LinkClicked += (sender, e) => OnRefresh?.Invoke(this, EventArgs.Empty);
            Controls.Add(recalculate);
            Controls.Add(new Label { Text = "The GarneBex values in this workbook may be out of date.", AutoSize = true, Dock = DockStyle.Left });
        }

        public event EventHandler OnRefresh;
    }
}

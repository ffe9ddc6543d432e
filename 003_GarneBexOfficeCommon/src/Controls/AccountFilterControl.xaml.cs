using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// The account filter row of the View Columns tab: the filter's comparison and value, and the
    /// button that opens the filter dialog. TbGridCfgDetailTabControl fills the texts and handles
    /// the button.
    /// </summary>
    public partial class AccountFilterControl : UserControl
    {
        public AccountFilterControl()
        {
            InitializeComponent();
        }
    }
}

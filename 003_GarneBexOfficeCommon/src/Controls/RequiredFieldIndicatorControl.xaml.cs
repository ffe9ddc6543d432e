namespace GarneBex.OfficeCommon.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RequiredFieldIndicatorControl.xaml
    /// </summary>
    public partial class RequiredFieldIndicatorControl : UserControl
    {
        public RequiredFieldIndicatorControl()
        {
            InitializeComponent();

            // Don't want a tabstop in the control
            IsTabStop = false;
        }
    }

}

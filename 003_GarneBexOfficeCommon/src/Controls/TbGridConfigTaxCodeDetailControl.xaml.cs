/*
 * Mirrors the config detail's IncludeSubcode flag in one checkbox: UpdateControls copies it in,
 * UpdateConfigDetail copies it back, and checkbox events call HandleDataChange.
 */
using System.Windows.Controls;
using System.Windows;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.SharedResources;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class TbGridConfigTaxCodeDetailControl : GridViewDetailControlBase
    {
        public TbGridConfigTaxCodeDetailControl()
        {
            InitializeComponent();
        }

        private void CheckIncludeSubcode(object sender, RoutedEventArgs e)
        {
            HandleDataChange();
        }

        public override void UpdateConfigDetail()
        {
            // IsChecked is a nullable bool, so unchecked and indeterminate both become false.
            ConfigDetail.IncludeSubcode = _checkIncludeSubcode.IsChecked == true;
        }

        public override void UpdateControls()
        {
            if (ConfigDetail == null)
            {
                return;
            }

            // Populating brackets the assignment, marking this checkbox change as coming from the
            // model.
            Populating = true;
            _checkIncludeSubcode.IsChecked = ConfigDetail.IncludeSubcode;
            Populating = false;
        }
    }
}

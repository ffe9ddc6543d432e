/*
 * Shows a workpaper's general properties read-only and reports when the user cancels. Assigning
 * Workpaper binds both read-only grids to it, IsWarningVisible shows or collapses the warning
 * message, and the cancel button raises CancelClicked.
 */
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Events;
using System;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// GarneBexPropertiesControl is a WPF control that display the GarneBex general informations
    /// </summary>
    public partial class GarneBexPropertiesControl : UserControl
    {
        /// <summary>
        /// Raised with this control as sender and an empty GenericEventArgs&lt;object&gt;.
        /// </summary>
        public event EventHandler CancelClicked;

        public GarneBexPropertiesControl()
        {
            InitializeComponent();
        }

        #region Properties

        public bool IsWarningVisible
        {
            set
            {
                // Collapsed, not Hidden, so a hidden warning takes no layout space.
                WarningMessage.Visibility = (value)? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public Workpaper Workpaper
        {
            set
            {
                // Both grids get the same object as DataContext, so their bindings read from one
                // workpaper; the property is write-only.
                this.GarneBexPropertiesGridReadOnly.DataContext = value;
                this.OptionsGridReadOnly.DataContext = value;
            }
        }

        #endregion

        #region

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click does nothing.
            if (this.CancelClicked != null)
            {
                this.CancelClicked(this, new GenericEventArgs<object>());
            }
        }

        #endregion
    }
}

/*
 * Provides a search box whose drop-down menu selects which account field, number or description,
 * the text is matched against. The selection starts as account number and lasts between searches.
 * Clicking search or pressing Return in the box packs the current field and text into
 * SearchParameters and raises OnSearch. No search is run here; subscribers do the work.
 */
namespace GarneBex.OfficeCommon.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using BusinessObjects;
    using System.Windows.Input;
    using BusinessObjects.Enumerations;
    using GarneBex.BusinessObjects.Events;
    using GarneBex.OfficeCommon.BusinessObjects;
    using GarneBex.OfficeCommon.BusinessObjects.Enumerations;

    /// <summary>
    /// Interaction logic for SearchDropdownControl.xaml.
    /// </summary>
    public partial class SearchDropdownControl : UserControl
    {
        private SearchFieldType _searchFieldType = SearchFieldType.AccountNumber;

        /// <summary>
        /// Constructor to create search dropdown control.
        /// </summary>
        public SearchDropdownControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Sets the initial search text that the remote search window will display.
        /// </summary>
        public void SetInitialSearchText(string initialText)
        { 
            _txtSearch.Text = initialText;
        }

        /// <summary>
        /// Event handler to handle OnSearch button clicked for remote search window.
        /// </summary>
        public event EventHandler<GenericEventArgs<SearchParameters>> OnSearch;
      
        private void BtnMenuClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            // Expects the clicked button to have a ContextMenu; it is enabled and opened directly
            // below the button rather than waiting for a right-click.
            button.ContextMenu.IsEnabled = true;
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;            
            button.ContextMenu.IsOpen = true;
        }

        private void MenuDescItemClick(object sender, RoutedEventArgs e)
        {
            // Besides switching the field, the box's Tag text changes and focus returns to the box
            // so typing can continue.
            _txtSearch.Tag = "Search Description";
            _searchFieldType = SearchFieldType.AccountDescription;
            _txtSearch.Focus(); 
        }

        private void MenuAccountItemClick(object sender, RoutedEventArgs e)
        {
            _txtSearch.Tag = "Search Account";
            _searchFieldType = SearchFieldType.AccountNumber;
            _txtSearch.Focus(); 
        }

        private void BtnSearchClick(object sender, RoutedEventArgs e)
        {
            // With no subscriber nothing is built or raised.
            if (OnSearch == null)
            {
                return;
            }

            // The text is sent as typed, so empty text still raises a search.
            var parameters = new SearchParameters()
                                 {
                                     FieldType = _searchFieldType,
                                     SearchText = _txtSearch.Text
                                 };

            OnSearch(this, new GenericEventArgs<SearchParameters>(parameters));
        }

        private void _txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return takes the same path as the search button, with this control as sender;
                // any other key falls through to normal text entry.
                BtnSearchClick(this, new RoutedEventArgs());
            }
        }       
    }
}

/*
 * Lets the user pick one active user from a paged, searchable grid. A host first calls
 * RequestUserData with a data provider; until then every load does nothing. Each load builds a
 * request for one page of active users sorted by display name, adds a name filter when the search
 * box has text, and shows the page that comes back. A search starts again at page one, while a
 * pager request reloads the pager's current page; SelectedUserChanged tells the host when the
 * grid's pick changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Pages through the firm's active users (OfficeDataProvider.LoadUsersByPage), searched by
    /// display name, and reports the user picked in the grid.
    /// </summary>
    public partial class SelectUserControl : UserControl
    {
        private OfficeDataProvider _dataProvider;

        public User SelectedUser => _gridUsers.SelectedItem as User;

        public event EventHandler SelectedUserChanged;

        public SelectUserControl()
        {
            InitializeComponent();
            // The pager has no page sizes of its own; one page holds 20 users.
            _dataPager.PageSizeCollection.Add(new ComboBoxItem { Content = 20 });
            _dataPager.PageRequested += DataPagerPageRequested;
        }

        public void RequestUserData(OfficeDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
            LoadUsers(true);
        }

        public void ClearSelection()
        {
            _gridUsers.SelectedItem = null;
        }

        private void LoadUsers(bool resetDataPager)
        {
            if (_dataProvider == null)
                return;

            // The pager counts from 1 and the request from 0: page 3 is asked for as index 2.
            int pageNumber = resetDataPager ? 1 : _dataPager.CurrentPageNumber;
            var request = new UserListPagedDataRequest(0, new PageRequest(pageNumber - 1, _dataPager.PageSize));
            request.UserStatusTypes.Add(UserStatusType.Active);
            request.AddSortRequest(UserColumnType.DisplayName, SortOrderType.Ascending);
            if (!string.IsNullOrWhiteSpace(_textSearch.Text))
                request.AddFilterRequest(UserColumnType.DisplayName, string.Format("*{0}*", _textSearch.Text.Trim()));

            var users = _dataProvider.LoadUsersByPage(request);
            // The pager is told the total, so it can show how many pages exist for the current
            // filter.
            _dataPager.SetLatestResults(pageNumber, users.TotalNumberOfItems);
            _gridUsers.ItemsSource = users.Items;
        }

        private void DataPagerPageRequested(object sender, GenericEventArgs<int> e)
        {
            LoadUsers(false);
        }

        private void BtnSearchClick(object sender, RoutedEventArgs e)
        {
            LoadUsers(true);
        }

        private void TextSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                LoadUsers(true);
        }

        private void GridUsersSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedUserChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

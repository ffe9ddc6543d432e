/*
 * Lets the user search the accounts of the target trial balance page by page and pick one. A
 * search from the dropdown, or the control first loading, replaces the stored parameters and
 * reloads from page one. The pager's page requests reload the current page with the same
 * parameters. LoadAccounts builds the paged request with wildcard filters, fetches the page, and
 * updates the pager and grid. Hovering selects a row and a left click reports it through
 * OnItemSelected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.OfficeCommon.BusinessObjects;
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
	public partial class AccountSearchControl : UserControl
	{
		private SearchParameters _currentSearchParameters = new SearchParameters();
		private Account _selectedAccount;

		public OfficeDataProvider DataProvider { get; set; }

		public string InitialSearchText { get; set; }

		public AccountSearchControl()
		{
			InitializeComponent();
			_searchDropdown.OnSearch += OnSearchDropdownSearch;

			// The pager starts disabled and offers only one page size, 15.
			_dataPager.IsEnabled = false;
			_dataPager.PageSizeCollection.Clear();
			_dataPager.PageSizeCollection.Add(new ComboBoxItem { Content = 15 });
			_dataPager.PageChanging += DataPagerPageChanging;
			_dataPager.PageRequested += DataPagerPageRequested;
		}

		public event EventHandler OnCancel;

		public event EventHandler<GenericEventArgs<Account>> OnItemSelected;

		private void UserControlLoaded(object sender, RoutedEventArgs e)
		{
			// DataProvider must be set before the control loads, since the first page is fetched
			// here.
			_searchDropdown.SetInitialSearchText(InitialSearchText);
			LoadAccounts(true);
		}

		private void OnSearchDropdownSearch(object sender, GenericEventArgs<SearchParameters> e)
		{
			// A search with no field type is ignored, so the previous parameters and results stay.
			if (e.Data.FieldType == SearchFieldType.None)
			{
				return;
			}

			_currentSearchParameters = e.Data;
			LoadAccounts(true);
		}

		private void BtnCancelClick(object sender, RoutedEventArgs e)
		{
			var handler = OnCancel;

			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void DataPagerPageRequested(object sender, GenericEventArgs<int> e)
		{
			LoadAccounts(false);
		}

		private void DataPagerPageChanging(object sender, EventArgs e)
		{
			// The grid stays disabled with a wait cursor until LoadAccounts has shown the new
			// page.
			_gridResults.IsEnabled = false;
			Cursor = Cursors.Wait;
		}

		private void GridResultsMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var handler = OnItemSelected;

			if (handler != null)
			{
				// The selection is read only when someone listens, and items that are not an
				// Account raise nothing.
				_selectedAccount = _gridResults.SelectedItem as Account;

				if (_selectedAccount != null)
				{
					handler(this, new GenericEventArgs<Account>(_selectedAccount));
				}
			}
		}

		private void GridResultsMouseMove(object sender, MouseEventArgs e)
		{
			if (e.OriginalSource == null)
			{
				return;
			}

			// Finds the row under the pointer, so selection follows the mouse and a click reports
			// the hovered row.
			var row = ItemsControl.ContainerFromElement((DataGrid)sender, e.OriginalSource as DependencyObject) as DataGridRow;

			if (row != null)
			{
				row.IsSelected = true;
			}
		}

		private void LoadAccounts(bool resetDataPager)
		{
			var accountPagedDataRequest = new AccountPagedDataRequest { TrialBalanceKey = DataProvider.TargetBinderInfo.TrialBalanceKey };
			accountPagedDataRequest.Id = 0;
			// The pager counts from 1 and the request from 0. A new search asks for index 0; pager
			// page 3 asks for index 2.
			accountPagedDataRequest.PageRequest = new PageRequest(resetDataPager ? 0 : _dataPager.CurrentPageNumber - 1, _dataPager.PageSize);
			var request = accountPagedDataRequest;
			GenerateFilters(request, _currentSearchParameters);

			var accounts = DataProvider.GetAccountPage(request);

			// Page 1 is shown after a reset; otherwise the current page number is kept, together
			// with the new total.
			_dataPager.SetLatestResults(resetDataPager ? 1 : _dataPager.CurrentPageNumber, accounts.TotalNumberOfItems);
			_gridResults.ItemsSource = accounts.Items;
			_gridResults.IsEnabled = true;
			Cursor = Cursors.Arrow;
		}

		private void GenerateFilters(AccountPagedDataRequest request, SearchParameters ps)
		{
			if (ps.FieldType == SearchFieldType.AccountNumber)
			{
				request.AddFilterRequest(AccountColumnType.Account, GenerateSearchPattern(ps.SearchText));
				// Both columns always get a filter; the column not searched gets "**".
				request.AddFilterRequest(AccountColumnType.Description, GenerateSearchPattern(string.Empty));
			}
			else if (ps.FieldType == SearchFieldType.AccountDescription)
			{
				// Any other field type adds no filter at all.
				request.AddFilterRequest(AccountColumnType.Account, GenerateSearchPattern(string.Empty));
				request.AddFilterRequest(AccountColumnType.Description, GenerateSearchPattern(ps.SearchText));
			}
		}

		private static string GenerateSearchPattern(string text)
		{
			// "100" becomes "*100*", matching the text anywhere in the field.
			return string.Format("*{0}*", text);
		}
	}
}

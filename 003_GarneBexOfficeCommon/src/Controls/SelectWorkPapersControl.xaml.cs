/*
 * Lets the user pick one workpaper of the current binder from a paged grid sorted by reference.
 * DataProvider and CurrentBinder must be set before Load; while either is null nothing loads. The
 * search button opens a criteria dialog whose result replaces the kept criteria and restarts at
 * page one, while a pager request reloads the current page with the same criteria.
 * SelectedWorkpaper holds the pick across pages, guarded by the _paging flag, and the grid's
 * double click and the OK and Cancel buttons are passed on to the host as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// The workpaper picker of SelectWorkPapersDialog: pages through the binder's workpapers
    /// (OfficeDataProvider.LoadWorkpapersByPage), narrowed by the criteria of
    /// SearchWorkpapersCriteriaDialog, and keeps the last workpaper picked.
    /// </summary>
    public partial class SelectWorkPapersControl : UserControl
    {
        /// <summary>
        /// The kept search criteria, sent with every page request and given to the criteria dialog
        /// when it opens.
        /// </summary>
        private List<FilterRequest<WorkpaperGridColumn>> _criteria = new List<FilterRequest<WorkpaperGridColumn>>();
        /// <summary>
        /// True only while a page is being put into the grid, so selection changes caused by
        /// reloading are not taken as the user's pick.
        /// </summary>
        private bool _paging;

        public EngagementBinder CurrentBinder { get; set; }

        public OfficeDataProvider DataProvider { get; set; }

        public Workpaper SelectedWorkpaper { get; set; }

        public event EventHandler SelectionChanged;
        public event EventHandler<GenericEventArgs<object>> RowDoubleClicked;
        public event EventHandler OkClicked;
        public event EventHandler CancelClicked;

        public SelectWorkPapersControl()
        {
            InitializeComponent();
            // The pager has no page sizes of its own; one page holds 20 workpapers.
            _dataPager.PageSizeCollection.Add(new ComboBoxItem { Content = 20 });
            _dataPager.PageRequested += (sender, e) => LoadWorkpapers(false);
        }

        public void Load()
        {
            LoadWorkpapers(true);
        }

        private void LoadWorkpapers(bool resetDataPager)
        {
            if (DataProvider == null || CurrentBinder == null)
                return;

            int pageNumber = resetDataPager ? 1 : _dataPager.CurrentPageNumber;
            // The pager counts from 1 and the request from 0, so the first page is asked for as
            // index 0.
            var request = new PagedDataRequest<WorkpaperGridColumn>(CurrentBinder.Id, new PageRequest(pageNumber - 1, _dataPager.PageSize));
            // The kept list itself is set on the request, so every page of one search uses the
            // same criteria.
            request.FilterRequests = _criteria;
            request.AddSortRequest(new WorkpaperGridColumn(WorkpaperColumnType.Reference), SortOrderType.Ascending);

            var workpapers = DataProvider.LoadWorkpapersByPage(request);
            // With no result the grid and pager keep showing the previous page.
            if (workpapers == null)
                return;

            var items = workpapers.Items.ToList();
            _dataPager.SetLatestResults(pageNumber, workpapers.TotalNumberOfItems);
            _paging = true;
            _gridWorkpapers.ItemsSource = items;
            // The workpaper picked before (or handed in) stays selected when its page shows.
            if (SelectedWorkpaper != null)
                _gridWorkpapers.SelectedItem = items.FirstOrDefault(w => w.Id == SelectedWorkpaper.Id);
            _paging = false;
        }

        private void BtnSearchClick(object sender, RoutedEventArgs e)
        {
            var dialog = new SearchWorkpapersCriteriaDialog(CurrentBinder.Id, _criteria);
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The dialog's criteria replace the old ones only on OK; cancelling keeps the
                // current search.
                _criteria = dialog.GetSearchCriteria();
                LoadWorkpapers(true);
            }
        }

        private void GridWorkpapersSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A page change empties the grid's selection; the workpaper picked on another page
            // stays the choice. The user emptying it picks no workpaper, which removes a link.
            if (_paging)
                return;
            SelectedWorkpaper = _gridWorkpapers.SelectedItem as Workpaper;
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void GridWorkpapersMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click on empty grid space with nothing selected raises no event.
            if (_gridWorkpapers.SelectedItem != null)
                RowDoubleClicked?.Invoke(this, new GenericEventArgs<object>(_gridWorkpapers.SelectedItem));
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            OkClicked?.Invoke(this, EventArgs.Empty);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}

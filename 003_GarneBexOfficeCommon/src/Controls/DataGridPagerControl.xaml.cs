/*
 * A WPF pager for a data grid. The host feeds it results through SetLatestResults and clears it
 * with Reset, and it raises events when the user moves to another page or picks another page size.
 * The page text box holds the page being shown or typed. The Previous and Next buttons and the
 * page-size combo box all work by writing to that box. Its TextChanged handler then clamps the
 * value, refreshes the display through Update, raises PageChanging and notifies the
 * KeyPressService. PageRequested goes out only when that service raises IntervalReached.
 * Code-driven changes detach the handlers while setting text or selection, so they never start
 * this chain.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneBex.BusinessObjects.Events;
using GarneBex.OfficeCommon.BusinessObjects.Enumerations;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class DataGridPagerControl
    {
        /// <summary>
        /// Raised as soon as a page different from the last confirmed one is entered, before any
        /// page request goes out.
        /// </summary>
        public event EventHandler PageChanging;

        /// <summary>
        /// Carries the page number to load; the same number is stored first so RequestedPage
        /// matches it inside handlers.
        /// </summary>
        public event EventHandler<GenericEventArgs<int>> PageRequested;

        /// <summary>
        /// Raised after each page-size selection made through the combo box, once the page has been
        /// reset to 1 or the request raised.
        /// </summary>
        public event EventHandler PageSizeChanged;

        private readonly KeyPressService _keyPressService;
        /// <summary>
        /// Combo index that Reset selects when the combo box holds more than one item; the
        /// constructor sets it to 1, the second option.
        /// </summary>
        private int _defaultNumberOfItemsIndex;
        /// <summary>
        /// Item count from the last SetLatestResults; while zero, the page count is 1 and the
        /// status text reads 0 to 0.
        /// </summary>
        private int _totalNumberOfItemsAvailable;
        /// <summary>
        /// Last page confirmed by SetLatestResults or Reset, not the typed value; TextChanged
        /// compares against it to decide whether the page really changed.
        /// </summary>
        private int _currentPageNumber;
        private int _requestedPageNumber;

        public ItemCollection PageSizeCollection => PageSizeComboBox.Items;

        public Visibility PageSizeComboBoxVisibility
        {
            get => PageSizeComboBox.Visibility;
            set => PageSizeComboBox.Visibility = value;
        }

        /// <summary>
        /// Set-only and applies one value to every navigation element, leaving the page-size combo
        /// and the status boxes as they are.
        /// </summary>
        public Visibility PagerVisibility
        {
            set
            {
                PreviousButton.Visibility = value;
                Previous.Visibility = value;
                Page.Visibility = value;
                CurrentPageTextBox.Visibility = value;
                Of.Visibility = value;
                TotalNumberOfPagesTextBlock.Visibility = value;
                NextButton.Visibility = value;
            }
        }

        /// <summary>
        /// Read from the text box rather than _currentPageNumber, so it reflects a typed page
        /// before its results arrive.
        /// </summary>
        public int CurrentPageNumber => GetCurrentPageNumber();

        public int PageSize
        {
            get
            {
                // With nothing selected, the first size is picked silently, without raising
                // SelectionChanged. Items must be ComboBoxItems with numeric content.
                if (PageSizeComboBox.SelectedIndex == -1 && PageSizeComboBox.Items.Count > 0)
                {
                    ChangePageSizeSelectedIndex(0);
                }

                return Convert.ToInt32(((ComboBoxItem)(PageSizeComboBox.Items[PageSizeComboBox.SelectedIndex])).Content);
            }

            set
            {
                // Picks the first item whose content equals the value; with no match the selection
                // stays as it was. A real change goes through the attached SelectionChanged
                // handler and so starts a page request.
                foreach (ComboBoxItem item in PageSizeComboBox.Items)
                {
                    if (Convert.ToInt32(item.Content) == value)
                    {
                        PageSizeComboBox.SelectedItem = item;

                        break;
                    }
                }
            }
        }

        public int TotalNumberOfItems => _totalNumberOfItemsAvailable;

        public int TotalNumberOfPages => GetTotalNumberOfPages();

        public int CurrentPage => _currentPageNumber;

        public int RequestedPage => _requestedPageNumber;

        /// <summary>
        /// Page 3 with a size of 25 gives (3 - 1) * 25 + 1 = 51.
        /// </summary>
        public int CurrentPageMinimumItemNumber => Math.Max(0, (CurrentPageNumber - 1) * PageSize + 1);

        public int CurrentPageMaximumItemNumber
        {
            get
            {
                var maximumPageSize = CurrentPageNumber * PageSize;

                // On the last page the total is used. With 60 items, a size of 25 and page 3, this
                // gives 60 instead of 75.
                if (CurrentPageNumber == GetTotalNumberOfPages())
                {
                    maximumPageSize = _totalNumberOfItemsAvailable;
                }

                return maximumPageSize;
            }
        }

        public Visibility SelectedItemsTextBoxVisibility
        {
            get => SelectedItemsTextBox.Visibility;
            set => SelectedItemsTextBox.Visibility = value;
        }

        public string SelectedItemsTextBoxMessage
        {
            get => SelectedItemsTextBox.Text;
            set => SelectedItemsTextBox.Text = value;
        }

        public Visibility DisplayingItemsTextBoxVisibility
        {
            get => DisplayingXtoYofZTextBox.Visibility;
            set => DisplayingXtoYofZTextBox.Visibility = value;
        }

        public HorizontalAlignment PagerContentAlignment
        {
            get => PagerGrid.HorizontalAlignment;
            set => PagerGrid.HorizontalAlignment = value;
        }

        public DataGridPagerControl()
        {
            InitializeComponent();

            // Stays disabled until the first SetLatestResults. The Update call below fills in one
            // page and "Displaying 0 to 0 of 0 items".
            IsEnabled = false;
            IsTabStop = false;

            _currentPageNumber = 1;
            _requestedPageNumber = 1;
            _defaultNumberOfItemsIndex = 1;
            CurrentPageTextBox.TextChanged += CurrentPageTextBox_TextChanged;
            CurrentPageTextBox.KeyDown += CurrentPageTextBox_KeyDown;
            PageSizeComboBox.SelectionChanged += PageSizeComboBox_SelectionChanged;
            _keyPressService = new KeyPressService(ValidKeyTypes.Numeric);
            _keyPressService.IntervalReached += KeyPressService_IntervalReached;
            Update();
        }

        public void SetLatestResults(int currentPageNumber, int totalNumberOfItemsAvailable)
        {
            // Sets the text without firing TextChanged, so confirming results never triggers
            // another request; Update then clamps the display to the new total.
            ChangeCurrentPage(currentPageNumber);
            _totalNumberOfItemsAvailable = totalNumberOfItemsAvailable;
            Update();
            IsEnabled = true;
        }

        public void Reset()
        {
            _totalNumberOfItemsAvailable = 0;
            _requestedPageNumber = 1;
            ChangeCurrentPage(1);
            // Selection is made silently, so resetting raises neither PageRequested nor
            // PageSizeChanged.
            ChangePageSizeSelectedIndex(PageSizeComboBox.Items.Count == 1 ? 0 : _defaultNumberOfItemsIndex);
            IsEnabled = false;
            Update();
        }

        /// <summary>
        /// Returns the zero-based index of the last row within the given page. With 60 items and a
        /// size of 25, page 1 gives 24 and page 3 gives 60 - 50 - 1 = 9. With no items, only page 1
        /// is allowed and it gives -1.
        /// </summary>
        public int GetMaximumGridIndexForPage(int pageNumber)
        {
            var totalNumberPages = GetTotalNumberOfPages();

            if (pageNumber < 1 || pageNumber > totalNumberPages)
            {
                throw new Exception(string.Format(
                    "DataGridPager: The page number requested must be between 1 and the maximum page number ({0}).",
                    totalNumberPages));
            }

            var maximumPageSize = PageSize - 1;

            if (pageNumber == totalNumberPages)
            {
                maximumPageSize = _totalNumberOfItemsAvailable - (totalNumberPages - 1) * PageSize - 1;
            }

            return maximumPageSize;
        }

        public void OverrideKeyPressInterval(TimeSpan interval)
        {
            _keyPressService.MaxKeyPressDelay = interval;
        }

        /// <summary>
        /// The buttons only write the text. TextChanged clamps the value, so Next past the last
        /// page lands on the last page.
        /// </summary>
        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentPageTextBox.Text = (GetCurrentPageNumber() - 1).ToString();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            CurrentPageTextBox.Text = (GetCurrentPageNumber() + 1).ToString();
        }

        private void PageSizeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var currentPageNumber = GetCurrentPageNumber();

            if (currentPageNumber != 1) // firing the TextChanged event will call Update() and start the page request
            {
                CurrentPageTextBox.Text = "1";
                PageSizeChanged?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // When already on page 1 the text does not change, so the refresh and the request
                // happen here directly, without waiting for the key-press interval.
                Update();
                RaisePageRequestEvent(currentPageNumber);
                PageSizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void CurrentPageTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Suppresses keys the service rejects, but lets Tab through so focus can still leave
            // the box.
            e.Handled = !_keyPressService.IsValidKeyPress(e.Key) && e.Key != Key.Tab;
        }

        private void CurrentPageTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var currentPageNumber = GetCurrentPageNumber();
            var currentTotalNumberOfPages = GetTotalNumberOfPages();

            // If 3 pages exist and 7 is typed, the text becomes "3". That write re-enters this
            // handler with a valid value, and that pass does the update and the notify.
            if (currentPageNumber > currentTotalNumberOfPages)
            {
                currentPageNumber = currentTotalNumberOfPages;

                if (!string.IsNullOrEmpty(CurrentPageTextBox.Text))
                {
                    CurrentPageTextBox.Text = currentPageNumber.ToString();
                }
            }
            else
            {
                Update();

                // Only a real change from the confirmed page raises PageChanging and restarts the
                // key-press wait; the request itself waits for IntervalReached.
                if (currentPageNumber != _currentPageNumber)
                {
                    RaisePageChangingEvent();
                    _keyPressService.KeyPressed();
                }
            }
        }

        private void KeyPressService_IntervalReached(object sender, EventArgs e)
        {
            // Reads the text as it stands when the interval is reached, so only the final typed
            // value is requested.
            var currentPageNumber = GetCurrentPageNumber();
            RaisePageRequestEvent(currentPageNumber);
        }

        private void CurrentPageTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything lets a new page number replace the old one on the first
            // keystroke.
            CurrentPageTextBox.SelectAll();
        }

        /// <summary>
        /// Updates the confirmed page and the visible text without setting off the TextChanged
        /// request chain.
        /// </summary>
        private void ChangeCurrentPage(int newPageNumber)
        {
            _currentPageNumber = newPageNumber;

            if (CurrentPageTextBox != null)
            {
                // the event is fired when setting .Text, so remove and re-add the event handler
                CurrentPageTextBox.TextChanged -= CurrentPageTextBox_TextChanged;
                CurrentPageTextBox.Text = newPageNumber.ToString();
                CurrentPageTextBox.TextChanged += CurrentPageTextBox_TextChanged;
            }
        }

        private void ChangePageSizeSelectedIndex(int index)
        {
            if (PageSizeComboBox != null)
            {
                // the event is fired when setting SelectedIndex, so remove and re-add the event handler
                PageSizeComboBox.SelectionChanged -= PageSizeComboBox_SelectionChanged;
                PageSizeComboBox.SelectedIndex = index;
                PageSizeComboBox.SelectionChanged += PageSizeComboBox_SelectionChanged;
            }
        }

        /// <summary>
        /// Recomputes the page count, button states and status text from the text box and the
        /// total, without touching _currentPageNumber. For 60 items, a size of 25 and page 3 it
        /// shows "Displaying 51 to 60 of 60 items" and disables Next.
        /// </summary>
        private void Update()
        {
            var currentPageNumber = GetCurrentPageNumber();
            var currentTotalNumberOfPages = 1;
            var minimumIndex = 0;
            var maximumIndex = 0;

            if (_totalNumberOfItemsAvailable > 0 && PageSize > 0)
            {
                currentTotalNumberOfPages = GetTotalNumberOfPages();

                if (currentPageNumber > currentTotalNumberOfPages)
                {
                    currentPageNumber = currentTotalNumberOfPages;
                }

                minimumIndex = (currentPageNumber - 1) * PageSize + 1;
                maximumIndex = Math.Min(currentPageNumber * PageSize, _totalNumberOfItemsAvailable);
            }

            // An empty box is left empty, so the user can clear it while typing; it still counts
            // as page 1.
            if (!string.IsNullOrEmpty(CurrentPageTextBox.Text))
            {
                CurrentPageTextBox.Text = currentPageNumber.ToString();
            }

            // With a single page, both buttons end up disabled.
            PreviousButton.IsEnabled = !(currentPageNumber == 1);
            NextButton.IsEnabled = !(currentPageNumber == currentTotalNumberOfPages);
            TotalNumberOfPagesTextBlock.Text = currentTotalNumberOfPages.ToString();

            DisplayingXtoYofZTextBox.Text = string.Format("Displaying {0} to {1} of {2} items", minimumIndex,
                maximumIndex, _totalNumberOfItemsAvailable);
        }

        /// <summary>
        /// Rounds up: 60 / 25 is 2 with a remainder of 10, giving 3 pages. With no items or a zero
        /// size the count is 1.
        /// </summary>
        private int GetTotalNumberOfPages()
        {
            var currentTotalNumberOfPages = 1;

            if (_totalNumberOfItemsAvailable > 0 && PageSize > 0)
            {
                currentTotalNumberOfPages = _totalNumberOfItemsAvailable / PageSize;

                if ((_totalNumberOfItemsAvailable % PageSize) != 0)
                {
                    currentTotalNumberOfPages++;
                }
            }

            return currentTotalNumberOfPages;
        }

        /// <summary>
        /// Empty text or "0" count as page 1; any other text is parsed as an integer.
        /// </summary>
        private int GetCurrentPageNumber()
        {
            var currentPageNumber = 1;

            if (CurrentPageTextBox != null && !string.IsNullOrEmpty(CurrentPageTextBox.Text) && Convert.ToInt32(CurrentPageTextBox.Text) != 0)
            {
                currentPageNumber = Convert.ToInt32(CurrentPageTextBox.Text);
            }

            return currentPageNumber;
        }

        private void RaisePageChangingEvent()
        {
            // Switches the wording to "Requesting" so the user sees that new data is pending; the
            // next Update restores "Displaying".
            DisplayingXtoYofZTextBox.Text = DisplayingXtoYofZTextBox.Text.Replace("Displaying", "Requesting");
            PageChanging?.Invoke(this, new EventArgs());
        }

        private void RaisePageRequestEvent(int pageNumber)
        {
            _requestedPageNumber = pageNumber;
            PageRequested?.Invoke(this, new GenericEventArgs<int>(pageNumber));
        }
    }
}

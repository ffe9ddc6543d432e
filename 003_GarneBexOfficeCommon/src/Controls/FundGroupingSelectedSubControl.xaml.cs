/*
 * A WPF user control that shows fund code/subcode combinations in a paged grid and tracks which
 * ones the user has checked. Load wires up the pager, the key-press service and the grid events,
 * and lays out the columns for the filter type. It then hands the combinations to
 * SetCombinationCollection, which copies them into ItemResults and shows the current page.
 * LoadCurrentPage cuts ItemResults down to the pager's current page and flags combinations whose
 * key appears in SelectedCodeSubcodes. Checkbox clicks bring SelectedCodeSubcodes in line with
 * each combination's IsSelected flag and raise OnItemsSelected. ShowSub picks whether SubcodeKey
 * or CodeKey is the identity used for matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.Events;
using GarneBex.OfficeCommon.Services;
using GarneBex.BusinessObjects.TrialBalance;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class FundGroupingSelectedSubControl
    {
        #region Constants

        private const string NoSubcodeString = "No Subcode";
        #endregion

        #region Properties
        /// <summary>
        /// When true, combinations are matched and reported by SubcodeKey, otherwise by CodeKey.
        /// ShowGridColumns also reads it, and only once, during Load.
        /// </summary>
        public bool ShowSub { get; set; }

        /// <summary>
        /// The selection list is shared with the caller, and this control adds and removes entries
        /// in it. When it is null, clicks neither record selections nor mark rows as selected when
        /// a page loads.
        /// </summary>
        public List<FundSelected> SelectedCodeSubcodes { get; set; }

        /// <summary>
        /// Set by each checkbox click: true if any combination in _combinations has IsSelected,
        /// otherwise false.
        /// </summary>
        public bool IsChecked { get; private set; }

        public FundFilterType FundFilterType { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// The full result list that the pager pages over. Each page is a GetRange slice of it.
        /// </summary>
        public readonly List<FundCodeSubcodeCombination> ItemResults = new List<FundCodeSubcodeCombination>();
        private readonly List<FundCodeSubcodeCombination> _codeSubcodeCombos = new List<FundCodeSubcodeCombination>();
        /// <summary>
        /// Holds the same list instance passed to Load, not a copy. CheckBox_Click and
        /// ResetSelection walk every entry in it, not just the visible page.
        /// </summary>
        private List<FundCodeSubcodeCombination> _combinations = new List<FundCodeSubcodeCombination>();
        private bool _checkSearchFilter;
        private KeyPressService _keyPressService;
        private List<FundCodeSubcodeCombination> _pageItems;
        
        #endregion

         #region EventHandlers        
        public event EventHandler<GenericEventArgs<List<FundSelected>>> OnItemsSelected;
        #endregion

        #region Construction
        public FundGroupingSelectedSubControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Private methods

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeControl();
        }

        /// <summary>
        /// Must run after FundFilterType and ShowSub are set, because the column layout is fixed
        /// here from their values.
        /// </summary>
        public void Load(List<FundCodeSubcodeCombination> fundCodeSubcodeCombinations)
        {
            _keyPressService = new KeyPressService();
            _keyPressService.IntervalReached += KeyPressService_IntervalReached;

            DataPager.IsEnabled = false;

            // The only page size offered to the pager is 12 rows.
            DataPager.PageSizeCollection.Clear();
            DataPager.PageSizeCollection.Add(new ComboBoxItem { Content = 12 });
            DataPager.PageChanging += DataPager_PageChanging;
            DataPager.PageRequested += DataPager_PageRequested;
            // Sets the pager's key-press interval to 300 milliseconds.
            DataPager.OverrideKeyPressInterval(new System.TimeSpan(0, 0, 0, 0, 300));

            GridResults.SizeChanged += GridResults_SizeChanged;

            TextBlockHeader.Text = "Funds";

            ShowGridColumns();
            PopulateFundCodeSubcodeCombinationsForFunds(fundCodeSubcodeCombinations);
        }

        private void GridResults_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Pins the grid's explicit size to whatever size it was just rendered at.
            GridResults.Width = GridResults.ActualWidth;
            GridResults.Height = GridResults.ActualHeight;
        }

        private void KeyPressService_IntervalReached(object sender, System.EventArgs e)
        {
            // Once the key-press interval elapses, the pager is reset and the page is rebuilt from
            // ItemResults.
            DataPager.Reset();
            LoadCurrentPage();
        }

        private void DataPager_PageChanging(object sender, System.EventArgs e)
        {
            // Clears the grid selection before the page switches, so selected rows from the old
            // page are not carried over.
            GridResults.SelectedItems.Clear();
        }

        private void DataPager_PageRequested(object sender, GenericEventArgs<int> e)
        {
            // Unbinds the grid first, so that LoadCurrentPage rebinds it to a newly built page
            // list.
            GridResults.ItemsSource = null;
            LoadCurrentPage();
        }

        /// <summary>
        /// Builds the reported list from every combination that has IsSelected set, across all
        /// pages. It also syncs each combination, selected or not, into SelectedCodeSubcodes.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            IsChecked = false;
            var codeSubcodeNotSelected = new List<FundSelected>();

            foreach (var item in _combinations)
            {
                if (item.IsSelected)
                {
                    IsChecked = true;

                    if (ShowSub)
                    {
                        codeSubcodeNotSelected.Add(new FundSelected{
                            Id = item.SubcodeKey,
                            CodeText = item.CodeText,
                            SubcodeText = item.SubcodeText,
                        });
                    }
                    else
                    {
                        codeSubcodeNotSelected.Add(new FundSelected
                        {
                            Id = item.CodeKey,
                            CodeText = item.CodeText,
                            SubcodeText = item.SubcodeText,
                        });
                    }
                }

                EvaluateSelectedCodesSubcodes(item);
            }

            // Copies the handler into a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invoke.
            var handler = OnItemsSelected;

            if (handler != null)
            {
                handler(this, new GenericEventArgs<List<FundSelected>>(codeSubcodeNotSelected));
            }
        }

        /// <summary>
        /// Copies the entries into the control's own lists. A later Add or Remove on the caller's
        /// list therefore does not change what is paged until this method is called again.
        /// </summary>
        public void SetCombinationCollection(List<FundCodeSubcodeCombination> combinations)
        {
            _codeSubcodeCombos.Clear();
            _codeSubcodeCombos.AddRange(combinations);
            ItemResults.Clear();
            ItemResults.AddRange(combinations);
            
            LoadCurrentPage();            
        }

        /// <summary>
        /// Clears every IsSelected flag and empties the shared list before reloading. Doing it in
        /// this order stops LoadCurrentPage from re-marking items from stale entries.
        /// </summary>
        public void ResetSelection()
        {
            foreach (var item in _combinations)
            {
                item.IsSelected = false;
            }

            if (SelectedCodeSubcodes != null)
            {
                SelectedCodeSubcodes.Clear();
            }

            LoadCurrentPage();
        }

        #endregion

        #region Private Methods
        private void InitializeControl()
        {

        }

        /// <summary>
        /// Brings one combination in line with SelectedCodeSubcodes. For example, with ShowSub
        /// false, a selected item with CodeKey 5 is added if no entry has Id 5. An unselected item
        /// with CodeKey 5 removes the first entry with Id 5, and any duplicates stay.
        /// </summary>
        private void EvaluateSelectedCodesSubcodes(FundCodeSubcodeCombination item)
        {
            var selected = false;

            if (SelectedCodeSubcodes != null)
            {
                if (ShowSub)
                {
                    selected = SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.Id == item.SubcodeKey);
                }
                else
                {
                    selected = SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.Id == item.CodeKey);
                }
            }

            if (item.IsSelected)
            {
                // The null check is needed here because selected is false whenever the list is
                // null.
                if (!selected && SelectedCodeSubcodes != null)
                {
                    if (ShowSub)
                    {
                        SelectedCodeSubcodes.Add(new FundSelected{
                            Id = item.SubcodeKey,
                            CodeText = item.CodeText,
                            SubcodeText = item.SubcodeText,
                        });
                    }
                    else
                    {
                        SelectedCodeSubcodes.Add(new FundSelected
                        {
                            Id = item.CodeKey,
                            CodeText = item.CodeText,
                            SubcodeText = item.SubcodeText,
                        });
                    }
                }
            }
            else
            {
                // selected can only be true when SelectedCodeSubcodes is non-null, so the lookup
                // below cannot hit a null list.
                if (selected)
                {
                    FundSelected fundSelected = null;

                    if (ShowSub)
                    {
                        fundSelected = SelectedCodeSubcodes.FirstOrDefault(selectedcodeSubcode => selectedcodeSubcode.Id == item.SubcodeKey);
                    }
                    else
                    {
                        fundSelected = SelectedCodeSubcodes.FirstOrDefault(selectedcodeSubcode => selectedcodeSubcode.Id == item.CodeKey);
                    }

                    if (fundSelected != null)
                    {
                        SelectedCodeSubcodes.Remove(fundSelected);
                    }
                }
            }
        }

        /// <summary>
        /// An empty input leaves _combinations empty and returns before SetCombinationCollection.
        /// ItemResults then keeps its earlier contents, and no page is loaded.
        /// </summary>
        private void PopulateFundCodeSubcodeCombinationsForFunds(List<FundCodeSubcodeCombination> fundCodeSubcodeCombinations)
        {
            _combinations = new List<FundCodeSubcodeCombination>();

            if (fundCodeSubcodeCombinations.Count == 0)
            {
                return;
            }

            _combinations = fundCodeSubcodeCombinations;

            SetCombinationCollection(_combinations);
        }

        

        private void LoadCurrentPage()
        {
            if (ItemResults.Count > 0)
            {
                // Tells the pager the current page and the total count before the slice is taken,
                // so the page range it uses is up to date.
                DataPager.SetLatestResults(DataPager.CurrentPageNumber, ItemResults.Count);

                // Converts the 1-based start to an index. For example, with a page size of 12,
                // page 3 and 30 items, start is 24 and end is 30, so GetRange(24, 6) returns the
                // last six items.
                var start = GetPageStart() - 1;
                var end = GetPageEnd();

                _pageItems = ItemResults.GetRange(start, end - start);

                if (SelectedCodeSubcodes != null)
                {
                    if (SelectedCodeSubcodes.Count > 0)
                    {
                        // Scans all of ItemResults, not just the page. It only ever sets
                        // IsSelected to true, so entries missing from SelectedCodeSubcodes are
                        // never cleared here.
                        foreach (var combo in ItemResults)
                        {
                            var codeSubcode = ShowSub ? SelectedCodeSubcodes.FirstOrDefault(cs => cs.Id == combo.SubcodeKey) : SelectedCodeSubcodes.FirstOrDefault(cs => cs.Id == combo.CodeKey);

                            if (codeSubcode != null)
                            {
                                combo.IsSelected = true;
                            }
                        }
                    }                   
                }

                GridResults.ItemsSource = _pageItems;
            }
            else
            {
                // With no items the pager is told page 1 of zero results, and the grid's
                // ItemsSource is cleared.
                DataPager.SetLatestResults(1, ItemResults.Count);
                GridResults.ItemsSource = null;
            }
        }

        /// <summary>
        /// Returns the 1-based position of the first item on the current page: 1 for page 1, 13 for
        /// page 2 with a page size of 12.
        /// </summary>
        private int GetPageStart()
        {
            return DataPager.PageSize * (DataPager.CurrentPageNumber - 1) + 1;
        }

        /// <summary>
        /// Returns the 1-based position of the last item on the page, capped at the item count so a
        /// short final page does not run past the end.
        /// </summary>
        private int GetPageEnd()
        {
            return System.Math.Min(GetPageStart() - 1 + DataPager.PageSize, ItemResults.Count);
        }

        /// <summary>
        /// Columns are matched by their header text. A column renamed to "Category" no longer
        /// matches any later check in the same pass.
        /// </summary>
        private void ShowGridColumns()
        {
            foreach (DataGridColumn item in GridResults.Columns)
            {
                if (item.Header != null)
                {
                    // FundCategory leaves a single 515-pixel Category column and hides both
                    // description columns and the Sub Fund column.
                    if (FundFilterType == FundFilterType.FundCategory)
                    {
                        if (item.Header.ToString() == "Fund")
                        {
                            item.Header = "Category";
                            item.Width = new DataGridLength(515, DataGridLengthUnitType.Pixel);
                        }

                        if (item.Header.ToString() == "Fund Description")
                        {
                            item.Visibility = Visibility.Collapsed;
                        }

                        if (item.Header.ToString() == "Sub Fund")
                        {
                            item.Visibility = Visibility.Collapsed;
                        }

                        if (item.Header.ToString() == "Sub Fund Description")
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (FundFilterType == FundFilterType.FundType)
                    {
                        // FundType relabels Fund and Sub Fund as Category and Type, sets each to
                        // 300 pixels, and hides both description columns.
                        if (item.Header.ToString() == "Fund")
                        {
                            item.Header = "Category";
                            item.Width = new DataGridLength(300, DataGridLengthUnitType.Pixel);
                        }

                        if (item.Header.ToString() == "Fund Description")
                        {
                            item.Visibility = Visibility.Collapsed;
                        }

                        if (item.Header.ToString() == "Sub Fund")
                        {
                            item.Header = "Type";
                            item.Width = new DataGridLength(300, DataGridLengthUnitType.Pixel);
                        }

                        if (item.Header.ToString() == "Sub Fund Description")
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (FundFilterType == FundFilterType.FundCodeSubcode && ShowSub == false)
                    {
                        // Code-only mode widens Fund Description to 515 pixels and hides both
                        // sub-fund columns. When ShowSub is true, the columns are left as they
                        // are.
                        if (item.Header.ToString() == "Fund Description")
                        {
                            item.Width = new DataGridLength(515, DataGridLengthUnitType.Pixel);
                        }

                        if (item.Header.ToString() == "Sub Fund")
                        {
                            item.Visibility = Visibility.Collapsed;
                        }

                        if (item.Header.ToString() == "Sub Fund Description")
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        #endregion
    }
}

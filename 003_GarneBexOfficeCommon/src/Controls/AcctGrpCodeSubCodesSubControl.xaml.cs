#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.OfficeCommon.Services;

#endregion

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    ///   Provides the functionality for a data collection form used when creating or editing 
    ///   reports of balance type found on an Account Grouping Schedule.
    /// </summary>
    public partial class AcctGrpCodeSubCodesSubControl
    {
        #region Constant Fields

        /// <summary>
        ///   Denotes text used for a code and subcode combinations that have no actual subcode.
        /// </summary>
        private const string NoSubcodeString = "No Subcode";

        #endregion Constant Fields

        #region Instance Fields

        private readonly ObservableCollection<CodeSubcodeCombination> _combinations =
            new ObservableCollection<CodeSubcodeCombination>();

        private readonly List<CodeSubcodeCombination> _codeSubcodeCombos = new List<CodeSubcodeCombination>();

        /// <summary>
        ///   All current search result matches.
        /// </summary>
        public readonly List<CodeSubcodeCombination> ItemResults = new List<CodeSubcodeCombination>();

        /// <summary>
        ///   The service used to act on a key pressed event in the UI.
        /// </summary>
        private KeyPressService _keyPressService;

        /// <summary>
        ///   The current page's collection of items obtained from search results repository.
        /// </summary>
        private List<CodeSubcodeCombination> _pageItems;

        #endregion Instance Fields

        #region Properties

        /// <summary>
        ///   Data provider for loading grouping schedules.
        /// </summary>
        public OfficeDataProvider DataProvider { get; set; }

        /// <summary>
        ///   The key of the grouping schedule to which the selected code and subcode combination belongs.
        /// </summary>
        public int GroupingScheduleKey { get; set; }

        /// <summary>
        ///   The name of the grouping schedule to which the selected code and subcode combination belongs.
        /// </summary>
        public string GrpScheduleName { get; set; }

        /// <summary>
        ///   This is the code subcode combination selected
        /// </summary>
        public GroupingCodeSubcode SelectedCodeSubcode { get; set; }

        /// <summary>
        ///   Gets or sets the report format of this editor
        /// </summary>
        public GrpSchedRptFormat ReportFormat { get; set; }

        /// <summary>
        ///   Gets or sets the current options for this editor
        /// </summary>
        public GrpSchedReportOptions CurrentOptions { get; set; }

        /// <summary>
        ///   Determines if the reset button has been clicked on the code sub code editor
        /// </summary>
        public bool Reset { get; set; }

        /// <summary>
        ///   Determines whether the code checkbox is checked in order to display the validation message 
        /// </summary>
        public bool IsChecked { get; private set; }

        #endregion Properties

        #region Delegates and Events

        /// <summary>
        ///   Event that is raised when a selection is made in the control.
        /// </summary>
        public event EventHandler<GenericEventArgs<List<CodeSubcodeCombination>>> OnItemsSelected;

        #endregion Delegates and Events

        /// <summary>
        ///   Initializes a new instance of the AcctGrpCodeSubCodesSubControl class.
        /// </summary>
        public AcctGrpCodeSubCodesSubControl()
        {
            InitializeComponent();
            Reset = false;
        }

        #region Methods

        /// <summary>
        ///   Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">
        ///   The source of the event.
        /// </param>
        /// <param name="e">
        ///   The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.
        /// </param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitilizeControl();
        }

        /// <summary>
        ///   Handles the grouping schedules once they have been loaded.
        /// </summary>
        /// <param name="e">
        ///   The loaded grouping schedules.
        /// </param>
        private void GroupingSchedulesLoaded(IEnumerable<GroupingSchedule> e)
        {
            PopulateCodeSubcodeCombinationsForGroupingSchedule(new List<GroupingSchedule>(e));
        }

        /// <summary>
        ///   Handles the SizeChanged event of the _gridResults control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.Windows.SizeChangedEventArgs" /> instance containing the event data. </param>
        private void _gridResults_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fixing the grid's size to its measured size stops the grid from resizing itself when
            // a page with different row heights is bound. This handler is attached to the pager's
            // SizeChanged event.
            GridResults.Width = GridResults.ActualWidth;
            GridResults.Height = GridResults.ActualHeight;
        }

        /// <summary>
        ///   Handles the IntervalReached event of the _keyPressService control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void _keyPressService_IntervalReached(object sender, EventArgs e)
        {
            // When the key-press interval is reached, the pager returns to its first page before
            // the page is reloaded.
            DataPager.Reset();
            LoadCurrentPage();
        }

        /// <summary>
        ///   Handles the PageChanging event using the _dataPager control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void _dataPager_PageChanging(object sender, EventArgs e)
        {
            // Row highlighting is cleared before the page changes, so nothing stays highlighted
            // from the page being left. The checkbox selection is not affected.
            GridResults.SelectedItems.Clear();
        }

        /// <summary>
        ///   Handles the PageRequested event of the _dataPager control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="GarneBex.BusinessObjects.Events.GenericEventArgs{Int32}" /> instance containing the event data. </param>
        private void _dataPager_PageRequested(object sender, GenericEventArgs<int> e)
        {
            // The grid is detached before rebinding so it is rebuilt from the new page list.
            GridResults.ItemsSource = null;

            LoadCurrentPage();
        }

        /// <summary>
        ///   Handles the Click event of the CheckBox control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data. </param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // This recomputes the selection from every combination on all pages, not just the
            // clicked one. The options list is therefore reconciled with the whole grid, and
            // IsChecked is true when at least one row is selected.
            IsChecked = false;

            var selectedCombinations = new List<CodeSubcodeCombination>();

            // iterate through the combinations setting selected codesubcodes on the options
            foreach (var combination in _combinations)
            {
                if (combination.IsSelected)
                {
                    IsChecked = true;
                    selectedCombinations.Add(combination);
                }
                EvaluateSelectedCodesSubcodes(combination);
            }
            // The handler is copied to a local first, so a subscriber detaching between the null
            // check and the call cannot cause a null call.
            EventHandler<GenericEventArgs<List<CodeSubcodeCombination>>> e1 = OnItemsSelected;
            if (e1 != null)
            {
                e1(this, new GenericEventArgs<List<CodeSubcodeCombination>>(selectedCombinations));
            }
        }

        /// <summary>
        ///   Figures out whether the current combination object should be added or removed
        ///   to the list of code subcode combinations on the current code subcode editor options
        /// </summary>
        /// <param name="item">
        ///   the current selecterd code subcode combination
        /// </param>
        private void EvaluateSelectedCodesSubcodes(CodeSubcodeCombination item)
        {
            bool isCodePresent = false;
            switch (ReportFormat)
            {
                case GrpSchedRptFormat.CodeSummary:
                case GrpSchedRptFormat.CodeAcctDetail:
                    // In code-only formats a saved entry with the same code key counts as present
                    // whatever its subcode. In code-and-subcode formats the code and subcode keys
                    // must both match. Any other format leaves isCodePresent false, so nothing is
                    // removed, and a checked row is added again on every pass.
                    isCodePresent = CurrentOptions.SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.CodeKey == item.CodeKey);
                    break;
                case GrpSchedRptFormat.SubcodeSummary:
                case GrpSchedRptFormat.SubcodeAcctDetail:
                    isCodePresent = CurrentOptions.SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.CodeKey == item.CodeKey && selectedcodeSubcode.SubcodeKey == item.SubcodeKey);
                    break;
            }
            // Selected rows are added only when they are missing, so repeated clicks never create
            // duplicates. Unselected rows remove only the first match, which is enough while adds
            // stay unique.
            if (item.IsSelected)
            {
                if (!isCodePresent)
                {
                    CurrentOptions.SelectedCodeSubcodes.Add(new GroupingCodeSubcode
                        {
                            CodeText = item.CodeText,
                            CodeKey = item.CodeKey,
                            SubcodeText = item.SubcodeText,
                            SubcodeKey = item.SubcodeKey
                        });
                }
            }
            else
            if (isCodePresent)
            {
                GroupingCodeSubcode codeToRemove = null;
                switch (ReportFormat)
                {
                    case GrpSchedRptFormat.CodeSummary:
                    case GrpSchedRptFormat.CodeAcctDetail:
                        codeToRemove = CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(selectedcodeSubcode => selectedcodeSubcode.CodeKey == item.CodeKey);
                        break;
                    case GrpSchedRptFormat.SubcodeSummary:
                    case GrpSchedRptFormat.SubcodeAcctDetail:
                        codeToRemove = CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(selectedcodeSubcode => selectedcodeSubcode.CodeKey == item.CodeKey && selectedcodeSubcode.SubcodeKey == item.SubcodeKey);
                        break;
                }
                if (codeToRemove != null)
                {
                    CurrentOptions.SelectedCodeSubcodes.Remove(codeToRemove);
                }
            }
        }

        /// <summary>
        ///   Sets the entire collection of code-subcode combinations on the control
        ///   when first initiating the user control.
        /// </summary>
        /// <param name="combinations">
        ///   The observable collection containing the
        ///   code/subcode combinations obtained from a
        ///   single grouping schedule.
        /// </param>
        public void SetCombinationCollection(ObservableCollection<CodeSubcodeCombination> combinations)
        {
            // Both lists get the same snapshot. Paging reads ItemResults, so changes made to the
            // source collection later are not seen until this runs again.
            _codeSubcodeCombos.Clear();
            _codeSubcodeCombos.AddRange(combinations);

            ItemResults.Clear();
            ItemResults.AddRange(combinations);

            LoadCurrentPage();
        }

        /// <summary>
        /// Clears all selected code/subcode combinations on resetting an 
        /// editor
        /// </summary>
        public void ResetSelection()
        {
            // Unticking the rows does not touch CurrentOptions.SelectedCodeSubcodes. Setting Reset
            // stops LoadCurrentPage from re-selecting rows from that list, and Reset is never set
            // back to false in this file.
            foreach (var item in _combinations)
            {
                item.IsSelected = false;
            }
            Reset = true;
            LoadCurrentPage();
        }

        /// <summary>
        ///   Called upon initilizing the control.
        /// </summary>
        private void InitilizeControl()
        {
        }

        /// <summary>
        ///   Loads code subcode combinations into the form for a particular grouping schedule.
        /// </summary>
        public void LoadCodesSubcodes()
        {
            // Each call creates a new service and adds the pager handlers again, so calling this
            // more than once makes every page event run more than once.
            _keyPressService = new KeyPressService();
            _keyPressService.IntervalReached += _keyPressService_IntervalReached;

            DataPager.IsEnabled = false;
            DataPager.PageSizeCollection.Clear();
            // The only page size offered is 12.
            DataPager.PageSizeCollection.Add(new ComboBoxItem { Content = 12 });
            DataPager.PageChanging += _dataPager_PageChanging;
            DataPager.PageRequested += _dataPager_PageRequested;
            // 300 milliseconds.
            DataPager.OverrideKeyPressInterval(new TimeSpan(0, 0, 0, 0, 300));
            DataPager.SizeChanged += _gridResults_SizeChanged;
            TextBlockHeader.Text = "Account Grouping: " + GrpScheduleName;
            ShowGridColumns();
            // The properties DataProvider, GroupingScheduleKey, ReportFormat and CurrentOptions
            // must be set before this call. The report format decides both which columns show and
            // which rows are built.
            GroupingSchedulesLoaded(DataProvider.LoadGroupingSchedule(GroupingScheduleKey));
        }

        /// <summary>
        ///   Given a list of available grouping schedules will set up the code subcode combinations
        ///   defined by the schedule into the working collection on the form.
        /// </summary>
        /// <param name="gsRecords">
        ///   The list of grouping schedule records on which
        ///   to populate the code subcode combination collection from.
        /// </param>
        private void PopulateCodeSubcodeCombinationsForGroupingSchedule(IList<GroupingSchedule> gsRecords)
        {
            _combinations.Clear();
            if (gsRecords.Count == 0)
            {
                return;
            }
            // Only the first schedule returned is used. An empty result leaves the combinations
            // cleared and skips SetCombinationCollection, so ItemResults keeps whatever it held
            // before.
            foreach (var groupingCode in gsRecords[0].Codes)
            {
                var combination = new CodeSubcodeCombination
                    {
                        CodeKey = groupingCode.GroupingCodeKey,
                        CodeDescription = groupingCode.Description,
                        CodeText = groupingCode.Code,
                        SubcodeKey = -1,
                        SubcodeDescription = " ",
                        SubcodeText = " ",
                        DisplayIndex = groupingCode.DisplayIndex
                    };

                // Code-only formats get one row per code, with a subcode key of -1 and blank
                // subcode text. Code-and-subcode formats get one row per subcode and then the
                // code's own row labelled "No Subcode". If the format is neither, no rows are
                // added.
                if (ReportFormat == GrpSchedRptFormat.CodeAcctDetail || ReportFormat == GrpSchedRptFormat.CodeSummary)
                {
                    _combinations.Add(combination);
                }
                else
                {
                    if (ReportFormat == GrpSchedRptFormat.SubcodeAcctDetail || ReportFormat == GrpSchedRptFormat.SubcodeSummary)
                    {
                        // be sure to look at subcodes for a given code to build all possible combinations
                        foreach (var groupingSubcode in groupingCode.Subcodes)
                        {
                            var combinationCopy = new CodeSubcodeCombination
                                {
                                    CodeKey = groupingCode.GroupingCodeKey,
                                    CodeDescription = groupingCode.Description,
                                    CodeText = groupingCode.Code,
                                    SubcodeKey = groupingSubcode.GroupingSubcodeKey,
                                    SubcodeDescription = groupingSubcode.Description,
                                    SubcodeText = groupingSubcode.Code,
                                    SubcodeDisplayIndex = groupingSubcode.DisplayIndex
                                };
                            _combinations.Add(combinationCopy);
                        }
                        // The "No Subcode" row keeps SubcodeKey -1, which is how it is told apart
                        // from real subcodes when matching saved selections.
                        combination.SubcodeText = NoSubcodeString;
                        _combinations.Add(combination);
                    }
                }
            }
            // Passing _combinations copies it into the working lists. SetCombinationCollection
            // clears its own lists before copying, so the argument is never the list being
            // cleared.
            SetCombinationCollection(_combinations);
        }

        /// <summary>
        ///   Binds the items of the current page into the results grid.
        /// </summary>
        private void LoadCurrentPage()
        {
            // Paging and selection restore run only when there are results; an empty schedule just
            // tells the pager there are zero items and leaves the grid's current ItemsSource as it
            // is.
            if (ItemResults.Count > 0)
            {
                DataPager.SetLatestResults(DataPager.CurrentPageNumber, ItemResults.Count);

                // GetPageStart is 1-based, so subtract one to get the list index. With a page size
                // of 12 on page 2 of 30 items, the range is index 12 with count 12; on page 3 it
                // is index 24 with count 6, because GetPageEnd clamps to the item count.
                var firstIndex = GetPageStart() - 1;
                var lastIndex = GetPageEnd();
                _pageItems = ItemResults.GetRange(firstIndex, lastIndex - firstIndex);

                // When rebinding check to see that we over-ride the bindings of the Check
                // Such that we don't loose our selection
                if (!Reset && CurrentOptions.SelectedCodeSubcodes != null && CurrentOptions.SelectedCodeSubcodes.Count > 0)
                {
                    foreach (var combo in ItemResults)
                    {
                        // Code-only reports match on the code key alone. Code-and-subcode reports
                        // also match the subcode key, which is -1 for a code's "No Subcode" row.
                        GroupingCodeSubcode code = IsCodeReport() ?
                              CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(cs => cs.CodeKey == combo.CodeKey) :
                              CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(cs => cs.CodeKey == combo.CodeKey && cs.SubcodeKey == combo.SubcodeKey);
                        if (code != null)
                        {
                            if (CurrentOptions.ReportFormat == GrpSchedRptFormat.SubcodeAcctDetail || CurrentOptions.ReportFormat == GrpSchedRptFormat.SubcodeSummary)
                            {
                                // Selection here also depends on the subcode text of the saved
                                // entry matching the row's text, so a key match with different
                                // text leaves the row unchecked.
                                combo.IsSelected = SameSubcodeText(code.SubcodeText, combo.SubcodeText);
                            }
                            else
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
                DataPager.SetLatestResults(1, ItemResults.Count);
            }
        }

        /// <summary>
        ///   Determine if is the code report type
        /// </summary>
        /// <returns></returns>
        private bool IsCodeReport()
        {
            return CurrentOptions.ReportFormat == GrpSchedRptFormat.CodeSummary || CurrentOptions.ReportFormat == GrpSchedRptFormat.CodeAcctDetail;
        }

        /// <summary>
        ///   Determine if Subcode texts are the same
        /// </summary>
        /// <param name="subcode1"></param>
        /// <param name="subcode2"></param>
        /// <returns></returns>
        private bool SameSubcodeText(string subcode1, string subcode2)
        {
            string subcodeText1 = subcode1.Trim();
            string subcodeText2 = subcode2.Trim();
            // Text that is blank after trimming counts as equal to other blank text. A null
            // argument throws at Trim, so both texts must be non-null.
            return (subcodeText1 == subcodeText2) || (string.IsNullOrEmpty(subcodeText1) && string.IsNullOrEmpty(subcodeText2));
        }

        /// <summary>
        ///   Gets the page start.
        /// </summary>
        /// <returns> </returns>
        private int GetPageStart()
        {
            return DataPager.PageSize * (DataPager.CurrentPageNumber - 1) + 1;
        }

        /// <summary>
        ///   Gets the page end.
        /// </summary>
        /// <returns> </returns>
        private int GetPageEnd()
        {
            return Math.Min(GetPageStart() - 1 + DataPager.PageSize, ItemResults.Count);
        }

        /// <summary>
        ///   Shows the columns that are appropriate for the current viewer format
        /// </summary>
        private void ShowGridColumns()
        {
            if (ReportFormat == GrpSchedRptFormat.CodeAcctDetail || ReportFormat == GrpSchedRptFormat.CodeSummary)
            {
                foreach (var column in GridResults.Columns)
                {
                    if (column.Header != null)
                    {
                        // Columns are found by their header text, so changing a header in the XAML
                        // means changing it here too.
                        if (column.Header.ToString() == "Subcode" || column.Header.ToString() == "Subcode Description")
                        {
                            column.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        #endregion Methods
    }
}

/*
 * Shows an engagement binder's tax codes as selectable code/subcode rows in a grid paged twelve at
 * a time, and keeps checked rows in step with CurrentOptions.SelectedCodeSubcodes. A caller sets
 * DataProvider, CurrentBinder, ReportFormat and CurrentOptions, then calls LoadCodesSubcodes. That
 * method wires the pager, fetches the codes, hides subcode columns for code-level formats and
 * builds the row list. Rows flow from _combinations into ItemResults, and LoadCurrentPage slices
 * ItemResults into the visible page while re-marking rows already stored in the options. Checkbox
 * clicks add or remove rows in the options and report the whole selection through OnItemsSelected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class TaxCodeSubCodesSubControl : UserControl
    {
        /// <summary>
        /// Source of the tax codes; LoadCodesSubcodes dereferences it, so it must be set before
        /// that call.
        /// </summary>
        public OfficeDataProvider DataProvider { get; set; }

        /// <summary>
        /// Supplies the vendor, entity type and binder key for the tax code query;
        /// LoadCodesSubcodes needs it set first.
        /// </summary>
        public EngagementBinder CurrentBinder { get; set; }

        public TaxCode SelectedCodeSubcode { get; set; }

        /// <summary>
        /// Decides which rows are built, which columns are shown and how selections match: code
        /// formats compare CodeKey only, subcode formats compare CodeKey and SubcodeKey.
        /// </summary>
        public TaxCodeRptFormat ReportFormat { get; set; }

        /// <summary>
        /// Holds the selection list that clicks update and that LoadCurrentPage reads back to
        /// re-check rows.
        /// </summary>
        public TaxCodeReportOptions CurrentOptions { get; set; }

        /// <summary>
        /// Raised with every selected row across all pages after a checkbox click, and after a page
        /// load that restored at least one selection.
        /// </summary>
        public event EventHandler<GenericEventArgs<List<CodeSubcodeCombination>>> OnItemsSelected;

        /// <summary>
        /// Every built row for the current format; checkbox handling and ResetSelection walk this
        /// list, not just the visible page.
        /// </summary>
        private readonly ObservableCollection<CodeSubcodeCombination> _combinations = new ObservableCollection<CodeSubcodeCombination>();

        private readonly List<CodeSubcodeCombination> _codeSubcodeCombos = new List<CodeSubcodeCombination>();

        /// <summary>
        /// The list that paging reads from; SetCombinationCollection replaces its contents.
        /// </summary>
        public readonly List<CodeSubcodeCombination> ItemResults = new List<CodeSubcodeCombination>();

        private KeyPressService _keyPressService;

        /// <summary>
        /// The slice of ItemResults currently bound to the grid.
        /// </summary>
        private List<CodeSubcodeCombination> _pageItems;

        /// <summary>
        /// True when the last checkbox click left at least one row selected.
        /// </summary>
        public bool IsChecked { get; private set; }

        /// <summary>
        /// While true, LoadCurrentPage skips restoring selections from CurrentOptions; the
        /// constructor starts it false and ResetSelection sets it true.
        /// </summary>
        public bool Reset { get; set; }

        public TaxCodeSubCodesSubControl()
        {
            InitializeComponent();
            Reset = false;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeControl();
        }

        private void OnTaxCodesLoaded(ObservableCollection<TaxCode> e)
        {
            // A null result becomes an empty collection, so PopulateCodeSubcodeCombinations can
            // test Count instead of null.
            PopulateCodeSubcodeCombinations(e != null ? new Collection<TaxCode>(e) : new Collection<TaxCode>());
        }

        private void GridResults_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Pins the grid's explicit size to its rendered size each time that size changes.
            GridResults.Width = GridResults.ActualWidth;
            GridResults.Height = GridResults.ActualHeight;
        }

        /// <summary>
        /// Reloads the page when the key press service reports its interval; the pager is reset
        /// first so LoadCurrentPage reads the page number after the reset.
        /// </summary>
        private void KeyPressService_IntervalReached(object sender, EventArgs e)

        {
            DataPager.Reset();
            LoadCurrentPage();
        }

        private void DataPager_PageChanging(object sender, EventArgs e)
        {
            // Clearing the grid's selection before the page switches keeps rows from the old page
            // from staying selected in the grid; the rows' IsSelected flags are untouched.
            GridResults.SelectedItems.Clear();
        }

        private void DataPager_PageRequested(object sender, GenericEventArgs<int> e)
        {
            // Detaching the old source first makes the grid rebind when LoadCurrentPage assigns
            // the new slice.
            GridResults.ItemsSource = null;
            LoadCurrentPage();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked and the selected list are rebuilt on each click by scanning every row, so
            // unchecking the last row leaves IsChecked false and raises the event with an empty
            // list.
            IsChecked = false;
            List<CodeSubcodeCombination> selectedItems = new List<CodeSubcodeCombination>();
            foreach (CodeSubcodeCombination item in _combinations)
            {
                if (item.IsSelected)
                {
                    IsChecked = true;
                    selectedItems.Add(item);
                }
                // Every row, checked or not, is synced, so unchecked rows are removed from
                // CurrentOptions as well as checked ones added.
                EvaluateSelectedCodesSubcodes(item);
            }

            RaiseItemSelectedEvent(selectedItems);
        }

        /// <summary>
        /// Copies the given rows into both internal lists, so later changes to the passed
        /// collection do not alter paging, then shows whatever page the pager is on.
        /// </summary>
        public void SetCombinationCollection(ObservableCollection<CodeSubcodeCombination> combinations)
        {
            _codeSubcodeCombos.Clear();
            _codeSubcodeCombos.AddRange(combinations);

            ItemResults.Clear();
            ItemResults.AddRange(combinations);

            LoadCurrentPage();
        }

        /// <summary>
        /// Unchecks every row and sets Reset so following page loads do not re-check rows from
        /// CurrentOptions.
        /// </summary>
        public void ResetSelection()
        {
            foreach (CodeSubcodeCombination item in _combinations)
            {
                item.IsSelected = false;
            }

            Reset = true;
            LoadCurrentPage();
        }

        private void InitializeControl()
        {
        }

        /// <summary>
        /// Adds a checked row to CurrentOptions.SelectedCodeSubcodes if no matching entry exists,
        /// and removes the first matching entry when the row is unchecked.
        /// </summary>
        private void EvaluateSelectedCodesSubcodes(CodeSubcodeCombination item)
        {
            bool alreadySelected = false;

            // For a format outside the four handled here, alreadySelected stays false: a checked
            // row is always added and an unchecked one is never removed.
            switch (ReportFormat)
            {
                case TaxCodeRptFormat.TaxCodeSummary:
                case TaxCodeRptFormat.TaxCodeAcctDetail:
                    // At code level any stored entry with the same CodeKey counts as a match,
                    // whatever its SubcodeKey.
                    alreadySelected =
                        CurrentOptions.SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.CodeKey == item.CodeKey);
                    break;
                case TaxCodeRptFormat.TaxSubcodeSummary:
                case TaxCodeRptFormat.TaxSubcodeAcctDetail:
                    alreadySelected =
                      CurrentOptions.SelectedCodeSubcodes.Any(
                                                              selectedcodeSubcode =>
                                                                selectedcodeSubcode.CodeKey == item.CodeKey && selectedcodeSubcode.SubcodeKey == item.SubcodeKey);
                    break;
                default:
                    break;
            }

            if (item.IsSelected)
            {
                if (!alreadySelected)
                {
                    CurrentOptions.SelectedCodeSubcodes.Add(item);
                }
            }
            else if (alreadySelected)
            {
                CodeSubcodeCombination deleteCode = null;
                switch (ReportFormat)
                {
                    case TaxCodeRptFormat.TaxCodeSummary:
                    case TaxCodeRptFormat.TaxCodeAcctDetail:
                        deleteCode =
                          CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(
                                                                             selectedcodeSubcode =>
                                                                               selectedcodeSubcode.CodeKey == item.CodeKey);
                        break;
                    case TaxCodeRptFormat.TaxSubcodeSummary:
                    case TaxCodeRptFormat.TaxSubcodeAcctDetail:
                        deleteCode =
                          CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(
                                                                             selectedcodeSubcode =>
                                                                               selectedcodeSubcode.CodeKey == item.CodeKey && selectedcodeSubcode.SubcodeKey == item.SubcodeKey);
                        break;
                    default:
                        break;
                }

                if (deleteCode != null)
                {
                    CurrentOptions.SelectedCodeSubcodes.Remove(deleteCode);
                }
            }
        }

        /// <summary>
        /// Wires the pager and grid events and fetches the codes; it uses DataProvider,
        /// CurrentBinder, ReportFormat and CurrentOptions, so all of these must be assigned before
        /// the call.
        /// </summary>
        public void LoadCodesSubcodes()
        {
            _keyPressService = new KeyPressService();
            _keyPressService.IntervalReached += KeyPressService_IntervalReached;
            DataPager.IsEnabled = false;
            DataPager.PageSizeCollection.Clear();
            // The page size list offers only 12, matching PageSize below, so no other size can be
            // picked.
            DataPager.PageSizeCollection.Add(new ComboBoxItem { Content = 12 });
            DataPager.PageChanging += DataPager_PageChanging;
            DataPager.PageRequested += DataPager_PageRequested;
            DataPager.OverrideKeyPressInterval(new TimeSpan(0, 0, 0, 0, 300));
            DataPager.PageSize = 12;

            GridResults.SizeChanged += GridResults_SizeChanged;

            var queryParams = new TaxCodeQueryParams
            {
                VendorId = Convert.ToInt32(CurrentBinder.TaxSoftwareVendor),
                EntityType = Convert.ToInt32(CurrentBinder.TaxEntityType),
                GetM3Types = false,
                TaxCodeGroupingKey = -1,
                BinderKey = Convert.ToInt32(CurrentBinder.Id)
            };

            ObservableCollection<TaxCode> codesResults = DataProvider.LoadTaxCodesByEngagement(queryParams);
            if (codesResults != null && codesResults.Count > 0)
            {
                // The header shows the description of the first returned code; with no codes the
                // header text is left as it was.
                TextBlockHeader.Text = "Entity: " + codesResults.First().Description;
            }

            ShowGridColumns();

            OnTaxCodesLoaded(codesResults);
        }

        /// <summary>
        /// Builds one row per code for code formats. For subcode formats it builds one row per
        /// subcode, ordered by DisplayIndex, followed by a code-only row labelled NoSubcodeString.
        /// For example, code 10 with subcodes at indexes 2 and 1 yields (10, index 1), (10, index
        /// 2), (10, No Subcode).
        /// </summary>
        private void PopulateCodeSubcodeCombinations(Collection<TaxCode> taxCodes)
        {
            _combinations.Clear();
            // An empty list returns before SetCombinationCollection, so ItemResults and the grid
            // keep their previous rows.
            if (taxCodes.Count == 0)
                return;

            foreach (TaxCode code in taxCodes)
            {
                // SubcodeKey -1 marks the row that stands for the code without a subcode.
                var codeOnlyCombo = new CodeSubcodeCombination
                {
                    CodeKey = code.TaxCodeKey,
                    CodeDescription = GetTaxCodeDescription(code),
                    CodeText = code.Code,
                    SubcodeKey = -1,
                    SubcodeDescription = " ",
                    SubcodeText = " "
                };

                // Formats outside these four add no rows at all.
                if (ReportFormat == TaxCodeRptFormat.TaxCodeSummary
                    || ReportFormat == TaxCodeRptFormat.TaxCodeAcctDetail)
                {
                    _combinations.Add(codeOnlyCombo);
                }
                else if (ReportFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail
                         || ReportFormat == TaxCodeRptFormat.TaxSubcodeSummary)
                {
                    var unorderedSubcodes = new List<CodeSubcodeCombination>();

                    foreach (TaxSubcode subcode in code.Subcodes)
                    {
                        var codeAndSubcodeCombo = new CodeSubcodeCombination
                        {
                            CodeKey = code.TaxCodeKey,
                            CodeDescription = GetTaxCodeDescription(code),
                            CodeText = code.Code,
                            SubcodeKey = subcode.TaxCodeSubcodeKey,
                            SubcodeDescription = subcode.Description,
                            SubcodeText = subcode.Code,
                            SubcodeDisplayIndex = subcode.DisplayIndex
                        };

                        unorderedSubcodes.Add(codeAndSubcodeCombo);
                    }

                    // Sorting happens per code, so codes keep the order the provider returned and
                    // only their subcodes are reordered.
                    var orderedSubcodes = unorderedSubcodes.AsQueryable().OrderBy(subcode => subcode.SubcodeDisplayIndex).ToList();

                    foreach (var subcode in orderedSubcodes)
                    {
                        _combinations.Add(subcode);
                    }

                    // The code-only row goes after its subcodes and is labelled so it can be
                    // picked apart from them.
                    codeOnlyCombo.SubcodeText = NoSubcodeString;
                    _combinations.Add(codeOnlyCombo);
                }
            }

            SetCombinationCollection(_combinations);
        }

        /// <summary>
        /// Prefixes the description with schedule and line when either is present: Schedule "A",
        /// Line "5", "Rent" gives "A, L5 - Rent"; with no schedule it gives "L5 - Rent"; with
        /// neither it returns "Rent" unchanged.
        /// </summary>
        private static string GetTaxCodeDescription(TaxCode code)
        {
            if (String.IsNullOrEmpty(code.Schedule) && String.IsNullOrEmpty(code.Line))
            {
                return code.Description;
            }

            var prepend = String.IsNullOrEmpty(code.Schedule)
                            ? String.Format("L{0} -", code.Line)
                            : String.Format("{0}, L{1} -", code.Schedule, code.Line);
            // The prefix is prepended only when the description does not already contain it.
            if (!code.Description.Contains(prepend))
            {
                return String.Format("{0} {1}", prepend, code.Description);
            }

            return code.Description;
        }

        private const string NoSubcodeString = "No Subcode";

        /// <summary>
        /// Slices the current page out of ItemResults and binds it, after re-marking rows already
        /// held in CurrentOptions unless Reset is set.
        /// </summary>
        private void LoadCurrentPage()
        {
            if (ItemResults.Count <= 0)
            {
                // With no rows the pager is told page 1 of zero items, and the grid's source is
                // left as it was.
                DataPager.SetLatestResults(1, ItemResults.Count);
                return;
            }

            DataPager.SetLatestResults(DataPager.CurrentPageNumber, ItemResults.Count);
            int startIndex = GetPageStart() - 1;
            int endIndex = GetPageEnd();
            // Turns the one-based page range into a zero-based GetRange: page 2 of 20 rows with
            // size 12 gives start 13 and end 20, so startIndex 12 and a count of 8.
            _pageItems = ItemResults.GetRange(startIndex, endIndex - startIndex);
            var selectedCombos = new List<CodeSubcodeCombination>();
            if (!Reset && CurrentOptions.SelectedCodeSubcodes != null && CurrentOptions.SelectedCodeSubcodes.Count > 0)
            {
                // Scans all rows, not only the page, so the raised event carries the full restored
                // selection; rows with no stored match keep their current IsSelected.
                foreach (var combo in ItemResults)
                {
                    CodeSubcodeCombination found = null;
                    if (IsCodeReport())
                    {
                        found = CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(cs => cs.CodeKey == combo.CodeKey);
                    }
                    else
                    {
                        found = CurrentOptions.SelectedCodeSubcodes.FirstOrDefault(cs => cs.CodeKey == combo.CodeKey && cs.SubcodeKey == combo.SubcodeKey);
                    }

                    if (found != null)
                    {
                        // This check reads CurrentOptions.ReportFormat, as IsCodeReport does,
                        // rather than the control's ReportFormat property.
                        if (CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail
                            || CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxSubcodeSummary)
                        {
                            combo.IsSelected = found.SubcodeKey == combo.SubcodeKey;
                        }
                        else
                        {
                            combo.IsSelected = true;
                        }

                        if (combo.IsSelected)
                        {
                            selectedCombos.Add(combo);
                        }
                    }
                }
            }

            // Nothing is raised when no row was restored, so an empty selection is announced only
            // by checkbox clicks.
            if (selectedCombos.Count > 0)
            {
                RaiseItemSelectedEvent(selectedCombos);
            }

            GridResults.ItemsSource = _pageItems;
        }

        private bool IsCodeReport()
        {
            return CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxCodeSummary
                   || CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxCodeAcctDetail;
        }

        private int GetPageStart()
        {
            // One-based index of the first row on the current page: page 3 with size 12 gives 25.
            return (DataPager.PageSize * (DataPager.CurrentPageNumber - 1)) + 1;
        }

        private int GetPageEnd()
        {
            // Last row on the page, capped at the row count: page 3 of 30 rows gives min(36, 30) =
            // 30.
            return Math.Min(GetPageStart() - 1 + DataPager.PageSize, ItemResults.Count);
        }

        /// <summary>
        /// Get rid of unnecessary columns, based on report format.
        /// </summary>
        private void ShowGridColumns()
        {
            // Only code-level formats hide columns; subcode formats leave column visibility as it
            // is.
            if (ReportFormat == TaxCodeRptFormat.TaxCodeSummary || ReportFormat == TaxCodeRptFormat.TaxCodeAcctDetail)
            {
                foreach (DataGridColumn item in GridResults.Columns)
                {
                    if (item.Header != null)
                    {
                        // Columns are matched by header text, so renaming these headers in the
                        // markup stops them from being hidden.
                        if (item.Header.ToString() == "Subcode" || item.Header.ToString() == "Subcode Description")
                        {
                            item.Visibility = Visibility.Collapsed;
                            continue;
                        }
                    }
                }
            }
        }

        private void RaiseItemSelectedEvent(List<CodeSubcodeCombination> selectedItems)
        {
            // Copying the delegate reads the subscriber list once, and ?. skips the call when
            // nobody is subscribed.
            EventHandler<GenericEventArgs<List<CodeSubcodeCombination>>> handler = OnItemsSelected;
            handler?.Invoke(this, new GenericEventArgs<List<CodeSubcodeCombination>>(selectedItems));
        }
    }
}

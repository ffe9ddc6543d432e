/*
 * Runs the options panel for a chart-of-accounts report. Load fills the grouping, sort-order and
 * balance combos from DataProvider for CurrentBinder, so both must be set first. It then binds a
 * CoaReportOptions object as DataContext and puts it into edit mode. ReportOptions is the shared
 * state that the checkbox, combo, filter and division handlers read and write, and Options is the
 * same object seen as the base ReportOptions type. OK and Cancel are only passed on to the host as
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    ///     Interaction logic for CoaReportOptionsControl.xaml
    /// </summary>
    public partial class CoaReportOptionsControl
    {
        /// <summary>
        /// Holds only the enabled schedules, because GroupingSchedulesLoaded drops the disabled
        /// ones before it stores them here.
        /// </summary>
        private List<GroupingSchedule> _groupingSchedule;
        /// <summary>
        /// Keeps the unfiltered definitions typed as object, so BalanceDefinitionsLoaded casts the
        /// value back to an enumerable before it filters it.
        /// </summary>
        private object _balanceDefinitions;
        /// <summary>
        /// Kept in a field so the SetFilterDetail handler can read the dialog's result and
        /// unsubscribe itself.
        /// </summary>
        private AccountsFilterForReportsCustomExcel _accountsFilterForReportsCustomExcel;

        public CoaReportOptionsControl()
        {
            InitializeComponent();
            // Subscribed in the constructor, so every division edit is copied into
            // ReportOptions.DivisionsSelected by DivisionDetailChanged.
            _divisionDetailControl.OnDetailChanged += DivisionDetailChanged;
        }

        public event EventHandler OkClicked;
        public event EventHandler CancelClicked;

        public CoaReportOptions ReportOptions { get; set; }
        public OfficeDataProvider DataProvider { get; set; }
        public EngagementBinder CurrentBinder { get; set; }

        public ReportOptions Options
        {
            get { return ReportOptions; }
            // Assigning anything that is not a CoaReportOptions stores null, and
            // FinishInitialization then replaces it with defaults.
            set { ReportOptions = value as CoaReportOptions; }
        }

        public List<Division> Divisions { get; set; }

        public void Load()
        {
            // Order matters: grouping schedules and sort orders must be in their combos before
            // balance definitions, because loading those runs FinishInitialization, which checks
            // the grouping item count and selects the sort order.
            GroupingSchedulesLoaded(DataProvider.LoadBinderLevelGroupingSchedules(CurrentBinder.Id));
            LoadSortOrderOptions();
            BalanceDefinitionsLoaded(DataProvider.LoadBalanceDefinitions());
            if (CurrentBinder.IsDivision) // Loaded the activated divisions only if the binder is a division
                ActiveDivisionsLoaded(
                    DataProvider.LoadActiveDivisions(DataProvider.TargetBinderInfo.TrialBalanceKey));
        }

        private void BalanceDefinitionsLoaded(
            System.Collections.ObjectModel.Collection<BalanceDefinition> loadBalanceDefinitions)
        {
            _balanceDefinitions = loadBalanceDefinitions;
            var balanceDefinitions = new System.Collections.ObjectModel.Collection<BalanceDefinition>();
            // Consolidated binders keep definitions that are shown in TB view setup, are of
            // consolidated type and have TrialBalanceKey -1. Other binders keep every definition
            // that is neither consolidated nor a JE balance type.
            foreach (var b in (System.Collections.Generic.IEnumerable<BalanceDefinition>) _balanceDefinitions)
            {
                if (CurrentBinder.IsConsolidated)
                {
                    if (b.ShowInTbViewSetup && (b.ConsolidatedType == CurrentBinder.IsConsolidated) &&
                        (b.TrialBalanceKey == -1))
                        balanceDefinitions.Add(b);
                }
                else
                {
                    if (!b.ConsolidatedType && !b.JEBalanceType)
                        balanceDefinitions.Add(b);
                }
            }
            _comboBalanceType.DisplayMemberPath = "Description";
            // Selecting by AccountBalanceMapIndex lets the combo match
            // ReportOptions.BalanceColumnIndex directly, as _checkShowBalance_Click does.
            _comboBalanceType.SelectedValuePath = "AccountBalanceMapIndex";
            _comboBalanceType.ItemsSource = balanceDefinitions;
            FinishInitialization();
        }

        private void FinishInitialization()
        {
            Visibility = Visibility.Visible;
            // With no options, or with SortOrder None, a new object replaces them that sorts by
            // account number and shows account type and balance. Its balance column is 12 for
            // consolidated binders and 2 otherwise.
            if ((Options == null) || ((CoaReportOptions) Options).SortOrder ==
                TbFieldType.None)
            {
                ReportOptions = new CoaReportOptions
                {
                    SortOrder = TbFieldType.AccountNumber,
                    ShowAccountType = true,
                    ShowBalance = true,
                    BalanceColumnIndex = CurrentBinder.IsConsolidated ? 12 : 2
                };
            }
            FinishInitialization(Options as CoaReportOptions);
        }

        private void FinishInitialization(CoaReportOptions options)
        {
            ReportOptions = options;
            if (ReportOptions == null) return;
            DataContext = ReportOptions;
            // Resetting to -1 first makes the next assignment raise SelectionChanged even when the
            // index is unchanged, so the sort handler writes SortOrder back. The handler ignores
            // the -1 step.
            _comboSortOrder.SelectedIndex = -1;
            _comboSortOrder.SelectedIndex = ReportOptions.SortOrder == TbFieldType.AccountType ? 1 : 0;
            _comboGroupingType.IsEnabled = ReportOptions.ShowGrouping;
            _comboBalanceType.IsEnabled = ReportOptions.ShowBalance;
            // With no enabled grouping schedules, all the grouping checkboxes and the combo are
            // forced off and disabled, whatever the saved options say.
            if (_comboGroupingType.Items.Count == 0)
            {
                _checkShowAccountGrouping.IsChecked = false;
                _checkShowAccountGrouping.IsEnabled = false;
                _comboGroupingType.IsEnabled = false;
                _checkShowAccountGroupingSubcode.IsChecked = false;
                _checkShowAccountGroupingSubcode.IsEnabled = false;
            }
            // The IsInEditMode guard keeps BeginEdit from running a second time when Load is
            // repeated on the same options.
            if (!ReportOptions.IsInEditMode)
                ReportOptions.BeginEdit();
        }

        private void LoadSortOrderOptions()
        {
            var tbParams = new List<string>();
            // The order is fixed: index 0 maps to AccountNumber and index 1 to AccountType, both
            // in the selection handler and in FinishInitialization.
            tbParams.Add("Account Number");
            tbParams.Add("Account Type");

            _comboSortOrder.ItemsSource = tbParams;
        }

        private void GroupingSchedulesLoaded(
            System.Collections.Generic.IEnumerable<GroupingSchedule> e)
        {
            var groups = e.Where(groupingSchedule => !groupingSchedule.Disabled);
            // Copying into a list runs the deferred Where once, so the combo binds to a fixed
            // snapshot.
            _groupingSchedule = new List<GroupingSchedule>(groups);
            _comboGroupingType.DisplayMemberPath = "Description";
            _comboGroupingType.SelectedValuePath = "GroupingScheduleKey";
            _comboGroupingType.ItemsSource = _groupingSchedule;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null.
            var handler = OkClicked;
            if (handler != null)
                handler(this, new GenericEventArgs<object>());
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            var handler = CancelClicked;
            if (handler != null)
                handler(this, new GenericEventArgs<object>());
        }

        private void ButtonFilterClick(object sender, RoutedEventArgs e)
        {
            // A new helper is made on each click, and it is subscribed before OnFilterClick so the
            // result event is not missed. The current sort text, for example "Account Number", is
            // passed along.
            _accountsFilterForReportsCustomExcel = new AccountsFilterForReportsCustomExcel(Options, null);
            _accountsFilterForReportsCustomExcel.SetFilterDetail +=
                AccountsFilterForReportsCustomExcelSetFilterDetail;
            _accountsFilterForReportsCustomExcel.OnFilterClick(0, _comboSortOrder.SelectedItem.ToString());
        }

        private void AccountsFilterForReportsCustomExcelSetFilterDetail(object sender, GenericEventArgs<FilterDetailAction> e)
        {
            // Unsubscribing first means each filter click gets at most one result from its own
            // helper.
            _accountsFilterForReportsCustomExcel.SetFilterDetail -=
                AccountsFilterForReportsCustomExcelSetFilterDetail;

            // The dialog's action comes with the event; after a Cancel the options' filter may be
            // unset.
            if (e.Data == FilterDetailAction.None)
                return;

            if (e.Data == FilterDetailAction.ApplyFilter)
            {
                // A filter whose comparison is None counts as no filter, so null is stored in its
                // place. Either way the options are marked dirty.
                if (_accountsFilterForReportsCustomExcel.ReportOption.FilterDetail.Comparison.Index ==
                    FilterFieldComparisonIndex.None)
                {
                    _accountsFilterForReportsCustomExcel.ReportOption.FilterDetail = null;
                }
                Options.IsDirty = true;
                Options.FilterDetail = _accountsFilterForReportsCustomExcel.ReportOption.FilterDetail;
            }
        }

        private void _checkShowAccountGrouping_Click(object sender, RoutedEventArgs e)
        {
            if (_checkShowAccountGrouping.IsChecked == true)
            {
                _comboGroupingType.IsEnabled = true;
                // Checking the box restores the saved grouping by matching GroupingScheduleKey.
                // Unchecking clears the selection with index -1.
                _comboGroupingType.SelectedValue = ReportOptions.AccountGroupingDbKey;
            } else
            {
                _comboGroupingType.IsEnabled = false;
                _comboGroupingType.SelectedIndex = -1;
            }
        }

        private void _checkShowBalance_Click(object sender, RoutedEventArgs e)
        {
            if (_checkShowBalance.IsChecked == true)
            {
                _comboBalanceType.IsEnabled = true;
                // BalanceColumnIndex is matched against AccountBalanceMapIndex, the combo's
                // SelectedValuePath.
                _comboBalanceType.SelectedValue = ReportOptions.BalanceColumnIndex;
            } else
            {
                _comboBalanceType.IsEnabled = false;
                _comboBalanceType.SelectedIndex = -1;
            }
        }

        private void _comboSortOrder_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Index -1 appears during the reset in FinishInitialization, and ReportOptions may
            // still be null before Load, so both cases are ignored.
            if ((_comboSortOrder.SelectedIndex == -1) || (ReportOptions == null)) return;
            ReportOptions.SortOrder = _comboSortOrder.SelectedIndex == 0 ? TbFieldType.AccountNumber : TbFieldType.AccountType;
        }

        private void ActiveDivisionsLoaded(List<Division> e)
        {
            // Stores a copy, so later changes to the provider's list do not reach the division
            // control.
            Divisions = e.ToList();
            var divcfg = new TrialBalanceGridConfigDetail();
            // The division control is given a config that carries only the current selection, and
            // its edits come back through DivisionDetailChanged.
            divcfg.DivisionsSelected = ReportOptions.DivisionsSelected;
            _divisionDetailControl.IsCoaReport = true;
            _divisionDetailControl.IsDivision = CurrentBinder.IsDivision;
            _divisionDetailControl.Divisions = Divisions;
            _divisionDetailControl.ConfigDetail = divcfg;
        }

        private void DivisionDetailChanged(object sender, EventArgs e)
        {
            if (_divisionDetailControl != null)
            {
                TrialBalanceGridConfigDetail cf = _divisionDetailControl.ConfigDetail;
                // Copies the control's selection back into the report options, then lets the
                // control refresh its display.
                ReportOptions.DivisionsSelected = cf.DivisionsSelected;
                _divisionDetailControl.UpdateControls();
            }
        }
    }
}

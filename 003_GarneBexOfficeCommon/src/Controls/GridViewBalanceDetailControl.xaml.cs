/*
 * Lets the user pick a balance definition, a fiscal year offset and a period offset for one trial
 * balance grid column, plus the separate debit/credit and include-totals options. The balance,
 * year and period combos are rebuilt whenever CurrentBinder or BalanceDefinitions is set, once
 * both are usable. UpdateControls copies ConfigDetail into the controls while the base Populating
 * flag is set. Each user change goes through HandleDataChange to UpdateConfigDetail, which writes
 * the controls back to ConfigDetail. Choosing key 1 or a definition flagged JEBalanceType pins
 * year and period to their first entries and disables them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class GridViewBalanceDetailControl : GridViewDetailControlBase
    {
        private List<BalanceDefinition> _balanceDefinitions;
        /// <summary>
        /// Setting either this or BalanceDefinitions rebuilds the combos, and
        /// PopulateComboBaseValues returns early until both are usable, so they may be set in
        /// either order.
        /// </summary>
        public EngagementBinder CurrentBinder { get { return _currentBinder; } set { _currentBinder = value; PopulateComboBaseValues(); } }
        public List<BalanceDefinition> BalanceDefinitions { get { return _balanceDefinitions; } set { _balanceDefinitions = value; PopulateComboBaseValues(); } }
        public bool AlwaysHideSepDebitCreditOption { get; set; }
        /// <summary>
        /// When AlwaysHideSepDebitCreditOption is set, any assignment stores true, so the option
        /// cannot be shown again.
        /// </summary>
        public bool HideSepDebitCreditOption
        {
            get { return _hideSepDebitCreditOption; }
            set
            {
                if (AlwaysHideSepDebitCreditOption)
                {
                    _hideSepDebitCreditOption = true;
                    return;
                }
                _hideSepDebitCreditOption = value;
            }
        }
        public bool ShowIncludeTotals { get; set; }
        private readonly ObservableCollection<string> _yearChoices = new ObservableCollection<string>();
        private readonly ObservableCollection<string> _periodChoices = new ObservableCollection<string>();
        /// <summary>
        /// Set while UpdateConfigDetail resets the year and period combos, so ComboSelectionChanged
        /// does not re-enter HandleDataChange and UpdateConfigDetail from inside it.
        /// </summary>
        private bool _updatingComboSelections;
        private EngagementBinder _currentBinder = new EngagementBinder();
        private bool _hideSepDebitCreditOption;
        private bool _hideUSBalanceDefinitions;

        public GridViewBalanceDetailControl()
        {
            InitializeComponent();
            if (AlwaysHideSepDebitCreditOption) { this.HideSepDebitCreditOption = true; }
            // Evaluated once at construction: for any language other than en-US, definitions whose
            // key is a USBalanceDefinitions value are removed when the balance type combo is
            // built.
            _hideUSBalanceDefinitions = SecurityService.Instance.GetAfLanguage() != "en-US";
        }

        #region Public Functions 

        public override void UpdateConfigDetail()
        {
            // For key 1 or a JEBalanceType definition, year and period are forced to index 0
            // before the offsets are stored below, so ConfigDetail holds offsets of 0 for such
            // balances.
            if (ComboBalanceTypes.SelectedValue != null && IsCurPerOnlyBalanceType((int)ComboBalanceTypes.SelectedValue))
            {
                _updatingComboSelections = true;
                ComboYear.SelectedIndex = 0;
                ComboPeriod.SelectedIndex = 0;
                _updatingComboSelections = false;
            }
            // Separate debit/credit applies only to JEBalanceType balances and totals only to the
            // others, so the option that does not apply is cleared before saving; totals are
            // cleared only when ShowIncludeTotals is on.
            if (!SelectedBalanceTypeIsJE())
            {
                CheckShowDebitCredit.IsChecked = false;
            }
            else if (this.ShowIncludeTotals)
            {
                CheckShowTotals.IsChecked = false;
            }
            // The combo indexes are the offsets: year index 0 is Current and index n is n years
            // prior; period index 0 is the current period and index n is period n.
            ConfigDetail.FiscalYearOffset = ComboYear.SelectedIndex;
            ConfigDetail.TbPeriodOffset = ComboPeriod.SelectedIndex;
            ConfigDetail.DisplaySepDebitCredit = CheckShowDebitCredit.IsChecked ?? false;
            ConfigDetail.IncludeTotals = CheckShowTotals.IsChecked ?? false;
            var selectedBalance = ComboBalanceTypes.SelectedItem as BalanceDefinition;
            // With no balance definition selected, the offsets and options are still saved but the
            // description and key keep their previous values.
            if (selectedBalance == null)
                return;
            ConfigDetail.BalanceDescription = selectedBalance.Description;
            ConfigDetail.BalanceDefinitionKey = selectedBalance.BalanceDefinitionKey;
        }

        /// <summary>
        /// True for key 1 without any lookup; otherwise true only when BalanceDefinitions holds the
        /// key and that definition has JEBalanceType set.
        /// </summary>
        private bool IsCurPerOnlyBalanceType(int balanceType)
        {
            if (balanceType == 1)
                return true;
            if (BalanceDefinitions == null)
                return false;
            var balanceDefinition = BalanceDefinitions.FirstOrDefault(bd => bd.BalanceDefinitionKey == balanceType);
            if (balanceDefinition == null)
                return false;
            return balanceDefinition.JEBalanceType;
        }

        public override void UpdateControls()
        {
            if (this.ConfigDetail == null) { return; }
            this.Populating = true;
            // Balance type is selected first because the period, year, debit/credit and totals
            // states below all depend on the selected definition.
            SelectComboItems();
            this.SeperateDebitCreditDisplay();
            this.CheckShowDebitCredit.IsChecked = ConfigDetail.DisplaySepDebitCredit;
            this.TotalsVisibility();
            this.CheckShowTotals.IsChecked = ConfigDetail.IncludeTotals;
            this.Populating = false;
        }
        #endregion

        #region Internal Functions

        private void SelectComboItems()
        {
            SelectBalanceType();
            SelectPeriod();
            SelectYear();
        }

        private bool SelectedCurPerOnlyBalance()
        {
            return ComboBalanceTypes.SelectedValue != null && IsCurPerOnlyBalanceType((int)ComboBalanceTypes.SelectedValue);
        }

        private void SelectYear()
        {
            if (SelectedCurPerOnlyBalance())
            {
                ComboYear.SelectedIndex = 0;
                ComboYear.IsEnabled = false;
                return;
            }
            ComboYear.IsEnabled = true;
            // An offset beyond the available years, for example offset 3 with PriorYearsCount 2
            // (three items), leaves the current selection unchanged.
            if (ComboYear.Items.Count > ConfigDetail.FiscalYearOffset)
                ComboYear.SelectedIndex = ConfigDetail.FiscalYearOffset;
        }

        private void SelectPeriod()
        {
            if (SelectedCurPerOnlyBalance())
            {
                ComboPeriod.SelectedIndex = 0;
                ComboPeriod.IsEnabled = false;
                return;
            }
            ComboPeriod.IsEnabled = true;
            if (ComboPeriod.Items.Count > 0)
                ComboPeriod.SelectedIndex = Math.Min(ConfigDetail.TbPeriodOffset, ComboPeriod.Items.Count - 1);
        }

        private void SelectBalanceType()
        {
            // Works because SelectedValuePath is BalanceDefinitionKey; a key missing from the
            // filtered list leaves no selection.
            ComboBalanceTypes.SelectedValue = ConfigDetail.BalanceDefinitionKey;
        }

        private void PopulateComboBaseValues()
        {
            if (CurrentBinder == null || CurrentBinder.PeriodFrequency == PeriodFrequencyType.None || BalanceDefinitions == null)
                return;
            // Populating keeps the selection changes raised while the combos are cleared and
            // refilled from reaching HandleDataChange.
            this.Populating = true;
            var periodsPerYear = PeriodsService.FindNumberOfPeriodsPerYear(CurrentBinder.PeriodFrequency);
            _yearChoices.Clear(); _yearChoices.Add("Current [C]");
            _periodChoices.Clear(); _periodChoices.Add("Current Period [CP]");
            // The item order here must match the offsets read back in UpdateConfigDetail:
            // "Current" first, then one entry per period or prior year.
            for (var i = 1; i <= periodsPerYear; i++) { _periodChoices.Add("Period " + i + " [C" + i + "]"); }
            for (var i = 1; i <= CurrentBinder.PriorYearsCount; i++) { _yearChoices.Add(i + " Prior [" + i + "P]"); }
            PopulateBalanceTypeCombo();
            PopulatePeriodCombo();
            PopulateYearCombo();
            this.Populating = false;
        }

        private void PopulateYearCombo()
        {
            ComboYear.Items.Clear();
            foreach (var item in _yearChoices)
                ComboYear.Items.Add(item);
        }

        private void PopulatePeriodCombo()
        {
            ComboPeriod.Items.Clear();
            foreach (var item in _periodChoices)
                ComboPeriod.Items.Add(item);
        }

        private void PopulateBalanceTypeCombo()
        {
            ComboBalanceTypes.Items.Clear();
            ComboBalanceTypes.DisplayMemberPath = "Description";
            ComboBalanceTypes.SelectedValuePath = "BalanceDefinitionKey";
            if (_hideUSBalanceDefinitions)
                BalanceDefinitions.RemoveAll(bd => Enum.IsDefined(typeof(USBalanceDefinitions), bd.BalanceDefinitionKey));

            // Offers only definitions shown in view setup that match the binder's consolidated
            // state and have TrialBalanceKey -1, in AccountBalanceDisplayIndex order.
            foreach (var bd in BalanceDefinitions.Where(bd => bd.ShowInTbViewSetup && bd.ConsolidatedType == CurrentBinder.IsConsolidated && bd.TrialBalanceKey == -1).ToList().OrderBy(bd => bd.AccountBalanceDisplayIndex))
                ComboBalanceTypes.Items.Add(bd);
        }

        private void SeperateDebitCreditDisplay()
        {
            if (AlwaysHideSepDebitCreditOption)
            {
                CheckShowDebitCredit.Visibility = Visibility.Hidden;
                return;
            }
            // Hidden for any selection that is not a JEBalanceType definition, including no
            // selection.
            HideSepDebitCreditOption = !SelectedBalanceTypeIsJE();
            CheckShowDebitCredit.Visibility = HideSepDebitCreditOption ? Visibility.Collapsed : Visibility.Visible;
        }

        private void TotalsVisibility()
        {
            // Totals are offered only when ShowIncludeTotals is on and the selection is not a
            // JEBalanceType definition, the reverse of the debit/credit rule.
            CheckShowTotals.Visibility = ((ShowIncludeTotals && !SelectedBalanceTypeIsJE()) ? Visibility.Visible : Visibility.Collapsed);
        }

        private bool SelectedBalanceTypeIsJE()
        {
            if (ComboBalanceTypes == null)
                return false;
            // Through SelectedValuePath this is the selected definition's key, or null when
            // nothing is selected.
            int? balanceType = ComboBalanceTypes.SelectedValue as int?;
            if (balanceType == null)
                return false;
            var balanceDefinition = BalanceDefinitions.FirstOrDefault(bd => bd.BalanceDefinitionKey == balanceType);

            if (balanceDefinition == null)
                return false;
            return balanceDefinition.JEBalanceType;
        }
        #endregion

        #region XAML Events
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Rebuilds the combos on each load; the visibilities below then follow the current
            // flags and selection.
            if (BalanceDefinitions != null && CurrentBinder != null)
                PopulateComboBaseValues();
            CheckShowDebitCredit.Visibility = HideSepDebitCreditOption ? Visibility.Collapsed : Visibility.Visible;
            CheckShowTotals.Visibility = ((ShowIncludeTotals && !SelectedBalanceTypeIsJE()) ? Visibility.Visible : Visibility.Collapsed);
        }

        private void ComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_updatingComboSelections)
                return;
            this.HandleDataChange();
        }

        private void CheckShowDebitCreditChecked(object sender, RoutedEventArgs e)
        {
            this.HandleDataChange();
        }

        private void CheckShowTotalsChecked(object sender, RoutedEventArgs e)
        {
            this.HandleDataChange();
        }
        #endregion
    }
}

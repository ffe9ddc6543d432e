/*
 * Drives a WPF editor for the ordered column list of a trial balance grid configuration, either as
 * saved grid views shown as tabs (TrialBalanceGrid) or as a single report column setup (every
 * other setup type). Load gathers balance definitions, grouping schedules and any binder-specific
 * data, then FinishLoadingControl hands them to the detail sub-controls, fills the column type
 * combo and calls InitializeData, which either edits one report config or has the data manager
 * load the saved views, whose load event builds the tabs. Selecting a row in ListColumns runs
 * ShowDetails, which shows the detail panel that fits the row's column type. Each sub-control
 * raises OnDetailChanged, and a handler here copies its fields into the selected detail, sets
 * RecordChanged and rebuilds the list. ListColumns.SelectedIndex is used throughout as the index
 * into CurrentGridConfig.Details, and the two private flags suppress handlers while the list or
 * combo is being refilled from code.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.OfficeCommon.Services;
using GarneBex.Services.TrialBalance;
using GarneBex.Translations;
using GarneBex.Translations.Resources;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for TbGridCfgDetailTabControl.xaml
    /// </summary>
    public partial class TbGridCfgDetailTabControl : UserControl
    {
        /// <summary>
        /// True while PopulateColumnList rebinds ListColumns, so HandleSelectionChange ignores the
        /// selection changes the rebinding raises. It is cleared just before the final
        /// SelectedIndex assignment, so that one change does reach ShowDetails. When Details is
        /// empty, PopulateColumnList returns before clearing it, and it stays true until a
        /// non-empty list is populated.
        /// </summary>
        private bool _initializingColumnList;
        /// <summary>
        /// True while HandleSelectionChange runs ShowDetails. ShowDetails sets
        /// ComboColumnType.SelectedValue, and ComboColumnType_SelectionChanged returns at once on
        /// this flag, so displaying a row never resets it to defaults.
        /// </summary>
        private bool _changingRecords;
        /// <summary>
        /// Source for every load in LoadBalsAndAcctGrpDefinitions, and it is handed to the data
        /// manager in LoadGridConfigs. It must be set before Load whenever the definitions are not
        /// preset.
        /// </summary>
        public OfficeDataProvider DataProvider { get; set; }

        /// <summary>
        /// TrialBalanceGrid selects the tabbed saved-views mode. Any other value counts as a report
        /// setup (see IsReportColumnType), in which a single config is edited and required columns
        /// are locked.
        /// </summary>
        public GridColumnSetupType ColumnSetupType { get; set; }

        /// <summary>
        /// Shown when the chosen type is required for this setup, another row already has it, and
        /// the current row is not itself required.
        /// </summary>
        private const string RequiredColAlreadyExistsMessage =
            "This required column already exists in this view.  Please select another column type.";
        /// <summary>
        /// Created the first time ShowDetails shows an account row with the account filter panel,
        /// and reused after that. Its event handlers are attached only at creation.
        /// </summary>
        private AccountsFilterForReportsCustomExcel _accountsFilterForReportsCustomExcel;

        /// <summary>
        /// Shown when a grouping code or subcode type is chosen while GroupingSchedules is empty.
        /// </summary>
        const string GsMsgtext = "There are no Account Groupings defined for this engagement.  " +
                                 "Please select another column type.";

        private TrialBalanceGridConfig _currentGridConfig;

        /// <summary>
        /// The setter moves the PropertyChanged subscription from the old config to the new one, so
        /// ConfigObjectChanged follows only the config being edited, and then takes a fresh
        /// snapshot. The value must be non-null, because it is subscribed to right away.
        /// </summary>
        public TrialBalanceGridConfig CurrentGridConfig
        {
            get { return _currentGridConfig; }
            set
            {
                if (_currentGridConfig != null)
                {
                    // Without this, edits to a previously shown config would still raise
                    // ConfigObjectChanged.
                    _currentGridConfig.PropertyChanged -= CurrentGridConfig_PropertyChanged;
                }

                _currentGridConfig = value;
                CurrentGridConfig.PropertyChanged += CurrentGridConfig_PropertyChanged;
                // Rebuilds _originalGridConfig from the config just assigned.
                SetOriginalConfig(_currentGridConfig);
            }
        }

        /// <summary>
        /// Snapshot rebuilt by SetOriginalConfig each time CurrentGridConfig is assigned through
        /// its property. Assigning the backing field directly, as PopulateContextList does, leaves
        /// it as it is.
        /// </summary>
        private TrialBalanceGridConfig _originalGridConfig;
        public EngagementBinder CurrentBinder { get; set; }
        public List<BalanceDefinition> BalanceDefinitions { get; set; }
        /// <summary>
        /// Used both for the default report config and as the key the data manager loads saved
        /// views for.
        /// </summary>
        public int CurrentTrialBalanceKey { get; set; }
        public List<GroupingSchedule> GroupingSchedules { get; set; }
        /// <summary>
        /// Searched in ShowDetails for the entry whose AccountBalanceIndex matches the selected
        /// row.
        /// </summary>
        public List<SubsidiaryBinder> SubsidaryBinders { get; set; }
        /// <summary>
        /// Stays null unless the caller sets it. When set, its ReportId, RptType, WorkpaperReport
        /// and FilterDetail decide the account filter panel, the division panel, the tax column
        /// choices and the include-totals option.
        /// </summary>
        public ReportOptions ReportOptions { get; set; }
        /// <summary>
        /// Set to true by the constructor. PopulateColumnTypesCombo sets it to false for workpaper
        /// TbView, FinancialValidationWorksheet and TbStandard reports, and nothing in this control
        /// sets it back to true.
        /// </summary>
        public bool IsCustomWorkpaper { get; set; }
        public List<Division> Divisions { get; set; }
        public FundGroupGrouping FundGroupGrouping { get; set; }


        /// <summary>
        /// Pairs bound to ComboColumnType, with Key (the TbFieldType) as the selected value and
        /// Value as the display text.
        /// </summary>
        private List<KeyValuePair<TbFieldType, string>> _columnTypes;

        /// <summary>
        /// In report mode it only receives the single CurrentGridConfig. In grid mode it loads the
        /// saved views into ConfigCollection and raises TbGridConfigDetailsLoaded when they are
        /// ready.
        /// </summary>
        private readonly TbGridCfgDataManager _dataManager = new TbGridCfgDataManager();

        /// <summary>
        /// One flag per data set loaded in LoadBalsAndAcctGrpDefinitions, and FinishLoadingControl
        /// runs when all five are true. BalanceDefinitionsLoaded sets _gsLoaded and
        /// GroupingSchedulesLoaded sets _balsLoaded. Because every check requires both flags, the
        /// outcome is the same either way.
        /// </summary>
        bool _gsLoaded;
        bool _balsLoaded;
        bool _subsidiaryBinderLoaded;
        /// <summary>
        /// The balance definition key that the code pairs with the description "Subsidiaries". A
        /// row with this key shows SubsidiaryFilerControl and keeps its AccountBalanceIndex and
        /// SubsidiaryLabel. RemoveTaxColumns also casts this value to TbFieldType.
        /// </summary>
        private const Int32 SubsidiaryBalanceTypeValue = 12;
        bool _divsionsLoaded;
        bool _fundLoaded;

        public TbGridCfgDetailTabControl()
        {
            // Must run before SubscribeToEvents, because the subscriptions reach the named child
            // controls that InitializeComponent creates.
            InitializeComponent();
            IsCustomWorkpaper = true;
            SubscribeToEvents();
        }

        /// <summary>
        /// Raised each time the current config raises PropertyChanged.
        /// </summary>
        public event EventHandler ConfigObjectChanged;

        /// <summary>
        /// Raised after the account filter dialog reports any action other than None, once
        /// ReportOptions and the filter text boxes have been updated.
        /// </summary>
        public event EventHandler SetFilterForAccount;

        #region Public methods
        /// <summary>
        /// Runs from UserControl_Loaded. If either definitions list is missing, everything is
        /// fetched through DataProvider, and FinishLoadingControl runs once the last fetch
        /// completes. Otherwise the caller is expected to have preset all data the binder needs,
        /// including Divisions, FundGroupGrouping and SubsidaryBinders, and the control finishes at
        /// once.
        /// </summary>
        public void Load()
        {
            if (BalanceDefinitions == null || GroupingSchedules == null)
            {
                LoadBalsAndAcctGrpDefinitions();
            }
            else
            {
                FinishLoadingControl();
            }
        }

        /// <summary>
        /// In report mode it edits one config: the caller's, or a default one for the setup type.
        /// It passes the loaded data to the sub-controls and selects row 0, and that selection
        /// shows the row's detail panel. In grid mode it starts the saved-view load, and the tabs
        /// are filled later by DataManager_AllRecordsLoaded. CurrentBinder must be set in both
        /// modes.
        /// </summary>
        public void InitializeData()
        {
            if (IsReportColumnType(ColumnSetupType))
            {
                if (CurrentGridConfig == null)
                {
                    // Assigning through the property subscribes to the new config and takes its
                    // snapshot.
                    CurrentGridConfig = GridColumnSetupService.GetDefaultConfigForType(ColumnSetupType, CurrentTrialBalanceKey, false);
                }
                _dataManager.ConfigCollection.Add(CurrentGridConfig);
                GroupingDetailControl.GroupingSchedules = GroupingSchedules;
                _divisionDetailControl.IsDivision = CurrentBinder.IsDivision;
                _divisionDetailControl.Divisions = Divisions;
                _fundGroupingDetailControl.IsFundGroup = CurrentBinder.IsFundGroup;
                if (CurrentBinder.IsFundGroup)
                {
                    _fundGroupingDetailControl.FundGroupGrouping = FundGroupGrouping;
                    // Whether the fund control shows its sub option depends on HasGSequence
                    // applied to the grouping's mask.
                    bool showSub = FundValidationService.HasGSequence(FundGroupGrouping.Mask);
                    _fundGroupingDetailControl.ShowSub = showSub;
                }
                BalanceDetailControl.BalanceDefinitions = BalanceDefinitions;
                BalanceDetailControl.CurrentBinder = CurrentBinder;
                SubsidiaryFilerControl.SubsidaryBinders = SubsidaryBinders;
                // Going through PopulateColumnList makes the first row's selection reach
                // HandleSelectionChange, which shows its detail controls.
                PopulateColumnList(0);
            }
            else
            {
                LoadGridConfigs();
            }
        }

        /// <summary>
        /// The data manager loads, and adds a default when none exist, through this control's
        /// provider, trial balance and binder.
        /// </summary>
        private void LoadGridConfigs()
        {
            _dataManager.DataProvider = DataProvider;
            _dataManager.TrialBalanceKey = CurrentTrialBalanceKey;
            _dataManager.IsConsolidatedBinder = CurrentBinder.IsConsolidated;
            // The properties above must be set first, because the manager loads with them. When
            // loading completes it raises TbGridConfigDetailsLoaded, which rebuilds the tabs.
            _dataManager.LoadTbGridConfigDetails(CurrentTrialBalanceKey);
        }

        #endregion

        #region Event Handlers
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once, for example when the control is re-added to the
            // visual tree, and each time the whole load runs again.
            Load();
        }

        // After any of the controls in the detailsOLD grid have changed
        // update the detail object in the list and display
        private void OnBalanceDetailChanged(object sender, EventArgs e)
        {
            TrialBalanceGridConfigDetail config = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            TrialBalanceGridConfigDetail newConfig = BalanceDetailControl.ConfigDetail;
            config.BalanceDefinitionKey = newConfig.BalanceDefinitionKey;
            config.BalanceDescription = newConfig.BalanceDescription;
            config.TbPeriodOffset = newConfig.TbPeriodOffset;
            config.FiscalYearOffset = newConfig.FiscalYearOffset;
            config.DisplaySepDebitCredit = newConfig.DisplaySepDebitCredit;
            config.IncludeTotals = newConfig.IncludeTotals;
            // Subsidiary data is kept only for the subsidiary key. For example, switching a row to
            // key 1 sets AccountBalanceIndex to -1 and SubsidiaryLabel to an empty string, and
            // resets the subsidiary combo, so no old subsidiary choice remains.
            if (config.BalanceDefinitionKey == SubsidiaryBalanceTypeValue)
            {
                config.AccountBalanceIndex = newConfig.AccountBalanceIndex;
                config.SubsidiaryLabel = newConfig.SubsidiaryLabel;

            }
            else
            {
                config.AccountBalanceIndex = -1;
                config.SubsidiaryLabel = string.Empty;
                SubsidiaryFilerControl.SetComboBoxDefault();
            }
            CurrentGridConfig.RecordChanged = true;
            // Rebuilding the list refreshes the row's display text and reselects the same row,
            // which re-runs ShowDetails.
            PopulateColumnList(ListColumns.SelectedIndex);

        }

        /// <summary>
        /// Copies the variance settings and description from the variance control into the selected
        /// row.
        /// </summary>
        private void VarianceDetailControlOnDetailChanged(object sender, EventArgs e)
        {
            TrialBalanceGridConfigDetail config;
            TrialBalanceGridConfigDetail newConfig;

            config = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            newConfig = VarianceDetailControl.ConfigDetail;

            config.VarianceLabel = newConfig.VarianceLabel;
            config.VarianceColumnIdOne = newConfig.VarianceColumnIdOne;
            config.VarianceColumnIdTwo = newConfig.VarianceColumnIdTwo;
            config.VarianceType = newConfig.VarianceType;
            config.SetupViewColumnDescription = newConfig.SetupViewColumnDescription;

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(ListColumns.SelectedIndex);
        }

        /// <summary>
        /// Copies the grouping schedule key, its description and the subcode option from the
        /// grouping control into the selected row.
        /// </summary>
        private void GroupingDetailChanged(object sender, EventArgs e)
        {
            TrialBalanceGridConfigDetail config;
            TrialBalanceGridConfigDetail newConfig;

            config = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            newConfig = GroupingDetailControl.ConfigDetail;

            config.GroupingScheduleDescription = newConfig.GroupingScheduleDescription;
            config.GroupingScheduleKey = newConfig.GroupingScheduleKey;
            config.IncludeSubcode = newConfig.IncludeSubcode;

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(ListColumns.SelectedIndex);

        }

        private void TaxCodeDetailChanged(object sender, EventArgs e)
        {
            TrialBalanceGridConfigDetail config;
            TrialBalanceGridConfigDetail newConfig;

            config = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            newConfig = TaxCodeDetailControl.ConfigDetail;

            // Only the subcode option is taken from the tax code control.
            config.IncludeSubcode = newConfig.IncludeSubcode;

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(ListColumns.SelectedIndex);
            //The level 1 selection changed so trigger combo column types to change if it should
            HandleSelectionChange();
        }

        /// <summary>
        /// Returns early while ShowDetails is setting the combo (_changingRecords), and when the
        /// combo is cleared to -1, which includes the resets this method makes. Otherwise it
        /// rebuilds the selected row for the newly chosen type.
        /// </summary>
        private void ComboColumnType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_changingRecords || ComboColumnType.SelectedIndex == -1) return;
            
            HideAllDetailControls();
            // For example, if row 2 already has a required type X and the user picks X on row 4,
            // the message appears and the combo is cleared. Row 4 has not been modified at that
            // point.
            if (SelectedTypeIsRequiredColumn((TbFieldType)ComboColumnType.SelectedValue) &&
                SelectedTypeAlreadyExists((TbFieldType)ComboColumnType.SelectedValue) &&
                !CurSelectionIsRequired())
            {
                MessageBox.Show(RequiredColAlreadyExistsMessage, "GarneBex", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                ComboColumnType.SelectedIndex = -1;
                return;
            }

            TrialBalanceGridConfigDetail config;

            config = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            // Every earlier setting of the row is discarded before the defaults for the new type
            // are applied.
            config.SetToDefault();
            config.ColumnType = (TbFieldType)ComboColumnType.SelectedValue;
            switch (config.ColumnType)
            {
                case TbFieldType.Balance:
                    // A non-consolidated binder starts on key 1 with the description "Unadjusted".
                    // A consolidated binder starts on the subsidiary key with the description
                    // "Subsidiaries". Both start with zero period and year offsets.
                    if (!CurrentBinder.IsConsolidated)
                    {
                        config.ColumnType = TbFieldType.Balance;
                        config.BalanceDefinitionKey = 1;
                        config.BalanceDescription = "Unadjusted";
                        config.TbPeriodOffset = 0;
                        config.FiscalYearOffset = 0;
                    }
                    else
                    {
                        config.ColumnType = TbFieldType.Balance;
                        config.BalanceDefinitionKey = SubsidiaryBalanceTypeValue;
                        config.BalanceDescription = "Subsidiaries";
                        config.TbPeriodOffset = 0;
                        config.FiscalYearOffset = 0;
                    }
                    break;

                case TbFieldType.GroupingCode:
                    // The first loaded grouping schedule becomes the default. If there is none,
                    // the message is shown and the combo is cleared.
                    GroupingSchedule gsDefault = GetDefaultGroupingSchedule();
                    if (gsDefault == null)
                    {
                        MessageBox.Show(GsMsgtext, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Hand);
                        ComboColumnType.SelectedIndex = -1;
                        return;
                    }
                    config.ColumnType = TbFieldType.GroupingCode;
                    config.GroupingScheduleKey = gsDefault.GroupingScheduleKey;
                    config.GroupingScheduleDescription = gsDefault.Description;

                    break;

                case TbFieldType.GroupingSubcode:
                    GroupingSchedule gsDefaultCS = GetDefaultGroupingSchedule();
                    if (gsDefaultCS == null)
                    {
                        MessageBox.Show(GsMsgtext, "GarneBex", MessageBoxButton.OK, MessageBoxImage.Hand);
                        ComboColumnType.SelectedIndex = -1;
                        return;
                    }
                    config.ColumnType = TbFieldType.GroupingSubcode;
                    config.GroupingScheduleKey = gsDefaultCS.GroupingScheduleKey;
                    config.GroupingScheduleDescription = gsDefaultCS.Description;

                    break;
                case TbFieldType.TaxSubcode:
                    // If no TaxCode row exists, one is inserted at the selected index, so this
                    // subcode row moves down by one. The PopulateColumnList call below then
                    // selects the inserted TaxCode row. For example, choosing the subcode on row 3
                    // puts TaxCode at row 3 and the subcode at row 4, and row 3 is selected.
                    VerifyTaxCodeExists();
                    break;

                case TbFieldType.M3TaxSubcode:
                    // Works like the TaxSubcode case, but for an M3TaxCode row.
                    VerifyM3TaxCodeExists();
                    break;

                case TbFieldType.Variance:
                    // Both compared column ids start at 0 and the type starts as Percentage. The
                    // label resource is read inside a CultureScope built from the language that
                    // SecurityService returns.
                    config.VarianceColumnIdOne = 0;
                    config.VarianceColumnIdTwo = 0;
                    config.VarianceType = TbVarianceType.Percentage;
                    using (new CultureScope(new CultureInfo(GarneBex.OfficeCommon.Services.SecurityService.Instance.GetAfLanguage())))
                    {
                        config.VarianceLabel = Currency.CURRENCY_LABEL;
                    }
                    break;
                case TbFieldType.UserDefined:
                    config.ColumnType = TbFieldType.UserDefined;
                    break; ;
            }

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(ListColumns.SelectedIndex);
        }

        void DataManager_AllRecordsLoaded(object sender, EventArgs e)
        {
            // The saved views are ready, so the tabs are rebuilt from them.
            PopulateContextList();
        }

        private void OnConfigDeleted(object sender , EventArgs args)
        {
            // Reloads every saved view, and the load event then rebuilds the tabs.
            LoadGridConfigs();
        }

        private void ListColumns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleSelectionChange();
        }

        private void AddColumn_Click(object sender, RoutedEventArgs e)
        {
            AddColumn();
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            CopyCurrentColumn();
        }

        private void MoveUp_Click(object sender, RoutedEventArgs e)
        {
            // The first row cannot move up, and MoveDown_Click likewise stops at the last row, so
            // MoveSelectedItem always gets an index that is in range.
            if (ListColumns.SelectedIndex == 0)
            {
                return;
            }
            MoveSelectedItem(-1);
        }

        private void MoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (ListColumns.SelectedIndex == ListColumns.Items.Count-1)
            {
                return;
            }
            MoveSelectedItem(1);
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            Int32 iSel = ListColumns.SelectedIndex;

            // An AccountNumber row is never deleted here, whatever state the Delete button is in.
            if (CurrentGridConfig.Details[iSel].ColumnType == TbFieldType.AccountNumber)
            {
                return;
            }
            // The row is captured before RemoveSubcodesForColumn runs and is then removed by
            // reference, because removing a subcode that sits earlier in the list shifts the
            // indexes.
            TrialBalanceGridConfigDetail delDetail = CurrentGridConfig.Details[iSel];

            RemoveSubcodesForColumn(CurrentGridConfig.Details[iSel]);
            CurrentGridConfig.Details.Remove(delDetail);
            CurrentGridConfig.RecordChanged = true;
            // Keeps the same position, or the new last row. For example, deleting index 4 of 5
            // rows leaves 4 rows, and Math.Min(4, 3) selects index 3.
            PopulateColumnList(Math.Min(iSel, CurrentGridConfig.Details.Count - 1));
        }

        #endregion

        #region Private methods

        private void CurrentGridConfig_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // bubble the event to listeners 
            if (ConfigObjectChanged != null)
            {
                ConfigObjectChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hands the binder to the balance control again whenever that control finishes loading.
        /// </summary>
        private void BalanceDetailControl_Loaded(object sender, RoutedEventArgs e)
        {
            BalanceDetailControl.CurrentBinder = CurrentBinder;
        }

        private void ShowHideTabControl()
        {
            // In grid mode these rows are sized to their content. In report mode they keep the
            // sizes set in the XAML.
            if (!IsReportColumnType(ColumnSetupType))
            {
                GridContextPanel.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Auto);
                GridDetails.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                GridDetails.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Auto);
            }
        }

        private bool IsReportColumnType(GridColumnSetupType columnSetupType)
        {
            // Every setup type except TrialBalanceGrid is treated as a report setup.
            return columnSetupType != GridColumnSetupType.TrialBalanceGrid;
        }

        /// <summary>
        /// Grid mode only. Adds one tab per non-report config, with the config in Tag, and selects
        /// the tab of the latest view, or the first tab if none matches. It then adds the New item
        /// as the last tab.
        /// </summary>
        private void PopulateContextList()
        {
            if ( IsReportColumnType(ColumnSetupType))
            {
                return;
            }
            TbTabControl.Items.Clear();

            // Clear the binding
            TbTabControl.ItemsSource = null;

            int newTabPosition = 0;
            int newTabkey = _dataManager.GetKeyOfLatestView();

            // I dont want the following changes to mark the grig dirty
            // when the tab is changed below
            _currentGridConfig.PropertyChanged -= CurrentGridConfig_PropertyChanged;
            // Sets the field rather than the property, so no subscription is made and the snapshot
            // is not rebuilt.
            _currentGridConfig = null;
            // Items can be edited directly only while ItemsSource is null.
            TbTabControl.Items.Clear();
            foreach (TrialBalanceGridConfig config in _dataManager.ConfigCollection)
            {
                if (!config.IsReportConfig)
                {
                    TbTabControl.Items.Add(
                        new TabItem { Header = config.Description, Tag = config });

                    if (config.TbGridConfigKey == newTabkey)
                    {
                        // The position counts tabs, not configs, because report configs are
                        // skipped. For example, with configs A (grid), B (report) and C (grid,
                        // latest), the tabs are A and C, and C is at position 1.
                        newTabPosition = TbTabControl.Items.Count - 1;
                    }
                    if (CurrentBinder.TaxSoftwareVendor == TaxCodeVendor.None ||
                        CurrentBinder.TaxEntityType == TaxCodeEntityType.None)
                    {
                        // The tax columns are removed from the config object itself, not only from
                        // what is displayed.
                        RemoveTaxColumns(config);
                    }
                }
            }
            // After the tabs are setup select the proper tab
            TbTabControl.SelectedIndex = newTabPosition;

            //Add the New tab at the end.
            TbTabControl.Items.Add(New);

        }

        private void RemoveTaxColumns(TrialBalanceGridConfig config)
        {
            // Matching rows are collected first and removed after the loop, because a list cannot
            // be changed while foreach is enumerating it.
            Collection<TrialBalanceGridConfigDetail> detailsToRemove = new Collection<TrialBalanceGridConfigDetail>();
            foreach (TrialBalanceGridConfigDetail detail in config.Details)
            {
                if (detail.ColumnType == TbFieldType.M3TaxCode ||
                    detail.ColumnType == TbFieldType.M3TaxSubcode ||
                    detail.ColumnType == TbFieldType.TaxCode ||
                    detail.ColumnType == TbFieldType.TaxSubcode ||
                    detail.ColumnType == (TbFieldType) SubsidiaryBalanceTypeValue)
                {
                    detailsToRemove.Add(detail);
                }
            }

            foreach (TrialBalanceGridConfigDetail removeTrialBalanceGridConfigDetail in detailsToRemove)
            {
                config.Details.Remove(removeTrialBalanceGridConfigDetail);
            }
        }

        private void SetOriginalConfig(TrialBalanceGridConfig config)
        {
            // A config without details or a description gets an empty snapshot.
            if (config.Details == null || string.IsNullOrEmpty(config.Description))
            {
                _originalGridConfig = new TrialBalanceGridConfig();
                return;
            }
            _originalGridConfig = new TrialBalanceGridConfig
            {
                Description = config.Description,
                TbGridConfigKey = config.TbGridConfigKey,
                Details = new List<TrialBalanceGridConfigDetail>(),
                TrialBalanceKey = config.TrialBalanceKey,
                DisplayIndex = config.DisplayIndex,
                RecordChanged = false,
            };
            // Each snapshot detail is a new object built with the constructor that takes an
            // existing detail, so the snapshot list does not share detail instances with the
            // edited config.
            foreach (TrialBalanceGridConfigDetail detail in config.Details)
            {
                _originalGridConfig.Details.Add(new TrialBalanceGridConfigDetail(detail));
            }
        }

        private void HideAllDetailControls()
        {
            // Collapses every per-type panel. ShowDetails later shows the one that fits the
            // selected row.
            BalanceDetailControl.Visibility = Visibility.Collapsed;
            GroupingDetailControl.Visibility = Visibility.Collapsed;
            TaxCodeDetailControl.Visibility = Visibility.Collapsed;
            VarianceDetailControl.Visibility = Visibility.Collapsed;
            SubsidiaryFilerControl.Visibility = Visibility.Collapsed;
            UserdefinedControl.Visibility = Visibility.Collapsed;
            _divisionDetailControl.Visibility = Visibility.Collapsed;
            _fundGroupingDetailControl.Visibility = Visibility.Collapsed;
        }

        private void AddColumn()
        {
            // Type None and keys of -1 mean the new row has no balance or grouping chosen yet. Its
            // id comes from the config, so it is distinct from existing columns.
            TrialBalanceGridConfigDetail newDetail = new TrialBalanceGridConfigDetail
            {
                UniqueColumnId = CurrentGridConfig.GetNextColumnId(),
                ColumnType = TbFieldType.None,
                BalanceDefinitionKey = -1,
                GroupingScheduleKey = -1
            };
            CurrentGridConfig.Details.Add(newDetail);
            // The appended row is selected, and that selection shows its (empty) details.
            PopulateColumnList(CurrentGridConfig.Details.Count - 1);

            CurrentGridConfig.RecordChanged = true;
        }

        private void MoveSelectedItem(Int32 offset)
        {
            Int32 iSel = ListColumns.SelectedIndex;
            // The row is replaced by a new object built from it. For example, moving row 2 up
            // removes index 2, inserts the new object at index 1 and selects index 1.
            TrialBalanceGridConfigDetail moveDetail = new TrialBalanceGridConfigDetail(CurrentGridConfig.Details[iSel]);
            CurrentGridConfig.Details.RemoveAt(iSel);
            CurrentGridConfig.Details.Insert(iSel + offset, moveDetail);
            PopulateColumnList(iSel + offset);
            CurrentGridConfig.RecordChanged = true;
            EnableControls();
        }

        private void EnableNavigationButtons(int curListSelection)
        {
            // Despite its name, a true isLocked means moving is allowed. It is always true in grid
            // mode, and true in report mode only for rows that are not required. Delete and Copy
            // are disabled for required rows in every mode.
            bool isLocked = !IsReportColumnType(ColumnSetupType) || !CurSelectionIsRequired();
            MoveUp.IsEnabled = (curListSelection != 0) & isLocked;
            MoveDown.IsEnabled = (curListSelection < ListColumns.Items.Count - 1) & isLocked;
            Delete.IsEnabled = !CurSelectionIsRequired();
            Copy.IsEnabled = !CurSelectionIsRequired();

            // For the CustomExcel report type, the Account column can not be moved to first
            // if ColorOptions is selected.
            if (IsReportColumnType(ColumnSetupType))
            {
                if (ColumnSetupType == GridColumnSetupType.CustomExcel ||
                    ColumnSetupType == GridColumnSetupType.CustomWord ||
                    ColumnSetupType == GridColumnSetupType.GainsAndLosses ||
                    ColumnSetupType == GridColumnSetupType.DeferredTaxSupport ||
                    ColumnSetupType == GridColumnSetupType.DeferredTaxSupportNoTax ||
                    ColumnSetupType == GridColumnSetupType.DeferredTaxSupportNoTaxNoBal)
                {
                    // For these report types, rows 0 to 3 cannot move up at all. For example, row
                    // 4 can move up to index 3, but row 3 cannot move to index 2.
                    MoveUp.IsEnabled = (curListSelection != 0) & isLocked && (curListSelection > 3);
                }
            }
	
        }

        private bool SelectedTypeIsRequiredColumn(TbFieldType tbFieldType)
        {
            return GridColumnSetupService.IsRequiredFieldForConfigType(ColumnSetupType,tbFieldType);
        }

        private bool SelectedTypeAlreadyExists(TbFieldType tbFieldType)
        {
            Int32 curSel = ListColumns.SelectedIndex;
            // The current row is excluded, so re-choosing the row's own type does not count as a
            // duplicate. For example, with types [Account, Balance, Balance] and row 2 selected,
            // Balance still matches row 1.
            return CurrentGridConfig.Details.Where((det, idx) => idx != curSel).Any(det => det.ColumnType == tbFieldType);
        }

        private bool CurSelectionIsRequired()
        {
            Int32 iSel = ListColumns.SelectedIndex;
            // Requires a valid selected index, because it reads the row's current type.
            return GridColumnSetupService.IsRequiredFieldForConfigType(ColumnSetupType, CurrentGridConfig.Details[iSel].ColumnType);
        }

        private void EnableControls()
        {
            Int32 iSel = ListColumns.SelectedIndex;
            EnableNavigationButtons(iSel);
            // A required row's column type cannot be changed.
            ComboColumnType.IsEnabled = !CurSelectionIsRequired();
        }
        private void ShowDetails()
        {
            TrialBalanceGridConfigDetail showableData = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            // The caller has set _changingRecords, so this assignment does not reach the
            // type-change handler.
            ComboColumnType.SelectedValue = showableData.ColumnType;

            //ReportID:- 1 (Trial Balance), 
            //              8 (Adjusting/Reclass), 
            //              4 (Rollforward), 
            //             13 (SUMMARY ADJUSTING/RECLass) 

            if (showableData.ColumnType == TbFieldType.AccountNumber && ReportOptions != null
                && (ReportOptions.ReportId == 1 || ReportOptions.ReportId == 8 || ReportOptions.ReportId == 4 || ReportOptions.ReportId == 13)
                && ColumnSetupType != GridColumnSetupType.TrialBalanceGrid)
            {
                // The filter text is refreshed each time an account row is shown on these report
                // types. The dialog helper and its handlers are created only once, inside the null
                // check, so they are not added again on later calls.
                FillFieldsOfAccountsFilterControl();
                _accountFilterControl.Visibility = Visibility.Visible;
                if(_accountsFilterForReportsCustomExcel== null)
                {
                    _accountsFilterForReportsCustomExcel = new AccountsFilterForReportsCustomExcel(ReportOptions, null);

                    // Assign event method to clear other report column account filters
                    _accountsFilterForReportsCustomExcel.SetFilterDetail +=
                        AccountsFilterForReportsCustomExcelSetFilterDetail;
                    _accountFilterControl._buttonFilter.Click += FilterClick;
                }
            }
            else
            {
                _accountFilterControl.Visibility = Visibility.Collapsed;
            }

            BalanceDetailControl.Visibility = showableData.ColumnType == TbFieldType.Balance ? Visibility.Visible : Visibility.Collapsed;

            if (IsReportColumnType(ColumnSetupType))
            {
                // Whether the subsidiary panel shows depends on the balance key, not the column
                // type, and it is decided only in report mode. In grid mode this method leaves its
                // visibility as it is.
                SubsidiaryFilerControl.Visibility = showableData.BalanceDefinitionKey == SubsidiaryBalanceTypeValue
                ? Visibility.Visible : Visibility.Collapsed;
            }

            GroupingDetailControl.Visibility = (showableData.ColumnType == TbFieldType.GroupingCode || showableData.ColumnType == TbFieldType.GroupingSubcode) ? Visibility.Visible : Visibility.Collapsed;

            if (CurrentBinder.IsDivision)
            {
                _divisionDetailControl.Visibility = showableData.ColumnType == TbFieldType.AccountNumber ? Visibility.Visible : Visibility.Collapsed;
                // Hide Divisional filter if Report Type is Accountspreadsheet.
                if (ReportOptions != null && ReportOptions.RptType.Equals(ReportType.AccountSpreadsheet))
                {
                    _divisionDetailControl.Visibility = Visibility.Collapsed;
                }

                // The division text below is always set on the first AccountNumber row, whichever
                // row is selected.
                TrialBalanceGridConfigDetail accountFilters = CurrentGridConfig.Details.FirstOrDefault(accntdetail => accntdetail.ColumnType == TbFieldType.AccountNumber);
                // Setup Divisional Description
                if (accountFilters != null)
                {
                    // An empty display name is rebuilt from the stored division selection.
                    if (string.IsNullOrEmpty(accountFilters.DivisionDisplayName))
                    {
                        accountFilters.DivisionDisplayName =
                            DivisionValidationService.GetDivisionalViewDisplayName(
                                accountFilters.DivisionsSelected, Divisions);
                    }

                    if (!string.IsNullOrEmpty(accountFilters.DivisionsSelected))
                    {
                        // A named selection other than "-1" switches the row to showing selected
                        // divisions and loads the selected Division objects.
                        if (!string.IsNullOrEmpty(accountFilters.DivisionDisplayName) && (accountFilters.DivisionsSelected != "-1"))
                        {
                            accountFilters.ShowAllDivisions = false;
                            accountFilters.ShowSelectedDivisions = true;
                            accountFilters.SelectedDivisions = DivisionValidationService.GetSelectedDivisions(
                                accountFilters.DivisionsSelected, Divisions);
                        }
                        if (!accountFilters.ShowAllDivisions)
                        {
                            accountFilters.ShowSelectedDivisions = true;
                        }
                        if (accountFilters.ShowSelectedDivisions)
                        {
                            // For example, with a display name of "North", the description becomes
                            // the account column label followed by " (North)".
                            accountFilters.SetupViewColumnDescription =
                                string.IsNullOrEmpty(accountFilters.DivisionDisplayName) ?
                                    SharedResources.Enums.Enumerations.TbFieldType_AccountNumber :
                                    SharedResources.Enums.Enumerations.TbFieldType_AccountNumber+ " (" +
                                    accountFilters.DivisionDisplayName + ")";
                        }
                    }
                }
            }

            #region Fund Group Control
            if (CurrentBinder.IsFundGroup)
            {
                _fundGroupingDetailControl.Visibility = showableData.ColumnType == TbFieldType.AccountNumber ? Visibility.Visible : Visibility.Collapsed;
            }
            #endregion

            VarianceDetailControl.Visibility = showableData.ColumnType == TbFieldType.Variance ? Visibility.Visible : Visibility.Collapsed;

            UserdefinedControl.Visibility = showableData.ColumnType == TbFieldType.UserDefined ? Visibility.Visible : Visibility.Collapsed;

            // The tax code panel is always collapsed here.
            TaxCodeDetailControl.Visibility = Visibility.Collapsed;

            if (VarianceDetailControl.Visibility == Visibility.Visible)
            {
                // The variance control receives the whole config before the selected row.
                VarianceDetailControl.SetCurrentGridConfig(CurrentGridConfig);
                VarianceDetailControl.SetConfigDetail(showableData);
            }

            if (UserdefinedControl.Visibility == Visibility.Visible)
            {
                TxtLabel.Text = showableData.UserDefinedColumnLabel;

                //// Required for trapping Keydown
                TxtLabel.Focus();
            }

            if (SubsidiaryFilerControl.Visibility == Visibility.Visible && SubsidiaryFilerControl.ComboSubsidiary != null)
            {
                // Picks the subsidiary whose AccountBalanceIndex matches the row's. If none
                // matches, the combo goes to its first item and the panel gets a placeholder with
                // an empty label and index -1. For example, a row index of 2 with binders indexed
                // 0 and 1 gets the placeholder.
                SubsidiaryFilerControl.SelectedSubsidiary = null;
                if (SubsidaryBinders != null)
                {
                    foreach (SubsidiaryBinder binder in SubsidaryBinders)
                    {
                        if (binder.AccountBalanceIndex == showableData.AccountBalanceIndex)
                        {
                            SubsidiaryFilerControl.ComboSubsidiary.SelectedItem = binder;
                            SubsidiaryFilerControl.SelectedSubsidiary = binder;
                            break;
                        }
                    }
                }
                if (SubsidiaryFilerControl.SelectedSubsidiary == null)
                {
                    SubsidiaryFilerControl.ComboSubsidiary.SelectedIndex = 0;
                    SubsidiaryFilerControl.SelectedSubsidiary = new SubsidiaryBinder { Label = string.Empty, AccountBalanceIndex = -1 };
                }
            }

            // Every sub-control gets the same row object. Their OnDetailChanged handlers later
            // copy from their ConfigDetail back into the selected row.
            BalanceDetailControl.ConfigDetail = showableData;
            GroupingDetailControl.ConfigDetail = showableData;
            TaxCodeDetailControl.ConfigDetail = showableData;
            SubsidiaryFilerControl.ConfigDetail = showableData;
            _divisionDetailControl.ConfigDetail = showableData;
            _fundGroupingDetailControl.ConfigDetail = showableData;
        }


        private void FilterClick(object sender, RoutedEventArgs e)
        {
            // Passes the selected row index and the field name "Account" to the dialog helper.
            _accountsFilterForReportsCustomExcel.OnFilterClick(ListColumns.SelectedIndex, "Account");
        }

        private void AccountsFilterForReportsCustomExcelSetFilterDetail(object sender, GenericEventArgs<FilterDetailAction> e)
        {
            if (e.Data == FilterDetailAction.None)
            {
                return;
            }

            // The result is applied only when the dialog is dirty and the action is ApplyFilter. A
            // comparison of None clears the filter to null before it is copied into ReportOptions,
            // which is then marked dirty.
            if (_accountsFilterForReportsCustomExcel.FilterDialogIsDirty && _accountsFilterForReportsCustomExcel
                    .ReportOption.FilterDetail.Action == FilterDetailAction.ApplyFilter)
            {
                if (_accountsFilterForReportsCustomExcel.ReportOption.FilterDetail.Comparison.Index ==
                     FilterFieldComparisonIndex.None)

                {
                    _accountsFilterForReportsCustomExcel.ReportOption.FilterDetail = null;
                }

                ReportOptions.IsDirty = true;
                ReportOptions.FilterDetail =
                    _accountsFilterForReportsCustomExcel.ReportOption.FilterDetail;
            }
            FillFieldsOfAccountsFilterControl();
            RaiseEventforSettingFilterDetail();
            
        }

        private void FillFieldsOfAccountsFilterControl()
        {
            FilterDetail filter = ReportOptions.FilterDetail;
            // If there is no filter, or all three parts are null, both text boxes are cleared.
            if (filter == null || (filter.BaseComparisonValue == null && filter.Comparison == null && filter.LimitComparisonValue == null))
            {
                _accountFilterControl._textCondition.Text = "";
                _accountFilterControl._textFilterType.Text = "";
                return;
            }

            _accountFilterControl._textCondition.Text = filter.BaseComparisonValue;
            if (filter.Comparison == null)
                return;
            _accountFilterControl._textFilterType.Text = filter.Comparison.ComparisonText;
            // A range filter shows both bounds, for example "100 to 200".
            if (filter.Comparison.Index == FilterFieldComparisonIndex.IsBetween)
            {
                _accountFilterControl._textCondition.Text = string.Format(
                    filter.BaseComparisonValue + " to " + filter.LimitComparisonValue);
            }
        }

        private void RaiseEventforSettingFilterDetail()
        {
            // bubble the event to listeners 
            if (SetFilterForAccount != null)
            {
                SetFilterForAccount(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sets the itemsources in listbox and combobox and sets the selected value if applicable
        /// </summary>
        private void PopulateColumnList(int selectedIndex)
        {
            if (CurrentGridConfig.Details == null)
            {
                return;
            }

            // GenerateUserDefinedText writes the description of every row, empty for all but
            // user-defined rows, before the config generates its own list text.
            _initializingColumnList = true;

            GenerateUserDefinedText(CurrentGridConfig);

            CurrentGridConfig.GenerateSetupViewColumnListText();

            // Details is a plain list with no change notifications, so the source is cleared and
            // set again to make ListColumns re-read the same list.
            ListColumns.ItemsSource = null;

            ListColumns.ItemsSource = CurrentGridConfig.Details;

            if (CurrentGridConfig.Details.Count == 0) return;
            // Going through -1 makes the final assignment raise SelectionChanged even when the
            // index is unchanged. The flag is still true for the -1 change, so only the second
            // change reaches HandleSelectionChange.
            ListColumns.SelectedIndex = -1;
            _initializingColumnList = false;
            ListColumns.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// For example, a user-defined row labelled "Cost" becomes "User Defined (Cost)", one with
        /// no label becomes "User Defined", and every other type gets an empty string.
        /// </summary>
        private void GenerateUserDefinedText(TrialBalanceGridConfig config)
        {
            foreach (TrialBalanceGridConfigDetail detail in config.Details)
            {
                StringBuilder detBuilder = new StringBuilder();
                switch (detail.ColumnType)
                {
                    case TbFieldType.UserDefined:
                        detBuilder.Append(string.IsNullOrEmpty(detail.UserDefinedColumnLabel)
                                              ? "User Defined"
                                              : string.Format("User Defined ({0})",
                                                              detail.UserDefinedColumnLabel));
                        break;
                }
                detail.SetupViewColumnDescription = detBuilder.ToString();
            }
        }

        private void CopyCurrentColumn()
        {
            // The copy gets a new column id and its FiscalYearOffset reset to 0. It is appended at
            // the end and selected.
            TrialBalanceGridConfigDetail copyDetail =
                new TrialBalanceGridConfigDetail(CurrentGridConfig.Details[ListColumns.SelectedIndex])
                    {
                        UniqueColumnId = CurrentGridConfig.GetNextColumnId(),
                        FiscalYearOffset = 0
                    };


            CurrentGridConfig.Details.Add(copyDetail);

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(CurrentGridConfig.Details.Count - 1);
        }

        private void HandleSelectionChange()
        {
            if (_initializingColumnList)
            {
                return;
            }

            //Verify that selectedIndex is not out-of-range.
            if(CurrentGridConfig.Details.Count <= ListColumns.SelectedIndex) 
            {
                return;
            }

            // The flag is held around both calls, so setting the combo value in ShowDetails does
            // not rebuild the row.
            _changingRecords = true;
            ShowDetails();
            EnableControls();

            _changingRecords = false;
        }

        private void PopulateColumnTypesCombo()
        {
            GridColumnSetupService service = new GridColumnSetupService();

            // If  ReportOptions is not null and (ReportType is TbView or FinancialValidationWorksheet or TbStandard )
            // then Skip Tax Code column type(s) for M2/M3 Tax column types,
            //      if workpaperReport is checked for that report type.
            if (ReportOptions != null)
            {
                if (ReportOptions.RptType == ReportType.TbView ||
                    ReportOptions.RptType == ReportType.FinancialValidationWorksheet ||
                    ReportOptions.RptType == ReportType.TbStandard)
                {
                    // Include tax columns for standard reports,
                    //  but exclude tax columns for "Workpaper" reports.
                    if (ReportOptions.WorkpaperReport)
                    {
                        IsCustomWorkpaper = false;
                    }
                }
            }
            // The tax flag is true only when the binder has both a tax software vendor and a tax
            // entity type.
            _columnTypes = service.GetColumnChoices(ColumnSetupType,
                ((CurrentBinder.TaxSoftwareVendor != TaxCodeVendor.None) &&
                ((CurrentBinder.TaxEntityType != TaxCodeEntityType.None ))), IsCustomWorkpaper,
                CurrentBinder.TaxSoftwareVendor, CurrentBinder.TaxEntityType);
            ComboColumnType.DisplayMemberPath = "Value";
            ComboColumnType.SelectedValuePath = "Key";
            ComboColumnType.ItemsSource = _columnTypes;
        }

        private void SubscribeToEvents()
        {
            // SubsidiaryFilerControl shares the balance handler, so a subsidiary change goes
            // through the same copy and reset logic.
            BalanceDetailControl.OnDetailChanged += OnBalanceDetailChanged;
            GroupingDetailControl.OnDetailChanged += GroupingDetailChanged;
            _divisionDetailControl.OnDetailChanged += DivisionDetailChanged;
            _fundGroupingDetailControl.OnDetailChanged += FundDetailChanged;
            TaxCodeDetailControl.OnDetailChanged += TaxCodeDetailChanged;
            VarianceDetailControl.OnDetailChanged += VarianceDetailControlOnDetailChanged;
            SubsidiaryFilerControl.OnDetailChanged += OnBalanceDetailChanged;

            _dataManager.TbGridConfigDetailsLoaded += DataManager_AllRecordsLoaded;
          
            // Removing before adding keeps a handler from being attached twice. Removing a handler
            // that was never attached has no effect.
            ListColumns.SelectionChanged -= ListColumns_SelectionChanged;
            ListColumns.SelectionChanged += ListColumns_SelectionChanged;

            ComboColumnType.SelectionChanged -= ComboColumnType_SelectionChanged;
            ComboColumnType.SelectionChanged += ComboColumnType_SelectionChanged;

            TxtLabel.TextChanged -= TxtLabel_TextChanged;
            TxtLabel.TextChanged += TxtLabel_TextChanged;
        }

        private GroupingSchedule GetDefaultGroupingSchedule()
        {
            // The first loaded schedule is the default, and the result is null when the list is
            // empty. GroupingSchedules must already be loaded.
            if (GroupingSchedules.Count == 0)
            {
                return null;
            }
            return GroupingSchedules[0];
        }

        /// <summary>
        /// Removes at most one dependent row. For a GroupingCode row, it removes the first
        /// GroupingSubcode with the same schedule key. For example, with code schedule 5 and
        /// subcode rows keyed 3 and 5, the row keyed 5 is removed. For TaxCode or M3TaxCode, the
        /// sole matching subcode is removed. When there are several, the loop looks for one whose
        /// GroupingScheduleKey is 0. Any other type removes nothing.
        /// </summary>
        private void RemoveSubcodesForColumn(TrialBalanceGridConfigDetail column)
        {
            TbFieldType subcodeType;
            Int32 targetGSKey = 0;
            switch (column.ColumnType)
            {
                case TbFieldType.GroupingCode:
                    subcodeType = TbFieldType.GroupingSubcode;
                    targetGSKey = column.GroupingScheduleKey;
                    break;
                case TbFieldType.M3TaxCode:
                    subcodeType = TbFieldType.M3TaxSubcode;
                    break;
                case TbFieldType.TaxCode:
                    subcodeType = TbFieldType.TaxSubcode;
                    break;
                case TbFieldType.TaxSubcode:
                    return;
                default:
                    return;
            }

            if (subcodeType == TbFieldType.None)
            {
                return;
            }

            List<TrialBalanceGridConfigDetail> subcodes = CurrentGridConfig.Details
                .Where(det => det.ColumnType == subcodeType).ToList();

            if (column.ColumnType != TbFieldType.GroupingCode && subcodes.Count == 1)
            {
                CurrentGridConfig.Details.Remove(subcodes[0]);
                return;
            }

            foreach (TrialBalanceGridConfigDetail subcode in subcodes)
            {
                if (subcode.GroupingScheduleKey == targetGSKey)
                {
                    CurrentGridConfig.Details.Remove(subcode);
                    return;
                }
            }
        }

        private void VerifyM3TaxCodeExists()
        {
            if (CurrentGridConfig.DoesM3TaxCodeExist())
            {
                return;
            }
            // Special case check for M3 code.  Must have a TaxCodeKed (0)
            //  because TaxCodeHelper.GetTaxCode only checks here.
            TrialBalanceGridConfigDetail defaultM3Config
                = new TrialBalanceGridConfigDetail
                    {
                        ColumnType = TbFieldType.M3TaxCode,
                    };
            // The new code row goes in at the selected index, which pushes the current row down by
            // one.
            CurrentGridConfig.Details.Insert(ListColumns.SelectedIndex, defaultM3Config);
        }

        private void VerifyTaxCodeExists()
        {
            if (CurrentGridConfig.DoesTaxCodeExist())
            {
                return;
            }

            TrialBalanceGridConfigDetail defaultTaxCode =
                new TrialBalanceGridConfigDetail
                    {
                       ColumnType = TbFieldType.TaxCode
                    };

            // Inserted at the selected index, in the same way as VerifyM3TaxCodeExists.
            CurrentGridConfig.Details.Insert(ListColumns.SelectedIndex, defaultTaxCode);
            
        }

        /// <summary>
        /// This accepts data from a live DataProvider or one that has been setup 
        /// for testing UserControls and does all initialization.
        /// </summary>
        private void FinishLoadingControl()
        {
            GroupingDetailControl.GroupingSchedules = GroupingSchedules;
            _divisionDetailControl.IsDivision = CurrentBinder.IsDivision;
            _divisionDetailControl.Divisions = Divisions;
            _fundGroupingDetailControl.IsFundGroup = CurrentBinder.IsFundGroup;
            if (CurrentBinder.IsFundGroup)
            {
                _fundGroupingDetailControl.FundGroupGrouping = FundGroupGrouping;
                bool showSub = FundValidationService.HasGSequence(FundGroupGrouping.Mask);
                _fundGroupingDetailControl.ShowSub = showSub;
            }
            if (CurrentBinder.IsFundGroup)
            {
                // If the binder is both a fund group and divisional, the division height of 100 is
                // set last and takes effect.
                rowFundDivision.Height = new GridLength(150);
            }

            if (CurrentBinder.IsDivision)
            {
                rowFundDivision.Height = new GridLength(100);
            }

            BalanceDetailControl.BalanceDefinitions = BalanceDefinitions;
            SubsidiaryFilerControl.SubsidaryBinders = SubsidaryBinders;
            HideAllDetailControls();
            ShowHideTabControl();
            // The combo must be filled before InitializeData selects the first row, because
            // ShowDetails sets its SelectedValue.
            PopulateColumnTypesCombo();
            InitializeData();
            if (BalanceDetailControl != null && ReportOptions != null)
            {
                if (ReportOptions.RptType.Equals(ReportType.AccountSpreadsheet))
                {
                    // The include-totals option appears only for AccountSpreadsheet reports.
                    BalanceDetailControl.ShowIncludeTotals = true;
                }
            }
        }

        /// <summary>
        /// Each loader callback sets its own flag, and FinishLoadingControl runs from whichever
        /// callback sees all flags set. Optional data that does not apply to the binder has its
        /// flag set before any loader runs, so the last loader to finish sees every flag set.
        /// </summary>
        private void LoadBalsAndAcctGrpDefinitions()
        {
            // Data that does not apply to the binder counts as already loaded. For example, with a
            // consolidated binder only, the two definition loads leave the subsidiary flag false,
            // and FinishLoadingControl runs from SubsidiaryBindersLoaded. With none of the three
            // options, it runs from BalanceDefinitionsLoaded.
            _subsidiaryBinderLoaded = !CurrentBinder.IsConsolidated;
            _divsionsLoaded = !CurrentBinder.IsDivision;
            _fundLoaded = !CurrentBinder.IsFundGroup;

            // Each provider call returns its data directly, and the result goes straight into its
            // callback, so the loads complete in the order written.
            GroupingSchedulesLoaded(DataProvider.LoadFirmLevelGroupings());

            BalanceDefinitionsLoaded(DataProvider.LoadBalanceDefinitions());

            if (CurrentBinder.IsConsolidated)
            {
                SubsidiaryBindersLoaded(DataProvider.LoadSubsidiaryBinders(CurrentBinder.Id));
            }
            if (CurrentBinder.IsDivision)
            {
                ActiveDivisionsLoaded(DataProvider.LoadActiveDivisions(DataProvider.TargetBinderInfo.TrialBalanceKey));
            }

            if (CurrentBinder.IsFundGroup)
            {
                ActiveFundGroupingLoaded(DataProvider.LoadFundGroupingByKey(CurrentBinder.FundGroupGroupingKey));
            }
        }

        private void BalanceDefinitionsLoaded(IEnumerable<BalanceDefinition> e)
        {
            // Sets _gsLoaded, which every check requires together with _balsLoaded.
            _gsLoaded = true;
            BalanceDefinitions = e.ToList();
            if (_balsLoaded && _gsLoaded && _subsidiaryBinderLoaded && _divsionsLoaded && _fundLoaded)
            {
                FinishLoadingControl();
            }
        }

        private void GroupingSchedulesLoaded(IEnumerable<GroupingSchedule> e)
        {
            // Sets _balsLoaded, which every check requires together with _gsLoaded.
            _balsLoaded = true;
            GroupingSchedules = e.ToList();
            if (_balsLoaded && _gsLoaded && _subsidiaryBinderLoaded && _divsionsLoaded && _fundLoaded)
            {
                FinishLoadingControl();
            }
        }

        private void SubsidiaryBindersLoaded(IEnumerable<SubsidiaryBinder> e)
        {
            // Only called for consolidated binders, since the flag starts true for all others.
            _subsidiaryBinderLoaded = true;
            SubsidaryBinders = e.ToList();
            if (_balsLoaded && _gsLoaded && _subsidiaryBinderLoaded && _divsionsLoaded && _fundLoaded)
            {
                FinishLoadingControl();
            }
        }

        /// <summary>
        /// Also runs for changes made from code, such as ShowDetails filling TxtLabel with a
        /// different text. Each run writes the label, marks the config changed and rebuilds the
        /// list.
        /// </summary>
        private void TxtLabel_TextChanged(object sender, TextChangedEventArgs e)
        {
            TrialBalanceGridConfigDetail config = CurrentGridConfig.Details[ListColumns.SelectedIndex];

            if (config != null)
            {
                // The 25-character limit is applied while the row's description is still the bare
                // "User Defined".
                if (config.SetupViewColumnDescription == "User Defined")
                {
                    TxtLabel.MaxLength = 25;
                }
            }

            String label = TxtLabel.Text;

            if (config != null)
            {
                config.UserDefinedColumnLabel = label;
                // The description is rebuilt in the same format GenerateUserDefinedText uses, so
                // the list text and the editor agree.
                config.SetupViewColumnDescription = string.IsNullOrEmpty(label)
                                                        ? "User Defined"
                                                        : string.Format("User Defined ({0})", label);
            }

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(ListColumns.SelectedIndex);
        }
        private void ActiveDivisionsLoaded(List<Division> e)
        {
            // Only called for divisional binders.
            _divsionsLoaded = true;
            Divisions = e.ToList();
            if (_balsLoaded && _gsLoaded && _subsidiaryBinderLoaded && _divsionsLoaded && _fundLoaded)
            {
                FinishLoadingControl();
            }
        }

        private void ActiveFundGroupingLoaded(FundGroupGrouping e)
        {
            // Only called for fund group binders.
            _fundLoaded = true;
            FundGroupGrouping = e;
            if (_balsLoaded && _gsLoaded && _subsidiaryBinderLoaded && _divsionsLoaded && _fundLoaded)
            {
                FinishLoadingControl();
            }
        }
        /// <summary>
        /// Copies the division selection and its display name from the division control into the
        /// selected row.
        /// </summary>
        private void DivisionDetailChanged(object sender, EventArgs e)
        {
            TrialBalanceGridConfigDetail config;
            TrialBalanceGridConfigDetail newConfig;

            config = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            newConfig = _divisionDetailControl.ConfigDetail;

            config.DivisionsSelected = newConfig.DivisionsSelected;
            config.DivisionDisplayName = newConfig.DivisionDisplayName;

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(ListColumns.SelectedIndex);
        }
        /// <summary>
        /// Copies the fund filter type and the saved fund items from the fund control into the
        /// selected row.
        /// </summary>
        private void FundDetailChanged(object sender, EventArgs e)
        {
            TrialBalanceGridConfigDetail config;
            TrialBalanceGridConfigDetail newConfig;

            config = CurrentGridConfig.Details[ListColumns.SelectedIndex];
            newConfig = _fundGroupingDetailControl.ConfigDetail;

            config.FundFilterType = newConfig.FundFilterType;
            config.SavedSelectedFundItems = newConfig.SavedSelectedFundItems;

            CurrentGridConfig.RecordChanged = true;
            PopulateColumnList(ListColumns.SelectedIndex);
        }

        private void TxtLabel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.OemMinus)
            {
                ModifierKeys _currentModifierKey = Keyboard.Modifiers;
                // Compares the name of the current modifier set with the text "RightShift". For
                // example, Shift gives "Shift", which is contained, so the key is marked handled
                // and not typed. None gives "None" and Control gives "Control", and neither is
                // contained, so those pass through.
                if (Key.RightShift.ToString().Contains(_currentModifierKey.ToString()))
                {
                    e.Handled = true;
                }
            }
        }
    }
    #endregion


}

/*
 * Edits trial balance report options in a WPF control by handing the binder, data provider and
 * options down to the tbControl and ViewDetailControl children. Callers set CurrentBinder,
 * DataProvider and ReportOptions or TrialBalanceKey, then call Load, which fills in a default
 * column layout when none exists and opens an edit session on the options. Events from
 * ViewDetailControl mark the options dirty or copy its filter back. OK trims subsidiary columns
 * before raising OkClicked, and Cancel raises CancelClicked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.OfficeCommon.Services;
using GarneBex.BusinessObjects.EngagementManagement;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for TrialBalanceReportOptionsControl.xaml
    /// </summary>
    public partial class TrialBalanceReportOptionsControl : UserControl
    {
        private EngagementBinder _currentBinder;
        public EngagementBinder CurrentBinder
        {
            get
            {
                return _currentBinder;
            }
            set
            {
                // Only a different reference is stored and passed on to tbControl, so assigning
                // the same binder again does nothing.
                if (_currentBinder != value)
                {
                    _currentBinder = value;
                    tbControl.CurrentBinder = _currentBinder;
                }
            }
        }

        public TrialBalanceReportOptions ReportOptions { get; set; }

        public ReportOptions Options
        {
            get
            {
                return ReportOptions;
            }
            set
            {
                // The as cast means assigning options of another type leaves ReportOptions null,
                // and FinishInitializing then replaces it with a new empty instance.
                ReportOptions = value as TrialBalanceReportOptions;
            }
        }

        public int TrialBalanceKey { get; set; }
        
        private OfficeDataProvider _officeDataProvider;
        public OfficeDataProvider DataProvider
        {
            get
            {
                return _officeDataProvider;
            }
            set
            {
                if (_officeDataProvider != value)
                {
                    _officeDataProvider = value;
                    tbControl.DataProvider = _officeDataProvider;
                    ViewDetailControl.DataProvider = _officeDataProvider;
                }
            }
        }
                
        public TrialBalanceReportOptionsControl()
        {
            InitializeComponent();

            ViewDetailControl.ConfigObjectChanged += ViewDetailControl_ConfigObjectChanged;
            ViewDetailControl.SetFilterForAccount += ViewDetailControlSetFilterForAccount;
        }

        public EventHandler OkClicked { get; set; }

        public EventHandler CancelClicked { get; set; }

        public void Load()
        {
            // A key of 0 counts as unset, so the key stored on the options is used instead.
            if (TrialBalanceKey == 0 && ReportOptions != null)
            {
                TrialBalanceKey = ReportOptions.TrialBalanceKey;
            }
            
            FinishInitializing();
        }

        private void FinishInitializing()
        {
            if(ReportOptions == null)
            {
                ReportOptions = new TrialBalanceReportOptions();
            }
            // Defaults are built when the config, its detail list or its entries are missing. This
            // reads CurrentBinder.IsConsolidated, so the binder must be set before Load.
            if (ReportOptions.ReportConfigDetails == null || ReportOptions.ReportConfigDetails.Details == null || ReportOptions.ReportConfigDetails.Details.Count == 0)
            {
                ReportOptions.ReportConfigDetails = GridColumnSetupService.GetDefaultConfigForType(GridColumnSetupType.TrialBalanceReport, TrialBalanceKey, CurrentBinder.IsConsolidated);
                ReportOptions.ReportConfigDetails.GenerateSetupViewColumnListText();
            }
            
            tbControl.SetReportOptions(ReportOptions);
            ViewDetailControl.CurrentGridConfig = ReportOptions.ReportConfigDetails;
            ViewDetailControl.ColumnSetupType = GridColumnSetupType.TrialBalanceReport;
            ViewDetailControl.CurrentBinder = CurrentBinder;
            ViewDetailControl.ReportOptions = Options;
            
            // The check stops a second call to Load from starting another edit session on the same
            // options.
            if (!ReportOptions.IsInEditMode)
            {
                ReportOptions.BeginEdit();
            }
        }

        void ViewDetailControl_ConfigObjectChanged(object sender, EventArgs e)
        {
            ReportOptions.IsDirty = true;
        }

        void ViewDetailControlSetFilterForAccount(object sender, EventArgs e)
        {
            // The handler unsubscribes itself, so only the first SetFilterForAccount event copies
            // the filter.
            ViewDetailControl.SetFilterForAccount -= ViewDetailControlSetFilterForAccount;
            // Options returns ReportOptions, so the filter is written onto the same options object
            // this control edits.
            Options.FilterDetail = ViewDetailControl.ReportOptions.FilterDetail;
        }

        private void CheckSubsidiaries()
        {
            bool isSubsidiaries = false;
            if (ViewDetailControl.CurrentGridConfig != null)
            {
                // The loop only sets a flag, so it is true if at least one detail has index -1
                // with the description "Subsidiaries".
                foreach (TrialBalanceGridConfigDetail item in ViewDetailControl.CurrentGridConfig.Details.Where(item =>
                        item.AccountBalanceIndex == -1 && item.BalanceDescription == "Subsidiaries"))
                {
                    isSubsidiaries = true;
                }
                if (isSubsidiaries)
                {
                    // Example: three "Subsidiaries" details with indexes -1, 0 and 2 leave only
                    // the -1 entry, and details with other descriptions are kept.
                    ViewDetailControl.CurrentGridConfig.Details.RemoveAll(
                        p => p.AccountBalanceIndex != -1 && p.BalanceDescription == "Subsidiaries");
                }
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Trimming happens before the OkClicked handler runs, so the handler sees the reduced
            // column list.
            CheckSubsidiaries();

            // The handler is copied to a local before the null-conditional call, and both buttons
            // send an empty GenericEventArgs.
            var handler = OkClicked;
            handler?.Invoke(this, new GenericEventArgs<object>());
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            var handler = CancelClicked;
            handler?.Invoke(this, new GenericEventArgs<object>());
        }
    }
}

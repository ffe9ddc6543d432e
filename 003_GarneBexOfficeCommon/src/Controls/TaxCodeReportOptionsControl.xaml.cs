/*
 * Hosts a tax code picker and a grid-column detail view, and keeps one TaxCodeReportOptions object
 * shared between them. Setting DataProvider, CurrentBinder or TaxCodes pushes the new value down
 * to the child controls. Load raises LoadStateStatusLoaded with false, hands the binder to the
 * detail view, fetches the binder's tax codes synchronously and runs FinishInitializing.
 * FinishInitializing fills in default options and a default column config where they are missing,
 * gives both to the children and puts the options into edit mode. Detail-view changes mark the
 * options dirty, OK prunes subsidiary columns before raising OkClicked, and SaveOptions persists
 * the options. CurrentBinder and DataProvider must be set before Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Services;
using GarneBex.BusinessObjects.TrialBalance;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class TaxCodeReportOptionsControl : UserControl
    {
        private EngagementBinder _currentBinder;
        private OfficeDataProvider _officeDataProvider;

        public OfficeDataProvider DataProvider
        {
            get => _officeDataProvider;
            set
            {
                // Forwards only when the reference changes, so assigning the same provider again
                // does not touch the children.
                if (_officeDataProvider != value)
                {
                    _officeDataProvider = value;
                    TaxCodeControl.DataProvider = _officeDataProvider;
                    ViewDetailControl.DataProvider = _officeDataProvider;
                }
            }
        }

        public EngagementBinder CurrentBinder
        {
            get => _currentBinder;
            set
            {
                if (_currentBinder != value)
                {
                    _currentBinder = value;
                    TaxCodeControl.CurrentBinder = _currentBinder;
                }
            }
        }

        public TaxCodeReportOptions ReportOptions { get; set; }

        /// <summary>
        /// Exposes the same object as ReportOptions under the base type; assigning anything that is
        /// not a TaxCodeReportOptions sets ReportOptions to null, and FinishInitializing then
        /// replaces it with defaults.
        /// </summary>
        public ReportOptions Options
        {
            get => this.ReportOptions;
            set { this.ReportOptions = value as TaxCodeReportOptions; }
        }

        public event EventHandler<GenericEventArgs<bool>> LoadStateStatusLoaded;

        private List<TaxCode> _taxCodes;
        public List<TaxCode> TaxCodes
        {
            get => _taxCodes;
            set
            {
                if (_taxCodes != value)
                {
                    _taxCodes = value;
                    TaxCodeControl.TaxCodes = _taxCodes;
                }
            }
        }

        public int TrialBalanceKey { get; set; }

        public bool IsLoaded { get; set; }

        public TaxCodeReportOptionsControl()
        {
            InitializeComponent();
            IsLoaded = false;
            _taxCodesLoading = false;

            ViewDetailControl.ConfigObjectChanged += ViewDetailControlConfigObjectChanged;
            ViewDetailControl.SetFilterForAccount += ViewDetailControlSetFilterForAccount;
        }

        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void TaxCodeOptionsLoaded(TaxCodeReportOptions e)
        {
            FinishInitializing(e);
        }

        /// <summary>
        /// GetTaxCodes sets this just before calling OnTaxCodesLoaded and OnTaxCodesLoaded clears
        /// it afterwards; OnTaxCodesLoaded does nothing while it is false.
        /// </summary>
        bool _taxCodesLoading;
        private void GetTaxCodes()
        {
            // The binder's enum values and Id are converted to int for the query, with grouping
            // key -1 and M3 types off. The collection comes back directly, so loading is finished
            // when GetTaxCodes returns.
            var taxCodeResult = DataProvider.LoadTaxCodesByEngagement(new TaxCodeQueryParams()
            {
                VendorId = Convert.ToInt32(CurrentBinder.TaxSoftwareVendor),
                EntityType = Convert.ToInt32(CurrentBinder.TaxEntityType),
                GetM3Types = false,
                TaxCodeGroupingKey = -1,
                BinderKey = Convert.ToInt32(CurrentBinder.Id)
            });

            _taxCodesLoading = true;

            OnTaxCodesLoaded(taxCodeResult);
        }

        private void OnTaxCodesLoaded(System.Collections.ObjectModel.ObservableCollection<TaxCode> taxcodes)
        {
            if (_taxCodesLoading)
            {
                // Copying into a new List gives the TaxCodes setter a new reference, so it always
                // pushes the codes to TaxCodeControl.
                TaxCodes = new List<TaxCode>(taxcodes);

                FinishInitializing();

                IsLoaded = true;

                _taxCodesLoading = false;
            }
        }

        private void ViewDetailControlConfigObjectChanged(object sender, EventArgs e)
        {
            // Needs ReportOptions to be non-null, which FinishInitializing guarantees once Load
            // has run.
            ReportOptions.IsDirty = true;
        }

        private void ViewDetailControlSetFilterForAccount(object sender, EventArgs e)
        {
            // The handler unsubscribes itself first, so FilterDetail is copied from the detail
            // view only on the first SetFilterForAccount event.
            ViewDetailControl.SetFilterForAccount -= ViewDetailControlSetFilterForAccount;

            Options.FilterDetail = ViewDetailControl.ReportOptions.FilterDetail;
        }

        public void SaveOptions()
        {
            DataProvider.SaveTaxCodeReportOptions(this.ReportOptions);
        }

        public void Load()
        {
            // Listeners receive false at the start of Load.
            LoadStateStatusEvent(false);

            // The binder must be in place before GetTaxCodes, because GetTaxCodes and
            // FinishInitializing both read CurrentBinder.
            ViewDetailControl.CurrentBinder = CurrentBinder;

            GetTaxCodes();
        }

        private void FinishInitializing(TaxCodeReportOptions taxCodeReportOptions)
        {
            this.Options = taxCodeReportOptions;

            FinishInitializing();
        }

        private void FinishInitializing()
        {
            // The defaults are the account-detail format, only codes with activity, and all codes
            // shown.
            if (ReportOptions == null)
            {
                ReportOptions = new TaxCodeReportOptions()
                {
                    ReportFormat = TaxCodeRptFormat.TaxCodeAcctDetail,
                    IncludeEmptyCodes = false,
                    IncludeZeroBalance = false,
                    IncludeCodesWithActivity = true,
                    IncludeAllCodes = false,
                    ShowAllCodes = true,
                    ShowSelectedCodes = false,
                    IncludeM3Codes = false,
                    ShowRange = false
                };
            }

            // A missing config, a missing detail list and an empty list all count as no config.
            // The default TaxCodeSetup config is built from TrialBalanceKey and the binder's
            // consolidated flag, and then its column list text is generated.
            if (ReportOptions.ReportConfigDetails == null || ReportOptions.ReportConfigDetails.Details == null || ReportOptions.ReportConfigDetails.Details.Count == 0)
            {
                ReportOptions.ReportConfigDetails = GridColumnSetupService.GetDefaultConfigForType(GridColumnSetupType.TaxCodeSetup, TrialBalanceKey, CurrentBinder.IsConsolidated);
                ReportOptions.ReportConfigDetails.GenerateSetupViewColumnListText();
            }

            // Both children receive the same ReportOptions instance, so edits made in either end
            // up on one object.
            TaxCodeControl.SetReportOptions(ReportOptions);

            ViewDetailControl.CurrentGridConfig = ReportOptions.ReportConfigDetails;
            ViewDetailControl.ColumnSetupType = GridColumnSetupType.TaxCodeSetup;
            ViewDetailControl.CurrentBinder = CurrentBinder;
            ViewDetailControl.ReportOptions = Options;

            // Checking IsInEditMode first keeps repeated FinishInitializing calls from starting a
            // second edit.
            if (!ReportOptions.IsInEditMode)
            {
                ReportOptions.BeginEdit();
            }
        }

        private void LoadStateStatusEvent(bool status)
        {
            // Copying the delegate to a local before the null check keeps a concurrent unsubscribe
            // from nulling it between the check and the call.
            EventHandler<GenericEventArgs<bool>> handler = LoadStateStatusLoaded;
            if (handler != null)
            {
                handler(this, new GenericEventArgs<bool>(status));
            }
        }

        public event EventHandler OkClicked;

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            CheckSubsidiaries();

            if (OkClicked != null)
            {
                // The event is raised with an empty GenericEventArgs<object> through the plain
                // EventHandler signature.
                OkClicked(this, new GenericEventArgs<object>());
            }
        }

        /// <summary>
        /// If the grid config has a "Subsidiaries" column with AccountBalanceIndex -1, every
        /// "Subsidiaries" column with another index is removed. For example, entries with indexes
        /// -1, 0 and 2 leave only -1, while entries with indexes 0 and 2 alone stay unchanged.
        /// </summary>
        private void CheckSubsidiaries()
        {
            var hasSubsidiaries = false;
            if (ViewDetailControl.CurrentGridConfig != null)
            {
                // The loop only sets a flag, so it acts as Any over the same filter. The
                // description match is exact and case-sensitive.
                foreach (var subsidary in ViewDetailControl.CurrentGridConfig.Details.Where(item => item.AccountBalanceIndex == -1 && item.BalanceDescription == "Subsidiaries"))
                {
                    hasSubsidiaries = true;
                }

                if (hasSubsidiaries)
                {
                    ViewDetailControl.CurrentGridConfig.Details.RemoveAll(p => p.AccountBalanceIndex != -1 && p.BalanceDescription == "Subsidiaries");
                }
            }
        }

        public event EventHandler CancelClicked;

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, new GenericEventArgs<object>());
            }
        }
    }
}

/*
 * Hosts the divisional trial balance options form and links its two child controls to the caller.
 * Setting CurrentBinder or DataProvider passes the value down to the children. Load needs
 * CurrentBinder, and the provider when the binder is a division. Load loads the active divisions,
 * supplies a default column config if none exists, binds the options and starts an edit. Events
 * from the children come back here: a column config change marks the options dirty, a division
 * selection change updates SelectedDivisionsString, and the OK and Cancel buttons invoke the
 * caller's handlers.
 */
namespace GarneBex.OfficeCommon.Controls
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using GarneBex.BusinessObjects.EngagementManagement;
    using GarneBex.BusinessObjects.Enumerations;
    using GarneBex.BusinessObjects.Events;
    using GarneBex.BusinessObjects.Reports;
    using GarneBex.BusinessObjects.TrialBalance;
    using GarneBex.BusinessObjects.TrialBalance.GridConfig;
    using GarneBex.OfficeCommon.Services;
    #endregion

    public partial class TrialBalanceDivisionalReportOptionsControl
    {
        #region Private Fields

        private EngagementBinder _currentBinder;
        private OfficeDataProvider _officeDataProvider;

        #endregion

        #region Public Properties

        public EngagementBinder CurrentBinder
        {
            get
            {
                return _currentBinder;
            }
            set
            {
                // Assigning the binder it already holds skips the push to the child control.
                if (_currentBinder != value)
                {
                    _currentBinder = value;
                    TrialBalanceDivisionalControl.CurrentBinder = _currentBinder;
                }
            }
        }

        /// <summary>
        /// Stays null until it is assigned or until FinishInitializing creates empty options.
        /// </summary>
        public TrialBalanceDivisionalReportOptions ReportOptions
        {
            get;
            set;
        }

        public List<Division> Divisions { get; set; }

        #endregion

        #region Constructors

        public TrialBalanceDivisionalReportOptionsControl()
        {
            InitializeComponent();

            ViewDetailControl.ConfigObjectChanged += ViewDetailControl_ConfigObjectChanged;
            ViewDetailControl.SetFilterForAccount += ViewDetailControlSetFilterForAccount;
            this.TrialBalanceDivisionalControl._divisionDetailControl.OnDetailChanged += DivisionDetailChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Exposes ReportOptions as the base type. The setter uses "as", so options of any other
        /// type are stored as null, and FinishInitializing later replaces that null with new
        /// options.
        /// </summary>
        public ReportOptions Options
        {
            get
            {
                return ReportOptions;
            }
            set
            {
                ReportOptions = value as TrialBalanceDivisionalReportOptions;
            }
        }

        public EventHandler OkClicked { get; set; }

        public EventHandler CancelClicked { get; set; }

        /// <summary>
        /// A value of 0 means no key was given, and Load then takes the key from ReportOptions.
        /// </summary>
        public int TrialBalanceKey { get; set; }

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
                    TrialBalanceDivisionalControl.DataProvider = _officeDataProvider;
                    ViewDetailControl.DataProvider = _officeDataProvider;
                }
            }
        }
        #endregion

        public void Load()
        {
            // This reads ReportOptions, so options must be assigned before Load unless a nonzero
            // key was set.
            if (TrialBalanceKey == 0)
            {
                TrialBalanceKey = ReportOptions.TrialBalanceKey;
            }

            if (CurrentBinder.IsDivision)
            {
                // The active divisions are loaded with the key of the provider's target binder,
                // not with TrialBalanceKey.
                ActiveDivisionsLoaded(DataProvider.LoadActiveDivisions(DataProvider.TargetBinderInfo.TrialBalanceKey));
            }

            FinishInitializing();
        }

        private void FinishInitializing()
        {
            if (ReportOptions == null)
            {
                ReportOptions = new TrialBalanceDivisionalReportOptions();
            }
            // A missing, null or empty column list is replaced by the default divisional config,
            // built from TrialBalanceKey and whether the binder is consolidated, and its column
            // list text is generated.
            if (ReportOptions.ReportConfigDetails == null || ReportOptions.ReportConfigDetails.Details == null || ReportOptions.ReportConfigDetails.Details.Count == 0)
            {
                ReportOptions.ReportConfigDetails = GridColumnSetupService.GetDefaultConfigForType(GridColumnSetupType.TrialBalanceDivisionalReport, TrialBalanceKey, CurrentBinder.IsConsolidated);

                ReportOptions.ReportConfigDetails.GenerateSetupViewColumnListText();
            }

            // This runs after the defaults are filled in, so the bound child sees complete
            // options.
            TrialBalanceDivisionalControl.SetReportOptions(ReportOptions);

            ViewDetailControl.CurrentGridConfig = ReportOptions.ReportConfigDetails;
            ViewDetailControl.ColumnSetupType = GridColumnSetupType.TrialBalanceDivisionalReport;
            ViewDetailControl.CurrentBinder = CurrentBinder;
            ViewDetailControl.ReportOptions = Options;

            // BeginEdit is called only when the options are not already in edit mode, so calling
            // Load again does not restart the edit.
            if (!ReportOptions.IsInEditMode)
            {
                ReportOptions.BeginEdit();
            }
        }

        private void ViewDetailControl_ConfigObjectChanged(object sender, EventArgs e)
        {
            ReportOptions.IsDirty = true;
        }

        private void ViewDetailControlSetFilterForAccount(object sender, EventArgs e)
        {
            // The handler removes itself, so only the first filter event copies FilterDetail into
            // the options.
            ViewDetailControl.SetFilterForAccount -= ViewDetailControlSetFilterForAccount;
            Options.FilterDetail = ViewDetailControl.ReportOptions.FilterDetail;
        }

        private void ActiveDivisionsLoaded(List<Division> e)
        {
            // ToList makes a copy, so later changes to the loaded list do not affect Divisions.
            Divisions = e.ToList();

            TrialBalanceGridConfigDetail configDetail = new TrialBalanceGridConfigDetail();

            // The detail control works on a new config object seeded only with the current
            // selection. DivisionDetailChanged reads the selection back from it.
            configDetail.DivisionsSelected = ReportOptions.SelectedDivisionsString;

            this.TrialBalanceDivisionalControl._divisionDetailControl.IsDivision = (CurrentBinder.IsDivision);
            this.TrialBalanceDivisionalControl._divisionDetailControl.IsTrialBalanceDivisionalReport = true;
            this.TrialBalanceDivisionalControl._divisionDetailControl.Divisions = Divisions;
            this.TrialBalanceDivisionalControl._divisionDetailControl.ConfigDetail = configDetail;
        }

        private void DivisionDetailChanged(object sender, EventArgs e)
        {
            if (this.TrialBalanceDivisionalControl._divisionDetailControl != null)
            {
                TrialBalanceGridConfigDetail configDetail = this.TrialBalanceDivisionalControl._divisionDetailControl.ConfigDetail;
                // The edited selection is written back to the options before the detail control
                // refreshes its controls.
                ReportOptions.SelectedDivisionsString = configDetail.DivisionsSelected;
                this.TrialBalanceDivisionalControl._divisionDetailControl.UpdateControls();
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Only the event is raised here. The handler reads the edited values from
            // ReportOptions or Options.
            if (OkClicked != null)
                OkClicked(this,new GenericEventArgs<object>());
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
                CancelClicked(this, new GenericEventArgs<object>());
        }
    }
}

/*
 * Holds the choices for an account-grouping schedule report: the grouping to use, which codes to
 * show, grouping, detail and fund flags, and filter and grid settings. Most settings sit behind
 * setters that store the value and call ValidateAndNotifyPropertyChanged only when it differs from
 * the current one. The constructor fixes the report identity and starts the code holders non-null.
 * Copy takes this class's settings from another instance, rebuilding the filter and selected-code
 * objects while AllCodes and SelectedFundSet keep the source's references. ValidateOptions checks
 * the grouping key, the selected-code list and the grid configuration in that order, and stops at
 * the first failure.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarneBex.BusinessObjects.Reports
{
    /// <summary>
    /// Builds on ReportOptions, whose Copy runs first inside this class's Copy and whose
    /// ValidateOptions hook is overridden at the end of the class.
    /// </summary>
    public class GrpSchedReportOptions : ReportOptions
    {
        #region Backing Fields

        /// <summary>
        /// Backing fields for the notifying properties. The constructor writes _showAllCodes and
        /// _includeAcctGrpsWithActivity directly, so those two defaults start true without going
        /// through a setter.
        /// </summary>
        private bool _includeZeroBalance;
        private bool _includeAcctGrpsWithActivity;
        private bool _includeAllAcctGrps;
        private bool _includeEmptyCodes;
        private bool _includeJeDetail;
        private bool _includeTickmarks;
        private bool _includeWpReferences;
        private bool _showAllCodes;
        private bool _showRange;
        private bool _showSelectedCodes;
        /// <summary>
        /// Zero or a negative value means no grouping has been chosen, and ValidateOptions rejects
        /// any value of 0 or less.
        /// </summary>
        private int _grpSchedDbKey;
        private bool _groupByDivision;
        private GrpSchedRptFormat _reportFormat;
        private bool _includeMultiSheets;
        private bool _groupByFund;
        private bool _groupByFundIncludeSheets;
        private string _groupByFundSheetsSelectedString;
        private bool _includeGroupByFund;

        #endregion //Backing Fields

        #region Public Properties

        //Report Options
        public int GrpSchedReportOptionsDbKey { get; set; }

        /// <summary>
        /// Like the other notifying setters, assigning the current value again does nothing, so no
        /// validation or change call runs.
        /// </summary>
        public GrpSchedRptFormat ReportFormat {
            get { return _reportFormat; }
            set {
                if (_reportFormat != value) {
                    _reportFormat = value;
                    ValidateAndNotifyPropertyChanged("ReportFormat", _reportFormat);
                }
            }
        }

        /// <summary>
        /// This is a plain auto-property, so assigning it never calls
        /// ValidateAndNotifyPropertyChanged, unlike the flag setters.
        /// </summary>
        public int GrpSchedAcctIndex { get; set; }

        //Selected G/S
        public ObservableCollection<CodeSubcodeCombination> AllCodes { get; set; }

        public int GrpSchedDbKey {
            get { return _grpSchedDbKey; }
            set {
                if (_grpSchedDbKey != value) {
                    _grpSchedDbKey = value;
                    ValidateAndNotifyPropertyChanged("GrpSchedDbKey", _grpSchedDbKey);
                }
            }
        }

        /// <summary>
        /// Filter and FilterQueryData are plain auto-properties. Copy gives this object new
        /// instances of both and fills them from the source.
        /// </summary>
        public FilterDetail Filter { get; set; }

        public FilterQuery FilterQueryData { get; set; }

        /// <summary>
        /// ValidateOptions reads this without a null check and sets IsReportConfig on it, so it
        /// must be assigned before validation. The constructor does not create it.
        /// </summary>
        public TrialBalanceGridConfig ReportConfigDetails { get; set; }

        //Grouping Options
        public bool IncludeZeroBalance {
            get { return _includeZeroBalance; }
            set {
                if (_includeZeroBalance != value) {
                    _includeZeroBalance = value;
                    ValidateAndNotifyPropertyChanged("IncludeZeroBalance", _includeZeroBalance);
                }
            }
        }

        /// <summary>
        /// Starts true because the constructor sets its backing field.
        /// </summary>
        public bool IncludeAccGrpsWithActivity {
            get { return _includeAcctGrpsWithActivity; }
            set {
                if (_includeAcctGrpsWithActivity != value) {
                    _includeAcctGrpsWithActivity = value;
                    ValidateAndNotifyPropertyChanged("IncludeAccGrpsWithActivity", _includeAcctGrpsWithActivity);
                }
            }
        }

        public bool IncludeAllAcctGrps {
            get { return _includeAllAcctGrps; }
            set {
                if (_includeAllAcctGrps != value) {
                    _includeAllAcctGrps = value;
                    ValidateAndNotifyPropertyChanged("IncludeAllAcctGrps", _includeAllAcctGrps);
                }
            }
        }

        /// <summary>
        /// When this is true, ValidateOptions requires SelectedCodeSubcodes to hold at least one
        /// entry.
        /// </summary>
        public bool ShowSelectedCodes {
            get { return _showSelectedCodes; }
            set {
                if (_showSelectedCodes != value) {
                    _showSelectedCodes = value;
                    ValidateAndNotifyPropertyChanged("ShowSelectedCodes", _showSelectedCodes);
                }
            }
        }

        public bool IncludeEmptyCodes {
            get { return _includeEmptyCodes; }
            set {
                if (_includeEmptyCodes != value) {
                    _includeEmptyCodes = value;
                    ValidateAndNotifyPropertyChanged("IncludeEmptyCodes", _includeEmptyCodes);
                }
            }
        }

        public bool IncludeJeDetail {
            get { return _includeJeDetail; }
            set {
                if (_includeJeDetail != value) {
                    _includeJeDetail = value;
                    ValidateAndNotifyPropertyChanged("IncludeJeDetail", _includeJeDetail);
                }
            }
        }

        public bool IncludeTickmarks {
            get { return _includeTickmarks; }
            set {
                if (_includeTickmarks != value) {
                    _includeTickmarks = value;
                    ValidateAndNotifyPropertyChanged("IncludeTickmarks", _includeTickmarks);
                }
            }
        }

        public bool IncludeWpReferences {
            get { return _includeWpReferences; }
            set {
                if (_includeWpReferences != value) {
                    _includeWpReferences = value;
                    ValidateAndNotifyPropertyChanged("IncludeWpReferences", _includeWpReferences);
                }
            }
        }

        public bool ShowAllCodes {
            get { return _showAllCodes; }
            set {
                if (_showAllCodes != value) {
                    _showAllCodes = value;
                    ValidateAndNotifyPropertyChanged("ShowAllCodes", _showAllCodes);
                }
            }
        }

        public bool ShowRange {
            get { return _showRange; }
            set {
                if (_showRange != value) {
                    _showRange = value;
                    ValidateAndNotifyPropertyChanged("ShowRange", _showRange);
                }
            }
        }

        public bool IncludeMultiSheets {
            get { return _includeMultiSheets; }
            set {
                if (_includeMultiSheets != value) {
                    _includeMultiSheets = value;
                    ValidateAndNotifyPropertyChanged("IncludeMultiSheets", _includeMultiSheets);
                }
            }
        }

        public bool GroupByDivision {
            get { return _groupByDivision; }
            set {
                if (_groupByDivision != value) {
                    _groupByDivision = value;
                    // Passes the property getter rather than the field, which reads back the value
                    // just stored, so the value passed matches the other setters.
                    ValidateAndNotifyPropertyChanged("GroupByDivision", GroupByDivision);
                }
            }
        }

        public bool GroupByFund {
            get { return _groupByFund; }
            set {
                if (_groupByFund != value) {
                    _groupByFund = value;
                    ValidateAndNotifyPropertyChanged("GroupByFund", GroupByFund);
                }
            }
        }

        //Selected G/S
        public GroupingCodeSubcode SelectedCodeSubcode { get; set; }

        /// <summary>
        /// SelectedCodeSubcode, SelectedCodeR1 and SelectedCodeR2 start as newly constructed
        /// objects. Copy gives each one a fresh GroupingCodeSubcode filled from the source.
        /// </summary>
        public GroupingCodeSubcode SelectedCodeR1 { get; set; }

        public GroupingCodeSubcode SelectedCodeR2 { get; set; }

        /// <summary>
        /// Can be null on a new instance, because nothing creates it there, so Copy and
        /// ValidateOptions both check for null before reading it. After Copy it is always a new
        /// list, which is empty when the source had none.
        /// </summary>
        public List<GroupingCodeSubcode> SelectedCodeSubcodes { get; set; }

        public int TbGridConfigDbKey { get; set; }

        //Fund
        public bool GroupByFundIncludeSheets {
            get { return _groupByFundIncludeSheets; }
            set {
                if (_groupByFundIncludeSheets != value) {
                    _groupByFundIncludeSheets = value;
                    ValidateAndNotifyPropertyChanged("GroupByFundIncludeSheets", GroupByFundIncludeSheets);
                }
            }
        }

        /// <summary>
        /// String != compares by value, so assigning an equal string raises no change call.
        /// </summary>
        public string GroupByFundSheetsSelectedString {
            get { return _groupByFundSheetsSelectedString; }
            set {
                if (_groupByFundSheetsSelectedString != value) {
                    _groupByFundSheetsSelectedString = value;
                    ValidateAndNotifyPropertyChanged("GroupByFundSheetsSelectedString", GroupByFundSheetsSelectedString);
                }
            }
        }

        public bool IncludeGroupByFund {
            get { return _includeGroupByFund; }
            set {
                if (_includeGroupByFund != value) {
                    _includeGroupByFund = value;
                    ValidateAndNotifyPropertyChanged("IncludeGroupByFund", IncludeGroupByFund);
                }
            }
        }

        /// <summary>
        /// Copy assigns the source's list reference, so both objects share one list.
        /// </summary>
        public List<FundGroupSet> SelectedFundSet { get; set; }

        public string FundSetDisplayName { get; set; }

        #endregion //Public Properties

        #region Constructors

        /// <summary>
        /// Sets the fixed report id and type for this options class and creates the three code
        /// holders and AllCodes. It also sets HideDatapager true and turns on two defaults through
        /// their fields. SelectedCodeSubcodes, Filter, FilterQueryData and ReportConfigDetails stay
        /// null.
        /// </summary>
        public GrpSchedReportOptions() : base()
        {
            ReportId = 1;
            RptType = ReportType.AccountGrouping;
            SelectedCodeSubcode = new GroupingCodeSubcode();
            SelectedCodeR1 = new GroupingCodeSubcode();
            SelectedCodeR2 = new GroupingCodeSubcode();

            AllCodes = new ObservableCollection<CodeSubcodeCombination>();
            // These defaults are written to the fields, not the properties, so setting them
            // triggers no validation or change call during construction.
            _showAllCodes = true;
            _includeAcctGrpsWithActivity = true;

            HideDatapager = true;
        }

        #endregion //Constructors

        #region ICopyable

        /// <summary>
        /// Does nothing when the source is null or of another type, because the as-cast yields
        /// null. Otherwise base.Copy runs first, then this class's settings follow through their
        /// setters, so each notifying property that changes raises its call.
        /// </summary>
        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            GrpSchedReportOptions sourceReportOptions = sourceObject as GrpSchedReportOptions;
            if (sourceReportOptions == null)
            {
                return;
            }
            base.Copy(sourceReportOptions);

            //Report Options
            GrpSchedReportOptionsDbKey = sourceReportOptions.GrpSchedReportOptionsDbKey;
            ReportFormat = sourceReportOptions.ReportFormat;
            GrpSchedAcctIndex = sourceReportOptions.GrpSchedAcctIndex;
            GrpSchedDbKey = sourceReportOptions.GrpSchedDbKey;

            // Creates this object's own FilterDetail and fills it from the source's filter.
            Filter = new FilterDetail();
            Filter.Copy(sourceReportOptions.Filter);

            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(sourceReportOptions.FilterQueryData);

            ReportConfigDetails = new TrialBalanceGridConfig();
            ReportConfigDetails = TrialBalanceGridConfig.Copy(sourceReportOptions.ReportConfigDetails, 0);
            // The copied grid config is marked as a report configuration, which ValidateOptions
            // also does.
            ReportConfigDetails.IsReportConfig = true;

            //Grouping Options
            IncludeZeroBalance = sourceReportOptions.IncludeZeroBalance;
            IncludeAccGrpsWithActivity = sourceReportOptions.IncludeAccGrpsWithActivity;
            IncludeAllAcctGrps = sourceReportOptions.IncludeAllAcctGrps;
            ShowSelectedCodes = sourceReportOptions.ShowSelectedCodes;
            IncludeEmptyCodes = sourceReportOptions.IncludeEmptyCodes;
            IncludeJeDetail = sourceReportOptions.IncludeJeDetail;
            IncludeTickmarks = sourceReportOptions.IncludeTickmarks;
            IncludeWpReferences = sourceReportOptions.IncludeWpReferences;
            IncludeMultiSheets = sourceReportOptions.IncludeMultiSheets;
            ShowAllCodes = sourceReportOptions.ShowAllCodes;
            ShowRange = sourceReportOptions.ShowRange;
            GroupByDivision = sourceReportOptions.GroupByDivision;
            GroupByFund = sourceReportOptions.GroupByFund;
            GroupByFundIncludeSheets = sourceReportOptions.GroupByFundIncludeSheets;
            GroupByFundSheetsSelectedString = sourceReportOptions.GroupByFundSheetsSelectedString;
            IncludeGroupByFund = sourceReportOptions.IncludeGroupByFund;
            SelectedFundSet = sourceReportOptions.SelectedFundSet;
            FundSetDisplayName = sourceReportOptions.FundSetDisplayName;

            //Selected G/S
            SelectedCodeSubcode = new GroupingCodeSubcode();
            SelectedCodeSubcode.Copy(sourceReportOptions.SelectedCodeSubcode);

            SelectedCodeR1 = new GroupingCodeSubcode();
            SelectedCodeR1.Copy(sourceReportOptions.SelectedCodeR1);

            SelectedCodeR2 = new GroupingCodeSubcode();
            SelectedCodeR2.Copy(sourceReportOptions.SelectedCodeR2);

            AllCodes = new ObservableCollection<CodeSubcodeCombination>();
            // AllCodes ends up as the source's collection itself, so adding or removing codes in
            // either object shows in both.
            AllCodes = sourceReportOptions.AllCodes;

            // Each selected code is copied into a new GroupingCodeSubcode, and a null source list
            // leaves an empty list here. For example, a source with two codes gives two new
            // objects in the same order.
            SelectedCodeSubcodes = new List<GroupingCodeSubcode>();
            if (sourceReportOptions.SelectedCodeSubcodes != null)
            {
                foreach (GroupingCodeSubcode o in sourceReportOptions.SelectedCodeSubcodes)
                {
                    GroupingCodeSubcode obj = new GroupingCodeSubcode();
                    obj.Copy(o);
                    SelectedCodeSubcodes.Add(obj);
                }
            }
            TbGridConfigDbKey = sourceReportOptions.TbGridConfigDbKey;
        }
        #endregion //ICopyable

        /// <summary>
        /// Returns true only when all three checks pass, and sets ErrorMessage for the first check
        /// that fails. IsReportConfig is set before any check, so it changes even when validation
        /// fails. For example, GrpSchedDbKey 0 returns false with the grouping message before the
        /// codes or the grid config are looked at. A key of 5 with ShowSelectedCodes true and an
        /// empty list returns false with the codes message.
        /// </summary>
        protected override bool ValidateOptions()
        {
            ReportConfigDetails.IsReportConfig = true;
            if (GrpSchedDbKey <= 0)
            {
                ErrorMessage = "An Account Grouping is required. Please select an Account Grouping.";
                return false;
            }
            if (ShowSelectedCodes)
            {
                if (SelectedCodeSubcodes == null || SelectedCodeSubcodes.Count == 0)
                {
                    ErrorMessage = "Please select one or more codes for the report.";
                    return false;
                }
            }
            // Reached only after the grouping and code checks pass. ErrorMessage is set only for a
            // real grid error, and the return tests the same ErrorType, so None gives true.
            TbGridConfigSetupViewError configErr = ReportConfigDetails.GetInvalidRecordError();
            if (configErr.ErrorType != TbGridCfgSetupViewErrorType.None)
            {
                ErrorMessage = configErr.ErrorText;
            }
            return configErr.ErrorType == TbGridCfgSetupViewErrorType.None;
        }
    }
}

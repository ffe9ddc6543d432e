/*
 * Holds the user's choices for the account-group fund-set report and checks them before the report
 * runs. Each field-backed setter stores a new value only when it differs from the current one,
 * then calls ValidateAndNotifyPropertyChanged, so assigning an equal value raises nothing. The
 * constructor sets the report identity and starts with all codes, groups with activity and all
 * fund sets chosen. Copy pulls every option from another instance of the same class.
 * ValidateOptions rejects a missing account grouping, an empty explicit code selection or an
 * invalid grid configuration, and reports the reason through ErrorMessage.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.UserInterface;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarneBex.BusinessObjects.Reports
{
    public class AccountGroupFundSetReportOptions : ReportOptions
    {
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
        /// Key of the chosen account grouping; ValidateOptions treats zero or any negative value as
        /// no selection and fails.
        /// </summary>
        private int _grpSchedDbKey;
        private bool _groupByDivision;
        private GrpSchedRptFormat _reportFormat;
        private bool _includeMultiSheets;
        private bool _groupByFund;
        private bool _showSelectedFundSet;
        private string _selectedFundSetString;
        private bool _showAllFundSet;

        #region Public properties

        public int AccountGroupFundSetReportOptionsDbKey { get; set; }

        public GrpSchedRptFormat ReportFormat
        {
            get { return _reportFormat; }
            set
            {
                // The equality guard keeps unchanged assignments, such as the repeated ones Copy
                // makes, from raising change notifications; each field-backed setter in this class
                // follows the same pattern.
                if (_reportFormat == value) { return; }
                _reportFormat = value;
                ValidateAndNotifyPropertyChanged("ReportFormat", _reportFormat);
            }
        }

        public int GrpSchedAcctIndex { get; set; }

        /// <summary>
        /// Starts as an empty collection from the constructor; Copy replaces it with the source's
        /// own collection object.
        /// </summary>
        public ObservableCollection<CodeSubcodeCombination> AllCodes { get; set; }

        /// <summary>
        /// Must be above zero when the options are validated, or ValidateOptions fails with the
        /// account grouping message.
        /// </summary>
        public int GrpSchedDbKey
        {
            get { return _grpSchedDbKey; }
            set
            {
                if (_grpSchedDbKey == value) { return; }

                _grpSchedDbKey = value;

                ValidateAndNotifyPropertyChanged("GrpSchedDbKey", _grpSchedDbKey);
            }
        }

        public FilterDetail Filter { get; set; }

        public FilterQuery FilterQueryData { get; set; }

        /// <summary>
        /// Grid configuration whose GetInvalidRecordError decides the last validation step; the
        /// constructor does not create it and ValidateOptions dereferences it without a null check,
        /// so it has to be assigned before validation.
        /// </summary>
        public TrialBalanceGridConfig ReportConfigDetails { get; set; }

        public bool IncludeZeroBalance
        {
            get { return _includeZeroBalance; }
            set
            {
                if (_includeZeroBalance == value) { return; }
                _includeZeroBalance = value;
                ValidateAndNotifyPropertyChanged("IncludeZeroBalance", _includeZeroBalance);
            }
        }

        public bool IncludeAccGrpsWithActivity
        {
            get { return _includeAcctGrpsWithActivity; }
            set
            {
                if (_includeAcctGrpsWithActivity == value) { return; }
                _includeAcctGrpsWithActivity = value;
                ValidateAndNotifyPropertyChanged("IncludeAccGrpsWithActivity", _includeAcctGrpsWithActivity);
            }
        }

        public bool IncludeAllAcctGrps
        {
            get { return _includeAllAcctGrps; }
            set
            {
                if (_includeAllAcctGrps == value) { return; }
                _includeAllAcctGrps = value;

                ValidateAndNotifyPropertyChanged("IncludeAllAcctGrps", _includeAllAcctGrps);
            }
        }

        /// <summary>
        /// When true, validation requires SelectedCodeSubcodes to hold at least one entry; when
        /// false, that list is not checked.
        /// </summary>
        public bool ShowSelectedCodes
        {
            get { return _showSelectedCodes; }
            set 
            { 
                if(_showSelectedCodes == value) { return; }
                _showSelectedCodes = value;
                ValidateAndNotifyPropertyChanged("ShowSelectedCodes", _showSelectedCodes); 
            }
        }

        public bool IncludeEmptyCodes
        {
            get { return _includeEmptyCodes; }
            set
            {
                if (_includeEmptyCodes == value) { return; }
                _includeEmptyCodes = value;
                ValidateAndNotifyPropertyChanged("IncludeEmptyCodes", _includeEmptyCodes);
            }
        }

        public bool IncludeJeDetail
        {
            get { return _includeJeDetail; }
            set 
            { 
                if(_includeJeDetail == value) { return; }
                _includeJeDetail = value;
                ValidateAndNotifyPropertyChanged("IncludeJeDetail", _includeJeDetail); 
            }
        }

        public bool IncludeTickmarks
        {
            get { return _includeTickmarks; }
            set
            {
                if (_includeTickmarks == value) { return; }
                _includeTickmarks = value;
                ValidateAndNotifyPropertyChanged("IncludeTickmarks", _includeTickmarks);
            }
        }

        public bool IncludeWpReferences
        {
            get { return _includeWpReferences; }
            set
            {
                if (_includeWpReferences == value) { return; }
                _includeWpReferences = value;
                ValidateAndNotifyPropertyChanged("IncludeWpReferences", _includeWpReferences);
            }
        }

        public bool ShowAllCodes
        {
            get { return _showAllCodes; }
            set
            {
                if (_showAllCodes == value) { return; }
                _showAllCodes = value;
                ValidateAndNotifyPropertyChanged("ShowAllCodes", _showAllCodes);
            }
        }

        public bool ShowRange
        {
            get { return _showRange; }
            set 
            { 
                if(_showRange == value) { return; }
                _showRange = value;
                ValidateAndNotifyPropertyChanged("ShowRange", _showRange); 
            }
        }

        public bool IncludeMultiSheets
        {
            get { return _includeMultiSheets; }
            set
            {
                if (_includeMultiSheets == value) { return; }
                _includeMultiSheets = value;
                ValidateAndNotifyPropertyChanged("IncludeMultiSheets", _includeMultiSheets);
            }
        }

        public bool GroupByDivision
        {
            get { return _groupByDivision; }
            set
            {
                if (_groupByDivision == value) { return; }
                _groupByDivision = value;
                ValidateAndNotifyPropertyChanged("GroupByDivision", GroupByDivision);
            }
        }

        public bool GroupByFund
        {
            get { return _groupByFund; }
            set
            {
                if (_groupByFund == value) { return; }
                _groupByFund = value;
                ValidateAndNotifyPropertyChanged("GroupByFund", GroupByFund);
            }
        }

        public GroupingCodeSubcode SelectedCodeSubcode { get; set; }

        //Ranges Set
        public GroupingCodeSubcode SelectedCodeR1 { get; set; }
        /// <summary>
        /// Together with SelectedCodeR1 this holds the two ends of a code range; both start as
        /// empty GroupingCodeSubcode objects, and Copy gives each its own separate object.
        /// </summary>
        public GroupingCodeSubcode SelectedCodeR2 { get; set; }


        /// <summary>
        /// Not created by the constructor, so it may be null until it is set or copied; validation
        /// treats null the same as an empty list.
        /// </summary>
        public List<GroupingCodeSubcode> SelectedCodeSubcodes { get; set; }

        public int TbGridConfigDbKey { get; set; }

        public bool ShowSelectedFundSet
        {
            get { return _showSelectedFundSet; }
            set
            {
                if (_showSelectedFundSet != value)
                {
                    _showSelectedFundSet = value;
                    ValidateAndNotifyPropertyChanged("ShowSelectedFundSet", _showSelectedFundSet);
                }
            }
        }
        public string SelectedFundSetString
        {
            get { return _selectedFundSetString; }
            set
            {
                if (_selectedFundSetString != value)
                {
                    _selectedFundSetString = value;
                    ValidateAndNotifyPropertyChanged("SelectedFundSetString", _selectedFundSetString);
                }
            }
        }

        public bool ShowAllFundSet
        {
            get { return _showAllFundSet; }
            set
            {
                if (_showAllFundSet != value)
                {
                    _showAllFundSet = value;
                    ValidateAndNotifyPropertyChanged("ShowAllFundSet", _showAllFundSet);
                }
            }
        }

        /// <summary>
        /// Left null by the constructor; Copy assigns the source's list object to it.
        /// </summary>
        public List<FundGroupSet> SelectedFundSet { get; set; }

        #endregion

        #region Constructor

        public AccountGroupFundSetReportOptions()
        {
            ReportId = 14;
            RptType = ReportType.AccountGroupFundSet;
            SelectedCodeSubcode = new GroupingCodeSubcode();
            SelectedCodeR1 = new GroupingCodeSubcode();
            SelectedCodeR2 = new GroupingCodeSubcode();
            AllCodes = new ObservableCollection<CodeSubcodeCombination>();
            // These two defaults are written straight to the backing fields, so they raise no
            // change notification, unlike the property assignments that follow.
            _showAllCodes = true;
            _includeAcctGrpsWithActivity = true;
            // Through the setters, SelectedFundSetString changes from null to "0" and notifies,
            // ShowSelectedFundSet already equals false and raises nothing, and ShowAllFundSet
            // changes to true and notifies.
            SelectedFundSetString = "0";
            ShowSelectedFundSet = false;
            ShowAllFundSet = true;
            HideDatapager = true;
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copy a sourceObject instance into this object.
        /// </summary>
        /// <param name="sourceObject">The sourceObject instance to copy.</param>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A null source, or one of another type, makes the cast yield null, and the method
            // returns with this instance unchanged.
            var sourceItem = sourceObject as AccountGroupFundSetReportOptions;
            if (sourceItem == null) { return; }

            // Base options are copied first, before any option this class adds.
            base.Copy(sourceItem);

            AccountGroupFundSetReportOptionsDbKey = sourceItem.AccountGroupFundSetReportOptionsDbKey;
            SelectedFundSetString = sourceItem.SelectedFundSetString;

            ReportFormat = sourceItem.ReportFormat;
            GrpSchedAcctIndex = sourceItem.GrpSchedAcctIndex;
            GrpSchedDbKey = sourceItem.GrpSchedDbKey; 

            // Filter and FilterQueryData each get a fresh object filled by its own Copy method, so
            // they are separate objects from the source's.
            Filter = new FilterDetail();
            Filter.Copy(sourceItem.Filter);

            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(sourceItem.FilterQueryData);

            ReportConfigDetails = new TrialBalanceGridConfig();
            // The object returned by the static TrialBalanceGridConfig.Copy replaces the instance
            // created just above, and the report-config flag is then forced on for this copy
            // whatever the source held.
            ReportConfigDetails = TrialBalanceGridConfig.Copy(sourceItem.ReportConfigDetails, 0);
            ReportConfigDetails.IsReportConfig = true;
            // These assignments go through the setters, so only options whose value differs from
            // this instance's current value raise notifications.
            IncludeZeroBalance = sourceItem.IncludeZeroBalance;
            IncludeAccGrpsWithActivity = sourceItem.IncludeAccGrpsWithActivity;
            IncludeAllAcctGrps = sourceItem.IncludeAllAcctGrps;
            ShowSelectedCodes = sourceItem.ShowSelectedCodes;
            IncludeEmptyCodes = sourceItem.IncludeEmptyCodes;
            IncludeJeDetail = sourceItem.IncludeJeDetail;
            IncludeTickmarks = sourceItem.IncludeTickmarks;
            IncludeWpReferences = sourceItem.IncludeWpReferences;
            IncludeMultiSheets = sourceItem.IncludeMultiSheets;
            ShowAllCodes = sourceItem.ShowAllCodes;
            ShowRange = sourceItem.ShowRange;
            GroupByDivision = sourceItem.GroupByDivision;
            GroupByFund = sourceItem.GroupByFund;
            // Each code selector becomes a new GroupingCodeSubcode filled from the source's, so
            // this instance holds separate selector objects.
            SelectedCodeSubcode = new GroupingCodeSubcode();
            SelectedCodeSubcode.Copy(sourceItem.SelectedCodeSubcode); 
            SelectedCodeR1 = new GroupingCodeSubcode();
            SelectedCodeR1.Copy(sourceItem.SelectedCodeR1);
            SelectedCodeR2 = new GroupingCodeSubcode();
            SelectedCodeR2.Copy(sourceItem.SelectedCodeR2);
            AllCodes = new ObservableCollection<CodeSubcodeCombination>();
            // AllCodes ends up as the same collection object the source holds, so adding or
            // removing codes through either instance shows in both.
            AllCodes = sourceItem.AllCodes;
            SelectedCodeSubcodes = new List<GroupingCodeSubcode>();
            // A null source list leaves an empty list here; otherwise each entry is duplicated
            // into a new GroupingCodeSubcode, keeping the source order.
            if (sourceItem.SelectedCodeSubcodes != null)
                foreach (var selectedCodeSubCode in sourceItem.SelectedCodeSubcodes)
                {
                    var item = new GroupingCodeSubcode();
                    item.Copy(selectedCodeSubCode);
                    SelectedCodeSubcodes.Add(item);
                }
            TbGridConfigDbKey = sourceItem.TbGridConfigDbKey;
            SelectedFundSetString = sourceItem.SelectedFundSetString;
            ShowSelectedFundSet = sourceItem.ShowSelectedFundSet;
            // Assigned by reference, so both instances share one fund-set list.
            SelectedFundSet = sourceItem.SelectedFundSet;
            ShowAllFundSet = sourceItem.ShowAllFundSet;
        }
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Runs the checks in order and stops at the first one that fails, setting ErrorMessage for
        /// it and returning false.
        /// </summary>
        protected override bool ValidateOptions()
        {
            // The flag is set before any check, so it is on even when validation fails early.
            ReportConfigDetails.IsReportConfig = true;
            // For example, a GrpSchedDbKey of 0 fails here with the grouping message, and the code
            // and grid checks never run.
            if (GrpSchedDbKey <= 0)
            {
                ErrorMessage = "An Account Grouping is required. Please select an Account Grouping.";
                return false;
            }

            // The code list is required only while ShowSelectedCodes is true; otherwise a null or
            // empty list passes.
            if (ShowSelectedCodes)
            {
                if (SelectedCodeSubcodes == null || SelectedCodeSubcodes.Count == 0)
                {
                    ErrorMessage = "Please select one or more codes for the report.";
                    return false;
                }
            }

            // The grid configuration returns its own error detail; any error type other than None
            // copies its text into ErrorMessage and makes the result false, and None makes it
            // true.
            var errorDetail = ReportConfigDetails.GetInvalidRecordError();
            if (errorDetail.ErrorType != TbGridCfgSetupViewErrorType.None)
                ErrorMessage = errorDetail.ErrorText;

            return (errorDetail.ErrorType == TbGridCfgSetupViewErrorType.None);


        }
        #endregion
    }
}

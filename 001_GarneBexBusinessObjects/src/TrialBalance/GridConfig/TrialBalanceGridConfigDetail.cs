/*
 * Holds the settings of one column in a trial balance grid configuration, together with the
 * configuration's own keys, and turns them into display text. Properties with backing fields send
 * their name and new value to ValidateAndNotifyPropertyChanged, and only when the value actually
 * changes. The auto-properties send nothing. The parameterless constructor and SetToDefault assign
 * the same starting values. The copy constructor copies a source instance, building new Division
 * objects but reusing the source's other lists. GetBalanceDetails and GetVarianceColumnDescription
 * build column captions, the second by looking up sibling columns in a parent configuration's
 * Details. DefineBusinessRules registers checks on the two variance column ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;


namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    /// <summary>
    /// This object contains the details of a trial balance grid configuration.
    /// </summary>
    public class TrialBalanceGridConfigDetail : BusinessObjectBase
    {
        #region Private Properties
        /// <summary>
        /// These fields back the properties that raise change notification; every auto-property
        /// below keeps its value without notifying anyone.
        /// </summary>
        private int _uniqueColumnId;
        private int _varCol1Id;
        private int _varCol2Id;
        private string _setupViewColDescription;
        /// <summary>
        /// Both label fields start as an empty string, so the constructor's later assignment of
        /// string.Empty compares equal and raises no notification. String fields without an
        /// initializer, such as _divisionDisplayName, start as null, so assigning string.Empty to
        /// them does raise one.
        /// </summary>
        private string _varianceLabel = string.Empty;
        private string _userDefinedColumnLabel = string.Empty;
        private bool _showAllDivisions;
        private bool _showSelectedDivisions;
        private string _divisionDisplayName;
        private string _divisionsSelected;
        /// <summary>
        /// This is the value DivisionsSelected receives from both the parameterless constructor and
        /// SetToDefault.
        /// </summary>
        private const string DefaultDivisionValue = "-1";
        private string _displayNameFundItems;
        private string _savedSelectedFundItems;
        private FundFilterType _fundFilterType;
        private bool _showAllFunds;
        private bool _showSelectedFundCodeSubCode;
        private bool _showSelectedFundType;
        private bool _showSelectedFundCategory;
        private string _selectedFundSetString;
        private string _fundSetDisplayName;
        private bool _showAllFundSet;
        private bool _showSelectedFundSet;
        #endregion

        #region Properties

        /// <summary>
        /// View definition key value
        /// </summary>
        public int TbGridConfigKey { get; set; }

        /// <summary>
        /// Trial balance key value
        /// </summary>
        public int TrialBalanceKey { get; set; }

        /// <summary>
        /// Text description of the view definition.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Display order for display of view definition selection.
        /// </summary>
        public int DisplayIndex { get; set; }

        /// <summary>
        /// Reserved for future use
        /// </summary>
        public string UserPreferences { get; set; }

        /// <summary>
        /// Next Column ID
        /// </summary>
        public int NextColumnId { get; set; }

        /// <summary>
        /// Whether this is a report definition or not
        /// </summary>
        public bool IsReportConfig { get; set; }

        /// <summary>
        /// Column id of hidden division column
        /// </summary>
        public int DivisionColumnId { get; set; }

        /// <summary>
        /// The parameterless constructor creates a new FundGroupSet. The copy constructor assigns
        /// the source's value, and SetToDefault leaves it unchanged.
        /// </summary>
        public FundGroupSet FundGroupSet { get; set; }

        /// <summary>
        /// No constructor creates this list, so it stays null until assigned. The copy constructor
        /// shares the source's list instance rather than copying its items.
        /// </summary>
        public List<FilterDetail> TbViewFilterDetails { get; set; }

        /// <summary>
        /// Display order for display of columns on the detail (Setup View).
        /// </summary>
        public int DetailDisplayIndex { get; set; }

        /// <summary>
        /// Type of Field in a Column..
        /// </summary>
        public TbFieldType ColumnType { get; set; }

        /// <summary>
        /// Key of trial balance type selected for column.
        /// </summary>
        public int BalanceDefinitionKey { get; set; }

        /// <summary>
        /// Details of balance code selected for column.
        /// </summary>
        public string BalanceDescription { get; set; }

        /// <summary>
        /// Offset from current ledger year.
        /// </summary>
        public int FiscalYearOffset { get; set; }

        /// <summary>
        /// Offset from trial balance period.
        /// </summary>
        public int TbPeriodOffset { get; set; }

        /// <summary>
        /// Display separate debit and credit columns
        /// </summary>
        public bool DisplaySepDebitCredit { get; set; }

        /// <summary>
        /// Key of grouping schedule that applies to trial balances
        /// </summary>
        public int GroupingScheduleKey { get; set; }

        /// <summary>
        /// Description of grouping schedule.
        /// </summary>
        public string GroupingScheduleDescription { get; set; }

        /// <summary>
        /// Which recordset to use when creating the balance.
        /// </summary>
        public bool IncludeSubcode { get; set; }

        /// <summary>
        /// Which Trial Balance Index  to use when creating a balance column
        /// </summary>
        public int AccountBalanceIndex { get; set; }

        /// <summary>
        /// Which label to use when creating a balance column
        /// </summary>
        public string SubsidiaryLabel { get; set; }

        /// <summary>
        /// Whether or not to include the 'Activity Of'/'Balances For' column
        /// </summary>
        public bool IncludeTotals{ get; set; }

        /// <summary>
        /// Grid Column Header Text
        /// </summary>
        public string GridColumnHeaderText { get; set; }

        /// <summary>
        /// Setup/View column description
        /// </summary>
        public string SetupViewColumnDescription
        {
            get { return _setupViewColDescription; }
            set
            {
                // String != compares by value, so assigning an equal string such as "abc" over
                // "abc" skips both the store and the notification.
                if (_setupViewColDescription != value)
                {
                    _setupViewColDescription = value;
                    ValidateAndNotifyPropertyChanged("SetupViewColumnDescription", _setupViewColDescription);
                }
            }
        }

        /// <summary>
        /// Unique column id generated during the SetupView process.
        /// </summary>
        public int UniqueColumnId
        {
            get { return _uniqueColumnId; }
            set
            {
                if (_uniqueColumnId != value)
                {
                    _uniqueColumnId = value;
                    ValidateAndNotifyPropertyChanged("UniqueColumnId", _uniqueColumnId);
                }
            }
        }

        /// <summary>
        /// Column id of first balance column used for a variance column.
        /// </summary>
        public int VarianceColumnIdOne
        {
            // VarianceColumnIdOne and VarianceColumnIdTwo hold the UniqueColumnId values of other
            // details. GetColumnDesc resolves them against the parent configuration. The default
            // -1 matches no column unless a detail has that id.
            get { return _varCol1Id; }
            set
            {
                if (_varCol1Id != value)
                {
                    _varCol1Id = value;
                    ValidateAndNotifyPropertyChanged("VarianceColumnIdOne", _varCol1Id);
                }
            }
        }

        /// <summary>
        /// Column id of second balance column used for a variance column.
        /// </summary>
        public int VarianceColumnIdTwo
        {
            get { return _varCol2Id; }
            set
            {
                if (_varCol2Id != value)
                {
                    _varCol2Id = value;
                    ValidateAndNotifyPropertyChanged("VarianceColumnIdTwo", _varCol2Id);
                }
            }
        }

        /// <summary>
        /// Type of balance column option
        /// </summary>
        public TbVarianceType VarianceType { get; set; }

        /// <summary>
        /// Label of Variance Column.
        /// </summary>
        public string VarianceLabel
        {
            get { return _varianceLabel; }
            set
            {
                if (_varianceLabel != value)
                {
                    _varianceLabel = value;
                    ValidateAndNotifyPropertyChanged("VarianceLabel", _varianceLabel);
                }
            }
        }

        /// <summary>
        /// Label of User Defined Column.
        /// </summary>
        public string UserDefinedColumnLabel
        {
            get { return _userDefinedColumnLabel; }
            set
            {
                if (_userDefinedColumnLabel != value)
                {
                    _userDefinedColumnLabel = value;
                    ValidateAndNotifyPropertyChanged("UserDefinedColumnLabel", _userDefinedColumnLabel);
                }
            }
        }

        /// <summary>
        /// Allow selection of all divisions.
        /// </summary>
        public bool ShowAllDivisions
        {
            get
            {
                return _showAllDivisions;
            }
            set
            {
                // Setting ShowAllDivisions does not change ShowSelectedDivisions. Only the
                // constructor and SetToDefault set the pair together, to true and false. The fund
                // and fund set flags below follow the same pattern.
                if (_showAllDivisions != value)
                {
                    _showAllDivisions = value;
                    ValidateAndNotifyPropertyChanged("ShowAllDivisions", _showAllDivisions);
                }
            }
        }

        /// <summary>
        /// Allow selection of selected divisions.
        /// </summary>
        public bool ShowSelectedDivisions
        {
            get
            {
                return _showSelectedDivisions;
            }
            set
            {
                if (_showSelectedDivisions != value)
                {
                    _showSelectedDivisions = value;
                    ValidateAndNotifyPropertyChanged("ShowSelectedDivisions", _showSelectedDivisions);
                }
            }
        }

        /// <summary>
        /// DivisionsSelected is a plain string that starts at DefaultDivisionValue. Nothing in this
        /// class parses it or keeps it in step with SelectedDivisions.
        /// </summary>
        public string DivisionsSelected
        {
            get
            {
                return _divisionsSelected;
            }
            set
            {
                if (_divisionsSelected != value)
                {
                    _divisionsSelected = value;
                    ValidateAndNotifyPropertyChanged("DivisionsSelected", _divisionsSelected);
                }
            }
        }

        /// <summary>
        /// DivisionDisplayName is set to an empty string by the constructor and SetToDefault, and
        /// copied as is by the copy constructor.
        /// </summary>
        public string DivisionDisplayName
        {
            get
            {
                return _divisionDisplayName;
            }
            set
            {
                if (_divisionDisplayName != value)
                {
                    _divisionDisplayName = value;
                    ValidateAndNotifyPropertyChanged("DivisionDisplayName", _divisionDisplayName);
                }
            }
        }

        /// <summary>
        /// The parameterless constructor and SetToDefault assign a new empty list here. The copy
        /// constructor fills a new list with copied Division objects.
        /// </summary>
        public List<Division> SelectedDivisions { get; set; }

        /// <summary>
        /// IsDivision and IsFundGroup are auto-properties without notification. SetToDefault resets
        /// IsDivision but leaves IsFundGroup as it is.
        /// </summary>
        public bool IsDivision { get; set; }

        public bool IsFundGroup { get; set; }

        public FundFilterType FundFilterType
        {
            get
            {
                return _fundFilterType;
            }
            set
            {
                if (_fundFilterType != value)
                {
                    _fundFilterType = value;
                    ValidateAndNotifyPropertyChanged("FundFilterType", _fundFilterType);
                }
            }
        }

        /// <summary>
        /// The parameterless constructor assigns this property its own current value, which is
        /// still null at that point, so it stays null. SetToDefault sets it to an empty string.
        /// </summary>
        public string SavedSelectedFundItems
        {
            get
            {
                return _savedSelectedFundItems;
            }
            set
            {
                if (_savedSelectedFundItems != value)
                {
                    _savedSelectedFundItems = value;
                    ValidateAndNotifyPropertyChanged("SavedSelectedFundItems", _savedSelectedFundItems);
                }
            }
        }

        public string DisplayNameFundItems
        {
            get
            {
                return _displayNameFundItems;
            }
            set
            {
                if (_displayNameFundItems != value)
                {
                    _displayNameFundItems = value;
                    ValidateAndNotifyPropertyChanged("DisplayNameFundItems", _displayNameFundItems);
                }
            }
        }

        /// <summary>
        /// The parameterless constructor and SetToDefault do not assign this list, so it is null on
        /// a new instance. The copy constructor shares the source's list.
        /// </summary>
        public List<FundSelected> SelectedFundCodeSubcodes { get; set; }

        /// <summary>
        /// Allow selection of all funds.
        /// </summary>
        public bool ShowAllFunds
        {
            get
            {
                return _showAllFunds;
            }
            set
            {
                if (_showAllFunds != value)
                {
                    _showAllFunds = value;
                    ValidateAndNotifyPropertyChanged("ShowAllFunds", _showAllFunds);
                }
            }
        }

        /// <summary>
        /// Allow selected fund by code/subcode
        /// </summary>
        public bool ShowSelectedFundCodeSubCode
        {
            get
            {
                return _showSelectedFundCodeSubCode;
            }
            set
            {
                if (_showSelectedFundCodeSubCode != value)
                {
                    _showSelectedFundCodeSubCode = value;
                    ValidateAndNotifyPropertyChanged("ShowSelectedFundCodeSubCode", _showSelectedFundCodeSubCode);
                }
            }
        }

        /// <summary>
        /// Allow selected funds by fund type
        /// </summary>
        public bool ShowSelectedFundType
        {
            get
            {
                return _showSelectedFundType;
            }
            set
            {
                if (_showSelectedFundType != value)
                {
                    _showSelectedFundType = value;
                    ValidateAndNotifyPropertyChanged("ShowSelectedFundType", _showSelectedFundType);
                }
            }
        }

        /// <summary>
        /// Allow selected funds by fund category
        /// </summary>
        public bool ShowSelectedFundCategory
        {
            get
            {
                return _showSelectedFundCategory;
            }
            set
            {
                if (_showSelectedFundCategory != value)
                {
                    _showSelectedFundCategory = value;
                    ValidateAndNotifyPropertyChanged("ShowSelectedFundCategory", _showSelectedFundCategory);
                }
            }
        }

        /// <summary>
        /// The constructor and SetToDefault give this property a new empty list. The copy
        /// constructor shares the source's list instead.
        /// </summary>
        public List<FundGroupSet> SelectedFundSet { get; set; }

        /// <summary>
        /// Allow selection of all fund sets.
        /// </summary>
        public bool ShowAllFundSet
        {
            get
            {
                return _showAllFundSet;
            }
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
        /// Allow selection of selected fund sets.
        /// </summary>
        public bool ShowSelectedFundSet
        {
            get
            {
                return _showSelectedFundSet;
            }
            set
            {
                if (_showSelectedFundSet != value)
                {
                    _showSelectedFundSet = value;
                    ValidateAndNotifyPropertyChanged("ShowSelectedFundSet", _showSelectedFundSet);
                }
            }
        }

        /// <summary>
        /// SelectedFundSetString starts as the string "0" in both the constructor and SetToDefault.
        /// The class treats it only as text.
        /// </summary>
        public string SelectedFundSetString
        {
            get
            {
                return _selectedFundSetString;
            }
            set
            {
                if (_selectedFundSetString != value)
                {
                    _selectedFundSetString = value;
                    ValidateAndNotifyPropertyChanged("SelectedFundSetString", _selectedFundSetString);
                }

            }
        }

        public string FundSetDisplayName
        {
            get
            {
                return _fundSetDisplayName;
            }
            set
            {
                if (_fundSetDisplayName != value)
                {
                    _fundSetDisplayName = value;
                    ValidateAndNotifyPropertyChanged("FundSetDisplayName", _fundSetDisplayName);
                }
            }
        }


        #endregion
        #region Construction
        /// <summary>
        /// Constructs an empty TrialBalanceGridConfigDetail.
        /// </summary>
        public TrialBalanceGridConfigDetail()
        {
            // Setting these through the properties means each notifying property whose field
            // default differs from the new value raises a notification during construction. For
            // example, VarianceColumnIdOne goes from 0 to -1 and notifies, while
            // ShowSelectedDivisions stays false and does not. The base class constructor runs
            // before this body.
            BalanceDefinitionKey = -1;
            GroupingScheduleKey = -1;
            VarianceColumnIdOne = -1;
            VarianceColumnIdTwo = -1;
            VarianceType = TbVarianceType.None;
            VarianceLabel = string.Empty;
            AccountBalanceIndex = -1;
            SubsidiaryLabel = string.Empty;
            UserDefinedColumnLabel = string.Empty;
            DivisionsSelected = DefaultDivisionValue;
            DivisionDisplayName= string.Empty;
            // A fresh list per instance keeps two new objects from sharing one SelectedDivisions
            // collection.
            SelectedDivisions = new List<Division>();
            ShowAllDivisions = true;
            ShowSelectedDivisions = false;
            IsDivision = false;
            IsFundGroup = false;
            SavedSelectedFundItems = SavedSelectedFundItems;
            DisplayNameFundItems = string.Empty;
            FundFilterType = FundFilterType.None;
            IncludeTotals = false;
            ShowAllFunds = true;
            ShowSelectedFundCodeSubCode = false;
            ShowSelectedFundType = false;
            ShowSelectedFundCategory = false;
            DivisionColumnId = -1;
            // FiscalYearOffset and TbPeriodOffset are not set here and keep 0. With those values,
            // GetBalanceDetails produces text rather than an empty string.
            FundGroupSet = new FundGroupSet();
            
            FundSetDisplayName = string.Empty;
            SelectedFundSet = new List<FundGroupSet>();
            ShowAllFundSet = true;
            ShowSelectedFundSet = false;
            SelectedFundSetString = "0";
        }

        /// <summary>
        /// Constructs a Copy of the source TrialBalanceGridConfigDetail object.
        /// </summary>
        /// <param name="source">Source TrialBalanceGridConfigDetail included as the source of data for the construction TrialBalanceGridConfigDetail object.</param>
        public TrialBalanceGridConfigDetail(TrialBalanceGridConfigDetail source)
        {
            // Every property set in this constructor takes the source's value, but DisplayIndex,
            // IsReportConfig and GridColumnHeaderText are not assigned and keep their type
            // defaults. The source must not be null, because its members are read directly.
            TbGridConfigKey = source.TbGridConfigKey;
            TrialBalanceKey = source.TrialBalanceKey;
            Description = source.Description;
            UserPreferences = source.UserPreferences;
            NextColumnId = source.NextColumnId;
            DetailDisplayIndex = source.DetailDisplayIndex;
            ColumnType = source.ColumnType;
            BalanceDefinitionKey = source.BalanceDefinitionKey;
            BalanceDescription = source.BalanceDescription;
            FiscalYearOffset = source.FiscalYearOffset;
            TbPeriodOffset = source.TbPeriodOffset;
            DisplaySepDebitCredit = source.DisplaySepDebitCredit;
            GroupingScheduleKey = source.GroupingScheduleKey;
            GroupingScheduleDescription = source.GroupingScheduleDescription;
            IncludeSubcode = source.IncludeSubcode;
            SetupViewColumnDescription = source.SetupViewColumnDescription;
            UniqueColumnId = source.UniqueColumnId;
            VarianceColumnIdOne = source.VarianceColumnIdOne;
            VarianceColumnIdTwo = source.VarianceColumnIdTwo;
            VarianceType = source.VarianceType;
            VarianceLabel = source.VarianceLabel;
            // This assigns the source's list reference, so adding or removing filters on either
            // object changes both.
            TbViewFilterDetails = source.TbViewFilterDetails;
            AccountBalanceIndex = source.AccountBalanceIndex;
            SubsidiaryLabel = source.SubsidiaryLabel;
            UserDefinedColumnLabel = source.UserDefinedColumnLabel;
            DivisionColumnId = source.DivisionColumnId;
            FundGroupSet = source.FundGroupSet;
            ShowAllDivisions = source.ShowAllDivisions;
            ShowSelectedDivisions = source.ShowSelectedDivisions;
            IsDivision = source.IsDivision;
            DivisionsSelected = source.DivisionsSelected;
            DivisionDisplayName = source.DivisionDisplayName;
            IncludeTotals = source.IncludeTotals;
            // Each Division is recreated and filled through Division.Copy, so editing a division
            // here does not affect the source. A null source list still yields an empty list, not
            // null.
            SelectedDivisions = new List<Division>();
            if (source.SelectedDivisions != null)
            {
                foreach (var item in source.SelectedDivisions)
                {
                    Division division = new Division();
                    division.Copy(item);
                    SelectedDivisions.Add(division);
                }
            }
            IsFundGroup = source.IsFundGroup;
            SavedSelectedFundItems = source.SavedSelectedFundItems;
            DisplayNameFundItems = source.DisplayNameFundItems;
            FundFilterType = source.FundFilterType;
            // This list reference is shared with the source.
            SelectedFundCodeSubcodes = source.SelectedFundCodeSubcodes;
            ShowAllFunds = source.ShowAllFunds;
            ShowSelectedFundCodeSubCode = source.ShowSelectedFundCodeSubCode;
            ShowSelectedFundType = source.ShowSelectedFundType;
            ShowSelectedFundCategory = source.ShowSelectedFundCategory;
            SelectedFundSetString = source.SelectedFundSetString;
            FundSetDisplayName = source.FundSetDisplayName;
            // This list reference is also shared with the source.
            SelectedFundSet = source.SelectedFundSet;
            ShowAllFundSet = source.ShowAllFundSet;
            ShowSelectedFundSet = source.ShowSelectedFundSet;
        }
        #endregion

        #region Loading
        /// <summary>
        /// Set the Balance column Details to their default values.
        /// </summary>
        public void SetToDefault()
        {
            // Only the column-level values below are reset. The following keep their values:
            // TbGridConfigKey, TrialBalanceKey, DisplayIndex, NextColumnId, IsReportConfig,
            // DetailDisplayIndex, UniqueColumnId, SetupViewColumnDescription,
            // GridColumnHeaderText, TbViewFilterDetails, FundGroupSet, SelectedFundCodeSubcodes
            // and IsFundGroup.
            Description = string.Empty;
            UserPreferences = string.Empty;
            ColumnType = TbFieldType.None;
            BalanceDefinitionKey = -1;
            BalanceDescription = string.Empty;
            FiscalYearOffset = 0;
            TbPeriodOffset = 0;
            DisplaySepDebitCredit = false;
            GroupingScheduleKey = -1;
            GroupingScheduleDescription = string.Empty;
            IncludeSubcode = false;
            VarianceColumnIdOne = -1;
            VarianceColumnIdTwo = -1;
            VarianceType = TbVarianceType.None;
            VarianceLabel = string.Empty;
            AccountBalanceIndex = -1;
            SubsidiaryLabel = string.Empty;
            UserDefinedColumnLabel = string.Empty;
            DivisionsSelected = DefaultDivisionValue;
            DivisionDisplayName = string.Empty;
            // A new list replaces the old one rather than clearing it, so any other holder of the
            // previous list keeps its items.
            SelectedDivisions = new List<Division>();
            ShowAllDivisions = true;
            ShowSelectedDivisions = false;
            IsDivision = false;
            DisplayNameFundItems = string.Empty;
            SavedSelectedFundItems = string.Empty;
            FundFilterType = FundFilterType.None;
            ShowAllFunds = true;
            ShowSelectedFundCodeSubCode = false;
            ShowSelectedFundType = false;
            ShowSelectedFundCategory = false;
            DivisionColumnId = -1;
            IncludeTotals = false;
            FundSetDisplayName = string.Empty;
            SelectedFundSet = new List<FundGroupSet>();
            ShowAllFundSet = true;
            ShowSelectedFundSet = false;
            SelectedFundSetString = "0";
        }

        /// <summary>
        /// GetBalanceDetails builds the caption suffix of a balance column from its description,
        /// its period and year offset texts, and SubsidiaryLabel.
        /// </summary>
        public string GetBalanceDetails()
        {
            // The empty result needs both offsets to be -1. If only one is -1, its part turns into
            // an empty string inside the normal format.
            if (TbPeriodOffset == -1 && FiscalYearOffset == -1)
            {
                return string.Empty;
            }
            else
            {
                // For example, BalanceDescription "Actual" with TbPeriodOffset 2, FiscalYearOffset
                // 1 and an empty SubsidiaryLabel gives " (Actual, C2, 1P )". With both offsets 0
                // it gives " (Actual, CP, C )". The leading space and the space before the
                // subsidiary label are always present.
                return string.Format(" ({0}, {1}, {2} {3})", BalanceDescription, GetPeriodOffsetText(TbPeriodOffset), GetYearOffsetText(FiscalYearOffset), SubsidiaryLabel);
            }
        }


        /// <summary>
        /// parentConfig must not be null, because its Details are searched for both variance column
        /// ids. A missing id produces an empty part, so a detail still at the -1 defaults yields
        /// "Variance [ | ]" unless some column has id -1.
        /// </summary>
        public string GetVarianceColumnDescription(TrialBalanceGridConfig parentConfig)
        {
            return string.Format("Variance [{0} | {1}]",
                GetColumnDesc(VarianceColumnIdOne, parentConfig),
                GetColumnDesc(VarianceColumnIdTwo, parentConfig));
        }

        private string GetColumnDesc(int uniqueColumnId, TrialBalanceGridConfig parentConfig)
        {
            // If several details share a UniqueColumnId, the first in Details order supplies the
            // description.
            var detailConfig = parentConfig.Details.FirstOrDefault(d => d.UniqueColumnId == uniqueColumnId);
            if (detailConfig != null)
            {
                return detailConfig.SetupViewColumnDescription;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the TB Period Offset text specific to balances columns.
        /// </summary>
        private string GetPeriodOffsetText(int tbPeriodOffset)
        {
            // Zero gives "CP" and positive offsets give "C" followed by the number, so 3 gives
            // "C3". Every negative offset, not only -1, gives an empty string.
            if (tbPeriodOffset == 0)
            {
                return "CP";
            }
            else if (tbPeriodOffset < 1)
            {
                return string.Empty;
            }
            else
            {
                return string.Format("C{0}", tbPeriodOffset);
            }
        }

        /// <summary>
        /// Gets the Year Offset text specific to balances columns.
        /// </summary>
        private string GetYearOffsetText(int yearOffset)
        {
            // Unlike the period text, only -1 gives an empty string here. Other negative values go
            // through the format, so -2 gives "-2P", 0 gives "C" and 2 gives "2P".
            if (yearOffset == 0)
            {
                return "C";
            }
            else if (yearOffset == -1)
            {
                return string.Empty;
            }
            else
            {
                return string.Format("{0}P", yearOffset);
            }
        }
        #endregion
        #region Overrides
        public override void Copy(BusinessObjectBase sourceObject)
        {

        }

        /// <summary>
        /// DefineBusinessRules registers the rules against property names, and two of them share
        /// "VarianceColumnIdTwo". Each lambda reads the backing fields at the moment it is
        /// evaluated.
        /// </summary>
        protected override void DefineBusinessRules()
        {
            // This lambda is false only when the id is exactly 0. The default -1 makes it true.
            AddBusinessRule(
                "VarianceColumnIdOne",
                BusinessRule.CreateRequiredRule("Balance Column One", () => _varCol1Id != 0));
            AddBusinessRule(
                "VarianceColumnIdTwo",
                BusinessRule.CreateRequiredRule("Balance Column Two", () => _varCol2Id != 0));
            // This lambda is false whenever both ids are equal, including the default pair -1 and
            // -1 on a new or reset object. For example, ids 3 and 5 make all three lambdas true,
            // while 4 and 4 makes only this one false.
            AddBusinessRule(
                "VarianceColumnIdTwo",
                BusinessRule.CreateRequiredRule("Balance Columns", () => (_varCol1Id != _varCol2Id)));
        }
        #endregion
    }
}

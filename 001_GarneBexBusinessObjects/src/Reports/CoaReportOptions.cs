/*
 * Holds the options for the chart-of-accounts report: sort order, which columns to show, the
 * account grouping, the balance column and the division selection. Field-backed setters store and
 * notify only when the value changes. The ShowGrouping and ShowTaxCode setters also clear their
 * dependent subcode option when switched off. DefineBusinessRules ties a division rule to
 * DivisionsSelected, and Copy pulls every option from another instance, sharing object-valued
 * properties rather than duplicating them.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.UserInterface;
using System.Collections.Generic;
using System.Linq;

namespace GarneBex.BusinessObjects.Reports
{
    public class CoaReportOptions : ReportOptions
    {
        private TbFieldType _sortOrder;
        private bool _showAccountType;
        private bool _showGrouping;
        private int _accountGroupingDbKey;
        private bool _showGroupingSubcode;
        private bool _useEngagementTaxCodes;
        private bool _showTaxCode;
        private bool _showTaxSubcode;
        private bool _showBalance;
        private int _balanceColumnIndex;
        private bool _showTickmark;
        private bool _showWpReference;
        private string _divisionsSelected;
        private bool _showSelectedDivisions;
        private bool _includeMultiSheets;

        #region Public Properties

        public int CoaReportOptionsDbKey { get; set; }

        public FilterQuery FilterQueryData { get; set; }

        public string SelectedGroupingScheduleName { get; set; }

        public string SelectedBalanceName { get; set; }


        public TbFieldType SortOrder
        {
            get { return _sortOrder; }
            set 
            { 
                if(_sortOrder == value) { return; }
                _sortOrder = value;
                ValidateAndNotifyPropertyChanged("SortOrder", _sortOrder); 
            }
        }

        public bool ShowAccountType
        {
            get { return _showAccountType; }
            set 
            { 
                if(_showAccountType == value) { return; }
                _showAccountType = value;
                ValidateAndNotifyPropertyChanged("ShowAccountType", _showAccountType); 
            }
        }

        public bool ShowGrouping
        {
            get { return _showGrouping; }
            set 
            { 
                if(_showGrouping == value) { return; }
                _showGrouping = value;
                ValidateAndNotifyPropertyChanged("ShowGrouping", _showGrouping);
                //Modified to handle changes #2 in Redmine and index out of range when loading in preview report. 
                if (_showGrouping == false)
                {
                    // The clearing runs after ShowGrouping's own notification and goes through the
                    // ShowGroupingSubcode setter, so it notifies only if the subcode option was
                    // on; turning ShowGrouping on leaves ShowGroupingSubcode as it was.
                    ShowGroupingSubcode = false;
                }
                
            }
        }

        public int AccountGroupingDbKey
        {
            get { return _accountGroupingDbKey; }
            set 
            { 
                if(_accountGroupingDbKey == value) { return; }
                _accountGroupingDbKey = value;
                ValidateAndNotifyPropertyChanged("AccountGroupingDbKey", _accountGroupingDbKey); 
            }
        }

        public bool ShowGroupingSubcode
        {
            get { return _showGroupingSubcode; }
            set 
            { 
                if(_showGroupingSubcode == value) { return; }
                _showGroupingSubcode = value;
                ValidateAndNotifyPropertyChanged("ShowGroupingSubcode", _showGroupingSubcode); 
            }
        }

        public bool UseEngagementTaxCodes
        {
            get { return _useEngagementTaxCodes; }
            set 
            { 
                if(_useEngagementTaxCodes == value) { return; }
                _useEngagementTaxCodes = value;
                ValidateAndNotifyPropertyChanged("UseEngagementTaxCodes", _useEngagementTaxCodes); 

                if (!_useEngagementTaxCodes)
                    UseEngagementTaxCodes = false;
            }
        }

        public bool ShowTaxCode
        {
            get { return _showTaxCode; }
            set 
            { 
                if(_showTaxCode == value) { return; }
                _showTaxCode = value;
                ValidateAndNotifyPropertyChanged("ShowTaxCode", _showTaxCode);

                //Modified to handle changes #2 in Redmine and index out of range when loading in preview report. 
                if (_showTaxCode == false)
                {
                    // Same pattern as ShowGrouping: this runs after the ShowTaxCode notification
                    // and changes ShowTaxSubcode only if it was true.
                    ShowTaxSubcode = false;
                }
            }
        }

        public bool ShowTaxSubcode
        {
            get { return _showTaxSubcode; }
            set 
            { 
                if(_showTaxSubcode == value) { return; }
                _showTaxSubcode = value;
                ValidateAndNotifyPropertyChanged("ShowTaxSubcode", _showTaxSubcode); 
            }
        }

        public bool ShowBalance
        {
            get { return _showBalance; }
            set 
            { 
                if(_showBalance == value) { return; }
                _showBalance = value;
                ValidateAndNotifyPropertyChanged("ShowBalance", _showBalance); 
            }
        }

        /// <summary>
        /// No range check is made here; any int is stored and notified.
        /// </summary>
        public int BalanceColumnIndex
        {
            get { return _balanceColumnIndex; }
            set 
            { 
                if(_balanceColumnIndex == value) { return; }
                _balanceColumnIndex = value;
                ValidateAndNotifyPropertyChanged("BalanceColumnIndex", _balanceColumnIndex); 
            }
        }

        public bool ShowTickmark
        {
            get { return _showTickmark; }
            set 
            { 
                if(_showTickmark == value) { return; }
                _showTickmark = value;
                ValidateAndNotifyPropertyChanged("ShowTickmark", _showTickmark); 
            }
        }

        public bool ShowWpReference
        {
            get { return _showWpReference; }
            set 
            { 
                if(_showWpReference == value) { return; }
                _showWpReference = value;
                ValidateAndNotifyPropertyChanged("ShowWpReference", _showWpReference); 
            }
        }

        /// <summary>
        /// The division business rule is registered under this property name; the constructor
        /// starts it at "-1" through this setter.
        /// </summary>
        public string DivisionsSelected
        {
            get { return _divisionsSelected; }
            set 
            { 
                if(_divisionsSelected == value) { return; }
                _divisionsSelected = value;
                ValidateAndNotifyPropertyChanged("DivisionsSelected", _divisionsSelected); 
            }
        }

        public bool ShowSelectedDivisions
        {
            get { return _showSelectedDivisions; }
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
        /// Created empty by the constructor; DivisionsRule calls Any on it, so it has to be
        /// non-null whenever IsDivision and ShowSelectedDivisions are both true.
        /// </summary>
        public List<Division> SelectedDivisions { get; set; }

        /// <summary>
        /// A plain auto-property with no change notification; together with ShowSelectedDivisions
        /// it decides whether DivisionsRule checks the list at all.
        /// </summary>
        public bool IsDivision { get; set; }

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
            
        #endregion

        protected override void DefineBusinessRules()
        {
            // The rule and its message are keyed by the name DivisionsSelected, although
            // DivisionsRule reads IsDivision, ShowSelectedDivisions and SelectedDivisions.
            AddBusinessRule("DivisionsSelected", "Please select one or more divisions.", DivisionsRule);

        }

      

        public override void Copy(BusinessObjectBase sourceObject)
        {
            var sourceItem = sourceObject as CoaReportOptions;
            // A null source, or one of another type, returns without changing this instance.
            if (sourceItem == null) { return; }

            base.Copy(sourceItem);

            CoaReportOptionsDbKey = sourceItem.CoaReportOptionsDbKey;
            

            // Shares the source's FilterQuery object instead of building a copy.
            FilterQueryData = sourceItem.FilterQueryData;

            SelectedGroupingScheduleName = sourceItem.SelectedGroupingScheduleName;
            SelectedBalanceName = sourceItem.SelectedBalanceName;

            

            SortOrder = sourceItem.SortOrder;
            ShowAccountType = sourceItem.ShowAccountType;

            // ShowGrouping is set before ShowGroupingSubcode, so the subcode value copied next
            // wins over the clearing that ShowGrouping false performs; a source with ShowGrouping
            // false and ShowGroupingSubcode true yields the same pair here.
            ShowGrouping = sourceItem.ShowGrouping;
            AccountGroupingDbKey = sourceItem.AccountGroupingDbKey;
            ShowGroupingSubcode = sourceItem.ShowGroupingSubcode;

            UseEngagementTaxCodes = sourceItem.UseEngagementTaxCodes;
            // Same order as the grouping pair: ShowTaxCode first, then ShowTaxSubcode, so the
            // source's subcode value is the one kept.
            ShowTaxCode = sourceItem.ShowTaxCode;
            ShowTaxSubcode = sourceItem.ShowTaxSubcode;

            ShowBalance = sourceItem.ShowBalance;
            BalanceColumnIndex = sourceItem.BalanceColumnIndex;

            ShowTickmark = sourceItem.ShowTickmark;
            ShowWpReference = sourceItem.ShowWpReference;
            DivisionsSelected = sourceItem.DivisionsSelected;
            // The list reference is shared with the source, so edits to the selected divisions
            // show in both instances.
            SelectedDivisions = sourceItem.SelectedDivisions;
            IsDivision = sourceItem.IsDivision;
            ShowSelectedDivisions = sourceItem.ShowSelectedDivisions;
            IncludeMultiSheets = sourceItem.IncludeMultiSheets;
        }


        /// <summary>
        /// Runs the base constructor, then sets the report identity, a starting DivisionsSelected
        /// value and an empty SelectedDivisions list, so DivisionsRule never meets a null list on a
        /// new instance.
        /// </summary>
        public CoaReportOptions() : base()
        {
            ReportId = 2;
            DivisionsSelected = "-1";
            SelectedDivisions = new List<Division>();
            RptType = ReportType.ChartOfAccounts;
            HideDatapager = true;
        }

        #region Methods

        #region Rules


        private  bool DivisionsRule()
        {
            // Example: with IsDivision true, ShowSelectedDivisions true and an empty
            // SelectedDivisions, the rule returns false; if either flag is false, the list is not
            // inspected and the rule passes.
            if (IsDivision && ShowSelectedDivisions)
            {
                if (!(SelectedDivisions.Any()))
                {
                    return false;
                }

            }
            return true;
        }
        #endregion
        #endregion
    }
}

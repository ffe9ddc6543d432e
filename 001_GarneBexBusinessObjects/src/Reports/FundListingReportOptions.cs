/*
 * Holds the filter settings for the fund listing report: fund source type, fund grouping, selected
 * client and engagement, and a report administration object. The notifying setters store only
 * changed values and pass them to ValidateAndNotifyPropertyChanged. ReportAdministration is stored
 * without that call. Copy takes the key, a fresh copy of the filter query and all five settings
 * from another instance. The constructor fixes the report identity.
 */
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Reports
{
    public class FundListingReportOptions : ReportOptions
    {
        #region fields

        private FundSourceType _sourceType;
        private FundGroupGrouping _selectedFundGrouping;
        
        private EngagementClient _selectedClient;
        private EngagementBinder _selectedEngagement;
        private ReportAdministration _reportAdministration;
        
        #endregion

        #region Properties

        /// <summary>
        /// Plain key with no notification; copied directly in Copy.
        /// </summary>
        public int FundListingReportOptionsDbKey { get; set; }

        /// <summary>
        /// Copy replaces this with a new FilterQuery filled from the source's.
        /// </summary>
        public FilterQuery FilterQueryData { get; set; }

        public FundSourceType SourceType
        {
            get { return _sourceType; }
            set
            {
                if (_sourceType != value)
                {
                    _sourceType = value;
                    ValidateAndNotifyPropertyChanged("SourceType", _sourceType);
                }
            }
        }

        public FundGroupGrouping SelectedFundGrouping
        {
            get { return _selectedFundGrouping; }
            set
            {
                if (_selectedFundGrouping == value)
                {
                    return;
                }
                _selectedFundGrouping = value;
                ValidateAndNotifyPropertyChanged("SelectedFundGrouping", _selectedFundGrouping);
            }
        }
        
        public EngagementClient SelectedClient
        {
            get { return _selectedClient; }
            set
            {
                if (_selectedClient != value)
                {
                    _selectedClient = value;
                    ValidateAndNotifyPropertyChanged("SelectedClient", _selectedClient);
                }
            }
        }

        public EngagementBinder SelectedEngagement
        {
            get { return _selectedEngagement; }
            set
            {
                if (_selectedEngagement != value)
                {
                    _selectedEngagement = value;
                    ValidateAndNotifyPropertyChanged("SelectedEngagement", _selectedEngagement);
                }
            }
        }
        
        /// <summary>
        /// Stored without ValidateAndNotifyPropertyChanged, so changes here raise no notification.
        /// </summary>
        public ReportAdministration ReportAdministration
        {
            get { return _reportAdministration; }
            set
            {
                // The early return applies only when a non-null value is already held and equals
                // the new one. While the field is null, every assignment runs, including null over
                // null, which changes nothing.
                if (_reportAdministration != null && _reportAdministration == value)
                {
                    return;
                }

                _reportAdministration = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Sets the identity values inherited from ReportOptions and hides the data pager.
        /// </summary>
        public FundListingReportOptions()
        {
            ReportId = 15;
            RptType = ReportType.FundListing;
            HideDatapager = true;
        }

        #endregion

        /// <summary>
        /// A source of any other type, or null, fails the as-cast and leaves this object unchanged.
        /// Base members are copied first.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as FundListingReportOptions;

            if (source == null)
            {
                return;
            }

            base.Copy(source);

            FundListingReportOptionsDbKey = source.FundListingReportOptionsDbKey;
            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(source.FilterQueryData);

            // Each value passes through its setter, so only differing values raise notifications;
            // ReportAdministration is assigned without one.
            SourceType = source.SourceType;
            SelectedFundGrouping = source.SelectedFundGrouping;
            SelectedClient = source.SelectedClient;
            SelectedEngagement = source.SelectedEngagement;
            ReportAdministration = source.ReportAdministration;
        }
    }
}

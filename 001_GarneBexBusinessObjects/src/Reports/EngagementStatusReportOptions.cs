/*
 * Holds the filter choices for the engagement status report: client, engagement type, status,
 * assigned user, and from/to bounds for year-end, report, completion and deletion dates. Each
 * notifying setter stores a value only when it differs from the current one, then passes the
 * property name and new value to ValidateAndNotifyPropertyChanged. Every date setter also marks a
 * non-null value with Kind Utc. Copy pulls these selections from another instance of this class
 * through the same setters. The constructor fixes the report's identity in members inherited from
 * ReportOptions.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Reports
{
    public class EngagementStatusReportOptions : ReportOptions
    {
        #region fields

        private EngagementClient _selectedClient;        
        private EngagementType _engagementType;
        private EngagementStatusType _statusType;
        /// <summary>
        /// Each date bound may be null; the setters store null as null and relabel any non-null
        /// value as Utc.
        /// </summary>
        private DateTime? _fromYearEndDate;
        private DateTime? _toYearEndDate;
        private DateTime? _fromReportDate;
        private DateTime? _toReportDate;
        private DateTime? _fromCompletionDate;
        private DateTime? _toCompletionDate;
        private DateTime? _fromDeletionDate;
        private DateTime? _toDeletionDate;
        private ReportAdministration _reportAdministration;
        private User _assignedToUser;

        #endregion

        #region Properties        

        /// <summary>
        /// Plain key with no change check or notification; Copy carries it across directly.
        /// </summary>
        public int EngagementStatusReportOptionsDbKey { get; set; }

        /// <summary>
        /// Plain auto-property; Copy replaces it with a new FilterQuery rather than taking the
        /// source's object.
        /// </summary>
        public FilterQuery FilterQueryData { get; set; }

        public EngagementClient SelectedClient
        {
            get { return _selectedClient; }
            set
            {
                // Assigning the value already held is a no-op, so repeated assignments raise at
                // most one notification.
                if (_selectedClient != value)
                {
                    _selectedClient = value;
                    ValidateAndNotifyPropertyChanged("SelectedClient", _selectedClient);
                }
            }
        }  

        public EngagementType EngagementType
        {
            get { return _engagementType; }
            set
            {
                if (_engagementType != value)
                {
                    _engagementType = value;
                    ValidateAndNotifyPropertyChanged("EngagementType", _engagementType);
                }
            }
        }

        public EngagementStatusType StatusType
        {
            get { return _statusType; }
            set
            {
                if (_statusType != value)
                {
                    _statusType = value;
                    ValidateAndNotifyPropertyChanged("StatusType", _statusType);
                }
            }
        }

        public DateTime? FromYearEndDate
        {
            get { return _fromYearEndDate; }
            set
            {
                // Nullable DateTime equality compares ticks and ignores Kind, so re-setting the
                // same instant with a different Kind returns early and keeps the stored Utc mark.
                if (_fromYearEndDate != value)
                {
                    // SpecifyKind only relabels the value: the ticks are unchanged, so a Local or
                    // Unspecified time keeps its clock reading and is not converted to UTC.
                    _fromYearEndDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    ValidateAndNotifyPropertyChanged("FromYearEndDate", _fromYearEndDate);
                }
            }
        }

        public DateTime? ToYearEndDate
        {
            get { return _toYearEndDate; }
            set
            {
                if (_toYearEndDate != value)
                {
                    _toYearEndDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    ValidateAndNotifyPropertyChanged("ToYearEndDate", _toYearEndDate);
                }
            }
        }

        public DateTime? FromReportDate
        {
            get { return _fromReportDate; }
            set
            {
                if (_fromReportDate != value)
                {
                    _fromReportDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    ValidateAndNotifyPropertyChanged("FromReportDate", _fromReportDate);
                }
            }
        }

        public DateTime? ToReportDate
        {
            get { return _toReportDate; }
            set
            {
                if (_toReportDate != value)
                {
                    _toReportDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    ValidateAndNotifyPropertyChanged("ToReportDate", _toReportDate);
                }
            }
        }

        public DateTime? FromCompletionDate
        {
            get { return _fromCompletionDate; }
            set
            {
                if (_fromCompletionDate != value)
                {
                    _fromCompletionDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                    ValidateAndNotifyPropertyChanged("FromCompletionDate", _fromCompletionDate);
                }
            }
        }

        public DateTime? ToCompletionDate
        {
            get { return _toCompletionDate; }
            set
            {
                // Same unchanged-value rule as the setters above, written as an early return.
                if (_toCompletionDate == value)
                {
                    return;
                }

                _toCompletionDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                ValidateAndNotifyPropertyChanged("ToCompletionDate", _toCompletionDate);
            }
        }

        public DateTime? FromDeletionDate
        {
            get { return _fromDeletionDate; }
            set
            {
                if (_fromDeletionDate == value)
                {
                    return;
                }

                _fromDeletionDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                ValidateAndNotifyPropertyChanged("FromDeletionDate", _fromDeletionDate);
            }
        }

        public DateTime? ToDeletionDate
        {
            get { return _toDeletionDate; }
            set
            {
                if (_toDeletionDate == value)
                {
                    return;
                }

                _toDeletionDate = value.HasValue ? DateTime.SpecifyKind(value.Value, DateTimeKind.Utc) : value;
                ValidateAndNotifyPropertyChanged("ToDeletionDate", _toDeletionDate);
            }
        }

        /// <summary>
        /// This setter never calls ValidateAndNotifyPropertyChanged, so a change here is neither
        /// validated nor announced. Copy does not assign it, so a copied instance keeps its own
        /// value.
        /// </summary>
        public ReportAdministration ReportAdministration
        {
            get { return _reportAdministration; }
            set
            {
                if (_reportAdministration == value)
                {
                    return;
                }

                _reportAdministration = value;
            }
        }

        public User AssignedToUser
        {
            get { return _assignedToUser; }
            set
            {
                if (_assignedToUser != value)
                {
                    _assignedToUser = value;
                    ValidateAndNotifyPropertyChanged("AssignedToUser", _assignedToUser);
                }
            }
        }

        #endregion

        /// <summary>
        /// The override body is empty, so this class defines no business rules of its own.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }        

        /// <summary>
        /// Anything other than an EngagementStatusReportOptions, including null, fails the as-cast
        /// and leaves this object unchanged. Base members are copied first, then this class's
        /// values.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {            
            var source = sourceObject as EngagementStatusReportOptions;

            if (source == null)
            {
                return;
            }

            base.Copy(source);

            EngagementStatusReportOptionsDbKey = source.EngagementStatusReportOptionsDbKey;

            // A new FilterQuery is filled from the source's, so this object stops sharing any
            // FilterQuery it held before.
            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(source.FilterQueryData);
            
            // These assignments go through the setters, so only values that differ raise
            // notifications, and dates are re-marked Utc.
            SelectedClient = source.SelectedClient;
            StatusType = source.StatusType;
            FromYearEndDate = source.FromYearEndDate;
            ToYearEndDate = source.ToYearEndDate;
            FromReportDate = source.FromReportDate;
            ToReportDate = source.ToReportDate;
            // Reads the source's backing field directly; it holds the same value the
            // FromCompletionDate getter returns.
            FromCompletionDate = source._fromCompletionDate;
            ToCompletionDate = source.ToCompletionDate;
            FromDeletionDate = source.FromDeletionDate;
            ToDeletionDate = source.ToDeletionDate;
            AssignedToUser = source.AssignedToUser;
            EngagementType = source.EngagementType;
        }

        /// <summary>
        /// Sets the identity values inherited from ReportOptions and hides the data pager; all date
        /// bounds start null.
        /// </summary>
        public EngagementStatusReportOptions()
        {
            ReportId = 7;
            RptType = ReportType.EngagementStatus;
            HideDatapager = true;
        }                
    }
}

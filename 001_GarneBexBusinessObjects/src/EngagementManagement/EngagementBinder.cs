/*
 * Holds one engagement binder's editable settings as a bindable business object; most setters
 * ignore a repeated value and otherwise store it and pass it to ValidateAndNotifyPropertyChanged.
 * The ending date, report release date, both override flags and the engagement type settings feed
 * CalculateDates, which derives the document completion date in days and the deletion date in
 * years unless the user has overridden them. Setting either of those dates to a non-null value
 * latches its override flag, so a manually entered date survives later recalculation until the
 * flag is cleared. DefineBusinessRules binds validation predicates to property names; the
 * predicates combine the engagement type's required flags with the chosen calculation sources.
 * Copy pulls another binder's state into this instance in an order that stops recalculation and
 * override latching from overwriting the copied dates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class EngagementBinder : BusinessObjectBase
    {
        #region Constant

        /// <summary>
        /// Starting value the constructor gives PriorYearsCount; it lies inside the [Range(1, 10)]
        /// bound declared on that property, while the default int 0 would not.
        /// </summary>
        private const int DefaultPriorYearsCount = 7;

        #endregion

        #region Private variables

        private int _id;
        private string _name;
        private string _engagementType;
        private bool _isTemplate;
        private PeriodFrequencyType _periodFrequency;
        private TrialBalancePeriod _period;
        private int _priorYearsCount;
        private int _clientId;
        private string _drawerId;
        private bool _isTrialBalanceFinalized;
        private bool _isJournalEntriesFinalized;
        private bool _isWorkpapersFinalized;
        private bool _isNotesListFinalized;
        private List<EngagementSignOffType> _signOffTypes;
        private bool _isFinalized;
        private DateTime? _engagementBeginDate;
        private DateTime? _engagementEndDate;
        private DateTime? _reportReleaseDate;
        private short _documentDuration;
        private DateTime? _documentCompletionDate;
        /// <summary>
        /// While true, CalculateDates leaves _documentCompletionDate alone; the
        /// DocumentCompletionDate setter turns it on for any non-null value.
        /// </summary>
        private bool _isDocumentCompletionDateOverridden;
        private short _deletionDuration;
        private DateTime? _deletionDate;
        /// <summary>
        /// While true, CalculateDates leaves _deletionDate alone; the DeletionDate setter turns it
        /// on for any non-null value.
        /// </summary>
        private bool _isDeletionDateOverridden;
        private bool _hasSmartEngagementLinks;
        private EngagementStructureType _engagementStructure;

        /// <summary>
        /// The constructor subscribes CollectionChanged on the instance it assigns here, and Copy
        /// refills that same instance in place with Clear and Add.
        /// </summary>
        private ObservableCollection<int> _subsidiaryBinderIds;


        private EngagementType _engagementTypeProperties;

        private User _assignedToUser;
        private List<User> _assignedStaffUsers;
        private TaxCodeVendor _taxCodeVendor;
        private TaxCodeEntityType _taxCodeEntity;

        private bool _editableBinderPropertiesIndexFieldTypeChanged;
        private bool _hasCptLinks;
        private string _documentDurationFormatted;
        private EngagementTypeIndexes _indexedFrom;
        private bool _isIndexedFromOverridden;
        private string _indexYear;
        /// <summary>
        /// Selects which source date CalculateDates adds DocumentDuration days to; None makes the
        /// completion date null.
        /// </summary>
        private EngagementTypeDates _completionCalculatedFrom;
        /// <summary>
        /// Selects which source date CalculateDates adds DeletionDuration years to; None makes the
        /// deletion date null.
        /// </summary>
        private EngagementTypeDates _deletionCalculatedFrom;
        private SmartType _smartType;
        private string _smartIntegrationData;
        private string _cptIntegrationData;
        private string _taxEntityDescription;
        private SmartType _smartRollForwardType;
        private string _structureMask;
        private string _fundMask;
        private long? _infloEngagementId;
        private InfloStatusType _infloStatusId;
        private string _confirmationEmail;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public int Id
        {
            get { return _id; }
            set
            {
                // Equality guard: assigning the value already held is a no-op, so no validation or
                // notification runs for it; the other guarded setters in this class work the same
                // way.
                if (_id != value)
                {
                    _id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [Required]
        [Display(Name = "Name")]
        [StringLength(75)]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    ValidateAndNotifyPropertyChanged("Name", _name);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        [Required]
        [Display(Name = "Type")]
        [StringLength(150)]
        public string EngagementType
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

        /// <summary>
        /// Gets or sets the assigned user.
        /// </summary>
        /// <value>
        /// The assigned user.
        /// </value>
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

        /// <summary>
        /// Replacing the list also announces AssignedStaffDisplayNames, which is computed from the
        /// list and has no field of its own; adding or removing users inside the same list goes
        /// through no setter and is not announced.
        /// </summary>
        public List<User> AssignedStaffUsers
        {
            get { return _assignedStaffUsers; }
            set
            {
                if (_assignedStaffUsers != value)
                {
                    _assignedStaffUsers = value;
                    ValidateAndNotifyPropertyChanged("AssignedStaffUsers", AssignedStaffUsers);
                    ValidateAndNotifyPropertyChanged("AssignedStaffDisplayNames", AssignedStaffDisplayNames);
                }
            }
        }

        public string AssignedStaffDisplayNames
        {
            // Joins display names with a semicolon and a space, e.g. two users named A and B give
            // "A; B"; an empty list gives an empty string.
            get { return string.Join("; ", _assignedStaffUsers.Select(u=>u.DisplayName)); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is template.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is template; otherwise, <c>false</c>.
        /// </value>
        public bool IsTemplate
        {
            get { return _isTemplate; }
            set
            {
                if (_isTemplate != value)
                {
                    _isTemplate = value;
                    ValidateAndNotifyPropertyChanged("IsTemplate", _isTemplate);
                }
            }
        }
            
        /// <summary>
        /// Gets or sets the period frequency.
        /// </summary>
        /// <value>
        /// The period frequency.
        /// </value>
        [Required]
        [Display(Name = "Period Frequency")]
        public PeriodFrequencyType PeriodFrequency
        {
            get { return _periodFrequency; }
            set
            {
                if (_periodFrequency != value)
                {
                    _periodFrequency = value;
                    ValidateAndNotifyPropertyChanged("PeriodFrequency", _periodFrequency);
                }
            }
        }

        /// <summary>
        /// Gets or sets the trial balance period.
        /// </summary>
        /// <value>
        /// The trial balance period.
        /// </value>
        /// 
        [Required]
        [Display(Name = "Period")]
        public TrialBalancePeriod Period
        {
            get { return _period; }
            set
            {
                if (_period != value)
                {
                    _period = value;
                    ValidateAndNotifyPropertyChanged("Period", _period);
                }
            }
        }

        /// <summary>
        /// Gets or sets no of prior years.
        /// </summary>
        /// <value>
        /// The prior years count.
        /// </value>
        [Required]
        [Display(Name = "Prior Years")]
        [Range(1, 10)]
        public int PriorYearsCount
        {
            get { return _priorYearsCount; }
            set
            {
                if (_priorYearsCount != value)
                {
                    _priorYearsCount = value;
                    ValidateAndNotifyPropertyChanged("PriorYearsCount", _priorYearsCount);
                }
            }
        }

        /// <summary>
        /// Gets or sets the client identifier to which this engagment belongs.
        /// </summary>
        /// <value>
        /// The client identifier.
        /// </value>
        public int ClientId
        {
            get { return _clientId; }
            set
            {
                if (_clientId != value)
                {
                    _clientId = value;
                    ValidateAndNotifyPropertyChanged("ClientId", _clientId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the drawer id.
        /// </summary>
        /// <value>
        /// The drawer id.
        /// </value>
        public string DrawerId
        {
            get { return _drawerId; }
            set
            {
                if (_drawerId != value)
                {
                    _drawerId = value;
                    ValidateAndNotifyPropertyChanged("DrawerId", _drawerId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the signoff types.
        /// </summary>
        /// <value>
        /// The signoff types.
        /// </value>
        public List<EngagementSignOffType> SignOffTypes
        {
            get { return _signOffTypes; }
            set
            {
                if (_signOffTypes != value)
                {
                    _signOffTypes = value;
                    ValidateAndNotifyPropertyChanged("SignOffTypes", _signOffTypes);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is finalized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is finalized; otherwise, <c>false</c>.
        /// </value>
        public bool IsFinalized
        {
            get { return _isFinalized; }
            set
            {
                if (_isFinalized != value)
                {
                    _isFinalized = value;
                    ValidateAndNotifyPropertyChanged("IsFinalized", _isFinalized);
                }
            }
        }

        /// <summary>
        /// Gets or sets the engagement begin date.
        /// </summary>
        /// <value>
        /// The engagement begin date.
        /// </value>
        public DateTime? EngagementBeginDate
        {
            get { return _engagementBeginDate; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs from the stored
                // one just in Kind does not pass this guard and keeps the stored Kind.
                if (_engagementBeginDate != value)
                {
                    // SpecifyKind relabels the value as UTC without shifting its clock time, so
                    // 09:00 local is stored as 09:00 marked UTC.
                    _engagementBeginDate = (value == null) ? value : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    ValidateAndNotifyPropertyChanged("EngagementBeginDate", _engagementBeginDate);
                }
            }
        }

        /// <summary>
        /// Gets or sets the engagement end date.
        /// </summary>
        /// <value>
        /// The engagement end date.
        /// </value>
        public DateTime? EngagementEndDate
        {
            get { return _engagementEndDate; }
            set
            {
                if (_engagementEndDate != value)
                {
                    _engagementEndDate = (value == null) ? value : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    ValidateAndNotifyPropertyChanged("EngagementEndDate", _engagementEndDate);
                    // The ending date can be the source of both derived dates, so they are
                    // recomputed as soon as it changes.
                    CalculateDates();
                }

                // Runs even when the value is unchanged, so reassigning the same ending date
                // refreshes its rule result, for instance after the engagement type's required
                // flags or the calculation sources have changed.
                ValidateProperty("EngagementEndDate", _engagementEndDate);
            }
        }

        /// <summary>
        /// Gets or sets the report release date.
        /// </summary>
        /// <value>
        /// The report release date.
        /// </value>
        public DateTime? ReportReleaseDate
        {
            get { return _reportReleaseDate; }
            set
            {
                if (_reportReleaseDate != value)
                {
                    _reportReleaseDate = (value == null) ? value : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    ValidateAndNotifyPropertyChanged("ReportReleaseDate", _reportReleaseDate);
                    // The report release date can also be a source for both derived dates, so they
                    // are recomputed after it changes.
                    CalculateDates();
                }

                // Validates on every assignment, changed or not, for the same reason as the ending
                // date setter.
                ValidateProperty("ReportReleaseDate", _reportReleaseDate);
            }
        }

        /// <summary>
        /// Gets or sets the document expiration duration.
        /// </summary>
        /// <value>
        /// The document duration.
        /// </value>
        public short DocumentDuration
        {
            get { return _documentDuration; }
            set
            {
                if (_documentDuration != value)
                {
                    // Changing the day count does not recompute the completion date by itself; the
                    // new value takes effect the next time CalculateDates runs.
                    _documentDuration = value;
                    ValidateAndNotifyPropertyChanged("DocumentDuration", _documentDuration);
                }
            }
        }

        /// <summary>
        /// Gets or sets the document completion date.
        /// </summary>
        /// <value>
        /// The document completion date.
        /// </value>
        public DateTime? DocumentCompletionDate
        {
            get { return _documentCompletionDate; }
            set
            {
                if (_documentCompletionDate != value)
                {
                    _documentCompletionDate = (value == null) ? value : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    ValidateAndNotifyPropertyChanged("DocumentCompletionDate", _documentCompletionDate);
                    // Latches the override flag: a non-null date turns it on, while null leaves it
                    // as it was, so clearing the date does not bring back the calculated value.
                    // When this flips the flag, the flag's setter already runs CalculateDates,
                    // which then skips the completion date.
                    IsDocumentCompletionDateOverridden = IsDocumentCompletionDateOverridden || _documentCompletionDate.HasValue;
                    // Still needed when the flag was already on, because the deletion date may be
                    // derived from the completion date just stored.
                    CalculateDates();
                }

                // Validates on every assignment so the required and override rules for this
                // property are re-evaluated even when the date is reassigned unchanged.
                ValidateProperty("DocumentCompletionDate", _documentCompletionDate);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the document cometion date is overridden.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is overridden; otherwise, <c>false</c>.
        /// </value>
        public bool IsDocumentCompletionDateOverridden
        {
            get { return _isDocumentCompletionDateOverridden; }
            set
            {
                if (_isDocumentCompletionDateOverridden != value)
                {
                    _isDocumentCompletionDateOverridden = value;
                    ValidateAndNotifyPropertyChanged("IsDocumentCompletionDateOverridden", _isDocumentCompletionDateOverridden);
                    // Turning the override off recalculates the completion date from its source
                    // and replaces any manually entered value; turning it on keeps the current
                    // value and recomputes only the deletion date.
                    CalculateDates();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating Is indexed from is overridden.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is overridden; otherwise, <c>false</c>.
        /// </value>
        public bool IsIndexedFromOverridden
        {
            get { return _isIndexedFromOverridden; }
            set
            {
                // Unlike most setters here, this one raises no validation or notification, and the
                // flag takes no part in CalculateDates.
                if (_isIndexedFromOverridden!= value)
                {
                    _isIndexedFromOverridden = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the deletion duration.
        /// </summary>
        /// <value>
        /// The deletion duration.
        /// </value>
        public short DeletionDuration
        {
            get { return _deletionDuration; }
            set
            {
                if (_deletionDuration != value)
                {
                    // CalculateDates counts this value in years; changing it alone does not
                    // recompute the deletion date.
                    _deletionDuration = value;
                    ValidateAndNotifyPropertyChanged("DeletionDuration", _deletionDuration);
                }
            }
        }

        /// <summary>
        /// Gets or sets the deletion date.
        /// </summary>
        /// <value>
        /// The deletion date.
        /// </value>
        public DateTime? DeletionDate
        {
            get { return _deletionDate; }
            set
            {
                if (_deletionDate != value)
                {
                    _deletionDate = (value == null) ? value : DateTime.SpecifyKind(value.Value, DateTimeKind.Utc);
                    ValidateAndNotifyPropertyChanged("DeletionDate", _deletionDate);
                    // Same latch as the completion date. This setter does not call CalculateDates
                    // itself; only a flip of the flag does, and with the flag on the deletion date
                    // is skipped there.
                    IsDeletionDateOverridden = IsDeletionDateOverridden || _deletionDate.HasValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the deletion date is overridden.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is overridden; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeletionDateOverridden
        {
            get { return _isDeletionDateOverridden; }
            set
            {
                if (_isDeletionDateOverridden != value)
                {
                    _isDeletionDateOverridden = value;
                    ValidateAndNotifyPropertyChanged("IsDeletionDateOverridden", _isDeletionDateOverridden);
                    // Turning the override off recomputes the deletion date from
                    // DeletionCalculatedFrom and discards a manual value.
                    CalculateDates();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this engagement has smart links.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has smart links; otherwise, <c>false</c>.
        /// </value>
        public bool HasSmartEngagementLinks
        {
            get { return _hasSmartEngagementLinks; }
            set
            {
                if (_hasSmartEngagementLinks != value)
                {
                    _hasSmartEngagementLinks = value;
                    ValidateAndNotifyPropertyChanged("HasSmartEngagementLinks", _hasSmartEngagementLinks);
                }
            }
        }

        /// <summary>
        /// Gets or sets engagement structure type.
        /// </summary>
        /// <value>
        /// Engagement structure type.
        /// </value>
        public EngagementStructureType EngagementStructure
        {
            get { return _engagementStructure; }
            set
            {
                if (_engagementStructure != value)
                {
                    // IsConsolidated, IsDivision and IsFundGroup are computed from this field, so
                    // each is announced below along with the structure itself.
                    _engagementStructure = value;
                    ValidateAndNotifyPropertyChanged("EngagementStructure", _engagementStructure);
                    ValidateAndNotifyPropertyChanged("IsConsolidated", IsConsolidated);
                    ValidateAndNotifyPropertyChanged("IsDivision", IsDivision);
                    ValidateAndNotifyPropertyChanged("IsFundGroup", IsFundGroup);
                }
            }
        }

        [IgnoreDataMember]
        public bool HasSubsidiaryBinders
        {
            // True when the collection holds at least one subsidiary id.
            get { return _subsidiaryBinderIds.Count > 0; }
        }

        /// <summary>
        /// Gets or sets subsidiary binders ids.
        /// </summary>
        /// <value>
        /// Subsidiary binders ids.
        /// </value>
        public ObservableCollection<int> SubsidiaryBinderIds
        {
            get { return _subsidiaryBinderIds; }
            set
            {
                if (_subsidiaryBinderIds != value)
                {
                    _subsidiaryBinderIds = value;
                    // HasSubsidiaryBinders is also announced because its result depends on the
                    // collection just assigned.
                    ValidateAndNotifyPropertyChanged("SubsidiaryBinderIds", SubsidiaryBinderIds);
                    ValidateAndNotifyPropertyChanged("HasSubsidiaryBinders", HasSubsidiaryBinders);
                }
            }
        }


        /// <summary>
        /// Gets or sets the engagement type properties.
        /// </summary>
        /// <value>
        /// The engagement type properties.
        /// </value>
        public EngagementType EngagementTypeProperties
        {
            get { return _engagementTypeProperties; }
            set
            {
                if (_engagementTypeProperties != value)
                {
                    _engagementTypeProperties = value;
                    // The type's defaults are copied only for a binder with a nonzero Id whose
                    // HasEngagementTypeProperties is false; the constructor assigns this while Id
                    // is still 0, so that assignment copies none of them.
                    if (Id != 0 && !HasEngagementTypeProperties)
                    {
                        // These assignments come before CalculateDates below, so the recalculation
                        // already uses the type's durations and sources.
                        DocumentDuration = _engagementTypeProperties.CompletionDateDuration;
                        DeletionDuration = _engagementTypeProperties.DeletionDateDuration;
                        CompletionCalculatedFrom = _engagementTypeProperties.CompletionDateCalculatedFrom;
                        DeletionCalculatedFrom = _engagementTypeProperties.DeletionDateCalculatedFrom;
                        IndexedFrom = _engagementTypeProperties.IndexedFrom;
                    }

                    ValidateAndNotifyPropertyChanged("EngagementTypeProperties", _engagementTypeProperties);
                    // Recomputes both derived dates from the new settings, except those whose
                    // override flag is on.
                    CalculateDates();
                }
            }
        }

        /// <summary>
        /// Gets or sets the tax software vendor.
        /// </summary>
        /// <value>
        /// The tax vendor.
        /// </value>
        public TaxCodeVendor TaxSoftwareVendor
        {
            get { return _taxCodeVendor; }
            set
            {
                if (_taxCodeVendor != value)
                {
                    _taxCodeVendor = value;
                    ValidateAndNotifyPropertyChanged("TaxSoftwareVendor", _taxCodeVendor);
                }
            }
        }

        /// <summary>
        /// Gets or sets the tax entity type.
        /// </summary>
        /// <value>
        /// The tax entity type.
        /// </value>
        public TaxCodeEntityType TaxEntityType
        {
            get { return _taxCodeEntity; }
            set
            {
                if (_taxCodeEntity != value)
                {
                    _taxCodeEntity = value;
                    ValidateAndNotifyPropertyChanged("TaxEntityType", _taxCodeEntity);
                }
            }
        }

        /// <summary>
        /// Gets or sets the editable binder properties index field type changed.
        /// </summary>
        /// <value>
        /// The editable binder properties index field type changed
        /// </value>
        public bool EditableBinderPropertiesIndexFieldTypeChanged
        {
            get { return _editableBinderPropertiesIndexFieldTypeChanged; }
            set
            {
                if (_editableBinderPropertiesIndexFieldTypeChanged != value)
                {
                    _editableBinderPropertiesIndexFieldTypeChanged = value;
                    ValidateAndNotifyPropertyChanged("EditableBinderPropertiesIndexFieldTypeChanged", _editableBinderPropertiesIndexFieldTypeChanged);
                }

            }
        }



        /// <summary>
        /// Gets or sets a value indicating whether this engagement has cpt links
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has cpt links; otherwise, <c>false</c>.
        /// </value>
        public bool HasCptLinks
        {
            get { return _hasCptLinks; }
            set
            {
                if (_hasCptLinks != value)
                {
                    _hasCptLinks = value;
                    ValidateAndNotifyPropertyChanged("HasCptLinks", _hasCptLinks);
                }
            }
        }


        /// <summary>
        /// Gets or sets the has engagement type properties
        /// </summary>
        /// <value>
        /// The has engagement type properties.
        /// </value>
        public bool HasEngagementTypeProperties { get; set; }

        /// <summary>
        /// Use to present document duration on UI, string for DataGrid sorting purpose.
        /// </summary>
        [IgnoreDataMember]
        public string DocumentDurationFormatted
        {
            get
            {
                // IgnoreDataMember keeps this value out of data contract serialization; Copy still
                // carries it between instances.
                return _documentDurationFormatted;
            }
            set
            {
                if (_documentDurationFormatted != value)
                {
                    _documentDurationFormatted = value;
                    ValidateAndNotifyPropertyChanged("DocumentDurationFormatted", _documentDurationFormatted);
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the indexed from.
        /// </summary>
        /// <value>
        /// The indexed from.
        /// </value>
        public EngagementTypeIndexes IndexedFrom
        {
            get { return _indexedFrom; }
            set
            {
                // Stored without validation or notification, like IsIndexedFromOverridden and
                // IndexYear.
                if (_indexedFrom != value)
                {
                    _indexedFrom = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the index year.
        /// </summary>
        /// <value>
        /// The index year.
        /// </value>
        public string IndexYear
        {
            get { return _indexYear; }
            set
            {
                if (_indexYear != value)
                {
                    _indexYear = value;
                }
            }
        }

        /// <summary>
        /// Read by CalculateDates and the rule methods; setting it does not recompute the dates
        /// until another setter calls CalculateDates.
        /// </summary>
        public EngagementTypeDates CompletionCalculatedFrom
        {
            get { return _completionCalculatedFrom; }
            set
            {
                if (_completionCalculatedFrom != value)
                {
                    _completionCalculatedFrom = value;
                    ValidateAndNotifyPropertyChanged("CompletionCalculatedFrom", _completionCalculatedFrom);
                }
            }
        }

        /// <summary>
        /// Read by CalculateDates and the rule methods; setting it does not recompute the deletion
        /// date by itself.
        /// </summary>
        public EngagementTypeDates DeletionCalculatedFrom
        {
            get { return _deletionCalculatedFrom; }
            set
            {
                if (_deletionCalculatedFrom != value)
                {
                    _deletionCalculatedFrom = value;
                    ValidateAndNotifyPropertyChanged("DeletionCalculatedFrom", _deletionCalculatedFrom);
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the smart.
        /// </summary>
        /// <value>
        /// The type of the smart.
        /// </value>
        public SmartType SmartType
        {
            get { return _smartType; }
            set
            {
                if (_smartType != value)
                {
                    _smartType = value;
                    ValidateAndNotifyPropertyChanged("SmartType", _smartType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the smart integration data.
        /// </summary>
        /// <value>
        /// The smart integration data.
        /// </value>
        public string SmartIntegrationData
        {
            get { return _smartIntegrationData; }
            set
            {
                if (_smartIntegrationData != value)
                {
                    _smartIntegrationData = value;
                    ValidateAndNotifyPropertyChanged("SmartIntegrationData", _smartIntegrationData);
                }
            }
        }

        public string CptIntegrationData
        {
            get { return _cptIntegrationData; }
            set
            {
                if (_cptIntegrationData != value)
                {
                    _cptIntegrationData = value;
                    ValidateAndNotifyPropertyChanged("CptIntegrationData", _cptIntegrationData);
                }
            }
        }

        [IgnoreDataMember]
        public string TaxEntityDescription
        {
            get { return _taxEntityDescription; }
            set
            {
                if (_taxEntityDescription != value)
                {
                    _taxEntityDescription = value;
                    ValidateAndNotifyPropertyChanged("TaxEntityDescription", _taxEntityDescription);
                }
            }
        }
        public SmartType SmartRollForwardType
        {
            get { return _smartRollForwardType; }
            set
            {
                if (_smartRollForwardType != value)
                {
                    _smartRollForwardType = value;
                    ValidateAndNotifyPropertyChanged("SmartRollForwardType", _smartRollForwardType);
                }
            }
        }

        /// <summary>
        /// Plain auto-properties that are stored and copied but neither validated nor announced;
        /// the rule methods read the required flags from EngagementTypeProperties, not from these.
        /// </summary>
        public bool IsCompletionDateRequired { get; set; }
        public bool IsDeletionDateRequired { get; set; }
        public bool IsRollFowardInProcess { get; set; }
        public bool IsFinalizeInProcess { get; set; }

        /// <summary>
        /// Derived from the structure field and announced by the EngagementStructure setter;
        /// IgnoreDataMember keeps it out of data contract serialization.
        /// </summary>
        [IgnoreDataMember]
        public bool IsConsolidated => _engagementStructure == EngagementStructureType.Consolidated;
        public bool EngagementStructureTypeChanged { get; set; }

        public string StructureMask
        {
            get { return _structureMask; }
            set
            {
                if (_structureMask != value)
                {
                    _structureMask = value;
                    ValidateAndNotifyPropertyChanged("StructureMask", _structureMask);
                }
            }
        }

        public bool IsDivision => _engagementStructure == EngagementStructureType.Divisional;
        public bool IsDivisionInProcess { get; set; }
        public bool IsCopyInProcess { get; set; }
        public bool IsFundGroup => _engagementStructure == EngagementStructureType.FundGroup;
        public bool IsFundGroupInProcess { get; set; }
        public int FundGroupGroupingKey { get; set; }

        public string FundMask
        {
            get { return _fundMask; }
            set
            {
                if (_fundMask != value)
                {
                    _fundMask = value;
                    ValidateAndNotifyPropertyChanged("FundMask", _fundMask);
                }
            }
        }
        public string TemplateCpeBinderId { get; set; }

        public bool EngagementFundChanged { get; set; }
        public bool EngagementFundMaskChanged { get; set; }
        public int SourceFundGroupGroupingKeyToCopy { get; set; }
        public string SmartBinderId { get; set; }
        public bool SmartTypeChanged { get; set; }

        public string SmartUdsToken { get; set; }

        public bool IsTrialBalanceFinalized
        {
            get { return _isTrialBalanceFinalized; }
            set
            {
                if (_isTrialBalanceFinalized != value)
                {
                    _isTrialBalanceFinalized = value;
                    ValidateAndNotifyPropertyChanged("IsTrialBalanceFinalized", _isTrialBalanceFinalized);
                }
            }
        }

        public bool IsJournalEntriesFinalized
        {
            get { return _isJournalEntriesFinalized; }
            set
            {
                if (_isJournalEntriesFinalized != value)
                {
                    _isJournalEntriesFinalized = value;
                    ValidateAndNotifyPropertyChanged("IsJournalEntriesFinalized", _isJournalEntriesFinalized);
                }
            }
        }

        public bool IsWorkpapersFinalized
        {
            get { return _isWorkpapersFinalized; }
            set
            {
                if (_isWorkpapersFinalized != value)
                {
                    _isWorkpapersFinalized = value;
                    ValidateAndNotifyPropertyChanged("IsWorkpapersFinalized", _isWorkpapersFinalized);
                }
            }
        }

        public bool IsNotesListFinalized
        {
            get { return _isNotesListFinalized; }
            set
            {
                if (_isNotesListFinalized != value)
                {
                    _isNotesListFinalized = value;
                    ValidateAndNotifyPropertyChanged("IsNotesListFinalized", _isNotesListFinalized);
                }
            }
        }

        /// <summary>
        /// True only when the status is not Unlinked and the id is present and positive; a null id
        /// or an id of 0 gives false whatever the status.
        /// </summary>
        [IgnoreDataMember]
        public bool HasInfloLink =>
            InfloStatusId != InfloStatusType.Unlinked && InfloEngagementId.HasValue && InfloEngagementId.Value > 0;

        public long? InfloEngagementId
        {
            get { return _infloEngagementId; }
            set
            {
                if (_infloEngagementId != value)
                {
                    _infloEngagementId = value;
                    ValidateAndNotifyPropertyChanged("InfloEngagementId", _infloEngagementId);
                }
            }
        }

        public InfloStatusType InfloStatusId
        {
            get { return _infloStatusId; }
            set
            {
                if (_infloStatusId != value)
                {
                    _infloStatusId = value;
                    ValidateAndNotifyPropertyChanged("InfloStatusId", _infloStatusId);
                }
            }
        }

        public bool IsConfirmationEnable { get; set; }
        public string ConfirmationClientId { get; set; }
        /// <summary>
        /// Plain storage without the change guard or notification used by most other properties.
        /// </summary>
        public string ConfirmationEmail { get { return _confirmationEmail; } set { _confirmationEmail = value; } }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EngagementBinder" /> class.
        /// </summary>
        public EngagementBinder()
        {
            // Each value goes through its setter, so validation and notification run for it;
            // PriorYearsCount starts at 7 because 0 would fall outside its range.
            PriorYearsCount = DefaultPriorYearsCount;
            Period = new TrialBalancePeriod();
            SignOffTypes = new List<EngagementSignOffType>();
            // Setting this runs CalculateDates while every source date is still null, and because
            // Id is 0 no type defaults are copied.
            EngagementTypeProperties = new EngagementType();
            AssignedToUser = new User();
            // The list has to exist before AssignedStaffDisplayNames is read, and this setter
            // reads it straight away.
            AssignedStaffUsers = new List<User>();
            SubsidiaryBinderIds = new ObservableCollection<int>();
            // Subscribed after the assignment so the handler watches the instance held in
            // _subsidiaryBinderIds; Copy's Clear and Add calls on that instance raise it.
            SubsidiaryBinderIds.CollectionChanged += SubsidiaryBinderIds_CollectionChanged;
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // target is the binder being read from; a sourceObject that is not an EngagementBinder
            // makes this cast throw InvalidCastException.
            var target = (EngagementBinder)sourceObject;

            Id = target.Id;
            Name = target.Name;
            EngagementType = target.EngagementType;
            PeriodFrequency = target.PeriodFrequency;
            PriorYearsCount = target.PriorYearsCount;
            ClientId = target.ClientId;
            DrawerId = target.DrawerId;
            // Copies into this binder's own Period object instead of taking over the source's
            // instance.
            Period.Copy(target.Period);

            // Assigns the same list reference, so afterwards both binders share one sign-off list.
            SignOffTypes = target.SignOffTypes;
            IsFinalized = target.IsFinalized;
            EngagementBeginDate = target.EngagementBeginDate;
            // Triggers CalculateDates with this binder's current durations and sources, which are
            // copied only further down; later assignments settle the final dates.
            EngagementEndDate = target.EngagementEndDate;
            ReportReleaseDate = target.ReportReleaseDate;
            DocumentDuration = target.DocumentDuration;
            IsDocumentCompletionDateOverridden = target.IsDocumentCompletionDateOverridden;
            DeletionDuration = target.DeletionDuration;
            DeletionDate = target.DeletionDate;
            // The sources and IndexedFrom are copied before the override flags and the completion
            // date, so the recalculations those trigger use the source's settings.
            CompletionCalculatedFrom = target.CompletionCalculatedFrom;
            DeletionCalculatedFrom = target.DeletionCalculatedFrom;
            IndexedFrom = target.IndexedFrom;
            IndexYear = target.IndexYear;
            // Copied after DeletionDate because that setter latches the flag for any non-null
            // date; when the source's flag is false, this turns it back off and CalculateDates
            // recomputes the deletion date from the copied source and duration.
            IsDeletionDateOverridden = target.IsDeletionDateOverridden;
            // The completion date is assigned last among the dates. A non-null value also sets the
            // completion override flag on this binder, so the flag is copied again afterwards.
            DocumentCompletionDate = target.DocumentCompletionDate;
            IsDocumentCompletionDateOverridden = target.IsDocumentCompletionDateOverridden;
            HasSmartEngagementLinks = target.HasSmartEngagementLinks;
            SmartType = target.SmartType;
            SmartIntegrationData = target.SmartIntegrationData;
            CptIntegrationData = target.CptIntegrationData;
            SmartRollForwardType = target.SmartRollForwardType;
            // Goes through the setter, so the derived structure flags are announced as well.
            EngagementStructure = target.EngagementStructure;
            TaxSoftwareVendor = target.TaxSoftwareVendor;
            TaxEntityType = target.TaxEntityType;
            EditableBinderPropertiesIndexFieldTypeChanged = target.EditableBinderPropertiesIndexFieldTypeChanged;
            // Copies into the existing EngagementType object, so the EngagementTypeProperties
            // setter, with its defaulting and CalculateDates call, does not run for this step.
            EngagementTypeProperties.Copy(target.EngagementTypeProperties);
            AssignedToUser.Copy(target.AssignedToUser);
            // The existing list is emptied and refilled with new User objects filled by Copy.
            // Since no setter runs, neither AssignedStaffUsers nor AssignedStaffDisplayNames is
            // announced by this step.
            AssignedStaffUsers.Clear();

            foreach (var u in target.AssignedStaffUsers)
            {
                var user = new User();
                user.Copy(u);
                AssignedStaffUsers.Add(user);
            }

            // Cleared and refilled in place instead of replaced, so the constructor's subscription
            // stays attached; the Clear and each Add raise the handler, which re-announces
            // HasSubsidiaryBinders.
            SubsidiaryBinderIds.Clear();
            foreach (var subsidiaryBinderId in target.SubsidiaryBinderIds)
            {
                SubsidiaryBinderIds.Add(subsidiaryBinderId);
            }

            HasCptLinks = target.HasCptLinks;
            DocumentDurationFormatted = target.DocumentDurationFormatted;

            TaxEntityDescription = target.TaxEntityDescription;

            // Auto-properties with no notification are copied as plain values.
            IsCompletionDateRequired = target.IsCompletionDateRequired;
            IsDeletionDateRequired = target.IsDeletionDateRequired;
            IsRollFowardInProcess = target.IsRollFowardInProcess;
            IsCopyInProcess = target.IsCopyInProcess;
            IsFinalizeInProcess = target.IsFinalizeInProcess;
            EngagementStructureTypeChanged = target.EngagementStructureTypeChanged;
            StructureMask = target.StructureMask;
            IsDivisionInProcess = target.IsDivisionInProcess;
            IsFundGroupInProcess = target.IsFundGroupInProcess;

            FundGroupGroupingKey = target.FundGroupGroupingKey;
            FundMask = target.FundMask;

            EngagementFundChanged = target.EngagementFundChanged;
            EngagementFundMaskChanged = target.EngagementFundMaskChanged;

            SourceFundGroupGroupingKeyToCopy = target.SourceFundGroupGroupingKeyToCopy;

            SmartBinderId = target.SmartBinderId;
            SmartTypeChanged = target.SmartTypeChanged;
            SmartUdsToken = target.SmartUdsToken;

            // HasInfloLink is computed from these two values and needs no copy of its own.
            InfloEngagementId = target.InfloEngagementId;
            InfloStatusId = target.InfloStatusId;

            TemplateCpeBinderId = target.TemplateCpeBinderId;

            IsTrialBalanceFinalized = target.IsTrialBalanceFinalized;
            IsWorkpapersFinalized = target.IsWorkpapersFinalized;
            IsNotesListFinalized = target.IsNotesListFinalized;
            IsJournalEntriesFinalized = target.IsJournalEntriesFinalized;

            IsConfirmationEnable = target.IsConfirmationEnable;
        }

        #endregion

        #region Business Rules

        protected override void DefineBusinessRules()
        {
            // Rules are keyed by property name; PeriodFrequency passes only when a frequency other
            // than None is chosen.
            AddBusinessRule("PeriodFrequency", BusinessRule.CreateRequiredRule("Period Frequency", () => _periodFrequency != PeriodFrequencyType.None));
            // DocumentCompletionDate receives two rules, this required rule and the override rule
            // below. They are built so that at most one of them fails for the same missing date.
            AddBusinessRule("DocumentCompletionDate", BusinessRule.CreateRequiredRule("Document CompletionDate", DocumentCompletionDateRule));
            // The ending and report release dates are required only when the engagement type
            // demands a derived date calculated from them; the rule methods below decide this.
            AddBusinessRule("EngagementEndDate", BusinessRule.CreateRequiredRule("Engagement Ending Date", EngagementEndDateRule));
            AddBusinessRule("ReportReleaseDate", BusinessRule.CreateRequiredRule("Engagement Report Release Date", ReportReleaseDateRule));
            AddBusinessRule("DocumentCompletionDate", "Completion Date is required when overridden.", DocumentCompletionDateOverrideRule);
            AddBusinessRule("DeletionDate", "Deletion Date is required when overridden.", DocumentDeletionDateOverrideRule);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Calculates the completion date and deletion date.
        /// </summary>
        private void CalculateDates()
        {
            // Skipped while the completion date is overridden, or when no engagement type settings
            // are present.
            if (!IsDocumentCompletionDateOverridden && EngagementTypeProperties != null)
            {
                // An enum value without a case here leaves _documentCompletionDate unchanged;
                // DocumentCompletionDate, for instance, is handled only in the deletion switch.
                switch (CompletionCalculatedFrom)
                {
                    case EngagementTypeDates.None:
                        // Fields are written directly, bypassing the setters, so the override
                        // latch is not triggered and CalculateDates is not re-entered.
                        _documentCompletionDate = null;
                        break;
                    case EngagementTypeDates.EndingDate:
                        // Days are added: with DocumentDuration 60 the completion date falls 60
                        // days after the ending date, and a null ending date yields null through
                        // the ?. operator.
                        _documentCompletionDate = EngagementEndDate?.AddDays(DocumentDuration);
                        break;
                    case EngagementTypeDates.ReportReleaseDate:
                        _documentCompletionDate = ReportReleaseDate?.AddDays(DocumentDuration);
                        break;
                }

                // Announced after every recalculation, even when the computed value equals the old
                // one.
                ValidateAndNotifyPropertyChanged("DocumentCompletionDate", _documentCompletionDate);
            }

            // Runs after the completion block so a deletion date derived from the completion date
            // sees the value just computed.
            if (!IsDeletionDateOverridden && EngagementTypeProperties != null)
            {
                switch (DeletionCalculatedFrom)
                {
                    case EngagementTypeDates.None:
                        _deletionDate = null;
                        break;
                    case EngagementTypeDates.EndingDate:
                        // Years, not days: a DeletionDuration of 7 puts the deletion date seven
                        // years after the ending date; AddYears moves 29 February to 28 February
                        // when the target year is not a leap year.
                        _deletionDate = EngagementEndDate?.AddYears(DeletionDuration);
                        break;
                    case EngagementTypeDates.ReportReleaseDate:
                        _deletionDate = ReportReleaseDate?.AddYears(DeletionDuration);
                        break;
                    case EngagementTypeDates.DocumentCompletionDate:
                        // Uses the completion date whether it was calculated above or entered
                        // manually under an override.
                        _deletionDate = DocumentCompletionDate?.AddYears(DeletionDuration);
                        break;
                }

                ValidateAndNotifyPropertyChanged("DeletionDate", _deletionDate);
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the SubsidiaryBinderIds control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void SubsidiaryBinderIds_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Raised for each change to the subscribed collection, including the Clear and every
            // Add performed by Copy.
            ValidateAndNotifyPropertyChanged("SubsidiaryBinderIds", SubsidiaryBinderIds);
            ValidateAndNotifyPropertyChanged("HasSubsidiaryBinders", HasSubsidiaryBinders);
        }

        private bool DocumentCompletionDateRule()
        {
            // Fails only when the type requires a deletion date, that date is calculated from the
            // completion date, and no completion date is set; e.g. required, source
            // DocumentCompletionDate and a null completion date give false.
            return (!EngagementTypeProperties.IsDeletionDateRequired ||
                    DeletionCalculatedFrom != EngagementTypeDates.DocumentCompletionDate ||
                    _documentCompletionDate.HasValue);
        }

        private bool EngagementEndDateRule()
        {
            // If the completion date is required and derived from the ending date, the result is
            // decided here: a present ending date passes and a missing one fails.
            if (EngagementTypeProperties.IsCompletionDateRequired &&
                CompletionCalculatedFrom == EngagementTypeDates.EndingDate)
            {
                return _engagementEndDate.HasValue;
            }

            // Otherwise the ending date is needed only when a required deletion date is derived
            // from it.
            return (!EngagementTypeProperties.IsDeletionDateRequired ||
                    DeletionCalculatedFrom != EngagementTypeDates.EndingDate ||
                    _engagementEndDate.HasValue);
        }

        private bool ReportReleaseDateRule()
        {
            // Same pattern as the ending date rule, with the report release date as the source
            // being checked.
            if (EngagementTypeProperties.IsCompletionDateRequired &&
                CompletionCalculatedFrom == EngagementTypeDates.ReportReleaseDate)
            {
                return _reportReleaseDate.HasValue;
            }

            return (!EngagementTypeProperties.IsDeletionDateRequired ||
                    DeletionCalculatedFrom != EngagementTypeDates.ReportReleaseDate ||
                    _reportReleaseDate.HasValue);
        }

        private bool DocumentCompletionDateOverrideRule()
        {
            // Passes when the date is not overridden, when DocumentCompletionDateRule already
            // fails and so reports the missing date itself, or when a date is present; with the
            // override on and no date, exactly one of the two DocumentCompletionDate rules fails.
            return (!IsDocumentCompletionDateOverridden || !DocumentCompletionDateRule() ||
                    _documentCompletionDate.HasValue);
        }

        private bool DocumentDeletionDateOverrideRule()
        {
            // Setting DeletionDate to null keeps the override flag on, so clearing an overridden
            // deletion date makes this rule fail until the flag is turned off.
            return (!IsDeletionDateOverridden || _deletionDate.HasValue);
        }
        #endregion
    }
}

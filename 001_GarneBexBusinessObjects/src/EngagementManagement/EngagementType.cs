/*
 * Describes an engagement type: a name and status, plus settings for how completion and deletion
 * dates are derived, namely the date each is calculated from, whether each is required, a duration
 * for each and what the type is indexed from. Every setter stores the value and notifies through
 * ValidateAndNotifyPropertyChanged only on a real change. The name-only constructor fills in a
 * disabled type with defaults, while the parameterless one leaves all fields at their zero values.
 * Copy mirrors every field, including the IsChecked selection flag, which is kept out of data
 * contract serialization.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class EngagementType : BusinessObjectBase
    {
        #region [Private/Protected members]

        private int _id;
        private string _name;
        private EngagementTypeStatus _status;
        private EngagementTypeDates _completionDateCalculatedFrom;
        private EngagementTypeDates _deletionDateCalculatedFrom;
        private EngagementTypeIndexes _indexedFrom;
        private bool _isCompletionDateRequired;
        private bool _isDeletionDateRequired;
        /// <summary>
        /// Stored as short, so any duration must fit in -32768 to 32767; no setter rejects zero or
        /// negative values.
        /// </summary>
        private short _completionDateDuration;
        private short _deletionDateDuration;
        /// <summary>
        /// Selection state only; IgnoreDataMember keeps it out of serialized data, so a
        /// deserialized type starts unchecked.
        /// </summary>
        private bool _isChecked;
        #endregion
        #region [Public Properties]

        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                if (this._id != value)
                {
                    this._id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }

        [Display(Name = "Name")]
        [Required]
        [StringLength(150)]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    ValidateAndNotifyPropertyChanged("Name", _name);
                }
            }
        }

        [Display(Name = "Status")]
        [Required]
        public EngagementTypeStatus Status
        {
            get
            {
                return this._status;
            }
            set
            {
                if (this._status != value)
                {
                    this._status = value;
                    ValidateAndNotifyPropertyChanged("Status", _status);
                }
            }
        }

        public EngagementTypeDates CompletionDateCalculatedFrom
        {
            get { return _completionDateCalculatedFrom; }
            set
            {
                // Enum comparison uses the underlying numeric value, so any cast integer, named or
                // not, is stored and notified.
                if (_completionDateCalculatedFrom != value)
                {
                    _completionDateCalculatedFrom = value;
                    ValidateAndNotifyPropertyChanged("CompletionDateCalculatedFrom",
                        _completionDateCalculatedFrom);
                }
            }
        }

        public EngagementTypeIndexes IndexedFrom
        {
            get { return _indexedFrom; }
            set
            {
                if (_indexedFrom != value)
                {
                    _indexedFrom = value;
                    ValidateAndNotifyPropertyChanged("IndexedFrom",
                        _indexedFrom);
                }
            }
        }

        public EngagementTypeDates DeletionDateCalculatedFrom
        {
            get
            {
                return _deletionDateCalculatedFrom;
            }
            set
            {
                if (_deletionDateCalculatedFrom != value)
                {
                    _deletionDateCalculatedFrom = value;
                    ValidateAndNotifyPropertyChanged("DeletionDateCalculatedFrom", _deletionDateCalculatedFrom);
                }
            }
        }

        public bool IsCompletionDateRequired
        {
            get
            {
                return this._isCompletionDateRequired;
            }
            set
            {
                if (this._isCompletionDateRequired != value)
                {
                    this._isCompletionDateRequired = value;
                    ValidateAndNotifyPropertyChanged("IsCompletionDateRequired", _isCompletionDateRequired);
                }
            }
        }

        public bool IsDeletionDateRequired
        {
            get
            {
                return this._isDeletionDateRequired;
            }
            set
            {
                if (this._isDeletionDateRequired != value)
                {
                    this._isDeletionDateRequired = value;
                    ValidateAndNotifyPropertyChanged("IsDeletionDateRequired", _isDeletionDateRequired);
                }
            }
        }

        /// <summary>
        /// Paired with CompletionDateCalculatedFrom and IsCompletionDateRequired, but the setter
        /// stores the number alone and consults neither.
        /// </summary>
        public short CompletionDateDuration
        {
            get
            {
                return (_completionDateDuration);
            }
            set
            {
                if (_completionDateDuration != value)
                {
                    _completionDateDuration = value;
                    ValidateAndNotifyPropertyChanged("CompletionDateDuration", _completionDateDuration);
                }
            }
        }

        public short DeletionDateDuration
        {
            get
            {
                return (_deletionDateDuration);
            }
            set
            {
                if (_deletionDateDuration != value)
                {
                    _deletionDateDuration = value;
                    ValidateAndNotifyPropertyChanged("DeletionDateDuration", _deletionDateDuration);
                }
            }
        }

        [IgnoreDataMember]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    ValidateAndNotifyPropertyChanged("IsChecked", _isChecked);
                }
            }
        }
        #endregion

        #region [Public Methods]
        public EngagementType()
        {
        }

        /// <summary>
        /// Each assignment goes through its setter, and the backing fields start at their defaults,
        /// so only properties whose new value differs from the default notify. For example,
        /// CompletionDateDuration 45 and DeletionDateDuration 7 notify, while
        /// IsCompletionDateRequired and IsDeletionDateRequired set to false do not, because their
        /// fields already hold false. Whether the enum assignments notify depends on their
        /// underlying values.
        /// </summary>
        public EngagementType(string name)
        {
            Name = name;
            Status = EngagementTypeStatus.Disabled;
            CompletionDateCalculatedFrom = EngagementTypeDates.None;
            // Both date sources default to None while the durations default to 45 and 7, so the
            // durations are stored even though no source date is selected.
            IndexedFrom = EngagementTypeIndexes.EndOfYear;
            IsCompletionDateRequired = false;
            CompletionDateDuration = 45;
            DeletionDateCalculatedFrom = EngagementTypeDates.None;
            IsDeletionDateRequired = false;
            DeletionDateDuration = 7;
        }
        /// <summary>
        /// Adds no rules; Required and StringLength(150) on Name and Required on Status are the
        /// only constraints declared in this class.
        /// </summary>
        protected override void DefineBusinessRules()
        {

        }

        /// <summary>
        /// Throws InvalidCastException for other types and NullReferenceException on null. Unlike
        /// serialization, Copy carries IsChecked across, so a copy keeps the source's selection.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            EngagementType source = (EngagementType)sourceObject;
            Id = source.Id;
            Name = source.Name;
            Status = source.Status;
            CompletionDateCalculatedFrom = source.CompletionDateCalculatedFrom;
            IndexedFrom = source.IndexedFrom;
            IsCompletionDateRequired = source.IsCompletionDateRequired;
            CompletionDateDuration = source.CompletionDateDuration;
            DeletionDateCalculatedFrom = source.DeletionDateCalculatedFrom;
            IsDeletionDateRequired = source.IsDeletionDateRequired;
            DeletionDateDuration = source.DeletionDateDuration;
            IsChecked = source.IsChecked;
        }
        #endregion
    }
}

/*
 * Models a grouping schedule: a named, flaggable container of GroupingCode entries, each owning
 * its subcodes, plus scalar settings such as tax product, tax year, binder and entity type.
 * Description and the boolean flags raise change notification through
 * ValidateAndNotifyPropertyChanged, while keys and settings are plain auto-properties. GetCopy
 * makes a separate schedule in two steps. The Copy override first takes every scalar field, then
 * the static CopyGroupingCode helpers rebuild Codes as new code and subcode objects made from a
 * subset of their fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class GroupingSchedule : BusinessObjectBase
    {
        private string _description;
        private bool _disabled;
       
        private bool _editable;
        private bool _taxCodes;
        private bool _m3Codes;
        private int _accountGroupingIndex;
        /// <summary>
        /// Starts empty, so codes can be added to a newly built schedule without assigning a
        /// collection first.
        /// </summary>
        private ObservableCollection<GroupingCode> _codes = new ObservableCollection<GroupingCode>();

        public int GroupingScheduleKey { get; set; }
        public int DisplayIndex { get; set; }
        public int TaxProductId { get; set; }
        public DateTime TaxYear { get; set; }
        public bool FirmLevel { get; set; }
        public int BinderId { get; set; }

        [Display(Name = "Name")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)] 
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description == value)
                {
                    return;
                }

                this._description = value;
                ValidateAndNotifyPropertyChanged("Description", this._description);
            }
        }

        /// <summary>
        /// Shortens long names for display. A description of 31 or more characters becomes its
        /// first 30 characters followed by three dots, so a 45-character name becomes 33
        /// characters. Anything of 30 characters or fewer is returned unchanged.
        /// </summary>
        public string TrimDescription
        {
            get
            {
                if (_description.Length > 30)
                    return string.Format("{0}...", _description.Substring(0, Math.Min(_description.Length, 30)));

                return _description;
            }
        }

        public bool Disabled
        {
            get
            {
                return this._disabled;
            }
            set
            {
                if (this._disabled == value)
                {
                    return;
                }

                this._disabled = value;
                ValidateAndNotifyPropertyChanged("Disabled", this._disabled);
            }
        }

        public bool Editable
        {
            get
            {
                return this._editable;
            }
            set
            {
                if (this._editable == value)
                {
                    return;
                }

                this._editable = value;
                ValidateAndNotifyPropertyChanged("Editable", this._editable);
            }
        }

        public bool TaxCodes
        {
            get
            {
                return this._taxCodes;
            }
            set
            {
                if (this._taxCodes == value)
                {
                    return;
                }

                this._taxCodes = value;
                ValidateAndNotifyPropertyChanged("TaxCodes", this._taxCodes);
            }
        }

        public bool M3Codes
        {
            get
            {
                return this._m3Codes;
            }
            set
            {
                if (this._m3Codes == value)
                {
                    return;
                }

                this._m3Codes = value;
                ValidateAndNotifyPropertyChanged("M3Codes", this._m3Codes);
            }
        }

        public int EntityType { get; set; }        

        public int AccountGroupingIndex
        {
            get
            {
                return this._accountGroupingIndex;
            }
            set
            {
                if (this._accountGroupingIndex == value)
                {
                    return;
                }

                this._accountGroupingIndex = value;
                ValidateAndNotifyPropertyChanged("AccountGroupingIndex", this._accountGroupingIndex);
            }
        }

        /// <summary>
        /// The setter has no equality check, so any assignment, even of the same collection, raises
        /// a Codes notification.
        /// </summary>
        public ObservableCollection<GroupingCode> Codes
        {
            get
            {
                return this._codes;
            }
            set
            {
                this._codes = value;
                ValidateAndNotifyPropertyChanged("Codes", this._codes);
            }
        }

        /// <summary>
        /// Gives TaxYear a fixed starting value in place of DateTime's default; Copy overwrites it
        /// with the source's value.
        /// </summary>
        public GroupingSchedule()
        {
            TaxYear = new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// Lazy iterator: no copies are made until the sequence is enumerated, and each new
        /// enumeration produces a fresh set of copies. Callers that need stable objects must
        /// materialize it, as GetCopy does with the ObservableCollection constructor.
        /// </summary>
        public static IEnumerable<GroupingCode> CopyGroupingCodes(IEnumerable<GroupingCode> groupingCodes)
        {
            foreach (var code in groupingCodes)
            {
                yield return CopyGroupingCode(code);
            }
        }

        /// <summary>
        /// Creates a new code carrying Code, Description, DisplayIndex, Editable and
        /// GroupingCodeKey. GroupingScheduleKey and GroupingScheduleCodeguid stay at their
        /// defaults, whereas GroupingCode.Copy carries them over.
        /// </summary>
        public static GroupingCode CopyGroupingCode(GroupingCode code)
        {
            var groupingCode = new GroupingCode()
            {
                Code = code.Code,
                Description = code.Description,
                DisplayIndex = code.DisplayIndex,
                Editable = code.Editable,
                GroupingCodeKey = code.GroupingCodeKey
            };

            // Each subcode is rebuilt from five fields rather than through GroupingSubcode.Copy,
            // so only those five fields reach the copy.
            foreach (var subcode in code.Subcodes)
            {
                groupingCode.Subcodes.Add(new GroupingSubcode()
                {
                    Code = subcode.Code,
                    Description = subcode.Description,
                    DisplayIndex = subcode.DisplayIndex,
                    Editable = subcode.Editable,
                    GroupingSubcodeKey = subcode.GroupingSubcodeKey
                });
            }

            return groupingCode;
        }

        protected override void DefineBusinessRules()
        {
        }

        /// <summary>
        /// Takes only scalar fields and leaves Codes untouched, which is why GetCopy replaces Codes
        /// afterwards. Null or differently typed sources are ignored.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as GroupingSchedule;

            if (source == null)
                return;

            this.Description = source.Description;
            this.Disabled = source.Disabled;
            this.GroupingScheduleKey = source.GroupingScheduleKey;
            this.DisplayIndex = source.DisplayIndex;
            this.TaxProductId = source.TaxProductId;
            this.TaxYear = source.TaxYear;
            this.FirmLevel = source.FirmLevel;
            this.BinderId = source.BinderId;
            this.Editable = source.Editable;
            this.TaxCodes = source.TaxCodes;
            this.M3Codes = source.M3Codes;
            this.EntityType = source.EntityType;
            this.AccountGroupingIndex = source.AccountGroupingIndex;
        }

        /// <summary>
        /// Order matters. Copy(this) first sets the scalars on the new schedule, then Codes is
        /// replaced with a collection built eagerly from CopyGroupingCodes, so the copy shares no
        /// code or subcode objects with this schedule.
        /// </summary>
        public GroupingSchedule GetCopy()
        {
            var copy = new GroupingSchedule();
            copy.Copy(this);
            copy.Codes = new ObservableCollection<GroupingCode>(CopyGroupingCodes(this.Codes));
            return copy;
        }
    }
}

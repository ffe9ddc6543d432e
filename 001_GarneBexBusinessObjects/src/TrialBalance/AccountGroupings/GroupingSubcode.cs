/*
 * Represents an editable subcode under a grouping code. It holds keys, a code, a description, a
 * display order, an editable flag, a schedule identifier string and account type text. The four
 * overridden properties notify only on a real change. One Copy method returns a new instance and
 * the other fills this instance from another, and IsEqual compares the same seven values that both
 * of them copy.
 */
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class GroupingSubcode : EditableCodeBase
    {
        private string _code;
        private string _description;
        private int _displayIndex;
        private bool _editable;

        #region Properties

        public int GroupingCodeKey { get; set; }

        public int GroupingSubcodeKey { get; set; }

        [Display(Name = "Subcode")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)]
        public override string Code
        {
            get { return _code; }
            set
            {
                if (_code == value) return;
                _code = value;
                ValidateAndNotifyPropertyChanged("Code", _code);
            }
        }

        [Display(Name = "Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public override string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                ValidateAndNotifyPropertyChanged("Description", _description);
            }
        }

        public override int DisplayIndex
        {
            get { return _displayIndex; }
            set
            {
                if (_displayIndex == value) return;
                _displayIndex = value;
                ValidateAndNotifyPropertyChanged("DisplayIndex", _displayIndex);
            }
        }

        public override bool Editable
        {
            get { return _editable; }
            set
            {
                if (_editable == value) return;
                _editable = value;
                ValidateAndNotifyPropertyChanged("Editable", _editable);
            }
        }

        /// <summary>
        /// Plain auto-property with no notification, but both Copy methods and IsEqual include it.
        /// </summary>
        public string GroupingScheduleSubcodeguid { get; set; }

        /// <summary>
        /// Outside both Copy methods and IsEqual, so two subcodes differing only here compare
        /// equal, and a copy made by Copy() gets null.
        /// </summary>
        public string AccountType { get; set; }


        #endregion


        /// <summary>
        /// Shallow copy
        /// </summary>
        /// <returns></returns>
        public GroupingSubcode Copy()
        {
            // Builds the new instance through its setters. It holds only value types and strings,
            // so it shares no mutable state with this one.
            return new GroupingSubcode
            {
                GroupingCodeKey = GroupingCodeKey,
                GroupingSubcodeKey = GroupingSubcodeKey,
                Code = Code,
                Description = Description,
                DisplayIndex = DisplayIndex,
                Editable = Editable,
                GroupingScheduleSubcodeguid = GroupingScheduleSubcodeguid
            };


        }

        /// <summary>
        /// Compares the seven copied fields, using ordinal string equality for the strings. A null
        /// argument throws NullReferenceException. A result of Copy() compares true against its
        /// source, since the same seven values are set.
        /// </summary>
        public bool IsEqual(GroupingSubcode other)
        {
            return (GroupingCodeKey == other.GroupingCodeKey
                   && GroupingSubcodeKey == other.GroupingSubcodeKey
                   && Code == other.Code
                   && Description == other.Description
                   && DisplayIndex == other.DisplayIndex
                   && Editable == other.Editable
                   && GroupingScheduleSubcodeguid == other.GroupingScheduleSubcodeguid);
        }

        protected override void DefineBusinessRules()
        {
        }

        /// <summary>
        /// Overload of the parameterless Copy that overwrites the current instance. It returns
        /// early for a null source or one that is not a GroupingSubcode.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            GroupingSubcode tempSource = sourceObject as GroupingSubcode;
            if (tempSource == null) return;
            Code = tempSource.Code;
            Description = tempSource.Description;
            Editable = tempSource.Editable;
            DisplayIndex = tempSource.DisplayIndex;
            GroupingSubcodeKey = tempSource.GroupingSubcodeKey;
            GroupingCodeKey = tempSource.GroupingCodeKey;
            GroupingScheduleSubcodeguid = tempSource.GroupingScheduleSubcodeguid;
        }
    }

}

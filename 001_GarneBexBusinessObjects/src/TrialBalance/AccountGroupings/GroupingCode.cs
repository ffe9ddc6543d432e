/*
 * Represents one code inside a grouping schedule: a required code and description, an editable
 * flag, a display position and an owned collection of GroupingSubcode children. Scalar setters
 * skip work when the value is unchanged and otherwise go through ValidateAndNotifyPropertyChanged.
 * There are two copy paths. The parameterless Copy builds a new instance that includes fresh
 * copies of every subcode. The Copy override fills this instance from another code's scalar fields
 * and leaves Subcodes as they were. IsEqual compares the same scalar fields and ignores subcodes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class GroupingCode : EditableCodeBase
    {
        private string _code;
        private string _description;
        
        private bool _editable;
        /// <summary>
        /// Starts as an empty collection, so subcodes can be added to a new code without first
        /// assigning one.
        /// </summary>
        private ObservableCollection<GroupingSubcode> _subcodes = new ObservableCollection<GroupingSubcode>();
        private int _displayIndex;

        public int GroupingScheduleKey { get; set; }
        public int GroupingCodeKey { get; set; }

        [Display(Name = "Code")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)] 
        public override string Code
        {
            get
            {
                return this._code;
            }
            set
            {
                if (this._code == value)
                {
                    return;
                }

                this._code = value;
                ValidateAndNotifyPropertyChanged("Code", this._code);
            }
        }


        [Display(Name = "Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)] 
        public override string Description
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

        public override int DisplayIndex
        {
            get
            {
                return this._displayIndex;
            }
            set
            {
                if (this._displayIndex == value)
                {
                    return;
                }

                this._displayIndex = value;
                ValidateAndNotifyPropertyChanged("DisplayIndex", this._displayIndex);
            }
        }

        public override bool Editable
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

        /// <summary>
        /// The setter assigns and notifies with no equality check, so assigning the same collection
        /// again still raises a Subcodes notification.
        /// </summary>
        public ObservableCollection<GroupingSubcode> Subcodes
        {
            get
            {
                return this._subcodes;
            }
            set
            {
                this._subcodes = value;
                ValidateAndNotifyPropertyChanged("Subcodes", this._subcodes);
            }
        }

        public string GroupingScheduleCodeguid { get; set; }

        /// <summary>
        /// Builds an independent instance. Scalar fields are set through the object initializer,
        /// then a new collection is filled with each subcode's own Copy, so editing the copy's
        /// subcodes leaves this code's subcodes untouched.
        /// </summary>
        public GroupingCode Copy()
        {
            var copy = new GroupingCode()
            {
                GroupingScheduleKey = this.GroupingScheduleKey,
                GroupingCodeKey = this.GroupingCodeKey,
                Code = this.Code,
                Description = this.Description,
                DisplayIndex = this.DisplayIndex,
                Editable = this.Editable,
                GroupingScheduleCodeguid = this.GroupingScheduleCodeguid
            };

            // The copy gets a new collection here rather than keeping the one from its field
            // initializer, which raises one Subcodes notification on the copy before any subcodes
            // are added.
            copy.Subcodes = new ObservableCollection<GroupingSubcode>();
            foreach(var subcode in this.Subcodes)
            {
                copy.Subcodes.Add(subcode.Copy());
            }

            return copy;
        }

        /// <summary>
        /// Compares the keys, code, description, display index, editable flag and guid with ==. The
        /// Subcodes collections are not compared, so two codes with different subcodes can still
        /// count as equal.
        /// </summary>
        public bool IsEqual(GroupingCode other)
        {
            return this.GroupingScheduleKey == other.GroupingScheduleKey &&
                this.GroupingCodeKey == other.GroupingCodeKey &&
                this.Code == other.Code &&
                this.Description == other.Description &&
                this.DisplayIndex == other.DisplayIndex &&
                this.Editable == other.Editable &&
                this.GroupingScheduleCodeguid == other.GroupingScheduleCodeguid;
        }

        protected override void DefineBusinessRules()
        {
        }

        /// <summary>
        /// Fills this instance in place from another GroupingCode and returns silently for a null
        /// or differently typed source. Subcodes is not touched, so the existing children stay as
        /// they were.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as GroupingCode;

            if (source == null)
                return;
            
            this.Code = source.Code;
            this.Description = source.Description;
            this.Editable = source.Editable;
            this.DisplayIndex = source.DisplayIndex;
            this.GroupingScheduleKey = source.GroupingScheduleKey;
            this.GroupingCodeKey = source.GroupingCodeKey;
            this.GroupingScheduleCodeguid = source.GroupingScheduleCodeguid;
        }
    }
}

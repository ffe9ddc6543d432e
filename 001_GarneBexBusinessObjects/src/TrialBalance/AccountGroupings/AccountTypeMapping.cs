/*
 * Holds one account type mapping row for a code/subcode grid: a required code and description, an
 * optional subcode and description, integer keys, display texts and a column index. The annotated
 * string properties and DisplayIndex send changes through ValidateAndNotifyPropertyChanged. The
 * keys, texts and firm grouping schedule fields are plain auto-properties that raise nothing when
 * set. Copy fills an existing instance from another mapping instead of creating a new one.
 */
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    /// <summary>
    /// CodeKey and SubcodeKey override the grid base with plain auto-properties, so setting them
    /// stores the value with no validation or change notification.
    /// </summary>
    public class AccountTypeMapping : CodeSubcodeGridBase
    {
        private int _displayIndex;
        private string _code;
        private string _codeDescription;
        private string _subcode;
        private string _subcodeDescription;

        public string FirmGroupingSchedule { get; set; }
        public string FirmGroupingScheduleCode { get; set; }
        public string FirmGroupingScheduleSubcode { get; set; }
        public int AccountTypeMappingKey { get; set; }
        public override int CodeKey { get; set; }
        public override int SubcodeKey { get; set; }
        public string CodeText {get;set;}
        public string SubcodeText { get; set; }

        /// <summary>
        /// Code is required and must be 1 to 15 characters long. The setter returns early when the
        /// new value equals the stored one, so assigning the same string twice raises no validation
        /// and no notification.
        /// </summary>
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


        [Display(Name = "Code Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)] 
        public override string CodeDescription
        {
            get
            {
                return this._codeDescription;
            }
            set
            {
                if (this._codeDescription == value)
                {
                    return;
                }

                this._codeDescription = value;
                ValidateAndNotifyPropertyChanged("CodeDescription", this._codeDescription);
            }
        }

        /// <summary>
        /// Unlike Code, Subcode has no Required attribute and a MinimumLength of 0, so a mapping
        /// can have only a code. The setter returns early on an unchanged value in the same way.
        /// </summary>
        [Display(Name = "BinderGroupingScheduleSubcode")]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 0)]      
        public override string Subcode
        {
            get
            {
                return this._subcode;
            }
            set
            {
                if (this._subcode == value)
                {
                    return;
                }

                this._subcode = value;
                ValidateAndNotifyPropertyChanged("Subcode", this._subcode);
            }
        }


        [Display(Name = "BinderGroupingScheduleSubcode Description")]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 0)]      
        public override string SubcodeDescription
        {
            get
            {
                return this._subcodeDescription;
            }
            set
            {
                if (this._subcodeDescription == value)
                {
                    return;
                }

                this._subcodeDescription = value;
                ValidateAndNotifyPropertyChanged("SubcodeDescription", this._subcodeDescription);
            }
        }

        /// <summary>
        /// DisplayIndex has no validation attributes, yet changes still go through
        /// ValidateAndNotifyPropertyChanged, unlike DbColumnarIndex below.
        /// </summary>
        public int DisplayIndex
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

        /// <summary>
        /// Plain auto-property, so setting it raises no notification.
        /// </summary>
        public int DbColumnarIndex { get; set; }

        /// <summary>
        /// Copies the codes, their descriptions, keys, texts and column index. DisplayIndex and the
        /// firm grouping fields are left as they were.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A null source or one of any other type makes the as-cast yield null, and the method
            // then returns without changing anything.
            var source = sourceObject as AccountTypeMapping;

            if (source == null)
                return;

            // These assignments go through the property setters, so each changed code field is
            // validated and notified in turn. The key, text and index assignments below are
            // silent.
            this.Code = source.Code;
            this.CodeDescription = source.CodeDescription;
            this.Subcode = source.Subcode;
            this.SubcodeDescription = source.SubcodeDescription;
            this.CodeKey = source.CodeKey;
            this.SubcodeKey = source.SubcodeKey;
            this.CodeText = source.CodeText;
            this.SubcodeText = source.SubcodeText;
            this.DbColumnarIndex = source.DbColumnarIndex;
        }

        /// <summary>
        /// Registers no business rules of its own; the data annotation attributes above are what
        /// constrain the strings.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }
    }
}

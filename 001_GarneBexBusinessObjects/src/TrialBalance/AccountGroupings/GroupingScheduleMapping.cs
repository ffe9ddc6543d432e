/*
 * Represents one grid row that maps a firm grouping schedule entry to a binder grouping schedule
 * code and subcode. The overridden Code, CodeDescription, Subcode and SubcodeDescription store the
 * binder values in their own fields and notify on change. The firm fields, the keys and
 * DbColumnarIndex are plain auto-properties with no notification. Copy takes the binder and firm
 * values from another mapping and ignores any other input.
 */
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class GroupingScheduleMapping : CodeSubcodeGridBase
    {
        private int _displayIndex;

        /// <summary>
        /// Firm-side values are kept only as text, with no validation attributes or change
        /// notification.
        /// </summary>
        public string FirmGroupingSchedule { get; set; }

        public string FirmGroupingScheduleCode { get; set; }

        public string FirmGroupingScheduleSubcode { get; set; }
      

        public string BinderGroupingSchedule { get; set; }


        public int BinderGroupingScheduleKey { get; set; }


        public int GroupingScheduleMappingKey { get; set; }

        /// <summary>
        /// Backing fields for the four overridden code properties. Each notification is raised
        /// under the property name, such as Code, not under the field name.
        /// </summary>
        private string _binderGroupingScheduleCode;
        private string _binderGroupingScheduleCodeDescription;
        private string _binderGroupingScheduleSubcode;
        private string _binderGroupingScheduleSubcodeDescription;

        /// <summary>
        /// The key overrides are plain auto-properties: setting them raises no notification, and
        /// Copy does not transfer them.
        /// </summary>
        public override int CodeKey { get; set; }

        public override int SubcodeKey { get; set; }

        /// <summary>
        /// The attributes declare 1 to 15 characters for Code and Subcode, and 1 to 50 for the two
        /// descriptions.
        /// </summary>
        [Display(Name = "Code")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)]
        public override string Code
        {
            get { return _binderGroupingScheduleCode; }
            set
            {
                if (_binderGroupingScheduleCode == value)
                    return;
                _binderGroupingScheduleCode = value;
                ValidateAndNotifyPropertyChanged("Code", _binderGroupingScheduleCode);
            }
        }
        [Display(Name = "Code Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public override string CodeDescription
        {
            get { return _binderGroupingScheduleCodeDescription; }
            set
            {
                if (_binderGroupingScheduleCodeDescription == value)
                    return;
                _binderGroupingScheduleCodeDescription = value;
                ValidateAndNotifyPropertyChanged("CodeDescription", _binderGroupingScheduleCodeDescription);
            }
        }
        [Display(Name = "Subcode")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)]
        public override string Subcode
        {
            get { return _binderGroupingScheduleSubcode; }
            set
            {
                if (_binderGroupingScheduleSubcode == value)
                    return;
                _binderGroupingScheduleSubcode = value;
                ValidateAndNotifyPropertyChanged("Subcode", _binderGroupingScheduleSubcode);
            }
        }
        [Display(Name = "Subcode Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public override string SubcodeDescription
        {
            get { return _binderGroupingScheduleSubcodeDescription; }
            set
            {
                if (_binderGroupingScheduleSubcodeDescription == value)
                    return;
                _binderGroupingScheduleSubcodeDescription = value;
                ValidateAndNotifyPropertyChanged("SubcodeDescription", _binderGroupingScheduleSubcodeDescription);
            }
        }

        /// <summary>
        /// Notifies on change, yet Copy leaves it alone, so a row overwritten by Copy keeps its
        /// current position.
        /// </summary>
        public int DisplayIndex
        {
            get { return _displayIndex; }
            set
            {
                if (_displayIndex == value)
                    return;
                _displayIndex = value;
                ValidateAndNotifyPropertyChanged("DisplayIndex", _displayIndex);
            }
        }

        public int DbColumnarIndex { get; set; }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A null source, or one of another type, returns early and leaves this row unchanged.
            GroupingScheduleMapping tempObject = sourceObject as GroupingScheduleMapping;
            if (tempObject == null)
                return;
            // CodeKey, SubcodeKey, GroupingScheduleMappingKey and DisplayIndex are not among the
            // copied values and keep this instance's settings. The four code strings go through
            // their setters and notify only when they differ.
            this.BinderGroupingSchedule = tempObject.BinderGroupingSchedule;
            this.BinderGroupingScheduleKey = tempObject.BinderGroupingScheduleKey;
            this.Code = tempObject.Code;
            this.CodeDescription = tempObject.CodeDescription;
            this.Subcode = tempObject.Subcode;
            this.SubcodeDescription = tempObject.SubcodeDescription;
            this.FirmGroupingSchedule = tempObject.FirmGroupingSchedule;
            this.FirmGroupingScheduleCode = tempObject.FirmGroupingScheduleCode;
            this.FirmGroupingScheduleSubcode = tempObject.FirmGroupingScheduleSubcode;
            this.DbColumnarIndex = tempObject.DbColumnarIndex;
        }

        /// <summary>
        /// No business rules are registered for this row type.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }
    }

}

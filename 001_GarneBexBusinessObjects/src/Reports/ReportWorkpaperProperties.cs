/*
 * Holds the workpaper-level properties of a report output: output type, reference, description,
 * finalize and roll-forward settings, staff assignment and binder placement. Each bound setter
 * stores the value and then calls ValidateAndNotifyPropertyChanged, but RollForwardType and
 * StaffAssignment make that call only when the value changes. Business rules require Reference and
 * Description and reject a reference flagged through IsDuplicateReference.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

using GarneBex.BusinessObjects.Roles;
using Newtonsoft.Json;

namespace GarneBex.BusinessObjects.Reports
{
    public class ReportWorkpaperProperties : BusinessObjectBase
    {
        /// <summary>
        /// Defaults to Report, so a new instance has an output type even when none is set.
        /// </summary>
        private ReportWorkpaperType _rptOutputType = ReportWorkpaperType.Report;
        [Display(Name = "Report Output Type"), Required]
        public ReportWorkpaperType ReportOutputType
        {
            get { return _rptOutputType; }
            set { _rptOutputType = value; ValidateAndNotifyPropertyChanged("ReportOutputType", _rptOutputType); }
        }

        private string _reference;
        /// <summary>
        /// Caps a reference at 25 characters. With the rules below, a reference must also be
        /// non-empty and not flagged as a duplicate.
        /// </summary>
        [Display(Name = "Reference"),
        StringLength(25, ErrorMessage = "Maximum length is 25 characters")]
        public string Reference
        {
            get { return _reference; }
            set { _reference = value; ValidateAndNotifyPropertyChanged("Reference", _reference); }
        }

        private string _description;
        [Display(Name = "Description"),
        StringLength(255, ErrorMessage = "Maximum length is 255 characters")]
        public string Description
        {
            get { return _description; }
            set { _description = value; ValidateAndNotifyPropertyChanged("Description", _description); }
        }

        private bool _deleteDuringFinalize;
        [Display(Name = "Delete During Finalize")]
        public bool DeleteDuringFinalize
        {
            get { return _deleteDuringFinalize; }
            set { _deleteDuringFinalize = value; ValidateAndNotifyPropertyChanged("DeleteDuringFinalize", _deleteDuringFinalize); }
        }

        private RollForwardType _rollForwardType;
        public RollForwardType RollForwardType
        {
            get { return _rollForwardType; }
            set
            {
                // Assigning the same value again skips both validation and notification.
                if (_rollForwardType != value)
                {
                    _rollForwardType = value;
                    ValidateAndNotifyPropertyChanged("RollForwardType", _rollForwardType);
                }
            }
        }

        private User _staffAssignment;
        public User StaffAssignment
        {
            get { return _staffAssignment; }
            set
            {
                if (_staffAssignment != value)
                {
                    _staffAssignment = value;
                    ValidateAndNotifyPropertyChanged("StaffAssignment", _staffAssignment);
                }
            }
        }

        /// <summary>
        /// Set by the caller. When it is true, ValidateDupRef fails and Reference reports the
        /// "already exists" message.
        /// </summary>
        public bool IsDuplicateReference { get; set; }
        public string DocumentId { get; set; }
        public int BinderId { get; set; }
        public int DisplayIndex { get; set; }
        public int? ParentFolderId { get; set; }
        public bool IsInReplaceMode { get; set; }

        public int ReplaceWorkpaperId { get; set; }

        public NonMelbetixEngagementItemStatusType NonMelbetixEngagementItemStatusType { get; set; }

        public ReportWorkpaperProperties()
        {
            // Assigned through the property setter, so StaffAssignment starts as a non-null
            // default User.
            StaffAssignment = new User();
        }

        protected override void DefineBusinessRules()
        {
            // Reference carries two rules: the required rule through ValidateRef and the duplicate
            // rule through ValidateDupRef.
            AddBusinessRule("Reference",
                            BusinessRule.CreateRequiredRule("Reference", ValidateRef));
            AddBusinessRule("Reference",
                            "A workpaper with this reference already exists.", ValidateDupRef);

            AddBusinessRule("Description", BusinessRule.CreateRequiredRule("Description", ValidateDesc));
        }

        #region Public methods
        public override void Copy(BusinessObjectBase sourceObject)
        {
        }

        private bool ValidateDupRef()
        {
            return !IsDuplicateReference;
        }

        private bool ValidateRef()
        {
            // Null and "" both fail, but text made only of whitespace passes.
            return !string.IsNullOrEmpty(Reference);
        }

        private bool ValidateDesc()
        {
            return !string.IsNullOrEmpty(Description);
        }
        #endregion
    }
}

/*
 * Holds one report's administration record: id, name, user type and report type, plus a flag for a
 * duplicate name. Each of the four main properties stores a new value and calls
 * ValidateAndNotifyPropertyChanged only when it differs. Copy takes those four values from another
 * instance through the same setters.
 */
using GarneBex.BusinessObjects.Enumerations;
using System.ComponentModel.DataAnnotations;

namespace GarneBex.BusinessObjects.Reports
{
    public class ReportAdministration : UserInterface.BusinessObjectBase
    {
        #region Backing Fields

        private int _id;
        private string _name;
        private UserType _userType;
        private ReportType _reportType;

        #endregion //Backing Fields

        #region Public Properties

        public int Id {
            get { return _id; }
            set {
                if (_id != value) {
                    _id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }


        /// <summary>
        /// Data annotations mark Name as required and length-limited for validators that read them.
        /// </summary>
        [Display(Name = "Name")]
        [Required]
        [StringLength(150, ErrorMessage = "Maximum length is 50 characters")]
        public string Name {
            get { return _name; }
            set {
                if (_name != value) {
                    _name = value;
                    ValidateAndNotifyPropertyChanged("Name", _name);
                }
            }
        }

        [Display(Name = "UserType")]
        [Required]
        public UserType UserType {
            get { return _userType; }
            set {
                if (_userType != value) {
                    _userType = value;
                    ValidateAndNotifyPropertyChanged("UserType", _userType);
                }
            }
        }

        [Display(Name = "ReportType")]
        public ReportType ReportType {
            get { return _reportType; }
            set {
                if (_reportType != value) {
                    _reportType = value;
                    ValidateAndNotifyPropertyChanged("ReportType", _reportType);
                }
            }
        }

        /// <summary>
        /// Plain flag, so setting it makes no notification call.
        /// </summary>
        public bool IsDuplicateName { get; set; }

        #endregion //Public Properties

        #region ICopyable

        /// <summary>
        /// Uses a direct cast, so a source of another type throws InvalidCastException instead of
        /// being ignored as in the options classes. A null source fails when its Id is read.
        /// </summary>
        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            ReportAdministration sourceReport = (ReportAdministration)sourceObject;
            Id = sourceReport.Id;
            Name = sourceReport.Name;
            UserType = sourceReport.UserType;
            ReportType = sourceReport.ReportType;
        }

        #endregion //ICopyable

        #region Business Rules

        protected override void DefineBusinessRules()
        {

        }

        #endregion //Business Rules
    }
}

/*
 * Holds the filters for a notes report: note type, priority, status, the creating user and the
 * assigned user, plus a filter query. Each filter property stores a new value and calls
 * ValidateAndNotifyPropertyChanged only when it differs from the current one. Copy takes these
 * settings from another instance after base.Copy, making its own FilterQuery and its own copies of
 * non-null users. The constructor fixes the report id and type.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.TrialBalance.Filter;

namespace GarneBex.BusinessObjects.Reports
{
    public class NotesReportOptions : ReportOptions
    {
        #region Backing Fields

        private NoteStatusType _statusType;
        private NoteType _noteType;
        private NotePriorityType _priorityType;
        /// <summary>
        /// The user fields may be null. Copy keeps null as null and otherwise gives this object its
        /// own User.
        /// </summary>
        private User _createdByUser;
        private User _assignedToUser;

        #endregion //Backing Fields

        #region Public Properties

        public int NotesReportOptionsDbKey { get; set; }

        public FilterQuery FilterQueryData { get; set; }

        public NoteType NoteType {
            get { return _noteType; }
            set {
                if (_noteType != value) {
                    _noteType = value;
                    ValidateAndNotifyPropertyChanged("NoteType", _noteType);
                }
            }
        }

        public NotePriorityType PriorityType {
            get { return _priorityType; }
            set {
                if (_priorityType != value) {
                    _priorityType = value;
                    ValidateAndNotifyPropertyChanged("PriorityType", _priorityType);
                }
            }
        }

        public User CreatedByUser {
            get { return _createdByUser; }
            set {
                if (_createdByUser != value) {
                    _createdByUser = value;
                    ValidateAndNotifyPropertyChanged("CreatedByUser", _createdByUser);
                }
            }
        }

        public User AssignedToUser {
            get { return _assignedToUser; }
            set {
                if (_assignedToUser != value) {
                    _assignedToUser = value;
                    ValidateAndNotifyPropertyChanged("AssignedToUser", _assignedToUser);
                }
            }
        }

        public NoteStatusType StatusType {
            get { return _statusType; }
            set {
                if (_statusType != value) {
                    _statusType = value;
                    ValidateAndNotifyPropertyChanged("StatusType", _statusType);
                }
            }
        }

        #endregion //Public Properties

        #region Business Rules

        /// <summary>
        /// Adds no rules for this options type.
        /// </summary>
        protected override void DefineBusinessRules()
        {

        }

        #endregion //Business Rules

        #region ICopyable

        /// <summary>
        /// Ignores a null or differently typed source, because the as-cast gives null. base.Copy
        /// runs before the note settings are copied.
        /// </summary>
        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            NotesReportOptions sourceReportOptions = sourceObject as NotesReportOptions;
            if (sourceReportOptions == null)
            {
                return;
            }
            base.Copy(sourceReportOptions);
            NotesReportOptionsDbKey = sourceReportOptions.NotesReportOptionsDbKey;

            // Creates a separate FilterQuery for this object and fills it from the source's.
            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(sourceReportOptions.FilterQueryData);

            NoteType = sourceReportOptions.NoteType;
            PriorityType = sourceReportOptions.PriorityType;
            // A non-null user is copied into a new User, so this object does not hold the source's
            // instance.
            if (sourceReportOptions.CreatedByUser != null)
            {
                CreatedByUser = new User();
                CreatedByUser.Copy(sourceReportOptions.CreatedByUser);
            }
            else
            {
                // The source value here is null, so this clears CreatedByUser.
                CreatedByUser = sourceReportOptions.CreatedByUser;
            }
            if (sourceReportOptions.AssignedToUser != null)
            {
                AssignedToUser = new User();
                AssignedToUser.Copy(sourceReportOptions.AssignedToUser);
            }
            else
            {
                AssignedToUser = sourceReportOptions.AssignedToUser;
            }
            StatusType = sourceReportOptions.StatusType;
        }

        #endregion //ICopyable

        /// <summary>
        /// Sets the fixed report id and type for notes reports and sets HideDatapager true.
        /// </summary>
        public NotesReportOptions() : base()
        {
            ReportId = 6;
            RptType = Enumerations.ReportType.Notes;
            HideDatapager = true;
        }
    }
}

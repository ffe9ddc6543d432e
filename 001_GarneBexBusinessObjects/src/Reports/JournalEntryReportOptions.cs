/*
 * Holds the choices for a journal entry report: a filter query, the entry type and whether to show
 * workpaper references. Its two notifying setters call ValidateAndNotifyPropertyChanged only on a
 * real change. Copy takes these settings from another instance after base.Copy, and the
 * constructor fixes the report id and type.
 */
using static GarneBex.BusinessObjects.JournalEntries.JeTypes;
using GarneBex.BusinessObjects.TrialBalance.Filter;

namespace GarneBex.BusinessObjects.Reports
{
    //Model for the Journal Entry Report Options

    public class JournalEntryReportOptions : ReportOptions
    {
        #region Backing Fields

        private JeType _jeType;
        private bool _showWorkpaperReference;


        #endregion //Backing Fields

        #region Public Properties

        public int JeReportOptionsDbKey { get; set; }

        public FilterQuery FilterQueryData { get; set; }

        public JeType JeType {
            get { return _jeType; }
            set {
                if (_jeType != value) {
                    _jeType = value;
                    ValidateAndNotifyPropertyChanged("JeType", _jeType);
                }
            }
        }

        public bool ShowWorkpaperReference {
            get { return _showWorkpaperReference; }
            set {
                if (_showWorkpaperReference != value) {
                    _showWorkpaperReference = value;
                    ValidateAndNotifyPropertyChanged("ShowWorkpaperReference", _showWorkpaperReference);
                }
            }
        }

        #endregion //Public Properties

        #region Business Rules

        /// <summary>
        /// Overrides the base hook with no rules of its own.
        /// </summary>
        protected override void DefineBusinessRules()
        {

        }

        #endregion //Business Rules

        #region ICopyable

        /// <summary>
        /// Returns unchanged for a null or differently typed source. Otherwise it gives this object
        /// a new FilterQuery filled from the source's, then copies JeType and
        /// ShowWorkpaperReference through their setters.
        /// </summary>
        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            JournalEntryReportOptions sourceReportOptions = sourceObject as JournalEntryReportOptions;
            if (sourceReportOptions == null)
            {
                return;
            }
            base.Copy(sourceReportOptions);
            JeReportOptionsDbKey = sourceReportOptions.JeReportOptionsDbKey;

            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(sourceReportOptions.FilterQueryData);

            JeType = sourceReportOptions.JeType;
            ShowWorkpaperReference = sourceReportOptions.ShowWorkpaperReference;
        }
        #endregion //ICopyable

        #region Constructors

        /// <summary>
        /// Sets the fixed report id and type for journal entry reports and sets HideDatapager true.
        /// </summary>
        public JournalEntryReportOptions() : base()
        {
            ReportId = 3;
            RptType = Enumerations.ReportType.JournalEntry;
            HideDatapager = true;
        }
    }
        #endregion //Constructors
}

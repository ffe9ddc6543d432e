/*
 * Carries the switches for the finalize diagnostics report: which categories it shows, such as
 * uncleared notes, unsigned, checked-out, warning, recycle-bin, unavailable and to-be-deleted
 * workpapers, proposed journal entries and history, plus whether history is retained. Each boolean
 * setter ignores a value equal to the current one. Otherwise it stores the value and passes the
 * property name and value to ValidateAndNotifyPropertyChanged. Copy transfers the key, a fresh
 * copy of the filter query and all ten switches from another instance of this class. The
 * constructor fixes the report identity in the base ReportOptions members.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.UserInterface;
using System.ComponentModel.DataAnnotations;

namespace GarneBex.BusinessObjects.Reports
{
    public class FinalizeDiagnosticsReportOptions : ReportOptions
    {
        #region fields
    
        /// <summary>
        /// The constructor sets none of these flags, so all ten start false.
        /// </summary>
        private bool _showUnclearedNotes;
        private bool _showUnsignedWorkpapers;
        private bool _showProposedJournalEntries;
        private bool _showWorkpaperstoDelete;
        private bool _showHistory;
        private bool _retainHistory;
        private bool _showCheckedoutWorkpapers;
        private bool _showWarningWorkpapers;
        private bool _showRecyclebinWorkpapers;
        private bool _showUnavailableWorkpapers;
        
        #endregion

        #region Properties        

        /// <summary>
        /// Plain key with no change check or notification; copied directly in Copy.
        /// </summary>
        public int FinalizeReportOptionsDbKey { get; set; }

        /// <summary>
        /// Copy gives this object a new FilterQuery built from the source's, not the source's
        /// object.
        /// </summary>
        public FilterQuery FilterQueryData { get; set; }

        /// <summary>
        /// Plain auto-property with no notification; Copy does not assign it, so a copied instance
        /// keeps its own value.
        /// </summary>
        public FinalizeReportType FinalizeReportType { get; set; }

        public bool ShowUnclearedNotes
        {
            get { return _showUnclearedNotes; }
            set
            {
                // Unchanged values return early, so setting true twice raises only one
                // notification.
                if (_showUnclearedNotes == value)
                {
                    return;
                }

                _showUnclearedNotes = value;
                ValidateAndNotifyPropertyChanged("ShowUnclearedNotes", _showUnclearedNotes);
            }
        }

        public bool ShowUnsignedWorkpapers
        {
            get { return _showUnsignedWorkpapers; }
            set
            {
                if (_showUnsignedWorkpapers == value)
                {
                    return;
                }

                _showUnsignedWorkpapers = value;
                ValidateAndNotifyPropertyChanged("ShowUnsignedWorkpapers", _showUnsignedWorkpapers);
            }
        }

        public bool ShowProposedJournalEntries
        {
            get { return _showProposedJournalEntries; }
            set
            {
                if (_showProposedJournalEntries == value)
                {
                    return;
                }

                _showProposedJournalEntries = value;
                ValidateAndNotifyPropertyChanged("ShowProposedJournalEntries", _showProposedJournalEntries);
            }
        }

        public bool ShowWorkpaperstoDelete
        {
            get { return _showWorkpaperstoDelete; }
            set
            {
                if (_showWorkpaperstoDelete == value)
                {
                    return;
                }

                _showWorkpaperstoDelete = value;
                ValidateAndNotifyPropertyChanged("ShowWorkpaperstoDelete", _showWorkpaperstoDelete);
            }
        }

        public bool ShowHistory
        {
            get { return _showHistory; }
            set
            {
                if (_showHistory == value)
                {
                    return;
                }

                _showHistory = value;
                ValidateAndNotifyPropertyChanged("ShowHistory", _showHistory);
            }
        }

        /// <summary>
        /// No code here links RetainHistory to ShowHistory; each is set and notified independently.
        /// </summary>
        public bool RetainHistory
        {
            get { return _retainHistory; }
            set
            {
                if (_retainHistory == value)
                {
                    return;
                }

                _retainHistory = value;
                ValidateAndNotifyPropertyChanged("RetainHistory", _retainHistory);
            }
        }

        public bool ShowCheckedoutWorkpapers
        {
            get { return _showCheckedoutWorkpapers; }
            set
            {
                if (_showCheckedoutWorkpapers == value)
                {
                    return;
                }

                _showCheckedoutWorkpapers = value;
                ValidateAndNotifyPropertyChanged("ShowCheckedoutWorkpapers", _showCheckedoutWorkpapers);
            }
        }

        public bool ShowWarningWorkpapers
        {
            get { return _showWarningWorkpapers; }
            set
            {
                if (_showWarningWorkpapers == value)
                {
                    return;
                }

                _showWarningWorkpapers = value;
                ValidateAndNotifyPropertyChanged("ShowWarningWorkpapers", _showWarningWorkpapers);
            }
        }

        public bool ShowRecyclebinWorkpapers
        {
            get { return _showRecyclebinWorkpapers; }
            set
            {
                if (_showRecyclebinWorkpapers == value)
                {
                    return;
                }

                _showRecyclebinWorkpapers = value;
                ValidateAndNotifyPropertyChanged("ShowRecyclebinWorkpapers", _showRecyclebinWorkpapers);
            }
        }

        public bool ShowUnavailableWorkpapers
        {
            get { return _showUnavailableWorkpapers; }
            set
            {
                if (_showUnavailableWorkpapers == value)
                {
                    return;
                }

                _showUnavailableWorkpapers = value;
                ValidateAndNotifyPropertyChanged("ShowUnavailableWorkpapers", _showUnavailableWorkpapers);
            }
        }

        #endregion

        /// <summary>
        /// The override body is empty, so this class adds no business rules of its own.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }        

        /// <summary>
        /// A source of any other type, or null, fails the as-cast, and the method returns without
        /// touching this object. Base members are copied before this class's values.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {                 
            var source = sourceObject as FinalizeDiagnosticsReportOptions;

            if (source == null)
            {
                return;
            }

            base.Copy(source);
            
            FinalizeReportOptionsDbKey = source.FinalizeReportOptionsDbKey;

            // Built fresh, then filled from the source, so the two option objects do not share one
            // FilterQuery.
            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(source.FilterQueryData);
            
            // Each flag passes through its setter. If the source has ShowHistory true and this
            // object has false, true is stored and a notification raised. If both are false,
            // nothing happens.
            ShowUnclearedNotes = source.ShowUnclearedNotes;
            ShowUnsignedWorkpapers = source.ShowUnsignedWorkpapers;
            ShowProposedJournalEntries = source.ShowProposedJournalEntries;
            ShowWorkpaperstoDelete = source.ShowWorkpaperstoDelete;
            ShowHistory = source.ShowHistory;
            RetainHistory = source.RetainHistory;
            ShowCheckedoutWorkpapers = source.ShowCheckedoutWorkpapers;
            ShowWarningWorkpapers = source.ShowWarningWorkpapers;
            ShowRecyclebinWorkpapers = source.ShowRecyclebinWorkpapers;
            ShowUnavailableWorkpapers = source.ShowUnavailableWorkpapers;
        }

        /// <summary>
        /// Sets the identity values inherited from ReportOptions and hides the data pager; every
        /// display flag stays false.
        /// </summary>
        public FinalizeDiagnosticsReportOptions()
        {
            ReportId = 5;
            RptType = ReportType.FinalizeDiagnostic;
            HideDatapager = true;
        }        
    }
}

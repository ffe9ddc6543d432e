/*
 * Lets a user set filters for a notes report through combo boxes and user lookup dialogs, editing
 * one NotesReportOptions object that becomes the control's DataContext. The host must set
 * DataProvider and call Load before use. Load fills the combo sources, then uses the existing
 * options or creates defaults, binds them and puts them in edit mode. OK and Cancel only raise the
 * host-assigned OkClicked and CancelClicked callbacks; closing the control and reading or
 * committing the options is left to the host.
 */
namespace GarneBex.OfficeCommon.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using GarneBex.BusinessObjects.Enumerations;
    using GarneBex.BusinessObjects.Events;
    using GarneBex.BusinessObjects.Roles;
    using GarneBex.BusinessObjects.Reports;
    using GarneBex.OfficeCommon.Dialogs;
    using GarneBex.OfficeCommon.Services;
    using GarneBex.BusinessObjects.EngagementManagement;

    /// <summary>
    /// Interaction logic for NotesReportOptionsControl.xaml
    /// </summary>
    public partial class NotesReportOptionsControl : UserControl
    {
        public NotesReportOptions ReportOptions { get; set; }
        
        /// <summary>
        /// Base-typed view of ReportOptions; assigning any ReportOptions that is not a
        /// NotesReportOptions stores null.
        /// </summary>
        public ReportOptions Options 
        { 
            get { return ReportOptions; }
            set { ReportOptions = value as NotesReportOptions; }
        }
        
        public OfficeDataProvider DataProvider { get; set; }
        
        public EngagementBinder CurrentBinder { get; set; }
        
        /// <summary>
        /// A plain delegate property, not an event, so the host assigns it directly; BtnOk_Click
        /// does nothing while it is null.
        /// </summary>
        public EventHandler OkClicked { get; set; }
        
        public EventHandler CancelClicked { get; set; }

        public NotesReportOptionsControl()
        {
            InitializeComponent();
            CreatedByLookupControl.Click += CreatedByLookupControl_Click;
            StaffAssignmentLookupControl.Click += StaffAssignmentLookupControl_Click;
        }
        #region Lookup Buttons

        private void CreatedByLookupControl_Click(object sender, RoutedEventArgs e)
        {
            // Relies on Load having run so ReportOptions is set; the dialog is shown modeless and
            // gets the options' own user object.
            var d = new AssignUserDialog(ReportOptions.CreatedByUser, DataProvider) { Text = "Users" };
            d.Show();
        }

        private void StaffAssignmentLookupControl_Click(object sender, RoutedEventArgs e)
        {
            var d = new AssignUserDialog(ReportOptions.AssignedToUser, DataProvider) { Text = "User Assignment" };
            d.Show();
        }

        #endregion

        #region Buttons

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (OkClicked != null)
            {
                OkClicked(this, new GenericEventArgs<object>());
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, new GenericEventArgs<object>());
            }
        }

        #endregion

        #region Methods

        private void LoadTypeCombos()
        {                       
            // Sorted by the enum member names rather than their numeric values; All is not removed
            // here, so the All defaults created in FinishInitialization stay selectable.
            var noteTypes = (from NoteType e in Enum.GetValues(typeof(NoteType)) orderby e.ToString() select e).ToList();
            noteTypes.Remove(NoteType.None);
            TypeComboBox.ItemsSource = noteTypes;

            var prioirtyTypes = (from NotePriorityType e in Enum.GetValues(typeof(NotePriorityType)) orderby e.ToString() select e).ToList();
            prioirtyTypes.Remove(NotePriorityType.None);
            // Notice and Caution are left out of the priority choices, as are None and, for
            // status, Closed.
            prioirtyTypes.Remove(NotePriorityType.Notice);
            prioirtyTypes.Remove(NotePriorityType.Caution);         
            PriorityComboBox.ItemsSource = prioirtyTypes;

            var statusTypes = (from NoteStatusType e in Enum.GetValues(typeof(NoteStatusType)) orderby e.ToString() select e).ToList();
            statusTypes.Remove(NoteStatusType.None);
            statusTypes.Remove(NoteStatusType.Closed);
            StatusComboBox.ItemsSource = statusTypes;
            
            // Runs only after all three ItemsSource lists are assigned, so DataContext is set
            // after the combos have their items.
            FinishInitialization();
        }

        private void FinishInitialization(NotesReportOptions options)
        {
            // A null value stores null and skips binding and BeginEdit.
            ReportOptions = options;

            if (ReportOptions == null)
            {
                return;
            }

            DataContext = ReportOptions;

            // Guarded so a second Load on the same options does not call BeginEdit again.
            if (!ReportOptions.IsInEditMode)
            {
                ReportOptions.BeginEdit();
            }
        }

        /// <summary>
        /// Finishes initialzation of controls after controls are loaded and initial data has been
        /// passed in.
        /// </summary>
        private void FinishInitialization()
        {
            if (Options == null)
            {
                // Defaults used when the host supplied no options: every filter set to All and
                // empty User objects for both lookups.
                Options = new NotesReportOptions
                            {
                                NoteType = NoteType.All,
                                PriorityType = NotePriorityType.All,
                                StatusType = NoteStatusType.All,
                                CreatedByUser = new User(),
                                AssignedToUser = new User()
                            };
            }

            FinishInitialization(Options as NotesReportOptions);
        }

        #endregion

        public void Load()
        {
            LoadTypeCombos();
        }

    }
}

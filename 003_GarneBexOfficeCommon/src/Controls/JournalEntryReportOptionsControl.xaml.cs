/*
 * Hosts the options form for a journal entry report. Load fills the journal type combo box from
 * the current binder, then makes default options if none were supplied, sets them as the
 * DataContext and starts an edit on them. OK and Cancel only raise events. The control itself
 * never ends the edit it began.
 */
using System;
using GarneBex.BusinessObjects.UserInterface;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.JournalEntries;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Services;
namespace GarneBex.OfficeCommon.Controls
{
    public partial class JournalEntryReportOptionsControl : UserControl
    {
        public JournalEntryReportOptions ReportOptions { get; set; }
        /// <summary>
        /// Exposes the same object under the base ReportOptions type. The setter uses an as cast,
        /// so assigning any object that is not a JournalEntryReportOptions stores null.
        /// </summary>
        public ReportOptions Options
        {
            get
            {
                return ReportOptions;
            }
            set
            {
                ReportOptions = value as JournalEntryReportOptions;
            }
        }
        public EngagementBinder CurrentBinder { get; set; }
        public OfficeDataProvider DataProvider { get; set; }
        public JournalEntryReportOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set CurrentBinder before calling this, because both type loading and defaulting read it
        /// without a null check. To edit existing values rather than defaults, also set Options
        /// first.
        /// </summary>
        public void Load()
        {
            LoadJournalType();
        }
        public event EventHandler OkClicked;
        public event EventHandler CancelClicked;
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (OkClicked != null)
            {
                // Handlers get only the sender; the event args carry no data.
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
        private void LoadJournalType()
        {
            comboType.ItemsSource = JeTypes.GetJournalEntryTypes(CurrentBinder.IsConsolidated);
            // Items must expose Key and Value members: the combo box shows Value and selects by
            // Key.
            comboType.DisplayMemberPath = "Value";
            comboType.SelectedValuePath = "Key";

            FinishInitialization();
        }
        private void FinishInitialization(JournalEntryReportOptions options)
        {
            ReportOptions = options;
            // Null leaves the DataContext as it was and starts no edit.
            if (ReportOptions == null)
            {
                return;
            }
            DataContext = ReportOptions;
            // Skipping BeginEdit when an edit is already open lets options that are still being
            // edited be passed in again, for example on a second Load.
            if (!ReportOptions.IsInEditMode)
            {
                ReportOptions.BeginEdit();
            }
        }
        private void FinishInitialization()
        {
            if (Options == null)
            {
                var defaultToScoped = false;
                // A Consolidated structure makes this GetDefaultJournalEntryTypes(true). Any other
                // structure passes false.
                if (CurrentBinder.EngagementStructure == EngagementStructureType.Consolidated)
                {
                    defaultToScoped = true;
                }
                Options = new JournalEntryReportOptions
                {
                    JeType = JeTypes.GetDefaultJournalEntryTypes(defaultToScoped),
                    ShowWorkpaperReference = true
                };
            }
            // The cast is needed because Options is typed as the base class.
            FinishInitialization(Options as JournalEntryReportOptions);
        }
    }
}

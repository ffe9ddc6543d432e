/*
 * WPF control that wraps an inner CodeSubCodeControl so a user can pick code/subcode combinations
 * for a grouping-schedule report. The host sets DataProvider, Options, ReportFormat and
 * GroupingScheduleKey, then calls Load. Load hands the options and provider to the inner control,
 * loads its codes, and merges any selections already held in Options into SelectedCodeSubcodes.
 * After that, each selection event from the inner control replaces SelectedCodeSubcodes and
 * refreshes the summary text. Clear empties the selection and raises the Reset flag, while OK and
 * Cancel only raise events for the host to handle.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.OfficeCommon.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for AccountGroupingCodeSubCodesControl.xaml
    /// </summary>
    public partial class AccountGroupingCodeSubCodesControl : UserControl
    {
        #region Private Members

        /// <summary>
        /// Used only by the setter to spot changes; the getter reads the inner control's value
        /// instead.
        /// </summary>
        private int _groupingScheduleKey;
        private GrpSchedRptFormat _reportFormat;
        private string _grpScheduleName;

        #endregion Private Members
        
        #region Public Properties

        public OfficeDataProvider DataProvider { get; set; }
        public GrpSchedReportOptions Options { get; set; }
        public List<CodeSubcodeCombination> SelectedCodeSubcodes { get; set; }
        
        public int GroupingScheduleKey
        {
            get { return CodeSubCodeControl.GroupingScheduleKey; }
            set 
            {
                if (_groupingScheduleKey != value)
                {
                    _groupingScheduleKey = value;
                    this.CodeSubCodeControl.GroupingScheduleKey = _groupingScheduleKey;
                }
            }
        }
        /// <summary>
        /// This property is write-only, and a value reaches the inner control only when it differs
        /// from the last one set.
        /// </summary>
        public string GrpScheduleName
        {
            set
            {
                if (_grpScheduleName != value)
                {
                    _grpScheduleName = value;
                    this.CodeSubCodeControl.GrpScheduleName = _grpScheduleName;
                }
            }
        }
      
        /// <summary>
        /// The format decides how Options entries are matched in UpdateCodesBasedOnOptions and
        /// whether subcodes appear in the summary text.
        /// </summary>
        public GrpSchedRptFormat ReportFormat
        {
            get { return CodeSubCodeControl.ReportFormat; }
            set 
            {
                if (_reportFormat != value)
                {
                    _reportFormat = value;
                    this.CodeSubCodeControl.ReportFormat = _reportFormat;
                }
            }
        }

        /// <summary>
        /// Set to true by the Clear button and never set back to false in this class, so it records
        /// that a clear happened at some point.
        /// </summary>
        public bool Reset { get; set; }
        #endregion Public Properties

        #region Public Events

        public event EventHandler OkClicked;
        public event EventHandler CancelClicked;

        #endregion Public Events

        #region Constructor / Loader

        public AccountGroupingCodeSubCodesControl()
        {
            InitializeComponent();
            
            //init 
            BtnClear.IsEnabled = false;
            // The Clear button starts disabled because nothing is selected until Load or a
            // selection event fills the list.
            Reset = false;

            //handle events
            CodeSubCodeControl.OnItemsSelected += new EventHandler<GenericEventArgs<List<CodeSubcodeCombination>>>(CodeSubCodeControl_OnItemsSelected);
        }

        /// <summary>
        /// Options must be set before this call, because UpdateCodesBasedOnOptions reads it without
        /// a null check; the inner control must also be loaded before the merge runs.
        /// </summary>
        public void Load()
        {
            this.CodeSubCodeControl.CurrentOptions = this.Options;
            this.CodeSubCodeControl.DataProvider = this.DataProvider;
            this.CodeSubCodeControl.LoadCodesSubcodes();
            UpdateCodesBasedOnOptions();
        }

        #endregion Constructor / Loader

        #region Event Handlers

        void CodeSubCodeControl_OnItemsSelected(object sender, GenericEventArgs<List<CodeSubcodeCombination>> e)
        {
            // The event data replaces the whole list, so entries merged earlier from Options are
            // dropped unless the event includes them.
            this.SelectedCodeSubcodes = e.Data;
            this.UpdateSelectionText();
        }

        private void _btnClear_Click(object sender, RoutedEventArgs e)
        {
            this.CodeSubCodeControl.ResetSelection();
            this.Reset = true;
            // A new empty list is assigned, not null, so UpdateSelectionText still runs and
            // disables the Clear button.
            this.SelectedCodeSubcodes = new List<CodeSubcodeCombination>();
            this.UpdateSelectionText();
        }

      
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (OkClicked != null)
            {
                // The handler receives empty event args; it reads the result from
                // SelectedCodeSubcodes and Reset.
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

        #endregion Event Handlers

        #region Private Methods

        private void UpdateCodesBasedOnOptions()
        {
            if (this.SelectedCodeSubcodes == null)
            {
                this.SelectedCodeSubcodes = new List<CodeSubcodeCombination>();
            }
            // A null or empty Options list adds nothing, but the summary text is still refreshed
            // below.
            if (this.Options.SelectedCodeSubcodes != null &&
                this.Options.SelectedCodeSubcodes.Any())
            {
                foreach (GroupingCodeSubcode selectedCodeSubcode in Options.SelectedCodeSubcodes)
                {
                    //if self filing or reporting, only match what is in the codes
                    //else match both codes and subcodes
                    bool found = false;
                    // Code formats match on CodeKey alone, and subcode formats match on both keys.
                    // For example, if the list holds code 5/subcode 1 and Options holds 5/2,
                    // CodeSummary finds a match and adds nothing, but SubcodeSummary adds 5/2. Any
                    // other format leaves found false, so every Options entry is added.
                    switch (this.ReportFormat)
                    {
                        case GrpSchedRptFormat.CodeSummary:
                        case GrpSchedRptFormat.CodeAcctDetail:
                            found = this.SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.CodeKey == selectedCodeSubcode.CodeKey);
                            break;
                        case GrpSchedRptFormat.SubcodeSummary:
                        case GrpSchedRptFormat.SubcodeAcctDetail:
                            found = this.SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.CodeKey == selectedCodeSubcode.CodeKey && selectedcodeSubcode.SubcodeKey == selectedCodeSubcode.SubcodeKey);
                            break;
                    }
                    if (!found)
                    {
                        SelectedCodeSubcodes.Add(new CodeSubcodeCombination()
                        {
                            CodeText = selectedCodeSubcode.CodeText,
                            CodeKey = selectedCodeSubcode.CodeKey,
                            SubcodeText = selectedCodeSubcode.SubcodeText,
                            SubcodeKey = selectedCodeSubcode.SubcodeKey,
                            IsSelected = true
                        });
                    }
                }
            }
            this.UpdateSelectionText();
        }

        private void UpdateSelectionText()
        {
            string prefix;
            StringBuilder sb = new StringBuilder();

            // When the list is null, the text and the Clear button are left as they were.
            if (this.SelectedCodeSubcodes != null)
            {
                foreach (CodeSubcodeCombination item in this.SelectedCodeSubcodes)
                {
                    string code = ((string.IsNullOrEmpty(item.CodeText) || item.CodeText == " " ) ? "<none>" : item.CodeText) + ";";
                    sb.Append(code);
                    if (this.ReportFormat == GrpSchedRptFormat.SubcodeSummary || this.ReportFormat == GrpSchedRptFormat.SubcodeAcctDetail)
                    {
                        string subcode = ((string.IsNullOrEmpty(item.SubcodeText) || item.SubcodeText == " ") ? "<none>" : item.SubcodeText) + ";";
                        sb.Append(subcode);
                    }
                }

                // Subcode formats have their own prefix; every other format uses the code prefix.
                if (this.ReportFormat == GrpSchedRptFormat.SubcodeSummary || this.ReportFormat == GrpSchedRptFormat.SubcodeAcctDetail)
                {
                    prefix = "Subcodes :";
                }
                else
                {
                    prefix = "Code:";
                }
                TxtSelectionCodeSubcode.Text = prefix + sb.ToString().Trim(';');
                EnableDisableDelete();
            }
        }

        /// <summary>
        /// if any code or subcode is selected, the delete button will be enabled
        /// </summary>
        private void EnableDisableDelete()
        {
            // This runs only after the null check in UpdateSelectionText, so the list is never
            // null here.
            BtnClear.IsEnabled = this.SelectedCodeSubcodes.Count > 0;
        }

        #endregion Private Methods
    }
}

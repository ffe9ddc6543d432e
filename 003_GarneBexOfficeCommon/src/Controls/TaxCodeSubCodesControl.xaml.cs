/*
 * Wraps a code/subcode picker and shows a one-line summary of the chosen combinations, with a
 * Clear button. Load copies Options and DataProvider into the picker, loads its list, and then
 * merges Options.SelectedCodeSubcodes into SelectedCodeSubcodes. The merge skips duplicates by
 * code alone or by code and subcode, depending on ReportFormat. Selection events from the picker
 * replace the list wholesale, and Clear resets the picker, empties the list and sets Reset. OK and
 * Cancel only raise events, so subscribers read SelectedCodeSubcodes and Reset themselves. Options
 * must be set before Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.OfficeCommon.Services;
using GarneBex.BusinessObjects.TrialBalance;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class TaxCodeSubCodesControl : UserControl
    {
        public OfficeDataProvider DataProvider { get; set; }

        public TaxCodeReportOptions Options { get; set; }

        public List<CodeSubcodeCombination> SelectedCodeSubcodes { get; set; }

        /// <summary>
        /// The field only records the last value set, while the getter reads the picker's
        /// ReportFormat, so the two can differ if the picker's format changes elsewhere.
        /// </summary>
        private TaxCodeRptFormat _reportFormat;
        public TaxCodeRptFormat ReportFormat
        {
            get => CodeSubCodeControl.ReportFormat;
            set
            {
                if (_reportFormat != value)
                {
                    _reportFormat = value;
                    CodeSubCodeControl.ReportFormat = _reportFormat;
                }
            }
        }

        /// <summary>
        /// The property is write-only; the binder is stored by the picker, not here.
        /// </summary>
        public EngagementBinder CurrentBinder
        {
            set
            {
                CodeSubCodeControl.CurrentBinder = value;
            }
        }

        public bool Reset { get; set; }

        public TaxCodeSubCodesControl()
        {
            InitializeComponent();
            
            // The button starts disabled; EnableDisableDelete turns it on once the selection has
            // at least one entry.
            BtnClear.IsEnabled = false;

            Reset = false;

            CodeSubCodeControl.OnItemsSelected += CodeSubCodeControl_OnItemsSelected;
        }

        public void Load()
        {
            CodeSubCodeControl.CurrentOptions = Options;
            CodeSubCodeControl.DataProvider = DataProvider;
            CodeSubCodeControl.LoadCodesSubcodes();
            UpdateCodesBasedOnOptions();
        }

        public event EventHandler OkClicked;

        public event EventHandler CancelClicked;

        private void CodeSubCodeControl_OnItemsSelected(object sender, GenericEventArgs<List<CodeSubcodeCombination>> e)
        {
            // Replaces the list with the picker's list instead of merging into it.
            SelectedCodeSubcodes = e.Data;
            UpdateSelectionText();
        }

        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            CodeSubCodeControl.ResetSelection();
            Reset = true;
            // Assigning a new empty list lets the following UpdateSelectionText disable BtnClear.
            SelectedCodeSubcodes = new List<CodeSubcodeCombination>();
            UpdateSelectionText();
        }

        private void UpdateCodesBasedOnOptions()
        {
            // Creates the list lazily so the merge works on the first Load; a list left by earlier
            // selections is kept and added to.
            if (SelectedCodeSubcodes == null)
            {
                SelectedCodeSubcodes = new List<CodeSubcodeCombination>();
            }
            if (Options.SelectedCodeSubcodes != null && Options.SelectedCodeSubcodes.Any())
            {
                foreach (var selectedCodeSubcode in Options.SelectedCodeSubcodes)
                {
                    var alreadyExists = false;
                    // In code formats, a saved entry counts as a duplicate if any entry has the
                    // same CodeKey; in subcode formats, both CodeKey and SubcodeKey must match.
                    // Any other format leaves alreadyExists false, so the entry is added. For
                    // example, with (5,1) present and (5,2) saved, the saved entry is skipped
                    // under TaxCodeSummary but added under TaxSubcodeSummary.
                    switch (ReportFormat)
                    {
                        case TaxCodeRptFormat.TaxCodeSummary:
                        case TaxCodeRptFormat.TaxCodeAcctDetail:
                            alreadyExists = SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.CodeKey == selectedCodeSubcode.CodeKey);
                            break;
                        case TaxCodeRptFormat.TaxSubcodeSummary:
                        case TaxCodeRptFormat.TaxSubcodeAcctDetail:
                            alreadyExists = SelectedCodeSubcodes.Any(selectedcodeSubcode => selectedcodeSubcode.CodeKey == selectedCodeSubcode.CodeKey && selectedcodeSubcode.SubcodeKey == selectedCodeSubcode.SubcodeKey);
                            break;
                    }

                    if (!alreadyExists)
                    {
                        // Adds a new object marked selected instead of reusing the saved one.
                        SelectedCodeSubcodes.Add(new CodeSubcodeCombination()
                        {
                            CodeText = selectedCodeSubcode.CodeText,
                            CodeKey = selectedCodeSubcode.CodeKey,
                            SubcodeText = selectedCodeSubcode.SubcodeText,
                            SubcodeKey = selectedCodeSubcode.SubcodeKey,
                            IsSelected = true,
                        });
                    }
                }
            }

            UpdateSelectionText();
        }

        private void UpdateSelectionText()
        {
            var txtSelectionCodeSubcode = "";

            var sb = new StringBuilder();
            // With a null list, both the text and the Clear button keep their current state.
            if (SelectedCodeSubcodes != null)
            {
                foreach (var selectedCodeSubcode in SelectedCodeSubcodes)
                {
                    var tmpcode = (string.IsNullOrEmpty(selectedCodeSubcode.CodeText) || selectedCodeSubcode.CodeText == " " ? "<none>" : selectedCodeSubcode.CodeText) + ";";
                    sb.Append(tmpcode);
                    if (ReportFormat == TaxCodeRptFormat.TaxSubcodeSummary || ReportFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail)
                    {
                        var tmpsubcode = (string.IsNullOrEmpty(selectedCodeSubcode.SubcodeText) || selectedCodeSubcode.SubcodeText == " " ? "<none>" : selectedCodeSubcode.SubcodeText) + ";";
                        sb.Append(tmpsubcode);
                    }
                }

                if (ReportFormat == TaxCodeRptFormat.TaxSubcodeSummary || ReportFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail)
                {
                    txtSelectionCodeSubcode = "Subcodes :";
                }
                else
                {
                    txtSelectionCodeSubcode = "Code:";
                }
                TxtSelectionCodeSubcode.Text = txtSelectionCodeSubcode + sb.ToString().Trim(new char[] { ';' });

                EnableDisableDelete();
            }
        }

        private void EnableDisableDelete()
        {
            // Reached only from UpdateSelectionText after its null check, so the list is non-null
            // here.
            BtnClear.IsEnabled = SelectedCodeSubcodes.Count > 0;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if(OkClicked != null)
            {
                OkClicked(this, new GenericEventArgs<object>());
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if(CancelClicked != null)
            {
                CancelClicked(this, new GenericEventArgs<object>());
            }
        }
    }
}

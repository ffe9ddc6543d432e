/*
 * A WPF user control that edits a TaxCodeReportOptions object for a tax code report. The user
 * picks a report format and then either all codes, a From–To range of codes, or a hand-picked list
 * of code/subcode pairs chosen in a modal dialog. Setting TaxCodes builds two flat lists: one of
 * codes only, and one that adds each code's subcodes and a "No Subcode" row. SetReportOptions then
 * binds the options, stores the list that matches the format as AllCodes, and reorders any saved
 * subcode selection. The radio-button, range and dialog handlers each clear another mode's state
 * in the shared options. A private copy of the chosen pairs lets a cancelled dialog restore them,
 * and format changes are ignored until the options grid has loaded.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Controls
{
   /// <summary>
   /// Interaction logic for TaxCodeControl.xaml
   /// </summary>
   public partial class TaxCodeControl : UserControl
   {

      /// <summary>
      /// Passed to each TaxCodeSubCodesDialog the control opens; nothing else in the control reads
      /// it.
      /// </summary>
      public OfficeDataProvider DataProvider { get; set; }
      /// <summary>
      /// Backing field for CurrentBinder; its tax entity type enables the M3 checkbox and its
      /// engagement structure decides whether the division rows are shown.
      /// </summary>
      private EngagementBinder _currentBinder;
      /// <summary>
      /// Stays false until OptionsGridLoaded runs, and ComboBoxFormatSelectionChanged ignores every
      /// format change before then.
      /// </summary>
      private bool _loadedOptions;
      /// <summary>
      /// Copy of the chosen code/subcode pairs, holding the same item objects as
      /// CurrentOptions.SelectedCodeSubcodes. It survives the live list being cleared, so it is the
      /// only source for restoring a selection after Cancel and for the reordering done in
      /// SetReportOptions.
      /// </summary>
      private List<CodeSubcodeCombination> _staticSelectedCodesSubcodes;
      /// <summary>
      /// Format last applied. ResetSelections compares it with the new combo value to detect a
      /// switch between the code-level and subcode-level families.
      /// </summary>
      private TaxCodeRptFormat _codeFormat;
      /// <summary>
      /// Per code, one row per subcode plus a code-only row labelled "No Subcode". Used as AllCodes
      /// for the two subcode formats.
      /// </summary>
      private ObservableCollection<CodeSubcodeCombination> _combinationsWithSubcodes = new ObservableCollection<CodeSubcodeCombination>();
      /// <summary>
      /// One code-only row per tax code. Used as AllCodes for the code formats and always as the
      /// source of both range combo boxes.
      /// </summary>
      private ObservableCollection<CodeSubcodeCombination> _combinations = new ObservableCollection<CodeSubcodeCombination>();
      private List<TaxCode> _taxCodes;
      /// <summary>
      /// Set only while ClearSelectedRange nulls both range combos, so that the range handlers do
      /// not refill the other combo with the first code.
      /// </summary>
      private bool _clearingRange;
      /// <summary>
      /// Label for a code-only entry. GetCombinationCollection, FillNosubcodes and
      /// SetSelectedCodeSubcodeText all use it.
      /// </summary>
      private const string NoSubcodeString = "No Subcode";


      public TaxCodeControl()
      {
         InitializeComponent();
         // The handler is attached before BindReportFormat sets SelectedIndex, so it fires during
         // construction but returns at once because _loadedOptions is still false.
         ComboBoxFormat.SelectionChanged += ComboBoxFormatSelectionChanged;
         BindReportFormat();
      }


      /// <summary>
      /// Set through SetReportOptions, which also makes it the DataContext. Most handlers
      /// dereference it without a null check, so SetReportOptions must run before the user can
      /// interact; only the range combo handlers guard against null.
      /// </summary>
      public TaxCodeReportOptions CurrentOptions { get; set; }


      public EngagementBinder CurrentBinder
      {
         get => _currentBinder;
         set
         {
            // Assigning the same instance again skips the entity-type check.
            if (_currentBinder != value)
            {
               _currentBinder = value;

               // The M3 tax-code checkbox is enabled for these five entity types and disabled for
               // every other type.
               if (_currentBinder.TaxEntityType == TaxCodeEntityType.Entity1120 ||
                  _currentBinder.TaxEntityType == TaxCodeEntityType.Entity1065 ||
                  _currentBinder.TaxEntityType == TaxCodeEntityType.Entity1120S ||
                  _currentBinder.TaxEntityType == TaxCodeEntityType.Entity1120F ||
                  _currentBinder.TaxEntityType == TaxCodeEntityType.Entity1120C)
               {
                  CheckIncludeM3Taxcodes.IsEnabled = true;

               }
               else
               {
                  CheckIncludeM3Taxcodes.IsEnabled = false;
               }
            }
         }
      }

      public List<TaxCode> TaxCodes
      {
         get => _taxCodes;
         set
         {
            // Both combination lists are rebuilt only when a different list instance is assigned.
            // Changing the contents of the current list in place does not refresh them.
            if (_taxCodes != value)
            {
               _taxCodes = value;

               _combinationsWithSubcodes = GetCombinationCollection(TaxCodes, true);
               _combinations = GetCombinationCollection(TaxCodes);

               // The range combos show CodeText and use CodeKey as the selected value. Both bind
               // to the code-only list even for subcode formats, so a range always runs between
               // whole codes.
               ComboBoxR1.DisplayMemberPath = "CodeText";
               ComboBoxR1.SelectedValuePath = "CodeKey";

               ComboBoxR2.DisplayMemberPath = "CodeText";
               ComboBoxR2.SelectedValuePath = "CodeKey";

               ComboBoxR1.ItemsSource = _combinations;
               ComboBoxR2.ItemsSource = _combinations;
            }
         }
      }

      private void OptionsGridLoaded(object sender, RoutedEventArgs e)
      {
         // Labels and row heights are set for the initial format before the flag is raised. From
         // then on the format-change handler keeps them current.
         SetOptionsFieldContent();
         _loadedOptions = true;
      }

      /// <summary>
      /// Opening the lookup switches to the selected-codes mode. It drops any range and turns off
      /// the all-codes and empty-code flags before the dialog is shown.
      /// </summary>
      private void CodeSubcodelookupControl_Click(object sender, RoutedEventArgs e)
      {
         ClearSelectedRange();
         CurrentOptions.ShowAllCodes = false;
         CurrentOptions.IncludeEmptyCodes = false;
         CurrentOptions.ShowSelectedCodes = true;
         RadioButtonSelected.IsChecked = true;

         ShowCodeSubcodeSelection();

      }

      /// <summary>
      /// Called by ShowCodeSubcodeSelection only after an OK or Cancel result. It rebuilds
      /// CurrentOptions.SelectedCodeSubcodes from either the dialog result or the
      /// _staticSelectedCodesSubcodes copy.
      /// </summary>
      private void TaxCodeSubCodesDialog_Closed(object sender)
      {
         if (!(sender is TaxCodeSubCodesDialog dialog))
         {
            return;
         }

         // The live list is emptied before the result is inspected, so on Cancel the earlier
         // selection can come back only from _staticSelectedCodesSubcodes.
         if (CurrentOptions.SelectedCodeSubcodes == null)
         {
            CurrentOptions.SelectedCodeSubcodes = new List<CodeSubcodeCombination>();
         }
         else
         {
            CurrentOptions.SelectedCodeSubcodes.Clear();
         }

         // On Cancel the earlier pairs are copied back, and the lookup text is left as it was. If
         // there was no earlier selection, the control falls back to the all-codes mode.
         if (dialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
         {

            dialog.SelectedCodeSubcodes = null;

            if (_staticSelectedCodesSubcodes != null && _staticSelectedCodesSubcodes.Count > 0)
            {
               foreach (var codeSubcode in _staticSelectedCodesSubcodes)
               {
                  CurrentOptions.SelectedCodeSubcodes.Add(codeSubcode);
               }
            }
            else
            {
               ResetToDefault();
            }
            return;
         }

         // An OK with nothing chosen is treated like choosing all codes.
         if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
         {
            if (dialog.SelectedCodeSubcodes == null || dialog.SelectedCodeSubcodes.Count == 0)
            {
               ResetToDefault();
               return;
            }
         }

         // The copy is cleared and refilled with the same items as the live list, so a later
         // Cancel restores exactly this result.
         if (_staticSelectedCodesSubcodes == null)
         {

            _staticSelectedCodesSubcodes = new List<CodeSubcodeCombination>();
         }
         else
         {
            _staticSelectedCodesSubcodes.Clear();
         }

         foreach (CodeSubcodeCombination codeSubcode in dialog.SelectedCodeSubcodes)
         {
            CurrentOptions.SelectedCodeSubcodes.Add(codeSubcode);
            _staticSelectedCodesSubcodes.Add(codeSubcode);
         }

         SetSelectedCodeSubcodeText();
         // IsDirty is raised only on this accept path. A restore after Cancel leaves the flag
         // untouched.
         CurrentOptions.IsDirty = true;
      }

      /// <summary>
      /// Builds the read-only lookup text from the live selection. Entries with an empty CodeText
      /// are skipped, and the subcode part is added only in the two subcode formats.
      /// </summary>
      private void SetSelectedCodeSubcodeText()
      {
         if (CurrentOptions.SelectedCodeSubcodes == null)
         {
            return;
         }
         StringBuilder selectedCodeString = new StringBuilder();

         var selectedFormat = (TaxCodeRptFormat)ComboBoxFormat.SelectedValue;
         foreach (CodeSubcodeCombination codeSubcode in CurrentOptions.SelectedCodeSubcodes)
         {
            if (!string.IsNullOrEmpty(codeSubcode.CodeText))
            {
               if (selectedFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail || selectedFormat == TaxCodeRptFormat.TaxSubcodeSummary)
               {

                  // A blank or single-space subcode text is shown as "No Subcode". For example,
                  // code "100" with subcode "A" and code "200" with subcode " " give "100, A;200,
                  // No Subcode;" before trimming.
                  selectedCodeString.Append(string.Format("{0}, {1};", codeSubcode.CodeText, string.IsNullOrEmpty(codeSubcode.SubcodeText) || codeSubcode.SubcodeText == " " ? NoSubcodeString : codeSubcode.SubcodeText));
               }
               else
               {
                  selectedCodeString.Append(codeSubcode.CodeText + ";");
               }
            }
         }

         // Trim removes the trailing separator, and any leading one, so the example above ends as
         // "100, A;200, No Subcode".
         CodeSubcodelookupControl.Text = selectedCodeString.ToString().Trim(';');
      }

      private void RadioButtonAllClick(object sender, RoutedEventArgs e)
      {
         ResetToDefault();
      }

      /// <summary>
      /// Clears both the picked pairs and the range, including the private copy, and checks the All
      /// radio button. A later dialog Cancel therefore has nothing to restore.
      /// </summary>
      private void ResetToDefault()
      {
         ClearSelectedCodes();
         ClearSelectedRange();
         RadioButtonAll.IsChecked = true;
      }

      /// <summary>
      /// Switches to the range mode. Any picked pairs are dropped, and AllCodes is matched to the
      /// format stored in the options.
      /// </summary>
      private void RadioButtonRange_Click(object sender, RoutedEventArgs e)
      {
         ClearSelectedCodes();
         CurrentOptions.ShowAllCodes = false;
         CurrentOptions.IncludeEmptyCodes = false;
         CurrentOptions.ShowRange = true;

         if (CurrentOptions.ReportFormat != TaxCodeRptFormat.TaxSubcodeAcctDetail && CurrentOptions.ReportFormat != TaxCodeRptFormat.TaxSubcodeSummary)
         {
            CurrentOptions.AllCodes = _combinations;
         }
         else
         {
            CurrentOptions.AllCodes = _combinationsWithSubcodes;
         }

         // An existing range is kept only when both ends carry a non-zero CodeKey. The empty
         // combinations that ClearSelectedRange stores have no such key set.
         if (CurrentOptions.SelectedCodeR1 != null && CurrentOptions.SelectedCodeR2 != null && CurrentOptions.SelectedCodeR2.CodeKey != 0 && CurrentOptions.SelectedCodeR1.CodeKey != 0)
         {
            return;
         }

         // With no tax codes there is nothing to default to, and the range stays empty.
         var selectedOption = _combinations.FirstOrDefault();

         if (selectedOption == null)
         {
            return;
         }

         // Both ends default to the first code as separate code-only copies, with SubcodeKey -1
         // and empty subcode text.
         CurrentOptions.SelectedCodeR1 = new CodeSubcodeCombination
         {
            CodeKey = selectedOption.CodeKey,
            SubcodeKey = -1,
            SubcodeText = "",
            CodeText = selectedOption.CodeText,
            DisplayIndex = selectedOption.DisplayIndex,
            SubcodeDisplayIndex = selectedOption.SubcodeDisplayIndex
         };
         CurrentOptions.SelectedCodeR2 = new CodeSubcodeCombination
         {
            CodeKey = selectedOption.CodeKey,
            SubcodeKey = -1,
            SubcodeText = "",
            CodeText = selectedOption.CodeText,
            DisplayIndex = selectedOption.DisplayIndex,
            SubcodeDisplayIndex = selectedOption.SubcodeDisplayIndex
         };

         // Selecting index 0 raises both range handlers, which store the same first code again and
         // mark the options dirty.
         ComboBoxR1.SelectedIndex = 0;
         ComboBoxR2.SelectedIndex = 0;
      }

      /// <summary>
      /// Unlike the lookup click, this leaves ShowAllCodes and ShowSelectedCodes as they are; only
      /// the range and the empty-code flag are reset before the dialog opens.
      /// </summary>
      private void RadioButtonSelectedClick(object sender, RoutedEventArgs e)
      {
         ClearSelectedRange();
         CurrentOptions.IncludeEmptyCodes = false;
         RadioButtonSelected.IsChecked = true;

         ShowCodeSubcodeSelection();

      }

      /// <summary>
      /// Loads saved options into the control. TaxCodes should already be set, because AllCodes and
      /// the subcode ordering below read the combination lists and TaxCodes.
      /// </summary>
      public void SetReportOptions(TaxCodeReportOptions reportOptions)
      {

         // Runs before the options are stored, so that saved code-only entries with empty subcode
         // text carry the "No Subcode" label from the start.
         FillNosubcodes(reportOptions);
         CurrentOptions = reportOptions;
         // Options saved without a format take the list's default.
         if (CurrentOptions.ReportFormat == TaxCodeRptFormat.None)
            CurrentOptions.ReportFormat = (TaxCodeRptFormat)ComboBoxFormat.SelectedValue;
         // From here on the XAML bindings read and write this options object directly.
         DataContext = CurrentOptions;

         if (CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail || CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxSubcodeSummary)
         {
            CurrentOptions.AllCodes = _combinationsWithSubcodes;
         }
         else
         {
            CurrentOptions.AllCodes = _combinations;
         }

         // The copy is a new list that holds the same item objects as the saved selection. The
         // SubcodeDisplayIndex updates made below therefore show through both lists.
         _staticSelectedCodesSubcodes = new List<CodeSubcodeCombination>();
         if (CurrentOptions.SelectedCodeSubcodes != null)
         {
            foreach (CodeSubcodeCombination codeSubcode in CurrentOptions.SelectedCodeSubcodes)
            {
               _staticSelectedCodesSubcodes.Add(codeSubcode);
            }
         }

         // For subcode formats the live list is emptied and refilled in tax-code order below.
         // Entries that match no current code/subcode pair are dropped, and if TaxCodes is null
         // the list stays empty. Code formats keep the saved list unchanged.
         if (CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail || CurrentOptions.ReportFormat == TaxCodeRptFormat.TaxSubcodeSummary)
         {
            if (CurrentOptions.SelectedCodeSubcodes != null)
            {
               CurrentOptions.SelectedCodeSubcodes.Clear();
            }

         }

         // The switch only has cases for the two subcode formats, so for code formats this loop
         // does no work.
         if (TaxCodes != null)
         {
            foreach (TaxCode code in TaxCodes)
            {
               switch (CurrentOptions.ReportFormat)
               {
                  case TaxCodeRptFormat.TaxSubcodeSummary:
                  case TaxCodeRptFormat.TaxSubcodeAcctDetail:
                     #region Subcodes Fetched

                     List<CodeSubcodeCombination> fetchedSubcode = new List<CodeSubcodeCombination>();
                     // Each Tabbed or FormattedWithSubcodes load adds a TaxSubcode with key -1
                     // to a copy of the code's subcodes, so "no subcode" selections can be matched
                     // and ordered last while the shared TaxCodes stay unchanged. The index is one
                     // past the subcode count: with 3 subcodes it becomes 4.
                     int noSubcodeDI = code.Subcodes.Count + 1;
                     var subcodes = new List<TaxSubcode>(code.Subcodes);
                     subcodes.Add(new TaxSubcode
                     {
                        TaxCodeKey = code.TaxCodeKey,
                        TaxCodeSubcodeKey = -1,
                        DisplayIndex = noSubcodeDI
                     });
                     foreach (var subcode in subcodes)
                     {
                        // Matching uses both keys, and the key -1 finds the code-only "no subcode"
                        // entry. When the copy holds duplicates, only the first match is used.
                        // Example: a code with subcodes 5 (index 2) and 7 (index 1) and a saved
                        // selection (5, -1, 7) is rebuilt as 7, 5, -1, with -1 at index 3.
                        var scode = _staticSelectedCodesSubcodes.FirstOrDefault(selectedcodeSubcode => selectedcodeSubcode.CodeKey == code.TaxCodeKey && selectedcodeSubcode.SubcodeKey == subcode.TaxCodeSubcodeKey);
                        if (scode != null)
                        {
                           scode.SubcodeDisplayIndex = subcode.DisplayIndex;
                           fetchedSubcode.Add(scode);
                        }
                     }

                     // Sorting is per code, so the overall order is tax-code order first and
                     // subcode display order within each code.
                     fetchedSubcode = fetchedSubcode.AsQueryable().OrderBy(subcode => subcode.SubcodeDisplayIndex).ToList();

                     if (CurrentOptions.SelectedCodeSubcodes != null)
                     {
                        foreach (var codeSubcode in fetchedSubcode)
                        {
                           CurrentOptions.SelectedCodeSubcodes.Add(codeSubcode);
                        }
                     }

                     #endregion Subcodes Fetched

                     break;
               }
            }
         }

         // _codeFormat is recorded before the combo value is set. If that raises the format
         // handler, ResetSelections sees no change of family and keeps the loaded selection.
         _codeFormat = CurrentOptions.ReportFormat;

         if (CurrentOptions.ReportFormat != 0)
         {
            ComboBoxFormat.SelectedValue = CurrentOptions.ReportFormat;
         }
         SetSelectedCodeSubcodeText();

         // The range combos are restored only when the range mode is on and both ends have
         // non-zero keys. Each end is looked up by CodeKey, so a code that no longer exists leaves
         // its combo empty.
         if (CurrentOptions.SelectedCodeR1 != null && CurrentOptions.SelectedCodeR1.CodeKey != 0 && CurrentOptions.SelectedCodeR2 != null && CurrentOptions.SelectedCodeR2.CodeKey != 0 && CurrentOptions.ShowRange)
         {
            CodeSubcodeCombination itemSource1 = _combinations.FirstOrDefault(comb => comb.CodeKey == CurrentOptions.SelectedCodeR1.CodeKey);
            CodeSubcodeCombination itemSource2 = _combinations.FirstOrDefault(comb => comb.CodeKey == CurrentOptions.SelectedCodeR2.CodeKey);

            // Setting these items raises the range handlers. They clear the picked pairs, rebuild
            // SelectedCodeR1/R2 from the matched entries and mark the options dirty.
            ComboBoxR1.SelectedItem = itemSource1;
            ComboBoxR2.SelectedItem = itemSource2;
         }
      }



      private void BindReportFormat()
      {
         // Items expose Description for display and Format as the value, which handlers cast to
         // TaxCodeRptFormat. Index 1 is the default until SetReportOptions applies a saved format.
         ComboBoxFormat.ItemsSource = new TaxCodeRptFormatList().Pairs;
         ComboBoxFormat.DisplayMemberPath = "Description";
         ComboBoxFormat.SelectedValuePath = "Format";
         ComboBoxFormat.SelectedIndex = 1;
      }

      private void ComboBoxFormatSelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (!_loadedOptions)
         {
            return;
         }

         CurrentOptions.ReportFormat = (TaxCodeRptFormat)ComboBoxFormat.SelectedValue;
         // The subcode list is rebuilt when it is empty, and is then used as AllCodes for both
         // subcode formats.
         if ((TaxCodeRptFormat)ComboBoxFormat.SelectedValue == TaxCodeRptFormat.TaxSubcodeSummary || (TaxCodeRptFormat)ComboBoxFormat.SelectedValue == TaxCodeRptFormat.TaxSubcodeAcctDetail)
         {
            if (_combinationsWithSubcodes == null || _combinationsWithSubcodes != null && !_combinationsWithSubcodes.Any())
            {
               _combinationsWithSubcodes = GetCombinationCollection(TaxCodes, true);
            }

            CurrentOptions.AllCodes = _combinationsWithSubcodes;

         }
         else
         {

            CurrentOptions.AllCodes = _combinations;
         }
         // Selections are reset before the labels change, and only when ResetSelections detects a
         // change of format family.
         ResetSelections();

         SetOptionsFieldContent();
      }

      /// <summary>
      /// Choosing a start code switches to the range mode and drops any picked pairs. The start is
      /// stored as a code-only copy with SubcodeKey -1.
      /// </summary>
      private void ComboBoxR1_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (CurrentOptions != null)
         {
            CurrentOptions.ShowAllCodes = false;
            ClearSelectedCodes();
         }

         // The handler stops here when no format is selected, so the picked pairs are already
         // cleared but the range is not updated.
         if (ComboBoxFormat.SelectedValue == null)
         {
            return;
         }
         if (RadioButtonRange.IsChecked == false)
         {
            RadioButtonRange.IsChecked = true;
         }
         if (ComboBoxR1.SelectedIndex != -1 && ComboBoxR1.Items.Count > 0)
         {
            // The selected item is matched back into _combinations by CodeKey, and a fresh object
            // is stored, so the options never share an item with the combo's list.
            var itemSource = _combinations.FirstOrDefault(cb => cb.CodeKey == ((CodeSubcodeCombination)ComboBoxR1.SelectedItem).CodeKey);
            if (itemSource != null)
            {
               if (CurrentOptions != null)
               {
                  CurrentOptions.SelectedCodeR1 = new CodeSubcodeCombination
                  {
                     CodeKey = itemSource.CodeKey,
                     SubcodeKey = -1,
                     SubcodeText = "",
                     CodeText = itemSource.CodeText,
                     DisplayIndex = itemSource.DisplayIndex,
                     SubcodeDisplayIndex = itemSource.SubcodeDisplayIndex
                  };
               }
            }
         }
         // If the end combo is still empty, it is set to the first code so that the range always
         // has two ends. The step is skipped while ClearSelectedRange is nulling both combos.
         if (ComboBoxR2.SelectedIndex == -1)
         {
            if (!_clearingRange)
            {
               var itemSource = _combinations.FirstOrDefault();
               ComboBoxR2.SelectedItem = itemSource;
               if (itemSource != null)
               {
                  if (CurrentOptions != null)
                  {
                     CurrentOptions.SelectedCodeR2 = new CodeSubcodeCombination
                     {
                        CodeKey = itemSource.CodeKey,
                        SubcodeKey = -1,
                        SubcodeText = "",
                        CodeText = itemSource.CodeText,
                        DisplayIndex = itemSource.DisplayIndex,
                        SubcodeDisplayIndex = itemSource.SubcodeDisplayIndex
                     };
                  }
               }
            }
         }

         if (CurrentOptions != null)
         {
            CurrentOptions.IsDirty = true;
         }
      }

      /// <summary>
      /// Mirror of ComboBoxR1_SelectionChanged for the end code. When the start combo is empty, it
      /// is filled with the first code.
      /// </summary>
      private void ComboBoxR2_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (CurrentOptions != null)
         {
            CurrentOptions.ShowAllCodes = false;
            ClearSelectedCodes();
         }

         if (ComboBoxFormat.SelectedValue == null)
         {
            return;
         }
         if (RadioButtonRange.IsChecked == false)
         {
            RadioButtonRange.IsChecked = true;
         }
         if (ComboBoxR2.SelectedIndex != -1 && ComboBoxR2.Items.Count > 0)
         {
            var itemSource = _combinations.FirstOrDefault(cb => cb.CodeKey == ((CodeSubcodeCombination)ComboBoxR2.SelectedItem).CodeKey);
            if (itemSource != null)
            {
               if (CurrentOptions != null)
               {
                  CurrentOptions.SelectedCodeR2 = new CodeSubcodeCombination
                  {
                     CodeKey = itemSource.CodeKey,
                     SubcodeKey = -1,
                     SubcodeText = "",
                     CodeText = itemSource.CodeText,
                     DisplayIndex = itemSource.DisplayIndex,
                     SubcodeDisplayIndex = itemSource.SubcodeDisplayIndex
                  };
               }
            }
         }
         if (ComboBoxR1.SelectedIndex == -1)
         {
            if (!_clearingRange)
            {
               var itemSource = _combinations.FirstOrDefault();
               ComboBoxR1.SelectedItem = itemSource;
               if (itemSource != null)
               {
                  if (CurrentOptions != null)
                  {
                     CurrentOptions.SelectedCodeR1 = new CodeSubcodeCombination
                     {
                        CodeKey = itemSource.CodeKey,
                        SubcodeKey = -1,
                        SubcodeText = "",
                        CodeText = itemSource.CodeText,
                        DisplayIndex = itemSource.DisplayIndex,
                        SubcodeDisplayIndex = itemSource.SubcodeDisplayIndex
                     };
                  }
               }
            }
         }

         if (CurrentOptions != null)
         {
            CurrentOptions.IsDirty = true;
         }
      }

      /// <summary>
      /// Compares the newly chosen format with _codeFormat. When the selection moves between the
      /// code-level pair and the subcode-level pair while Range is not checked, the pairs and range
      /// are cleared and All is checked. Example: moving from TaxSubcodeSummary to TaxCodeSummary
      /// with Selected checked returns to All.
      /// </summary>
      private void ResetSelections()
      {
         if (((TaxCodeRptFormat)ComboBoxFormat.SelectedValue == TaxCodeRptFormat.TaxCodeAcctDetail || (TaxCodeRptFormat)ComboBoxFormat.SelectedValue == TaxCodeRptFormat.TaxCodeSummary))
         {
            if (_codeFormat == TaxCodeRptFormat.TaxSubcodeAcctDetail || _codeFormat == TaxCodeRptFormat.TaxSubcodeSummary)
            {
               if (RadioButtonRange.IsChecked == false)
               {
                  ClearSelectedCodes();
                  ClearSelectedRange();
                  RadioButtonSelected.IsChecked = false;
                  RadioButtonRange.IsChecked = false;
                  RadioButtonAll.IsChecked = true;
               }
            }
         }
         else if (((TaxCodeRptFormat)ComboBoxFormat.SelectedValue == TaxCodeRptFormat.TaxSubcodeAcctDetail || (TaxCodeRptFormat)ComboBoxFormat.SelectedValue == TaxCodeRptFormat.TaxSubcodeSummary) && (_codeFormat == TaxCodeRptFormat.TaxCodeAcctDetail || _codeFormat == TaxCodeRptFormat.TaxCodeSummary) && RadioButtonRange.IsChecked == false)
         {
            ClearSelectedCodes();
            ClearSelectedRange();
            RadioButtonSelected.IsChecked = false;
            RadioButtonRange.IsChecked = false;
            RadioButtonAll.IsChecked = true;
         }
         // The new format is recorded on every call, even when nothing was reset.
         _codeFormat = (TaxCodeRptFormat)ComboBoxFormat.SelectedValue;
      }

      private void SetOptionsFieldContent()
      {

         // Summary formats collapse the journal-entry detail row to height 0 and word the options
         // in terms of codes. Detail formats show that row at height 30 and word them in terms of
         // accounts.
         switch ((TaxCodeRptFormat)ComboBoxFormat.SelectedValue)
         {
            case TaxCodeRptFormat.TaxCodeSummary:
            case TaxCodeRptFormat.TaxSubcodeSummary:
               CheckIncludeJournalEntryDetail.Visibility = Visibility.Collapsed;
               CheckJeDetailGridRow.Height = new GridLength(0);
               CheckIncludeCodeswithZeroBal.Content = "Include codes with zero balances";
               RadioButtonCodesActivity.Content = "Codes with Activity";
               RadioButtonAllCodes.Content = "All codes";

               break;

            case TaxCodeRptFormat.TaxCodeAcctDetail:
            case TaxCodeRptFormat.TaxSubcodeAcctDetail:
               CheckIncludeJournalEntryDetail.Visibility = Visibility.Visible;
               CheckJeDetailGridRow.Height = new GridLength(30);
               CheckIncludeCodeswithZeroBal.Content = "Include accounts with zero balances";
               RadioButtonCodesActivity.Content = "Accounts with Activity";
               RadioButtonAllCodes.Content = "All accounts";
               break;
         }

         // Only a divisional engagement makes the division checkboxes visible and opens their row
         // to height 30. Every other structure, or a null binder, only collapses the row height to
         // 0.
         if (CurrentBinder != null && CurrentBinder.EngagementStructure == EngagementStructureType.Divisional)
         {
            CheckGroupByDivision.Visibility = Visibility.Visible;
            ChkBoxDivisionIncludeMultiSheets.Visibility = Visibility.Visible;
            ChkBoxDivisionIncludeMultiSheetsGridRow.Height = new GridLength(30);
         }
         else if (CurrentBinder != null && CurrentBinder.EngagementStructure == EngagementStructureType.FundGroup)
         {
            ChkBoxDivisionIncludeMultiSheetsGridRow.Height = new GridLength(0);
         }
         else
         {
            ChkBoxDivisionIncludeMultiSheetsGridRow.Height = new GridLength(0);
         }
         

      }

      /// <summary>
      /// Drops the selected-codes mode: flag, lookup text, live list and the private copy. Later
      /// dialog Cancels then find nothing to restore.
      /// </summary>
      private void ClearSelectedCodes()
      {
         CurrentOptions.ShowSelectedCodes = false;

         CodeSubcodelookupControl.Text = string.Empty;
         if (CurrentOptions.SelectedCodeSubcodes != null)
         {
            CurrentOptions.SelectedCodeSubcodes.Clear();
         }
         _staticSelectedCodesSubcodes.Clear();
      }

      /// <summary>
      /// The guard is raised only while both combos are nulled, so the range handlers do not refill
      /// the other combo with the first code. ShowRange and the ends are reset afterwards.
      /// </summary>
      private void ClearSelectedRange()
      {
         _clearingRange = true;
         ComboBoxR1.SelectedItem = null;
         ComboBoxR2.SelectedItem = null;
         _clearingRange = false;

         CurrentOptions.ShowRange = false;
         // Fresh empty combinations are stored instead of null. Other methods treat a zero CodeKey
         // as "no range end".
         CurrentOptions.SelectedCodeR1 = new CodeSubcodeCombination();
         CurrentOptions.SelectedCodeR2 = new CodeSubcodeCombination();
      }

      /// <summary>
      /// Builds one flat, ordered list of combinations. DisplayIndex counts tax codes from 0 in
      /// input order and is shared by a code's subcode rows. Example with populateSubcodes: code A
      /// (subcodes s2 index 2, s1 index 1) and code B (none) give A/s1, A/s2, A/No Subcode at 0 and
      /// B/No Subcode at 1.
      /// </summary>
      private ObservableCollection<CodeSubcodeCombination> GetCombinationCollection(List<TaxCode> taxCodes, bool populateSubcodes = false)
      {
         ObservableCollection<CodeSubcodeCombination> allCombinations = new ObservableCollection<CodeSubcodeCombination>();

         // An empty input list returns a new empty collection.
         if (taxCodes.Count == 0)
         {
            return allCombinations;
         }

         int displayIndex = 0;
         foreach (TaxCode code in taxCodes)
         {
            CodeSubcodeCombination combination = new CodeSubcodeCombination
            {
               CodeKey = code.TaxCodeKey,
               CodeDescription = GetTaxCodeDescription(code),
               CodeText = code.Code,
               SubcodeKey = -1,
               SubcodeDescription = " ",
               SubcodeText = " ",
               DisplayIndex = displayIndex,
            };
            // Subcode rows come before their code's own row and are sorted by subcode display
            // index. The code-only row is relabelled "No Subcode" and added last.
            if (populateSubcodes)
            {
               foreach (CodeSubcodeCombination subcode in code.Subcodes.Select(subcode => new CodeSubcodeCombination
               {
                  CodeKey = code.TaxCodeKey,
                  CodeDescription = GetTaxCodeDescription(code),
                  CodeText = code.Code,
                  SubcodeKey = subcode.TaxCodeSubcodeKey,
                  SubcodeDescription = subcode.Description,
                  SubcodeText = subcode.Code,
                  SubcodeDisplayIndex = subcode.DisplayIndex,
                  DisplayIndex = displayIndex
               }).ToList().AsQueryable().OrderBy(subcode => subcode.SubcodeDisplayIndex).ToList())
               {
                  allCombinations.Add(subcode);
               }
               combination.SubcodeText = NoSubcodeString;
            }
            allCombinations.Add(combination);
            displayIndex++;
         }
         return allCombinations;
      }

      /// <summary>
      /// With neither a schedule nor a line set, the plain description is returned. A schedule with
      /// an empty line still gives a prefix such as "A, L -".
      /// </summary>
      private static string GetTaxCodeDescription(TaxCode code)
      {
         if (string.IsNullOrEmpty(code.Schedule) && string.IsNullOrEmpty(code.Line))
         {
            return code.Description;
         }
         string startString;
         if (string.IsNullOrEmpty(code.Schedule))
         {
            startString = string.Format("L{0} -", code.Line);
         }
         else
         {
            startString = string.Format("{0}, L{1} -", code.Schedule, code.Line);
         }


         // The prefix is added only when the description lacks it. For Schedule "A" and Line "3"
         // the result is "A, L3 - text"; with no schedule it is "L3 - text".
         return !code.Description.Contains(startString) ? string.Format("{0} {1}", startString, code.Description) : code.Description;
      }

      /// <summary>
      /// The dialog receives the current binder, options, data provider and format, and is shown
      /// modally. Nothing happens when no format is selected.
      /// </summary>
      private void ShowCodeSubcodeSelection()
      {
         if (ComboBoxFormat.SelectedValue == null)
         {
            return;
         }
         var format = (TaxCodeRptFormat)ComboBoxFormat.SelectedValue;

         TaxCodeSubCodesDialog taxCodeSubCodesDialog = new TaxCodeSubCodesDialog(CurrentBinder, CurrentOptions, DataProvider, format);
         taxCodeSubCodesDialog.ShowDialog();

         // Only OK and Cancel results are applied; any other result leaves the options as they
         // were.
         if (taxCodeSubCodesDialog.DialogResult == System.Windows.Forms.DialogResult.OK || taxCodeSubCodesDialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
         {
            TaxCodeSubCodesDialog_Closed(taxCodeSubCodesDialog);
         }
      }

      /// <summary>
      /// Only code-only entries (SubcodeKey -1) with a real code key and subcode text exactly equal
      /// to string.Empty are relabelled. Null or " " text is left for SetSelectedCodeSubcodeText to
      /// show as "No Subcode".
      /// </summary>
      private static void FillNosubcodes(TaxCodeReportOptions reportOptions)
      {
         if (reportOptions != null && reportOptions.SelectedCodeSubcodes != null)
         {
            foreach (CodeSubcodeCombination codeSubcodeCombination in reportOptions.SelectedCodeSubcodes)
            {
               if (codeSubcodeCombination.CodeKey != -1 && codeSubcodeCombination.SubcodeKey == -1 && codeSubcodeCombination.SubcodeText == string.Empty)
               {
                  codeSubcodeCombination.SubcodeText = NoSubcodeString;
               }
            }
         }
      }
   }
}

/*
 * Lets the user choose a grouping schedule, a report format and which codes a report covers: all
 * codes, a set of code/subcode pairs picked in a dialog, or a span between the codes in ComboBoxR1
 * and ComboBoxR2. Every choice is written straight into the GrpSchedReportOptions object passed to
 * SetReportOptions, which also becomes the DataContext. SetReportOptions rebuilds saved selections
 * only from codes already assigned to GroupingScheduleCodes, so that property should be set first.
 * Changing the schedule clears all code choices and raises LoadCodes so new codes can be supplied.
 * The schedule and format handlers do nothing until OptionsGridLoaded sets _loadedOptions. Fund
 * grouping options are shown and restored for fund-group engagements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;
using GarneBex.Services.TrialBalance;
using Application = System.Windows.Application;
using ComboBox = System.Windows.Controls.ComboBox;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using UserControl = System.Windows.Controls.UserControl;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for AccountGroupingControl.xaml
    /// </summary>
    public partial class AccountGroupingControl : UserControl
    {
        #region Properties
        /// <summary>
        /// Set only in OptionsGridLoaded. Until then the schedule and format handlers return at
        /// once, so selections made during setup do not touch the options. One example is
        /// BindReportFormat setting index 1 in the constructor.
        /// </summary>
        private bool _loadedOptions;
        /// <summary>
        /// Copy of the last confirmed dialog selection. The dialog's Cancel path puts it back into
        /// CurrentOptions. SetReportOptions fills it from the saved selections, a confirmed dialog
        /// refills it, and ClearSelectedCodes empties it.
        /// </summary>
        private List<GroupingCodeSubcode> _staticSelectedCodesSubcodes;
        /// <summary>
        /// Format in effect before the latest format change. ResetSelections compares the new
        /// format with it to tell whether the switch crossed between code formats and subcode
        /// formats, and then updates it.
        /// </summary>
        private GrpSchedRptFormat _codeFormat;
        /// <summary>
        /// True only while ClearSelectedRange empties both range boxes. This stops the R1 and R2
        /// handlers from refilling the other box with the first code halfway through the clear.
        /// </summary>
        private bool _clearingRange;
        /// <summary>
        /// Label for a code taken without a subcode. GetCombinationCollection uses it for the extra
        /// entry after each code's subcodes, and FillNosubcodes writes it into saved entries whose
        /// subcode text is empty.
        /// </summary>
        private const string NoSubcodeString = "No Subcode";

        /// <summary>
        /// Gets or sets the data provider object.
        /// </summary>
        public OfficeDataProvider DataProvider { get; set; }

        /// <summary>
        /// Gets or sets the selected group schedule.
        /// </summary>
        public GroupingSchedule SelectedGrpSchedule { get; set; }

        /// <summary>
        /// List of all accounts and Subcodes
        /// </summary>
        private ObservableCollection<CodeSubcodeCombination> _combinationsWithSubcodes = new ObservableCollection<CodeSubcodeCombination>();
        /// <summary>
        /// One entry per code with SubcodeKey -1. Both range boxes list it, and range lookups
        /// always search it, whatever the format.
        /// </summary>
        private ObservableCollection<CodeSubcodeCombination> _combinations = new ObservableCollection<CodeSubcodeCombination>();
        private ObservableCollection<CodeSubcodeCombination> _combinations2 = new ObservableCollection<CodeSubcodeCombination>();

        /// <summary>
        /// Current reporting options
        /// </summary>
        public GrpSchedReportOptions CurrentOptions { get; set; }

        /// <summary>
        /// Current engagement binder
        /// </summary>
        public EngagementBinder CurrentBinder { get; set; }

        /// <summary>
        /// List of grouping schedules
        /// </summary>
        private List<GroupingSchedule> _groupingSchedule;
        /// <summary>
        /// Assigning a different list rebinds the schedule picker. The picker shows Description and
        /// uses GroupingScheduleKey as SelectedValue, which other methods cast to int. Assigning
        /// the same reference again does nothing.
        /// </summary>
        public List<GroupingSchedule> GroupingSchedule
        {
            get => _groupingSchedule;
            set
            {
                if (_groupingSchedule != value)
                {
                    _groupingSchedule = value;
                    ComboBoxAccountGrouping.DisplayMemberPath = "Description";
                    ComboBoxAccountGrouping.SelectedValuePath = "GroupingScheduleKey";
                    ComboBoxAccountGrouping.ItemsSource = _groupingSchedule;
                }
            }
        }

        /// <summary>
        /// All codes and their subcodes for a grouping schedule
        /// </summary>
        private List<GroupingCode> _groupingScheduleCodes;
        /// <summary>
        /// Assigning a different list rebuilds both combination lists and rebinds both range boxes
        /// to the code-only list. A list changed in place and assigned again is the same reference,
        /// so nothing is rebuilt.
        /// </summary>
        public List<GroupingCode> GroupingScheduleCodes
        {
            get => _groupingScheduleCodes;
            set
            {
                if (_groupingScheduleCodes != value)
                {
                    _groupingScheduleCodes = value;
                    // Example: code A with subcodes a1 and a2, plus code B with none, gives A/a1,
                    // A/a2, A/No Subcode and B/No Subcode here. The next line gives just A and B.
                    _combinationsWithSubcodes = GetCombinationCollection(GroupingScheduleCodes, true);
                    _combinations = GetCombinationCollection(_groupingScheduleCodes);
                    ComboBoxR1.DisplayMemberPath = "CodeText";
                    ComboBoxR1.SelectedValuePath = "CodeKey";
                    ComboBoxR2.DisplayMemberPath = "CodeText";
                    ComboBoxR2.SelectedValuePath = "CodeKey";
                    ComboBoxR1.ItemsSource = _combinations;
                    ComboBoxR2.ItemsSource = _combinations;
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Event caused by change of selected Grouping Schedule
        /// </summary>
        public event EventHandler LoadCodes;
        #endregion

        #region Constructor
        public AccountGroupingControl()
        {
            InitializeComponent();
            // Wire SelectionChanged handler for the Format ComboBox defined in XAML
            ComboBoxFormat.SelectionChanged += ComboBoxFormatSelectionChanged;
            // The schedule handler is attached in OptionsGridLoaded, so schedule selections made
            // before the grid loads reach no handler.
            ComboBoxAccountGrouping.SelectionChanged -= ComboBoxAccountGrouping_SelectionChanged;
            CheckIncludeGroupBy.Unchecked += CheckIncludeGroupBy_Unchecked;
            CheckIncludeGroupBy.Checked += CheckIncludeGroupBy_Checked;
            RadioButtonFundCombined.Click += RadioButtonFundCombined_Click;
            // The selection made here comes before _loadedOptions is set, so the format handler
            // returns without writing to CurrentOptions, which is still null at this point.
            BindReportFormat();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Clicking the lookup box switches to Selected mode. It turns off all-codes and empty-code
        /// display, drops any range and opens the picker dialog.
        /// </summary>
        private void CodeSubcodelookupControl_Click(object sender, RoutedEventArgs e)
        {
            CurrentOptions.ShowAllCodes = false;
            CurrentOptions.IncludeEmptyCodes = false;
            ClearSelectedRange();
            RadioButtonSelected.IsChecked = true;
            ShowCodeSubcodeSelection();
        }

        /// <summary>
        /// Merges the dialog's outcome into CurrentOptions. Cancel restores the last confirmed set,
        /// or falls back to All when there is none. OK with nothing picked also falls back to All.
        /// Otherwise each pick is copied into the options and into _staticSelectedCodesSubcodes,
        /// and the options are marked dirty.
        /// </summary>
        private void AccountGroupingCodeSubCodesDialog_Closed(object sender)
        {
            var subCodesDialog = sender as AccountGroupingCodeSubCodesDialog;
            if (subCodesDialog == null)
            {
                return;
            }
            // The options list is emptied before any branch, so each branch rebuilds it from
            // scratch.
            if (CurrentOptions.SelectedCodeSubcodes == null)
            {
                CurrentOptions.SelectedCodeSubcodes = new List<GroupingCodeSubcode>();
            }
            else
            {
                CurrentOptions.SelectedCodeSubcodes.Clear();
            }
            if (subCodesDialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                subCodesDialog.SelectedCodeSubcodes = null;

                // check if there are past selection, grp schd selected options
                if (_staticSelectedCodesSubcodes != null && _staticSelectedCodesSubcodes.Count > 0)
                {
                    // The stored objects themselves go back into the options list; no new
                    // instances are made on this path.
                    foreach (var codeSubcode in _staticSelectedCodesSubcodes)
                    {
                        CurrentOptions.SelectedCodeSubcodes.Add(codeSubcode);
                    }
                }
                // no past selection is available, then reset back to default.
                else
                {
                    // ResetToDefault also empties _staticSelectedCodesSubcodes through
                    // ClearSelectedCodes.
                    ResetToDefault();
                }
                return;
            }
            if (subCodesDialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // An OK with an empty or null selection is handled like choosing All.
                if (subCodesDialog.SelectedCodeSubcodes == null || subCodesDialog.SelectedCodeSubcodes.Count == 0)
                {
                    ResetToDefault();
                    return;
                }
            }
            if (_staticSelectedCodesSubcodes == null)
            {
                _staticSelectedCodesSubcodes = new List<GroupingCodeSubcode>();
            }
            else
            {
                _staticSelectedCodesSubcodes.Clear();
            }
            foreach (var codeSubcode in subCodesDialog.SelectedCodeSubcodes)
            {
                // Each list gets its own instance, so a later change to an entry in one list does
                // not show in the other. The schedule key cast needs a selected schedule;
                // ShowCodeSubcodeSelection opens the dialog only when one is selected.
                CurrentOptions.SelectedCodeSubcodes.Add(new GroupingCodeSubcode
                {
                    CodeKey = codeSubcode.CodeKey,
                    CodeText = codeSubcode.CodeText,
                    SubcodeKey = codeSubcode.SubcodeKey,
                    SubcodeText = codeSubcode.SubcodeText,
                    GroupingScheduleDbKey = (int)ComboBoxAccountGrouping.SelectedValue
                });
                _staticSelectedCodesSubcodes.Add(new GroupingCodeSubcode
                {
                    CodeKey = codeSubcode.CodeKey,
                    CodeText = codeSubcode.CodeText,
                    SubcodeKey = codeSubcode.SubcodeKey,
                    SubcodeText = codeSubcode.SubcodeText,
                    GroupingScheduleDbKey = (int)ComboBoxAccountGrouping.SelectedValue
                });
            }
            // Refreshes the lookup box text from the rebuilt list and flags the options as
            // changed.
            SetSelectedCodeSubcodeText();
            CurrentOptions.IsDirty = true;
        }

        /// <summary>
        /// Builds the lookup box text from the selected codes; entries with empty CodeText are
        /// skipped. Example in a subcode format: (100, A) and (200, blank) become "100, A;200, No
        /// Subcode". In a code format the same entries give "100;200". Reading the format requires
        /// the format picker to have a value.
        /// </summary>
        private void SetSelectedCodeSubcodeText()
        {
            if (CurrentOptions.SelectedCodeSubcodes == null) return;
            var codeText = new StringBuilder();
            var selectedreportFormat = (GrpSchedRptFormat)ComboBoxFormat.SelectedValue;

            foreach (var codeSubcode in CurrentOptions.SelectedCodeSubcodes)
            {
                if (!string.IsNullOrEmpty(codeSubcode.CodeText))
                {
                    if (selectedreportFormat == GrpSchedRptFormat.SubcodeSummary ||
                        selectedreportFormat == GrpSchedRptFormat.SubcodeAcctDetail)
                    {
                        // A blank or single-space subcode shows as NoSubcodeString. The single
                        // space is the subcode text GetCombinationCollection gives code-only
                        // entries.
                        codeText.Append(string.Format("{0}, {1};", codeSubcode.CodeText, (string.IsNullOrEmpty(codeSubcode.SubcodeText) || codeSubcode.SubcodeText == " ") ? NoSubcodeString : codeSubcode.SubcodeText));
                    }
                    else
                    {
                        codeText.Append(codeSubcode.CodeText + ";");
                    }
                }
            }
            // Trim removes the trailing separator left by the last entry, as well as any leading
            // one.
            CodeSubcodelookupControl.Text = codeText.ToString().Trim(';');
        }

        /// <summary>
        /// Turns grouping codes into picker entries; a null input gives an empty collection. Each
        /// code yields one entry with SubcodeKey -1 and SubcodeDisplayIndex -1. When
        /// populateSubcodes is true, the code's subcode entries are added before that entry, and
        /// its text becomes NoSubcodeString. Subcodes must be enumerable for every code when
        /// populateSubcodes is true.
        /// </summary>
        private ObservableCollection<CodeSubcodeCombination> GetCombinationCollection(IEnumerable<GroupingCode> gsCodes,
            bool populateSubcodes = false)
        {
            var combinations = new ObservableCollection<CodeSubcodeCombination>();
            if (gsCodes == null)
            {
                return combinations;
            }
            foreach (var item in gsCodes)
            {
                var combination = new CodeSubcodeCombination
                {
                    CodeKey = item.GroupingCodeKey,
                    CodeDescription = item.Description,
                    CodeText = item.Code,
                    SubcodeKey = -1,
                    SubcodeDescription = " ",
                    SubcodeText = " ",
                    DisplayIndex = item.DisplayIndex,
                    SubcodeDisplayIndex = -1
                };

                if (populateSubcodes)
                {
                    foreach (var sc in item.Subcodes)
                    {
                        // Subcode entries carry the parent code's key, text and DisplayIndex, so
                        // they group under their code.
                        var codeSubSoce = new CodeSubcodeCombination
                        {
                            CodeKey = item.GroupingCodeKey,
                            CodeDescription = item.Description,
                            CodeText = item.Code,
                            SubcodeKey = sc.GroupingSubcodeKey,
                            SubcodeDescription = sc.Description,
                            SubcodeText = sc.Code,
                            DisplayIndex = item.DisplayIndex,
                            SubcodeDisplayIndex = sc.DisplayIndex
                        };
                        combinations.Add(codeSubSoce);
                    }

                    // Add empty subcode at the end
                    combination.SubcodeText = NoSubcodeString;
                }
                combinations.Add(combination);
            }

            return combinations;
        }

        /// <summary>
        /// The All option clears both the picked codes and the range.
        /// </summary>
        private void RadioButtonAllClick(object sender, RoutedEventArgs e)
        {
            ResetToDefault();
        }

        /// <summary>
        /// Using Radio Button 'All'
        /// </summary>
        private void ResetToDefault()
        {
            // Codes are cleared before the range, and then All is checked.
            ClearSelectedCodes();
            ClearSelectedRange();
            RadioButtonAll.IsChecked = true;
        }

        /// <summary>
        /// Switches to range mode. It drops picked codes, turns on ShowRange and offers the list
        /// that matches the format family. When either bound is missing or has key 0, both bounds
        /// start at the first code.
        /// </summary>
        private void RadioButtonRange_Click(object sender, RoutedEventArgs e)
        {
            ClearSelectedCodes();
            CurrentOptions.ShowAllCodes = false;
            CurrentOptions.IncludeEmptyCodes = false;
            CurrentOptions.ShowRange = true;

            // Code formats get the code-only list; SubcodeSummary and SubcodeAcctDetail get the
            // list with subcodes.
            if (CurrentOptions.ReportFormat != GrpSchedRptFormat.SubcodeSummary &&
                CurrentOptions.ReportFormat != GrpSchedRptFormat.SubcodeAcctDetail)
            {
                CurrentOptions.AllCodes = _combinations;
            }
            else
            {
                CurrentOptions.AllCodes = _combinationsWithSubcodes;
            }
            
            if (CurrentOptions.SelectedCodeR1 == null || CurrentOptions.SelectedCodeR2 == null || (CurrentOptions.SelectedCodeR2.CodeKey == 0 || CurrentOptions.SelectedCodeR1.CodeKey == 0))
            {
                // The default comes from the code-only list even in subcode formats, so the
                // default range is code-level.
                var from = _combinations.FirstOrDefault();
                if (from != null)
                {
                    CurrentOptions.SelectedCodeR1 = new GroupingCodeSubcode
                    {
                        CodeKey = from.CodeKey,
                        SubcodeKey = from.SubcodeKey,
                        SubcodeText = from.SubcodeText,
                        CodeText = from.CodeText,
                        DisplayIndex = from.DisplayIndex,
                        SubcodeDisplayIndex = from.SubcodeDisplayIndex
                    };
                    CurrentOptions.SelectedCodeR2 = new GroupingCodeSubcode
                    {
                        CodeKey = from.CodeKey,
                        SubcodeKey = from.SubcodeKey,
                        SubcodeText = from.SubcodeText,
                        CodeText = from.CodeText,
                        DisplayIndex = from.DisplayIndex,
                        SubcodeDisplayIndex = from.SubcodeDisplayIndex
                    };
                    // If either index actually changes, the box's SelectionChanged handler runs.
                    // That handler rebuilds the bound with SubcodeKey -1 and an empty SubcodeText,
                    // provided a schedule and a format are selected.
                    ComboBoxR1.SelectedIndex = 0;
                    ComboBoxR2.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// A new schedule stores its AccountGroupingIndex and key in the options. Since the old
        /// codes no longer apply, all code and range choices are cleared and LoadCodes is raised so
        /// the host can load the new schedule's codes.
        /// </summary>
        private void ComboBoxAccountGrouping_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_loadedOptions)
            {
                return;
            }
            // The options are updated only when a real item is selected. The clear and the event
            // still run on a deselect.
            if (ComboBoxAccountGrouping.SelectedIndex != -1 && ComboBoxAccountGrouping.Items.Count > 0 && (ComboBoxAccountGrouping.SelectedItem != null))
            {
                CurrentOptions.GrpSchedAcctIndex = ((GroupingSchedule)ComboBoxAccountGrouping.SelectedItem).AccountGroupingIndex;
                // The schedule picked is the one whose codes LoadCodes loads and the report uses.
                CurrentOptions.GrpSchedDbKey = (int)ComboBoxAccountGrouping.SelectedValue;
            }
            ClearCheckBoxAndCode();
            RaiseLoadCodesEvent();
        }

        private void RaiseLoadCodesEvent()
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var loadCodesHandler = LoadCodes;
            if (loadCodesHandler != null)
            {
                loadCodesHandler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Any R1 change, including one made by code, turns off all-codes, drops picked codes and
        /// checks the Range option. It returns before recording anything when the schedule or
        /// format is unset. R1 is stored by CodeKey with SubcodeKey -1, so ranges stay code-level
        /// in subcode formats too. If R2 is empty, it is set to the first code.
        /// </summary>
        private void ComboBoxR1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentOptions != null)
            {
                CurrentOptions.ShowAllCodes = false;
                ClearSelectedCodes();
            }

            if (ComboBoxAccountGrouping.SelectedValue == null || ComboBoxFormat.SelectedValue == null || ComboBoxAccountGrouping.SelectedItem == null)
            {
                return;
            }

            if (RadioButtonRange.IsChecked == false)
            {
                RadioButtonRange.IsChecked = true;
            }
            if (ComboBoxR1.SelectedIndex != -1 && ComboBoxR1.Items.Count > 0)
            {
                CodeSubcodeCombination fromSelectedCodeSubcode = null;
                // The entry is looked up again in _combinations by CodeKey. When the box is bound
                // to _combinations this is the same entry, so setting it back changes nothing.
                fromSelectedCodeSubcode = _combinations.FirstOrDefault(cb => cb.CodeKey == ((CodeSubcodeCombination)ComboBoxR1.SelectedItem).CodeKey);
                ComboBoxR1.SelectedItem = fromSelectedCodeSubcode;
                if (fromSelectedCodeSubcode != null && CurrentOptions != null)
                {
                    CurrentOptions.SelectedCodeR1 = new GroupingCodeSubcode
                    {
                        CodeKey = fromSelectedCodeSubcode.CodeKey,
                        SubcodeKey = -1,
                        SubcodeText = "",
                        CodeText = fromSelectedCodeSubcode.CodeText,
                        DisplayIndex = fromSelectedCodeSubcode.DisplayIndex,
                        SubcodeDisplayIndex = fromSelectedCodeSubcode.SubcodeDisplayIndex
                    };
                }
            }

            // Example: ClearSelectedRange sets R1 to -1 first, so this handler runs while R2 is
            // still set. It then sets R2 to -1, and that handler sees R1 empty. Without the
            // _clearingRange check, it would put the first code back into R1.
            if (ComboBoxR2.SelectedIndex == -1 && !_clearingRange)
            {
                var from = _combinations.FirstOrDefault();
                // Selecting R2 here runs the R2 handler. That handler finds R1 set and only
                // records R2.
                ComboBoxR2.SelectedItem = from;
                if (from != null && CurrentOptions != null)
                {
                    CurrentOptions.SelectedCodeR2 = new GroupingCodeSubcode
                    {
                        CodeKey = from.CodeKey,
                        SubcodeKey = -1,
                        SubcodeText = "",
                        CodeText = from.CodeText,
                        DisplayIndex = from.DisplayIndex,
                        SubcodeDisplayIndex = from.SubcodeDisplayIndex
                    };
                }
            }
            if (CurrentOptions != null)
            {
                CurrentOptions.IsDirty = true;
            }            
        }

        /// <summary>
        /// Mirror of the R1 handler. It records R2 as a code-level bound and fills an empty R1 with
        /// the first code.
        /// </summary>
        private void ComboBoxR2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentOptions != null)
            {
                CurrentOptions.ShowAllCodes = false;
                ClearSelectedCodes();
            }

            if (ComboBoxAccountGrouping.SelectedValue == null || ComboBoxFormat.SelectedValue == null || ComboBoxAccountGrouping.SelectedItem == null)
            {
                return;
            }

            if (RadioButtonRange.IsChecked == false)
            {
                RadioButtonRange.IsChecked = true;
            }
            if (ComboBoxR2.SelectedIndex != -1 && ComboBoxR2.Items.Count > 0)
            {
                CodeSubcodeCombination toSelectedCodeSubcode = null;
                toSelectedCodeSubcode = _combinations.FirstOrDefault(cb => cb.CodeKey == ((CodeSubcodeCombination)ComboBoxR2.SelectedItem).CodeKey);
                ComboBoxR2.SelectedItem = toSelectedCodeSubcode;

                if (toSelectedCodeSubcode != null && CurrentOptions != null)
                {
                    CurrentOptions.SelectedCodeR2 = new GroupingCodeSubcode
                    {
                        CodeKey = toSelectedCodeSubcode.CodeKey,
                        SubcodeKey = -1,
                        SubcodeText = "",
                        CodeText = toSelectedCodeSubcode.CodeText,
                        DisplayIndex = toSelectedCodeSubcode.DisplayIndex,
                        SubcodeDisplayIndex = toSelectedCodeSubcode.SubcodeDisplayIndex
                    };
                }
            }

            // Outside a clear, an empty R1 is filled with the first code, so a range is never left
            // with just one end.
            if (ComboBoxR1.SelectedIndex == -1 && !_clearingRange)
            {
                var from = _combinations.FirstOrDefault();
                ComboBoxR1.SelectedItem = from;
                if (from != null && CurrentOptions != null)
                {
                    CurrentOptions.SelectedCodeR1 = new GroupingCodeSubcode
                    {
                        CodeKey = from.CodeKey,
                        SubcodeKey = -1,
                        SubcodeText = "",
                        CodeText = from.CodeText,
                        DisplayIndex = from.DisplayIndex,
                        SubcodeDisplayIndex = from.SubcodeDisplayIndex
                    };
                }
            }
            if (CurrentOptions != null)
            {
                CurrentOptions.IsDirty = true;
            }
        }

        /// <summary>
        /// Selected mode drops the range and opens the dialog. Unlike clicking the lookup box, this
        /// path does not change ShowAllCodes.
        /// </summary>
        private void RadioButtonSelectedClick(object sender, RoutedEventArgs e)
        {
            ClearSelectedRange();
            RadioButtonAll.IsChecked = false;
            CurrentOptions.IncludeEmptyCodes = false;
            RadioButtonSelected.IsChecked = true;
            ShowCodeSubcodeSelection();

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Loads saved options into the control. The options become the DataContext and get the
        /// code list that matches their format. Saved selections are kept in
        /// _staticSelectedCodesSubcodes, and the options list is rebuilt in the current schedule's
        /// code order. Then the saved schedule, format and range are put back into the pickers.
        /// Entries whose codes are not in GroupingScheduleCodes are dropped from the options list.
        /// </summary>
        public void SetReportOptions(GrpSchedReportOptions reportOptions)
        {
            // Runs before anything reads the selections, so entries without a subcode show the
            // label.
            FillNosubcodes(reportOptions);
            CurrentOptions = reportOptions;
            DataContext = CurrentOptions;

            if (CurrentOptions.ReportFormat == GrpSchedRptFormat.SubcodeSummary ||
                CurrentOptions.ReportFormat == GrpSchedRptFormat.SubcodeAcctDetail)
            {
                CurrentOptions.AllCodes = _combinationsWithSubcodes;
            }
            else
            {
                CurrentOptions.AllCodes = _combinations;
            }

            // The backup holds the same objects as the saved list. Clearing the saved list next
            // leaves the backup intact.
            _staticSelectedCodesSubcodes = new List<GroupingCodeSubcode>();

            if (CurrentOptions.SelectedCodeSubcodes != null)
            {
                foreach (var codeSubcode in CurrentOptions.SelectedCodeSubcodes)
                {
                    _staticSelectedCodesSubcodes.Add(codeSubcode);
                }
            }

            if (CurrentOptions.SelectedCodeSubcodes != null) CurrentOptions.SelectedCodeSubcodes.Clear();

            if (GroupingScheduleCodes != null)
            {
                foreach (GroupingCode code in GroupingScheduleCodes)
                {
                    GroupingCodeSubcode codeSubcode = null;
                    // Formats other than the four code and subcode formats add nothing for the
                    // code.
                    switch (CurrentOptions.ReportFormat)
                    {
                        case GrpSchedRptFormat.CodeSummary:
                        case GrpSchedRptFormat.CodeAcctDetail:
                            // Code formats take only the first saved entry for each code.
                            codeSubcode = _staticSelectedCodesSubcodes.FirstOrDefault(codeSubcode2 => codeSubcode2.CodeKey == code.GroupingCodeKey);
                            break;
                        case GrpSchedRptFormat.SubcodeSummary:
                        case GrpSchedRptFormat.SubcodeAcctDetail:
                            List<GroupingCodeSubcode> orderedCodeSubcodecollection = new List<GroupingCodeSubcode>();
                            // Example: a code with two subcodes gives the extra no-subcode entry
                            // DisplayIndex 3.
                            int dicode = code.Subcodes.Count + 1; //set an index that is far from any others
                            var subcodes = new List<GroupingSubcode>(code.Subcodes);
                            // The synthetic entry with subcode key -1 matches a saved code-only
                            // pick, so that pick survives the rebuild.
                            subcodes.Add(new GroupingSubcode()
                            {
                                GroupingCodeKey = code.GroupingCodeKey,
                                GroupingSubcodeKey = -1,
                                DisplayIndex = dicode
                            });
                            foreach (var subcode in subcodes)
                            {
                                codeSubcode = _staticSelectedCodesSubcodes.FirstOrDefault(codeSubcode2 => codeSubcode2.CodeKey == code.GroupingCodeKey && codeSubcode2.SubcodeKey == subcode.GroupingSubcodeKey);

                                if (codeSubcode != null)
                                {
                                    // The saved entry's DisplayIndex is replaced by its subcode's
                                    // index. The entry is shared with the backup list, so the
                                    // backup sees the change.
                                    codeSubcode.DisplayIndex = subcode.DisplayIndex;
                                    orderedCodeSubcodecollection.Add(codeSubcode);
                                }
                            }
                            // Sorting by subcode DisplayIndex puts the picks for each code in
                            // subcode order, with the code-only pick after its real subcodes.
                            orderedCodeSubcodecollection = orderedCodeSubcodecollection.AsQueryable().OrderBy(c => c.DisplayIndex).ToList();
                            if (CurrentOptions.SelectedCodeSubcodes != null)
                            {
                                foreach (GroupingCodeSubcode OrderedCodeSubcode in orderedCodeSubcodecollection)
                                {
                                    CurrentOptions.SelectedCodeSubcodes.Add(OrderedCodeSubcode);
                                }
                            }
                            break;
                        default: break;
                    }
                    // Code formats add the matched entry once, after giving it the code's
                    // DisplayIndex.
                    if (codeSubcode != null && !(CurrentOptions.ReportFormat == GrpSchedRptFormat.SubcodeSummary ||
                                                 CurrentOptions.ReportFormat == GrpSchedRptFormat.SubcodeAcctDetail))
                    {
                        codeSubcode.DisplayIndex = code.DisplayIndex;
                        if (CurrentOptions.SelectedCodeSubcodes != null)
                        {
                            CurrentOptions.SelectedCodeSubcodes.Add(codeSubcode);
                            CurrentOptions.SelectedCodeSubcodes.OrderBy(sc => sc.DisplayIndex);
                        }

                    }
                }
            }
            
            // Text is refreshed from the rebuilt list before the pickers change.
            SetSelectedCodeSubcodeText();

            // If no schedule is selected yet, the saved one is chosen. When the saved schedule key
            // is not in the list, the first one is, and code and range choices are cleared instead
            // of restored.
            if (ComboBoxAccountGrouping.SelectedIndex == -1 && ComboBoxAccountGrouping.Items.Count > 0)
            {
                // If OptionsGridLoaded has already run, this selection fires the schedule handler.
                // That handler clears the choices and raises LoadCodes.
                ComboBoxAccountGrouping.SelectedIndex = 0;
                if (GroupingSchedule.FirstOrDefault(x => x.GroupingScheduleKey == CurrentOptions.GrpSchedDbKey) == null)
                {
                    // The first schedule stands in for a missing one, with its codes and the
                    // default format.
                    CurrentOptions.GrpSchedDbKey = (int)ComboBoxAccountGrouping.SelectedValue;
                    // A saved format of None takes the picker's current format, which is
                    // BindReportFormat's default unless the picker has been changed.
                    if (CurrentOptions.ReportFormat == GrpSchedRptFormat.None)
                        CurrentOptions.ReportFormat = (GrpSchedRptFormat)ComboBoxFormat.SelectedValue;
                    ClearCheckBoxAndCode();
                    RaiseLoadCodesEvent();
                    return;
                }

                // The saved schedule is shown, since the picker lists the shown schedule's codes.
                ComboBoxAccountGrouping.SelectedValue = CurrentOptions.GrpSchedDbKey;
                // A saved format of None leaves the format picker as it is.
                if (CurrentOptions.ReportFormat != GrpSchedRptFormat.None)
                {
                    ComboBoxFormat.SelectedValue = CurrentOptions.ReportFormat;
                }
                SetSelectedCodeSubcodeText();
            }
            else
            {
                // When a schedule is already selected, or no schedules are listed, the codes and
                // range restored above are cleared and All is checked.
                ClearCheckBoxAndCode();
            }

            // The range is restored only when both bounds have nonzero keys and ShowRange is set.
            // Each box is selected by a CodeKey lookup in the code-only list.
            if (CurrentOptions.SelectedCodeR1 != null && CurrentOptions.SelectedCodeR1.CodeKey != 0 &&
                CurrentOptions.SelectedCodeR2 != null && CurrentOptions.SelectedCodeR2.CodeKey != 0 && CurrentOptions.ShowRange &&
            CurrentOptions.SelectedCodeR1 != null && CurrentOptions.SelectedCodeR1.CodeKey != 0 &&
                CurrentOptions.SelectedCodeR2 != null && CurrentOptions.SelectedCodeR2.CodeKey != 0 && CurrentOptions.ShowRange)
            {
                var cbx = _combinations.FirstOrDefault(comb => comb.CodeKey == CurrentOptions.SelectedCodeR1.CodeKey);
                var cby = _combinations.FirstOrDefault(comb => comb.CodeKey == CurrentOptions.SelectedCodeR2.CodeKey);
                // These selections run the R1 and R2 handlers, which check the Range option and
                // clear picked codes.
                ComboBoxR1.SelectedItem = cbx;
                ComboBoxR2.SelectedItem = cby;
            }

            // Records the loaded format, so the first later format change can be compared with it.
            _codeFormat = CurrentOptions.ReportFormat;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fills the format picker: Description is shown and Format is the value. Index 1 is the
        /// default selection.
        /// </summary>
        private void BindReportFormat()
        {
            ComboBoxFormat.ItemsSource = new GrpSchedRptFormatList().Pairs;
            ComboBoxFormat.DisplayMemberPath = "Description";
            ComboBoxFormat.SelectedValuePath = "Format";
            ComboBoxFormat.SelectedIndex = 1;
        }

        /// <summary>
        /// After load, a format change writes the new format into the options and offers the
        /// matching code list. Selections are then reset if needed, and the labels and rows are
        /// laid out for the format.
        /// </summary>
        private void ComboBoxFormatSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_loadedOptions)
            {
                return;
            }
            if (CurrentOptions != null)
            {
                CurrentOptions.ReportFormat = (GrpSchedRptFormat)ComboBoxFormat.SelectedValue;
                if ((GrpSchedRptFormat)ComboBoxFormat.SelectedValue == GrpSchedRptFormat.SubcodeAcctDetail ||
                    (GrpSchedRptFormat)ComboBoxFormat.SelectedValue == GrpSchedRptFormat.SubcodeSummary)
                {
                    
                    // The subcode list is rebuilt only when it is empty, for example if codes
                    // arrived after an empty build.
                    if (_combinationsWithSubcodes == null || (_combinationsWithSubcodes != null && !_combinationsWithSubcodes.Any()))
                    {
                        _combinationsWithSubcodes = GetCombinationCollection(GroupingScheduleCodes, true);
                    }

                    CurrentOptions.AllCodes = _combinationsWithSubcodes;
                }
                else
                {
                    CurrentOptions.AllCodes = _combinations;
                }
            }
            // ResetSelections must run before _codeFormat would be out of date. It compares
            // against the previous format and then stores the new one.
            ResetSelections();
            SetOptionsFieldContent();
        }

        /// <summary>
        /// Crossing between code formats and subcode formats drops picked codes and any range and
        /// checks All, because picks hold code-only entries in one family and code/subcode pairs in
        /// the other. This does not happen while Range is checked, since ranges are code-level in
        /// both families. Example: CodeSummary to SubcodeSummary with Selected checked gives All.
        /// CodeSummary to CodeAcctDetail keeps the picks.
        /// </summary>
        private void ResetSelections()
        {
            if ((GrpSchedRptFormat)ComboBoxFormat.SelectedValue == GrpSchedRptFormat.CodeSummary ||
                (GrpSchedRptFormat)ComboBoxFormat.SelectedValue == GrpSchedRptFormat.CodeAcctDetail)
            {
                if (_codeFormat == GrpSchedRptFormat.SubcodeAcctDetail || _codeFormat == GrpSchedRptFormat.SubcodeSummary)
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
            else if ((GrpSchedRptFormat)ComboBoxFormat.SelectedValue == GrpSchedRptFormat.SubcodeAcctDetail ||
                     (GrpSchedRptFormat)ComboBoxFormat.SelectedValue == GrpSchedRptFormat.SubcodeSummary)
            {
                if (_codeFormat == GrpSchedRptFormat.CodeSummary || _codeFormat == GrpSchedRptFormat.CodeAcctDetail)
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
            // Saved so the next format change is compared with this one.
            _codeFormat = (GrpSchedRptFormat)ComboBoxFormat.SelectedValue;
        }

        /// <summary>
        /// Summary formats hide the journal entry option by collapsing its row, and label the
        /// choices in terms of codes. Detail formats show it in a 30-high row and label the choices
        /// in terms of accounts. Divisional engagements show the division rows, and fund-group
        /// engagements show the fund grid at height 90. Nothing in this method hides those rows
        /// again.
        /// </summary>
        private void SetOptionsFieldContent()
        {
            switch ((GrpSchedRptFormat)ComboBoxFormat.SelectedValue)
            {
                case GrpSchedRptFormat.CodeSummary:
                case GrpSchedRptFormat.SubcodeSummary:
                    CheckIncludeJournalEntryDetail.Visibility = Visibility.Collapsed;
                    CheckJeDetailGridRow.Height = new GridLength(0);
                    CheckIncludeCodeswithZeroBal.Content = "Include codes with zero balances";
                    RadioButtonCodesActivity.Content = "Codes with Activity";
                    RadioButtonAllCodes.Content = "All codes";
                    break;
                case GrpSchedRptFormat.CodeAcctDetail:
                case GrpSchedRptFormat.SubcodeAcctDetail:
                    CheckIncludeJournalEntryDetail.Visibility = Visibility.Visible;
                    CheckJeDetailGridRow.Height = new GridLength(30);
                    CheckIncludeCodeswithZeroBal.Content = "Include accounts with zero balances";
                    RadioButtonCodesActivity.Content = "Accounts with Activity";
                    RadioButtonAllCodes.Content = "All accounts";
                    break;
            }

            if (CurrentBinder != null &&
                CurrentBinder.EngagementStructure == EngagementStructureType.Divisional)
            {
                CheckGroupByDivision.Visibility = Visibility.Visible; 
                CheckGoupByDivisionRow.Height = new GridLength(30);
                ChkBoxDivisionIncludeMultiSheets.Visibility = Visibility.Visible;
                ChkBoxDivisionIncludeMultiSheetsGridRow.Height = new GridLength(30);
            }
            else if (CurrentBinder != null &&
                     CurrentBinder.EngagementStructure == EngagementStructureType.FundGroup)
            {
                GridGroupByFund.Visibility = Visibility.Visible;
                CheckGoupByFundRow.Height = new GridLength(90);
            }
        }

        /// <summary>
        /// Drops the dialog selection everywhere: the flag, the lookup box text, the options list
        /// and the backup copy.
        /// </summary>
        private void ClearSelectedCodes()
        {
            CurrentOptions.ShowSelectedCodes = false;
            CodeSubcodelookupControl.Text = string.Empty;
            if (CurrentOptions.SelectedCodeSubcodes != null) CurrentOptions.SelectedCodeSubcodes.Clear();
            _staticSelectedCodesSubcodes.Clear();
        }

        /// <summary>
        /// While both boxes are emptied, the flag stops the R1 and R2 handlers from auto-filling
        /// the other box. The bounds are then set to empty objects rather than null. The range
        /// checks treat a missing bound or key 0 as unset.
        /// </summary>
        private void ClearSelectedRange()
        {
            _clearingRange = true;
            ComboBoxR1.SelectedIndex = -1;
            ComboBoxR2.SelectedIndex = -1;
            _clearingRange = false;
            CurrentOptions.ShowRange = false;
            CurrentOptions.SelectedCodeR1 = new GroupingCodeSubcode();
            CurrentOptions.SelectedCodeR2 = new GroupingCodeSubcode();
        }

        /// <summary>
        /// Opens the picker dialog modally, passing the options, the data provider, the selected
        /// schedule's key (held in grpCount), its description and the format. It does nothing
        /// unless a schedule and a format are selected. Only OK and Cancel results are merged; any
        /// other result leaves CurrentOptions as it is.
        /// </summary>
        private void ShowCodeSubcodeSelection()
        {
            if (ComboBoxAccountGrouping.SelectedValue == null || ComboBoxFormat.SelectedValue == null || ComboBoxAccountGrouping.SelectedItem == null)
            {
                return;
            }

            var grpCount = (int)ComboBoxAccountGrouping.SelectedValue;
            var gGrpSchedRptFormat = (GrpSchedRptFormat)ComboBoxFormat.SelectedValue;
            var groupingSchedule = ((GroupingSchedule)ComboBoxAccountGrouping.SelectedItem).Description;
            var dialog = new AccountGroupingCodeSubCodesDialog(CurrentOptions, DataProvider, grpCount, groupingSchedule, gGrpSchedRptFormat);
            dialog.ShowDialog();
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK || dialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                AccountGroupingCodeSubCodesDialog_Closed(dialog);
            }
        }

        /// <summary>
        /// Full reset used on schedule changes: codes and range are cleared, and only the All
        /// option stays checked.
        /// </summary>
        private void ClearCheckBoxAndCode()
        {
            ClearSelectedCodes();
            ClearSelectedRange();
            RadioButtonAll.IsChecked = true;
            RadioButtonSelected.IsChecked = false;
            RadioButtonRange.IsChecked = false;
        }

        /// <summary>
        /// A saved pick with no subcode (SubcodeKey -1, empty text, CodeKey other than -1) gets the
        /// no-subcode label, so it displays and matches like dialog picks. Null options or a null
        /// list are ignored.
        /// </summary>
        private static void FillNosubcodes(GrpSchedReportOptions reportOptions)
        {
            if (reportOptions != null && reportOptions.SelectedCodeSubcodes != null)
            {
                foreach (var item in reportOptions.SelectedCodeSubcodes.Where(item => item.CodeKey != -1 && item.SubcodeKey == -1 && item.SubcodeText == string.Empty))
                {
                    item.SubcodeText = NoSubcodeString;
                }
            }
        }

        /// <summary>
        /// Restores saved fund grouping, but only for a fund-group binder with a fund grouping. A
        /// saved combined grouping checks Combined, disables the multi-sheet option and the fund
        /// set lookup, and stops there. Otherwise the grouping's sets are collected when there are
        /// any.
        /// </summary>
        private void SetSavedFundSets()
        {
            ObservableCollection<FundGroupSet> savedFundSets = null;
            if (DataProvider != null && DataProvider.TargetBinderInfo != null &&
                DataProvider.TargetBinderInfo.EngagementStructure ==
                EngagementStructureType.FundGroup &&
                DataProvider.TargetBinderInfo.FundGroupGrouping != null)
            {
                if (CurrentOptions.IncludeGroupByFund && CurrentOptions.GroupByFund)
                {
                    CheckIncludeGroupBy.IsChecked = true;
                    RadioButtonFundCombined.IsChecked = true;
                    RadioButtonFundMultiSheet.IsChecked = false;
                    RadioButtonFundMultiSheet.IsEnabled = false;
                    FundSetsLookupControl.IsEnabled = false;
                    return;
                }

                var grouping = DataProvider.TargetBinderInfo.FundGroupGrouping;
                if (grouping.Sets != null && grouping.Sets.Count > 0)
                {
                    savedFundSets = grouping.Sets;
                }
            }

            if (savedFundSets != null && !savedFundSets.Any() && string.IsNullOrEmpty(CurrentOptions.GroupByFundSheetsSelectedString))
            {
                return;
            }

            // For a saved multi-sheet grouping, the chosen sets are resolved from the saved string
            // against the saved sets. When sets and a display name come back, Multi-sheet is
            // checked and the fund grid is made non-interactive and half transparent.
            if (CurrentOptions.IncludeGroupByFund && CurrentOptions.GroupByFundIncludeSheets)
            {
                var fundSets = FundValidationService.GetSelectedfFundGroupSets(CurrentOptions.GroupByFundSheetsSelectedString, savedFundSets);
                CurrentOptions.SelectedFundSet = fundSets;
                CurrentOptions.FundSetDisplayName = FundValidationService.GetFundSetViewDisplayName(
                    CurrentOptions.GroupByFundSheetsSelectedString, fundSets);
                if (fundSets.Any() && !string.IsNullOrEmpty(CurrentOptions.FundSetDisplayName))
                {
                    CheckIncludeGroupBy.IsChecked = true;
                    RadioButtonFundCombined.IsChecked = false;
                    RadioButtonFundMultiSheet.IsChecked = true;
                    GridGroupByFund.IsHitTestVisible = false;
                    GridGroupByFund.Opacity = 0.5;
                    FundSetsLookupControl.Text = CurrentOptions.FundSetDisplayName;
                }
            }
        }

        /// <summary>
        /// Unchecking fund grouping clears every fund grouping option, including the saved sheet
        /// selection string.
        /// </summary>
        private void CheckIncludeGroupBy_Unchecked(object sender, RoutedEventArgs e)
        {
            CurrentOptions.IncludeGroupByFund = false;
            CurrentOptions.GroupByFund = false;
            CurrentOptions.GroupByFundIncludeSheets = false;
            CurrentOptions.GroupByFundSheetsSelectedString = string.Empty;
            CheckIncludeGroupBy.IsChecked = false;
            RadioButtonFundCombined.IsChecked = false;
            RadioButtonFundMultiSheet.IsChecked = false;
        }

        private void RadioButtonFundCombined_Click(object sender, RoutedEventArgs e)
        {
            ResetToGroupByCombined();
        }

        /// <summary>
        /// Sets fund grouping to combined: grouping is on, sheets are off and the sheet selection
        /// string is cleared.
        /// </summary>
        private void ResetToGroupByCombined()
        {
            CurrentOptions.IncludeGroupByFund = true;
            CurrentOptions.GroupByFund = true;
            CurrentOptions.GroupByFundIncludeSheets = false;
            CurrentOptions.GroupByFundSheetsSelectedString = string.Empty;
            CheckIncludeGroupBy.IsChecked = true;
            RadioButtonFundCombined.IsChecked = true;
            RadioButtonFundMultiSheet.IsChecked = false;
        }

        /// <summary>
        /// Checking fund grouping disables the multi-sheet option and the fund set lookup.
        /// </summary>
        private void CheckIncludeGroupBy_Checked(object sender, RoutedEventArgs e)
        {
            RadioButtonFundMultiSheet.IsEnabled = false;
            FundSetsLookupControl.IsEnabled = false;
        }
        #endregion

        /// <summary>
        /// Layout and fund restore run before _loadedOptions turns on, so their selections do not
        /// run the schedule or format handlers. The schedule handler is removed before it is added,
        /// so a second Loaded event does not attach it twice.
        /// </summary>
        private void OptionsGridLoaded(object sender, RoutedEventArgs e)
        {
            SetOptionsFieldContent();
            SetSavedFundSets();
            _loadedOptions = true;
            ComboBoxAccountGrouping.SelectionChanged -= ComboBoxAccountGrouping_SelectionChanged;
            ComboBoxAccountGrouping.SelectionChanged += ComboBoxAccountGrouping_SelectionChanged;
        }
    }
}

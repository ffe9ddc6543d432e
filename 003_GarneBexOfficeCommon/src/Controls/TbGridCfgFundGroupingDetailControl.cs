/*
 * Edits the fund filter of a trial balance grid column: all funds, or a chosen set of fund
 * code/subcodes, fund types or fund categories. UpdateControls loads the pick lists once, then
 * restores the saved choice from ConfigDetail.SavedSelectedFundItems and binds ConfigDetail as the
 * DataContext. The radio buttons and lookup boxes switch the filter mode and open a selection
 * dialog, whose Closed handler commits or discards the choice. Two lists carry the selection:
 * SelectedCodeSubcodes is the working list handed to the dialogs, and _staticSelectedCodesSubcodes
 * is the committed copy. UpdateConfigDetail turns that committed copy back into saved items and a
 * display name.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.InputBoxes;
using GarneBex.Services.TrialBalance;
using GarneBex.Translations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for TbGridCfgFundGroupingDetailControl.xaml
    /// </summary>
    public partial class TbGridCfgFundGroupingDetailControl : GridViewDetailControlBase
    {
        /// <summary>
        /// Committed selection, kept apart from the working SelectedCodeSubcodes list. It is
        /// restored into the working list when a dialog is cancelled, and it is the source
        /// UpdateConfigDetail saves from. It stays null until a saved selection is restored or a
        /// dialog choice is confirmed.
        /// </summary>
        private List<FundSelected> _staticSelectedCodesSubcodes;
        /// <summary>
        /// Set after the first UpdateControls call has built the pick lists. Later calls reuse
        /// those lists, so a change to FundGroupGrouping or ShowSub after that point is not picked
        /// up.
        /// </summary>
        private bool _isFundGroupingLoaded = false;

        /// <summary>
        /// Only when true does SetSavedSelectedFunds restore anything or disable radio buttons.
        /// UpdateControls also copies it to ConfigDetail.IsFundGroup.
        /// </summary>
        public bool IsFundGroup { get; set; }
        /// <summary>
        /// Lets the saved selection be restored even when the column type is not AccountNumber.
        /// </summary>
        public bool IsFundReport { get; set; }
        public FundGroupGrouping FundGroupGrouping { get; set; }
        public List<FundGroupCode> FundGroupCodes { get; set; }
        public bool ShowSub { get; set; }
        public List<FundCodeSubcodeCombination> AllFundCodeSubcodeCombinations { get; set; }
        public List<FundCodeSubcodeCombination> AllFundCategoryTypeCombinations { get; set; }
        public List<FundCodeSubcodeCombination> AllFundCategoryCombinations { get; set; }
        /// <summary>
        /// Working selection passed to every dialog. The dialog Closed handler clears it in place
        /// and then refills it.
        /// </summary>
        public List<FundSelected> SelectedCodeSubcodes { get; set; }

        public TbGridCfgFundGroupingDetailControl()
        {
            InitializeComponent();
        }

        #region EventHandler

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void RadioButtonAll_Click(object sender, RoutedEventArgs e)
        {
            ResetToDefault();
        }

        private void RadioButtonFundCodeSubcodeSelected_Click(object sender, RoutedEventArgs e)
        {
            // The flag is tested before SetSelectedFundCodeSubcodeControl sets it, so the previous
            // selection is cleared only when the user switches into this mode from another one.
            // Re-clicking the current mode keeps the existing picks for the dialog.
            if (!ConfigDetail.ShowSelectedFundCodeSubCode)
            {
                ClearSelectedFunds();
                HandleDataChange();
            }

            SetSelectedFundCodeSubcodeControl();
            OpenCodeSubcodeSelectionDialog();
        }

        private void FundGroupingCodeSubcodeLookupControl_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the radio button, clicking the lookup box never clears the current selection,
            // so the dialog opens with the existing picks.
            SetSelectedFundCodeSubcodeControl();
            OpenCodeSubcodeSelectionDialog();
        }

        private void RadioButtonFundTypeSelected_Click(object sender, RoutedEventArgs e)
        {
            // Same rule as the code/subcode radio button: the old selection is cleared only when
            // switching in from another mode.
            if (!ConfigDetail.ShowSelectedFundType)
            {
                ClearSelectedFunds();
                HandleDataChange();
            }

            SetSelectedFundTypeControl();
            OpenTypeSelectionDialog();
        }

        private void FundGroupingTypeLookupControl_Click(object sender, RoutedEventArgs e)
        {
            SetSelectedFundTypeControl();
            OpenTypeSelectionDialog();
        }

        private void RadioButtonFundCategorySelected_Click(object sender, RoutedEventArgs e)
        {
            // Same rule as the code/subcode radio button: the old selection is cleared only when
            // switching in from another mode.
            if (!ConfigDetail.ShowSelectedFundCategory)
            {
                ClearSelectedFunds();
                HandleDataChange();
            }

            SetSelectedFundCategoryControl();
            OpenCategorySelectionDialog();
        }

        private void FundCategoryLookupControl_Click(object sender, RoutedEventArgs e)
        {
            SetSelectedFundCategoryControl();
            OpenCategorySelectionDialog();
        }

        #endregion

        /// <summary>
        /// The Set… methods each set exactly one Show… flag and the matching FundFilterType, check
        /// that radio button and blank the other lookup boxes. This one blanks all three.
        /// </summary>
        private void SetAllFundControl()
        {
            ConfigDetail.ShowSelectedFundCodeSubCode = false;
            ConfigDetail.ShowSelectedFundType = false;
            ConfigDetail.ShowSelectedFundCategory = false;
            ConfigDetail.ShowAllFunds = true;
            ConfigDetail.FundFilterType = FundFilterType.None;

            RadioButtonAll.IsChecked = true;
            FundCategoryLookupControl.Text = string.Empty;
            FundGroupingTypeLookupControl.Text = string.Empty;
            FundGroupingCodeSubcodeLookupControl.Text = string.Empty;
        }

        /// <summary>
        /// The category box keeps its text; only the type and code/subcode boxes are blanked.
        /// </summary>
        private void SetSelectedFundCategoryControl()
        {
            ConfigDetail.ShowAllFunds = false;
            ConfigDetail.ShowSelectedFundCategory = true;
            ConfigDetail.ShowSelectedFundType = false;
            ConfigDetail.ShowSelectedFundCodeSubCode = false;
            ConfigDetail.FundFilterType = FundFilterType.FundCategory;

            RadioButtonFundCategorySelected.IsChecked = true;
            FundGroupingTypeLookupControl.Text = string.Empty;
            FundGroupingCodeSubcodeLookupControl.Text = string.Empty;
        }

        private void SetSelectedFundTypeControl()
        {
            ConfigDetail.ShowAllFunds = false;
            ConfigDetail.ShowSelectedFundCategory = false;
            ConfigDetail.ShowSelectedFundType = true;
            ConfigDetail.ShowSelectedFundCodeSubCode = false;
            ConfigDetail.FundFilterType = FundFilterType.FundType;

            RadioButtonFundTypeSelected.IsChecked = true;
            FundCategoryLookupControl.Text = string.Empty;
            FundGroupingCodeSubcodeLookupControl.Text = string.Empty;
        }

        private void SetSelectedFundCodeSubcodeControl()
        {
            ConfigDetail.ShowAllFunds = false;
            ConfigDetail.ShowSelectedFundCategory = false;
            ConfigDetail.ShowSelectedFundType = false;
            ConfigDetail.ShowSelectedFundCodeSubCode = true;
            ConfigDetail.FundFilterType = FundFilterType.FundCodeSubcode;

            RadioButtonFundCodeSubcodeSelected.IsChecked = true;
            FundCategoryLookupControl.Text = string.Empty;
            FundGroupingTypeLookupControl.Text = string.Empty;
        }

        /// <summary>
        /// Clearing comes first and HandleDataChange last, so the change is reported only once the
        /// config is already back to all funds.
        /// </summary>
        private void ResetToDefault()
        {
            ClearSelectedFunds();
            SetAllFundControl();
            HandleDataChange();
        }

        /// <summary>
        /// Rebuilds the selection from the saved item string for whichever filter type was stored.
        /// Each branch first clears IsSelected on that mode's full combination list, gets the saved
        /// picks from FundValidationService, and keeps a separate copy as the committed list. The
        /// Show… flags switch only when there is at least one pick and a non-empty display name. If
        /// the saved type is none of the three, all funds is shown.
        /// </summary>
        private void SetSavedSelectedFunds()
        {
            if (!IsFundGroup)
            {
                return;
            }

            // A mode whose pick list is empty or null has its radio button disabled, because it
            // has nothing to choose from.
            if (AllFundCategoryCombinations == null || !AllFundCategoryCombinations.Any())
            {
                RadioButtonFundCategorySelected.IsEnabled = false;
            }

            if (AllFundCategoryTypeCombinations == null || !AllFundCategoryTypeCombinations.Any())
            {
                RadioButtonFundTypeSelected.IsEnabled = false;
            }

            if (AllFundCodeSubcodeCombinations == null || !AllFundCodeSubcodeCombinations.Any())
            {
                RadioButtonFundCodeSubcodeSelected.IsEnabled = false;
            }

            // Restoring happens only for AccountNumber columns or for fund reports. Any other
            // column keeps its flags and lookup text as they are.
            if (ConfigDetail.ColumnType == TbFieldType.AccountNumber || IsFundReport) //reports
            {
                if (ConfigDetail.FundFilterType == FundFilterType.FundCodeSubcode)
                {
                    AllFundCodeSubcodeCombinations
                    .ForEach(x => x.IsSelected = false);

                    SelectedCodeSubcodes = FundValidationService.GetSelectedFundCodeSubCodes(ConfigDetail.SavedSelectedFundItems, FundGroupCodes, ShowSub);

                    var codeSubcodes = this.SelectedCodeSubcodes;
                    // A new list is made so that clearing the working list later does not also
                    // wipe the committed copy.
                    this._staticSelectedCodesSubcodes = new List<FundSelected>(codeSubcodes);

                    ConfigDetail.SelectedFundCodeSubcodes = codeSubcodes;
                    ConfigDetail.DisplayNameFundItems = FundValidationService.GetDisplayNameSelectedCodeSubCode(codeSubcodes, ShowSub);

                    // Example: if the saved items match no fund code, the list is empty, so the
                    // Show… flags stay as they were but the lookup text is still set, to the empty
                    // display name.
                    if (this._staticSelectedCodesSubcodes.Any()
                        && !string.IsNullOrEmpty(ConfigDetail.DisplayNameFundItems)
                        && ConfigDetail.DisplayNameFundItems != "")
                    {
                        ConfigDetail.ShowAllFunds = false;
                        ConfigDetail.ShowSelectedFundCategory = false;
                        ConfigDetail.ShowSelectedFundType = false;
                        ConfigDetail.ShowSelectedFundCodeSubCode = true;
                    }

                    FundGroupingCodeSubcodeLookupControl.Text = ConfigDetail.DisplayNameFundItems;
                    return;
                }

                if (ConfigDetail.FundFilterType == FundFilterType.FundType)
                {
                    //Selected element reset to false
                    AllFundCategoryTypeCombinations
                        .ForEach(x => x.IsSelected = false);

                    this.SelectedCodeSubcodes = FundValidationService.GetSelectedFundTypes(ConfigDetail.SavedSelectedFundItems, FundGroupGrouping);

                    var codeSubcodes = this.SelectedCodeSubcodes;
                    this._staticSelectedCodesSubcodes = new List<FundSelected>(codeSubcodes);

                    ConfigDetail.SelectedFundCodeSubcodes = codeSubcodes;
                    ConfigDetail.DisplayNameFundItems = FundValidationService.GetDisplayNameSelectedType(codeSubcodes);

                    if (this._staticSelectedCodesSubcodes.Any()
                        && !string.IsNullOrEmpty(ConfigDetail.DisplayNameFundItems)
                        && ConfigDetail.DisplayNameFundItems != "")
                    {
                        ConfigDetail.ShowAllFunds = false;
                        ConfigDetail.ShowSelectedFundCategory = false;
                        ConfigDetail.ShowSelectedFundType = true;
                        ConfigDetail.ShowSelectedFundCodeSubCode = false;
                    }

                    FundGroupingTypeLookupControl.Text = ConfigDetail.DisplayNameFundItems;
                    return;
                }

                if (ConfigDetail.FundFilterType == FundFilterType.FundCategory)
                {
                    //Selected element reset to false
                    AllFundCategoryCombinations
                        .ForEach(x => x.IsSelected = false);


                    this.SelectedCodeSubcodes = FundValidationService.GetSelectedFundCategories(ConfigDetail.SavedSelectedFundItems, FundGroupGrouping);

                    var codeSubcodes = this.SelectedCodeSubcodes;
                    this._staticSelectedCodesSubcodes = new List<FundSelected>(codeSubcodes);

                    ConfigDetail.SelectedFundCodeSubcodes = codeSubcodes;
                    ConfigDetail.DisplayNameFundItems = FundValidationService.GetDisplayNameSelectedCategoy(codeSubcodes);

                    if (this._staticSelectedCodesSubcodes.Any()
                        && !string.IsNullOrEmpty(ConfigDetail.DisplayNameFundItems)
                         && ConfigDetail.DisplayNameFundItems != "")
                    {
                        ConfigDetail.ShowAllFunds = false;
                        ConfigDetail.ShowSelectedFundCategory = true;
                        ConfigDetail.ShowSelectedFundType = false;
                        ConfigDetail.ShowSelectedFundCodeSubCode = false;
                    }

                    FundCategoryLookupControl.Text = ConfigDetail.DisplayNameFundItems;
                    return;
                }

                // Reached when the saved filter type is none of the three modes.
                ConfigDetail.ShowAllFunds = true;
                ConfigDetail.ShowSelectedFundCategory = false;
                ConfigDetail.ShowSelectedFundType = false;
                ConfigDetail.ShowSelectedFundCodeSubCode = false;

                FundGroupingCodeSubcodeLookupControl.Text = string.Empty;
                FundGroupingTypeLookupControl.Text = string.Empty;
                FundCategoryLookupControl.Text = string.Empty;
            }
        }

        /// <summary>
        /// Only the code/subcode lookup box is blanked here; the Set… methods that callers run next
        /// blank the other boxes. Both lists are cleared in place rather than replaced.
        /// </summary>
        private void ClearSelectedFunds()
        {
            FundGroupingCodeSubcodeLookupControl.Text = string.Empty;

            if (ConfigDetail.SelectedFundCodeSubcodes != null)
                ConfigDetail.SelectedFundCodeSubcodes.Clear();

            if (this._staticSelectedCodesSubcodes != null)
                this._staticSelectedCodesSubcodes.Clear();
        }

        public override void UpdateConfigDetail()
        {
            // Null means no selection has been restored or confirmed since the control loaded, so
            // the saved items are left untouched.
            if (this._staticSelectedCodesSubcodes == null)
            {
                return;
            }

            var codeSubcodes = this._staticSelectedCodesSubcodes;

            ConfigDetail.SavedSelectedFundItems = FundValidationService.GetSavedCodeSubCode(codeSubcodes);

            // The display name is rebuilt with the formatter for the current mode. With no filter
            // type set, SavedSelectedFundItems is still written but DisplayNameFundItems keeps its
            // old value.
            if (ConfigDetail.FundFilterType == FundFilterType.FundCodeSubcode)
            {
                ConfigDetail.DisplayNameFundItems = FundValidationService.GetDisplayNameSelectedCodeSubCode(codeSubcodes, ShowSub);
                return;
            }

            if (ConfigDetail.FundFilterType == FundFilterType.FundType)
            {
                ConfigDetail.DisplayNameFundItems = FundValidationService.GetDisplayNameSelectedType(codeSubcodes);
                return;
            }

            if (ConfigDetail.FundFilterType == FundFilterType.FundCategory)
            {
                ConfigDetail.DisplayNameFundItems = FundValidationService.GetDisplayNameSelectedCategoy(codeSubcodes);
            }
        }

        public override void UpdateControls()
        {
            if (ConfigDetail == null)
            {
                return;
            }

            // Populating is raised while the controls are filled and lowered only after the
            // restore and the DataContext change.
            Populating = true;

            if (!this._isFundGroupingLoaded)
            {
                this.FundGroupCodes = FundValidationService.GetFundGroupCodes(this.FundGroupGrouping);
                this.AllFundCodeSubcodeCombinations = FundValidationService.GetAllFundCodeSubCode(this.FundGroupCodes, this.ShowSub);
                this.AllFundCategoryTypeCombinations = FundValidationService.GetAllFundTypes(this.FundGroupGrouping);
                this.AllFundCategoryCombinations = FundValidationService.GetAllCategories(this.FundGroupGrouping);

                if (ShowSub)
                {
                    // A fixed, untranslated label replaces the code/subcode radio text when
                    // subcodes are shown.
                    this.RadioButtonFundCodeSubcodeSelected.Content = "Sub Fund";
                }
                this._isFundGroupingLoaded = true;
            }
            ConfigDetail.IsFundGroup = this.IsFundGroup;
            SetSavedSelectedFunds();
            // Set after SetSavedSelectedFunds, so the restored Show… flags are already in place
            // when ConfigDetail becomes the binding source.
            this.DataContext = ConfigDetail;
            Populating = false;
        }

        #region Category/Subcode Selection/Fund/Dialog

        private void OpenCategorySelectionDialog()
        {
            // The dialogs are modeless (Show, not ShowDialog); results arrive only through the
            // shared Closed handler. The last argument is false for categories, true for types and
            // ShowSub for code/subcodes.
            var dialog = new FundGroupingSelectedDialog(this.AllFundCategoryCombinations, this.SelectedCodeSubcodes, this.ConfigDetail.FundFilterType, false);
            dialog.Closed += FundGroupingCodeSubCodesDialog_Closed;
            dialog.Show();
        }

        private void OpenTypeSelectionDialog()
        {
            var dialog = new FundGroupingSelectedDialog(this.AllFundCategoryTypeCombinations, this.SelectedCodeSubcodes, ConfigDetail.FundFilterType, true);
            dialog.Closed += FundGroupingCodeSubCodesDialog_Closed;
            dialog.Show();
        }

        private void OpenCodeSubcodeSelectionDialog()
        {
            var dialog = new FundGroupingSelectedDialog(this.AllFundCodeSubcodeCombinations, this.SelectedCodeSubcodes, ConfigDetail.FundFilterType, this.ShowSub);
            dialog.Closed += FundGroupingCodeSubCodesDialog_Closed;
            dialog.Show();
        }

        /// <summary>
        /// Shared by all three dialogs; the mode comes from ConfigDetail.FundFilterType, not from
        /// the dialog. The working list is emptied first in every case. Cancel restores it from the
        /// committed copy. OK with an empty result resets to all funds. Otherwise both lists are
        /// refilled with the dialog's picks and the matching lookup box shows their display name.
        /// </summary>
        private void FundGroupingCodeSubCodesDialog_Closed(object sender, EventArgs e)
        {
            var dialog = sender as FundGroupingSelectedDialog;

            if (dialog == null)
            {
                return;
            }

            if (this.SelectedCodeSubcodes == null)
            {
                this.SelectedCodeSubcodes = new List<FundSelected>();
            }
            else
            {
                this.SelectedCodeSubcodes.Clear();
            }

            if (dialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                // On cancel, the working list is refilled from the committed copy if there is one.
                // With nothing committed, the control falls back to all funds, so an abandoned
                // first selection does not leave a mode checked with no picks.
                dialog.SelectedCodeSubcodes = null;

                if (this._staticSelectedCodesSubcodes != null && this._staticSelectedCodesSubcodes.Count > 0)
                {
                    foreach (var selectedCodeSubcode in this._staticSelectedCodesSubcodes)
                    {
                        this.SelectedCodeSubcodes.Add(selectedCodeSubcode);
                    }
                }
                else
                {
                    ResetToDefault();
                }
                return;
            }
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Confirming with no picks is treated as choosing all funds.
                if (dialog.SelectedCodeSubcodes == null || dialog.SelectedCodeSubcodes.Count == 0)
                {
                    ResetToDefault();
                    return;
                }               
            }

            if (this._staticSelectedCodesSubcodes == null)
            {
                this._staticSelectedCodesSubcodes = new List<FundSelected>();
            }
            else
            {
                this._staticSelectedCodesSubcodes.Clear();
            }

            foreach (var selectedCodeSubcode in dialog.SelectedCodeSubcodes)
            {
                // Each list gets its own new FundSelected holding only Id, CodeText and
                // SubcodeText, so the working and committed lists never share objects.
                this.SelectedCodeSubcodes.Add(new FundSelected() { Id = selectedCodeSubcode.Id, CodeText = selectedCodeSubcode.CodeText, SubcodeText = selectedCodeSubcode.SubcodeText });
                this._staticSelectedCodesSubcodes.Add(new FundSelected() { Id = selectedCodeSubcode.Id, CodeText = selectedCodeSubcode.CodeText, SubcodeText = selectedCodeSubcode.SubcodeText});
            }

            if (ConfigDetail.FundFilterType == FundFilterType.FundCodeSubcode)
            {
                FundGroupingCodeSubcodeLookupControl.Text = FundValidationService.GetDisplayNameSelectedCodeSubCode(this.SelectedCodeSubcodes, ShowSub);
            }
            else if (ConfigDetail.FundFilterType == FundFilterType.FundType)
            {
                FundGroupingTypeLookupControl.Text = FundValidationService.GetDisplayNameSelectedType(this.SelectedCodeSubcodes);
            }
            else if (ConfigDetail.FundFilterType == FundFilterType.FundCategory)
            {
                FundCategoryLookupControl.Text = FundValidationService.GetDisplayNameSelectedCategoy(this.SelectedCodeSubcodes);
            }

            HandleDataChange();

            // The OK path with an empty result has already returned; this catches a dialog closed
            // with a result other than OK or Cancel whose picks turned out empty.
            if (this.SelectedCodeSubcodes == null || this.SelectedCodeSubcodes.Count == 0)
            {
                ResetToDefault();
            }
        }
        #endregion
    }
}

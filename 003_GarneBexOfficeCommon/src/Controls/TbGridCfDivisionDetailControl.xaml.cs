/*
 * A WPF control for choosing which divisions a grid column's configuration covers: all divisions,
 * or a chosen set picked in a SelectDivisionsDialog. The radio buttons and the lookup control open
 * the dialog, and its Closed handler copies the confirmed picks into
 * ConfigDetail.SelectedDivisions and into a private snapshot. UpdateControls loads the saved
 * choice from ConfigDetail.DivisionsSelected through DivisionValidationService. UpdateConfigDetail
 * writes the snapshot back to ConfigDetail as a comma-separated id string and a display name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.Services.TrialBalance;
using GarneBex.OfficeCommon;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for TbGridCfDivisionDetailControl.xaml
    /// </summary>
    public partial class TbGridCfDivisionDetailControl : GridViewDetailControlBase
    {
        /// <summary>
        /// The full division list handed to the dialog; the IsSelected flags on its items are reset
        /// in SetSavedDivisions and on a cancelled dialog.
        /// </summary>
        private List<Division> _divisions;

        public List<Division> Divisions
        {
            set
            {
                if (_divisions != value)
                    _divisions = value;
            }
            get { return _divisions; }
        }

        /// <summary>
        /// Copies of the last confirmed selection. A cancelled dialog restores them, and
        /// UpdateConfigDetail writes them out; while this is null, UpdateConfigDetail leaves
        /// ConfigDetail untouched.
        /// </summary>
        private List<Division> _staticSelectedDivisions;

        public bool IsTrialBalanceDivisionalReport { get; set; }

        public bool IsCoaReport { get; set; }

        public bool IsDivision { get; set; }

        public TbGridCfDivisionDetailControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void RadioButtonAll_Click(object sender, RoutedEventArgs e)
        {
            ResetToAllDivisions();
        }

        private void ResetToAllDivisions()
        {
            // Both selection lists and the lookup text are emptied before the flags flip, so
            // HandleDataChange sees an all-divisions state with no leftover picks.
            ClearSelectedDivisions();  
            ConfigDetail.ShowSelectedDivisions = false;
            ConfigDetail.ShowAllDivisions = true;
            RadioButtonAll.IsChecked = true;
            HandleDataChange();
        }

        private void RadioButtonSelected_Click(object sender, RoutedEventArgs e)
        {
            // Picks are cleared only when switching over from all-divisions mode; clicking the
            // already checked button keeps the current picks and just reopens the dialog.
            if (!ConfigDetail.ShowSelectedDivisions)
            {
                ClearSelectedDivisions();
                HandleDataChange();
            }

            ConfigDetail.ShowAllDivisions = false;
            ConfigDetail.ShowSelectedDivisions = true;
            RadioButtonSelected.IsChecked = true;
            ShowDivisionSelection();
        }

        private void DivisionLookupControl_Click(object sender, RoutedEventArgs e)
        {
            ConfigDetail.ShowAllDivisions = false;
            ConfigDetail.ShowSelectedDivisions = true;
            RadioButtonSelected.IsChecked = true;
            ShowDivisionSelection();
        }

        private void AssignDivisionsDialog_Closed(object sender, System.EventArgs e)
        {
            var selectDivisionsDialog = sender as SelectDivisionsDialog;
            if (selectDivisionsDialog == null) return;
            // Unsubscribing lets this handler run once per dialog instance, since
            // ShowDivisionSelection subscribes to a fresh dialog each time.
            selectDivisionsDialog.Closed -= AssignDivisionsDialog_Closed;
            // ConfigDetail.SelectedDivisions is rebuilt from scratch on every close.
            if (ConfigDetail.SelectedDivisions == null)
                ConfigDetail.SelectedDivisions = new List<Division>();
            else
                ConfigDetail.SelectedDivisions.Clear();

            // On cancel, the dialog's picks are unticked in Divisions and the snapshot is
            // restored; with no snapshot the control falls back to all divisions.
            if (selectDivisionsDialog.DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                foreach (var division in selectDivisionsDialog.SelectedDivisions)
                {
                    var genDivision = Divisions.FirstOrDefault(kk => kk.Id == division.Id);
                    if (genDivision == null)
                        continue;
                    genDivision.IsSelected = false;
                }

                // Nulling the dialog's list makes the check below return, so a cancel never
                // reaches the copy loop.
                selectDivisionsDialog.SelectedDivisions = null;

                if (_staticSelectedDivisions != null && _staticSelectedDivisions.Count > 0)
                {
                    foreach (var selectedDivision in _staticSelectedDivisions)
                    {
                        selectedDivision.IsSelected = true;
                        ConfigDetail.SelectedDivisions.Add(selectedDivision);
                    }
                }
                else
                {
                    ResetToAllDivisions();
                }
            }

            if (selectDivisionsDialog.SelectedDivisions == null)
                return;

            // Each confirmed pick is copied twice as new Division objects, so ConfigDetail and the
            // snapshot hold separate instances.
            _staticSelectedDivisions = new List<Division>();
            foreach (var selectedDivision in selectDivisionsDialog.SelectedDivisions)
            {
                ConfigDetail.SelectedDivisions.Add(new Division
                {
                    Id = selectedDivision.Id,
                    Name = selectedDivision.Name,
                    Description = selectedDivision.Description,
                    IsDisabled = selectedDivision.IsDisabled,
                    IsSelected = true,
                    TrialBalanceKey = selectedDivision.TrialBalanceKey
                });
                _staticSelectedDivisions.Add(new Division
                {
                    Id = selectedDivision.Id,
                    Name = selectedDivision.Name,
                    Description = selectedDivision.Description,
                    IsDisabled = selectedDivision.IsDisabled,
                    IsSelected = true,
                    TrialBalanceKey = selectedDivision.TrialBalanceKey
                });
            }

            HandleDataChange();

            // An empty confirmed selection falls back to all divisions, after HandleDataChange has
            // already run for it.
            if (selectDivisionsDialog.SelectedDivisions == null || selectDivisionsDialog.SelectedDivisions.Count == 0)
            {
                ResetToAllDivisions();
            }
        }

        private void SetSavedDivisions()
        {
            // Does nothing unless IsDivision is set and Divisions has at least one item.
            if (!IsDivision || Divisions == null || (Divisions != null && !Divisions.Any())) return;

            if (ConfigDetail.ColumnType == TbFieldType.AccountNumber || IsCoaReport || IsTrialBalanceDivisionalReport)
            {
                // Flags are cleared first so only divisions named in DivisionsSelected stay ticked
                // after the service call.
                Divisions.ForEach(x => x.IsSelected = false);
                var selectedDivisions = _staticSelectedDivisions = DivisionValidationService.GetSelectedDivisions(ConfigDetail.DivisionsSelected, Divisions);
                _staticSelectedDivisions = new List<Division>(selectedDivisions);
                ConfigDetail.SelectedDivisions = selectedDivisions;
                ConfigDetail.DivisionDisplayName = DivisionValidationService.GetDivisionalViewDisplayName(ConfigDetail.DivisionsSelected, selectedDivisions);

                // "-1" is the value GetSelectedDivisionIds produces for an empty selection, so a
                // stored empty choice keeps the all-divisions flags.
                if (_staticSelectedDivisions.Any() && !string.IsNullOrEmpty(ConfigDetail.DivisionDisplayName) &&
                    ConfigDetail.DivisionDisplayName != "-1")
                {
                    ConfigDetail.ShowAllDivisions = false;
                    ConfigDetail.ShowSelectedDivisions = true;
                }

                if (!ConfigDetail.ShowAllDivisions)
                {
                    ConfigDetail.ShowSelectedDivisions = true;
                }

                DivisionsLookupControl.Text = ConfigDetail.DivisionDisplayName;
            }
        }

        private void ClearSelectedDivisions()
        {
            DivisionsLookupControl.Text = string.Empty;

            if (ConfigDetail.SelectedDivisions != null)
            {
                ConfigDetail.SelectedDivisions.Clear();
            }

            if (_staticSelectedDivisions != null)
                _staticSelectedDivisions.Clear();
        }

        /// <summary>
        /// Joins the ids with commas, e.g. ids 3 and 7 give "3,7," trimmed to "3,7"; a null or
        /// empty input gives "" and so returns "-1".
        /// </summary>
        private string GetSelectedDivisionIds(IEnumerable<Division> selectedDivisions)
        {
            var ids = new System.Text.StringBuilder();

            if (selectedDivisions != null)
            {
                foreach (var selectedDivision in selectedDivisions)
                {
                    var value = selectedDivision.Id + ",";
                    ids.Append(value);
                }
            }

            var buildString = ids.ToString().Trim(',');
            return (string.IsNullOrEmpty(buildString)) ? "-1" : buildString;
        }

        private void ShowDivisionSelection()
        {
            // The dialog gets a new list holding the snapshot's items, so it cannot add or remove
            // entries in the snapshot list itself.
            var savedSelectedDivisions = new List<Division>(_staticSelectedDivisions ?? new List<Division>());
            var selectDivisionsWindow = new SelectDivisionsDialog(Divisions, savedSelectedDivisions);
            selectDivisionsWindow.Closed += AssignDivisionsDialog_Closed;
            // ShowDialog blocks, so the Closed handler has updated the selection by the time this
            // returns.
            selectDivisionsWindow.ShowDialog();
        }

        public override void UpdateConfigDetail()
        {
            if (_staticSelectedDivisions == null)
                return;

            var selectedDivisions = _staticSelectedDivisions;
            // The snapshot, not ConfigDetail.SelectedDivisions, is what gets saved as the id
            // string.
            ConfigDetail.DivisionsSelected = GetSelectedDivisionIds(selectedDivisions);
            ConfigDetail.DivisionDisplayName = DivisionValidationService.GetDivisionalViewDisplayName(ConfigDetail.DivisionsSelected, selectedDivisions);
        }

        public override void UpdateControls()
        {
            if (ConfigDetail == null) return;
            // Populating is raised while the config is loaded, and DataContext is assigned after
            // SetSavedDivisions, so bindings see the restored flags and display name.
            Populating = true;
            ConfigDetail.IsDivision = IsDivision;
            SetSavedDivisions();
            DataContext = ConfigDetail;
            Populating = false;
        }
    }
}

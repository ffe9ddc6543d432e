/*
 * Lets the user tick divisions in a grid and keeps a separate selected-divisions list in step with
 * those ticks. Load must run first: it binds the grid to the caller's list, keeps the caller's
 * selected list and snapshots copies of every division. Each checkbox click syncs the selected
 * list by Id, refreshes the summary text and raises OnItemsSelected. Clear, OK and Cancel reset,
 * confirm or roll back the selection, with OK and Cancel reported through OkCancelClicked.
 */
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.TrialBalance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for SelectDivisionsControl.xaml
    /// </summary>
    public partial class SelectDivisionsControl : UserControl
    {
        public enum Okcancel
        {
            Ok,
            Cancel
        }

        /// <summary>
        /// Carries a fresh list of the grid's own ticked Division objects, not the copies kept in
        /// SelectedDivisions.
        /// </summary>
        public event EventHandler<GenericEventArgs<List<Division>>> OnItemsSelected;
        public event EventHandler<GenericEventArgs<Okcancel>> OkCancelClicked;

        private List<Division> _divisions;
        public List<Division> Divisions
        {
            get { return _divisions; }
            set
            {
                if (_divisions != value)
                {
                    _divisions = value;
                }
            }
        }

        private List<Division> _selectedDivisions;
        public List<Division> SelectedDivisions
        {
            get { return _selectedDivisions; }
            set
            {
                if (_selectedDivisions != value)
                {
                    _selectedDivisions = value;
                }
            }
        }

        public bool IsChecked { get; private set; }
        /// <summary>
        /// Copies made in Load, before any clicks; CancelButton_Click rebuilds the selected list
        /// from these.
        /// </summary>
        private List<Division> _originalDivisions;
        public SelectDivisionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both lists are kept by reference, so ticks change the caller's Division objects and
        /// additions or removals change the caller's selected list.
        /// </summary>
        public void Load(List<Division> divisions, List<Division> selectedDivisions)
        {
            _divisions = divisions;
            _selectedDivisions = selectedDivisions;
            _originalDivisions = new List<Division>();
            foreach (var item in divisions)
            {
                var copiedItem = new Division();
                copiedItem.Copy(item);
                _originalDivisions.Add(copiedItem);
            }

            DivisionsGrid.ItemsSource = _divisions;
            UpdateSelectionText();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Recomputed on each click: true only if at least one division is ticked afterwards.
            IsChecked = false;
            var selectedDivisions = new List<Division>();

            foreach (var item in this.Divisions)
            {
                if (item.IsSelected)
                {
                    IsChecked = true;
                    selectedDivisions.Add(item);
                }
                // Runs for every division, ticked or not, so the selected list matches the grid
                // after any click.
                EvaluateSelectedDivisions(item);
            }

            UpdateSelectionText();
            OnItemsSelected?.Invoke(this, new GenericEventArgs<List<Division>>(selectedDivisions));
        }

        /// <summary>
        /// Matches by Id, so a division already listed is never added twice; when SelectedDivisions
        /// is null nothing is added or removed. Additions are new objects with copied fields, so
        /// later grid edits do not reach them.
        /// </summary>
        private void EvaluateSelectedDivisions(Division item)
        {
            // Does the item exist?
            bool isAlreadySelected = SelectedDivisions != null && SelectedDivisions.Any(division => division.Id == item.Id);

            // Determine next step
            if (item.IsSelected)
            {
                // If item doesn't exist, add it
                if (!isAlreadySelected && this.SelectedDivisions != null)
                {
                    // Add a copy of the item as a selected item
                    this.SelectedDivisions.Add(new Division()
                    {
                        Id = item.Id,
                        Name = item.Name,
                        Description = item.Description,
                        IsDisabled = item.IsDisabled,
                        IsSelected = item.IsSelected,
                        TrialBalanceKey = item.TrialBalanceKey
                    });
                }
            }
            else
            {
                // If selection directive is not to include item, remove it.
                if (isAlreadySelected)
                {
                    // Get the item from the collection.
                    Division division = SelectedDivisions.FirstOrDefault(selected => selected.Id == item.Id);
                    if (division != null)
                    {
                        SelectedDivisions.Remove(division);
                    }
                }
            }
        }

        private void UpdateSelectionText()
        {
            var strBuilder = new StringBuilder();
            if (this.SelectedDivisions != null)
            {
                foreach (var item in this.SelectedDivisions.ToArray())
                {
                    var value = (string.IsNullOrEmpty(item.Name) || item.Name == " "
                    ? "<none>" : item.Name) + ";";
                    strBuilder.Append(value);
                }

                this.TxtSelectionCodeSubcode.Text = strBuilder.ToString().Trim(';');
                // Skipped with the text when SelectedDivisions is null; otherwise Clear is enabled
                // only while something is selected.
                ClearButton.IsEnabled = SelectedDivisions.Any();
            }
        }

        /// <summary>
        /// Needs Divisions set by Load. Swaps in a new empty list rather than clearing, so the list
        /// passed to Load keeps its items; no OnItemsSelected event is raised.
        /// </summary>
        public void ResetSelection()
        {
            foreach (var select in Divisions.Where(p => p.IsSelected))
            {
                select.IsSelected = false;
            }

            SelectedDivisions = new List<Division>();
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            ResetSelection();
            UpdateSelectionText();
        }

        /// <summary>
        /// Only raises the event; the selected list and grid stay as the clicks left them.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            OkCancelClicked?.Invoke(this, new GenericEventArgs<Okcancel>(Okcancel.Ok));
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The grid's IsSelected flags and the summary text are not reverted here.
            _selectedDivisions = new List<Division>(_originalDivisions).ToList();
            OkCancelClicked?.Invoke(this, new GenericEventArgs<Okcancel>(Okcancel.Cancel));
        }
    }
}

/*
 * Lets the user choose the grouping schedule and the include-subcode flag for a grouping code or
 * subcode column. The combo box is bound to GroupingSchedules, with Description shown and
 * GroupingScheduleKey as the value. UpdateControls selects the saved key and sets the check box.
 * UpdateConfigDetail copies the chosen schedule and the flag back to ConfigDetail.
 */
using GarneBex.BusinessObjects.TrialBalance.AccountGroupings;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.Translations;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for TbGridConfigGroupCodeDetailControl.xaml
    /// </summary>
    public partial class TbGridConfigGroupCodeDetailControl : GridViewDetailControlBase
    {
        public List<GroupingSchedule> GroupingSchedules
        {
            get { return _groupingSchedules; }
            // Each assignment rebinds the combo box at once; the Loaded handler binds it again.
            set { _groupingSchedules = value; PopulateGroupingSchedules(); }
        }

        List<GroupingSchedule> _groupingSchedules;

        public TbGridConfigGroupCodeDetailControl()
        {
            InitializeComponent();
        }

        private void _checkIncludeSubcode_Click(object sender, RoutedEventArgs e)
        {
            HandleDataChange();
        }

        #region event hanlder

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateGroupingSchedules();
        }

        private void _comboGroupings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HandleDataChange();
        }

        #endregion

        #region Populating
        private void SelectComboItems()
        {
            SelectGroupingSchedule();
        }

        private void SelectGroupingSchedule()
        {
            // With no items there is nothing to match the saved key against.
            if (ComboGroupings.Items.Count == 0)
                return;

            // -1 means no schedule is saved, so the current combo selection is left as it is.
            // Otherwise SelectedValue matches an item by its GroupingScheduleKey.
            if (ConfigDetail.GroupingScheduleKey != -1)
                ComboGroupings.SelectedValue = ConfigDetail.GroupingScheduleKey;
        }

        private void PopulateGroupingSchedules()
        {
            ComboGroupings.DisplayMemberPath = "Description";
            ComboGroupings.SelectedValuePath = "GroupingScheduleKey";
            ComboGroupings.ItemsSource = GroupingSchedules;
        }
        #endregion

        public override void UpdateConfigDetail()
        {
            GroupingSchedule selectedGroupingSchedule = ComboGroupings.SelectedItem as GroupingSchedule;

            // With no schedule chosen, nothing is written, not even the IncludeSubcode flag.
            if (selectedGroupingSchedule == null)
                return;

            ConfigDetail.GroupingScheduleKey = selectedGroupingSchedule.GroupingScheduleKey;
            ConfigDetail.GroupingScheduleDescription = selectedGroupingSchedule.Description;

            // A null (indeterminate) check state is stored as false.
            ConfigDetail.IncludeSubcode = CheckIncludeSubcode.IsChecked ?? false;
        }

        public override void UpdateControls()
        {
            if (ConfigDetail == null || (ConfigDetail.ColumnType != GarneBex.BusinessObjects.Enumerations.TbFieldType.GroupingCode
                && ConfigDetail.ColumnType != GarneBex.BusinessObjects.Enumerations.TbFieldType.GroupingSubcode)) // the panel should only be shown if the user has selected Code as the config column data type.
                return;

            Populating = true;
            SelectComboItems();
            CheckIncludeSubcode.IsChecked = ConfigDetail.IncludeSubcode;
            Populating = false;
        }
    }
}

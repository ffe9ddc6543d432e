/*
 * Lets the user pick a subsidiary from a combo box and copies the choice into ConfigDetail.
 * Assigning SubsidaryBinders rebuilds the combo items, a selection change calls HandleDataChange,
 * and UpdateConfigDetail writes the selected entry's index and label.
 */
#region

using System.Collections.Generic;
using System.Windows.Controls;
using GarneBex.BusinessObjects.EngagementManagement;

#endregion

namespace GarneBex.OfficeCommon.Controls
{
    public partial class SubsidiaryFilterControl : GridViewDetailControlBase
    {
        private List<SubsidiaryBinder> _subsidaryBinders;

        public List<SubsidiaryBinder> SubsidaryBinders
        {
            get => _subsidaryBinders;
            set
            {
                _subsidaryBinders = value;
                // The setter always rebuilds the items, so assigning null still leaves the default
                // entry in the combo.
                PopulateComboBaseValues();
            }
        }

        public SubsidiaryBinder SelectedSubsidiary { get; set; }

        /// <summary>
        /// Placeholder entry kept at index 0 of the combo items; choosing it writes index -1 and an
        /// empty label into ConfigDetail.
        /// </summary>
        private readonly SubsidiaryBinder _defaultsubsidiaryBinder;

        public SubsidiaryFilterControl()
        {
            InitializeComponent();

            _defaultsubsidiaryBinder = new SubsidiaryBinder
                                           {
                                               Label = string.Empty,
                                               AccountBalanceIndex = -1
                                           };
            SelectedSubsidiary = _defaultsubsidiaryBinder;
        }

        private void PopulateComboBaseValues()
        {
            var subsidaryBinders = new List<SubsidiaryBinder> { _defaultsubsidiaryBinder };

            if(_subsidaryBinders != null)
            {
                subsidaryBinders.AddRange(_subsidaryBinders);
            }

            ComboSubsidiary.DisplayMemberPath = "Label";
            ComboSubsidiary.SelectedValuePath = "AccountBalanceIndex";
            ComboSubsidiary.ItemsSource = subsidaryBinders;
        }

        private void ComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(SelectedSubsidiary != null)
            {
                HandleDataChange();
            }
        }

        public void SetComboBoxDefault()
        {
            // -1 clears the selection rather than choosing the default entry at index 0.
            ComboSubsidiary.SelectedIndex = -1;
        }

        public override void UpdateConfigDetail()
        {
            var subsidiary = ComboSubsidiary.SelectedItem as SubsidiaryBinder;

            // With nothing selected, ConfigDetail keeps its previous values.
            if(subsidiary == null)
            {
                return;
            }

            ConfigDetail.AccountBalanceIndex = subsidiary.AccountBalanceIndex;
            ConfigDetail.SubsidiaryLabel = subsidiary.Label;
        }

        /// <summary>
        /// Nothing is read back from ConfigDetail into the combo.
        /// </summary>
        public override void UpdateControls()
        {
        }
    }
}

/*
 * Edits a variance column of a trial balance grid: its calculation type, the two balance columns
 * it compares and its label. SetCurrentGridConfig must come before SetConfigDetail, since the
 * balance combos are filled from CurrentGridConfig's balance columns and are left empty when it is
 * null. The detail then becomes the DataContext, and the handlers mark
 * CurrentGridConfig.RecordChanged directly instead of going through the base HandleDataChange
 * path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.OfficeCommon.Converters;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using static GarneBex.OfficeCommon.Services.EnumService;

namespace GarneBex.OfficeCommon.Controls
{
    using GarneBex.BusinessObjects.TrialBalance.GridConfig;
    public partial class GridViewVarianceDetailControl : GridViewDetailControlBase
    {
        public TrialBalanceGridConfig CurrentGridConfig { get; set; }

        public bool HideSepDebitCreditOption { get; set; }

        private List<TrialBalanceGridConfigDetail> _balanceDetailCols = new List<TrialBalanceGridConfigDetail>();
        /// <summary>
        /// Set while the balance combos get their item sources, so VarComboSelectionChanged ignores
        /// the selection changes this causes.
        /// </summary>
        private bool _initializingDetail;

        public GridViewVarianceDetailControl()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateComboBaseValues();
        }
        private void VarComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_initializingDetail || Populating)
                return;
            // Recomputes this column's setup description against the grid config each time either
            // variable combo changes.
            ConfigDetail.SetupViewColumnDescription = ConfigDetail.GetVarianceColumnDescription(CurrentGridConfig);
            CurrentGridConfig.RecordChanged = true;
        }


        public void SetCurrentGridConfig(TrialBalanceGridConfig config)
        {
            this.CurrentGridConfig = config;
        }
        public void SetConfigDetail(TrialBalanceGridConfigDetail detail)
        {
            // Populating stops the change handlers while the detail is swapped; DataContext is
            // cleared first and restored only after the combos have their item sources.
            Populating = true;
            DataContext = null;
            this.ConfigDetail = detail;

            PopulateBalanceCombos();
            DataContext = ConfigDetail;
            Populating = false;
        }

        private void PopulateComboBaseValues()
        {
            // Filled once: Loaded comes again each time the tab is shown, and the bound
            // calculation type must not be reset then.
            if (ComboCalcType.ItemsSource != null)
                return;
            var vartypeItems = GetValues<TbVarianceType>().ToList();
            // The first TbVarianceType value is never offered as a calculation type.
            vartypeItems.RemoveAt(0);
            ComboCalcType.ItemsSource = vartypeItems;
            ComboCalcType.SelectedIndex = 0;
        }

        private void ComboCalcTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Populating || ConfigDetail == null)
                return;

            CurrentGridConfig.RecordChanged = true;
            var vtoLConverter = new VarianceTypeToLabelConverter();
            var newVarLbl = vtoLConverter.Convert(ComboCalcType.SelectedValue, typeof(string), null, null).ToString();
            // The label is replaced only while it is one of the predefined variance labels, so a
            // label typed by the user survives a change of calculation type.
            if (vtoLConverter.DefinedVarianceTypeLabels().Contains(ConfigDetail.VarianceLabel))
            {
                ConfigDetail.VarianceLabel = newVarLbl;
            }
        }

        private void PopulateBalanceCombos()
        {
            ComboVariable1.ItemsSource = null;
            ComboVariable2.ItemsSource = null;

            if (CurrentGridConfig == null)
                return;

            _balanceDetailCols = (from d in CurrentGridConfig.Details where d.ColumnType == TbFieldType.Balance select d).ToList();

            // A variance compares two balance columns, so with fewer than two both combos stay
            // disabled with no items.
            if (_balanceDetailCols == null || _balanceDetailCols.Count < 2)
            {
                ComboVariable1.IsEnabled = false;
                ComboVariable2.IsEnabled = false;
                return;
            }
            _initializingDetail = true;
            // Both combos share the same list, so each can pick any balance column.
            ComboVariable1.ItemsSource = _balanceDetailCols;
            ComboVariable1.SelectedValuePath = "UniqueColumnId";
            ComboVariable1.DisplayMemberPath = "SetupViewColumnDescription";

            ComboVariable2.ItemsSource = _balanceDetailCols;
            ComboVariable2.SelectedValuePath = "UniqueColumnId";
            ComboVariable2.DisplayMemberPath = "SetupViewColumnDescription";

            ComboVariable1.IsEnabled = true;
            ComboVariable2.IsEnabled = true;
            _initializingDetail = false;
        }


        /// <summary>
        /// Both overrides are empty, so setting ConfigDetail through the base setter does nothing
        /// further in this control.
        /// </summary>
        public override void UpdateConfigDetail()
        {

        }

        public override void UpdateControls()
        {

        }

        private void TxtLabelKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed in the label box marks the grid config as changed, whether or not
            // the text changes.
            this.CurrentGridConfig.RecordChanged = true;
        }
    }
}

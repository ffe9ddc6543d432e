/*
 * Edits a FormulaRound1 object. When loaded, it binds itself to CurrentFormula and fills two combo
 * boxes from fixed lists of numeric ids and names, and its Done button raises OnDone.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarneBex.OfficeCommon.BusinessObjects;

namespace GarneBex.OfficeCommon.Controls
{
    public partial class FormulaBuilderControl : UserControl
    {
        public event EventHandler OnDone;
        /// <summary>
        /// Must be set before the control loads, since Loaded copies it into DataContext and later
        /// assignments are not rebound.
        /// </summary>
        public FormulaRound1 CurrentFormula { get; set; }

        /// <summary>
        /// Each pair is a numeric id and a display name; the combo shows Value and reports Key as
        /// its selected value.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> _coaReports = new List<KeyValuePair<int, string>>()
        {
            new KeyValuePair<int, string>(370, "Coa Report" ),
            new KeyValuePair<int, string>(393, "Coa Unadjusted")
        };

        private readonly List<KeyValuePair<int, string>> _grpSchedReports = new List<KeyValuePair<int, string>>()
        {
            new KeyValuePair<int, string>(396, "Acct Grp EXP"),
            new KeyValuePair<int, string>(398, "Acct Grouping CA")
        };

        public FormulaBuilderControl()
        {
            InitializeComponent();
        }

        private void _btnDone_Click(object sender, RoutedEventArgs e)
        {
            // Raised only when someone has subscribed; with no subscribers the click does nothing.
            if (OnDone != null)
            {
                OnDone.Invoke(this, EventArgs.Empty);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding to the formula here, and not in the constructor, picks up a CurrentFormula
            // assigned after construction.
            DataContext = CurrentFormula;

            _comboCoaReports.ItemsSource = _coaReports;
            _comboCoaReports.DisplayMemberPath = "Value";
            _comboCoaReports.SelectedValuePath = "Key";

            _comboGrpSchedReports.ItemsSource = _grpSchedReports;
            _comboGrpSchedReports.DisplayMemberPath = "Value";
            _comboGrpSchedReports.SelectedValuePath = "Key";
        }
    }
}

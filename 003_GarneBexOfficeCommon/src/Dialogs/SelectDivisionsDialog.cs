/*
 * Shows a WPF division picker inside a fixed-size WinForms dialog and exposes the picked divisions
 * afterwards. The constructor fills the hosted control with all divisions and the current
 * selection, then subscribes to its single OK/Cancel event. That handler copies the control's
 * selection back into SelectedDivisions, sets DialogResult from the button that was pressed, and
 * closes the form.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Controls;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// This class provide ability to hold Select Divisions.
    /// </summary>
    public partial class SelectDivisionsDialog : Form
    {
        #region Private Fields(s)
        /// <summary>
        /// Set in the constructor from the divisions argument.
        /// </summary>
        private List<Division> _divisions;
        /// <summary>
        /// Starts as the caller's selection and is replaced by the control's selection when either
        /// button is pressed.
        /// </summary>
        private List<Division> _selectedDivisions;
        #endregion

        #region Public Property(s)
        /// <summary>
        /// This propery hold the list of all divisions.
        /// </summary>
        public List<Division> Divisions
        {
            get
            {
                return _divisions;
            }
            set
            {
                if (_divisions != value)
                    _divisions = value;
            }
        }

        /// <summary>
        /// This propery hold the list of  selected divisions.
        /// </summary>
        public List<Division> SelectedDivisions
        {
            get
            {
                return _selectedDivisions;
            }
            set
            {
                if (_selectedDivisions != value)
                    _selectedDivisions = value;
            }
        }
        #endregion

        #region Constructor
        public SelectDivisionsDialog(List<Division> divisions, List<Division> selectedDivisions)
        {
            InitializeComponent();
            _selectedDivisions = selectedDivisions;
            Divisions = divisions;
            divisionsGridControl.Load(divisions, selectedDivisions);
            divisionsGridControl.OkCancelClicked += AssignUserControl_OkCancelClicked;
        }
        #endregion

        #region Private Method(s)
        /// <summary>
        /// This method provide the ability to handle AssignUserControl_OkCancelClicked event
        /// </summary>
        private void AssignUserControl_OkCancelClicked(object sender, GenericEventArgs<SelectDivisionsControl.Okcancel> e)
        {
            // Copied before the button is checked, so SelectedDivisions reflects the control even
            // on Cancel; callers should check DialogResult before using it.
            _selectedDivisions = divisionsGridControl.SelectedDivisions;
            this.DialogResult = e.Data == SelectDivisionsControl.Okcancel.Ok ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }
        #endregion
    }
}

/*
 * Hosts a WPF search-criteria control inside a WinForms dialog and turns its buttons into the
 * form's DialogResult. The constructor gives the control the binder id and the caller's criteria,
 * then builds its fields. Load wires the OK and Cancel events. After the dialog closes, the caller
 * reads the edited criteria through GetSearchCriteria, which asks the hosted control for them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.OfficeCommon.Controls;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// This Class provide the ability to hold the Search WorkPapers Criteria control.
    /// </summary>
    public partial class SearchWorkpapersCriteriaDialog : Form
    {
        #region Constructor
        public SearchWorkpapersCriteriaDialog(int binderId, IEnumerable<FilterRequest<WorkpaperGridColumn>> searchCriteria)
        {
            InitializeComponent();
          
            SearchWorkpapersCriteriaControl searchWorkpapersCriteriaControl = elementHost1.Child as SearchWorkpapersCriteriaControl;

            if (searchWorkpapersCriteriaControl != null)
            {
                // The incoming sequence is cast to List, so the caller must pass a List instance.
                // Both values are set before SetupCriteriaFields, which builds the fields from
                // them.
                searchWorkpapersCriteriaControl.CurrentCriteria = (List<FilterRequest<WorkpaperGridColumn>>)searchCriteria;
                searchWorkpapersCriteriaControl.BinderId = binderId;
                searchWorkpapersCriteriaControl.SetupCriteriaFields();
            }
        }
        #endregion

        private void SearchWorkpapersCriteriaDialog_Load(object sender, EventArgs e)
        {
            SearchWorkpapersCriteriaControl searchWorkpapersCriteriaControl = elementHost1.Child as SearchWorkpapersCriteriaControl;

            if (searchWorkpapersCriteriaControl == null)
                return;
            
            // Handlers are attached in Load rather than in the constructor, so the buttons do
            // nothing until the form is shown.
            searchWorkpapersCriteriaControl.OkClicked += control_OkClicked;
            searchWorkpapersCriteriaControl.CancelClicked += control_CancelClicked;
            
        }

        void control_CancelClicked(object sender, EventArgs e)
        {
           
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        void control_OkClicked(object sender, EventArgs e)
        {
          
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// This method provide the ability to get the search criteria.
        /// </summary>
        public List<FilterRequest<WorkpaperGridColumn>> GetSearchCriteria()
        {
            // Returns null when the host's child is not a SearchWorkpapersCriteriaControl;
            // otherwise the control builds the list.
            SearchWorkpapersCriteriaControl searchWorkpapersCriteriaControl = elementHost1.Child as SearchWorkpapersCriteriaControl;

            if(searchWorkpapersCriteriaControl != null)
                return searchWorkpapersCriteriaControl.GetSearchCriteria();
            
            return null;
        }
    }
}

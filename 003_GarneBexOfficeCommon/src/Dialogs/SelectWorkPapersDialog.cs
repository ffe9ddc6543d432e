/*
 * Lets the user pick one workpaper from a binder through a hosted WPF control and reports the
 * choice in SelectedWorkpaper. The constructor seeds the control with the binder, the preselected
 * workpaper and the data provider, then calls its Load to fill it. The form's Load event
 * subscribes to selection, double-click, OK and Cancel. SelectionChanged keeps SelectedWorkpaper
 * in step with the grid. OK and double-click close with DialogResult.OK and keep that value, while
 * Cancel clears it before closing.
 */
using System;
using System.Windows.Forms;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Events;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// This class provide ability to hold the Select WorkPapers.
    /// </summary>
    public partial class SelectWorkPapersDialog : Form
    {
        #region Public Property(s)
        /// <summary>
        ///  This property hold the Office Data Provider for Current Account. 
        /// </summary>
        public OfficeDataProvider DataProvider { get; set; }

        /// <summary>
        /// This property hold the selected WorkPaper.
        /// </summary>
        public Workpaper SelectedWorkpaper { get; set; }
        #endregion

        #region Constructor

        public SelectWorkPapersDialog(EngagementBinder engagementBinder, Workpaper workpaper, OfficeDataProvider dataProvider)
        {
            InitializeComponent();

            SelectWorkPapersControl selectWorkPapersControl = elementHost1.Child as SelectWorkPapersControl;

            if (selectWorkPapersControl != null)
            {
                // Seeding the dialog's own property as well means that OK without any selection
                // change returns the workpaper passed in.
                SelectedWorkpaper = workpaper;
                selectWorkPapersControl.CurrentBinder = engagementBinder;
                selectWorkPapersControl.SelectedWorkpaper = workpaper;
                selectWorkPapersControl.DataProvider = dataProvider;
                // Called last so the control loads with the binder, selection and provider already
                // set.
                selectWorkPapersControl.Load();
            }

        }
        #endregion

        #region Event(s)
        //-----------------------------------------------------------------------------
        /// <summary>
        ///  This event will be triggered when SelectWorkPapersDialog loaded.
        /// </summary>
        //-----------------------------------------------------------------------------
        private void SelectWorkPapersDialog_Load(object sender, EventArgs e)
        {
            SelectWorkPapersControl selectWorkPapersControl = elementHost1.Child as SelectWorkPapersControl;

            if (selectWorkPapersControl == null)
                return;

            //Assigning the SelectWorkPapersControl events.
            selectWorkPapersControl.SelectionChanged += SelectWorkPapersControl_SelectionChanged;
            // Subscribed in the form's Load rather than the constructor, so any events the control
            // raises during the constructor's Load call reach no handler here.
            selectWorkPapersControl.RowDoubleClicked += SelectWorkPapersControl_RowDoubleClicked;
            selectWorkPapersControl.OkClicked += control_OkClicked;
            selectWorkPapersControl.CancelClicked += control_CancelClicked;
           
        }

        void control_CancelClicked(object sender, EventArgs e)
        {
            // Cleared so that a caller reading SelectedWorkpaper after Cancel gets null instead of
            // the last highlighted row.
            SelectedWorkpaper = null;
            DialogResult = DialogResult.Cancel;
            Close();
        }

        void control_OkClicked(object sender, EventArgs e)
        {
            // SelectedWorkpaper is left as it is; it holds the last value set by SelectionChanged
            // or by the constructor.
            DialogResult = DialogResult.OK;
            Close();
        }


        //-----------------------------------------------------------------------------
        /// <summary>
        ///  This event will be triggered when SelectWorkPapersControl RowDoubleClicked.
        /// </summary>
        //-----------------------------------------------------------------------------
        private void SelectWorkPapersControl_RowDoubleClicked(object sender, GenericEventArgs<object> e)
        {
            // Same outcome as OK: the dialog closes with whatever SelectionChanged last stored.
            DialogResult = DialogResult.OK;
            Close();
        }

        //-----------------------------------------------------------------------------
        /// <summary>
        ///  This event will be triggered when user select other row in grid.
        /// </summary>
        //-----------------------------------------------------------------------------
        private void SelectWorkPapersControl_SelectionChanged(object sender, EventArgs e)
        {
            // A null sender, or a control with nothing selected, sets SelectedWorkpaper to null,
            // so a later OK returns null.
            SelectWorkPapersControl selectWorkPapersControl = sender as SelectWorkPapersControl;
            if (selectWorkPapersControl != null && selectWorkPapersControl.SelectedWorkpaper != null)
                SelectedWorkpaper = selectWorkPapersControl.SelectedWorkpaper;
            else
                SelectedWorkpaper = null;
        }

        #endregion
    }
}

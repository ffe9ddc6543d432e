/*
 * Lets the user pick an assignee through the embedded SelectUserControl, shows the choice in a
 * text box, and reports OK or Cancel through OkCancelClicked. The assigned User object is mostly
 * changed in place: selection, Clear and Cancel pass other User objects to AssignedUser.Copy
 * instead of replacing the instance. Load takes a snapshot of AssignedUser into
 * _originalAssignedUser for Cancel to restore. Load then starts the data request on the child
 * control. Bindings read ClearButtonEnabled and SearchEnabled, which are refreshed through
 * PropertyChanged.
 */
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Roles;
using GarneBex.OfficeCommon.Services;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for AssignUserControl.xaml
    /// </summary>
    public partial class AssignUserControl : UserControl, INotifyPropertyChanged
    {
        #region fields
        private bool _searchEnabled;
        private User _assignedUser;
        /// <summary>
        /// Snapshot taken in Load and handed back to AssignedUser.Copy when Cancel is clicked.
        /// </summary>
        private User _originalAssignedUser;
        private OfficeDataProvider _dataProvider;
        #endregion

        #region properties
        public User AssignedUser
        {
            get
            {
                return _assignedUser;
            }
            set
            {
                // Runs only when a different instance is assigned. The in-place Copy paths skip
                // this setter, so they refresh the text box and ClearButtonEnabled themselves.
                if (_assignedUser != value)
                {
                    _assignedUser = value;
                    SetAssignedUserTextBox();
                    RaisePropertyChangedEvent("ClearButtonEnabled");
                }
            }
        }

        public bool ClearButtonEnabled => AssignedUser != null && _assignedUser.Id > 0;

        public bool SearchEnabled
        {
            get
            {
                return _searchEnabled;
            }
            set
            {
                if (_searchEnabled != value)
                {
                    _searchEnabled = value;
                    RaisePropertyChangedEvent("SearchEnabled");
                }
            }
        }
        #endregion

        #region delegates
        /// <summary>
        /// OK/Cancel
        /// </summary>
        public enum Okcancel
        {
            Ok,
            Cancel
        }

        /// <summary>
        /// Raised with Ok or Cancel. By the time Cancel is raised, AssignedUser has already been
        /// handed the snapshot.
        /// </summary>
        public event EventHandler<GenericEventArgs<Okcancel>> OkCancelClicked;
        #endregion

        #region ctor
        public AssignUserControl()
        {
            InitializeComponent();
            // Points the XAML bindings at this control's own properties.
            this.DataContext = this;
            
            this.SelectUserControl.SelectedUserChanged += SelectUserControl_SelectedUserChanged;

            SetAssignedUserTextBox();
        }
        #endregion

        #region methods   
        /// <summary>
        /// Set AssignedUser before calling this, because the Cancel snapshot is copied from it
        /// here.
        /// </summary>
        public void Load(OfficeDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
            RequestUserData();
            _originalAssignedUser = new User();
            _originalAssignedUser.Copy(AssignedUser);
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            this.SelectUserControl.ClearSelection();
            
            User copy = new User();  // create new instance to be sure that none is selected
            // The instance is kept so callers holding the reference see the change.
            AssignedUser.Copy(copy);

            SetAssignedUserTextBox();
            RaisePropertyChangedEvent("ClearButtonEnabled");
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            OkCancelClicked?.Invoke(this, new GenericEventArgs<Okcancel>(Okcancel.Ok));
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            AssignedUser.Copy(_originalAssignedUser);
            OkCancelClicked?.Invoke(this, new GenericEventArgs<Okcancel>(Okcancel.Cancel));
        }

        private void SetAssignedUserTextBox()
        {
            string assignedUserName = "<none>";
            if (_assignedUser != null && _assignedUser.Id > 0)
            {
                assignedUserName = _assignedUser.DisplayName;
            }

            AssignedUserNameTextBox.Text = assignedUserName;
        }

        private void SelectUserControl_SelectedUserChanged(object sender, EventArgs e)
        {
            // Null selections, such as after ClearSelection, leave the assignment unchanged.
            if(this.SelectUserControl.SelectedUser != null)
            {
                if (_assignedUser != null)
                {
                    AssignedUser.Copy(this.SelectUserControl.SelectedUser);
                }

                SetAssignedUserTextBox();
                RaisePropertyChangedEvent("ClearButtonEnabled");
            }
        }  

        private void RequestUserData()
        {
            // Enables searching before the child control starts loading users from the provider.
            SearchEnabled = true;

            // final load data
            this.SelectUserControl.RequestUserData(_dataProvider);            
        }
        #endregion

        #region PropertyChangedEvent
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChangedEvent(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}

using System;
using System.Windows.Forms;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    //// <summary>
    /// This class provide ability to hold the SignOff Initials.
    /// </summary>
    public partial class SignOffInitialsDialog : Form
    {
        #region Public Property(s)
        /// <summary>
        ///  This property hold the initials of the user.
        /// </summary>
        public string Initials { get; set; }
        #endregion

        #region Constructor

        public SignOffInitialsDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Method(s)

        private void SignOffInitialsDialog_Load(object sender, EventArgs e)
        {
            // The stored value fills both the property and the text box. Closing the form without
            // OK leaves Initials as it was read from the user settings.
            Initials = ReadStoredInitials();
            _txtInitials.Text = Initials;
        }

        /// <summary>
        /// This method provide the ability to read Stored Initials.
        /// </summary>
        private string ReadStoredInitials()
        {
            return UserIniService.Instance.IniReadValue("SectionGeneral", "Initials");
        }

        /// <summary>
        /// This method provide the ability to Write Initials.
        /// </summary>
        private void WriteInitials()
        {
            UserIniService.Instance.IniWriteValue("SectionGeneral", "Initials", Initials);
        }
        #endregion

        #region Event(s)
        private void _btnOk_Click(object sender, EventArgs e)
        {
            // Empty text keeps the dialog open because DialogResult stays unset. Text of only
            // spaces is accepted.
            if (String.IsNullOrEmpty(_txtInitials.Text))
            {
                MessageBox.Show("Please enter your initials.");
                _txtInitials.Focus();
            }
            else
            {
                Initials = _txtInitials.Text;
                // The value is saved only here, before DialogResult closes the modal dialog.
                WriteInitials();
                DialogResult = DialogResult.OK;
            }
        }
        #endregion
    }
}

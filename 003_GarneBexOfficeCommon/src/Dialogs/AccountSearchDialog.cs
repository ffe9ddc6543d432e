/*
 * Shows a hosted WPF account search control and records the account the user picks. The caller
 * sets CurrentSelection and DataProvider before showing the form, and the form passes both to the
 * control when it loads. Neither handler sets DialogResult, so a pick is seen through
 * CurrentAccount.
 */
using System;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.OfficeCommon.Controls;
using GarneBex.OfficeCommon.Services;

// ReSharper disable once CheckNamespace

namespace GarneBex.OfficeCommon.Dialogs
{
    public partial class AccountSearchDialog : Form
    {
        public OfficeDataProvider DataProvider { get; set; }
        public string CurrentSelection { get; set; }
        public Account CurrentAccount { get; set; }

        public AccountSearchDialog()
        {
            InitializeComponent();
        }

        private void AccountSearchControlOnItemSelected(object sender, GenericEventArgs<Account> e)
        {
            // The chosen account comes from the event data; cancelling leaves CurrentAccount
            // unchanged.
            CurrentAccount = e.Data;
            Close();
        }

        private void AccountSearchControlOnCancel(object sender, EventArgs e)
        {
            Close();
        }

        private void AccountSearchDialog_Load(object sender, EventArgs e)
        {
            AccountSearchControl control = elementHost1.Child as AccountSearchControl;
            if (control == null)
            {
                return;
            }

            // Read at load time, so changes made to these properties after the form loads do not
            // reach the control.
            control.InitialSearchText = CurrentSelection;
            control.OnCancel += AccountSearchControlOnCancel;
            control.OnItemSelected += AccountSearchControlOnItemSelected;
            control.DataProvider = DataProvider;
        }
    }
}

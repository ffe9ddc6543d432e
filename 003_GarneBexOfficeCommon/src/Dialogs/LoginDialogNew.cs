/*
 * Shows a login form that hosts a web browser pointed at the AF web server, and builds a session
 * from the hidden hdnLogin and hdnToken elements of the pages it loads. The constructor logs out
 * any current session, builds only the browser layout through InitializeComponentNew, and starts
 * the navigation. The three navigation handlers then collect Login and Token; once both are set,
 * the pair goes to SecurityService and the dialog closes with OK. A classic name-and-password path
 * also exists: LoadCredentials, SaveCredentials and ClearCredentials keep the remember-me values
 * in the user ini file, and the login button sends the typed values to SecurityService.Login.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarneBex.OfficeCommon.Properties;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    /// <summary>
    /// Afac-288 - Show the AF web UI in the login dialog.
    /// </summary>
    public class LoginDialogNew : Form
    {
        #region Public props

        /// <summary>
        /// When set, LoadCredentials puts this name in the user-name box and disables the box; when
        /// null or empty, the stored name is used and the box stays editable.
        /// </summary>
        public string OverrideLoginName {  get; set; }
        /// <summary>
        /// Login and Token are filled from the page's hidden elements and persist across
        /// navigations, so a value from one page can pair with one from a later page; both are
        /// reset to empty just before the dialog closes, so after OK the session is held by
        /// SecurityService, not here.
        /// </summary>
        public string Login { get; set; }
        public string Token { get; set; }

        #endregion

        #region Constructor

        public LoginDialogNew()
        {
            InitializeComponentNew();

            // Clears any existing session first, so the session in place when the dialog closes is
            // the one set from this dialog.
            SecurityService.Instance.LogOut();

            WebNavigation.ScriptErrorsSuppressed = true;

            string navAddIn = "AF-ADDIN: true";

            // The request carries the add-in marker twice, as the isAddin=true query parameter and
            // as the extra AF-ADDIN header; null post data makes it a GET, and the empty target
            // name loads the page in the control itself.
            WebNavigation.Navigate(new Uri(SecurityService.Instance.GetAFWebServerUrl()+ "?isAddin=true"), string.Empty, null, navAddIn);
        }

        #endregion

        #region Event Handling

        private void LoginDialog_Load(object sender, EventArgs e)
        {
            _labelTrCopyright.Text = "© 2012 Minerex Calleria. All rights reserved.";

            LoadCredentials();
        }

        private void _btnLogin_Click(object sender, EventArgs e)
        {
            // The message is reset on every attempt because an earlier failure may have switched
            // it to the connection-error text.
            _labelLoginFailed.Text = "Invalid Username or Password!";
            SecurityService.Instance.LogOut();

            _labelLoginFailed.Visible = false;
            Cursor = Cursors.WaitCursor;

            var isUriException = false;

            // The out flag selects the message: when true the label reads Connection error.,
            // otherwise it keeps the invalid-credentials text.
            if (!SecurityService.Instance.Login(_textName.Text, _textPassword.Text, "oberon", out isUriException))
            {
                if (isUriException)
                {
                    _labelLoginFailed.Text = "Connection error.";
                }
                _labelLoginFailed.Visible = true;
            }
            else
            {
                // On success the remember-me box decides whether the entered name and password are
                // written to the ini file or the stored pair is blanked.
                if (_checkRememberMe.Checked)
                {
                    SaveCredentials();
                }
                else
                {
                    ClearCredentials();
                }
                DialogResult = DialogResult.OK;
                Close();
            }

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Reads hdnLogin from the document still loaded while the browser starts leaving it, so a
        /// login value on the outgoing page is captured before that page is replaced.
        /// </summary>
        private void WebNavigation_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (WebNavigation.Document != null && WebNavigation.Document.Body != null)
            {
                var login = WebNavigation.Document.GetElementById("hdnLogin");

                if (login != null && !string.IsNullOrEmpty(login.InnerText))
                {
                    Login = login.InnerText;
                }
            }
        }

        /// <summary>
        /// Same lookup once the new page is reached; Login is only overwritten when the element is
        /// present and non-empty, so an earlier value survives pages that lack it.
        /// </summary>
        private void WebNavigation_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (WebNavigation.Document != null && WebNavigation.Document.Body != null)
            {
                var login = WebNavigation.Document.GetElementById("hdnLogin");

                if (login != null && !string.IsNullOrEmpty(login.InnerText))
                {
                    Login = login.InnerText;
                }
            }
        }

        private void WebNavigation_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (WebNavigation.Document != null && WebNavigation.Document.Body != null)
            {
                var login = WebNavigation.Document.GetElementById("hdnLogin");
                var token = WebNavigation.Document.GetElementById("hdnToken");

                if (token != null && !string.IsNullOrEmpty(token.InnerText))
                {
                    Token = token.InnerText;
                }
                if (login != null && !string.IsNullOrEmpty(login.InnerText))
                {
                    Login = login.InnerText;
                }

                // Completes only when both values are known, whether they were found on this page
                // or kept from earlier ones; for example, Login taken from the previous page plus
                // Token found here is enough.
                if (!string.IsNullOrEmpty(Token) && !string.IsNullOrEmpty(Login))
                {
                    SecurityService.Instance.SetCurrAuthorization(Token, Login);
                    DialogResult = DialogResult.OK;
                    Token = string.Empty;
                    Login = string.Empty;
                    Close();
                }
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The stored values are decrypted only when the LocalAuthToken entry holds something, and
        /// the remember-me box is then ticked; otherwise it stays cleared.
        /// </summary>
        private void LoadCredentials()
        {
            _checkRememberMe.Checked = false;

            // The user-name text is kept under the LocalAuthToken key and the password under
            // LocalUserName, the same pairing SaveCredentials writes, and the local variable names
            // follow it.
            var token = UserIniService.Instance.IniReadValue("SectionUser", "LocalAuthToken");
            var name = UserIniService.Instance.IniReadValue("SectionUser", "LocalUserName");

            if (!string.IsNullOrEmpty(token))
            {
                token = SecurityService.Instance.Decrypt(token);
                name = SecurityService.Instance.Decrypt(name);
                _checkRememberMe.Checked = true;
            }

            _textName.Text = string.IsNullOrEmpty(OverrideLoginName) ? token : OverrideLoginName;
            _textName.Enabled = string.IsNullOrEmpty(OverrideLoginName);

            // The stored password is filled in only when the name box shows the stored name, that
            // is when OverrideLoginName is empty or equals it; with any other override name the
            // password box is left as is.
            if (_textName.Text == token)
            {
                _textPassword.Text = name;
            }
        }

        private void SaveCredentials()
        {
            UserIniService.Instance.IniWriteValue("SectionUser", "LocalAuthToken", SecurityService.Instance.Encrypt(_textName.Text));
            UserIniService.Instance.IniWriteValue("SectionUser", "LocalUserName", SecurityService.Instance.Encrypt(_textPassword.Text));
        }

        private void ClearCredentials()
        {
            // Empty strings are read back by LoadCredentials as no stored login.
            UserIniService.Instance.IniWriteValue("SectionUser", "LocalAuthToken", string.Empty);
            UserIniService.Instance.IniWriteValue("SectionUser", "LocalUserName", string.Empty);
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox _pictureLoginBanner;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label _labelTrCopyright;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button _btnLogin;
        private System.Windows.Forms.CheckBox _checkRememberMe;
        private System.Windows.Forms.TextBox _textPassword;
        private System.Windows.Forms.TextBox _textName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _labelLoginFailed;
        private System.Windows.Forms.WebBrowser WebNavigation;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// 
        /// Afac-270 - Old custom login and auth mechanism.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginDialogNew));
            this._labelTrCopyright = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._labelLoginFailed = new System.Windows.Forms.Label();
            this._btnLogin = new System.Windows.Forms.Button();
            this._checkRememberMe = new System.Windows.Forms.CheckBox();
            this._textPassword = new System.Windows.Forms.TextBox();
            this._textName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._pictureLoginBanner = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureLoginBanner)).BeginInit();
            this.SuspendLayout();
            // 
            // _labelTrCopyright
            // 
            this._labelTrCopyright.AutoSize = true;
            this._labelTrCopyright.ForeColor = System.Drawing.Color.DarkGray;
            this._labelTrCopyright.Location = new System.Drawing.Point(7, 320);
            this._labelTrCopyright.Name = "_labelTrCopyright";
            this._labelTrCopyright.Size = new System.Drawing.Size(248, 13);
            this._labelTrCopyright.TabIndex = 2;
            this._labelTrCopyright.Text = "\\u00a9 2012 Minerex Calleria. All rights reserved.";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._labelLoginFailed);
            this.groupBox1.Controls.Add(this._btnLogin);
            this.groupBox1.Controls.Add(this._checkRememberMe);
            this.groupBox1.Controls.Add(this._textPassword);
            this.groupBox1.Controls.Add(this._textName);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(75, 116);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(299, 172);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            // 
            // _labelLoginFailed
            // 
            this._labelLoginFailed.AutoSize = true;
            this._labelLoginFailed.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelLoginFailed.ForeColor = System.Drawing.Color.Red;
            this._labelLoginFailed.Location = new System.Drawing.Point(75, 91);
            this._labelLoginFailed.Name = "_labelLoginFailed";
            this._labelLoginFailed.Size = new System.Drawing.Size(210, 14);
            this._labelLoginFailed.TabIndex = 5;
            this._labelLoginFailed.Text = "Invalid Username or Password!";
            this._labelLoginFailed.Visible = false;
            // 
            // _btnLogin
            // 
            this._btnLogin.BackColor = System.Drawing.SystemColors.Control;
            this._btnLogin.ForeColor = System.Drawing.SystemColors.ControlText;
            this._btnLogin.Location = new System.Drawing.Point(204, 114);
            this._btnLogin.Name = "_btnLogin";
            this._btnLogin.Size = new System.Drawing.Size(75, 43);
            this._btnLogin.TabIndex = 3;
            this._btnLogin.Text = "LOG IN";
            this._btnLogin.UseVisualStyleBackColor = false;
            this._btnLogin.Click += new System.EventHandler(this._btnLogin_Click);
            // 
            // _checkRememberMe
            // 
            this._checkRememberMe.AutoSize = true;
            this._checkRememberMe.Location = new System.Drawing.Point(20, 136);
            this._checkRememberMe.Name = "_checkRememberMe";
            this._checkRememberMe.Size = new System.Drawing.Size(94, 17);
            this._checkRememberMe.TabIndex = 4;
            this._checkRememberMe.Text = "Remember me";
            this._checkRememberMe.UseVisualStyleBackColor = true;
            // 
            // _textPassword
            // 
            this._textPassword.AcceptsReturn = true;
            this._textPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._textPassword.CausesValidation = false;
            this._textPassword.Location = new System.Drawing.Point(78, 68);
            this._textPassword.Name = "_textPassword";
            this._textPassword.PasswordChar = '*';
            this._textPassword.Size = new System.Drawing.Size(201, 20);
            this._textPassword.TabIndex = 2;
            // 
            // _textName
            // 
            this._textName.AcceptsReturn = true;
            this._textName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._textName.CausesValidation = false;
            this._textName.Enabled = false;
            this._textName.Location = new System.Drawing.Point(78, 34);
            this._textName.Name = "_textName";
            this._textName.Size = new System.Drawing.Size(201, 20);
            this._textName.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 71);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Password";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 37);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Username";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::GarneBex.OfficeCommon.Properties.Resources.tr_logo_36px;
            this.pictureBox1.InitialImage = global::GarneBex.OfficeCommon.Properties.Resources.tr_logo_36px;
            this.pictureBox1.Location = new System.Drawing.Point(324, 303);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(158, 38);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // _pictureLoginBanner
            // 
            this._pictureLoginBanner.Image = global::GarneBex.OfficeCommon.Properties.Resources.login_banner;
            this._pictureLoginBanner.InitialImage = global::GarneBex.OfficeCommon.Properties.Resources.login_banner;
            this._pictureLoginBanner.Location = new System.Drawing.Point(2, 2);
            this._pictureLoginBanner.Name = "_pictureLoginBanner";
            this._pictureLoginBanner.Size = new System.Drawing.Size(801, 98);
            this._pictureLoginBanner.TabIndex = 0;
            this._pictureLoginBanner.TabStop = false;
            // 
            // LoginDialogNew
            // 
            this.AcceptButton = this._btnLogin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(495, 344);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._labelTrCopyright);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this._pictureLoginBanner);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginDialogNew";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Login";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LoginDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pictureLoginBanner)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Afac-251 - Swap AF HTML, without URL authentication. 
        /// </summary>
        private void InitializeComponentNew()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginDialogNew));
            this.WebNavigation = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // WebNavigation
            // 
            this.WebNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WebNavigation.Location = new System.Drawing.Point(0, 0);
            this.WebNavigation.MinimumSize = new System.Drawing.Size(20, 20);
            this.WebNavigation.Name = "WebNavigation";
            this.WebNavigation.Size = new System.Drawing.Size(834, 592);
            this.WebNavigation.TabIndex = 0;
            // These three subscriptions are what connect the page-reading handlers; without them
            // no page could set the session.
            this.WebNavigation.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.WebNavigation_DocumentCompleted);
            this.WebNavigation.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.WebNavigation_Navigated);
            this.WebNavigation.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.WebNavigation_Navigating);
            // 
            // FrmLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 592);
            this.Controls.Add(this.WebNavigation);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GarneBex - Login";
            this.ResumeLayout(false);
        }
        #endregion
    }

}

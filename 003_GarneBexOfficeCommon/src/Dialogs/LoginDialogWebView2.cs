/*
 * Shows the AF web login page in an embedded WebView2 control and waits for the page to post a
 * JSON message that carries a token and an e-mail. The constructor logs out any session and starts
 * LoadBrowser, which finishes after the constructor returns. When messages have supplied both
 * values, they go to SecurityService and the dialog closes with OK.
 */
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static System.Environment;
using SpecialFolder = System.Environment.SpecialFolder;
using WebView2 = Microsoft.Web.WebView2.WinForms.WebView2;
using Microsoft.Web.WebView2.Core;
using GarneBex.OfficeCommon.Services;

namespace GarneBex.OfficeCommon.Dialogs
{
    public class LoginDialogWebView2 : Form
    {
        private System.ComponentModel.IContainer components = null;
        private WebView2 webView2Nav;

        public string OverrideLoginName { get; set; }
        public string Login { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Target type of the JSON message; Newtonsoft matches the Aftoken and Afemail property
        /// names without regard to case.
        /// </summary>
        public class UserLogin
        {
            public string Aftoken { get; set; }
            public string Afemail { get; set; }
        }
        public LoginDialogWebView2()
        {
            InitializeComponent();
            SecurityService.Instance.LogOut();
            LoadBrowser();

        }
        private void webView2Nav_MessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                LoginDialogWebView2.UserLogin usr = JsonConvert.DeserializeObject<LoginDialogWebView2.UserLogin>(e.WebMessageAsJson);
                var token = usr.Aftoken;
                var email = usr.Afemail;


                if (token != null && !string.IsNullOrEmpty(token))
                {
                    Token = token;
                }
                if (email != null && !string.IsNullOrEmpty(email))
                {
                    Login = email;
                }

                // Values accumulate across messages, so the token and the e-mail may arrive in
                // separate messages.
                if (!string.IsNullOrEmpty(Token) && !string.IsNullOrEmpty(Login))
                {
                    SecurityService.Instance.SetCurrAuthorization(Token, Login);
                    DialogResult = DialogResult.OK;
                    Token = string.Empty;
                    Login = string.Empty;
                    Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private async void LoadBrowser()
        {
            // Browser data such as cookies is kept in a GarneBex folder under the local
            // application data folder.
            var userDataFolder = GetFolderPath(SpecialFolder.LocalApplicationData) + @"\GarneBex";
            var env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
            // The core must be ready before Source is set, so the navigation waits for both
            // awaits.
            await webView2Nav.EnsureCoreWebView2Async(env);
            webView2Nav.Source = new Uri(SecurityService.Instance.GetAFWebServerUrl() + "?isAddin=true");

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The form icon is loaded from LoginDialogNew's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginDialogNew));
            this.webView2Nav = new WebView2();
            ((System.ComponentModel.ISupportInitialize)(this.webView2Nav)).BeginInit();
            this.SuspendLayout();
            // 
            // webView2Nav
            // 
            this.webView2Nav.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView2Nav.CreationProperties = null;
            this.webView2Nav.Location = new System.Drawing.Point(0, 0);
            this.webView2Nav.MinimumSize = new System.Drawing.Size(20, 20);
            this.webView2Nav.Name = "webView2Nav";
            this.webView2Nav.Size = new System.Drawing.Size(834, 592);
            this.webView2Nav.TabIndex = 0;
            this.webView2Nav.ZoomFactor = 1D;
            this.webView2Nav.WebMessageReceived += new System.EventHandler<CoreWebView2WebMessageReceivedEventArgs>(this.webView2Nav_MessageReceived);
            // 
            // LoginDialogWebView2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 592);
            this.Controls.Add(this.webView2Nav);
            this.Name = "LoginDialogWebView2";
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "GarneBex - Login";
            ((System.ComponentModel.ISupportInitialize)(this.webView2Nav)).EndInit();
            this.ResumeLayout(false);
        }

    }
}

using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Security;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.Presenters.Web;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// The add-in's session with the service: the token every request carries and the login it
    /// belongs to. The service's address comes from the GARNEBEX_SERVICE_URL environment variable,
    /// read once when the session is first used; every base URL of UrlBuilder points there.
    /// </summary>
    public class SecurityService
    {
        public const string ServiceUrlSetting = "GARNEBEX_SERVICE_URL";

        private static readonly Lazy<SecurityService> _instance = new Lazy<SecurityService>(() => new SecurityService());

        private string _authToken;
        private string _login;

        private SecurityService()
        {
            var url = (Environment.GetEnvironmentVariable(ServiceUrlSetting) ?? string.Empty).TrimEnd('/');
            UrlBuilder.Instance.Load(url, url, url, url, url, url, url, url, url, url,
                url, url, url, url, url, url, url, url, url, url);
        }

        public static SecurityService Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// Raised by SetCurrAuthorization, so once for each sign-in, whether by the web dialogs or
        /// by Login.
        /// </summary>
        public event EventHandler SuccessfulLoginCompleted;

        public event EventHandler LogoutCompleted;

        /// <summary>
        /// A local check only; the service itself answers 401 once the token is no longer valid.
        /// </summary>
        public bool IsAuthTokenValid()
        {
            return !string.IsNullOrEmpty(_authToken);
        }

        public string GetCurrAuthToken()
        {
            return _authToken;
        }

        public void ClearCurrAuthToken()
        {
            _authToken = null;
        }

        public void SetCurrAuthorization(string token, string login)
        {
            _authToken = token;
            _login = login;
            SuccessfulLoginCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void LogOut()
        {
            _authToken = null;
            _login = null;
            LogoutCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Signs in with a user name and password. False when the service refuses them; a
        /// service that can't be reached also sets isUriException.
        /// </summary>
        public bool Login(string user, string password, string product, out bool isUriException)
        {
            isUriException = false;
            AuthMfaResponse response;
            try
            {
                response = new RestServiceInvokeOperation<UserAuthenticationContract, AuthMfaResponse>(null)
                    .PostSync("Security/Authenticate", new UserAuthenticationContract { LoginName = user, Password = password });
            }
            catch (GarneBexException ex)
            {
                isUriException = ex.Error == null || (ex.Error.ErrorType != GarneBexErrorType.UserAuthenticationFailed
                                                      && ex.Error.ErrorType != GarneBexErrorType.InvalidAuthenticationGuid);
                return false;
            }
            catch (Exception ex)
            {
                OfficeLogger.Log("Login() : " + ex.Message);
                isUriException = true;
                return false;
            }

            if (response == null || !response.Success || string.IsNullOrEmpty(response.AuthToken))
            {
                return false;
            }

            // Outside the try: a failing SuccessfulLoginCompleted handler is not a refused sign-in.
            SetCurrAuthorization(response.AuthToken, user);
            return true;
        }

        /// <summary>
        /// Without forceLogin a valid session is kept. Otherwise the web sign-in dialog is shown;
        /// it ends the old session and hands the new token to SetCurrAuthorization.
        /// </summary>
        public bool ConfirmLogin(bool forceLogin, string docUserName)
        {
            if (!forceLogin && IsAuthTokenValid())
            {
                return true;
            }

            using (var dialog = new LoginDialogWebView2 { OverrideLoginName = docUserName })
            {
                return dialog.ShowDialog() == DialogResult.OK && IsAuthTokenValid();
            }
        }

        /// <summary>
        /// True when the current session is valid and, if the document names a user, belongs to
        /// that user.
        /// </summary>
        public bool AlreadyHasLoginCredentials(string docUserName)
        {
            return IsAuthTokenValid()
                   && (string.IsNullOrEmpty(docUserName) || string.Equals(docUserName, _login, StringComparison.OrdinalIgnoreCase));
        }

        public string GetAFWebServerUrl()
        {
            return UrlBuilder.Instance.BaseWebsiteUrl + "/Login";
        }

        /// <summary>
        /// Reversible for the current Windows user only (DPAPI).
        /// </summary>
        public string Encrypt(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        public string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// The culture name the add-in formats with, such as "en-US" or "en-GB": the user's
        /// culture, or "en-US" when it has no name.
        /// </summary>
        public string GetAfLanguage()
        {
            var name = CultureInfo.CurrentCulture.Name;
            return string.IsNullOrEmpty(name) ? "en-US" : name;
        }
    }
}

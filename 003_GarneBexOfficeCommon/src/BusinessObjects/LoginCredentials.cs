/*
 * Holds a login name and a password as bindable properties; each setter skips unchanged values and
 * otherwise notifies through the base class's ValidateAndNotifyPropertyChanged.
 */
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.OfficeCommon.BusinessObjects
{
    public class LoginCredentials : BusinessObjectBase
    {
        private string _loginName;
        /// <summary>
        /// String == compares contents, so assigning an equal but separate string instance raises
        /// no notification.
        /// </summary>
        public string LoginName { get { return _loginName; } set { if (_loginName == value) return; _loginName = value; ValidateAndNotifyPropertyChanged(nameof(LoginName), _loginName); } }

        private string _password;
        public string Password { get { return _password; } set { if (_password == value) return; _password = value; ValidateAndNotifyPropertyChanged(nameof(Password), _password); } }

        public override void Copy(BusinessObjectBase sourceObject)        {            
        }

        protected override void DefineBusinessRules()        {
        }
    }
}

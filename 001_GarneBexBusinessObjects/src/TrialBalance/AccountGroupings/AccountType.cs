/*
 * Represents an account type with a numeric key, a code and a description. The attributes declare
 * the code as 1 to 15 characters and the description as 1 to 50. The two string setters notify
 * only on a real change, while AccountTypeKey is a plain auto-property that never notifies. Copy
 * overwrites all three values from another AccountType and does nothing for any other input.
 */
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class AccountType : BusinessObjectBase
    {
        private string _code;
        private string _codeDescription;

        public int AccountTypeKey { get; set; }

        [Display(Name = "Code")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)]
        public string Code
        {
            get { return _code; }
            set
            {
                if (_code == value) return;
                _code = value;
                ValidateAndNotifyPropertyChanged("Code", _code);
            }
        }

        [Display(Name = "Code Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public string CodeDescription
        {
            get { return _codeDescription; }
            set
            {
                if (_codeDescription == value) return;
                _codeDescription = value;
                ValidateAndNotifyPropertyChanged("CodeDescription", _codeDescription);
            }
        }

        /// <summary>
        /// Copy attributes from one version of this class to another
        /// </summary>
        /// <param name="sourceObject">Other instance of this class</param>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            // The as-cast turns a null source, or one of another type, into an early return that
            // leaves this instance unchanged.
            AccountType tempObject = sourceObject as AccountType;
            if (tempObject == null) return;
            AccountTypeKey = tempObject.AccountTypeKey;
            Code = tempObject.Code;
            CodeDescription = tempObject.CodeDescription;
        }

        protected override void DefineBusinessRules()
        {
            //We dont have any
        }
    }
}

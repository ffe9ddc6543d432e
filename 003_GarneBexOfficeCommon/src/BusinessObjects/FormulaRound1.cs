/*
 * A bindable settings object that holds one account number, a report options id and a set of
 * on/off flags choosing which account fields to use. Every property follows the same setter
 * pattern: it returns early when the new value equals the stored one, and otherwise stores it and
 * then calls the base class's ValidateAndNotifyPropertyChanged with the property name and the new
 * value. The flags are independent, and nothing here keeps them mutually exclusive.
 */
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.OfficeCommon.BusinessObjects
{
    public class FormulaRound1 : BusinessObjectBase
    {
        private string _accountNumber;
        public string AccountNumber
        {
            get { return _accountNumber; }
            set
            {
				// The early return means reassigning the same string, including null to null,
				// raises no validation or change notification.
				if (_accountNumber == value) return;
                // The field is set before the call so that the base class sees the new value
                // whether it reads the argument or the property.
                _accountNumber = value;
                ValidateAndNotifyPropertyChanged(nameof(AccountNumber), _accountNumber);
            }

        }

        private bool _useAccountNumber;
        public bool UseAccountNumber
        {
            get { return _useAccountNumber; }
            set
            {
                if (_useAccountNumber == value) return;
                _useAccountNumber = value;
                ValidateAndNotifyPropertyChanged(nameof(UseAccountNumber), _useAccountNumber);
            }
        }

        private bool _useDescription;
        public bool UseDescription
        {
            get { return _useDescription; }
            set
            {
                if (_useDescription == value) return;
                _useDescription = value;
                ValidateAndNotifyPropertyChanged(nameof(UseDescription), _useDescription);
            }
        }

        private bool _useAccountType;
        public bool UseAccountType
        {
            get { return _useAccountType; }
            set
            {
                if (_useAccountType == value) return;
                _useAccountType = value;
                ValidateAndNotifyPropertyChanged(nameof(UseAccountType), _useAccountType);
            }
        }

        private bool _useUnadjBal;
        public bool UseUnadjBal
        {
            get { return _useUnadjBal; }
            set
            {
                if (_useUnadjBal == value) return;
                _useUnadjBal = value;
                ValidateAndNotifyPropertyChanged(nameof(UseUnadjBal), _useUnadjBal);
            }
        }

        private bool _useAdjBal;
        public bool UseAdjBal
        {
            get { return _useAdjBal; }
            set
            {
                if (_useAdjBal == value) return;
                _useAdjBal = value;
                ValidateAndNotifyPropertyChanged(nameof(UseAdjBal), _useAdjBal);
            }
        }

        private bool _useAdjJeBal;
        public bool UseAdjJeBal
        {
            get { return _useAdjJeBal; }
            set
            {
                if (_useAdjJeBal == value) return;
                _useAdjJeBal = value;
                ValidateAndNotifyPropertyChanged(nameof(UseAdjJeBal), _useAdjJeBal);
            }
        }

        private int _reportOptionsId;
        /// <summary>
        /// Same equality guard as the other setters; because this is an int compare, setting 0 on a
        /// new object does nothing, since 0 is already the default.
        /// </summary>
        public int ReportOptionsId { get { return _reportOptionsId; } set { if (_reportOptionsId == value) return; _reportOptionsId = value; ValidateAndNotifyPropertyChanged(nameof(ReportOptionsId), _reportOptionsId); } }

	    public override void Copy(BusinessObjectBase sourceObject)
        {            
        }

        protected override void DefineBusinessRules()
        {
        }
    }
}

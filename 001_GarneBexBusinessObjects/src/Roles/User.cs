/*
 * Models an application user with identity, login and display data, the file system source and id,
 * admin and security flags, and a list of assigned security roles. It also has view-state values
 * (IsChecked, IsAssignedStaff, AccountStatus) that data-contract serialization skips. The
 * constructor sets the default FileSystemSource and an empty role list directly in the fields.
 * Copy and GetCopy move the same eleven scalar values. DefineBusinessRules registers one rule on
 * DisplayName that rejects a named user whose Id is not positive.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GarneBex.BusinessObjects.Confirmation.Entity;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.BusinessObjects;

namespace GarneBex.BusinessObjects.Roles
{
    public class User : BusinessObjectBase
    {
        /// <summary>
        /// AssignedToUserRule reads this value, so changing Id can change whether the DisplayName
        /// rule passes.
        /// </summary>
        private int _id;
        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }

        /// <summary>
        /// Starts at the value the constructor assigns. Copy and GetCopy carry it across along with
        /// FileSystemId.
        /// </summary>
        private FileSystemSource _fileSystemSource;
        public FileSystemSource FileSystemSource
        {
            get
            {
                return _fileSystemSource;
            }
            set
            {
                if (_fileSystemSource != value)
                {
                    _fileSystemSource = value;
                    ValidateAndNotifyPropertyChanged("FileSystemSource", _fileSystemSource);
                }
            }
        }

        private string _fileSystemId;
        public string FileSystemId
        {
            get
            {
                return _fileSystemId;
            }
            set
            {
                if (_fileSystemId != value)
                {
                    _fileSystemId = value;
                    ValidateAndNotifyPropertyChanged("FileSystemId", _fileSystemId);
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one has no equality check. Every assignment, even of the
        /// same value, calls ValidateAndNotifyPropertyChanged, so Copy and GetCopy always notify
        /// for DisplayName.
        /// </summary>
        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                ValidateAndNotifyPropertyChanged("DisplayName", _displayName);
            }
        }
        private string _loginName;
        public string LoginName
        {
            get
            {
                return _loginName;
            }
            set
            {
                if (_loginName != value)
                {
                    _loginName = value;
                    ValidateAndNotifyPropertyChanged("LoginName", _loginName);
                }
            }
        }

        /// <summary>
        /// Each of these boolean flags notifies only when its value flips. Assigning the current
        /// value is ignored.
        /// </summary>
        private bool _isSysAdmin;
        public bool IsSysAdmin
        {
            get
            {
                return _isSysAdmin;
            }
            set
            {
                if (_isSysAdmin != value)
                {
                    _isSysAdmin = value;
                    ValidateAndNotifyPropertyChanged("IsSysAdmin", _isSysAdmin);
                }
            }
        }

        private bool _isFirmSetupUser;
        public bool IsFirmSetupUser
        {
            get
            {
                return _isFirmSetupUser;
            }
            set
            {
                if (_isFirmSetupUser != value)
                {
                    _isFirmSetupUser = value;
                    ValidateAndNotifyPropertyChanged("IsFirmSetupUser", _isFirmSetupUser);
                }
            }
        }

        private bool _forcePasswordChange;
        public bool ForcePasswordChange
        {
            get
            {
                return _forcePasswordChange;
            }
            set
            {
                if (_forcePasswordChange != value)
                {
                    _forcePasswordChange = value;
                    ValidateAndNotifyPropertyChanged("ForcePasswordChange", _forcePasswordChange);
                }
            }
        }

        private bool _multiFactorEnabled;
        public bool MultiFactorEnabled
        {
            get
            {
                return _multiFactorEnabled;
            }
            set
            {
                if (_multiFactorEnabled != value)
                {
                    _multiFactorEnabled = value;
                    ValidateAndNotifyPropertyChanged("MultiFactorEnabled", _multiFactorEnabled);
                }
            }
        }

        private string _initials;
        public string Initials
        {
            get
            {
                return _initials;
            }
            set
            {
                if (_initials != value)
                {
                    _initials = value;
                    ValidateAndNotifyPropertyChanged("Initials", _initials);
                }
            }
        }

        private string _smartMetadata;
        public string SmartMetadata
        {
            get
            {
                return _smartMetadata;
            }
            set
            {
                if (_smartMetadata != value)
                {
                    _smartMetadata = value;
                    ValidateAndNotifyPropertyChanged("SmartMetadata", _smartMetadata);
                }
            }
        }

        private bool _isChecked;
        /// <summary>
        /// IgnoreDataMember on this property, IsAssignedStaff and AccountStatus keeps these
        /// view-state values out of data-contract serialization.
        /// </summary>
        [IgnoreDataMember]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    ValidateAndNotifyPropertyChanged("IsChecked", _isChecked);
                }
            }
        }

        private bool _isAssignedStaff;
        [IgnoreDataMember]
        public bool IsAssignedStaff
        {
            get
            {
                return _isAssignedStaff;
            }
            set
            {
                if (_isAssignedStaff != value)
                {
                    _isAssignedStaff = value;
                    ValidateAndNotifyPropertyChanged("IsAssignedStaff", _isAssignedStaff);
                }
            }
        }

        /// <summary>
        /// The setter compares list references, so adding or removing roles in the existing list
        /// raises no notification. Only assigning a different list does.
        /// </summary>
        private List<SecurityRole> _securityRoles;
        public List<SecurityRole> SecurityRoles
        {
            get
            {
                return _securityRoles;
            }
            set
            {
                if (_securityRoles != value)
                {
                    _securityRoles = value;
                    ValidateAndNotifyPropertyChanged("SecurityRoles", _securityRoles);
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it skips ValidateAndNotifyPropertyChanged, and neither Copy
        /// nor GetCopy carries it.
        /// </summary>
        public ConfirmationUser ConfirmationUser { get; set; }

        private UserStatusType _accountStatus;
        [IgnoreDataMember]
        public UserStatusType AccountStatus
        {
            get
            {
                return _accountStatus;
            }
            set
            {
                if (_accountStatus != value)
                {
                    _accountStatus = value;
                    ValidateAndNotifyPropertyChanged("AccountStatus", _accountStatus);
                }
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so construction raises no notifications.
        /// SecurityRoles starts as an empty list rather than null.
        /// </summary>
        public User()
        {
            _fileSystemSource = FileSystemSource.GoFileRoom;
            _securityRoles = new List<SecurityRole>();
        }

        /// <summary>
        /// Direct cast, so a source of another type throws InvalidCastException. Only the eleven
        /// scalar fields are copied; SecurityRoles, ConfirmationUser, IsChecked, IsAssignedStaff
        /// and AccountStatus keep this instance's values.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var tempObject = (User)sourceObject;
            this.Id = tempObject.Id;
            this.FileSystemSource = tempObject.FileSystemSource;
            this.FileSystemId = tempObject.FileSystemId;
            this.DisplayName = tempObject.DisplayName;
            this.LoginName = tempObject.LoginName;
            this.IsSysAdmin = tempObject.IsSysAdmin;
            this.IsFirmSetupUser = tempObject.IsFirmSetupUser;
            this.ForcePasswordChange = tempObject.ForcePasswordChange;
            this.MultiFactorEnabled = tempObject.MultiFactorEnabled;
            this.Initials = tempObject.Initials;
            this.SmartMetadata = tempObject.SmartMetadata;
        }
        /// <summary>
        /// Creates a new User through the constructor, so the copy gets a fresh empty SecurityRoles
        /// list rather than this user's roles. The other fields that Copy leaves out also stay at
        /// their defaults.
        /// </summary>
        public User GetCopy()
        {
            return new User
            {
                Id = this.Id,
                FileSystemSource = this.FileSystemSource,
                FileSystemId = this.FileSystemId,
                DisplayName = this.DisplayName,
                LoginName = this.LoginName,
                IsSysAdmin = this.IsSysAdmin,
                IsFirmSetupUser = this.IsFirmSetupUser,
                ForcePasswordChange = this.ForcePasswordChange,
                MultiFactorEnabled = this.MultiFactorEnabled,
                Initials = this.Initials,
                SmartMetadata = this.SmartMetadata,
            };
        }
        /// <summary>
        /// Fails only when Id is zero or negative while DisplayName has text. For example, Id 0
        /// with DisplayName "abc" gives false, Id 0 with a null or empty DisplayName gives true,
        /// and Id 7 gives true whatever the name.
        /// </summary>
        private bool AssignedToUserRule()
        {
            if (this.Id <= 0 && !string.IsNullOrEmpty(this.DisplayName)) //While creating new user manually (non-sm) id will be not there
                return false;
            return true;
        }
        protected override void DefineBusinessRules()
        {
            #region Rules

            // Attaches AssignedToUserRule to the DisplayName property name with the given message.
            // It is the only rule this class defines.
            AddBusinessRule("DisplayName", "User name is invalid", AssignedToUserRule);
            #endregion
        }
    }
}

/*
 * Represents a security role with an id, a name, a description, and disabled and admin flags. It
 * also has an IsChecked selection flag that is marked to be left out of data-contract
 * serialization. The string setters turn null into an empty string, so Name and Description are
 * never null, and every setter notifies only on a real change. Copy overwrites this instance from
 * another role, while GetCopy builds a new role with the same six values.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Roles
{
    public class SecurityRole : BusinessObjectBase
    {
        private int _id;
        [Required]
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
        /// Starts as empty rather than null to match the setter's normalisation. The attributes
        /// declare Name required with at most 50 characters.
        /// </summary>
        private string _name = string.Empty;
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters.")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Because null is normalised before the comparison, assigning null to a role whose
                // Name is already empty counts as no change and raises no notification.
                value = value ?? string.Empty;
                if (_name != value)
                {
                    _name = value;
                    ValidateAndNotifyPropertyChanged("Name", _name);
                }
            }
        }

        /// <summary>
        /// Optional text capped at 100 characters by its attribute, normalised the same way as
        /// Name.
        /// </summary>
        private string _description = string.Empty;
        [StringLength(100, ErrorMessage = "Maximum length is 100 characters.")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                value = value ?? string.Empty;
                if (_description != value)
                {
                    _description = value;
                    ValidateAndNotifyPropertyChanged("Description", _description);
                }
            }
        }

        private bool _isDisabled;
        [Required]
        public bool IsDisabled
        {
            get
            {
                return _isDisabled;
            }
            set
            {
                if (_isDisabled != value)
                {
                    _isDisabled = value;
                    ValidateAndNotifyPropertyChanged("IsDisabled", _isDisabled);
                }
            }
        }

        private bool _isAdmin;
        public bool IsAdmin
        {
            get
            {
                return _isAdmin;
            }
            set
            {
                if (_isAdmin != value)
                {
                    _isAdmin = value;
                    ValidateAndNotifyPropertyChanged("IsAdmin", _isAdmin);
                }
            }
        }

        private bool _isChecked;
        /// <summary>
        /// IgnoreDataMember keeps this selection flag out of data-contract serialization, yet Copy
        /// and GetCopy still carry it between instances.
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

        /// <summary>
        /// Direct cast, so a source of another type throws InvalidCastException. Values go through
        /// the setters and only differing ones notify.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var tempObject = (SecurityRole)sourceObject;
            this.Id = tempObject.Id;
            this.Name = tempObject.Name;
            this.Description = tempObject.Description;
            this.IsDisabled = tempObject.IsDisabled;
            this.IsAdmin = tempObject.IsAdmin;
            this.IsChecked = tempObject.IsChecked;
        }
        /// <summary>
        /// Returns an independent instance. The object initializer runs the setters on the new
        /// role, which starts from empty strings and false flags.
        /// </summary>
        public SecurityRole GetCopy()
        {
            return new SecurityRole
            {
                Id = Id,
                Name = Name,
                Description = Description,
                IsDisabled = IsDisabled,
                IsAdmin = IsAdmin,
                IsChecked = IsChecked
            };
        }

        protected override void DefineBusinessRules()
        {
            //We dont have any
        }
    }
}

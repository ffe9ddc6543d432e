/*
 * Represents a division of a trial balance as a bindable object whose setters notify only on a
 * real change. Name and Description convert null to an empty string, and Id and Name changes also
 * notify DisplayName because DisplayName is derived from them. Copy fills an existing instance,
 * while GetCopy builds a new one.
 */
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class Division : BusinessObjectBase
    {

        /// <summary>
        /// Both start as empty strings and the setters replace null with an empty string, so
        /// neither is ever null.
        /// </summary>
        private string _name = string.Empty;
        private string _description = string.Empty;
        private int _id;

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    ValidateAndNotifyPropertyChanged("IsSelected", _isSelected);
                }
            }
        }

        /// <summary>
        /// RequiredAttribute passes for any non-nullable int or bool, so here and on IsDisabled it
        /// never fails.
        /// </summary>
        [Required]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                    ValidateAndNotifyPropertyChanged("DisplayName", DisplayName);
                }
            }
        }

        [Required(ErrorMessage = "The Division field is required.")]
        [StringLength(64, ErrorMessage = "Maximum length is 64 characters.")]

        public string Name
        {
            get { return _name; }
            set
            {
                // With null turned into an empty string first, setting null on an empty name
                // counts as no change and raises nothing.
                value = value ?? string.Empty;
                if (_name != value)
                {
                    _name = value;
                    ValidateAndNotifyPropertyChanged("Name", _name);
                    ValidateAndNotifyPropertyChanged("DisplayName", DisplayName);
                }
            }
        }

        [Required]
        [StringLength(100, ErrorMessage = "Maximum length is 100 characters.")]
        public string Description
        {
            get { return _description; }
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
            get { return _isDisabled; }
            set
            {
                if (_isDisabled != value)
                {
                    _isDisabled = value;
                    ValidateAndNotifyPropertyChanged("IsDisabled", _isDisabled);
                }
            }
        }

        private int _trialBalanceKey;
        public int TrialBalanceKey
        {
            get { return _trialBalanceKey; }
            set
            {
                if (_trialBalanceKey != value)
                {
                    _trialBalanceKey = value;
                    ValidateAndNotifyPropertyChanged("TrialBalanceKey", _trialBalanceKey);
                }
            }
        }

        public bool NameOrStatusChanged { get; set; }

        /// <summary>
        /// When Id is positive it shows "Name | Description", otherwise only the name. For example,
        /// Id 5, "East" and "Eastern region" give "East | Eastern region"; Id 0 gives "East".
        /// </summary>
        public string DisplayName 
        {
            get 
            {
                var value = (Id > 0) ? $"{Name} | {Description}" : Name;
                return value;
            } 
        }

        /// <summary>
        /// The cast throws when the source is not a Division. Values go through the setters, so
        /// each changed property notifies; NameOrStatusChanged is copied too.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var div = (Division) sourceObject;
            Id = div.Id;
            Name = div.Name;
            Description = div.Description;
            IsDisabled = div.IsDisabled;
            TrialBalanceKey = div.TrialBalanceKey;
            NameOrStatusChanged = div.NameOrStatusChanged;
            IsSelected = div.IsSelected;
        }

        /// <summary>
        /// Unlike Copy, this returns a fresh instance and leaves NameOrStatusChanged at false.
        /// </summary>
        public Division GetCopy()
        {
            var item = new Division()
            {
                Id = Id,
                Name = Name,
                Description = Description,
                IsDisabled = IsDisabled,
                TrialBalanceKey = TrialBalanceKey,
                IsSelected = IsSelected
            };
            return item;
        }

        /// <summary>
        /// Registers no rules of its own.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }
    }
}

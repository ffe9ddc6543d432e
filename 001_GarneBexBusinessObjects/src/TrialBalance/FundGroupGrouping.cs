/*
 * Holds a fund group grouping with its mask, its disabled and firm-level flags and its categories
 * and sets. Description is checked by two business rules rather than by annotations, while Mask
 * uses Required and StringLength annotations. Copy gives this instance its own copies of both
 * child collections, built through the children's Copy methods.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.UserInterface;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundGroupGrouping : EditableDescriptionBase
    {
        private string _description;
        private string _mask;
        private bool _isDisabled;

        public int Id { get; set; }

        public override int DisplayIndex { get; set; }

        public bool FirmLevel { get; set; }

        public ObservableCollection<FundGroupCategory> Categories { get; set; }
        public ObservableCollection<FundGroupSet> Sets { get; set; }

        /// <summary>
        /// Only a display annotation is applied; the required and length checks come from
        /// DefineBusinessRules.
        /// </summary>
        [Display(Name = "Description")]
        public override string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                {
                    return;
                }

                _description = value;
                ValidateAndNotifyPropertyChanged("Description", _description);
            }
        }

        /// <summary>
        /// Required, 1 to 65 characters.
        /// </summary>
        [Display(Name = "Mask")]
        [Required]
        [StringLength(65, ErrorMessage = "Maximum length is 65 characters", MinimumLength = 1)]
        public string Mask
        {
            get { return _mask; }
            set
            {
                if (_mask == value)
                {
                    return;
                }

                _mask = value;
                ValidateAndNotifyPropertyChanged("Mask", _mask);
            }
        }

        [Display(Name = "IsDisabled")]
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

        /// <summary>
        /// True when the mask contains an S in either case; for example "FFF-SS" gives true and
        /// "FFF" gives false. It reads the field directly, raises no notification of its own when
        /// Mask changes, and IgnoreDataMember leaves it out of data contract serialisation.
        /// </summary>
        [IgnoreDataMember]
        public bool MaskHasSubFunds
        {
            get
            {
                bool hasSubFunds = false;
                if (!string.IsNullOrEmpty(_mask) && _mask.ToUpper().Contains("S"))
                    hasSubFunds = true;
                return hasSubFunds;
            }
        }

        /// <summary>
        /// Both collections start empty, never null.
        /// </summary>
        public FundGroupGrouping()
        {
            Categories = new ObservableCollection<FundGroupCategory>();
            Sets = new ObservableCollection<FundGroupSet>();
        }

        /// <summary>
        /// Copies all the properties from the provided group grouping into this group grouping instance
        /// </summary>
        /// <param name="sourceObject">Object to copy</param>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            // With as instead of a cast, a null source or one of another type is silently ignored
            // and nothing changes.
            var groupingToCopy = sourceObject as FundGroupGrouping;

            if (groupingToCopy == null)
            {
                return;
            }
            Id = groupingToCopy.Id;
            DisplayIndex = groupingToCopy.DisplayIndex;
            Description = groupingToCopy.Description;
            Mask = groupingToCopy.Mask;
            FirmLevel = groupingToCopy.FirmLevel;
            IsDisabled = groupingToCopy.IsDisabled;
            // Unlike the scalar values, both collections are always replaced, so a source with
            // null collections leaves this instance with empty ones.
            Categories = new ObservableCollection<FundGroupCategory>();

            if (groupingToCopy.Categories != null)
            {
                foreach (var item in groupingToCopy.Categories)
                {
                    var newItem = new FundGroupCategory();
                    // FundGroupCategory.Copy in turn rebuilds its own list of types, so the nested
                    // categories share no collections with the source.
                    newItem.Copy(item);
                    Categories.Add(newItem);
                }
            }

            Sets = new ObservableCollection<FundGroupSet>();

            if (groupingToCopy.Sets != null)
            {
                foreach (var item in groupingToCopy.Sets)
                {
                    var newItem = new FundGroupSet();
                    newItem.Copy(item);
                    Sets.Add(newItem);
                }
            }

        }

        /// <summary>
        /// Provides a list of business rule definitions to determine if object is valid or not
        /// </summary>
        protected override void DefineBusinessRules()
        {
            // Both rules are attached to Description, so either message can be reported for that
            // property.
            AddBusinessRule("Description", "The Name field is required.", DescriptionCheck);
            AddBusinessRule("Description", "Maximum length is 65 characters", DescriptionLengthCheck);
        }

        /// <summary>
        /// Business rule - Description must not be empty
        /// </summary>
        /// <returns>True if valid</returns>
        private bool DescriptionCheck()
        {
            // Null or empty fails; whitespace-only text passes.
            return !string.IsNullOrEmpty(Description);
        }

        /// <summary>
        /// Business rule - Description should not exceed 65 characters
        /// </summary>
        /// <returns>True if valid</returns>
        private bool DescriptionLengthCheck()
        {
            // Null passes this rule and is left to the required rule. 65 characters passes and 66
            // fails.
            if (Description != null)
                if (Description.Length <= 65)
                    return true;
                else
                    return false;
            return true;
        }
    }
}

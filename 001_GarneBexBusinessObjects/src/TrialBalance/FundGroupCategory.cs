using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    /// <summary>
    /// Category within a fund grouping that owns its fund types; the constructor guarantees Types
    /// is non-null.
    /// </summary>
    public class FundGroupCategory : EditableDescriptionBase
    {
        private string _description;
        public int Id { get; set; }
        public override int DisplayIndex { get; set; }
        public ObservableCollection<FundGroupType> Types { get; set; }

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

        public FundGroupCategory()
        {
            Types = new ObservableCollection<FundGroupType>();
        }

        /// <summary>
        /// Copies all the properties from the provided group category into this group category instance
        /// </summary>
        /// <param name="sourceObject">Object to copy</param>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var categoryToCopy = sourceObject as FundGroupCategory;

            if (categoryToCopy == null)
            {
                return;
            }
            Id = categoryToCopy.Id;
            DisplayIndex = categoryToCopy.DisplayIndex;
            Description = categoryToCopy.Description;

            Types = new ObservableCollection<FundGroupType>();

            if (categoryToCopy.Types != null)
            {
                foreach (var item in categoryToCopy.Types)
                {
                    var newItem = new FundGroupType();
                    newItem.Copy(item);
                    Types.Add(newItem);
                }
            }

        }
        /// <summary>
        /// Provides a list of business rule definitions to determine if object is valid or not
        /// </summary>
        protected override void DefineBusinessRules()
        {
            AddBusinessRule("Description", "The Category field is required.", DescriptionCheck);
            AddBusinessRule("Description", "Maximum length is 65 characters", DescriptionLengthCheck);
        }

        /// <summary>
        /// Business rule - Category must not be empty
        /// </summary>
        /// <returns>True if valid</returns>
        private bool DescriptionCheck()
        {
            return !string.IsNullOrEmpty(Description);
        }

        /// <summary>
        /// Business rule - Category should not exceed 65 characters
        /// </summary>
        /// <returns>True if valid</returns>
        private bool DescriptionLengthCheck()
        {
            if (Description != null)
                if (Description.Length <= 65)
                    return true;
                else
                    return false;
            return true;
        }
    }
}

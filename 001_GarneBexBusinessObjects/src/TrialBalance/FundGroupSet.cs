/*
 * Editable named set of funds that carries a filter type, a selected-fund string, a description
 * and a disabled flag. Name, Description and IsDisabled validate and notify through the base class
 * when they change; the remaining properties are plain values. Copy takes every settable property
 * declared here from another FundGroupSet. DefineBusinessRules adds nothing, so the only declared
 * limits are the data annotation attributes.
 */
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundGroupSet : EditableFundSetBase
    {
        public int Id { get; set; }

        public override int DisplayIndex { get; set; }

        public override FundSetFilterType FundSelectedType { get; set; }

        public override string FundSelected { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// TagId is derived from Id, so copying Id also carries it over, and it cannot be set on
        /// its own.
        /// </summary>
        public override int TagId
        {
            get { return Id; }
        }

        private string _name;

        [System.ComponentModel.DataAnnotations.Display(Name = "Name")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(65, ErrorMessage = "Maximum length is 65 characters", MinimumLength = 1)]
        public override string Name
        {
            get { return _name; }
            set
            {
                // Assigning the current name again skips validation and notification.
                if (_name == value) return;

                _name = value;
                ValidateAndNotifyPropertyChanged("Name", _name);
            }
        }

        private string _description;

        [System.ComponentModel.DataAnnotations.Display(Name = "Description")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(65, ErrorMessage = "Maximum length is 65 characters", MinimumLength = 1)]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;

                _description = value;
                ValidateAndNotifyPropertyChanged("Description", _description);
            }
        }

        private bool _isDisabled;

        [System.ComponentModel.DataAnnotations.Display(Name = "IsDisabled")]
        [System.ComponentModel.DataAnnotations.Required]
        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                // Only a real change from false to true, or back, triggers validation and
                // notification.
                if (_isDisabled == value) return;

                _isDisabled = value;
                ValidateAndNotifyPropertyChanged("IsDisabled", _isDisabled);
            }
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // Returns early for a null or non-FundGroupSet source. Otherwise Name, Description and
            // IsDisabled are set through their setters and may raise notifications on this object.
            var source = sourceObject as FundGroupSet;
            if (source == null) return;

            Id = source.Id;
            Name = source.Name;
            DisplayIndex = source.DisplayIndex;
            Description = source.Description;
            FundSelectedType = source.FundSelectedType;
            FundSelected = source.FundSelected;
            IsDisabled = source.IsDisabled;
            IsSelected = source.IsSelected;
        }

        protected override void DefineBusinessRules()
        {
        }
    }
}

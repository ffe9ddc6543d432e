/*
 * Editable subcode that points to its tax code through TaxCodeKey and is held in TaxCode.Subcodes.
 * Code and Description validate and notify only when their value changes, and Copy takes the
 * values of another TaxSubcode. No business rules are added, so its limits are only those the
 * attributes declare.
 */
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TaxSubcode: EditableCodeBase
    {
        public int TaxCodeKey { get; set; }

        public int TaxCodeSubcodeKey { get; set; }

        public override bool Editable { get; set; }

        public override int DisplayIndex { get; set; }
        public string TaxSubcodeguid { get; set; }

        private string _code;
        /// <summary>
        /// Code must be 1 to 3 characters of letters and digits only. "A1" meets both limits, "A-1"
        /// fails the pattern and "ABCD" fails the length.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Tax Subcode")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(3, ErrorMessage = "Maximum length is 3 characters", MinimumLength = 1)]
        [System.ComponentModel.DataAnnotations.RegularExpression("^[a-zA-Z0-9]*$", ErrorMessage = "The Subcode can only contain numbers and letters")]
        public override string Code
        {
            get { return _code; }
            set
            {
                if (_code == value) return;
                _code = value;
                ValidateAndNotifyPropertyChanged("Code", _code);
            }
        }
        private string _description;
        /// <summary>
        /// Description allows up to 50 characters, the same limit as TaxCode.Description.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Description")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public override string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                ValidateAndNotifyPropertyChanged("Description", _description);
            }
        }


        protected override void DefineBusinessRules()
        {
        }

        public override void Copy(BusinessObjects.UserInterface.BusinessObjectBase sourceObject)
        {
            var source = sourceObject as TaxSubcode;
            // Returns without changes for a null or non-TaxSubcode source. Code and Description
            // are set through their setters and so may notify.
            if (source == null) return;

            TaxCodeKey = source.TaxCodeKey;
            TaxCodeSubcodeKey = source.TaxCodeSubcodeKey;
            Editable = source.Editable;
            DisplayIndex = source.DisplayIndex;
            Code = source.Code;
            Description = source.Description;
            TaxSubcodeguid = source.TaxSubcodeguid;
        }
    }
}

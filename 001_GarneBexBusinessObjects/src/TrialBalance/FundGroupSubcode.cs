/*
 * Editable fund subcode, the child item held in a FundGroupCode's Subcodes list. It mirrors
 * FundGroupCode but has no child list. Code and Description validate and notify only on change,
 * Copy takes the values of another FundGroupSubcode, and two business rules on Code require text
 * and limit it to 65 characters.
 */
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundGroupSubcode: EditableCodeBase
    {
        public int Id { get; set; }

        public override int DisplayIndex { get; set; }

        private string _code;

        [System.ComponentModel.DataAnnotations.Display(Name = "Code")]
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

        [System.ComponentModel.DataAnnotations.Display(Name = "Description")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(65, ErrorMessage = "Maximum length is 65 characters", MinimumLength = 1)]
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

        public override bool Editable { get; set; }

        public FundGroupSubcode()
        {
            // New subcodes start editable; Copy later overwrites the flag with the source's value.
            Editable = true;
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as FundGroupSubcode;
            // A null or non-FundGroupSubcode source leaves every property as it was.
            if (source == null) return;

            Id = source.Id;
            Code = source.Code;
            DisplayIndex = source.DisplayIndex;
            Description = source.Description;
            Editable = source.Editable;
        }

        protected override void DefineBusinessRules()
        {
            // Both rules are attached to Code. A null or empty Code fails only the first rule, and
            // a 70-character Code fails only the second.
            AddBusinessRule("Code", "The Sub Fund field is required.", DescriptionCheck);
            AddBusinessRule("Code", "Maximum length is 65 characters", DescriptionLengthCheck);
        }

        private bool DescriptionCheck()
        {
            return !string.IsNullOrEmpty(Code);
        }

        private bool DescriptionLengthCheck()
        {
            return Code == null || Code.Length <= 65;
        }
    }
}

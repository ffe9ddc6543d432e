/*
 * Editable fund code that owns a list of subcodes and validates its Code text. Code and
 * Description run validation and change notification through the base class only when their value
 * actually changes. Copy rebuilds this object from another FundGroupCode, including fresh copies
 * of every subcode. The two business rules on Code require text and cap it at 65 characters.
 */
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundGroupCode : EditableCodeBase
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
                // String equality stops a repeated assignment of the same text from validating and
                // notifying a second time.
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

        public ObservableCollection<FundGroupSubcode> Subcodes { get; set; }

        public FundGroupCode()
        {
            Editable = true;
            Subcodes = new ObservableCollection<FundGroupSubcode>();
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A null source, or one of another type, leaves this object unchanged.
            var source = sourceObject as FundGroupCode;
            if (source == null) return;

            Id = source.Id;
            Code = source.Code;
            DisplayIndex = source.DisplayIndex;
            Description = source.Description;
            Editable = source.Editable;

            // The subcodes are copied into a new collection of new FundGroupSubcode objects, so
            // edits to the copy's subcodes never touch the source's subcode objects. A null source
            // list yields an empty list.
            Subcodes = new ObservableCollection<FundGroupSubcode>();
            if (source.Subcodes != null)
            {
                foreach (var s in source.Subcodes)
                {
                    var subcodeCopy = new FundGroupSubcode();
                    subcodeCopy.Copy(s);
                    Subcodes.Add(subcodeCopy);
                }
            }
        }

        protected override void DefineBusinessRules()
        {
            AddBusinessRule("Code", "The Fund field is required.", DescriptionCheck);
            AddBusinessRule("Code", "Maximum length is 65 characters", DescriptionLengthCheck);
        }

        private bool DescriptionCheck()
        {
            return !string.IsNullOrEmpty(Code);
        }

        /// <summary>
        /// Passes for null, so a missing Code is reported only by the required rule. For example, a
        /// 66-character code fails here but passes DescriptionCheck.
        /// </summary>
        private bool DescriptionLengthCheck()
        {
            return Code == null || Code.Length <= 65;
        }
    }
}

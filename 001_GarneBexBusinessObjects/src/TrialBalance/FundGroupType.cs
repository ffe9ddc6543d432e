/*
 * Editable fund type that owns a list of FundGroupCode items, each of which owns its own subcodes.
 * Copy rebuilds the whole three-level tree from another FundGroupType. The Description property
 * carries no data annotation limits, so the business rules on it are what require text and limit
 * it to 65 characters.
 */
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundGroupType: EditableDescriptionBase
    {
        public int Id { get; set; }

        public override int DisplayIndex { get; set; }

        private string _description;

        [System.ComponentModel.DataAnnotations.Display(Name = "Description")]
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

        public ObservableCollection<FundGroupCode> Codes { get; set; }

        public FundGroupType()
        {
            Codes = new ObservableCollection<FundGroupCode>();
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as FundGroupType;
            if (source == null) return;

            Id = source.Id;
            DisplayIndex = source.DisplayIndex;
            Description = source.Description;

            // Fresh FundGroupCode copies, which in turn copy their own subcodes, keep the copied
            // tree independent of the source. A null source Codes list gives an empty list.
            Codes = new ObservableCollection<FundGroupCode>();
            if (source.Codes != null)
            {
                foreach (var c in source.Codes)
                {
                    var codeCopy = new FundGroupCode();
                    codeCopy.Copy(c);
                    Codes.Add(codeCopy);
                }
            }
        }

        protected override void DefineBusinessRules()
        {
            AddBusinessRule("Description", "The Type field is required.", DescriptionCheck);
            AddBusinessRule("Description", "Maximum length is 65 characters", DescriptionLengthCheck);
        }

        private bool DescriptionCheck()
        {
            return !string.IsNullOrEmpty(Description);
        }

        /// <summary>
        /// Null passes here so that a missing Description is reported only by the required rule.
        /// </summary>
        private bool DescriptionLengthCheck()
        {
            return Description == null || Description.Length <= 65;
        }

    }
}

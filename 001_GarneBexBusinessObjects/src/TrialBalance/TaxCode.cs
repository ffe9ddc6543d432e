/*
 * Editable tax code for a vendor, entity type and tax year that owns a list of TaxSubcode items.
 * Code and Description validate and notify only on change, and they declare limits of 15 and 50
 * characters. FormatDisplayDescription rewrites Description with the schedule and line. Copy
 * duplicates another TaxCode together with fresh copies of its subcodes. LacerteTaxCode derives
 * from this class and adds its own fields on top of this Copy.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    /// <summary>
    /// KnownType lets DataContractSerializer accept a LacerteTaxCode wherever a TaxCode is
    /// declared.
    /// </summary>
    [KnownType(typeof(LacerteTaxCode))]
    public class TaxCode : EditableCodeBase
    {
        public int TaxCodeGroupingKey { get; set; }

        public int TaxCodeKey { get; set; }

        public int VendorId { get; set; }

        public int EntityType { get; set; }

        public bool M3Type { get; set; }

        public override bool Editable { get; set; }

        public string Line { get; set; }

        public string Schedule { get; set; }

        public override int DisplayIndex { get; set; }
        public string TaxCodeguid { get; set; }

        private string _Code;

        [System.ComponentModel.DataAnnotations.Display(Name = "Tax Code")]
        [System.ComponentModel.DataAnnotations.Required]
        [System.ComponentModel.DataAnnotations.StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)]
        public override string Code
        {
            get { return _Code; }
            set
            {
                if (_Code == value) return;

                _Code = value;
                ValidateAndNotifyPropertyChanged("Code", _Code);
            }
        }

        private string _description;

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

        public DateTime TaxYear { get; set; }
        public string IsDetailorSummary { get; set; }
        public string SuffixType { get; set; }
        public string CchConversionCode { get; set; }
        public string RecordFormat { get; set; }
        public int Factor { get; set; }

        public string AccountType { get; set; }

        /// <summary>
        /// Starts as an empty collection, so a new TaxCode can take subcodes without a null check.
        /// </summary>
        private ObservableCollection<TaxSubcode> _subcodes = new ObservableCollection<TaxSubcode>();
        public ObservableCollection<TaxSubcode> Subcodes
        {
            get { return _subcodes; }
            set
            {
                // Unlike Code and Description there is no equality guard, so every assignment
                // validates and notifies, even when the same collection is assigned again.
                _subcodes = value;
                ValidateAndNotifyPropertyChanged("Subcodes",_subcodes);
            }
        }

        /// <summary>
        /// Prepends Schedule and Line to Description when either is set. For Schedule "A", Line "3"
        /// and Description "Rent" the result is "A, L3 - Rent"; Line alone gives "L3 - Rent",
        /// Schedule alone gives "A - Rent", and neither leaves Description as it is. A null
        /// Description formats as an empty string. Each call prepends again, so calling it twice
        /// gives "A, L3 - A, L3 - Rent".
        /// </summary>
        public void FormatDisplayDescription()
        {
            if (string.IsNullOrEmpty(Line) && string.IsNullOrEmpty(Schedule))
            {
                return;
            }
            if (!string.IsNullOrEmpty(Line) && !string.IsNullOrEmpty(Schedule))
            {
                Description = string.Format("{0}, L{1} - {2}", Schedule, Line, Description);
                return;
            }
            
            if (string.IsNullOrEmpty(Schedule) && !string.IsNullOrEmpty(Line))
            {
                Description = string.Format("L{0} - {1}", Line, Description);
                return;
            }
            
            if (!string.IsNullOrEmpty(Schedule) && string.IsNullOrEmpty(Line))
            {
                Description = string.Format("{0} - {1}", Schedule, Description);
            }
        }

        protected override void DefineBusinessRules()
        {
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as TaxCode;
            // A null or non-TaxCode source leaves this object unchanged.
            if (source == null) return;

            TaxCodeGroupingKey = source.TaxCodeGroupingKey;
            TaxCodeKey = source.TaxCodeKey;
            VendorId = source.VendorId;
            EntityType = source.EntityType;
            M3Type = source.M3Type;
            Editable = source.Editable;
            Line = source.Line;
            Schedule = source.Schedule;
            DisplayIndex = source.DisplayIndex;
            Code = source.Code;
            Description = source.Description;
            TaxYear = source.TaxYear;
            IsDetailorSummary = source.IsDetailorSummary;
            SuffixType = source.SuffixType;
            CchConversionCode = source.CchConversionCode;
            RecordFormat = source.RecordFormat;
            Factor = source.Factor;
            TaxCodeguid = source.TaxCodeguid;
            // The subcode list is replaced with new TaxSubcode copies, so the two tax codes never
            // share subcode objects.
            Subcodes = new ObservableCollection<TaxSubcode>();
            foreach (var subcode in source.Subcodes)
            {
                var subcodeCopy = new TaxSubcode();
                subcodeCopy.Copy(subcode);
                Subcodes.Add(subcodeCopy);
            }
        }
    }
}

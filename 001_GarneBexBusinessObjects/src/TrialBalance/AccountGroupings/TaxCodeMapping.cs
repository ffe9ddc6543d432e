/*
 * Represents one grid row that maps a firm grouping schedule entry to a tax code and subcode for a
 * tax entity and vendor. The overridden code properties, TaxEntity, Vendor and DisplayIndex keep
 * their own fields and notify only on a real change. The firm fields, the keys, CodeText,
 * SubcodeText, IsM3Type and DbColumnarIndex are plain auto-properties. Copy takes most values from
 * another mapping and does nothing for any other input.
 */
using System.ComponentModel.DataAnnotations;

using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance.AccountGroupings
{
    public class TaxCodeMapping : CodeSubcodeGridBase
    {
        private int _displayIndex;

        public string FirmGroupingSchedule { get; set; }

        public string FirmGroupingScheduleCode { get; set; }

        public string FirmGroupingScheduleSubcode { get; set; }

        /// <summary>
        /// Numeric keys held alongside the TaxEntity and Vendor text. Copy transfers the keys but
        /// not the text.
        /// </summary>
        public int TaxEntityKey { get; set; }

        public int VendorKey { get; set; }

        public int TaxCodeMappingKey{ get; set; }

        /// <summary>
        /// Plain flag with no notification, and Copy does not transfer it.
        /// </summary>
        public bool IsM3Type { get; set; }

        /// <summary>
        /// Backing fields for the properties below. Notifications use the property names, such as
        /// Code, not these field names.
        /// </summary>
        private string _taxCode;
        private string _taxCodeDescription;
        private string _taxCodeSubcode;
        private string _taxCodeSubcodeDescription;
        private string _taxEntity;
        private string _vendor;


        public override int CodeKey { get; set; }

        public override int SubcodeKey { get; set; }
        /// <summary>
        /// Extra text for code and subcode, kept apart from Code and Subcode. Both are copied, but
        /// neither notifies.
        /// </summary>
        public string CodeText { get; set; }
        public string SubcodeText { get; set; }

        [Display(Name = "Code")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)]
        public override string Code
        {
            get { return _taxCode; }
            set
            {
                if (_taxCode == value)
                    return;
                _taxCode = value;
                ValidateAndNotifyPropertyChanged("Code", _taxCode);
            }
        }

        [Display(Name = "Code Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public override string CodeDescription
        {
            get { return _taxCodeDescription; }
            set
            {
                if (_taxCodeDescription == value)
                    return;
                _taxCodeDescription = value;
                ValidateAndNotifyPropertyChanged("CodeDescription", _taxCodeDescription);
            }
        }

        [Display(Name = "Subcode")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 15 characters", MinimumLength = 1)]
        public override string Subcode
        {
            get { return _taxCodeSubcode; }
            set
            {
                if (_taxCodeSubcode == value)
                    return;
                _taxCodeSubcode = value;
                ValidateAndNotifyPropertyChanged("Subcode", _taxCodeSubcode);
            }
        }

        [Display(Name = "Subcode Description")]
        [Required]
        [StringLength(50, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public override string SubcodeDescription
        {
            get { return _taxCodeSubcodeDescription; }
            set
            {
                if (_taxCodeSubcodeDescription == value)
                    return;
                _taxCodeSubcodeDescription = value;
                ValidateAndNotifyPropertyChanged("SubcodeDescription", _taxCodeSubcodeDescription);
            }
        }

        /// <summary>
        /// Its attribute allows 1 to 15 characters, the same numeric limit as Vendor.
        /// </summary>
        [Display(Name = "Tax Entity")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public string TaxEntity
        {
            get { return _taxEntity; }
            set
            {
                if (_taxEntity == value)
                    return;
                _taxEntity = value;
                ValidateAndNotifyPropertyChanged("TaxEntity", _taxEntity);
            }
        }

        [Display(Name = "Vendor")]
        [Required]
        [StringLength(15, ErrorMessage = "Maximum length is 50 characters", MinimumLength = 1)]
        public string Vendor
        {
            get { return _vendor; }
            set
            {
                if (_vendor == value)
                    return;
                _vendor = value;
                ValidateAndNotifyPropertyChanged("Vendor", _vendor);
            }
        }

        /// <summary>
        /// Notifies on change but is not copied, so a row overwritten by Copy keeps its own
        /// position.
        /// </summary>
        public int DisplayIndex
        {
            get { return _displayIndex; }
            set
            {
                if (_displayIndex == value)
                    return;
                _displayIndex = value;
                ValidateAndNotifyPropertyChanged("DisplayIndex", _displayIndex);
            }
        }

        public int DbColumnarIndex { get; set; }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A null source, or one of another type, returns early and leaves this row unchanged.
            TaxCodeMapping tempObject = sourceObject as TaxCodeMapping;
            if (tempObject == null)
                return;
            // TaxCodeMappingKey, IsM3Type, TaxEntity, Vendor and DisplayIndex are not copied.
            // Unlike in GroupingScheduleMapping, CodeKey and SubcodeKey are.
            this.FirmGroupingSchedule = tempObject.FirmGroupingSchedule;
            this.FirmGroupingScheduleCode = tempObject.FirmGroupingScheduleCode;
            this.FirmGroupingScheduleSubcode = tempObject.FirmGroupingScheduleSubcode;
            TaxEntityKey = tempObject.TaxEntityKey;
            VendorKey = tempObject.VendorKey;
            // The code strings go through the setters, so only differing values notify. The key,
            // text and index assignments are plain.
            Code = tempObject.Code;
            CodeDescription = tempObject.CodeDescription;
            CodeKey = tempObject.CodeKey;
            Subcode = tempObject.Subcode;
            SubcodeDescription = tempObject.SubcodeDescription;
            SubcodeKey = tempObject.SubcodeKey;
            CodeText = tempObject.CodeText;
            SubcodeText = tempObject.SubcodeText;
            DbColumnarIndex = tempObject.DbColumnarIndex;
        }

        /// <summary>
        /// No business rules are registered for this row type.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }
    }
}

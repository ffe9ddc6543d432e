/*
 * Describes a subsidiary binder: the client and binder it refers to, its balance type and label,
 * whether it is consolidated, its display order and account balance indexes, its roll-forward
 * mapping binder, a balance definition key, and tax vendor and entity settings. Setters store the
 * value and notify only on a real change. Two of them also notify computed properties: Label
 * raises DisplayName, and both roll-forward setters raise AlreadyRollForwardedMapingBinderName, so
 * bound views refresh those read-only values. Equal and EqualLabel give two separate notions of
 * sameness, and Copy mirrors every stored field.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class SubsidiaryBinder : BusinessObjectBase
    {
        #region [Private/Protected members]

        private int _clientId;
        private string _clientName;
        private string _clientNumber;
        private int _binderId;
        private string _binderName;
        private BalanceType _balanceType;
        private string _label;
        private bool _isConsolidated;
        /// <summary>
        /// AccountBalanceIndex and DisplayOrderIndex are separate integers; Equal compares both,
        /// and nothing here checks their range or uniqueness.
        /// </summary>
        private int _accountBalanceIndex;
        private int _displayOrderIndex;
        private int _rollForwardMapingBinderId;
        private string _rollForwardMapingBinderName;
        private int _balanceDefenitionKey;
        /// <summary>
        /// Backing fields for TaxSoftwareVendor and TaxEntityType; the property names differ from
        /// the field names, and the notifications use the property names.
        /// </summary>
        private TaxCodeVendor _taxCodeVendor;
        private TaxCodeEntityType _taxCodeEntity;

        #endregion

        #region [Public Methods]

        public int ClientId
        {
            get
            {
                return this._clientId;
            }
            set
            {
                if (this._clientId != value)
                {
                    this._clientId = value;
                    ValidateAndNotifyPropertyChanged("ClientId", _clientId);
                }
            }
        }

        public int AccountBalanceIndex
        {
            get
            {
                return this._accountBalanceIndex;
            }
            set
            {
                if (this._accountBalanceIndex != value)
                {
                    this._accountBalanceIndex = value;
                    ValidateAndNotifyPropertyChanged("AccountBalanceIndex", _accountBalanceIndex);
                }
            }
        }

        /// <summary>
        /// Required and StringLength(75) apply to ClientName only; ClientNumber and BinderName
        /// carry no length attribute, and Label has its own limit of 50.
        /// </summary>
        [Display(Name = "Client")]
        [Required]
        [StringLength(75)]
        public string ClientName
        {
            get
            {
                return this._clientName;
            }
            set
            {
                if (this._clientName != value)
                {
                    this._clientName = value;
                    ValidateAndNotifyPropertyChanged("ClientName", _clientName);
                }
            }
        }

        public string ClientNumber
        {
            get
            {
                return this._clientNumber;
            }
            set
            {
                if (this._clientNumber != value)
                {
                    this._clientNumber = value;
                    ValidateAndNotifyPropertyChanged("ClientNumber", _clientNumber);
                }
            }
        }

        public int BinderId
        {
            get
            {
                return this._binderId;
            }
            set
            {
                if (this._binderId != value)
                {
                    this._binderId = value;
                    ValidateAndNotifyPropertyChanged("BinderId", _binderId);
                }
            }
        }

        public string BinderName
        {
            get
            {
                return this._binderName;
            }
            set
            {
                if (this._binderName != value)
                {
                    this._binderName = value;
                    ValidateAndNotifyPropertyChanged("BinderName", _binderName);
                }
            }
        }

        [Display(Name = "BalanceType")]
        [Required]
        public BalanceType BalanceType
        {
            get
            {
                return this._balanceType;
            }
            set
            {
                if (this._balanceType != value)
                {
                    this._balanceType = value;
                    ValidateAndNotifyPropertyChanged("BalanceType", _balanceType);
                }
            }
        }

        [Display(Name = "Label")]
        [Required]
        [StringLength(50)]
        public string Label
        {
            get
            {
                return this._label;
            }
            set
            {
                if (this._label != value)
                {
                    this._label = value;
                    ValidateAndNotifyPropertyChanged("Label", _label);
                    // DisplayName has no setter and returns Label, so this second notification is
                    // what tells listeners it changed; the value passed is the new label.
                    ValidateAndNotifyPropertyChanged("DisplayName", _label);
                }
            }
        }

        /// <summary>
        /// Read-only alias of Label, excluded from data contract serialization; after deserializing
        /// it is read straight from Label.
        /// </summary>
        [IgnoreDataMember]
        public string DisplayName
        {
            get
            {
                return this.Label;
            }
        }

        public bool IsConsolidated
        {
            get
            {
                return this._isConsolidated;
            }
            set
            {
                if (this._isConsolidated != value)
                {
                    this._isConsolidated = value;
                    ValidateAndNotifyPropertyChanged("IsConsolidated", _isConsolidated);
                }
            }
        }

        public int DisplayOrderIndex
        {
            get
            {
                return this._displayOrderIndex;
            }
            set
            {
                if (this._displayOrderIndex != value)
                {
                    this._displayOrderIndex = value;
                    ValidateAndNotifyPropertyChanged("DisplayOrderIndex", _displayOrderIndex);
                }
            }
        }

        public int RollForwardMapingBinderId
        {
            get
            {
                return this._rollForwardMapingBinderId;
            }
            set
            {
                if (this._rollForwardMapingBinderId != value)
                {
                    this._rollForwardMapingBinderId = value;
                    ValidateAndNotifyPropertyChanged("RollForwardMapingBinderId", _rollForwardMapingBinderId);
                    // AlreadyRollForwardedMapingBinderName depends on both the id and the name, so
                    // each setter raises it; the value handed over here is the id, not the derived
                    // name.
                    ValidateAndNotifyPropertyChanged("AlreadyRollForwardedMapingBinderName", _rollForwardMapingBinderId);
                }
            }
        }

        public string RollForwardMapingBinderName
        {
            get
            {
                return this._rollForwardMapingBinderName;
            }
            set
            {
                if (this._rollForwardMapingBinderName != value)
                {
                    this._rollForwardMapingBinderName = value;
                    ValidateAndNotifyPropertyChanged("RollForwardMapingBinderName", _rollForwardMapingBinderName);
                    // Second notification for the derived name, passing the raw name rather than
                    // what the getter will return.
                    ValidateAndNotifyPropertyChanged("AlreadyRollForwardedMapingBinderName", _rollForwardMapingBinderName);
                }
            }
        }

        public int BalanceDefenitionKey
        {
            get
            {
                return this._balanceDefenitionKey;
            }
            set
            {
                if (this._balanceDefenitionKey != value)
                {
                    this._balanceDefenitionKey = value;
                    ValidateAndNotifyPropertyChanged("BalanceDefenitionKey", _balanceDefenitionKey);
                }
            }
        }

        public TaxCodeVendor TaxSoftwareVendor
        {
            get
            {
                return _taxCodeVendor;
            }
            set
            {
                if (this._taxCodeVendor != value)
                {
                    this._taxCodeVendor = value;
                    ValidateAndNotifyPropertyChanged("TaxSoftwareVendor", _taxCodeVendor);
                }
            }
        }

        /// <summary>
        /// Applies only to the first return type in a return package.  
        /// This is the taxable entity that the return package encompasses.
        /// </summary>
        public TaxCodeEntityType TaxEntityType
        {
            get
            {
                return _taxCodeEntity;
            }
            set
            {
                if (this._taxCodeEntity != value)
                {
                    this._taxCodeEntity = value;
                    ValidateAndNotifyPropertyChanged("TaxEntityType", _taxCodeEntity);
                }
            }
        }

        /// <summary>
        /// Returns the mapping binder name only when both halves of the mapping are present: a
        /// positive id and a non-empty name. For example, id 12 with name "FY Binder" yields "FY
        /// Binder", while id 0 or -1 with that name, or id 12 with a null or empty name, yields an
        /// empty string.
        /// </summary>
        [IgnoreDataMember]
        public string AlreadyRollForwardedMapingBinderName
        {
            get
            {
                string mapingBinderName = string.Empty;
                if (this.RollForwardMapingBinderId > 0 && !string.IsNullOrEmpty(this.RollForwardMapingBinderName))
                {
                    mapingBinderName = this.RollForwardMapingBinderName;
                }

                return mapingBinderName;
            }
        }

        /// <summary>
        /// Compares nine fields: binder id and name, client id, name and number, balance type,
        /// consolidation flag, display order index and account balance index. Label, the
        /// roll-forward pair, the balance definition key and the tax vendor and entity are not
        /// compared, so two binders that differ only there count as equal. Strings use ordinal,
        /// case-sensitive ==, and two nulls match; a null argument throws NullReferenceException.
        /// It is a separate method from object.Equals, so collections and == do not use it.
        /// </summary>
        public bool Equal(SubsidiaryBinder subsidiaryBinder)
        {
            if (this.BinderId == subsidiaryBinder.BinderId
                && this.BinderName == subsidiaryBinder.BinderName
                && this.ClientId == subsidiaryBinder.ClientId
                && this.ClientName == subsidiaryBinder.ClientName
                && this.ClientNumber == subsidiaryBinder.ClientNumber
                && this.BalanceType == subsidiaryBinder.BalanceType
                && this.IsConsolidated == subsidiaryBinder.IsConsolidated
                && this.DisplayOrderIndex == subsidiaryBinder.DisplayOrderIndex
                && this.AccountBalanceIndex == subsidiaryBinder.AccountBalanceIndex)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches on Label alone with ordinal, case-sensitive comparison: "Sub A" and "sub a"
        /// differ, two null labels match, and a null argument throws NullReferenceException.
        /// </summary>
        public bool EqualLabel(SubsidiaryBinder subsidiaryBinder)
        {
            if (this.Label == subsidiaryBinder.Label)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies all fifteen stored fields through their setters, so Label and the roll-forward
        /// pair also raise their derived notifications when they differ. Throws
        /// InvalidCastException for another type and NullReferenceException on null.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            SubsidiaryBinder source = (SubsidiaryBinder)sourceObject;
            this.BinderId = source.BinderId;
            this.BinderName = source.BinderName;
            this.ClientId = source.ClientId;
            this.ClientName = source.ClientName;
            this.ClientNumber = source.ClientNumber;
            this.BalanceType = source.BalanceType;
            this.Label = source.Label;
            this.IsConsolidated = source.IsConsolidated;
            this.DisplayOrderIndex = source.DisplayOrderIndex;
            this.AccountBalanceIndex = source.AccountBalanceIndex;
            // The id is copied before the name, so when both change,
            // AlreadyRollForwardedMapingBinderName is raised twice, and at the first raise the
            // getter sees the new id paired with the old name.
            this.RollForwardMapingBinderId = source.RollForwardMapingBinderId;
            this.RollForwardMapingBinderName = source.RollForwardMapingBinderName;
            this.BalanceDefenitionKey = source.BalanceDefenitionKey;
            this.TaxSoftwareVendor = source.TaxSoftwareVendor;
            this.TaxEntityType = source.TaxEntityType;
        }

        protected override void DefineBusinessRules()
        {
        }

        public SubsidiaryBinder()
        {
        }
        #endregion
    }
}

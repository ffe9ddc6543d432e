/*
 * Describes one kind of sign-off: an id, a name, system and enabled flags, a display order and a
 * flag to ignore a warning sign. Every setter stores the value and notifies only when it changes.
 * Copy mirrors all six fields through these setters, so a copied type raises notifications only
 * for the fields that differed. Name carries Required and StringLength(50) attributes, but
 * DefineBusinessRules adds no rules of its own.
 */
using GarneBex.BusinessObjects.UserInterface;
using System;
using System.ComponentModel.DataAnnotations;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class EngagementSignOffType : BusinessObjectBase
    {
        #region [Private/Protected members]

        //Private members:
        private int _id;
        /// <summary>
        /// Not trimmed, unlike EngagementBinderItem.Name, so leading or trailing spaces are kept
        /// and count toward the 50-character limit.
        /// </summary>
        private string _name;
        private bool _isSystemType;
        private bool _isEnabled;
        /// <summary>
        /// Ordering key for lists of types; nothing here checks it for duplicates or negative
        /// values.
        /// </summary>
        private int _displayOrder;
        private bool _ignoreWarningSign;

        #endregion

        #region [Public Properties]

        //SignOffType Id:
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                if (this._id != value)
                {
                    this._id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }
               
        //Sign Off Type Name:
        [Required()]
        [StringLength(50)]
        [Display(Name = "Name")]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    ValidateAndNotifyPropertyChanged("Name", _name);
                }
            }
        }

        /// <summary>
        /// IsSystemType and IsEnabled are independent flags, so a system type can also be disabled.
        /// </summary>
        public bool IsSystemType
        {
            get
            {
                return this._isSystemType;
            }
            set
            {
                if (this._isSystemType != value)
                {
                    this._isSystemType = value;
                    ValidateAndNotifyPropertyChanged("IsSystemType", _isSystemType);
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                if (this._isEnabled != value)
                {
                    this._isEnabled = value;
                    ValidateAndNotifyPropertyChanged("IsEnabled", _isEnabled);
                }
            }
        }

        public int DisplayOrder
        {
            get
            {
                return this._displayOrder;
            }
            set
            {
                if (this._displayOrder != value)
                {
                    this._displayOrder = value;
                    ValidateAndNotifyPropertyChanged("DisplayOrder", _displayOrder);
                }
            }
        }

        public bool IgnoreWarningSign
        {
            get
            {
                return this._ignoreWarningSign;
            }
            set
            {
                if (this._ignoreWarningSign != value)
                {
                    this._ignoreWarningSign = value;
                    ValidateAndNotifyPropertyChanged("IgnoreWarningSign", _ignoreWarningSign);
                }
            }
        }


        #endregion

        #region [Public Methods]
        
        protected override void DefineBusinessRules()
        {           
        }

        /// <summary>
        /// Throws InvalidCastException for any other BusinessObjectBase type and
        /// NullReferenceException on null. Id is copied first, so listeners see the new Id before
        /// the new Name.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            EngagementSignOffType source = (EngagementSignOffType)sourceObject;
            this.Id = source.Id;          
            this.Name = source.Name;
            this.IsSystemType = source.IsSystemType;
            this.IsEnabled = source.IsEnabled;
            this.DisplayOrder = source.DisplayOrder;
            this.IgnoreWarningSign = source.IgnoreWarningSign;
        }

        /// <summary>
        /// Leaves every field at its default: Id 0, Name null and all flags false, so a new type
        /// stays disabled until IsEnabled is set.
        /// </summary>
        public EngagementSignOffType()
        {
        }
        #endregion
    }
}

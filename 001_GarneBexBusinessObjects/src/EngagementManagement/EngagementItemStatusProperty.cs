/*
 * Holds the status of one engagement document: the check-out user, id and date, the last modifier
 * and date, the current and published status values, and failure, no-edit and locked flags. Every
 * setter stores the value and notifies through ValidateAndNotifyPropertyChanged only when the
 * value actually changes, so assigning the same value again is silent. Copy pushes each of the ten
 * fields from a source through these setters, so a copy raises one notification for each field
 * that differed. DefineBusinessRules adds nothing, so validation on change has no rules from this
 * class to apply.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;
using System;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class EngagementItemStatusProperty : BusinessObjectBase
    {
        #region [Private/Protected members]

        //Private members:
        private MelbetixDocumentStatusType _docuStatusType;
        /// <summary>
        /// The three check-out fields are independent; nothing here clears the user name or id when
        /// CheckedOutDate is set to null.
        /// </summary>
        private string _checkedOutUserName;
        private string _checkedOutUserId;
        private DateTime? _checkedOutDate;
        private string _lastModifiedUserName;
        private DateTime? _lastModifiedDate;
        private bool _isFailed;
        private MelbetixDocumentStatusType _publishStatusType;
        private bool _docSecurityNoEdit;
        private bool _isLocked;

        #endregion

        #region [Public Properties]

        //Document Checked Out User Name:
        public string CheckedOutUserName
        {
            get
            {
                return this._checkedOutUserName;
            }
            set
            {
                // String != compares by value, ordinally and with case, so a change from "jsmith"
                // to "JSmith" counts as a change and notifies.
                if (this._checkedOutUserName != value)
                {
                    this._checkedOutUserName = value;
                    ValidateAndNotifyPropertyChanged("CheckedOutUserName", _checkedOutUserName);
                }
            }
        }
        
        //Document Checked Out User Id:
        public string CheckedOutUserId
        {
            get
            {
                return this._checkedOutUserId;
            }
            set
            {
                if (this._checkedOutUserId != value)
                {
                    this._checkedOutUserId = value;
                    ValidateAndNotifyPropertyChanged("CheckedOutUserId", _checkedOutUserId);
                }
            }
        }
 
        //Document Checkout Date:
        public DateTime? CheckedOutDate
        {
            get
            {
                return this._checkedOutDate;
            }
            set
            {
                // Lifted != on DateTime? treats two nulls as equal and a null against any date as
                // unequal, so clearing a set date notifies once and clearing it again does
                // nothing.
                if (this._checkedOutDate != value)
                {
                    this._checkedOutDate = value;
                    ValidateAndNotifyPropertyChanged("CheckedOutDate", _checkedOutDate);
                }
            }
        }
        
        //Document Last Modified Username:
        public string LastModifiedUserName
        {
            get
            {
                return this._lastModifiedUserName;
            }
            set
            {
                if (this._lastModifiedUserName != value)
                {
                    this._lastModifiedUserName = value;
                    ValidateAndNotifyPropertyChanged("LastModifiedUserName", _lastModifiedUserName);
                }
            }
        }
        
        //Document Last Modified date:
        public DateTime? LastModifiedDate
        {
            get
            {
                return this._lastModifiedDate;
            }
            set
            {
                if (this._lastModifiedDate != value)
                {
                    this._lastModifiedDate = value;
                    ValidateAndNotifyPropertyChanged("LastModifiedDate", _lastModifiedDate);
                }
            }
        }

        //Document Status type:
        //When no staff is checking out the document, the document status will be "None", "FullReview" and "ThumbsUp".
        //When a staff is checking out the document, the document status will be "CheckedOutFullReview" and "CheckedOutThumbsUp".
        public MelbetixDocumentStatusType DocStatusType
        {
            get
            {
                return this._docuStatusType;
            }
            set
            {
                // The comment above lists which status values apply when the document is or is not
                // checked out, but this setter accepts any value whatever CheckedOutUserName
                // holds.
                if (this._docuStatusType != value)
                {
                    this._docuStatusType = value;
                    ValidateAndNotifyPropertyChanged("DocStatusType", _docuStatusType);
                }
            }
        }


        //Document status type after publish to Scribe:
        public MelbetixDocumentStatusType PublishStatusType
        {
            get
            {
                return this._publishStatusType;
            }
            set
            {
                // Held separately from DocStatusType so the two can differ; setting one never
                // changes the other.
                if (this._publishStatusType != value)
                {
                    this._publishStatusType = value;
                    ValidateAndNotifyPropertyChanged("PublishStatusType", _publishStatusType);
                }
            }
        }

        /// <summary>
        /// Its trailing comment calls it an import/export indicator; like the other flags, it
        /// defaults to false.
        /// </summary>
        public bool IsFailed
        {
            get
            {
                return this._isFailed;
            }
            set
            {
                if (this._isFailed != value)
                {
                    this._isFailed = value;
                    ValidateAndNotifyPropertyChanged("IsFailed", _isFailed);
                }
            }
        } /* Document Import/Export indicator(False | True) */

        public bool DocSecurityNoEdit
        {
            get
            {
                return this._docSecurityNoEdit;
            }
            set
            {
                if (this._docSecurityNoEdit != value)
                {
                    this._docSecurityNoEdit = value;
                    ValidateAndNotifyPropertyChanged("DocSecurityNoEdit", _docSecurityNoEdit);
                }
            }
        } /* Document Security:""Invisible | No Edit" setting on the Scribe document(False | True) */

        /// <summary>
        /// Separate from DocSecurityNoEdit and the check-out fields; no setter here derives one
        /// from another.
        /// </summary>
        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                if (_isLocked != value)
                {
                    _isLocked = value;
                    ValidateAndNotifyPropertyChanged("IsLocked", _isLocked);
                }
            }
        }
        #endregion

        #region [Public Methods]

        public EngagementItemStatusProperty()
        {
        }

        /// <summary>
        /// Throws InvalidCastException if sourceObject is not an EngagementItemStatusProperty, and
        /// NullReferenceException if it is null. The order of the assignments sets the order of the
        /// notifications: check-out date, user name and user id come first, and IsLocked comes
        /// last.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            EngagementItemStatusProperty source = (EngagementItemStatusProperty)sourceObject;

            this.CheckedOutDate = source.CheckedOutDate;
            this.CheckedOutUserName = source.CheckedOutUserName;
            this.CheckedOutUserId = source.CheckedOutUserId;
            this.LastModifiedDate = source.LastModifiedDate;
            this.LastModifiedUserName = source.LastModifiedUserName;
            this.DocStatusType = source.DocStatusType;
            this.PublishStatusType = source.PublishStatusType;
            this.IsFailed = source.IsFailed;
            this.DocSecurityNoEdit = source.DocSecurityNoEdit;
            this.IsLocked = source.IsLocked;
        }

        protected override void DefineBusinessRules()
        {
        }
        #endregion
    }
}

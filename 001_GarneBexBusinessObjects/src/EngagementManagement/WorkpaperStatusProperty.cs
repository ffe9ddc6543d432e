/*
 * Holds the status of one workpaper document: who checked it out and when, who last modified it
 * and when, its document and publish status values, a failure flag and an edit-restriction flag.
 * Every property setter stores the new value and calls ValidateAndNotifyPropertyChanged with the
 * property name and value only when the value differs from the stored one, so repeated identical
 * assignments raise nothing. Copy pulls all nine values from another instance through those same
 * setters, so a copy notifies just for the values that actually change. No business rules are
 * defined for this object.
 */
using System;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    public class WorkpaperStatusProperty : BusinessObjectBase
    {
        /// <summary>
        /// Backing fields start at their defaults (null strings and dates, the enum's zero value,
        /// false) until a setter or Copy assigns them.
        /// </summary>
        private MelbetixDocumentStatusType _docuStatusType;
        private string _checkedOutUserName;
        private string _checkedOutUserId;
        private DateTime? _checkedOutDate;
        private string _lastModifiedUserName;
        private DateTime? _lastModifiedDate;
        private bool _isFailed = false;
        private MelbetixDocumentStatusType _publishStatusType;
        private bool _docSecurityNoEdit;

        #region 
        /// <summary>
        /// Gets or sets the CheckedOutUserName
        /// </summary>
        public string CheckedOutUserName
        {
            get { return _checkedOutUserName; }
            // String != compares text, not references, so assigning an equal string from another
            // source raises no notification.
            set { if (_checkedOutUserName != value) { _checkedOutUserName = value; ValidateAndNotifyPropertyChanged("CheckedOutUserName", _checkedOutUserName); } }
        }

        /// <summary>
        /// Gets or sets the CheckedOutUserId
        /// </summary>
        public string CheckedOutUserId
        {
            get { return _checkedOutUserId; }
            set { if (_checkedOutUserId != value) { _checkedOutUserId = value; ValidateAndNotifyPropertyChanged("CheckedOutUserId", _checkedOutUserId); } }
        }

        /// <summary>
        /// Gets or sets the CheckedOutDate.
        /// </summary>
        public DateTime? CheckedOutDate
        {
            get { return _checkedOutDate; }
            // The lifted != on DateTime? treats two nulls as equal and null against any date as
            // different, so clearing a set date does notify.
            set { if (_checkedOutDate != value) { _checkedOutDate = value; ValidateAndNotifyPropertyChanged("CheckedOutDate", _checkedOutDate); } }
        }


        /// <summary>
        /// Gets or sets the LastModifiedUserName
        /// </summary>
        public string LastModifiedUserName
        {
            get { return _lastModifiedUserName; }
            set { if (_lastModifiedUserName != value) { _lastModifiedUserName = value; ValidateAndNotifyPropertyChanged("LastModifiedUserName", _lastModifiedUserName); } }
        }

        /// <summary>
        /// Gets or sets the LastModifiedDate.
        /// </summary>
       public DateTime? LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { if (_lastModifiedDate != value) { _lastModifiedDate = value; ValidateAndNotifyPropertyChanged("LastModifiedDate", _lastModifiedDate); } }
        }

        /// <summary>
        /// Gets or sets the DocumentStatusType
        /// </summary>
        public MelbetixDocumentStatusType DocStatusType
        {
            get { return _docuStatusType; }
            // Enum values compare by their underlying value, so reassigning the current status
            // raises no notification.
            set { if (_docuStatusType != value) { _docuStatusType = value; ValidateAndNotifyPropertyChanged("DocStatusType", _docuStatusType); } }
        }

        /// <summary>
        /// Gets or sets the PublishStatusType
        /// </summary>
        public MelbetixDocumentStatusType PublishStatusType
        {
            get { return _publishStatusType; }
            set { if (_publishStatusType != value) { _publishStatusType = value; ValidateAndNotifyPropertyChanged("PublishStatusType", _publishStatusType); } }
        }


        /// <summary>
        /// Gets or sets the IsFailed
        /// </summary>
        public bool IsFailed
        {
            get { return _isFailed; }
            set { if (_isFailed != value) { _isFailed = value; ValidateAndNotifyPropertyChanged("IsFailed", _isFailed); } }
        }

        /// <summary>
        /// Gets or sets the DocSecurityNoEdit
        /// </summary>
        public bool DocSecurityNoEdit
        {
            get { return _docSecurityNoEdit; }
            set { if (_docSecurityNoEdit != value) { _docSecurityNoEdit = value; ValidateAndNotifyPropertyChanged("DocSecurityNoEdit", _docSecurityNoEdit); } }
        }


        #endregion


        public WorkpaperStatusProperty()
        {
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // The cast requires sourceObject to be a WorkpaperStatusProperty; any other type
            // throws InvalidCastException before any value is copied.
            var aWorkpaperStatusProperty = (WorkpaperStatusProperty)sourceObject;

            // Assigning through the properties rather than the fields keeps the change check, so
            // only differing values notify; for example, if only IsFailed differs, one
            // notification is raised.
            CheckedOutDate = aWorkpaperStatusProperty.CheckedOutDate;
            CheckedOutUserName = aWorkpaperStatusProperty.CheckedOutUserName;
            CheckedOutUserId = aWorkpaperStatusProperty.CheckedOutUserId;
            LastModifiedDate = aWorkpaperStatusProperty.LastModifiedDate;
            LastModifiedUserName = aWorkpaperStatusProperty.LastModifiedUserName;
            DocStatusType = aWorkpaperStatusProperty.DocStatusType;
            PublishStatusType = aWorkpaperStatusProperty.PublishStatusType;
            IsFailed = aWorkpaperStatusProperty.IsFailed;
            DocSecurityNoEdit = aWorkpaperStatusProperty.DocSecurityNoEdit;
        }

        /// <summary>
        /// Left empty, so this object registers no business rules.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }
    }
}

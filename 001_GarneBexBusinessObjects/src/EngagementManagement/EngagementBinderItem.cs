/*
 * Abstract base for the items in an engagement binder tree, holding an id, a trimmed name, a notes
 * count, a parent folder id, a display order and an original parent folder id. Each setter
 * compares the new value with the stored one, and only when they differ does it store the value
 * and call ValidateAndNotifyPropertyChanged with the property name and new value, so assigning the
 * same value again raises nothing. The KnownType attributes register the three concrete item types
 * with data contract serialization, so a member declared as this base type can carry any of them.
 * Subclasses must supply their own business rules and Copy.
 */
using GarneBex.BusinessObjects.UserInterface;
using System;
using System.Runtime.Serialization;

namespace GarneBex.BusinessObjects.EngagementManagement
{
    [KnownType(typeof(WorkpaperFolder))]
    [KnownType(typeof(WorkpaperSkeleton))]
    [KnownType(typeof(Workpaper))]
    public abstract class EngagementBinderItem : BusinessObjectBase
    {
        #region [Private/Protected members]

        private int _id;
        private string _name;
        private int _notesCount;
        private int _parentFolderId;
        private int _displayOrder;
        /// <summary>
        /// Set independently of ParentFolderId; no code here ties the two together, so the caller
        /// must assign each one.
        /// </summary>
        private int _origParentFolderId;
        #endregion

        #region [Public Properties]

        public int Id
        {
            get
            {
                return _id;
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
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Trimming happens before the comparison, so a value that differs only in
                // surrounding whitespace counts as unchanged: setting " Cash " when the name is
                // "Cash" stores nothing and raises no notification. Null is stored as is.
                if (value != null) 
                {
                    value = value.Trim();
                }
                if (this._name != value)
                {
                    this._name = value;
                    ValidateAndNotifyPropertyChanged("Name", _name);
                }
            }
        }
        public int NotesCount
        {
            get
            {
                return _notesCount;
            }
            set
            {
                if (_notesCount != value)
                {
                    _notesCount = value;
                    ValidateAndNotifyPropertyChanged("NotesCount", _notesCount);
                }
            }
        }

        public int ParentFolderId
        {
            get
            {
                return _parentFolderId;
            }
            set
            {
                if (_parentFolderId != value)
                {
                    _parentFolderId = value;
                    ValidateAndNotifyPropertyChanged("ParentFolderId", _parentFolderId);
                }
            }
        }

        public int DisplayOrder
        {
            get { return _displayOrder; }
            set
            {
                if (_displayOrder != value)
                {
                    _displayOrder = value;
                    ValidateAndNotifyPropertyChanged("DisplayOrder", _displayOrder);
                }
            }
        }

        public int OrigParentFolderId
        {
            get
            {
                return this._origParentFolderId;
            }
            set
            {
                if (this._origParentFolderId != value)
                {
                    this._origParentFolderId = value;
                    ValidateAndNotifyPropertyChanged("OrigParentFolderId", _origParentFolderId);
                }
            }
        }
        #endregion

        protected abstract override void DefineBusinessRules();
        public abstract override void Copy(BusinessObjectBase sourceObject);
    }
}

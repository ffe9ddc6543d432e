#region Namespace

using System.Collections.ObjectModel;
using System.Runtime.Serialization;

#endregion Namespace

namespace GarneBex.BusinessObjects.EngagementManagement
{
    /// <summary>
    /// Folder in the engagement binder that holds child workpapers, placeholders and sub-folders in
    /// Items.
    /// </summary>
    public class WorkpaperFolder : EngagementBinderItem
    {
        #region Fields

        private ObservableCollection<EngagementBinderItem> _items;
        private EngagementItemStatusProperty _engagementItemStatusProperty;
        private Enumerations.EngagementItemStatusType _engagementItemStatusType;

        private string _status;

        private bool _isLocked;

        public const string LockedText = "Locked";

        #endregion Fields

        #region Properties

        #region Items

        /// <summary>
        /// Gets or sets the Items.
        /// </summary>
        /// <value>The Items.</value>
        public ObservableCollection<EngagementBinderItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                if (_items != value)
                {
                    _items = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("Items", _items);
                }
            }
        }

        #endregion Items

        #region IsRecycleBin

        /// <summary>
        /// Gets or sets a value indicating whether this instance is recycle bin.
        /// </summary>
        /// <value><c>true</c> if this instance is recycle bin; otherwise, <c>false</c>.</value>
        public bool IsRecycleBin { get; set; }

        #endregion IsRecycleBin

        #region ShowWarning

        /// <summary>
        /// Gets or sets a value indicating whether [show warning].
        /// </summary>
        /// <value><c>true</c> if [show warning]; otherwise, <c>false</c>.</value>
        [IgnoreDataMember]
        public bool ShowWarning { get; set; }

        #endregion ShowWarning

        #region IsLocked

        /// <summary>
        /// Gets or sets a value indicating whether this instance is locked.
        /// </summary>
        /// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                if (_isLocked != value)
                {
                    _isLocked = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsLocked", _isLocked);
                }
            }
        }

        #endregion IsLocked

        #region Status

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        [IgnoreDataMember]
        public string Status
        {
            get
            {
                return _status;
            }
            private set
            {
                if (_status != value)
                {
                    _status = value;
                    ValidateAndNotifyPropertyChanged("Status", _status);
                }
            }
        }

        #endregion Status

        #region StatusProperty

        /// <summary>
        /// Gets or sets the engagement item status.
        /// </summary>
        /// <value>The engagement item status.</value>
        public EngagementItemStatusProperty StatusProperty
        {
            get
            {
                return _engagementItemStatusProperty;
            }
            set
            {
                if (_engagementItemStatusProperty != value)
                {
                    _engagementItemStatusProperty = value;

                    // IsLocked overrides whatever lock flag the assigned status carries, and the
                    // result is written back onto that object. For the right status to show,
                    // IsLocked must be set before StatusProperty is assigned. Null is accepted and
                    // gives an empty status.
                    if (IsLocked && _engagementItemStatusProperty != null)
                    {
                        _engagementItemStatusProperty.IsLocked = true;
                    }
                    else
                    {
                        if (_engagementItemStatusProperty != null)
                            _engagementItemStatusProperty.IsLocked = false;
                    }

                    if (_engagementItemStatusProperty != null && _engagementItemStatusProperty.IsLocked)
                    {
                        Status = LockedText;
                        // StatusType raises no notification of its own. Screens learn of the
                        // change only through the Status and StatusProperty notifications raised
                        // here.
                        StatusType = Enumerations.EngagementItemStatusType.Locked;
                    }
                    else
                    {
                        Status = string.Empty;
                        StatusType = Enumerations.EngagementItemStatusType.None;
                    }

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("StatusProperty", _engagementItemStatusProperty);
                }
            }
        }

        #endregion StatusProperty

        #region StatusType

        /// <summary>
        /// Gets or sets the type of the workpaper status.
        /// </summary>
        /// <value>The type of the workpaper status.</value>
        [IgnoreDataMember]
        public Enumerations.EngagementItemStatusType StatusType
        {
            get
            {
                return _engagementItemStatusType;
            }
            private set
            {
                _engagementItemStatusType = value;
            }
        }

        #endregion StatusType
        #endregion Properties

        #region Overrides of BusinessObjectBase

        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            // Unlike Workpaper.Copy, there is no null check, so a null source or a non-folder
            // source throws.
            WorkpaperFolder source = (WorkpaperFolder)sourceObject;
            Id = source.Id;
            Name = source.Name;
            NotesCount = source.NotesCount;
            OrigParentFolderId = source.OrigParentFolderId;
            // Items is shared by reference, not deep-copied, so adding or removing an item in
            // either folder changes both.
            Items = source.Items;
            IsRecycleBin = source.IsRecycleBin;
            ShowWarning = source.ShowWarning;
            // The lock flag is copied before the status object. Copying into StatusProperty does
            // not run its setter, so the lock flag is not re-applied to the status.
            IsLocked = source.IsLocked;
            StatusProperty.Copy(source.StatusProperty);
            Status = source.Status;
            StatusType = source.StatusType;
        }

        #endregion Overrides of BusinessObjectBase

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WorkpaperFolder()
        {
            _items = new ObservableCollection<EngagementBinderItem>();
            // Goes through the setter so Status and StatusType start from a consistent unlocked
            // state. Copy depends on StatusProperty not being null.
            StatusProperty = new EngagementItemStatusProperty();
        }

        /// <summary>
        /// for copy contructor
        /// </summary>
        /// <param name="folder"></param>
        public WorkpaperFolder(WorkpaperFolder folder)
            : this()
        {
            // Only Id, Name and Items are copied. Lock, status and recycle-bin flags keep their
            // defaults.
            Id = folder.Id;
            Name = folder.Name;

            // Sub-folders are cloned recursively, so the new folder tree has its own folder
            // instances. Workpapers and placeholders are shared with the source folder, not
            // copied.
            foreach (var item in folder.Items)
            {
                if (item is WorkpaperFolder)
                {
                    // sub-folder
                    WorkpaperFolder newFolder = new WorkpaperFolder(item as WorkpaperFolder);
                    Items.Add(newFolder);
                }
                else
                {
                    // workpaper or placeholder
                    Items.Add(item);
                }
            }
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Business rules needed for validation are defined here.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }

        #endregion Methods
    }
}

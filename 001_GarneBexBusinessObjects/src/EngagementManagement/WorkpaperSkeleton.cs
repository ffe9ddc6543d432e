namespace GarneBex.BusinessObjects.EngagementManagement
{
    #region

    using Enumerations;

    #endregion

    /// <summary>
    ///     Class WorkpaperSkeleton.
    /// </summary>
    public class WorkpaperSkeleton : EngagementBinderItem
    {
        #region Fields

        /// <summary>
        ///     The is deleted
        /// </summary>
        private bool _isDeleted;

        /// <summary>
        ///     The is locked
        /// </summary>
        private bool _isLocked;

        /// <summary>
        ///     The is checked out
        /// </summary>
        private bool _isCheckedOut;

        /// <summary>
        ///     The is published
        /// </summary>
        private bool _isPublished;

        /// <summary>
        ///     The document security no edit
        /// </summary>
        private bool _docSecurityNoEdit;

        /// <summary>
        ///     The document type
        /// </summary>
        private WorkpaperDocumentType _documentType;

        /// <summary>
        ///     The document unique identifier
        /// </summary>
        private string _documentId;

        /// <summary>
        ///     The description
        /// </summary>
        private string _description;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is deleted.
        /// </summary>
        /// <value><c>true</c> if this instance is deleted; otherwise, <c>false</c>.</value>
        public bool IsDeleted
        {
            get
            {
                return _isDeleted;
            }
            set
            {
                if (_isDeleted != value)
                {
                    _isDeleted = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsDeleted", _isDeleted);
                }
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is locked.
        /// </summary>
        /// <value><c>true</c> if this instance is locked; otherwise, <c>false</c>.</value>
        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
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

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is checked out.
        /// </summary>
        /// <value><c>true</c> if this instance is checked out; otherwise, <c>false</c>.</value>
        public bool IsCheckedOut
        {
            get
            {
                return _isCheckedOut;
            }
            set
            {
                if (_isCheckedOut != value)
                {
                    _isCheckedOut = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsCheckedOut", _isCheckedOut);
                }
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is published.
        /// </summary>
        /// <value><c>true</c> if this instance is published; otherwise, <c>false</c>.</value>
        public bool IsPublished
        {
            get
            {
                return _isPublished;
            }
            set
            {
                if (_isPublished != value)
                {
                    _isPublished = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsPublished", _isPublished);
                }
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether [document security no edit].
        /// </summary>
        /// <value><c>true</c> if [document security no edit]; otherwise, <c>false</c>.</value>
        public bool DocSecurityNoEdit
        {
            get
            {
                return _docSecurityNoEdit;
            }
            set
            {
                if (_docSecurityNoEdit != value)
                {
                    _docSecurityNoEdit = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("DocSecurityNoEdit", _docSecurityNoEdit);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the type of the document.
        /// </summary>
        /// <value>The type of the document.</value>
        public WorkpaperDocumentType DocumentType
        {
            get
            {
                return _documentType;
            }
            set
            {
                if (_documentType != value)
                {
                    _documentType = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("DocumentType", _documentType);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the document unique identifier.
        /// </summary>
        /// <value>The document unique identifier.</value>
        public string DocumentId
        {
            get
            {
                return _documentId;
            }
            set
            {
                if (_documentId != value)
                {
                    _documentId = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("DocumentId", _documentId);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("Description", _description);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Business rules needed for validation are defined here.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }

        #endregion

        #region Copy

        /// <summary>
        /// Copies the specified source object.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            // The direct cast throws on a null source or one that is not a WorkpaperSkeleton. Each
            // property is copied through its setter, so only the values that actually change raise
            // notifications.
            WorkpaperSkeleton source = (WorkpaperSkeleton)sourceObject;
            Id = source.Id;
            Name = source.Name;
            IsDeleted = source.IsDeleted;
            IsLocked = source.IsLocked;
            IsCheckedOut = source.IsCheckedOut;
            IsPublished = source.IsPublished;
            DocSecurityNoEdit = source.DocSecurityNoEdit;
            DocumentType = source.DocumentType;
            DocumentId = source.DocumentId;
            Description = source.Description;
        }

        #endregion Copy

    }
}

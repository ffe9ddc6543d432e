#region Namespace

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Roles;
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.DocumentManagement;

#endregion Namespace

namespace GarneBex.BusinessObjects.EngagementManagement
{
    /// <summary>
    /// Binder item for one workpaper. Every setter follows one pattern: assign and notify only when
    /// the new value differs, so writing the same value twice raises no change notification and
    /// runs no validation.
    /// </summary>
    public class Workpaper : EngagementBinderItem
    {
        #region Fields

        private int _reportId;
        private int _placeholderId;
        private string _fileSystemDocumentId;
        private string _description;
        private string _fileType;
        private string _filePath;
        private ObservableCollection<EngagementSignOff> _signOffs;
        private User _staffAssignment;
        private int _binderId;
        private string _folderPath;
        private bool _isUploading;
        private Guid _uploadGuid;
        private string _uploadPath;
        private bool _isSmartDocument;
        private bool _isCpeWorkpaper;
        private int _cpePresentationType;
        private int _cpeRollforwardOption;
        private string _cpePracticeAidId;
        private bool _isSmartDocumentEnabled;
        private bool _isChecked;
        private RollForwardType _rollForwardType;
        private bool _deleteDuringFinalize;
        private EngagementItemStatusProperty _engagementItemStatusProperty;
        private EngagementItemStatusType _engagementItemStatusType;
        private bool _clearWarning;
        private DateTime _clearWarningTimeStamp;

        private bool _showWarning;

        private string _status;

        private string _published;
        private bool _isRollforwardNewWorkpaperPage;
        private int _percentageUploaded;
        private bool _isFailed;
        private int _tempOrderId;
        private WorkpaperDocumentType _documentType;
        private string _ppcMetadata;
        private string _fileSourceInfo;
        private string _rollForwardPlaceHolderText;
        private NonMelbetixEngagementItemStatusType _nonMelbetixEngagementItemStatusType;
        private int _customExcelOptionId;

        /// <summary>
        /// The deleted
        /// </summary>
        public const string DeletedText = "Deleted";

        /// <summary>
        /// The locked
        /// </summary>
        public const string LockedText = "Locked";

        /// <summary>
        /// The checked out
        /// </summary>
        public const string CheckedOutText = "Checked Out";

        /// <summary>
        /// The published
        /// </summary>
        public const string PublishedText = "Published";

        private string _jeReference;
        private bool _copySignOff;

        #endregion Fields

        #region Properties

        #region Reference

        /// <summary>
        /// The max reference length
        /// </summary>
        [IgnoreDataMember]
        public const int MaximumReferenceLength = 25;

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>The Name.</value>
        [IgnoreDataMember]
        [Required]
        [StringLength(MaximumReferenceLength, ErrorMessage = "Maximum length is 25 characters.")]
        public string Reference
        {
            // Reference has no field of its own and is stored in the base Name. A change to Name
            // therefore has to reach the screens as a Reference change too, which is why the
            // constructor subscribes Base_PropertyChanged.
            get { return Name; }
            set { Name = value; }
        }
        /// <summary>
        /// Combines the reference with the upload progress and failure flag into one value, so a
        /// single converter can draw the upload state next to the reference. A new Tuple is built
        /// on every read, so consumers see each read as a new object. Every setter that feeds this
        /// tuple must also raise a notification for this name.
        /// </summary>
        public Tuple<string, bool, int, bool> ReferenceConverterParameters =>
            new Tuple<string, bool, int, bool>(Reference, IsUploading, PercentageUploaded, IsFailed);
        #endregion Reference

        #region Description

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [Required]
        [StringLength(255, ErrorMessage = "Maximum length is 255 characters.")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // Trimming happens before the comparison. Setting " Audit " when the value is
                // already "Audit" therefore changes nothing and raises no notification. Null is
                // stored as it is and is not turned into an empty string.
                if (value != null)
                    value = value.Trim();
                if (_description != value)
                {
                    _description = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("Description", _description);
                }
            }
        }

        #endregion Description

        /// <summary>
        /// Gets or sets the type of the document.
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


        #region Type

        /// <summary>
        /// Gets the workpaper type.
        /// </summary>
        /// <value>The type.</value>
        [IgnoreDataMember]
        public WorkpaperType Type
        {
            get
            {
                // Precedence is document, then placeholder, then report. An item with both a
                // document id and a report id reports Document. A whitespace-only document id
                // counts as no document, and a placeholder or report id must be positive to count,
                // so zero or a negative id gives None.
                var result = WorkpaperType.None;
                if (!string.IsNullOrWhiteSpace(FileSystemDocumentId))
                {
                    result = WorkpaperType.Document;
                }
                else if (PlaceholderId > 0)
                {
                    result = WorkpaperType.Placeholder;
                }
                else if (ReportId > 0)
                {
                    result = WorkpaperType.Report;
                }

                return result;
            }
        }

        #endregion Type

        #region ReportId

        /// <summary>
        /// Gets or sets the report identifier.
        /// </summary>
        /// <value>The report identifier.</value>
        public int ReportId
        {
            get
            {
                return _reportId;
            }
            set
            {
                if (_reportId != value)
                {
                    _reportId = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("ReportId", _reportId);
                }
            }
        }

        #endregion ReportId

        #region FileSystemDocumentId

        /// <summary>
        /// Gets or sets the file system document identifier.
        /// </summary>
        /// <value>The file system document identifier.</value>
        public string FileSystemDocumentId
        {
            get
            {
                return _fileSystemDocumentId;
            }
            set
            {
                if (_fileSystemDocumentId != value)
                {
                    _fileSystemDocumentId = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("FileSystemDocumentId", _fileSystemDocumentId);
                }
            }
        }

        #endregion FileSystemDocumentId

        #region FileType

        /// <summary>
        /// Gets or sets the type of the file.
        /// </summary>
        /// <value>The type of the file.</value>
        public string FileType
        {
            get
            {
                return _fileType;
            }
            set
            {
                if (_fileType != value)
                {
                    _fileType = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("FileType", _fileType);
                }
            }
        }

        #endregion FileType

        #region FilePath

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("FilePath", _filePath);
                }
            }
        }

        #endregion FilePath

        #region SignOffs

        /// <summary>
        /// Gets or sets the sign offs.
        /// </summary>
        /// <value>The sign offs.</value>
        public ObservableCollection<EngagementSignOff> SignOffs
        {
            get
            {
                return _signOffs;
            }
            set
            {
                if (_signOffs != value)
                {
                    _signOffs = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("SignOffs", _signOffs);
                }
            }
        }

        #endregion SignOffs

        #region StaffAssignment

        /// <summary>
        /// Gets or sets the staff assignment.
        /// </summary>
        /// <value>The staff assignment.</value>
        public User StaffAssignment
        {
            get
            {
                return _staffAssignment;
            }
            set
            {
                if (_staffAssignment != value)
                {
                    _staffAssignment = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("StaffAssignment", _staffAssignment);
                }
            }
        }

        #endregion StaffAssignment

        #region BinderId

        /// <summary>
        /// Gets or sets the binder unique identifier.
        /// </summary>
        /// <value>The binder unique identifier.</value>
        public int BinderId
        {
            get
            {
                return _binderId;
            }
            set
            {
                if (_binderId != value)
                {
                    _binderId = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("BinderId", _binderId);
                }
            }
        }

        #endregion BinderId

        #region FolderPath

        /// <summary>
        /// The folder path
        /// </summary>
        public string FolderPath
        {
            get
            {
                return _folderPath;
            }
            set
            {
                if (_folderPath != value)
                {
                    _folderPath = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("FolderPath", _folderPath);
                }
            }
        }

        #endregion FolderPath

        #region IsUploading

        /// <summary>
        /// Gets or sets a value indicating whether this instance is uploading.
        /// </summary>
        /// <value><c>true</c> if this instance is uploading; otherwise, <c>false</c>.</value>
        public bool IsUploading
        {
            get
            {
                return _isUploading;
            }
            set
            {
                if (_isUploading != value)
                {
                    _isUploading = value;

                    ValidateAndNotifyPropertyChanged("IsUploading", _isUploading);
                    // The reference converter reads IsUploading through the combined tuple, so its
                    // name must be raised as well or the upload indicator on the reference would
                    // not refresh.
                    ValidateAndNotifyPropertyChanged("ReferenceConverterParameters", ReferenceConverterParameters);
                }
            }
        }

        #endregion IsUploading

        #region UploadGuid

        /// <summary>
        /// Gets or sets the upload unique identifier.
        /// </summary>
        /// <value>The upload unique identifier.</value>
        public Guid UploadGuid
        {
            get
            {
                return _uploadGuid;
            }
            set
            {
                if (_uploadGuid != value)
                {
                    _uploadGuid = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("UploadGuid", _uploadGuid);
                }
            }
        }

        #endregion UploadGuid

        #region UploadPath

        /// <summary>
        /// Gets or sets the upload path.
        /// </summary>
        /// <value>The upload path.</value>
        public string UploadPath
        {
            get
            {
                return _uploadPath;
            }
            set
            {
                if (_uploadPath != value)
                {
                    _uploadPath = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("UploadPath", _uploadPath);
                }
            }
        }

        #endregion UploadPath

        /// <summary>
        /// Gets or sets a value indicating whether [is failed].
        /// </summary>
        /// <value><c>true</c> if [is failed]; otherwise, <c>false</c>.</value>
        public bool IsFailed
        {
            get
            {
                return _isFailed;
            }
            set
            {
                if (_isFailed != value)
                {
                    _isFailed = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsFailed", _isFailed);
                    // The failure flag is part of ReferenceConverterParameters, so that name is
                    // raised too so the reference display picks up the failed state.
                    ValidateAndNotifyPropertyChanged("ReferenceConverterParameters", ReferenceConverterParameters);

                }
            }
        }

        #region Document Automation

        #region IsSmartDocument

        /// <summary>
        /// Gets or sets a value indicating whether this instance is smart document.
        /// </summary>
        /// <value><c>true</c> if this instance is smart document; otherwise, <c>false</c>.</value>
        public bool IsSmartDocument
        {
            get
            {
                return _isSmartDocument;
            }
            set
            {
                if (_isSmartDocument != value)
                {
                    _isSmartDocument = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsSmartDocument", _isSmartDocument);
                }
            }
        }

        #endregion IsSmartDocument

        #region IsCpeWorkpaper

        /// <summary>
        /// Gets or sets a value indicating whether this instance is cpe workpaper.
        /// </summary>
        /// <value><c>true</c> if this instance is cpe workpaper; otherwise, <c>false</c>.</value>
        public bool IsCpeWorkpaper
        {
            get
            {
                return _isCpeWorkpaper;
            }
            set
            {
                if (_isCpeWorkpaper != value)
                {
                    _isCpeWorkpaper = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsCpeWorkpaper", _isCpeWorkpaper);
                }
            }
        }

        #endregion IsCpeWorkpaper

        #region CpePresentationType

        /// <summary>
        /// Gets or sets the type of the cpe presentation.
        /// </summary>
        /// <value>The type of the cpe presentation.</value>
        public int CpePresentationType
        {
            get
            {
                return _cpePresentationType;
            }
            set
            {
                if (_cpePresentationType != value)
                {
                    _cpePresentationType = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("CpePresentationType", _cpePresentationType);
                }
            }
        }

        #endregion CpePresentationType

        #region CpeRollforwardOption

        /// <summary>
        /// Gets or sets the cpe rollforward option.
        /// </summary>
        /// <value>The cpe rollforward option.</value>
        public int CpeRollforwardOption
        {
            get
            {
                return _cpeRollforwardOption;
            }
            set
            {
                if (_cpeRollforwardOption != value)
                {
                    _cpeRollforwardOption = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("CpeRollforwardOption", _cpeRollforwardOption);
                }
            }
        }

        #endregion CpeRollforwardOption

        #region CpePracticeAidId

        /// <summary>
        /// Gets or sets the cpe practice aid unique identifier.
        /// </summary>
        /// <value>The cpe practice aid unique identifier.</value>
        public string CpePracticeAidId
        {
            get { return _cpePracticeAidId; }
            set
            {
                if (_cpePracticeAidId != value)
                {
                    _cpePracticeAidId = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("CpePracticeAidId", _cpePracticeAidId);
                }
            }
        }

        #endregion CpePracticeAidId

        #region Are smart documents enabled?

        /// <summary>
        /// Gets or sets a value indicating whether this instance is smart document enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is smart document enabled; otherwise, <c>false</c>.</value>
        public bool IsSmartDocumentEnabled
        {
            get
            {
                return _isSmartDocumentEnabled;
            }
            set
            {
                if (_isSmartDocumentEnabled != value)
                {
                    _isSmartDocumentEnabled = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsSmartDocumentEnabled", _isSmartDocumentEnabled);
                }
            }
        }

        #endregion Are smart documents enabled?

        #endregion Document Automation

        #region Melbetix/Non MELBETIX

        public NonMelbetixEngagementItemStatusType NonMelbetixEngagementItemStatusType
        {
            get
            {
                return _nonMelbetixEngagementItemStatusType;
            }
            set
            {
                if (_nonMelbetixEngagementItemStatusType != value)
                {
                    _nonMelbetixEngagementItemStatusType = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("NonMelbetixEngagementItemStatusType", _nonMelbetixEngagementItemStatusType);
                }
            }
        }

        #endregion

        #region Ppc
        /// <summary>
        /// Gets or sets the PPC metadata.
        /// </summary>
        /// <value>The PPC metadata.</value>
        public string PPCMetadata
        {
            get
            {
                return _ppcMetadata;
            }
            set
            {
                if (_ppcMetadata != value)
                {
                    _ppcMetadata = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("PPCMetadata", _ppcMetadata);
                }
            }
        }

        /// <summary>
        /// Gets or sets the file source information.
        /// </summary>
        /// <value>The file source information.</value>
        public string FileSourceInfo
        {
            get
            {
                return _fileSourceInfo;
            }
            set
            {
                if (_fileSourceInfo != value)
                {
                    _fileSourceInfo = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("FileSourceInfo", _fileSourceInfo);
                }
            }
        }
        #endregion

        #region PlaceholderId

        public int PlaceholderId
        {
            get { return _placeholderId; }
            set
            {
                if (_placeholderId != value)
                {
                    _placeholderId = value;
                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("PlaceholderId", _placeholderId);
                }
            }
        }
        #endregion

        #region IsChecked

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        /// <value><c>true</c> if this instance is checked; otherwise, <c>false</c>.</value>
        [IgnoreDataMember]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsChecked", _isChecked);
                }
            }
        }

        #endregion IsChecked

        #region RollForwardType

        /// <summary>
        /// Gets or sets the type of the rollforward.
        /// </summary>
        /// <value>The type of the rollforward.</value>
        public RollForwardType RollForwardType
        {
            get
            {
                return _rollForwardType;
            }
            set
            {
                if (_rollForwardType != value)
                {
                    _rollForwardType = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("RollForwardType", _rollForwardType);
                }
            }
        }

        #endregion RollForwardType

        #region DeleteDuringFinalize

        /// <summary>
        /// Gets or sets a value indicating whether [delete during finalize].
        /// </summary>
        /// <value><c>true</c> if [delete during finalize]; otherwise, <c>false</c>.</value>
        public bool DeleteDuringFinalize
        {
            get
            {
                return _deleteDuringFinalize;
            }
            set
            {
                if (_deleteDuringFinalize != value)
                {
                    _deleteDuringFinalize = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("DeleteDuringFinalize", _deleteDuringFinalize);
                }
            }
        }

        #endregion DeleteDuringFinalize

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

                    // The order of the checks sets the display priority: Deleted first, then
                    // Locked, then CheckedOut, then none. A deleted item that is also locked shows
                    // only Deleted. Because this dereferences the new value, assigning null throws
                    // here.
                    if (_engagementItemStatusProperty.DocStatusType == MelbetixDocumentStatusType.Deleted)
                    {
                        Status = DeletedText;
                        StatusType = EngagementItemStatusType.Deleted;
                    }
                    else if (_engagementItemStatusProperty.IsLocked || _engagementItemStatusProperty.DocStatusType == MelbetixDocumentStatusType.Archived)
                    {
                        // StatusType has a private setter that raises no notification. Screens
                        // learn of the change only through the Status and StatusProperty
                        // notifications raised in this setter.
                        Status = LockedText;
                        StatusType = EngagementItemStatusType.Locked;
                        // An archived document is treated as locked. The lock flag is written back
                        // onto the assigned status object, so the caller's instance is changed
                        // too.
                        _engagementItemStatusProperty.IsLocked = true;
                    }
                    else if (_engagementItemStatusProperty.DocStatusType == MelbetixDocumentStatusType.CheckedOut)
                    {
                        Status = CheckedOutText;
                        StatusType = EngagementItemStatusType.CheckedOut;
                    }
                    else
                    {
                        Status = string.Empty;
                        StatusType = EngagementItemStatusType.None;
                    }

                    // The publish state is worked out separately from the status chain, so an item
                    // can show Published together with Deleted, Locked or Checked Out.
                    if (_engagementItemStatusProperty.PublishStatusType == MelbetixDocumentStatusType.Published)
                    {
                        Published = PublishedText;
                    }
                    else
                    {
                        Published = string.Empty;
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
        public EngagementItemStatusType StatusType
        {
            get
            {
                return _engagementItemStatusType;
            }
            private set { _engagementItemStatusType = value; }
        }

        #endregion StatusType

        #region ClearWarning

        /// <summary>
        /// Gets or sets a value indicating whether [clear warning].
        /// </summary>
        /// <value><c>true</c> if [clear warning]; otherwise, <c>false</c>.</value>
        public bool ClearWarning
        {
            get { return _clearWarning; }
            set
            {
                if (_clearWarning != value)
                {
                    _clearWarning = value;
                    ValidateAndNotifyPropertyChanged("ClearWarning", _clearWarning);
                }
            }
        }

        #endregion ClearWarning

        #region ClearWarningTimeStamp

        /// <summary>
        /// Gets or sets the clear warning timestamp.
        /// </summary>
        /// <value>
        /// The clear warning timestamp.
        /// </value>
        public DateTime ClearWarningTimeStamp
        {
            get
            {
                return _clearWarningTimeStamp;
            }
            set
            {
                if (_clearWarningTimeStamp != value)
                {
                    _clearWarningTimeStamp = value;
                    ValidateAndNotifyPropertyChanged("ClearWarningTimeStamp", _clearWarningTimeStamp);
                }
            }
        }

        #endregion ClearWarningTimeStamp

        #region ShowWarning

        /// <summary>
        /// Gets or sets a value indicating whether [show warning].
        /// </summary>
        /// <value><c>true</c> if [show warning]; otherwise, <c>false</c>.</value>
        public bool ShowWarning
        {
            get { return _showWarning; }
            set
            {
                if (_showWarning != value)
                {
                    _showWarning = value;
                    ValidateAndNotifyPropertyChanged("ShowWarning", _showWarning);
                }
            }
        }

        #endregion ShowWarning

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

        /// <summary>
        /// Gets or sets the published.
        /// </summary>
        /// <value>The published.</value>
        [IgnoreDataMember]
        public string Published
        {
            get
            {
                return _published;
            }
            private set
            {
                if (_published != value)
                {
                    _published = value;
                    // The notification is raised with the PublishedText value as its property
                    // name. This equals "Published", the name of this property.
                    ValidateAndNotifyPropertyChanged(PublishedText, _published);
                }
            }
        }

        #endregion Status

        #region IsRollforwardNewWorkpaperPage

        /// <summary>
        /// Used as Flag so when rolling forward and new Workpaper Page is created, remove once the refresh is done.
        /// </summary>
        /// <value><c>true</c> if this instance is rollforward new workpaper page; otherwise, <c>false</c>.</value>
        [IgnoreDataMember]
        public bool IsRollforwardNewWorkpaperPage
        {
            get
            {
                return _isRollforwardNewWorkpaperPage;
            }
            set
            {
                if (_isRollforwardNewWorkpaperPage != value)
                {
                    _isRollforwardNewWorkpaperPage = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("IsRollforwardNewWorkpaperPage", _isRollforwardNewWorkpaperPage);
                }
            }
        }

        #endregion IsRollforwardNewWorkpaperPage

        #region PercentageUploaded

        /// <summary>
        /// Used to show the upload percentage during upload
        /// </summary>
        [IgnoreDataMember]
        public int PercentageUploaded
        {
            get
            {
                return _percentageUploaded;
            }
            set
            {
                if (_percentageUploaded != value)
                {
                    _percentageUploaded = value;

                    // Tell anyone who cares
                    ValidateAndNotifyPropertyChanged("PercentageUploaded", _percentageUploaded);
                    // Upload progress is part of ReferenceConverterParameters, so every percentage
                    // change also refreshes the reference display.
                    ValidateAndNotifyPropertyChanged("ReferenceConverterParameters", ReferenceConverterParameters);
                }
            }
        }

        #endregion PercentageUploaded

        /// <summary>
        /// Gets or sets the temporary order identifier.
        /// used during rollforward and for creating EPWP, ORganizer work flow
        /// Not saved to the database 
        /// </summary>
        /// <value>The temporary order identifier.</value>
        [IgnoreDataMember]
        public int TempOrderId
        {
            get
            {
                return _tempOrderId;
            }
            set
            {
                if (_tempOrderId != value)
                {
                    _tempOrderId = value;
                    ValidateAndNotifyPropertyChanged("TempOrderId", _tempOrderId);
                }
            }
        }

        /// <summary>
        /// Gets or sets the rollForwardPlaceHolderText.
        /// </summary>
        public string RollForwardPlaceHolderText
        {
            get { return _rollForwardPlaceHolderText; }
            set
            {
                if (_rollForwardPlaceHolderText != value)
                {
                    _rollForwardPlaceHolderText = value;
                    ValidateAndNotifyPropertyChanged("RollForwardPlaceHolderText", _rollForwardPlaceHolderText);
                }
            }
        }

        /// <summary>
        /// Gets or sets the option that was selected when the custom excel was trigerred.
        /// Used eventually for cross tick mark rollforward of custom excel.
        /// </summary>
        public int CustomExcelOptionId
        {
            get
            {
                return _customExcelOptionId;
            }
            set
            {
                if (_customExcelOptionId != value)
                {
                    _customExcelOptionId = value;
                    ValidateAndNotifyPropertyChanged("CustomExcelOptionId", _customExcelOptionId);
                }
            }
        }

        #region JE

        /// <summary>
        /// Gets or sets the je reference.
        /// </summary>
        /// <value>The je reference.</value>
        [StringLength(MaximumReferenceLength, ErrorMessage = "Maximum length is 25 characters.")]
        public string JeReference
        {
            get => _jeReference;
            set
            {
                if (_jeReference != value)
                {
                    _jeReference = value; ValidateAndNotifyPropertyChanged(nameof(JeReference), _jeReference);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [copy sign off].
        /// </summary>
        /// <value><c>true</c> if [copy sign off]; otherwise, <c>false</c>.</value>
        public bool CopySignOff
        {
            get => _copySignOff;
            set
            {
                if (_copySignOff != value)
                {
                    _copySignOff = value;
                    ValidateAndNotifyPropertyChanged(nameof(CopySignOff), _copySignOff);
                }
            }
        }
        #endregion
        #endregion
        #region Overrides of BusinessObjectBase

        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            if (sourceObject != null)
            {
                // The direct cast throws InvalidCastException if the source is not a Workpaper. A
                // null source does nothing at all.
                Workpaper sourceworkPaper = (Workpaper)sourceObject;
                Id = sourceworkPaper.Id;
                Name = sourceworkPaper.Name;
                NotesCount = sourceworkPaper.NotesCount;
                OrigParentFolderId = sourceworkPaper.OrigParentFolderId;
                // Writes Name a second time through its alias. The value does not change, so this
                // raises no further notification.
                Reference = sourceworkPaper.Reference;
                Description = sourceworkPaper.Description;
                ReportId = sourceworkPaper.ReportId;
                FileSystemDocumentId = sourceworkPaper.FileSystemDocumentId;
                FileType = sourceworkPaper.FileType;
                FilePath = sourceworkPaper.FilePath;
                // Sign-offs are cleared and rebuilt as fresh copies, so the two workpapers never
                // share EngagementSignOff instances. The collection instance itself is kept, so
                // existing bindings to it stay valid.
                _signOffs.Clear();

                foreach (EngagementSignOff engagementSignOff in sourceworkPaper.SignOffs)
                {
                    EngagementSignOff newEngagement = new EngagementSignOff();
                    newEngagement.Copy(engagementSignOff);
                    _signOffs.Add(newEngagement as EngagementSignOff);
                }
                // Copies into the existing User rather than replacing the reference. This assumes
                // StaffAssignment is not null, which the constructor ensures unless it was later
                // set to null.
                StaffAssignment.Copy(sourceworkPaper.StaffAssignment);
                BinderId = sourceworkPaper.BinderId;
                FolderPath = sourceworkPaper.FolderPath;
                IsUploading = sourceworkPaper.IsUploading;
                UploadGuid = sourceworkPaper.UploadGuid;
                UploadPath = sourceworkPaper.UploadPath;
                IsSmartDocument = sourceworkPaper.IsSmartDocument;
                IsCpeWorkpaper = sourceworkPaper.IsCpeWorkpaper;
                CpePresentationType = sourceworkPaper.CpePresentationType;
                CpeRollforwardOption = sourceworkPaper.CpeRollforwardOption;
                CpePracticeAidId = sourceworkPaper.CpePracticeAidId;
                IsSmartDocumentEnabled = sourceworkPaper.IsSmartDocumentEnabled;
                PlaceholderId = sourceworkPaper.PlaceholderId;
                IsChecked = sourceworkPaper.IsChecked;
                RollForwardType = sourceworkPaper.RollForwardType;
                DeleteDuringFinalize = sourceworkPaper.DeleteDuringFinalize;
                // The status is copied into a new object and assigned through the StatusProperty
                // setter, so Status, StatusType and Published are recalculated from it.
                var statusProperty = new EngagementItemStatusProperty();
                statusProperty.Copy(sourceworkPaper.StatusProperty);
                StatusProperty = statusProperty;
                ClearWarning = sourceworkPaper.ClearWarning;
                ClearWarningTimeStamp = sourceworkPaper.ClearWarningTimeStamp;
                ShowWarning = sourceworkPaper.ShowWarning;
                Status = sourceworkPaper.Status;
                IsRollforwardNewWorkpaperPage = sourceworkPaper.IsRollforwardNewWorkpaperPage;
                IsFailed = sourceworkPaper.IsFailed;
                PercentageUploaded = sourceworkPaper.PercentageUploaded;
                TempOrderId = sourceworkPaper.TempOrderId;
                DocumentType = sourceworkPaper.DocumentType;
                PPCMetadata = sourceworkPaper.PPCMetadata;
                FileSourceInfo = sourceworkPaper.FileSourceInfo;
                RollForwardPlaceHolderText = sourceworkPaper.RollForwardPlaceHolderText;
                NonMelbetixEngagementItemStatusType = sourceworkPaper.NonMelbetixEngagementItemStatusType;
                CustomExcelOptionId = sourceworkPaper.CustomExcelOptionId;
                JeReference = sourceworkPaper.JeReference;
                CopySignOff = sourceworkPaper.CopySignOff;
            }
        }

        #endregion Overrides of BusinessObjectBase

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="Workpaper"/> class.
        /// </summary>
        public Workpaper()
        {
            // SignOffs, StatusProperty and StaffAssignment are set up here because Copy and the
            // StatusProperty setter dereference them without a null check.
            SignOffs = new ObservableCollection<EngagementSignOff>();
            StatusProperty = new EngagementItemStatusProperty();
            StaffAssignment = new User();
            ShowWarning = false;
            // The subscription has to exist before any Name change, so that Reference and
            // ReferenceConverterParameters notifications follow every rename.
            PropertyChanged += Base_PropertyChanged;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Workpaper" /> class.
        /// </summary>
        /// <param name="signOffs">The sign offs.</param>
        public Workpaper(IEnumerable<EngagementSignOff> signOffs) : this()
        {
            // The sign-off instances are added as they are, not copied, so the caller and this
            // workpaper share them. A null sequence throws here.
            foreach (EngagementSignOff signOff in signOffs)
                SignOffs.Add(signOff);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Workpaper" /> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="signOffs">The sign offs.</param>
        public Workpaper(FileSystemDocument document, IEnumerable<EngagementSignOff> signOffs) : this(signOffs)
        {
            // Reference and FileSystemDocumentId both take the document id, so the item classifies
            // as a Document. An id longer than 25 characters breaks the Reference length rule only
            // when validation runs; the value is still assigned.
            Reference = document.Id;
            Description = document.Description;
            FileSystemDocumentId = document.Id;
            FileType = document.FileType;
            FilePath = document.FilePath;
            IsUploading = document.IsUploading;
            BinderId = document.BinderId;
        }
        #endregion Construction

        #region Methods

        /// <summary>
        /// Business rules needed for validation are defined here.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }

        /// <summary>
        /// Forwards Name changes as Reference and ReferenceConverterParameters changes, since both
        /// are derived from Name.
        /// </summary>
        private void Base_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                ValidateAndNotifyPropertyChanged("Reference", Reference);
                ValidateAndNotifyPropertyChanged("ReferenceConverterParameters", ReferenceConverterParameters);
            }
        }

        #endregion Methods
    }
}

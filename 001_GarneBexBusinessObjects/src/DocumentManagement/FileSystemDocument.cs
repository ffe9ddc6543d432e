/*
 * Holds the details of one document from a file source as a bindable business object. Every
 * property setter compares the new value with its backing field. Only when they differ does it
 * store the value and pass the property name and value to the inherited
 * ValidateAndNotifyPropertyChanged. Copy moves most properties from another instance through those
 * same setters, so copying makes that call once for each property that changes. The file's bytes
 * travel in FileStream as an array, while FileSizeKb is a separate string that no code here
 * derives from FileSizeBytes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.DocumentManagement
{
    /// <summary>
    /// The FileSystemDocument class defines characteristic details for a Document
    /// as found in a variety of File Systems.
    /// </summary>
    public class FileSystemDocument : BusinessObjectBase
    {
        #region Fields

        /// <summary>
        /// Backing fields for the properties below. Only _documentProperties has an initializer, so
        /// the others start at null, zero or false until a setter runs.
        /// </summary>
        FileSystemSource             _source;
        string                       _id;
        string                       _fileName;
        string                       _filePath;
        string                       _fileType;
        Int64                        _fileSizeBytes;
        byte[]                       _fileStream;
        string                       _fileSizeKb;
        string                       _description;
        Boolean                      _isArchived;
        Boolean                      _isUploading;
        /// <summary>
        /// Starts as an empty list, but the constructor replaces it with another new list through
        /// the DocumentProperties setter.
        /// </summary>
        List<FileSystemDocumentProperty> _documentProperties = new List<FileSystemDocumentProperty>();
        Boolean                      _hasBinderAssociation;
        int                          _binderId;
        Boolean                      _isChecked;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the File System Source.
        /// </summary>
        public FileSystemSource Source
        {
            get { return _source; }
            set
            {
                // This guard is repeated in every setter below. When the value is unchanged,
                // nothing is stored and ValidateAndNotifyPropertyChanged is not called.
                if (_source != value)
                {
                    _source = value;
                    ValidateAndNotifyPropertyChanged("Source", _source);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set
            {
                // For strings, != compares contents, so setting Id to an equal string built
                // elsewhere does nothing.
                if (_id != value)
                {
                    _id = value;
                    ValidateAndNotifyPropertyChanged("Id", _id);
                }
            }
        }

        /// <summary>
        /// Gets the Name.  By default, the Id is returned.
        /// </summary>
        [IgnoreDataMember]
        public string Name
        {
            // Returns the same backing field as Id, so Name follows every change to Id without a
            // notification of its own. It has no setter, and IgnoreDataMember makes serializers
            // that honour that attribute skip it.
            get { return _id; }
        }

        /// <summary>
        /// Gets or sets the File Name.
        /// </summary>
        [Required(ErrorMessage="Please select a file.")]
        public string FileName
        {
            // The Required attribute above makes a null, empty or whitespace-only FileName fail
            // DataAnnotations validation with the given message.
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    ValidateAndNotifyPropertyChanged("FileName", _fileName);
                }
            }
        }

        /// <summary>
        /// Gets or sets the File Path.
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    ValidateAndNotifyPropertyChanged("FilePath", _filePath);
                }
            }
        }

        public string FileType
        {
            get { return _fileType; }
            set
            {
                if (_fileType != value)
                {
                    _fileType = value;
                    ValidateAndNotifyPropertyChanged("FileType", _fileType);
                }
            }
        }

        /// <summary>
        /// Holds the size as a 64-bit count, so files larger than the int range still fit.
        /// </summary>
        public Int64 FileSizeBytes
        {
            get { return _fileSizeBytes; }
            set
            {
                if (_fileSizeBytes != value)
                {
                    _fileSizeBytes = value;
                    ValidateAndNotifyPropertyChanged("FileSizeBytes", _fileSizeBytes);
                }
            }
        }

        /// <summary>
        /// Holds the whole file content in memory as a byte array.
        /// </summary>
        public byte[] FileStream
        {
            get { return _fileStream; }
            set
            {
                // Arrays compare by reference, so a different array with identical bytes still
                // counts as a change. Changing bytes inside the stored array never reaches this
                // setter.
                if (_fileStream != value)
                {
                    _fileStream = value;
                    ValidateAndNotifyPropertyChanged("FileStream", _fileStream);
                }
            }
        }

        public string FileSizeKb
        {
            get { return _fileSizeKb; }
            set
            {
                if (_fileSizeKb != value)
                {
                    _fileSizeKb = value;
                    ValidateAndNotifyPropertyChanged("FileSizeKb", _fileSizeKb);
                }
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    ValidateAndNotifyPropertyChanged("Description", _description);
                }
            }
        }

        public Boolean IsArchived
        {
            get { return _isArchived; }
            set
            {
                if (_isArchived != value)
                {
                    _isArchived = value;
                    ValidateAndNotifyPropertyChanged("IsArchived", _isArchived);
                }
            }
        }

        public Boolean IsUploading
        {
            get { return _isUploading; }
            set
            {
                if (_isUploading != value)
                {
                    _isUploading = value;
                    ValidateAndNotifyPropertyChanged("IsUploading", _isUploading);
                }
            }
        }

        public Boolean HasBinderAssociation
        {
            get { return _hasBinderAssociation; }
            set
            {
                if (_hasBinderAssociation != value)
                {
                    _hasBinderAssociation = value;
                    ValidateAndNotifyPropertyChanged("HasBinderAssociation", _hasBinderAssociation);
                }
            }
        }

        public int BinderId
        {
            get { return _binderId; }
            set
            {
                if (_binderId != value)
                {
                    _binderId = value;
                    ValidateAndNotifyPropertyChanged("BinderId", _binderId);
                }
            }
        }

        public List<FileSystemDocumentProperty> DocumentProperties
        {
            get { return _documentProperties; }
            set
            {
                // This is also a reference comparison. Adding or removing items in the current
                // list never reaches this setter, so those edits raise nothing.
                if (_documentProperties != value)
                {
                    _documentProperties = value;
                    ValidateAndNotifyPropertyChanged("DocumentProperties", _documentProperties);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether this
        /// item is in a checked state.
        /// </summary>
        [IgnoreDataMember]
        public Boolean IsChecked
        {
            get { return _isChecked; }
            set
            {
                // IgnoreDataMember leaves this checked state out of serialization, so a
                // deserialized instance holds false here.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    ValidateAndNotifyPropertyChanged("IsChecked", _isChecked);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        public FileSystemDocument()
        {
            // Goes through the setter. The new list differs by reference from the initializer's
            // list, so ValidateAndNotifyPropertyChanged runs once during construction with an
            // empty list.
            this.DocumentProperties = new List<FileSystemDocumentProperty>();
        }

        /// <summary>
        /// Copies the contents of the specified object
        /// into this instance.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            // This is an explicit cast, so a source of any other type throws InvalidCastException.
            // A null source passes the cast but makes the first property read throw
            // NullReferenceException.
            FileSystemDocument source = (FileSystemDocument)sourceObject;

            // Each assignment runs the matching setter, so only values that differ are stored and
            // reported. FileName, FilePath and FileSizeBytes are not assigned in Copy and keep
            // this instance's values.
            this.Id                     = source.Id;
            this.FileType = source.FileType;
            this.FileSizeKb = source.FileSizeKb;
            this.Source                 = source.Source;
            this.Description = source.Description;
            this.IsArchived = source.IsArchived;
            this.IsUploading = source.IsUploading;
            this.HasBinderAssociation   = source.HasBinderAssociation;
            this.BinderId = source.BinderId;
            // DocumentProperties and FileStream are assigned by reference. After Copy, both
            // objects share the same list and byte array, and a change made through one is seen
            // through the other.
            this.DocumentProperties     = source.DocumentProperties;
            this.FileStream             = source.FileStream;
            this.IsChecked              = source.IsChecked;
        }

        #endregion

        #region Private/Protected Methods

        /// <summary>
        /// Defines the business rules.
        /// </summary>
        protected override void DefineBusinessRules()
        {
        }

        #endregion
    }
}

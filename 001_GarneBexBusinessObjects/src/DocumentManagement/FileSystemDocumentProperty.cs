namespace GarneBex.BusinessObjects.DocumentManagement
{
    /// <summary>
    /// The FileSystemDocumentProperty class defines a named property value of a file system document.
    /// </summary>
    public class FileSystemDocumentProperty
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the property name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Value { get; set; }

        #endregion
    }
}

using System;

namespace GarneBex.BusinessObjects.DocumentManagement
{
    /// <summary>
    /// The MelbetixDocumentIdentifier class defines identifying information for a given GoFileRoom document.
    /// </summary>
    public class MelbetixDocumentIdentifier
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the document identifier.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the document version.
        /// </summary>
        public int? Version { get; set; }

        /// <summary>
        /// Gets or sets status/checked-out related information for the document.
        /// </summary>
        public MelbetixDocumentStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the file extension of the document.
        /// </summary>
        public string Extension { get; set; }

        #endregion
    }
}

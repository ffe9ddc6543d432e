using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.DocumentManagement
{
    /// <summary>
    /// The MelbetixDocumentStatus class defines characteristic status details for a given GoFileRoom document.
    /// </summary>
    public class MelbetixDocumentStatus
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the document identifier.
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether the document is valid
        /// (that is, it passes its validation filters).  The value does not indicate whether
        /// the document is checked-out or not.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether a document is "valid" in its drawer.
        /// </summary>
        public bool IsDrawerValid { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating whether a document is NoEdit.
        /// </summary>
        public bool DocSecurityNoEdit { get; set; }

        /// <summary>
        /// Gets or sets the user identifier of the user currently having
        /// checked-out the document.
        /// </summary>
        public string CheckedOutByRequestingUserId { get; set; }

        /// <summary>
        /// Gets or sets the name of the user currently having
        /// checked-out the document.
        /// </summary>
        public string CheckedOutUserName { get; set; }

        /// <summary>
        /// Gets or sets the date/time the document was checked-out.
        /// </summary>
        public DateTime? CheckedOutDate { get; set; }

        /// <summary>
        /// Gets or sets the name of the user that last modified
        /// the document, whether by a check in, edit, or other change.
        /// </summary>
        public string LastModifiedUserName { get; set; }

        /// <summary>
        /// Gets or sets the date/time the document was last modified.
        /// </summary>
        public DateTime? LastModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the statuses of the document.
        /// </summary>
        public ICollection<MelbetixDocumentStatusType> Statuses { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        public MelbetixDocumentStatus()
        {
            // Starts as an empty collection, not null. An empty Statuses collection means no
            // status has been recorded.
            Statuses = new Collection<MelbetixDocumentStatusType>();
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;

using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.DocumentManagement
{
    /// <summary>
    /// The MelbetixDocumentHistory class defines related document history (aka audit trail)
    /// information for a given GoFileRoom document.
    /// </summary>
    public class MelbetixDocumentHistory
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the document identifier for which document history information applies.
        /// </summary>
        public string DocumentId { get; set; }

        /// <summary>
        /// Gets or sets related "Index Field Values" for the specified document.
        /// This is a dictionary whose key is the document version, and value is
        /// a List of zero or more MelbetixIndexFieldValue class instances representing
        /// individual index field values.
        /// </summary>
        public IDictionary<int, ICollection<MelbetixIndexFieldValue>> IndexFieldValues { get; set; }

        /// <summary>
        /// Gets or sets related "Document History" entries for the specified document.
        /// This is a dictionary whose key is the document version, and value is
        /// a list of zero or more MelbetixDocumentHistoryEntry class instances representing
        /// individual document history entries.
        /// </summary>
        public IDictionary<int, ICollection<MelbetixDocumentHistoryEntry>> DocumentHistoryEntries { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        public MelbetixDocumentHistory()
        {
            // Both dictionaries start out empty rather than null, so callers can enumerate them or
            // add to them without a null check. An empty dictionary means no versions are known.
            IndexFieldValues = new Dictionary<int, ICollection<MelbetixIndexFieldValue>>();
            DocumentHistoryEntries = new Dictionary<int, ICollection<MelbetixDocumentHistoryEntry>>();
        }

        #endregion
    }

    /// <summary>
    /// The MelbetixDocumentHistoryEntry class defines individual document history entries (aka audit trail)
    /// for a given GoFileRoom document.
    /// </summary>
    public class MelbetixDocumentHistoryEntry
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets user identifier information.
        /// </summary>
        public MelbetixUserIdentifier UserIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the document status type.
        /// </summary>
        public MelbetixDocumentStatusType StatusType { get; set; }

        /// <summary>
        /// Gets or sets the document status value.
        /// </summary>
        public string StatusValue { get; set; }

        /// <summary>
        /// Gets or sets the date/time of the status change.
        /// </summary>
        public string DateEntered { get; set; }

        /// <summary>
        /// Gets or sets identifier information about a redacted version of a document.
        /// </summary>
        public MelbetixDocumentIdentifier RedactedDocumentIdentifier { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes an instance of the class.
        /// </summary>
        public MelbetixDocumentHistoryEntry()
        {
            // Both nested identifiers are created ahead of time, so reading their members never
            // hits null even when no user or redacted document was supplied. A present-but-empty
            // object therefore does not mean a redaction exists.
            UserIdentifier = new MelbetixUserIdentifier();
            RedactedDocumentIdentifier = new MelbetixDocumentIdentifier();
        }

        #endregion
    }
}

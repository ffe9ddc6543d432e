/*
 * Lists the document status and event kinds held in MelbetixDocumentHistoryEntry.StatusType and
 * MelbetixDocumentStatus.Statuses. No value is explicit, so the 47 members number from None at 0
 * to 46, with CheckedOut, for instance, at 14. Inserting or reordering a member changes every
 * later number wherever these are kept as integers.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum MelbetixDocumentStatusType
    {
        None,
        Indexed,
        Printed,
        Scanned,
        Imported,
        Uploaded,
        Filed,
        Barcoded,
        HasDocumentId,
        Merged,
        MergeDelete,
        Reviewed,
        TaxSorted,
        Locked,
        CheckedOut,
        DistributionApproved,
        InTaxSortQueue,
        Archived,
        Published,
        Deleted,
        LocalFile,
        Viewed,
        ReIndexed,
        Added,
        Verified,
        Searched,
        CopiedToLaptop,
        Edited,
        Saved,
        ChangesUndone,
        UnLocked,
        Exported,
        UnPublished,
        UnArchived,
        Restored,
        PdfCommentsSynchronized,
        DistributionUnapproved,
        Emailed,
        DocumentBeforeRedaction,
        DocumentAfterRedaction,
        RedactionFailed,
        EFaxed,
        Signed,
        ReAssigned,
        FileNameChangedByCompression,
        FileNameChangedByOcr,
        FileNameChangedByUserEditOrUpload
    }
}

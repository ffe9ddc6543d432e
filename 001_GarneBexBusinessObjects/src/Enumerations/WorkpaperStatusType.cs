/*
 * Enumerates workpaper states: None, checkout, lock, deletion and publishing.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    public enum WorkpaperStatusType
    {
        None,
        CheckedOut,
        Locked,
        Deleted,
        Published,
        Unpublished
    }

}

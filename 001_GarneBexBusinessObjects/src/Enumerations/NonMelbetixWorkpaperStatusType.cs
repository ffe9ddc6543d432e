/*
 * Enumerates None, Unlocked and Locked as workpaper lock states.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    public enum NonMelbetixWorkpaperStatusType
    {
        None,
        Unlocked,
        Locked,

    }
}

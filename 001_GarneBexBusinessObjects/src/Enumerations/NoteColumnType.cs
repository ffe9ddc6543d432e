/*
 * Identifies note columns with explicit values 0 to 10, None being 0 and Preview the last.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum NoteColumnType
    {
        None = 0,
        Subject = 1,
        Priority = 2,
        PriorityType = 3,
        CreatedBy = 4,
        CreatedOn = 5,
        AssignedTo = 6,
        Status = 7,
        Description = 8,
        Reference = 9,
        Preview = 10
    }
}

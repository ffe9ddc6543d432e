/*
 * Lists date kinds 0 to 3. Each Description key uses the prefix DateType_ and the member name, not
 * the enumeration's own name.
 */
using System.ComponentModel;

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum EngagementTypeDates
    {
        [Description("DateType_None")]
        None = 0,

        [Description("DateType_EndingDate")]
        EndingDate = 1,

        [Description("DateType_ReportReleaseDate")]
        ReportReleaseDate = 2,

        [Description("DateType_DocumentCompletionDate")]
        DocumentCompletionDate = 3
    }
}

/*
 * Lists link states with no explicit values, so Unlinked is 0 and the default, and RollFwdPartial
 * is 4. Description keys use the prefix InfloStatus_, not the enumeration's full name.
 */
using System.ComponentModel;

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum InfloStatusType
    {
        [Description("InfloStatus_Unlinked")]
        Unlinked,

        [Description("InfloStatus_PartlyLinked")]
        PartlyLinked,

        [Description("InfloStatus_FullyLinked")]
        FullyLinked,

        [Description("InfloStatus_RollFwdPending")]
        RollFwdPending,

        [Description("InfloStatus_RollFwdPartial")]
        RollFwdPartial
    }
}

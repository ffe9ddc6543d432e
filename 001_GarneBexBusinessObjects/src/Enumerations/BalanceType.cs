/*
 * Lists the kinds of balance with fixed integer values 0 to 13, so a stored number keeps its
 * meaning even if members are reordered. Each Description attribute holds a key string made from
 * the prefix BalanceType_ and the member name. The exception is None, which uses Enum_None, the
 * same key HistoryAction.None uses.
 */
using System.ComponentModel;

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum BalanceType
    {
        [Description("Enum_None")]
        None = 0,

        [Description("BalanceType_Adjusted")]
        Adjusted = 1,

        [Description("BalanceType_Unadjusted")]
        Unadjusted = 2,

        [Description("BalanceType_Report")]
        Report = 3,

        [Description("BalanceType_FederalTax")]
        FederalTax = 4,

        [Description("BalanceType_StateTax")]
        StateTax = 5,

        [Description("BalanceType_Other")]
        Other = 6,

        [Description("BalanceType_Other2")]
        Other2 = 7,

        [Description("BalanceType_Other3")]
        Other3 = 8,

        [Description("BalanceType_Final")]
        Final = 9,

        [Description("BalanceType_Total")]
        Total = 10,

        [Description("BalanceType_Proposed")]
        Proposed = 11,

        [Description("BalanceType_Budget")]
        Budget = 12,

        [Description("BalanceType_AdjustedBudget")]
        AdjustedBudget = 13
    }
}

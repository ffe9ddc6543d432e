/*
 * Lists the actions that can be recorded in history, with explicit values 0 to 22 in one unbroken
 * run. Each Description holds a key string formed from the prefix HistoryAction_ and the member
 * name, with None using Enum_None.
 */
using System.ComponentModel;

namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum HistoryAction
    {
        [Description("Enum_None")]
		None = 0,

        [Description("HistoryAction_ImportAccounts")]
		ImportAccounts = 1,

        [Description("HistoryAction_DeleteAccounts")]
		DeleteAccounts = 2,

        [Description("HistoryAction_Created")]
		Created = 3,

        [Description("HistoryAction_ModifiedProperties")]
        ModifiedProperties = 4,

        [Description("HistoryAction_Finalized")]
        Finalized = 5,

        /// <summary>
        /// Here the key and the member name differ in case: Unfinalized in the key against
        /// UnFinalized in the member. A lookup that builds the key from the member name with an
        /// exact-case match will not produce this key.
        /// </summary>
        [Description("HistoryAction_Unfinalized")]
        UnFinalized = 6,

        [Description("HistoryAction_AddedWorkpaper")]
        AddedWorkpaper = 7,

        [Description("HistoryAction_EditedWorkpaper")]
        EditedWorkpaper = 8,

        [Description("HistoryAction_ReplacedWorkpaper")]
        ReplacedWorkpaper = 9,

        [Description("HistoryAction_ModifiedJournalEntry")]
        ModifiedJournalEntry = 10,

        [Description("HistoryAction_AddedAccount")]
        AddedAccount = 11,

        [Description("HistoryAction_ModifiedAccount")]
        ModifiedAccount = 12,

        [Description("HistoryAction_DeletedAccount")]
        DeletedAccount = 13,

        [Description("HistoryAction_CPERollforward")]
        CPERollforward = 14,

        [Description("HistoryAction_CPECreateFromTemplate")]
        CPECreateFromTemplate = 15,

        [Description("HistoryAction_EnabledSectionLock")]
        EnabledSectionLock = 16,

        [Description("HistoryAction_DisabledSectionLock")]
        DisabledSectionLock = 17,


        /// <summary>
        /// Numbering continues at 18 directly after 17; the blank line above leaves no gap.
        /// </summary>
        [Description("HistoryAction_EmailedViaOutlook")]
        EmailedViaOutlook = 18,

        [Description("HistoryAction_EmailedViaGarneBex")]
        EmailedViaGarneBex = 19,

        /// <summary>
        /// DeleteEngagement, SoftDeleteEngagement and RestoreEngagement are separate values 20 to
        /// 22. A soft delete and its restore are therefore recorded under their own keys rather
        /// than as DeleteEngagement.
        /// </summary>
        [Description("HistoryAction_DeleteEngagement")]
        DeleteEngagement = 20,

        [Description("HistoryAction_SoftDeleteEngagement")]
        SoftDeleteEngagement = 21,

        [Description("HistoryAction_RestoreEngagement")]
        RestoreEngagement = 22
    }
}

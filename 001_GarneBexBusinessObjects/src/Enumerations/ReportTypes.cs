/*
 * Maps each ReportType value to a display label held in a fixed, ordered list of pairs, and
 * GetDescription finds a label by scanning that list. Both TaxCode and TaxCodeByEngagement carry
 * the label "Tax Code", so a label alone cannot tell those two report types apart.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Defines the recognized report types.
    /// </summary>
    public static class ReportTypes
    {
        /// <summary>
        /// Holds report type descriptions
        /// </summary>
        private static readonly Collection<KeyValuePair<ReportType, string>> ReportTypeDescriptions = new Collection<KeyValuePair<ReportType, string>>
        {
            new KeyValuePair<ReportType, string>(ReportType.AccountGrouping, "Account Grouping"),
            new KeyValuePair<ReportType, string>(ReportType.ChartOfAccounts, "Chart of Accounts"),
            new KeyValuePair<ReportType, string>(ReportType.EngagementStatus, "Engagement Status"),
            new KeyValuePair<ReportType, string>(ReportType.FinalizeDiagnostic, "Finalize Engagement Diagnostics"),
            new KeyValuePair<ReportType, string>(ReportType.FundBalance, "Fund Balance"),
            new KeyValuePair<ReportType, string>(ReportType.JournalEntry, "Journal Entry"),
            new KeyValuePair<ReportType, string>(ReportType.Notes, "Notes"),
            new KeyValuePair<ReportType, string>(ReportType.TaxCode, "Tax Code"),
            new KeyValuePair<ReportType, string>(ReportType.TrialBalance, "Trial Balance"),
            new KeyValuePair<ReportType, string>(ReportType.UsersList, "Users List"),
            new KeyValuePair<ReportType, string>(ReportType.RolesList, "Roles List"),
            new KeyValuePair<ReportType, string>(ReportType.NotificationRulesList, "Notification Rules List"),
            new KeyValuePair<ReportType, string>(ReportType.TrialBalanceDivisional, "Trial Balance Divisional"),
            new KeyValuePair<ReportType, string>(ReportType.AccountGroupFundSet, "Account Grouping - Fund Set"),
            new KeyValuePair<ReportType, string>(ReportType.FundListing, "Fund Listing"),
            new KeyValuePair<ReportType, string>(ReportType.TaxCodeByEngagement, "Tax Code")
        };

        #region Methods

        /// <summary>
        /// Gets the description of the report type.
        /// </summary>
        /// <param name="rptType">Type of the RPT.</param>
        /// <returns>
        /// The report type description.
        /// </returns>
        public static string GetDescription(ReportType rptType)
        {
            // Where scans in list order and FirstOrDefault keeps the first match, so a key listed
            // twice would return its earlier label. A value with no entry yields a default
            // KeyValuePair whose Value is null, and the null-coalescing step turns that into an
            // empty string instead of throwing. For example, ReportType.Notes returns "Notes"
            // while an unlisted value returns "". A new report type needs its pair added here, or
            // its description will silently be empty.
            return ReportTypeDescriptions.Where(k => k.Key == rptType).FirstOrDefault().Value ?? string.Empty;
        }

        #endregion
    }
}

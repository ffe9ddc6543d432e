/*
 * Opens a grid filter dialog for a report and reports the result when the dialog closes.
 * OnFilterClick seeds the dialog with a copy of the report's current filter, or with a new filter
 * whose field comes from the sort-order name. FilterWindowClosed records whether the dialog
 * changed anything. On ApplyFilter it stores the dialog's filter on ReportOption, then raises
 * SetFilterDetail with the chosen action. TbViewFilterDetailForAccount is only stored.
 */
using System;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Events;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.OfficeCommon.Dialogs;

namespace GarneBex.OfficeCommon.Controls
{
    public class AccountsFilterForReportsCustomExcel
    {
        public FilterDetail TbViewFilterDetailForAccount {  get; set; }

        public bool FilterDialogIsDirty {  get; set; }

        /// <summary>
        /// May stay null; then filters are never written back and a new filter is always built.
        /// </summary>
        public ReportOptions ReportOption;

        public AccountsFilterForReportsCustomExcel(ReportOptions reportOptions = null, FilterDetail tbViewFilterDetailForAccount = null)
        {
            if (reportOptions != null)
            {
                ReportOption = reportOptions;
            }

            if (tbViewFilterDetailForAccount != null)
            {
                TbViewFilterDetailForAccount = tbViewFilterDetailForAccount;
            }
        }

        public event EventHandler<GenericEventArgs<FilterDetailAction>> SetFilterDetail;

        public void OnFilterClick(int currentColumnIndex, string comboSortOrder = null)
        {
            var filterDialog = new GridFilterDialog();
            filterDialog.Closed += FilterWindowClosed;

            // The dialog edits a separate FilterDetail object, so ReportOption.FilterDetail
            // changes only when ApplyFilter replaces it on close.
            FilterDetail holder = null;

            if (ReportOption != null && ReportOption.FilterDetail != null && ReportOption.FilterDetail.Field != null)
            {
                holder = new FilterDetail();
                holder.Copy(ReportOption.FilterDetail);
            }

            if (holder == null)
            {
                // Field is null when comboSortOrder is null or not a known name.
                holder = new FilterDetail //This object will be then initially used in the dialog
                {
                    FilterId = Guid.NewGuid(),
                    Field = GetFilterFieldInfo(comboSortOrder)
                };

                // The clicked column is recorded only for reports whose ReportId is not 1.
                if (ReportOption != null && ReportOption.ReportId != 1)
                {
                    holder.FieldGridColumn = currentColumnIndex;
                }
            }

            // Cleared before each dialog, so the flag reflects only the latest one.
            FilterDialogIsDirty = false;

            filterDialog.FilterChoice = holder;
            filterDialog.Show();
            // Cleared only after Show has been called.
            filterDialog.FilterChoice.IsInitialising = false;
        }

        private void FilterWindowClosed(object sender, EventArgs e)
        {
            var filteredWindow = sender as GridFilterDialog;

            if (filteredWindow != null)
            {
                // The flag is only ever raised here, never cleared.
                if (filteredWindow.FilterChoice.IsDirty)
                {
                    FilterDialogIsDirty = true;
                }

                switch (filteredWindow.FilterChoice.Action)
                {
                    case FilterDetailAction.None:
                        break;

                    case FilterDetailAction.ApplyFilter:

                        if (ReportOption != null)
                        {
                            ReportOption.FilterDetail = filteredWindow.FilterChoice;
                        }

                        break;
                }

                // Raised for every closed dialog, including action None, so listeners see each
                // outcome.
                RaiseEventforSettingFilterDetail(filteredWindow.FilterChoice.Action);
            }
        }

        private FilterField GetFilterFieldInfo(string comboSortOrder)
        {
            switch (comboSortOrder)
            {
                case "Account":
                // Both names map to the account-number column with config column id 1; "Account
                // Type" sets no column id.
                case "Account Number":
                    return new FilterField { FieldName = comboSortOrder, ColType = TbFieldType.AccountNumber, ConfigColumnUniqueId = 1 };

                case "Account Type":
                    return new FilterField { FieldName = comboSortOrder, ColType = TbFieldType.AccountType };

                default:
                    return null;
            }
        }

        private void RaiseEventforSettingFilterDetail(FilterDetailAction action)
        {
            EventHandler<GenericEventArgs<FilterDetailAction>> handler = SetFilterDetail;

            if (handler != null)
            {
                handler(this, new GenericEventArgs<FilterDetailAction>(action));
            }
        }
    }
}

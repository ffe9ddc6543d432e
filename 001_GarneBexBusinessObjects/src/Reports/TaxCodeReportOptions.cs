/*
 * Holds the tax code report's choices and supplies the two hooks ReportOptions calls, Copy and
 * ValidateOptions. The constructor fixes the report as number 8 of type TaxCode, starts both range
 * endpoints as empty combinations and AllCodes as an empty list, and turns on ShowAllCodes and
 * IncludeCodesWithActivity. Copy fills this object field by field from another tax code options
 * object after base.Copy has run. ValidateOptions checks the picked code list only when
 * ShowSelectedCodes is set, then hands the column setup to ValidateReportConfig.
 */
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.UserInterface;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarneBex.BusinessObjects.Reports
{
    /// <summary>
    /// Options for the tax code report. Like the account grouping options, Copy takes fresh copies
    /// of the selected codes and the column setup but shares AllCodes with the source.
    /// </summary>
    public class TaxCodeReportOptions : ReportOptions
    {
        public int TaxCodeReportOptionsDbKey { get; set; }
        public TaxCodeRptFormat ReportFormat { get; set; }
        public ObservableCollection<CodeSubcodeCombination> AllCodes { get; set; }
        public CodeSubcodeCombination SelectedCodeR1 { get; set; }
        public CodeSubcodeCombination SelectedCodeR2 { get; set; }
        /// <summary>
        /// The constructor does not set this list, so it stays null until assigned or copied;
        /// ValidateOptions treats null and empty alike.
        /// </summary>
        public List<CodeSubcodeCombination> SelectedCodeSubcodes { get; set; }
        public TrialBalanceGridConfig ReportConfigDetails { get; set; }
        public int TbGridConfigDbKey { get; set; }
        public bool ShowAllCodes { get; set; }
        public bool ShowSelectedCodes { get; set; }
        public bool ShowRange { get; set; }
        public bool IncludeEmptyCodes { get; set; }
        public bool IncludeAllCodes { get; set; }
        public bool IncludeCodesWithActivity { get; set; }
        public bool IncludeM3Codes { get; set; }
        public bool IncludeZeroBalance { get; set; }
        public bool IncludeJeDetail { get; set; }
        public bool IncludeTickmarks { get; set; }
        public bool IncludeMultiSheets { get; set; }
        public bool GroupByDivision { get; set; }

        public TaxCodeReportOptions()
        {
            ReportId = 8;
            RptType = ReportType.TaxCode;
            SelectedCodeR1 = new CodeSubcodeCombination();
            SelectedCodeR2 = new CodeSubcodeCombination();
            AllCodes = new ObservableCollection<CodeSubcodeCombination>();
            ShowAllCodes = true;
            IncludeCodesWithActivity = true;
            HideDatapager = true;
        }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            // A source of any other type leaves this object unchanged, base fields included,
            // because the return comes before base.Copy.
            TaxCodeReportOptions source = sourceObject as TaxCodeReportOptions;
            if (source == null)
            {
                return;
            }
            base.Copy(source);

            TaxCodeReportOptionsDbKey = source.TaxCodeReportOptionsDbKey;
            ReportFormat = source.ReportFormat;
            // Because the list object is shared, a code added to or removed from either options
            // object shows up in both.
            AllCodes = source.AllCodes;
            // A null endpoint stays null here rather than becoming the empty combination the
            // constructor gives a new object.
            SelectedCodeR1 = source.SelectedCodeR1 == null ? null : source.SelectedCodeR1.Copy();
            SelectedCodeR2 = source.SelectedCodeR2 == null ? null : source.SelectedCodeR2.Copy();
            // The list is always rebuilt, so a null source list becomes an empty list here; each
            // entry is its own copy, so editing a copied code leaves the source untouched.
            SelectedCodeSubcodes = new List<CodeSubcodeCombination>();
            if (source.SelectedCodeSubcodes != null)
            {
                foreach (CodeSubcodeCombination code in source.SelectedCodeSubcodes)
                {
                    SelectedCodeSubcodes.Add(code.Copy());
                }
            }
            ReportConfigDetails = TrialBalanceGridConfig.Copy(source.ReportConfigDetails, 0);
            // The copy is marked as a report setup whatever flag the source carried.
            ReportConfigDetails.IsReportConfig = true;
            TbGridConfigDbKey = source.TbGridConfigDbKey;
            ShowAllCodes = source.ShowAllCodes;
            ShowSelectedCodes = source.ShowSelectedCodes;
            ShowRange = source.ShowRange;
            IncludeEmptyCodes = source.IncludeEmptyCodes;
            IncludeAllCodes = source.IncludeAllCodes;
            IncludeCodesWithActivity = source.IncludeCodesWithActivity;
            IncludeM3Codes = source.IncludeM3Codes;
            IncludeZeroBalance = source.IncludeZeroBalance;
            IncludeJeDetail = source.IncludeJeDetail;
            IncludeTickmarks = source.IncludeTickmarks;
            IncludeMultiSheets = source.IncludeMultiSheets;
            GroupByDivision = source.GroupByDivision;
        }

        /// <summary>
        /// A code list is needed when ShowSelectedCodes is set; the column setup must have no
        /// invalid record.
        /// </summary>
        protected override bool ValidateOptions()
        {
            // Example: ShowSelectedCodes on with zero codes picked sets the message and returns
            // false without checking the columns; with ShowSelectedCodes off an empty list goes
            // straight to the column check.
            if (ShowSelectedCodes && (SelectedCodeSubcodes == null || SelectedCodeSubcodes.Count == 0))
            {
                ErrorMessage = "Please select one or more codes for the report.";
                return false;
            }
            return ValidateReportConfig(ReportConfigDetails);
        }
    }
}

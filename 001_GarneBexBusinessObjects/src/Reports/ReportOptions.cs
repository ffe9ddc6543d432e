/*
 * Holds the settings for producing a report: paging, trial balance keys, export and workpaper
 * flags, division and fund sheet mappings, and per-column grid preferences, with
 * ReportOptionsRequestParams as a bare set of key fields. Subclasses, registered as known types,
 * add their own settings, and a subclass Copy calls the base Copy before copying its own fields.
 * RptType decides which subclass the helper methods cast this object to, so it must match the
 * runtime type. Validation runs through a single business rule that calls the overridable
 * ValidateOptions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.UserInterface;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using Newtonsoft.Json;

namespace GarneBex.BusinessObjects.Reports
{ 
    /// <summary>
    /// The KnownType list lets data-contract serialization accept these subclasses wherever a
    /// ReportOptions is declared, so a new options subclass needs its own entry here to round-trip
    /// through that serializer.
    /// </summary>
    [KnownType(typeof(CoaReportOptions))]
    [KnownType(typeof(GrpSchedReportOptions))]
    [KnownType(typeof(JournalEntryReportOptions))]
    [KnownType(typeof(FinalizeDiagnosticsReportOptions))]
    [KnownType(typeof(FundBalanceReportOptions))]
    [KnownType(typeof(NotesReportOptions))]
    [KnownType(typeof(EngagementStatusReportOptions))]
    [KnownType(typeof(TaxCodeReportOptions))]
    [KnownType(typeof(TrialBalanceReportOptions))]
    [KnownType(typeof(TrialBalanceDivisionalReportOptions))]
    [KnownType(typeof(FundBalanceReportOptions))]
    [KnownType(typeof(UsersListReportOptions))]
    [KnownType(typeof(RolesListReportOptions))]
    [KnownType(typeof(NotificationRulesListReportOptions))]
    [KnownType(typeof(FundListingReportOptions))]
    [KnownType(typeof(AccountGroupFundSetReportOptions))]
    public class ReportOptions : BusinessObjectBase
    {
        /// <summary>
        /// Per-column layout for the report grid: width, header height and display order. Copy
        /// rebuilds this list with new ReportUiPrefs items instead of sharing the source's items.
        /// </summary>
        public Collection<ReportUiPrefs> UiPreferences;
        
        #region Properties
        public int WorkpaperId { get; set; }
        public bool WorkpaperReport { get; set; }
        public int ReportOptionsKey { get; set; }
        public ReportType RptType { get; set; }
        public int ReportId { get; set; }
        public string ReportName { get; set; }
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public int TrialBalanceKey { get; set; }
        public bool GenerateExcelExport { get; set; }
        public string ExportFilenameOverride { get; set; }
        public bool HideDatapager { get; set; }
        public bool IsExcelReportWorkpaper { get; set; }
        public bool IsPdfReportWorkpaper { get; set; }
        public string ExcelReportWorkpaperId { get; set; }
        public ReportWorkpaperProperties WpProperties { get; set; }
        public EngagementBinder EngBinder { get; set; }
        public int EngBinderId { get; set; }
        public bool RegeneratingReport { get; set; }
        public string ErrorMessage { get; set; }
        public FilterDetail FilterDetail { get; set; }
        public int DestinationTrialBalanceKey { get; set; }
        public Dictionary<int,int> GetDivisionMapSourceDetsinationKeys { get; set; }
        public int SheetDivisionId { get; set; }
        public bool IsOfficeCallToGetMultiSheets { get; set; }
        public bool GetDivisiontMultiSheetsData { get; set; }

        public Dictionary<FundGroupGrouping, FundGroupGrouping> GetFundMapSourceDetsinationKeys { get; set; }

        public Dictionary<int, int> GetFunSetMapSourceDetsinationKeys { get; set; }

        public FundSheetSelected FundSheetSelected { get; set; }

        public bool GetFundMultiSheetsData { get; set; }

        public Dictionary<int, int> SchedTranslate { get; set; }
        #endregion

        //Constructor
        public ReportOptions()
        {
            // Only the parameterless constructor sets the default page size of 50; the (reportId,
            // reportName) overload leaves PageSize at 0.
            PageSize = 50;
        }

        public ReportOptions(int reportId, string reportName)
        {
            ReportId = reportId;
            ReportName = reportName;
            GenerateExcelExport = false;
        }

        protected override void DefineBusinessRules()
        {
            // Registers one rule under the "Validate" key that calls ValidateOptions. A subclass
            // that overrides DefineBusinessRules without calling base, as RolesListReportOptions
            // does, drops this rule.
            AddBusinessRule("Validate", BusinessRule.CreateRequiredRule("Validate", ValidateOptions));
        }

        #region Public methods
        public override void Copy(BusinessObjectBase sourceObject)
        {
            ReportOptions sourceBo = sourceObject as ReportOptions;
            // A source of another type leaves this object unchanged rather than throwing.
            if (sourceBo == null) return;

            // this filter detail (if exist) has to be created first to set the setting
            // on how to copy other properties, should not depend on other properties
            FilterDetail = new FilterDetail();
            // FilterDetail is always a new instance after Copy, so a null source filter gives an
            // empty FilterDetail, not null.
            if (sourceBo.FilterDetail != null)
            {
                FilterDetail.Copy(sourceBo.FilterDetail);
            }

            ReportOptionsKey = sourceBo.ReportOptionsKey;
            ReportId = sourceBo.ReportId;
            ReportName = sourceBo.ReportName;
            WorkpaperId = sourceBo.WorkpaperId;
            WorkpaperReport = sourceBo.WorkpaperReport;
            RptType = sourceBo.RptType;
            TrialBalanceKey = sourceBo.TrialBalanceKey;
            PageSize = sourceBo.PageSize;
            PageIndex = sourceBo.PageIndex;
            GenerateExcelExport = sourceBo.GenerateExcelExport;            
            HideDatapager = sourceBo.HideDatapager;
            ExportFilenameOverride = sourceBo.ExportFilenameOverride;
            IsExcelReportWorkpaper = sourceBo.IsExcelReportWorkpaper;
            IsPdfReportWorkpaper = sourceBo.IsPdfReportWorkpaper;
            // WpProperties is assigned by reference, so the copy and the source share one
            // ReportWorkpaperProperties instance.
            WpProperties = sourceBo.WpProperties;
            EngBinderId = sourceBo.EngBinderId;

            // Each preference is copied into a new item, so editing the copy's column layout
            // leaves the source alone. A null source list becomes an empty collection.
            UiPreferences = new Collection<ReportUiPrefs>();
            if (sourceBo.UiPreferences != null)
            {
                foreach (ReportUiPrefs reportUiPrefse in sourceBo.UiPreferences)
                {
                    ReportUiPrefs item = new ReportUiPrefs();
                    item.Copy(reportUiPrefse);
                    UiPreferences.Add(item);
                }
            }

            // As with FilterDetail, EngBinder is never null after Copy; a null source binder
            // becomes a default EngagementBinder.
            EngBinder = new EngagementBinder();
            if (sourceBo.EngBinder != null)
                EngBinder.Copy(sourceBo.EngBinder);

            ExcelReportWorkpaperId = sourceBo.ExcelReportWorkpaperId;
            RegeneratingReport = sourceBo.RegeneratingReport;
            DestinationTrialBalanceKey = sourceBo.DestinationTrialBalanceKey;
            // The dictionaries, FundSheetSelected and SchedTranslate below are assigned by
            // reference, so changes made through either object show up in both. ErrorMessage is
            // not copied at all.
            GetDivisionMapSourceDetsinationKeys = sourceBo.GetDivisionMapSourceDetsinationKeys;
            SheetDivisionId = sourceBo.SheetDivisionId; 
            IsOfficeCallToGetMultiSheets  = sourceBo.IsOfficeCallToGetMultiSheets;
            GetDivisiontMultiSheetsData = sourceBo.GetDivisiontMultiSheetsData;

            GetFundMapSourceDetsinationKeys = sourceBo.GetFundMapSourceDetsinationKeys;

            GetFunSetMapSourceDetsinationKeys = sourceBo.GetFunSetMapSourceDetsinationKeys;

            FundSheetSelected = sourceBo.FundSheetSelected;
            GetFundMultiSheetsData = sourceBo.GetFundMultiSheetsData;

            SchedTranslate = sourceBo.SchedTranslate;
        }

        public string GetReportName()
        {
            // For None and the five types listed next, the stored ReportName is returned. Every
            // other type gets ReportTypes.GetDescription: RolesList returns ReportName, while
            // TrialBalance returns its description even when ReportName is set.
            if (RptType == ReportType.None)
                return ReportName;

            if (RptType == ReportType.FinalizeDiagnostic || RptType == ReportType.EngagementStatus ||
                RptType == ReportType.UsersList || RptType == ReportType.RolesList || RptType == ReportType.NotificationRulesList)
                return ReportName;

            return ReportTypes.GetDescription(RptType);
        }

        public bool IsIncludeMultisheets()
        {
            // Each case casts this object to the subclass that matches RptType, so RptType must
            // agree with the runtime type or the cast throws InvalidCastException. Types that are
            // not listed return false.
            switch (RptType)
            {
                case ReportType.AccountGrouping:
                    return ((GrpSchedReportOptions)this).IncludeMultiSheets;
                case ReportType.TaxCode:
                case ReportType.TaxCodeByEngagement:
                    return ((TaxCodeReportOptions)this).IncludeMultiSheets;
                case ReportType.TrialBalance:
                    return ((TrialBalanceReportOptions)this).IncludeMultiSheets;
                case ReportType.ChartOfAccounts:
                    return ((CoaReportOptions)this).IncludeMultiSheets;
                default:
                    return false;
            }
        }

        public bool IsIncludGroupByFundMultisheets()
        {
            var rt = RptType;
            // Returns true only for AccountGrouping options that have both IncludeGroupByFund and
            // GroupByFundIncludeSheets set. The type check short-circuits before the cast, so
            // other report types are never cast.
            if (rt == ReportType.AccountGrouping && (((GrpSchedReportOptions)this).IncludeGroupByFund && ((GrpSchedReportOptions)this).GroupByFundIncludeSheets))
                return true;
            else
                return false;
        }

        public string GroupByFundSheetsSelectedString()
        {
            var rt = RptType;
            // Other report types get an empty string, never null.
            if (rt == ReportType.AccountGrouping)
                return ((GrpSchedReportOptions)this).GroupByFundSheetsSelectedString;
            else
                return string.Empty;
        }
        #endregion

        #region Protected methods
        protected virtual bool ValidateOptions()
        {
            // By default any options pass; subclasses override this to add their own checks.
            return true;
        }

        /// <summary>
        /// For the options that carry a column setup: it is marked as a report config, and its
        /// first invalid record, if any, becomes ErrorMessage.
        /// </summary>
        protected bool ValidateReportConfig(TrialBalance.GridConfig.TrialBalanceGridConfig config)
        {
            config.IsReportConfig = true;
            TbGridConfigSetupViewError configErr = config.GetInvalidRecordError();
            if (configErr.ErrorType != TbGridCfgSetupViewErrorType.None)
            {
                ErrorMessage = configErr.ErrorText;
            }
            // A passing check leaves ErrorMessage as it was, so a message from an earlier failure
            // is not cleared here.
            return configErr.ErrorType == TbGridCfgSetupViewErrorType.None;
        }
        #endregion
    }
}

namespace GarneBex.BusinessObjects.Reports
{
    /// <summary>
    /// Plain holder for five int keys with no behaviour; each key defaults to 0.
    /// </summary>
    public class ReportOptionsRequestParams
    {
        public int TrialBalanceKey { get; set; }
        public int ReportId { get; set; }
        public int UserId { get; set; }
        public int ReportDbKey { get; set; }
        public int ReferenceKey { get; set; }

        public ReportOptionsRequestParams()
        {
        }
    }

    /// <summary>
    /// Saved layout of one grid column for a user and a report. Copy copies every field, and no
    /// business rules are defined.
    /// </summary>
    public class ReportUiPrefs : BusinessObjectBase
    {
        public int ReportOptionUiPrefsKey { get; set; }
        public int ReportOptionKey { get; set; }
        public int ReportId { get; set; }
        public int UserId { get; set; }
        public string ColumnId { get; set; }
        public int ColumnWidth { get; set; }
        public int ColumnHeaderHeight { get; set; }
        public int DisplayIndex { get; set; }

        public override void Copy(BusinessObjectBase sourceObject)
        {
            ReportUiPrefs sourceBo = sourceObject as ReportUiPrefs;
            if (sourceBo == null) return;

            ReportOptionUiPrefsKey = sourceBo.ReportOptionUiPrefsKey;
            ReportOptionKey = sourceBo.ReportOptionKey;
            ReportId = sourceBo.ReportId;
            UserId = sourceBo.UserId;
            ColumnId = sourceBo.ColumnId;
            ColumnWidth = sourceBo.ColumnWidth;
            ColumnHeaderHeight = sourceBo.ColumnHeaderHeight;
            DisplayIndex = sourceBo.DisplayIndex;
        }

        protected override void DefineBusinessRules()
        {
            return;
        }
    }
}

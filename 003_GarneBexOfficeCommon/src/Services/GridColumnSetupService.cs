/*
 * Supplies the column choices and default column layouts for trial balance grids and the reports
 * built from them, keyed by GridColumnSetupType. GetColumnChoices maps a setup type to a list of
 * pairs, each holding a TbFieldType and the label shown for it. GetDefaultConfigForType and
 * CreateTbGridDefault build a TrialBalanceGridConfig whose detail rows give each column's field
 * type, balance key, DisplayIndex and UniqueColumnId. IsRequiredFieldForConfigType states which
 * fields a config of a given type must keep. Each call builds new lists and configs, so calls
 * share no state and callers may change what they get back.
 */
using System.Collections.Generic;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.SharedResources.Enums;

namespace GarneBex.OfficeCommon.Services
{
    /// <summary>
    /// Only GetColumnChoices needs an instance. Every other member is static and works from its
    /// arguments alone, and the class holds no fields, so instances carry no state.
    /// </summary>
    public class GridColumnSetupService
    {
        /// <summary>
        /// Picks the choice list for a setup type, and each argument reaches only some branches.
        /// includeTaxCodeColumns, vendor and entityType are used only for TrialBalanceGrid.
        /// isCustomWorkpaper is used only for the grouping code, subcode and tax code lists. Every
        /// other branch ignores them. In each returned pair, the key is the field type a config
        /// detail stores and the value is its display label.
        /// </summary>
        public List<KeyValuePair<TbFieldType, string>> GetColumnChoices(GridColumnSetupType columnSetupType, 
            bool includeTaxCodeColumns,
            bool isCustomWorkpaper,
            TaxCodeVendor vendor,
            TaxCodeEntityType entityType)
        {
            // Several setup types share one case body. A new setup type needs its own case here,
            // in GetDefaultConfigForType and in IsRequiredFieldForConfigType; without one it gets
            // the empty list below.
            switch (columnSetupType)
            {
                case GridColumnSetupType.TrialBalanceGrid:
                    // Gives 9 choices without tax code columns. With them it gives 12 or 14,
                    // depending on whether the vendor and entity type have M3 codes.
                    return GetGridSetupColumns(includeTaxCodeColumns, vendor, entityType);

                case GridColumnSetupType.TrialBalanceReport:
                case GridColumnSetupType.TrialBalanceDivisionalReport:
                    // Report choices are fixed at the same seven entries whatever the flags, since
                    // no argument is passed on.
                    return GetTrialBalanceReportColumns();

                case GridColumnSetupType.AcctGrpReportCodeSummary:
                case GridColumnSetupType.AcctGrpReportCodeDetail:
                case GridColumnSetupType.TaxCodeSetup:
                    // The tax code report lists accounts under their codes, as the grouping code
                    // report does, so it offers the same choices.
                    // The code and unadjusted/supporting variants of a report share one choice
                    // list, as do the subcode variants. Only isCustomWorkpaper changes what they
                    // offer.
                    return GetAcctGrpCodeReportColumns(isCustomWorkpaper);

                case GridColumnSetupType.AcctGrpReportSubcodeSummary: 
                case GridColumnSetupType.AcctGrpReportSubcodeDetail: 
                    // Subcode reports lead with Subcode instead of Code and offer fewer columns
                    // than the code reports: 4 normally and 5 for a custom workpaper.
                    return GetAcctGrpSubcodeReportColumns(isCustomWorkpaper);

                default:
                    // An unknown setup type gets a new empty list rather than null, so callers can
                    // enumerate the result without a null check.
                    return new List<KeyValuePair<TbFieldType, string>>();
            }
        }

        /*
        Create a default grid config specific to the type of grid.
        Each report type has a consistent set of columns and
        labels that should not change.
         */
        public static TrialBalanceGridConfig GetDefaultConfigForType(GridColumnSetupType columnSetupType, int trialBalanceKey, bool isConsolidated = false)
        {
            // The grouping code and subcode report types all share one default layout, even though
            // their choice lists differ. An unknown type gets a config with no columns.
            switch (columnSetupType)
            {
                // Both account based report types share one default: account number, description,
                // account type and one balance. isConsolidated only changes which balance that
                // last column reads.
                case GridColumnSetupType.TrialBalanceReport:
                case GridColumnSetupType.TrialBalanceDivisionalReport:
                    return CreateTrialBalanceReportCodeDetailDefault(trialBalanceKey, isConsolidated);

                case GridColumnSetupType.TrialBalanceGrid:
                    // isConsolidated is not passed on here, so the grid default is the same single
                    // account number column either way. CreateTbGridDefault is where this class
                    // branches on a consolidated binder.
                    return CreateTrialBalanceViewDefault(trialBalanceKey);

                case GridColumnSetupType.AcctGrpReportCodeSummary:
                case GridColumnSetupType.AcctGrpReportCodeDetail:
                case GridColumnSetupType.AcctGrpReportSubcodeDetail:
                case GridColumnSetupType.AcctGrpReportSubcodeSummary:
                case GridColumnSetupType.TaxCodeSetup:
                    // TaxCodeSetup and both subcode types share this layout, so their default
                    // leads with a Code column even though the subcode choice list offers Subcode
                    // instead.
                    return CreateAcctGrpReportCodeDetailDefault(trialBalanceKey, isConsolidated);
               
                default:
                    // An unknown type gets a config whose Details is an empty list rather than
                    // null. TrialBalanceKey and the other properties are not set here, so they
                    // keep the type's default values.
                    return new TrialBalanceGridConfig { Details = new List<TrialBalanceGridConfigDetail>() };
            }
        }

        /*
        Default for TB grids -- this must align to current Excel solution.
         */
        public static TrialBalanceGridConfig CreateTbGridDefault(int trialBalanceKey, bool isConsolidatedBinder)
        {
            // A consolidated binder gets the six column consolidated layout, and any other binder
            // gets the five column standard one. Both configs carry the Description "Default" and
            // the given trialBalanceKey.
            if (isConsolidatedBinder)
            {
                return CreateDefaultViewsConsolidated(trialBalanceKey);
            }

            return CreateDefaultViews(trialBalanceKey);
        }

        /*
        Specific default columns for TB Report columns
         */
        public static TrialBalanceGridConfig CreateTrialBalanceViewDefault(int trialBalanceKey)
        {
            // The minimal grid default holds just the account number, which is the only field
            // required for TrialBalanceGrid. NextColumnId is one past the highest UniqueColumnId
            // used, so a column added later gets id 2.
            return new TrialBalanceGridConfig
            {
                TrialBalanceKey = trialBalanceKey,
                Description = "",
                NextColumnId = 2,
                Details = new List<TrialBalanceGridConfigDetail>
                {
                    new TrialBalanceGridConfigDetail
                    {
                        // Every column in this class sets GroupingScheduleKey to -1, and all
                        // offsets to 0. BalanceDefinitionKey is -1 on every column except those of
                        // type Balance, which carry a positive key. New detail rows should follow
                        // the same pattern so they match the built-in ones.
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountNumber,
                        DisplayIndex = 1,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 1
                    }
                }
            };

        }

        /*
        Ensure that fields marked as required are present in any custom config.
         */
        public static bool IsRequiredFieldForConfigType(GridColumnSetupType colSetupType, TbFieldType fieldType)
        {
            // AccountNumber is required by every path through this method, so no config of any
            // type may drop it. Which other fields are required depends on the type. For example,
            // TrialBalanceReport with AccountType returns true, while AcctGrpReportCodeDetail with
            // AccountType returns false.
            switch (colSetupType)
            {
                case GridColumnSetupType.TrialBalanceGrid:
                    return fieldType == TbFieldType.AccountNumber;
                case GridColumnSetupType.TrialBalanceReport:
                case GridColumnSetupType.TrialBalanceDivisionalReport:
                    // These three fields are the first three columns of
                    // CreateTrialBalanceReportCodeDetailDefault, so that default already holds
                    // every field required here.
                    return fieldType == TbFieldType.AccountNumber
                           || fieldType == TbFieldType.AccountDescription
                           || fieldType == TbFieldType.AccountType;
                case GridColumnSetupType.AcctGrpReportCodeSummary:
                case GridColumnSetupType.AcctGrpReportCodeDetail:
                case GridColumnSetupType.AcctGrpReportSubcodeDetail:
                case GridColumnSetupType.AcctGrpReportSubcodeSummary:
                    // Code, AccountNumber and AccountDescription are the first three columns of
                    // CreateAcctGrpReportCodeDetailDefault. The subcode types share this rule, so
                    // they also require Code.
                    return fieldType == TbFieldType.Code
                           || fieldType == TbFieldType.AccountNumber
                           || fieldType == TbFieldType.AccountDescription;
            }

            // The switch has no default branch. TaxCodeSetup and any other type without a case
            // leave the switch and reach this line, which requires AccountNumber alone.
            return fieldType == TbFieldType.AccountNumber;
        }

        /*
         Create the standard account based config for 
         a report.
         */
        private static TrialBalanceGridConfig CreateTrialBalanceReportCodeDetailDefault(int trialBalanceKey, bool isConsolidated)
        {
            // Holds four columns with UniqueColumnId 1 to 4 and DisplayIndex 1 to 4, so
            // NextColumnId is 5. Each column takes its Description from the same resource strings
            // as GetTrialBalanceReportColumns, so the default's labels match the choice list.
            // IsReportConfig is true here and in the grouping default, while the grid defaults
            // leave it unset.
            return new TrialBalanceGridConfig
            {
                TrialBalanceKey = trialBalanceKey,
                Description = "",
                NextColumnId = 5,
                IsReportConfig = true,
                Details = new List<TrialBalanceGridConfigDetail>
                {
                    new TrialBalanceGridConfigDetail
                    {
                        // The fourth column takes its BalanceDescription, its BalanceDefinitionKey
                        // and its Description text from the same isConsolidated test, so the three
                        // stay paired. Consolidated gives key 12 with the subsidiaries label;
                        // otherwise key 2 pairs with the adjusted label.
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountNumber,
                        Description = Enumerations.TbFieldType_AccountNumber,
                        DisplayIndex = 1,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 1
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountDescription,
                        Description = Enumerations.TbFieldType_Description,
                        DisplayIndex = 2,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 2
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountType,
                        Description = Enumerations.TbFieldType_AccountType,
                        DisplayIndex = 3,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 3
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        BalanceDescription = isConsolidated
                            ? Enumerations.BalanceType_Subsidiaries
                            : Enumerations.BalanceType_Adjusted, 
                        BalanceDefinitionKey = isConsolidated
                            ? 12
                            : 2, 
                        ColumnType = TbFieldType.Balance,
                        Description = isConsolidated ? "Balance (Subsidiaries, CP, C)" : "Balance (Adjusted, CP, C)",
                        DisplayIndex = 4,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 4
                    }
                }
            };

        }

        /*
         Create the standard account group based config for 
         a report.
         */
        private static TrialBalanceGridConfig CreateAcctGrpReportCodeDetailDefault(int trialBalanceKey, bool isConsolidated)
        {
            // This layout has the same shape as the account report default, with three
            // differences: Code comes first, AccountType is dropped, and the unconsolidated
            // balance uses key 1 with the unadjusted label instead of key 2 with the adjusted one.
            // The consolidated choice of key 12 with the subsidiaries label is the same in both.
            return new TrialBalanceGridConfig
            {
                TrialBalanceKey = trialBalanceKey,
                Description = "",
                NextColumnId = 5,
                IsReportConfig = true,
                Details = new List<TrialBalanceGridConfigDetail>
                {
                    new TrialBalanceGridConfigDetail
                    {
                        // DisplayIndex and UniqueColumnId run from 1 to 4 together, which is why
                        // NextColumnId is 5. The layout leads with Code, which
                        // IsRequiredFieldForConfigType requires for the grouping report types.
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.Code,
                        Description = Enumerations.TbFieldType_Code,
                        DisplayIndex = 1,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 1
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountNumber,
                        Description = Enumerations.TbFieldType_AccountNumber,
                        DisplayIndex = 2,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 2
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountDescription,
                        Description = Enumerations.TbFieldType_Description,
                        DisplayIndex = 3,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 3
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        BalanceDescription = isConsolidated 
                            ? Enumerations.BalanceType_Subsidiaries 
                            : Enumerations.BalanceType_Unadjusted,
                        BalanceDefinitionKey = isConsolidated 
                            ? 12 
                            : 1, 
                        ColumnType = TbFieldType.Balance,
                        Description = isConsolidated ? "Balance (Subsidiaries, C, CP)" : "Balance (Unadjusted, C, CP)",
                        DisplayIndex = 4,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 4
                    }
                }
            };

        }

        /*
        The "Default" tab importing code has been modified to use this method
        rather than specifying those defaults in Excel.
       
        We also have to make sure that "Default" tab exists and matches exactly.

        In general this aligns with the Trial_Balance_View config in Excel.
         */
        private static TrialBalanceGridConfig CreateDefaultViews(int trialBalanceKey)
        {
            // Holds five columns: account number, description, then three balances with keys 1, 17
            // and 2 in that order. UniqueColumnId runs 1, 2, 4, 5, 6 while DisplayIndex runs 1 to
            // 5, so the two values differ from the third column on and code must not use one in
            // place of the other. NextColumnId and IsReportConfig are not set, so they keep their
            // type defaults.
            return new TrialBalanceGridConfig
            {
                TrialBalanceKey = trialBalanceKey,
                Description = "Default",
                Details = new List<TrialBalanceGridConfigDetail>
                {
                    new TrialBalanceGridConfigDetail
                    {
                        // Unlike the report defaults, no detail here sets Description. Only the
                        // balance columns carry a label, through BalanceDescription.
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountNumber,
                        DisplayIndex = 1,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 1
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountDescription,
                        DisplayIndex = 2,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 2
                    },
                    // default start column
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = 1,
                        BalanceDescription = Enumerations.BalanceType_Unadjusted,
                        ColumnType = TbFieldType.Balance,
                        DisplayIndex = 3,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 4
                    },
                    // default offset columns
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = 17,
                        BalanceDescription = Enumerations.BalanceType_AdjustingJe,
                        ColumnType = TbFieldType.Balance,
                        DisplayIndex = 4,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 5
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = 2,
                        BalanceDescription = Enumerations.BalanceType_Adjusted,
                        ColumnType = TbFieldType.Balance,
                        DisplayIndex = 5,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 6
                    }
                }
            };
        }


        /*
        The "Default" tab importing code has been modified to use this method
        rather than specifying those defaults in Excel. This is the consolidated version.
       
        We also have to make sure that "Default" tab exists and matches exactly.

        In general this aligns with the Trial_Balance_View config in Excel.
       */
        private static TrialBalanceGridConfig CreateDefaultViewsConsolidated(int trialBalanceKey)
        {
            // Holds six columns: account number and description, then the subsidiary balance row
            // from GetDefaultSubsidiaryBalanceDetail, then balances with keys 28, 26 and 13. The
            // helper's row brings DisplayIndex 3 and UniqueColumnId 4, so the rows after it start
            // at DisplayIndex 4 and UniqueColumnId 5. Changing the helper's values means
            // renumbering the rows that follow it here.
            return new TrialBalanceGridConfig
            {
                TrialBalanceKey = trialBalanceKey,
                Description = "Default",
                Details = new List<TrialBalanceGridConfigDetail>
                {
                    new TrialBalanceGridConfigDetail
                    {
                        // The first two rows are the same as in CreateDefaultViews, so both the
                        // standard and the consolidated layouts begin with account number and
                        // description.
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountNumber,
                        DisplayIndex = 1,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 1
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = -1,
                        ColumnType = TbFieldType.AccountDescription,
                        DisplayIndex = 2,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 2
                    },
                    GetDefaultSubsidiaryBalanceDetail(trialBalanceKey),
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = 28,
                        BalanceDescription = Enumerations.BalanceType_Total,
                        ColumnType = TbFieldType.Balance,
                        DisplayIndex = 4,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 5
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = 26,
                        BalanceDescription = Enumerations.BalanceType_EliminatingJe,
                        ColumnType = TbFieldType.Balance,
                        DisplayIndex = 5,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 6
                    },
                    new TrialBalanceGridConfigDetail
                    {
                        TrialBalanceKey = trialBalanceKey,
                        BalanceDefinitionKey = 13,
                        BalanceDescription = Enumerations.BalanceType_Final,
                        ColumnType = TbFieldType.Balance,
                        DisplayIndex = 6,
                        DisplaySepDebitCredit = false,
                        IncludeTotals = false,
                        TbPeriodOffset = 0,
                        FiscalYearOffset = 0,
                        GroupingScheduleKey = -1,
                        IncludeSubcode = false,
                        UniqueColumnId = 7
                    }
                }
            };
        }

        /*
        For consolidated views we need to jump into the Subsidiaries
        balance to grab GAP, IFRS
         */
        public static TrialBalanceGridConfigDetail GetDefaultSubsidiaryBalanceDetail(int trialBalanceKey)
        {
            // The row is fixed at DisplayIndex 3 and UniqueColumnId 4 to fill the third slot of
            // CreateDefaultViewsConsolidated. Because the method is public, a caller placing the
            // row in another config must reset both values so they don't repeat ids already used
            // there. Key 12 with the subsidiaries label is the same pairing the consolidated
            // report defaults use.
            return new TrialBalanceGridConfigDetail
            {
                TrialBalanceKey = trialBalanceKey,
                BalanceDefinitionKey = 12,
                BalanceDescription = Enumerations.BalanceType_Subsidiaries,
                ColumnType = TbFieldType.Balance,
                DisplayIndex = 3,
                DisplaySepDebitCredit = false,
                IncludeTotals = false,
                TbPeriodOffset = 0,
                FiscalYearOffset = 0,
                GroupingScheduleKey = -1,
                IncludeSubcode = false,
                UniqueColumnId = 4
            };
        }

        /// <summary>
        /// Create the required definition of columns for account based trial balance reports
        /// </summary>
        private static List<KeyValuePair<TbFieldType, string>> GetTrialBalanceReportColumns()
        {
            // Holds seven fixed entries. AccountType is offered here but not in the grouping
            // lists, and neither Code nor Subcode appears.
            return new List<KeyValuePair<TbFieldType, string>>
            {
                new KeyValuePair<TbFieldType, string>(TbFieldType.AccountNumber, Enumerations.TbFieldType_AccountNumber),
                new KeyValuePair<TbFieldType, string>(TbFieldType.AccountDescription, Enumerations.TbFieldType_Description),
                new KeyValuePair<TbFieldType, string>(TbFieldType.AccountType, Enumerations.TbFieldType_AccountType),
                new KeyValuePair<TbFieldType, string>(TbFieldType.Balance, Enumerations.TbFieldType_Balance),
                new KeyValuePair<TbFieldType, string>(TbFieldType.Tickmark, Enumerations.TbFieldType_Tickmark),
                new KeyValuePair<TbFieldType, string>(TbFieldType.WorkpaperReference, Enumerations.TbFieldType_WorkpaperReference),
                new KeyValuePair<TbFieldType, string>(TbFieldType.Variance, Enumerations.TbFieldType_Variance)
            };
        }

        /// <summary>
        /// Create the required definition of columns for reports on Account grouping code page
        /// </summary>
        private static List<KeyValuePair<TbFieldType, string>> GetAcctGrpCodeReportColumns(bool isCustomWorkpaper)
        {
            // Both workpaper kinds share these four base entries, and the rest depend on
            // isCustomWorkpaper. A standard workpaper gets Code, AccountNumber,
            // AccountDescription, Balance, Tickmark, Variance and WorkpaperReference, 7 in all. A
            // custom one gets Code, AccountNumber, AccountDescription, Balance, Variance and
            // UserDefined, 6 in all.
            var result = new List<KeyValuePair<TbFieldType, string>>
            {
                new KeyValuePair<TbFieldType, string>(TbFieldType.Code, Enumerations.TbFieldType_Code),
                new KeyValuePair<TbFieldType, string>(TbFieldType.AccountNumber, Enumerations.TbFieldType_AccountNumber),
                new KeyValuePair<TbFieldType, string>(TbFieldType.AccountDescription, Enumerations.TbFieldType_Description),
                new KeyValuePair<TbFieldType, string>(TbFieldType.Balance, Enumerations.TbFieldType_Balance),
            };

            // Tickmark is added before Variance, so in the standard list it sits between Balance
            // and Variance. A custom workpaper does not offer it.
            if (!isCustomWorkpaper)
            {
                result.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Tickmark, Enumerations.TbFieldType_Tickmark));
            }

            result.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Variance, Enumerations.TbFieldType_Variance));
            // The last slot holds either UserDefined or WorkpaperReference, never both, so a
            // custom workpaper has a user defined column in place of the workpaper reference.
            result.Add(isCustomWorkpaper
                ? new KeyValuePair<TbFieldType, string>(TbFieldType.UserDefined, Enumerations.TbFieldType_UserDefined)
                : new KeyValuePair<TbFieldType, string>(TbFieldType.WorkpaperReference, Enumerations.TbFieldType_WorkpaperReference)
            );
            
            return result;
        }


        /// <summary>
        /// Create the required definition of columns for reports on Account subcode grouping codes
        /// </summary>
        private static List<KeyValuePair<TbFieldType, string>> GetAcctGrpSubcodeReportColumns(bool isCustomWorkpaper)
        {
            // Subcode takes the place of Code as the leading entry. Neither workpaper kind gets
            // Tickmark, Variance or WorkpaperReference in this list.
            var result = new List<KeyValuePair<TbFieldType, string>>
            {
                new KeyValuePair<TbFieldType, string>(TbFieldType.Subcode, Enumerations.TbFieldType_Subcode),
                new KeyValuePair<TbFieldType, string>(TbFieldType.AccountNumber, Enumerations.TbFieldType_AccountNumber),
                new KeyValuePair<TbFieldType, string>(TbFieldType.AccountDescription, Enumerations.TbFieldType_Description),
                new KeyValuePair<TbFieldType, string>(TbFieldType.Balance, Enumerations.TbFieldType_Balance),
            };

            if (isCustomWorkpaper)
            {
                // UserDefined is the only addition and goes last, giving 5 entries for a custom
                // workpaper and 4 otherwise.
                result.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.UserDefined, Enumerations.TbFieldType_UserDefined));
            }

            return result;
        }

        /// <summary>
        /// Create a list of columns for using in the final TB entry, optionally including the tax code columns.
        /// </summary>
        /// <returns>The grid column choices.</returns>
        private static List<KeyValuePair<TbFieldType, string>> GetGridSetupColumns(bool includeTaxCodeColumn,
            TaxCodeVendor vendor, TaxCodeEntityType entityType)
        {
            // Both branches start with the same six entries and end with Tickmark, Variance and
            // WorkpaperReference. The tax code branch inserts its extra entries between Balance
            // and Tickmark.
            var columns = new List<KeyValuePair<TbFieldType, string>>();

            if (includeTaxCodeColumn)
            {
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.AccountNumber, Enumerations.TbFieldType_AccountNumber));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.AccountDescription, Enumerations.TbFieldType_Description));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.AccountType, Enumerations.TbFieldType_AccountType));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.GroupingCode, Enumerations.TbFieldType_GroupingCode));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.GroupingSubcode, Enumerations.TbFieldType_GroupingSubcode));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Balance, Enumerations.TbFieldType_Balance));
                // vendor and entityType are read only here, so when includeTaxCodeColumn is false
                // they have no effect. When the classification service reports M3 codes, the list
                // holds 14 entries: the six base ones, M3TaxCode, M3TaxSubcode, PropertyCode,
                // TaxCode, TaxSubcode, then the three closing ones. Without M3 codes it holds 12.
                if (TaxCodeM3ClassificationService.VendorAndEntityHasM3Codes(vendor, entityType))
                {
                    columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.M3TaxCode, Enumerations.TbFieldType_M3TaxCode));
                    columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.M3TaxSubcode, Enumerations.TbFieldType_M3TaxSubcode));
                }
                // PropertyCode, TaxCode and TaxSubcode are offered whenever tax code columns are
                // on, whether or not the M3 pair was added.
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.PropertyCode, Enumerations.TbFieldType_PropertyCode));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.TaxCode, Enumerations.TbFieldType_TaxCode));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.TaxSubcode, Enumerations.TbFieldType_TaxSubcode));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Tickmark, Enumerations.TbFieldType_Tickmark));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Variance, Enumerations.TbFieldType_Variance));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.WorkpaperReference, Enumerations.TbFieldType_WorkpaperReference));
            }
            else
            {
                // Without tax code columns, the list is the six base entries plus Tickmark,
                // Variance and WorkpaperReference, 9 in all. The order matches the tax code branch
                // with its inserted entries left out.
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.AccountNumber, Enumerations.TbFieldType_AccountNumber));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.AccountDescription, Enumerations.TbFieldType_Description));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.AccountType, Enumerations.TbFieldType_AccountType));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.GroupingCode, Enumerations.TbFieldType_GroupingCode));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.GroupingSubcode, Enumerations.TbFieldType_GroupingSubcode));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Balance, Enumerations.TbFieldType_Balance));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Tickmark, Enumerations.TbFieldType_Tickmark));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.Variance, Enumerations.TbFieldType_Variance));
                columns.Add(new KeyValuePair<TbFieldType, string>(TbFieldType.WorkpaperReference, Enumerations.TbFieldType_WorkpaperReference));
            }

            // The list is built in display order and returned as is, so the order of the Add calls
            // is the order callers receive.
            return columns;
        }
    }
}

/*
 * Holds one trial balance grid view: an ordered list of column details, a key, a description and a
 * display position, and turns that column list into a compact XML string kept in DetailsXml.
 * PopulateDetailsXml and GetInvalidRecordError both renumber the columns before doing anything
 * else, so their 1-based DetailDisplayIndex values match list order at that moment.
 * GetInvalidRecordError walks the columns in order and returns the first problem it finds. Its
 * duplicate check compares the SetupViewColumnDescription text that
 * GenerateSetupViewColumnListText writes. New column ids come from GetNextColumnId through the
 * NextColumnId counter, and variance columns refer to other columns by those ids. Copy and
 * CollapseSubsidiaryBalanceDetails build new configs; the second one merges subsidiary balance
 * columns into a single default balance column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Globalization;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.UserInterface;
using System.Data;
using GarneBex.SharedResources.Property;
using GarneBex.SharedResources.Enums;

namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    using Enumerations = GarneBex.SharedResources.Enums.Enumerations;

    /// <summary>
    /// Inherits change notification from NotifiableObject, which is raised here only for the
    /// RecordChanged flag.
    /// </summary>
    public class TrialBalanceGridConfig
        : NotifiableObject
    {
        #region Fields

        private Int32 _tbGridConfigKey;
        private Int32 _trialBalanceKey;
        private String _description;
        private Int32 _displayIndex;
        /// <summary>
        /// Ordered column list. RenumberDisplayIndices and the ListIndex values in validation
        /// errors are based on the position in this list, not on any index a detail already
        /// carries.
        /// </summary>
        private List<TrialBalanceGridConfigDetail> _details;
        /// <summary>
        /// Single-line XML form of Details, written only by PopulateDetailsXml. It is not refreshed
        /// when Details changes, so it reflects the columns as they were at the last call.
        /// </summary>
        private String _detailsXml;
        /// <summary>
        /// Backing field for RecordChanged. The setters of TbGridConfigKey, TrialBalanceKey and
        /// Details set it to true; the Description and DisplayIndex setters leave it alone.
        /// </summary>
        private Boolean _recordChanged;

        private List<FilterDetail> _tbViewFilterDetails;

        #endregion

        #region Properties

        public Int32 TbGridConfigKey
        {
            get { return this._tbGridConfigKey; }
            set
            {
                this._tbGridConfigKey = value;
                this.RecordChanged = true;
            }
        }

        public Int32 TrialBalanceKey
        {
            get { return this._trialBalanceKey; }
            set
            {
                this._trialBalanceKey = value;
                this.RecordChanged = true;
            }
        }

        public String Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        public Int32 DisplayIndex
        {
            get { return this._displayIndex; }
            set { this._displayIndex = value; }
        }

        /// <summary>
        /// Assigning a new list marks the record changed, but adding, removing or editing items in
        /// the existing list does not.
        /// </summary>
        public List<TrialBalanceGridConfigDetail> Details
        {
            get { return this._details; }
            set
            {
                this._details = value;
                this.RecordChanged = true;
            }
        }

        public String DetailsXml
        {
            get { return this._detailsXml; }
            set { this._detailsXml = value; }
        }

        public List<FilterDetail> TbViewFilterDetails
        {
            get => this._tbViewFilterDetails;
            set => this._tbViewFilterDetails = value;
        }

        /// <summary>
        /// GetNextColumnId reads and advances this counter when it hands out column ids.
        /// </summary>
        public Int32 NextColumnId { get; set; } //This is only used when editing the setup view in the gui.

        /// <summary>
        /// Every assignment raises the change notification, even when the value is the same as
        /// before.
        /// </summary>
        public Boolean RecordChanged
        {
            get { return this._recordChanged; }
            set
            {
                this._recordChanged = value;
                this.RaisePropertyChangedEvent("RecordChanged");
            }
        }

        /// <summary>
        /// When true, GetInvalidRecordError accepts an empty Description.
        /// </summary>
        public Boolean IsReportConfig { get; set; }

        public String UserPreferences { get; set; }
        public Boolean NewRecord { get; set; }


        #endregion

        #region Public Methods

        /// <summary>
        /// Gives each column its 1-based list position. For example, three columns end up with 1, 2
        /// and 3 whatever indexes they had before, so gaps and repeats from earlier edits
        /// disappear.
        /// </summary>
        public void RenumberDisplayIndices()
        {
            for (Int32 i = 0; i < this.Details.Count; i++)
            {
                this.Details[i].DetailDisplayIndex = i + 1;
            }
        }

        public void PopulateDetailsXml()
        {
            // Renumbering first makes the idx elements follow the current list order.
            this.RenumberDisplayIndices();

            // The root gridConfigs element gets one cfg child per column, in list order. An empty
            // Details list produces just the empty root element.
            XElement xelGridCfgTop = new XElement("gridConfigs");

            foreach (TrialBalanceGridConfigDetail tbGridCfgDetail in this.Details)
            {
                XElement xelGridCfgDetail = new XElement("cfg");

                XElement newIdxEl = new XElement("idx");
                newIdxEl.Value = tbGridCfgDetail.DetailDisplayIndex.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newIdxEl);

                XElement newColTypeEl = new XElement("coltyp");
                // The column type is stored as its integer enum value rather than its name.
                newColTypeEl.Value = IntFromGridColType(tbGridCfgDetail.ColumnType).ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newColTypeEl);

                XElement newBalDefEl = new XElement("bdk");
                newBalDefEl.Value = tbGridCfgDetail.BalanceDefinitionKey.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newBalDefEl);

                XElement newPeriodEl = new XElement("tbp");
                newPeriodEl.Value = tbGridCfgDetail.TbPeriodOffset.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newPeriodEl);

                XElement newFiscalEl = new XElement("fy");
                newFiscalEl.Value = tbGridCfgDetail.FiscalYearOffset.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newFiscalEl);

                XElement newShowSepDCEl = new XElement("sepdc");
                // Boolean values go through Boolean.ToString, so they appear as True or False.
                newShowSepDCEl.Value = tbGridCfgDetail.DisplaySepDebitCredit.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newShowSepDCEl);

                XElement newShowTotalsEl = new XElement("inctotals");
                newShowTotalsEl.Value = tbGridCfgDetail.IncludeTotals.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newShowTotalsEl);

                XElement newGrpSchKEl = new XElement("gsk");
                newGrpSchKEl.Value = tbGridCfgDetail.GroupingScheduleKey.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newGrpSchKEl);

                XElement newShowSubEl = new XElement("sbcd");
                newShowSubEl.Value = tbGridCfgDetail.IncludeSubcode.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newShowSubEl);

                XElement newColIdEl = new XElement("colid");
                newColIdEl.Value = tbGridCfgDetail.UniqueColumnId.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newColIdEl);

                XElement newVarColIdOneEl = new XElement("vclid1");
                newVarColIdOneEl.Value = tbGridCfgDetail.VarianceColumnIdOne.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newVarColIdOneEl);

                XElement newVarColIdTwoEl = new XElement("vclid2");
                newVarColIdTwoEl.Value = tbGridCfgDetail.VarianceColumnIdTwo.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newVarColIdTwoEl);

                XElement newVarTypeEl = new XElement("vrtp");
                // Convert.ToInt32 stores the variance type as its underlying integer value.
                newVarTypeEl.Value = Convert.ToInt32(tbGridCfgDetail.VarianceType).ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(newVarTypeEl);

                XElement newVarLabelEl = new XElement("vrlbl");
                // A null label is written as an empty element instead of being left out, so every
                // cfg element carries the same set of children.
                newVarLabelEl.Value = tbGridCfgDetail.VarianceLabel ?? String.Empty;
                xelGridCfgDetail.Add(newVarLabelEl);

                //Account balance index will always be zero when first saving the gride config detail, but this method is 
                //also used for viewing the setup view configuration during filter population.  Without including the 
                //proper value for Balance Index any account filter selected will factor permanently into the setup view 
                //balance.  
                XElement accountBalanceIndexEl = new XElement("accbi");
                accountBalanceIndexEl.Value = tbGridCfgDetail.AccountBalanceIndex.ToString(CultureInfo.InvariantCulture);
                xelGridCfgDetail.Add(accountBalanceIndexEl);

                XElement subsidiaryLabelEl = new XElement("sublbl");
                subsidiaryLabelEl.Value = tbGridCfgDetail.SubsidiaryLabel ?? String.Empty;
                xelGridCfgDetail.Add(subsidiaryLabelEl);

                XElement udcLabelEl = new XElement("udclbl");
                udcLabelEl.Value = tbGridCfgDetail.UserDefinedColumnLabel ?? String.Empty;
                xelGridCfgDetail.Add(udcLabelEl);

                XElement divisionsSelectedEl = new XElement("divisions_selected");
                // A null or empty division selection is written as -1, so the element always has a
                // value.
                if (string.IsNullOrEmpty(tbGridCfgDetail.DivisionsSelected))
                    divisionsSelectedEl.Value = "-1";
                else
                    divisionsSelectedEl.Value = tbGridCfgDetail.DivisionsSelected;
                xelGridCfgDetail.Add(divisionsSelectedEl);

                XElement fundSelectedEl = new XElement("fund_selected_option");
                // The "d" format writes the enum's numeric value rather than its name.
                fundSelectedEl.Value = tbGridCfgDetail.FundFilterType.ToString("d");

                xelGridCfgDetail.Add(fundSelectedEl);

                XElement fundSelectedItemsEl = new XElement("fund_selected");
                // A null or empty fund item selection is written as 0.
                if (string.IsNullOrEmpty(tbGridCfgDetail.SavedSelectedFundItems))
                    fundSelectedItemsEl.Value = "0";
                else
                    fundSelectedItemsEl.Value = tbGridCfgDetail.SavedSelectedFundItems;

                xelGridCfgDetail.Add(fundSelectedItemsEl);

                xelGridCfgTop.Add(xelGridCfgDetail);
            }
            // DisableFormatting keeps the whole XML on one line with no indentation.
            this.DetailsXml = xelGridCfgTop.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Runs whole-config checks first and then per-column checks, and returns the first error
        /// found. A valid config returns an error object whose type is None.
        /// </summary>
        public TbGridConfigSetupViewError GetInvalidRecordError()
        {
            TbGridConfigSetupViewError result = null;
            // Renumbering makes each DetailDisplayIndex equal its list position plus one, and the
            // duplicate error's ListIndex depends on that.
            this.RenumberDisplayIndices();

            if (String.IsNullOrEmpty(this.Description) && !this.IsReportConfig)
            {
                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_ViewCannotBeBlank, TbGridCfgSetupViewErrorType.BlankDescription, -1);
            }

            // This check runs after the description check and overwrites its result, so a config
            // with no description and no columns reports the empty column list. Both of these
            // errors use ListIndex -1 because they belong to no single column.
            if (this.Details.Count < 1)
            {
                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_ViewNeedsOneColumn, TbGridCfgSetupViewErrorType.ColumnListEmpty, -1);
            }

            if (result == null)
            {
                for (Int32 i = 0; i < this.Details.Count; i++)
                {
                    TrialBalanceGridConfigDetail detail = this.Details[i];

                    List<TrialBalanceGridConfigDetail> existingColumnList;
                    // User-defined columns are matched on their label, ignoring case and
                    // surrounding spaces, so " Notes" and "notes" count as duplicates. All other
                    // column types are matched on their setup view text.
                    if (detail.ColumnType == TbFieldType.UserDefined)
                    {
                        existingColumnList = this.Details
                            .Where(c => c.ColumnType == TbFieldType.UserDefined && (c.UserDefinedColumnLabel ?? String.Empty).Trim().ToLower() == (detail.UserDefinedColumnLabel ?? String.Empty).Trim().ToLower())
                            .OrderBy(x => x.DetailDisplayIndex).ToList();
                    }
                    else
                    {
                        existingColumnList = this.Details.Where(c => c.SetupViewColumnDescription == detail.SetupViewColumnDescription)
                            .OrderBy(x => x.DetailDisplayIndex).ToList();
                    }

                    // The matches are sorted by display index, so element 0 is the earliest one. A
                    // duplicate is rejected only when that earliest match has no variance type.
                    if (existingColumnList.Count > 1 && existingColumnList[0].VarianceType == TbVarianceType.None) //only strict dup checks
                    {
                        // For example, matching columns at positions 1 and 4 have display indexes
                        // 2 and 5, so ListIndex 4 points at the later copy's zero-based position.
                        result = ConstructErrorObject(Strings.TrialBalanceGridConfig_DuplicateColumns, TbGridCfgSetupViewErrorType.DuplicateColumn, existingColumnList[existingColumnList.Count - 1].DetailDisplayIndex - 1); //-1 is instead of RenumberDisplayIndices to start at 1
                        break;
                    }

                    switch (detail.ColumnType)
                    {
                        case TbFieldType.None:
                            // Every per-column error except the duplicate error reports i, the
                            // zero-based list position.
                            result = ConstructErrorObject(Strings.TrialBalanceGridConfig_MissingColumnType, TbGridCfgSetupViewErrorType.BlankColumn, i);
                            break;
                        case TbFieldType.AccountNumber:
                            // When both the division check and the fund check fail, the fund error
                            // replaces the division error because it is assigned later.
                            if (detail.IsDivision && !detail.SelectedDivisions.Any() && detail.ShowSelectedDivisions)
                                result = ConstructErrorObject("Please select one or more divisions.", TbGridCfgSetupViewErrorType.ColumnList, i);

                            if (detail.IsFundGroup && detail.FundFilterType == FundFilterType.FundCodeSubcode && !detail.SelectedFundCodeSubcodes.Any())
                                result = ConstructErrorObject("Please select one or more fund code or sub code.", TbGridCfgSetupViewErrorType.ColumnList, i);

                            break;
                        case TbFieldType.Balance:
                            // A balance column needs non-negative period and fiscal year offsets
                            // and a balance definition key of at least 1.
                            if (!this.ValidateBalanceDetail(detail))
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_IncompleteBalanceColumn, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            break;
                        case TbFieldType.GroupingCode:
                            if (!this.ValidateGroupCodeDetail(detail))
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_IncompleteAcctGrp, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            break;
                        case TbFieldType.GroupingSubcode:
                            // A grouping subcode column needs a grouping code column in the same
                            // config with the same GroupingScheduleKey.
                            if (!this.DoesGroupingCodeColumnExist(detail))
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_NoMatchingAccountGrp, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            break;
                        case TbFieldType.TaxSubcode:
                            // Any tax code column anywhere in the config satisfies this check.
                            if (!this.DoesTaxCodeExist())
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_NoMatchingTaxCode, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            break;
                        case GarneBex.BusinessObjects.Enumerations.TbFieldType.M3TaxSubcode:
                            if (!this.DoesM3TaxCodeExist())
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_NoMatchingM3TaxCode, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            break;
                        case TbFieldType.Variance:
                            // Variance checks run in this order: a label is present, there are two
                            // distinct positive column ids, both ids are found among the columns,
                            // and no two variance columns share a label. Only the first failure is
                            // reported.
                            if (String.IsNullOrEmpty(detail.VarianceLabel))
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_BlankLabelVarianceColumn, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            else if (!this.ValidateVarianceDiffBalances(detail))
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_IncompleteVarianceColumn, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            else if (!this.ValidateVarianceBalsExist(detail))
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_VarianceHasInvalidBalance, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            else if (!this.ValidateVarianceLabelsDifferent())
                            {
                                // This returns straight away instead of setting result. The
                                // outcome is the same, because a non-null result is returned right
                                // after the switch.
                                return ConstructErrorObject(Strings.TrialBalanceGridConfig_DuplicateVarianceLabels, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            break;
                        case TbFieldType.UserDefined:
                            if (String.IsNullOrEmpty(detail.UserDefinedColumnLabel))
                            {
                                result = ConstructErrorObject(Strings.TrialBalanceGridConfig_BlankUserDefinedColumnLabel, TbGridCfgSetupViewErrorType.ColumnList, i);
                            }
                            break;
                        // The column types from here on need no checks beyond the duplicate test.
                        case TbFieldType.AccountDescription:
                            break;
                        case TbFieldType.TaxCode:
                            break;
                        case TbFieldType.M3TaxCode:
                            break;
                        case TbFieldType.AccountType:
                            break;
                        case TbFieldType.Tickmark:
                            break;
                        case TbFieldType.WorkpaperReference:
                            break;
                        case TbFieldType.PropertyCode:
                            break;
                        case TbFieldType.BalanceDebit:
                            break;
                        case TbFieldType.BalanceCredit:
                            break;
                        case TbFieldType.RowType:
                            break;
                        case TbFieldType.AccountKey:
                            break;
                        case TbFieldType.GroupingCodeKey:
                            break;
                        case TbFieldType.GroupingSubcodeKey:
                            break;
                        case TbFieldType.Code:
                            break;
                        case TbFieldType.CodeDescription:
                            break;
                        case TbFieldType.Subcode:
                            break;
                        case TbFieldType.SubcodeDescription:
                            break;
                        case TbFieldType.FundCategoryDescription:
                            break;
                        case TbFieldType.FundTypeDescription:
                            break;
                        case TbFieldType.FundCodeDescription:
                            break;
                        case TbFieldType.FundSubCodeDescription:
                            break;
                        case TbFieldType.FundCodeValue:
                            break;
                        case TbFieldType.FundSubCodeValue:
                            break;
                    }

                    // Stops at the first failing column, so later columns are not checked.
                    if (result != null)
                    {
                        return result;
                    }
                }

                if (result != null) return result;
            }
            else
            {
                return result;
            }

            // Success is reported as an object with ErrorType None, not as null, so callers test
            // the error type.
            return new TbGridConfigSetupViewError()
            {
                ErrorType = TbGridCfgSetupViewErrorType.None
            };
        }

        /// <summary>
        /// True when at least one column is an M3 tax code column. M3 tax subcode columns are only
        /// valid when this holds.
        /// </summary>
        public Boolean DoesM3TaxCodeExist()
        {
            if (this.Details.Where(det => det.ColumnType == TbFieldType.M3TaxCode).FirstOrDefault() == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when at least one column is a tax code column. Tax subcode columns are only valid
        /// when this holds.
        /// </summary>
        public Boolean DoesTaxCodeExist()
        {
            if (this.Details.Where(det => det.ColumnType == TbFieldType.TaxCode).FirstOrDefault() == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks for a grouping code column that uses the same grouping schedule key as the given
        /// detail.
        /// </summary>
        public Boolean DoesGroupingCodeColumnExist(TrialBalanceGridConfigDetail detail)
        {
            if (this.Details.Where(det => det.GroupingScheduleKey == detail.GroupingScheduleKey
                        && det.ColumnType == TbFieldType.GroupingCode).FirstOrDefault() == null)
            {
                return false;
            }
            return true;
        }

        public static TrialBalanceGridConfig Copy(TrialBalanceGridConfig original, Int32 newDisplayIndex)
        {
            if (original == null)
            {
                // A null original gives a default instance whose Details and TbViewFilterDetails
                // are null, since only field defaults apply.
                return new TrialBalanceGridConfig();
            }

            // TbGridConfigKey is not set, so the copy keeps 0. IsReportConfig, UserPreferences,
            // NewRecord, DetailsXml and the filter details are not carried over, and the filter
            // list starts empty.
            TrialBalanceGridConfig copy = new TrialBalanceGridConfig
            {
                Description = String.Empty //Empty this out otherwise it will show up in combo as dupe.
                ,
                TrialBalanceKey = original.TrialBalanceKey,
                DisplayIndex = newDisplayIndex,
                NextColumnId = original.NextColumnId,
                Details = new List<TrialBalanceGridConfigDetail>(),
                TbViewFilterDetails = new List<FilterDetail>()
            };

            if (original.Details != null)
            {
                foreach (TrialBalanceGridConfigDetail detail in original.Details)
                {
                    // Each detail goes through the detail copy constructor into a new list, so
                    // adding or removing columns on the copy leaves the original's list unchanged.
                    copy.Details.Add(new TrialBalanceGridConfigDetail(detail));
                }
            }

            // The setters in the initializer marked the record as changed, so the flag is cleared
            // to make a fresh copy start out unchanged.
            copy.RecordChanged = false;
            return copy;
        }

        /// <summary>
        /// Returns the counter plus one and leaves the counter one past the returned id. Example:
        /// with the counter at 5 and existing ids 1 to 4, the counter becomes 6, no collision is
        /// found, 6 is returned and the counter ends at 7.
        /// </summary>
        public Int32 GetNextColumnId()
        {
            Int32 result = this.NextColumnId;

            this.NextColumnId += 1; //iterate

            // When the advanced counter is 0 or already used by a column, it jumps to one above
            // the highest existing UniqueColumnId. Example: counter -1 becomes 0, and with a
            // highest id of 9 the result is 10.
            if (this.NextColumnId == 0 || this.Details.ToList().Where(det => det.UniqueColumnId == this.NextColumnId).Count() != 0)
            {
                this.NextColumnId = this.Details.Max(det => det.UniqueColumnId) + 1;
            }

            // This overwrites the value read at the start, so the id returned is always the
            // advanced counter value.
            result = this.NextColumnId;
            this.NextColumnId += 1; //iterate

            return result;
        }

        /// <summary>
        /// Rebuilds each column's SetupViewColumnDescription from its type, adding grouping
        /// schedule or balance details where they apply. The duplicate check in
        /// GetInvalidRecordError compares this text.
        /// </summary>
        public void GenerateSetupViewColumnListText()
        {
            foreach (TrialBalanceGridConfigDetail detail in this.Details)
            {
                StringBuilder names = new StringBuilder();
                switch (detail.ColumnType)
                {
                    case TbFieldType.AccountNumber:
                        names.Append(Enumerations.TbFieldType_AccountNumber);
                        break;
                    case TbFieldType.AccountDescription:
                        names.Append(Enumerations.TbFieldType_Description);
                        break;
                    case TbFieldType.AccountType:
                        names.Append(Enumerations.TbFieldType_AccountType);
                        break;
                    case TbFieldType.GroupingCode:
                        names.Append(Strings.TrialBalanceGridConfig_AccountGrouping);
                        names.Append(String.Format(" ({0})", detail.GroupingScheduleDescription));
                        break;
                    case TbFieldType.GroupingSubcode:
                        names.Append(Strings.TrialBalanceGridConfig_AccountGrouping);
                        names.Append(String.Format(" ({0}) {1}", detail.GroupingScheduleDescription, Enumerations.TbFieldType_Subcode));
                        break;
                    case TbFieldType.TaxCode:
                        names.Append(Enumerations.TbFieldType_TaxCode);
                        break;
                    case TbFieldType.TaxSubcode:
                        names.Append(Enumerations.TbFieldType_TaxSubcode);
                        break;
                    case TbFieldType.M3TaxCode:
                        names.Append(Enumerations.TbFieldType_M3TaxCode);
                        break;
                    case GarneBex.BusinessObjects.Enumerations.TbFieldType.M3TaxSubcode:
                        names.Append(Enumerations.TbFieldType_M3TaxSubcode);
                        break;
                    case TbFieldType.Balance:
                        names.Append(Enumerations.TbFieldType_Balance);
                        names.Append(detail.GetBalanceDetails());
                        break;
                    case TbFieldType.BalanceDebit:
                        names.Append(Strings.TbFieldType_BalanceDebitSetupViewText);
                        names.Append(detail.GetBalanceDetails());
                        break;
                    case TbFieldType.BalanceCredit:
                        names.Append(Strings.TbFieldType_BalanceCreditSetupViewText);
                        names.Append(detail.GetBalanceDetails());
                        break;
                    case TbFieldType.Tickmark:
                        names.Append(Enumerations.TbFieldType_Tickmark);
                        break;
                    case TbFieldType.PropertyCode:
                        names.Append(Enumerations.TbFieldType_PropertyCode);
                        break;
                    case TbFieldType.WorkpaperReference:
                        names.Append(Enumerations.TbFieldType_WorkpaperReference);
                        break;
                    case TbFieldType.Code:
                        names.Append(Enumerations.TbFieldType_Code);
                        break;
                    case TbFieldType.Subcode:
                        names.Append(Enumerations.TbFieldType_Subcode);
                        break;
                    case TbFieldType.CodeDescription:
                        names.Append(Strings.TrialBalanceGridConfig_CodeDescription);
                        break;
                    case TbFieldType.SubcodeDescription:
                        names.Append(Strings.TrialBalanceGridConfig_SubcodeDescription);
                        break;
                    case TbFieldType.None:
                        names.Append(Strings.TrialBalanceGridConfig_SelectColumnType);
                        break;
                    case TbFieldType.UserDefined:
                        // A user-defined column keeps its existing text, and continue skips the
                        // assignment below. The exception is a column whose text is still the
                        // select-column-type prompt; it gets the user-defined type name instead.
                        if (detail.SetupViewColumnDescription != Strings.TrialBalanceGridConfig_SelectColumnType)
                        {
                            continue;
                        }
                        names.Append(Enumerations.TbFieldType_UserDefined);
                        break;
                    case TbFieldType.Variance:
                        // The detail builds variance text from the whole config, passed as this,
                        // and that text is stored directly.
                        detail.SetupViewColumnDescription = detail.GetVarianceColumnDescription(this);
                        break;
                    case TbFieldType.FundCategoryDescription:
                        names.Append(Enumerations.TbFieldType_FundCategory);
                        break;
                    case TbFieldType.FundTypeDescription:
                        names.Append(Enumerations.TbFieldType_FundType);
                        break;
                    case TbFieldType.FundCodeValue:
                        names.Append(Enumerations.TbFieldType_FundCode);
                        break;
                    case TbFieldType.FundCodeDescription:
                        names.Append(Enumerations.TbFieldType_FundCodeDescription);
                        break;
                    case TbFieldType.FundSubCodeValue:
                        names.Append(Enumerations.TbFieldType_FundSubcode);
                        break;
                    case TbFieldType.FundSubCodeDescription:
                        names.Append(Enumerations.TbFieldType_FundSubcodeDescription);
                        break;
                }
                // Column types with no case in the switch, such as RowType or AccountKey, end up
                // with an empty description.
                if (detail.ColumnType != GarneBex.BusinessObjects.Enumerations.TbFieldType.Variance)
                {
                    detail.SetupViewColumnDescription = names.ToString();
                }
            }
        }

        /// <summary>
        /// A UniqueColumnId of 0 marks a column without an id. Ids are handed out in list order
        /// through GetNextColumnId.
        /// </summary>
        public void AssignMissingColumnIds()
        {
            foreach (TrialBalanceGridConfigDetail detail in this.Details)
            {
                if (detail.UniqueColumnId == 0)
                {
                    detail.UniqueColumnId = this.GetNextColumnId();
                }
            }
        }

        /// <summary>
        /// Each call returns a new Balance column for the given trial balance with fixed values,
        /// including UniqueColumnId 4 and DisplayIndex 3.
        /// </summary>
        public static TrialBalanceGridConfigDetail GetDefaultSubsidiaryBalanceDetail(Int32 trialBalanceKey)
        {
            TrialBalanceGridConfigDetail defaultSublidiaryBalanceDetail = new TrialBalanceGridConfigDetail
            {
                //BalanceDefinition for Subsidiary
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
            return defaultSublidiaryBalanceDetail;
        }

        /// <summary>
        /// Returns a copy in which every column tied to a subsidiary balance definition is replaced
        /// by one default subsidiary balance column. The config passed in is left unchanged.
        /// </summary>
        public static TrialBalanceGridConfig CollapseSubsidiaryBalanceDetails(TrialBalanceGridConfig currentGridConfig, List<BalanceDefinition> balanceDefs)
        {
            if (balanceDefs == null)
            {
                // With no definitions, the same object is returned rather than a copy, and
                // DetailsXml is not rebuilt.
                return currentGridConfig;
            }

            //Don't want to change the grid config selected in the combo on screen, via 
            //doing a "gridConfigCombo.SetList(currentGridConfig)"
            TrialBalanceGridConfig returnGridConfig = Copy(currentGridConfig, currentGridConfig.DisplayIndex);
            // Copy leaves the key at 0, so it is restored here to keep the result tied to the same
            // stored view.
            returnGridConfig.TbGridConfigKey = currentGridConfig.TbGridConfigKey;

            Collection<TrialBalanceGridConfigDetail> removableColumns = new Collection<TrialBalanceGridConfigDetail>();
            Int32 firstSubColumnIndex = -1;

            for (Int32 i = 0; i < returnGridConfig.Details.Count; i++)
            {
                TrialBalanceGridConfigDetail gridConfigDetail = returnGridConfig.Details[i];

                // A column counts as subsidiary when its balance definition key is not -1 and
                // matches a definition that has a positive TrialBalanceKey.
                if (gridConfigDetail.BalanceDefinitionKey != -1
                    && balanceDefs.FirstOrDefault(b => b.BalanceDefinitionKey == gridConfigDetail.BalanceDefinitionKey && b.TrialBalanceKey > 0) != null)
                {
                    if (firstSubColumnIndex == -1)
                    {
                        firstSubColumnIndex = i;
                    }
                    removableColumns.Add(gridConfigDetail);
                }
            }

            if (firstSubColumnIndex != -1)
            {
                foreach (TrialBalanceGridConfigDetail removableColumn in removableColumns)
                {
                    returnGridConfig.Details.Remove(removableColumn);
                }

                // The default column goes in at the first removed column's original position. This
                // works because no column before that position was removed. For example, [Account,
                // Bal A, Description, Bal B] with A and B subsidiary becomes [Account, Subsidiary,
                // Description].
                returnGridConfig.Details.Insert(firstSubColumnIndex, GetDefaultSubsidiaryBalanceDetail(currentGridConfig.TrialBalanceKey));
            }

            // Rebuilds the XML, which also renumbers the display indexes after the columns were
            // removed and inserted.
            returnGridConfig.PopulateDetailsXml();

            return returnGridConfig;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Packs the message, error type and list index into the error object that
        /// GetInvalidRecordError returns.
        /// </summary>
        private TbGridConfigSetupViewError ConstructErrorObject(String errorMessage, TbGridCfgSetupViewErrorType errorType, Int32 listIndex)
        {
            return new TbGridConfigSetupViewError()
            {
                ErrorText = errorMessage,
                ErrorType = errorType,
                ListIndex = listIndex
            };
        }

        /// <summary>
        /// Zero offsets pass and negative offsets fail. The balance definition key must be at least
        /// 1.
        /// </summary>
        private Boolean ValidateBalanceDetail(TrialBalanceGridConfigDetail detail)
        {
            //Fiscal Year Offset is not required.
            if (detail.FiscalYearOffset < 0)
            {
                return false;
            }

            //Period is not required.
            if (detail.TbPeriodOffset < 0)
            {
                return false;
            }

            //BalanceDefinition is required.
            if (detail.BalanceDefinitionKey < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A grouping code column must have a grouping schedule key of at least 1.
        /// </summary>
        private Boolean ValidateGroupCodeDetail(TrialBalanceGridConfigDetail detail)
        {
            //Grouping Schedule is required
            if (detail.GroupingScheduleKey < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Example: ids 3 and 5 pass, while 3 and 3, or 0 and 5, fail.
        /// </summary>
        private Boolean ValidateVarianceDiffBalances(TrialBalanceGridConfigDetail detail)
        {
            //Two different variance balances is required.
            return detail.VarianceColumnIdOne > 0
                   && detail.VarianceColumnIdTwo > 0
                   && detail.VarianceColumnIdOne != detail.VarianceColumnIdTwo;
        }

        /// <summary>
        /// Only checks that both ids match the UniqueColumnId of some column. The type of the
        /// referenced columns is not checked.
        /// </summary>
        private Boolean ValidateVarianceBalsExist(TrialBalanceGridConfigDetail detail)
        {
            TrialBalanceGridConfigDetail columnOne = this.Details.FirstOrDefault(d => d.UniqueColumnId == detail.VarianceColumnIdOne);
            TrialBalanceGridConfigDetail columnTwo = this.Details.FirstOrDefault(d => d.UniqueColumnId == detail.VarianceColumnIdTwo);
            return columnOne != null && columnTwo != null;
        }

        /// <summary>
        /// Checks every variance column in the config, not only the one being validated. Labels are
        /// compared exactly, so labels that differ only in case count as different, unlike the
        /// user-defined label duplicate check.
        /// </summary>
        private Boolean ValidateVarianceLabelsDifferent()
        {
            foreach (TrialBalanceGridConfigDetail detail in this.Details)
            {
                if (detail.ColumnType == TbFieldType.Variance && this.Details.Where(d => d.ColumnType == TbFieldType.Variance && d.VarianceLabel == detail.VarianceLabel).ToList().Count > 1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A plain cast that returns the enum's underlying integer, which PopulateDetailsXml writes
        /// into the coltyp element.
        /// </summary>
        private Int32 IntFromGridColType(TbFieldType colType)
        {
            return (Int32)colType;
        }

        #endregion
    }
}

/*
 * Holds the settings for the fund balance report: the report format, four inclusion flags, a fund
 * filter type, the SavedSelectedFundItems string and the grid configuration the report uses. The
 * constructor names the report and sets the default format and flags through the notifying
 * setters. Copy rebuilds the filter query and grid configuration as new objects from another
 * instance. ValidateOptions lets the grid configuration decide whether the options are valid and
 * copies its error text into ErrorMessage when they are not. FundBalanceRptFormatList supplies the
 * description and format pairs for the formats that can be chosen.
 */
using System;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.Reports
{
    public class FundBalanceReportOptions : ReportOptions
    {
        #region fields

        /// <summary>
        /// Assigned to ReportName by the constructor.
        /// </summary>
        private const string FundBalanceStr = "Fund Balance";
        private FundBalanceRptFormat _reportFormat;

        private bool _includeTotalsAll;
        private bool _includeZeroBalance;
        private bool _includeTypesWithActivity;
        private bool _includeAllTypes;

        /// <summary>
        /// Stored and compared as one string; its contents are not interpreted in this class.
        /// </summary>
        private string _savedSelectedFundItems;
        private FundFilterType _fundFilterType;

        #endregion

        #region Properties

        public int FundBalanceReportOptionsDbKey { get; set; }

        public FundBalanceRptFormat ReportFormat
        {
            get { return _reportFormat; }
            set
            {
                if (_reportFormat == value)
                {
                    return;
                }

                _reportFormat = value;
                ValidateAndNotifyPropertyChanged("ReportFormat", _reportFormat);
            }
        }

        public FilterQuery FilterQueryData { get; set; }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned or copied.
        /// ValidateOptions dereferences it and throws NullReferenceException while it is null.
        /// </summary>
        public TrialBalanceGridConfig ReportConfigDetails { get; set; }

        public bool IncludeTotalsAll
        {
            get { return _includeTotalsAll; }
            set
            {
                if (_includeTotalsAll == value)
                {
                    return;
                }

                _includeTotalsAll = value;
                ValidateAndNotifyPropertyChanged("IncludeTotalsAll", _includeTotalsAll);
            }
        }
        public bool IncludeZeroBalance
        {
            get { return _includeZeroBalance; }
            set
            {
                if (_includeZeroBalance == value)
                {
                    return;
                }

                _includeZeroBalance = value;
                ValidateAndNotifyPropertyChanged("IncludeZeroBalance", _includeZeroBalance);
            }
        }
        public bool IncludeTypesWithActivity
        {
            get { return _includeTypesWithActivity; }
            set
            {
                if (_includeTypesWithActivity == value)
                {
                    return;
                }

                _includeTypesWithActivity = value;
                ValidateAndNotifyPropertyChanged("IncludeTypesWithActivity", _includeTypesWithActivity);
            }
        }
        public bool IncludeAllTypes
        {
            get { return _includeAllTypes; }
            set
            {
                if (_includeAllTypes == value)
                {
                    return;
                }

                _includeAllTypes = value;
                ValidateAndNotifyPropertyChanged("IncludeAllTypes", _includeAllTypes);
            }
        }

        /// <summary>
        /// Plain key with no notification; Copy carries it across directly.
        /// </summary>
        public int TbGridConfigDbKey { get; set; }

        public FundFilterType FundFilterType
        {
            get { return _fundFilterType; }
            set
            {
                if (_fundFilterType != value)
                {
                    _fundFilterType = value;
                    ValidateAndNotifyPropertyChanged("FundFilterType", _fundFilterType);
                }
            }
        }

        public string SavedSelectedFundItems
        {
            get { return _savedSelectedFundItems; }
            set
            {
                if (_savedSelectedFundItems != value)
                {
                    _savedSelectedFundItems = value;
                    ValidateAndNotifyPropertyChanged("SavedSelectedFundItems", _savedSelectedFundItems);
                }
            }
        }
        #endregion
        
        #region public methods
        /// <summary>
        /// Defaults go through the setters. IncludeTotalsAll = false matches the field's default,
        /// so that setter returns early and raises nothing. IncludeTypesWithActivity = true
        /// differs, so it is stored and notified. ReportFormat notifies unless FundBalanceRptFund
        /// is the enum's default value.
        /// </summary>
        public FundBalanceReportOptions()
        {
            ReportId = 12;
            RptType = ReportType.FundBalance;
            HideDatapager = true;
            ReportName = FundBalanceStr;
            ReportFormat = FundBalanceRptFormat.FundBalanceRptFund;

            IncludeTotalsAll = false;
            IncludeZeroBalance = false;
            IncludeTypesWithActivity = true;
            IncludeAllTypes = false;
        }

        /// <summary>
        /// A source of any other type, or null, fails the as-cast and leaves this object unchanged.
        /// </summary>
        public override void Copy(BusinessObjectBase sourceObject)
        {
            var source = sourceObject as FundBalanceReportOptions;
            if (source == null)
            {
                return;
            }

            base.Copy(source);

            ReportFormat = source.ReportFormat;

            FundBalanceReportOptionsDbKey = source.FundBalanceReportOptionsDbKey;
            FilterQueryData = new FilterQuery();
            FilterQueryData.Copy(source.FilterQueryData);

            // The instance created here is replaced on the next line by the result of the static
            // Copy.
            ReportConfigDetails = new TrialBalanceGridConfig();
            ReportConfigDetails = TrialBalanceGridConfig.Copy(source.ReportConfigDetails, 0);
            // The copy is always flagged as a report configuration, whatever the source's flag
            // held.
            ReportConfigDetails.IsReportConfig = true;

            IncludeTotalsAll = source.IncludeTotalsAll;
            IncludeZeroBalance = source.IncludeZeroBalance;
            IncludeTypesWithActivity = source.IncludeTypesWithActivity;
            IncludeAllTypes = source.IncludeAllTypes;
            TbGridConfigDbKey = source.TbGridConfigDbKey;

            SavedSelectedFundItems = source.SavedSelectedFundItems;
            FundFilterType = source.FundFilterType;
        }

        #endregion

        #region protected methods

        #region ValidateOptions

        /// <summary>
        /// The flag is set before GetInvalidRecordError, so the check always runs on a
        /// configuration marked as a report configuration.
        /// </summary>
        protected override bool ValidateOptions()
        {
            ReportConfigDetails.IsReportConfig = true;
            var gridConfigError = ReportConfigDetails.GetInvalidRecordError();

            if (gridConfigError.ErrorType != TbGridCfgSetupViewErrorType.None)
            {
                // ErrorMessage is only written on failure; a passing check leaves any earlier
                // message in place.
                ErrorMessage = gridConfigError.ErrorText;
            }

            // True exactly when the grid configuration reports no error type.
            return (gridConfigError.ErrorType == TbGridCfgSetupViewErrorType.None);
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Builds the format choices as description/format pairs, for example for a picker.
    /// </summary>
    public class FundBalanceRptFormatList
    {
        public  System.Collections.ObjectModel.Collection<FundBalanceRptFormatPair> Pairs { get; set; }

        public FundBalanceRptFormatList(bool excludeSubFunds = false)
        {
            // The order is fixed: category, type, code, with subcode appended last when it is
            // included.
            Pairs = new System.Collections.ObjectModel.Collection<FundBalanceRptFormatPair>
            {
                new FundBalanceRptFormatPair{ Description = "Fund Category", Format = FundBalanceRptFormat.FundBalanceRptCategory }
                , new FundBalanceRptFormatPair{ Description = "Fund Type", Format = FundBalanceRptFormat.FundBalanceRptType }
                , new FundBalanceRptFormatPair{ Description = "Fund Code", Format = FundBalanceRptFormat.FundBalanceRptFund }
            };

            // With the default false the list holds four pairs ending in Fund Subcode; passing
            // true leaves three.
            if (!excludeSubFunds)
            {
                Pairs.Add(new FundBalanceRptFormatPair { Description = "Fund Subcode", Format = FundBalanceRptFormat.FundBalanceRptSubfund });
            }
        }
    }

    /// <summary>
    /// Links one report format value to the text shown for it.
    /// </summary>
    public class FundBalanceRptFormatPair
    {
        public FundBalanceRptFormat Format { get; set; }

        public string Description { get; set; }

        public FundBalanceRptFormatPair()
        {
        }
    }
}

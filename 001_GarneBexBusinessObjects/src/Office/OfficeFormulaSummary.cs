/*
 * Holds the settings of one office formula as a bindable object: its data source, name, result
 * type, period, year and balance type, number format, filter, and division and fund choices. It
 * implements INotifyPropertyChanged and IDataErrorInfo. Most setters store a value only when it
 * differs from the current one, then raise PropertyChanged for that property and for any derived
 * property that reads it. This lets a bound view re-read flags such as SubsidiaryNamesAvailable,
 * IsDivisionProperties and UsesPeriodYearBalType. Those flags are computed from the fields on
 * every read, so nothing has to be kept in sync by hand. IsValidFormula joins two separate checks,
 * and Copy builds a new instance through the public setters.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance;


namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// Used to store the office formula summary.
    /// </summary>
    public class OfficeFormulaSummary : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Read by SubsidiaryNamesAvailable, IsDivisionProperties and IsValidSourceNameResult, so
        /// all three depend on whichever data source is set here.
        /// </summary>
        private FormulaDataSourceInfo _formulaDataSourceInfo;
        private string _resultType;
        private string _name;
        /// <summary>
        /// The three type flags are independent booleans, and none of the setters clears the
        /// others. Only IsAmountType and IsFormulaType feed UsesPeriodYearBalType, while IsTextType
        /// gates the subsidiary and division flags.
        /// </summary>
        private bool _isTextType;
        private bool _isAmountType;
        private bool _isFormulaType;
        private string _balanceType;
        private string _period;
        private string _year;
        private string _date;
        private OfficeFormulaOperator _formulaOperator;
        private string _subsidiaryName;
        /// <summary>
        /// Backing field for ConsolidatedBinder. SubsidiaryNamesAvailable reads it directly rather
        /// than through the property.
        /// </summary>
        private bool _consolidatedBinder;
        private string _formatType;
        /// <summary>
        /// Backs DecimalValue, and the name differs from the property's.
        /// </summary>
        private string _decimal;
        private string _negativeSign;
        private string _selectedSignType;
        private bool _isFormatRedColorEnabled;
        private string _zeroAmount;
        private string _sign;
        /// <summary>
        /// Backs IsExcelAddIn, spelled with a lower-case "i".
        /// </summary>
        private bool _isExcelAddin;
        private FilterFieldComparison _filterType;
        private string _filterCondition;
        private string _filterToCondition;
        private string _divisionDisplayName;
        /// <summary>
        /// Backing field for DivisionBinder, read directly by IsDivisionProperties.
        /// </summary>
        private bool _divisionBinder;
        private FundFilterType _fundFilterType;
        private string _fundCondition;
        private bool _fundBinder;
        private bool _hasSubFund;
        private string _fundName;
        private string _fundSetName;
        private string _fundDispName;

        /// <summary>
        /// Datasource design used by the formula.
        /// </summary>
        public FormulaDataSourceInfo DataSourceInfo
        {
            get { return _formulaDataSourceInfo; }
            // Unlike the other setters there is no equality check, so assigning the same instance
            // again still raises all four events.
            set
            {
                _formulaDataSourceInfo = value;
                RaisePropertyChangedEvent("DataSourceInfo");
                // SubsidiaryNamesAvailable and IsDivisionProperties both compare the data source's
                // Description, so they are re-announced whenever the source is replaced.
                RaisePropertyChangedEvent("SubsidiaryNamesAvailable");
                RaisePropertyChangedEvent("IsDivisionProperties");
                RaisePropertyChangedEvent("IsValid");
            }
        }

        /// <summary>
        /// The Required attribute is only metadata here. The indexer below and
        /// IsValidSourceNameResult do the actual emptiness checks.
        /// </summary>
        [Required]
        public string Name
        {
            get { return _name; }
            set
            {
                // String != compares by value and is ordinal, so a change in case alone counts as
                // a change and raises the events.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChangedEvent("Name");
                    RaisePropertyChangedEvent("IsValid");
                }
            }
        }

        [Required]
        public string ResultType
        {
            get { return _resultType; }
            set
            {
                if (_resultType != value)
                {
                    _resultType = value;
                    RaisePropertyChangedEvent("ResultType");
                    RaisePropertyChangedEvent("IsValid");
                }
            }
        }

        /// <summary>
        /// Required by IsValidPeriodYearBalType only when UsesPeriodYearBalType is true, which is
        /// why its setter also announces IsValid.
        /// </summary>
        public string BalanceType
        {
            get { return _balanceType; }
            set
            {
                if (_balanceType != value)
                {
                    _balanceType = value;
                    RaisePropertyChangedEvent("BalanceType");
                    RaisePropertyChangedEvent("IsValid");
                }
            }
        }

        public string Period
        {
            get { return _period; }
            set
            {
                if (_period != value)
                {
                    _period = value;
                    RaisePropertyChangedEvent("Period");
                    RaisePropertyChangedEvent("IsValid");
                }
            }
        }

        public string Year
        {
            get { return _year; }
            set
            {
                if (_year != value)
                {
                    _year = value;
                    RaisePropertyChangedEvent("Year");
                    RaisePropertyChangedEvent("IsValid");
                }
            }
        }

        /// <summary>
        /// Date takes part in no validation check, so its setter raises only its own name.
        /// </summary>
        public string Date
        {
            get { return _date; }
            set
            {
                if (_date != value)
                {
                    _date = value;
                    RaisePropertyChangedEvent("Date");
                }
            }
        }

        /// <summary>
        /// Raising UsesPeriodYearBalType here keeps views that show or hide the period, year and
        /// balance-type inputs in step with this flag.
        /// </summary>
        public bool IsAmountType
        {
            get { return _isAmountType; }
            set
            {
                if (_isAmountType != value)
                {
                    _isAmountType = value;
                    RaisePropertyChangedEvent("IsAmountType");
                    RaisePropertyChangedEvent("UsesPeriodYearBalType");
                }
            }
        }

        /// <summary>
        /// IsTextType is read by both SubsidiaryNamesAvailable and IsDivisionProperties, so both
        /// are re-announced alongside it.
        /// </summary>
        public bool IsTextType
        {
            get { return _isTextType; }
            set
            {
                if (_isTextType != value)
                {
                    _isTextType = value;
                    RaisePropertyChangedEvent("IsTextType");
                    RaisePropertyChangedEvent("SubsidiaryNamesAvailable");
                    RaisePropertyChangedEvent("IsDivisionProperties");
                    RaisePropertyChangedEvent("UsesPeriodYearBalType");
                }
            }
        }

        public bool IsFormulaType
        {
            get { return _isFormulaType; }
            set
            {
                if (_isFormulaType != value)
                {
                    _isFormulaType = value;
                    RaisePropertyChangedEvent("IsFormulaType");
                    RaisePropertyChangedEvent("UsesPeriodYearBalType");
                }
            }
        }

        public OfficeFormulaOperator FormulaOperator
        {
            get { return _formulaOperator; }
            set
            {
                if (_formulaOperator != value)
                {
                    _formulaOperator = value;
                    RaisePropertyChangedEvent("FormulaOperator");
                }
            }
        }

        /// <summary>
        /// SubsidiaryName is not checked anywhere in this class. Its value is kept even when
        /// SubsidiaryNamesAvailable turns false.
        /// </summary>
        public string SubsidiaryName
        {
            get { return _subsidiaryName; }
            set
            {
                if (value != _subsidiaryName)
                {
                    _subsidiaryName = value;
                    RaisePropertyChangedEvent("SubsidiaryName");
                }
            }
        }

        public bool UsesPeriodYearBalType
        {
            // True when either the amount or the formula flag is set. For example, IsTextType
            // alone gives false, while IsTextType with IsFormulaType gives true.
            get { return IsAmountType || IsFormulaType; }
        }

        /// <summary>
        /// Indicates whether current detail summary represents multiple formulas (valid for Text based formulas).
        /// </summary>
        public bool RepresentsMultipleFormulas
        {
            // This auto-property raises no PropertyChanged event, so a bound view sees a new value
            // only when it re-reads the property.
            get; set;
        }

        /// <summary>
        /// Indicates whether this is for binder or not.
        /// </summary>
        public bool ConsolidatedBinder
        {
            get { return _consolidatedBinder; }
            set
            {
                // Toggling the binder also announces SubsidiaryName, prompting views to refresh
                // the subsidiary selection that depends on this flag.
                if (value != _consolidatedBinder)
                {
                    _consolidatedBinder = value;
                    RaisePropertyChangedEvent("ConsolidatedBinder");
                    RaisePropertyChangedEvent("SubsidiaryNamesAvailable");
                    RaisePropertyChangedEvent("SubsidiaryName");
                }
            }
        }


        /// <summary>
        /// Indicates whether subnames are available or not.
        /// </summary>
        public bool SubsidiaryNamesAvailable
        {
            // All four conditions must hold. For example, ConsolidatedBinder true, IsTextType true
            // and a Description of exactly "Consolidation Properties" gives true. The same flags
            // with "Division Properties" give false. The null check comes first, so a missing data
            // source yields false rather than an exception.
            get { return _consolidatedBinder && _isTextType && _formulaDataSourceInfo != null && _formulaDataSourceInfo.Description == "Consolidation Properties"; }
        }

        /// <summary>
        /// Format type.
        /// </summary>
        public string FormatType
        {
            get { return _formatType; }
            set
            {
                if (_formatType != value)
                {
                    _formatType = value;
                    RaisePropertyChangedEvent("FormatType");
                }
            }
        }

        /// <summary>
        /// Decimal value.
        /// </summary>
        public string DecimalValue
        {
            get { return _decimal; }
            set
            {
                if (_decimal != value)
                {
                    _decimal = value;
                    RaisePropertyChangedEvent("DecimalValue");
                }
            }
        }

        /// <summary>
        /// negative sign.
        /// </summary>
        public string NegativeSign
        {
            get { return _negativeSign; }
            set
            {
                if (_negativeSign != value)
                {
                    _negativeSign = value;
                    RaisePropertyChangedEvent("NegativeSign");
                }
            }
        }

        /// <summary>
        /// sign type.
        /// </summary>
        public string SelectedSignType
        {
            get { return _selectedSignType; }
            set
            {
                if (_selectedSignType != value)
                {
                    _selectedSignType = value;
                    RaisePropertyChangedEvent("SelectedSignType");
                }
            }
        }

        /// <summary>
        /// Format red color.
        /// </summary>
        public bool IsFormatRedColorEnabled
        {
            get { return _isFormatRedColorEnabled; }
            set
            {
                if (_isFormatRedColorEnabled != value)
                {
                    _isFormatRedColorEnabled = value;
                    RaisePropertyChangedEvent("IsFormatRedColorEnabled");
                }
            }
        }

        /// <summary>
        /// Zero amount.
        /// </summary>
        public string ZeroAmount
        {
            get { return _zeroAmount; }
            set
            {
                if (_zeroAmount != value)
                {
                    _zeroAmount = value;
                    RaisePropertyChangedEvent("ZeroAmount");
                }
            }
        }

        /// <summary>
        /// Sign.
        /// </summary>
        public string Sign
        {
            get { return _sign; }
            set
            {
                if (_sign != value)
                {
                    _sign = value;
                    RaisePropertyChangedEvent("Sign");
                }
            }
        }

        /// <summary>
        /// Is ExcelAddIn.
        /// </summary>
        public bool IsExcelAddIn
        {
            get { return _isExcelAddin; }
            set
            {
                if (_isExcelAddin != value)
                {
                    _isExcelAddin = value;
                    RaisePropertyChangedEvent("IsExcelAddIn");
                }
            }
        }

        /// <summary>
        /// Filter Type.
        /// </summary>
        public FilterFieldComparison FilterType
        {
            get { return _filterType; }
            set
            {
                if (_filterType != value)
                {
                    _filterType = value;
                    RaisePropertyChangedEvent("FilterType");
                }
            }
        }

        /// <summary>
        /// Filter Condition.
        /// </summary>
        public string FilterCondition
        {
            get { return _filterCondition; }
            set
            {
                // The comparison uses the untrimmed incoming value, while the field holds the
                // trimmed one.
                if (_filterCondition != value)
                {
                    // The value is trimmed before it is stored, so the getter can differ from what
                    // was set. Setting " A " over "A" stores "A" again and still raises the event.
                    // A null value is stored as null without calling Trim.
                    _filterCondition = value == null ? null : value.Trim();
                    RaisePropertyChangedEvent("FilterCondition");
                }
            }
        }

        /// <summary>
        /// Filter To Condition.
        /// </summary>
        public string FilterToCondition
        {
            get { return _filterToCondition; }
            set
            {
                // Follows the same trim-on-store rule as FilterCondition, so a value of only
                // spaces is stored as an empty string rather than null.
                if (_filterToCondition != value)
                {
                    _filterToCondition = value == null ? null : value.Trim();
                    RaisePropertyChangedEvent("FilterToCondition");
                }
            }
        }

        /// <summary>
        /// The name of the division used in a C1> formula.
        /// </summary>
        public string DivisionDisplayName
        {
            get { return _divisionDisplayName; }
            set
            {
                if (_divisionDisplayName != value)
                {
                    _divisionDisplayName = value;
                    RaisePropertyChangedEvent("DivisionDisplayName");
                }
            }
        }

        /// <summary>
        /// Indicates whether binder is used with division properties or not.
        /// </summary>
        public bool IsDivisionProperties
        {
            // Mirrors SubsidiaryNamesAvailable but uses DivisionBinder and the description
            // "Division Properties". The two flags cannot both be true at once, because each needs
            // a different exact Description.
            get { return _divisionBinder && _isTextType && _formulaDataSourceInfo != null && _formulaDataSourceInfo.Description == "Division Properties"; }
        }

        /// <summary>
        /// Indicates whether this is for division or not.
        /// </summary>
        public bool DivisionBinder
        {
            get { return _divisionBinder; }
            set
            {
                if (value != _divisionBinder)
                {
                    // DivisionDisplayName is announced with the binder flag so that views bound to
                    // it refresh when division mode is switched.
                    _divisionBinder = value;
                    RaisePropertyChangedEvent("DivisionBinder");
                    RaisePropertyChangedEvent("IsDivisionProperties");
                    RaisePropertyChangedEvent("DivisionDisplayName");
                }
            }
        }

        /// <summary>
        /// The fund filter type associated with the fund binder.
        /// </summary>
        public FundFilterType FundFilterType
        {
            get { return _fundFilterType; }
            set
            {
                if (_fundFilterType != value)
                {
                    _fundFilterType = value;
                    RaisePropertyChangedEvent("FundFilterType");
                }
            }
        }

        /// <summary>
        /// Indicates whether this is for fund binder or not.
        /// </summary>
        public bool FundBinder
        {
            // FundBinder affects no derived property, so its setter raises only its own name.
            get
            {
                return _fundBinder;
            }
            set
            {
                if (value != _fundBinder)
                {
                    _fundBinder = value;
                    RaisePropertyChangedEvent("FundBinder");
                }
            }
        }

        /// <summary>
        /// The selected fund name.
        /// </summary>
        public string FundName
        {
            get { return _fundName; }
            set
            {
                if (_fundName != value)
                {
                    _fundName = value;
                    RaisePropertyChangedEvent("FundName");
                }
            }
        }

        /// <summary>
        /// The display name.
        /// </summary>
        public string FundDispName
        {
            get { return _fundDispName; }
            set
            {
                if (_fundDispName != value)
                {
                    _fundDispName = value;
                    RaisePropertyChangedEvent("FundDispName");
                }
            }
        }

        /// <summary>
        /// The fund set name.
        /// </summary>
        public string FundSetName
        {
            get { return _fundSetName; }
            set
            {
                if (_fundSetName != value)
                {
                    _fundSetName = value;
                    RaisePropertyChangedEvent("FundSetName");
                }
            }
        }

        /// <summary>
        /// Fires when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Occurs when the value of a property changes but does not have an associated event.
        /// </summary>
        /// <param name="propertyName">The specified property being changed.</param>
        public void RaisePropertyChangedEvent(string propertyName)
        {
            // Copying the delegate into a local means a subscriber removed between the null check
            // and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the copy of this object.
        /// </summary>
        /// <returns>Copy of this object.</returns>
        public OfficeFormulaSummary Copy()
        {
            // The new instance has no PropertyChanged subscribers yet, so the events raised by
            // these setters reach nobody. Only the members listed are carried over.
            // ConsolidatedBinder, DivisionBinder, FundBinder, Date, FormulaOperator and the format
            // and filter settings keep their default values on the copy.
            return new OfficeFormulaSummary
                       {
                           DataSourceInfo = DataSourceInfo.Copy(DataSourceInfo),
                           Name = Name, ResultType = ResultType,
                           BalanceType = BalanceType,
                           Period = Period,
                           Year = Year,
                           IsAmountType = IsAmountType,
                           IsTextType = IsTextType,
                           IsFormulaType = IsFormulaType,
                           SubsidiaryName = SubsidiaryName,
                           RepresentsMultipleFormulas = RepresentsMultipleFormulas,
                           DivisionDisplayName = DivisionDisplayName,
                           FundFilterType = FundFilterType,
                           FundName = FundName,
                           FundSetName = FundSetName,
                           FundDispName = FundDispName
                       };
        }

        /// <summary>
        /// Indicates whether this formula can be saved or not.
        /// </summary>
        /// <returns>true-able to save or false-unable to save.</returns>
        public bool IsValidFormula()
        {
            // Both checks must pass. A formula with a name but no data source fails at the first
            // check, and the second check is then not evaluated.
            return IsValidSourceNameResult() && IsValidPeriodYearBalType();
        }

        /// <summary>
        /// Verifies whether source, Name and ResultType are valid or not.
        /// </summary>
        /// <returns>true-valid or false-invalid.</returns>
        public bool IsValidSourceNameResult()
        {
            // DataSourceInfo is tested for null before its Description is read. Null and empty
            // strings are treated alike, but a Name of only spaces counts as valid.
            return DataSourceInfo != null && !string.IsNullOrEmpty(DataSourceInfo.Description) &&
                                 !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(ResultType);
        }

        /// <summary>
        /// Verifies whether period, year and Balance Type are valid or not.
        /// </summary>
        /// <returns>true-valid or false-invalid.</returns>
        public bool IsValidPeriodYearBalType()
        {
            // When neither the amount nor the formula flag is set, the result is true whatever the
            // period, year and balance type hold. For example, IsAmountType true with Year empty
            // gives false, and with all three filled it gives true.
            return !UsesPeriodYearBalType || (!string.IsNullOrEmpty(Year) && !string.IsNullOrEmpty(Period) && !string.IsNullOrEmpty(BalanceType));
        }

        /// <summary>
        /// Validates formula name for empty field.
        /// </summary>
        /// <param name="columnName">name of the valiable.</param>
        /// <returns>error message.</returns>
        public string this[string columnName]
        {
            get
            {
                // This is the IDataErrorInfo per-property lookup. A null result means no error,
                // and that is what every column other than Name and Year gets, including
                // ResultType, Period and BalanceType.
                string result = null;
                switch (columnName)
                {
                    case "Name":
                        if (string.IsNullOrEmpty(Name))
                            result = "Name is empty";
                        break;
                    case "Year":
                        if (string.IsNullOrEmpty(Year))
                            result = "Year is empty";
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Always null, so object-level errors are never reported through IDataErrorInfo. Per-field
        /// messages come only from the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }
    }
}

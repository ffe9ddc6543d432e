using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.TrialBalance;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.Office.Services;
using GarneBex.Services.Office;
using GarneBex.Translations;
using GarneBex.OfficeCommon.BusinessObjects;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;
using GarneBex.Translations.Resources;

namespace GarneBex.OfficeCommon.Controls
{
    /// <summary>
    /// Interaction logic for FormulaDetailsControl.xaml
    /// </summary>
    public partial class FormulaDetailsControl : UserControl, INotifyPropertyChanged
    {
        #region Declarations

        /// <summary>
        /// The on ok button.
        /// </summary>
        public event EventHandler OnOkButton;

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The _enable balance fields state.
        /// </summary>
        private bool _enableBalanceFields = true;

        /// <summary>
        /// The _editing multiple formulas.
        /// </summary>
        private bool _editingMultipleFormulas = false;

        /// <summary>
        /// Gets or sets the current formula.
        /// </summary>
        public OfficeFormulaSummary CurrentFormula { get; set; }

        /// <summary>
        /// Gets or sets the data provider.
        /// </summary>
        /// <value> The data provider. </value>
        public OfficeDataProvider DataProvider { get; set; }

        /// <summary>
        /// Gets or sets the initial formula text.
        /// </summary>
        /// <value> The initial formula text. </value>
        public string InitialFormulaText { get; set; }

        /// <summary>
        /// Gets or sets the complete formula text.
        /// </summary>
        /// <value> The complete formula text. </value>
        public string CompleteFormulaText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the cell has multiple formulas.
        /// </summary>
        /// <value> The has multiple formulas. </value>
        public bool HasMultipleFormulas { get; set; }

        /// <summary>
        /// gets the string array of date types strings
        /// </summary>
        private static string[] DateTypes = { @"Beginning Date", @"Completion Date", @"Deletion Date", @"Ending Date", @"Current Period Date", @"Report Release Date", @"Year End Date"};

        /// <summary>
        /// Gets or sets a value indicating whether the formula has a formula or not
        /// </summary>
        /// <value> true or false. </value>
        private bool HasFormula { get; set; }

        /// <summary>
        /// Gets or sets the combined properties.
        /// </summary>
        /// <value> The combined properties. </value>
        public MultiFormulaProperties CombinedProperties { get; set; }

        /// <summary>
        /// gets or sets the SelectedDateFormat
        /// </summary>
        public string SelectedDateFormat { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [editing multiple formulas].
        /// </summary>
        public bool EditingMultipleFormulas
        {
            get { return _editingMultipleFormulas; }
            set
            {
                _editingMultipleFormulas = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("EditingMultipleFormulas"));
            }
        }

        /// <summary>
        /// Gets or sets the is current formula valid.
        /// </summary>
        /// <value> The is current formula valid. </value>
        public bool IsCurrentFormulaValid
        {
            get
            {
                // Amount and text formulas validate themselves. A composite formula also needs at
                // least one part.
                if (!CurrentFormula.IsFormulaType)
                    return CurrentFormula.IsValidFormula();

                return CurrentFormula.IsValidPeriodYearBalType() && _formulaSourceControl.Formulas.Count > 0;
            }

            // The assigned value is ignored. Any assignment raises PropertyChanged so the OK
            // button re-reads the getter, then refreshes filter, division, fund and date
            // enablement for the checked variable type.
            set
            {
                if(PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsCurrentFormulaValid"));

                // Account filters apply only to amount and composite formulas.
                if (_radioFormula.IsChecked.HasValue && _radioAmount.IsChecked.HasValue && (_radioAmount.IsChecked.Value || _radioFormula.IsChecked.Value))
                    EnableAccountFilter(_formulaSourceControl.CanApplyFilter(CurrentFormula));

                if(_radioAmount.IsChecked.HasValue && _radioAmount.IsChecked.Value)
                    EnableDisableDivisonField(_variableSourceControl.CanApplyDivision(CurrentFormula));

                if (_radioAmount.IsChecked.HasValue && _radioAmount.IsChecked.Value)
                    EnableDisableFundField(_variableSourceControl.CanApplyFund(CurrentFormula));

                // The Name check guards IsDateType, which looks the name up among the date and
                // sign-off types.
                if(_radioText.IsChecked.HasValue && _radioText.IsChecked.Value  && CurrentFormula.Name != null)
                    EnablePeriodYearDate(IsDateType());
            }
        }

        /// <summary>
        /// Enables or disables division combobox
        /// </summary>
        /// <param name="enable"></param>
        private void EnableDisableDivisonField(bool enable)
        {
            _variableSourceControl.EnableDisableDivisonField(enable);
        }

        /// <summary>
        /// Enables or disables fund combobox
        /// </summary>
        /// <param name="enable"></param>
        private void EnableDisableFundField(bool enable)
        {
            _variableSourceControl.EnableDisableFundField(enable);
        }

        private void EnableAccountFilter(bool enable)
        {
            switch (enable)
            {
                case true:
                    _comboFilterType.IsEnabled = true;

                    if (CurrentFormula.FilterType != null)
                    {
                        // The combo key is the list position, so the filter type is matched on its
                        // Index. The last match wins; with no match, the selection is left
                        // unchanged.
                        foreach (var filterType in _filtertypes.Where(item => item.Value.Index == CurrentFormula.FilterType.Index))
                        {
                            _comboFilterType.SelectedIndex = filterType.Key;
                        }
                    }
                    else
                    {
                        _comboFilterType.SelectedIndex = 0;
                    }
                    break;

                case false:
                    _comboFilterType.IsEnabled = false;
                    // Disabling resets the filter to the first type and clears the condition text.
                    _comboFilterType.SelectedIndex = 0;

                    _TxtFilterCondition.IsEnabled = false;
                    _TxtFilterCondition.Text = string.Empty;
                    break;
            }
        }

        public bool EnableBalanceFields
        {
            get
            {
                return _enableBalanceFields;
            }
            set
            {
                // PropertyChanged is raised only on a real change.
                if (_enableBalanceFields != value)
                {
                    _enableBalanceFields = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("EnableBalanceFields"));
                }
            }
        }

        #endregion

        #region initial routine

        /// <summary>
        /// name of the values that will be filled with the yearbalance and periodbalance types
        /// </summary>
        private List<BalanceDefinition> _balanceDefinitions = new List<BalanceDefinition>();

        /// <summary>
        /// The engagement sign off types.
        /// </summary>
        private List<string> _engagementSignOffTypes = new List<string>();

        /// <summary>
        /// The _combobox date time selected item.
        /// </summary>
        private const string CombodateDefaultSelectedItem = "mm/dd/yyyy";

        /// <summary>
        /// values that will be filled with the possible periods
        /// </summary>
        private ObservableCollection<string> _periodDataSources = new ObservableCollection<string> { "[CP] Current Period", "[C1] Period 1", "[C2] Period 2", "[C3] Period 3", "[C4] Period 4" };

        /// <summary>
        /// values that will be filled with the possible years
        /// </summary>
        private ObservableCollection<string> _yearDataSources = new ObservableCollection<string> { "[C] Current", "[1P] 1 Prior", "[2P] 2 Prior" };

        /// <summary>
        /// filled with the type of signs
        /// </summary>
        private ObservableCollection<string> _negativeSign = new ObservableCollection<string> { "Leading", "Leading in red", "None", "Parentheses", "Parentheses in red", "Trailing", "Trailing in red" };

        /// <summary>
        /// filled with the type of zeroamounts
        /// </summary>
        private ObservableCollection<string> _zeroAmounts = new ObservableCollection<string> { "Blank", "Dash", "0" };

        /// <summary>
        /// filled with the type of decimal places
        /// </summary>
        private ObservableCollection<string> _decimalPlaces = new ObservableCollection<string> { "0", "1", "2", "3", "4" };

        /// <summary>
        /// filled with the type of signs
        /// </summary>
        private ObservableCollection<string> _sign = new ObservableCollection<string> { "Absolute", "Actual", "Reverse" };

        /// <summary>
        /// The format types.
        /// </summary>
        private ObservableCollection<string> _formatTypes = SecurityService.Instance.GetAfLanguage().Contains("GB") ? new ObservableCollection<string> { "None", "Fixed Amount", "Standard %" } : new ObservableCollection<string> { "None", "Fixed $", "Standard %" };

        /// <summary>
        /// The decimalvalue.
        /// </summary>
        public string Decimalvalue = "0.00";

        /// <summary>
        /// The negativevalue.
        /// </summary>
        private string _negativevalue = string.Empty;

        /// <summary>
        /// The _format value.
        /// </summary>
        private string _formatValue = string.Empty;

        /// <summary>
        /// The _zero value.
        /// </summary>
        private string _zeroValue = "0.00";

        /// <summary>
        /// The _filtertypes.
        /// </summary>
        private readonly List<KeyValuePair<int, FilterFieldComparison>> _filtertypes = new List<KeyValuePair<int, FilterFieldComparison>>
            {
                new KeyValuePair<int, FilterFieldComparison>(0, new FilterFieldComparisonCollection().AccountFilterFields[0]),
                new KeyValuePair<int, FilterFieldComparison>(1, new FilterFieldComparisonCollection().AccountFilterFields[1]),
                new KeyValuePair<int, FilterFieldComparison>(2, new FilterFieldComparisonCollection().AccountFilterFields[2]),
                new KeyValuePair<int, FilterFieldComparison>(3, new FilterFieldComparisonCollection().AccountFilterFields[3]),
                new KeyValuePair<int, FilterFieldComparison>(4, new FilterFieldComparisonCollection().AccountFilterFields[4]),
                new KeyValuePair<int, FilterFieldComparison>(5, new FilterFieldComparisonCollection().AccountFilterFields[5]),
            }; 

        /// <summary>
        /// Initializes a new instance of the <see cref="FormulaDetailsControl"/> class.
        /// </summary>
        public FormulaDetailsControl()
        {
            InitializeComponent();

            // The defaults are an amount of the current period and year, shown as Fixed $ with two
            // decimals, Leading negatives, Actual sign and "0" for zeros.
            CurrentFormula = new OfficeFormulaSummary
                {
                    IsAmountType = true,
                    IsTextType = false,
                    IsFormulaType = false,
                    Period = "[CP] Current Period",
                    Year = "[C] Current",
                    DecimalValue = Decimalvalue,
                    FormatType = "Fixed $",
                    NegativeSign = "Leading",
                    Sign = "Actual",
                    ZeroAmount = "0"
                };

            // These elements bind to members of this control. Setting DataContext on them
            // explicitly keeps them from inheriting CurrentFormula, which becomes the control's
            // DataContext on load.
            _btnOK.DataContext = this;
            _borderMultipleCells.DataContext = this;
            _radioAmount.DataContext = this;
            _radioText.DataContext = this;
            _radioFormula.DataContext = this;

            _engagementSignOffTypes = VariableDefinitionDataProvider.LoadSignoffTypes().Select(signOffType => signOffType.Name).ToList();

            // The date format entries are built while the add-in language's culture is in effect.
            using (new CultureScope(new CultureInfo(SecurityService.Instance.GetAfLanguage())))
            {
                _comboDate.ItemsSource = new ObservableCollection<string>
                    {
                        FormatDate.MONTH_LOWER_DAY_YEAR, FormatDate.MONTH_UPPER_DAY_YEAR,
                        FormatDate.MONTH_LOWER_DAY, FormatDate.MONTH_UPPER_DAY, FormatDate.MONTH_LOWER,
                        FormatDate.MONTH_UPPER, FormatDate.MONTH_LOWER_TRUNCATED_DAY_YEAR,
                        FormatDate.MONTH_UPPER_TRUNCATED_DAY_YEAR,
                        FormatDate.MONTH_LOWER_TRUNCATED_DAY, FormatDate.MONTH_UPPER_TRUNCATED_DAY,
                        FormatDate.MONTH_LOWER_TRUNCATED, FormatDate.MONTH_UPPER_TRUNCATED,
                        FormatDate.MONTH_DAY_YEAR_SEPARATOR, FormatDate.MONTH_DAY_YEAR_TRUNCATED_SEPARATOR,
                        FormatDate.MONTH_DAY_SEPARATOR, FormatDate.YEAR
                    };
            }

            _comboFilterType.ItemsSource = _filtertypes;
        }

        /// <summary>
        /// Sets the current formula and, unless it is a text formula, its format info.
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="rangeNumberformat"></param>
        /// <param name="fontColor"></param>
        public void TrySetCurrentFormula(string formula, string rangeNumberformat = null, string fontColor = null)
        {
            // SetCurrentFormula sets HasFormula for single formulas. It is cleared here, so a
            // later date-type check resets period and year to their first entries. Text formulas
            // carry no number format to parse.
            SetCurrentFormula(formula);

            HasFormula = false;

            if(!formula.Contains("=AfText("))
                SetFormatInfo(formula, rangeNumberformat, fontColor);
        }

        /// <summary>
        /// Refreshes the UI controls and updates the combo choices with engagement yearPeriodData
        /// </summary>
        public void RefreshUiControls()
        {
            // The lists are rebuilt from the binder, so the combos must be pointed at the new
            // collections.
            BuildYearPeriodComboChoices();

            _variableSourceControl.SetCurrentFormula(CurrentFormula);

            _comboYear.ItemsSource = _yearDataSources;
            _comboPeriod.ItemsSource = _periodDataSources; 

            if (_comboYear.IsEnabled)
            {
                // FirstOrDefault on an index yields 0 when nothing matches, so an unmatched year
                // or period falls back to the first entry.
                _comboYear.SelectedIndex = _yearDataSources.Select((p, i) => new { Item = p, Index = i}).Where(p => p.Item.Contains(CurrentFormula.Year)).Select(p => p.Index).FirstOrDefault();
                _comboPeriod.SelectedIndex = _periodDataSources.Select((p, i) => new { Item = p, Index = i }).Where(p => p.Item.Contains(CurrentFormula.Period)).Select(p => p.Index).FirstOrDefault();
            }
        }
        #endregion

        #region data routine

        /// <summary>
        /// called when user control is loaded
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // DataProvider must be set before the control loads.
            _balanceDefinitions = DataProvider.GetBalanceDefinitions();
            _variableSourceControl.DataProvider = DataProvider;

            if (DataProvider.TargetBinderInfo != null)
            {
                _formulaSourceControl.EngagementStructure = DataProvider.TargetBinderInfo.EngagementStructure;
            }
            // Loaded can fire more than once, so the handlers are removed before they are added.
            _formulaSourceControl.OnAddVariable -= FormulaSourceControlOnAddVariable;
            _formulaSourceControl.OnAddVariable += FormulaSourceControlOnAddVariable;

            _formulaSourceControl.OnEditVariable -= FormulaSourceControl_OnEditVariable;
            _formulaSourceControl.OnEditVariable += FormulaSourceControl_OnEditVariable;

            _labelFormatType.Text = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "Amount/Percent" : "Dollar/Percent";

            _variableSourceControl.RetrieveGroupings();
            PopulatePeriodInfo();
            PopulateFormatInfo();

            // Loaded can fire more than once, so the handler is removed before it is added to
            // avoid double subscription.
            CurrentFormula.PropertyChanged -= CurrentFormulaPropertyChanged;
            DataContext = CurrentFormula;
            CurrentFormula.PropertyChanged += CurrentFormulaPropertyChanged;

            if(!string.IsNullOrEmpty(InitialFormulaText))
            {
                SetCurrentFormula(InitialFormulaText); 
                SetFormatInfo(InitialFormulaText);
            }
            else
            {
                // A new, empty formula starts as an amount.
                if (CurrentFormula.DataSourceInfo == null)
                    _radioAmount.IsChecked = true;
            }
            _formulaSourceControl.ProcessingMultipleCells = EditingMultipleFormulas;
            _variableSourceControl.CombinedProperties = CombinedProperties;
        }

        /// <summary>
        /// called when user adds a formula variable
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void FormulaSourceControlOnAddVariable(object sender, EventArgs e)
        {
            // The part dialog is shortened by structure. For example, a height of 500 becomes 450
            // for consolidated, 400 for multidivisional and 350 otherwise. Ceiling rounds the cut
            // up, so 455 loses 137 and becomes 318.
            var dialog = new FormulaPartDetailsDialog(DataProvider)
            {
                StartPosition = System.Windows.Forms.FormStartPosition.CenterParent, 
                CurrentFormula = CurrentFormula,
                TopMost = true
            };
            var structure = EngagementStructureType.None;
            if(DataProvider != null && DataProvider.TargetBinderInfo != null)
                structure = DataProvider.TargetBinderInfo.EngagementStructure;
            if(structure == EngagementStructureType.Consolidated)
                dialog.Height = dialog.Height - Convert.ToInt32(Math.Ceiling(0.1*dialog.Height));
            else if (structure == EngagementStructureType.Divisional)
                dialog.Height = dialog.Height - Convert.ToInt32(Math.Ceiling(0.2 * dialog.Height));
            else
                dialog.Height = dialog.Height - Convert.ToInt32(Math.Ceiling(0.3 * dialog.Height));

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _formulaSourceControl.AddFormula(dialog.CurrentFormula, CurrentFormula);
                this.CompleteFormulaText = _formulaSourceControl.GetCompleteFormulaText();
                // This assignment re-evaluates validity and enablement now that a part exists.
                IsCurrentFormulaValid = true;
            }
        }

        /// <summary>
        /// called when user clicks ok
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            // The date is stored before the formula text is built because GetCompleteFormulaText
            // takes CurrentFormula.Date. Format info is reset for text, and it is appended only
            // while the sign combo is enabled.
            _btnOK.Focusable = false;
            HasMultipleFormulas = false;

            if (_radioText.IsChecked != null && (bool)_radioText.IsChecked && _comboDate.SelectedItem != null)
            {
                SelectedDateFormat = _comboDate.SelectedItem.ToString();
                CurrentFormula.Date = IsDateType() ? _comboDate.SelectedItem.ToString() : null;
            }

            // Composite text is used only when the formula type is checked and at least one part
            // exists. Otherwise the single variable's text is used.
            if (_formulaSourceControl.Formulas.Count > 0 && CurrentFormula.IsFormulaType)
            {
                this.CompleteFormulaText = _formulaSourceControl.GetCompleteFormulaText();
                HasMultipleFormulas = true;
            }
            else
            {
                this.CompleteFormulaText = _variableSourceControl.GetCompleteFormulaText(CurrentFormula.Date);
            }


            if (_radioText.IsChecked != null && (bool)_radioText.IsChecked)
            {
                SelectDefaultFormatInfo(false);
            }

            if (_comboSign.IsEnabled)
            {
                AppendsFormatInfoToCurrentFormula();
            }

            if (OnOkButton != null)
                OnOkButton(this, EventArgs.Empty);
        }

        /// <summary>
        /// Appends the formatinfo to the complete formula text.
        /// </summary>
        private void AppendsFormatInfoToCurrentFormula()
        {
            // These defaults stay in place when the format type or negative sign matches no branch
            // below. They are built before UpdateDecimalValue, so they use the decimal pattern
            // left by the previous call, which is initially "0.00".
            _negativevalue = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "-#," + Decimalvalue + ";" : "-$#," + Decimalvalue + ";";
            _formatValue = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "#," + Decimalvalue + ";" : "$#," + Decimalvalue + ";";
            // With no format type selected, the format is built as "Fixed $".
            var formatType = _comboFormatType.SelectedValue != null ? _comboFormatType.SelectedValue.ToString() : "Fixed $";
            // "Fixed Amount" is the en-GB name the combo shows for "Fixed $".
            if (formatType == "Fixed Amount")
                formatType = "Fixed $";
            // Order matters here. The "0" zero option copies Decimalvalue, so decimals must be set
            // before the zero value. UpdateValuesBasedOnFormatType then appends the currency or
            // percent suffix to that zero value.
            UpdateDecimalValue();
            UpdateZeroValue();
            UpdateValuesBasedOnFormatType(formatType);
            if (_comboSign.SelectedValue != null)
            {
                var selectedSignType = _comboSign.SelectedValue.ToString();
                CurrentFormula.SelectedSignType = selectedSignType;
                CurrentFormula.NegativeSign = _negativevalue;
            }
        }

        /// <summary>
        /// Updates values based on FormatType.
        /// </summary>
        /// <param name="formatType">the format type, can be None, Fixed $ and Standard % </param>
        private void UpdateValuesBasedOnFormatType(string formatType)
        {
            if (formatType.Equals("Fixed $"))
            {
                if (SecurityService.Instance.GetAfLanguage().Contains("GB"))
                {
                    // Reverse puts a literal '-' in front of the positive section. For example,
                    // with Decimalvalue "0.00", Reverse without GB gives "'-'$#,0.00;" and Actual
                    // gives "$#,0.00;".
                    _formatValue = _comboSign.SelectedValue != null && _comboSign.SelectedValue.Equals("Reverse") ? "'-'#," + Decimalvalue + ";" : "#," + Decimalvalue + ";";
                    _zeroValue += ";";
                }
                else
                {
                    _formatValue = _comboSign.SelectedValue != null && _comboSign.SelectedValue.Equals("Reverse") ? "'-'$#," + Decimalvalue + ";" : "$#," + Decimalvalue + ";";
                    // The zero section gets the currency prefix here and the section separator.
                    // For example, Dash becomes "$'-';" and the "0" option with two decimals
                    // becomes "$0.00;".
                    _zeroValue = "$" + _zeroValue + ";";
                }
            }

            else if (formatType.Equals("Standard %"))
            {
                _formatValue = _comboSign.SelectedValue != null && _comboSign.SelectedValue.Equals("Reverse") ? "'-'#," + Decimalvalue + "%;" : "#," + Decimalvalue + "%;";
                _zeroValue += "%;";
            }
            else if (formatType.Equals("None"))
            {
                _formatValue = _comboSign.SelectedValue != null && _comboSign.SelectedValue.Equals("Reverse") ? "'-'#," + Decimalvalue + ";" : "#," + Decimalvalue + ";";
                _zeroValue += ";";
            }
            // The negative section is built last because it depends on the format type and the
            // sign. Each of the three CurrentFormula fields holds one section ending in ';'. For
            // example, Actual, Fixed $, 2 decimals, Parentheses and Dash give "$#,0.00;",
            // "($#,0.00);" and "$'-';".
            UpdateNegativeFormatValue(formatType);
            CurrentFormula.FormatType = _formatValue;
            CurrentFormula.ZeroAmount = _zeroValue;
            CurrentFormula.NegativeSign = _negativevalue;
        }

        /// <summary>
        /// Updates the decimal format based on Text Control "decimalPlaces".
        /// </summary>
        private void UpdateDecimalValue()
        {
            if (_comboDecimalPlaces.SelectedValue != null)
            {
                var decimalPlaces = _comboDecimalPlaces.SelectedValue.ToString();
                switch (decimalPlaces)
                {
                    case "0":
                        Decimalvalue = "0";
                        break;
                    case "1":
                        Decimalvalue = "0.0";
                        break;
                    case "2":
                        Decimalvalue = "0.00";
                        break;
                    case "3":
                        Decimalvalue = "0.000";
                        break;
                    case "4":
                        Decimalvalue = "0.0000";
                        break;
                }
            }
        }

        /// <summary>
        /// Updates the zero amount value based on Combo Control "zeroAmounts"
        /// </summary>
        private void UpdateZeroValue()
        {
            if (_comboZeroAmounts.SelectedValue != null)
            {
                var zeroVal = _comboZeroAmounts.SelectedValue.ToString();
                switch (zeroVal)
                {
                    case "Blank":
                        _zeroValue = " ";
                        break;
                    case "Dash":
                        _zeroValue = "'-'";
                        break;
                    case "0":
                        _zeroValue = Decimalvalue;
                        break;
                }
            }
        }

        /// <summary>
        /// Updates the negative values based on combo controls "comboNegSign" and "comboSign"
        /// </summary>
        /// <param name="formatType">the format type, can be None, Fixed $ and Standard %</param>
        private void UpdateNegativeFormatValue(string formatType)
        {
            // The red flag is cleared on every build; only the "in red" choices set it again.
            CurrentFormula.IsFormatRedColorEnabled = false;
            
            //For Absolute and Reverse
            if ((_comboSign.SelectedValue != null && _comboSign.SelectedValue.Equals("Absolute")) || (_comboSign.SelectedValue != null && _comboSign.SelectedValue.Equals("Reverse")))
            {
                SetAbsoluteAndReverseNegativeValue(formatType);
            }
            else
            {
                if(_comboNegSign.SelectedValue != null)
                {
                    var negativeVal = _comboNegSign.SelectedValue.ToString();
                    switch (negativeVal)
                    {
                        case "Leading":
                            SetLeadingNegativeValue(formatType);
                            break;
                        case "Leading in red":
                            CurrentFormula.IsFormatRedColorEnabled = true;
                            SetLeadingNegativeValue(formatType);
                            break;
                        case "None":
                            SetNoneNegativeValue(formatType);
                            break;
                        case "Parentheses":
                            SetParentheseNegativeValue(formatType);
                            break;
                        case "Parentheses in red":
                            CurrentFormula.IsFormatRedColorEnabled = true;
                            SetParentheseNegativeValue(formatType);
                            break;
                        case "Trailing":
                            SetTrailingNegativeValue(formatType);
                            break;
                        case "Trailing in red":
                            SetTrailingNegativeValue(formatType); 
                            CurrentFormula.IsFormatRedColorEnabled = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// sets the value for the absolute and reverse signs
        /// </summary>
        /// <param name="formatType">the format type, can be None, Fixed $ and Standard %</param>
        private void SetAbsoluteAndReverseNegativeValue(string formatType)
        {
            if (formatType.Equals("Fixed $"))
                _negativevalue = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "#," + Decimalvalue + ";" : "$#," + Decimalvalue + ";";

            else if (formatType.Equals("Standard %"))
                _negativevalue = "#," + Decimalvalue + "%;";

            else if (formatType.Equals("None"))
                _negativevalue = "#," + Decimalvalue + ";";
        }

        /// <summary>
        /// sets the value for the Leading and Leading in red signs
        /// </summary>
        /// <param name="formatType">the format type, can be None, Fixed $ and Standard %</param>
        private void SetLeadingNegativeValue(string formatType)
        {
            if (formatType.Equals("Fixed $"))
                _negativevalue = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "-#," + Decimalvalue + ";" : "-$#," + Decimalvalue + ";";

            else if (formatType.Equals("Standard %"))
                _negativevalue = "-#," + Decimalvalue + "%;";

            else if (formatType.Equals("None"))
                _negativevalue = "-#," + Decimalvalue + ";";
        }

        /// <summary>
        /// sets the value for the None sign
        /// </summary>
        /// <param name="formatType">the format type, can be None, Fixed $ and Standard %</param>
        private void SetNoneNegativeValue(string formatType)
        {
            if (formatType.Equals("Fixed $"))
                _negativevalue = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "#," + Decimalvalue + ";" : "$#," + Decimalvalue + ";";

            else if (formatType.Equals("Standard %"))
                _negativevalue = "#," + Decimalvalue + "%;";

            else if (formatType.Equals("None"))
                _negativevalue = "#," + Decimalvalue + ";";
        }

        /// <summary>
        /// sets the value for the Parentheses and Parentheses in red signs
        /// </summary>
        /// <param name="formatType">the format type, can be None, Fixed $ and Standard %</param>
        private void SetParentheseNegativeValue(string formatType)
        {
            if (formatType.Equals("Fixed $"))
                _negativevalue = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "(#," + Decimalvalue + ");" : "($#," + Decimalvalue + ");";

            else if (formatType.Equals("Standard %"))
                _negativevalue = "(#," + Decimalvalue + "%);";

            else if (formatType.Equals("None"))
                _negativevalue = "(#," + Decimalvalue + ");";
        }

        /// <summary>
        /// sets the value for the Trailing and Trailing in red signs
        /// </summary>
        /// <param name="formatType">the format type, can be None, Fixed $ and Standard %</param>
        private void SetTrailingNegativeValue(string formatType)
        {
            if (formatType.Equals("Fixed $"))
                _negativevalue = SecurityService.Instance.GetAfLanguage().Contains("GB") ? "#," + Decimalvalue + "-;" : "$#," + Decimalvalue + "-;";

            else if (formatType.Equals("Standard %"))
                _negativevalue = "#," + Decimalvalue + "%-;";

            else if (formatType.Equals("None"))
                _negativevalue = "#," + Decimalvalue + "-;";
        }

        /// <summary>
        /// when formula property changes
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        void CurrentFormulaPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to the formula re-evaluates the OK button and the field enablement.
            IsCurrentFormulaValid = false;
        }

        /// <summary>
        /// when user switches to amount
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void RadioAmountChecked(object sender, RoutedEventArgs e)
        {
            SwitchVariableTypes(true);
        }

        /// <summary>
        /// when user switches to text
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void RadioTextChecked(object sender, RoutedEventArgs e)
        {
            SwitchVariableTypes(false);
        }

        /// <summary>
        /// when user switches to formula
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void RadioFormulaChecked(object sender, RoutedEventArgs e)
        {
            // The text state must be read before the type flags are overwritten.
            var previousVariableTypeIsText = false;
            if(CurrentFormula.IsTextType)
            {
                previousVariableTypeIsText = true;
            }

            CurrentFormula.IsAmountType = false;
            CurrentFormula.IsTextType = false;
            CurrentFormula.IsFormulaType = true;
            _formulaSourceControl.CurrentFormula = CurrentFormula;
            ToggleVisibilityOfFormulaControl();

            // Switching from text cleared the balance choices, so they are restored here, as they
            // are when no balance type is set.
            if(CurrentFormula.BalanceType == null || previousVariableTypeIsText)
                SelectDefaultBalanceInfo(true);

            SelectDefaultFormatInfo(true);
            SetAccountFilterVisibility(true);
            _comboDate.Visibility = _radioText.IsChecked.HasValue && _radioText.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            _labelDate.Visibility = _radioText.IsChecked.HasValue && _radioText.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            _comboPeriod.IsEnabled = _radioText.IsChecked.HasValue && !_radioText.IsChecked.Value;
            _comboYear.IsEnabled = _radioText.IsChecked.HasValue && !_radioText.IsChecked.Value;
            _comboDate.IsEnabled = _radioText.IsChecked.HasValue && !_radioText.IsChecked.Value;
        }

        /// <summary>
        /// selects the balance definitions of the formula
        /// </summary>
        /// <param name="isAmountType">if var type is amount then yearbaltype and periodbaltype will be set to the current, else -1</param>
        private void SelectDefaultBalanceInfo(bool isAmountType)
        {
            _comboYear.SelectedIndex = isAmountType ? 0 : -1;
            _comboPeriod.SelectedIndex = isAmountType ? 0 : -1;

            if (isAmountType)
            {
                // An empty balance type defaults by binder kind. TargetBinderInfo must be non-null
                // on this path.
                if (string.IsNullOrEmpty(CurrentFormula.BalanceType))
                    CurrentFormula.BalanceType = DataProvider.TargetBinderInfo.ConsolidatedBinder ? "Total" : "Unadjusted";
            }
            else
            {
                _comboBalanceType.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// selects the format value of the formula
        /// </summary>
        /// <param name="isAmountType">if var type is amount then values will be set to default, else null</param>
        private void SelectDefaultFormatInfo(bool isAmountType)
        {
            // Setting the sign to Actual also sets the negative sign to Leading through
            // _comboSign_SelectionChanged. The text branch then clears every format combo.
            _comboSign.SelectedValue = "Actual";
            CurrentFormula.Sign = "Actual";
            _comboNegSign.IsEnabled = !CurrentFormula.IsTextType;
            if (!isAmountType)
            {
                _comboSign.SelectedIndex = -1;
                _comboFormatType.SelectedIndex = -1;
                _comboDecimalPlaces.SelectedValue = null;
                _comboNegSign.SelectedValue = null;
                _comboZeroAmounts.SelectedValue = null;
            }
            else
            {
                // The amount defaults are Fixed, 2 decimals, Leading and a zero shown as "0".
                _comboFormatType.SelectedValue = _formatTypes[1];
                _comboDecimalPlaces.SelectedValue = _decimalPlaces[2];
                _comboNegSign.SelectedValue = _negativeSign[0];
                _comboZeroAmounts.SelectedValue = _zeroAmounts[2];
            }
        }

        /// <summary>
        /// sets the variable sources based on type
        /// </summary>
        /// <param name="isAmountType">if var type is amount then true, else text</param>
        private void SwitchVariableTypes(bool isAmountType)
        {
            // The type flags are set first because ToggleVisibilityOfFormulaControl and the
            // variable source read them. Composite parts are dropped when switching to amount or
            // text.
            CurrentFormula.IsAmountType = isAmountType;
            CurrentFormula.IsTextType = !isAmountType;
            CurrentFormula.IsFormulaType = false;
            CurrentFormula.IsFormatRedColorEnabled = isAmountType;

            ToggleVisibilityOfFormulaControl();

            _formulaSourceControl.Formulas.Clear();
            _variableSourceControl.ClearComboItemsSources();
            _variableSourceControl.PopulateSources(!isAmountType);
            _variableSourceControl.SetCurrentFormula(CurrentFormula);
            SelectDefaultBalanceInfo(isAmountType);
            SetDefaultPeriodYearDate();
            SetAccountFilterVisibility(isAmountType);
            SelectDefaultFormatInfo(isAmountType);

            // A cleared HasFormula lets EnablePeriodYearDate reset period and year for this new
            // variable.
            HasFormula = false;
        }

         /// <summary>
        /// shows or hides the account filter rows
        /// </summary>
        /// <param name="enable">if true will show the filter field</param>
        private void SetAccountFilterVisibility(bool enable)
        {
            // Rows 8 to 10 hold the filter panel (Row 8, RowSpan 3 in the XAML). A height of 0
            // hides it, so these indices must follow the grid layout.
            var val = enable ? 30 : 0;
            FormulaDetailsGrid.RowDefinitions[8].Height = new GridLength(val);
            FormulaDetailsGrid.RowDefinitions[9].Height = new GridLength(val);
            FormulaDetailsGrid.RowDefinitions[10].Height = new GridLength(val);
        }

        /// <summary>
        /// sets the default period and year to current
        /// </summary>
        private void SetDefaultPeriodYearDate()
        {
            // The date format shows only for text variables, and period and year are disabled for
            // text. EnablePeriodYearDate re-enables them for date variables.
            _comboDate.Visibility = _radioText.IsChecked.HasValue && _radioText.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            _labelDate.Visibility = _radioText.IsChecked.HasValue && _radioText.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;

            _comboPeriod.IsEnabled = _radioText.IsChecked.HasValue && !_radioText.IsChecked.Value;
            _comboYear.IsEnabled = _radioText.IsChecked.HasValue && !_radioText.IsChecked.Value;
            _comboDate.IsEnabled = _radioText.IsChecked.HasValue && !_radioText.IsChecked.Value;
            _comboDate.SelectedItem = CombodateDefaultSelectedItem;
        }

        /// <summary>
        /// populates the data sources safe for revisit
        /// </summary>
        private void PopulatePeriodInfo()
        {
            BuildYearPeriodComboChoices();

            _variableSourceControl.SetCurrentFormula(CurrentFormula);

            // The items sources are assigned only on the first call. Later calls only reset the
            // selected indices.
            if (_comboYear.ItemsSource == null)
            {
                _comboYear.ItemsSource = _yearDataSources;
                _comboPeriod.ItemsSource = _periodDataSources;

                // The list is a copy, so removing GB tax entries leaves _balanceDefinitions
                // intact. The loop iterates over a second copy so it can remove from the first.
                var balanceDefinitions = SelectBalanceDefinitions().ToList();

                if (SecurityService.Instance.GetAfLanguage().Contains("GB"))
                {
                    foreach (var balanceDefinition in balanceDefinitions.ToList())
                    {
                        if (balanceDefinition.Description.Contains("Tax"))
                        {
                            balanceDefinitions.Remove(balanceDefinition);
                        }
                    }
                }

                _comboBalanceType.ItemsSource = balanceDefinitions;
            }

            // Formulas that use period, year and balance type start on the first entries; others
            // start with no selection.
            _comboYear.SelectedIndex = CurrentFormula.UsesPeriodYearBalType ? 0 : -1;
            _comboPeriod.SelectedIndex = CurrentFormula.UsesPeriodYearBalType ? 0 : -1;
            _comboBalanceType.SelectedIndex = CurrentFormula.UsesPeriodYearBalType ? 0 : -1;

        }

        /// <summary>
        /// populates the data sources safe for revisit
        /// </summary>
        private void PopulateFormatInfo()
        {
            _comboFormatType.ItemsSource = _formatTypes;
            _comboNegSign.ItemsSource = _negativeSign;
            _comboZeroAmounts.ItemsSource = _zeroAmounts;
            _comboDecimalPlaces.ItemsSource = _decimalPlaces;
            _comboSign.ItemsSource = _sign;
        }

        /// <summary>
        /// Builds the year and period data from engagementBinder
        /// </summary>
        private void BuildYearPeriodComboChoices()
        {
            // Without a binder, the previous lists stay: initially four periods and two prior
            // years.
            if (DataProvider.TargetBinderInfo == null)
                return;

            var yearPeriod = VariableDefinitionDataProvider.GetYearPeriodData(DataProvider.TargetBinderInfo.EngagementBinderId);

            // The bracket codes are what the parsers match. For example, 12 periods and 3 years of
            // history give "[CP] Current Period", "[C1] Period 1" … "[C12] Period 12" and "[C]
            // Current", "[1P] 1 Prior" … "[3P] 3 Prior".
            _periodDataSources = new ObservableCollection<string> { "[CP] Current Period" };

            for (var i = 1; i <= yearPeriod.NumPeriodsPerYear; i++)
            {
                _periodDataSources.Add(string.Format("[C{0}] Period {0}", i));
            }

            _yearDataSources = new ObservableCollection<string> { "[C] Current" };

            for (var i = 1; i <= yearPeriod.NumYearsOfHistory; i++)
            {
                _yearDataSources.Add(string.Format("[{0}P] {0} Prior", i));
            }
        }

        /// <summary>
        /// Populates the source name combo.
        /// </summary>
        private void PopulateSourceNameCombo()
        {
            _variableSourceControl.SetCurrentFormula(CurrentFormula);
            _variableSourceControl.CombinedProperties = CombinedProperties;
        }

        /// <summary>
        /// sets the current formula for the user control
        /// </summary>
        /// <param name="cellFormulaText"> The cell formula text. </param>
        private void SetCurrentFormula(string cellFormulaText)
        {
            // The namespace prefix is removed so the parsers see bare function names such as
            // AfAmount.
            cellFormulaText = cellFormulaText.Replace("GarneBex.ExcelAutomation.ExcelFns.", "");

            if (ExcelFormulaBuilder.IsCompositeFormula(cellFormulaText))
                SetCurrentCompositeFormula(cellFormulaText);
            else
                SetCurrentSingleFormula(cellFormulaText);

            ToggleVisibilityOfFormulaControl();

            CompleteFormulaText = cellFormulaText;
            IsCurrentFormulaValid = true;
        }

        /// <summary>
        /// Sets the format info for the user control
        /// </summary>
        /// <param name="cellFormulaText"> The cell formula text. </param>
        public void SetFormatInfo(string cellFormulaText, string rangeNumberformat = null, string fontColor = null)
        {
            var currentFormula = cellFormulaText;

            //AfAmount(VT_1299_Value, 2016); =ABS(AfAmount("VT_1299_Value", 2016)) = "Absolute" or =-(AfAmount("VT_1299_Value", 2016)) = "Reverse"
            if (cellFormulaText.ToLower().Contains("=abs(") || cellFormulaText.ToLower().Contains("=-(afamount"))
            {
                _comboSign.SelectedIndex = cellFormulaText.ToLower().Contains("=abs(") ? 0 : 2;
                CurrentFormula.Sign = _comboSign.SelectedValue.ToString();
                return;
            }

            //AfAmount(VT_1299_Value, 2016) #,#0.00 = New Format which should be Value - combobox index 1
            if (rangeNumberformat != null && rangeNumberformat.Contains("#,##0.00"))
            {
                _comboSign.SelectedIndex = 1;
                return;
            }

            //AfAmount(VT_1299_Value, 2016) \#,#0.00;(\#,#0.00 ) Old Format
            if (rangeNumberformat == null)
            {
                // The format starts three characters past the "\#" marker and loses the last two
                // characters of the text. The rest is split on ';' into positive, negative and
                // zero sections, in that order.
                var decimalvalue1 = currentFormula.Substring(currentFormula.IndexOf("\\#") + 3);
                var decimalvalue = decimalvalue1.Substring(0, decimalvalue1.Length - 2);
                var formatValues = decimalvalue.Split(';');

                if (formatValues.Length > 0)
                    SetPositiveValues(formatValues[0]);

                if (formatValues.Length > 1)
                    SetNegativeValues(formatValues[1], fontColor);

                if (formatValues.Length > 2)
                    SetZeroAmountValue(formatValues[2]);

                // The assignment inside the condition enables the negative-sign combo only for
                // Actual and disables it for Absolute and Reverse. Actual keeps the parsed
                // negative style; Absolute, Reverse or no sign clears it to -1. When no sign is
                // selected, the enabled state is not touched.
                _comboNegSign.SelectedIndex = _comboSign.SelectedValue != null && (_comboNegSign.IsEnabled =!_comboSign.SelectedValue.Equals(_sign[2]) && !_comboSign.SelectedValue.Equals(_sign[0])) ? _comboNegSign.SelectedIndex : -1;

            }
        }

        /// <summary>
        /// Sets the Excel Format Sign format from Add IN.
        /// </summary>
        /// <param name="condition1">whether condition 1 satisfies or not</param>
        /// <param name="condition2">whether condition 2 satisfies or not</param>
        private int SetExcelAddInSignFormatValue(bool condition1, bool condition2)
        {
            var value = 0;
            // Returns 2 when both conditions hold, 1 when neither holds, and 0 when exactly one
            // holds.
            value = (condition1 && condition2 ? 2 : 0) + (condition2 && !condition1 ? 0 : 0) + (condition1 || condition2 ? 0 : 1);

            return value;
        }

        /// <summary>
        /// Sets the negative values based on the string that the negative part of formula has.
        /// </summary>
        /// <param name="negativeFormatValue">value for the negative part of the formula</param>
        /// <param name="fontcolor">contains the value red if the negative sign value is red</param>
        private void SetNegativeValues(string negativeFormatValue, string fontcolor = null)
        {
            // A section with no '-', '(' or space came from Absolute or Reverse, which write no
            // negative marker. Reverse was already picked from the positive section, so only an
            // Actual or empty sign becomes Absolute (index 0).
            if (negativeFormatValue.Contains('-') || negativeFormatValue.Contains('(') || negativeFormatValue.Contains(' '))  // if contains - or ( or blank
            {
                // $ and % are removed so "-$#,0.00" and "-#,0.00%" both reduce to a form that
                // matches "-#,0".
                negativeFormatValue = negativeFormatValue.Replace("$", "");
                negativeFormatValue = negativeFormatValue.Replace("%", "");

                _comboNegSign.SelectedValue = _negativeSign[GetNegativeFormatIndexValue(
                    negativeFormatValue.Contains("-#,0"),
                    negativeFormatValue.Contains("("),
                    negativeFormatValue.Contains("0-"),
                    negativeFormatValue.Contains(" "),
                    fontcolor != null && fontcolor.Equals("wdColorRed"))];
            }
            else
            {
                if (_comboSign.SelectedValue == null || _comboSign.SelectedValue.Equals(_sign[1]))
                    _comboSign.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Gets the index for the negative format info based on the arguments values
        /// </summary>
        /// <param name="condition1">if value is -#,0</param>
        /// <param name="condition2">if value is (</param>
        /// <param name="condition3">if value is 0-</param>
        /// <param name="condition4">if value is blank (else criteria)</param>
        /// <param name="condition5">true if value is Bold and Red</param>
        /// <returns></returns>
        private int GetNegativeFormatIndexValue(bool condition1, bool condition2, bool condition3, bool condition4, bool condition5)
        {
            // The result indexes _negativeSign: 0 Leading, 1 Leading in red, 2 None, 3
            // Parentheses, 4 Parentheses in red, 5 Trailing, 6 Trailing in red. Only one of
            // conditions 1 to 4 is expected to hold, and condition5 moves a style to its "in red"
            // neighbour. For example, "(#,0.00)" with a red font gives 4, and a section with a '-'
            // that matches no pattern gives 0.
            return (condition1 && !condition5 ? 0 : 0) + (condition1 && condition5 ? 1 : 0) + (condition2 && !condition5 ? 3 : 0) + (condition2 && condition5 ? 4 : 0) +
                   (condition3 && !condition5 ? 5 : 0) + (condition3 && condition5 ? 6 : 0) + (condition4 ? 2 : 0);
        }

        /// <summary>
        /// sets the positive values based on the string that the positive part of formula has.
        /// </summary>
        /// <param name="positiveFormatValue">value for the positive part of the formula</param>
        private void SetPositiveValues(string positiveFormatValue)
        {
            // A literal '-' in the positive section means Reverse (index 2); anything else means
            // Actual (index 1).
            _comboSign.SelectedIndex = positiveFormatValue.Contains("'-'") ? 2 : 1;
            _comboFormatType.SelectedValue = _formatTypes[
                GetFormatTypeIndexValue(
                    positiveFormatValue.Contains('$'),
                    positiveFormatValue.Contains('%'))];

            // The sign, currency, grouping and percent markers are stripped to leave the decimal
            // pattern. For example, "'-'$#,0.000" becomes "0.000" and selects "3"; a pattern
            // matching none of the five selects "0".
            var formatvalue = positiveFormatValue.Replace("'-'", "").Replace("$", "").Replace("#,", "").Replace("%", "");
            _comboDecimalPlaces.SelectedValue = GetDecimalFormatValue(
                formatvalue.Equals("0.0000"),
                formatvalue.Equals("0.000"),
                formatvalue.Equals("0.00"),
                formatvalue.Equals("0.0"),
                formatvalue.Equals("0"));
        }

        /// <summary>
        /// Gets the Format Type index.
        /// </summary>
        /// <param name="condition1">true if $ is there in the variable</param>
        /// <param name="condition2">true if % is there in the variable</param>
        /// <returns>index for format type</returns>
        private int GetFormatTypeIndexValue(bool condition1, bool condition2)
        {
            // Index into _formatTypes: $ gives 1 (Fixed), % gives 2 (Standard %), neither gives 0
            // (None).
            return (condition1 ? 1 : 0) + (condition2 ? 2 : 0) + (!condition1 && !condition2 ? 0 : 0); //0-None, 1-Fixed $, 2-Standard %  
        }

        /// <summary>
        /// sets the positive values based on the string that the zeroamount part of formula has.
        /// </summary>
        /// <param name="zeroAmountFormatValue">value for the positive part of the formula</param>
        private void SetZeroAmountValue(string zeroAmountFormatValue)
        {
            _comboZeroAmounts.SelectedValue = _zeroAmounts[GetZeroAmountIndexValue(
                    zeroAmountFormatValue.Contains(" "),
                    zeroAmountFormatValue.Contains('-'),
                    zeroAmountFormatValue.Contains("0"))];
        }

        /// <summary>
        /// Gets the sign index for the zero amounts.
        /// </summary>
        /// <param name="condition1">true if the "blank" or space is present</param>
        /// <param name="condition2">true if the "dash" or "-" is present</param>
        /// <param name="condition3">true if the "0" is present</param>
        /// <returns>the index to be selected for zero amounts</returns>
        private int GetZeroAmountIndexValue(bool condition1, bool condition2, bool condition3)
        {
            // Index into _zeroAmounts: a space gives Blank (0), '-' gives Dash (1), and a "0"
            // gives "0" (2). For example, "$0.00" gives 2 and "'-'" gives 1.
            return (condition1 ? 0 : 0) + (condition2 ? 1 : 0) + (condition3 ? 2 : 0);
        }

        /// <summary>
        /// Gets the decimal format value based on the conditions set.
        /// </summary>
        /// <param name="hasCondition1">true if "0.0000" has value in the commands or formula</param>
        /// <param name="hasCondition2">true if "0.000" has value in the commands or formula</param>
        /// <param name="hasCondition3">true if "0.00" has value in the commands or formula</param>
        /// <param name="hasCondition4">true if "0.0" has value in the commands or formula</param>
        /// <param name="hasCondition5">true if "0" has value in the commands or formula</param>
        /// <returns>calculated value for the decimal places as all are 0 but lenghts not same</returns>
        private string GetDecimalFormatValue(bool hasCondition1, bool hasCondition2, bool hasCondition3, bool hasCondition4, bool hasCondition5)
        {
            // At most one comparison can be true, so the sum is "0" to "4", which matches the
            // _decimalPlaces entries.
            return ((hasCondition1 ? 4 : 0) + (hasCondition2 ? 3 : 0) + (hasCondition3 ? 2 : 0) + (hasCondition4 ? 1 : 0) + (hasCondition5 ? 0 : 0)).ToString(CultureInfo.InvariantCulture);
        }
        
        /// <summary>Make It - Sets the current composite formula.</summary>
        /// <param name="cellFormulaText">The CellFormulaText.</param>
        private void SetCurrentCompositeFormula(string cellFormulaText)
        {
            // The new summary replaces CurrentFormula before the radio is checked, so
            // RadioFormulaChecked works on it. The items sources are set first because that
            // handler selects combo indices. If the radio is already checked, the handler does not
            // run again.
            CurrentFormula = new OfficeFormulaSummary
                {
                    IsAmountType = false,
                    IsTextType = false,
                    IsFormulaType = true
                };

            _comboYear.ItemsSource = _yearDataSources;
            _comboPeriod.ItemsSource = _periodDataSources;
            _comboBalanceType.ItemsSource = SelectBalanceDefinitions();

            _radioFormula.IsChecked = true;

            
            var structure = EngagementStructureType.None;
            List<Division> divisions = null;

            if (DataProvider.TargetBinderInfo != null)
            {
                structure = DataProvider.TargetBinderInfo.EngagementStructure;
            }
            
            if(DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional)
            {
                     divisions = DataProvider.TargetBinderInfo.ActiveDivisions;        
            }

            ObservableCollection<OfficeFormulaSummary> formulas;
            try
            {
                // A parse failure leaves an empty part list, and the formula then reports invalid.
                formulas = GarneBex.Office.Services.ExcelFormulaBuilder.GetMultipleFormulas(cellFormulaText, structure, divisions);
            }
            catch { formulas = new ObservableCollection<OfficeFormulaSummary>(); }

            if (formulas.Count > 0)
            {
                // Balance type, result type, period and year come from the first part. Period and
                // year lookups expect the "[code]" form, and an unmatched code gives null.
                CurrentFormula.BalanceType = formulas[0].BalanceType;
                CurrentFormula.ResultType = formulas[0].ResultType;

                CurrentFormula.Period = _periodDataSources.FirstOrDefault(p => p.Contains(string.Format("[{0}]", formulas[0].Period)));
                CurrentFormula.Year = _yearDataSources.FirstOrDefault(y => y.Contains(string.Format("[{0}]", formulas[0].Year)));
            }

            //also only show if filter type is not null
            foreach (var filtersummary in formulas.Where(item => item.FilterType != null))
            {
                CurrentFormula.FilterType = filtersummary.FilterType;
                CurrentFormula.FilterCondition = filtersummary.FilterCondition;
                CurrentFormula.FilterToCondition = filtersummary.FilterToCondition;
            }

            _formulaSourceControl.CurrentFormula = CurrentFormula;
            _formulaSourceControl.Formulas = formulas;
            _formulaSourceControl.Refresh();

            CurrentFormula.PropertyChanged -= CurrentFormulaPropertyChanged;
            DataContext = CurrentFormula;
            CurrentFormula.PropertyChanged += CurrentFormulaPropertyChanged;
        }

        /// <summary>
        /// resets the variable sources and loads it accordingly
        /// </summary>
        /// <param name="isAmountType">if var type is amount then true, else text</param>
        private void ResetForSingleFormula(bool isAmountType)
        {
            _variableSourceControl.ClearComboItemsSources();
            _variableSourceControl.PopulateSources(!isAmountType);
            _variableSourceControl.SetCurrentFormula(CurrentFormula);
            _variableSourceControl.CombinedProperties = CombinedProperties;
            _variableSourceControl.Update(CurrentFormula.DataSourceInfo != null && !string.IsNullOrEmpty(CurrentFormula.DataSourceInfo.Description));
            _variableSourceControl.SetSourceAndName(CurrentFormula.Name);
        }

        /// <summary>Make It - Sets the current single formula.</summary>
        /// <param name="cellFormulaText">The CellFormulaText.</param>
        private void SetCurrentSingleFormula(string cellFormulaText)
        {
            // Non-empty text without AfText or AfAmount is left as it is. Matching here ignores
            // case, unlike the quote check below.
            if (!string.IsNullOrEmpty(cellFormulaText) && !cellFormulaText.ToLower().Contains("aftext") && !cellFormulaText.ToLower().Contains("afamount"))
                return;

            _formulaSourceControl.Formulas.Clear();

            var tokens = new string[] { };
            // In the quoted form, tokens[1] is the text inside the first pair of quotes. Otherwise
            // it is everything after the first '=' up to the next '='. Fewer than two tokens
            // leaves the current formula unchanged.
            if (cellFormulaText.Contains("AfText(\"") || cellFormulaText.Contains("AfAmount(\""))
            {
                tokens = cellFormulaText.Split('"');
            }
            else
            {
                tokens = cellFormulaText.Split('=');
            }
            if (tokens.Length >= 2)
            {
                var formula = OfficeFormulaFactory.GetOfficeFormula(tokens[1]);

                if (DataProvider.TargetBinderInfo != null)
                {
                    formula.EngagementStructure = DataProvider.TargetBinderInfo.EngagementStructure;
                }

                if (DataProvider.TargetBinderInfo != null && DataProvider.TargetBinderInfo.EngagementStructure == EngagementStructureType.Divisional)
                {
                    formula.Divisions = DataProvider.TargetBinderInfo.ActiveDivisions;
                }
                formula.ParseClauses();
                formula.DeepParse();

                HasFormula = true;
                // The handler moves from the old summary to the new one. This way edits on the
                // replaced object no longer refresh validity.
                CurrentFormula.PropertyChanged -= CurrentFormulaPropertyChanged;
                CurrentFormula = formula.ConvertToFormulaSummary();
                CurrentFormula.PropertyChanged += CurrentFormulaPropertyChanged;
                // HasFormula is already true here, so the Checked handlers do not reset the period
                // and year indices in EnablePeriodYearDate; it is set again after them, since
                // SwitchVariableTypes clears it. The variable sources are rebuilt after these
                // handlers because SwitchVariableTypes clears them.
                _radioAmount.IsChecked = CurrentFormula.IsAmountType;
                _radioText.IsChecked = CurrentFormula.IsTextType;
                _radioFormula.IsChecked = CurrentFormula.IsFormulaType;
                HasFormula = true;

                ResetForSingleFormula(CurrentFormula.IsAmountType);
                DataContext = CurrentFormula;
                // The parsed period and year are bare codes and are mapped to the bracketed combo
                // entries. For example, "C1" becomes "[C1] Period 1". A missing code falls back to
                // the first entry, and an unknown code gives null.
                CurrentFormula.Period = (CurrentFormula.Period == null) ? _periodDataSources.First() : _periodDataSources.FirstOrDefault(p => p.Contains(string.Format("[{0}]", CurrentFormula.Period)));
                CurrentFormula.Year = (CurrentFormula.Year == null) ? _yearDataSources.First() : _yearDataSources.FirstOrDefault(y => y.Contains(string.Format("[{0}]", CurrentFormula.Year)));

                if(CurrentFormula.Date == null)
                    CurrentFormula.Date = CombodateDefaultSelectedItem;     
            }
        }

        /// <summary>
        /// selects the balance referencing based on the isconsolidated variable in binder
        /// </summary>
        /// <returns>returns an valid bal variables</returns>
        private IEnumerable<BalanceDefinition> SelectBalanceDefinitions()
        {
            // Consolidated binders exclude "Subsidiaries". TargetBinderInfo must be set before
            // this is called.
            if (!DataProvider.TargetBinderInfo.ConsolidatedBinder) return _balanceDefinitions;
            return _balanceDefinitions.Where(b => b.Description != "Subsidiaries").ToArray();
        }

        /// <summary>
        /// returns true if the variable name is belong to a datetype
        /// </summary>
        /// <returns> true else false</returns>
        private bool IsDateType()
        {
            // Fixed date names and the engagement's sign-off type names both count as date
            // variables.
            return DateTypes.Contains(CurrentFormula.Name) || _engagementSignOffTypes.Contains(CurrentFormula.Name);
        }

        /// <summary>
        /// enables or disables the period, year and date fields
        /// </summary>
        /// <param name="status">true to enable the fields</param>
        private void EnablePeriodYearDate(bool status)
        {
            // On a fresh variable, period and year reset to their first entries. The date moves to
            // MONTH_DAY_YEAR_SEPARATOR when it is unset or still the "mm/dd/yyyy" default. The
            // comparison is by reference.
            if (!HasFormula)
            {
                _comboPeriod.IsEnabled = status;
                _comboPeriod.SelectedIndex = 0;
                _comboYear.IsEnabled = status;
                _comboYear.SelectedIndex = 0;
                _comboDate.IsEnabled = status;

                if (_comboDate.SelectedItem == null || _comboDate.SelectedItem == (object)CombodateDefaultSelectedItem)
                    using (new CultureScope(new CultureInfo(SecurityService.Instance.GetAfLanguage())))
                    {
                        _comboDate.SelectedItem = FormatDate.MONTH_DAY_YEAR_SEPARATOR;
                    }
            }
            else
            {
                _comboPeriod.IsEnabled = status;
                _comboYear.IsEnabled = status;
                _comboDate.IsEnabled = status;
            }
        }

        private void _comboSign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Text variables carry no sign, so any selection is cleared while Text is checked.
            _comboSign.SelectedValue = Convert.ToBoolean(_radioText.IsChecked) ? null : _comboSign.SelectedValue;

            if (_comboSign.SelectedValue != null)
            {
                // Actual restores Leading and re-enables the negative style; Absolute and Reverse
                // clear and disable it.
                if (_comboSign.SelectedValue.Equals("Actual"))
                {
                    _comboNegSign.SelectedValue = "Leading";
                    _comboNegSign.IsEnabled = true;
                }
                else if (_comboSign.SelectedValue.Equals("Absolute") || _comboSign.SelectedValue.Equals("Reverse"))
                {
                    DisableNegativeValueSelection();
                    _comboSign.SelectedValue = _comboSign.SelectedValue.Equals("Absolute") ? "Absolute" : "Reverse";
                }
            }
        }

        private void DisableNegativeValueSelection()
        {
            _comboNegSign.SelectedIndex = -1;
            _comboNegSign.IsEnabled = false;
        }

        private void _comboFilterType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var string1 = ((KeyValuePair<int, FilterFieldComparison>)_comboFilterType.SelectedItem).Value;
            // IsBlank takes no condition, and its text is cleared below. IsEmptyOrInBetween shows
            // the "To" box and narrows the first box from 358 to 165 to make room.
            _TxtFilterCondition.IsEnabled = string1.Index != FilterFieldComparisonIndex.IsBlank;

            if (string1.Index == FilterFieldComparisonIndex.IsBetween)
            {
                _labelToFilterCondition.Visibility = Visibility.Visible;
                _TxtToFilterCondition.Visibility = Visibility.Visible;
                _TxtFilterCondition.Width = 165;
            }
            else
            {
                _labelToFilterCondition.Visibility = Visibility.Collapsed;
                _TxtToFilterCondition.Visibility = Visibility.Collapsed;
                _TxtFilterCondition.Width = 358;
            }

            if (!_TxtFilterCondition.IsEnabled)
                _TxtFilterCondition.Text = string.Empty;

            // This raises PropertyChanged on the formula, which refreshes validity and the
            // enablement.
            CurrentFormula.FilterType = string1;
        }

        /// <summary>
        /// called when user edits a formula variable
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void FormulaSourceControl_OnEditVariable(object sender, EventArgs e)
        {
            CurrentFormula = _formulaSourceControl.CurrentFormula;

            var dialog = new FormulaPartDetailsDialog(DataProvider)
            {
                StartPosition = System.Windows.Forms.FormStartPosition.CenterParent,
                CurrentFormula = _formulaSourceControl.FormulaToEdit,
                TopMost = true,
                IsEditFormulaMode = true
            };

            // Without subsidiary names, the dialog is cut by 10%, rounded up; for example, 500
            // becomes 450.
            if (!CurrentFormula.SubsidiaryNamesAvailable)
                dialog.Height = dialog.Height - Convert.ToInt32(Math.Ceiling(0.1 * dialog.Height));

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _formulaSourceControl.EditFormula(dialog.CurrentFormula, CurrentFormula);
                CompleteFormulaText = _formulaSourceControl.GetCompleteFormulaText();
                IsCurrentFormulaValid = true;
            }
        }

        private void ToggleVisibilityOfFormulaControl()
        {
            _variableSourceControl.Visibility = CurrentFormula.IsFormulaType ? Visibility.Collapsed : Visibility.Visible;
            _formulaSourceControl.Visibility = CurrentFormula.IsFormulaType ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}

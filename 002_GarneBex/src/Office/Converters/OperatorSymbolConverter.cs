using System;
using System.Globalization;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.Office.Converters
{
    /// <summary>
    /// Converts operator enum value to string representation and returns operator string back into an enum value
    /// </summary>
    public class OperatorSymbolConverter
    {        
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var op = (OfficeFormulaOperator)value;
            switch (op)
            {
                case OfficeFormulaOperator.Add:
                    return "+";
                case OfficeFormulaOperator.Subtract:
                    return "-";
                case OfficeFormulaOperator.Multiply:
                    return "*";
                case OfficeFormulaOperator.Divide:
                    return "/";
                default:
                    // Any operator without a symbol, including None, shows as "(none)", which
                    // ConvertBack maps back to None.
                    return "(none)";
            }
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Input that is not a string, or an unrecognised symbol such as '\0' from
            // GetOperatorsFromFormula, falls through to None.
            var op = OfficeFormulaOperator.None;
            if (value is string)
            {
                switch (value as string)
                {
                    case "+":
                        op = OfficeFormulaOperator.Add;
                        break;
                    case "-":
                        op = OfficeFormulaOperator.Subtract;
                        break;
                    case "*":
                        op = OfficeFormulaOperator.Multiply;
                        break;
                    case "/":
                        op = OfficeFormulaOperator.Divide;
                        break;
                    case "(none)":
                        op = OfficeFormulaOperator.None;
                        break;
                }
            }
            return op;
        }       
    }
}

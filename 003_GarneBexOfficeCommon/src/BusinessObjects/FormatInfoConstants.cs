/*
 * Shared text constants for number formatting: a default currency format string plus the exact
 * option labels for format, sign, negative-sign and zero-value choices.
 */
namespace GarneBex.OfficeCommon.BusinessObjects
{
    public static class FormatInfoConstants
    {
        /// <summary>
        /// Semicolons split positive, negative and zero sections, so 1234.5 shows as $1,234.50,
        /// -1234.5 as ($1,234.50) and 0 as $0.00.
        /// </summary>
        public const string VariableValueDefaultFormat = "$#,0.00;($#,0.00);$0.00;";

		public const string FormatTypeFixed = "Fixed $";
		public const string FormatTypeStandard = "Standard %";
		public const string FormatTypeNone = "None";

		public const string SignTypeActual = "Actual";
		public const string SignTypeAbsolute = "Absolute";
		public const string SignTypeReverse = "Reverse";

		public const string NegativeSignTypeLeading = "Leading";
		public const string NegativeSignTypeLeadingInRed = "Leading in red";
		public const string NegativeSignTypeParentheses = "Parentheses";
		public const string NegativeSignTypeParenthesesInRed = "Parentheses in red";
		public const string NegativeSignTypeNone = "None";
		public const string NegativeSignTypeTrailing = "Trailing";
		public const string NegativeSignTypeTrailingInRed = "Trailing in red";

		/// <summary>
		/// These are literal labels; ZeroValueType0 is the one-character string "0", not a number.
		/// </summary>
		public const string ZeroValueTypeBlank = "Blank";
		public const string ZeroValueTypeDash = "Dash";
		public const string ZeroValueType0 = "0";
	}
}

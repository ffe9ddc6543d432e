using System.Globalization;

namespace GarneBex.Translations.Resources
{
    /// <summary>
    /// Currency texts in the current culture.
    /// </summary>
    public static class Currency
    {
        /// <summary>
        /// Label of a currency-amount variance column: "$ Change" in en-US, "£ Change" in en-GB.
        /// </summary>
        public static string CURRENCY_LABEL => CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol + " Change";
    }
}

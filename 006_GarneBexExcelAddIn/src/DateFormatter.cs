using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GarneBex.ExcelAddIn
{
    /// <summary>
    /// Report column names carry their period end in the service's date format, e.g.
    /// "Final 12/31/2023"; the headers show it in the user's short date format.
    /// </summary>
    public static class DateFormatter
    {
        private const string ServiceDateFormat = "MM/dd/yyyy";
        private static readonly Regex ServiceDate = new Regex(@"\b\d{2}/\d{2}/\d{4}\b");

        public static string ReplaceDateSubStr(string text)
        {
            return ServiceDate.Replace(text, match => DateTime.TryParseExact(match.Value, ServiceDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                ? date.ToShortDateString()
                : match.Value);
        }
    }
}

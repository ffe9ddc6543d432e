using System.Globalization;
using GarneBex.BusinessObjects.Office;

namespace GarneBex.Translations.Resources
{
    /// <summary>
    /// The date formats a text formula can carry (OfficeDateFormat), in the order of the current
    /// culture: month first where its short date starts with the month (en-US), else day first
    /// (en-GB). LOWER and UPPER are the lowercase and uppercase month codes.
    /// </summary>
    public static class FormatDate
    {
        private static string Pick(string monthFirst, string dayFirst) =>
            CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.StartsWith("d") ? dayFirst : monthFirst;

        public static string MONTH_LOWER_DAY_YEAR => Pick(OfficeDateFormat.mmmmddyyyy, OfficeDateFormat.ddmmmmyyyy);
        public static string MONTH_UPPER_DAY_YEAR => Pick(OfficeDateFormat.MMMMddyyyy, OfficeDateFormat.ddMMMMyyyy);
        public static string MONTH_LOWER_DAY => Pick(OfficeDateFormat.mmmmdd, OfficeDateFormat.ddmmmm);
        public static string MONTH_UPPER_DAY => Pick(OfficeDateFormat.MMMMdd, OfficeDateFormat.ddMMMM);
        public static string MONTH_LOWER => OfficeDateFormat.mmmm;
        public static string MONTH_UPPER => OfficeDateFormat.MMMM;
        public static string MONTH_LOWER_TRUNCATED_DAY_YEAR => Pick(OfficeDateFormat.mmmddyyyy, OfficeDateFormat.ddmmmyyyy);
        public static string MONTH_UPPER_TRUNCATED_DAY_YEAR => Pick(OfficeDateFormat.MMMddyyyy, OfficeDateFormat.ddMMMyyyy);
        public static string MONTH_LOWER_TRUNCATED_DAY => Pick(OfficeDateFormat.mmmdd, OfficeDateFormat.ddmmm);
        public static string MONTH_UPPER_TRUNCATED_DAY => Pick(OfficeDateFormat.MMMdd, OfficeDateFormat.ddMMM);
        public static string MONTH_LOWER_TRUNCATED => OfficeDateFormat.mmm;
        public static string MONTH_UPPER_TRUNCATED => OfficeDateFormat.MMM;
        public static string MONTH_DAY_YEAR_SEPARATOR => Pick(OfficeDateFormat.mmddyyyy, OfficeDateFormat.ddmmyyyy);
        public static string MONTH_DAY_YEAR_TRUNCATED_SEPARATOR => Pick(OfficeDateFormat.mmddyy, OfficeDateFormat.ddmmyy);
        public static string MONTH_DAY_SEPARATOR => Pick(OfficeDateFormat.mmdd, OfficeDateFormat.ddmm);
        public static string YEAR => OfficeDateFormat.yyyy;
    }
}

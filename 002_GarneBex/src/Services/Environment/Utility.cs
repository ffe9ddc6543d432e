using System;

namespace GarneBex.Services.Environment
{
    public static class Utility
    {
        private const int BaseExcelColumnASCIIValue = 65;

        public static string FileSizeKb(long fileSizeBytes)
        {
            // Rounds up and treats negative sizes as 0, so 1 byte gives "1 KB" and 1025 bytes give
            // "2 KB".
            double fileSizeKb = Math.Ceiling((double)Math.Max(0, fileSizeBytes) / 1024);

            return string.Format("{0:N0} KB", fileSizeKb);
        }

        public static string FileSizeDisplay(long fileSizeBytes, int decimalPlaces = 2)
        {
            string[] sizeUnits = { "--", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
            double fileSizeDouble = Math.Max(0, fileSizeBytes);
            int order = 0;
            // The loop always runs at least once, so order is never 0 and the "--" unit is never
            // chosen. 0 bytes gives "0.00 KB", 1536 gives "1.50 KB" and 1048576 gives "1.00 MB".
            do
            {
                fileSizeDouble = fileSizeDouble / 1024;
                order++;
            } while (fileSizeDouble >= 1024);
            // up to decimal places specified (i.e. none if 0 passed in)
            return string.Format(order == 0 ? "{0:F0} {1}" : "{0:F" + decimalPlaces.ToString() + "} {1}", fileSizeDouble, sizeUnits[order]);
        }

        /// <summary>
        /// Converts a zero-based index to letters in bijective base 26: 0 is "A", 25 is "Z", 26 is
        /// "AA" and 27 is "AB".
        /// </summary>
        public static string FindExcelColumnName(int columnIndex)
        {
            // Add one because index 0 is first column, but values below use 1 as first value.
            int dividend = columnIndex + 1;
            string columnName = String.Empty;

            // Use repeated casting to integer to determine letter for column. (which is an ASCII code)
            while (dividend > 0)
            {
                // Subtracting 1 first maps 26 to 'Z' rather than to a carry, because this
                // numbering has no zero digit.
                int modulo = (dividend - 1) % 26;
                // Convert from ascii to letter and insert before previous string
                columnName = Convert.ToChar(BaseExcelColumnASCIIValue + modulo) + columnName;
                dividend = (int)((dividend - modulo) / 26);
            }

            return columnName;
        }

    }
}

/*
 * Helpers for Excel ranges: one gives a cell holding an AFAMOUNT formula its sign treatment and
 * number format, and the other reads a name's range, turning a COM error into null.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace GarneBex.ExcelCommon.Utility
{
    public static class ExcelUtility
    {
        public static void UpdateSelectionFormula(Range range, string selectedSignType)
        {
            // The check ignores case; a formula without afamount is left alone, number format
            // included.
            if (range.Formula.ToString().ToLower().Contains("afamount"))
            {
                // A formula already wrapped by an earlier call only gets its number format, so the
                // wrappers don't nest into "=-(-(...))".
                if ((range.Formula.ToString().ToLower().Contains("=abs(") || range.Formula.ToString().ToLower().Contains("=-(afamount")))
                {
                    range.NumberFormat = "#,##0.00";
                }
                else
                {
                    // A sign type that matches no case, null included, leaves the cell unchanged.
                    switch (selectedSignType)
                    {
                        case "Actual":
                            range.NumberFormat = "#,##0.00";
                            break;
                        case "Reverse":
                            // Only the leading "=" is stripped, so any inside the body stay; for
                            // "=AFAMOUNT(...)" the result is "=-(AFAMOUNT(...))".
                            string rFormula = range.Formula.ToString().TrimStart('=');
                            
                            range.Formula = "=-(" + rFormula + ")";
                            range.NumberFormat = "#,##0.00";
                            break;
                        case "Absolute":
                            // As with Reverse, "=AFAMOUNT(x)" becomes "=ABS(AFAMOUNT(x))".
                            string aFormula = range.Formula.ToString().TrimStart('=');

                            range.Formula = "=ABS(" + aFormula + ")";
                            range.NumberFormat = "#,##0.00";
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Callers get null instead of an exception when Excel can't give the name's range, so they
        /// must check the result.
        /// </summary>
        public static Range RefersToRangeEx(this Name namedRange)
        {
            try
            {
                return namedRange.RefersToRange;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return null;
            }
        }
    }
}

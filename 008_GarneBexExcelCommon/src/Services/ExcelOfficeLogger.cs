/*
 * Writes the name of each workbook in the given collection to the office log, indented under a
 * header line and followed by a blank line.
 */
using GarneBex.OfficeCommon.Services;
using Microsoft.Office.Interop.Excel;

namespace GarneBex.ExcelCommon.Services
{
    public class ExcelOfficeLogger
    {
        public static void LogExistingWorkbooks(Workbooks wbs)
        {
            OfficeLogger.Log("Current workbooks:");

            // Write out the workbooks that exist...
            foreach (Workbook wb in wbs)
                OfficeLogger.Log(string.Format("     {0}", wb.Name));

            OfficeLogger.LogBlankLine();
        }
    }
}

/*
 * Groups the values returned for a report: XML table strings, a record count, page position
 * fields, an export file name, a document id, the options used and a workpaper. It has no
 * behaviour of its own, so callers set and read every field.
 */
using GarneBex.BusinessObjects.EngagementManagement;
using GarneBex.BusinessObjects.TrialBalance;
using System.Collections.Generic;

namespace GarneBex.BusinessObjects.Reports
{
    public class PagedReportData
    {
        public string CompressedTableXml { get; set; }
        public List<string> CompressedTablesXml { get; set; }
        public int TotalNumberOfRecords { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int PageStartIndex { get; set; }
        public int PageEndIndex { get; set; }
        public string ExcelFileExportName { get; set; }
        public string MelbetixDocId { get; set; }
        public ReportOptions Options { get; set; }
        public Workpaper ResultWorkpaper { get; set; }
    }
}

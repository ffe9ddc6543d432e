/*
 * Collects and writes back per-row user-defined data on an Excel worksheet.
 * GetUserDefinedColumnInformation first sets the GUID column index from the range. Only for a
 * custom workpaper does it build a fresh item map from cell text, then shapes and hyperlinks.
 * AddUserDefinedColumnInformation reuses that index and map to write rows back, so it depends on
 * the earlier call.
 */
using GarneBex.ExcelAddIn.BusinessObjects;
using GarneBex.OfficeCommon.Services;
using ClosedXML.Excel;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using Range = Microsoft.Office.Interop.Excel.Range;
using MessageBox = System.Windows.MessageBox;

//Note:  Do not reference Microsoft.Tools.Excel.Workbook with 'using', this will break the COM interop.
using Bold = System.Drawing.FontStyle;

using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Threading;

namespace GarneBex.ExcelAddIn
{
    public partial class CustomExcelHelper
    {
        private readonly OfficeDataProvider _officeDataProvider;
        private int _oldUserdefGuidIndex;
        private int _newUserdefGuidIndex;
        public Range OriginalNamedRange { get; set; }
        public Application ThisApplication { get; set; }
        private const string WingdingsFontName = "Wingdings";

        public CustomExcelHelper(OfficeDataProvider officeDataProvider)
        {
            _officeDataProvider = officeDataProvider;
        }

        public Tuple<bool, int> GetUserDefinedColumnInformation(Range range, Worksheet sheet)
        {
            UserDefinedGuidColumnIndex = SetUserDefinedColumnInformation(range);
            // For a non-custom sheet the item map is left as it was, and the tuple still carries
            // the freshly set index.
            if (!IsCustomWorkpaper)
                return new Tuple<bool, int>(IsCustomWorkpaper, UserDefinedGuidColumnIndex);

            // A new map per call drops entries gathered from any earlier sheet.
            UserDefinedGuidItemMap = new Dictionary<string, UserDefinedColumnItem>();
            InspectRowForUserDefinedTextData(sheet, range);

            if (sheet.Shapes != null)
                InspectRowForUserDefinedShapeData(sheet);
            if (sheet.Hyperlinks != null)
                InspectRowForUserDefinedHyperlinkData(sheet);
            return new Tuple<bool, int>(IsCustomWorkpaper, UserDefinedGuidColumnIndex);
        }

        public void AddUserDefinedColumnInformation(Range range, Worksheet sheet, bool addUserDefinedData)
        {
            // Acts on the index from the earlier lookup before it is recomputed.
            HideColumn(sheet, UserDefinedGuidColumnIndex, false);
            SetUserDefinedColumnInformation(range);

            // Rows are written only when both a map exists and the caller asks for it.
            if (UserDefinedGuidItemMap != null & addUserDefinedData)
                AddRowForUserDefinedData(sheet, range);
        }

        public void ClearUserdefinedGuidIndex()
        {
            UserDefinedGuidColumnIndex = 0;
        }
    }
}

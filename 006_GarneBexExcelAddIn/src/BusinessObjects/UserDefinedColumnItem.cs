using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;

namespace GarneBex.ExcelAddIn.BusinessObjects
{
    /// <summary>
    /// What one report row, found by the identifier in its hidden "System Type" column, holds in
    /// its user-defined columns: cell text and formats by column index, shapes and hyperlinks.
    /// </summary>
    public class UserDefinedColumnItem
    {
        public UserDefinedColumnItem(string userDefinedGuid)
        {
            UserDefinedGuid = userDefinedGuid;
        }

        public string UserDefinedGuid { get; }

        /// <summary>Number format, value, formula, format and column label of each cell.</summary>
        public Dictionary<int, Tuple<string, object, string, UserDefinedColumnFormating, string>> UserDefinedTextColumnMap { get; } =
            new Dictionary<int, Tuple<string, object, string, UserDefinedColumnFormating, string>>();

        public Dictionary<Shape, UserDefinedColumnShapeItem> UserDefinedShapeColumnMap { get; } = new Dictionary<Shape, UserDefinedColumnShapeItem>();

        public Dictionary<Hyperlink, UserDefinedColumnHyperlinkItem> UserDefinedHyperlinkColumnMap { get; } = new Dictionary<Hyperlink, UserDefinedColumnHyperlinkItem>();
    }

    /// <summary>
    /// A shape in a user-defined column, with its place relative to its top-left cell so that it
    /// can follow its row.
    /// </summary>
    public class UserDefinedColumnShapeItem
    {
        public UserDefinedColumnShapeItem(Shape shape, Range topLeftCell, string userDefinedGuid, string columnLabel)
        {
            UserDefinedGuid = userDefinedGuid;
            ColumnLabel = columnLabel;
            TopOffset = shape.Top - (float)topLeftCell.Top;
            LeftOffset = shape.Left - (float)topLeftCell.Left;
        }

        public string UserDefinedGuid { get; }
        public string ColumnLabel { get; }
        public float TopOffset { get; }
        public float LeftOffset { get; }
    }

    /// <summary>
    /// A hyperlink in a user-defined column, with the workpaper range name of its cell.
    /// </summary>
    public class UserDefinedColumnHyperlinkItem
    {
        public UserDefinedColumnHyperlinkItem(Hyperlink hyperlink, Range range, string userDefinedGuid, string wpHyperlinkRangeName, string columnLabel)
        {
            UserDefinedGuid = userDefinedGuid;
            WpHyperlinkRangeName = wpHyperlinkRangeName;
            ColumnLabel = columnLabel;
            HyperlinkAddress = hyperlink.Address;
        }

        public string UserDefinedGuid { get; }
        public string WpHyperlinkRangeName { get; }
        public string ColumnLabel { get; }
        public string HyperlinkAddress { get; }
    }
}

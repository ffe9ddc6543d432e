/*
 * Snapshots the formatting of an Excel range into a UserDefinedColumnFormating object. It reads
 * font attributes, interior fill and pattern, borders, alignment, wrapping, merge state, reading
 * order, orientation and any cell comment. All values go into the third argument first. Only after
 * every read succeeds is that object passed to Copy on the first argument. Any exception while
 * reading is swallowed, so the caller gets no error signal.
 */
namespace GarneBex.ExcelAddIn
{
    using GarneBex.BusinessObjects;
    using GarneBex.BusinessObjects.UserInterface;
    using GarneBex.ExcelCommon;
    using GarneBex.ExcelAddIn.BusinessObjects;
    using GarneBex.Office;
    using GarneBex.OfficeCommon;
    using System;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using Microsoft.Office.Interop.Excel;
    using Microsoft.Office.Tools;
    using Application = Microsoft.Office.Interop.Excel.Application;
    public partial class CustomExcelHelper
    {
        /// <summary>
        /// Fills userDefinedColumnFormat in place from rng; userDefinedColumnFormatTemp takes part
        /// only through the final Copy call. Both format objects are used without null checks.
        /// </summary>
        private static void GetUserDefinedColumnFormat(UserDefinedColumnFormating userDefinedColumnFormatTemp, Microsoft.Office.Interop.Excel.Range rng, UserDefinedColumnFormating userDefinedColumnFormat)
        {
            try
            {
                if (rng.Font != null)
                {
                    // Font values are stored as returned, without per-property null checks, so a
                    // range whose cells differ in, say, boldness stores whatever Excel reports for
                    // that mixed case.
                    userDefinedColumnFormat.Bold = rng.Font.Bold;
                    userDefinedColumnFormat.Size = rng.Font.Size;
                    userDefinedColumnFormat.Color = rng.Font.Color;
                    userDefinedColumnFormat.Name = rng.Font.Name;
                    userDefinedColumnFormat.FontStyle = rng.Font.FontStyle;
                    userDefinedColumnFormat.Italic = rng.Font.Italic;
                    userDefinedColumnFormat.Strikethrough = rng.Font.Strikethrough;
                    userDefinedColumnFormat.Underline = rng.Font.Underline;
                    userDefinedColumnFormat.Shadow = rng.Font.Shadow;
                    userDefinedColumnFormat.Background = rng.Font.Background;
                    userDefinedColumnFormat.Subscript = rng.Font.Subscript;
                    userDefinedColumnFormat.Superscript = rng.Font.Superscript;
                }
                if (rng.Interior != null)
                {
                    // These interop properties are typed object and come back null when the cells
                    // in the range do not share one value; a null is skipped, so the target keeps
                    // whatever it held before for that field.
                    if (rng.Interior.ColorIndex != null)
                    {
                        userDefinedColumnFormat.FillColorIndex = rng.Interior.ColorIndex;
                    }
                    if (rng.Interior.Color != null)
                    {
                        userDefinedColumnFormat.FillColor = rng.Interior.Color;
                    }
                    if (rng.Interior.ThemeColor != null)
                    {
                        userDefinedColumnFormat.ThemeColor = rng.Interior.ThemeColor;
                    }
                    if (rng.Interior.TintAndShade != null)
                    {
                        userDefinedColumnFormat.TintAndShade = rng.Interior.TintAndShade;
                    }
                    if (rng.Interior.PatternColorIndex != null)
                    {
                        userDefinedColumnFormat.PatternColorIndex = rng.Interior.PatternColorIndex;
                    }
                    if (rng.Interior.PatternColor != null)
                    {
                        userDefinedColumnFormat.PatternColor = rng.Interior.PatternColor;
                    }
                    if (rng.Interior.PatternThemeColor != null)
                    {
                        userDefinedColumnFormat.PatternThemeColor = rng.Interior.PatternThemeColor;
                    }
                    if (rng.Interior.Pattern != null)
                    {
                        userDefinedColumnFormat.Pattern = rng.Interior.Pattern;
                    }
                }
                // Borders is the collection for the whole range, so these four values describe all
                // its edges together and follow the same skip-on-null rule.
                if (rng.Borders != null)
                {
                    if (rng.Borders.LineStyle != null)
                    {
                        userDefinedColumnFormat.BordersLineStyle = rng.Borders.LineStyle;
                    }
                    if (rng.Borders.ColorIndex != null)
                    {
                        userDefinedColumnFormat.BordersColorIndex = rng.Borders.ColorIndex;
                    }
                    if (rng.Borders.Color != null)
                    {
                        userDefinedColumnFormat.BordersColor = rng.Borders.Color;
                    }
                    if (rng.Borders.Weight != null)
                    {
                        userDefinedColumnFormat.BordersWeight = rng.Borders.Weight;
                    }
                }
                // Range-level settings from here to Orientation are read the same way: a null
                // result leaves the matching target field unchanged.
                if (rng.HorizontalAlignment != null)
                {
                    userDefinedColumnFormat.HorizontalAlignment = rng.HorizontalAlignment;
                }
                if (rng.VerticalAlignment != null)
                {
                    userDefinedColumnFormat.VerticalAlignment = rng.VerticalAlignment;
                }
                if (rng.WrapText != null)
                {
                    userDefinedColumnFormat.WrapText = rng.WrapText;
                }
                if (rng.ShrinkToFit != null)
                {
                    userDefinedColumnFormat.ShrinkToFit = rng.ShrinkToFit;
                }
                if (rng.MergeCells != null)
                {
                    userDefinedColumnFormat.MergeCells = rng.MergeCells;
                }
                if (rng.ReadingOrder != null)
                {
                    userDefinedColumnFormat.ReadingOrder = rng.ReadingOrder;
                }
                if (rng.Orientation != null)
                {
                    userDefinedColumnFormat.Orientation = rng.Orientation;
                }
                // Comment is null when the top cell has no comment; when one exists, its text and
                // its shape's width and height in points are captured.
                if (rng.Comment != null)
                {
                    userDefinedColumnFormat.HasComment = true;
                    userDefinedColumnFormat.TextComment = rng.Comment.Text();
                    userDefinedColumnFormat.CommentWidth = rng.Comment.Shape.Width;
                    userDefinedColumnFormat.CommentHeight = rng.Comment.Shape.Height;
                }
                else
                {
                    // HasComment is set false explicitly so a reused target cannot keep true from
                    // an earlier range, though its comment text and size fields stay as they were.
                    userDefinedColumnFormat.HasComment = false;
                }
                // Runs last, so Copy receives a fully populated object; if any earlier read
                // throws, control jumps to the empty catch and this call is skipped.
                userDefinedColumnFormatTemp.Copy(userDefinedColumnFormat);
            }
            catch { }
        }
    }
}

/*
 * Copies a set of user-chosen formatting values onto an Excel range, covering font, cell fill,
 * borders and cell alignment. The single private static method compares each property of the range
 * with the matching value held in a UserDefinedColumnFormating object, and writes the property
 * only when that comparison reports a difference. The four property groups run one after another,
 * each in its own try block, so a failure inside one group never stops the later groups. No
 * exception ever leaves the method.
 */
namespace GarneBex.ExcelAddIn
{
    using GarneBex.BusinessObjects;
    using GarneBex.ExcelAddIn.BusinessObjects;
    using GarneBex.ExcelCommon;
    using GarneBex.OfficeCommon;
    using Microsoft.Office.Interop.Excel;
    using System;
    using GarneBex.Office;

    public partial class CustomExcelHelper
    {
        /// <summary>
        /// Returns nothing and reports no outcome, so the caller cannot tell which properties were
        /// written. A null rng or a null userDefinedColumnFormat makes the first access in every
        /// block throw. Each of those throws is swallowed, and the range is left unchanged.
        /// </summary>
        private static void SetUserDefinedColumnFormat(Range rng, UserDefinedColumnFormating userDefinedColumnFormat)
        {
            // Font group: an exception here stops the font updates at the failing property.
            // Properties already written keep their new values, and control moves on to the fill
            // group in the next try.
            try
            {
                // The null test only guards against a missing Font object. Each later line still
                // reads the font again through rng.Font rather than through a stored reference.
                if (rng.Font != null)
                {
                    // Each comparison first reads the current value from Excel, so one property
                    // costs a read and, when the values differ, a write. Example: if the range is
                    // bold and Bold in the format is false, this test is true and the next line
                    // clears bold. If both are bold, nothing is written.
                    if ((rng.Font.Bold != userDefinedColumnFormat.Bold))
                    {
                        rng.Font.Bold = userDefinedColumnFormat.Bold;
                    }
                    if ((rng.Font.Underline != userDefinedColumnFormat.Underline))
                    {
                        rng.Font.Underline = userDefinedColumnFormat.Underline;
                    }
                    if ((rng.Font.Background != userDefinedColumnFormat.Background))
                    {
                        rng.Font.Background = userDefinedColumnFormat.Background;
                    }
                    if ((rng.Font.Color != userDefinedColumnFormat.Color))
                    {
                        rng.Font.Color = userDefinedColumnFormat.Color;
                    }
                    if ((rng.Font.FontStyle != userDefinedColumnFormat.FontStyle))
                    {
                        rng.Font.FontStyle = userDefinedColumnFormat.FontStyle;
                    }
                    if ((rng.Font.Italic != userDefinedColumnFormat.Italic))
                    {
                        rng.Font.Italic = userDefinedColumnFormat.Italic;
                    }
                    if ((rng.Font.Name != userDefinedColumnFormat.Name))
                    {
                        rng.Font.Name = userDefinedColumnFormat.Name;
                    }
                    if ((rng.Font.Shadow != userDefinedColumnFormat.Shadow))
                    {
                        rng.Font.Shadow = userDefinedColumnFormat.Shadow;
                    }
                    if ((rng.Font.Size != userDefinedColumnFormat.Size))
                    {
                        rng.Font.Size = userDefinedColumnFormat.Size;
                    }
                    if ((rng.Font.Strikethrough != userDefinedColumnFormat.Strikethrough))
                    {
                        rng.Font.Strikethrough = userDefinedColumnFormat.Strikethrough;
                    }
                    if ((rng.Font.Underline != userDefinedColumnFormat.Underline))
                    {
                        rng.Font.Underline = userDefinedColumnFormat.Underline;
                    }
                    if ((rng.Font.Subscript != userDefinedColumnFormat.Subscript))
                    {
                        rng.Font.Subscript = userDefinedColumnFormat.Subscript;
                    }
                    if ((rng.Font.Superscript != userDefinedColumnFormat.Superscript))
                    {
                        rng.Font.Superscript = userDefinedColumnFormat.Superscript;
                    }
                }

            }
            catch
            {
            }
            // Fill group, handled in its own try so that a failure in the font group above does
            // not prevent it.
            try
            {
                if (rng.Interior != null)
                {
                    // The fill properties are checked in a fixed order: colour index, colour,
                    // theme colour, tint, then the pattern settings. Each one is compared against
                    // the range as it stands after the earlier writes in this block.
                    if ((rng.Interior.ColorIndex != userDefinedColumnFormat.FillColorIndex))
                    {
                        rng.Interior.ColorIndex = userDefinedColumnFormat.FillColorIndex;
                    }
                    if ((rng.Interior.Color != userDefinedColumnFormat.FillColor))
                    {
                        rng.Interior.Color = userDefinedColumnFormat.FillColor;
                    }
                    if ((rng.Interior.ThemeColor != userDefinedColumnFormat.ThemeColor))
                    {
                        rng.Interior.ThemeColor = userDefinedColumnFormat.ThemeColor;
                    }
                    if ((rng.Interior.TintAndShade != userDefinedColumnFormat.TintAndShade))
                    {
                        rng.Interior.TintAndShade = userDefinedColumnFormat.TintAndShade;
                    }
                    if ((rng.Interior.PatternColorIndex != userDefinedColumnFormat.PatternColorIndex))
                    {
                        rng.Interior.PatternColorIndex = userDefinedColumnFormat.PatternColorIndex;
                    }
                    if ((rng.Interior.PatternColor != userDefinedColumnFormat.PatternColor))
                    {
                        rng.Interior.PatternColor = userDefinedColumnFormat.PatternColor;
                    }
                    if ((rng.Interior.PatternThemeColor != userDefinedColumnFormat.PatternThemeColor))
                    {
                        rng.Interior.PatternThemeColor = userDefinedColumnFormat.PatternThemeColor;
                    }
                    if ((rng.Interior.Pattern != userDefinedColumnFormat.Pattern))
                    {
                        rng.Interior.Pattern = userDefinedColumnFormat.Pattern;
                    }
                }

            }
            catch
            {
            }
            // Border group, again isolated in its own try. The settings go through the range's
            // Borders collection as a whole rather than one edge at a time.
            try
            {
                if (rng.Borders != null)
                {
                    if ((rng.Borders.LineStyle != userDefinedColumnFormat.BordersLineStyle))
                    {
                        rng.Borders.LineStyle = userDefinedColumnFormat.BordersLineStyle;
                    }
                    if ((rng.Borders.Color != userDefinedColumnFormat.BordersColor))
                    {
                        rng.Borders.Color = userDefinedColumnFormat.BordersColor;
                    }
                    if ((rng.Borders.ColorIndex != userDefinedColumnFormat.BordersColorIndex))
                    {
                        rng.Borders.ColorIndex = userDefinedColumnFormat.BordersColorIndex;
                    }
                    if ((rng.Borders.Weight != userDefinedColumnFormat.BordersWeight))
                    {
                        rng.Borders.Weight = userDefinedColumnFormat.BordersWeight;
                    }
                }

            }
            catch
            {
            }
            // Alignment and layout group, with no null guard because these are properties of the
            // range itself. A throw on any of them skips every later one in this block. For
            // example, an error on WrapText leaves ShrinkToFit, MergeCells, ReadingOrder and
            // Orientation untouched.
            try
            {
                if ((rng.HorizontalAlignment != userDefinedColumnFormat.HorizontalAlignment))
                {
                    rng.HorizontalAlignment = userDefinedColumnFormat.HorizontalAlignment;
                }
                if ((rng.VerticalAlignment != userDefinedColumnFormat.VerticalAlignment))
                {
                    rng.VerticalAlignment = userDefinedColumnFormat.VerticalAlignment;
                }
                if ((rng.WrapText != userDefinedColumnFormat.WrapText))
                {
                    rng.WrapText = userDefinedColumnFormat.WrapText;
                }
                if ((rng.ShrinkToFit != userDefinedColumnFormat.ShrinkToFit))
                {
                    rng.ShrinkToFit = userDefinedColumnFormat.ShrinkToFit;
                }
                // MergeCells is compared and written like the other properties. A format whose
                // MergeCells value differs from the range therefore changes whether the cells of
                // rng are merged.
                if ((rng.MergeCells != userDefinedColumnFormat.MergeCells))
                {
                    rng.MergeCells = userDefinedColumnFormat.MergeCells;
                }
                if ((rng.ReadingOrder != userDefinedColumnFormat.ReadingOrder))
                {
                    rng.ReadingOrder = userDefinedColumnFormat.ReadingOrder;
                }
                if ((rng.Orientation != userDefinedColumnFormat.Orientation))
                {
                    rng.Orientation = userDefinedColumnFormat.Orientation;
                }
            }
            catch
            {
            }
        }
    }
}

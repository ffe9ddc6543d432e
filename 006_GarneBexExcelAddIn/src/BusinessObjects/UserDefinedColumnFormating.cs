/*
 * Holds one cell's look as untyped values read from Excel, along with its comment text and size,
 * so they can be put back later; Copy moves all of it from one instance to another in a single
 * call.
 */
namespace GarneBex.ExcelAddIn.BusinessObjects
{
    /// <summary>
    /// The formatting and comment of one user-defined cell, kept across a report refresh. Values
    /// are kept as Excel hands them back (null where the cells of a range differ).
    /// </summary>
    public class UserDefinedColumnFormating
    {
        /// <summary>
        /// Each formatting value is typed as object so it can take whatever Excel returns,
        /// including null or a mixed result, and hand it back unchanged.
        /// </summary>
        public object Bold { get; set; }
        public object Underline { get; set; }
        public object Background { get; set; }
        public object Color { get; set; }
        public object FontStyle { get; set; }
        public object Italic { get; set; }
        public object Name { get; set; }
        public object Shadow { get; set; }
        public object Size { get; set; }
        public object Strikethrough { get; set; }
        public object Subscript { get; set; }
        public object Superscript { get; set; }
        public object FillColorIndex { get; set; }
        public object FillColor { get; set; }
        public object ThemeColor { get; set; }
        public object TintAndShade { get; set; }
        public object PatternColorIndex { get; set; }
        public object PatternColor { get; set; }
        public object PatternThemeColor { get; set; }
        public object Pattern { get; set; }
        public object BordersLineStyle { get; set; }
        public object BordersColorIndex { get; set; }
        public object BordersColor { get; set; }
        public object BordersWeight { get; set; }
        public object HorizontalAlignment { get; set; }
        public object VerticalAlignment { get; set; }
        public object WrapText { get; set; }
        public object ShrinkToFit { get; set; }
        public object MergeCells { get; set; }
        public object ReadingOrder { get; set; }
        public object Orientation { get; set; }
        public bool HasComment { get; set; }
        public string TextComment { get; set; }
        public float CommentWidth { get; set; }
        public float CommentHeight { get; set; }

        public void Copy(UserDefinedColumnFormating source)
        {
            // Reflection visits every public property, so a property added to this class is copied
            // without changing this loop; a null source makes GetValue throw, and values are
            // assigned, not cloned.
            foreach (var property in GetType().GetProperties())
            {
                property.SetValue(this, property.GetValue(source));
            }
        }
    }
}

using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// The data source a formula reads from: its type, its display text and the two-letter prefix
    /// that starts the formula text. Two instances with the same type and description are equal,
    /// so a source picked from a list matches the one parsed from a formula.
    /// </summary>
    public class FormulaDataSourceInfo
    {
        public FormulaDataSourceTypes DataSourceType { get; set; }
        public string Description { get; set; }
        public string FormulaPrefix { get; set; }

        public FormulaDataSourceInfo Copy(FormulaDataSourceInfo source)
        {
            return new FormulaDataSourceInfo
            {
                DataSourceType = source.DataSourceType,
                Description = source.Description,
                FormulaPrefix = source.FormulaPrefix
            };
        }

        public override bool Equals(object obj)
        {
            var other = obj as FormulaDataSourceInfo;
            return other != null && other.DataSourceType == DataSourceType && other.Description == Description;
        }

        public override int GetHashCode()
        {
            return ((int)DataSourceType * 397) ^ (Description ?? string.Empty).GetHashCode();
        }
    }
}

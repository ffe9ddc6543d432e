using System;
using GarneBex.BusinessObjects.Enumerations;
using System.Diagnostics.CodeAnalysis;

namespace GarneBex.BusinessObjects.TrialBalance.GridConfig
{
    /// <summary>
    /// Encapsulates all information about a trial balance column.
    /// </summary>
    public class TrialBalanceGridColumn
    {
        public TbFieldType ColType { get; set; }

        public string Name { get; set; }

        public Type ColDataType { get; set; }

        /// <summary>
        /// Index combined with ColType to resolve the database column name.
        /// </summary>
        public int ColDbIndex { get; set; }

        /// <summary>
        /// Screen position, kept separate from ColDbIndex so columns can be reordered without
        /// changing the database mapping.
        /// </summary>
        public int DisplayIndex { get; set; }

        public bool Hidden { get; set; }

        public int Width { get; set; }

        public object DefaultValue { get; set; }

        public TrialBalanceGridHeaderConfig HeaderConfig { get; set; }

        /// <summary>
        /// Returns the SQL column name from the database schema definitions. 
        /// </summary>
        public string GetDbColName()
        {
            // The name depends only on ColType and ColDbIndex; the display settings do not affect
            // it.
            return TbDbColumnName.GetDbColumnName(this.ColType, this.ColDbIndex, false);
        }

    }

}

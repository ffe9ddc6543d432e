/*
 * Stores a tab grid column's name, width and header height.
 */
using System;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TbTabColumnConfig
    {
        public TbTabColumnConfig()
        {
            // The default is read at construction, so changing the public static value affects
            // only configs created afterwards.
            HeaderHeight = DefaultGridHeaderHeight;
        }
        public string ColumnName { get; set; }
        public double Width { get; set; }
        public Double HeaderHeight { get; set; }
        public static int DefaultGridHeaderHeight = 24;
    }
}

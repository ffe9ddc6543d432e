/*
 * Event arguments that hand a System.Data.DataTable to handlers through Table.
 */
using System;

namespace GarneBex.OfficeCommon.BusinessObjects
{
    public class DataTableEventArgs : EventArgs
    {
        public System.Data.DataTable Table { get; set; }
    }
}

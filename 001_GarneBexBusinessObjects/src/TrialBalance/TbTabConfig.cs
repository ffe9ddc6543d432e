/*
 * Holds one trial balance tab's saved view state: filters, sort, paging, top account, splitter
 * position and per-column layout. The constructor creates empty lists and a fresh sort object, so
 * callers can append without null checks. The two export methods turn ColumnInfo into an XML
 * string or a DataTable that carry the same three values per column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using GarneBex.BusinessObjects.TrialBalance.Filter;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.BusinessObjects.UserInterface;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TbTabConfig
    {
        public string TabName { get; set; }

        public int PageNumber { get; set; }

        public DateTime TimeLastAccessed { get; set; }

        public List<FilterDetail> FilterDetails { get; set; }

        public TrialBalanceGridSortInfo SortInfo { get; set; }

        public int PageSize { get; set; }

        public int TopAccount { get; set; }

        public List<TbTabColumnConfig> ColumnInfo { get; set; }

        public int SplitterBarPosition { get; set; }

        public int TbConfigKey { get; set; }


        public TbTabConfig()
        {
            FilterDetails = new List<FilterDetail>();
            SortInfo = new TrialBalanceGridSortInfo();
            ColumnInfo = new List<TbTabColumnConfig>();
            PageNumber = 0;
            PageSize = 0;
            TopAccount = 0;
        }

        /// <summary>
        /// Creates an xml description of the columns to be xml string
        /// </summary>
        public string CreateColumnDetailXml()
        {
            // Each column becomes a column element with name, width and header_height children.
            // Sizes are floored to whole numbers, so 120.7 becomes 120 and -0.5 becomes -1. An
            // empty ColumnInfo yields only an empty columns element.
            XDocument doc = new XDocument(
                new XElement("columns",
                        this.ColumnInfo.Select(
                            detail => new XElement("column",
                                new XElement("name", detail.ColumnName),
                                new XElement("width", (int) Math.Floor(detail.Width)),
                                new XElement("header_height", (int) Math.Floor(detail.HeaderHeight))))));

            return doc.ToString();
        }

        /// <summary>
        /// Creates an ADONET DataTable object to describe columns in the database. 
        /// </summary>
        public DataTable CreateColumnDetailDataTable()
        {

            // Columns added by name alone are string columns, so the floored integers are stored
            // as converted text. Rows follow ColumnInfo order.
            DataTable results = new DataTable();
            results.Columns.Add("column_name");
            results.Columns.Add("column_width");
            results.Columns.Add("column_header_height");

            foreach (TbTabColumnConfig detail in this.ColumnInfo)
            {
                DataRow row = results.NewRow();
                row["column_name"] = detail.ColumnName;
                row["column_width"] = (int)Math.Floor(detail.Width);
                row["column_header_height"] = (int)Math.Floor(detail.HeaderHeight);
                results.Rows.Add(row);
            }

            return results;

        }


     
    }

}

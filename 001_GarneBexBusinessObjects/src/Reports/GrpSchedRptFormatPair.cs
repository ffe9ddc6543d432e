/*
 * Pairs a report format value with its display text.
 */
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Reports
{
    public class GrpSchedRptFormatPair
    {
        public GrpSchedRptFormat Format { get; set; }
        public string Description { get; set; }
    }
}

/*
 * Supplies a fixed, ordered list of four group schedule report formats, each pairing display text
 * with a GrpSchedRptFormat value; the constructor fills Pairs and callers read the list or replace
 * it.
 */
using System.Collections.ObjectModel;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Reports;

namespace GarneBex.OfficeCommon.Services
{
    
    public class GrpSchedRptFormatList
    {

        #region Public Properties 

        /// <summary>
        /// Public setter, so a caller can swap out the whole list built by the constructor.
        /// </summary>
        public Collection<GrpSchedRptFormatPair> Pairs { get; set; }

        #endregion
      
        #region Public Methods 

        public GrpSchedRptFormatList()
        {
            // The order of the four pairs here is the order they appear in the collection.
            Pairs = new Collection<GrpSchedRptFormatPair>
            {
                new GrpSchedRptFormatPair
                {
                    Description = "Code Summary",
                    Format = GrpSchedRptFormat.CodeSummary
                },
                new GrpSchedRptFormatPair
                {
                    Description = "Code with Account Detail",
                    Format = GrpSchedRptFormat.CodeAcctDetail
                },
                new GrpSchedRptFormatPair
                {
                    Description = "Subcode Summary",
                    Format = GrpSchedRptFormat.SubcodeSummary
                },
                new GrpSchedRptFormatPair
                {
                    Description = "Subcode with Account Detail",
                    Format = GrpSchedRptFormat.SubcodeAcctDetail
                }
            };
        }
        
        #endregion        
    }
}

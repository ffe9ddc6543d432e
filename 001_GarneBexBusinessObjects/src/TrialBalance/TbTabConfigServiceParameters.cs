/*
 * Holds a single trial balance key, with no other parameters or logic.
 */
using System.ComponentModel.DataAnnotations;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TbTabConfigServiceParameters
    {
        public int TrialBalanceKey { get; set; }
    }
}

/*
 * Pairs a tab configuration with the service parameters that identify its trial balance.
 */
using System.ComponentModel.DataAnnotations;


namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TbTabConfigServiceData
    {
        public TbTabConfigServiceParameters ServiceParams { get; set; }

        public TbTabConfig Config { get; set; }
    }
}

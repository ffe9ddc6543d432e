/*
 * Describes one grid configuration setup error: its type, the list index it refers to, and its
 * message.
 */
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.TrialBalance
{
    public class TbGridConfigSetupViewError
    {
        public TbGridCfgSetupViewErrorType ErrorType { get; set; }
        public int ListIndex { get; set; }
        public string ErrorText { get; set; }
    }
}

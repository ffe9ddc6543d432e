/*
 * Plain record of a selected fund: its id, code text, subcode text and description.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundSelected
    {
        public int Id { get; set; }
        public string CodeText { get; set; }
        public string SubcodeText { get; set; }
        public string Description { get; set; }
    }
}

/*
 * Plain record pairing an id and display text with a FundSetFilterType.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundSheetSelected
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public FundSetFilterType FundSetFilterType { get; set; }
    }
}

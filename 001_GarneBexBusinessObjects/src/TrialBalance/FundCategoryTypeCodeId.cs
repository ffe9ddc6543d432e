/*
 * Pairs a category id and a type id with the FundGroupCode object they go with.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
    public class FundCategoryTypeCodeId
    {
        public int CategoryId { get; set; }
        public int TypeId { get; set; }
        public FundGroupCode FundGroupCode { get; set; }
    }
}

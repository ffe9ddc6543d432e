/*
 * FundSetFilterType has no None: its default 0 is Fund, while FundFilterType's 0 is None.
 */
namespace GarneBex.BusinessObjects.TrialBalance
{
	public enum FundSetFilterType
	{
		Fund = 0,
		SubFund = 1
	}

	public enum FundFilterType
	{
		None = 0,
		FundCategory = 1,
		FundType = 2,
		FundCodeSubcode = 3,
		FundCode = 4,
		FundSet = 5
	}
}

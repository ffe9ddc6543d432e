
/*
 * The two enums share names but not values: Include is 1 in RollForwardIntegrationType, and
 * casting that 1 to RollForwardType yields Exclude.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
	public enum RollForwardIntegrationType
	{
		NotApplicable = 0,
		Include = 1,
		NewWithout = 2,
		NewWith = 3,
		Exclude = 4,
		DetermineInCpe = 15,
	}

	public enum RollForwardType
	{
		Include = 0,
		Exclude = 1,
		ReplaceFromSmart = 2,
		ReplaceFromCpt = 3,
		ReplaceWithPlaceholder = 4,
		DetermineInCpe = 5,
		NewWith = 6,
		NewWithout = 7,
		NotApplicable = 8,
	}
}

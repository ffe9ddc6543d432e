/*
 * UserType has implicit values, System 0 and User 1, so reordering changes them.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
	public enum UserType
	{
		System,
		User
	}

	public enum UserColumnType
	{
		None = 0,
		DisplayName = 1,
		LoginName = 2
	}

	public enum UserStatusType
	{
		None = 0,
		Active = 1,
		Locked = 2,
		Disabled = 3
	}
}

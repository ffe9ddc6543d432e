/*
 * Numeric environment codes; the values 2 and 3 are not assigned.
 */
namespace GarneBex.Resources.Web
{
	public enum AfEnvironmentType : int
	{
		None = 0,
		Localhost = 1,
		Qa = 4,
		Prod = 5,
		Ci = 6,
		Demo = 7,
        Qed = 8
	}
}

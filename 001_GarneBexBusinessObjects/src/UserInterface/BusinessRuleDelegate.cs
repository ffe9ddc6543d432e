namespace GarneBex.BusinessObjects.UserInterface
{
	/// <summary>
	/// Used by business rule methods to return condition results.  Return true if a condition is met. Returns false otherwise.
	/// </summary>
	public delegate bool BusinessRuleDelegate();
}

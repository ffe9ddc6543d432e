/*
 * Lists filter comparison operators with explicit values running 0 to 17 without gaps. A stored
 * number such as 9 therefore always reads back as IsBetween, whatever order the members are
 * written in.
 */
namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum FilterFieldComparisonIndex
    {
        None = 0,
        Is = 1,
        IsNot = 2,
        IsGreaterThan = 3,
        IsGreaterThanOrEqual = 4,
        IsLessThan = 5,
        IsLessThanOrEqual = 6,
        IsBlank = 7,
        IsNotBlank = 8,
        IsBetween = 9,
        MatchesPattern = 10,
        StartsWith = 11,
        Contains = 12,
        InTheList = 13,
        NotInTheList = 14,
        IsNull = 15,
        EqualsNumericValue = 16,
        NullAndNotNull = 17
    }
}

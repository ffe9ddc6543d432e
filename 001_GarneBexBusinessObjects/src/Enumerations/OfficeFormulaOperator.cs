namespace GarneBex.BusinessObjects.Enumerations
{
    /// <summary>
    /// The GarneBex.BusinessObjects.Enumerations namespace contains enumeration types.
    /// </summary>
    public enum OfficeFormulaOperator
    {
        /// <summary>
        /// Zero means no operator.
        /// </summary>
        None = 0,
        Add = 1,
        Subtract = 2,
        Multiply = 3,
        Divide = 4
    }
}

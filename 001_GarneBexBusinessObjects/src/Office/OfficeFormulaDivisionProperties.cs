using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This code represents an Office Formula Division Property.
    /// </summary>
    public class OfficeFormulaDivisionProperties : OfficeFormulaTextPropertiesBase
    {
        /// <summary>
        /// Gets or sets the division variable type.
        /// </summary>
        public string DivisionVariableType { get; set; }

        /// <summary>
        /// Constructor for the <see cref="OfficeFormulaDivisionProperties"/> class.
        /// </summary>
        public OfficeFormulaDivisionProperties()
        {
            this.FormulaType = OfficeFormulaType.DivisionProperties;
            this.FormulaTypePrefix = OfficeFormulaConstants.DivsisionPropertiesAbbreviation;
        }

        /// <summary>
        /// Implementation of the deep parsing for the Division Properties formula.
        /// </summary>
        public override void DeepParse()
        {
            // Only the primary clause is parsed; this formula type has no detail clause.
            ParsePrimaryClause();
        }

        /// <summary>
        /// Converts the parsed in formula to a summary object.
        /// </summary>
        /// <returns></returns>
        public override OfficeFormulaSummary ConvertToFormulaSummary()
        {
            // Reads parts 0 to 2 without the length check, so with fewer than three primary parts
            // this throws IndexOutOfRangeException.
            return new OfficeFormulaSummary
            {
                DataSourceInfo =
                        new FormulaDataSourceInfo
                            {
                                DataSourceType = FormulaDataSourceTypes.DivisionBinder,
                                Description = OfficeFormulaConstants.DivisionProperties,
                                FormulaPrefix = OfficeFormulaConstants.DivsisionPropertiesAbbreviation
                            },
                BalanceType = null,
                IsAmountType = false,
                IsTextType = true,
                Name = PrimaryClauseParts[0],
                Period = null,
                ResultType = PrimaryClauseParts[1],
                Year = null,
                DivisionDisplayName = PrimaryClauseParts[2]
            };
        }

        /// <summary>
        /// Parses out the variable type and division display name.
        /// </summary>
        private void ParsePrimaryClause()
        {
            // Layout is variable type, result type, division display name. Shorter clauses leave
            // the properties unset.
            if (this.PrimaryClauseParts.Length < 3)
            {
                return;
            }

            this.DivisionVariableType = this.PrimaryClauseParts[0];

            this.DivisionDisplayName = this.PrimaryClauseParts[2];
        }
    }
}

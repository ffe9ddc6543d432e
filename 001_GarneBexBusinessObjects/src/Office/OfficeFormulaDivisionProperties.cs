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
            // Reads parts 0 to 2; parts missing from a shorter primary clause are left null.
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
                Name = PrimaryClauseParts.Length > 0 ? PrimaryClauseParts[0] : null,
                Period = null,
                ResultType = PrimaryClauseParts.Length > 1 ? PrimaryClauseParts[1] : null,
                Year = null,
                DivisionDisplayName = PrimaryClauseParts.Length > 2 ? PrimaryClauseParts[2] : null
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

using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This code represents an Office Formula Consolidation Property.
    /// </summary>
    public class OfficeFormulaConsolidationProperties : OfficeFormulaTextPropertiesBase
    {
        /// <summary>
        /// Gets or sets the consolidated variable type.
        /// </summary>
        public string ConsolidatedVariableType { get; set; }

        /// <summary>
        /// Constructor for the <see cref="OfficeFormulaConsolidationProperties"/>
        /// class.
        /// </summary>
        public OfficeFormulaConsolidationProperties()
        {
            this.FormulaType = OfficeFormulaType.ConsolidationProperties;
            this.FormulaTypePrefix = OfficeFormulaConstants.ConsolidationPropertiesAbbreviation;
        }
        
        /// <summary>
        /// Implementation of the deep parsing for the Consolidation Properties formula.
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
            // Reads parts 0 to 2 when present; missing parts are left null.
            return new OfficeFormulaSummary
            {
                DataSourceInfo =
                        new FormulaDataSourceInfo
                            {
                                DataSourceType = FormulaDataSourceTypes.ConsolidatedBinder,
                                Description = OfficeFormulaConstants.ConsolidationProperties,
                                FormulaPrefix = OfficeFormulaConstants.ConsolidationPropertiesAbbreviation
                            },
                BalanceType = null,
                IsAmountType = false,
                IsTextType = true,
                Name = PrimaryClauseParts.Length > 0 ? PrimaryClauseParts[0] : null,
                Period = null,
                ResultType = PrimaryClauseParts.Length > 1 ? PrimaryClauseParts[1] : null,
                Year = null,
                SubsidiaryName = PrimaryClauseParts.Length > 2 ? PrimaryClauseParts[2] : null
            };
        }

        /// <summary>
        /// Parses out the variable type and subsidiary name.
        /// </summary>
        private void ParsePrimaryClause()
        {
            // Layout is variable type, result type, subsidiary name. Shorter clauses leave the
            // properties unset.
            if (this.PrimaryClauseParts.Length < 3)
            {
                return;
            }

            this.ConsolidatedVariableType = this.PrimaryClauseParts[0];

            this.SubsidiaryName = this.PrimaryClauseParts[2];
        }
    }
}

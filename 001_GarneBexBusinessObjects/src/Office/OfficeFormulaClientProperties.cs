using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This code represents an Office Formula Client Property, for example:
    /// =AfText("CP<Client Name>Text")
    /// </summary>
    public class OfficeFormulaClientProperties : OfficeFormulaTextPropertiesBase
    {
        /// <summary>
        /// Constructor for the <see cref="OfficeFormulaClientProperties"/>
        /// class.
        /// </summary>
        public OfficeFormulaClientProperties()
        {
            // Sets the type and "CP" prefix that identify client properties, for example CP<Client
            // Name>Text.
            this.FormulaType = OfficeFormulaType.ClientProperties;
            this.FormulaTypePrefix = OfficeFormulaConstants.ClientPropertiesAbbreviation;
        }
    }
}

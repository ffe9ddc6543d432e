using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This code represents an Office Formula Firm Property, for example:
    /// =AfText("FP<Firm Name>Text")
    /// </summary>
    public class OfficeFormulaFirmProperties : OfficeFormulaTextPropertiesBase
    {
        /// <summary>
        /// Constructor for the <see cref="OfficeFormulaFirmProperties"/>
        /// class.
        /// </summary>
        public OfficeFormulaFirmProperties()
        {
            // Sets the type and "FP" prefix that identify firm properties, for example FP<Firm
            // Name>Text.
            this.FormulaType = OfficeFormulaType.FirmProperties;
            this.FormulaTypePrefix = OfficeFormulaConstants.FirmPropertiesAbbreviation;
        }
    }
}

using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This code represents an Office Formula Binder Property, for example:
    /// =AfText("BP<Engagement Name>Text")
    /// </summary>
    public class OfficeFormulaBinderProperties : OfficeFormulaTextPropertiesBase
    {
        /// <summary>
        /// Constructor for the <see cref="OfficeFormulaBinderProperties"/>
        /// class.
        /// </summary>
        public OfficeFormulaBinderProperties()
        {
            // Sets the type and "BP" prefix that identify engagement properties, for example
            // BP<Engagement Name>Text.
            this.FormulaType = OfficeFormulaType.BinderProperties;
            this.FormulaTypePrefix = OfficeFormulaConstants.BinderPropertiesAbbreviation;
        }
    }
}

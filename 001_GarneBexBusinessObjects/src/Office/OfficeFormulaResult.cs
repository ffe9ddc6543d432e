using System;
using GarneBex.BusinessObjects.Enumerations;

namespace GarneBex.BusinessObjects.Office
{
    /// <summary>
    /// This class represents a result of an office formula.
    /// </summary>
    public class OfficeFormulaResult : UserInterface.BusinessObjectBase
    {
        /// <summary>
        /// Gets or sets the theoretical value of the formula.
        /// </summary>
        public string Formula { get; set; }
        /// <summary>
        /// Gets or sets the resulting value of the formula.
        /// </summary>
        public object Result { get; set; }
        
        /// <summary>
        /// Does nothing, so copying into this object leaves Formula and Result as they were.
        /// </summary>
        public override void Copy(UserInterface.BusinessObjectBase sourceObject)
        {
            // Not used.
        }

        /// <summary>
        /// Defines the business rules.
        /// </summary>
        protected override void DefineBusinessRules()
        {
            // Not used.
        }
    }
}

/*
 * Request carrying a set of formula strings and the binder they are evaluated against.
 */
using System.Collections.ObjectModel;

namespace GarneBex.BusinessObjects.Office
{
	public class OfficeMultiFormulaRequest
	{
		#region Public Properties

		public Collection<string> Formulas { get; set; }
		public OfficeTargetBinderInfo CurrentBinderInfo { get; set; }

		#endregion
	}
}

namespace GarneBex.WordAddIn
{
	[System.Diagnostics.DebuggerNonUserCode]
	[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
	internal sealed partial class Globals
	{
		private static ThisRibbonCollection _ribbons;

		private Globals()
		{
		}

		internal static GarneBexWordAddIn GarneBexWordAddIn { get; set; }

		internal static Microsoft.Office.Tools.Word.ApplicationFactory Factory { get; set; }

		internal static ThisRibbonCollection Ribbons
		{
			get
			{
				if (_ribbons == null)
				{
					_ribbons = new ThisRibbonCollection(Factory.GetRibbonFactory());
				}

				return _ribbons;
			}
		}
	}
}

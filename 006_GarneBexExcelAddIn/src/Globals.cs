namespace GarneBex.ExcelAddIn
{
    /// <summary>
    /// The objects that Visual Studio generates for a VSTO add-in: the host's factory, the add-in
    /// and its ribbons.
    /// </summary>
    internal sealed partial class Globals
    {
        private static ThisRibbonCollection _ribbons;

        private Globals()
        {
        }

        internal static Microsoft.Office.Tools.Excel.ApplicationFactory Factory { get; set; }

        internal static GarneBexAddIn GarneBexAddIn { get; set; }

        internal static ThisRibbonCollection Ribbons
        {
            get { return _ribbons ?? (_ribbons = new ThisRibbonCollection(Factory.GetRibbonFactory())); }
        }
    }

    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory)
            : base(factory)
        {
        }
    }
}

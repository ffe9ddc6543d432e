using System.Runtime.InteropServices;

namespace GarneBex.ExcelAutomation
{
    /// <summary>
    /// The worksheet functions Excel calls through ExcelFns: =AfText("...") and =AfAmount("...").
    /// </summary>
    [ComVisible(true)]
    [Guid("6B1C2F4E-3D5A-4E7B-9C8D-0F1A2B3C4D5E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAFExcelFormulas
    {
        string AfText(string formula);

        double AfAmount(string formula);
    }
}

/*
 * Excel worksheet functions, exposed through COM, that return text or a number for a formula
 * string. Each call hands the work to a data provider taken from a separately loaded COM add-in.
 * Excel passes its application object to OnConnection, and each function call then fetches the
 * provider lazily. The function reads a cached result or asks the provider to compute one. If the
 * provider is missing or its token check fails, the functions return the calling cell's current
 * contents instead. OnConnection must run before any function call, because both the fallback and
 * the provider lookup use the stored application.
 */
using System;
using System.Runtime.InteropServices;
using GarneBex.Office.Services;
using GarneBex.OfficeCommon.Services;
using Extensibility;
using Microsoft.Win32;

namespace GarneBex.ExcelAutomation
{
    [Guid("473DA65F-0266-4B2C-B25B-47152BC0AFFF")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IAFExcelFormulas))]
    public class ExcelFns : IAFExcelFormulas, IDTExtensibility2
    {
        /// <summary>
        /// Late-bound provider object. It stays null until TryGetDataProvider succeeds and is
        /// cleared on disconnection.
        /// </summary>
        private dynamic _garneBexDataProvider;
        private dynamic _application;

        [ComVisible(true)]
        public string AfText(string formula)
        {
            if (!TryGetDataProvider())
            {
                // Returning the caller cell's displayed text keeps the last shown value instead of
                // producing an error.
                return Convert.ToString(_application.Caller.Text);
            }
            string result;
            object data;
            if (!_garneBexDataProvider.IsTokenValid())
            {
                // With an invalid token, a default value parsed from the formula wins over the
                // cell's current text, if that default is not empty.
                var defaultValue = ExcelFormulaBuilder.ParseFormulaForDefaultValue(formula);
                if (!string.IsNullOrEmpty(defaultValue))
                    return defaultValue;
                return Convert.ToString(_application.Caller.Text);
            }
            result = string.Empty;

            if (!SecurityService.Instance.IsAuthTokenValid())
            {
                var defaultValue = ExcelFormulaBuilder.ParseFormulaForDefaultValue(formula);
                if (!string.IsNullOrEmpty(defaultValue))
                    return defaultValue;
            }

            // A non-null cache hit skips the provider's data fetch entirely.
            data = _garneBexDataProvider.GetFormulaResultFromCache(formula);

            if (data == null)
            {
                result = _garneBexDataProvider.GetTextData(formula, true);
            }
            else
            {
                result = Convert.ToString(data);
            }

            // The provider reports failure with a sentinel string. A match is thrown as an
            // exception rather than returned as text.
            if (result == _garneBexDataProvider.GetInvalidTextFormulaErrorValue())
            {
                throw new InvalidOperationException("Error processing GarneBex formula.");
            }

            return result;
        }

        [ComVisible(true)]
        public double AfAmount(string formula)
        {
            if (!TryGetDataProvider())
            {
                return Convert.ToDouble((object)_application.Caller.Value2);
            }

            if (!_garneBexDataProvider.IsTokenValid())
            {
                return Convert.ToDouble((object)_application.Caller.Value2);
            }

            double result;
            object data = _garneBexDataProvider.GetFormulaResultFromCache(formula);

            if (data == null)
            {
                result = _garneBexDataProvider.GetNumericData(formula, true);
            }
            else
            {
                // Only cached values are compared with the sentinel here. Results from
                // GetNumericData are returned as they are.
                if (data.ToString() == _garneBexDataProvider.GetInvalidTextFormulaErrorValue())
                {
                    throw new InvalidOperationException(
                        "Could not process the GarneBex formula.");
                }

                result = Convert.ToDouble(data);
            }

            return result;
        }

        [ComRegisterFunction]
        public static void RegisterFunction(Type type)
        {
            // Creates the Programmable subkey under the class's CLSID, which Excel reads to list
            // automation add-ins.
            Registry.ClassesRoot.CreateSubKey(GetSubKeyName(type, "Programmable"));
            var key = Registry.ClassesRoot.OpenSubKey(GetSubKeyName(type, "InprocServer32"), true);
            if (key == null)
            {
                throw new NullReferenceException("Couldn't create registry key");
            }
            // Sets the default value of InprocServer32 to mscoree.dll so the .NET runtime hosts
            // the class when Excel loads it.
            key.SetValue("", System.Environment.SystemDirectory + @"\mscoree.dll", RegistryValueKind.String);
        }

        private static string GetSubKeyName(Type type, string subKeyName)
        {
            var s = new System.Text.StringBuilder();
            // For this type the result is
            // CLSID\{473DA65F-0266-4B2C-B25B-47152BC0AFFF}\Programmable. ToUpper is needed because
            // Guid.ToString yields lowercase.
            s.Append(@"CLSID\{");
            s.Append(type.GUID.ToString().ToUpper());
            s.Append(@"}\");
            s.Append(subKeyName);
            return s.ToString();
        }

        private bool TryGetDataProvider()
        {
            // The provider is cached after the first success. While the field stays null, every
            // call retries the lookup.
            if (_garneBexDataProvider != null) return true;
            object progId = "GarneBex.ExcelAddIn";
            try
            {
                // Item takes the ProgID by ref, which is why it is held in an object local. Any
                // exception from the lookup counts as not found.
                _garneBexDataProvider =
                    _application.COMAddins.Item(ref progId).Object;
                if (_garneBexDataProvider != null) return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void OnConnection(Object application, Extensibility.ext_ConnectMode connectMode, Object addInInst, ref Array custom)
        {
            // The stored host application is needed for the caller fallbacks and the provider
            // lookup.
            _application = application;
        }

        public void OnDisconnection(Extensibility.ext_DisconnectMode RemoveMode, ref Array custom)
        {
            // Clearing both fields forces a fresh provider lookup after reconnection.
            _application = null;
            _garneBexDataProvider = null;
        }

        /// <summary>
        /// The remaining IDTExtensibility2 events need no work.
        /// </summary>
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }
    }
}

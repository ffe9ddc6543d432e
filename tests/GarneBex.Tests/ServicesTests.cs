/*
 * Runs the service layer against a BackEndServer listening on a loopback port. The tests cover
 * sign-in and sign-out through SecurityService, OfficeDataProvider reads and writes for a binder
 * found from a document token, VariableDefinitionDataProvider lookups, grid config defaults and
 * the progress bar dialog. ServiceFixture starts the server once, points the service URL
 * environment variable at it and is shared by every class in the Service collection. Because
 * SecurityService and UrlBuilder are singletons, those tests run one at a time, and any test
 * needing a session calls SignIn or Provider so an earlier logout does not carry over.
 * GridColumnSetupTests needs no server.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Office;
using GarneBex.BusinessObjects.Reports;
using GarneBex.BusinessObjects.Roles;
using GarneBex.BusinessObjects.TrialBalance.GridConfig;
using GarneBex.OfficeCommon.Dialogs;
using GarneBex.OfficeCommon.Services;
using GarneBex.Presenters.Web;
using GarneBex.Stubs.Server;
using Xunit;

namespace GarneBex.Tests
{
    /// <summary>
    /// The back-end stand-in on a free loopback port, with GARNEBEX_SERVICE_URL pointing at it
    /// before SecurityService is first used. The collection runs alone, since UrlBuilder is shared.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Credentials used for every sign-in in the collection, and for the wrong-password test's
        /// user.
        /// </summary>
        public const string User = "alice@firm.test", Password = "alice-pass1";
        public readonly BackEndServer Server = new BackEndServer();
        public readonly string Url;

        public ServiceFixture()
        {
            // Binding to port 0 lets the OS choose a free port; the listener is stopped once its
            // number is read, and BackEndServer is started on that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server.Start(port);
            Url = "http://127.0.0.1:" + port;
            // The variable is named through SecurityService.ServiceUrlSetting, so the fixture and
            // the service use the same setting name.
            Environment.SetEnvironmentVariable(SecurityService.ServiceUrlSetting, Url);
        }

        /// <summary>
        /// Logs in only when no valid token exists, so many tests can call it without signing in
        /// each time. A failed login fails the calling test through Assert.True.
        /// </summary>
        public void SignIn()
        {
            bool isUriException;
            if (!SecurityService.Instance.IsAuthTokenValid())
                Assert.True(SecurityService.Instance.Login(User, Password, "oberon", out isUriException));
        }

        /// <summary>A provider on the binder of a workbook's DocToken, as the Excel add-in sets it up.</summary>
        public OfficeDataProvider Provider(string docToken)
        {
            // The binder info is fetched by posting the token with the current auth token, so
            // SignIn has to run first or there is no token to send.
            SignIn();
            return new OfficeDataProvider
            {
                TargetBinderInfo = new RestServiceInvokeOperation<string, OfficeTargetBinderInfo>(SecurityService.Instance.GetCurrAuthToken())
                    .PostSync("DocumentManagement/GetDocInfoFromToken", docToken)
            };
        }

        /// <summary>
        /// xUnit disposes a collection fixture after the collection's last test, so the server is
        /// stopped once for all these classes.
        /// </summary>
        public void Dispose() => Server.Stop();
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running beside other collections, so the
    /// shared singletons and environment variable are not changed under it.
    /// </summary>
    [CollectionDefinition("Service", DisableParallelization = true)]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    [Collection("Service")]
    public class SecurityServiceTests
    {
        private readonly ServiceFixture _service;

        public SecurityServiceTests(ServiceFixture service) => _service = service;

        [Fact]
        public void LoginTakesTheTokenAndRaisesSuccessfulLoginOnce()
        {
            // Logging out first makes Login perform a real sign-in, so the handler counts exactly
            // the event that sign-in raises.
            SecurityService.Instance.LogOut();
            var raised = 0;
            EventHandler handler = (s, e) => raised++;
            SecurityService.Instance.SuccessfulLoginCompleted += handler;
            try
            {
                bool isUriException;
                Assert.True(SecurityService.Instance.Login(ServiceFixture.User, ServiceFixture.Password, "oberon", out isUriException));
                Assert.Equal(1, raised);
                Assert.True(SecurityService.Instance.IsAuthTokenValid());
                Assert.True(SecurityService.Instance.AlreadyHasLoginCredentials(ServiceFixture.User));
                Assert.False(SecurityService.Instance.AlreadyHasLoginCredentials("bob@firm.test"));
                // The web server URL is the fixture URL with /Login appended.
                Assert.Equal(_service.Url + "/Login", SecurityService.Instance.GetAFWebServerUrl());
            }
            finally
            {
                // The handler is removed in finally, so a failed assertion does not leave it
                // attached to the singleton for later tests.
                SecurityService.Instance.SuccessfulLoginCompleted -= handler;
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAsNoConnectionError()
        {
            SecurityService.Instance.LogOut();
            bool isUriException;
            // A refused password gives false with isUriException false. That flag tells a refused
            // login apart from the unreachable service in the next test, where it is true.
            Assert.False(SecurityService.Instance.Login(ServiceFixture.User, "wrong", "oberon", out isUriException));
            Assert.False(isUriException);
            Assert.False(SecurityService.Instance.IsAuthTokenValid());
        }

        [Fact]
        public void UnreachableServiceIsAConnectionError()
        {
            SecurityService.Instance.LogOut();
            // The port was free a moment ago and has no listener now, so connecting to it fails.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var dead = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Points all four URLs at the dead address; the finally block loads the fixture URL
            // back for the rest of the collection.
            UrlBuilder.Instance.Load(dead, dead, dead, dead);
            try
            {
                bool isUriException;
                Assert.False(SecurityService.Instance.Login(ServiceFixture.User, ServiceFixture.Password, "oberon", out isUriException));
                Assert.True(isUriException);
            }
            finally
            {
                UrlBuilder.Instance.Load(_service.Url, _service.Url, _service.Url, _service.Url);
            }
        }

        [Fact]
        public void LogOutEndsTheSessionAndRaisesLogoutCompleted()
        {
            // Signs in first so LogOut has a session to end.
            _service.SignIn();
            var raised = false;
            EventHandler handler = (s, e) => raised = true;
            SecurityService.Instance.LogoutCompleted += handler;
            SecurityService.Instance.LogOut();
            SecurityService.Instance.LogoutCompleted -= handler;

            Assert.True(raised);
            Assert.False(SecurityService.Instance.IsAuthTokenValid());
            // After logout the token is null, not just invalid.
            Assert.Null(SecurityService.Instance.GetCurrAuthToken());
        }
    }

    [Collection("Service")]
    public class OfficeDataProviderTests
    {
        private const string Cash = "AN<1010'Balance><Amount'Unadjusted'CP'C'>";
        private readonly ServiceFixture _service;

        public OfficeDataProviderTests(ServiceFixture service) => _service = service;

        [Fact]
        public void LoadsTickmarks()
        {
            // Provider signs in and resolves the binder for this token. That binder has four
            // tickmarks, the one with key 2 described as Footed.
            var tickmarks = _service.Provider("acme-leadsheet").GetTickmarksCollection();
            Assert.Equal(4, tickmarks.Count);
            Assert.Equal("Footed", tickmarks.Single(t => t.TickmarkKey == 2).Description);
        }

        [Fact]
        public void ResolvedFormulasAreAnsweredFromTheCache()
        {
            const string name = "BP<Engagement Name'Description><Text>";
            var provider = _service.Provider("acme-leadsheet");
            // Both formulas are resolved in one call, and their answers are kept in the provider's
            // cache.
            provider.ResolveFormulas(new Collection<string> { Cash, name });
            // Without a session no request can be made, so these answers come from the cache.
            SecurityService.Instance.ClearCurrAuthToken();

            Assert.Equal(52000d, provider.GetNumericData(Cash));
            Assert.Equal("Acme Manufacturing 2024 Audit", provider.GetTextData(name));
            Assert.Equal(52000d, Convert.ToDouble(provider.GetFormulaResultFromCache(Cash)));
            // A formula that was never resolved through this provider is not in the cache and
            // gives null.
            Assert.Null(provider.GetFormulaResultFromCache("AN<9999'Balance><Amount'Unadjusted'CP'C'>"));
        }

        [Fact]
        public void AFormulaTheServiceCannotEvaluateGivesTheErrorValue()
        {
            const string unknown = "AN<9999'Balance><Amount'Unadjusted'CP'C'>";
            var provider = _service.Provider("acme-leadsheet");

            // An unresolvable formula gives the provider's invalid-text value as text and 0 as a
            // number, and it makes HasInvalidFormulas true.
            Assert.Equal(provider.GetInvalidTextFormulaErrorValue(), provider.GetTextData(unknown));
            Assert.Equal(0d, provider.GetNumericData(unknown));
            Assert.True(provider.HasInvalidFormulas());
        }

        [Fact]
        public void SavedReportOptionsAreReadBack()
        {
            var provider = _service.Provider("acme-tb");
            var options = provider.GetTbReportOptions();
            // Key 0 is sent so that the returned key, checked to be above 0, comes from the save.
            // Flipping IncludeZeroBalance gives a value that differs from what was loaded, so the
            // read-back proves the save.
            options.ReportOptionsKey = 0;
            options.IncludeZeroBalance = !options.IncludeZeroBalance;

            var key = provider.SaveTrialBalanceReportOptions(options);
            Assert.True(key > 0);
            // The next read uses the binder's ReportOptionKey, so setting it to the new key makes
            // GetTbReportOptions return the saved options.
            provider.TargetBinderInfo.ReportOptionKey = key;
            var read = provider.GetTbReportOptions();
            Assert.Equal(key, read.ReportOptionsKey);
            Assert.Equal(options.IncludeZeroBalance, read.IncludeZeroBalance);
        }

        [Fact]
        public void GetsTheReportData()
        {
            // Only checks that the result contains "1010" and "Cash" from the server's trial
            // balance data.
            var data = _service.Provider("acme-tb").GetReportData();
            Assert.Contains("1010", data);
            Assert.Contains("Cash", data);
        }
    }

    [Collection("Service")]
    public class ServiceLookupTests
    {
        private readonly ServiceFixture _service;

        public ServiceLookupTests(ServiceFixture service) => _service = service;

        [Fact]
        public void VariableDefinitionLookupsReachTheService()
        {
            // These static lookups use the signed-in session instead of a provider, so SignIn is
            // called directly; 7 is passed as the binder key.
            _service.SignIn();
            Assert.Contains(VariableDefinitionDataProvider.GetAccountGroups(7), g => g.Description == "Income Statement");
            Assert.Equal(4, VariableDefinitionDataProvider.GetYearPeriodData(7).NumPeriodsPerYear);
            Assert.Equal(5, VariableDefinitionDataProvider.LoadAccountTypes().Count);
            Assert.Contains(VariableDefinitionDataProvider.LoadSignoffTypes(), s => s.Name == "Reviewer");
            Assert.NotEmpty(VariableDefinitionDataProvider.GetTaxCodesForBinder(7, false));
        }

        [Fact]
        public void AMissingGridConfigIsDefaultedAndSaved()
        {
            var provider = _service.Provider("acme-leadsheet");
            var tbKey = provider.TargetBinderInfo.TrialBalanceKey;
            var manager = new TbGridCfgDataManager { DataProvider = provider, TrialBalanceKey = tbKey };
            // With no grid config for this trial balance, loading adds one config described as
            // Default and saves it, which is why its key is above 0.
            manager.LoadTbGridConfigDetails(tbKey);

            var added = manager.ConfigCollection.Single();
            Assert.Equal("Default", added.Description);
            Assert.True(added.TbGridConfigKey > 0);

            // A second manager loads the same trial balance to prove the default was stored. It
            // must find only one config, with the same key and the same column types in the same
            // order.
            var reloaded = new TbGridCfgDataManager { DataProvider = provider, TrialBalanceKey = tbKey };
            reloaded.LoadTbGridConfigDetails(tbKey);
            var saved = reloaded.ConfigCollection.Single();
            Assert.Equal(added.TbGridConfigKey, saved.TbGridConfigKey);
            Assert.Equal(added.Details.Select(d => d.ColumnType), saved.Details.Select(d => d.ColumnType));
        }

        [Fact]
        public void ProgressBarShowsOverTheHostWindowUntilStopped()
        {
            using (var host = new Form())
            {
                host.Show();
                var window = new NativeWindow();
                // The Form's handle is wrapped in a NativeWindow, because ProgressBarService takes
                // its host window in that form.
                window.AssignHandle(host.Handle);
                ProgressBarService.NativeWindow = window;
                ProgressBarService.Start();
                var dialog = Application.OpenForms.OfType<ProgressBarDialog>().Single();
                Assert.True(dialog.Visible);
                Assert.Equal(ProgressBarStyle.Marquee, dialog.Progressbar.Style);

                ProgressBarService.Stop();
                // Allows up to 5000 ms after Stop for the dialog to be disposed, instead of
                // checking at once.
                Assert.True(SpinWait.SpinUntil(() => dialog.IsDisposed, 5000));
                // Detaches the NativeWindow before the using block disposes the Form.
                window.ReleaseHandle();
            }
        }
    }

    /// <summary>
    /// Runs without the server, so the class is outside the Service collection.
    /// </summary>
    public class GridColumnSetupTests
    {
        [Fact]
        public void TaxCodeReportColumnsHaveADefaultAndChoicesThatPassTheChecks()
        {
            var choices = new GridColumnSetupService().GetColumnChoices(GridColumnSetupType.TaxCodeSetup, false, false, TaxCodeVendor.None, TaxCodeEntityType.None);
            TrialBalanceGridConfig config = GridColumnSetupService.GetDefaultConfigForType(GridColumnSetupType.TaxCodeSetup, 1);
            // Adds a Tickmark column taken from the offered choices, using the config's next
            // unique column id, so that defaults and a picked column are validated together.
            config.Details.Add(new TrialBalanceGridConfigDetail { ColumnType = choices.Single(c => c.Key == TbFieldType.Tickmark).Key, UniqueColumnId = config.NextColumnId });
            config.GenerateSetupViewColumnListText();

            // Every column, the defaults included, must be one of the choices, and the config must
            // report no error after its column list text is generated.
            Assert.All(config.Details, d => Assert.Contains(choices, c => c.Key == d.ColumnType));
            Assert.Equal(TbGridCfgSetupViewErrorType.None, config.GetInvalidRecordError().ErrorType);
        }
    }
}

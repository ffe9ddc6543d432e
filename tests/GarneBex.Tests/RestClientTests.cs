/*
 * Tests the REST operation classes against a real HttpListener on the loopback address, which
 * answers one request with a chosen status and body. OneRequestServer picks a free port, records
 * the path, Authorization header and body it receives, and loads its address into every UrlBuilder
 * base, optionally with a distinct path per base. Because UrlBuilder.Instance is shared, each test
 * creates its server before calling an operation, and the server created last decides where
 * requests go. The cases cover GET and POST results, routing by BaseUrlType, errors reported
 * through the error header, failed statuses, and an async post with no listener.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GarneBex.BusinessObjects.Enumerations;
using GarneBex.BusinessObjects.Environment;
using GarneBex.BusinessObjects.Office;
using GarneBex.Presenters.Web;
using Xunit;

namespace GarneBex.Tests
{
    /// <summary>A listener on 127.0.0.1 that answers one request and keeps what it was sent.</summary>
    internal sealed class OneRequestServer : IDisposable
    {
        /// <summary>
        /// Answers a single request, because BeginGetContext is registered once in the constructor
        /// and never again.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Set by the listener callback on another thread before the response closes, so they are
        /// filled by the time a synchronous call returns.
        /// </summary>
        public string Path, Token, Body;

        /// <param name="baseOf">Maps the 20 UrlBuilder bases (1-based) to a path under the listener.</param>
        public OneRequestServer(int status, string reply, bool errorHeader = false, Func<int, string> baseOf = null)
        {
            // Binding a TcpListener to port 0 lets the system choose a free port; its number is
            // read and the port released so the HttpListener can use it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add(url + "/");
            _listener.Start();
            // The callback reads the whole request body before writing the reply, then closes the
            // response, which ends the exchange for the client.
            _listener.BeginGetContext(ar =>
            {
                var context = _listener.EndGetContext(ar);
                Path = context.Request.Url.AbsolutePath;
                Token = context.Request.Headers["Authorization"];
                Body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.StatusCode = status;
                // The error header makes the client treat the body as a reported error, even with
                // status 200.
                if (errorHeader) context.Response.Headers[RestServiceOperationBase.GarneBexErrorHeaderName] = "true";
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }, null);
            // Without baseOf, all 20 bases are the bare listener address. With it, base i gets its
            // own path such as /b5, so the path the server sees shows which base a request used.
            var b = Enumerable.Range(1, 20).Select(i => url + (baseOf == null ? "" : baseOf(i))).ToArray();
            UrlBuilder.Instance.Load(b[0], b[1], b[2], b[3], b[4], b[5], b[6], b[7], b[8], b[9],
                b[10], b[11], b[12], b[13], b[14], b[15], b[16], b[17], b[18], b[19]);
        }

        public void Dispose() => _listener.Close();
    }

    public class RestClientTests
    {
        [Fact]
        public void GetSendsTheTokenAndReadsTheObject()
        {
            using (var server = new OneRequestServer(200, "{\"NumPeriodsPerYear\":12,\"NumYearsOfHistory\":3}"))
            {
                // GetSync blocks until the reply arrives, then reads the JSON into YearPeriodData;
                // the token reaches the server unchanged as the Authorization header.
                var data = new RestServiceGetOperation<YearPeriodData>("token-1").GetSync("/Office/GetYearPeriodData");

                Assert.Equal("/Office/GetYearPeriodData", server.Path);
                Assert.Equal("token-1", server.Token);
                Assert.Equal(12, data.NumPeriodsPerYear);
                Assert.Equal(3, data.NumYearsOfHistory);
            }
        }

        [Fact]
        public void PostSendsTheJsonBodyAndReadsFormulaResults()
        {
            const string formula = "AN<1010'Balance><Amount'Unadjusted'CP'C'>";
            using (var server = new OneRequestServer(200, "[{\"Formula\":\"" + formula + "\",\"Result\":12.5}]"))
            {
                var request = new OfficeMultiFormulaRequest { Formulas = new Collection<string> { formula } };
                // The request is sent as a JSON body, and the JSON array reply is read into the
                // result collection.
                var results = new RestServiceInvokeOperation<OfficeMultiFormulaRequest, Collection<OfficeFormulaResult>>("t")
                    .PostSync("Office/Resolve", request);

                Assert.Contains("\"Formulas\":[\"" + formula + "\"]", server.Body);
                Assert.Equal(formula, results.Single().Formula);
                Assert.Equal(12.5m, Convert.ToDecimal(results.Single().Result));
            }
        }

        /// <summary>
        /// Runs one call against a server whose bases end in /b1 to /b20 and returns the path it
        /// received. The reply 1 is valid JSON for the int results used.
        /// </summary>
        private static string PathOf(Action call)
        {
            using (var server = new OneRequestServer(200, "1", baseOf: i => "/b" + i))
            {
                call();
                return server.Path;
            }
        }

        /// <summary>Each base type reaches its own UrlBuilder base (b1..b20 in Load's order).</summary>
        [Theory]
        [InlineData(BaseUrlType.GoFileRoom, "/b5/x")]
        [InlineData(BaseUrlType.GarneBex, "/b2/x")]
        [InlineData(BaseUrlType.GarneBexApp, "/b3/x")]
        [InlineData(BaseUrlType.MELBETIXWeb, "/b4/x")]
        [InlineData(BaseUrlType.MELBETIXFirmFlowApi, "/b20/x")]
        public void RequestGoesToTheBaseOfItsType(BaseUrlType type, string path)
        {
            // GET, POST and PUT must all use the same base for a given type, so each row checks
            // all three. For example, GoFileRoom maps to the fifth base and MELBETIXFirmFlowApi to
            // the twentieth.
            Assert.Equal(path, PathOf(() => new RestServiceGetOperation<int>("t", type).GetSync("x")));
            Assert.Equal(path, PathOf(() => new RestServiceInvokeOperation<int, int>("t", type).PostSync("x", 1)));
            Assert.Equal(path, PathOf(() => new RestServiceInvokeOperation<int>("t", type).PutSync("x", 1)));
        }

        [Fact]
        public void ReportedErrorReachesTheCallerAsTheServersError()
        {
            // The reported error is JSON holding the client message and the numeric error type.
            var reply = "{\"ClientMessage\":\"Account name already exists\",\"ErrorType\":" + (int)GarneBexErrorType.AccountNameAlreadyExists + "}";
            using (new OneRequestServer(200, reply, errorHeader: true))
            {
                var e = Assert.Throws<GarneBexException>(() => new RestServiceInvokeOperation<int, int>("t").PostSync("x", 1));

                Assert.Equal(GarneBexErrorType.AccountNameAlreadyExists, e.Error.ErrorType);
                Assert.Equal("Account name already exists", e.Error.ClientMessage);
            }
            // A fresh server is needed because each one answers only once. This repeats the check
            // for the operation without a result type.
            using (new OneRequestServer(200, reply, errorHeader: true))
            {
                var e = Assert.Throws<GarneBexException>(() => new RestServiceInvokeOperation<int>("t").PostSync("x", 1));

                Assert.Equal(GarneBexErrorType.AccountNameAlreadyExists, e.Error.ErrorType);
            }
        }

        [Fact]
        public void AsyncPostThatCannotConnectReportsTheErrorToItsListener()
        {
            // The service's address, with nothing listening there any more.
            new OneRequestServer(200, "").Dispose();
            var reported = new System.Threading.ManualResetEventSlim();
            bool? succeeded = null;

            // Post returns at once. The callback runs later with e.Data false for the failed
            // connection and sets the event, and the test waits up to 20 seconds for it.
            new RestServiceInvokeOperation<int>("t", (s, e) => { succeeded = e.Data; reported.Set(); }).Post("x", 1);

            Assert.True(reported.Wait(20000));
            Assert.False(succeeded);
        }

        [Theory]
        [InlineData(401, GarneBexErrorType.InvalidAuthenticationGuid)]
        [InlineData(403, GarneBexErrorType.UserAuthenticationFailed)]
        [InlineData(500, GarneBexErrorType.General)]
        public void FailedStatusReachesTheCallerAsGarneBexException(int status, GarneBexErrorType expected)
        {
            // The rows map 401 to InvalidAuthenticationGuid, 403 to UserAuthenticationFailed and
            // 500 to General, each raised as a GarneBexException.
            using (new OneRequestServer(status, "no"))
            {
                var e = Assert.Throws<GarneBexException>(() => new RestServiceGetOperation<int>("t").GetSync("x"));

                Assert.Equal(expected, e.Error.ErrorType);
            }
        }
    }
}

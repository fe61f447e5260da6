/*
 * Runs the service client's Inventory and POS calls against a one-shot HTTP listener on the
 * loopback address, checking both the request sent and the handling of the reply. Each test points
 * the process-wide ConfigStatic settings at its own listener. The fields capture those settings
 * when the test instance is built and Dispose puts them back, while the non-parallel collection
 * keeps tests from changing them under one another. The listener records method, path, headers and
 * body, then answers with a set status and body after an optional delay that the timeout tests use
 * to force a wait.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GarriZo;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Inventory;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.GarriZo
{
    /// <summary>
    /// The service settings are process-wide (ConfigStatic), so these tests run alone.
    /// </summary>
    [CollectionDefinition("GarriZo service settings", DisableParallelization = true)]
    public class ServiceSettingsCollection
    {
    }

    /// <summary>
    /// GarriZo's PostData against a small HTTP service on 127.0.0.1 started by each test.
    /// </summary>
    [Collection("GarriZo service settings")]
    public class PostDataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so these initializers capture the settings as
        /// they were before that test changed them.
        /// </summary>
        private readonly string[] saved =
        {
            ConfigStatic.Url, ConfigStatic.UniqueDeviceId, ConfigStatic.SecurityToken, ConfigStatic.LanguageCode,
            ConfigStatic.AuthUser, ConfigStatic.AuthPassword
        };
        private readonly int savedTimeout = ConfigStatic.Timeout;

        public void Dispose()
        {
            ConfigStatic.Url = saved[0];
            ConfigStatic.UniqueDeviceId = saved[1];
            ConfigStatic.SecurityToken = saved[2];
            ConfigStatic.LanguageCode = saved[3];
            ConfigStatic.AuthUser = saved[4];
            ConfigStatic.AuthPassword = saved[5];
            ConfigStatic.Timeout = savedTimeout;
        }

        [Fact]
        public void Call_posts_the_operation_with_body_and_headers_and_decodes_the_reply()
        {
            using (var service = new TestService(200, "{\"ItemId\":\"1000\",\"Description\":\"Pen\",\"LeftLine1\":\"Price\",\"RightLine1\":\"2.50\"}"))
            {
                // This URL gets a trailing slash while the other tests pass none, yet both expect
                // paths such as /ItemLookupGet. The client is expected to join the base URL and
                // operation name either way.
                ConfigStatic.Url = service.Url + "/";
                ConfigStatic.UniqueDeviceId = "device-7";
                ConfigStatic.SecurityToken = "token-9";
                ConfigStatic.LanguageCode = "da";
                ConfigStatic.AuthUser = "omni";
                ConfigStatic.AuthPassword = "secret";

                ItemLookup lookup = new global::GarriZo.Inventory().ItemLookupGet(new ItemLookupRequest { ItemId = "1000", StoreId = "S0001" });

                Assert.Equal("POST", service.Method);
                Assert.Equal("/ItemLookupGet", service.Path);
                // The argument is expected wrapped in an object keyed by the parameter name
                // itemLookupRequest rather than posted bare.
                JObject body = JObject.Parse(service.Body);
                Assert.Equal("1000", (string)body["itemLookupRequest"]["ItemId"]);
                Assert.Equal("S0001", (string)body["itemLookupRequest"]["StoreId"]);
                Assert.Equal("device-7", service.Headers["UniqueDeviceId"]);
                Assert.Equal("token-9", service.Headers["SecurityToken"]);
                Assert.Equal("da", service.Headers["LanguageCode"]);
                // Expects standard HTTP Basic authentication: "Basic " followed by the Base64 of
                // user:password in UTF-8.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("omni:secret")), service.Headers["Authorization"]);

                Assert.Equal("1000", lookup.ItemId);
                Assert.Equal("Pen", lookup.Description);
                Assert.Equal("Price", lookup.LeftLine1);
                Assert.Equal("2.50", lookup.RightLine1);
            }
        }

        [Fact]
        public void Call_without_arguments_posts_an_empty_body()
        {
            // The reply is a JSON string literal, so the client must decode it to drop the quotes
            // and return 4.2.1.
            using (var service = new TestService(200, "\"4.2.1\""))
            {
                ConfigStatic.Url = service.Url;

                string version = new global::GarriZo.Inventory().Version();

                Assert.Equal("/Version", service.Path);
                // A call with no arguments is expected to send an empty body, not an empty JSON
                // object.
                Assert.Equal("", service.Body);
                Assert.Equal("4.2.1", version);
            }
        }

        [Fact]
        public void Fault_reply_raises_LSOmniException_with_its_code_and_message()
        {
            // A 500 reply carrying FaultCode and FaultMessage is expected to become
            // LSOmniException. The code is expected as StatusCode.LicenseExceeded and the message
            // is passed through unchanged.
            using (var service = new TestService(500, "{\"FaultCode\":1670,\"FaultMessage\":\"No licence left\"}"))
            {
                ConfigStatic.Url = service.Url;

                LSOmniException ex = Assert.Throws<LSOmniException>(() => new POS().RegistrationEx("T1", "INV", "device-7"));

                Assert.Equal(StatusCode.LicenseExceeded, ex.StatusCode);
                Assert.Equal("No licence left", ex.Message);
            }
        }

        [Fact]
        public void Error_reply_without_a_fault_raises_HttpRequestException()
        {
            // A 404 with a plain-text body has no fault to read, so the client is expected to fall
            // back to HttpRequestException.
            using (var service = new TestService(404, "no such operation"))
            {
                ConfigStatic.Url = service.Url;

                Assert.Throws<HttpRequestException>(() => new global::GarriZo.Inventory().Version());
            }
        }

        [Fact]
        public void Configured_timeout_in_seconds_is_kept()
        {
            // The listener waits 30 s before answering. With Timeout at 1 the call must end in
            // TimeoutException, and the 0.9 to 10 s range shows it waited about the configured
            // second rather than failing at once or sitting out the delay.
            using (var service = new TestService(200, "\"late\"", TimeSpan.FromSeconds(30)))
            {
                ConfigStatic.Url = service.Url;
                ConfigStatic.Timeout = 1;
                var watch = System.Diagnostics.Stopwatch.StartNew();

                Assert.Throws<TimeoutException>(() => new global::GarriZo.Inventory().Version());

                Assert.InRange(watch.Elapsed.TotalSeconds, 0.9, 10);
            }
        }

        [Fact]
        public void Ping_timeout_in_milliseconds_is_kept()
        {
            using (var service = new TestService(200, "\"late\"", TimeSpan.FromSeconds(30)))
            {
                ConfigStatic.Url = service.Url;
                // Timeout is set to 60 s, so ending after about 0.3 s shows Ping's argument of 300
                // is read in milliseconds and takes precedence over the configured seconds.
                ConfigStatic.Timeout = 60;
                var watch = System.Diagnostics.Stopwatch.StartNew();

                Assert.Throws<TimeoutException>(() => new global::GarriZo.Inventory().Ping(300));

                Assert.InRange(watch.Elapsed.TotalSeconds, 0.25, 10);
            }
        }

        /// <summary>
        /// Answers one request on a free 127.0.0.1 port with the given status and body, after the
        /// given delay, and keeps what it received.
        /// </summary>
        private sealed class TestService : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly CancellationTokenSource stop = new CancellationTokenSource();
            private readonly Task serving;

            public TestService(int status, string reply, TimeSpan delay = default(TimeSpan))
            {
                // Binding to port 0 lets the operating system choose a free port. That port is
                // read and released so HttpListener can take it.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port;
                listener.Prefixes.Add(Url + "/");
                listener.Start();
                // Serving runs on a pool thread, so the constructor returns and the test can make
                // its blocking call.
                serving = Task.Run(() => Serve(status, reply, delay));
            }

            public string Url { get; }
            public string Method { get; private set; }
            public string Path { get; private set; }
            public string Body { get; private set; }
            public NameValueCollection Headers { get; private set; }

            private async Task Serve(int status, string reply, TimeSpan delay)
            {
                // Only one request is taken, so each test makes a single call.
                HttpListenerContext context = await listener.GetContextAsync();
                Method = context.Request.HttpMethod;
                Path = context.Request.Url.AbsolutePath;
                Headers = context.Request.Headers;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    Body = reader.ReadToEnd();
                }
                // The delay observes the stop token, so Dispose can end a timeout test's 30 s
                // wait. When it is cancelled, Serve ends with an exception before any reply is
                // written.
                await Task.Delay(delay, stop.Token);
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }

            public void Dispose()
            {
                // Cancelling first ends a pending delay. Closing the listener then makes a
                // GetContextAsync that never received a request fail.
                stop.Cancel();
                listener.Close();
                try
                {
                    // Wait rethrows the task's cancellation or listener failure as
                    // AggregateException, which is caught below. The 5 s cap stops a stuck task
                    // from holding up the run.
                    serving.Wait(TimeSpan.FromSeconds(5));
                }
                catch (AggregateException)
                {
                    // The service was stopped while it waited.
                }
            }
        }
    }
}

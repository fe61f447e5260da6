// Stand-in for the back-office service that the app's service client (GarriZo) talks to. It is
// not the back office: it is a small HTTP service on 127.0.0.1 that speaks the protocol of
// GarriZo.Base.PostData (a POST to <url>/<operation> with a JSON body; the reply is the JSON of the
// result, or an error status with {"FaultCode", "FaultMessage"}, which the client throws as
// LSOmniException). It answers every operation the app's web-service and replication code posts,
// computing each reply from its data file (BackOfficeData) and from what the app has sent since it
// started. Device registration is the licence server, and it always refuses: it hands out no
// licence key. Any other operation gets a fault.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LSOmni.Contracts.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackOffice
{
    /// <summary>
    /// A fault reply: the client throws it as LSOmniException(Code, message).
    /// </summary>
    public class ServiceFault : Exception
    {
        public ServiceFault(StatusCode code, string message)
            : base(message)
        {
            Code = code;
        }

        public StatusCode Code { get; }
    }

    public class BackOfficeServer : IDisposable
    {
        private readonly object gate = new object();
        private readonly Operations operations;
        private HttpListener listener;

        /// <summary>
        /// Loads the data file; Start then serves it.
        /// </summary>
        public BackOfficeServer(string dataFile = null)
        {
            Data = BackOfficeData.Load(dataFile ?? DefaultDataFile);
            Log = Console.Out;
            operations = new Operations(this);
        }

        /// <summary>
        /// data.json as it is copied beside the program (and beside any program that references it),
        /// under the name BackOffice.data.json.
        /// </summary>
        public static string DefaultDataFile
        {
            get { return Path.Combine(AppContext.BaseDirectory, "BackOffice.data.json"); }
        }

        public BackOfficeData Data { get; }

        /// <summary>
        /// Where sent documents, transactions, saved tasks and refused registrations are printed.
        /// </summary>
        public TextWriter Log { get; set; }

        public int Port { get; private set; }

        /// <summary>
        /// The service URL to give the app (its Url setting).
        /// </summary>
        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/OmniService/json.svc"; }
        }

        /// <summary>
        /// Listens on 127.0.0.1 on the given port; port 0 takes a free one.
        /// </summary>
        public BackOfficeServer Start(int port)
        {
            for (int attempt = 0; ; attempt++)
            {
                int chosen = port != 0 ? port : FreePort();
                var candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    candidate.Close();
                    continue;
                }
                listener = candidate;
                Port = chosen;
                break;
            }
            Task.Run(Serve);
            return this;
        }

        /// <summary>
        /// Changes the data while no call is answered; rows added get the next change numbers.
        /// </summary>
        public void Change(Action<BackOfficeData> change)
        {
            lock (gate)
            {
                change(Data);
                Data.NumberNewRows();
            }
        }

        public void Dispose()
        {
            HttpListener current = listener;
            listener = null;
            if (current != null)
            {
                current.Close();
            }
        }

        internal void Print(string text)
        {
            lock (Log)
            {
                Log.WriteLine(text);
                Log.Flush();
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Serve()
        {
            HttpListener current = listener;
            while (current != null && current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await current.GetContextAsync();
                }
                catch (Exception) when (!current.IsListening)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string operation = context.Request.Url.AbsolutePath.TrimEnd('/');
            operation = operation.Substring(operation.LastIndexOf('/') + 1);
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            int status = 200;
            string reply;
            try
            {
                if (context.Request.HttpMethod != "POST")
                {
                    throw new ServiceFault(StatusCode.Error, "Operations are posted; " + context.Request.HttpMethod + " is not served");
                }
                JObject request = string.IsNullOrWhiteSpace(body) || !body.TrimStart().StartsWith("{") ? new JObject() : JObject.Parse(body);
                object result;
                lock (gate)
                {
                    result = operations.Call(operation, request);
                }
                reply = JsonConvert.SerializeObject(result);
            }
            catch (ServiceFault fault)
            {
                status = 500;
                reply = new JObject { ["FaultCode"] = (int)fault.Code, ["FaultMessage"] = fault.Message }.ToString(Formatting.None);
            }
            catch (Exception ex)
            {
                status = 500;
                reply = new JObject { ["FaultCode"] = (int)StatusCode.Error, ["FaultMessage"] = operation + ": " + ex.Message }.ToString(Formatting.None);
            }

            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The caller has gone (closed or timed out); there is no one to answer.
            }
        }
    }
}

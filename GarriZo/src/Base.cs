using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LSOmni.Contracts.Data;

namespace GarriZo
{
    /// <summary>
    /// Base of the service client classes. PostData posts one operation of the back-office service
    /// and decodes its reply.
    /// </summary>
    /// <remarks>
    /// The protocol: an HTTP POST to ConfigSettings.Url + "/" + operation name. The body is the
    /// JSON of the request object; a string request is posted as it is (the empty string for
    /// operations without arguments). The headers UniqueDeviceId, SecurityToken and LanguageCode
    /// carry those settings when they are set, and AuthUser/AuthPassword go as Basic
    /// authorization. A successful reply is the JSON of the result. A fault is a reply with an
    /// error status whose body is {"FaultCode": int, "FaultMessage": string}; it is thrown as an
    /// LSOmniException. Any other error status throws HttpRequestException, and a reply that does
    /// not come within the timeout throws TimeoutException.
    /// </remarks>
    public class Base
    {
        // One client for all calls, so connections are reused. Each call sets its own time limit.
        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        /// <summary>
        /// Takes its settings from ConfigStatic as they are now.
        /// </summary>
        public Base()
        {
            ConfigSettings = new Config();
            ConfigSettings.Url = ConfigStatic.Url;
            ConfigSettings.UniqueDeviceId = ConfigStatic.UniqueDeviceId;
            ConfigSettings.SecurityToken = ConfigStatic.SecurityToken;
            ConfigSettings.LanguageCode = ConfigStatic.LanguageCode;
            ConfigSettings.AuthUser = ConfigStatic.AuthUser;
            ConfigSettings.AuthPassword = ConfigStatic.AuthPassword;
        }

        /// <summary>
        /// Gets/sets the settings this object sends with its calls
        /// </summary>
        public Config ConfigSettings { get; set; }

        /// <summary>
        /// Gets/sets the security token of ConfigSettings
        /// </summary>
        public string SecurityToken
        {
            get { return ConfigSettings.SecurityToken; }
            set { ConfigSettings.SecurityToken = value; }
        }

        /// <summary>
        /// Gets/sets the device id of ConfigSettings
        /// </summary>
        public string UniqueDeviceId
        {
            get { return ConfigSettings.UniqueDeviceId; }
            set { ConfigSettings.UniqueDeviceId = value; }
        }

        /// <summary>
        /// Posts the operation and returns its reply as T. Waits at most ConfigSettings.Timeout
        /// seconds; zero or less sets no limit.
        /// </summary>
        protected T PostData<T>(object request, string method)
        {
            int seconds = ConfigSettings.Timeout;
            return Post<T>(request, method, seconds > 0 ? TimeSpan.FromSeconds(seconds) : System.Threading.Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Posts the operation and returns its reply as T. Waits at most timeout milliseconds; zero
        /// or less sets no limit.
        /// </summary>
        protected T PostData<T>(object request, string method, int timeout)
        {
            return Post<T>(request, method, timeout > 0 ? TimeSpan.FromMilliseconds(timeout) : System.Threading.Timeout.InfiniteTimeSpan);
        }

        private T Post<T>(object request, string method, TimeSpan timeout)
        {
            string url = (ConfigSettings.Url ?? string.Empty).TrimEnd('/') + "/" + method;
            string body = request as string ?? JsonConvert.SerializeObject(request);

            using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url))
            using (CancellationTokenSource cancel = new CancellationTokenSource(timeout))
            {
                message.Content = new StringContent(body, Encoding.UTF8, "application/json");
                AddHeader(message, "UniqueDeviceId", ConfigSettings.UniqueDeviceId);
                AddHeader(message, "SecurityToken", ConfigSettings.SecurityToken);
                AddHeader(message, "LanguageCode", ConfigSettings.LanguageCode);
                if (!string.IsNullOrEmpty(ConfigSettings.AuthUser))
                {
                    string credentials = ConfigSettings.AuthUser + ":" + ConfigSettings.AuthPassword;
                    message.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
                }

                string reply;
                HttpResponseMessage response;
                try
                {
                    response = client.Send(message, HttpCompletionOption.ResponseContentRead, cancel.Token);
                    using (StreamReader reader = new StreamReader(response.Content.ReadAsStream(cancel.Token)))
                    {
                        reply = reader.ReadToEnd();
                    }
                }
                catch (OperationCanceledException ex) when (cancel.IsCancellationRequested)
                {
                    throw new TimeoutException(string.Format("{0}: no reply from {1} within {2} ms", method, url, timeout.TotalMilliseconds), ex);
                }

                using (response)
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        DeserializeFault fault = ReadFault(reply);
                        if (fault != null)
                        {
                            throw new LSOmniException((StatusCode)fault.FaultCode, fault.FaultMessage);
                        }
                        response.EnsureSuccessStatusCode();
                    }
                    return JsonConvert.DeserializeObject<T>(reply);
                }
            }
        }

        private static void AddHeader(HttpRequestMessage message, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                message.Headers.TryAddWithoutValidation(name, value);
            }
        }

        /// <summary>
        /// Returns the fault in the reply, or null when the reply is not a fault.
        /// </summary>
        private static DeserializeFault ReadFault(string reply)
        {
            try
            {
                JObject json = JObject.Parse(reply);
                if (json["FaultCode"] == null)
                {
                    return null;
                }
                return json.ToObject<DeserializeFault>();
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}

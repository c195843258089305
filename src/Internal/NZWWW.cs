/*
 * Sends an HTTP request with a JSON body from a thread-pool task through one shared HttpClient.
 * The callback is queued on the controller, so it runs in the controller's next Update and not on
 * the task's thread. Thrown errors and non-2xx answers both become success false with a text, so
 * each request queues exactly one callback.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GalraLin.Common;
using GalraLin.SDK;

namespace GalraLin.Internal
{
    /// <summary>
    /// HTTP requests with a JSON body, answered on the main thread.
    /// </summary>
    internal static class NZWWW
    {
        public enum NZHttpMethod
        {
            Post,
        }

        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Calls back (true, the answer's text) for a 2xx answer, else (false, the error's text).
        /// </summary>
        public static void Request(NZUnityController controller, string url, NZHttpMethod method,
            Dictionary<string, string> headers, Dictionary<string, object> body, Action<bool, string> callback)
        {
            Task.Run(async () =>
            {
                bool success;
                string text;
                try
                {
                    // The enum name is upper-cased to form the method, e.g. Post becomes "POST".
                    var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), url);
                    // StringContent defaults to text/plain with UTF-8; only a Content-Type entry
                    // in headers changes that.
                    message.Content = new StringContent(NZJson.ObjectToJson(body));
                    foreach (var header in headers)
                    {
                        // Content headers such as Content-Type are refused on the request itself.
                        // They go on the content instead, replacing any default value there.
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        {
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (var response = await client.SendAsync(message))
                    {
                        text = await response.Content.ReadAsStringAsync();
                        success = response.IsSuccessStatusCode;
                        if (!success)
                        {
                            // For example, a 404 answer with the body "not found" gives "404 not
                            // found".
                            text = (int)response.StatusCode + " " + text;
                        }
                    }
                }
                catch (Exception e)
                {
                    success = false;
                    // Network failures and timeouts give only the exception's message, with no
                    // status code.
                    text = e.Message;
                }
                controller.RunOnMainThread(() => callback(success, text));
            });
        }
    }
}

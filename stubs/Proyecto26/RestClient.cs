// Stand-in for Proyecto26's RestClient (Get and Patch only), sending real HTTP requests with System.Net.Http.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Proyecto26
{
    /// <summary>The reply of a request that got an HTTP status below 400.</summary>
    public class ResponseHelper
    {
        public long StatusCode { get; internal set; }
        public string Text { get; internal set; }
    }

    /// <summary>Why a request failed: an HTTP status of 400 or more, or no reply at all (StatusCode 0).</summary>
    public class RequestException : Exception
    {
        public long StatusCode { get; }

        public RequestException(string message, long statusCode, Exception inner = null) : base(message, inner)
        {
            StatusCode = statusCode;
        }

        /// <summary>The type and message alone, so a logged error stays one line.</summary>
        public override string ToString() => $"{GetType().Name}: {Message}";
    }

    public static class RestClient
    {
        private static readonly HttpClient Http = new HttpClient();

        public static IPromise<ResponseHelper> Get(string url) => Send(HttpMethod.Get, url, null);

        public static IPromise<ResponseHelper> Patch(string url, string json) => Send(HttpMethod.Patch, url, json);

        private static IPromise<ResponseHelper> Send(HttpMethod method, string url, string json)
        {
            var promise = new Promise<ResponseHelper>();
            Run(method, url, json, promise);
            return promise;
        }

        // async void: the caller's SynchronizationContext sees OperationStarted/OperationCompleted, and every
        // continuation (so the resolve/reject and the callbacks it runs) goes back to that context.
        private static async void Run(HttpMethod method, string url, string json, Promise<ResponseHelper> promise)
        {
            ResponseHelper response = null;
            Exception error = null;
            try
            {
                // Always settle after the caller has chained its Then/Catch, even if the request fails at once.
                await Task.Yield();
                url = Rewrite(url);
                using var request = new HttpRequestMessage(method, url);
                if (json != null)
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                using HttpResponseMessage reply = await Http.SendAsync(request);
                string text = await reply.Content.ReadAsStringAsync();
                long status = (long)reply.StatusCode;
                if (status >= 400)
                    error = new RequestException($"{method} {Path(url)} answered HTTP {status} {reply.ReasonPhrase}: {text}", status);
                else
                    response = new ResponseHelper { StatusCode = status, Text = text };
            }
            catch (Exception e)
            {
                error = new RequestException($"{method} {Path(url)} failed: {e.Message}", 0, e);
            }

            if (error != null)
                promise.Reject(error);
            else
                promise.Resolve(response);
        }

        /// <summary>The URL without its query, so auth tokens stay out of messages.</summary>
        private static string Path(string url) => url.Split('?')[0];

        /// <summary>DATABASE_URL (e.g. http://127.0.0.1:5123), when set, replaces scheme, host and port.</summary>
        private static string Rewrite(string url)
        {
            string target = Environment.GetEnvironmentVariable("DATABASE_URL");
            if (string.IsNullOrEmpty(target))
                return url;
            string authority = new Uri(target).GetLeftPart(UriPartial.Authority);
            int start = url.IndexOf("://", StringComparison.Ordinal);
            start = start < 0 ? 0 : start + 3;
            int end = url.IndexOfAny(new[] { '/', '?', '#' }, start);
            string rest = end < 0 ? "" : url.Substring(end);
            if (!rest.StartsWith("/"))
                rest = "/" + rest;
            return authority + rest;
        }
    }
}

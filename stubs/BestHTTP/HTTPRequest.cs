// Stand-in for BestHTTP's BestHTTP.HTTPRequest: one GET (or POST when RawData is set) handed on to System.Net.Http; hosts under .example go to GAME_SERVER_URL.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private static readonly HttpClient client = new HttpClient();

        public Uri Uri { get; private set; }

        public OnRequestFinishedDelegate Callback;

        /// <summary>
        /// Body of a POST; null sends a GET.
        /// </summary>
        public byte[] RawData;

        public HTTPResponse Response { get; private set; }

        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri) : this(uri, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            Callback = callback;
        }

        /// <summary>
        /// Starts the request; Callback runs when it has finished, with a null response when it
        /// failed (Exception then says why).
        /// </summary>
        public HTTPRequest Send()
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage message = new HttpRequestMessage(RawData == null ? HttpMethod.Get : HttpMethod.Post, GameServer.Resolve(Uri));
                    if (RawData != null)
                    {
                        message.Content = new ByteArrayContent(RawData);
                    }
                    string cookies = Cookies.CookieJar.HeaderValue();
                    if (cookies.Length > 0)
                    {
                        message.Headers.TryAddWithoutValidation("Cookie", cookies);
                    }
                    using (HttpResponseMessage reply = await client.SendAsync(message))
                    {
                        Response = new HTTPResponse((int)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync());
                    }
                }
                catch (Exception e)
                {
                    Exception = e;
                }
                if (Callback != null)
                {
                    Callback(this, Response);
                }
            });
            return this;
        }
    }

    /// <summary>
    /// The hosts named in the code end in .example and are never called: the transport stand-in's
    /// rule (UnityEngine.Networking.ServerUrl) sends them to GAME_SERVER_URL, and fails them when it
    /// is not set.
    /// </summary>
    internal static class GameServer
    {
        public static Uri Resolve(Uri uri)
        {
            string error;
            string url = UnityEngine.Networking.ServerUrl.Rewrite(uri.AbsoluteUri, out error);
            if (url == null)
            {
                throw new HttpRequestException(error);
            }
            return new Uri(url);
        }
    }
}

// Stand-in for the game's server (not a rebuild of it): an HTTP server on 127.0.0.1 that answers the client's "group/action" API calls in the envelope the client reads, and the CDN files ResourceManager reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServerStandIn
{
    /// <summary>
    /// Thrown by a handler when the request can't be met; the reply carries Code and Message and no body.
    /// </summary>
    public class ApiError : Exception
    {
        public readonly int Code;

        public ApiError(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>
    /// Error codes the stand-in answers with. 301 is in the client's server_error table; for the others
    /// the client shows the reply's message. The 21xx codes mean one thing in the quest and arena calls
    /// and another in the union and profile calls.
    /// </summary>
    public static class ErrorCode
    {
        public const int DeckHasNoUnit = 301;
        public const int UnknownId = 2001;
        public const int NotEnoughItems = 2002;
        public const int NotEnoughCoins = 2003;
        public const int NotAllowed = 2004;
        public const int NotEnoughStamina = 2101;
        public const int NoAttemptsLeft = 2102;
        public const int NoMatchPoint = 2103;
        public const int NameEmpty = 2101;
        public const int NameTaken = 2102;
        public const int Full = 2103;
    }

    /// <summary>
    /// One API request: its "group/action", and its fields, decrypted from the one encrypted field
    /// (DkWebJSON.EncryptField "data") when the client sent them encrypted.
    /// </summary>
    public class Request
    {
        public string Action;
        public JsonObject Fields = new JsonObject();
        public bool Encrypted;

        public bool Has(string name)
        {
            return Fields[name] != null;
        }

        public string Str(string name)
        {
            JsonNode n = Fields[name];
            return n == null ? string.Empty : n.ToString();
        }

        public int Int(string name)
        {
            int v;
            return int.TryParse(Str(name), out v) ? v : 0;
        }

        /// <summary>
        /// A list sent as "1,2,3" (the client's *_array and *_ids fields).
        /// </summary>
        public List<int> IntList(string name)
        {
            List<int> list = new List<int>();
            foreach (string s in Str(name).Split(new[] { ',', ':' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int v;
                if (int.TryParse(s.Trim(), out v)) list.Add(v);
            }
            return list;
        }
    }

    /// <summary>
    /// Builds the reply body of one request (ResponseDefault.body: mostly {"data": ...}).
    /// </summary>
    public delegate JsonNode Handler(Request rq);

    /// <summary>
    /// Marks a static method that registers one group's routes with GameServer.Route; every such method
    /// of this assembly runs once before the first request.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RoutesAttribute : Attribute
    {
    }

    public static class GameServer
    {
        private class RouteEntry
        {
            public Handler Handler;
            public bool EncryptedReply;
        }

        private static readonly Dictionary<string, RouteEntry> s_Routes = new Dictionary<string, RouteEntry>();
        private static readonly object s_Lock = new object();
        private static HttpListener s_Listener;
        private static Thread s_Thread;

        /// <summary>The player data that requests read and change; Reset loads it again from the seed.</summary>
        public static PlayerState State = PlayerState.FromSeed();

        /// <summary>When set, every API call is answered with code 1 (maintenance) and this notice
        /// (the client's Mainternance: message, startDate, endDate, newsUrlPost).</summary>
        public static JsonObject Maintenance;

        /// <summary>The last API request read, as the handler saw it (for tests).</summary>
        public static Request LastRequest;

        /// <summary>The version the boot check and every reply header report.</summary>
        public static string Version = "1.0.1";

        public static int Port { get; private set; }

        public static string Url
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        static GameServer()
        {
            foreach (Type t in typeof(GameServer).Assembly.GetTypes())
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.GetCustomAttribute<RoutesAttribute>() != null)
                        m.Invoke(null, null);
                }
            }
        }

        /// <summary>
        /// Registers the handler of one "group/action". encryptedReply: the reply goes out encrypted
        /// (EncryptedData) when the request came encrypted; false for the calls whose coroutine reads the
        /// reply as plain JSON (Parse without encryptData).
        /// </summary>
        public static void Route(string action, Handler handler, bool encryptedReply = true)
        {
            s_Routes[action] = new RouteEntry { Handler = handler, EncryptedReply = encryptedReply };
        }

        /// <summary>Player data from the seed again, no maintenance.</summary>
        public static void Reset()
        {
            lock (s_Lock)
            {
                State = PlayerState.FromSeed();
                Maintenance = null;
            }
        }

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port) until Stop.</summary>
        public static void Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            s_Listener = new HttpListener();
            s_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            s_Listener.Start();
            HttpListener listener = s_Listener;
            s_Thread = new Thread(() => Serve(listener));
            s_Thread.IsBackground = true;
            s_Thread.Start();
        }

        public static void Stop()
        {
            if (s_Listener == null) return;
            s_Listener.Close();
            s_Listener = null;
            s_Thread = null;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    lock (s_Lock)
                        Answer(ctx);
                }
                catch (Exception e)
                {
                    Console.WriteLine("server: " + e);
                    try { ctx.Response.StatusCode = 500; } catch (Exception) { }
                }
                finally
                {
                    try { ctx.Response.Close(); } catch (Exception) { }
                }
            }
        }

        private static void Answer(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            byte[] cdn = Cdn.File(path);
            if (cdn != null)
            {
                Write(ctx, cdn, "application/octet-stream");
                return;
            }

            string[] parts = path.Trim('/').Split('/');
            string action = parts.Length >= 2 ? parts[parts.Length - 2] + "/" + parts[parts.Length - 1] : path.Trim('/');
            RouteEntry route;
            if (!s_Routes.TryGetValue(action, out route))
            {
                Console.WriteLine("server: no route for " + path);
                ctx.Response.StatusCode = 404;
                return;
            }

            Request rq = ReadRequest(ctx, action);
            LastRequest = rq;
            JsonObject result = new JsonObject();
            if (Maintenance != null)
            {
                result["code"] = 1;
                result["maintenance"] = Maintenance.DeepClone();
            }
            else
            {
                try
                {
                    JsonNode body = route.Handler(rq);
                    result["code"] = 0;
                    result["body"] = body;
                    // The contents that level-ups opened (PlayerState.AddExp) go in the header of the quest result
                    // or of home/index, whichever comes first: the replies where the client reads them.
                    JsonNode contents = State.Root["contents"];
                    if ((action == "home/index" || action == "quest/questResult") && contents != null)
                    {
                        State.Root.Remove("contents");
                        result["contents"] = contents;
                    }
                }
                catch (ApiError e)
                {
                    result["code"] = e.Code;
                    result["message"] = e.Message;
                }
            }
            result["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            result["version"] = Version;
            result["version_android"] = Version;
            result["version_ios"] = Version;

            string json = new JsonObject { ["result"] = result }.ToJsonString();
            if (rq.Encrypted && route.EncryptedReply)
                json = new JsonObject { ["encrypted"] = 1, ["result"] = DkCrypto.Encrypt(json) }.ToJsonString();
            Write(ctx, Encoding.UTF8.GetBytes(json), "application/json; charset=utf-8");
        }

        private static Request ReadRequest(HttpListenerContext ctx, string action)
        {
            Request rq = new Request { Action = action };
            string text;
            using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                text = reader.ReadToEnd();
            var form = HttpUtility.ParseQueryString(text);
            foreach (string key in form.AllKeys)
            {
                if (key != null) rq.Fields[key] = form[key];
            }
            string enc = form["data"];
            if (enc != null)
            {
                try
                {
                    JsonObject fields = JsonNode.Parse(DkCrypto.Decrypt(enc)) as JsonObject;
                    if (fields != null)
                    {
                        rq.Fields = fields;
                        rq.Encrypted = true;
                    }
                }
                catch (Exception)
                {
                    // not encrypted: a plain field named "data"
                }
            }
            return rq;
        }

        private static void Write(HttpListenerContext ctx, byte[] bytes, string contentType)
        {
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// dotnet run --project stubs/server [--port N]; else the PORT environment variable, else 8080.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 8080;
            string env = Environment.GetEnvironmentVariable("PORT");
            if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
            }
            Start(port);
            Console.WriteLine("game server stand-in on " + Url + " (set GAME_SERVER_URL=" + Url + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

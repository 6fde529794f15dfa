// Stand-in of the game's server: the HTTP server under /GameServer/ (form requests with a checked hash, controllers by route, static data, art bundles) and its start and stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// The game server stand-in. HTTP on 127.0.0.1 under /GameServer/: a POST carries the form
    /// fields data (the request's JSON) and hash (lowercase hex MD5 of UTF-8 data + the client's
    /// salt), is refused with 400 when the hash is wrong, and goes to the controller named by the
    /// path after /GameServer/ (leading slashes ignored); a GET reaches the GET controllers (static
    /// data) and bundles/&lt;platform&gt;/&lt;name&gt; (GET and HEAD) serves the art bundle files.
    /// Unknown route: 404; an exception in a controller: 500 with its message. The chat server
    /// stand-in runs beside it on its own port.
    /// </summary>
    public class GameServer : IDisposable
    {
        /// <summary>The salt of the client's IOManager.Request.</summary>
        public const string RequestSalt = "REQUEST_SALT_PLACEHOLDER";
        public const string Root = "/GameServer/";

        public readonly string DataFolder;
        public readonly string BundlesFolder;
        public readonly GameData Data;
        public readonly Store Store;
        public readonly ChatServer Chat;
        public readonly Routes Routes;

        /// <summary>Where errors are logged (stderr by default).</summary>
        public TextWriter Log = Console.Error;
        /// <summary>Also logs one line per request.</summary>
        public bool Verbose;

        HttpListener listener;
        CancellationTokenSource stopping;

        /// <summary>The seed data folder and the bundles folder (default: "bundles" beside the data folder).</summary>
        public GameServer(string dataFolder, string bundlesFolder = null)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            BundlesFolder = Path.GetFullPath(bundlesFolder ?? Path.Combine(DataFolder, "..", "bundles"));
            Data = new GameData(DataFolder);
            Store = new Store(Data);
            Chat = new ChatServer(this);
            Routes = new Routes(new Controllers());
        }

        /// <summary>The seed data that comes with the program: its copy in GameServerStandIn/data beside it.</summary>
        public static string DefaultDataFolder { get { return Path.Combine(AppContext.BaseDirectory, "GameServerStandIn", "data"); } }

        public int HttpPort { get; private set; }
        public int ChatPort { get { return Chat.Port; } }
        /// <summary>"http://127.0.0.1:{HttpPort}/GameServer/"</summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort + Root; } }

        /// <summary>Starts both servers; a port of 0 picks a free one.</summary>
        public void Start(int httpPort = 0, int chatPort = 0)
        {
            if (listener != null) throw new InvalidOperationException("The game server stand-in is already running");
            Chat.Start(chatPort);
            Store.ChatServerIP = "127.0.0.1";
            Store.ChatServerPort = Chat.Port;
            HttpPort = httpPort != 0 ? httpPort : FreePort();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + HttpPort + "/");
            listener.Start();
            stopping = new CancellationTokenSource();
            HttpListener running = listener;
            Task.Run(() => Serve(running));
        }

        public void Dispose() { Stop(); }

        public void Stop()
        {
            HttpListener http = listener;
            listener = null;
            stopping?.Cancel();
            if (http != null)
            {
                try { http.Stop(); } catch (ObjectDisposedException) { }
                http.Close();
            }
            Chat.Stop();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Lowercase hex MD5 of UTF-8 (data + salt), as the client's IOManager.Request signs a request.</summary>
        public static string Hash(string data)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(data + RequestSalt)).Select(b => b.ToString("x2")));
        }

        async Task Serve(HttpListener http)
        {
            while (http.IsListening)
            {
                HttpListenerContext context;
                try { context = await http.GetContextAsync(); }
                catch (Exception) { break; }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            int status = 500;
            string note = "";
            try
            {
                if (!path.StartsWith(Root, StringComparison.Ordinal))
                {
                    status = Reply(context, 404, "text/plain", "Not under " + Root + ": " + path);
                    return;
                }
                string route = path.Substring(Root.Length).TrimStart('/');
                if (route.StartsWith("bundles/", StringComparison.Ordinal) && (request.HttpMethod == "GET" || request.HttpMethod == "HEAD"))
                {
                    status = ServeBundle(context, route.Substring("bundles/".Length));
                    return;
                }

                string method = request.HttpMethod == "HEAD" ? "GET" : request.HttpMethod;
                Func<Call, JToken> controller = Routes.Find(method, route);
                if (controller == null)
                {
                    status = Reply(context, 404, "text/plain", "Unknown controller: " + route);
                    return;
                }

                JObject data;
                if (method == "POST")
                {
                    string body;
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    Dictionary<string, string> form = ParseForm(body);
                    string text, hash;
                    form.TryGetValue("data", out text);
                    form.TryGetValue("hash", out hash);
                    if (text == null || hash == null)
                    {
                        status = Reply(context, 400, "text/plain", "The form needs the fields data and hash");
                        return;
                    }
                    if (!string.Equals(hash.Trim(), Hash(text), StringComparison.OrdinalIgnoreCase))
                    {
                        status = Reply(context, 400, "text/plain", "Wrong hash");
                        return;
                    }
                    note = text;
                    try
                    {
                        JToken parsed = string.IsNullOrWhiteSpace(text) ? new JObject() : ParseJson(text);
                        data = parsed as JObject ?? throw new JsonException("data is not a JSON object");
                    }
                    catch (JsonException e)
                    {
                        status = Reply(context, 400, "text/plain", "Bad data: " + e.Message);
                        return;
                    }
                }
                else
                {
                    data = new JObject();
                    foreach (string key in request.QueryString.AllKeys.Where(k => k != null))
                        data[key] = request.QueryString[key];
                }

                JToken answer;
                try
                {
                    lock (Store.Sync)
                        answer = controller(new Call(this, route, data));
                }
                catch (AnswerException e)
                {
                    answer = e.Answer;
                }
                catch (Exception e)
                {
                    Log?.WriteLine("Game server stand-in: " + method + " " + route + " failed: " + e);
                    status = Reply(context, 500, "text/plain", e.GetType().Name + ": " + e.Message);
                    return;
                }
                status = Reply(context, 200, "application/json; charset=utf-8", answer == null ? "null" : answer.ToString(Formatting.None));
            }
            catch (Exception e)
            {
                Log?.WriteLine("Game server stand-in: " + request.HttpMethod + " " + path + ": " + e);
                try { status = Reply(context, 500, "text/plain", e.Message); } catch (Exception) { }
            }
            finally
            {
                if (Verbose)
                    Log?.WriteLine(request.HttpMethod + " " + path + " -> " + status + (note.Length > 0 ? " " + (note.Length > 300 ? note.Substring(0, 300) + "..." : note) : ""));
            }
        }

        /// <summary>A bundle file: bundles/&lt;platform&gt;/&lt;name with slashes&gt; under BundlesFolder; HEAD answers its Content-Length only.</summary>
        int ServeBundle(HttpListenerContext context, string name)
        {
            string root = BundlesFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(Path.Combine(root, name.Replace('/', Path.DirectorySeparatorChar)));
            if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file))
                return Reply(context, 404, "text/plain", "No bundle " + name);
            byte[] bytes = File.ReadAllBytes(file);
            HttpListenerResponse response = context.Response;
            response.StatusCode = 200;
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = bytes.Length;
            if (context.Request.HttpMethod != "HEAD")
                response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
            return 200;
        }

        static int Reply(HttpListenerContext context, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            if (context.Request.HttpMethod != "HEAD")
                response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
            return status;
        }

        /// <summary>application/x-www-form-urlencoded: name=value pairs joined by &amp;, percent-encoded, + for space.</summary>
        public static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in (body ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
                string value = equals < 0 ? "" : WebUtility.UrlDecode(pair.Substring(equals + 1));
                form[name] = value;
            }
            return form;
        }

        /// <summary>JSON as the client writes it; dates stay text.</summary>
        public static JToken ParseJson(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }
    }
}

// Stand-in of the game's chat server: TCP on 127.0.0.1, one JSON object a line, as the client's ChatManager speaks it (channels, login, messages broadcast by channel).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// The chat server stand-in. Lines in (the client's ChatData shapes):
    /// {"Action":"SHOW_CHANNELS"} answers {"Action":"AVALIABLE_CHANNELS","Channels":[...]};
    /// {"Action":"LOGIN","deviceID","playerID","email","passHash"} answers {"Action":"LOGIN_ALRIGHT"}
    /// (or {"Action":"LOGIN_FAILED"}); {"Action":"SHOW_HISTORY","ChannelName"} answers the channel's
    /// kept messages; {"Action":"PING"} answers nothing; a line without Action is a ChatMessage
    /// {"Message","Channel"} and goes, as a ChatResponce with Action null and the sender's name,
    /// avatar and time, to every logged-in connection (each of them is in every channel; the client
    /// shows the channel it has chosen). On connecting the server sends {"Action":"DO_LOGIN"}, and
    /// again for a message from a connection that has not logged in.
    /// </summary>
    public class ChatServer
    {
        readonly GameServer server;
        readonly List<ChatConnection> connections = new List<ChatConnection>();
        readonly Dictionary<string, List<JObject>> history = new Dictionary<string, List<JObject>>();
        TcpListener listener;

        public ChatServer(GameServer server)
        {
            this.server = server;
            foreach (string channel in Config.Channels)
                history[channel] = new List<JObject>();
        }

        public ChatConfig Config { get { return server.Data.Chat; } }
        public int Port { get; private set; }

        /// <summary>The open connections (a copy).</summary>
        List<ChatConnection> Connections()
        {
            lock (connections) return connections.ToList();
        }

        public void Start(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener running = listener;
            Task.Run(() => Accept(running));
        }

        public void Stop()
        {
            TcpListener running = listener;
            listener = null;
            running?.Stop();
            foreach (ChatConnection connection in Connections())
                connection.Close();
        }

        async Task Accept(TcpListener running)
        {
            while (true)
            {
                TcpClient client;
                try { client = await running.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                var connection = new ChatConnection(client);
                lock (connections) connections.Add(connection);
                connection.Send(new JObject { ["Action"] = "DO_LOGIN" });
                _ = Task.Run(() => Read(connection));
            }
        }

        async Task Read(ChatConnection connection)
        {
            try
            {
                using (var reader = new StreamReader(connection.Client.GetStream(), new UTF8Encoding(false)))
                {
                    string line;
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        if (line.Trim().Length == 0) continue;
                        try
                        {
                            Handle(connection, line);
                        }
                        catch (Exception e)
                        {
                            server.Log?.WriteLine("Chat server stand-in: bad line from " + connection + ": " + line + " (" + e.Message + ")");
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                connection.Close();
                lock (connections) connections.Remove(connection);
            }
        }

        void Handle(ChatConnection connection, string line)
        {
            var data = (JObject)GameServer.ParseJson(line);
            string action = (string)data["Action"];
            if (server.Verbose) server.Log?.WriteLine("CHAT " + connection + ": " + line);
            switch (action)
            {
                case "SHOW_CHANNELS":
                    connection.Send(new JObject { ["Action"] = "AVALIABLE_CHANNELS", ["Channels"] = new JArray(Config.Channels) });
                    break;
                case "LOGIN":
                    Login(connection, data);
                    break;
                case "SHOW_HISTORY":
                    List<JObject> kept;
                    lock (history)
                        kept = history.TryGetValue((string)data["ChannelName"] ?? "", out kept) ? kept.ToList() : new List<JObject>();
                    foreach (JObject message in kept)
                        connection.Send(message);
                    break;
                case "PING":
                    break;
                case null:
                    if (connection.PlayerId == 0)
                    {
                        connection.Send(new JObject { ["Action"] = "DO_LOGIN" });
                        break;
                    }
                    string channel = (string)data["Channel"];
                    if (string.IsNullOrEmpty(channel)) channel = Config.DefaultChannel;
                    string text = (string)data["Message"];
                    if (string.IsNullOrEmpty(text)) break;
                    if (!Config.Channels.Contains(channel))
                    {
                        server.Log?.WriteLine("Chat server stand-in: " + connection + " wrote to unknown channel " + channel);
                        break;
                    }
                    PlayerRecord sender;
                    lock (server.Store.Sync) sender = server.Store.PlayerById(connection.PlayerId);
                    Post(channel, sender?.Name ?? ("Player " + connection.PlayerId), sender?.Avatar, text, Config.PlayerColor);
                    break;
                default:
                    server.Log?.WriteLine("Chat server stand-in: unknown action " + action + " from " + connection);
                    break;
            }
        }

        /// <summary>
        /// LOGIN matches the HTTP server's player: by playerID when sent (else by deviceID), and the
        /// player must own the device or match email and passHash.
        /// </summary>
        void Login(ChatConnection connection, JObject data)
        {
            string device = (string)data["deviceID"];
            string email = (string)data["email"];
            string passHash = (string)data["passHash"];
            int id;
            int.TryParse((string)data["playerID"] ?? "", NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
            PlayerRecord player;
            lock (server.Store.Sync)
            {
                player = id != 0 ? server.Store.PlayerById(id) : server.Store.PlayerByDevice(device);
                bool owns = player != null && !string.IsNullOrEmpty(device) && player.DeviceIds.Contains(device);
                bool account = player != null && player.HasAccount && !string.IsNullOrEmpty(passHash)
                    && string.Equals(player.Email, email, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(player.PassHash, passHash, StringComparison.OrdinalIgnoreCase);
                if (!owns && !account) player = null;
            }
            if (player == null)
            {
                connection.Send(new JObject { ["Action"] = "LOGIN_FAILED" });
                return;
            }
            connection.PlayerId = player.PlayerId;
            connection.Send(new JObject { ["Action"] = "LOGIN_ALRIGHT" });
        }

        /// <summary>Sends a message to every logged-in connection and keeps it in the channel's history; also for system messages of a job.</summary>
        public JObject Post(string channel, string fromPlayer, string graphic, string text, string colorHtml = null)
        {
            var message = new JObject
            {
                ["Action"] = null,
                ["FromPlayer"] = fromPlayer,
                ["Graphic"] = graphic,
                ["GraphicPath"] = "",
                ["color"] = colorHtml == Config.PlayerColor || colorHtml == null ? "yellow" : "blue",
                ["color_html"] = colorHtml ?? Config.PlayerColor,
                ["Channel"] = channel,
                ["Message"] = text,
                ["Time"] = server.Store.Now.ToString("HH:mm", CultureInfo.InvariantCulture),
                ["Channels"] = null,
            };
            lock (history)
            {
                List<JObject> kept;
                if (!history.TryGetValue(channel, out kept)) history[channel] = kept = new List<JObject>();
                kept.Add(message);
                while (kept.Count > Math.Max(0, Config.HistorySize)) kept.RemoveAt(0);
            }
            foreach (ChatConnection connection in Connections().Where(c => c.PlayerId != 0))
                connection.Send(message);
            return message;
        }
    }

    /// <summary>One client connected to the chat server.</summary>
    public class ChatConnection
    {
        public readonly TcpClient Client;
        /// <summary>The logged-in player's id; 0 before LOGIN.</summary>
        public int PlayerId;

        readonly StreamWriter writer;
        bool closed;

        public ChatConnection(TcpClient client)
        {
            Client = client;
            Client.NoDelay = true;
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
        }

        /// <summary>Sends one line (the object's compact JSON).</summary>
        public void Send(JObject message)
        {
            lock (writer)
            {
                if (closed) return;
                try { writer.WriteLine(message.ToString(Formatting.None)); }
                catch (Exception) { Close(); }
            }
        }

        public void Close()
        {
            lock (writer)
            {
                if (closed) return;
                closed = true;
            }
            try { Client.Close(); } catch (Exception) { }
        }

        public override string ToString()
        {
            try { return "chat client " + Client.Client.RemoteEndPoint + (PlayerId != 0 ? " (player " + PlayerId + ")" : ""); }
            catch (Exception) { return "chat client"; }
        }
    }
}

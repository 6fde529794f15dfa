// Stand-in of the game's server: one call of a controller (its request data, the player of its session) and the answers a controller gives.
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// What a controller gets: the request's data (the JSON of the client's request class; for a
    /// GET, the query parameters), the player of its sessionID, the store and the server.
    /// </summary>
    public class Call
    {
        public readonly GameServer Server;
        public readonly Store Store;
        /// <summary>The controller's route, e.g. "api/Login".</summary>
        public readonly string Controller;
        public readonly JObject Data;

        PlayerRecord player;
        bool playerLooked;

        public Call(GameServer server, string controller, JObject data)
        {
            Server = server;
            Store = server.Store;
            Controller = controller;
            Data = data ?? new JObject();
        }

        public GameData Game { get { return Store.Data; } }

        /// <summary>The request's sessionID (SimpleData and its subclasses).</summary>
        public string SessionId { get { return Str("sessionID"); } }

        /// <summary>The player of the session, or null when the session is unknown or missing.</summary>
        public PlayerRecord PlayerOrNull
        {
            get
            {
                if (!playerLooked)
                {
                    player = Store.PlayerBySession(SessionId);
                    playerLooked = true;
                }
                return player;
            }
        }

        /// <summary>The player of the session; a call without a known session ends with the error SESSION_EXPIRED.</summary>
        public PlayerRecord Player
        {
            get { return PlayerOrNull ?? throw Fail("SESSION_EXPIRED"); }
        }

        // ---- reading the request ----

        public bool Has(string name) { return Data[name] != null && Data[name].Type != JTokenType.Null; }

        public string Str(string name, string otherwise = null)
        {
            JToken value = Data[name];
            return value == null || value.Type == JTokenType.Null ? otherwise : value.Type == JTokenType.String ? (string)value : value.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>An int member, also when the client sends it as text ("3").</summary>
        public int Int(string name, int otherwise = 0)
        {
            JToken value = Data[name];
            if (value == null || value.Type == JTokenType.Null) return otherwise;
            if (value.Type == JTokenType.Integer || value.Type == JTokenType.Float) return (int)value;
            int parsed;
            return int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : otherwise;
        }

        /// <summary>A bool member, also when sent as "true"/"false" or 0/1.</summary>
        public bool Bool(string name, bool otherwise = false)
        {
            JToken value = Data[name];
            if (value == null || value.Type == JTokenType.Null) return otherwise;
            if (value.Type == JTokenType.Boolean) return (bool)value;
            if (value.Type == JTokenType.Integer) return (int)value != 0;
            bool parsed;
            return bool.TryParse((string)value, out parsed) ? parsed : otherwise;
        }

        /// <summary>A member read as T (a list, an object of the server's own classes...); otherwise when absent.</summary>
        public T Get<T>(string name, T otherwise = default)
        {
            JToken value = Data[name];
            return value == null || value.Type == JTokenType.Null ? otherwise : value.ToObject<T>();
        }

        // ---- answering ----

        /// <summary>Success, with the state of the session's player (when there is one) as Player.</summary>
        public JObject Ok()
        {
            return PlayerOrNull == null ? Answer.Ok() : Ok(PlayerOrNull);
        }

        /// <summary>Success with the state of this player as Player, brought up to date first (Controllers.Settle: item timers, level-ups, badges).</summary>
        public JObject Ok(PlayerRecord of)
        {
            JObject answer = Answer.Ok();
            Controllers.Settle(this, of, answer);
            answer["Player"] = PlayerState.Of(Store, of);
            return answer;
        }

        /// <summary>An error answer; the text shown to the player defaults to config ErrorTexts[code].</summary>
        public JObject Error(string code, string text = null)
        {
            return Answer.Error(code, text ?? ErrorText(code));
        }

        /// <summary>An exception that ends the controller with this error answer: <c>throw call.Fail("NOT_ENOUGH_MONEY");</c></summary>
        public AnswerException Fail(string code, string text = null)
        {
            return new AnswerException(Error(code, text));
        }

        public string ErrorText(string code)
        {
            string text;
            return Game.Config.ErrorTexts.TryGetValue(code, out text) ? text : code;
        }
    }

    /// <summary>The shapes of the client's BaseResponse: Success is the text "true"/"false"; errors fill ErrorCode, Error (shown to the player) and error.error.</summary>
    public static class Answer
    {
        public static JObject Ok()
        {
            return new JObject { ["Success"] = "true" };
        }

        public static JObject Error(string code, string text)
        {
            return new JObject
            {
                ["Success"] = "false",
                ["ErrorCode"] = code,
                ["Error"] = text ?? code,
                ["error"] = new JObject { ["error"] = code },
            };
        }
    }

    /// <summary>Thrown in a controller to answer with an error (see Call.Fail); any other exception answers HTTP 500.</summary>
    public class AnswerException : Exception
    {
        public readonly JObject Answer;

        public AnswerException(JObject answer) : base((string)answer["ErrorCode"] ?? "error")
        {
            Answer = answer;
        }
    }
}

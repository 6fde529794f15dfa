// Stand-in of the game's server: the controllers of logging in and of the player's state (api/PreLogin, api/Login, api/GetPlayer, ShowPlayerData.do).
using System;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class Controllers
    {
        /// <summary>
        /// PreLoginData {deviceID} -> PreLoginResponce {HasCharacter, HasAccount}: whether the device's
        /// player has a name, and whether it has an account (an email, for the FULL login).
        /// </summary>
        [Controller("api/PreLogin")]
        JObject PreLogin(Call call)
        {
            PlayerRecord player = call.Store.PlayerByDevice(call.Str("deviceID"));
            return new JObject
            {
                ["HasCharacter"] = player != null && player.HasName,
                ["HasAccount"] = player != null && player.HasAccount,
            };
        }

        /// <summary>
        /// LoginData -> LoginResponse (SessionID, Player with Config, ...). Type FAST (or 0): the
        /// device's player. A device whose player has a name logs in as it, whatever newPlayer says
        /// (LoadingScene falls back from FULL to FAST with newPlayer and no name). Otherwise the
        /// player is made (or, when the device has a nameless one, named) with PlayerName and
        /// PlayerWay - a name another player has answers EXIST_PLAYER_NAME (in error.error only, with
        /// no Error text: LoadingScene shows its own message, IOManager would open its popup first), a name outside the
        /// config's length INVALID_PLAYER_NAME - and without a name it gets a generated one: a
        /// returning device's FAST login (LoadingScene's login from Start) carries no name. Type FULL (or 1): the player of email and passHash (LoginDataFromLocalSave's
        /// playerId stands in for a missing email); none answers CAN_NOT_FIND_PLAYER. The device is
        /// then bound to that player.
        /// </summary>
        [Controller("api/Login")]
        JObject Login(Call call)
        {
            Store store = call.Store;
            string device = call.Str("deviceID");
            string type = (call.Str("Type") ?? "FAST").Trim().ToUpperInvariant();
            PlayerRecord player;

            if (type == "FULL" || type == "1")
            {
                string email = call.Str("email");
                string passHash = call.Str("passHash");
                player = !string.IsNullOrWhiteSpace(email) ? store.PlayerByEmail(email) : store.PlayerById(call.Int("playerId"));
                if (player == null || !player.HasAccount || string.IsNullOrEmpty(passHash)
                    || !string.Equals(player.PassHash, passHash.Trim(), StringComparison.OrdinalIgnoreCase))
                    return call.Error("CAN_NOT_FIND_PLAYER");
                store.BindDevice(player, device);
                return LoginAnswer(call, player);
            }
            if (type != "FAST" && type != "0")
                return call.Error("BAD_LOGIN_TYPE");
            if (string.IsNullOrWhiteSpace(device))
                return call.Error("NO_DEVICE_ID");

            player = store.PlayerByDevice(device);
            if (player != null && player.HasName)
                return LoginAnswer(call, player);

            string name = call.Str("PlayerName")?.Trim();
            if (!string.IsNullOrEmpty(name))
            {
                if (name.Length < call.Game.Config.MinNameLength || name.Length > call.Game.Config.MaxNameLength)
                    return call.Error("INVALID_PLAYER_NAME");
                PlayerRecord other = store.PlayerByName(name);
                if (other != null && other != player)
                    return call.Error("EXIST_PLAYER_NAME", "");
            }
            if (player == null)
                player = store.CreatePlayer(device, name, call.Int("PlayerWay"));
            else
                player.Name = name;
            if (!player.HasName)
                player.Name = store.GeneratedName(player);
            return LoginAnswer(call, player);
        }

        /// <summary>The LoginResponse of a player: a new session, the player's state, and the LoginResponse's own (text) fields.</summary>
        static JObject LoginAnswer(Call call, PlayerRecord player)
        {
            string session = call.Store.StartSession(player);
            JObject answer = call.Ok(player);
            answer["SessionID"] = session;
            answer["playerId"] = player.PlayerId;
            answer["PlayerName"] = player.Name;
            answer["PlayerArmyIndex"] = player.DefaultArmy.ToString();
            answer["PlayerMaxArmiesCount"] = player.MaxArmiesCount.ToString();
            answer["PurchaseIDToBoughAdditionalArmy"] = "additional_army";
            answer["PlayerLanguage"] = player.Localization;
            answer["ChatServerIP"] = call.Store.ChatServerIP;
            answer["ChatServerPort"] = call.Store.ChatServerPort.ToString();
            answer["PlayerGraphicPartName"] = player.Avatar;
            return answer;
        }

        /// <summary>SimpleData -> EmptyResponse with the session player's state as Player.</summary>
        [Controller("api/GetPlayer")]
        JObject GetPlayer(Call call)
        {
            return call.Ok(call.Player);
        }

        /// <summary>SimpleData -> PlayerStatusResponse: the state as Player (which the client applies) and as player (PlayerStatusResponse's own field).</summary>
        [Controller("ShowPlayerData.do")]
        JObject ShowPlayerData(Call call)
        {
            JObject answer = call.Ok(call.Player);
            answer["player"] = answer["Player"].DeepClone();
            return answer;
        }
    }
}

// Stand-in of the game's server: the in-memory store of players and sessions, seeded from data/players.json and data/newplayer.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Every player the server knows, kept in memory (nothing is written back to the data folder).
    /// Players are found by id, name, email, device or session. All reads and changes are to be
    /// made while holding <see cref="Sync"/> (the server takes it around each controller call and
    /// each chat line). Partial: a job's controller file may add the store-wide state of its job.
    /// </summary>
    public partial class Store
    {
        /// <summary>Lock of the whole store.</summary>
        public readonly object Sync = new object();
        public readonly GameData Data;
        /// <summary>The players by id.</summary>
        public readonly SortedDictionary<int, PlayerRecord> Players = new SortedDictionary<int, PlayerRecord>();
        /// <summary>The clock (UTC) of recoveries and timers; a test may replace it.</summary>
        public Func<DateTime> Clock = () => DateTime.UtcNow;
        /// <summary>The chat server's address, as the login answer tells it to the client (set by GameServer.Start).</summary>
        public string ChatServerIP = "127.0.0.1";
        public int ChatServerPort;

        readonly Dictionary<string, int> sessions = new Dictionary<string, int>();
        readonly JObject template;
        int nextPlayerId = 1;
        int nextCardId = 1;

        public Store(GameData data)
        {
            Data = data;
            template = (JObject)data.Read("newplayer.json");
            foreach (JToken seed in (JArray)data.Read("players.json"))
            {
                PlayerRecord player = seed.ToObject<PlayerRecord>();
                Players[player.PlayerId] = player;
            }
            nextPlayerId = Players.Count == 0 ? 1 : Players.Keys.Max() + 1;
            nextCardId = Math.Max(1, Players.Values.SelectMany(p => p.Cards).Select(c => c.ID).DefaultIfEmpty(0).Max() + 1);
            foreach (PlayerRecord player in Players.Values)
                Prepare(player);
        }

        public DateTime Now { get { return Clock(); } }

        // ---- finding players ----

        public PlayerRecord PlayerById(int id)
        {
            PlayerRecord player;
            return Players.TryGetValue(id, out player) ? player : null;
        }

        /// <summary>By name, ignoring case and surrounding spaces.</summary>
        public PlayerRecord PlayerByName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            name = name.Trim();
            return Players.Values.FirstOrDefault(p => p.HasName && string.Equals(p.Name.Trim(), name, StringComparison.OrdinalIgnoreCase));
        }

        public PlayerRecord PlayerByEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return null;
            email = email.Trim();
            return Players.Values.FirstOrDefault(p => p.HasAccount && string.Equals(p.Email.Trim(), email, StringComparison.OrdinalIgnoreCase));
        }

        public PlayerRecord PlayerByDevice(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId)) return null;
            return Players.Values.FirstOrDefault(p => p.DeviceIds.Contains(deviceId));
        }

        public PlayerRecord PlayerBySession(string sessionId)
        {
            int id;
            return sessionId != null && sessions.TryGetValue(sessionId, out id) ? PlayerById(id) : null;
        }

        // ---- sessions and devices ----

        /// <summary>Starts a new session of the player, ending the one it had (one session a player).</summary>
        public string StartSession(PlayerRecord player)
        {
            EndSession(player);
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = player.PlayerId;
            return session;
        }

        /// <summary>Ends the player's session: its next request answers SESSION_EXPIRED.</summary>
        public void EndSession(PlayerRecord player)
        {
            foreach (string key in sessions.Where(s => s.Value == player.PlayerId).Select(s => s.Key).ToList())
                sessions.Remove(key);
        }

        /// <summary>Binds the device to the player, taking it from any other player it was bound to.</summary>
        public void BindDevice(PlayerRecord player, string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId)) return;
            foreach (PlayerRecord other in Players.Values)
                if (other != player) other.DeviceIds.Remove(deviceId);
            if (!player.DeviceIds.Contains(deviceId)) player.DeviceIds.Add(deviceId);
        }

        // ---- making players and cards ----

        /// <summary>
        /// A new player from data/newplayer.json, bound to the device, with the hero of its way (a
        /// card type id; else config DefaultHeroType) in the reserve and, when its type is not there
        /// yet, first in squad 1 of army 0. An empty name is left empty (see GeneratedName).
        /// </summary>
        public PlayerRecord CreatePlayer(string deviceId, string name, int way)
        {
            PlayerRecord player = template.DeepClone().ToObject<PlayerRecord>();
            player.PlayerId = nextPlayerId++;
            player.Name = string.IsNullOrWhiteSpace(name) ? null : name.Trim();
            player.Email = null;
            player.PassHash = null;
            player.DeviceIds = new List<string>();

            // Template cards carry local IDs that its armies refer to; give them real ones.
            var ids = new Dictionary<int, int>();
            foreach (CardRecord card in player.Cards)
            {
                int id = nextCardId++;
                ids[card.ID] = id;
                card.ID = id;
            }
            foreach (SquadRecord squad in player.Armies.SelectMany(a => a.Squads))
                squad.Cards = squad.Cards.Where(ids.ContainsKey).Select(c => ids[c]).ToList();

            CardTypeInfo hero = Data.CardType(way) ?? Data.CardType(Data.Config.DefaultHeroType);
            player.PlayerWay = hero.CardTypeId;
            CardRecord heroCard = AddCard(player, hero.CardTypeId);
            Prepare(player);
            ArmyRecord first = player.Army(0);
            bool typeInArmy = first.Squads.SelectMany(s => s.Cards).Any(c => player.Card(c).TypeID == hero.CardTypeId);
            if (!typeInArmy)
                first.Squad(1).Cards.Insert(0, heroCard.ID);
            if (string.IsNullOrEmpty(player.Avatar))
                player.Avatar = hero.GraphicPartName;

            Players[player.PlayerId] = player;
            BindDevice(player, deviceId);
            return player;
        }

        /// <summary>A name for a player that has none: config GeneratedNamePrefix + id, made unique.</summary>
        public string GeneratedName(PlayerRecord player)
        {
            string name = Data.Config.GeneratedNamePrefix + player.PlayerId;
            for (int i = 2; PlayerByName(name) != null && PlayerByName(name) != player; i++)
                name = Data.Config.GeneratedNamePrefix + player.PlayerId + "_" + i;
            return name;
        }

        /// <summary>Adds a new unique card of the type to the player's reserve, with Attack and Health of its level.</summary>
        public CardRecord AddCard(PlayerRecord player, int typeId, int level = 1, int evolution = 1)
        {
            CardTypeInfo type = Data.CardType(typeId);
            if (type == null) throw new ArgumentException("no card type " + typeId);
            var card = new CardRecord { ID = nextCardId++, TypeID = typeId, Level = level, Evolution = evolution };
            card.Attack = Data.CardAttack(type, level);
            card.Health = Data.CardHealth(type, level);
            player.Cards.Add(card);
            return card;
        }

        // ---- keeping a player consistent ----

        /// <summary>
        /// Fills in what a seed or template may leave out: every resource type (0), the template's
        /// stats, level ranges, card values, the armies the player may use with their squads.
        /// </summary>
        public void Prepare(PlayerRecord player)
        {
            if (player.DeviceIds == null) player.DeviceIds = new List<string>();
            if (player.Stats == null) player.Stats = new Dictionary<string, StatValue>();
            if (player.Resources == null) player.Resources = new Dictionary<string, int>();
            if (player.Cards == null) player.Cards = new List<CardRecord>();
            if (player.Stash == null) player.Stash = new List<StashRecord>();
            if (player.Armies == null) player.Armies = new List<ArmyRecord>();
            if (player.Notification == null) player.Notification = new NotificationRecord();
            if (player.Bosses == null) player.Bosses = new JArray();
            if (string.IsNullOrEmpty(player.Localization)) player.Localization = "EN";

            foreach (ResourceTypeInfo type in Data.ResourceTypes)
                if (type.ResourceType != "CARD" && !player.Resources.ContainsKey(type.Type))
                    player.Resources[type.Type] = 0;
            foreach (string unknown in player.Resources.Keys.Where(k => Data.ResourceType(k) == null).ToList())
                player.Resources.Remove(unknown);

            var templateStats = template["Stats"]?.ToObject<Dictionary<string, StatValue>>() ?? new Dictionary<string, StatValue>();
            foreach (var stat in templateStats)
                if (!player.Stats.ContainsKey(stat.Key))
                    player.Stats[stat.Key] = stat.Value.Copy();
            StatValue level = player.Stats["LEVEL"];
            level.Min = 1;
            level.Max = Data.Config.PlayerLevels.MaxLevel;
            level.Value = Math.Clamp(level.Value, 1, level.Max);
            StatValue exp = player.Stats["EXPERIENCE"];
            exp.Min = 0;
            exp.Max = Data.PlayerExpToLevel(level.Value);

            foreach (CardRecord card in player.Cards.ToList())
            {
                CardTypeInfo type = Data.CardType(card.TypeID);
                if (type == null)
                {
                    player.Cards.Remove(card);
                    continue;
                }
                card.Level = Math.Clamp(card.Level, 1, Data.MaxCardLevel(type.Rarity));
                card.Evolution = Math.Clamp(card.Evolution, 1, type.MaxEvolution);
                if (card.Attack <= 0) card.Attack = Data.CardAttack(type, card.Level);
                if (card.Health <= 0) card.Health = Data.CardHealth(type, card.Level);
            }
            player.Stash.RemoveAll(item => Data.CardType(item.TypeID) == null);

            player.MaxArmiesCount = Math.Max(1, player.MaxArmiesCount);
            player.MaxArmiesCountTotal = Math.Max(player.MaxArmiesCount, player.MaxArmiesCountTotal);
            for (int id = 0; id < player.MaxArmiesCount; id++)
                if (player.Army(id) == null)
                    player.Armies.Add(new ArmyRecord { ID = id });
            player.Armies.Sort((a, b) => a.ID.CompareTo(b.ID));
            foreach (ArmyRecord army in player.Armies)
            {
                if (army.Squads == null) army.Squads = new List<SquadRecord>();
                for (int number = 1; number <= Data.Config.SquadsPerArmy; number++)
                    if (army.Squad(number) == null)
                        army.Squads.Add(new SquadRecord { Number = number });
                army.Squads.Sort((a, b) => a.Number.CompareTo(b.Number));
                foreach (SquadRecord squad in army.Squads)
                {
                    if (squad.Cards == null) squad.Cards = new List<int>();
                    squad.Cards.RemoveAll(id => player.Card(id) == null);
                }
            }
            if (player.Army(player.DefaultArmy) == null) player.DefaultArmy = 0;
            if (string.IsNullOrEmpty(player.Avatar))
                player.Avatar = (Data.CardType(player.PlayerWay) ?? Data.CardType(Data.Config.DefaultHeroType)).GraphicPartName;
            Recover(player);
        }

        /// <summary>
        /// Brings the recovering stats (config Recovery: ENDURANCE, FATIGUE) up to now: one point per
        /// period since recovery began, up to Max. Call after lowering such a stat, too: that starts
        /// its recovery.
        /// </summary>
        public void Recover(PlayerRecord player)
        {
            DateTime now = Now;
            foreach (var rule in Data.Config.Recovery)
            {
                StatValue stat = player.Stat(rule.Key);
                if (stat == null) continue;
                if (stat.Value >= stat.Max)
                {
                    stat.RecoveringSince = null;
                    continue;
                }
                if (stat.RecoveringSince == null)
                {
                    stat.RecoveringSince = now;
                    continue;
                }
                long points = (long)((now - stat.RecoveringSince.Value).TotalSeconds / rule.Value.Seconds);
                if (points <= 0) continue;
                stat.Value = (int)Math.Min(stat.Max, stat.Value + points);
                stat.RecoveringSince = stat.Value >= stat.Max ? (DateTime?)null : stat.RecoveringSince.Value.AddSeconds(points * rule.Value.Seconds);
            }
        }

        /// <summary>Seconds until the stat's next recovered point; 0 when it is full.</summary>
        public int RecoveryTimeLeft(PlayerRecord player, string statName)
        {
            RecoveryRule rule;
            StatValue stat = player.Stat(statName);
            if (stat?.RecoveringSince == null || !Data.Config.Recovery.TryGetValue(statName, out rule)) return 0;
            double left = rule.Seconds - (Now - stat.RecoveringSince.Value).TotalSeconds;
            return (int)Math.Max(0, Math.Ceiling(left));
        }
    }
}

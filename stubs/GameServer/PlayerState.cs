// Stand-in of the game's server: the player's state as the client reads it (PlayerServerData and the shapes inside it).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Turns stored players into the JSON of the client's classes: PlayerServerData (with
    /// IncomingStat, ResourceData, UniqueCardData, StashCard, ArmyData/SquadData, Avatar,
    /// PleyerConfig, NotificationCounter). Numbers stay numbers and flags booleans, as the client's
    /// fields are typed.
    /// </summary>
    public static class PlayerState
    {
        /// <summary>Player stats answered first, in this order; the rest follow by name, then the recovery timers.</summary>
        static readonly string[] StatOrder = { "LEVEL", "EXPERIENCE", "ENDURANCE", "FATIGUE", "UPGRADE_POINTS" };

        /// <summary>The whole state of the player (PlayerServerData), recoveries brought up to now.</summary>
        public static JObject Of(Store store, PlayerRecord player)
        {
            store.Recover(player);
            GameData data = store.Data;
            return new JObject
            {
                ["PlayerId"] = player.PlayerId,
                ["PlayerArmyIndex"] = player.DefaultArmy,
                ["Name"] = player.Name,
                ["MaxArmiesCount"] = player.MaxArmiesCount,
                ["MaxArmiesCountTotal"] = player.MaxArmiesCountTotal,
                ["Stats"] = Stats(store, player),
                ["Inventory"] = Inventory(data, player),
                ["Avatar"] = Avatar(player),
                ["Config"] = Config(store, player),
                ["Reserve"] = new JArray(player.Cards.Select(c => Card(data, player, c))),
                ["Stash"] = new JArray(player.Stash.Where(s => s.Count > 0).Select(s => Stash(data, s))),
                ["Armies"] = new JArray(player.Armies.Select(a => Army(data, player, a))),
                ["Bosses"] = player.Bosses.DeepClone(),
                ["Notification"] = JObject.FromObject(player.Notification),
            };
        }

        /// <summary>The client's IncomingStat.</summary>
        public static JObject Stat(string type, int value, int min, int max)
        {
            return new JObject
            {
                ["type"] = type,
                ["baseValue"] = value,
                ["minValue"] = min,
                ["maxValue"] = max,
                ["effectiveValue"] = Math.Clamp(value, min, Math.Max(min, max)),
            };
        }

        public static JArray Stats(Store store, PlayerRecord player)
        {
            var names = StatOrder.Where(player.Stats.ContainsKey)
                .Concat(player.Stats.Keys.Where(k => !StatOrder.Contains(k)).OrderBy(k => k, StringComparer.Ordinal));
            var stats = new JArray(names.Select(n => Stat(n, player.Stats[n].Value, player.Stats[n].Min, player.Stats[n].Max)));
            foreach (var rule in store.Data.Config.Recovery)
                if (!string.IsNullOrEmpty(rule.Value.Timer) && player.Stat(rule.Key) != null)
                    stats.Add(Stat(rule.Value.Timer, store.RecoveryTimeLeft(player, rule.Key), 0, rule.Value.Seconds));
            return stats;
        }

        /// <summary>The client's ResourceData: Type, Amount (an IncomingStat "Amount"), CardTypeID.</summary>
        public static JObject Resource(string type, int amount, int cardTypeId = 0)
        {
            return new JObject
            {
                ["Type"] = type,
                ["Amount"] = Stat("Amount", amount, 0, int.MaxValue),
                ["CardTypeID"] = cardTypeId,
            };
        }

        /// <summary>Every resource type the player holds (amounts of 0 included), in the order of resourcetypes.json.</summary>
        public static JArray Inventory(GameData data, PlayerRecord player)
        {
            return new JArray(data.ResourceTypes.Where(t => player.Resources.ContainsKey(t.Type))
                .Select(t => Resource(t.Type, player.Resources[t.Type])));
        }

        /// <summary>
        /// The client's UniqueCardData. Stats hold ATTACK, HEALTH, EXPERIENCE (up to the exp of its
        /// level), LEVEL (up to the rarity's max level) and SPEED, each keyed by its own type, and
        /// never PATH, Rarity, Evolution or Price (RuntimeCard adds those itself and would throw on a
        /// second one). Locked is true for a card the player locked or that stands in an army.
        /// </summary>
        public static JObject Card(GameData data, PlayerRecord player, CardRecord card)
        {
            CardTypeInfo type = data.CardType(card.TypeID);
            SquadRecord squad = player?.SquadOf(card.ID);
            int maxLevel = data.MaxCardLevel(type.Rarity);
            int expToLevel = data.ExpLevel(type.Rarity, card.Level)?.expToLevel ?? 0;
            var stats = new JObject
            {
                ["ATTACK"] = Stat("ATTACK", card.Attack, 0, 1000000),
                ["HEALTH"] = Stat("HEALTH", card.Health, 0, 1000000),
                ["EXPERIENCE"] = Stat("EXPERIENCE", card.Experience, 0, expToLevel),
                ["LEVEL"] = Stat("LEVEL", card.Level, 1, maxLevel),
                ["SPEED"] = Stat("SPEED", type.Speed, 0, 100),
            };
            return new JObject
            {
                ["ID"] = card.ID,
                ["TypeID"] = card.TypeID,
                ["Evolution"] = card.Evolution,
                ["Path"] = card.Path,
                ["Rarity"] = type.Rarity,
                ["Price"] = data.CardPrice(type, card.Level, card.Evolution),
                ["Locked"] = card.Locked || squad != null,
                ["OnMission"] = card.OnMission,
                ["Stats"] = stats,
                ["Position"] = squad == null ? 0 : squad.Cards.IndexOf(card.ID),
            };
        }

        /// <summary>The client's StashCard: Amount (IncomingStat), GiveLevel, Price, TypeID.</summary>
        public static JObject Stash(GameData data, StashRecord item)
        {
            CardTypeInfo type = data.CardType(item.TypeID);
            return new JObject
            {
                ["Amount"] = Stat("Amount", item.Count, 0, int.MaxValue),
                ["GiveLevel"] = item.GiveLevel,
                ["Price"] = data.CardPrice(type, 1, 1),
                ["TypeID"] = item.TypeID,
            };
        }

        /// <summary>The client's ArmyData: ID (the army's index), FatigueCost (its cards' FatigueCost summed), Squads (SquadData, Number 1-based).</summary>
        public static JObject Army(GameData data, PlayerRecord player, ArmyRecord army)
        {
            return new JObject
            {
                ["ID"] = army.ID,
                ["FatigueCost"] = ArmyFatigueCost(data, player, army),
                ["Squads"] = new JArray(army.Squads.Select(s => Squad(data, player, s))),
            };
        }

        public static int ArmyFatigueCost(GameData data, PlayerRecord player, ArmyRecord army)
        {
            return army.Squads.SelectMany(s => s.Cards).Select(player.Card).Where(c => c != null)
                .Sum(c => data.CardType(c.TypeID).FatigueCost);
        }

        public static JObject Squad(GameData data, PlayerRecord player, SquadRecord squad)
        {
            List<CardRecord> cards = squad.Cards.Select(player.Card).Where(c => c != null).ToList();
            return new JObject
            {
                ["Number"] = squad.Number,
                ["Stats"] = new JObject
                {
                    ["ATTACK"] = Stat("ATTACK", cards.Sum(c => c.Attack), 0, int.MaxValue),
                    ["HEALTH"] = Stat("HEALTH", cards.Sum(c => c.Health), 0, int.MaxValue),
                    ["MANACOST"] = Stat("MANACOST", cards.Sum(c => data.CardType(c.TypeID).FatigueCost), 0, int.MaxValue),
                },
                ["Cards"] = new JArray(cards.Select(c => Card(data, player, c))),
            };
        }

        /// <summary>The client's Avatar: level, available, graphicPartName (a card art name), graphicPartNamePath.</summary>
        public static JObject Avatar(PlayerRecord player)
        {
            return new JObject
            {
                ["level"] = player.Stat("LEVEL")?.Value ?? 1,
                ["available"] = true,
                ["graphicPartName"] = player.Avatar,
                ["graphicPartNamePath"] = "",
            };
        }

        /// <summary>The client's PleyerConfig: the chat server's address and port, the language, the improvement cost modifier.</summary>
        public static JObject Config(Store store, PlayerRecord player)
        {
            return new JObject
            {
                ["ChatServerIP"] = store.ChatServerIP,
                ["ChatServerPort"] = store.ChatServerPort,
                ["Localization"] = player.Localization ?? "EN",
                ["ImprovementCardCostModifier"] = store.Data.Config.ImprovementCardCostModifier,
            };
        }
    }
}

// Stand-in of the game's server: using items (/api/UseItem), upgrade points (SetUpgradePoints.do) and the player's level-ups, from data/items.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>Timer stats started by items (BLESSED_TIME, ...) -> when they run out (UTC).</summary>
        public Dictionary<string, DateTime> ItemTimers = new Dictionary<string, DateTime>();
        /// <summary>Upgrade points put into ENDURANCE and FATIGUE, which Reset params gives back.</summary>
        public Dictionary<string, int> PointsSpent = new Dictionary<string, int>();
    }

    public partial class Controllers
    {
        /// <summary>
        /// UseItemData -> EmptyResponse with the player's state. USE spends count of the item
        /// (NO_ITEM without them); BUY and BUY_AND_USE pay the item's PriceInGems (rounded up) a
        /// piece (NOT_ENOUGH_GEMS), BUY keeping the items. Using applies the item's effect: a stat
        /// refilled to its maximum, a timer stat started or lengthened, the upgrade points given
        /// back.
        /// </summary>
        [Controller("api/UseItem")]
        JObject UseItem(Call call)
        {
            PlayerRecord player = call.Player;
            string type = call.Str("itemType");
            int count = Math.Max(1, call.Int("count", 1));
            JToken effect = call.Game.Seed("items.json")["Effects"][type ?? ""];
            ResourceTypeInfo item = call.Game.ResourceType(type ?? "");
            if (effect == null || item == null) throw call.Fail("CANNOT_USE", "This item cannot be used.");
            string use = call.Str("useType", "USE");
            if (use == "USE")
            {
                if (player.Resource(type) < count) throw call.Fail("NO_ITEM", "You have no " + item.Name["EN"] + ".");
                player.Resources[type] -= count;
            }
            else
            {
                int price = (int)Math.Ceiling(item.PriceInGems) * count;
                if (!item.AvailableToBuy) throw call.Fail("NOT_FOR_SALE", "This item is not for sale.");
                if (player.Resource("Premium money") < price) throw call.Fail("NOT_ENOUGH_GEMS", "You do not have enough amber.");
                player.Resources["Premium money"] -= price;
                if (use == "BUY")
                {
                    player.Resources[type] = player.Resource(type) + count;
                    return call.Ok();
                }
            }

            if (effect["Refill"] != null)
            {
                StatValue stat = player.Stat((string)effect["Refill"]);
                stat.Value = Math.Max(stat.Value, stat.Max);
            }
            if (effect["Timer"] != null)
            {
                DateTime until = player.ItemTimers.GetValueOrDefault((string)effect["Timer"]);
                player.ItemTimers[(string)effect["Timer"]] = (until > call.Store.Now ? until : call.Store.Now).AddSeconds((int)effect["Seconds"] * count);
            }
            if (effect["ResetPoints"] != null)
            {
                foreach (var spent in player.PointsSpent)
                {
                    StatValue stat = player.Stat(spent.Key);
                    stat.Max -= spent.Value;
                    stat.Value = Math.Min(stat.Value, stat.Max);
                    player.Stat("UPGRADE_POINTS").Value += spent.Value;
                }
                player.PointsSpent.Clear();
            }
            return call.Ok();
        }

        /// <summary>
        /// StatsChangingData (plusEndurance, plusFatigue) -> SetUpgradePoints: moves that many upgrade
        /// points into the maxima (and values) of ENDURANCE and FATIGUE; NOT_ENOUGH_POINTS for more
        /// points than the player holds.
        /// </summary>
        [Controller("SetUpgradePoints.do")]
        JObject SetUpgradePoints(Call call)
        {
            PlayerRecord player = call.Player;
            var plus = new Dictionary<string, int> { ["ENDURANCE"] = call.Int("plusEndurance"), ["FATIGUE"] = call.Int("plusFatigue") };
            StatValue points = player.Stat("UPGRADE_POINTS");
            if (plus.Values.Any(n => n < 0) || plus.Values.Sum() > points.Value)
                throw call.Fail("NOT_ENOUGH_POINTS", "You do not have so many upgrade points.");
            foreach (var stat in plus)
            {
                points.Value -= stat.Value;
                player.Stat(stat.Key).Max += stat.Value;
                player.Stat(stat.Key).Value += stat.Value;
                player.PointsSpent[stat.Key] = player.PointsSpent.GetValueOrDefault(stat.Key) + stat.Value;
            }
            JObject answer = call.Ok();
            answer["AvaliableUpgradePoints"] = points.Value.ToString();
            return answer;
        }

        /// <summary>
        /// Brings the player up to date before an answer carries its state: the item timers' seconds
        /// left, a level-up for each level's experience gathered (upgrade points, endurance and
        /// fatigue refilled, rewards given and answered as LevelUp), City's badges.
        /// </summary>
        public static void Settle(Call call, PlayerRecord player, JObject answer)
        {
            foreach (var timer in player.ItemTimers)
                player.Stats[timer.Key] = new StatValue((int)Math.Max(0, Math.Ceiling((timer.Value - call.Store.Now).TotalSeconds)), 0, int.MaxValue);
            StatValue level = player.Stat("LEVEL"), exp = player.Stat("EXPERIENCE");
            JToken levelUp = call.Game.Seed("items.json")["LevelUp"];
            var rewards = new JArray();
            while (exp.Max > 0 && exp.Value >= exp.Max && level.Value < level.Max)
            {
                exp.Value -= exp.Max;
                level.Value++;
                exp.Max = call.Game.PlayerExpToLevel(level.Value);
                player.Stat("UPGRADE_POINTS").Value += (int)levelUp["UpgradePoints"];
                foreach (string name in new[] { "ENDURANCE", "FATIGUE" })
                    player.Stat(name).Value = Math.Max(player.Stat(name).Value, player.Stat(name).Max);
                foreach (JToken reward in levelUp["Rewards"])
                {
                    Give(call, player, reward);
                    rewards.Add(PlayerState.Resource((string)reward["Type"], (int)reward["Count"], (int?)reward["CardTypeID"] ?? 0));
                }
                answer["LevelUp"] = new JObject { ["Rewards"] = rewards };
            }
            Badges(call, player);
        }
    }
}

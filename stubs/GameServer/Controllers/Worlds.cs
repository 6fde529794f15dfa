// Stand-in of the game's server: the worlds - /api/ShowRegions, api/SearchInLocation and ObtainRegionReward.do, from data/regions.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>Searches made in each location, by "regionID/locationID".</summary>
        public Dictionary<string, int> Searches = new Dictionary<string, int>();
        /// <summary>Card types found in each location, by "regionID/locationID".</summary>
        public Dictionary<string, List<int>> FoundCards = new Dictionary<string, List<int>>();
        public List<int> RegionRewardsTaken = new List<int>();
    }

    /// <summary>A region of data/regions.json: its final boss (an "FB" of battles.json), offers (shop.json OfferIDs), rewards {Type, Count, CardTypeID}.</summary>
    public class RegionSeed
    {
        public int ID, FinalBoss;
        public Dictionary<string, string> Name, Description;
        public string MusicPart;
        public JArray Rewards = new JArray();
        public List<int> Offers = new List<int>();
        public List<LocationSeed> Locations = new List<LocationSeed>();
    }

    /// <summary>The client's LocationData fields, the card types to find, the location's Reward and Finds: what each search finds in turn (C card, R reward, D defender, - nothing).</summary>
    public class LocationSeed
    {
        public int ID, StepCount, StepCost, DefenderID;
        public Dictionary<string, string> Name;
        public string BackImageName, DefenderType, DefenderGraphicPartName, Finds = "R";
        public List<int> Cards = new List<int>();
        public JArray Reward = new JArray();
    }

    public partial class Controllers
    {
        List<RegionSeed> regions;

        List<RegionSeed> Regions(Call call) { return regions ??= call.Game.Read("regions.json").ToObject<List<RegionSeed>>(); }

        static List<int> Found(PlayerRecord player, RegionSeed region, LocationSeed location)
        {
            string key = region.ID + "/" + location.ID;
            return player.FoundCards.TryGetValue(key, out List<int> found) ? found : player.FoundCards[key] = new List<int>();
        }

        static int Steps(PlayerRecord player, RegionSeed region, LocationSeed location)
        {
            return Math.Min(location.StepCount, player.Searches.GetValueOrDefault(region.ID + "/" + location.ID));
        }

        static bool Done(PlayerRecord player, RegionSeed region, int locations)
        {
            return region.Locations.Take(locations).All(l => Steps(player, region, l) >= l.StepCount);
        }

        /// <summary>The first region is open, and each next one once every location of the one before is done.</summary>
        bool RegionOpen(Call call, PlayerRecord player, RegionSeed region)
        {
            int index = Regions(call).IndexOf(region);
            return index == 0 || Done(player, Regions(call)[index - 1], int.MaxValue);
        }

        /// <summary>The client's RegionData, with the player's progress; a location opens once the one before it is done, the final boss once all are.</summary>
        JObject RegionJson(Call call, PlayerRecord player, RegionSeed region)
        {
            bool open = RegionOpen(call, player, region);
            var boss = (JObject)call.Game.Read("battles.json").First(e => (string)e["Type"] == "FB" && (int)e["ID"] == region.FinalBoss).DeepClone();
            boss["Available"] = open && Done(player, region, int.MaxValue);
            return new JObject
            {
                ["ID"] = region.ID, ["Name"] = JObject.FromObject(region.Name), ["Description"] = JObject.FromObject(region.Description),
                ["Available"] = open, ["EventEndTimeLeft"] = 0, ["MusicPart"] = region.MusicPart,
                ["CardsForRewardCount"] = region.Locations.Sum(l => l.Cards.Count),
                ["CardsForRewardObtained"] = region.Locations.Sum(l => Found(player, region, l).Count),
                ["RewardObtained"] = player.RegionRewardsTaken.Contains(region.ID),
                ["Locations"] = new JArray(region.Locations.Select((l, i) => LocationJson(player, region, l, open && Done(player, region, i)))),
                ["Rewards"] = new JArray(region.Rewards.Select(r => PlayerState.Resource((string)r["Type"], (int)r["Count"], (int?)r["CardTypeID"] ?? 0))),
                ["FinalBoss"] = boss, ["Bosses"] = new JArray(),
                ["Offers"] = new JArray(call.Game.Seed("shop.json")["SpecialOffers"].Where(o => region.Offers.Contains((int)o["OfferID"]) && OfferBuysLeft(player, o) > 0).Select(o =>
                {
                    JObject lot = ShopLot(o);
                    lot["BuyCount"] = OfferBuysLeft(player, o);
                    return lot;
                })),
            };
        }

        static JObject LocationJson(PlayerRecord player, RegionSeed region, LocationSeed location, bool open)
        {
            JObject json = JObject.FromObject(location);
            json["PlayerSteps"] = Steps(player, region, location);
            json["Cards"] = new JArray(location.Cards.Select(t => new JObject { ["TypeID"] = t, ["Obtained"] = Found(player, region, location).Contains(t) }));
            json["Available"] = open;
            return json;
        }

        /// <summary>SimpleData -> ShowRegionsResponse.</summary>
        [Controller("api/ShowRegions")]
        JObject ShowRegions(Call call)
        {
            PlayerRecord player = call.Player;
            JObject answer = call.Ok(player);
            answer["Regions"] = new JArray(Regions(call).Select(r => RegionJson(call, player, r)));
            return answer;
        }

        /// <summary>
        /// SearchRequestData -> SearchResponse. Spends the location's StepCost of ENDURANCE (too
        /// little: NOT_ENOUGH_ENDURANCE with the bottle action in place of an error text), makes a
        /// step and finds what Finds names for this search: the next card not yet found (into the
        /// stash, ObtainedCards), the defender (Defender), nothing, or else the location's Reward
        /// (LocationRewards).
        /// </summary>
        [Controller("api/SearchInLocation")]
        JObject SearchInLocation(Call call)
        {
            PlayerRecord player = call.Player;
            RegionSeed region = Regions(call).Find(r => r.ID == call.Int("regionID"));
            int index = region?.Locations.FindIndex(l => l.ID == call.Int("locationID")) ?? -1;
            if (index < 0 || !RegionOpen(call, player, region) || !Done(player, region, index)) throw call.Fail("LOCATION_CLOSED", "This location is not open yet.");
            LocationSeed location = region.Locations[index];
            StatValue endurance = player.Stat("ENDURANCE");
            call.Store.Recover(player);
            if (endurance.Value < location.StepCost)
            {
                JObject refused = call.Error("NOT_ENOUGH_ENDURANCE");
                refused.Remove("Error");
                refused["Action"] = "ShowEnduranceBottleDrink";
                return refused;
            }
            endurance.Value -= location.StepCost;
            player.Stat("EXPERIENCE").Value += location.StepCost;
            call.Store.Recover(player);
            string key = region.ID + "/" + location.ID;
            int search = player.Searches.GetValueOrDefault(key);
            player.Searches[key] = search + 1;
            char find = location.Finds[search % location.Finds.Length];
            List<int> found = Found(player, region, location);
            int card = location.Cards.FirstOrDefault(t => !found.Contains(t));

            var cards = new JArray();
            var rewards = new JArray();
            JObject defender = null;
            if (find == 'C' && card != 0)
            {
                found.Add(card);
                Give(call, player, new JObject { ["Type"] = "Card", ["Count"] = 1, ["CardTypeID"] = card });
                cards.Add(PlayerState.Resource("Card", 1, card));
            }
            else if (find == 'D' && location.DefenderID != 0)
                defender = new JObject { ["ID"] = location.DefenderID, ["Type"] = location.DefenderType, ["GraphicPartName"] = location.DefenderGraphicPartName };
            else if (find != '-')
                foreach (JToken reward in location.Reward)
                {
                    Give(call, player, reward);
                    rewards.Add(PlayerState.Resource((string)reward["Type"], (int)reward["Count"], (int?)reward["CardTypeID"] ?? 0));
                }

            JObject answer = call.Ok(player);
            answer["Progress"] = LocationJson(player, region, location, true);
            answer["ObtainedCards"] = cards;
            if (cards.Count > 0) StashTutorDialogs(call, player, answer, card);
            answer["LocationRewards"] = rewards;
            answer["Defender"] = defender;
            return answer;
        }

        /// <summary>SingleRegionProgressData -> EmptyResponseOld: the region's Rewards, once, when all its cards are found (ObtainedRewards).</summary>
        [Controller("ObtainRegionReward.do")]
        JObject ObtainRegionReward(Call call)
        {
            PlayerRecord player = call.Player;
            RegionSeed region = Regions(call).Find(r => r.ID == call.Int("regionID")) ?? throw call.Fail("NO_REGION", "There is no such region.");
            if (player.RegionRewardsTaken.Contains(region.ID)) throw call.Fail("REGION_REWARD_TAKEN", "The reward of this region is already taken.");
            if (region.Locations.Any(l => l.Cards.Except(Found(player, region, l)).Any())) throw call.Fail("REGION_CARDS_MISSING", "Find all the cards of this region first.");
            player.RegionRewardsTaken.Add(region.ID);
            JObject answer = call.Ok(player);
            answer["ObtainedRewards"] = new JArray(region.Rewards.Select(r => Give(call, player, r)).ToList());
            return answer;
        }
    }
}

// Stand-in of the game's server: recruitment windows and summoning cards (api/ShowRecruitments, api/Recruitment), from data/summons.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>A recruitment window of data/summons.json: SummonData's fields, Cards as card type ids, Prices as item type -> amount.</summary>
    public class SummonWindow
    {
        public int ID, CardCount, MinStars, MaxStars;
        public string RecruitmentType, Name, Description, BigDescription, SaveDir;
        public List<int> Cards = new List<int>();
        public Dictionary<string, int> Prices = new Dictionary<string, int>();
    }

    public partial class Controllers
    {
        static readonly Random summonRandom = new Random();

        static List<SummonWindow> SummonWindows(Call call) { return call.Game.Read("summons.json").ToObject<List<SummonWindow>>(); }

        /// <summary>SimpleData -> SummonTypes: Recruitments in SummonData's shape (Cards as ResourceStringData, Prices as ResourceData).</summary>
        [Controller("api/ShowRecruitments")]
        JObject ShowRecruitments(Call call)
        {
            JObject answer = call.Ok(call.Player);
            answer["Recruitments"] = new JArray(SummonWindows(call).Select(w => new JObject
            {
                ["ID"] = w.ID, ["RecruitmentType"] = w.RecruitmentType, ["Name"] = w.Name, ["EventEndTimeLeft"] = 0,
                ["CardCount"] = w.CardCount, ["Description"] = w.Description, ["BigDescription"] = w.BigDescription,
                ["MinStars"] = w.MinStars, ["MaxStars"] = w.MaxStars, ["SaveDir"] = w.SaveDir, ["ImageUrl"] = "",
                ["Cards"] = new JArray(w.Cards.Select(id => new JObject
                {
                    ["Type"] = "Card", ["Name"] = call.Game.CardType(id).NameIn(call.Player.Localization), ["Count"] = "1", ["CardTypeID"] = id.ToString(),
                })),
                ["Prices"] = new JArray(w.Prices.Select(p => PlayerState.Resource(p.Key, p.Value))),
            }));
            return answer;
        }

        /// <summary>
        /// SummonRequest {RecruitmentType, ItemType} -> SummonResponse: spends the window's price in
        /// ItemType and adds CardCount cards, drawn from the window's cards within MinStars..MaxStars,
        /// to the reserve; Cards lists their types.
        /// </summary>
        [Controller("api/Recruitment")]
        JObject Recruitment(Call call)
        {
            PlayerRecord player = call.Player;
            SummonWindow window = SummonWindows(call).Find(w => w.RecruitmentType == call.Str("RecruitmentType"))
                ?? throw call.Fail("UNKNOWN_RECRUITMENT", "There is no such recruitment.");
            string item = call.Str("ItemType") ?? "";
            int price;
            if (!window.Prices.TryGetValue(item, out price))
                return call.Error("WRONG_RECRUITMENT_ITEM", "This recruitment does not take " + item + ".");
            if (player.Resource(item) < price)
                return call.Error("NOT_ENOUGH_ITEMS", "You do not have enough " + item + ".");
            List<int> pool = window.Cards.Where(id => call.Game.CardType(id).Rarity >= window.MinStars && call.Game.CardType(id).Rarity <= window.MaxStars).ToList();
            player.Resources[item] -= price;
            var cards = new JArray();
            for (int i = 0; i < window.CardCount; i++)
            {
                int type = pool[summonRandom.Next(pool.Count)];
                call.Store.AddCard(player, type);
                player.Did("RECRUIT_CARDS", call.Store.Now);
                cards.Add(new JObject { ["CardTypeID"] = type });
            }
            JObject answer = call.Ok(player);
            answer["Cards"] = cards;
            return answer;
        }
    }
}

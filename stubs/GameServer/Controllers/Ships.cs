// Stand-in of the game's server: journey ships (EnterJourney.do, RefreshJourney.do), from data/ships.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>The journey ships offered to the player (ids of data/ships.json), kept until refreshed, and when they may be refreshed.</summary>
        public List<int> Ships = new List<int>();
        public DateTime ShipsRefreshAt;
    }

    /// <summary>data/ships.json: refresh rule and ships; Boss, FinalCard and BonusUnit are card type ids.</summary>
    public class ShipsData
    {
        public int RefreshSeconds, RefreshCost;
        public List<Ship> Ships = new List<Ship>();

        public class Ship
        {
            public int Id, JoinCost, Boss, FinalCard, BonusUnit, BonusCount;
            public string Title, IconImage, Description, InfoDescription;
        }
    }

    public partial class Controllers
    {
        static readonly Random shipRandom = new Random();

        /// <summary>GetAvaliableShipsRequest -> GetAvaliableShipsResponse: the player's three ships (drawn on first call), RefreshTime (seconds left), RefreshCost.</summary>
        [Controller("EnterJourney.do")]
        JObject EnterJourney(Call call)
        {
            ShipsData data = call.Game.Read("ships.json").ToObject<ShipsData>();
            if (call.Player.Ships.Count == 0)
                DrawShips(call, data);
            return ShipsAnswer(call, data);
        }

        /// <summary>New ships once the refresh time has passed; before it, Success "false" with ErrorCode (the popup shows it).</summary>
        [Controller("RefreshJourney.do")]
        JObject RefreshJourney(Call call)
        {
            ShipsData data = call.Game.Read("ships.json").ToObject<ShipsData>();
            if (call.Store.Now < call.Player.ShipsRefreshAt)
                return call.Error("REFRESH_NOT_READY", "");
            DrawShips(call, data);
            return ShipsAnswer(call, data);
        }

        static void DrawShips(Call call, ShipsData data)
        {
            call.Player.Ships = data.Ships.Select(s => s.Id).OrderBy(_ => shipRandom.Next()).Take(3).ToList();
            call.Player.ShipsRefreshAt = call.Store.Now.AddSeconds(data.RefreshSeconds);
        }

        static JObject ShipsAnswer(Call call, ShipsData data)
        {
            JObject answer = Answer.Ok();
            answer["Regions"] = new JArray(call.Player.Ships.Select(id => Region(call, data.Ships.Find(s => s.Id == id))));
            answer["RefreshTime"] = Math.Max(0, Math.Ceiling((call.Player.ShipsRefreshAt - call.Store.Now).TotalSeconds)).ToString();
            answer["RefreshCost"] = data.RefreshCost.ToString();
            return answer;
        }

        /// <summary>The client's Region: every field a string; boss, prize and bonus unit from their card types.</summary>
        static JObject Region(Call call, ShipsData.Ship ship)
        {
            string lang = call.Player.Localization;
            CardTypeInfo boss = call.Game.CardType(ship.Boss), prize = call.Game.CardType(ship.FinalCard), bonus = call.Game.CardType(ship.BonusUnit);
            return new JObject
            {
                ["Id"] = ship.Id.ToString(), ["Title"] = ship.Title, ["Description"] = ship.Description, ["InfoDescription"] = ship.InfoDescription,
                ["IconImage"] = ship.IconImage, ["Availability"] = "true", ["JoinCost"] = ship.JoinCost.ToString(),
                ["Boss"] = boss.NameIn(lang), ["BossGraphicPartName"] = boss.GraphicPartName,
                ["FinalCardName"] = prize.NameIn(lang), ["FinalCardTypeId"] = prize.CardTypeId.ToString(),
                ["FinalCardRarity"] = prize.Rarity.ToString(), ["FinalCardGraphicPartName"] = prize.GraphicPartName,
                ["BonusUnit"] = new JObject
                {
                    ["Type"] = "Card", ["CardType"] = bonus.CardTypeId.ToString(), ["CardTypeID"] = bonus.CardTypeId.ToString(), ["Count"] = ship.BonusCount.ToString(),
                    ["Name"] = bonus.NameIn(lang), ["graphicPartName"] = bonus.GraphicPartName, ["rarity"] = bonus.Rarity.ToString(),
                },
            };
        }
    }
}

// Stand-in of the game's server: the card controllers - improving with dust, merging, and the stash (disenchanting, moving to the reserve, feeding, showing).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class Controllers
    {
        /// <summary>The client's SpendedResources (type, count) and SpendedCards (cardTypeID, count).</summary>
        class SpentCount
        {
            public string type { get; set; }
            public int cardTypeID { get; set; }
            public int count { get; set; }
        }

        /// <summary>
        /// UpgradeCardData {cardID, items} -> UpgradeCardResponse {Card}: as UpgradeCard works it out, each
        /// dust gives its Exp per unit and costs Exp x units x the card's rarity in Money; the experience
        /// raises the card level by level (expToLevel of each level). NOT_ENOUGH_DUST / NOT_ENOUGH_MONEY.
        /// </summary>
        [Controller("api/ImproveCard")]
        JObject ImproveCard(Call call)
        {
            PlayerRecord player = call.Player;
            CardRecord card = player.Card(call.Int("cardID")) ?? throw call.Fail("CARD_NOT_FOUND", "There is no such card in your reserve.");
            int rarity = call.Game.CardType(card.TypeID).Rarity, exp = 0;
            List<SpentCount> items = call.Get("items", new List<SpentCount>()).Where(i => i.count > 0).ToList();
            foreach (SpentCount item in items)
            {
                int dustExp = (int?)call.Game.ResourceType(item.type)?.DustProperties?["Exp"] ?? 0;
                if (dustExp <= 0 || player.Resource(item.type) < item.count)
                    throw call.Fail("NOT_ENOUGH_DUST", "Not enough dust.");
                exp += dustExp * item.count;
            }
            Pay(call, player, exp * rarity);
            foreach (SpentCount item in items) player.Resources[item.type] -= item.count;
            GainExperience(call.Game, card, exp, 0);
            JObject answer = call.Ok(player);
            answer["Card"] = PlayerState.Card(call.Game, player, card);
            return answer;
        }

        /// <summary>
        /// MergeCardsData {transformCardID1, transformCardID2} -> ImproveCardResponse: two cards of one
        /// type and evolution, both at the max level, the second in no army, become the first with the
        /// next evolution, for (evolution + rarity + both levels) x ImprovementCardCostModifier Money.
        /// </summary>
        [Controller("TransformCard.do")]
        JObject TransformCard(Call call)
        {
            PlayerRecord player = call.Player;
            CardRecord main = player.Card(call.Int("transformCardID1")), donor = player.Card(call.Int("transformCardID2"));
            CardTypeInfo type = main == null ? null : call.Game.CardType(main.TypeID);
            if (main == null || donor == null || main == donor || donor.TypeID != main.TypeID || donor.Evolution != main.Evolution
                || main.Evolution >= type.MaxEvolution || Math.Min(main.Level, donor.Level) < call.Game.MaxCardLevel(type.Rarity) || player.SquadOf(donor.ID) != null)
                throw call.Fail("CAN_NOT_MERGE", "These cards cannot be merged.");
            Pay(call, player, (main.Evolution + type.Rarity + main.Level + donor.Level) * call.Game.Config.ImprovementCardCostModifier);
            player.Cards.Remove(donor);
            main.Evolution++;
            return Improved(call, player, main);
        }

        /// <summary>DisenchantData {cardType, cardCount} -> EmptyResponse: the copies leave the stash for the card type's DisenchantResources["1"] per copy.</summary>
        [Controller("api/DisenchantCard")]
        JObject DisenchantCard(Call call)
        {
            PlayerRecord player = call.Player;
            int count = call.Int("cardCount");
            StashRecord item = Stashed(call, player, call.Int("cardType"), count);
            item.Count -= count;
            foreach (JToken dust in call.Game.CardType(item.TypeID).DisenchantResources["1"])
                player.Resources[(string)dust["Type"]] = player.Resource((string)dust["Type"]) + (int)dust["Amount"]["baseValue"] * count;
            return call.Ok(player);
        }

        /// <summary>MoveToReservRequest {cardTypeID, count} -> MoveToReaservCardResponse {MovedCards}: each copy becomes a level 1 card of the reserve.</summary>
        [Controller("MoveFromStashToReserv.do")]
        JObject MoveFromStashToReserv(Call call)
        {
            PlayerRecord player = call.Player;
            int count = call.Int("count");
            StashRecord item = Stashed(call, player, call.Int("cardTypeID"), count);
            item.Count -= count;
            var moved = new JArray(Enumerable.Range(0, count).Select(_ => call.Store.AddCard(player, item.TypeID).ID));
            JObject answer = call.Ok(player);
            answer["MovedCards"] = moved;
            return answer;
        }

        /// <summary>
        /// ImproveCardData {improvedCardID, spendedCards} -> ImproveCardResponse: as UpgradeManager works it
        /// out, a copy with GiveLevel gives that many levels, any other its type's ExpCost as experience,
        /// for ExpCost x copies x the card's rarity in Money; the copies leave the stash.
        /// </summary>
        [Controller("ImproveCardFromStash.do")]
        JObject ImproveCardFromStash(Call call)
        {
            PlayerRecord player = call.Player;
            CardRecord card = player.Card(call.Int("improvedCardID")) ?? throw call.Fail("CARD_NOT_FOUND", "There is no such card in your reserve.");
            List<SpentCount> fed = call.Get("spendedCards", new List<SpentCount>()).Where(c => c.count > 0).ToList();
            int exp = 0, levels = 0, price = 0;
            foreach (SpentCount copies in fed)
            {
                StashRecord item = Stashed(call, player, copies.cardTypeID, copies.count);
                int expCost = call.Game.CardType(item.TypeID).ExpCost;
                levels += item.GiveLevel * copies.count;
                exp += item.GiveLevel > 0 ? 0 : expCost * copies.count;
                price += expCost * copies.count * call.Game.CardType(card.TypeID).Rarity;
            }
            Pay(call, player, price);
            foreach (SpentCount copies in fed) Stashed(call, player, copies.cardTypeID, copies.count).Count -= copies.count;
            GainExperience(call.Game, card, exp, levels);
            return Improved(call, player, card);
        }

        /// <summary>SimpleData -> StashResponse {ImprovementCardCostModifier, Stash: StashCardString (Cardtype, Count, GiveLevel, CardPrice as text)}.</summary>
        [Controller("ShowStash.do")]
        JObject ShowStash(Call call)
        {
            JObject answer = Answer.Ok();
            answer["ImprovementCardCostModifier"] = call.Game.Config.ImprovementCardCostModifier.ToString();
            answer["Stash"] = new JArray(call.Player.Stash.Where(s => s.Count > 0).Select(s => new JObject
            {
                ["Cardtype"] = s.TypeID.ToString(),
                ["Count"] = s.Count.ToString(),
                ["GiveLevel"] = s.GiveLevel.ToString(),
                ["CardPrice"] = call.Game.CardPrice(call.Game.CardType(s.TypeID), 1, 1).ToString(),
            }));
            return answer;
        }

        /// <summary>The stash record of the type holding at least count (> 0) copies; else NOT_ENOUGH_CARDS.</summary>
        static StashRecord Stashed(Call call, PlayerRecord player, int typeId, int count)
        {
            StashRecord item = player.Stash.Find(s => s.TypeID == typeId);
            if (item == null || count <= 0 || item.Count < count)
                throw call.Fail("NOT_ENOUGH_CARDS", "You do not have that many of these cards.");
            return item;
        }

        static void Pay(Call call, PlayerRecord player, int money)
        {
            if (player.Resource("Money") < money) throw call.Fail("NOT_ENOUGH_MONEY", "Not enough silver.");
            player.Resources["Money"] -= money;
        }

        /// <summary>Adds experience level by level up to the max level, then the given levels; each level multiplies Attack and Health by its row's mods.</summary>
        static void GainExperience(GameData data, CardRecord card, int exp, int levels)
        {
            int rarity = data.CardType(card.TypeID).Rarity, max = data.MaxCardLevel(rarity);
            card.Experience += exp;
            while (card.Level < max && (levels > 0 || card.Experience >= data.ExpLevel(rarity, card.Level).expToLevel))
            {
                ExpLevel row = data.ExpLevel(rarity, card.Level);
                if (card.Experience >= row.expToLevel) card.Experience -= row.expToLevel;
                else levels--;
                card.Attack = (int)Math.Floor(card.Attack * row.modAttack);
                card.Health = (int)Math.Floor(card.Health * row.modHealth);
                card.Level++;
            }
        }

        /// <summary>The ImproveCardResponse of a changed card: Card (ImprovementCardStats, as text) and PlayerGold.</summary>
        static JObject Improved(Call call, PlayerRecord player, CardRecord card)
        {
            JObject answer = call.Ok(player);
            answer["Card"] = new JObject
            {
                ["id"] = card.ID.ToString(),
                ["levelAfter"] = card.Level.ToString(),
                ["levelMaxAfter"] = call.Game.MaxCardLevel(call.Game.CardType(card.TypeID).Rarity).ToString(),
                ["expAfter"] = card.Experience.ToString(),
                ["attackAfter"] = card.Attack.ToString(),
                ["healthAfter"] = card.Health.ToString(),
                ["evolutionAfter"] = card.Evolution.ToString(),
            };
            answer["PlayerGold"] = player.Resource("Money").ToString();
            return answer;
        }
    }
}

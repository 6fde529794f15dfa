// Stand-in of the game's server: the shop (api/ShowShop, api/BuySomething) from data/shop.json, and the rewards that jobs give.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class PlayerRecord
    {
        /// <summary>Offer ID -> times the player bought it.</summary>
        public Dictionary<int, int> OffersBought = new Dictionary<int, int>();
        /// <summary>End of the premium daily bonus bought in the shop (UTC); null when never bought.</summary>
        public DateTime? PremiumUntil;
    }

    public partial class Store
    {
        /// <summary>Store transactions whose receipts have been taken: each is taken once.</summary>
        public readonly HashSet<string> TakenTransactions = new HashSet<string>();
    }

    public partial class Controllers
    {
        /// <summary>
        /// SimpleData -> ShowShopResponce: the gem lots (Premiums, sold through the store under
        /// their PurchaseID) and the special offers with buys left (BuyCount) and the seconds left
        /// of the stand-in clock's day (RemainingTime).
        /// </summary>
        [Controller("api/ShowShop")]
        JObject ShowShop(Call call)
        {
            PlayerRecord player = call.Player;
            JObject answer = call.Ok();
            answer["Premiums"] = new JArray(call.Game.Seed("shop.json")["Premiums"].Select(ShopLot));
            answer["SpecialOffers"] = new JArray(call.Game.Seed("shop.json")["SpecialOffers"].Where(o => OfferBuysLeft(player, o) > 0).Select(o =>
            {
                JObject lot = ShopLot(o);
                lot["BuyCount"] = OfferBuysLeft(player, o);
                lot["RemainingTime"] = (long)(call.Store.Now.Date.AddDays(1) - call.Store.Now).TotalSeconds;
                return lot;
            }));
            return answer;
        }

        /// <summary>
        /// BuySomethingRequest -> EmptyResponse. The lot is the offer of offerID, or the gem lot of
        /// purchaseID when offerID is 0. An offer for gems (ForPremium or no PurchaseID) costs
        /// PriceInPremium of the player's gems (NOT_ENOUGH_GEMS otherwise); any other lot needs the
        /// store's receipt for its PurchaseID, a transaction taken once (INVALID_RECEIPT otherwise).
        /// The lot's Content is given and answered as ObtainedRewards, with Player as it stood
        /// before them (the client adds them itself).
        /// </summary>
        [Controller("api/BuySomething")]
        JObject BuySomething(Call call)
        {
            PlayerRecord player = call.Player;
            int offerId = call.Int("offerID");
            JToken lot = offerId != 0
                ? call.Game.Seed("shop.json")["SpecialOffers"].FirstOrDefault(o => (int)o["OfferID"] == offerId)
                : call.Game.Seed("shop.json")["Premiums"].FirstOrDefault(l => (string)l["PurchaseID"] == call.Str("purchaseID"));
            if (lot == null) throw call.Fail("UNKNOWN_LOT", "There is no such lot in the shop.");
            if (offerId != 0 && OfferBuysLeft(player, lot) < 1) throw call.Fail("OFFER_SOLD_OUT", "This offer is sold out.");

            string purchaseId = (string)lot["PurchaseID"];
            if ((bool?)lot["ForPremium"] == true || string.IsNullOrEmpty(purchaseId))
            {
                int price = (int?)lot["PriceInPremium"] ?? 0;
                if (player.Resource("Premium money") < price) throw call.Fail("NOT_ENOUGH_GEMS", "You do not have enough amber.");
                player.Resources["Premium money"] -= price;
            }
            else
            {
                JToken receipt = call.Data["receipt"];
                string transaction = (string)receipt?["TransactionID"];
                if ((string)receipt?["Store"] != "StandInStore" || string.IsNullOrEmpty(transaction) || call.Str("purchaseID") != purchaseId
                    || (string)receipt["Payload"] != "paid " + purchaseId + " " + transaction || !call.Store.TakenTransactions.Add(transaction))
                    throw call.Fail("INVALID_RECEIPT", "The store's receipt is not valid.");
            }

            JObject answer = call.Ok();
            answer["ObtainedRewards"] = new JArray(lot["Content"].Select(r => Give(call, player, r)).ToList());
            if (offerId != 0) player.OffersBought[offerId] = player.OffersBought.GetValueOrDefault(offerId) + 1;
            if (lot["PremiumDays"] != null)
            {
                DateTime from = player.PremiumUntil > call.Store.Now ? player.PremiumUntil.Value : call.Store.Now;
                player.PremiumUntil = from.AddDays((int)lot["PremiumDays"]);
            }
            return answer;
        }

        static int OfferBuysLeft(PlayerRecord player, JToken offer)
        {
            return (bool?)offer["IsInfinite"] == true ? 1 : (int)offer["BuyCount"] - player.OffersBought.GetValueOrDefault((int)offer["OfferID"]);
        }

        /// <summary>A lot of the seed in the client's ShopLotStrings shape: Content as ResourceData, AdditionalContent a list.</summary>
        static JObject ShopLot(JToken seed)
        {
            var lot = (JObject)seed.DeepClone();
            lot["Content"] = new JArray(seed["Content"].Select(r => PlayerState.Resource((string)r["Type"], (int)r["Count"], (int?)r["CardTypeID"] ?? 0)));
            lot["AdditionalContent"] = new JArray();
            return lot;
        }

        /// <summary>
        /// Gives a reward {Type, Count, CardTypeID} (a resource's amount, or cards of a type into
        /// the stash) and answers it as the client's ResourceStringData.
        /// </summary>
        public static JObject Give(Call call, PlayerRecord player, JToken reward)
        {
            string type = (string)reward["Type"];
            if (type == "Card")
            {
                StashRecord item = player.Stash.Find(s => s.TypeID == (int)reward["CardTypeID"]);
                if (item == null) player.Stash.Add(item = new StashRecord { TypeID = (int)reward["CardTypeID"] });
                item.Count += (int)reward["Count"];
            }
            else
                player.Resources[type] = player.Resource(type) + (int)reward["Count"];
            return Shown(call, player, reward);
        }

        /// <summary>A reward {Type, Count, CardTypeID} as the client's ResourceStringData.</summary>
        public static JObject Shown(Call call, PlayerRecord player, JToken reward)
        {
            string type = (string)reward["Type"];
            int count = (int)reward["Count"];
            int cardTypeId = (int?)reward["CardTypeID"] ?? 0;
            return new JObject
            {
                ["Type"] = type,
                ["Name"] = type == "Card" ? call.Game.CardType(cardTypeId).NameIn(player.Localization) : call.Game.ResourceType(type).Name["EN"],
                ["Count"] = count.ToString(),
                ["CardTypeID"] = type == "Card" ? cardTypeId.ToString() : null,
            };
        }
    }
}

// The shop: lots listed, offers bought for gems and through the store.
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        [Fact]
        public void ShopListsLotsAndSellsForGemsAndThroughTheStore()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ragna");
            game.Send("call CityScene.OnShopClick");
            // Each tab is reached by clicking the object Find numbers for its clickable label.
            Assert.Contains("Name \"Starter Hoard\"", game.Send("show"));
            game.Send("click " + game.Find("Gems \\[click\\]"));
            Assert.Contains("Name \"Chest of Amber\"", game.Send("show"));
            game.Send("click " + game.Find("Offers \\[click\\]"));

            // Opening and closing the offer twice before buying must not stop the purchase that
            // follows.
            for (int look = 0; look < 2; look++)
            {
                game.Send("click " + (game.Find("Name \"Mead Barrel\"") - 1));
                game.Send("call PopupOfferInfo.Close");
            }
            game.Send("click " + (game.Find("Name \"Mead Barrel\"") - 1));
            Assert.DoesNotContain("SpecialOffers", game.Send("click PopupOfferInfo.BuyButton"));
            string bought = game.Send("show");
            Assert.DoesNotContain("PopupOfferInfo", bought);
            Assert.Contains("PopupReward", bought);
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Ragna");
                // After the gem purchase, 20 Premium money remains and 5 Endurance bottles are
                // held.
                Assert.Equal(20, player.Resource("Premium money"));
                Assert.Equal(5, player.Resource("Endurance bottle"));
            }

            game.Send("click PopupReward.OkButton");
            game.Send("click " + (game.Find("Name \"Mead Barrel\"") - 1));
            game.Send("click PopupOfferInfo.BuyButton");
            // A second purchase of the same offer is refused, because the 20 left are not enough.
            Assert.Contains("Message \"You do not have enough amber.\"", game.Send("show"));
            game.Send("click PopupOneButton.button");
            game.Send("call PopupOfferInfo.Close");

            game.Send("click " + (game.Find("Name \"Starter Hoard\"") - 1));
            game.Send("click PopupOfferInfo.BuyButton");
            Assert.Contains("The purchase has failed (PaymentDeclined).", game.Send("show"));
            game.Send("click PopupOneButton.button");
            lock (server.Store.Sync) Assert.Equal(1000, server.Store.PlayerByName("Ragna").Resource("Money"));
            // The call runs in this session's own load context, where UnityEngine is a separate
            // copy, so it reaches the store that this game uses and not a copy loaded by the test.
            game.CallStatic("UnityEngine", "UnityEngine.Purchasing.StandInStore", "ApproveNextPurchase");
            game.Send("click PopupOfferInfo.BuyButton");
            Assert.DoesNotContain("PopupOfferInfo", game.Send("show"));
            // Once the store approves, the purchase adds 5000 to Money, taking it from 1000 to
            // 6000.
            lock (server.Store.Sync) Assert.Equal(6000, server.Store.PlayerByName("Ragna").Resource("Money"));
        }
    }
}

// The worlds: the map, a region, searching a location, an offer bought there once the next location opens, the region's reward with its amounts added; a location that lists its card twice.
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

namespace Tests
{
    public class WorldsTests
    {
        [Fact]
        public void SearchesALocationUntilACardIsFoundAndClaimsTheRegionReward()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Freya");
            game.Send("call CityScene.OnPortalClick");
            // Find treats its argument as a regular expression, so parentheses and brackets are
            // escaped.
            game.Send("click " + game.Find("WorldIcon\\) \\[click\\]"));
            string region = game.Send("show");
            Assert.Contains("WorldName \"Midgard Shores\"", region);
            // The region has one card to find, and its reward button stays hidden until that card
            // is found.
            Assert.Contains("CardsFoundText \"0 / 1\"", region);
            Assert.DoesNotContain("GetRewardsButton", region);

            // The clickable location entry sits one number before the entry carrying its name
            // text.
            game.Send("click " + (game.Find("Name \"Fishing Village\"") - 1));
            Assert.Contains("LocName \"Fishing Village\"", game.Send("show"));
            string found = "";
            // Searches up to three times and stops as soon as the find-card popup appears. Each
            // search waits 3 for its result.
            for (int i = 0; i < 3 && !found.Contains("PopupFindCard"); i++)
            {
                game.Send("call SearchScene.OnSearchButtonClick");
                game.Send("wait 3");
                found = game.Send("show");
            }
            Assert.Contains("nameText \"Raven Scout\"", found);
            Assert.Contains("ProgressText \"2\"", found);
            // The ENDURANCE stat is read from the store and must be 26 after the searches.
            lock (server.Store.Sync) Assert.Equal(26, server.Store.PlayerByName("Freya").Stat("ENDURANCE").Value);

            game.Send("click PopupFindCard.button");
            // Searching once more after the card is found leads to the state in which the offer
            // button is clicked.
            game.Send("call SearchScene.OnSearchButtonClick");
            game.Send("wait 3");
            game.Send("click SearchScene.OfferButton");
            game.Send("click PopupOfferInfo.BuyButton");
            // Reads the client's Player instance through a static getter. The first offer of the
            // first region must report a BuyCount of 2 after the purchase.
            dynamic offer = ((dynamic)game.CallStatic("Game", "CCGKit.Player", "get_Instance")).AvailableRegions[0].Offers[0];
            Assert.Equal(2, (int)offer.BuyCount);
            game.Send("click PopupReward.OkButton");
            game.Send("call SearchScene.OnBackButtonClick");
            Assert.Contains("CardsFoundText \"1 / 1\"", game.Send("show"));
            game.Send("click SinglWorldManager.GetRewardsButton");
            string claimed = game.Send("show");
            // Matches 500 only in the text after PopupReward, so another sideText elsewhere cannot
            // satisfy the check. The region reward is 500.
            Assert.Contains("sideText \"500\"", claimed.Substring(claimed.IndexOf("PopupReward")));
            Assert.DoesNotContain("GetRewardsButton", claimed);
            dynamic player = game.CallStatic("Game", "CCGKit.Player", "get_Instance");
            // The money amount is 1000 plus 30 plus the 500 region reward, giving 1530.
            Assert.Equal(1000 + 30 + 500, (int)player.namedResources["Money"].namedStats["Amount"].effectiveValue);
            // Single requires exactly one stash entry of card type 4, and its Amount must be 1.
            Assert.Equal(1, (int)((System.Collections.IEnumerable)player.cardsInStash).Cast<dynamic>().Single(c => c.cardType.CardTypeId == 4).namedStats["Amount"].effectiveValue);
        }

        [Fact]
        public void FindsACardThatTheLocationListsTwice()
        {
            // Copies the default data into a temporary folder so that regions.json can be edited
            // without touching the shared data.
            string data = Directory.CreateTempSubdirectory("data-").FullName;
            foreach (string file in Directory.GetFiles(GameServer.DefaultDataFolder)) File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            // The replace only matches the exact compact text "Cards":[2]. The edited file then
            // lists card 2 twice for the location.
            File.WriteAllText(Path.Combine(data, "regions.json"), File.ReadAllText(Path.Combine(data, "regions.json")).Replace("\"Cards\":[2]", "\"Cards\":[2,2]"));
            // Builds a server from the edited data, with bundles from the folder beside the
            // default data. Its log output is discarded.
            using var server = new GameServer(data, Path.Combine(GameServer.DefaultDataFolder, "..", "bundles")) { Log = TextWriter.Null };
            server.Start();
            var game = Game.InCity(server);
            game.Send("call CityScene.OnPortalClick");
            game.Send("click " + game.Find("WorldIcon\\) \\[click\\]"));
            // Opens the location whose card list now holds the duplicate.
            game.Send("click " + (game.Find("Name \"Fishing Village\"") - 1));
            game.Send("call SearchScene.OnSearchButtonClick");
            game.Send("wait 3");
            game.Send("call SearchScene.OnSearchButtonClick");
            game.Send("wait 3");
            // After two searches, the card listed twice must still be found and shown by name.
            Assert.Contains("nameText \"Raven Scout\"", game.Send("show"));
        }
    }
}

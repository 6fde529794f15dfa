// The worlds: the map, a region, searching a location, the region's reward.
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
            game.Send("click " + game.Find("WorldIcon\\) \\[click\\]"));
            string region = game.Send("show");
            Assert.Contains("WorldName \"Midgard Shores\"", region);
            Assert.Contains("CardsFoundText \"0 / 1\"", region);
            Assert.DoesNotContain("GetRewardsButton", region);

            game.Send("click " + (game.Find("Name \"Fishing Village\"") - 1));
            Assert.Contains("LocName \"Fishing Village\"", game.Send("show"));
            string found = "";
            for (int i = 0; i < 3 && !found.Contains("PopupFindCard"); i++)
            {
                game.Send("call SearchScene.OnSearchButtonClick");
                game.Send("wait 3");
                found = game.Send("show");
            }
            Assert.Contains("nameText \"Raven Scout\"", found);
            Assert.Contains("ProgressText \"2\"", found);
            lock (server.Store.Sync) Assert.Equal(26, server.Store.PlayerByName("Freya").Stat("ENDURANCE").Value);

            game.Send("click PopupFindCard.button");
            game.Send("call SearchScene.OnBackButtonClick");
            Assert.Contains("CardsFoundText \"1 / 1\"", game.Send("show"));
            game.Send("click SinglWorldManager.GetRewardsButton");
            string claimed = game.Send("show");
            Assert.Contains("PopupReward", claimed);
            Assert.DoesNotContain("GetRewardsButton", claimed);
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Freya");
                Assert.Equal(1000 + 30 + 500, player.Resource("Money"));
                Assert.Equal(1, player.Stash.Find(s => s.TypeID == 4).Count);
            }
            Assert.DoesNotContain("[Error]", game.Transcript.ToString());
        }

        [Fact]
        public void SearchWithTooLittleEnduranceIsRefused()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ulf");
            lock (server.Store.Sync) server.Store.PlayerByName("Ulf").Stat("ENDURANCE").Value = 1;
            game.Send("call CityScene.OnPortalClick");
            game.Send("click " + game.Find("WorldIcon\\) \\[click\\]"));
            game.Send("click " + (game.Find("Name \"Fishing Village\"") - 1));
            game.Send("call SearchScene.OnSearchButtonClick");
            string refused = game.Send("show");
            Assert.Contains("Message \"Not enough Endurance\"", refused);
            Assert.Contains("ProgressText \"0\"", refused);
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Ulf");
                Assert.Equal(1, player.Stat("ENDURANCE").Value);
                Assert.Empty(player.Searches);
            }
        }
    }
}

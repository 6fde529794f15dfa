// Using items and spending level-up points.
using Xunit;

namespace Tests
{
    /// <summary>
    /// Both tests change the player's stats on the server directly and then check the result there,
    /// not only on screen.
    /// </summary>
    public class ItemsTests
    {
        [Fact]
        public void EnduranceBottleFromTheSearchPromptRefillsEnduranceAndIsRefusedWithoutBottles()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Astrid");
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Astrid");
                // Endurance at 1 is too little to search, and zero bottles means the offered
                // refill must be refused.
                player.Stat("ENDURANCE").Value = 1;
                player.Resources["Endurance bottle"] = 0;
            }
            game.Send("call CityScene.OnPortalClick");
            game.Send("click " + game.Find("WorldIcon\\) \\[click\\]"));
            // Find returns the number of the Name label, and one less clicks the object listed
            // just before it; if "Fishing Village" is object 42, object 41 is clicked.
            game.Send("click " + (game.Find("Name \"Fishing Village\"") - 1));
            game.Send("call SearchScene.OnSearchButtonClick");
            // A refused search opens PopupUseItem, whose UseButton is clicked next.
            Assert.Contains("Message \"Not enough Endurance\"", game.Send("show"));
            game.Send("click PopupUseItem.UseButton");
            Assert.Contains("Message \"You have no Mead of Endurance.\"", game.Send("show"));
            game.Send("click PopupOneButton.button");
            // The refused use must leave Endurance at 1 on the server.
            lock (server.Store.Sync) Assert.Equal(1, server.Store.PlayerByName("Astrid").Stat("ENDURANCE").Value);

            // One bottle now, and the second search reopens the same prompt.
            lock (server.Store.Sync) server.Store.PlayerByName("Astrid").Resources["Endurance bottle"] = 1;
            game.Send("call SearchScene.OnSearchButtonClick");
            game.Send("click PopupUseItem.UseButton");
            Assert.DoesNotContain("PopupUseItem", game.Send("show"));
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Astrid");
                // The use raises Endurance from 1 to 30 and spends the only bottle, taking the
                // count from 1 to 0.
                Assert.Equal(30, player.Stat("ENDURANCE").Value);
                Assert.Equal(0, player.Resource("Endurance bottle"));
            }
        }

        [Fact]
        public void LevelUpPointsAreSpentOnEnduranceAndFatigueAndSaved()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Bodil");
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Bodil");
                // Full experience makes the next update a level-up, and the popup then shows level
                // 2.
                player.Stat("EXPERIENCE").Value = player.Stat("EXPERIENCE").Max;
            }
            game.Send("call IOManager.UpdatePlayerState");
            string popup = game.Send("show");
            Assert.Contains("LvlText \"2\"", popup);
            Assert.Contains("sideText \"300\"", popup);
            game.Send("call PopupWithSkills.ShowReset");
            // ShowReset must place a RewardIcon clone right after the Reset entry.
            Assert.Matches(@"Reset\s+\[\d+\] RewardIcon\(Clone\) \(RewardIconUI\)", game.Send("show"));
            game.Send("click PopupWithSkills.Endurance/0");
            game.Send("click PopupWithSkills.Endurance/0");
            game.Send("click PopupWithSkills.Fatigue/0");
            game.Send("click PopupWithSkills.Fatigue/0");
            // After two clicks on each skill, the points left show 0.
            Assert.Contains("ValueTextField \"0\"", game.Send("show"));
            game.Send("call PopupWithSkills.SaveButtonClick");
            lock (server.Store.Sync)
            {
                var player = server.Store.PlayerByName("Bodil");
                // The save is checked on the server: level 2, the raised maxima, and no upgrade
                // points left.
                Assert.Equal(2, player.Stat("LEVEL").Value);
                Assert.Equal(32, player.Stat("ENDURANCE").Max);
                Assert.Equal(13, player.Stat("FATIGUE").Max);
                Assert.Equal(0, player.Stat("UPGRADE_POINTS").Value);
            }
        }
    }
}

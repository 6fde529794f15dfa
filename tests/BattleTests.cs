// Battles: a boss fight from the bosses list to the result and back, and a fight refused for want of mana.
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        [Fact]
        public void BossFightFromListEndsAsTheReplaySaysAndGoesBack()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Freydis");
            game.Send("click CityScene.BossesButton");
            game.Send("click PopupAvailableBosses.Content/0");
            Assert.Contains("OpponentName \"Fenrir the Wolf\"", game.Send("show"));

            bool win = Regex.Match(game.Send("click PopupVS.fightButton"), "\"IsWin\":(true|false)").Groups[1].Value == "true";
            Assert.Contains("Battle (BattleScene)", game.Send("show"));
            game.Send("wait 20");
            Assert.Contains("Header \"" + (win ? "WINNER" : "DEFEATED") + "\"", game.Send("show"));
            lock (server.Store.Sync) Assert.Equal(win ? 1300 : 1000, server.Store.PlayerByName("Freydis").Resource("Money"));

            game.Send("click PopupFinishBattle.OkButton");
            string city = game.Send("show");
            Assert.Contains("[1] City (CityScene)", city);
            Assert.DoesNotContain("Battle (BattleScene)", city);
        }

        [Fact]
        public void FightWithoutEnoughManaIsRefused()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Ragnhild");
            lock (server.Store.Sync) server.Store.PlayerByName("Ragnhild").Stats["FATIGUE"].Value = 2;
            game.Send("click CityScene.BossesButton");
            game.Send("click PopupAvailableBosses.Content/0");
            game.Send("click PopupVS.fightButton");
            string screen = game.Send("show");
            Assert.Contains("Message \"You Have not enough Mana to fight. Please use a Bottle of Mana.\"", screen);
            Assert.DoesNotContain("Battle (BattleScene)", screen);
            lock (server.Store.Sync) Assert.Equal(2, server.Store.PlayerByName("Ragnhild").Stat("FATIGUE").Value);
        }
    }
}

// The new player: the intro comic, the hero choice and the player name.
using Xunit;

namespace Tests
{
    public class NewPlayerTests
    {
        [Fact]
        public void SkipsComicChoosesHeroIsRefusedTakenNameAndLandsInCity()
        {
            using var server = Game.Server();
            // No data folder is given, so the run has no device-id file and no character, and the
            // game takes the new-player path.
            var game = new GameSession(server.BaseUrl);
            game.Send("click PopupOneButton.button");
            game.Send("wait 2");
            Assert.Contains("TextField \"Long ago, when the world tree Yggdrasil still stood green", game.Send("show"));
            game.Send("call ComicsScene.OnSkipButtonClick");
            game.Send("wait 2");
            Assert.Contains("nameText \"Berserker\"", game.Send("show"));
            game.Send("click " + game.Find("Hero2"));
            // The argument 4 passed here is what the server must store as PlayerWay below.
            game.Send("call ComicsScene.ConfirmButtonPressed 4");

            game.Send("type " + game.Find("NameInput") + " Sigrun");
            game.Send("click PopupPlayerName.OkButton");
            // The test relies on the seeded data already holding a player named Sigrun.
            Assert.Contains("Player with same name already exist. Please choose another name.", game.Send("show"));
            game.Send("click PopupOneButton.button");
            game.Send("type " + game.Find("NameInput") + " Ragnhild");
            game.Send("click PopupPlayerName.OkButton");
            Assert.Contains("NameText \"Ragnhild\"", game.Send("show"));
            lock (server.Store.Sync) Assert.Equal(4, server.Store.PlayerByName("Ragnhild").PlayerWay);
            // A fresh run on the same folder must go straight to City, which shows that the new
            // character is tied to this device.
            Assert.Contains("[1] City (CityScene)", new GameSession(server.BaseUrl, game.DataFolder).Send("show"));
        }
    }
}

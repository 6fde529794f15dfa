// The start: loading, bundles, logging in, and its error paths.
using System.IO;
using GameServerStandIn;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadsDownloadsLogsInAndLandsInCity()
        {
            using var server = Game.Server();
            // The session is created before the download is confirmed, so the first screen is
            // still Loading.
            var game = new GameSession(server.BaseUrl, Game.DeviceWithCharacter(server, "Astrid"));
            string loading = game.Send("show");
            Assert.Contains("\"Loading Game Configuration...\"", loading);
            Assert.Contains("Content Download Require", loading);

            string downloaded = game.Send("click PopupOneButton.button");
            // The click's own output reports the downloaded bundles.
            Assert.Contains("10 Assets Loaded at all", downloaded);
            string city = game.Send("show");
            Assert.Contains("[1] City (CityScene)", city);
            Assert.Contains("NameText \"Astrid\"", city);
            Assert.Contains("LevelText \"1\"", city);
            // Two fields named LevelText are shown, and a fresh character has 1 in one and 1000 in
            // the other.
            Assert.Contains("LevelText \"1000\"", city);

            // A second run on the same folder has the bundles and logs in at once, with no prompt.
            var again = new GameSession(server.BaseUrl, game.DataFolder);
            Assert.Contains("[1] City (CityScene)", again.Send("show"));
        }

        [Fact]
        public void SavedFullLoginWithoutCredentialsFallsBackToFast()
        {
            using var server = Game.Server();
            string folder = Game.DeviceWithCharacter(server, "Gunnar");
            // A FULL login with no email or passHash, and the comic marked as done.
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), "{\"loginType\": \"FULL\", \"ComicsCompleted\": \"true\"}");
            var game = new GameSession(server.BaseUrl, folder);
            game.Send("click PopupOneButton.button");
            Assert.Contains("NameText \"Gunnar\"", game.Send("show"));
            // The fallback is also written back to playerprefs.json, so later runs start with
            // FAST.
            Assert.Contains("\"loginType\": \"FAST\"", File.ReadAllText(Path.Combine(folder, "playerprefs.json")));
        }

        [Fact]
        public void SavedFullLoginNotFoundAsksForNameBeforeCity()
        {
            using var server = Game.Server();
            string folder = Directory.CreateTempSubdirectory("game-").FullName;
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), "{\"loginType\": \"FULL\", \"ComicsCompleted\": \"true\", " +
                "\"email\": \"bjorn@example.com\", \"passHash\": \"0\", \"PlayerID\": 2}");
            var game = new GameSession(server.BaseUrl, folder);
            game.Send("click PopupOneButton.button");
            Assert.Contains("Cannot find a player with this email and password.", game.Send("show"));
            game.Send("click PopupOneButton.button");
            // After the error the game returns to Loading and asks for a name, which makes a new
            // character.
            Assert.Contains("[1] Loading (LoadingScene)", game.Send("show"));
            game.Send("type " + game.Find("NameInput") + " Halvard");
            game.Send("click PopupPlayerName.OkButton");
            Assert.Contains("NameText \"Halvard\"", game.Send("show"));
        }

        [Fact]
        public void WithoutServerOffersReconnectBackToLoading()
        {
            var game = new GameSession("http://127.0.0.1:9/GameServer/");
            string screen = game.Send("show");
            Assert.Contains("Cannot connect to server... Please try reconnect.", screen);
            Assert.Contains("buttonText \"Reconnect\"", screen);
            game.Send("click PopupOneButton.button");
            // Reconnect returns to the Loading scene and does not go to City.
            Assert.Contains("[1] Loading (LoadingScene)", game.Send("show"));
        }

        [Fact]
        public void BundleThatFailsToDownloadOffersReconnect()
        {
            // The server has the bundles' manifest but not the bundles.
            string bundles = Directory.CreateDirectory(Path.Combine(Directory.CreateTempSubdirectory("bundles-").FullName, "Android")).Parent.FullName;
            // Only the manifest file Android/Android is copied, so each bundle download then
            // fails.
            File.Copy(Path.Combine(GameServer.DefaultDataFolder, "..", "bundles", "Android", "Android"), Path.Combine(bundles, "Android", "Android"));
            // The second argument serves bundles from the folder made above in place of the
            // default ones.
            using var server = new GameServer(GameServer.DefaultDataFolder, bundles) { Log = TextWriter.Null };
            server.Start();
            var game = new GameSession(server.BaseUrl, Game.DeviceWithCharacter(server, "Ylva"));
            game.Send("click PopupOneButton.button");
            string screen = game.Send("show");
            Assert.Contains("Cannot connect to server... Please try reconnect.", screen);
            // The failed download offers Reconnect and must not let the game continue to City.
            Assert.DoesNotContain("City (CityScene)", screen);
        }

        [Fact]
        public void ExpiredSessionGoesBackToLoadingAndLogsInAgain()
        {
            using var server = Game.Server();
            var game = Game.InCity(server, "Hilda");
            // Ending the session on the server makes the next state update fail.
            lock (server.Store.Sync) server.Store.EndSession(server.Store.PlayerByName("Hilda"));
            game.Send("call IOManager.UpdatePlayerState");
            Assert.Contains("buttonText \"Reconnect\"", game.Send("show"));
            // Reconnect logs in again, and the click's output must show a FAST login.
            Assert.Contains("Login type FAST", game.Send("click PopupOneButton.button"));
            Assert.Contains("NameText \"Hilda\"", game.Send("show"));
        }
    }
}

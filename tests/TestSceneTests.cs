// The test scene: its own login from saved credentials, the login popup, and its editor tools.
using System.IO;
using Xunit;

namespace Tests
{
    public class TestSceneTests
    {
        [Fact]
        public void LogsInWithSavedFullCredentials()
        {
            using var server = Game.Server();
            // A fresh temporary folder serves as the client's data folder, and its
            // playerprefs.json holds the saved login.
            string folder = Directory.CreateTempSubdirectory("game-").FullName;
            int id;
            lock (server.Store.Sync) id = server.Store.PlayerByName("Bjorn").PlayerId;
            // serverAdress is the base URL with its GameServer/ segment cut off, and defaultServer
            // supplies that segment back. PlayerID is read from the store, so the saved prefs
            // match the seeded player.
            File.WriteAllText(Path.Combine(folder, "playerprefs.json"), "{\"email\": \"bjorn@example.com\", \"passHash\": \"2482b84ab553ad010f9764fd2ff96412\", " +
                "\"serverAdress\": \"" + server.BaseUrl.Replace("GameServer/", "") + "\", \"defaultServer\": \"GameServer/\", \"PlayerID\": " + id + "}");
            // Starts directly in TestScene, which performs its own login from the saved prefs.
            var game = new GameSession(server.BaseUrl, folder, "TestScene");
            // Started holds the startup output, which must show a login response for this player's
            // id and name.
            Assert.Matches("Response Data is: .*\"player\":\\{\"PlayerId\":" + id + ",.*\"Name\":\"Bjorn\"", game.Started);
            Assert.DoesNotContain("PopupLogin", game.Send("show"));
            game.Send("call TestScene.StartPopup");
            Assert.Contains("LvlText \"12\"", game.Send("show"));
        }

        [Fact]
        public void WithoutSavedCredentialsOpensLoginAndEffectsPlay()
        {
            using var server = Game.Server();
            // With no data folder there are no saved prefs, so the scene must open the login
            // popup.
            var game = new GameSession(server.BaseUrl, null, "TestScene");
            Assert.Contains("(PopupLogin)", game.Send("show"));
            // NextEffect followed by Repeat plays an effect, which leaves a Hit clone in the
            // scene.
            game.Send("call TestScene.NextEffect");
            game.Send("call TestScene.Repeat");
            Assert.Contains("Hit(Clone)", game.Send("show"));
        }
    }
}

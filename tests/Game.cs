// Test helpers: a server stand-in per test, and games started as a player would start them.
using System;
using System.IO;
using GameServerStandIn;
using Xunit;

namespace Tests
{
    public static class Game
    {
        /// <summary>A server stand-in on free ports, seeded from its data folder.</summary>
        public static GameServer Server()
        {
            var server = new GameServer(GameServer.DefaultDataFolder) { Log = TextWriter.Null };
            server.Start();
            return server;
        }

        /// <summary>A data folder whose device already has a character on the server.</summary>
        public static string DeviceWithCharacter(GameServer server, string name)
        {
            string folder = Directory.CreateTempSubdirectory("game-").FullName;
            string device = Guid.NewGuid().ToString("N");
            File.WriteAllText(Path.Combine(folder, "device-id"), device);
            lock (server.Store.Sync) server.Store.CreatePlayer(device, name, 1);
            return folder;
        }

        /// <summary>Starts the game for a player who has a character, confirms the bundle download and lands in City.</summary>
        public static GameSession InCity(GameServer server, string name = null)
        {
            var game = new GameSession(server.BaseUrl, DeviceWithCharacter(server, name ?? "P" + Guid.NewGuid().ToString("N").Substring(0, 8)));
            if (game.Send("show").Contains("Content Download Require")) game.Send("click PopupOneButton.button");
            Assert.Contains("[1] City (CityScene)", game.Send("show"));
            return game;
        }
    }
}

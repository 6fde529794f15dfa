// The start's engine part: settings, the scene table, the server address, then the first scene; one run of the game.
using System;
using System.Globalization;
using System.IO;
using CCGKit;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public class Session
    {
        readonly StringWriter output = new StringWriter();
        readonly Commands commands;

        /// <summary>What the game printed while loading its first scene.</summary>
        public string Started { get; }
        public bool Quit { get; private set; }

        /// <param name="serverUrl">The game server's address.</param>
        /// <param name="dataFolder">The data folder; null for the GAME_DATA_DIR setting.</param>
        /// <param name="firstScene">The scene the engine loads first.</param>
        public Session(string serverUrl, string dataFolder, string firstScene = "Loading")
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            EngineHost.DataFolder = dataFolder;
            EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            EngineHost.SceneType = typeof(BaseScene);
            SceneTable.Register();

            IOManager.Instance.SetServer(serverUrl);
            // The game goes back to the address in its saved settings on a reconnect and a saved login.
            var url = new Uri(serverUrl);
            PlayerPrefs.SetString("serverAdress", url.GetLeftPart(UriPartial.Authority) + "/");
            PlayerPrefs.SetString("defaultServer", url.AbsolutePath.TrimStart('/'));
            SceneManager.LoadScene(firstScene);

            commands = new Commands(output);
            commands.Settle();
            Started = Take();
        }

        /// <summary>Runs one command line and returns what it printed.</summary>
        public string Execute(string line)
        {
            Quit = !commands.Execute(line);
            return Take();
        }

        string Take()
        {
            string text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }
}

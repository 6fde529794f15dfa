// The start: does the engine's part of starting the game, then reads commands from standard input.
using System;

namespace Host
{
    public static class Program
    {
        /// <summary>The game server's address: GAME_SERVER_URL, else the server stand-in's default on this machine.</summary>
        public static string ServerUrl
        {
            get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080/GameServer/"; }
        }

        public static int Main(string[] args)
        {
            var session = new Session(ServerUrl, null, args.Length > 0 ? args[0] : "Loading");
            Console.Write(session.Started);
            Console.WriteLine(">");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(session.Execute(line));
                if (session.Quit) break;
                Console.WriteLine(">");
            }
            return 0;
        }
    }
}

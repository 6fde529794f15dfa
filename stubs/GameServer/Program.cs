// Stand-in of the game's server: the program - starts the game server and chat server stand-ins from the command line.
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        const string Usage = "usage: GameServer [--http PORT] [--chat PORT] [--data DIR] [--bundles DIR] [--quiet]\n" +
            "  --http PORT   the HTTP port (default 5080; 0 picks a free one)\n" +
            "  --chat PORT   the chat server's TCP port (default 5081; 0 picks a free one)\n" +
            "  --data DIR    the seed data folder (default: the data folder beside the program)\n" +
            "  --bundles DIR the art bundles folder (default: bundles beside the data folder)\n" +
            "  --quiet       no line per request\n" +
            "Runs until killed or until standard input closes (when standard input is /dev/null: until killed).";

        public static int Main(string[] args)
        {
            int http = 5080, chat = 5081;
            string data = null, bundles = null;
            bool quiet = false;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    switch (args[i])
                    {
                        case "--http": http = int.Parse(args[++i]); break;
                        case "--chat": chat = int.Parse(args[++i]); break;
                        case "--data": data = args[++i]; break;
                        case "--bundles": bundles = args[++i]; break;
                        case "--quiet": quiet = true; break;
                        case "-h": case "--help": Console.WriteLine(Usage); return 0;
                        default: throw new ArgumentException("unknown argument " + args[i]);
                    }
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }

            var server = new GameServer(data ?? GameServer.DefaultDataFolder, bundles);
            server.Verbose = !quiet;
            server.Start(http, chat);
            Console.WriteLine("Game server stand-in: " + server.BaseUrl + "  chat server stand-in: 127.0.0.1:" + server.ChatPort);
            Console.WriteLine("data: " + server.DataFolder + "  bundles: " + server.BundlesFolder);
            Console.Out.Flush();

            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => done.Set();
            if (!StandardInputIsNull())
            {
                var reader = new Thread(() =>
                {
                    try { while (Console.In.ReadLine() != null) { } } catch (Exception) { }
                    done.Set();
                }) { IsBackground = true };
                reader.Start();
            }
            done.Wait();
            server.Stop();
            return 0;
        }

        /// <summary>True when standard input is /dev/null (a background start), which would close at once.</summary>
        static bool StandardInputIsNull()
        {
            try
            {
                var info = new FileInfo("/proc/self/fd/0");
                return info.Exists && info.LinkTarget == "/dev/null";
            }
            catch (Exception) { return false; }
        }
    }
}

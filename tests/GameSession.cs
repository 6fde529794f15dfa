// Test helper: one run of the game through the start program's commands, in a load context of its own (its own engine and player state) and with its own data folder.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public sealed class GameSession
    {
        readonly Context context = new Context();
        readonly object session;
        public string DataFolder { get; }
        /// <summary>What the game printed while loading its first scene.</summary>
        public string Started { get; }
        public StringBuilder Transcript { get; } = new StringBuilder();

        public GameSession(string serverUrl, string dataFolder = null, string firstScene = "Loading")
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("game-").FullName;
            Type type = context.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Host.Session");
            session = Activator.CreateInstance(type, serverUrl, DataFolder, firstScene);
            Started = Check((string)type.GetProperty("Started").GetValue(session));
        }

        /// <summary>Runs one command and returns what it printed.</summary>
        public string Send(string command)
        {
            Transcript.AppendLine("> " + command);
            return Check((string)session.GetType().GetMethod("Execute").Invoke(session, new object[] { command }));
        }

        string Check(string output)
        {
            Transcript.Append(output);
            Assert.DoesNotContain("[Exception]", output);
            Assert.DoesNotContain("[Error]", output);
            return output;
        }

        /// <summary>Shows the screen and returns the number of the first object whose line matches the pattern.</summary>
        public int Find(string pattern)
        {
            string screen = Send("show");
            Match m = Regex.Match(screen, @"^\s*\[(\d+)\] .*" + pattern + ".*$", RegexOptions.Multiline);
            Assert.True(m.Success, "nothing on screen matches " + pattern + ":\n" + screen);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Calls a static method of this game's own copy of a type (the test's own call into the stand-in).</summary>
        public object CallStatic(string assembly, string type, string method, params object[] args)
        {
            return context.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type).GetMethod(method).Invoke(null, args);
        }

        /// <summary>Loads the start program, the game and the engine stand-in afresh; shares the rest.</summary>
        class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                if (name.Name != "Host" && name.Name != "Game" && name.Name != "UnityEngine") return null;
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
        }
    }
}

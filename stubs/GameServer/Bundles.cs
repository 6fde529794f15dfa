// Stand-in of the game's server: the art bundles' manifest - checking it against the bundle files and writing it anew.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Bundle files live in bundles/&lt;platform&gt;/&lt;bundle name&gt; (names may hold slashes), each
    /// {"name": "&lt;bundle name&gt;", "assets": {"&lt;asset&gt;": text or null}}; the manifest is the file
    /// bundles/&lt;platform&gt;/&lt;platform&gt;, {"name": "&lt;platform&gt;", "manifest": {"&lt;bundle name&gt;": "&lt;hash hex&gt;"}},
    /// where a bundle's hash is the MD5 of its file (so a changed bundle is downloaded again rather
    /// than read from the client's cache). After editing a bundle, run the program with
    /// --write-manifest.
    /// </summary>
    public static class Bundles
    {
        /// <summary>The manifest the bundle files call for: bundle name -> MD5 hex of its file.</summary>
        public static SortedDictionary<string, string> Expected(string bundlesFolder, string platform)
        {
            string root = Path.Combine(bundlesFolder, platform);
            var manifest = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                string name = Path.GetRelativePath(root, file).Replace(Path.DirectorySeparatorChar, '/');
                if (name == platform) continue;
                string declared = (string)JObject.Parse(File.ReadAllText(file))["name"];
                if (declared != name)
                    throw new InvalidDataException("Bundle file " + file + " names itself \"" + declared + "\", not \"" + name + "\"");
                using (var md5 = MD5.Create())
                    manifest[name] = string.Concat(md5.ComputeHash(File.ReadAllBytes(file)).Select(b => b.ToString("x2")));
            }
            return manifest;
        }

        /// <summary>What is wrong with the manifest file (missing, stale), or null when it fits the bundle files.</summary>
        public static string Check(string bundlesFolder, string platform)
        {
            string file = Path.Combine(bundlesFolder, platform, platform);
            if (!File.Exists(file)) return "no manifest " + file;
            var written = JObject.Parse(File.ReadAllText(file))["manifest"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();
            var expected = Expected(bundlesFolder, platform);
            var wrong = expected.Where(e => !written.ContainsKey(e.Key) || written[e.Key] != e.Value).Select(e => e.Key)
                .Concat(written.Keys.Where(k => !expected.ContainsKey(k))).ToList();
            return wrong.Count == 0 ? null : "manifest " + file + " does not fit the bundles: " + string.Join(", ", wrong);
        }

        /// <summary>Writes the manifest file from the bundle files.</summary>
        public static string Write(string bundlesFolder, string platform)
        {
            string file = Path.Combine(bundlesFolder, platform, platform);
            var manifest = new JObject { ["name"] = platform, ["manifest"] = JObject.FromObject(Expected(bundlesFolder, platform)) };
            File.WriteAllText(file, manifest.ToString(Formatting.Indented) + "\n");
            return file;
        }

        /// <summary>The platforms: folders under the bundles folder.</summary>
        public static IEnumerable<string> Platforms(string bundlesFolder)
        {
            return Directory.Exists(bundlesFolder) ? Directory.GetDirectories(bundlesFolder).Select(Path.GetFileName) : Enumerable.Empty<string>();
        }
    }
}

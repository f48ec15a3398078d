// Plays the game the way a user does: the host (example/) with its stand-in server on a free port, a save folder of
// the test's own and a config that points the game at that port; typed commands in, the screen's text out.
extern alias server;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Tests
{
    public sealed class GameRun : IDisposable
    {
        internal static readonly string root = FindRoot();
        readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        string account = "data", last;

        public string DataPath { get { return Path.Combine(folder, account); } }

        /// <summary>Plays the next starts as another player (a save folder of its own); the server's state goes along.</summary>
        public void As(string player) { account = player; }

        /// <summary>A new player's first start up to the Main scene: nickname, tutorial talks, tutorial reward; the day's
        /// attendance popup then shows over Main (at every start until it is claimed).</summary>
        public static readonly string[] FirstRun =
        {
            "wait 20", "type Nickname Tester", "click OK", "wait 3", "click Next", "wait 3", "click Next", "wait 3",
            "click Next", "wait 3", "click OK", "wait 5",
        };

        /// <summary>A command for Play: passes the anti-macro check on the screen (a look), tapping its heroes in the order
        /// it shows.</summary>
        public const string Macro = "macro";

        /// <summary>Plays the first run to Main, closes the attendance popup, then these commands.</summary>
        public string PlayInMain(params string[] commands)
        {
            var all = new System.Collections.Generic.List<string>(FirstRun) { "click buttonOk", "wait 1" };
            all.AddRange(commands);
            return Play(all.ToArray());
        }

        /// <summary>Rewrites one of the game's own saved records (SaveData.es3: "KEY_ukey" holds a JSON text).</summary>
        public void EditSave(string key, Action<JObject> edit)
        {
            string file = Path.Combine(DataPath, "SaveData.es3");
            JObject save = JObject.Parse(File.ReadAllText(file));
            foreach (JProperty p in save.Properties())
                if (p.Name.StartsWith(key + "_"))
                {
                    JObject record = JObject.Parse((string)p.Value);
                    edit(record);
                    p.Value = record.ToString(Newtonsoft.Json.Formatting.None);
                }
            File.WriteAllText(file, save.ToString());
        }

        /// <summary>Rewrites what the stand-in server keeps between starts (server-state.json).</summary>
        public void EditServer(Action<JObject> edit)
        {
            string file = Path.Combine(DataPath, "server-state.json");
            JObject state = JObject.Parse(File.ReadAllText(file));
            edit(state);
            File.WriteAllText(file, state.ToString());
        }

        /// <summary>Runs one start of the game with these commands (quit is added); returns everything it printed.</summary>
        public string Play(params string[] commands)
        {
            if (last != null && last != DataPath)
            {
                Directory.CreateDirectory(DataPath);
                File.Copy(Path.Combine(last, "server-state.json"), Path.Combine(DataPath, "server-state.json"), true);
            }
            last = DataPath;
            int port = server::GameServer.Server.FreePort();
            string config = Path.Combine(folder, "res", "Config");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "Config.json"),
                File.ReadAllText(Path.Combine(root, "Resources", "Config", "Config.json")).Replace("127.0.0.1:5080", "127.0.0.1:" + port));

            string build = Path.GetRelativePath(Path.Combine(root, "tests"), Path.GetDirectoryName(typeof(GameRun).Assembly.Location));
            string host = Path.Combine(root, "example", build, "Example.dll");
            var info = new ProcessStartInfo("dotnet", "\"" + host + "\" --fast --port " + port)
            {
                WorkingDirectory = root,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.Environment["GAME_DATA_PATH"] = DataPath;
            info.Environment["GAME_RESOURCES_PATH"] = Path.Combine(folder, "res") + Path.PathSeparator + Path.Combine(root, "Resources");
            var output = new StringBuilder();
            using (Process p = Process.Start(info))
            {
                p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                int looks = 0;
                foreach (string c in commands)
                {
                    if (c == "look" || c == Macro) { p.StandardInput.WriteLine("look"); looks++; }
                    if (c == Macro) foreach (string hero in MacroOrder(WaitForLook(output, looks))) p.StandardInput.WriteLine("click " + hero);
                    else if (c != "look") p.StandardInput.WriteLine(c);
                }
                p.StandardInput.WriteLine("quit");
                if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException("the game did not end:\n" + output); }
                p.WaitForExit();
            }
            // An exception the game or the host printed fails the run, as it would stop the player's game.
            if (output.ToString().Contains("[exception]")) throw new Xunit.Sdk.XunitException("the game threw:\n" + output);
            return output.ToString();
        }

        // The screen of the n-th look, once the game has printed it.
        static string WaitForLook(StringBuilder output, int n)
        {
            for (Stopwatch w = Stopwatch.StartNew(); w.Elapsed < TimeSpan.FromSeconds(60); System.Threading.Thread.Sleep(20))
                lock (output)
                {
                    string[] looks = output.ToString().Split("\n--\n");
                    if (looks.Length > n) return looks[n - 1];
                }
            throw new TimeoutException("no look:\n" + output);
        }

        // The anti-macro popup shows the order as four hero icons, then the heroes to tap, each with its icon.
        static string[] MacroOrder(string screen)
        {
            string[] lines = screen.Substring(screen.LastIndexOf("Tap the heroes")).Split('\n');
            var order = lines.Where(l => l.StartsWith("Icon [image: ")).Take(4).ToList();
            return order.Select(icon => lines[Array.FindIndex(lines, l => l == "  " + icon) - 1].Split(' ')[0]).ToArray();
        }

        static string FindRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
            throw new DirectoryNotFoundException("Game.sln");
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}

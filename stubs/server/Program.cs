// Part of the stand-in for the game's server: the HTTP listener on 127.0.0.1, the routing of the client's POSTs
// (form fields TKEY and TDATA) to the handlers, and the static files (Config.txt, crc.txt and the patch files). The
// host (example/) starts it in its own process; the coupon it knows is WELCOME.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        public List<string> Coupons = new List<string> { "WELCOME" };
        public string StateFile;        // where the accounts, guilds and saves are kept between starts (none: memory only)
        public string EventsFile;       // the running open events, a JSON list of OpenEvent (none: no events)
        public string DataDir { get; private set; }
        public int Port { get; private set; }
        public Store Store { get; private set; }

        static readonly JsonSerializerSettings StateSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
        HttpListener listener;
        Dictionary<string, Func<Req, object>> routes;
        readonly object gate = new object();

        /// <summary>
        /// Starts listening on 127.0.0.1:port (0 picks a free port) with the patch taken from dataDir (null: the
        /// nearest AssetData folder); returns the port.
        /// </summary>
        public int Start(int port, string dataDir)
        {
            DataDir = dataDir ?? FindUp("AssetData");
            if (DataDir != null) DataDir = Path.GetFullPath(DataDir);
            Store = new Store(new Tables(DataDir), Coupons);
            if (StateFile != null && File.Exists(StateFile)) JsonConvert.PopulateObject(File.ReadAllText(StateFile), Store, StateSettings);
            if (EventsFile != null && File.Exists(EventsFile)) Store.Events = JsonConvert.DeserializeObject<List<OpenEvent>>(File.ReadAllText(EventsFile));
            routes = Api.Routes();
            for (int attempt = 0; ; attempt++)
            {
                Port = port != 0 ? port : FreePort();
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                try { listener.Start(); break; }
                catch (HttpListenerException) { listener.Close(); if (port != 0 || attempt > 5) throw; }
            }
            Task.Run(Loop);
            return Port;
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
                byte[] body;
                if (ctx.Request.HttpMethod == "POST")
                {
                    string form;
                    using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) form = r.ReadToEnd();
                    var fields = System.Web.HttpUtility.ParseQueryString(form);
                    string reply;
                    lock (gate) reply = Post(path, fields["TKEY"] ?? "", fields["TDATA"] ?? "");
                    body = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.ContentType = "text/plain; charset=utf-8";
                }
                else
                {
                    body = Get(path);
                    if (body == null) { ctx.Response.StatusCode = 404; body = new byte[0]; }
                    Console.WriteLine("[server] GET /{0} -> {1}", path, ctx.Response.StatusCode);
                }
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[server] " + ex);
                ctx.Response.StatusCode = 500;
            }
            finally { ctx.Response.Close(); }
        }

        // One client call: open TDATA, run the handler, answer in the same form (plain JSON or "cipher,checksum").
        string Post(string path, string tkey, string tdata)
        {
            Account session = Store.BySession(tkey);
            bool sealedRequest;
            string json = Cipher.Open(tdata, session, out sealedRequest);
            object reply;
            Func<Req, object> handler;
            JObject data = null;
            try
            {
                JObject o = json == null ? null : JObject.Parse(json);
                data = o == null ? null : o.Properties().Select(p => p.Value).OfType<JObject>().FirstOrDefault();
            }
            catch (JsonException) { }
            if (!routes.TryGetValue(path, out handler)) reply = Api.Fail(103);             // NOT_POST: no such call
            else if (data == null) reply = Api.Fail(104);                                 // POST_NOT_DATA
            else
            {
                Req req = new Req { D = data, S = Store, Path = path };
                req.A = session ?? (tkey.Length == 0 ? Store.ByUKey.GetValueOrDefault(req.Str("ACC_UKEY")) : null);
                bool login = path.Equals("Member/Get_Account_Confirm_Info.aspx", StringComparison.OrdinalIgnoreCase);
                reply = req.A == null && !login ? Api.Fail(Api.SESSION_ERROR) : handler(req);
            }
            string text = JsonConvert.SerializeObject(reply);
            Save();
            Console.WriteLine("[server] {0} -> {1}", path, JObject.Parse(text)["RETURN_V"]);
            return sealedRequest ? Cipher.Seal(text) : text;
        }

        /// <summary>Writes the state to StateFile, when there is one.</summary>
        public void Save()
        {
            lock (gate) if (StateFile != null) File.WriteAllText(StateFile, JsonConvert.SerializeObject(Store, StateSettings));
        }

        byte[] Get(string path)
        {
            if (path.Equals("Config.txt", StringComparison.OrdinalIgnoreCase)) return Encoding.UTF8.GetBytes(ConfigText());
            if (path.Equals("crc.txt", StringComparison.OrdinalIgnoreCase)) return Encoding.UTF8.GetBytes(Patch.CrcText(DataDir));
            if (DataDir == null) return null;
            string file = Path.GetFullPath(Path.Combine(DataDir, path));
            return file.StartsWith(DataDir + Path.DirectorySeparatorChar) && File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        // The remote config: the bundled Resources/Config/Config if there is one, else the client's LOCAL_CONFIG
        // defaults, with the addresses pointing here.
        string ConfigText()
        {
            JObject config = JObject.FromObject(new
            {
                CLIENT_VERSION = 0L, ENCRYPT = true, Config_URL = "", URL = "", PATCH = "", NOTICE_TEXT = "", NOTICE_URL = "", OPEN_URL = "",
                PHOTON_CHAT_APPID = "", NOTICE = false, CAFE_ID = 0, CAFE_CLIENT_ID = "", CAFE_SECRET = "", UNITYADS_ID = "",
                UNITYADS_VIDEO_SKIP_ID = "", UNITYADS_VIDEO_FULL_IDD = "", UNITYADS_TEST_MODE = true, ADMOB_ID = "", ADMOB_REWARD = "",
                ADMOB_INTERSTITIAL_ID = "", ONESTORE_ID = "", ONESTORE_DEBUG = false, REVIEW_URL = "", OFFER_URL = "", AGREE_URL = "",
                SHARE_LINK = "", COMPANY_MAIL = "", IGAW_APP_KEY = "", IGAW_HASH_KEY = "", EVENT_WEB_VIEW = "",
            });
            string dir = FindUp(Path.Combine("Resources", "Config"), DataDir == null ? null : Path.GetDirectoryName(DataDir));
            string file = dir == null ? null : Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == "Config");
            if (file != null) config.Merge(JObject.Parse(File.ReadAllText(file)));
            string here = "http://127.0.0.1:" + Port + "/";
            foreach (JProperty p in config.Properties())
                if (p.Value.Type == JTokenType.String) p.Value = ((string)p.Value).Replace("http://127.0.0.1:5080/", here);
            config["URL"] = config["PATCH"] = config["Config_URL"] = here;
            return config.ToString(Formatting.None);
        }

        // The nearest folder of that name above the start folder (when given), the current directory or the program.
        static string FindUp(string name, string start = null)
        {
            foreach (string from in new[] { start, Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = from == null ? null : new DirectoryInfo(from); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, name))) return Path.Combine(d.FullName, name);
            return null;
        }
    }

    /// <summary>One call: the TDATA object inside its wrapper, the caller's account and the server state.</summary>
    public class Req
    {
        public JObject D;
        public Account A;
        public Store S;
        public string Path;
        public Tables T { get { return S.T; } }

        public string Str(string k) { JToken t = D[k]; return t == null || t.Type == JTokenType.Null ? "" : t.ToString(); }
        public int Int(string k) { int v; return int.TryParse(Str(k), out v) ? v : 0; }
        public long Long(string k) { long v; return long.TryParse(Str(k), out v) ? v : 0; }
    }
}

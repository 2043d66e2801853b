// Stand-in for the game's own server: HTTP on 127.0.0.1 (port chosen at start) answering the game's API (accounts, saves, checks, gifts, purchases, versions, bundles); state kept in a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Facebook.Unity;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed class GameServerStub : IDisposable
    {
        public const int SaveMismatchCode = 100;
        private const string MsgPackContent = "application/msgpack";

        private readonly object _lock = new object();
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _stateFile;
        private readonly string _assetsRoot;
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _facebookTokens = new Dictionary<string, string>();
        private State _state = new State();

        // The game's server key (ConstantsNetwork) that request bodies are signed with.
        public string ServerKey = "YOUR_SERVER_KEY";
        // A/B test groups handed to every account at log-in.
        public List<string> AbGroups = new List<string>();
        // Newest and least build numbers the server allows ("versions"); 0: any.
        public int Version;
        public int LeastVersion;
        // Every tracked event and scheduled notification, in order.
        public readonly List<JObject> Events = new List<JObject>();

        private GameServerStub(string stateFolder, string assetsRoot)
        {
            Directory.CreateDirectory(stateFolder);
            _stateFile = Path.Combine(stateFolder, "gameserver.json");
            _assetsRoot = assetsRoot;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "GameServerStub" }.Start();
        }

        // Starts the server; accounts and saves live in stateFolder, asset bundles are made of files under assetsRoot
        // as listed in assetsRoot/Assets/AssetBundles.json ({"name": {"version": n, "assets": ["Assets/<file or folder>"]}}).
        public static GameServerStub Start(string stateFolder, string assetsRoot)
        {
            return new GameServerStub(stateFolder, assetsRoot);
        }

        // What the game's server address setting (GeneralSettings.ServerBaseUrl) is set to.
        public string BaseUrl { get; private set; }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => AnswerUnlessStopped(context));
            }
        }

        // A request still being answered when the server stops is dropped.
        private void AnswerUnlessStopped(HttpListenerContext context)
        {
            try
            {
                Answer(context);
            }
            catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
            {
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                var path = request.Url.AbsolutePath.TrimStart('/');
                byte[] answer;
                if (path.StartsWith("bundles/"))
                {
                    answer = Bundle(path);
                    response.ContentType = "application/octet-stream";
                }
                else
                {
                    var msgPack = request.ContentType == MsgPackContent;
                    var result = Api(path.Substring(path.IndexOf('/') + 1), body.ToArray(), msgPack, request.Headers["Authorization"], request.Headers["X-Signature"]);
                    answer = msgPack ? MessagePackSerializer.ConvertFromJson(result.ToString(Formatting.None)) : Encoding.UTF8.GetBytes(result.ToString(Formatting.None));
                    response.ContentType = msgPack ? MsgPackContent : "application/json";
                }
                if (answer == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    response.OutputStream.Write(answer, 0, answer.Length);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServerStub] " + e);
                response.StatusCode = 500;
            }
            response.Close();
        }

        private JObject Api(string op, byte[] body, bool msgPack, string authorization, string signature)
        {
            if (signature != null && signature != Sign(body))
            {
                return Error(403, "bad signature");
            }
            var text = msgPack ? MessagePackSerializer.ConvertToJson(body) : Encoding.UTF8.GetString(body);
            var data = string.IsNullOrWhiteSpace(text) ? new JObject() : JToken.Parse(text) as JObject ?? new JObject();
            lock (_lock)
            {
                Load();
                switch (op)
                {
                    case "versions":
                        return Ok(new JObject { { "android", Version }, { "androidLeast", LeastVersion }, { "ios", Version }, { "iosLeast", LeastVersion } });
                    case "link.login":
                        return Login(data);
                    case "offers.list":
                        return Ok(JObject.Parse(File.ReadAllText(Path.Combine(_assetsRoot, "Assets", "Resources", "SpecialOffers.txt"))));
                    case "log":
                        return Ok(null);
                }
                if (op.StartsWith("bundles/"))
                {
                    return BundleList();
                }
                var account = Authorize(authorization);
                if (account == null)
                {
                    return Error(401, "not authorized");
                }
                switch (op)
                {
                    case "link.service":
                        return LinkService(account, data);
                    case "state.load":
                        return Ok(new JObject { { "state", account.Save }, { "date", account.SaveDate }, { "ts", Now() } });
                    case "state.save":
                        return SaveState(account, data);
                    case "state.check":
                        return Ok(new JObject
                        {
                            { "payments", new JArray() }, { "requests", Gifts(account, true).Count() },
                            { "gifts", Gifts(account, false).Count() }, { "ts", Now() }
                        });
                    case "track":
                    case "notifications.enqueue":
                        Events.Add(new JObject { { "op", op }, { "account", account.Id }, { "data", data } });
                        return Ok(null);
                    case "track.deposit":
                        return ValidatePurchase(account, data);
                    case "gifts.send":
                        return SendGifts(account, data);
                    case "gifts.list":
                        return Ok(new JArray(Gifts(account, data.Value<bool>("requests")).Select(g => new JObject { { "user", g.From } })));
                    case "gifts.accept":
                        var from = new HashSet<string>(data["from"].Values<string>());
                        var requests = data.Value<bool>("requests");
                        _state.Gifts.RemoveAll(g => g.To == account.Facebook && g.Request == requests && from.Contains(g.From));
                        Store();
                        return Ok(null);
                }
                return Error(404, "unknown operation " + op);
            }
        }

        // An account by its token, else by a linked service; a new one for a new player. The services the player is
        // signed in to are linked to the account unless another account holds them: that one is answered, with the reason.
        private JObject Login(JObject data)
        {
            var services = new Dictionary<string, string>
            {
                { "facebook", FacebookUser(data.Value<string>("facebook")) },
                { "gplay", data.Value<string>("gplay") },
                { "gamecenter", data.Value<string>("gamecenter") }
            };
            var token = data.Value<string>("token");
            var account = token == null ? null : _state.Accounts.FirstOrDefault(a => a.Token == token);
            string reason = null;
            foreach (var service in services.Where(s => s.Value != null))
            {
                var holder = _state.Accounts.FirstOrDefault(a => a.Service(service.Key) == service.Value);
                if (holder != null && holder != account)
                {
                    account = holder;
                    reason = service.Key;
                    break;
                }
            }
            if (account == null)
            {
                account = new Account { Id = (_state.Accounts.Count + 1).ToString(), Token = NewKey() };
                _state.Accounts.Add(account);
            }
            if (reason == null)
            {
                foreach (var service in services.Where(s => s.Value != null))
                {
                    account.Link(service.Key, service.Value);
                }
            }
            var session = NewKey();
            _sessions[session] = account.Id;
            Store();
            return Ok(new JObject
            {
                { "id", account.Id }, { "token", account.Token }, { "session", session },
                { "ab", new JArray(AbGroups) }, { "reason", reason ?? "" }
            });
        }

        private JObject LinkService(Account account, JObject data)
        {
            var service = data.Value<string>("service");
            var id = service == "facebook" ? FacebookUser(data.Value<string>("token")) : data.Value<string>("token");
            foreach (var other in _state.Accounts.Where(a => a.Service(service) == id))
            {
                other.Link(service, null);
            }
            account.Link(service, id);
            Store();
            return Ok(null);
        }

        // A save is taken only on top of the one the device last had (its "previous" date); else code 100, mismatch.
        private JObject SaveState(Account account, JObject data)
        {
            if (account.Save != null && data.Value<long>("previous") != account.SaveDate)
            {
                return Error(SaveMismatchCode, "save mismatch");
            }
            account.Save = data["state"];
            account.SaveDate = Math.Max(Now(), account.SaveDate + 1);
            Store();
            return Ok(new JObject { { "date", account.SaveDate } });
        }

        // A Google Play receipt's order is paid once; an unsigned receipt is a test purchase.
        private JObject ValidatePurchase(Account account, JObject data)
        {
            try
            {
                var receipt = JObject.Parse(data.Value<string>("receipt"));
                var order = JObject.Parse(receipt.Value<string>("json")).Value<string>("orderId");
                if (!string.IsNullOrEmpty(order) && !_state.Orders.Contains(order))
                {
                    _state.Orders.Add(order);
                    Events.Add(new JObject { { "op", "track.deposit" }, { "account", account.Id }, { "data", data } });
                    Store();
                    return Ok(new JObject { { "id", order }, { "test", string.IsNullOrEmpty(receipt.Value<string>("signature")) } });
                }
            }
            catch (JsonException)
            {
            }
            return Ok(null);
        }

        private JObject SendGifts(Account account, JObject data)
        {
            if (account.Facebook == null)
            {
                return Error(400, "not logged in to facebook");
            }
            foreach (var to in data["to"].Values<string>())
            {
                _state.Gifts.Add(new Gift { From = account.Facebook, To = to, Request = data.Value<bool>("requests") });
            }
            Store();
            return Ok(null);
        }

        private IEnumerable<Gift> Gifts(Account account, bool requests)
        {
            return _state.Gifts.Where(g => account.Facebook != null && g.To == account.Facebook && g.Request == requests).ToList();
        }

        private Account Authorize(string authorization)
        {
            var parts = (authorization ?? "").Split(new[] { ' ' }, 2);
            var key = parts.Length == 2 ? parts[1] : null;
            string id;
            switch (parts[0])
            {
                case "Session":
                    return key != null && _sessions.TryGetValue(key, out id) ? _state.Accounts.First(a => a.Id == id) : null;
                case "Bearer":
                    return _state.Accounts.FirstOrDefault(a => key != null && a.Token == key);
                case "Facebook":
                    var user = FacebookUser(key);
                    return _state.Accounts.FirstOrDefault(a => user != null && a.Facebook == user);
            }
            return null;
        }

        // Who a Facebook access token belongs to, as Facebook would tell the server: the Facebook stand-in's signed-in user.
        private string FacebookUser(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            var current = AccessToken.CurrentAccessToken;
            if (current != null && current.TokenString == token)
            {
                _facebookTokens[token] = current.UserId;
            }
            string user;
            return _facebookTokens.TryGetValue(token, out user) ? user : null;
        }

        private JObject BundleList()
        {
            var list = new JObject();
            foreach (var bundle in Bundles())
            {
                list[bundle.Key] = bundle.Value.Value<int>("version");
            }
            return Ok(list);
        }

        // bundles/<platform>/gv<major>/v<version>/<name>.bundle: a zip of the listed asset files (a folder: all files in it;
        // "source -> path" puts a file or folder kept elsewhere under src/ at the asset path the game names).
        private byte[] Bundle(string path)
        {
            var parts = path.Split('/');
            var name = Path.GetFileNameWithoutExtension(parts[parts.Length - 1]);
            JToken bundle;
            if (!Bundles().TryGetValue(name, out bundle) || parts[parts.Length - 2] != "v" + bundle.Value<int>("version"))
            {
                return null;
            }
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (var asset in bundle["assets"].Values<string>())
                {
                    var paths = asset.Split(new[] { " -> " }, StringSplitOptions.None);
                    var file = Path.Combine(_assetsRoot, paths[0]);
                    foreach (var entry in Directory.Exists(file) ? Directory.GetFiles(file, "*", SearchOption.AllDirectories) : new[] { file })
                    {
                        var assetPath = Path.GetRelativePath(_assetsRoot, entry).Replace('\\', '/');
                        archive.CreateEntryFromFile(entry, paths.Length > 1 ? paths[1] + assetPath.Substring(paths[0].Length) : assetPath);
                    }
                }
            }
            return zip.ToArray();
        }

        private JObject Bundles()
        {
            var file = Path.Combine(_assetsRoot ?? "", "Assets", "AssetBundles.json");
            return _assetsRoot != null && File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        private string Sign(byte[] body)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ServerKey)))
            {
                return BitConverter.ToString(hmac.ComputeHash(body)).Replace("-", "").ToLowerInvariant();
            }
        }

        // The state as stored: another run on the same state folder (a second device of the player) may have changed it.
        private void Load()
        {
            if (File.Exists(_stateFile))
            {
                _state = JsonConvert.DeserializeObject<State>(File.ReadAllText(_stateFile));
            }
        }

        // Written aside, then moved over the state: a program that ends while an answer is stored keeps the last state.
        private void Store()
        {
            File.WriteAllText(_stateFile + ".new", JsonConvert.SerializeObject(_state, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            File.Move(_stateFile + ".new", _stateFile, true);
        }

        private static JObject Ok(JToken data)
        {
            return new JObject { { "status", "ok" }, { "data", data } };
        }

        private static JObject Error(int code, string message)
        {
            return new JObject { { "status", "error" }, { "code", code }, { "message", message } };
        }

        // The server's clock runs with the player's (as the game's DateTimeUtils does): the real time when the player's clock
        // started (again, after a new start), plus the simulated time since; so a run's waiting ripens server-timed things too.
        private static DateTimeOffset _clockStart;
        private static float _clockSeen = float.MaxValue;

        private static long Now()
        {
            var run = UnityEngine.Time.realtimeSinceStartup;
            if (run < _clockSeen)
            {
                _clockStart = DateTimeOffset.UtcNow.AddSeconds(-run);
            }
            _clockSeen = run;
            return _clockStart.AddSeconds(run).ToUnixTimeMilliseconds();
        }

        private static string NewKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        private sealed class State
        {
            public List<Account> Accounts = new List<Account>();
            public List<Gift> Gifts = new List<Gift>();
            public HashSet<string> Orders = new HashSet<string>();
        }

        private sealed class Account
        {
            public string Id;
            public string Token;
            public Dictionary<string, string> Services = new Dictionary<string, string>();
            public JToken Save;
            public long SaveDate;

            [JsonIgnore]
            public string Facebook
            {
                get { return Service("facebook"); }
            }

            public string Service(string name)
            {
                string id;
                return Services.TryGetValue(name, out id) ? id : null;
            }

            public void Link(string service, string id)
            {
                if (id == null)
                {
                    Services.Remove(service);
                }
                else
                {
                    Services[service] = id;
                }
            }
        }

        private sealed class Gift
        {
            public string From;
            public string To;
            public bool Request;
        }
    }
}

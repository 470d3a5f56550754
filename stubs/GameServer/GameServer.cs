// Stand-in for the game's server: HTTP on 127.0.0.1, the four form shapes, auth, and the shared state helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MimeTec.Shoper.Stubs
{
    public partial class GameServer
    {
        /// <summary>
        /// One request form: the session-key field, the JSON field, and inside the JSON the name,
        /// the parameters and the error key the client checks.
        /// </summary>
        private class Shape
        {
            public int Id;
            public string KeyField;
            public string JsonField;
            public string NameProp;
            public string ParamsProp;
            public string ErrorKey;
        }

        private static readonly Shape[] Shapes =
        {
            new Shape { Id = 1, KeyField = "_s", JsonField = "bridgeJsonStr", NameProp = "action", ParamsProp = "param", ErrorKey = "errNO" },
            new Shape { Id = 2, KeyField = "session_key", JsonField = "p", NameProp = "call", ParamsProp = "params", ErrorKey = "rslt" },
            new Shape { Id = 3, KeyField = "session_id", JsonField = "request_data", NameProp = "cmd", ParamsProp = "data", ErrorKey = "code" },
            new Shape { Id = 4, KeyField = "id", JsonField = "message", NameProp = "requestName", ParamsProp = "params", ErrorKey = "status" },
        };

        private const int AuthFailed = 8;
        private const int Unknown = 9;

        private static readonly JsonSerializerSettings JsonOut = new JsonSerializerSettings
        {
            StringEscapeHandling = StringEscapeHandling.EscapeNonAscii,
            Formatting = Formatting.None
        };

        private readonly JObject state;
        private readonly GameRules rules;
        private HttpListener listener;

        public GameServer(string seedFile, string configsDir)
        {
            rules = new GameRules(configsDir);
            state = ParseJson(File.ReadAllText(seedFile, Encoding.UTF8));
            rules.Validate(state);
            // 种子里的 "resizeAgo"/"buildAgo"（秒）换成开始时刻
            long now = Now;
            foreach (JObject shop in Shops)
            {
                foreach (string key in new[] { "resize", "build" })
                {
                    JToken ago = shop[key + "Ago"];
                    if (ago != null)
                    {
                        shop[key + "Start"] = now - (long)ago;
                        shop.Remove(key + "Ago");
                    }
                }
            }
        }

        /// <summary>
        /// The live account state. Times in it ("resizeStart", "buildStart", an order's "due") are
        /// Unix seconds. Lock it while changing it from outside.
        /// </summary>
        public JObject State
        {
            get { return state; }
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread loop = new Thread(Listen);
            loop.IsBackground = true;
            loop.Start(listener);
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        public static void Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            int port = 18080;
            string configs = Path.Combine(dir, "Configs");
            string seed = Path.Combine(dir, "seed.json");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--configs": configs = args[i + 1]; break;
                    case "--seed": seed = args[i + 1]; break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            GameServer server = new GameServer(seed, configs);
            server.Start(port);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Listen(object arg)
        {
            HttpListener l = (HttpListener)arg;
            while (l.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    return; // 已停止
                }
                ThreadPool.QueueUserWorkItem(Serve, context);
            }
        }

        private void Serve(object arg)
        {
            HttpListenerContext context = (HttpListenerContext)arg;
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string method = context.Request.HttpMethod;
                if (method == "GET" && path == "/ad")
                {
                    Write(response, 200, "text/html; charset=utf-8", "<html><body>广告位</body></html>");
                }
                else if (method == "POST" && (path == "/bridge" || path == "/bridge2"))
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    JObject reply = Handle(ParseForm(body));
                    if (reply == null)
                    {
                        Write(response, 400, "text/plain; charset=utf-8", "unknown request form");
                    }
                    else
                    {
                        Write(response, 200, "application/json; charset=utf-8", JsonConvert.SerializeObject(reply, JsonOut));
                    }
                }
                else
                {
                    Write(response, 404, "text/plain; charset=utf-8", "not found");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Write(response, 500, "text/plain; charset=utf-8", ex.Message);
                }
                catch (Exception)
                {
                    // 连接已断开
                }
            }
        }

        private static void Write(HttpListenerResponse response, int status, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// Splits a form body on '&amp;' and then on the first '='; '+' is a space, the rest is
        /// percent-encoded UTF-8.
        /// </summary>
        private static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[Decode(name)] = Decode(value);
            }
            return form;
        }

        private static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        /// <summary>
        /// Picks the shape by its JSON field, checks the session, and runs the request under the
        /// state lock. Null when no shape matches.
        /// </summary>
        private JObject Handle(Dictionary<string, string> form)
        {
            Shape shape = Shapes.FirstOrDefault(s => form.ContainsKey(s.JsonField));
            if (shape == null)
            {
                return null;
            }
            JObject request;
            try
            {
                request = ParseJson(form[shape.JsonField]);
            }
            catch (JsonException)
            {
                return Error(shape.ErrorKey, Unknown);
            }
            string name = (string)request[shape.NameProp] ?? "";
            JObject p = request[shape.ParamsProp] as JObject ?? new JObject();
            bool init = shape.Id == 1 && name == "service.user.init";
            string errorKey = init ? "err" : shape.ErrorKey;
            lock (state)
            {
                string key;
                form.TryGetValue(shape.KeyField, out key);
                if (key != (string)state["sessionKey"] || (string)p["uid"] != (string)state["uid"]
                    || (!init && (string)p["secret"] != (string)state["secret"]))
                {
                    return Error(errorKey, AuthFailed);
                }
                JObject reply;
                switch (shape.Id)
                {
                    case 1: reply = Bridge(name, p); break;
                    case 2: reply = Adhoc(name, p); break;
                    case 3: reply = Command(name, p); break;
                    default: reply = Request(name, p); break;
                }
                return reply ?? Error(errorKey, Unknown);
            }
        }

        // ---- state helpers (call with the lock held) ----

        private JObject User
        {
            get { return (JObject)state["user"]; }
        }

        private JArray Shops
        {
            get { return (JArray)state["shops"]; }
        }

        private static long Now
        {
            get { return DateTimeOffset.Now.ToUnixTimeSeconds(); }
        }

        private static string FormatTime(long unixSeconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixSeconds).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        private static JObject ParseJson(string text)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return JObject.Load(reader);
            }
        }

        private static JObject Error(string key, int code)
        {
            return new JObject { [key] = code };
        }

        /// <summary>
        /// An integer parameter, sent as a number or as a string; null when missing or not a number.
        /// </summary>
        private static int? Int(JObject p, string name)
        {
            int value;
            JToken t = p[name];
            if (t != null && (t.Type == JTokenType.Integer || t.Type == JTokenType.String)
                && int.TryParse((string)t, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// The shop at a position, or null.
        /// </summary>
        private JObject ShopAt(int? position)
        {
            return position >= 0 && position < Shops.Count ? (JObject)Shops[position.Value] : null;
        }

        private static bool IsOpen(JObject shop)
        {
            return (bool)shop["open"];
        }

        private static JObject Pick(JObject source, params string[] keys)
        {
            JObject result = new JObject();
            foreach (string key in keys)
            {
                result[key] = source[key] != null ? source[key].DeepClone() : null;
            }
            return result;
        }

        /// <summary>
        /// {money, sell_money, level, exp, max_exp, sympathy_point, sympathy_max_point}
        /// </summary>
        private JObject UserData()
        {
            return Pick(User, "money", "sell_money", "level", "exp", "max_exp", "sympathy_point", "sympathy_max_point");
        }

        private void Add(JObject target, string key, int amount)
        {
            target[key] = (target[key] == null ? 0 : (long)target[key]) + amount;
        }

        /// <summary>
        /// Adds exp and raises the chef's level while exp reaches max_exp; returns the level events.
        /// </summary>
        private JArray GainExp(int amount)
        {
            JArray events = new JArray();
            Add(User, "exp", amount);
            while ((long)User["exp"] >= (long)User["max_exp"])
            {
                Add(User, "level", 1);
                User["exp"] = (long)User["exp"] - (long)User["max_exp"];
                Add(User, "max_exp", 50);
                events.Add(new JObject { ["event"] = "myshop_adjust_level", ["level"] = User["level"].DeepClone() });
            }
            return events;
        }

        /// <summary>
        /// Credits a Parts.xml item: 1 sell_money, 2 sympathy_point, 3 money, 4 exp, 5 points, 6
        /// nothing; returns the level events.
        /// </summary>
        private JArray Credit(int? type, int quantity)
        {
            switch (type)
            {
                case 1: Add(User, "sell_money", quantity); break;
                case 2: Add(User, "sympathy_point", quantity); break;
                case 3: Add(User, "money", quantity); break;
                case 4: return GainExp(quantity);
                case 5: Add(User, "points", quantity); break;
            }
            return new JArray();
        }

        /// <summary>
        /// Advances the daily mission with that title by one, up to its level.
        /// </summary>
        private void AdvanceDaily(string title)
        {
            foreach (JObject duty in state["daily"].Where(d => (string)d["title"] == title))
            {
                duty["cur_level"] = Math.Min((int)duty["cur_level"] + 1, (int)duty["level"]);
            }
        }
    }
}

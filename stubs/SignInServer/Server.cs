// Plain stand-in for the game's sign-in and cloud-save server: login, register, real-name check, save upload/download on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace SignInServer
{
    /// <summary>One account as stored in DATA/accounts/&lt;sha256 of user&gt;.json. User/passw are kept as the client sent them (encoded).</summary>
    public class Account
    {
        public string Id { get; set; }
        public string User { get; set; }
        public string Passw { get; set; }
        public string Nick { get; set; }
        public string Session { get; set; }
        /// <summary>yyyyMMdd from the passed real-name check; null while unchecked.</summary>
        public string Birth { get; set; }
    }

    /// <summary>
    /// Routes by the first path segment named login, register, realname, uploadcheck, upload or download
    /// (anything before it is ignored). Fields come from the query string and the urlencoded or multipart body.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        static readonly string[] Routes = { "login", "register", "realname", "uploadcheck", "upload", "download" };
        static readonly Regex SafeName = new Regex("^[A-Za-z0-9_.-]+$");

        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        HttpListener listener;

        public int Port { get; private set; }
        public string DataDir { get; private set; }
        /// <summary>"http://127.0.0.1:PORT" (no trailing slash), the value GameConfig 1000 holds.</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port;
        /// <summary>An upload check whose date lies closer to now than this answers state 201.</summary>
        public TimeSpan UploadInterval { get; set; } = TimeSpan.FromHours(1);

        /// <summary>Listens on http://127.0.0.1:port/ (port 0 picks a free one) with data kept in dataDir.</summary>
        public void Start(int port, string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(DataDir, "accounts"));
            Directory.CreateDirectory(Path.Combine(DataDir, "saves"));
            lock (gate)
            {
                accounts.Clear();
                foreach (string file in Directory.GetFiles(Path.Combine(DataDir, "accounts"), "*.json"))
                {
                    var a = JsonSerializer.Deserialize<Account>(File.ReadAllText(file));
                    accounts[a.User] = a;
                }
            }
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    listener.Start();
                    Port = p;
                    break;
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                }
            }
            var l = listener;
            Task.Run(() => Loop(l));
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        public void Dispose() => Stop();

        static int FreePort()
        {
            var t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        async Task Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { break; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string[] seg = ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                int i = Array.FindIndex(seg, s => Routes.Contains(s.ToLowerInvariant()));
                if (i < 0)
                {
                    Reply(ctx, 404, new { error = "404" });
                    return;
                }
                var form = ReadForm(ctx.Request);
                string F(string key) => form.TryGetValue(key, out byte[] b) ? Encoding.UTF8.GetString(b) : "";
                lock (gate)
                {
                    switch (seg[i].ToLowerInvariant())
                    {
                        case "register": Register(ctx, F("user"), F("passw"), F("nick")); break;
                        case "login": Login(ctx, F("user"), F("passw")); break;
                        case "realname": RealName(ctx, F("session"), F("name"), F("idcard")); break;
                        case "uploadcheck": UploadCheck(ctx, F("date")); break;
                        case "upload": Upload(ctx, F("dir"), F("fileName"), form.TryGetValue("data", out byte[] d) ? d : null); break;
                        default: Download(ctx, seg.Skip(i + 1).ToArray()); break;
                    }
                }
            }
            catch (Exception e)
            {
                try { Reply(ctx, 500, new { error = "500", message = e.Message }); } catch (Exception) { }
            }
        }

        void Register(HttpListenerContext ctx, string user, string passw, string nick)
        {
            if (user == "" || passw == "")
            {
                Reply(ctx, 200, new { error = "209" });
                return;
            }
            if (accounts.ContainsKey(user))
            {
                Reply(ctx, 200, new { error = "211" });
                return;
            }
            var a = new Account
            {
                Id = (accounts.Values.Select(x => long.Parse(x.Id)).DefaultIfEmpty(10000).Max() + 1).ToString(),
                User = user,
                Passw = passw,
                Nick = nick,
            };
            accounts[user] = a;
            NewSession(a);
            Reply(ctx, 200, Answer(a));
        }

        void Login(HttpListenerContext ctx, string user, string passw)
        {
            if (!accounts.TryGetValue(user, out Account a) || a.Passw != passw)
            {
                Reply(ctx, 200, new { error = "210" });
                return;
            }
            NewSession(a);
            Reply(ctx, 200, Answer(a));
        }

        /// <summary>
        /// The ID number arrives in the client's JsEncrypt transport form and is read back with the game's own
        /// ExCommonStatic.JsDecrypt; anything that does not read back as a valid ID answers 212. A passed check
        /// is kept and not overwritten.
        /// </summary>
        void RealName(HttpListenerContext ctx, string session, string name, string idcard)
        {
            Account a = session == "" ? null : accounts.Values.FirstOrDefault(x => x.Session == session);
            if (a == null)
            {
                Reply(ctx, 200, new { error = "208" });
                return;
            }
            if (a.Birth == null)
            {
                if (name.Trim() == "" || !IdCard.TryBirthDate(Plain(idcard), DateTime.Now, out DateTime birth))
                {
                    Reply(ctx, 200, new { error = "212" });
                    return;
                }
                a.Birth = birth.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                Save(a);
            }
            Reply(ctx, 200, Answer(a));
        }

        static string Plain(string field)
        {
            try { return HotfixScript.ExCommonStatic.JsDecrypt(field); }
            catch (Exception) { return ""; }
        }

        /// <summary>The client sends only the date of its last upload; too recent answers 201.</summary>
        void UploadCheck(HttpListenerContext ctx, string date)
        {
            bool tooSoon = DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime last)
                && DateTime.Now - last < UploadInterval;
            Reply(ctx, 200, new { state = tooSoon ? 201 : 200, date = Now() });
        }

        void Upload(HttpListenerContext ctx, string dir, string fileName, byte[] data)
        {
            if (!SafeName.IsMatch(dir) || !SafeName.IsMatch(fileName) || dir.Trim('.') == "" || data == null || data.Length == 0)
            {
                Reply(ctx, 400, new { error = "400" });
                return;
            }
            if (!accounts.Values.Any(x => x.Id == fileName))
            {
                Reply(ctx, 404, new { error = "208" });
                return;
            }
            string path = Path.Combine(DataDir, "saves", dir, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            Reply(ctx, 200, new { state = 200, date = Now() });
        }

        /// <summary>download/&lt;dir&gt;/&lt;fileName&gt;: the stored upload, byte for byte.</summary>
        void Download(HttpListenerContext ctx, string[] rest)
        {
            string path = rest.Length == 2 && rest.All(s => SafeName.IsMatch(s) && s.Trim('.') != "")
                ? Path.Combine(DataDir, "saves", rest[0], rest[1]) : null;
            if (path == null || !File.Exists(path))
            {
                Reply(ctx, 404, new { error = "404" });
                return;
            }
            byte[] bytes = File.ReadAllBytes(path);
            ctx.Response.ContentType = "application/octet-stream";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes);
            ctx.Response.Close();
        }

        /// <summary>What login, register and the real-name check answer; account_type only after a passed check.</summary>
        Dictionary<string, object> Answer(Account a)
        {
            var d = new Dictionary<string, object> { { "id", a.Id }, { "session", a.Session }, { "nick", a.Nick }, { "date", Now() } };
            if (a.Birth != null)
                d["account_type"] = IdCard.AccountType(DateTime.ParseExact(a.Birth, "yyyyMMdd", CultureInfo.InvariantCulture), DateTime.Now);
            return d;
        }

        void NewSession(Account a)
        {
            a.Session = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            Save(a);
        }

        void Save(Account a)
        {
            string name = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(a.User)));
            string path = Path.Combine(DataDir, "accounts", name + ".json");
            File.WriteAllText(path, JsonSerializer.Serialize(a));
        }

        static string Now() => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);

        static void Reply(HttpListenerContext ctx, int status, object body)
        {
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes);
            ctx.Response.Close();
        }

        /// <summary>Query string, then the body: multipart/form-data (parts by name, bytes kept), a raw
        /// application/octet-stream or text/* body as "data", else urlencoded.</summary>
        static Dictionary<string, byte[]> ReadForm(HttpListenerRequest req)
        {
            var form = new Dictionary<string, byte[]>();
            foreach (string k in req.QueryString.AllKeys.Where(k => k != null))
                form[k] = Encoding.UTF8.GetBytes(req.QueryString[k]);
            var ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            byte[] body = ms.ToArray();
            Match boundary = Regex.Match(req.ContentType ?? "", "^multipart/form-data;.*boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (boundary.Success)
            {
                // Latin1 maps bytes to chars one to one, so binary parts survive the string split.
                foreach (string part in Encoding.Latin1.GetString(body).Split("--" + boundary.Groups[1].Value))
                {
                    int h = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    Match name = h < 0 ? Match.Empty : Regex.Match(part.Substring(0, h), "[; ]name=\"?([^\";\r\n]*)", RegexOptions.IgnoreCase);
                    if (!name.Success)
                        continue;
                    string content = part.Substring(h + 4);
                    if (content.EndsWith("\r\n", StringComparison.Ordinal))
                        content = content.Substring(0, content.Length - 2);
                    form[name.Groups[1].Value] = Encoding.Latin1.GetBytes(content);
                }
            }
            else if (Regex.IsMatch(req.ContentType ?? "", "^(application/octet-stream|text/)", RegexOptions.IgnoreCase))
                form["data"] = body;
            else if (body.Length > 0)
            {
                var q = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
                foreach (string k in q.AllKeys.Where(k => k != null))
                    form[k] = Encoding.UTF8.GetBytes(q[k]);
            }
            return form;
        }
    }
}

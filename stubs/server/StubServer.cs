// Stand-in of the game's web servers: answers the URLs the scripts build, on the path alone, from a data folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

/// <summary>
/// HttpListener server. The engine stand-in sends every http(s) URL here with its host dropped, so
/// routes are paths: the .do actions below, and files under uploadFiles/ and mobile/ read from the data
/// folder. Login and recharge never grant VIP, activation always refuses, accounts live in memory.
/// </summary>
public sealed class StubServer
{
    static readonly JsonSerializerOptions JsonOpts = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly Dictionary<string, string> Types = new(StringComparer.OrdinalIgnoreCase)
    {
        [".json"] = "application/json; charset=utf-8", [".mp3"] = "audio/mpeg", [".wav"] = "audio/wav",
        [".mp4"] = "video/mp4", [".png"] = "image/png", [".jpg"] = "image/jpeg",
        [".apk"] = "application/vnd.android.package-archive", [".xml"] = "text/xml", [".txt"] = "text/plain",
    };

    readonly HttpListener _listener = new();
    readonly ConcurrentDictionary<string, string> _accounts = new(StringComparer.Ordinal);

    /// <summary>The listening prefix, e.g. http://127.0.0.1:5080/.</summary>
    public string Prefix { get; }
    /// <summary>The data folder every answer comes from.</summary>
    public string DataDir { get; }
    /// <summary>Called with one line per request: method, path and query, status, length.</summary>
    public Action<string> Log { get; set; }
    /// <summary>Every request handled: its cleaned path and its parameters, in arrival order.</summary>
    public ConcurrentQueue<(string Path, Dictionary<string, string> Params)> Requests { get; } = new();

    StubServer(string prefix, string dataDir) { Prefix = prefix; DataDir = dataDir; }

    public static StubServer Start(string prefix, string dataDir) => Start(prefix, dataDir, null);

    public static StubServer Start(string prefix, string dataDir, Action<string> log)
    {
        if (!prefix.EndsWith("/")) prefix += "/";
        var s = new StubServer(prefix, Path.GetFullPath(dataDir)) { Log = log };
        s._listener.Prefixes.Add(prefix);
        s._listener.Start();
        _ = Task.Run(s.Loop);
        return s;
    }

    public void Stop()
    {
        try { _listener.Stop(); _listener.Close(); } catch (ObjectDisposedException) { }
    }

    /// <summary>The shipped data folder (stubs/server/data), found upwards from the running program.</summary>
    public static string FindDataDir()
    {
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            if (File.Exists(Path.Combine(d.FullName, "Server.csproj"))) return Path.Combine(d.FullName, "data");
            var s = Path.Combine(d.FullName, "stubs", "server", "data");
            if (Directory.Exists(s)) return s;
        }
        return Path.Combine(Directory.GetCurrentDirectory(), "stubs", "server", "data");
    }

    async Task Loop()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { break; }
            _ = Task.Run(() => Handle(ctx));
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        var res = ctx.Response;
        string raw = req.RawUrl ?? "/", query = "";
        if (raw.StartsWith("http", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(raw, UriKind.Absolute, out var abs))
            raw = abs.PathAndQuery;
        int q = raw.IndexOf('?');
        if (q >= 0) { query = raw.Substring(q + 1); raw = raw.Substring(0, q); }
        string path = Regex.Replace(Uri.UnescapeDataString(raw).Replace('\\', '/'), "/{2,}", "/").TrimStart('/');
        long length = 0;
        try
        {
            var p = new Dictionary<string, string>(StringComparer.Ordinal);
            ParseUrlEncoded(query, p);
            if (req.HasEntityBody) ReadBody(req, p);
            Requests.Enqueue((path, p));
            object reply = Route(path, p);
            if (reply != null)
                length = Send(res, 200, Types[".json"], Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, JsonOpts)), req.HttpMethod);
            else if (FilePath(path) is string file)
                length = Send(res, 200, Types.GetValueOrDefault(Path.GetExtension(file), "application/octet-stream"), File.ReadAllBytes(file), req.HttpMethod);
            else
                length = Send(res, 404, "text/plain", Encoding.UTF8.GetBytes("not found: /" + path), req.HttpMethod);
        }
        catch (Exception e)
        {
            try { length = Send(res, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message), req.HttpMethod); } catch (Exception) { }
        }
        finally
        {
            try { res.Close(); } catch (Exception) { }
        }
        Log?.Invoke($"{req.HttpMethod} /{path}{(query.Length > 0 ? "?" + query : "")} -> {res.StatusCode} ({length} bytes)");
    }

    static long Send(HttpListenerResponse res, int status, string type, byte[] body, string method)
    {
        res.StatusCode = status;
        res.ContentType = type;
        res.ContentLength64 = body.Length;
        if (method != "HEAD") res.OutputStream.Write(body, 0, body.Length);
        return body.Length;
    }

    /// <summary>A file under uploadFiles/ or mobile/ inside the data folder, or null.</summary>
    string FilePath(string path)
    {
        string full = Path.GetFullPath(Path.Combine(DataDir, path)), rel = Path.GetRelativePath(DataDir, full).Replace('\\', '/');
        return (rel.StartsWith("uploadFiles/", StringComparison.Ordinal) || rel.StartsWith("mobile/", StringComparison.Ordinal)) && File.Exists(full) ? full : null;
    }

    object Route(string path, Dictionary<string, string> p)
    {
        switch (path.ToLowerInvariant())
        {
            case "mobiles/getwxlogin.do": return Login(p);
            case "mobiles/getwxrecharge.do":
                // A recharge is a purchase: it is acknowledged and never grants VIP.
                return string.IsNullOrEmpty(Get(p, "UNIONID"))
                    ? new { result = "02", message = "UNIONID is missing" }
                    : new { result = "01", ISVIP = 0, STARTTIME = "", ENDTIME = "", message = "recharge not granted" };
            case "mobiles/activeaccount.do":
                // Activation is a licence: every code is refused.
                return new { result = "03", message = "激活码不可用" };
            case "wxpay/wxpayorder.do": return Order(p);
            case "jmusers/jmreg.do": return Register(p);
            case "jmusers/jmlogin.do":
                return _accounts.TryGetValue(Get(p, "ACCOUNT"), out var pwd) && pwd == Get(p, "PASSWD")
                    ? new { executeResult = "0", message = "登录成功" }
                    : new { executeResult = "1", message = "账号或密码错误" };
            case "pc/findresinfo.do": return Songs();
            case "findmediainfo.do": return List("videos.json");
            case "findjmmediainfo.do": return List("jmvideos.json");
            case "findkaojiinfo.do": return List("kaoji.json");
            case "findteainfo.do":
                // The organisation's teachers with their classes and students; an unknown one has none.
                return new { result = "0", teaList = (ReadList("teachers.json") as JsonObject)?[Get(p, "ORG_ID")]?.DeepClone() ?? new JsonArray() };
            default: return null;
        }
    }

    static string Get(Dictionary<string, string> p, string key) => p.TryGetValue(key, out var v) ? v : "";

    object Login(Dictionary<string, string> p)
    {
        string id = Get(p, "UNIONID");
        if (id.Length == 0) return new { result = "02", message = "UNIONID is missing" };
        if (ReadList("users.json") is not JsonObject users) return new { result = "00", message = "user data unavailable" };
        var u = users[id] ?? users["*"];
        string Field(string k) => u?[k]?.GetValue<string>() ?? "";
        return new
        {
            result = "01", WX_NICKNAME = Get(p, "WX_NICKNAME"), WX_HEADIMG = Get(p, "WX_HEADIMG"),
            ISVIP = 0, STARTTIME = "", ENDTIME = "",
            ORG_ID = Field("ORG_ID"), ORG_NAME = Field("ORG_NAME"), CLASS_NAME = Field("CLASS_NAME"), JOIN_TIME = Field("JOIN_TIME"),
        };
    }

    object Register(Dictionary<string, string> p)
    {
        string account = Get(p, "ACCOUNT"), pwd = Get(p, "PASSWD");
        if (account.Length == 0 || pwd.Length == 0) return new { executeResult = "1", message = "账号和密码不能为空" };
        return _accounts.TryAdd(account, pwd)
            ? new { executeResult = "0", message = "注册成功" }
            : new { executeResult = "1", message = "账号已存在" };
    }

    static object Order(Dictionary<string, string> p)
    {
        if (!int.TryParse(Get(p, "AMOUNT"), out int amount) || amount <= 0)
            return new { code = "400", msg = "AMOUNT is missing" };
        string stamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        string nonce = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        string prepay = "wx" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + amount;
        // A real WeChat Pay app order is signed with an MD5 over all its fields sorted by name
        // plus the merchant key, and it carries real appid and partnerid values. Here the appid
        // and partnerid are fixed, and the sign hashes only prepayid, nonce and timestamp, so
        // WeChat would not accept this order.
        string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(prepay + nonce + stamp)));
        return new
        {
            code = "200", msg = "ok",
            datas = new { appid = "wx0000000000000000", partnerid = "1000000000", prepayid = prepay, package = "Sign=WXPay", noncestr = nonce, timestamp = stamp, sign },
        };
    }

    /// <summary>The song list, each record given FILE_SIZE: the sizes of its music and J, P, K charts.</summary>
    object Songs()
    {
        if (ReadList("songs.json") is not JsonArray songs) return new { result = "00", resList = new JsonArray() };
        string dir = Path.Combine(DataDir, "uploadFiles", "res", "yule");
        foreach (var song in songs.OfType<JsonObject>())
            song["FILE_SIZE"] = string.Join(",", new[] { "RES_MUSIC", "RES_CONFIG_FILE_J", "RES_CONFIG_FILE_P", "RES_CONFIG_FILE_K" }.Select(k =>
            {
                var f = new FileInfo(Path.Combine(dir, song[k]?.GetValue<string>() ?? "-"));
                return f.Exists ? f.Length : 0;
            }));
        return new { result = "01", resList = songs };
    }

    object List(string name) => ReadList(name) is JsonArray a
        ? new { result = "01", resList = a }
        : new { result = "00", resList = new JsonArray() };

    JsonNode ReadList(string name)
    {
        try { return JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "lists", name))); }
        catch (Exception) { return null; }
    }

    static void ReadBody(HttpListenerRequest req, Dictionary<string, string> p)
    {
        using var ms = new MemoryStream();
        req.InputStream.CopyTo(ms);
        string ct = req.ContentType ?? "";
        var m = Regex.Match(ct, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
        if (!ct.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) || !m.Success)
        {
            ParseUrlEncoded(Encoding.UTF8.GetString(ms.ToArray()), p);
            return;
        }
        // Latin-1 keeps every byte, so the parts can be cut as text and their values decoded as UTF-8.
        string body = Encoding.Latin1.GetString(ms.ToArray());
        foreach (string part in body.Split("--" + m.Groups[1].Value))
        {
            int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            var name = Regex.Match(head < 0 ? "" : part.Substring(0, head), "\\bname=\"?([^\";\r\n]*)\"?");
            if (!name.Success) continue;
            string value = part.Substring(head + 4);
            if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
            p[name.Groups[1].Value] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
        }
    }

    static void ParseUrlEncoded(string s, Dictionary<string, string> p)
    {
        foreach (string pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            p[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }
}

// Stand-in for WeChat's API server: the calls the site makes, with JSON answers and WeChat's error codes.
// Arguments: AppId, AppSecret, followers file (tab-separated: openid, nickname, sex, province, city, head image URL).
// Each call is printed to the output.
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class Program
{
    static readonly HashSet<string> tokens = new();

    public static void Main(string[] args)
    {
        string appId = args[0], secret = args[1];
        var followers = File.ReadAllLines(args[2]).Select(l => l.Split('\t')).Where(f => f.Length >= 6).ToDictionary(f => f[0]);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8090/");
        listener.Start();
        Console.WriteLine("WeChat API stand-in on http://127.0.0.1:8090/ for AppId " + appId);
        while (true)
        {
            var context = listener.GetContext();
            var q = context.Request.QueryString;
            string path = context.Request.Url.AbsolutePath;
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            object answer;
            lock (tokens)
            {
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + body);
                if (path == "/cgi-bin/token")
                {
                    // Tokens issued here stay valid for as long as the process runs, although
                    // expires_in says 7200 seconds, while WeChat rejects a token once it has
                    // expired.
                    string token = Guid.NewGuid().ToString("N");
                    if (q["appid"] != appId) answer = Error(40013, "invalid appid");
                    else if (q["secret"] != secret) answer = Error(40125, "invalid appsecret");
                    else { tokens.Add(token); answer = new { access_token = token, expires_in = 7200 }; }
                }
                else if (!tokens.Contains(q["access_token"] ?? "")) answer = Error(40001, "invalid credential, access_token is invalid or not latest");
                else if (path == "/cgi-bin/user/info")
                {
                    answer = followers.TryGetValue(q["openid"] ?? "", out var f)
                        ? new { nickname = f[1], sex = int.Parse(f[2]), province = f[3], city = f[4], headimgurl = f[5] }
                        : Error(46004, "not existing user");
                }
                else if (path == "/cgi-bin/menu/create") answer = MenuError(Json(body)?["button"] as JsonArray);
                else if (path == "/cgi-bin/qrcode/create")
                {
                    var data = Json(body);
                    // Any scene_id passes and the ticket is random, so no QR code image exists
                    // behind it.
                    answer = data?["action_name"] == null || data["action_info"]?["scene"]?["scene_id"] == null
                        ? Error(40053, "invalid action info, please check document")
                        : new { ticket = "gQ" + Guid.NewGuid().ToString("N") };
                }
                else if (path == "/cgi-bin/message/custom/send")
                    answer = followers.ContainsKey((string)Json(body)?["touser"] ?? "") ? Error(0, "ok") : Error(40003, "invalid openid");
                else answer = Error(40066, "invalid url");
            }
            byte[] json = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(json);
            context.Response.Close();
        }
    }

    static object Error(int code, string message) => new { errcode = code, errmsg = message };

    static JsonNode Json(string body)
    {
        try { return JsonNode.Parse(body); }
        catch (JsonException) { return null; }
    }

    /// <summary>WeChat's rules for a menu: 1 to 3 buttons, each a click with a key, a view with a url, or a group of 1 to 5 of those.</summary>
    static object MenuError(JsonArray buttons)
    {
        // A menu that passes these checks is answered ok but is not stored.
        if (buttons == null || buttons.Count == 0 || buttons.Count > 3) return Error(40016, "invalid button size");
        foreach (var button in buttons)
        {
            if (button?["type"] == null && button?["sub_button"] is JsonArray group)
            {
                if (group.Count == 0 || group.Count > 5) return Error(40023, "invalid sub button size");
                if (!Has(button, "name") || !group.All(IsSingle)) return Error(40017, "invalid button type");
            }
            else if (!IsSingle(button)) return Error(40017, "invalid button type");
        }
        return Error(0, "ok");
    }

    static bool IsSingle(JsonNode button) =>
        Has(button, "name") && ((string)button["type"] == "click" ? Has(button, "key") : (string)button["type"] == "view" && Has(button, "url"));

    static bool Has(JsonNode node, string name) => !string.IsNullOrEmpty(node?[name]?.ToString());
}

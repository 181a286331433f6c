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
    static readonly List<string> messages = new();
    static string menu;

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
                if (body != "")
                {
                    try { body = JsonNode.Parse(body).ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }); }
                    catch (JsonException) { }
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + body);
                if (path == "/cgi-bin/token")
                {
                    string token = Guid.NewGuid().ToString("N");
                    if (q["appid"] != appId) answer = Error(40013, "invalid appid");
                    else if (q["secret"] != secret) answer = Error(40125, "invalid appsecret");
                    else { tokens.Add(token); answer = new { access_token = token, expires_in = 7200 }; }
                }
                else if (!tokens.Contains(q["access_token"] ?? "")) answer = Error(40001, "invalid credential, access_token is invalid or not latest");
                else if (path == "/cgi-bin/user/info")
                {
                    answer = followers.TryGetValue(q["openid"] ?? "", out var f)
                        ? new { subscribe = 1, openid = f[0], nickname = f[1], sex = int.Parse(f[2]), province = f[3], city = f[4], headimgurl = f[5] }
                        : Error(46004, "not existing user");
                }
                else if (path == "/cgi-bin/menu/create") { menu = body; answer = Error(0, "ok"); }
                else if (path == "/cgi-bin/menu/get") answer = menu == null ? Error(46003, "menu no exist") : new { menu = JsonNode.Parse(menu) };
                else if (path == "/cgi-bin/qrcode/create") answer = new { ticket = "gQ" + Guid.NewGuid().ToString("N"), expire_seconds = 0, url = "http://weixin.qq.com/q/" + Guid.NewGuid().ToString("N") };
                else if (path == "/cgi-bin/message/custom/send") { messages.Add(body); answer = Error(0, "ok"); }
                else answer = Error(40066, "invalid url");
            }
            byte[] json = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(json);
            context.Response.Close();
        }
    }

    static object Error(int code, string message) => new { errcode = code, errmsg = message };
}

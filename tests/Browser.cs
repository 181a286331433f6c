/*
 * Drives the site over HTTP for tests, behaving like a browser session. One cookie-holding client
 * keeps the login across requests, and each Get or Post records the final URL and page body in Url
 * and Html. Submit, Fields, Value and Shows read that stored page, so a page must be loaded before
 * they are used. Submit rebuilds the page's form fields as a browser would, applies the changes,
 * and posts them to the form's action, resolved against Url.
 */
using System.Net;
using System.Text.RegularExpressions;

/// <summary>
/// A small browser: keeps the session cookie, and posts a page's form back as a browser does.
/// </summary>
public class Browser
{
    /// <summary>
    /// BaseAddress lets callers pass relative paths such as "/waplogin.aspx". The cookie container
    /// is shared by every request this Browser sends, including image checks.
    /// </summary>
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri("http://127.0.0.1:8080") };
    public string Html = "";
    public Uri Url;

    /// <summary>A manager (or member) logged in through /waplogin.aspx.</summary>
    public static Browser Login(string logname, int siteid, string pass = "pass")
    {
        var b = new Browser();
        // Logs in with a GET that carries the credentials as query values; the session cookie from
        // the response stays in the container.
        b.Get("/waplogin.aspx?siteid=" + siteid + "&logname=" + logname + "&logpass=" + pass);
        return b;
    }

    public static Browser Admin() => Login("admin", 1, "admin888");

    public string Get(string url) => Send(new HttpRequestMessage(HttpMethod.Get, url));

    public string Post(string url, IEnumerable<KeyValuePair<string, string>> form) =>
        Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) });

    string Send(HttpRequestMessage message)
    {
        var response = http.Send(message);
        // After redirects are followed, RequestUri is the page actually shown, so relative form
        // actions resolve against it.
        Url = response.RequestMessage.RequestUri;
        return Html = response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>Posts the form back: its fields, with the changes (null removes one) and the clicked button.</summary>
    public string Submit(string button, params (string Name, string Value)[] changes)
    {
        var fields = Fields();
        foreach (var (name, value) in changes)
        {
            // Removing every field of that name first makes a change replace all its values, for
            // example both checked boxes of one name. A null value only removes them.
            fields.RemoveAll(f => f.Key == name);
            if (value != null) fields.Add(new(name, value));
        }
        // Fields leaves out all submit buttons, so only the clicked one is added, with a
        // placeholder value.
        if (button != null) fields.Add(new(button, "x"));
        // Uses the first form on the page. An action of "list.aspx" on ".../admin/x.aspx" posts to
        // ".../admin/list.aspx".
        string action = Attr(Regex.Match(Html, "<form[^>]*>").Value, "action");
        return Post(new Uri(Url, action).ToString(), fields);
    }

    /// <summary>What a __doPostBack link does.</summary>
    public string PostBack(string target, string argument) => Submit(null, ("__EVENTTARGET", target), ("__EVENTARGUMENT", argument));

    /// <summary>Clicks a DataGrid column header's sort link.</summary>
    public string SortBy(string header) =>
        PostBack(Regex.Match(Html, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">" + header + "<").Groups[1].Value, "");

    /// <summary>Whether the page shows each text, first shown in this order.</summary>
    public bool Shows(params string[] texts)
    {
        var at = texts.Select(t => Html.IndexOf(t)).ToList();
        // The first indexes must already be ascending: found at [5, 2] fails, and a repeated text
        // gives equal indexes, which pass.
        return at.All(i => i >= 0) && at.SequenceEqual(at.Order());
    }

    /// <summary>The page's own images (src or background), each with whether it loads as an image.</summary>
    public Dictionary<string, bool> Images() =>
        Regex.Matches(Html, "(?:src|background)=\"(?!https?:)([^\"]+\\.(?:gif|jpg))\"", RegexOptions.IgnoreCase).Select(m => m.Groups[1].Value).Distinct()
            .ToDictionary(u => u, u => http.Send(new HttpRequestMessage(HttpMethod.Get, new Uri(Url, u))).Content.Headers.ContentType?.MediaType?.StartsWith("image/") == true);

    public List<KeyValuePair<string, string>> Fields()
    {
        var fields = new List<KeyValuePair<string, string>>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            string type = Attr(m.Value, "type") ?? "text", name = Attr(m.Value, "name");
            // A checkbox counts only if "checked" appears anywhere in its tag. A missing type is
            // treated as text.
            if (name == null || type == "submit" || type == "button" || (type == "checkbox" && !m.Value.Contains("checked"))) continue;
            fields.Add(new(name, Attr(m.Value, "value") ?? ""));
        }
        // Drops one newline right after the opening tag, as browsers do.
        foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>\\r?\\n?(.*?)</textarea>", RegexOptions.Singleline))
            fields.Add(new(m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value)));
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(m.Groups[2].Value, "<option[^>]*>");
            // With no option marked selected, the first option is sent. An option without a value
            // attribute gives a null value.
            var chosen = options.FirstOrDefault(o => o.Value.Contains("selected")) ?? options.FirstOrDefault();
            if (chosen != null) fields.Add(new(m.Groups[1].Value, Attr(chosen.Value, "value")));
        }
        return fields;
    }

    /// <summary>
    /// The last field of that name wins; with none, the result is null.
    /// </summary>
    public string Value(string name) => Fields().LastOrDefault(f => f.Key == name).Value;

    static string Attr(string tag, string name)
    {
        // Only double-quoted attributes preceded by whitespace are found; otherwise the result is
        // null.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}

/*
 * Plays the WeChat server against weixin.aspx. Url signs each request, Send wraps a follower's
 * message in WeChat's XML and posts it, and Text is Send for plain text. Token logs in as the
 * site's manager and reads the token from config.aspx, optionally saving an AppId first, so each
 * test signs with the current token. Answers are checked in the returned XML and in
 * wap_weixin_ReceiveMsg and [user]. Site 6 keeps no account settings, while site 5 gets an AppId.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;

/// <summary>What WeChat posts to weixin.aspx for the followers (site 5 with an AppId, site 6 with nothing set).</summary>
[Collection("site")]
public class WeixinTests
{
    readonly SiteFixture site;
    public WeixinTests(SiteFixture site) { this.site = site; }

    /// <summary>The site's token, from config.aspx; with an AppId the account's AppId and AppSecret are saved.</summary>
    public static string Token(int siteid, bool appId = false)
    {
        var b = Browser.Login("manager" + siteid, siteid);
        b.Get("/weixin/config.aspx");
        // The account is saved on the page already loaded, before the token is read from it.
        if (appId) SaveAccount(b, siteid, "wx_test_secret");
        return b.Value("token");
    }

    /// <summary>Saves the account's AppId with this AppSecret on the config page the browser shows.</summary>
    public static void SaveAccount(Browser b, int siteid, string secret) =>
        b.Submit("bt_ok", ("publicName", "号" + siteid), ("publicID", "gh_" + siteid), ("weiXinName", "wx" + siteid), ("AppId", "wx_test_appid"), ("AppSecret", secret));

    /// <summary>
    /// The signature is the lowercase hex SHA-1 of token, timestamp and nonce sorted ordinally and
    /// joined. For example, with token "abc" and a nonce starting "0f", the order is nonce,
    /// "1700000000", "abc", because '0' &lt; '1' &lt; 'a'. extra is appended after signing, so
    /// echostr is not part of the signature.
    /// </summary>
    public static string Url(int siteid, string token, string extra = "")
    {
        string timestamp = "1700000000", nonce = Guid.NewGuid().ToString("N");
        string sorted = string.Concat(new[] { token, timestamp, nonce }.OrderBy(s => s, StringComparer.Ordinal));
        string signature = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(sorted))).ToLower();
        return "/weixin/weixin.aspx?siteid=" + siteid + "&signature=" + signature + "&timestamp=" + timestamp + "&nonce=" + nonce + extra;
    }

    /// <summary>A follower's message as WeChat posts it; the answer's body.</summary>
    public static string Send(int siteid, string token, string from, string type, string fields = "")
    {
        // ToUserName gh_ plus the site id matches the publicID that SaveAccount stores. type and
        // fields go in unescaped, so fields must already be valid XML.
        string xml = "<xml><ToUserName>gh_" + siteid + "</ToUserName><FromUserName>" + from + "</FromUserName><CreateTime>1700000000</CreateTime><MsgType>" + type + "</MsgType>" + fields + "</xml>";
        // Each call builds its own HttpClient against the absolute address and blocks on Result.
        var response = new HttpClient().PostAsync("http://127.0.0.1:8080" + Url(siteid, token), new StringContent(xml, Encoding.UTF8, "text/xml")).Result;
        return response.Content.ReadAsStringAsync().Result;
    }

    public static string Text(int siteid, string token, string from, string content) => Send(siteid, token, from, "text", "<Content>" + content + "</Content>");

    [Fact]
    public void Server_check_answers_echostr_only_when_signed()
    {
        string token = Token(6);
        var http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080") };
        // The right token echoes echostr back. A wrong token answers "failed" to both GET and
        // POST, and the refused POST stores nothing under weixinID 6oSigned, the site id followed
        // by the follower id.
        Assert.Equal("hello123", http.GetStringAsync(Url(6, token, "&echostr=hello123")).Result);
        Assert.Equal("failed", http.GetStringAsync(Url(6, "wrong", "&echostr=hello123")).Result);
        Assert.Equal("failed", Send(6, "wrong", "oSigned", "text", "<Content>hi</Content>"));
        Assert.Equal(0L, site.Sql("select count(*) from wap_weixin_ReceiveMsg where weixinID='6oSigned'"));
    }

    [Fact]
    public void Follow_answers_the_follow_reply_and_registers_the_follower_once()
    {
        string token6 = Token(6);
        // Without a follow reply, site 6 answers a placeholder. Subscribing twice still leaves one
        // user. The nickname ends with the follower id's last three characters, here mer from
        // oNewcomer.
        Assert.Contains("请系统管理员在WEB管理后台设置消息内容", Send(6, token6, "oNewcomer", "event", "<Event>subscribe</Event>"));
        Send(6, token6, "oNewcomer", "event", "<Event>subscribe</Event>");
        Assert.Equal(1L, site.Sql("select count(*) from [user] where siteid=6 and username='6oNewcomer' and nickname='微信会员mer' and managerlvl='02'"));

        string token5 = Token(5, appId: true);
        // defaultType "1" makes this the follow reply, and [wxid] becomes oAlice. With the AppId
        // saved, the registered user also carries the nickname Alice and a city.
        ReplyTests.AddText(Browser.Login("manager5", 5), "欢迎 [wxid]", "欢迎", "1");
        Assert.Contains("<Content>欢迎 oAlice</Content>", Send(5, token5, "oAlice", "event", "<Event>subscribe</Event>"));
        Assert.Equal(1L, site.Sql("select count(*) from [user] where siteid=5 and username='5oAlice' and nickname='Alice' and city='浙江杭州'"));
    }

    [Fact]
    public void Messages_are_stored_and_answered_by_keyword_else_the_no_match_reply()
    {
        string token6 = Token(6);
        // With nothing matching and no no-match reply, site 6 answers an empty body.
        Assert.Equal("", Text(6, token6, "oQuiet", "nothing matches"));

        string token5 = Token(5, appId: true);
        var b = Browser.Login("manager5", 5);
        // This reply has no keyword and is reached only through its id as a menu CLICK EventKey.
        // The unknown key 999999 falls back to the no-match reply.
        long menuReply = ReplyTests.AddText(b, "菜单的回复", "");
        ReplyTests.AddText(b, "天气晴", "天气,weather");
        ReplyTests.AddText(b, "收到图片", "图片");
        ReplyTests.AddText(b, "没有找到", "", "2");
        Assert.Contains("<Content>天气晴</Content>", Text(5, token5, "oAlice", "天气"));
        Assert.Contains("<Content>没有找到</Content>", Text(5, token5, "oAlice", "其他"));
        Assert.Contains("<Content>收到图片</Content>", Send(5, token5, "oAlice", "image", "<PicUrl>http://p.test/a.jpg</PicUrl><MediaId>m1</MediaId>"));
        // The voice recognition text 你好 has no reply, so the no-match reply answers.
        Assert.Contains("<Content>没有找到</Content>", Send(5, token5, "oAlice", "voice", "<MediaId>v1</MediaId><Recognition>你好</Recognition>"));
        Assert.Contains("<Content>菜单的回复</Content>", Send(5, token5, "oAlice", "event", "<Event>CLICK</Event><EventKey>" + menuReply + "</EventKey>"));
        Assert.Contains("<Content>没有找到</Content>", Send(5, token5, "oAlice", "event", "<Event>CLICK</Event><EventKey>999999</EventKey>"));
        // A link message gets an empty answer but is still stored with its url.
        Assert.Equal("", Send(5, token5, "oAlice", "link", "<Url>http://l.test/</Url>"));
        // Stored types: text is 0, image is 1 with the picture url, and voice is 2 with the
        // recognition text and media id joined as "你好,v1".
        Assert.Equal(1L, site.Sql("select count(*) from wap_weixin_ReceiveMsg where siteid=5 and weixinID='5oAlice' and msgType=0 and content='天气'"));
        Assert.Equal(1L, site.Sql("select count(*) from wap_weixin_ReceiveMsg where siteid=5 and msgType=1 and content like '%http://p.test/a.jpg%'"));
        Assert.Equal(1L, site.Sql("select count(*) from wap_weixin_ReceiveMsg where siteid=5 and msgType=2 and content like '%你好,v1%'"));
        Assert.Equal(1L, site.Sql("select count(*) from wap_weixin_ReceiveMsg where siteid=5 and content='http://l.test/'"));
    }

    [Fact]
    public void Account_and_password_commands_log_the_member_in()
    {
        string token = Token(6);
        // A bare password command is refused as badly formatted. The account command registers the
        // follower and reports the userid with the default password mber, the last four characters
        // of oMember.
        Assert.Contains("重置密码格式错误", Text(6, token, "oMember", "密码"));
        string account = Text(6, token, "oMember", "帐号");
        string userid = site.Sql("select userid from [user] where username='6oMember'").ToString();
        Assert.Contains("您的会员ID：" + userid + "，首次默认密码为：mber", account);
        Assert.Contains("重置密码成功", Text(6, token, "oMember", "密码+secret9"));
        // The password set by the reset command works for a web login with the userid.
        var b = Browser.Login(userid, 6, "secret9");
        Assert.Contains("登录成功", b.Html);
    }

    [Fact]
    public void Location_without_map_settings_links_the_followers_own_place()
    {
        string answer = Send(6, Token(6), "oWalker", "location", "<Location_X>23.1</Location_X><Location_Y>113.2</Location_Y>");
        Assert.Contains("系统管理员还没配置此功能", answer);
        // Without map settings the answer still links the sent coordinates as location=23.1,113.2.
        Assert.Contains("location=23.1,113.2", answer);
    }

    [Fact]
    public void Closed_registration_answers_the_links_and_registers_nobody()
    {
        // The site's Web.config is rewritten with KL_Weixin_Reg_Open set to 1, the value under
        // which registration is reported closed.
        string config = Path.Combine(SiteFixture.Root, "src/BralaRia/WebSite/Web.config"), text = File.ReadAllText(config);
        string token = Token(6);
        try
        {
            File.WriteAllText(config, text.Replace("key=\"KL_Weixin_Reg_Open\" value=\"0\"", "key=\"KL_Weixin_Reg_Open\" value=\"1\""));
            string answer = "";
            // Polls up to 60 times, 500 ms apart, until the running site answers with the closed
            // message. Thread.Sleep sits in the increment, so it runs only after a failed try.
            for (int i = 0; i < 60 && !answer.Contains("管理员已关闭自动注册功能"); i++, Thread.Sleep(500))
                answer = Text(6, token, "oClosed", "帐号");
            Assert.Contains("wapreg.aspx?siteid=6", answer);
            Assert.Contains("管理员已关闭自动注册功能", Text(6, token, "oClosed", "密码+1234"));
            Send(6, token, "oClosed", "event", "<Event>subscribe</Event>");
            Assert.Equal(0L, site.Sql("select count(*) from [user] where username='6oClosed'"));
        }
        finally
        {
            // Restores the file, then waits until an account command no longer reports
            // registration closed, so later tests see it open again.
            File.WriteAllText(config, text);
            for (int i = 0; i < 60 && Text(6, token, "oOpen", "帐号").Contains("管理员已关闭"); i++) Thread.Sleep(500);
        }
    }
}

using Xunit;

/// <summary>Menu, map, member card, QR code and the remaining pages (site 8 with an AppId, site 9 without).</summary>
[Collection("site")]
public class PageTests
{
    readonly SiteFixture site;
    public PageTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// Reloads the form, fills the named fields and posts it with bt_ok, returning the page's HTML.
    /// Fields that are not named keep what Fields read from the page.
    /// </summary>
    static string Menu(Browser b, params (string, string)[] values)
    {
        b.Get("/weixin/addModMenu.aspx");
        var fields = b.Fields();
        foreach (var (name, value) in values)
        {
            // the next row of that name not yet filled, as a person types row after row
            int i = fields.FindIndex(f => f.Key == name && !f.Value.EndsWith('\u0001'));
            fields[i] = new(name, value + "\u0001");
        }
        fields = fields.Select(f => new KeyValuePair<string, string>(f.Key, f.Value.TrimEnd('\u0001'))).ToList();
        fields.Add(new("bt_ok", "x"));
        return b.Post("/weixin/addModMenu.aspx", fields);
    }

    [Fact]
    public void Menu_is_saved_reloaded_and_sent_to_WeChat()
    {
        WeixinTests.Token(8, appId: true);
        var b = Browser.Login("manager8", 8);
        b.Get("/weixin/addModMenu.aspx");
        var ended = new Browser { Html = b.Html, Url = b.Url }; // the same form, posted after the session has ended
        ended.Submit("bt_ok", ("name_1", "过期"));
        Assert.Contains("/waplogin.aspx", ended.Url.ToString());
        Assert.Equal(0L, site.Sql("select count(*) from wap_weixin_Menu where name='过期'"));
        Assert.Contains("第一个按钮名称必须需要录入！", Menu(b, ("name_1", "")));
        Assert.Contains("错误代码：40017", Menu(b, ("name_1", "空的")));
        // The first button has no value and two sub-buttons, one with a url and one with a key, so
        // it becomes a group. 帮助 is a single button with key 34.
        Menu(b, ("name_1", "关于"), ("typevalue_1", ""), ("name1", "官网"), ("typevalue1", "http://site.test/"), ("name1", "联系"), ("typevalue1", "12"),
            ("name_2", "帮助"), ("typevalue_2", "34"));
        Assert.Contains("保存数据成功！  更新微信服务器：0 ok", b.Html);
        b.Get("/weixin/addModMenu.aspx");
        // Reloaded, the group shows its two sub-buttons followed by three empty rows, five in all.
        Assert.Equal(new[] { "官网", "联系", "", "", "" }, b.Fields().Where(f => f.Key == "name1").Select(f => f.Value));
        Assert.Equal("34", b.Value("typevalue_2"));

        var nine = Browser.Login("manager9", 9);
        Assert.Contains("还没有配置AppId和AppSecret", Menu(nine, ("name_1", "九")));
        // Without an AppId the page warns, but the menu row is still saved.
        Assert.Equal(1L, site.Sql("select count(*) from wap_weixin_Menu where siteid=9 and buttonID=1 and name='九'"));
    }

    [Fact]
    public void Map_settings_are_required_saved_and_used_for_a_followers_location()
    {
        var b = Browser.Login("manager8", 8);
        b.Get("/weixin/MapConfig.aspx");
        b.Submit("bt_ok", ("lng", "113.3"), ("title", "总店"), ("content", "中山路1号"));
        Assert.Contains("纬度不能为空！", b.Html);
        b.Submit("bt_ok", ("lat", "23.1"), ("query", "银行"), ("radius", "3"));
        Assert.Contains("保存成功！", b.Html);
        b.Get("/weixin/MapConfig.aspx");
        Assert.Equal("中山路1号", b.Value("content"));

        string answer = WeixinTests.Send(8, WeixinTests.Token(8), "oWalker", "location", "<Location_X>22.5</Location_X><Location_Y>114.1</Location_Y>");
        // The reply is XML, hence &amp;. The marker uses the saved 23.1,113.3, and the search uses
        // the follower's Location_X,Location_Y with a radius of 3 sent as 3000.
        Assert.Contains("marker?location=23.1,113.3&amp;title=总店&amp;content=中山路1号", answer);
        Assert.Contains("query=银行&amp;location=22.5,114.1&amp;radius=3000", answer);
    }

    [Fact]
    public void Member_card_shows_the_members_padded_id()
    {
        var b = Browser.Login("manager8", 8);
        b.Get("/weixin/VIPconfig.aspx");
        Assert.Contains("/weixin/VIPshow.aspx?siteid=8&wxid=[wxid]", b.Value("TextBox1"));
        WeixinTests.Text(8, WeixinTests.Token(8), "oCard", "你好");
        var visitor = new Browser();
        visitor.Get("/weixin/VIPshow.aspx?siteid=8&wxid=oCard");
        Assert.True(visitor.Images()["images/test_02.jpg"]);

        b.Submit("bt_ok", ("cardNum", "123"), ("cardInfo", "说明"));
        Assert.Contains("请输入数字,同时大于4位！", b.Html);
        b.Submit("bt_ok", ("cardNum", "123456"), ("cardInfo", "第一行\r\n第二行"), ("cardImg", "http://p.test/card.jpg"));
        Assert.Contains("保存成功！", b.Html);

        var userid = site.Sql("select userid from [user] where username='8oCard'");
        visitor.Get("/weixin/VIPshow.aspx?siteid=8&wxid=oCard");
        // The userid of 8oCard (siteid followed by openid) is zero-padded to six digits, so a
        // userid of 42 would show as >000042<.
        Assert.Contains(">" + userid.ToString().PadLeft(6, '0') + "<", visitor.Html);
        Assert.Contains("第一行<br/>第二行", visitor.Html);
        Assert.Contains("http://p.test/card.jpg", visitor.Html);
        visitor.Get("/weixin/VIPshow.aspx?siteid=8");
        Assert.Contains("请先关注本网站微信后", visitor.Html);
    }

    [Fact]
    public void QR_code_needs_the_AppId_and_the_other_pages_open()
    {
        WeixinTests.Token(8, appId: true);
        var b = Browser.Login("manager8", 8);
        b.Get("/weixin/myQR.aspx");
        Assert.Contains("https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=gQ", b.Html);
        var nine = Browser.Login("manager9", 9);
        nine.Get("/weixin/myQR.aspx");
        Assert.Contains("class=\"ERR\"", nine.Html);
        var admin = Browser.Admin();
        admin.Get("/weixin/config.aspx");
        WeixinTests.SaveAccount(admin, 1, "wrong");
        admin.Get("/weixin/myQR.aspx");
        Assert.Contains("class=\"WEIXIN\"", admin.Html);

        // ViewIndex shows the ii index and the name from the query string, here as 2：帮助.
        b.Get("/weixin/ViewIndex.aspx?ii=2&name=%E5%B8%AE%E5%8A%A9&typevalue=34");
        Assert.Contains("2：帮助", b.Html);
        foreach (var page in new[] { "app", "orderConfig", "help", "lbs", "mapShow", "viewdown" })
        {
            b.Get("/weixin/" + page + ".aspx");
            Assert.Contains("<title>", b.Html);
            Assert.DoesNotContain("Exception", b.Html);
        }
    }
}

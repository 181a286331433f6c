/*
 * Drives the site's reply pages as logged-in managers and checks each result twice: in the
 * returned HTML, and directly in wap_weixin_MsgList through the fixture's Sql. AddText posts the
 * text-reply form and then reads the new row's id back from the list page. The other tests,
 * including those in WeixinTests, build their replies on it. Each test logs in to its own site
 * number, so rows from different tests stay apart. The checks cover editing, per-site access, the
 * commands on checked rows, search, paging, sorting and the all-sites list.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The replies: addModTXT, addModPIC with ViewPIC, msglist and msglist00 (site 3 and 4).</summary>
[Collection("site")]
public class ReplyTests
{
    readonly SiteFixture site;
    public ReplyTests(SiteFixture site) { this.site = site; }

    // a text reply with a link, which the lists show in a textarea and so post back
    const string Link = " <a href=\"http://x.test/\">看看</a>";

    /// <summary>
    /// defaultType is posted as DropDownList2. The tests use "1" for the reply sent when a follower
    /// subscribes and "2" for the reply sent when no keyword matches, the same values the check and
    /// check2 commands store.
    /// </summary>
    public static long AddText(Browser b, string text, string keyword, string defaultType = "0")
    {
        b.Get("/weixin/addModTXT.aspx");
        b.Submit("bt_ok", ("title", text), ("keyword", keyword), ("DropDownList2", defaultType));
        Assert.Contains("添加成功！", b.Html);
        // The id is not taken from the form's answer but looked up in the list by the reply text.
        return Id(b, text);
    }

    static long Id(Browser b, string text)
    {
        b.Get("/weixin/msglist.aspx");
        // The regex takes the digits of a value="…" /> input and then runs on to the text. The
        // tempered group refuses to cross any hidHangBiaoShis, so the id cannot come from a row
        // before the one holding the text. Singleline lets the match span lines, and Regex.Escape
        // keeps the link's quotes and dots literal. If several rows hold the text, the first one
        // listed wins.
        var m = Regex.Match(b.Html, "value=\"(\\d+)\" />(?:(?!hidHangBiaoShis).)*" + Regex.Escape(text), RegexOptions.Singleline);
        Assert.True(m.Success, text + " is not listed");
        return long.Parse(m.Groups[1].Value);
    }

    [Fact]
    public void Text_reply_is_added_listed_edited_and_kept_to_its_site()
    {
        var b = Browser.Login("manager3", 3);
        // The keyword "你好，hi" uses a full-width comma, yet it is stored as ",你好,hi,": split into
        // its words and wrapped in plain commas.
        long id = AddText(b, "你好" + Link, "你好，hi");
        Assert.Equal(",你好,hi,", site.Sql("select keyWord from wap_weixin_MsgList where id=" + id));

        // With an id the form loads that row for editing. The blank-title submit on the following
        // lines reuses the loaded form, so it targets the same row.
        b.Get("/weixin/addModTXT.aspx?id=" + id);
        b.Submit("bt_ok", ("title", "你好呀"));
        Assert.Contains("修改成功！", b.Html);
        Assert.Equal("你好呀", site.Sql("select title from wap_weixin_MsgList where id=" + id));

        // A title of one space counts as empty and is refused with the enter-content message.
        b.Submit("bt_ok", ("title", " "));
        Assert.Contains("请输入消息内容！", b.Html);

        // A site 4 manager gets the no-rights message, never sees the site 3 text, and cannot
        // overwrite it; the SQL check confirms the title is unchanged.
        var other = Browser.Login("manager4", 4);
        other.Get("/weixin/addModTXT.aspx?id=" + id);
        Assert.Contains("无权管理！", other.Html);
        Assert.DoesNotContain("你好呀", other.Html);
        other.Submit("bt_ok", ("title", "改了"));
        Assert.Contains("无权管理！", other.Html);
        Assert.Equal("你好呀", site.Sql("select title from wap_weixin_MsgList where id=" + id));
    }

    [Fact]
    public void News_reply_shows_its_articles_in_the_list_and_the_preview()
    {
        var b = Browser.Login("manager3", 3);
        b.Get("/weixin/addModPIC.aspx");
        // All fields of the loaded form are kept except the four article columns. Ten article rows
        // then follow in order, two filled and eight empty, so those four names repeat once per
        // row.
        var fields = b.Fields().Where(f => !new[] { "title", "description", "picurl", "url" }.Contains(f.Key)).ToList();
        var rows = new[] { ("第一篇", "一"), ("第二篇", "二") }.Concat(Enumerable.Repeat(("", ""), 8)).ToList();
        foreach (var (title, text) in rows)
            fields.AddRange(new KeyValuePair<string, string>[] { new("title", title), new("description", text), new("picurl", title == "" ? "" : "http://p.test/" + text + ".jpg"), new("url", title == "" ? "" : "http://site.test/" + text + "?wx=[wxid]") });
        fields.Add(new("keyword", "新闻"));
        fields.Add(new("bt_ok", "保存"));
        b.Post("/weixin/addModPIC.aspx", fields);
        Assert.Contains("添加成功！", b.Html);
        // A fresh Browser has no session, so the same post ends on the login page. The count of
        // siteid=0 rows shows nothing was stored without a site.
        var ended = new Browser(); // the same form, posted after the session has ended
        ended.Post("/weixin/addModPIC.aspx", fields);
        Assert.Contains("/waplogin.aspx", ended.Url.ToString());
        Assert.Equal(0L, site.Sql("select count(*) from wap_weixin_MsgList where siteid=0"));
        b.Get("/weixin/msglist.aspx");
        Assert.Contains("第二篇", b.Html);
        Assert.Contains("http://p.test/一.jpg", b.Html);

        // ViewPIC with goview=yes previews the posted rows; bt_ok is left out. Images() must
        // report four entries, none of them false.
        b.Post("/weixin/ViewPIC.aspx?goview=yes", fields.Where(f => f.Key != "bt_ok"));
        Assert.Contains("第二篇", b.Html);
        Assert.Contains("http://p.test/一.jpg", b.Html);
        var images = b.Images();
        Assert.Equal(4, images.Count);
        Assert.DoesNotContain(false, images.Values);
        // A single row whose url holds & checks that the preview writes it HTML-encoded as &amp;.
        b.Post("/weixin/ViewPIC.aspx?goview=yes", new KeyValuePair<string, string>[] { new("title", "甲"), new("description", ""), new("picurl", ""), new("url", "http://site.test/?a=1&b=2") });
        Assert.Contains("href=\"http://site.test/?a=1&amp;b=2\"", b.Html);

        string answer = WeixinTests.Text(3, WeixinTests.Token(3), "oNews", "新闻");
        Assert.Contains("<MsgType>news</MsgType>", answer);
        Assert.Contains("<ArticleCount>2</ArticleCount>", answer);
        Assert.Contains("<Title>第二篇</Title>", answer);
        Assert.Contains("<Url>http://site.test/一?wx=oNews</Url>", answer);
    }

    [Fact]
    public void Checked_rows_are_deleted_and_set_as_the_follow_and_no_match_reply()
    {
        var b = Browser.Login("manager3", 3);
        // Three replies are added; only c carries the link.
        long a = AddText(b, "回复甲", "甲"), c = AddText(b, "回复乙" + Link, "乙"), d = AddText(b, "回复丙", "丙");
        // The check command sets defaultType 1. The query shows that c holds it after a was
        // checked first.
        b.Submit(null, ("CommandType", "check"), ("hidHangBiaoShis", a.ToString()));
        b.Submit(null, ("CommandType", "check"), ("hidHangBiaoShis", c.ToString()));
        Assert.Contains("设置默认回复消息成功!", b.Html);
        Assert.Equal(c, site.Sql("select id from wap_weixin_MsgList where siteid=3 and defaultType=1"));
        // check2 stores defaultType 2 on d.
        b.Submit(null, ("CommandType", "check2"), ("hidHangBiaoShis", d.ToString()));
        Assert.Equal(2L, site.Sql("select defaultType from wap_weixin_MsgList where id=" + d));

        // hidHangBiaoShis takes a comma list, so a and d go in one post while c stays listed.
        b.Submit(null, ("CommandType", "del"), ("hidHangBiaoShis", a + "," + d));
        Assert.Contains("删除成功！", b.Html);
        Assert.DoesNotContain("回复丙", b.Html);
        Assert.Contains("回复乙", b.Html);
        Assert.Equal(0L, site.Sql("select count(*) from wap_weixin_MsgList where id in (" + a + "," + d + ")"));
    }

    [Fact]
    public void Search_page_and_sort()
    {
        // The rows are added in the order 一号, 二号, 三号 on site 4.
        var b = Browser.Login("manager4", 4);
        AddText(b, "一号", "k1");
        AddText(b, "二号" + Link, "k2");
        AddText(b, "三号", "k3");
        b.Get("/weixin/msglist.aspx");
        b.Submit("bt_DoSearch", ("keyword", "k2"));
        Assert.Contains("二号", b.Html);
        Assert.DoesNotContain("一号", b.Html);

        b.Get("/weixin/msglist.aspx");
        // With two rows per page, the default order puts the newest row, 三号, on page 1. 一号 then
        // appears only after the pager postback to page 2.
        b.Submit("bt_go", ("tb_pagecount", "2"), ("tb_page", "1"));
        Assert.Contains("三号", b.Html);
        Assert.DoesNotContain("一号", b.Html);
        b.PostBack("AspNetPager1", "2");
        Assert.Contains("一号", b.Html);
        Assert.DoesNotContain("三号", b.Html);
        // The page size is set back to 10 before the sort checks.
        b.Submit("bt_go", ("tb_pagecount", "10"));

        b.Get("/weixin/msglist.aspx");
        Assert.True(b.Shows("三号", "二号"));
        // After two sorts by ID, 一号 shows before 二号; a third sort turns the order back.
        b.SortBy("ID");
        b.SortBy("ID");
        Assert.True(b.Shows("一号", "二号"));
        b.SortBy("ID");
        Assert.True(b.Shows("二号", "一号"));
    }

    [Fact]
    public void Msglist00_lists_every_site_for_level_00_only()
    {
        // Site 9 adds the reply; the admin browser then sees it among all sites.
        long nine = AddText(Browser.Login("manager9", 9), "九号站的回复" + Link, "九");
        var admin = Browser.Admin();
        admin.Get("/weixin/msglist00.aspx");
        Assert.Contains("九号站的回复", admin.Html);
        admin.Submit("bt_DoSearch", ("tositeid", "9"));
        Assert.Contains("九号站的回复", admin.Html);
        // A non-numeric site id gets the enter-a-number message. Site 1 as the filter hides the
        // site 9 row.
        admin.Submit("bt_DoSearch", ("tositeid", "九"));
        Assert.Contains("请在网站ID处输入数值！", admin.Html);
        admin.Submit("bt_DoSearch", ("tositeid", "1"));
        Assert.DoesNotContain("九号站的回复", admin.Html);
        // From this page the check command sets defaultType 1 on another site's row.
        admin.Submit(null, ("CommandType", "check"), ("hidHangBiaoShis", nine.ToString()));
        Assert.Equal(1L, site.Sql("select defaultType from wap_weixin_MsgList where id=" + nine));

        // A site manager opening the same page gets the insufficient-rights message.
        var manager = Browser.Login("manager9", 9);
        manager.Get("/weixin/msglist00.aspx");
        Assert.Contains("权限不足", manager.Html);
    }
}

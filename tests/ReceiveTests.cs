/*
 * Feeds messages into sites 6 and 7 through WeixinTests. It then works the received-message list,
 * the all-sites list and the reply page in a browser, checking both the pages and the
 * wap_weixin_ReceiveMsg rows. Receive returns the id of the message it just caused, and later
 * steps use that id to delete or answer it.
 */
using Xunit;

/// <summary>Received messages and answers: MsgReceivelist, MsgReceivelist00 and Replay (site 7, with site 6 as another site).</summary>
[Collection("site")]
public class ReceiveTests
{
    readonly SiteFixture site;
    public ReceiveTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// The row is found by weixinID, which is the siteid followed by the sender's openid: site 7
    /// and oReader give '7oReader'. max(id) takes the latest row for that sender.
    /// </summary>
    long Receive(int siteid, string token, string from, string content)
    {
        WeixinTests.Text(siteid, token, from, content);
        return (long)site.Sql("select max(id) from wap_weixin_ReceiveMsg where weixinID='" + siteid + from + "'");
    }

    [Fact]
    public void Received_messages_are_listed_searched_paged_sorted_and_deleted()
    {
        string token = WeixinTests.Token(7);
        long text = Receive(7, token, "oReader", "第一条消息");
        WeixinTests.Send(7, token, "oPainter", "image", "<PicUrl>http://p.test/pic.jpg</PicUrl><MediaId>m</MediaId>");
        var b = Browser.Login("manager7", 7);
        b.Get("/weixin/MsgReceivelist.aspx");
        // The pattern forbids </tr> between the parts, so sender, content and type label must sit
        // in the same table row.
        Assert.Matches("7oReader(?:(?!</tr>).)*第一条消息(?:(?!</tr>).)*文本", b.Html);
        Assert.Matches("7oPainter(?:(?!</tr>).)*http://p.test/pic.jpg(?:(?!</tr>).)*图片", b.Html);

        b.Submit("bt_DoSearch", ("DropDownList1", "1"));
        Assert.DoesNotContain("7oReader", b.Html);
        Assert.Contains("7oPainter", b.Html);
        b.Submit("bt_DoSearch", ("DropDownList1", ""), ("toweixinID", "7oReader"));
        Assert.Contains("7oReader", b.Html);
        Assert.DoesNotContain("7oPainter", b.Html);

        b.Get("/weixin/MsgReceivelist.aspx");
        // With one row per page, the first page shows only the later image message and page two
        // shows the text one.
        b.Submit("bt_go", ("tb_pagecount", "1"), ("tb_page", "1"));
        Assert.Contains("7oPainter", b.Html);
        b.PostBack("AspNetPager1", "2");
        Assert.Contains("7oReader", b.Html);
        Assert.DoesNotContain("7oPainter", b.Html);
        b.Submit("bt_go", ("tb_pagecount", "10"));

        b.Get("/weixin/MsgReceivelist.aspx");
        b.SortBy("ID");
        b.SortBy("ID");
        Assert.True(b.Shows("7oReader", "7oPainter"));

        // The delete is posted without a button, as CommandType del with the row id in
        // hidHangBiaoShis.
        b.Submit(null, ("CommandType", "del"), ("hidHangBiaoShis", text.ToString()));
        Assert.Contains("删除成功！", b.Html);
        Assert.DoesNotContain("7oReader", b.Html);
    }

    [Fact]
    public void MsgReceivelist00_shows_every_site_for_level_00()
    {
        Receive(7, WeixinTests.Token(7), "oSeven", "七号站");
        long six = Receive(6, WeixinTests.Token(6), "oSix", "六号站");
        var admin = Browser.Admin();
        admin.Get("/weixin/MsgReceivelist00.aspx");
        Assert.Contains("七号站", admin.Html);
        Assert.Contains("六号站", admin.Html);
        admin.Submit("bt_DoSearch", ("tositeid", "6"));
        Assert.DoesNotContain("七号站", admin.Html);
        Assert.Contains("六号站", admin.Html);
        admin.Submit(null, ("CommandType", "del"), ("hidHangBiaoShis", six.ToString()));
        Assert.Equal(0L, site.Sql("select count(*) from wap_weixin_ReceiveMsg where id=" + six));
    }

    [Fact]
    public void Answer_is_sent_to_the_follower_and_kept_below_the_earlier_ones()
    {
        long id = Receive(7, WeixinTests.Token(7, appId: true), "o7asker", "请问");
        var b = Browser.Login("manager7", 7);
        b.Get("/weixin/Replay.aspx?id=" + id);
        Assert.Contains("请问", b.Html);
        // A title made only of a space counts as empty.
        b.Submit("bt_ok", ("title", " "));
        Assert.Contains("请输入消息内容！", b.Html);
        b.Submit("bt_ok", ("title", "答复一"));
        Assert.Contains("向ID:o7asker发送微信服务器：0 ok", b.Html);
        b.Submit("bt_ok", ("title", "答复二"));
        // A second answer is appended below the first, with a separator line and one more line of
        // text between them, rather than replacing it.
        Assert.Matches("答复一<br/>----------<br/>[^<]+<br/>答复二$", (string)site.Sql("select Replay from wap_weixin_ReceiveMsg where id=" + id));

        b.Get("/weixin/Replay.aspx?id=" + Receive(7, WeixinTests.Token(7), "oStranger", "不是关注者"));
        b.Submit("bt_ok", ("title", "答复"));
        Assert.Contains("错误代码：40003", b.Html);

        long other = Receive(6, WeixinTests.Token(6), "oOther", "别的站");
        b.Get("/weixin/Replay.aspx?id=" + other);
        Assert.Contains("无权管理！", b.Html);
        var six = Browser.Login("manager6", 6);
        six.Get("/weixin/Replay.aspx?id=" + other);
        six.Submit("bt_ok", ("title", "没有AppId"));
        Assert.Contains("还没有配置AppId和AppSecret", six.Html);
        // Without an AppId the page warns, yet the answer is still stored on the message.
        Assert.EndsWith("没有AppId", (string)site.Sql("select Replay from wap_weixin_ReceiveMsg where id=" + other));
    }
}

/*
 * Checks login and site configuration through the browser and the fixture. A wrong password stays
 * on the login form, and a protected page sends the user there with a backurl, then returns after
 * login. config.aspx creates the site's row with a generated token and saves and reloads the
 * account fields.
 */
using Xunit;

[Collection("site")]
public class SiteTests
{
    readonly SiteFixture site;
    public SiteTests(SiteFixture site) { this.site = site; }

    [Fact]
    public void Login_right_holds_the_user_and_wrong_stays_on_the_form()
    {
        var b = new Browser();
        b.Get("/waplogin.aspx?siteid=1&logname=admin&logpass=wrong");
        Assert.Contains("密码错误", b.Html);
        b.Get("/weixin/ContentTree.aspx");
        Assert.Contains("/waplogin.aspx", b.Url.ToString());
        Assert.Contains("backurl", b.Html);
        // Logging in from the redirected form, here with logname 1, lands back on
        // ContentTree.aspx.
        b.Submit(null, ("siteid", "1"), ("logname", "1"), ("logpass", "admin888"));
        Assert.EndsWith("/weixin/ContentTree.aspx", b.Url.ToString());
        Assert.Contains("msglist.aspx", b.Html);

        // A backurl on another host is not followed; the browser stays on the local waplogin.aspx
        // after success.
        b.Get("/waplogin.aspx?siteid=1&logname=admin&logpass=admin888&backurl=http://elsewhere.test/");
        Assert.Contains("登录成功", b.Html);
        Assert.StartsWith("http://127.0.0.1:8080/waplogin.aspx", b.Url.ToString());
    }

    [Fact]
    public void Config_creates_the_site_row_then_saves_and_reloads()
    {
        var b = Browser.Login("manager2", 2);
        b.Get("/weixin/config.aspx");
        Assert.EndsWith("/weixin/weixin.aspx?siteid=2", b.Value("myurl"));
        // The token is 32 uppercase hex characters and matches wap_weixin_Config for site 2, so
        // the first visit wrote the row.
        Assert.Matches("^[0-9A-F]{32}$", b.Value("token"));
        Assert.Equal(b.Value("token"), site.Sql("select token from wap_weixin_Config where siteid=2"));

        // A one-space name counts as empty and is refused.
        b.Submit("bt_ok", ("publicName", " "));
        Assert.Contains("请输入公众号名称！", b.Html);

        b.Submit("bt_ok", ("publicName", "测试号"), ("publicID", "gh_2"), ("weiXinName", "wx2"), ("publicType", "订阅号"), ("AppId", "app2"));
        Assert.Contains("保存成功！", b.Html);
        b.Get("/weixin/config.aspx");
        Assert.Equal("测试号", b.Value("publicName"));
        Assert.Equal("订阅号", b.Value("publicType"));
        Assert.Equal("app2", b.Value("AppId"));
    }
}

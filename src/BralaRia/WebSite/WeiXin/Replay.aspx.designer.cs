namespace BralaRia.WebSite.WeiXin
{
    public partial class Replay
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox title;
        protected global::System.Web.UI.WebControls.Button bt_ok;
    }
}

namespace BralaRia.WebSite.WeiXin
{
    public partial class MapConfig
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox lat;
        protected global::System.Web.UI.WebControls.TextBox lng;
        protected global::System.Web.UI.WebControls.TextBox title;
        protected global::System.Web.UI.WebControls.TextBox content;
        protected global::System.Web.UI.WebControls.TextBox query;
        protected global::System.Web.UI.WebControls.TextBox radius;
        protected global::System.Web.UI.WebControls.Button bt_ok;
    }
}

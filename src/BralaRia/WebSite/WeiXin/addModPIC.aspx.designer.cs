namespace BralaRia.WebSite.WeiXin
{
    public partial class addModPIC
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox keyword;
        protected global::System.Web.UI.WebControls.Button bt_ok;
    }
}

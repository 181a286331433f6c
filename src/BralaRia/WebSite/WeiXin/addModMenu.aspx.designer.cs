namespace BralaRia.WebSite.WeiXin
{
    public partial class addModMenu
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button bt_ok;
    }
}

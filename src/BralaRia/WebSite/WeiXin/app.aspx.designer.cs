namespace BralaRia.WebSite.weixin
{
    public partial class app
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox cardNum;
        protected global::System.Web.UI.WebControls.TextBox cardInfo;
        protected global::System.Web.UI.WebControls.Button bt_ok;
    }
}

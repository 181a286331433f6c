namespace BralaRia.WebSite.WeiXin
{
    public partial class VIPconfig
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox cardImg;
        protected global::System.Web.UI.WebControls.TextBox cardNum;
        protected global::System.Web.UI.WebControls.TextBox cardInfo;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.Button bt_ok;
    }
}

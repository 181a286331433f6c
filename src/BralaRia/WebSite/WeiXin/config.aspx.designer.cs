namespace BralaRia.WebSite.WeiXin
{
    public partial class config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox publicName;
        protected global::System.Web.UI.WebControls.TextBox publicID;
        protected global::System.Web.UI.WebControls.TextBox weiXinName;
        protected global::System.Web.UI.WebControls.DropDownList publicType;
        protected global::System.Web.UI.WebControls.TextBox myurl;
        protected global::System.Web.UI.WebControls.TextBox token;
        protected global::System.Web.UI.WebControls.TextBox AppId;
        protected global::System.Web.UI.WebControls.TextBox AppSecret;
        protected global::System.Web.UI.WebControls.Button bt_ok;
    }
}

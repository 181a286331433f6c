namespace BralaRia.WebSite.weixin
{
    public partial class ContentTree
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

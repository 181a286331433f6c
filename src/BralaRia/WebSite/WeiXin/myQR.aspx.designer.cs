namespace BralaRia.WebSite.WeiXin
{
    public partial class myQR
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}

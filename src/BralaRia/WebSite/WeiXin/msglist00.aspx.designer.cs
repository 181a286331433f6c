namespace BralaRia.WebSite.WeiXin
{
    public partial class msglist00
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox tositeid;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList2;
        protected global::System.Web.UI.WebControls.TextBox title;
        protected global::System.Web.UI.WebControls.TextBox keyword;
        protected global::System.Web.UI.WebControls.Button bt_DoSearch;
        protected global::System.Web.UI.WebControls.DataGrid DataGrid1;
        protected global::Wuqi.Webdiyer.AspNetPager AspNetPager1;
        protected global::System.Web.UI.WebControls.TextBox tb_page;
        protected global::System.Web.UI.WebControls.TextBox tb_pagecount;
        protected global::System.Web.UI.WebControls.Button bt_go;
    }
}

/*
 * A plain page with no base page checks; Page_Load does nothing, so the response comes from the
 * markup alone.
 */
using System;
using System.Web;
using System.Data.SqlClient;

using BralaRia.ClassManager;
using BralaRia.ClassManager.DBUtility;
using BralaRia.ClassManager.Tool;
using BralaRia.WebSite.ExUtility;

namespace WeiXinWeb.WeiXin
{
    public class lbs : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}

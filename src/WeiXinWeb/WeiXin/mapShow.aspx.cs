/*
 * Page class with an empty Page_Load. It derives from System.Web.UI.Page directly and makes no
 * IsCheckManagerLvl call.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.Tool;
using BralaRia.WebSite.ExUtility;

namespace WeiXinWeb.WeiXin
{
    public partial class mapShow : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}

/*
 * Serves a page whose code-behind only runs IsCheckManagerLvl with the level list "|00|01|03|" on
 * the first request, not on postbacks. strJavascript is a public string that starts out empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data.SqlClient;
using BralaRia.ClassManager;
using BralaRia.ClassManager.Tool;
using BralaRia.WebSite.ExUtility;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;

namespace BralaRia.WebSite.weixin
{
    public partial class ContentTree : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");


        public string strJavascript = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
           
            if (!this.Page.IsPostBack)
            {
                IsCheckManagerLvl("|00|01|03|", "", "");
            }
        }

    }
}

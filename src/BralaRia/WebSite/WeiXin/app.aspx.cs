/*
 * Serves a page whose code-behind only copies the request's Host header (host name and any port)
 * into the public fromurl field, on every request including postbacks.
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



using Senparc.Weixin.MP;

namespace BralaRia.WebSite.weixin
{
    public partial class app : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");

        public string fromurl = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
               
            }
            fromurl=Request.ServerVariables["HTTP_HOST"];
        }
    }
}

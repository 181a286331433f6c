/*
 * Copies ii, name and typevalue from the request into public fields when the page loads, for the
 * page markup to read.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using BralaRia.WebSite;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager.Tool;
using BralaRia.ClassManager;

namespace WeiXinWeb.WeiXin
{
    public class ViewDown : BasePage
    {

        /// <summary>
        /// ii starts as "0", but Page_Load always overwrites it with the request value.
        /// </summary>
        public string ii = "0", name = "", typevalue = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            ii = GetRequestValue("ii");
            name = Request.QueryString.Get("name");
            typevalue = Request.QueryString.Get("typevalue");

        }

    }
}

/*
 * Reads three request values for the page markup: ii through GetRequestValue, and name and
 * typevalue from the query string only, which leaves those two null when the key is absent.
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
    public class ViewIndex : BralaRia.WebSite.BasePage
    {
        /// <summary>
        /// 其他获取
        /// </summary>
		public string ii = "0";
        public string name = "";
        public string typevalue = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Overwrites the initial "0" on every request.
            ii = GetRequestValue("ii");
            name = Request.QueryString.Get("name");
            typevalue = Request.QueryString.Get("typevalue");
        }
    }
}

/*
 * Serves the order configuration page to managers. On the first request it checks the manager
 * level, and on every request it exposes the site domain and the Page_Load time in milliseconds to
 * the markup. INFO is declared for the markup but is not set here.
 */
using System;

using BralaRia.ClassManager;
using BralaRia.ClassManager.Tool;

namespace BralaRia.WebSite.WeiXin
{
    public class orderConfig : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        private string InstanceName = PubConstant.GetAppString("InstanceName");

        public string domain = "";
        /// <summary>
        /// 加载时间
        /// </summary>
        public string loadpagetime = "";

        public string INFO = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime d1 = System.DateTime.Now;
            if (!Page.IsPostBack)
            {
                // The level check runs only on the first request, not on postbacks.
                IsCheckManagerLvl("|00|01|03|", "", "");              
            }

            domain = Domain;


            DateTime d2 = System.DateTime.Now;
            TimeSpan ts = d2 - d1;
            loadpagetime = ts.TotalMilliseconds.ToString();
        }
    }
}

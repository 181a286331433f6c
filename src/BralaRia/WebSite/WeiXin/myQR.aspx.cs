/*
 * Shows a WeChat QR code for the site's account. Page_Load loads the site's config, exchanges
 * AppId and AppSecret for an access token, requests a QR code ticket and builds the image URL in
 * myurl. The outcome goes into INFO as ERR, OK or WEIXIN for the markup to branch on.
 */
using BralaRia.WebSite.ExUtility;
using System;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager;
using BralaRia.ClassManager.Tool;
using System.IO;
using Senparc.Weixin.MP.AdvancedAPIs;
using System.Web;
using Senparc.Weixin.MP.CommonAPIs;

namespace BralaRia.WebSite.WeiXin
{
    public partial class myQR : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string domain = "";
        public string loadpagetime = "";
        public string INFO = "";
        public string id = "";
        public BralaRia.ClassManager.Model.wap_weixin_Config_Model configVo = null;
        public string myurl = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime d1 = DateTime.Now;
            id = GetRequestValue("id");
            if (!Page.IsPostBack)
            {
                // The manager check runs only on the first request, not on postbacks.
                IsCheckManagerLvl("|00|01|03|", "", "");
            }
            wap_weixin_Config_BLL weixinBLL = new wap_weixin_Config_BLL(InstanceName);
            configVo = weixinBLL.GetModel(this.SiteId);
            // Only AppId is tested for emptiness. An empty AppSecret still reaches the token call,
            // and any resulting exception sets INFO to WEIXIN.
            if (configVo == null || configVo.AppId == "")
            {
                INFO = "ERR";
            }
            else
            {
                try
                {
                    var accessTokenResult = CommonApi.GetToken(configVo.AppId, configVo.AppSecret);
                    var result = QrCode.Create(accessTokenResult.access_token, 0, 123);
                    // The ticket is URL-encoded because it is passed as a query value.
                    myurl = "https://mp.weixin.qq.com/cgi-bin/showqrcode?ticket=" + HttpUtility.UrlEncode(result.ticket);
                    INFO = "OK";
                }
                catch (Exception)
                {
                    INFO = "WEIXIN";
                }
                              
            }
            domain = this.Domain;

            DateTime d2 = DateTime.Now;
            TimeSpan d3 = d2.Subtract(d1);
            loadpagetime = d3.TotalMilliseconds.ToString();
        }
    }
}

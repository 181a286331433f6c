/*
 * Shows a member card for a WeChat visitor. It reads the wxid request value and prefixes it with
 * the site id to look up the user id. It loads the card number setting, text and image from the
 * site's vipcard plug-in configuration. The user id is then left-padded with zeros to the length
 * of the card number setting, and all fields are exposed to the page markup.
 */
using System;
using BralaRia.ClassManager;
using BralaRia.ClassManager.Tool;

namespace BralaRia.WebSite.WeiXin
{
    public class VIPshow : PageWap
    {
        public static string _InstanceName = PubConstant.GetAppString("InstanceName");
        public String getuserid = "";
        public string cardNum = "";
        public string cardInfo = "";
        public string cardImg = "";
        public string weixinID = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            weixinID = GetRequestValue("wxid");
            if (GetRequestValue("wxid").Trim() == "")
            {
                ShowTipInfo("抱歉获取不到会员卡！请先关注本网站微信后，再点击查看。", "");
            }

            // The lookup key is the site id followed by the WeChat id, joined as plain strings.
            weixinID = siteid+weixinID;

            BralaRia.ClassManager.BLL.wap_weixin_PlugConfig_BLL plugConfigBLL = new BralaRia.ClassManager.BLL.wap_weixin_PlugConfig_BLL(_InstanceName);
            BralaRia.ClassManager.Model.wap_weixin_PlugConfig_Model plugConfigModel = plugConfigBLL.GetModel("types='vipcard' and siteid=" + siteid);
            if (plugConfigModel != null)
            {
                // The config value holds three parts separated by '╁': index 0 is the card number
                // setting, 1 the card text and 2 the image address.
                cardNum = WapTool.getArryString(plugConfigModel.config, '╁', 0);
                cardInfo = WapTool.getArryString(plugConfigModel.config, '╁', 1);
                cardImg = WapTool.getArryString(plugConfigModel.config, '╁', 2);
            }

            BralaRia.ClassManager.BLL.user_BLL userBLL = new BralaRia.ClassManager.BLL.user_BLL(_InstanceName);
            getuserid = userBLL.isHasExistUserName(weixinID);
            if (getuserid == "")
            {
                ShowTipInfo("抱歉获取不到会员卡！请发送“注册”进行本站登记。", "");
            }
            if(!WapTool.IsNumeric(cardNum))
                cardNum = "4";

            string zeros = "0000000000";
            // Padding uses the length of the cardNum string, not its numeric value. With cardNum
            // "1000" and user id "27", i is 2, so two characters from the zero string go in front;
            // an i of zero or less leaves the id unchanged.
            int i = cardNum.Length - getuserid.Length;
            if (i > 0)
            {
                getuserid = WapTool.left(zeros, i) + getuserid;
            }
			
			if(cardImg=="")
			{
				cardImg="images/test_02.jpg";
			}
			
            // CRLF line breaks become br tags, so the card text keeps its lines in HTML.
            cardInfo = cardInfo.Replace("\r\n", "<br/>");
        }
    }
}

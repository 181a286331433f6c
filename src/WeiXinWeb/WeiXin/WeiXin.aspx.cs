/*
 * Answers WeChat server callbacks for one site, chosen by the siteid query value, using that
 * site's configured token to verify the request signature. A GET with a valid signature echoes
 * echostr back, which completes the URL verification handshake. A POST with a valid signature
 * passes the request body and caller details to CustomMessageHandler, and its response document is
 * written out.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Senparc.Weixin.MP;
using BralaRia.ClassManager.Tool;

namespace WeiXinWeb.WeiXin
{
    public class WeiXin : System.Web.UI.Page
    {
        /// <summary>
        /// Default token, kept only when no config record exists for the site.
        /// </summary>
        private string Token = "weixin";
        string InstanceName = BralaRia.ClassManager.PubConstant.GetAppString("InstanceName");
        protected void Page_Load(object sender, EventArgs e)
        {
            string siteid = Request["siteid"];
            string signature = Request["signature"];
            string timestamp = Request["timestamp"];
            string nonce = Request["nonce"];
            string echostr = Request["echostr"];

            // A siteid rejected by WapTool.IsNumeric becomes "0" before it is used for the config
            // lookup.
            if (!WapTool.IsNumeric(siteid))
            {
                siteid = "0";
            }
            WeiXinClassManager.Model.RequestVo vo = new WeiXinClassManager.Model.RequestVo();
            vo.siteid = siteid;
            vo.IP = Request.ServerVariables["REMOTE_ADDR"];
            // If REMOTE_ADDR is empty, the X-Forwarded-For header is used instead.
            if (vo.IP == null || vo.IP == "")
                vo.IP = Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            vo.http_start = "http://" + Request.ServerVariables["HTTP_HOST"] + "/";

            BralaRia.ClassManager.BLL.wap_weixin_Config_BLL configBLL = new BralaRia.ClassManager.BLL.wap_weixin_Config_BLL(InstanceName);
            BralaRia.ClassManager.Model.wap_weixin_Config_Model configVo = configBLL.GetModel(siteid);
            if (configVo != null)
            {
                Token = configVo.token;
            }
            if (Request.HttpMethod == "GET")
            {
                // Senparc compares the signature with a hash built from the token, timestamp and
                // nonce.
                if (CheckSignature.Check(signature, timestamp, nonce, Token))
                {
                    WriteContent(echostr);
                }
                else
                {
                    WriteContent("failed");
                }
            }
            else
            {
                if (CheckSignature.Check(signature, timestamp, nonce, Token))
                {
                    var messageHandler = new CustomMessageHandler(Request.InputStream, vo);
                    messageHandler.Execute();
                    WriteContent(messageHandler.ResponseDocument.ToString());
                }
                else
                {
                    WriteContent("failed");
                }
            }
            // Ends the response so the page renders nothing after the written reply.
            Response.End();
        }

        private void WriteContent(string str)
        {
            Response.Output.Write(str);
        }
    }
}

/*
 * Lets a site manager read one received WeChat message and reply to it. Page_Load runs the manager
 * check, then on first load OpenData fetches the message named by the id query value and copies
 * sender and text into public fields for the markup. On submit, bt_ok_Click validates the input
 * and calls SaveData. SaveData reloads and re-checks the message, sends the reply through the
 * WeChat customer-message API when AppId and AppSecret are set, and appends the reply with a
 * timestamp to the stored reply history.
 */
using BralaRia.WebSite.ExUtility;
using System;
using BralaRia.ClassManager.BLL;
using BralaRia.ClassManager.Model;
using BralaRia.ClassManager;
using BralaRia.ClassManager.Tool;
using Senparc.Weixin.MP.AdvancedAPIs;
using Senparc.Weixin.MP.CommonAPIs;

namespace BralaRia.WebSite.WeiXin
{
    public partial class Replay : BasePage
    {
        private string InstanceName = PubConstant.GetAppString("InstanceName");
        public string domain = "";
        public string loadpagetime = "";
        public string INFO = "";
        public string id = "";
        public string weixinID = "";
        public string nickname = "";
        public string content = "";
        /// <summary>
        /// Filled only by SaveData, so it stays null on a first load.
        /// </summary>
        public BralaRia.ClassManager.Model.wap_weixin_Config_Model configVo = null;
        protected void Page_Load(object sender, EventArgs e)
        {
            DateTime d1 = DateTime.Now;
            id = GetRequestValue("id");


            // The manager-level check runs on every request, postbacks included, before any record
            // is read.
            IsCheckManagerLvl("|00|01|03|", "", "");
            if (!Page.IsPostBack)
            {
                INFO = OpenData();
                if (INFO != "")
                    MessageBox.Show(this, INFO);
            }
            domain = this.Domain;

            DateTime d2 = DateTime.Now;
            TimeSpan d3 = d2.Subtract(d1);
            // Wall time of Page_Load in milliseconds, exposed for the markup.
            loadpagetime = d3.TotalMilliseconds.ToString();
        }
        /// <summary>
        /// 打开数据
        /// </summary>
        /// <returns></returns>
        private string OpenData()
        {
            string r = "";
            try
            {

                if (id != "")
                {
                    wap_weixin_ReceiveMsg_BLL BLL = new wap_weixin_ReceiveMsg_BLL(InstanceName);
                    wap_weixin_ReceiveMsg_Model Vo = BLL.GetModel(long.Parse(id));
                    if (Vo != null)
                    {
                        // Site ids are compared as strings. A message from another site shows its
                        // own message box and returns an empty string, so Page_Load has nothing
                        // further to show.
                        if (Vo.siteid.ToString() != this.SiteId)
                        {
                            BralaRia.WebSite.ExUtility.MessageBox.Show(this, "您正在查看消息ID:" + id + "的记录不是您网站的，无权管理！");
                            return "";
                        }
                        weixinID = Vo.weixinID;
                        nickname = Vo.nickname;
                        content = Vo.content;
                    }
                    else
                    {
                        MessageBox.Show(this, "您正在查看消息ID:" + id + "的记录不存在！");
                        return "";
                    }

                }


            }
            catch (Exception ex)
            {
                // A non-numeric id makes long.Parse throw, and its message becomes the return
                // value that Page_Load displays.
                r = ex.Message;
            }
            return r;
        }


        /// <summary>
        /// 保存数据
        /// </summary>
        /// <returns></returns>
        private string SaveData()
        {
            string r = "";
            try
            {
                wap_weixin_ReceiveMsg_BLL BLL = new wap_weixin_ReceiveMsg_BLL(InstanceName);
                

                // The record is reloaded because the page fields from the first load are not kept
                // across the postback. An empty id throws in long.Parse and the catch returns that
                // message.
                wap_weixin_ReceiveMsg_Model Vo = BLL.GetModel(long.Parse(id));
                if (Vo == null)
                    return "您正在查看消息ID:" + id + "的记录不存在！";
                if (Vo.siteid.ToString() != this.SiteId)
                    return "您正在查看消息ID:" + id + "的记录不是您网站的，无权管理！";
                weixinID = Vo.weixinID;
                nickname = Vo.nickname;
                content = Vo.content;

                wap_weixin_Config_BLL configBLL = new wap_weixin_Config_BLL(InstanceName);
                configVo = configBLL.GetModel(this.SiteId);
                if (configVo != null)
                {
                    if (configVo.AppId == "" || configVo.AppSecret == "")
                    {
                        r = "发送微信服务器：失败，在“微信接口配置”还没有配置AppId和AppSecret！";
                    }
                    else
                    {
                        // Any failure in the token or send call jumps to the catch, so the reply
                        // history below is not updated. When configVo is null no send is
                        // attempted, but the history is still updated.
                        var accessTokenResult = CommonApi.GetToken(configVo.AppId, configVo.AppSecret);
                       
                        // The first SiteId.Length characters of the stored weixinID are dropped
                        // before sending. For SiteId "12" and weixinID "12oXy", the API receives
                        // "oXy".
                        var result = Senparc.Weixin.MP.AdvancedAPIs.Custom.SendText(accessTokenResult.access_token, Vo.weixinID.Substring(this.SiteId.Length),title.Text);
                        r = "向ID:" + Vo.weixinID.Substring(this.SiteId.Length) + "发送微信服务器：" + result.errcode + " " + result.errmsg;
                    }
                }



                if (id != "")
                {
                      // Each reply is appended after a separator and the current time, so "old"
                      // becomes "old<br/>----------<br/>time<br/>new". An empty history starts
                      // with just the time and text.
                      if (Vo.Replay != "")
                       {

                           Vo.Replay = Vo.Replay + "<br/>----------<br/>" + DateTime.Now + "<br/>" + title.Text;
                  }
                    else
                     {
                        Vo.Replay =  DateTime.Now+ "<br/>" + title.Text;



                     }
                    Vo.id = long.Parse(id);
                    BLL.Update(Vo);
                    // The submit notice is put in front of the send result, so the manager sees
                    // both in one message box.
                    r = "回复提交！"+r;


                    return r;
                }
              

            }
            catch (Exception ex)
            {
                r = ex.Message;
            }
            return r;
        }
        protected void bt_ok_Click(object sender, EventArgs e)
        {
            // Whitespace-only input is rejected before anything is loaded or sent.
            if (title.Text.Trim() == "")
            {
                MessageBox.Show(this, "请输入消息内容！");
                return;
            }

            string r = SaveData();
            if (r != "")
            {

                // Line breaks are stripped before the text goes to the message box.
                r = r.Replace("\r\n", "");
                BralaRia.WebSite.ExUtility.MessageBox.Show(this, r);

            }



        }
    }
}

/*
 * Answers WeChat official-account messages for one site. Each overridden handler logs the incoming
 * message through SaveMessage, and some also auto-register the sender through SaveUserInfo. It
 * then looks up a configured row in wap_weixin_MsgList and turns it into a text or news response.
 * The RequestVo passed to the constructor supplies the site id, link prefix and client IP that
 * every lookup, stored user name and link depends on, so it must be non-null and carry a numeric
 * siteid before any handler runs. Stored user names are the site id followed by the sender's
 * WeChat ID, which keeps one sender distinct per site, and a null return leaves the request
 * without a response message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Senparc.Weixin.MP.Entities;
using Senparc.Weixin.MP.MessageHandlers;
using WeiXinClassManager.Model;
using BralaRia.ClassManager;
#pragma warning disable 0618

namespace WeiXinWeb.WeiXin
{
    /// <summary>
    /// 自定义MessageHandler
    /// </summary>
    public class CustomMessageHandler : Senparc.Weixin.MP.MessageHandlers.MessageHandler<Senparc.Weixin.MP.Context.MessageContext>
    {
        /// <summary>
        /// Request data for the current site, set only by the constructor; SaveMessage,
        /// SaveUserInfo, SiteId and every reply link read its siteid, http_start or IP.
        /// </summary>
        public RequestVo rVo;
        /// <summary>
        /// Read from application settings each time a handler is created; every BLL constructor
        /// below receives it.
        /// </summary>
        string InstanceName = PubConstant.GetAppString("InstanceName");
        /// <summary>
        /// Registration switch: "1" makes SaveUserInfo return without registering, and makes the
        /// account and password commands answer with login and register links instead.
        /// </summary>
        public string KL_Weixin_Reg_Open = PubConstant.GetAppString("KL_Weixin_Reg_Open");

        /// <summary>
        /// The stream goes to the library base class, which parses the request; Rvo is kept because
        /// no handler can build site-specific queries without it.
        /// </summary>
        public CustomMessageHandler(Stream inputStream, RequestVo Rvo)
            : base(inputStream)
        {
            rVo = Rvo;
        }
        #region 接收消息，各种消息处理，提供被动回复。

        /// <summary>
        /// 默认消息（关注后回复）
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <returns></returns>
        public override IResponseMessageBase DefaultResponseMessage(IRequestMessageBase requestMessage)
        {
            // Registers the sender first, so the user row exists before a reply that may lead to
            // their account.
            SaveUserInfo(requestMessage.FromUserName);
            BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL(InstanceName);
            // defaultType=1 marks the follow or default reply; with several matching rows, order
            // by id desc makes the newest one win.
            BralaRia.ClassManager.Model.wap_weixin_MsgList_Model model = bll.GetModel(" siteid=" + SiteId() + " and defaultType=1 order by id desc");
            if (model != null)
            {
                // msgType 0 is a text reply whose body is the title column; [wxid] becomes the
                // sender's WeChat ID, so "…?u=[wxid]" is sent as "…?u=" followed by that ID.
                if (model.msgType == 0)
                {
                    var responseMessage = CreateResponseMessage<ResponseMessageText>();
                    responseMessage.Content = model.title.Replace("[wxid]", requestMessage.FromUserName);
                    return responseMessage;
                }
                else if (model.msgType == 1)
                {

                    // msgType 1 is a news reply: Layout.GetPicMsgListVo turns the stored title,
                    // description, picture and URL columns into a list of models, and each one is
                    // copied into one Article.
                    var responseMessage =
                    CreateResponseMessage<ResponseMessageNews>();
                    List<BralaRia.ClassManager.Model.wap_weixin_MsgList_Model> modlist = Layout.GetPicMsgListVo(model.title, model.description, model.picUrl, model.url);
                    List<Article> articlelist = new List<Article>();
                    for (int i = 0; i < modlist.Count; i++)
                    {
                        Article article = new Article();
                        article.Title = modlist[i].title;
                        article.PicUrl = modlist[i].picUrl;
                        article.Description = modlist[i].description;
                        // Only the URL gets the [wxid] substitution; titles, descriptions and
                        // picture URLs pass through unchanged.
                        article.Url = modlist[i].url.Replace("[wxid]", requestMessage.FromUserName);
                        articlelist.Add(article);
                    }
                    responseMessage.Articles = articlelist;
                    return responseMessage;
                }
            }
            // Reached when no row exists or msgType is neither 0 nor 1; the text tells the
            // administrator to set the reply in the web back end.
            var responseMessageText = CreateResponseMessage<ResponseMessageText>();
            responseMessageText.Content = "这条消息来自关注后或默认回复的消息，请系统管理员在WEB管理后台设置消息内容。";
            return responseMessageText;
        }



        /// <summary>
        /// 处理文字请求
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <returns></returns>
        public override IResponseMessageBase OnTextRequest(RequestMessageText requestMessage)
        {
            // The sender is registered and the text is logged as msgType 0 before any command is
            // checked, so commands are recorded as well.
            SaveUserInfo(requestMessage.FromUserName);
            SaveMessage(requestMessage.FromUserName, "", requestMessage.Content, "0");
            // Commands are tested in order: password reset by prefix, then the exact words for
            // account, then keyword replies for everything else.
            if (requestMessage.Content.StartsWith("密码"))
            {
                // Every "+" and every "密码" is removed. "密码+abc123" gives "abc123", "密码abc" gives
                // "abc", and a bare "密码" leaves an empty string that gets the format hint.
                string newPassword = requestMessage.Content.Replace("+", "").Replace("密码", "");
                var responseMessage = CreateResponseMessage<ResponseMessageText>();
                if (newPassword.Trim() == "")
                {
                    responseMessage.Content = "您好，重置密码格式错误，正确的是输入：密码+XXXX （XXXX为您的密码，+可以不输入）";
                }
                else
                {
                    // With registration closed, the reset is refused and only login and register
                    // links are sent, built from rVo.http_start and siteid.
                    if (KL_Weixin_Reg_Open == "1")
                    {
                        responseMessage.Content = "管理员已关闭自动注册功能，请 <a href=\"" +
               rVo.http_start + "waplogin.aspx?siteid=" + rVo.siteid + "\">点击此登录</a>"
               + " 或 <a href=\"" + rVo.http_start + "wapreg.aspx?siteid=" + rVo.siteid + "\">点击此注册</a> 。";
                    }
                    else
                    {
                        BralaRia.ClassManager.BLL.user_BLL bll = new BralaRia.ClassManager.BLL.user_BLL(InstanceName);
                        // The user is found by the same site-prefixed name that SaveUserInfo
                        // stores, and the returned userid is placed directly into the update's
                        // where clause.
                        string userid = bll.isHasExistUserName(rVo.siteid + requestMessage.FromUserName);
                        // The stored value is the md5 of the new text, in the same form
                        // SaveUserInfo uses for the default password; the reply echoes the plain
                        // text so the user can log in with it.
                        string sqlCmd = "update [user] set password='" + PubConstant.md5(newPassword) + "' where siteid=" + SiteId() + " and userid=" + userid;
                        bll.UpdateSQL(sqlCmd);
                        responseMessage.Content = "您好，重置密码成功。您的会员ID：" + userid + "，您的密码：" + newPassword + " \r\n <a href=\"" +
                   rVo.http_start + "waplogin.aspx?siteid=" + rVo.siteid + "\">点击此登录</a> ";
                    }
                }
                return responseMessage;
            }
            else if (requestMessage.Content == "帐号" || requestMessage.Content == "账号")
            {
                var responseMessage = CreateResponseMessage<ResponseMessageText>();
                BralaRia.ClassManager.BLL.user_BLL bll = new BralaRia.ClassManager.BLL.user_BLL(InstanceName);
                // The lookup runs before the switch is checked, so it also happens when
                // registration is closed and its result is then unused.
                string userid = bll.isHasExistUserName(rVo.siteid + requestMessage.FromUserName);
                if (KL_Weixin_Reg_Open == "1")
                {
                    responseMessage.Content = "管理员已关闭自动注册功能，请 <a href=\"" +
                rVo.http_start + "waplogin.aspx?siteid=" + rVo.siteid + "\">点击此登录</a>"
                + " 或 <a href=\"" + rVo.http_start + "wapreg.aspx?siteid=" + rVo.siteid + "\">点击此注册</a> 。";
                }
                else
                {

                    // The shown default password and the auto-login link's logpass both come from
                    // WapTool.right on the sender ID with 4. SaveUserInfo builds the stored
                    // default with the same helper, so the link logs the user in until the
                    // password is reset.
                    responseMessage.Content = "您的会员ID：" + userid + "，首次默认密码为：" + BralaRia.ClassManager.Tool.WapTool.right(requestMessage.FromUserName, 4) + " \r\n <a href=\"" +
                         rVo.http_start + "waplogin.aspx?siteid=" + rVo.siteid + "&logname=" + userid + "&logpass=" + BralaRia.ClassManager.Tool.WapTool.right(requestMessage.FromUserName, 4) + "\">点击此登录</a> (重置密码或忘记密码可回复“密码+XXXX”进行重置)";

                }
                return responseMessage;
            }
            else
            {
                BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL(InstanceName);
                // Keywords are matched as whole comma-wrapped entries: a stored value ",hello,hi,"
                // matches the message "hi" but not "h". SqlText doubles quotes so a quote in the
                // message stays inside the literal.
                BralaRia.ClassManager.Model.wap_weixin_MsgList_Model model = bll.GetModel(" siteid=" + SiteId() + " and keyword like '%," + SqlText(requestMessage.Content) + ",%' order by id desc");
                if (model == null)
                {
                    // With no keyword match, the defaultType=2 row serves as the catch-all reply.
                    model = bll.GetModel(" siteid=" + SiteId() + " and defaultType=2 order by id desc");
                }
                if (model != null)
                {
                    if (model.msgType == 0)
                    {
                        var responseMessage = CreateResponseMessage<ResponseMessageText>();
                        responseMessage.Content = model.title.Replace("[wxid]", requestMessage.FromUserName);
                        return responseMessage;
                    }
                    else if (model.msgType == 1)
                    {
                        var responseMessage =
                        CreateResponseMessage<ResponseMessageNews>();
                        List<BralaRia.ClassManager.Model.wap_weixin_MsgList_Model> modlist = Layout.GetPicMsgListVo(model.title, model.description, model.picUrl, model.url);
                        List<Article> articlelist = new List<Article>();
                        for (int i = 0; i < modlist.Count; i++)
                        {
                            Article article = new Article();
                            article.Title = modlist[i].title;
                            article.PicUrl = modlist[i].picUrl;
                            article.Description = modlist[i].description;
                            article.Url = modlist[i].url.Replace("[wxid]", requestMessage.FromUserName);
                            articlelist.Add(article);
                        }
                        responseMessage.Articles = articlelist;
                        return responseMessage;
                    }
                }
                // No row, or an unknown msgType, yields null, so no response message is built.
                return null;
            }
        }

        /// <summary>
        /// 处理图片请求
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <returns></returns>
        public override IResponseMessageBase OnImageRequest(RequestMessageImage requestMessage)
        {
            string weixinID = requestMessage.FromUserName;
            string nickname = "";
            // Image senders are not registered here; the image is logged as msgType 1, as an HTML
            // link around a 133x188 thumbnail of PicUrl.
            SaveMessage(weixinID, nickname, "<a href=\"" + requestMessage.PicUrl + "\" target=\"_blank\"><img src=\"" + requestMessage.PicUrl + "\" alt=\"图片\"  border=\"0\" width=\"133\" height=\"188\"/></a>", "1");

            BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL(InstanceName);
            // Image replies are configured through the keyword 图片 in the same comma-wrapped
            // keyword column, with the same defaultType=2 fallback.
            BralaRia.ClassManager.Model.wap_weixin_MsgList_Model model = bll.GetModel(" siteid=" + SiteId() + " and keyword like '%,图片,%' order by id desc");
            if (model == null)
            {
                model = bll.GetModel(" siteid=" + SiteId() + " and defaultType=2 order by id desc");
            }
            if (model != null)
            {
                if (model.msgType == 0)
                {
                    var responseMessage = CreateResponseMessage<ResponseMessageText>();
                    responseMessage.Content = model.title.Replace("[wxid]", requestMessage.FromUserName);
                    return responseMessage;
                }
                else if (model.msgType == 1)
                {

                    var responseMessage =
                    CreateResponseMessage<ResponseMessageNews>();
                    List<BralaRia.ClassManager.Model.wap_weixin_MsgList_Model> modlist = Layout.GetPicMsgListVo(model.title, model.description, model.picUrl, model.url);
                    List<Article> articlelist = new List<Article>();
                    for (int i = 0; i < modlist.Count; i++)
                    {
                        Article article = new Article();
                        article.Title = modlist[i].title;
                        article.PicUrl = modlist[i].picUrl;
                        article.Description = modlist[i].description;
                        article.Url = modlist[i].url.Replace("[wxid]", requestMessage.FromUserName);
                        articlelist.Add(article);
                    }
                    responseMessage.Articles = articlelist;
                    return responseMessage;
                }
            }
            return null;
        }

        /// <summary>
        /// 处理超链接请求
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <returns></returns>
        public override IResponseMessageBase OnLinkRequest(RequestMessageLink requestMessage)
        {
            // Links are only logged, as msgType 0, and get no reply.
            SaveMessage(requestMessage.FromUserName, "", requestMessage.Url, "0");
            return null;
        }
        /// <summary>
        /// 处理地理位置请求
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <returns></returns>
        public override IResponseMessageBase OnLocationRequest(RequestMessageLocation requestMessage)
        {
            string weixinID = requestMessage.FromUserName;
            string nickname = "";
            // The coordinates are logged as text with msgType 0, before the map configuration is
            // read.
            SaveMessage(weixinID, nickname, "地理位置：" + requestMessage.Location_X + "," + requestMessage.Location_Y, "0");
            string longitude = "";//经度 
            string latitude = "";//纬度 
            string name = "";
            string address = "";
            string keyword = "";
            string radius = "";
            string things = "";

            BralaRia.ClassManager.BLL.wap_weixin_PlugConfig_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_PlugConfig_BLL(InstanceName);
            // The site's map plug-in row keeps its settings in the single config string. It is
            // split on '╁' into longitude, latitude, name, address, search keyword and radius at
            // indexes 0 to 5.
            BralaRia.ClassManager.Model.wap_weixin_PlugConfig_Model model = bll.GetModel("types='map' and siteid=" + SiteId());
            if (model != null)
            {
                longitude = BralaRia.ClassManager.Tool.WapTool.getArryString(model.config, '╁', 0);
                latitude = BralaRia.ClassManager.Tool.WapTool.getArryString(model.config, '╁', 1);
                name = BralaRia.ClassManager.Tool.WapTool.getArryString(model.config, '╁', 2);
                address = BralaRia.ClassManager.Tool.WapTool.getArryString(model.config, '╁', 3);
                keyword = BralaRia.ClassManager.Tool.WapTool.getArryString(model.config, '╁', 4);
                radius = BralaRia.ClassManager.Tool.WapTool.getArryString(model.config, '╁', 5);

            }
            else
            {
                // Without a config row, the reply only links a Baidu map marker at the sender's
                // own coordinates.
                things = "系统管理员还没配置此功能。<a href=\"http://api.map.baidu.com/marker?location=" + requestMessage.Location_X + "," + requestMessage.Location_Y + "&title=我的位置&content=&src=微信应用&output=html\">点击此查看我的地图</a>";
            }

            if (model != null)
            {
                // With a config row, item 【1】 links a marker at the configured place, titled with
                // its name and showing its address.
                things = "【1】<a href=\"http://api.map.baidu.com/marker?location=" + longitude + "," + latitude + "&title=" + name + "&content=" + address + "&src=微信应用&output=html\">点击查看" + name + "的地图</a>";
            }
            // keyword stays empty when no config row exists, so item 【2】 only appears for
            // configured sites that set a search keyword.
            if (keyword.Trim() != "")
            {
                // "000" is appended to radius in the link, so "5" sends 5000. A value that
                // IsNumeric rejects, such as an empty one, becomes "2" and sends 2000.
                if (!BralaRia.ClassManager.Tool.WapTool.IsNumeric(radius)) radius = "2";
                things = things + "\r\n\r\n 【2】<a href=\"http://api.map.baidu.com/place/search?query=" + keyword + "&location=" + requestMessage.Location_X + "," + requestMessage.Location_Y + "&radius=" + radius + "000&src=微信应用&output=html\">查找我周边的" + keyword + "</a>";
            }

            var responseMessage = CreateResponseMessage<ResponseMessageText>();
            responseMessage.Content = things;
            return responseMessage;
        }
        /// <summary>
        /// 处理语音请求
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <returns></returns>
        public override IResponseMessageBase OnVoiceRequest(RequestMessageVoice requestMessage)
        {
            // Voice is logged as msgType 2 with the recognition text and media id, and replies
            // come from the keyword 语音 or the defaultType=2 row.
            SaveMessage(requestMessage.FromUserName, "", "语音信息:" + requestMessage.Recognition + "," + requestMessage.MediaId, "2");
            BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL(InstanceName);
            BralaRia.ClassManager.Model.wap_weixin_MsgList_Model model = bll.GetModel(" siteid=" + SiteId() + " and keyword like '%,语音,%' order by id desc");
            if (model == null)
            {
                model = bll.GetModel(" siteid=" + SiteId() + " and defaultType=2 order by id desc");
            }
            if (model != null)
            {
                if (model.msgType == 0)
                {
                    var responseMessage = CreateResponseMessage<ResponseMessageText>();
                    responseMessage.Content = model.title.Replace("[wxid]", requestMessage.FromUserName);
                    return responseMessage;
                }
                else if (model.msgType == 1)
                {

                    var responseMessage =
                    CreateResponseMessage<ResponseMessageNews>();
                    List<BralaRia.ClassManager.Model.wap_weixin_MsgList_Model> modlist = Layout.GetPicMsgListVo(model.title, model.description, model.picUrl, model.url);
                    List<Article> articlelist = new List<Article>();
                    for (int i = 0; i < modlist.Count; i++)
                    {
                        Article article = new Article();
                        article.Title = modlist[i].title;
                        article.PicUrl = modlist[i].picUrl;
                        article.Description = modlist[i].description;
                        article.Url = modlist[i].url.Replace("[wxid]", requestMessage.FromUserName);
                        articlelist.Add(article);
                    }
                    responseMessage.Articles = articlelist;
                    return responseMessage;
                }
            }
            return null;
        }
        /// <summary>
        /// Event事件类型请求之CLICK
        /// </summary>
        /// <param name="requestMessage"></param>
        /// <returns></returns>
        public override IResponseMessageBase OnEvent_ClickRequest(RequestMessageEvent_Click requestMessage)
        {
            // Menu clicks register the sender, as text messages and the default reply do.
            SaveUserInfo(requestMessage.FromUserName);
            BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_MsgList_BLL(InstanceName);
            // EventKey must be the numeric id of a wap_weixin_MsgList row. long.Parse throws for
            // any other key, so the fallback below only covers ids that have no row for this site.
            BralaRia.ClassManager.Model.wap_weixin_MsgList_Model model = bll.GetModel(" siteid=" + SiteId() + " and id =" + long.Parse(requestMessage.EventKey));
            if (model == null)
            {
                model = bll.GetModel(" siteid=" + SiteId() + " and defaultType=2 order by id desc");
            }
            if (model != null)
            {
                if (model.msgType == 0)
                {
                    var responseMessage = CreateResponseMessage<ResponseMessageText>();
                    responseMessage.Content = model.title.Replace("[wxid]", requestMessage.FromUserName);
                    return responseMessage;
                }
                else if (model.msgType == 1)
                {

                    var responseMessage =
                    CreateResponseMessage<ResponseMessageNews>();
                    List<BralaRia.ClassManager.Model.wap_weixin_MsgList_Model> modlist = Layout.GetPicMsgListVo(model.title, model.description, model.picUrl, model.url);
                    List<Article> articlelist = new List<Article>();
                    for (int i = 0; i < modlist.Count; i++)
                    {
                        Article article = new Article();
                        article.Title = modlist[i].title;
                        article.PicUrl = modlist[i].picUrl;
                        article.Description = modlist[i].description;
                        article.Url = modlist[i].url.Replace("[wxid]", requestMessage.FromUserName);
                        articlelist.Add(article);
                    }
                    responseMessage.Articles = articlelist;
                    return responseMessage;
                }
            }
            return null;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Stores one received-message row per call. msgtype must parse as an int, used here as "0"
        /// for text, link and location, "1" for image and "2" for voice, and a non-numeric siteid
        /// throws. Neither exception is caught, so it reaches the calling handler.
        /// </summary>
        public void SaveMessage(string weixinID, string nickname, string content, string msgtype)
        {
            // Prefixes the site id so logged senders use the same key as registered user names.
            weixinID = rVo.siteid + weixinID;
            BralaRia.ClassManager.BLL.wap_weixin_ReceiveMsg_BLL bll = new BralaRia.ClassManager.BLL.wap_weixin_ReceiveMsg_BLL(InstanceName);
            BralaRia.ClassManager.Model.wap_weixin_ReceiveMsg_Model model = new BralaRia.ClassManager.Model.wap_weixin_ReceiveMsg_Model();
            model.siteid = long.Parse(rVo.siteid);
            model.weixinID = weixinID;
            model.nickname = nickname;
            model.content = content;
            model.msgType = int.Parse(msgtype);
            // Uses the server's local time, not a time taken from the request message.
            model.addtime = DateTime.Now;
            bll.Add(model);

        }


        /// <summary>
        /// 根据微信号保存个人。
        /// </summary>
        /// <param name="weixinID"></param>
        public void SaveUserInfo(string weixinID)
        {


            // Registration closed: no user row is created, and later commands find no user.
            if (KL_Weixin_Reg_Open == "1")
            {
                return;
            }

            weixinID = rVo.siteid + weixinID;

            BralaRia.ClassManager.BLL.user_BLL bll = new BralaRia.ClassManager.BLL.user_BLL(InstanceName);
            // Existing users return at once, so repeat messages never insert a second row.
            if (bll.isHasExistUsername(weixinID))
            {
                return;
            }

            // The default password is the md5 of WapTool.right applied to the prefixed name with
            // 4, the same helper the account reply uses to show it.
            string password = PubConstant.md5(BralaRia.ClassManager.Tool.WapTool.right(weixinID, 4));
            string sex = "0";
            try
            {
                BralaRia.ClassManager.BLL.wap_weixin_Config_BLL Configbll = new BralaRia.ClassManager.BLL.wap_weixin_Config_BLL(InstanceName);
                BralaRia.ClassManager.Model.wap_weixin_Config_Model Configmodel = Configbll.GetModel(rVo.siteid);
                // A fresh access token is requested for each new registration with the site's
                // AppId and AppSecret; a missing config row throws here and leads to the fallback
                // insert.
                Senparc.Weixin.MP.Entities.AccessTokenResult result = Senparc.Weixin.MP.CommonAPIs.CommonApi.GetToken(Configmodel.AppId, Configmodel.AppSecret, "client_credential");
                // Substring removes the site prefix again, giving the plain WeChat ID that the
                // user-info call expects.
                Senparc.Weixin.MP.AdvancedAPIs.UserInfoJson UserInfoModel = Senparc.Weixin.MP.AdvancedAPIs.User.Info(result.access_token, weixinID.Substring(rVo.siteid.Length));
                // A null result inserts nothing and does not reach the fallback, so the sender
                // stays unregistered and the next message tries again.
                if (UserInfoModel != null)
                {
                    // Only an API sex value of 1 is stored as "1"; any other value keeps "0".
                    if (UserInfoModel.sex == 1)
                    {
                        sex = "1";
                    }

                    string sqlCmd = "insert into [user] (siteid,username,nickname,password,managerlvl,sex,mobile,email,money,lastloginip,maxperpage_content,remark,headimg,city)";
                    // Fixed defaults fill managerlvl, mobile, email, money and maxperpage_content.
                    // The head image URL is cut by WapTool.left to 100, and city stores province
                    // and city joined.
                    sqlCmd += "values(" + SiteId() + ",'" + SqlText(weixinID) + "','" + SqlText(UserInfoModel.nickname) + "','" + password + "','02','" + sex + "','130','@','0','" + SqlText(rVo.IP) + "','1000',' ','" + SqlText(BralaRia.ClassManager.Tool.WapTool.left(UserInfoModel.headimgurl, 100)) + "','" + SqlText(UserInfoModel.province + UserInfoModel.city) + "')";
                    BralaRia.ClassManager.Tool.WapTool.UpdateSQL(sqlCmd);
                }
            }
            catch (Exception)
            {
                // Any failure above, in the config lookup, the token, the user-info call or the
                // first insert, leads to a minimal row; a failure of that insert is swallowed, so
                // registration never breaks the reply.
                try
                {
                    string sqlCmd = "insert into [user] (siteid,username,nickname,password,managerlvl,sex,mobile,email,money,lastloginip,maxperpage_content,remark,headimg,city)";
                    // The fallback nickname is 微信会员 followed by WapTool.right of the name with 3,
                    // with the 64.gif head image and an empty city.
                    sqlCmd += "values(" + SiteId() + ",'" + SqlText(weixinID) + "','微信会员" + SqlText(BralaRia.ClassManager.Tool.WapTool.right(weixinID, 3)) + "','" + password + "','02','" + sex + "','130','@','0','" + SqlText(rVo.IP) + "','1000',' ','64.gif','')";
                    BralaRia.ClassManager.Tool.WapTool.UpdateSQL(sqlCmd);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses rVo.siteid on each call and throws when it is not a valid long, so every query
        /// that uses it fails the same way.
        /// </summary>
        private long SiteId()
        {
            return long.Parse(rVo.siteid);
        }
        #endregion
    }
}

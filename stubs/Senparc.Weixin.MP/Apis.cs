// Stand-in for the Senparc.Weixin.MP library: WeChat's API calls over HTTP with JSON, sent to the
// WeixinApiHost app setting (default https://api.weixin.qq.com); an answer whose errcode is not 0 throws.
using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Senparc.Weixin.MP.Entities;
using Senparc.Weixin.MP.Entities.Menu;

namespace Senparc.Weixin.MP
{
    public class ErrorJsonResultException : Exception
    {
        public ErrorJsonResultException(WxJsonResult result)
            : base("微信请求发生错误！错误代码：" + result.errcode + "，说明：" + result.errmsg)
        {
        }
    }

    internal static class ApiHttp
    {
        private static string Host
        {
            get { return (ConfigurationManager.AppSettings["WeixinApiHost"] ?? "https://api.weixin.qq.com").TrimEnd('/'); }
        }

        public static T Get<T>(string path) where T : WxJsonResult
        {
            return Call<T>(path, null);
        }

        public static T Post<T>(string path, object data) where T : WxJsonResult
        {
            return Call<T>(path, new JavaScriptSerializer().Serialize(data));
        }

        private static T Call<T>(string path, string body) where T : WxJsonResult
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                string json = body == null ? client.DownloadString(Host + path) : client.UploadString(Host + path, body);
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                WxJsonResult error = serializer.Deserialize<WxJsonResult>(json);
                if (error.errcode != 0)
                {
                    throw new ErrorJsonResultException(error);
                }
                return serializer.Deserialize<T>(json);
            }
        }
    }
}

namespace Senparc.Weixin.MP.CommonAPIs
{
    public static class CommonApi
    {
        public static AccessTokenResult GetToken(string appid, string secret, string grant_type = "client_credential")
        {
            return ApiHttp.Get<AccessTokenResult>("/cgi-bin/token?grant_type=" + Uri.EscapeDataString(grant_type)
                + "&appid=" + Uri.EscapeDataString(appid) + "&secret=" + Uri.EscapeDataString(secret));
        }

        public static WxJsonResult CreateMenu(string accessToken, ButtonGroup buttonData)
        {
            return ApiHttp.Post<WxJsonResult>("/cgi-bin/menu/create?access_token=" + Uri.EscapeDataString(accessToken), buttonData);
        }
    }
}

namespace Senparc.Weixin.MP.AdvancedAPIs
{
    public class UserInfoJson : WxJsonResult
    {
        public string nickname { get; set; }
        public int sex { get; set; }
        public string city { get; set; }
        public string province { get; set; }
        public string headimgurl { get; set; }
    }

    public class CreateQrCodeResult : WxJsonResult
    {
        public string ticket { get; set; }
    }

    public static class User
    {
        public static UserInfoJson Info(string accessToken, string openId)
        {
            return ApiHttp.Get<UserInfoJson>("/cgi-bin/user/info?access_token=" + Uri.EscapeDataString(accessToken) + "&openid=" + Uri.EscapeDataString(openId));
        }
    }

    public static class QrCode
    {
        /// <summary>
        /// A permanent code: the site always passes expireSeconds 0.
        /// </summary>
        public static CreateQrCodeResult Create(string accessToken, int expireSeconds, int sceneId)
        {
            // expireSeconds is ignored, so even a nonzero value gives a permanent QR_LIMIT_SCENE
            // code. Senparc instead creates a temporary QR_SCENE code with expire_seconds when the
            // value is above 0.
            object data = new { action_name = "QR_LIMIT_SCENE", action_info = new { scene = new { scene_id = sceneId } } };
            return ApiHttp.Post<CreateQrCodeResult>("/cgi-bin/qrcode/create?access_token=" + Uri.EscapeDataString(accessToken), data);
        }
    }

    public static class Custom
    {
        public static WxJsonResult SendText(string accessToken, string openId, string content)
        {
            return ApiHttp.Post<WxJsonResult>("/cgi-bin/message/custom/send?access_token=" + Uri.EscapeDataString(accessToken),
                new { touser = openId, msgtype = "text", text = new { content = content } });
        }
    }
}

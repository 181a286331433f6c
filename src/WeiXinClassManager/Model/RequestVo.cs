/*
 * Carries the site ID, client IP and base URL of a WeChat request; every field starts as "".
 */
namespace WeiXinClassManager.Model
{
    /// <summary>
    /// 微信请求的网站与来访信息
    /// </summary>
    public class RequestVo
    {
        public string siteid = "";
        public string IP = "";
        /// <summary>http://主机/</summary>
        public string http_start = "";
    }
}
